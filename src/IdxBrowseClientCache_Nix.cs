/*
 * Binds by P/Invoke the C entry points of a native browse-client cache: the handle from the create
 * call is passed first to Browse and SetTimeout, and is given back to the delete call.
 */
using System;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    /* Extern "C" functions */
    static class IdxBrowseClientCache_Nix
    {
        [DllImport("libCVAppMgrExtern.so", EntryPoint = "createIdxBrowseClientCacheObj")]
        public static extern IntPtr createIdxBrowseClientCacheObj();
        [DllImport("libCVAppMgrExtern.so", EntryPoint = "deleteIdxBrowseClientCacheObj")]
        public static extern void deleteIdxBrowseClientCacheObj(IntPtr obj);

        /// <summary>
        /// The marshaller does not free the returned IntPtr, and xmlInput is sent as an ANSI string
        /// by default.
        /// </summary>
        [DllImport("libCVAppMgrExtern.so", EntryPoint = "IdxBrowseClientCache_Browse")]
        public static extern IntPtr IdxBrowseClientCache_Browse(IntPtr obj, string xmlInput, ref int retCode, ref uint xmlOutputStrSize);
        [DllImport("libCVAppMgrExtern.so", EntryPoint = "IdxBrowseClientCache_SetTimeout")]
        public static extern void IdxBrowseClientCache_SetTimeout(IntPtr obj, int timeout);
        [DllImport("libCVAppMgrExtern.so", EntryPoint = "delete_browse_output")]
        public static extern void delete_browse_output(IntPtr strPtr);
    }
}
