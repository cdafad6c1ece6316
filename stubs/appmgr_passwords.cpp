// STAND-IN, not the product's code: libCVAppMgrExtern.so's passwords and salted hashes (see
// standin.h). CVPassword uses a plain reversible cipher of the stand-in's own, not the product's;
// CvSHA1Password is real SHA-1 through OpenSSL's libcrypto.
#include "standin.h"
#include <cstdio>
#include <cstring>
#include <strings.h>
#include <openssl/evp.h>
#include <openssl/rand.h>

static const uint64_t NO_KEY = 0xFFFFFFFF;   // the wrappers' default key, uint.MaxValue

struct CVPassword
{
    bool print = false;
    bool hasPassword = false;
    std::string password;
    uint64_t version = 8;
    uint64_t lastError = CV_E_SUCCESS;

    int fail(int code)
    {
        lastError = code;
        if (print)
            fprintf(stderr, "CVPassword: error 0x%x\n", code);
        return 0;
    }
};
struct CvSHA1Password {};

#define PWD ((CVPassword*)pwdPtr)

static std::string toHex(const unsigned char* bytes, size_t length)
{
    static const char digits[] = "0123456789abcdef";
    std::string hex;
    for (size_t i = 0; i < length; i++)
        hex += std::string{digits[bytes[i] >> 4], digits[bytes[i] & 15]};
    return hex;
}

static std::string numericKey(uint64_t key) { return key == NO_KEY ? "" : std::to_string(key); }
static bool validKey(uint64_t key) { return key != 0 && key < NO_KEY; }

// The cipher: "v<version>:", then each byte XOR a key byte made from the version and the key, in hex.
static unsigned char keyByte(uint64_t version, const std::string& key)
{
    unsigned char k = (unsigned char)(0x5A ^ (version * 37));
    for (unsigned char c : key)
        k = (unsigned char)(k * 31 + c);
    return k;
}

static std::string encode(const std::string& plain, uint64_t version, const std::string& key)
{
    std::string bytes = plain;
    for (char& c : bytes)
        c ^= keyByte(version, key);
    return "v" + std::to_string(version) + ":" + toHex((const unsigned char*)bytes.data(), bytes.size());
}

// False for malformed text, or text of another version than the one asked for (0: any).
static bool decode(const char* text, const std::string& key, std::string& plain, uint64_t version = 0)
{
    unsigned long long found = 0;
    int used = 0;
    if (!text || sscanf(text, "v%llu:%n", &found, &used) != 1 || used == 0 || (version && found != version))
        return false;
    const char* hex = text + used;
    size_t length = strlen(hex);
    if (length % 2 || strspn(hex, "0123456789abcdef") != length)
        return false;
    plain.clear();
    for (size_t i = 0; i < length; i += 2)
        plain += (char)(std::stoi(std::string(hex + i, 2), nullptr, 16) ^ keyByte(found, key));
    return true;
}

// The result of a call: the failure code when not ok; else the size, and the text when the wrapper
// gives a buffer (outputs that the wrapper passes as string are input only and get nothing).
static int result(CVPassword* pwd, bool ok, int failure, const std::string& text, uint32_t* size, char* buffer = nullptr)
{
    if (!ok)
        return pwd->fail(failure);
    if (buffer && text.size() >= *size)
        return pwd->fail(CV_E_BUFFER_TOO_SMALL);
    if (buffer)
        copyOut(text, buffer, *size);
    *size = (uint32_t)text.size();
    return 1;
}

static int keep(CVPassword* pwd, bool ok, const std::string& plain)
{
    if (!ok)
        return pwd->fail(CV_E_BAD_ENCRYPTED_TEXT);
    pwd->password = plain;
    pwd->hasPassword = true;
    return 1;
}

static int compare(CVPassword* pwd, bool ok, const std::string& plain)
{
    if (!ok)
        return pwd->fail(CV_E_BAD_ENCRYPTED_TEXT);
    if (!pwd->hasPassword)
        return pwd->fail(CV_E_NO_PASSWORD);
    return plain == pwd->password ? 1 : pwd->fail(CV_E_PASSWORD_MISMATCH);
}

