// STAND-IN, not the product's code: libCVAppMgrExtern.so's requests to the CommServe and the index
// server (stored procedures, QAPI, XML handler, index browse, indexing and AD discovery), answered by
// a plain XML reply that names the entry point and carries the call's inputs and the request
// unchanged; and the changed-file list, from the real file system (see standin.h).
#include "standin.h"
#include <cstring>
#include <filesystem>
#include <sys/stat.h>

struct App_ExecuteSP {};
struct XMLHandler {};
struct IdxBrowseClientCache { int timeout = 0; };

// The reply to a request; an empty request gets the failure code and an empty reply.
static char* answer(const char* entryPoint, const std::string& attributes, const char* request, uint32_t* outputSize, int32_t* retVal,
                    int failure = CV_E_EMPTY_REQUEST)
{
    bool empty = !request || !*request;
    *retVal = empty ? failure : CV_E_SUCCESS;
    return newOutput(empty ? "" : reply(entryPoint, attributes, request), outputSize);
}

EXPORT void* createApp_ExecuteSPObj() { return new App_ExecuteSP(); }
EXPORT void deleteApp_ExecuteSPObj(void* obj) { delete (App_ExecuteSP*)obj; }
EXPORT void delete_executesp_output(char* output) { deleteOutput(output); }

EXPORT char* App_ExecuteSPexecuteStoredProcedure(void*, uint32_t messageId, const char* xmlInput, void*, uint32_t* outputSize, int32_t* retVal)
{
    return answer("App_ExecuteSPexecuteStoredProcedure", attribute("messageId", std::to_string(messageId)), xmlInput, outputSize, retVal);
}

EXPORT char* App_ExecuteSPexecuteGetStoredProcedure(void*, uint32_t messageId, const char* xmlInput, void*, uint32_t* outputSize, int32_t* retVal)
{
    return answer("App_ExecuteSPexecuteGetStoredProcedure", attribute("messageId", std::to_string(messageId)), xmlInput, outputSize, retVal);
}

EXPORT char* App_ExecuteSPexecuteSetStoredProcedure(void*, uint32_t messageId, const char* xmlInput, void*, uint32_t* outputSize, int32_t* retVal)
{
    return answer("App_ExecuteSPexecuteSetStoredProcedure", attribute("messageId", std::to_string(messageId)), xmlInput, outputSize, retVal);
}

// QAPI: less than 0 is an error.
EXPORT char* QAPICommandExecuteQAPI(const char* piInfo, const char* inputXMLStr, uint32_t* outputSize, int32_t* retVal)
{
    return answer("QAPICommandExecuteQAPI", attribute("piInfo", piInfo ? piInfo : ""), inputXMLStr, outputSize, retVal, -CV_E_EMPTY_REQUEST);
}

EXPORT char* QAPICommandExecuteQAPI_Service(const char* piInfo, const char* inputXMLStr, uint32_t* outputSize, int32_t* retVal)
{
    return answer("QAPICommandExecuteQAPI_Service", attribute("piInfo", piInfo ? piInfo : ""), inputXMLStr, outputSize, retVal, -CV_E_EMPTY_REQUEST);
}

EXPORT void delete_qcommand_output(char* output) { deleteOutput(output); }

EXPORT void* createXMLHandlerObj() { return new XMLHandler(); }
EXPORT void deleteXMLHandlerObj(void* obj) { delete (XMLHandler*)obj; }
EXPORT void delete_xmlhandler_output(char* output) { deleteOutput(output); }

static char* handleXMLRequest(const char* entryPoint, uint32_t userId, uint32_t localeId, uint32_t messageType, const char* inputXMlStr,
                              char* errorStr, uint32_t errorStrSize, const char* xmlFeature, uint32_t* outputSize, int32_t* retVal)
{
    std::string attributes = attribute("userId", std::to_string(userId)) + attribute("localeId", std::to_string(localeId)) +
                             attribute("messageType", std::to_string(messageType)) + attribute("xmlFeature", xmlFeature ? xmlFeature : "");
    char* output = answer(entryPoint, attributes, inputXMlStr, outputSize, retVal);
    copyOut(*retVal == CV_E_SUCCESS ? "" : std::string(entryPoint) + ": the request is empty", errorStr, errorStrSize);
    return output;
}

EXPORT char* xmlHandlerHandleXMLRequest(void*, uint32_t userId, uint32_t localeId, uint32_t messageType, const char* inputXMlStr,
                                        char* errorStr, uint32_t errorStrSize, const char* xmlFeature, uint32_t* outputSize, int32_t* retVal)
{
    return handleXMLRequest("xmlHandlerHandleXMLRequest", userId, localeId, messageType, inputXMlStr, errorStr, errorStrSize, xmlFeature, outputSize, retVal);
}

