// STAND-IN, not the product's code: the shared pieces of the stand-in libraries (see standin.h).
#include "standin.h"
#include <climits>
#include <cstdlib>
#include <cstring>
#include <dlfcn.h>
#include <fstream>
#include <sstream>
#include <unistd.h>

static std::string trim(const std::string& text)
{
    size_t begin = text.find_first_not_of(" \t\r\n");
    if (begin == std::string::npos)
        return "";
    return text.substr(begin, text.find_last_not_of(" \t\r\n") - begin + 1);
}

// The folder of the library that holds this code, found from its own path.
std::string baseDir()
{
    Dl_info info;
    char path[PATH_MAX];
    if (!dladdr((void*)&baseDir, &info) || !realpath(info.dli_fname, path))
        return ".";
    std::string file = path;
    return file.substr(0, file.rfind('/'));
}

std::string galaxyDir()
{
    std::string base = baseDir();
    return base.substr(0, base.rfind('/'));
}

Ini::Ini()
{
    std::ifstream in(baseDir() + "/commcell.ini");
    for (std::string line; std::getline(in, line);)
        lines.push_back(line);
}

// Index of the key's line in the section, or -1; *sectionEnd gets the line after the section's last
// entry, or -1 when there is no such section.
int Ini::find(const std::string& section, const std::string& key, int* sectionEnd) const
{
    bool inSection = false;
    *sectionEnd = -1;
    for (int i = 0; i < (int)lines.size(); i++)
    {
        std::string line = trim(lines[i]);
        if (line.empty() || line[0] == ';')
            continue;
        if (line[0] == '[')
            inSection = line == "[" + section + "]";
        else if (inSection && trim(line.substr(0, line.find('='))) == key)
            return i;
        if (inSection)
            *sectionEnd = i + 1;
    }
    return -1;
}

bool Ini::get(const std::string& section, const std::string& key, std::string& value) const
{
    for (const auto& entry : entries(section))
        if (entry.first == key)
        {
            value = entry.second;
            return true;
        }
    return false;
}

std::vector<std::pair<std::string, std::string>> Ini::entries(const std::string& section) const
{
    std::vector<std::pair<std::string, std::string>> result;
    bool inSection = false;
    for (const std::string& raw : lines)
    {
        std::string line = trim(raw);
        if (line.empty() || line[0] == ';')
            continue;
        if (line[0] == '[')
            inSection = line == "[" + section + "]";
        else if (inSection && line.find('=') != std::string::npos)
            result.emplace_back(trim(line.substr(0, line.find('='))), trim(line.substr(line.find('=') + 1)));
    }
    return result;
}

std::vector<std::string> Ini::sections(const std::string& prefix) const
{
    std::vector<std::string> result;
    for (const std::string& raw : lines)
    {
        std::string line = trim(raw);
        if (line.size() > 2 && line[0] == '[' && line.back() == ']' && line.compare(1, prefix.size(), prefix) == 0)
            result.push_back(line.substr(1, line.size() - 2));
    }
    return result;
}

void Ini::set(const std::string& section, const std::string& key, const std::string& value)
{
    int end, i = find(section, key, &end);
    if (i >= 0)
        lines[i] = key + "=" + value;
    else if (end >= 0)
        lines.insert(lines.begin() + end, key + "=" + value);
    else
    {
        lines.push_back("[" + section + "]");
        lines.push_back(key + "=" + value);
    }
    save();
}

bool Ini::remove(const std::string& section, const std::string& key)
{
    int end, i = find(section, key, &end);
    if (i < 0)
        return false;
    lines.erase(lines.begin() + i);
    save();
    return true;
}

void Ini::save() const
{
    std::ofstream out(baseDir() + "/commcell.ini", std::ios::trunc);
    for (const std::string& line : lines)
        out << line << "\n";
}

char* newOutput(const std::string& text, uint32_t* size)
{
    char* output = new char[text.size() + 1];
    memcpy(output, text.c_str(), text.size() + 1);
    *size = (uint32_t)text.size();
    return output;
}

void deleteOutput(char* output)
{
    delete[] output;
}

void copyOut(const std::string& text, char* buffer, uint64_t size)
{
    if (size == 0)
        return;
    size_t length = text.size() < size ? text.size() : (size_t)size - 1;
    memcpy(buffer, text.data(), length);
    buffer[length] = 0;
}

std::vector<std::string> split(const std::string& text, char separator)
{
    std::vector<std::string> parts;
    std::stringstream stream(text);
    for (std::string part; std::getline(stream, part, separator);)
        if (!trim(part).empty())
            parts.push_back(trim(part));
    return parts;
}

bool isListed(const std::string& list, const std::string& item)
{
    for (const std::string& part : split(list, ','))
        if (part == item)
            return true;
    return false;
}

std::string xmlEscape(const std::string& text)
{
    std::string result;
    for (char c : text)
    {
        switch (c)
        {
        case '&': result += "&amp;"; break;
        case '<': result += "&lt;"; break;
        case '>': result += "&gt;"; break;
        case '"': result += "&quot;"; break;
        default: result += c;
        }
    }
    return result;
}

std::string attribute(const char* name, const std::string& value)
{
    return std::string(" ") + name + "=\"" + xmlEscape(value) + "\"";
}

std::string reply(const char* entryPoint, const std::string& attributes, const std::string& request)
{
    return std::string("<Reply") + attribute("entryPoint", entryPoint) + attributes + ">" + request + "</Reply>";
}

void appendLine(const char* fileName, const std::string& line)
{
    std::ofstream out(baseDir() + "/" + fileName, std::ios::app);
    out << line << "\n";
}

std::string hostName()
{
    char name[HOST_NAME_MAX + 1] = {0};
    gethostname(name, sizeof(name) - 1);
    return name;
}