EXPORT void* cvPasswordGetObject() { return new CVPassword(); }
EXPORT void* cvPasswordGetObjectWithBool(int print) { return new CVPassword{print != 0}; }
EXPORT void cvPasswordDeleteObject(void* pwdPtr) { delete PWD; }
EXPORT uint64_t cvPasswordGetLastError(void* pwdPtr) { return PWD->lastError; }

EXPORT int cvPasswordEncrypt(void* pwdPtr, const char* password) { return keep(PWD, true, password); }
EXPORT int cvPasswordComparePwd(void* pwdPtr, const char* password) { return compare(PWD, true, password); }

EXPORT int cvPasswordPutEncPwd(void* pwdPtr, const char* encrypted)
{
    std::string plain;
    return keep(PWD, decode(encrypted, "", plain), plain);
}

EXPORT int cvPasswordCompareEncPwd(void* pwdPtr, const char* encrypted)
{
    std::string plain;
    return compare(PWD, decode(encrypted, "", plain), plain);
}

EXPORT int cvPasswordPutNetworkEncPwd(void* pwdPtr, const char* encrypted, uint64_t key)
{
    std::string plain;
    return keep(PWD, decode(encrypted, numericKey(key), plain), plain);
}

EXPORT int cvPasswordEncryptStrong(void* pwdPtr, const char* password, char* encrypted, uint32_t* size, const char* key)
{
    return result(PWD, true, 0, encode(password, PWD->version, key ? key : ""), size, encrypted);
}

EXPORT int cvPasswordDecryptInline(void* pwdPtr, const char* encrypted, char* password, uint32_t* size)
{
    std::string plain;
    return result(PWD, decode(encrypted, "", plain), CV_E_BAD_ENCRYPTED_TEXT, plain, size, password);
}

EXPORT int cvPasswordEncryptInline(void* pwdPtr, const char* password, const char*, uint32_t* size)
{
    return result(PWD, true, 0, encode(password, PWD->version, ""), size);
}

EXPORT int cvPasswordEncryptV5(void* pwdPtr, const char* password, const char*, uint32_t* size)
{
    return result(PWD, true, 0, encode(password, 5, ""), size);
}

EXPORT int cvPasswordNetwarePassword(void* pwdPtr, const char* password, const char*, uint32_t* size, char version)
{
    return result(PWD, true, 0, encode(password, (unsigned char)version, ""), size);
}

EXPORT int cvPasswordNetworkEncrypt(void* pwdPtr, const char* password, const char*, uint32_t* size, uint64_t key)
{
    return result(PWD, validKey(key), CV_E_INVALID_KEY, encode(password, PWD->version, numericKey(key)), size);
}

// The kept password.
EXPORT int cvPasswordDecrypt(void* pwdPtr, const char*, uint32_t* size)
{
    return result(PWD, PWD->hasPassword, CV_E_NO_PASSWORD, PWD->password, size);
}

EXPORT int cvPasswordDecryptStrong(void* pwdPtr, const char* encrypted, const char*, uint32_t* size, const char* key)
{
    std::string plain;
    return result(PWD, decode(encrypted, key ? key : "", plain), CV_E_BAD_ENCRYPTED_TEXT, plain, size);
}

EXPORT int cvPasswordNetworkDecrypt(void* pwdPtr, const char* encrypted, const char*, uint32_t* size, uint64_t key)
{
    std::string plain;
    return result(PWD, decode(encrypted, numericKey(key), plain), CV_E_BAD_ENCRYPTED_TEXT, plain, size);
}

EXPORT int cvPasswordGetEncPwd(void* pwdPtr, const char*, uint32_t* size, uint64_t key)
{
    return result(PWD, PWD->hasPassword, CV_E_NO_PASSWORD, encode(PWD->password, PWD->version, numericKey(key)), size);
}

