/*
 * Wraps a native adapters object from the CVAppMgrExtern library so that managed code can turn a
 * locale name into a numeric locale id. The constructor creates the native object and keeps its
 * handle, getLocaleId passes that handle to the native lookup, and the finalizer deletes it. Each
 * of these picks the Windows or Unix binding at run time through Util.IsWindows.
 */
using System;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    public class EvLocaleCppSharp
    {
        /// <summary>
        /// Native handle held by this instance from construction until the finalizer deletes it,
        /// and passed as the first argument of every native lookup.
        /// </summary>
        private IntPtr m_AdaptersObj;  // EvLocaleAdapters object

        public EvLocaleCppSharp()
        {
            if (Util.IsWindows())
                m_AdaptersObj = EvLocale_Win.createAdaptersObj();
            else
                m_AdaptersObj = EvLocale_Nix.createAdaptersObj();
        }

        ~EvLocaleCppSharp()
        {
            if (Util.IsWindows())
                EvLocale_Win.deleteAdaptersObj(m_AdaptersObj);
            else
                EvLocale_Nix.deleteAdaptersObj(m_AdaptersObj);
        }

        /// <summary>
        /// Returns the native result code unchanged, while localeId is passed by reference so the
        /// native lookup writes the id straight into the caller's variable.
        /// </summary>
        public int getLocaleId(string localeName, ref uint localeId)
        {
            int retVal = 0;
            if (Util.IsWindows())
                retVal = EvLocale_Win.evLocaleGetLocaleId(m_AdaptersObj, localeName, ref localeId);
            else
                retVal = EvLocale_Nix.evLocaleGetLocaleId(m_AdaptersObj, localeName, ref localeId);

            // Keeps this wrapper reachable until the native lookup returns, so the finalizer
            // cannot delete m_AdaptersObj while it is still in use.
            GC.KeepAlive (this);
            return retVal;
        }

        // --------------- Nix extern functions ----------------------- //
        internal static class EvLocale_Nix
        {
            /// <summary>
            /// Unix binding, loaded from the shared object by bare file name.
            /// </summary>
            [DllImport("libCVAppMgrExtern.so", EntryPoint = "createAdaptersObj")]
            public static extern IntPtr createAdaptersObj();

            [DllImport("libCVAppMgrExtern.so", EntryPoint = "deleteAdaptersObj")]
            public static extern void deleteAdaptersObj(IntPtr obj);

            [DllImport("libCVAppMgrExtern.so", EntryPoint = "evLocaleGetLocaleId")]
            public static extern int evLocaleGetLocaleId(IntPtr adaptersObj,
                                                         string localeName, 
                                                         ref uint localeId);
        }

        // --------------- Win extern functions ----------------------- //
        internal static class EvLocale_Win
        {
            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "createAdaptersObj")]
            public static extern IntPtr createAdaptersObj();

            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "deleteAdaptersObj")]
            public static extern void deleteAdaptersObj(IntPtr obj);

            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "evLocaleGetLocaleId")]
            public static extern int evLocaleGetLocaleId(IntPtr adaptersObj,
                                                         string localeName,
                                                         ref uint localeId);

        }
    }
}
