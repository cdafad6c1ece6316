/*
 * Wraps a native password object, held as an opaque handle, and forwards each managed call to the
 * matching export of a native library. The Windows or the non-Windows binding set is chosen on
 * every call through Util.IsWindows. A constructor obtains the handle, every public method passes
 * it as the first native argument, and the finalizer hands it back for deletion, so the native
 * object lives as long as this wrapper. encryptInline, encrypt, encryptStrong and encryptV5
 * convert the plaintext to a UTF-8 byte array first, while every other string goes through default
 * marshalling. Most methods return the native status unchanged; the decrypt overload with an out
 * parameter remaps it, and the V3/V8 conversions copy out and then free a native buffer.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace AppMgrCppSharp
{
    public class CVPasswordCppSharp
    {        
        /// <summary>
        /// Opaque handle to the native object. A constructor sets it, only the finalizer releases
        /// it, and every native call below receives it as its first argument.
        /// </summary>
        private System.IntPtr m_CVPasswordExtern;
        public CVPasswordCppSharp()
        {
            // The platform test is repeated in every method rather than cached, so each call
            // resolves the binding set the same way this constructor did.
            if (Util.IsWindows())
                m_CVPasswordExtern = CVPassword_Win.cvPasswordGetObject()     ;
            else
                m_CVPasswordExtern = CVPassword_Nix.cvPasswordGetObject();
        }

        /// <summary>
        /// Same as the default constructor, but forwards the flag as an integer, 1 for true and 0
        /// for false, because the native export takes an int rather than a bool.
        /// </summary>
        public CVPasswordCppSharp(bool print)
        {
            if (Util.IsWindows())
                m_CVPasswordExtern = CVPassword_Win.cvPasswordGetObjectWithBool(print ? 1 : 0);
            else
                m_CVPasswordExtern = CVPassword_Nix.cvPasswordGetObjectWithBool(print ? 1 : 0);
        }

        /// <summary>
        /// Deletes the native object when the collector finalizes this wrapper. The GC.KeepAlive
        /// calls in the methods below stop this from running while a native call is still using the
        /// handle.
        /// </summary>
        ~CVPasswordCppSharp()
        {
            if (Util.IsWindows())
                CVPassword_Win.cvPasswordDeleteObject(m_CVPasswordExtern);
            else
                CVPassword_Nix.cvPasswordDeleteObject(m_CVPasswordExtern);
        }

        /// <summary>
        /// Bindings for the Windows build of the native library, loaded by a relative path. Every
        /// entry has a same-named, same-signature twin in CVPassword_Nix, and the wrapper methods
        /// call whichever set matches the platform, so a signature change has to be made in both
        /// classes.
        /// </summary>
        internal static class CVPassword_Win
        {
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern System.IntPtr cvPasswordGetObject(); 
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern System.IntPtr cvPasswordGetObjectWithBool(int b); 
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern void cvPasswordDeleteObject(System.IntPtr pwdPtr);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern ulong cvPasswordGetLastError(System.IntPtr pwdPtr);
            /// <summary>
            /// The plaintext arrives as bytes, so its encoding is decided by the caller; the
            /// wrappers below supply UTF-8.
            /// </summary>
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordEncryptInline(System.IntPtr pwdPtr, byte[] r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncyptedPasswordPtr);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordEncrypt(System.IntPtr pwdPtr, byte[] r_szPassword);
            /// <summary>
            /// The encrypted text is written into the StringBuilder, while the size is passed by
            /// reference next to it.
            /// </summary>
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordEncryptStrong(System.IntPtr pwdPtr, byte[] r_szPassword, StringBuilder r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, string r_key);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordEncryptV5(System.IntPtr pwdPtr, byte[] r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordDecryptInline(System.IntPtr pwdPtr, string r_szEncryptedPassword, StringBuilder r_szPassword, ref uint r_SizeOfThePasswordPtr);    
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordDecrypt(System.IntPtr pwdPtr, string r_szPassword, ref uint r_SizeOfThePasswordPtr);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordDecryptStrong(System.IntPtr pwdPtr, string r_szEncryptedPassword, string r_szPassword, ref uint r_SizeOfThePasswordPtr, string r_key);
            /// <summary>
            /// The default key is uint.MaxValue widened to ulong, so a caller that omits it passes
            /// 4294967295 and not ulong.MaxValue.
            /// </summary>
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordGetEncPwd(System.IntPtr pwdPtr, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, ulong r_ulEncryptKey = uint.MaxValue);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordPutEncPwd(System.IntPtr pwdPtr, string r_szEncryptedPassword);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordComparePwd(System.IntPtr pwdPtr, string r_szPassword);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordNetwarePassword(System.IntPtr pwdPtr, string r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, char CVPWD_VERSION_3);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordSetEncryptVersion(System.IntPtr pwdPtr, ulong r_ulEncryptVersion);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordCompareEncPwd(System.IntPtr pwdPtr, string r_szEncryptedPassword);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordPutNetworkEncPwd(System.IntPtr pwdPtr, string r_szNetworkEncryptedPassword, ulong r_ulEncryptKey);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern uint cvPasswordGetEncryptVersion(System.IntPtr pwdPtr);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordGetNetworkEncPwd(System.IntPtr pwdPtr, string r_szNetworkEncryptedPassword, ref uint r_sizeOfTheNetworkEncryptedPasswordPtr, ref ulong r_ulEncryptKeyPtr);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern uint cvPasswordGetPwdSize(System.IntPtr pwdPtr);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern uint cvPasswordGetEncPwdSize(System.IntPtr pwdPtr, ulong r_ulEncryptKey = uint.MaxValue);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern uint cvPasswordCreateEncryptKey(System.IntPtr pwdPtr);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordValidateEncryptKey(System.IntPtr pwdPtr, ulong r_ulEncryptKey);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordNetworkDecrypt(System.IntPtr pwdPtr, string r_szEncryptedPassword, string r_szPassword, ref uint r_SizeOfThePasswordPtr, ulong r_ulEncryptKey);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern int cvPasswordNetworkEncrypt(System.IntPtr pwdPtr, string r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, ulong r_ulEncryptKey);
            /// <summary>
            /// Returns a buffer owned by the native side, with its length in outputSize and the
            /// status in retVal. That buffer is handed back through delete_cvPassword_output.
            /// </summary>
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern System.IntPtr cvPasswordV3ToV8(System.IntPtr pwdPtr, string r_szV3Password, ref uint outputSize, ref int retVal);
            /// <summary>
            /// Frees a buffer returned by cvPasswordV3ToV8 or cvPasswordV8ToV3. The wrappers call
            /// it through the same library that produced the buffer.
            /// </summary>
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern void delete_cvPassword_output(System.IntPtr outputPtr);
            [DllImport("..\\Base\\CVAppMgrExtern.dll")]
            public static extern System.IntPtr cvPasswordV8ToV3(System.IntPtr pwdPtr, string r_szV8Password, ref uint outputSize, ref int retVal);
        }

        /// <summary>
        /// Bindings for non-Windows platforms, loaded by library file name rather than by path.
        /// Entries match CVPassword_Win one for one, including the uint.MaxValue key defaults.
        /// </summary>
        internal static class CVPassword_Nix
        {
            [DllImport("libCVAppMgrExtern.so")]
            public static extern System.IntPtr cvPasswordGetObject();
            [DllImport("libCVAppMgrExtern.so")]
            public static extern System.IntPtr cvPasswordGetObjectWithBool(int b);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern void cvPasswordDeleteObject(System.IntPtr pwdPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern ulong cvPasswordGetLastError(System.IntPtr pwdPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordEncryptInline(System.IntPtr pwdPtr, byte[] r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncyptedPasswordPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordEncrypt(System.IntPtr pwdPtr, byte[] r_szPassword);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordEncryptStrong(System.IntPtr pwdPtr, byte[] r_szPassword, StringBuilder r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, string r_key);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordEncryptV5(System.IntPtr pwdPtr, byte[] r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordDecryptInline(System.IntPtr pwdPtr, string r_szEncryptedPassword, StringBuilder r_szPassword, ref uint r_SizeOfThePasswordPtr);          
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordDecrypt(System.IntPtr pwdPtr, string r_szPassword, ref uint r_SizeOfThePasswordPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordDecryptStrong(System.IntPtr pwdPtr,string r_szEncryptedPassword, string r_szPassword, ref uint r_SizeOfThePasswordPtr, string r_key);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordGetEncPwd(System.IntPtr pwdPtr, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, ulong r_ulEncryptKey = uint.MaxValue);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordPutEncPwd(System.IntPtr pwdPtr, string r_szEncryptedPassword);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordComparePwd(System.IntPtr pwdPtr, string r_szPassword);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordNetwarePassword(System.IntPtr pwdPtr, string r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, char CVPWD_VERSION_3);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordSetEncryptVersion(System.IntPtr pwdPtr, ulong r_ulEncryptVersion);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordCompareEncPwd(System.IntPtr pwdPtr, string r_szEncryptedPassword);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordPutNetworkEncPwd(System.IntPtr pwdPtr, string r_szNetworkEncryptedPassword, ulong r_ulEncryptKey);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern uint cvPasswordGetEncryptVersion(System.IntPtr pwdPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordGetNetworkEncPwd(System.IntPtr pwdPtr, string r_szNetworkEncryptedPassword, ref uint r_sizeOfTheNetworkEncryptedPasswordPtr, ref ulong r_ulEncryptKeyPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern uint cvPasswordGetPwdSize(System.IntPtr pwdPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern uint cvPasswordGetEncPwdSize(System.IntPtr pwdPtr, ulong r_ulEncryptKey = uint.MaxValue);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern uint cvPasswordCreateEncryptKey(System.IntPtr pwdPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordValidateEncryptKey(System.IntPtr pwdPtr, ulong r_ulEncryptKey);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordNetworkDecrypt(System.IntPtr pwdPtr, string r_szEncryptedPassword, string r_szPassword, ref uint r_SizeOfThePasswordPtr, ulong r_ulEncryptKey);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern int cvPasswordNetworkEncrypt(System.IntPtr pwdPtr, string r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, ulong r_ulEncryptKey);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern System.IntPtr cvPasswordV3ToV8(System.IntPtr pwdPtr, string r_szV3Password, ref uint outputSize, ref int retVal);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern void delete_cvPassword_output(System.IntPtr outputPtr);
            [DllImport("libCVAppMgrExtern.so")]
            public static extern System.IntPtr cvPasswordV8ToV3(System.IntPtr pwdPtr, string r_szV8Password, ref uint outputSize, ref int retVal);

        }
       
        /// <summary>
        /// Returns the native last-error value unchanged.
        /// </summary>
        public ulong getLastError()
        {
            // Set to 0 only for definite assignment, since both branches overwrite it.
            ulong ret = 0;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordGetLastError(m_CVPasswordExtern);
            else
                ret = CVPassword_Nix.cvPasswordGetLastError(m_CVPasswordExtern);
            // Keeps this wrapper reachable until the native call returns. After the field is read
            // nothing else touches this, so without the call the collector could finalize the
            // wrapper mid-call and delete the object the native code is still using. Every method
            // below repeats this step for the same reason.
            System.GC.KeepAlive(this);
            return ret;                
        }
        /// <summary>
        /// The plaintext is converted to UTF-8 before the call, so a non-ASCII character such as é
        /// reaches the native side as two bytes. The output string and size go through exactly as
        /// the caller gave them.
        /// </summary>
        public int encryptInline(string r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncyptedPasswordPtr)
        {
            int ret;
            byte[] passwordInByteArray = Util.ManagedStrToUTF8ByteArray(r_szPassword);
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordEncryptInline(m_CVPasswordExtern, passwordInByteArray, r_szEncryptedPassword, ref r_sizeOfTheEncyptedPasswordPtr);
            else
                ret = CVPassword_Nix.cvPasswordEncryptInline(m_CVPasswordExtern, passwordInByteArray, r_szEncryptedPassword, ref r_sizeOfTheEncyptedPasswordPtr);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// No output argument is passed, so any encrypted result stays with the native object
        /// behind this handle; only the status comes back here.
        /// </summary>
        public int encrypt(string r_szPassword)
        {
            int ret;
            byte[] passwordInByteArray = Util.ManagedStrToUTF8ByteArray(r_szPassword);
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordEncrypt(m_CVPasswordExtern, passwordInByteArray);
            else
                ret = CVPassword_Nix.cvPasswordEncrypt(m_CVPasswordExtern, passwordInByteArray);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// The key defaults to null, which default marshalling sends as a null pointer. The
        /// StringBuilder receives the encrypted text, and the size is passed by reference in both
        /// directions.
        /// </summary>
        public int encryptStrong(string r_szPassword, StringBuilder r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, string r_key = null)
        {
            int ret;
            byte[] passwordInByteArray = Util.ManagedStrToUTF8ByteArray(r_szPassword);
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordEncryptStrong(m_CVPasswordExtern, passwordInByteArray, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr, r_key);
            else
                ret = CVPassword_Nix.cvPasswordEncryptStrong(m_CVPasswordExtern, passwordInByteArray, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr, r_key);

            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Convenience overload that sizes its own buffer, calls the full overload with no key, and
        /// copies the buffer into encPwd. The native status is returned unchanged.
        /// </summary>
        public int encryptStrong(string r_szPassword, ref string encPwd)
        {
            int ret;
            var retBuffer = new StringBuilder("");
            // EnsureCapacity may grant more than was asked for, so the size is read back from
            // Capacity instead of being fixed at 1024. For example, a granted capacity of 1024
            // gives defaultSize 1024.
            retBuffer.EnsureCapacity(1024);
            uint defaultSize = (uint)retBuffer.Capacity;
            ret = encryptStrong(r_szPassword, retBuffer, ref defaultSize);
            // This runs whatever ret holds, so after a failure encPwd holds whatever the buffer
            // contains, which may be an empty string.
            encPwd = retBuffer.ToString();
            return ret;
        }

        /// <summary>
        /// Same shape as encryptInline, including the UTF-8 conversion, but calls the V5 export.
        /// </summary>
        public int encryptV5(string r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr)
        {
            int ret;
            byte[] passwordInByteArray = Util.ManagedStrToUTF8ByteArray(r_szPassword);
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordEncryptV5(m_CVPasswordExtern, passwordInByteArray, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr);
            else
                ret = CVPassword_Nix.cvPasswordEncryptV5(m_CVPasswordExtern, passwordInByteArray, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// The decrypted text is written into the StringBuilder, and the size is passed by
        /// reference in both directions. The status is returned as the native side reports it.
        /// </summary>
        public int decryptInline(string r_szEncryptedPassword, StringBuilder r_szPassword, ref uint r_SizeOfThePasswordPtr)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordDecryptInline(m_CVPasswordExtern, r_szEncryptedPassword, r_szPassword, ref r_SizeOfThePasswordPtr);
            else
                ret = CVPassword_Nix.cvPasswordDecryptInline(m_CVPasswordExtern, r_szEncryptedPassword, r_szPassword, ref r_SizeOfThePasswordPtr);

            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Decrypts into a buffer of at least 1024 characters and converts the status convention.
        /// Native success is 1, while this overload returns 0 on success and 1 for any other native
        /// value. For example, native 1 gives 0 and a filled sessionGUID, and native 0 or -1 gives
        /// 1 with sessionGUID left empty.
        /// </summary>
        public int decrypt(string encSessionGUID, out string sessionGUID)
        {
            // Assigned before anything else so the out parameter is empty on every failure path.
            sessionGUID = string.Empty;
            int ret;
            var retBuffer = new StringBuilder("");
            retBuffer.EnsureCapacity(1024);
            // The size is taken from the granted capacity for the same reason as in the
            // encryptStrong overload.
            uint size = (uint)retBuffer.Capacity;
            ret = decryptInline(encSessionGUID, retBuffer, ref size);
            if (ret == 1) //for success case, retVal of CVPassword C++ API is 1
            {
                sessionGUID = retBuffer.ToString();
            }
            return ret == 1 ? 0 : 1; //for success case, retVal of SNC.CVPassword.decrypt is 0
        }

        /// <summary>
        /// Returns the native status directly, unlike the out-parameter overload above, which maps
        /// 1 to 0. A caller must check which overload's convention it is relying on.
        /// </summary>
        public int decrypt(string r_szPassword, ref uint r_SizeOfThePasswordPtr)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordDecrypt(m_CVPasswordExtern, r_szPassword, ref r_SizeOfThePasswordPtr);
            else
                ret = CVPassword_Nix.cvPasswordDecrypt(m_CVPasswordExtern, r_szPassword, ref r_SizeOfThePasswordPtr);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Here the key is required and passed as a string, and the plaintext output goes through
        /// the string argument.
        /// </summary>
        public int decryptStrong(string r_szEncryptedPassword, string r_szPassword, ref uint r_SizeOfThePasswordPtr, string r_key)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordDecryptStrong(m_CVPasswordExtern, r_szEncryptedPassword, r_szPassword, ref r_SizeOfThePasswordPtr, r_key);
            else
                ret = CVPassword_Nix.cvPasswordDecryptStrong(m_CVPasswordExtern, r_szEncryptedPassword, r_szPassword, ref r_SizeOfThePasswordPtr, r_key);
            System.GC.KeepAlive(this);
            return ret;
        }


        /// <summary>
        /// Unlike the binding, this wrapper has no default key, so every caller must supply one
        /// explicitly.
        /// </summary>
        public int getEncPwd(string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, ulong r_ulEncryptKey
        )
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordGetEncPwd(m_CVPasswordExtern, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr, r_ulEncryptKey);
            else
                ret = CVPassword_Nix.cvPasswordGetEncPwd(m_CVPasswordExtern, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr, r_ulEncryptKey);
            System.GC.KeepAlive(this);
            return ret;
        }
        /// <summary>
        /// Passes an already encrypted password to the native object; only the status comes back.
        /// </summary>
        public int putEncPwd(string r_szEncryptedPassword)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordPutEncPwd(m_CVPasswordExtern, r_szEncryptedPassword);
            else
                ret = CVPassword_Nix.cvPasswordPutEncPwd(m_CVPasswordExtern, r_szEncryptedPassword);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Unlike the encrypt methods, the plaintext is passed as a string with default marshalling
        /// rather than as a UTF-8 byte array.
        /// </summary>
        public int comparePwd(string r_szPassword)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordComparePwd(m_CVPasswordExtern, r_szPassword);
            else
                ret = CVPassword_Nix.cvPasswordComparePwd(m_CVPasswordExtern, r_szPassword);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Compares against an encrypted form supplied by the caller and returns the native status
        /// unchanged.
        /// </summary>
        public int compareEncPwd(string r_szEncryptedPassword)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordCompareEncPwd(m_CVPasswordExtern, r_szEncryptedPassword);
            else
                ret = CVPassword_Nix.cvPasswordCompareEncPwd(m_CVPasswordExtern, r_szEncryptedPassword);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Reads a size value from the native object without passing any buffer.
        /// </summary>
        public uint getPwdSize()
        {
            uint ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordGetPwdSize(m_CVPasswordExtern);
            else
                ret = CVPassword_Nix.cvPasswordGetPwdSize(m_CVPasswordExtern);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// The default key is uint.MaxValue widened to ulong, which is 4294967295, the same value
        /// the binding uses for its own default.
        /// </summary>
        public uint getEncPwdSize(ulong r_ulEncryptKey = uint.MaxValue)
        {
            uint ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordGetEncPwdSize(m_CVPasswordExtern, r_ulEncryptKey);
            else
                ret = CVPassword_Nix.cvPasswordGetEncPwdSize(m_CVPasswordExtern, r_ulEncryptKey);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Returns a uint, while validateEncryptKey and the network methods take a ulong key, so
        /// the value widens implicitly when it is passed back.
        /// </summary>
        public uint createEncryptKey()
        {
            uint ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordCreateEncryptKey(m_CVPasswordExtern);
            else
                ret = CVPassword_Nix.cvPasswordCreateEncryptKey(m_CVPasswordExtern);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Takes the key as a ulong and returns the native status unchanged.
        /// </summary>
        public int validateEncryptKey(ulong r_ulEncryptKey)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordValidateEncryptKey(m_CVPasswordExtern, r_ulEncryptKey);
            else
                ret = CVPassword_Nix.cvPasswordValidateEncryptKey(m_CVPasswordExtern, r_ulEncryptKey);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Passes the plaintext as a string, not through the UTF-8 byte-array path, and passes the
        /// key by value.
        /// </summary>
        public int networkEncrypt(string r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, ulong r_ulEncryptKey)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordNetworkEncrypt(m_CVPasswordExtern, r_szPassword, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr, r_ulEncryptKey);
            else
                ret = CVPassword_Nix.cvPasswordNetworkEncrypt(m_CVPasswordExtern, r_szPassword, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr, r_ulEncryptKey);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// The encrypted text and the key go in, and the size is passed by reference in both
        /// directions.
        /// </summary>
        public int networkDecrypt(string r_szEncryptedPassword, string r_szPassword, ref uint r_SizeOfThePasswordPtr, ulong r_ulEncryptKey)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordNetworkDecrypt(m_CVPasswordExtern, r_szEncryptedPassword, r_szPassword, ref r_SizeOfThePasswordPtr, r_ulEncryptKey);
            else
                ret = CVPassword_Nix.cvPasswordNetworkDecrypt(m_CVPasswordExtern, r_szEncryptedPassword, r_szPassword, ref r_SizeOfThePasswordPtr, r_ulEncryptKey);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Passes a network-form encrypted password together with the key it belongs to.
        /// </summary>
        public int putNetworkEncPwd(string r_szNetworkEncryptedPassword, ulong r_ulEncryptKey)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordPutNetworkEncPwd(m_CVPasswordExtern, r_szNetworkEncryptedPassword, r_ulEncryptKey);
            else
                ret = CVPassword_Nix.cvPasswordPutNetworkEncPwd(m_CVPasswordExtern, r_szNetworkEncryptedPassword, r_ulEncryptKey);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Both the size and the key are passed by reference, so the native side can update the
        /// caller's variables for each.
        /// </summary>
        public int getNetworkEncPwd(string r_szNetworkEncryptedPassword, ref uint r_sizeOfTheNetworkEncryptedPasswordPtr, ref ulong r_ulEncryptKeyPtr)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordGetNetworkEncPwd(m_CVPasswordExtern, r_szNetworkEncryptedPassword, ref r_sizeOfTheNetworkEncryptedPasswordPtr, ref r_ulEncryptKeyPtr);
            else
                ret = CVPassword_Nix.cvPasswordGetNetworkEncPwd(m_CVPasswordExtern, r_szNetworkEncryptedPassword, ref r_sizeOfTheNetworkEncryptedPasswordPtr, ref r_ulEncryptKeyPtr);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Returns a uint, while setEncryptVersion takes a ulong.
        /// </summary>
        public uint getEncryptVersion()
        {
            uint ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordGetEncryptVersion(m_CVPasswordExtern);
            else
                ret = CVPassword_Nix.cvPasswordGetEncryptVersion(m_CVPasswordExtern);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// The version argument is a ulong and is forwarded unchanged; the native status is
        /// returned.
        /// </summary>
        public int setEncryptVersion(ulong r_ulEncryptVersion)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordSetEncryptVersion(m_CVPasswordExtern, r_ulEncryptVersion);
            else
                ret = CVPassword_Nix.cvPasswordSetEncryptVersion(m_CVPasswordExtern, r_ulEncryptVersion);
            System.GC.KeepAlive(this);
            return ret;
        }

     

        /// <summary>
        /// Forwards every argument unchanged. The last one is a char passed by value, so the caller
        /// chooses its value.
        /// </summary>
        public int netwarePassword(string r_szPassword, string r_szEncryptedPassword, ref uint r_sizeOfTheEncryptedPasswordPtr, char CVPWD_VERSION_3)
        {
            int ret;
            if (Util.IsWindows())
                ret = CVPassword_Win.cvPasswordNetwarePassword(m_CVPasswordExtern, r_szPassword, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr, CVPWD_VERSION_3);
            else
                ret = CVPassword_Nix.cvPasswordNetwarePassword(m_CVPasswordExtern, r_szPassword, r_szEncryptedPassword, ref r_sizeOfTheEncryptedPasswordPtr, CVPWD_VERSION_3);
            System.GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Converts between password formats through a native buffer. The native call returns a
        /// pointer, writes the buffer length into outputSize and the status into ret. Only when ret
        /// is 1 is the buffer decoded as UTF-8 into r_szV8Password and then freed; for any other
        /// status, the output string keeps the value the caller passed in.
        /// </summary>
        public int ConvertV3ToV8(string r_szV3Password, ref string r_szV8Password)
        {
            System.IntPtr outputPtr;
            // Both values start at 0 so they are defined even before the native call writes
            // through the refs.
            uint outputSize = 0;
            int ret = 0;
            if (Util.IsWindows())
                outputPtr = CVPassword_Win.cvPasswordV3ToV8(m_CVPasswordExtern, r_szV3Password, ref outputSize, ref ret);
            else
                outputPtr = CVPassword_Nix.cvPasswordV3ToV8(m_CVPasswordExtern, r_szV3Password, ref outputSize, ref ret);
            // Placed right after the native call because the handle is not used again. The
            // returned buffer is a separate allocation that is freed explicitly below.
            System.GC.KeepAlive(this);
            if (ret == 1)
            {
                // Decoding has to come before the free, because the pointer is no longer valid
                // once delete_cvPassword_output has run.
                r_szV8Password = Util.UTF8PtrToManagedStr(outputPtr, outputSize);
                if (Util.IsWindows())
                {
                    CVPassword_Win.delete_cvPassword_output(outputPtr);
                }
                else
                {
                    CVPassword_Nix.delete_cvPassword_output(outputPtr);
                }
            }
            return ret;
        }

        /// <summary>
        /// Mirrors ConvertV3ToV8 in the other direction, with the same status check, the same
        /// decode-then-free order, and the output left unchanged on failure.
        /// </summary>
        public int ConvertV8ToV3(string r_szV8Password, ref string r_szV3Password)
        {
            System.IntPtr outputPtr;
            uint outputSize = 0;
            int ret = 0;
            if (Util.IsWindows())
                outputPtr = CVPassword_Win.cvPasswordV8ToV3(m_CVPasswordExtern, r_szV8Password, ref outputSize, ref ret);
            else
                outputPtr = CVPassword_Nix.cvPasswordV8ToV3(m_CVPasswordExtern, r_szV8Password, ref outputSize, ref ret);
            System.GC.KeepAlive(this);
            if (ret == 1)
            {
                // Decoded before the buffer is freed below, for the same reason as in
                // ConvertV3ToV8.
                r_szV3Password = Util.UTF8PtrToManagedStr(outputPtr, outputSize);
                if (Util.IsWindows())
                {
                    CVPassword_Win.delete_cvPassword_output(outputPtr);
                }
                else
                {
                    CVPassword_Nix.delete_cvPassword_output(outputPtr);
                }
            }
            return ret;
        }
    }
}
