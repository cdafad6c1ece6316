/*
 * Exposes a native named event object to managed code. The constructor asks the native library to
 * create the event from a name and an options value and keeps the returned pointer. SetEvent
 * signals the event through that pointer, and the finalizer deletes it. SetEvent_Service is static
 * and signals an event by name alone, with no instance pointer. Each method chooses the Windows or
 * Unix binding at run time.
 */
using System;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    public class FxNamedEventManaged
    {
        /// <summary>
        /// Pointer to the native event object, set once in the constructor and released only by the
        /// finalizer.
        /// </summary>
        private IntPtr m_FxEventPtr;

        public FxNamedEventManaged(string eventName, int options)
        {
            if (Util.IsWindows())
                m_FxEventPtr = FxNamedEventManaged_Win.createFxNamedEventObj(eventName, options);
            else
                m_FxEventPtr = FxNamedEventManaged_Nix.createFxNamedEventObj(eventName, options);
        }

        public void SetEvent()
        {
            if (Util.IsWindows())
                FxNamedEventManaged_Win.setEvent(m_FxEventPtr);
            else
                FxNamedEventManaged_Nix.setEvent(m_FxEventPtr);

            // Stops the object from being finalized, and the native event deleted, before setEvent
            // has returned.
            GC.KeepAlive(this);
        }

        ~FxNamedEventManaged()
        {
            if (Util.IsWindows())
                FxNamedEventManaged_Win.deleteFxNamedEventObj(m_FxEventPtr);
            else
                FxNamedEventManaged_Nix.deleteFxNamedEventObj(m_FxEventPtr);
        }

        /// <summary>
        /// Takes only the event name and never touches m_FxEventPtr, so it can be called without
        /// creating an instance.
        /// </summary>
        public static void SetEvent_Service(string eventName)
        {
            if (Util.IsWindows())
                FxNamedEventManaged_Win.SetEvent_Service(eventName);
            else
                FxNamedEventManaged_Nix.SetEvent_Service(eventName);
        }

        // --------------- Nix extern functions ----------------------- //
        internal static class FxNamedEventManaged_Nix
        {
            /// <summary>
            /// Shared library name used by all four Unix entry points; the Windows class below
            /// binds the same entry point names from a DLL.
            /// </summary>
            const string libPath = "libCVAppMgrExtern.so";

            [DllImport(libPath, EntryPoint = "createFxNamedEventObj")]
            public static extern IntPtr createFxNamedEventObj(string eventName, int options);

            [DllImport(libPath, EntryPoint = "setEvent")]
            public static extern void setEvent(IntPtr intPtr);

            [DllImport(libPath, EntryPoint = "deleteFxNamedEventObj")]
            public static extern void deleteFxNamedEventObj(IntPtr obj);

            [DllImport(libPath, EntryPoint = "SetEvent_Service")]
            public static extern void SetEvent_Service(string eventName);

        }

        // --------------- Win extern functions ----------------------- //
        internal static class FxNamedEventManaged_Win
        {
            const string libPath = "..\\Base\\CVAppMgrExtern.dll";

            [DllImport(libPath, EntryPoint = "createFxNamedEventObj")]
            public static extern IntPtr createFxNamedEventObj(string eventName, int options);

            [DllImport(libPath, EntryPoint = "setEvent")]
            public static extern void setEvent(IntPtr intPtr);

            [DllImport(libPath, EntryPoint = "deleteFxNamedEventObj")]
            public static extern void deleteFxNamedEventObj(IntPtr obj);

            [DllImport(libPath, EntryPoint = "SetEvent_Service")]
            public static extern void SetEvent_Service(string eventName);

        }
    }
}