EXPORT char* xmlHandlerHandleXMLRequest_Service(void*, uint32_t userId, uint32_t localeId, uint32_t messageType, const char* inputXMlStr,
                                                char* errorStr, uint32_t errorStrSize, const char* xmlFeature, uint32_t* outputSize, int32_t* retVal)
{
    return handleXMLRequest("xmlHandlerHandleXMLRequest_Service", userId, localeId, messageType, inputXMlStr, errorStr, errorStrSize, xmlFeature, outputSize, retVal);
}

EXPORT void* createIdxBrowseClientCacheObj() { return new IdxBrowseClientCache(); }
EXPORT void deleteIdxBrowseClientCacheObj(void* obj) { delete (IdxBrowseClientCache*)obj; }
EXPORT void delete_browse_output(char* output) { deleteOutput(output); }
EXPORT void IdxBrowseClientCache_SetTimeout(void* obj, int timeout) { ((IdxBrowseClientCache*)obj)->timeout = timeout; }

// Allocates nothing on failure.
EXPORT char* IdxBrowseClientCache_Browse(void* obj, const char* xmlInput, int32_t* retCode, uint32_t* xmlOutputStrSize)
{
    std::string timeout = std::to_string(((IdxBrowseClientCache*)obj)->timeout);
    char* output = answer("IdxBrowseClientCache_Browse", attribute("timeout", timeout), xmlInput, xmlOutputStrSize, retCode);
    if (*retCode == CV_E_SUCCESS)
        return output;
    deleteOutput(output);
    return nullptr;
}

EXPORT char* indexCollectedDataCVS(uint32_t clientId, const char* xmlStr, uint32_t flags, int timeoutSec, uint32_t* outputSize)
{
    int32_t retVal;
    std::string attributes = attribute("clientId", std::to_string(clientId)) + attribute("flags", std::to_string(flags)) +
                             attribute("timeoutSec", std::to_string(timeoutSec));
    return answer("indexCollectedDataCVS", attributes, xmlStr, outputSize, &retVal);
}

EXPORT char* SendADContentDiscoveryMessage(uint32_t clientId, const char* path, uint32_t* outputSize)
{
    int32_t retVal;
    return answer("SendADContentDiscoveryMessage", attribute("clientId", std::to_string(clientId)), path, outputSize, &retVal);
}

// The value of name="..." in the XML text, entities undone; "" when absent.
static std::string xmlAttribute(const std::string& xml, const std::string& name)
{
    size_t begin = xml.find(" " + name + "=\"");
    if (begin == std::string::npos)
        return "";
    begin += name.size() + 3;
    std::string value = xml.substr(begin, xml.find('"', begin) - begin);
    static const std::pair<const char*, char> entities[] = {{"&lt;", '<'}, {"&gt;", '>'}, {"&quot;", '"'}, {"&apos;", '\''}, {"&amp;", '&'}};
    for (const auto& entity : entities)
        for (size_t at = 0; (at = value.find(entity.first, at)) != std::string::npos; at++)
            value.replace(at, strlen(entity.first), 1, entity.second);
    return value;
}

// Input: <... folder="<path>" time="<seconds since 1970>"/>. Output: the files under that folder
// modified after that time.
EXPORT char* collectChangedFiles_getModifiedFileList2(const char* inputXMlStr, uint32_t* outputSize, int32_t* retVal)
{
    std::string folder = xmlAttribute(inputXMlStr, "folder");
    long long since = atoll(xmlAttribute(inputXMlStr, "time").c_str());
    std::error_code error;
    if (folder.empty() || !std::filesystem::is_directory(folder, error))
    {
        *retVal = CV_E_FILE_NOT_FOUND;
        return newOutput("", outputSize);
    }
    std::string xml = "<ChangedFiles" + attribute("folder", folder) + ">";
    for (auto it = std::filesystem::recursive_directory_iterator(folder, std::filesystem::directory_options::skip_permission_denied, error);
         it != std::filesystem::recursive_directory_iterator(); it.increment(error))
    {
        struct stat info;
        if (stat(it->path().c_str(), &info) == 0 && S_ISREG(info.st_mode) && info.st_mtime > since)
            xml += "<File" + attribute("path", it->path().string()) + attribute("modified", std::to_string((long long)info.st_mtime)) + "/>";
    }
    *retVal = CV_E_SUCCESS;
    return newOutput(xml + "</ChangedFiles>", outputSize);
}

EXPORT void delete_collectChangedFiles_output(char* output) { deleteOutput(output); }
