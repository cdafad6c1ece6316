/*
 * Calls a native password helper to create a salt and hash for a password, and to check a password
 * against a stored salt and hash. Windows and non-Windows import classes bind the same entry
 * points, and every wrapper method selects one through Util.IsWindows. The constructor obtains the
 * native object, both operations pass its handle along with managed buffers or strings, and the
 * finalizer deletes it. The class also implements IDisposable with a flag that guards against
 * repeated calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace AppMgrCppSharp
{
    internal class CvSHA1Password_Win
    {
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "cvSHA1PasswordGetObject")]
        public static extern IntPtr cvSHA1PasswordGetObject();
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "cvSHA1PasswordDeleteObject")]
        public static extern void cvSHA1PasswordDeleteObject(IntPtr pwdPtr);
        /// <summary>
        /// salt and hashBytes are caller-owned buffers filled in place, bufferSize tells the native
        /// side how large they are, and passwordVersion is 1 when omitted.
        /// </summary>
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "cvSHA1PasswordGenerateSaltAndHashForPassword")]
        public static extern int cvSHA1PasswordGenerateSaltAndHashForPassword(IntPtr pwdPtr, string password
            , StringBuilder salt, StringBuilder hashBytes, ref UInt64 hashSize, int bufferSize, int generateSalt, int passwordVersion = 1);
        [DllImport(Util.GetCVAppMgrWinDllName, EntryPoint = "cvSHA1CompareHash")]
        public static extern int cvSHA1CompareHash(IntPtr pwdPtr, string password, string salt, string hashValue, ref int errorCode);
    }

    internal class CvSHA1Password_Nix
    {
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "cvSHA1PasswordGetObject")]
        public static extern IntPtr cvSHA1PasswordGetObject();
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "cvSHA1PasswordDeleteObject")]
        public static extern void cvSHA1PasswordDeleteObject(IntPtr pwdPtr);
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "cvSHA1PasswordGenerateSaltAndHashForPassword")]
        public static extern int cvSHA1PasswordGenerateSaltAndHashForPassword(IntPtr pwdPtr, string password
            , StringBuilder salt, StringBuilder hashBytes, ref UInt64 hashSize, int bufferSize, int generateSalt, int passwordVersion = 1);
        [DllImport(Util.GetCVAppMgrNixDllName, EntryPoint = "cvSHA1CompareHash")]
        public static extern int cvSHA1CompareHash(IntPtr pwdPtr, string password, string salt, string hashValue, ref int errorCode);
    }

    public class CvSHA1PasswordCppSharp : IDisposable
    {
        private IntPtr m_CvSHA1PasswordExtern;
        public CvSHA1PasswordCppSharp()
        {
            if (Util.IsWindows())
                m_CvSHA1PasswordExtern = CvSHA1Password_Win.cvSHA1PasswordGetObject();
            else
                m_CvSHA1PasswordExtern = CvSHA1Password_Nix.cvSHA1PasswordGetObject();
        }
        ~CvSHA1PasswordCppSharp()
        {
            if (Util.IsWindows())
                CvSHA1Password_Win.cvSHA1PasswordDeleteObject(m_CvSHA1PasswordExtern);
            else
                CvSHA1Password_Nix.cvSHA1PasswordDeleteObject(m_CvSHA1PasswordExtern);
        }
        /// <summary>
        /// Results come back through out parameters and carry the generated text only when the
        /// method returns true.
        /// </summary>
        public bool generateSaltAndHashForPassword(string password, out string salt, out string hashBytes, out UInt64 hashSize, bool generateSalt, int passwordVersion = 1)
        {
            // Out parameters must be assigned on every path, so they start empty and at zero. On
            // failure, salt and hashBytes stay empty, while hashSize is still passed to the native
            // side and may change.
            salt = hashBytes = string.Empty;
            hashSize = 0;
            bool ret = false;

            StringBuilder saltBuffer = new StringBuilder(string.Empty);
            // Grows each buffer to at least 1024 characters before the native side writes into it.
            saltBuffer.EnsureCapacity(1024);
            StringBuilder hashBuffer = new StringBuilder(string.Empty);
            hashBuffer.EnsureCapacity(1024);

            // saltBuffer.Capacity is sent as the size for both buffers, which both received the
            // same 1024 minimum; generateSalt crosses as 1 or 0.
            if (Util.IsWindows())
                ret = CvSHA1Password_Win.cvSHA1PasswordGenerateSaltAndHashForPassword(m_CvSHA1PasswordExtern, password
                    , saltBuffer, hashBuffer, ref hashSize, saltBuffer.Capacity, generateSalt == true ? 1 : 0, passwordVersion) > 0;
            else
                ret = CvSHA1Password_Nix.cvSHA1PasswordGenerateSaltAndHashForPassword(m_CvSHA1PasswordExtern, password
                , saltBuffer, hashBuffer, ref hashSize, saltBuffer.Capacity, generateSalt == true ? 1 : 0, passwordVersion) > 0;
            GC.KeepAlive(this);
            // Only a positive native result copies the buffers out; for example, a result of 0
            // leaves salt and hashBytes as empty strings.
            if (ret)
            {
                salt = saltBuffer.ToString();
                hashBytes = hashBuffer.ToString();
            }
            return ret;
        }

        /// <summary>
        /// errorCode goes in with the caller's value and is passed by reference so the native side
        /// can set it. The method returns true only when the native result is above zero.
        /// </summary>
        public bool CompareHash(string password, string salt, string hashValue, ref int errorCode)
        {
            bool retVal = false;
            if (Util.IsWindows())
            {
                retVal = CvSHA1Password_Win.cvSHA1CompareHash(m_CvSHA1PasswordExtern, password, salt, hashValue, ref errorCode) > 0;
            }
            else
            {
                retVal = CvSHA1Password_Nix.cvSHA1CompareHash(m_CvSHA1PasswordExtern, password, salt, hashValue, ref errorCode) > 0;
            }
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>
        /// Set the first time Dispose(bool) runs, so repeated calls skip the guarded block.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can be reached only through an
        /// IDisposable reference or a using statement, not as a public method of the class.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    }
}
