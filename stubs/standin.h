// STAND-IN, not the product's code. The product's native libraries (libCVAppMgrExtern.so and
// libCVEvExternalExtern.so) and the CommServe behind them cannot be had here; this folder holds a small
// replacement for them, written from the C# wrappers in src/ and specified in STANDIN.md of the
// project's shared folder. This header holds what both stand-in libraries share.
#pragma once
#include <cstdint>
#include <string>
#include <vector>
#include <utility>

#define EXPORT extern "C"

// The stand-in's own error codes, all in this one place.
enum CV_E
{
    CV_E_SUCCESS = 0,
    CV_E_PARAMETER_DOESNT_EXIST = 0x101,
    CV_E_WRONG_HEX_VALUE = 0x102,
    CV_E_NOT_FOUND = 0x103,             // no such client, subclient, OS, locale, node list, ...
    CV_E_EMPTY_REQUEST = 0x104,
    CV_E_FILE_NOT_FOUND = 0x105,
    CV_E_BUFFER_TOO_SMALL = 0x106,
    CV_E_BAD_ENCRYPTED_TEXT = 0x107,
    CV_E_PASSWORD_MISMATCH = 0x108,
    CV_E_NO_PASSWORD = 0x109,
    CV_E_INVALID_KEY = 0x10a,
};

std::string baseDir();     // the folder of the stand-in libraries: Base
std::string galaxyDir();   // the folder above Base

// commcell.ini in Base: read at construction, written back by set and remove.
struct Ini
{
    Ini();
    bool get(const std::string& section, const std::string& key, std::string& value) const;
    std::vector<std::pair<std::string, std::string>> entries(const std::string& section) const;
    std::vector<std::string> sections(const std::string& prefix) const;
    void set(const std::string& section, const std::string& key, const std::string& value);
    bool remove(const std::string& section, const std::string& key);

private:
    std::vector<std::string> lines;
    int find(const std::string& section, const std::string& key, int* sectionEnd) const;
    void save() const;
};

// A returned buffer: new char[], *size its length without the terminator. deleteOutput frees it, null too.
char* newOutput(const std::string& text, uint32_t* size);
void deleteOutput(char* output);
// Writes at most size bytes into a caller's buffer, terminator included.
void copyOut(const std::string& text, char* buffer, uint64_t size);

std::vector<std::string> split(const std::string& text, char separator);
bool isListed(const std::string& list, const std::string& item);   // item in a comma-separated list
std::string xmlEscape(const std::string& text);
// <Reply entryPoint="..." attributes>request</Reply>
std::string reply(const char* entryPoint, const std::string& attributes, const std::string& request);
std::string attribute(const char* name, const std::string& value);
void appendLine(const char* fileName, const std::string& line);    // a file beside commcell.ini
std::string hostName();
