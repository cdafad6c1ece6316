/*
 * Declares bindings to the native app-type classifiers for Windows and Unix and exposes them as
 * two static predicates that pick a binding through Util.IsWindows(). Each predicate turns the
 * native int into a bool by testing for a value above zero.
 */
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    /// <summary>
    /// Both Windows entries name the DLL by the relative ..\\Base path; the Unix class binds the
    /// same two exports from libCVAppMgrExtern.so.
    /// </summary>
    class CvAppGroup_Win
    {
        [DllImport("..\\Base\\CVAppMgrExtern.dll")]
        public static extern int AppTypes_isFileSystemAppType(int appTypeId);
        [DllImport("..\\Base\\CVAppMgrExtern.dll")]
        public static extern int AppTypes_isDBAppType(int appTypeId);
    }

    class CvAppGroup_Nix
    {
        [DllImport("libCVAppMgrExtern.so")]
        public static extern int AppTypes_isFileSystemAppType(int appTypeId);
        [DllImport("libCVAppMgrExtern.so")]
        public static extern int AppTypes_isDBAppType(int appTypeId);
    }

    public class CvAppGroupCppSharp
    {
        /// <summary>
        /// Any value above zero counts as true, so a native result of 2 gives true while 0 or a
        /// negative code gives false.
        /// </summary>
        public static bool isFileSystemAppType(int appTypeId)
        {
            if (Util.IsWindows())
                return CvAppGroup_Win.AppTypes_isFileSystemAppType(appTypeId) > 0;
            else
                return CvAppGroup_Nix.AppTypes_isFileSystemAppType(appTypeId) > 0;
        }
        public static bool isDBAppType(int appTypeId)
        {
            if (Util.IsWindows())
                return CvAppGroup_Win.AppTypes_isDBAppType(appTypeId) > 0;
            else
                return CvAppGroup_Nix.AppTypes_isDBAppType(appTypeId) > 0;
        }
    }
}
