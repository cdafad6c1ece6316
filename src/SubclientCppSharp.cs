/*
 * Wraps objects and free functions of one native library for managed callers, picking the Windows
 * DLL or the Linux shared object on every call through Util.IsWindows. SubclientCppSharp and
 * XMLHandlerCppSharp each keep one native handle, created in the constructor and released in the
 * finalizer; the XML handler can also release it through Dispose. Their methods pass that handle
 * to native calls, then copy results out of 1024-capacity StringBuilder buffers or out of buffers
 * the native side allocates. Util supplies the platform test and the UTF-8 conversions the XML
 * requests use. The remaining static classes only declare paired Windows and Linux imports, and
 * the enums name integer codes.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AppMgrCppSharp
{
    /// <summary>
    /// Wraps one native subclient object, created from a numeric id. Every call picks the Windows
    /// or Linux import at run time, so both import sets must declare identical signatures.
    /// </summary>
    public class SubclientCppSharp
    {
        internal static class SubClient_Nix
        {       
             /// <summary>
             /// Returns the native handle that every other import in this class takes as obj.
             /// </summary>
             [DllImport("libCVAppMgrExtern.so",EntryPoint="createNewSubclientObject")]            
             public static extern IntPtr createNewSubclientObject(ulong id);

             [DllImport("libCVAppMgrExtern.so",EntryPoint="deleteSubclientObject")]            
             public static extern  void deleteSubclientObject(IntPtr obj);

             /// <summary>
             /// The native side writes into value, and size is passed as that buffer's capacity;
             /// the wrappers always pass the same number they used to size the builder.
             /// </summary>
             [DllImport("libCVAppMgrExtern.so",EntryPoint="subclientGetEdgeWebServerUrl")]            
             public static extern int subclientGetEdgeWebServerUrl(IntPtr obj, StringBuilder value , uint size);

             /// <summary>
             /// webserverClientId is passed by reference, so the native side writes the id straight
             /// into the caller's variable.
             /// </summary>
             [DllImport("libCVAppMgrExtern.so",EntryPoint="subclientGetEdgeWebServerDetails")]
             public static extern int subclientGetEdgeWebServerDetails(IntPtr obj , ref Int32 webserverClientId, StringBuilder webserverName , StringBuilder webserverUrl,uint size);
             
             [DllImport("libCVAppMgrExtern.so",EntryPoint="subclientGetSubClientName")]            
             public static extern int subclientGetSubClientName(IntPtr obj, StringBuilder value , uint size);
        }

        internal static class SubClient_Win
        {
            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "createNewSubclientObject")]
            public static extern IntPtr createNewSubclientObject(ulong id);
 
            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "deleteSubclientObject")]
            public static extern void deleteSubclientObject(IntPtr obj);

            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "subclientGetEdgeWebServerUrl")]
            public static extern int subclientGetEdgeWebServerUrl(IntPtr obj, StringBuilder value, uint size);

            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "subclientGetEdgeWebServerDetails")]
            public static extern int subclientGetEdgeWebServerDetails(IntPtr obj, ref Int32 webserverClientId, StringBuilder webserverName, StringBuilder webserverUrl, uint size);

            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "subclientGetSubClientName")]
            public static extern int subclientGetSubClientName(IntPtr obj, StringBuilder value, uint size);
        }

            /// <summary>
            /// Native handle set once in the constructor; every getter and the finalizer pass it
            /// unchanged.
            /// </summary>
            IntPtr m_SubclientExtern;

             /// <summary>
             /// id goes straight to the native constructor, and the returned handle is stored as is
             /// for all later calls.
             /// </summary>
             public SubclientCppSharp(UInt64 id)
             {
                if(Util.IsWindows())
                  m_SubclientExtern = SubClient_Win.createNewSubclientObject(id);
                else
                  m_SubclientExtern = SubClient_Nix.createNewSubclientObject(id);
             }

            /// <summary>
            /// There is no Dispose here, so the native object for this subclient is freed only
            /// when the finalizer runs, and always exactly once.
            /// </summary>
            ~SubclientCppSharp()
            {
               // Deletion uses the same platform branch as creation, so the handle goes back to
               // the library import set that created it.
               if(Util.IsWindows())                 
                    SubClient_Win.deleteSubclientObject(m_SubclientExtern);
               else
                    SubClient_Nix.deleteSubclientObject(m_SubclientExtern);
            }

            /// <summary>
            /// Fills valueParam from a 1024-capacity buffer and returns the native status
            /// unchanged; valueParam is overwritten whatever that status is, with whatever the
            /// buffer then holds.
            /// </summary>
            public int getEdgeWebServerUrl(ref string  valueParam)
            {
              uint strSize = 1024;

              // Capacity and the size argument both come from strSize, so the bound given to
              // native code equals the real buffer size.
              StringBuilder buffer = new StringBuilder(Convert.ToInt32(strSize));

              int returnStatus;
              if(Util.IsWindows())  
                  returnStatus = SubClient_Win.subclientGetEdgeWebServerUrl(m_SubclientExtern, buffer , strSize);              
               else
                  returnStatus = SubClient_Nix.subclientGetEdgeWebServerUrl(m_SubclientExtern, buffer , strSize);

               // Keeps this wrapper reachable until the native call has returned, so the finalizer
               // cannot delete m_SubclientExtern while that call still uses it.
               GC.KeepAlive(this);

               valueParam=buffer.ToString();

               return returnStatus;
            }

            /// <summary>
            /// Returns the native response code; clientId, hostName and webserverUrl are assigned
            /// on every path, hostName from the native name buffer.
            /// </summary>
            public  int getEdgeWebServerDetails(out int clientId, out string hostName, out string webserverUrl)
            {

               uint strSize = 1024;

               // An out parameter must be assigned before it can be passed by ref, so 0 is what
               // clientId keeps if the native call leaves it untouched.
               clientId = 0;

               // Both builders get capacity strSize because the single size argument bounds each
               // of them.
               StringBuilder webserverName = new StringBuilder(Convert.ToInt32(strSize));
               StringBuilder webserverUrlBuilder = new StringBuilder(Convert.ToInt32(strSize));

               Int32 responseCode;
               if(Util.IsWindows())  
                  responseCode = SubClient_Win.subclientGetEdgeWebServerDetails(m_SubclientExtern, ref clientId , webserverName, webserverUrlBuilder, strSize);
               else
                  responseCode = SubClient_Nix.subclientGetEdgeWebServerDetails(m_SubclientExtern, ref clientId , webserverName, webserverUrlBuilder, strSize);

               // Same reachability guard as in getEdgeWebServerUrl, placed before the buffers are
               // read.
               GC.KeepAlive(this);

               hostName = webserverName.ToString();
               webserverUrl = webserverUrlBuilder.ToString();
               
               return responseCode;
            }

             /// <summary>
             /// Same buffer pattern as getEdgeWebServerUrl; subclientName is assigned after the
             /// call whatever retVal holds.
             /// </summary>
             public int getSubclientName(ref string subclientName)
             {
               uint strSize = 1024;

               StringBuilder t = new StringBuilder (Convert.ToInt32(strSize));

               int retVal;
               if(Util.IsWindows())  
                   retVal =SubClient_Win.subclientGetSubClientName(m_SubclientExtern, t , strSize);
               else
                   retVal =SubClient_Nix.subclientGetSubClientName(m_SubclientExtern, t , strSize);

               GC.KeepAlive(this);
               subclientName = t.ToString();
               return retVal;
             }
    };

    /// <summary>
    /// Shared helpers for the platform choice and for the UTF-8 conversions used by the XML
    /// handler.
    /// </summary>
    class Util
    {
       /// <summary>
       /// These hold the same names as the literals in the subclient and application-id imports; a
       /// DllImport argument must be a compile-time constant, which a const field is.
       /// </summary>
       internal const string GetCVAppMgrNixDllName = "libCVAppMgrExtern.so";
       internal const string GetCVAppMgrWinDllName = "..\\Base\\CVAppMgrExtern.dll";

       /// <summary>
       /// Asked on every native call rather than cached; the running OS does not change during the
       /// process, so every call in a process takes the same branch.
       /// </summary>
       internal static bool IsWindows()
       {
          return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
       }
        
       /// <summary>
       /// Copies exactly size bytes from sPtr and decodes them as UTF-8 with no search for a
       /// terminator, so a zero byte counted in size appears as a '\0' character; size 5 over the
       /// bytes of "hello" gives "hello".
       /// </summary>
       internal static String UTF8PtrToManagedStr(IntPtr sPtr, UInt32 size)
       {
           // In the default unchecked context a size above int.MaxValue turns negative in the
           // cast, and the array allocation then throws.
           Byte[] byte_array = new Byte[(int)size];
           Marshal.Copy(sPtr, byte_array, 0, (int)size);
           return Encoding.UTF8.GetString(byte_array);
       }

       /// <summary>
       /// Returns the UTF-8 bytes plus one extra element left at zero, giving a NUL-terminated
       /// buffer: "abc" yields 4 bytes ending in 0, and "é", which encodes to 2 bytes, yields 3.
       /// </summary>
       internal static Byte[] ManagedStrToUTF8ByteArray(String str)
       {
           // A null str throws here, inside GetByteCount.
           int num = Encoding.UTF8.GetByteCount(str) + 1;
           Byte[] byte_array = new Byte[num];
           // GetBytes writes only the encoded characters, so the last element keeps its default
           // zero.
           Encoding.UTF8.GetBytes(str, 0, str.Length, byte_array, 0);
           return byte_array;
       }
    }

     /// <summary>
     /// Owns one native XML handler; each request sends xmlStr as UTF-8 bytes and replaces it with
     /// the native reply, with error text returned through errorString.
     /// </summary>
     public class XMLHandlerCppSharp : IDisposable
     {
		 internal static class XMLHandler_Nix
		 {
			 /// <summary>
			 /// The Linux XML handler imports load from a relative Base directory path, while the
			 /// subclient imports here use a bare library name that relies on the loader's search
			 /// path.
			 /// </summary>
			 private const string libPath = "../Base/libCVAppMgrExtern.so";

            [DllImport(libPath, EntryPoint = "createXMLHandlerObj")]
             public static extern IntPtr createXMLHandlerObj();

            [DllImport(libPath, EntryPoint = "deleteXMLHandlerObj")]
             public static extern void deleteXMLHandlerObj(IntPtr obj);

            /// <summary>
            /// Takes a buffer returned by one of the request imports; the wrappers call it right
            /// after copying the reply out.
            /// </summary>
            [DllImport(libPath, EntryPoint = "delete_xmlhandler_output")]
             public static extern void delete_xmlhandler_output(IntPtr strPtr);

            /// <summary>
            /// Returns a native reply buffer, writing its byte length to outputSize and the status
            /// to retVal; errorStrSize is passed as errorStr's capacity.
            /// </summary>
            [DllImport(libPath, EntryPoint = "xmlHandlerHandleXMLRequest_Service")]
             public static extern IntPtr xmlHandlerHandleXMLRequest_Service(IntPtr xmlHandler, UInt32 userId, UInt32 localeId, UInt32 messageType, Byte[] inputXMlStr,
                                                                            StringBuilder errorStr,UInt32 errorStrSize, String xmlFeature, ref UInt32 outputSize, ref Int32 retVal);
            [DllImport(libPath, EntryPoint = "xmlHandlerHandleXMLRequest")]
             public static extern IntPtr xmlHandlerHandleXMLRequest(IntPtr xmlHandler, UInt32 userId, UInt32 localeId, UInt32 messageType, Byte[] inputXMlStr,
                                                                           StringBuilder errorStr, UInt32 errorStrSize, String xmlFeature, ref UInt32 outputSize, ref Int32 retVal);
		 }
        
		 internal static class XMLHandler_Win
		 {
			 private const string libPath = "..\\Base\\CVAppMgrExtern.dll";

			 [DllImport(libPath, EntryPoint = "createXMLHandlerObj")]
			 public static extern IntPtr createXMLHandlerObj();

			 [DllImport(libPath, EntryPoint = "deleteXMLHandlerObj")]
			 public static extern void deleteXMLHandlerObj(IntPtr obj);

			 [DllImport(libPath, EntryPoint = "delete_xmlhandler_output")]
			 public static extern void delete_xmlhandler_output(IntPtr strPtr);

			 [DllImport(libPath, EntryPoint = "xmlHandlerHandleXMLRequest_Service")]
			 public static extern IntPtr xmlHandlerHandleXMLRequest_Service(IntPtr xmlHandler, UInt32 userId, UInt32 localeId, UInt32 messageType, Byte[] inputXMlStr,
					StringBuilder errorStr, UInt32 errorStrSize, String xmlFeature, ref UInt32 outputSize, ref Int32 retVal);
			 [DllImport(libPath, EntryPoint = "xmlHandlerHandleXMLRequest")]
             public static extern IntPtr xmlHandlerHandleXMLRequest(IntPtr xmlHandler, UInt32 userId, UInt32 localeId, UInt32 messageType, Byte[] inputXMlStr,
						StringBuilder errorStr, UInt32 errorStrSize, String xmlFeature, ref UInt32 outputSize, ref Int32 retVal);
		 }
		 
        /// <summary>
        /// Native handler created in the constructor and shared by every request; isDisposed guards
        /// its release, so Dispose followed by finalization deletes it only once.
        /// </summary>
        private IntPtr m_XMLHandler;
        private bool isDisposed = false;

        public XMLHandlerCppSharp()
        {
            if(Util.IsWindows()){
                m_XMLHandler = XMLHandler_Win.createXMLHandlerObj();
             }
             else{
                m_XMLHandler = XMLHandler_Nix.createXMLHandlerObj();
             }

        }

        /// <summary>
        /// Deletes the native handler only if Dispose has not already done so.
        /// </summary>
        ~XMLHandlerCppSharp()
        {
            if (!isDisposed)
            {
                  if(Util.IsWindows())
                    XMLHandler_Win.deleteXMLHandlerObj(m_XMLHandler);
                  else
                    XMLHandler_Nix.deleteXMLHandlerObj(m_XMLHandler); 
            }

            // Set on both paths, so the flag is true once the finalizer has run.
            isDisposed = true;
        }

        /// <summary>
        /// Convenience overload that passes an empty xmlFeature to the six-argument form.
        /// </summary>
        public int handleXMLRequest(UInt32 userId, UInt32 localeId, UInt32 messageType, ref String xmlStr, 
                                    ref String errorString)
        {
            return this.handleXMLRequest(userId, localeId, messageType, ref xmlStr, ref errorString, "");
        }

        /// <summary>
        /// Convenience overload that passes an empty xmlFeature to the six-argument service form.
        /// </summary>
        public int handleXMLRequest_Service(UInt32 userId, UInt32 localeId, UInt32 messageType, ref String xmlStr, 
                                     ref String errorString)
        {
            return this.handleXMLRequest_Service(userId, localeId, messageType, ref xmlStr, ref errorString, "");
        }

        /// <summary>
        /// Encodes the request, calls the service entry point with the handler, copies outputSize
        /// bytes of reply into xmlStr, hands the native buffer back to delete_xmlhandler_output,
        /// and returns the status.
        /// </summary>
        public int handleXMLRequest_Service(UInt32 userId, UInt32 localeId, UInt32 messageType, ref String xmlStr,
                                     ref String errorString, String xmlFeature)
        {
            IntPtr outputPtr;
            UInt32 outputSize = 0, errorStrSize = 1024;
            StringBuilder errorStr = new StringBuilder(Convert.ToInt32(errorStrSize));
            // status starts at -1, and that is what the caller receives if the native call does
            // not write retVal.
            int status = -1;

            // The request crosses as NUL-terminated UTF-8 bytes, while xmlFeature goes through
            // ordinary string marshaling.
            Byte[] inputBytes = Util.ManagedStrToUTF8ByteArray(xmlStr);
            if(Util.IsWindows()){
                outputPtr = XMLHandler_Win.xmlHandlerHandleXMLRequest_Service(m_XMLHandler, userId, localeId, messageType, inputBytes, errorStr, errorStrSize, xmlFeature, ref outputSize, ref status);
			}
            else{
                outputPtr = XMLHandler_Nix.xmlHandlerHandleXMLRequest_Service(m_XMLHandler, userId, localeId, messageType, inputBytes, errorStr, errorStrSize, xmlFeature, ref outputSize, ref status);
			}

            // Keeps the wrapper reachable through the native call so the finalizer cannot delete
            // m_XMLHandler while the call uses it.
            GC.KeepAlive(this);

            // The reply must be copied into a managed string before outputPtr is passed to
            // delete_xmlhandler_output below; swapping these steps would read the buffer after it
            // was handed back.
            xmlStr = Util.UTF8PtrToManagedStr(outputPtr, outputSize);
            if(Util.IsWindows())
                XMLHandler_Win.delete_xmlhandler_output(outputPtr);
            else
                XMLHandler_Nix.delete_xmlhandler_output(outputPtr);
            // errorString is overwritten on every call with the text left in errorStr.
            errorString = errorStr.ToString();

            return status;
        }
        /// <summary>
        /// Follows handleXMLRequest_Service step for step, calling the xmlHandlerHandleXMLRequest
        /// entry point instead.
        /// </summary>
        public int handleXMLRequest(UInt32 userId, UInt32 localeId, UInt32 messageType, ref String xmlStr,
                                     ref String errorString,String xmlFeature)
        {
            IntPtr outputPtr;
            UInt32 outputSize = 0, errorStrSize = 1024;
            StringBuilder errorStr = new StringBuilder (Convert.ToInt32 (errorStrSize));
            int status = -1;

            Byte[] inputBytes = Util.ManagedStrToUTF8ByteArray(xmlStr);
            if(Util.IsWindows())
				outputPtr = XMLHandler_Win.xmlHandlerHandleXMLRequest(m_XMLHandler, userId, localeId, messageType, inputBytes, errorStr, errorStrSize, xmlFeature, ref outputSize, ref status);
			else
				outputPtr = XMLHandler_Nix.xmlHandlerHandleXMLRequest(m_XMLHandler, userId, localeId, messageType, inputBytes, errorStr, errorStrSize, xmlFeature, ref outputSize, ref status);

            GC.KeepAlive(this);

            xmlStr = Util.UTF8PtrToManagedStr(outputPtr, outputSize);
            if(Util.IsWindows())
                XMLHandler_Win.delete_xmlhandler_output(outputPtr);
            else
                XMLHandler_Nix.delete_xmlhandler_output(outputPtr);
            errorString = errorStr.ToString();

            return status;
        }

        /// <summary>
        /// Deletes the native handler at most once; later calls return at the isDisposed check.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
                return;
            if(Util.IsWindows())
             XMLHandler_Win.deleteXMLHandlerObj(m_XMLHandler);
           else
             XMLHandler_Nix.deleteXMLHandlerObj(m_XMLHandler);
            isDisposed = true;
        }
    };

	/// <summary>
	/// Linux application-id imports; the two create calls return the handle that the other object
	/// calls take as obj.
	/// </summary>
	internal static class ApplicationId_Nix
	{
		[DllImport("libCVAppMgrExtern.so",EntryPoint="createNewApplicationIdObject")]
		public static extern IntPtr createNewApplicationIdObject();

		/// <summary>
		/// backupset and subclient go through default string marshaling here, whereas
		/// getDataAccessNodes takes them as byte arrays.
		/// </summary>
		[DllImport("libCVAppMgrExtern.so",EntryPoint="createNewApplicationIdObjectWithHierarchy")]
		public static extern IntPtr createNewApplicationIdObjectWithHierarchy(UInt32 ccid,UInt32 clid, UInt32 atid, UInt32 instid, string backupset, string subclient);

		[DllImport("libCVAppMgrExtern.so",EntryPoint="deleteApplicationIdObject")]
		public static extern void deleteApplicationIdObject(IntPtr obj);

		[DllImport("libCVAppMgrExtern.so",EntryPoint="applicationIdGetApplicationId")]
		public static extern int applicationIdGetApplicationId(IntPtr obj);

		[DllImport("libCVAppMgrExtern.so",EntryPoint="applicationIdCreateApplicationId")]
		public static extern int applicationIdCreateApplicationId(IntPtr obj);

		[DllImport("libCVAppMgrExtern.so",EntryPoint="applicationIdRemoveApplicationId")]
		public static extern int applicationIdRemoveApplicationId(IntPtr obj);

		[DllImport("libCVAppMgrExtern.so",EntryPoint="applicationIdGetClient")]
		public static extern IntPtr applicationIdGetClient(IntPtr obj);

		/// <summary>
		/// Takes no handle and identifies the target by numeric ids and byte-array names; it
		/// returns a native buffer with its length in outputSize and the status in retVal, the same
		/// output shape the XML requests use.
		/// </summary>
		[DllImport("libCVAppMgrExtern.so",EntryPoint="getDataAccessNodes")]
		public static extern IntPtr getDataAccessNodes(UInt32 ccid, UInt32 clid, UInt32 atid, UInt32 instid, Byte[] backupset, Byte[] subclient
												, ref UInt32 outputSize, ref Int32 retVal);
	}

	internal static class ApplicationId_Win
	{
		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "createNewApplicationIdObject")]
		public static extern IntPtr createNewApplicationIdObject();

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "createNewApplicationIdObjectWithHierarchy")]
		public static extern IntPtr createNewApplicationIdObjectWithHierarchy(UInt32 ccid, UInt32 clid, UInt32 atid, UInt32 instid, string backupset, string subclient);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "deleteApplicationIdObject")]
		public static extern void deleteApplicationIdObject(IntPtr obj);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "applicationIdGetApplicationId")]
		public static extern int applicationIdGetApplicationId(IntPtr obj);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "applicationIdCreateApplicationId")]
		public static extern int applicationIdCreateApplicationId(IntPtr obj);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "applicationIdRemoveApplicationId")]
		public static extern int applicationIdRemoveApplicationId(IntPtr obj);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "applicationIdGetClient")]
		public static extern IntPtr applicationIdGetClient(IntPtr obj);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "getDataAccessNodes")]
		public static extern IntPtr getDataAccessNodes(UInt32 ccid, UInt32 clid, UInt32 atid, UInt32 instid, Byte[] backupset, Byte[] subclient
			, ref UInt32 outputSize, ref Int32 retVal);
	}

	/// <summary>
	/// The two imports here take no wrapper class; getApplicationTypeGranAD returns the handle that
	/// applicationTypeGranADgetADUserName takes as obj.
	/// </summary>
	internal static class ApplicationTypeGranAd_Nix
	{
		[DllImport("libCVAppMgrExtern.so",EntryPoint="getApplicationTypeGranAD")]
		public static extern IntPtr getApplicationTypeGranAD(UInt32 clientId, UInt32 commcellId);

		/// <summary>
		/// adUserName is a caller-supplied buffer and size is its capacity, as with the subclient
		/// getters.
		/// </summary>
		[DllImport("libCVAppMgrExtern.so",EntryPoint="applicationTypeGranADgetADUserName")]
		public static extern int applicationTypeGranADgetADUserName(IntPtr obj, StringBuilder adUserName, UInt32 size);
	}

	/// <summary>
	/// This Windows set declares uint where the Linux set declares UInt32; both are the same type,
	/// so the signatures still match.
	/// </summary>
	internal static class ApplicationTypeGranAd_Win
	{
		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "getApplicationTypeGranAD")]
		public static extern IntPtr getApplicationTypeGranAD(uint clientId, uint commcellId);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "applicationTypeGranADgetADUserName")]
		public static extern int applicationTypeGranADgetADUserName(IntPtr obj, StringBuilder adUserName, uint size);
	}
	/// <summary>
	/// Values start at 1, so default(PELVEVEL_PRODUCT_TYPE), which is 0, matches no named member.
	/// </summary>
	public enum PELVEVEL_PRODUCT_TYPE
	{
		CV_GALAXY = 1,
		CV_QNET = 2,
	}
    
	  /// <summary>
	  /// Success is 0, so an uninitialized value of this enum reads as
	  /// CV_MANAGED_NET_CHECK_ERROR_SUCCESS, not as -1.
	  /// </summary>
	  public enum CVNetCheckManagedErrors
	  {
		  CV_MANAGED_NET_CHECK_ERROR_NOT_DEFINED = -1,
		  CV_MANAGED_NET_CHECK_ERROR_SUCCESS = 0,
	  }

	/// <summary>
	/// Integer codes for application types; some values carry two names and some numbers in the
	/// range carry none, so casting an int to this enum can give an unnamed value.
	/// </summary>
	public enum CvAppType
	{
		/// <summary>
		/// 0 is also the default value of any CvAppType field.
		/// </summary>
		APP_TYPE_ALL = 0,
		APP_TYPE_FILESYSTEM = 1,
		APP_TYPE_ORACLE = 2,
		APP_TYPE_INFORMIX = 3,
		APP_TYPE_SQL = 4,
		APP_TYPE_SYBASE = 5,
		APP_TYPE_LOTUSNOTES_DATABASE = 6,
		APP_TYPE_LOTUSNOTES_DOCUMENT = 7,
		APP_TYPE_MSEXCHANGE_MAILBOX = 8,
		APP_TYPE_MSEXCHANGE_DATABASE = 9,
		APP_TYPE_NDS_FILESYSTEM = 10,
		APP_TYPE_W2000_FILESYSTEM = 11,
		APP_TYPE_NW_FILESYSTEM = 12,
		APP_TYPE_NAS_FS = 13,
		APP_TYPE_W2K_XMB = 14,
		APP_TYPE_W2K_XDB = 15,
		APP_TYPE_MSSQLSERVER_2000 = 16,
		APP_TYPE_HPUX32_FS = 17,
		APP_TYPE_HPUX64_FS = 18,
		APP_TYPE_SOLARIS32_FS = 19,
		APP_TYPE_SOLARIS64_FS = 20,
		APP_TYPE_AIX_FS = 21,
		APP_TYPE_ORACLE8 = 22,
		APP_TYPE_ORACLE8I = 23,
		/// <summary>
		/// 24 has two names here; Enum.ToString on a shared value may return either name, so
		/// compare by value, not by name.
		/// </summary>
		APP_TYPE_SERVERLESS = 24,
		APP_TYPE_SAN_VOL_WIN2K = 24,
		APP_TYPE_TIMEFINDER_FS = 25,
		APP_TYPE_FASTTRAX_XCHANGE_MB = 26,
		APP_TYPE_FASTTRAX_XCHANGE_DB = 27,
		APP_TYPE_FASTTRAX_FS = 28,
		APP_TYPE_LINUX_FS = 29,
		APP_TYPE_FASTRAX_XCHG2K_MB = 30,
		APP_TYPE_FASTRAX_XCHG2K_DB = 31,
		APP_TYPE_MS_SHAREPOINT_DB = 32,
		APP_TYPE_MS_WINDOWS_XP_FS_32 = 33,
		APP_TYPE_MS_WINDOWS_XP_FS_64 = 34,
		APP_TYPE_MS_XCHG_55_PUB_FOLDER = 35,
		APP_TYPE_UNIX_TRU_64_FS = 36,
		APP_TYPE_DB2 = 37,
		APP_TYPE_UNIX_TRU64_FS_32 = 38,
		APP_TYPE_SDM = 39,
		APP_TYPE_UNIX_PROXYHOST = 40,
		APP_TYPE_GRANULAR_AD = 41,
		APP_TYPE_MS_WINDOWS_DOTNET_FS_32 = 42,
		APP_TYPE_MS_WINDOWS_DOTNET_FS_64 = 43,
		APP_TYPE_MS_XCHG_2K_WEB_FOLDER = 44,
		APP_TYPE_MS_XCHG_2K_DATA_MIGRATOR = 45,
		APP_TYPE_MS_SHAREPOINT_DOC = 46,
		APP_TYPE_REPLICATION = 47,
		APP_TYPE_SAN_VOL_UNIX = 48,
		/// <summary>
		/// 49 has no member, so Enum.IsDefined(typeof(CvAppType), 49) is false.
		/// </summary>
		APP_TYPE_UNIX_REPLICATION = 50,
		APP_TYPE_UNIX_LOTUSNOTES_DB = 51,
		APP_TYPE_UNIX_LOTUSNOTES_DOC = 52,
		APP_TYPE_TITANIUM_DB = 53,
		APP_TYPE_TITANIUM_MAILBOX = 54,
		APP_TYPE_TITANIUM_PUBLIC_FOLDER = 55,
		APP_TYPE_TITANIUM_DATA_MIGRATOR = 56,
		APP_TYPE_EX55_DATA_MIGRATOR = 57,
		APP_TYPE_MS_WINFS_DATA_MIGRATOR = 58,
		APP_TYPE_NOTES6_DB = 59,
		APP_TYPE_NOTES6_DOC = 60,
		APP_TYPE_SAP = 61,
		/// <summary>
		/// 62 is shared by APP_TYPE_UNIX_DB2 and APP_TYPE_DB2_UNIX.
		/// </summary>
		APP_TYPE_UNIX_DB2 = 62,
		APP_TYPE_DB2_UNIX = 62,
		APP_TYPE_APPLEMAC_FS = 63,
		APP_TYPE_SGI_FS = 64,
		APP_TYPE_IMAGE_WINFS_IDA = 65,
		APP_TYPE_UNIX_FS_DATA_MIGRATOR = 66,
		APP_TYPE_MS_EXCHANGE_ARCHIVER = 67,
		APP_TYPE_MS_EXCHANGE_ARCHIVER_55 = 68,
		/// <summary>
		/// 69 is shared by APP_TYPE_SHAREPOINT_V2 and APP_TYPE_MS_SHAREPOINTV2_DB.
		/// </summary>
		APP_TYPE_SHAREPOINT_V2 = 69,
		APP_TYPE_MS_SHAREPOINTV2_DB = 69,
		APP_TYPE_SQL_SERVER_YUKON = 70,
		APP_TYPE_GROUPWISEDB = 71,
		APP_TYPE_RECOVERY_DIRECTOR = 72,
		APP_TYPE_NTAP_DATA_MIGRATOR = 73,
		APP_TYPE_FREE_BSD = 74,
		APP_TYPE_IMAGE_UNIXFS_IDA = 75,
		APP_TYPE_PROXYHOST_IMAGELEVEL = 76,
		APP_TYPE_UNIX_LOTUSNOTES6_DB = 77,
		APP_TYPE_MS_SHAREPOINTV2_DOC = 78,
		APP_TYPE_SAP_FOR_SAPDB = 79,
		APP_TYPE_ORACLE_RAC = 80,
		APP_TYPE_MSSQL = 81,
		APP_TYPE_XCHG_PUB_FLDR_DATA_MIGRATOR = 82,
		APP_TYPE_NETWARE_FS_DATA_MIGRATOR = 83,
		APP_TYPE_FILE_REPLICATION_IDA = 84,
		APP_TYPE_DATA_CLASSIFICATION_IDA = 85,
		APP_TYPE_LINUX_OES_FS = 86,
		APP_TYPE_PROXYHOST_IMAGELEVEL_UNIX = 87,
		APP_TYPE_CENTERA = 88,
		APP_TYPE_SPP_DATA_MIGRATOR = 89,
		APP_TYPE_NOTES_DOC_DATA_MIGRATOR = 90,
		APP_TYPE_DPM_AGENT = 91,
		APP_TYPE_FILE_REPLICATION_UNIX_IDA = 92,
		APP_TYPE_CONTENT_INDEXING_IDA = 93,
		/// <summary>
		/// No member is defined for 94 through 102.
		/// </summary>
		APP_TYPE_DB2_DPF = 103,
		APP_TYPE_MYSQL = 104,
		APP_TYPE_OCI_EXCH_MB_IDA = 105,
		APP_TYPE_VMWARE = 106,
		APP_TYPE_WORKSTATION_BACKUP = 107,
		APPTYPE_SHAREPOINT_SEARCH_CONN = 120,
		APPTYPE_COMMNET_SERVER = 121,
		APPTYPE_COMMNET_AGENT = 122,
		APPTYPE_OBJECT_SERVER = 124,
		APPTYPE_POSTGRESS = 125,
		APPTYPE_SYBASE_IQ = 126,
		APPTYPE_FOREIGN_DATA_DISCOVERY_AGENT = 127,
		APPTYPE_DOCUMENTUM = 128,
		APPTYPE_SAP_HANA = 135,
		/// <summary>
		/// The values jump from 135 to 600 here and later to 1000.
		/// </summary>
		APPTYPE_SRM_WINFS = 600,
		APPTYPE_SRM_ORACLE = 601,
		APPTYPE_SRM_SQL = 602,
		APPTYPE_SRM_NAS = 603,
		APPTYPE_SRM_NETWARE = 604,
		APPTYPE_SRM_UNIXFS = 605,
		APPTYPE_SRM_EXCHG = 606,
		APPTYPE_SRM_SHAREPOINT = 607,
		APPTYPE_SRM_ORACLE_PROXY = 650,
		APPTYPE_SRM_NAS_PROXY = 651,
		APPTYPE_SRM_NETWARE_PROXY = 652,
		APP_TYPE_COMMSRVMGMT = 1000,
		APP_TYPE_VAULT_TRACKER = 1019,
		APP_TYPE_DATA_ENCRYPTION = 1021,
		APP_TYPE_CC_READY_CHK = 1038,
		APP_TYPE_ADV_IDA = 1039,
		APP_TYPE_SELECTIVE_DELETION = 1041
	}

	/// <summary>
	/// Each import returns an int for an application-type id; a CvAppType value needs an explicit
	/// cast to int to be passed.
	/// </summary>
	internal static class CVAppGroup_Nix
	{
		/// <summary>
		/// The library name sits in a const that every import in this class shares.
		/// </summary>
		private const String libPath = "libCVAppMgrExtern.so";

		[DllImport(libPath, EntryPoint = "AppTypes_isFileSystemAppType")]
		public static extern int AppTypes_isFileSystemAppType(int appTypeId);

		[DllImport(libPath, EntryPoint = "AppTypes_isDBAppType")]
		public static extern int AppTypes_isDBAppType(int appTypeId);
	}

	internal static class CVAppGroup_Win
	{
		private const string libPath = "..\\Base\\CVAppMgrExtern.dll";

		[DllImport(libPath, EntryPoint = "AppTypes_isFileSystemAppType")]
		public static extern int AppTypes_isFileSystemAppType(int appTypeId);

		[DllImport(libPath, EntryPoint = "AppTypes_isDBAppType")]
		public static extern int AppTypes_isDBAppType(int appTypeId);
	}
	
	/// <summary>
	/// Linux global-parameter imports; create returns the handle that the get, set and remove calls
	/// take as obj.
	/// </summary>
	internal static class CVGlobalParam_Nix 
	{
		[DllImport("libCVAppMgrExtern.so",EntryPoint="createCVGlobalParamObject")]
		public static extern IntPtr createCVGlobalParamObject();

		[DllImport("libCVAppMgrExtern.so",EntryPoint="deleteCVGlobalParamObject")]
		public static extern void deleteCVGlobalParamObject(IntPtr obj);

		/// <summary>
		/// Returns a native string pointer, writing its length to size and a status to retVal;
		/// cvGlobalParamDeleteOutputStr below takes a pointer of this kind.
		/// </summary>
		[DllImport("libCVAppMgrExtern.so",EntryPoint="cvGlobalParamGetStringValue")]
		public static extern IntPtr cvGlobalParamGetStringValue(IntPtr obj,string nameParam, ref uint size, ref int retVal);

		[DllImport("libCVAppMgrExtern.so",EntryPoint="cvGlobalParamSetStringValue")]
		public static extern int cvGlobalParamSetStringValue(IntPtr obj,string nameParam, string value);

		/// <summary>
		/// The int read is delivered through the ref parameter, separate from the method's own int
		/// return.
		/// </summary>
		[DllImport("libCVAppMgrExtern.so",EntryPoint="cvGlobalParamGetIntValue")]
		public static extern int cvGlobalParamGetIntValue(IntPtr obj,string nameParam, ref int value);

		[DllImport("libCVAppMgrExtern.so",EntryPoint="cvGlobalParamSetIntValue")]
		public static extern int cvGlobalParamSetIntValue(IntPtr obj,string nameParam, int value);

		[DllImport("libCVAppMgrExtern.so",EntryPoint="cvGlobalParamDeleteOutputStr")]
		public static extern void cvGlobalParamDeleteOutputStr(IntPtr strPtr);

		[DllImport("libCVAppMgrExtern.so",EntryPoint="cvGlobalParamRemoveKey")]
		public static extern int cvGlobalParamRemoveKey(IntPtr obj,string nameParam);
	}

	/// <summary>
	/// Windows copies of the same global-parameter entry points, with the same parameter lists.
	/// </summary>
	internal static class CVGlobalParam_Win
	{
		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "createCVGlobalParamObject")]
		public static extern IntPtr createCVGlobalParamObject();

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "deleteCVGlobalParamObject")]
		public static extern void deleteCVGlobalParamObject(IntPtr obj);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "cvGlobalParamGetStringValue")]
		public static extern IntPtr cvGlobalParamGetStringValue(IntPtr obj,string nameParam,ref uint size, ref int retVal);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "cvGlobalParamSetStringValue")]
		public static extern int cvGlobalParamSetStringValue(IntPtr obj,string nameParam,String value);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "cvGlobalParamGetIntValue")]
		public static extern int cvGlobalParamGetIntValue(IntPtr obj,string nameParam,ref int value);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "cvGlobalParamSetIntValue")]
		public static extern int cvGlobalParamSetIntValue(IntPtr obj,string nameParam,int value);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "cvGlobalParamDeleteOutputStr")]
		public static extern void cvGlobalParamDeleteOutputStr(IntPtr strPtr);

		[DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "cvGlobalParamRemoveKey")]
		public static extern int cvGlobalParamRemoveKey(IntPtr obj,string nameParam);
	}
}
