/*
 * Calls the native CVAppMgrExtern export for a modified-file list, sending a request string and
 * getting the output back in the same string. GetModifiedFileList2 encodes the request as UTF-8
 * and calls the export for the current platform. It copies the returned buffer into xmlStr using
 * the reported size and then hands the buffer back to the library for release. No native object is
 * created, so the class keeps no native handle.
 */
using System;
using System.Runtime.InteropServices;
using AppMgrCppSharp;

namespace AppMgrCppSharp
{
    public class CollectChangedFilesCppSharp
    {
        bool isDisposed = false;

        public CollectChangedFilesCppSharp()
        {

        }

        internal static class CollectChangedFiles_Nix
        {
            /// <summary>
            /// The Unix binding loads from the ../Base directory, matching the Windows binding's
            /// ..\\Base path.
            /// </summary>
            const string libPath = "../Base/libCVAppMgrExtern.so";

            [DllImport(libPath)]
            public static extern void delete_collectChangedFiles_output(System.IntPtr strPtr);
            [DllImport(libPath)]
            public static extern IntPtr collectChangedFiles_getModifiedFileList2(byte[] inputXMlStr, ref uint outputSize, ref int retVal);
        }

        internal static class CollectChangedFiles_Win
        {
            const string libPath = "..\\Base\\CVAppMgrExtern.dll";
            [DllImport(libPath)]
            public static extern void delete_collectChangedFiles_output(System.IntPtr strPtr);

            [DllImport(libPath)]
            public static extern IntPtr collectChangedFiles_getModifiedFileList2(byte[] inputXMlStr, ref uint outputSize, ref int retVal);
        }

        /// <summary>
        /// xmlStr is both the request and the reply: on return it holds the native output, not the
        /// input. retVal starts at -1 and is returned as the native call leaves it.
        /// </summary>
        public int GetModifiedFileList2(ref string xmlStr, ref string errorString)
        {
            IntPtr tempretVal;
            uint outputSize = 0;
            int retVal = -1;

            byte[] byteXmlStr = Util.ManagedStrToUTF8ByteArray(xmlStr);

            if (Util.IsWindows())
            {
                tempretVal = CollectChangedFiles_Win.collectChangedFiles_getModifiedFileList2(byteXmlStr, ref outputSize, ref retVal);
            }
            else
            {
                tempretVal = CollectChangedFiles_Nix.collectChangedFiles_getModifiedFileList2(byteXmlStr, ref outputSize, ref retVal);
            }

            // The copy must come before the release below, because the string is read from the
            // native buffer.
            xmlStr = Util.UTF8PtrToManagedStr(tempretVal, outputSize);

            if (Util.IsWindows()) {
                CollectChangedFiles_Win.delete_collectChangedFiles_output(tempretVal);
            }
            else {
                CollectChangedFiles_Nix.delete_collectChangedFiles_output(tempretVal);
            }
            return retVal;

        }


    }
}
