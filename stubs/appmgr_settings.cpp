// STAND-IN, not the product's code: libCVAppMgrExtern.so's global parameters, platform info, Galaxy
// directory and instance focus, answered from commcell.ini (see standin.h).
#include "standin.h"
#include <cstdlib>
#include <cstring>

static const char* const GLOBAL_PARAMS = "GlobalParams";

struct CVGlobalParam {};
struct CVPlatformInfo {};
struct CVPIPlatformBase { std::string galaxyDirectory; };

EXPORT void* createCVGlobalParamObject() { return new CVGlobalParam(); }
EXPORT void deleteCVGlobalParamObject(void* obj) { delete (CVGlobalParam*)obj; }
EXPORT void cvGlobalParamDeleteOutputStr(char* output) { deleteOutput(output); }

EXPORT char* cvGlobalParamGetStringValue(void*, const char* name, uint32_t* size, int* retVal)
{
    std::string value;
    *retVal = Ini().get(GLOBAL_PARAMS, name, value) ? CV_E_SUCCESS : CV_E_PARAMETER_DOESNT_EXIST;
    return newOutput(value, size);
}

EXPORT int cvGlobalParamSetStringValue(void*, const char* name, const char* value)
{
    Ini().set(GLOBAL_PARAMS, name, value);
    return CV_E_SUCCESS;
}

// Decimal, or hexadecimal after 0x: "0x101" is 257.
EXPORT int cvGlobalParamGetIntValue(void*, const char* name, int* value)
{
    std::string text;
    if (!Ini().get(GLOBAL_PARAMS, name, text))
        return CV_E_PARAMETER_DOESNT_EXIST;
    if (text.size() > 1 && text[0] == '0' && (text[1] == 'x' || text[1] == 'X'))
    {
        if (text.size() == 2 || text.find_first_not_of("0123456789abcdefABCDEF", 2) != std::string::npos)
            return CV_E_WRONG_HEX_VALUE;
        *value = (int)strtoul(text.c_str() + 2, nullptr, 16);
    }
    else
        *value = (int)strtol(text.c_str(), nullptr, 10);
    return CV_E_SUCCESS;
}

EXPORT int cvGlobalParamSetIntValue(void*, const char* name, int value)
{
    Ini().set(GLOBAL_PARAMS, name, std::to_string(value));
    return CV_E_SUCCESS;
}

EXPORT int cvGlobalParamRemoveKey(void*, const char* name)
{
    return Ini().remove(GLOBAL_PARAMS, name) ? CV_E_SUCCESS : CV_E_PARAMETER_DOESNT_EXIST;
}

// Platform info: any [section] field; 1 when found or done, 0 when not.
EXPORT void* createCVPlatformInfoObj() { return new CVPlatformInfo(); }
EXPORT void deleteCVPlatformInfoObj(void* obj) { delete (CVPlatformInfo*)obj; }

EXPORT int CVPlatformInfoObjGetString(void*, const char* section, const char* field, char* value, int* size)
{
    std::string text;
    if (!Ini().get(section, field, text))
        return 0;
    copyOut(text, value, *size);
    *size = (int)text.size();
    return 1;
}

EXPORT int CVPlatformInfoObjGetLongLong(void*, const char* section, const char* field, uint64_t* value)
{
    std::string text;
    if (!Ini().get(section, field, text))
        return 0;
    *value = strtoull(text.c_str(), nullptr, 0);
    return 1;
}

EXPORT int CVPlatformInfoObjGetNumber(void*, const char* section, const char* field, uint32_t* value)
{
    uint64_t number;
    if (!CVPlatformInfoObjGetLongLong(nullptr, section, field, &number))
        return 0;
    *value = (uint32_t)number;
    return 1;
}

EXPORT int CVPlatformInfoObjSetString(void*, const char* section, const char* field, const char* value)
{
    Ini().set(section, field, value);
    return 1;
}

EXPORT int CVPlatformInfoObjSetNumber(void*, const char* section, const char* field, uint32_t value)
{
    Ini().set(section, field, std::to_string(value));
    return 1;
}

EXPORT int CVPlatformInfoObjDeleteField(void*, const char* section, const char* field)
{
    return Ini().remove(section, field) ? 1 : 0;
}

// The Galaxy directory is the folder above Base; the object keeps the text that it hands out.
EXPORT void* createCVPIPlatformBaseObj() { return new CVPIPlatformBase(); }
EXPORT void deleteCVPIPlatformBaseObj(void* obj) { delete (CVPIPlatformBase*)obj; }

EXPORT const char* cvpiPlatformBaseGetGalaxyDirectory(void* obj)
{
    CVPIPlatformBase* base = (CVPIPlatformBase*)obj;
    base->galaxyDirectory = galaxyDir();
    return base->galaxyDirectory.c_str();
}

// One process-wide instance focus.
static std::string instanceFocus = "Instance001";

EXPORT void setInstanceFocusForManaged(const char* instanceName) { instanceFocus = instanceName; }
EXPORT const char* getInstanceFocusForManaged() { return instanceFocus.c_str(); }
