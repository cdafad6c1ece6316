/*
 * Wraps one native platform-base object in a managed class so callers can ask it for a directory
 * path as a string. Two static import classes declare the same three native entry points, one
 * bound to the Windows library and one to the non-Windows library. The constructor, finalizer and
 * getGalaxyDirectory each choose between them with Util.IsWindows. The constructor creates the
 * native object and keeps its handle, getGalaxyDirectory reads through that handle, and the
 * finalizer deletes it, so one wrapper owns the handle for its whole life.
 */
using System;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    /// <summary>
    /// Binds to the library named by Util.GetCVAppMgrWinDllName; the non-Windows class below
    /// mirrors it entry for entry, so a signature change must be made in both.
    /// </summary>
    internal class CVPI_PlatformBase_Win
    {
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "createCVPIPlatformBaseObj")]
        public static extern IntPtr createCVPIPlatformBaseObj();
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "deleteCVPIPlatformBaseObj")]
        public static extern void deleteCVPIPlatformBaseObj(IntPtr obj);
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "cvpiPlatformBaseGetGalaxyDirectory")]
        public static extern IntPtr cvpiPlatformBaseGetGalaxyDirectory(IntPtr obj);
    }

    internal class CVPI_PlatformBase_Nix
    {
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "createCVPIPlatformBaseObj")]
        public static extern IntPtr createCVPIPlatformBaseObj();
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "deleteCVPIPlatformBaseObj")]
        public static extern void deleteCVPIPlatformBaseObj(IntPtr obj);
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "cvpiPlatformBaseGetGalaxyDirectory")]
        public static extern IntPtr cvpiPlatformBaseGetGalaxyDirectory(IntPtr obj);
    }

    public class CVPI_PlatformBaseCppSharp
    {
        public CVPI_PlatformBaseCppSharp()
        {
            // Util.IsWindows is asked again in every member rather than stored, so each call binds
            // to the library for the current platform.
            if (Util.IsWindows())
                m_CVPI_PlatformBase = CVPI_PlatformBase_Win.createCVPIPlatformBaseObj();
            else
                m_CVPI_PlatformBase = CVPI_PlatformBase_Nix.createCVPIPlatformBaseObj();
        }

        /// <summary>
        /// Runs on the finalizer thread once the wrapper is unreachable, and hands the stored
        /// handle back to the library that created it.
        /// </summary>
        ~CVPI_PlatformBaseCppSharp()
        {
            if (Util.IsWindows())
                CVPI_PlatformBase_Win.deleteCVPIPlatformBaseObj(m_CVPI_PlatformBase);
            else
                CVPI_PlatformBase_Nix.deleteCVPIPlatformBaseObj(m_CVPI_PlatformBase);
        }

        public string getGalaxyDirectory()
        {
            IntPtr ret;
            if (Util.IsWindows())
                ret = CVPI_PlatformBase_Win.cvpiPlatformBaseGetGalaxyDirectory(m_CVPI_PlatformBase);
            else
                ret = CVPI_PlatformBase_Nix.cvpiPlatformBaseGetGalaxyDirectory(m_CVPI_PlatformBase);
            // Copies the null-terminated native text into a managed string, reading it as ANSI; a
            // zero pointer yields null.
            var retMessage = Marshal.PtrToStringAnsi(ret);
            // Keeps the wrapper reachable until the native call has returned, so the finalizer
            // cannot delete the object while its handle is still in use.
            GC.KeepAlive(this);

            return retMessage;
        }
        /// <summary>
        /// Opaque native handle, set once in the constructor and read by every later call.
        /// </summary>
        IntPtr m_CVPI_PlatformBase;
    }
}
