/*
 * Checks CVPasswordCppSharp's kept password, strong encryption, V3/V8 conversion, key creation and
 * size reporting, plus CvSHA1PasswordCppSharp's salted hashing. Most password calls return 1 on
 * success and 0 on failure. The decrypt overload with an out string is the exception: it returns 0
 * on success and 1 on failure. Failed compares and decrypts set getLastError non-zero, and a
 * successful compare sets it to 0.
 */
using System.Text;
using Xunit;

namespace AppMgrCppSharp.Tests
{
    public class PasswordTests
    {
        [Fact]
        public void KeptPasswordComparesOnlyWithItself()
        {
            var password = new CVPasswordCppSharp();
            // encrypt keeps the password in the object; comparePwd then matches it
            // case-sensitively.
            Assert.Equal(1, password.encrypt("s3cret"));
            Assert.Equal(1, password.comparePwd("s3cret"));
            Assert.Equal(0UL, password.getLastError());
            Assert.Equal(0, password.comparePwd("S3cret"));
            Assert.NotEqual(0UL, password.getLastError());
        }

        [Fact]
        public void StrongEncryptionDecryptsBack()
        {
            var password = new CVPasswordCppSharp();
            string encrypted = null;
            // The encrypted text must not contain the plaintext, and non-ASCII characters and €
            // must survive the round trip.
            Assert.Equal(1, password.encryptStrong("pässwörd €", ref encrypted));
            Assert.NotEqual("", encrypted);
            Assert.DoesNotContain("pässwörd", encrypted);
            Assert.Equal(0, password.decrypt(encrypted, out string plain));
            Assert.Equal("pässwörd €", plain);

            // This overload writes into the buffer; size goes in as its capacity.
            var buffer = new StringBuilder(256);
            uint size = (uint)buffer.Capacity;
            Assert.Equal(1, password.encryptStrong("zwei", buffer, ref size));
            Assert.Equal(0, password.decrypt(buffer.ToString(), out plain));
            Assert.Equal("zwei", plain);
        }

        [Fact]
        public void MalformedEncryptedTextFailsToDecrypt()
        {
            var password = new CVPasswordCppSharp();
            // A malformed input fails with 1, gives an empty output and records an error.
            Assert.Equal(1, password.decrypt("not encrypted", out string plain));
            Assert.Equal("", plain);
            Assert.NotEqual(0UL, password.getLastError());
            // putEncPwd rejects a string it cannot read as encrypted text, returning 0.
            Assert.Equal(0, password.putEncPwd("v8:zz"));
        }

        [Fact]
        public void PutEncryptedPasswordComparesWithItsEncryptedForm()
        {
            var password = new CVPasswordCppSharp();
            string encrypted = null, other = null;
            password.encryptStrong("alpha", ref encrypted);
            password.encryptStrong("beta", ref other);
            // Once the encrypted form is stored, comparePwd with the plaintext succeeds, so the
            // kept password is usable as plaintext.
            Assert.Equal(1, password.putEncPwd(encrypted));
            Assert.Equal(1, password.compareEncPwd(encrypted));
            Assert.Equal(1, password.comparePwd("alpha"));
            Assert.Equal(0, password.compareEncPwd(other));
        }

        [Fact]
        public void V3AndV8FormsConvertIntoEachOther()
        {
            var password = new CVPasswordCppSharp();
            // Version 3 makes encryptStrong produce the form ConvertV3ToV8 accepts. Converting
            // there and back returns exactly the same string.
            Assert.Equal(1, password.setEncryptVersion(3));
            Assert.Equal(3u, password.getEncryptVersion());
            string v3 = null, v8 = null, back = null;
            password.encryptStrong("Kennwort", ref v3);
            Assert.Equal(1, password.ConvertV3ToV8(v3, ref v8));
            Assert.NotEqual(v3, v8);
            Assert.Equal(1, password.ConvertV8ToV3(v8, ref back));
            Assert.Equal(v3, back);

            string unchanged = "as given";
            // Feeding a V8 string to the V3 converter, or garbage to the V8 one, fails and leaves
            // the output as given.
            Assert.NotEqual(1, password.ConvertV3ToV8(v8, ref unchanged));
            Assert.NotEqual(1, password.ConvertV8ToV3("garbage", ref unchanged));
            Assert.Equal("as given", unchanged);
        }

