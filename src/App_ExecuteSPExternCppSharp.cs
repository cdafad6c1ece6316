/*
 * Wraps a native stored-procedure executor object from the CVAppMgrExtern library, using the
 * Windows DLL or the Unix shared library as Util.IsWindows() decides on each call. The constructor
 * creates the native object and keeps its handle. Each of the three execute methods encodes the
 * XML input as UTF-8 and passes it with the handle and a zero transaction pointer. It then copies
 * the returned native buffer into a string and hands that buffer back to the library. Dispose, or
 * else the finalizer, deletes the native object, and a shared flag stops the other from deleting
 * it again.
 */
using AppMgrCppSharp;
using System;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    public class App_ExecuteSPExternCppSharp : IDisposable
    {
        /// <summary>
        /// Handle to the native executor; it is created in the constructor and must not be used
        /// once deleteApp_ExecuteSPObj has run on it.
        /// </summary>
        IntPtr m_App_ExecuteSPPtr;
        /// <summary>
        /// Set by Dispose or the finalizer after the native object is deleted, so that the other
        /// one skips a second delete of the same handle.
        /// </summary>
        bool isDisposed = false;

        public App_ExecuteSPExternCppSharp()
        {
            if (Util.IsWindows())
                m_App_ExecuteSPPtr = App_ExecuteSP_Win.createApp_ExecuteSPObj();
            else
                m_App_ExecuteSPPtr = App_ExecuteSP_Nix.createApp_ExecuteSPObj();
        }

        /// <summary>
        /// Fallback release: deletes the native object only when Dispose has not already done so.
        /// </summary>
        ~App_ExecuteSPExternCppSharp()
        {
            if (!isDisposed)
            {
                if (Util.IsWindows())
                    App_ExecuteSP_Win.deleteApp_ExecuteSPObj(m_App_ExecuteSPPtr);
                else
                    App_ExecuteSP_Nix.deleteApp_ExecuteSPObj(m_App_ExecuteSPPtr);
            }
            isDisposed = true;
        }

        /// <summary>
        /// P/Invoke entry points in the Unix shared library; the set mirrors App_ExecuteSP_Win so
        /// every method can pick either class with identical arguments.
        /// </summary>
        internal static class App_ExecuteSP_Nix {
            const string libPath = "libCVAppMgrExtern.so";

            [DllImport(libPath)]
            public static extern IntPtr createApp_ExecuteSPObj();

            [DllImport(libPath)]
            public static extern void deleteApp_ExecuteSPObj(System.IntPtr obj);

            [DllImport(libPath)]
            public static extern void delete_executesp_output(IntPtr strPtr);

            [DllImport(libPath)]
            public static extern IntPtr App_ExecuteSPexecuteStoredProcedure(IntPtr obj, uint messageId, byte[] xmlInput, IntPtr tran, ref uint outputSize, ref int retVal);

            [DllImport(libPath)]
            public static extern IntPtr App_ExecuteSPexecuteGetStoredProcedure(IntPtr obj, uint messageId, byte[] xmlInput, IntPtr tran, ref uint outputSize, ref int retVal);

            [DllImport(libPath)]
            public static extern IntPtr App_ExecuteSPexecuteSetStoredProcedure(IntPtr obj, uint messageId, byte[] xmlInput, IntPtr tran, ref uint outputSize, ref int retVal);

        }

        /// <summary>
        /// Windows bindings to the same exports, loaded from the DLL in the ..\\Base directory.
        /// </summary>
        internal static class App_ExecuteSP_Win {

            const string libPath = "..\\Base\\CVAppMgrExtern.dll";

            [DllImport(libPath)]
            public static extern IntPtr createApp_ExecuteSPObj();

            [DllImport(libPath)]
            public static extern void deleteApp_ExecuteSPObj(System.IntPtr obj);

            [DllImport(libPath)]
            public static extern void delete_executesp_output(IntPtr strPtr);

            [DllImport(libPath)]
            public static extern IntPtr App_ExecuteSPexecuteStoredProcedure(IntPtr obj, uint messageId, byte[] xmlInput, IntPtr tran, ref uint outputSize, ref int retVal);

            [DllImport(libPath)]
            public static extern IntPtr App_ExecuteSPexecuteGetStoredProcedure(IntPtr obj, uint messageId, byte[] xmlInput, IntPtr tran, ref uint outputSize, ref int retVal);

            [DllImport(libPath)]
            public static extern IntPtr App_ExecuteSPexecuteSetStoredProcedure(IntPtr obj, uint messageId, byte[] xmlInput, IntPtr tran, ref uint outputSize, ref int retVal);

        }

        /// <summary>
        /// Runs the stored procedure for messageId, writes the native output text to outputString
        /// and returns the native status code. retVal starts at -1, so -1 comes back if the native
        /// call leaves it unwritten. outputSize starts at 0, is filled in by the call and is then
        /// used as the length of the returned buffer.
        /// </summary>
        public int executeStoredProcedure(uint messageId, string xmlInput, ref string outputString)
        {
            System.IntPtr tempRetVal;
            uint outputSize = 0;

            int retVal = -1;

            byte[] byteXMLInput = Util.ManagedStrToUTF8ByteArray(xmlInput);


            if (Util.IsWindows())
            {
                // The transaction argument is always IntPtr.Zero; these wrappers offer no way to
                // pass one.
                tempRetVal =
                    App_ExecuteSP_Win.App_ExecuteSPexecuteStoredProcedure(m_App_ExecuteSPPtr, messageId, byteXMLInput, IntPtr.Zero, ref outputSize, ref retVal);
            }
            else
            {
                tempRetVal =
                    App_ExecuteSP_Nix.App_ExecuteSPexecuteStoredProcedure(m_App_ExecuteSPPtr, messageId, byteXMLInput, IntPtr.Zero, ref outputSize, ref retVal);
            }

            // Copy the output first: the buffer is handed back to the library a few lines below,
            // and the string must not depend on it after that.
            outputString = Util.UTF8PtrToManagedStr(tempRetVal, outputSize);

            // Keeps this wrapper reachable until the native call has returned, so the finalizer
            // cannot delete the native object while it is still in use.
            GC.KeepAlive(this);

            if (Util.IsWindows())
            {
                // The buffer came from the native call, so it is returned to the library for
                // release rather than freed on the managed side.
                App_ExecuteSP_Win.delete_executesp_output(tempRetVal);
            }
            else
            {
                App_ExecuteSP_Nix.delete_executesp_output(tempRetVal);
            }

            return retVal;
        }

        /// <summary>
        /// Same sequence as executeStoredProcedure but for the Get export; retVal, outputSize and
        /// the output buffer are handled identically.
        /// </summary>
        public int executeGetStoredProcedure(uint messageId, string xmlInput, ref string outputString)
        {
            System.IntPtr tempRetVal;
            uint outputSize = 0;

            int retVal = -1;

            byte[] byteXMLInput = Util.ManagedStrToUTF8ByteArray(xmlInput);


            if (Util.IsWindows())
            {
                tempRetVal =
                    App_ExecuteSP_Win.App_ExecuteSPexecuteGetStoredProcedure(m_App_ExecuteSPPtr, messageId, byteXMLInput, IntPtr.Zero, ref outputSize, ref retVal);
            }
            else
            {
                tempRetVal =
                    App_ExecuteSP_Nix.App_ExecuteSPexecuteGetStoredProcedure(m_App_ExecuteSPPtr, messageId, byteXMLInput, IntPtr.Zero, ref outputSize, ref retVal);
            }

            outputString = Util.UTF8PtrToManagedStr(tempRetVal, outputSize);

            GC.KeepAlive(this);

            if (Util.IsWindows())
            {
                App_ExecuteSP_Win.delete_executesp_output(tempRetVal);
            }
            else
            {
                App_ExecuteSP_Nix.delete_executesp_output(tempRetVal);
            }

            return retVal;
        }

        /// <summary>
        /// Same sequence again for the Set export of the native call.
        /// </summary>
        public int executeSetStoredProcedure(uint messageId, string xmlInput, ref string outputString)
        {
            System.IntPtr tempRetVal;
            uint outputSize = 0;

            int retVal = -1;

            byte[] byteXMLInput = Util.ManagedStrToUTF8ByteArray(xmlInput);


            if (Util.IsWindows())
            {
                tempRetVal =
                    App_ExecuteSP_Win.App_ExecuteSPexecuteSetStoredProcedure(m_App_ExecuteSPPtr, messageId, byteXMLInput, IntPtr.Zero, ref outputSize, ref retVal);
            }
            else
            {
                tempRetVal =
                    App_ExecuteSP_Nix.App_ExecuteSPexecuteSetStoredProcedure(m_App_ExecuteSPPtr, messageId, byteXMLInput, IntPtr.Zero, ref outputSize, ref retVal);
            }

            outputString = Util.UTF8PtrToManagedStr(tempRetVal, outputSize);

            GC.KeepAlive(this);

            if (Util.IsWindows())
            {
                App_ExecuteSP_Win.delete_executesp_output(tempRetVal);
            }
            else
            {
                App_ExecuteSP_Nix.delete_executesp_output(tempRetVal);
            }

            return retVal;
        }

        /// <summary>
        /// Deletes the native object deterministically; a second call, or a later finalizer run,
        /// does not touch the handle because isDisposed is already true.
        /// </summary>
        public void Dispose() {
            if (isDisposed)
                return;

            if (Util.IsWindows())
                App_ExecuteSP_Win.deleteApp_ExecuteSPObj(m_App_ExecuteSPPtr);
            else
                App_ExecuteSP_Nix.deleteApp_ExecuteSPObj(m_App_ExecuteSPPtr);

            isDisposed = true;
        }

    }

}
