/*
 * Declares the same five entry points as the Nix bindings against a DLL named by a relative path,
 * so which file loads depends on the directory that path is resolved against.
 */
using System;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    /* Extern "C" functions */
    static class IdxBrowseClientCache_Win
    {
        [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "createIdxBrowseClientCacheObj")]
        public static extern IntPtr createIdxBrowseClientCacheObj();
        [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "deleteIdxBrowseClientCacheObj")]
        public static extern void deleteIdxBrowseClientCacheObj(IntPtr obj);

        /// <summary>
        /// retCode and xmlOutputStrSize are passed by reference so the native side can write them
        /// back alongside the returned pointer.
        /// </summary>
        [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "IdxBrowseClientCache_Browse")]
        public static extern IntPtr IdxBrowseClientCache_Browse(IntPtr obj, string xmlInput, ref int retCode, ref uint xmlOutputStrSize);
        [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "IdxBrowseClientCache_SetTimeout")]
        public static extern void IdxBrowseClientCache_SetTimeout(IntPtr obj, int timeout);
        [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "delete_browse_output")]
        public static extern void delete_browse_output(IntPtr strPtr);
    }
}
