/*
 * Wraps a native application-id object from the platform library chosen by Util.IsWindows(). One
 * constructor creates an empty native object, the other builds it from ccid, clid, atid, instid,
 * backupset and subclient, and the finalizer deletes it. Each private instance method passes the
 * handle to a single native call and keeps the wrapper alive until that call returns. The static
 * getDataAccessNodes needs no native object: it encodes the two names as UTF-8, decodes outputSize
 * bytes of native output and then releases that buffer.
 */
using System;
using AppMgrCppSharp;

namespace AppMgrCppSharp
{
    public class ApplicationIdCppSharp
    {
        /// <summary>
        /// Native handle owned by this wrapper; only the finalizer deletes it.
        /// </summary>
        IntPtr m_ApplicationIdPtr;

        public ApplicationIdCppSharp()
        {
            if (Util.IsWindows())
                m_ApplicationIdPtr = ApplicationId_Win.createNewApplicationIdObject();
            else
                m_ApplicationIdPtr = ApplicationId_Nix.createNewApplicationIdObject();
        }

        public ApplicationIdCppSharp(uint ccid, uint clid, uint atid, uint instid, string backupset, string subclient)
        {
            // backupset and subclient are passed straight through as strings here, while
            // getDataAccessNodes converts the same two values to UTF-8 bytes itself.
            if (Util.IsWindows())
                m_ApplicationIdPtr = ApplicationId_Win.createNewApplicationIdObjectWithHierarchy(ccid, clid, atid, instid, backupset, subclient);
            else
                m_ApplicationIdPtr = ApplicationId_Nix.createNewApplicationIdObjectWithHierarchy(ccid, clid, atid, instid, backupset, subclient);
        }

        /// <summary>
        /// There is no Dispose, so the native object lives until the garbage collector finalizes
        /// this wrapper.
        /// </summary>
        ~ApplicationIdCppSharp()
        {
            if (Util.IsWindows())
                ApplicationId_Win.deleteApplicationIdObject(m_ApplicationIdPtr);
            else
                ApplicationId_Nix.deleteApplicationIdObject(m_ApplicationIdPtr);
        }

        private int getApplicationId()
        {
            int retVal = 0;

            if (Util.IsWindows())
                retVal = ApplicationId_Win.applicationIdGetApplicationId(m_ApplicationIdPtr);
            else
                retVal = ApplicationId_Nix.applicationIdGetApplicationId(m_ApplicationIdPtr);

            // Keeps the wrapper, and with it the native object the finalizer would delete, alive
            // until the native call has returned.
            GC.KeepAlive(this);

            return retVal;
        }

        private int createApplicationId()
        {
            int retVal = 0;

            if (Util.IsWindows())
                retVal = ApplicationId_Win.applicationIdCreateApplicationId(m_ApplicationIdPtr);
            else
                retVal = ApplicationId_Nix.applicationIdCreateApplicationId(m_ApplicationIdPtr);

            GC.KeepAlive(this);

            return retVal;
        }

        private int removeApplicationId()
        {
            int retVal = 0;

            if (Util.IsWindows())
                retVal = ApplicationId_Win.applicationIdRemoveApplicationId(m_ApplicationIdPtr);
            else
                retVal = ApplicationId_Nix.applicationIdRemoveApplicationId(m_ApplicationIdPtr);

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// The native client pointer is wrapped through CVClientCppSharp's helper, and the
        /// KeepAlive after it covers both the native call and that wrapping.
        /// </summary>
        private CVClientCppSharp getClient()
        {
            IntPtr client;

            if (Util.IsWindows())
                client = ApplicationId_Win.applicationIdGetClient(m_ApplicationIdPtr);
            else
                client = ApplicationId_Nix.applicationIdGetClient(m_ApplicationIdPtr);

            CVClientCppSharp retVal = CVClientCppSharp.GetCVClientCppSharpFromCVClientObjHelper(client);

            GC.KeepAlive(this);

            return retVal;
        }

        /// <summary>
        /// outputSize and retVal are written by the native call; outputSize is then the byte count
        /// used to decode the result.
        /// </summary>
        public static string getDataAccessNodes(uint ccid, uint clid, uint atid, uint instid, string backupset, string subclient, ref uint outputSize, ref int retVal)
        {
            byte[] byteBackupset = Util.ManagedStrToUTF8ByteArray(backupset);
            byte[] byteSubclient = Util.ManagedStrToUTF8ByteArray(subclient);

            IntPtr temp;

            if (Util.IsWindows())
                temp = ApplicationId_Win.getDataAccessNodes(ccid, clid, atid, instid, byteBackupset, byteSubclient, ref outputSize, ref retVal);
            else
                temp = ApplicationId_Nix.getDataAccessNodes(ccid, clid, atid, instid, byteBackupset, byteSubclient, ref outputSize, ref retVal);

            string retString = Util.UTF8PtrToManagedStr(temp, outputSize);

            if (Util.IsWindows())
            {
                // The result buffer is released through the XML handler's release export, and only
                // after the string has been copied out of it.
                XMLHandlerCppSharp.XMLHandler_Win.delete_xmlhandler_output(temp);
            }
            else
            {
                XMLHandlerCppSharp.XMLHandler_Nix.delete_xmlhandler_output(temp);
            }

            return retString;
        }

    }
}