        [Fact]
        public void CreatedKeyIsValid()
        {
            var password = new CVPasswordCppSharp(false);
            // A created key is non-zero, and 0 is rejected as a key.
            uint key = password.createEncryptKey();
            Assert.NotEqual(0u, key);
            Assert.Equal(1, password.validateEncryptKey(key));
            Assert.Equal(0, password.validateEncryptKey(0));
            uint size = 0;
            // With an empty buffer networkEncrypt still succeeds for a valid key and is refused
            // for key 0.
            Assert.Equal(1, password.networkEncrypt("netz", "", ref size, key));
            Assert.Equal(0, password.networkEncrypt("netz", "", ref size, 0));
        }

        [Fact]
        public void SizesOfTheKeptPasswordAndItsEncryptedForms()
        {
            var password = new CVPasswordCppSharp();
            string encrypted = null;
            password.encryptStrong("größe", ref encrypted);
            uint size = 0;
            // With an empty buffer, encryptInline only reports the encrypted length, which equals
            // encryptStrong's length for the same input.
            Assert.Equal(1, password.encryptInline("größe", "", ref size));
            Assert.Equal((uint)encrypted.Length, size);
            Assert.Equal(1, password.decryptStrong(encrypted, "", ref size, null));
            // 7 is the UTF-8 byte count of "größe": g, r and e take one byte each, ö and ß two
            // each, so 1+1+2+2+1.
            Assert.Equal(7u, size);

            // With nothing kept, decrypt fails with 0; after encrypt it reports the kept size, 7
            // bytes.
            Assert.Equal(0, password.decrypt("", ref size));
            Assert.Equal(1, password.encrypt("größe"));
            Assert.Equal(7u, password.getPwdSize());
            Assert.Equal(1, password.decrypt("", ref size));
            Assert.Equal(7u, size);
            // With an empty buffer and uint.MaxValue, getEncPwd reports the encrypted length, the
            // same value getEncPwdSize returns.
            Assert.Equal(1, password.getEncPwd("", ref size, uint.MaxValue));
            Assert.Equal((uint)encrypted.Length, size);
            Assert.Equal(size, password.getEncPwdSize());
        }

        [Fact]
        public void SaltedHashComparesOnlyForThatPassword()
        {
            var sha1 = new CvSHA1PasswordCppSharp();
            // The salt is lowercase hex, and size equals the hash's length.
            Assert.True(sha1.generateSaltAndHashForPassword("hunter2", out string salt, out string hash, out ulong size, true));
            Assert.Matches("^[0-9a-f]+$", salt);
            Assert.Equal((ulong)hash.Length, size);
            int errorCode = 0;
            Assert.True(sha1.CompareHash("hunter2", salt, hash, ref errorCode));
            Assert.Equal(0, errorCode);
            Assert.False(sha1.CompareHash("hunter3", salt, hash, ref errorCode));
            // A wrong password gives false and a non-zero error code.
            Assert.NotEqual(0, errorCode);
        }

        [Fact]
        public void HashWithoutGeneratedSaltIsTheSameEachTime()
        {
            var sha1 = new CvSHA1PasswordCppSharp();
            sha1.generateSaltAndHashForPassword("hunter2", out _, out string first, out _, true);
            // With the last argument false no salt is generated: salt is "", the hash repeats
            // across calls, and it differs from the salted hash.
            Assert.True(sha1.generateSaltAndHashForPassword("hunter2", out string salt, out string hash, out _, false));
            sha1.generateSaltAndHashForPassword("hunter2", out _, out string again, out _, false);
            Assert.Equal("", salt);
            Assert.Equal(hash, again);
            Assert.NotEqual(first, hash);
        }
    }
}
