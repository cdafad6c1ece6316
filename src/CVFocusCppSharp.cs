using System;
using System.Runtime.InteropServices;

/**
 * @addtogroup Production_Application_Manager_API
 * @{
 * @file
 */

namespace AppMgrCppSharp
{
    /*!
     *  @brief Class provide internal interface for focus control on the windows application
     *  
     *  This class provides internals methods for changing and obtaining the current focus on the windows application instances.
     *
     *  Unless implid all methodes are static
     */
    public class CVFocusCppSharp
    {
        //**************
        //*   Methods
        //**************
    
        // C# wrapper class for extern "C" methods.
        internal static class CVFocus_Nix
        {
            /// <summary>
            /// The Unix build of the native library is looked up by file name, so it has to be on
            /// the loader search path of the process.
            /// </summary>
            [DllImport("libCVAppMgrExtern.so", EntryPoint = "setInstanceFocusForManaged")]
            public static extern void setInstanceFocusForManaged(string instanceName);

            [DllImport("libCVAppMgrExtern.so", EntryPoint = "getInstanceFocusForManaged")]
            public static extern IntPtr getInstanceFocusForManaged();

        };

        // C# wrapper class for extern "C" methods.
        internal static class CVFocus_Win
        {
            /// <summary>
            /// This path is relative, so on Windows the DLL is resolved against the loader's search
            /// base and breaks if the Base folder is not a sibling of it.
            /// </summary>
            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "setInstanceFocusForManaged")]
            public static extern void setInstanceFocusForManaged(string instanceName);

            [DllImport("..\\Base\\CVAppMgrExtern.dll", EntryPoint = "getInstanceFocusForManaged")]
            public static extern IntPtr getInstanceFocusForManaged();
        
            
        };

        /*!
         * Set focus control on the a choosed windows application instance
         *
         * This method set focus control on the a choosed windows application instance.
         *
         * @param instanceName is instance name of windows application what need to get focus control
         */
        public static void setInstanceFocus(string instanceName)
        {
            // Both wrappers bind the same entry point, so only the library chosen by this check is
            // ever loaded. The other DllImport is never touched at run time.
            if (Util.IsWindows())
                CVFocus_Win.setInstanceFocusForManaged(instanceName);
            else
                CVFocus_Nix.setInstanceFocusForManaged(instanceName);
        }


        /*!
         * Obtain instance name of the windows application what has focus control
         *
         * This method obtain instance name of the windows application what currently has focus control.
         *
         * @return instance name of the windows application what currently has focus control
         */
        public static string getInstanceFocus()
        {
            IntPtr tmpInstanceName;

            if (Util.IsWindows())
                 tmpInstanceName = CVFocus_Win.getInstanceFocusForManaged();
            else
                 tmpInstanceName = CVFocus_Nix.getInstanceFocusForManaged();

            // The native side returns a zero-terminated ANSI string. The pointer is not freed
            // here, so its memory stays owned by the native library.
            return Marshal.PtrToStringAnsi(tmpInstanceName); // zero terminated
        }
    }
}
/** @} */
