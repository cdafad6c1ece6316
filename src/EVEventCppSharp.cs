/*
 * Drives a native event object that collects integer and string arguments, raises an event for an
 * id and job, formats message text, and sets application context. Windows and non-Windows import
 * classes declare the same entry points, and each member selects one with Util.IsWindows. An
 * instance either creates its own native object or derives one from an existing native pointer. It
 * then routes every call through that handle until the finalizer deletes it. The evPrintf
 * overloads copy native UTF-8 text into a managed string and then release the native buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    public class EVEventCppSharp
    {
        /// <summary>
        /// Both import lists must stay identical apart from the library. Strings marked LPStr cross
        /// as ANSI, while pushed strings are sent as byte arrays.
        /// </summary>
        internal static class EVEvent_Win
        {
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "evEventGetObject")]
            public static extern IntPtr evEventGetObject();
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "evEventGetWithDebugFileInstance")]
            public static extern IntPtr evEventGetWithDebugFileInstance(IntPtr evPtr);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "evEventPushInteger")]
            public static extern int evEventPushInteger(IntPtr evPtr, int i);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "evEventPushString")]
            public static extern void evEventPushString(IntPtr evPtr, Byte[] i);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "evEventInfo")]
            public static extern void evEventInfo(IntPtr evPtr, int id, UInt32 jobID, int ET_Flags);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "EvEvent_initializeEventManaged")]
            public static extern int EvEvent_initializeEventManaged(IntPtr obj, int applicationType, [MarshalAs(UnmanagedType.LPStr)] string inApplicationName, int inJobID);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "evEventDeleteObject")]
            public static extern void evEventDeleteObject(IntPtr evPtr);
            /// <summary>
            /// The size here is 32-bit, while the locale variant below takes a 64-bit size, so the
            /// two managed overloads convert sizes differently.
            /// </summary>
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "evPrintfWithSequenceNum")]
            public static extern IntPtr evPrintfWithSequenceNum(IntPtr evPtr, UInt32 msgId, ref UInt32 msgSize, Int64 sequenceNumber);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "evPrintfWithLocaleId")]
            public static extern IntPtr evPrintfWithLocaleId(IntPtr evPtr, UInt32 msgId, ref UInt64 msgSize, UInt32 localeId);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "EvEvent_setFocusForManaged")]
            public static extern void EvEvent_setFocusForManaged(IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string vmName, int productType, int bOverWrite);
        }
        internal static class EVEvent_Nix
        {
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "evEventGetObject")]
            public static extern IntPtr evEventGetObject();
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "evEventGetWithDebugFileInstance")]
            public static extern IntPtr evEventGetWithDebugFileInstance(IntPtr evPtr);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "evEventPushInteger")]
            public static extern int evEventPushInteger(IntPtr evPtr, int i);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "evEventPushString")]
            public static extern void evEventPushString(IntPtr evPtr, Byte[] i);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "evEventInfo")]
            public static extern void evEventInfo(IntPtr evPtr, int id, UInt32 jobID, int ET_Flags);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "EvEvent_initializeEventManaged")]
            public static extern int EvEvent_initializeEventManaged(IntPtr obj, int applicationType, [MarshalAs(UnmanagedType.LPStr)] string inApplicationName, int inJobID);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "evEventDeleteObject")]
            public static extern void evEventDeleteObject(IntPtr evPtr);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "evPrintfWithSequenceNum")]
            public static extern IntPtr evPrintfWithSequenceNum(IntPtr evPtr, UInt32 msgId, ref UInt32 msgSize, Int64 sequenceNumber);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "evPrintfWithLocaleId")]
            public static extern IntPtr evPrintfWithLocaleId(IntPtr evPtr, UInt32 msgId, ref UInt64 msgSize, UInt32 localeId);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "EvEvent_setFocusForManaged")]
            public static extern void EvEvent_setFocusForManaged(IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string vmName, int productType, int bOverWrite);
        }
        /// <summary>
        /// All three members share the value 0, so they compare equal and cannot be told apart as
        /// enum values.
        /// </summary>
        public enum CV_MSGS
        {
            MSG_GUIMSG_USER_PASSWORD_CHANGE_NOTIFICATION_EMAIL_TEMPLATE_BODY = 0,
            MSG_GUIMSG_USER_PASSWORD_CHANGE_NOTIFICATION_EMAIL_TEMPLATE_BODY_TITLE = 0,
            MSG_GUIMSG_USER_PASSWORD_CHANGE_NOTIFICATION_EMAIL_SUBJECT = 0,
        }
        /// <summary>
        /// Native event handle, obtained in either constructor and deleted only by the finalizer.
        /// </summary>
        private IntPtr m_EvEventExtern;
        public EVEventCppSharp()
        {
            if (Util.IsWindows())
                m_EvEventExtern = EVEvent_Win.evEventGetObject();
            else
                m_EvEventExtern = EVEvent_Nix.evEventGetObject();
        }
        /// <summary>
        /// evPrintr itself is not kept; the instance stores the handle the native side returns for
        /// it, and the finalizer later deletes that returned handle.
        /// </summary>
        public EVEventCppSharp(IntPtr evPtr)
        {
            if (Util.IsWindows())
                m_EvEventExtern = EVEvent_Win.evEventGetWithDebugFileInstance(evPtr);
            else
                m_EvEventExtern = EVEvent_Nix.evEventGetWithDebugFileInstance(evPtr);
        }
        /// <summary>
        /// Returns the native result unchanged, with no translation into success or failure.
        /// </summary>
        public int push(int i)
        {
            int retVal;
            if (Util.IsWindows())
                retVal = EVEvent_Win.evEventPushInteger(m_EvEventExtern, i);
            else
                retVal = EVEvent_Nix.evEventPushInteger(m_EvEventExtern, i);
            GC.KeepAlive(this);
            return retVal;
        }
        public void push(string i)
        {
            // Encodes the text as UTF-8 bytes through Util, so the native side receives UTF-8
            // rather than ANSI text.
            Byte[] uArr = Util.ManagedStrToUTF8ByteArray(i);
            if (Util.IsWindows())
                EVEvent_Win.evEventPushString(m_EvEventExtern, uArr);
            else
                EVEvent_Nix.evEventPushString(m_EvEventExtern, uArr);
            GC.KeepAlive(this);
        }
        ~EVEventCppSharp()
        {
            if (Util.IsWindows())
                EVEvent_Win.evEventDeleteObject(m_EvEventExtern);
            else
                EVEvent_Nix.evEventDeleteObject(m_EvEventExtern);
        }
        /// <summary>
        /// Forwards the event id, job id and flags; nothing is returned, so failures are not
        /// visible here.
        /// </summary>
        public void info(int id, UInt32 jobID, int ET_Flags)
        {
            if (Util.IsWindows())
                EVEvent_Win.evEventInfo(m_EvEventExtern, id, jobID, ET_Flags);
            else
                EVEvent_Nix.evEventInfo(m_EvEventExtern, id, jobID, ET_Flags);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// This overload is chosen when the last argument is an Int64. For example, evPrintf(5, ref
        /// s, 0, 7L) binds here, while evPrintf(5, ref s, 0, 7) binds the int overload below
        /// because int is an exact match. The message is both stored in msg and returned.
        /// </summary>
        public string evPrintf(UInt32 msgId, ref string msg, UInt32 msgSize, Int64 sequenceNumber)
        {
            IntPtr AMessage;
            if (Util.IsWindows())
                AMessage = EVEvent_Win.evPrintfWithSequenceNum(m_EvEventExtern, msgId, ref msgSize, sequenceNumber);
            else
                AMessage = EVEvent_Nix.evPrintfWithSequenceNum(m_EvEventExtern, msgId, ref msgSize, sequenceNumber);
            // msgSize now holds the value set by the native call and is passed as the length for
            // decoding the UTF-8 text.
            msg = Util.UTF8PtrToManagedStr(AMessage, msgSize);
            // The native buffer is released only after its text has been copied; reversing these
            // steps would decode freed memory.
            if (Util.IsWindows())
            {
                QAPICommand_Win.delete_qcommand_output(AMessage);
            }
            else
            {
                QAPICommand_Nix.delete_qcommand_output(AMessage);
            }
            GC.KeepAlive(this);
            return msg;
        }

        public string evPrintf(UInt32 msgId, ref string msg, UInt32 msgSize, int localeId)
        {
            IntPtr AMessage;
            // Widened to 64 bits because this native entry point takes a 64-bit size; it is
            // narrowed back after the call.
            UInt64 msgSizeLL = msgSize;
            // In an unchecked context, the (uint) cast wraps a negative localeId; for example, -1
            // becomes 4294967295.
            if (Util.IsWindows())
                AMessage = EVEvent_Win.evPrintfWithLocaleId(m_EvEventExtern, msgId, ref msgSizeLL, (uint)localeId);
            else
                AMessage = EVEvent_Nix.evPrintfWithLocaleId(m_EvEventExtern, msgId, ref msgSizeLL, (uint)localeId);
            // In an unchecked context, the cast to UInt32 keeps only the low 32 bits; for example,
            // a size of 4294967296 becomes 0.
            msg = Util.UTF8PtrToManagedStr(AMessage, (UInt32)msgSizeLL);
            if (Util.IsWindows())
            {
                QAPICommand_Win.delete_qcommand_output(AMessage);
            }
            else
            {
                QAPICommand_Nix.delete_qcommand_output(AMessage);
            }
            GC.KeepAlive(this);
            return msg;
        }
        /// <summary>
        /// bOverWrite crosses as 1 or 0, and vmName crosses as ANSI text.
        /// </summary>
        public void setFocusForManaged(string vmName, int productType, bool bOverWrite)
        {
            if (Util.IsWindows())
                EVEvent_Win.EvEvent_setFocusForManaged(m_EvEventExtern, vmName, productType, bOverWrite == true ? 1 : 0);
            else
                EVEvent_Nix.EvEvent_setFocusForManaged(m_EvEventExtern, vmName, productType, bOverWrite == true ? 1 : 0);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Returns true only when native initialization returns a value above zero; 0 or a negative
        /// code gives false.
        /// </summary>
        public bool initializeEventManaged(int applicationType, string inApplicationName, int inJobID)
        {
            bool retVal=false;
            if (Util.IsWindows())
                retVal = EVEvent_Win.EvEvent_initializeEventManaged(m_EvEventExtern, applicationType, inApplicationName, inJobID)>0;
            else
                retVal = EVEvent_Nix.EvEvent_initializeEventManaged(m_EvEventExtern, applicationType, inApplicationName, inJobID)>0;
            GC.KeepAlive(this);
            return retVal;
        }
    }
}
