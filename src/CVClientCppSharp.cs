/*
 * Wraps a native client object behind a managed class. On every call it picks one of two P/Invoke
 * tables, one for Windows and one for other systems, through Util.IsWindows. Each constructor
 * creates the native object and keeps its handle in m_CVClientExtern. Instance getters pass that
 * handle to the native side, copy results back through ref parameters and return the native status
 * code unchanged, and the finalizer deletes the object. String getters give the native code a
 * fixed-capacity StringBuilder to write into. Static helpers make handle-free calls, and two of
 * them copy a natively allocated output buffer into a string before releasing it.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    /// <summary>
    /// Owns exactly one native client object. The class has no Dispose method, so that native
    /// object is released only when the garbage collector finalizes the wrapper.
    /// </summary>
    public class CVClientCppSharp
    {
        /// <summary>
        /// Opaque handle set once by the constructor's create call. It is passed to every instance
        /// getter and to deleteCVClientObject in the finalizer.
        /// </summary>
        private IntPtr m_CVClientExtern;

        /// <summary>
        /// Creates the native object from a single id.
        /// </summary>
        public CVClientCppSharp(uint id)
        {
            // Util.IsWindows decides which import class, and so which native library file, is
            // used. Every wrapper method makes the same check, so both import classes must declare
            // matching entry points.
            if (Util.IsWindows())
            {
                m_CVClientExtern = CVClient_Win.createCVClientObjectWithClientId(id);
            }
            else
            {
                m_CVClientExtern = CVClient_Nix.createCVClientObjectWithClientId(id);
            }
        }

        /// <summary>
        /// Creates the native object from ccId and id, passed to the native side in that order.
        /// </summary>
        public CVClientCppSharp(uint ccId, uint id)
        {
            if (Util.IsWindows())
            {
                m_CVClientExtern = CVClient_Win.createCVClientObjectWithCommCellIdAndClientId(ccId, id);
            }
            else
            {
                m_CVClientExtern = CVClient_Nix.createCVClientObjectWithCommCellIdAndClientId(ccId, id);
            }
        }

        /// <summary>
        /// The import declares an int parameter, so the bool flag is converted first: true becomes
        /// 1 and false becomes 0, giving a call such as (name, 1).
        /// </summary>
        public CVClientCppSharp( string name, bool bNetHostname)
        {
            if (Util.IsWindows())
            {
                m_CVClientExtern = CVClient_Win.createCVClientObjectWithClientNameAndNetHostName(name, bNetHostname ? 1 : 0);
            }
            else
            {
                m_CVClientExtern = CVClient_Nix.createCVClientObjectWithClientNameAndNetHostName(name, bNetHostname ? 1 : 0);
            }
        }

        /// <summary>
        /// Same as the name constructor with ccId placed first; the flag is converted to 1 or 0 the
        /// same way.
        /// </summary>
        public CVClientCppSharp(uint ccId, string name, bool bNetHostname)
        {
            if (Util.IsWindows())
            {
                m_CVClientExtern = CVClient_Win.createCVClientObjectWithCommCellIdClientNameAndNetHostName(ccId, name, bNetHostname ? 1 : 0);
            }
            else
            {
                m_CVClientExtern = CVClient_Nix.createCVClientObjectWithCommCellIdClientNameAndNetHostName(ccId, name, bNetHostname ? 1 : 0);
            }
        }

        /// <summary>
        /// Runs on the finalizer thread once the wrapper is unreachable and frees the native object
        /// through the matching platform library. Because every instance method ends with
        /// GC.KeepAlive(this), this cannot run while one of those native calls is still using the
        /// handle.
        /// </summary>
        ~CVClientCppSharp()
        {
            if (Util.IsWindows())
            {
                CVClient_Win.deleteCVClientObject(m_CVClientExtern);
            }
            else
            {
                CVClient_Nix.deleteCVClientObject(m_CVClientExtern);
            }
        }

        /// <summary>
        /// Copies the native id into clientId and returns the native status code. Because clientId
        /// is passed by ref, it keeps its incoming value if the native side does not write it.
        /// </summary>
        public int getClientId(ref UInt32 clientId)
        {
            int retVal = 0;

            if (Util.IsWindows())
            {
                retVal = CVClient_Win.cvClientGetClientId(m_CVClientExtern, ref clientId);
            }
            else
            {
                retVal = CVClient_Nix.cvClientGetClientId(m_CVClientExtern, ref clientId);
            }

            // Keeps this wrapper reachable until the native call has returned. Without it, the
            // object could be finalized after m_CVClientExtern was read but before the call
            // finished, deleting the native object while the call is still using it.
            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Same ref-out pattern as getClientId: the native side fills commCellId and its status
        /// code is returned as-is.
        /// </summary>
        public int getCommCellId(ref UInt32 commCellId)
        {
            int retVal = 0;

            if (Util.IsWindows())
            {
                retVal = CVClient_Win.cvClientGetCommCellId(m_CVClientExtern, ref commCellId);
            }
            else
            {
                retVal = CVClient_Nix.cvClientGetCommCellId(m_CVClientExtern, ref commCellId);
            }

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// The operating system id arrives as a signed int, unlike the UInt32 ids of the
        /// neighbouring getters.
        /// </summary>
        public int getOperatingSystemId(ref int osId)
        {
            int retVal = 0;

            if (Util.IsWindows())
            {
                retVal = CVClient_Win.cvClientGetOperatingSystemId(m_CVClientExtern, ref osId);
            }
            else
            {
                retVal = CVClient_Nix.cvClientGetOperatingSystemId(m_CVClientExtern, ref osId);
            }

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Fills status through the same handle-plus-ref pattern and returns the native status
        /// code.
        /// </summary>
        public int getStatus(ref UInt32 status)
        {
            int retVal = 0;

            if (Util.IsWindows())
            {
                retVal = CVClient_Win.cvClientGetStatus(m_CVClientExtern, ref status);
            }
            else
            {
                retVal = CVClient_Nix.cvClientGetStatus(m_CVClientExtern, ref status);
            }

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Buffer getters create a StringBuilder whose capacity equals size, here 256, and pass
        /// that same size alongside it. After the call, the marshaller copies the characters up to
        /// the first null back into the builder.
        /// </summary>
        public int getShortName(ref String shortName)
        {
            UInt32 size = 256;
            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
            {
                retVal = CVClient_Win.cvClientGetShortName(m_CVClientExtern, temp, size);
            }
            else
            {
                retVal = CVClient_Nix.cvClientGetShortName(m_CVClientExtern, temp, size);
            }

            // The result is assigned whatever retVal is, so callers must check the returned status
            // before trusting shortName.
            shortName = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Same 256-character buffer pattern as getShortName.
        /// </summary>
        public int getName(ref String name)
        {
            UInt32 size = 256;
            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetName(m_CVClientExtern, temp, size);
            else
                retVal = CVClient_Nix.cvClientGetName(m_CVClientExtern, temp, size);
            // Echoes the value to standard output with a [Managed] prefix before returning it;
            // ToString runs twice, once for the log and once for the result.
            Console.WriteLine("[Managed] Get Name is {0}", temp.ToString());
            name = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Same 256-character buffer pattern; the value is also logged to the console.
        /// </summary>
        public int getDisplayName(ref String displayName)
        {
            UInt32 size = 256;
            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetDisplayName(m_CVClientExtern, temp, size);
            else
                retVal = CVClient_Nix.cvClientGetDisplayName(m_CVClientExtern, temp, size);
            Console.WriteLine("[Managed] Get Display Name is {0}", temp.ToString());
            displayName = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// 256-character buffer, the same size as the name getters.
        /// </summary>
        public int getNetworkHostname(ref String networkHostName)
        {
            UInt32 size = 256;
            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetNetworkHostname(m_CVClientExtern, temp, size);
            else
                retVal = CVClient_Nix.cvClientGetNetworkHostname(m_CVClientExtern, temp, size);

            networkHostName = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// The mangled form gets a 1024-character buffer, four times the 256 used by
        /// getNetworkHostname.
        /// </summary>
        public int getNetworkHostnameMangled(ref string networkHostNameMangled)
        {
            UInt32 size = 1024;

            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetNetworkHostnameMangled(m_CVClientExtern, temp, size);
            else
                retVal = CVClient_Nix.cvClientGetNetworkHostnameMangled(m_CVClientExtern, temp, size);

            networkHostNameMangled = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// 1024-character buffer; otherwise identical to the other handle-based string getters.
        /// </summary>
        public int getCSHostname(ref string csHostName)
        {
            UInt32 size = 1024;

            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetCSHostname(m_CVClientExtern, temp, size);
            else
                retVal = CVClient_Nix.cvClientGetCSHostname(m_CVClientExtern, temp, size);

            csHostName = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Numeric ref-out getter; releaseId is left untouched if the native side does not write
        /// it.
        /// </summary>
        public int getReleaseId(ref UInt32 releaseId)
        {
            int retVal = 0;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetReleaseId(m_CVClientExtern, ref releaseId);
            else
                retVal = CVClient_Nix.cvClientGetReleaseId(m_CVClientExtern, ref releaseId);

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Uses the largest buffer in this class, 2048 characters.
        /// </summary>
        public int getClientDescription(ref string clientDescription)
        {
            UInt32 size = 2048;

            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetClientDescription(m_CVClientExtern, temp, size);
            else
                retVal = CVClient_Nix.cvClientGetClientDescription(m_CVClientExtern, temp, size);

            clientDescription = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// 1024-character buffer, passed together with the instance handle.
        /// </summary>
        public int getjobResultDirectory(ref string resultDirectory)
        {
            UInt32 size = 1024;

            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetJobResultDirectory(m_CVClientExtern, temp, size);
            else
                retVal = CVClient_Nix.cvClientGetJobResultDirectory(m_CVClientExtern, temp, size);

            resultDirectory = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// platformType goes to the native side before size, matching the argument order of the
        /// cvClientGetCSInstallDirectory import.
        /// </summary>
        public int getCSInstallDirectory(ref string installDirectory, int platformType)
        {
            UInt32 size = 1024;

            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetCSInstallDirectory(m_CVClientExtern, temp, platformType, size);
            else
                retVal = CVClient_Nix.cvClientGetCSInstallDirectory(m_CVClientExtern, temp, platformType, size);

            installDirectory = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// 1024-character buffer; the text comes back exactly as the native side wrote it.
        /// </summary>
        public int getGUIDStr(ref string GUIDStr)
        {
            UInt32 size = 1024;

            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetGUIDStr(m_CVClientExtern, temp, size);
            else
                retVal = CVClient_Nix.cvClientGetGUIDStr(m_CVClientExtern, temp, size);

            GUIDStr = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Reads the id from a native client pointer supplied by the caller, then builds a fresh
        /// wrapper from that id.
        /// </summary>
        public static CVClientCppSharp GetCVClientCppSharpFromCVClientObjHelper(IntPtr cvclientObj)
        {
            // id starts at 0, so if the native call leaves it unwritten the new wrapper is created
            // for id 0.
            uint id = 0;
            int retVal;
            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetClientId(cvclientObj, ref id);
            else
                retVal = CVClient_Nix.cvClientGetClientId(cvclientObj, ref id);

            GC.KeepAlive(cvclientObj);

            // The returned wrapper owns a new native object created by id. cvclientObj is neither
            // stored nor deleted here, so it stays the caller's responsibility.
            return new CVClientCppSharp(id);
        }

        /// <summary>
        /// Makes the same native getLocalClientId call as GetLocalClientId further down; no client
        /// object or handle is involved.
        /// </summary>
        public static int GetLocalClientIdHelper(ref UInt32 clientId)
        {
            if (Util.IsWindows())
            {
                return CVClient_Win.getLocalClientId(ref clientId);
            }
            else
            {
                return CVClient_Nix.getLocalClientId(ref clientId);
            }
        }

        /// <summary>
        /// Static string getter with a 1024-character buffer. It has no GC.KeepAlive because no
        /// instance handle is used.
        /// </summary>
        public static int getLocalNetHostName(ref string netHostName)
        {
            UInt32 size = 1024;

            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
            {
                retVal = CVClient_Win.GetNetHostName(temp, size);
            }
            else
            {
                retVal = CVClient_Nix.GetNetHostName(temp, size);
            }

            netHostName = temp.ToString();

            return retVal;
        }

        //This function is used to on demand index data
        public static void OnDemandDataIndexing(ref string inputString, ref string monitoringPolicyName, ref string fileName, ref string clientName, int encodedInputString, ref int errorCode)
        {
            // The ref string parameters are passed to the native call by value, so this method
            // never reassigns the caller's string variables. Only errorCode is written back.
            if (Util.IsWindows())
            {
                CVClient_Win.onDemandDataIndexing(inputString, monitoringPolicyName, fileName, clientName, encodedInputString, ref errorCode);
            }
            else
            {
                CVClient_Nix.onDemandDataIndexing(inputString, monitoringPolicyName, fileName, clientName, encodedInputString, ref errorCode);
            }
        }

        /// <summary>
        /// Replaces path with the text the native side leaves in a buffer that starts out holding
        /// path itself.
        /// </summary>
        public static void GetMonitoringPolicyContentsFirstpath(ref string path, uint monitoringPolicyId)
        {
            // Seeding the builder with path makes it the native side's input, and EnsureCapacity
            // raises the capacity to at least 8192. A longer path keeps its own larger capacity.
            StringBuilder temp = new StringBuilder(path);
            temp.EnsureCapacity(8192);

            if (Util.IsWindows())
            {
                // The import takes no size argument, so the capacity set above is the only room
                // given to the native side.
                CVClient_Win.getMonitoringPolicyContentsFirstpath(temp, monitoringPolicyId);
            }
            else
            {
                CVClient_Nix.getMonitoringPolicyContentsFirstpath(temp, monitoringPolicyId);
            }

            path = temp.ToString();
        }

        //This function is used to on demand index data
        public static void IndexCollectedDataCVS(uint clientId, string xmlStr, uint flags, int timeoutSec, ref string oxmlStr)
        {
            // xmlStr travels as a StringBuilder, which the marshaller treats as a writable
            // character buffer, with a capacity of at least the length of xmlStr.
            StringBuilder temp = new StringBuilder(xmlStr);
            IntPtr oxmlStrExtern;
            // Filled by the native call with the length of the returned buffer, and used to bound
            // the copy into oxmlStr.
            uint outputSize = 0;

            if (Util.IsWindows())
            {
                // Returns a pointer to output allocated on the native side, which this method must
                // release once it has been copied.
                oxmlStrExtern = CVClient_Win.indexCollectedDataCVS(clientId, temp, flags, timeoutSec, ref outputSize);
            }
            else
            {
                oxmlStrExtern = CVClient_Nix.indexCollectedDataCVS(clientId, temp, flags, timeoutSec, ref outputSize);
            }

            //Get string from extern char
            oxmlStr = Util.UTF8PtrToManagedStr(oxmlStrExtern, outputSize);

            // The release must come after the copy into oxmlStr; once deleteCVClientOutput runs,
            // the pointer no longer refers to usable output.
            if (Util.IsWindows())
            {
                CVClient_Win.deleteCVClientOutput(oxmlStrExtern);
            }
            else
            {
                CVClient_Nix.deleteCVClientOutput(oxmlStrExtern);
            }
        }

        //This function is to process cached files
        public static int CacheUploadHelperManaged(string reqId)
        {
            // Passes reqId as a marshalled string and returns the native status code unchanged.
            if (Util.IsWindows())
            {
                return CVClient_Win.ProcessCachedFiles(reqId);
            }
            else
            {
                return CVClient_Nix.ProcessCachedFiles(reqId);
            }
        }

        // Call cvClient.SendADContentDiscoveryMessage function exposed by cvappmgr
        public static string SendADContentDiscoveryMessage(uint clientId, string path, ref uint outputSize)
        {
            // Converts path to a byte array with Util.ManagedStrToUTF8ByteArray, because the
            // import declares byte[] instead of a string parameter.
            byte[] byteStr = Util.ManagedStrToUTF8ByteArray(path);
            IntPtr outputBuffer;
            if (Util.IsWindows())
                outputBuffer = CVClient_Win.SendADContentDiscoveryMessage(clientId, byteStr, ref outputSize);
            else
                outputBuffer = CVClient_Nix.SendADContentDiscoveryMessage(clientId, byteStr, ref outputSize);

            // outputSize, set by the native call, bounds the copy, and the caller can also read it
            // through the ref parameter.
            string output = Util.UTF8PtrToManagedStr(outputBuffer, outputSize);

            // This buffer is released through XMLHandlerCppSharp's delete_xmlhandler_output rather
            // than deleteCVClientOutput. It is released only after its contents have been copied
            // into output.
            if (Util.IsWindows())
                XMLHandlerCppSharp.XMLHandler_Win.delete_xmlhandler_output(outputBuffer);
            else
                XMLHandlerCppSharp.XMLHandler_Nix.delete_xmlhandler_output(outputBuffer);

            return output;
        }

        //Call cvClient.SendMQInitializerMessage function exposed by cvappmgr
        public static int SendMQInitializerMessage(uint clientId, int subscriptionType)
        {

            // Forwards clientId and subscriptionType and returns the native status code.
            if (Util.IsWindows())
                return CVClient_Win.SendMQInitializerMessage(clientId, subscriptionType);
            else
                return CVClient_Nix.SendMQInitializerMessage(clientId, subscriptionType);
        }
        /// <summary>
        /// Same native call as GetLocalClientIdHelper, with uint written instead of UInt32; the two
        /// names refer to the same type.
        /// </summary>
        public static int GetLocalClientId(ref uint clientId)
        {
            if (Util.IsWindows())
                return CVClient_Win.getLocalClientId(ref clientId);
            else
                return CVClient_Nix.getLocalClientId(ref clientId);
        }

        /// <summary>
        /// Same 256-character buffer pattern as getName.
        /// </summary>
        public int getCommcellName(ref String commcellName)
        {
            UInt32 size = 256;
            StringBuilder temp = new StringBuilder((int)size);

            int retVal;

            if (Util.IsWindows())
                retVal = CVClient_Win.cvClientGetCommCellName(m_CVClientExtern, temp, size);
            else
                retVal = CVClient_Nix.cvClientGetCommCellName(m_CVClientExtern, temp, size);
            // Logs the value to standard output with a [Managed] prefix, like getName and
            // getDisplayName.
            Console.WriteLine("[Managed] Get Commcell Name is {0}", temp.ToString());
            commcellName = temp.ToString();

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// Converts the native int flag into a bool. It returns only that flag, not the native
        /// status code.
        /// </summary>
        public bool getIsDeleted()
        {
            // Starts at 0, so the result is false if the native side leaves it unwritten. Only an
            // exact 1 maps to true, so a value such as 2 also reads as false.
            int bIsDeleted = 0;
            if (Util.IsWindows())
                CVClient_Win.getIsDeleted(m_CVClientExtern, ref bIsDeleted);
            else
                CVClient_Nix.getIsDeleted(m_CVClientExtern, ref bIsDeleted);

            GC.KeepAlive(this);
            
            return bIsDeleted == 1;
        }

        /// <summary>
        /// Imports for non-Windows systems; each declaration must match its twin in CVClient_Win,
        /// since callers switch between the two only on platform.
        /// </summary>
        internal static class CVClient_Nix
        {
            /// <summary>
            /// A bare shared-library file name, found through the platform loader's normal library
            /// search.
            /// </summary>
            const String cvclient_lib = "libCVAppMgrExtern.so";

            /// <summary>
            /// Default DllImport settings apply, so the entry point name is the method name and
            /// strings use the default marshalling charset.
            /// </summary>
            [DllImport(cvclient_lib)]
            public static extern IntPtr createCVClientObjectWithClientId(UInt32 id);

            [DllImport(cvclient_lib)]
            public static extern IntPtr createCVClientObjectWithCommCellIdAndClientId(UInt32 ccid, UInt32 id);

            [DllImport(cvclient_lib)]
            public static extern IntPtr createCVClientObjectWithClientNameAndNetHostName(String name, int bNetHostName);

            [DllImport(cvclient_lib)]
            public static extern IntPtr createCVClientObjectWithCommCellIdClientNameAndNetHostName(UInt32 ccid, String name, int bNetHostName);

            /// <summary>
            /// Expects a handle produced by one of the four create functions above.
            /// </summary>
            [DllImport(cvclient_lib)]
            public static extern void deleteCVClientObject(IntPtr clientPtr);

            /// <summary>
            /// Frees the pointer returned by indexCollectedDataCVS.
            /// </summary>
            [DllImport(cvclient_lib)]
            public static extern void deleteCVClientOutput(IntPtr outputPtr);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetClientId(IntPtr clientPtr, ref UInt32 clientId);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetCommCellId(IntPtr clientPtr, ref UInt32 commCellId);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetOperatingSystemId(IntPtr clientPtr, ref int osId);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetStatus(IntPtr clientPtr, ref UInt32 status);

            /// <summary>
            /// A StringBuilder parameter is marshalled as an in/out character buffer sized by its
            /// capacity.
            /// </summary>
            [DllImport(cvclient_lib)]
            public static extern int cvClientGetShortName(IntPtr clientPtr, StringBuilder shortName, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetName(IntPtr clientPtr, StringBuilder name, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetDisplayName(IntPtr clientPtr, StringBuilder name, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetNetworkHostname(IntPtr clientPtr, StringBuilder networkHostName, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetNetworkHostnameMangled(IntPtr clientPtr, StringBuilder networkHostNameMangled, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetCSHostname(IntPtr clientPtr, StringBuilder csHostName, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetReleaseId(IntPtr clientPtr, ref UInt32 releaseId);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetClientDescription(IntPtr clientPtr, StringBuilder description, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetJobResultDirectory(IntPtr clientPtr, StringBuilder jobResultDirectory, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetCSInstallDirectory(IntPtr clientPtr, StringBuilder installDirectory, int platformType, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetGUIDStr(IntPtr clientPtr, StringBuilder GUIDStr, UInt32 size);

            /// <summary>
            /// The byte array is passed as a pointer to its data, and a native-allocated buffer
            /// comes back as an IntPtr.
            /// </summary>
            [DllImport(cvclient_lib)]
            public static extern IntPtr SendADContentDiscoveryMessage(UInt32 clientId, byte[] path, ref UInt32 outputSize);

            [DllImport(cvclient_lib)]
            public static extern int getLocalClientId(ref UInt32 clientId);

            [DllImport(cvclient_lib)]
            public static extern int getIsDeleted(IntPtr clientPtr, ref int isDeleted);

            [DllImport(cvclient_lib)]
            public static extern int SendMQInitializerMessage(UInt32 clientId, int subscriptionType);

            [DllImport(cvclient_lib)]
            public static extern int GetNetHostName(StringBuilder netHostName, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern void onDemandDataIndexing(String inputString, String monitoringPolicyName, String fileName, String clientName, int encodedInputString, ref int errorCode);

            [DllImport(cvclient_lib)]
            public static extern void getMonitoringPolicyContentsFirstpath(StringBuilder path, UInt32 monitoringPolicyId);

            [DllImport(cvclient_lib)]
            public static extern IntPtr indexCollectedDataCVS(UInt32 clientId, StringBuilder xmlStr, UInt32 flags, int timeoutSec, ref UInt32 outputSize);

            /// <summary>
            /// EntryPoint names the exported symbol explicitly; it matches the method name.
            /// </summary>
            [DllImport(cvclient_lib, EntryPoint = "ProcessCachedFiles")]
            public static extern int ProcessCachedFiles(string requestId);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetCommCellName(IntPtr clientPtr, StringBuilder commcellName, UInt32 size);
        }

        /// <summary>
        /// Windows imports, with the same entry points and signatures as CVClient_Nix.
        /// </summary>
        internal static class CVClient_Win
        {
            /// <summary>
            /// A relative path with backslash separators that leads into a Base directory one level
            /// up.
            /// </summary>
            const String cvclient_lib = "..\\Base\\CVAppMgrExtern.dll";

            [DllImport(cvclient_lib)]
            public static extern IntPtr createCVClientObjectWithClientId(UInt32 id);

            [DllImport(cvclient_lib)]
            public static extern IntPtr createCVClientObjectWithCommCellIdAndClientId(UInt32 ccid, UInt32 id);

            [DllImport(cvclient_lib)]
            public static extern IntPtr createCVClientObjectWithClientNameAndNetHostName(String name, int bNetHostName);

            [DllImport(cvclient_lib)]
            public static extern IntPtr createCVClientObjectWithCommCellIdClientNameAndNetHostName(UInt32 ccid, String name, int bNetHostName);

            /// <summary>
            /// Used only by the finalizer to free the object created by the constructor.
            /// </summary>
            [DllImport(cvclient_lib)]
            public static extern void deleteCVClientObject(IntPtr clientPtr);

            [DllImport(cvclient_lib)]
            public static extern void deleteCVClientOutput(IntPtr outputPtr);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetClientId(IntPtr clientPtr, ref UInt32 clientId);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetCommCellId(IntPtr clientPtr, ref UInt32 commCellId);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetOperatingSystemId(IntPtr clientPtr, ref int osId);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetStatus(IntPtr clientPtr, ref UInt32 status);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetShortName(IntPtr clientPtr, StringBuilder shortName, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetName(IntPtr clientPtr, StringBuilder name, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetDisplayName(IntPtr clientPtr, StringBuilder name, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetNetworkHostname(IntPtr clientPtr, StringBuilder networkHostName, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetNetworkHostnameMangled(IntPtr clientPtr, StringBuilder networkHostNameMangled, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetCSHostname(IntPtr clientPtr, StringBuilder csHostName, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetReleaseId(IntPtr clientPtr, ref UInt32 releaseId);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetClientDescription(IntPtr clientPtr, StringBuilder description, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetJobResultDirectory(IntPtr clientPtr, StringBuilder jobResultDirectory, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetCSInstallDirectory(IntPtr clientPtr, StringBuilder installDirectory, int platformType, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern int cvClientGetGUIDStr(IntPtr clientPtr, StringBuilder GUIDStr, UInt32 size);

            /// <summary>
            /// Its output buffer is freed by the caller through XMLHandlerCppSharp, not through
            /// deleteCVClientOutput.
            /// </summary>
            [DllImport(cvclient_lib)]
            public static extern IntPtr SendADContentDiscoveryMessage(UInt32 clientId, byte[] path, ref UInt32 outputSize);

            [DllImport(cvclient_lib)]
            public static extern int getLocalClientId(ref UInt32 clientId);

            [DllImport(cvclient_lib)]
            public static extern int getIsDeleted(IntPtr clientPtr, ref int isDeleted);

            [DllImport(cvclient_lib)]
            public static extern int SendMQInitializerMessage(UInt32 clientId, int subscriptionType);

            [DllImport(cvclient_lib)]
            public static extern int GetNetHostName(StringBuilder netHostName, UInt32 size);

            [DllImport(cvclient_lib)]
            public static extern void onDemandDataIndexing(String inputString, String monitoringPolicyName, String fileName, String clientName, int encodedInputString, ref int errorCode);

            [DllImport(cvclient_lib)]
            public static extern void getMonitoringPolicyContentsFirstpath(StringBuilder path, UInt32 monitoringPolicyId);

            [DllImport(cvclient_lib)]
            public static extern IntPtr indexCollectedDataCVS(UInt32 clientId, StringBuilder xmlStr, UInt32 flags, int timeoutSec, ref UInt32 outputSize);

            [DllImport(cvclient_lib, EntryPoint = "ProcessCachedFiles")]
            public static extern int ProcessCachedFiles(string requestId);

            /// <summary>
            /// Fills a caller-supplied buffer of at most size characters, the same pattern as the
            /// other string getters.
            /// </summary>
            [DllImport(cvclient_lib)]
            public static extern int cvClientGetCommCellName(IntPtr clientPtr, StringBuilder commcellName, UInt32 size);
        }
    }
}
