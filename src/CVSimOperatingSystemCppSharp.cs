/*
 * Wraps a native object that reports whether an operating-system id denotes Windows. Windows and
 * non-Windows import classes declare the same entry points, and the wrapper picks one with
 * Util.IsWindows in its constructor, finalizer and query. The native object is created when the
 * wrapper is built and deleted when the wrapper is finalized.
 */
using System;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    internal class CVSimOperatingSystem_Win
    {
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "createCVSimOperatingSystemObj")]
        public static extern IntPtr createCVSimOperatingSystemObj();
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "deleteCVSimOperatingSystemObj")]
        public static extern void deleteCVSimOperatingSystemObj(IntPtr obj);
        /// <summary>
        /// By default, ref bool marshals as a four-byte Win32 BOOL, not as a one-byte C++ bool.
        /// </summary>
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "cvSimOperatingSystemIsWindows")]
        public static extern int cvSimOperatingSystemIsWindows(IntPtr obj, ref int nSIMOperatingSystemId, ref bool bValue);
    }

    internal class CVSimOperatingSystem_Nix
    {
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "createCVSimOperatingSystemObj")]
        public static extern IntPtr createCVSimOperatingSystemObj();
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "deleteCVSimOperatingSystemObj")]
        public static extern void deleteCVSimOperatingSystemObj(IntPtr obj);
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "cvSimOperatingSystemIsWindows")]
        public static extern int cvSimOperatingSystemIsWindows(IntPtr obj, ref int nSIMOperatingSystemId, ref bool bValue);
    }

    public class CVSimOperatingSystemCppSharp
    {
        public CVSimOperatingSystemCppSharp()
        {
            // Creates the native object up front; IsWindows relies on this handle being set.
            if (Util.IsWindows())
                m_CVSimOperatingSystemPtr = CVSimOperatingSystem_Win.createCVSimOperatingSystemObj();
            else
                m_CVSimOperatingSystemPtr = CVSimOperatingSystem_Nix.createCVSimOperatingSystemObj();
        }


        ~CVSimOperatingSystemCppSharp()
        {
            if (Util.IsWindows())
                CVSimOperatingSystem_Win.deleteCVSimOperatingSystemObj(m_CVSimOperatingSystemPtr);
            else
                CVSimOperatingSystem_Nix.deleteCVSimOperatingSystemObj(m_CVSimOperatingSystemPtr);
        }

        /// <summary>
        /// Returns the raw native status rather than a Boolean. Both arguments go by reference, so
        /// the native side can read the id and set bValue.
        /// </summary>
        public int IsWindows(ref int nSIMOperatingSystemId, ref bool bValue)
        {
            // Both branches below assign ret, so this initial 0 never reaches the caller.
            int ret = 0;
            if (Util.IsWindows())
                ret = CVSimOperatingSystem_Win.cvSimOperatingSystemIsWindows(m_CVSimOperatingSystemPtr, ref nSIMOperatingSystemId, ref bValue);
            else
                ret = CVSimOperatingSystem_Nix.cvSimOperatingSystemIsWindows(m_CVSimOperatingSystemPtr, ref nSIMOperatingSystemId, ref bValue);
            // Prevents the finalizer from deleting the native object before the call above
            // completes.
            GC.KeepAlive(this);
            return ret;
        }
        /// <summary>
        /// Native handle created in the constructor and released only by the finalizer.
        /// </summary>
        IntPtr m_CVSimOperatingSystemPtr;
    }
}