EXPORT uint32_t cvPasswordCreateEncryptKey(void*)
{
    uint32_t key = 0;
    while (!validKey(key))
        RAND_bytes((unsigned char*)&key, sizeof(key));
    return key;
}

// A key of the caller's, or a new one when it gives none, comes back with the size.
EXPORT int cvPasswordGetNetworkEncPwd(void* pwdPtr, const char*, uint32_t* size, uint64_t* key)
{
    if (!validKey(*key))
        *key = cvPasswordCreateEncryptKey(pwdPtr);
    return result(PWD, PWD->hasPassword, CV_E_NO_PASSWORD, encode(PWD->password, PWD->version, numericKey(*key)), size);
}

EXPORT int cvPasswordValidateEncryptKey(void* pwdPtr, uint64_t key) { return validKey(key) ? 1 : PWD->fail(CV_E_INVALID_KEY); }

EXPORT int cvPasswordSetEncryptVersion(void* pwdPtr, uint64_t version)
{
    PWD->version = version;
    return 1;
}

EXPORT uint32_t cvPasswordGetEncryptVersion(void* pwdPtr) { return (uint32_t)PWD->version; }
EXPORT uint32_t cvPasswordGetPwdSize(void* pwdPtr) { return (uint32_t)PWD->password.size(); }

EXPORT uint32_t cvPasswordGetEncPwdSize(void* pwdPtr, uint64_t key)
{
    return PWD->hasPassword ? (uint32_t)encode(PWD->password, PWD->version, numericKey(key)).size() : 0;
}

// Allocates nothing on failure.
static char* convert(CVPassword* pwd, const char* text, uint64_t from, uint64_t to, uint32_t* size, int* retVal)
{
    std::string plain;
    *retVal = decode(text, "", plain, from) ? 1 : pwd->fail(CV_E_BAD_ENCRYPTED_TEXT);
    return *retVal == 1 ? newOutput(encode(plain, to, ""), size) : nullptr;
}

EXPORT char* cvPasswordV3ToV8(void* pwdPtr, const char* v3, uint32_t* size, int* retVal) { return convert(PWD, v3, 3, 8, size, retVal); }
EXPORT char* cvPasswordV8ToV3(void* pwdPtr, const char* v8, uint32_t* size, int* retVal) { return convert(PWD, v8, 8, 3, size, retVal); }
EXPORT void delete_cvPassword_output(char* output) { deleteOutput(output); }

static std::string sha1Hex(const std::string& text)
{
    unsigned char digest[EVP_MAX_MD_SIZE];
    unsigned int length = 0;
    EVP_Digest(text.data(), text.size(), digest, &length, EVP_sha1(), nullptr);
    return toHex(digest, length);
}

EXPORT void* cvSHA1PasswordGetObject() { return new CvSHA1Password(); }
EXPORT void cvSHA1PasswordDeleteObject(void* pwdPtr) { delete (CvSHA1Password*)pwdPtr; }

// SHA-1 of salt + password, in hex; the salt is random hex when generated, else the caller's.
EXPORT int cvSHA1PasswordGenerateSaltAndHashForPassword(void*, const char* password, char* salt, char* hashBytes, uint64_t* hashSize,
                                                        int bufferSize, int generateSalt, int /*passwordVersion*/)
{
    unsigned char random[16];
    if (generateSalt && RAND_bytes(random, sizeof(random)) != 1)
        return 0;
    if (generateSalt)
        copyOut(toHex(random, sizeof(random)), salt, bufferSize);
    std::string hash = sha1Hex(std::string(salt) + password);
    copyOut(hash, hashBytes, bufferSize);
    *hashSize = hash.size();
    return 1;
}

EXPORT int cvSHA1CompareHash(void*, const char* password, const char* salt, const char* hashValue, int* errorCode)
{
    if (strcasecmp(sha1Hex(std::string(salt) + password).c_str(), hashValue) == 0)
        return 1;
    *errorCode = CV_E_PASSWORD_MISMATCH;
    return 0;
}
