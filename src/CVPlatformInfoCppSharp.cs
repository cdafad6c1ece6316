/*
 * Exposes a native key-value store addressed by section and field name. It offers typed reads of
 * 64-bit unsigned numbers, 32-bit unsigned numbers and strings, plus numeric and string writes and
 * field deletes. Nested import classes declare identical entry points for the Windows and
 * non-Windows libraries, and each method chooses one with Util.IsWindows. The constructor creates
 * the native object, each accessor passes its handle together with the two names, and the
 * finalizer deletes it. Every accessor turns the native int result into a Boolean that is true
 * only when that result is above zero.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    public class CVPlatformInfoCppSharp
    {
        /// <summary>
        /// No CharSet is given, so the string parameters use the default ANSI marshaling; this list
        /// and the non-Windows list must stay identical apart from the library name.
        /// </summary>
        internal class CVPlatformInfo_Win
        {
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "createCVPlatformInfoObj")]
            public static extern IntPtr createCVPlatformInfoObj();
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "deleteCVPlatformInfoObj")]
            public static extern void deleteCVPlatformInfoObj(IntPtr obj);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "CVPlatformInfoObjGetLongLong")]
            public static extern int CVPlatformInfoObjGetLongLong(IntPtr obj, string sectionName, string fieldName, ref ulong fieldValue);
            /// <summary>
            /// fieldValue is a caller-allocated buffer that the native side fills, and fieldSize is
            /// passed by reference so the native side can read that buffer's size and update it.
            /// </summary>
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "CVPlatformInfoObjGetString")]
            public static extern int CVPlatformInfoObjGetString(IntPtr obj, string sectionName, string fieldName, System.Text.StringBuilder fieldValue, ref int fieldSize);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "CVPlatformInfoObjGetNumber")]
            public static extern int CVPlatformInfoObjGetNumber(IntPtr obj, string sectionName, string fieldName, ref UInt32 value);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "CVPlatformInfoObjSetNumber")]
            public static extern int CVPlatformInfoObjSetNumber(IntPtr obj, string sectionName, string fieldName, UInt32 value);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "CVPlatformInfoObjSetString")]
            public static extern int CVPlatformInfoObjSetString(IntPtr obj, string sectionName, string fieldName, string fieldValue);
            [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "CVPlatformInfoObjDeleteField")]
            public static extern int CVPlatformInfoObjDeleteField(IntPtr obj, string sectionName, string fieldName);
        }

        internal class CVPlatformInfo_Nix
        {
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "createCVPlatformInfoObj")]
            public static extern IntPtr createCVPlatformInfoObj();
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "deleteCVPlatformInfoObj")]
            public static extern void deleteCVPlatformInfoObj(IntPtr obj);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "CVPlatformInfoObjGetLongLong")]
            public static extern int CVPlatformInfoObjGetLongLong(IntPtr obj, string sectionName, string fieldName, ref ulong fieldValue);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "CVPlatformInfoObjGetString")]
            public static extern int CVPlatformInfoObjGetString(IntPtr obj, string sectionName, string fieldName, System.Text.StringBuilder fieldValue, ref int fieldSize);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "CVPlatformInfoObjGetNumber")]
            public static extern int CVPlatformInfoObjGetNumber(IntPtr obj, string sectionName, string fieldName, ref UInt32 value);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "CVPlatformInfoObjSetNumber")]
            public static extern int CVPlatformInfoObjSetNumber(IntPtr obj, string sectionName, string fieldName, UInt32 value);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "CVPlatformInfoObjSetString")]
            public static extern int CVPlatformInfoObjSetString(IntPtr obj, string sectionName, string fieldName, string fieldValue);
            [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "CVPlatformInfoObjDeleteField")]
            public static extern int CVPlatformInfoObjDeleteField(IntPtr obj, string sectionName, string fieldName);
        }

        /// <summary>
        /// Creates the native object once; every later call on this instance goes through the
        /// stored handle.
        /// </summary>
        public CVPlatformInfoCppSharp()
        {
            if (Util.IsWindows())
            {
                m_CVPlatformInfoExtern = CVPlatformInfo_Win.createCVPlatformInfoObj();
            }
            else
            {
                m_CVPlatformInfoExtern = CVPlatformInfo_Nix.createCVPlatformInfoObj();
            }
        }

        /// <summary>
        /// Releases the native object after the wrapper becomes unreachable; no other member frees
        /// it.
        /// </summary>
        ~CVPlatformInfoCppSharp()
        {
            if (Util.IsWindows())
            {
                CVPlatformInfo_Win.deleteCVPlatformInfoObj(m_CVPlatformInfoExtern);
            }
            else
            {
                CVPlatformInfo_Nix.deleteCVPlatformInfoObj(m_CVPlatformInfoExtern);
            }
        }

        /// <summary>
        /// Reads a 64-bit unsigned field. fieldValue is passed straight through by reference, so
        /// whatever the caller put in it is what the native side sees and may replace.
        /// </summary>
        public Boolean getValue(String sectionName, String fieldName, ref ulong fieldValue)
        {
            int retVal;
            if (Util.IsWindows())
            {
                retVal = CVPlatformInfo_Win.CVPlatformInfoObjGetLongLong(m_CVPlatformInfoExtern, sectionName, fieldName, ref fieldValue);
            }
            else
            {
                retVal = CVPlatformInfo_Nix.CVPlatformInfoObjGetLongLong(m_CVPlatformInfoExtern, sectionName, fieldName, ref fieldValue);
            }
            // Keeps this instance alive until the native call returns, so the finalizer cannot
            // free the handle mid-call.
            GC.KeepAlive(this);
            // A native result of 1 gives true; 0 or any negative code gives false.
            return retVal > 0;
        }

        /// <summary>
        /// Reads a string field into a 1024-character buffer and copies it out. fieldValue is
        /// assigned on every path, so after a failed read it holds whatever text the buffer
        /// contains, or an empty string if nothing was written.
        /// </summary>
        public Boolean getValue(String sectionName, String fieldName, ref String fieldValue)
        {
            // Both the builder's capacity and the size handed to the native side come from this
            // one value, so the two start equal.
            int max_string = 1024;
            StringBuilder result = new StringBuilder(max_string);
            int retVal;
            if (Util.IsWindows())
            {
                retVal = CVPlatformInfo_Win.CVPlatformInfoObjGetString(m_CVPlatformInfoExtern, sectionName, fieldName, result, ref max_string);
            }
            else
            {
                retVal = CVPlatformInfo_Nix.CVPlatformInfoObjGetString(m_CVPlatformInfoExtern, sectionName, fieldName, result, ref max_string);
            }
            GC.KeepAlive(this);
            // The builder's contents are copied back from the native buffer up to the first null
            // character, and that text becomes the result.
            fieldValue = result.ToString();
            return retVal > 0;
        }

        /// <summary>
        /// Same pattern as the 64-bit read, for a 32-bit unsigned field; the caller's value again
        /// goes in by reference.
        /// </summary>
        public Boolean getValue(String sectionName, String fieldName, ref UInt32 fieldValue)
        {
            int retVal;
            if (Util.IsWindows())
            {
                retVal = CVPlatformInfo_Win.CVPlatformInfoObjGetNumber(m_CVPlatformInfoExtern, sectionName, fieldName, ref fieldValue);
            }
            else
            {
                retVal = CVPlatformInfo_Nix.CVPlatformInfoObjGetNumber(m_CVPlatformInfoExtern, sectionName, fieldName, ref fieldValue);
            }
            GC.KeepAlive(this);
            return retVal > 0;
        }

        /// <summary>
        /// Writes a 32-bit unsigned number into the named section and field, and reports true only
        /// for a native result above zero.
        /// </summary>
        public Boolean setValue(String sectionName, String fieldName, UInt32 fieldValue)
        {
            int retVal;
            if (Util.IsWindows())
            {
                retVal = CVPlatformInfo_Win.CVPlatformInfoObjSetNumber(m_CVPlatformInfoExtern, sectionName, fieldName, fieldValue);
            }
            else
            {
                retVal = CVPlatformInfo_Nix.CVPlatformInfoObjSetNumber(m_CVPlatformInfoExtern, sectionName, fieldName, fieldValue);
            }
            GC.KeepAlive(this);
            return retVal > 0;
        }

        /// <summary>
        /// String counterpart of the numeric write; the value crosses as an ANSI string.
        /// </summary>
        public Boolean setValue(String sectionName, String fieldName, String fieldValue)
        {
            int retVal;
            if (Util.IsWindows())
            {
                retVal = CVPlatformInfo_Win.CVPlatformInfoObjSetString(m_CVPlatformInfoExtern, sectionName, fieldName, fieldValue);
            }
            else
            {
                retVal = CVPlatformInfo_Nix.CVPlatformInfoObjSetString(m_CVPlatformInfoExtern, sectionName, fieldName, fieldValue);
            }
            GC.KeepAlive(this);
            return retVal > 0;
        }

        /// <summary>
        /// Removes the named field under the same above-zero rule; no exception is raised here when
        /// the delete fails.
        /// </summary>
        public Boolean deleteField(String sectionName, String fieldName)
        {
            int retVal;
            if (Util.IsWindows())
            {
                retVal = CVPlatformInfo_Win.CVPlatformInfoObjDeleteField(m_CVPlatformInfoExtern, sectionName, fieldName);
            }
            else
            {
                retVal = CVPlatformInfo_Nix.CVPlatformInfoObjDeleteField(m_CVPlatformInfoExtern, sectionName, fieldName);
            }
            GC.KeepAlive(this);
            return retVal > 0;
        }
        /// <summary>
        /// Handle owned by this instance from construction until finalization.
        /// </summary>
        IntPtr m_CVPlatformInfoExtern;
    }
}
