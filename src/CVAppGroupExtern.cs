/*
 * Reports whether an application type id is a file-system type or a database type by calling the
 * platform's native classifier and treating any positive result as true, so 1 gives true and 0 or
 * -1 gives false.
 */
using AppMgrCppSharp;

namespace AppMgrCppSharp
{
    public class CVAppGroupExtern
    {
        public static bool IsFileSystemAppType(int appTypeId)
        {
            if (Util.IsWindows())
                return CVAppGroup_Win.AppTypes_isFileSystemAppType(appTypeId) > 0;
            else
                return CVAppGroup_Nix.AppTypes_isFileSystemAppType(appTypeId) > 0;
        }
        public static bool IsDBAppType(int appTypeId)
        {
            if (Util.IsWindows())
                return CVAppGroup_Win.AppTypes_isDBAppType(appTypeId) > 0;
            else
                return CVAppGroup_Nix.AppTypes_isDBAppType(appTypeId) > 0;
        }
    }
}
