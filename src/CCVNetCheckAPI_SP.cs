/*
 * Runs a network connectivity check through a native object in the CVEvExternalExtern library,
 * using the Windows DLL or the Unix shared library as Util.IsWindows() decides.
 * CCVNetCheckAPICppSharp creates the native object in its constructor and deletes it in its
 * finalizer. RunNetworkConnectivityCheck passes the target, relay and source interface names, the
 * platform types, the flags and the relay service name through unchanged and returns the native
 * result.
 */
using System;
using System.Runtime.InteropServices;
using AppMgrCppSharp;

namespace AppMgrCppSharp
{
    /// <summary>
    /// Windows bindings; the Nix class below declares the same three entry points, so callers can
    /// switch platform without changing arguments.
    /// </summary>
    class CCVNetCheckAPI_Win
    {
        const string libPath = "..\\Base\\CVEvExternalExtern.dll";
        [DllImport(libPath)]
        public static extern IntPtr createCCVNetCheckAPIObject();
        [DllImport(libPath)]
        public static extern void deleteCCVNetCheckAPIObject(IntPtr obj);
        /// <summary>
        /// The string parameters carry no MarshalAs attribute, so they use the default DllImport
        /// string marshalling.
        /// </summary>
        [DllImport(libPath)]
        public static extern int CCVNetCheckAPI_RunNetworkConnectivityCheck(IntPtr obj, string targetInterfaceName, uint targetPlatformType, string relayInterfaceName, uint relayPlatformType, ulong flags, string sourceInterfaceName, string relayServiceName);
    }
    class CCVNetCheckAPI_Nix
    {
        const string libPath = "libCVEvExternalExtern.so";
        [DllImport(libPath)]
        public static extern IntPtr createCCVNetCheckAPIObject();
        [DllImport(libPath)]
        public static extern void deleteCCVNetCheckAPIObject(IntPtr obj);
        [DllImport(libPath)]
        public static extern int CCVNetCheckAPI_RunNetworkConnectivityCheck(IntPtr obj, string targetInterfaceName, uint targetPlatformType, string relayInterfaceName, uint relayPlatformType, ulong flags, string sourceInterfaceName, string relayServiceName);
    }
    public class CCVNetCheckAPICppSharp
    {
        /// <summary>
        /// Native handle, created once in the constructor and released only by the finalizer.
        /// </summary>
        IntPtr m_CCVNetCheckAPIExtern;

        public CCVNetCheckAPICppSharp()
        {
            if (Util.IsWindows())
                m_CCVNetCheckAPIExtern = CCVNetCheckAPI_Win.createCCVNetCheckAPIObject();
            else
                m_CCVNetCheckAPIExtern = CCVNetCheckAPI_Nix.createCCVNetCheckAPIObject();
        }
        ~CCVNetCheckAPICppSharp()
        {
            if (Util.IsWindows())
                CCVNetCheckAPI_Win.deleteCCVNetCheckAPIObject(m_CCVNetCheckAPIExtern);
            else
                CCVNetCheckAPI_Nix.deleteCCVNetCheckAPIObject(m_CCVNetCheckAPIExtern);
        }
        /// <summary>
        /// Returns the native check's int result directly; this wrapper does not convert or
        /// interpret it.
        /// </summary>
        public int RunNetworkConnectivityCheck(string targetInterfaceName, uint targetPlatformType, string relayInterfaceName, uint relayPlatformType, ulong flags, string sourceInterfaceName, string relayServiceName, ref string errMessage)
        {
            int ret;
            if (Util.IsWindows())
                ret = CCVNetCheckAPI_Win.CCVNetCheckAPI_RunNetworkConnectivityCheck(m_CCVNetCheckAPIExtern, targetInterfaceName, targetPlatformType, relayInterfaceName, relayPlatformType, flags, sourceInterfaceName, relayServiceName);
            else
                ret = CCVNetCheckAPI_Nix.CCVNetCheckAPI_RunNetworkConnectivityCheck(m_CCVNetCheckAPIExtern, targetInterfaceName, targetPlatformType, relayInterfaceName, relayPlatformType, flags, sourceInterfaceName, relayServiceName);

            // Stops the finalizer from deleting the native object before the native check returns.
            GC.KeepAlive(this);

            return	ret;
        }
    }
}
