// STAND-IN, not the product's code: libCVAppMgrExtern.so's CommCell data (clients, subclients,
// application ids, AD user names, app-type groups, operating systems), answered from commcell.ini
// (see standin.h).
#include "standin.h"
#include <cstdlib>

// A client object names its [Client <id>] section, or none when no client fitted.
struct CVClient { std::string section; };
struct Subclient { std::string section; };
struct ApplicationId { uint32_t ccid = 0, clid = 0, atid = 0, instid = 0; std::string backupset, subclient; };
struct ApplicationTypeGranAD { uint32_t clientId, commCellId; };
struct CVSimOperatingSystem {};

// The section of the first client whose key (its id when key is null) has that value, in the given
// CommCell when inCommCell is set; "" when there is none.
static std::string findClient(const Ini& ini, const char* key, const std::string& value, bool inCommCell = false, uint32_t commCellId = 0)
{
    for (const std::string& section : ini.sections("Client "))
    {
        std::string found, commCell;
        bool fits = key ? ini.get(section, key, found) && found == value : section == "Client " + value;
        if (fits && (!inCommCell || (ini.get(section, "commCellId", commCell) && commCell == std::to_string(commCellId))))
            return section;
    }
    return "";
}

static int getText(const Ini& ini, const std::string& section, const std::string& key, char* buffer, uint32_t size)
{
    std::string value;
    bool found = ini.get(section, key, value);
    copyOut(value, buffer, size);
    return found ? CV_E_SUCCESS : CV_E_NOT_FOUND;
}

static int getNumber(void* client, const char* key, uint32_t* number)
{
    std::string value;
    if (!Ini().get(((CVClient*)client)->section, key, value))
        return CV_E_NOT_FOUND;
    *number = (uint32_t)strtoul(value.c_str(), nullptr, 10);
    return CV_E_SUCCESS;
}

static int getClientText(void* client, const char* key, char* buffer, uint32_t size)
{
    return getText(Ini(), ((CVClient*)client)->section, key, buffer, size);
}

// A key of the client's CommCell, [CommCell <commCellId>].
static int getCommCellText(void* client, const std::string& key, char* buffer, uint32_t size)
{
    Ini ini;
    std::string commCellId;
    ini.get(((CVClient*)client)->section, "commCellId", commCellId);
    return getText(ini, commCellId.empty() ? "" : "CommCell " + commCellId, key, buffer, size);
}

EXPORT void* createCVClientObjectWithClientId(uint32_t id)
{
    return new CVClient{findClient(Ini(), nullptr, std::to_string(id))};
}

EXPORT void* createCVClientObjectWithCommCellIdAndClientId(uint32_t ccid, uint32_t id)
{
    return new CVClient{findClient(Ini(), nullptr, std::to_string(id), true, ccid)};
}

EXPORT void* createCVClientObjectWithClientNameAndNetHostName(const char* name, int bNetHostName)
{
    return new CVClient{findClient(Ini(), bNetHostName ? "hostName" : "name", name)};
}

EXPORT void* createCVClientObjectWithCommCellIdClientNameAndNetHostName(uint32_t ccid, const char* name, int bNetHostName)
{
    return new CVClient{findClient(Ini(), bNetHostName ? "hostName" : "name", name, true, ccid)};
}

EXPORT void deleteCVClientObject(void* client) { delete (CVClient*)client; }
EXPORT void deleteCVClientOutput(char* output) { deleteOutput(output); }

EXPORT int cvClientGetClientId(void* client, uint32_t* clientId)
{
    const std::string& section = ((CVClient*)client)->section;
    if (section.empty())
        return CV_E_NOT_FOUND;
    *clientId = (uint32_t)strtoul(section.c_str() + section.find(' ') + 1, nullptr, 10);
    return CV_E_SUCCESS;
}

EXPORT int cvClientGetCommCellId(void* client, uint32_t* commCellId) { return getNumber(client, "commCellId", commCellId); }
EXPORT int cvClientGetOperatingSystemId(void* client, int* osId) { return getNumber(client, "osId", (uint32_t*)osId); }
EXPORT int cvClientGetStatus(void* client, uint32_t* status) { return getNumber(client, "status", status); }
EXPORT int cvClientGetReleaseId(void* client, uint32_t* releaseId) { return getNumber(client, "releaseId", releaseId); }

EXPORT int getIsDeleted(void* client, int* isDeleted) { return getNumber(client, "deleted", (uint32_t*)isDeleted); }

EXPORT int cvClientGetName(void* client, char* name, uint32_t size) { return getClientText(client, "name", name, size); }
EXPORT int cvClientGetDisplayName(void* client, char* name, uint32_t size) { return getClientText(client, "displayName", name, size); }
EXPORT int cvClientGetNetworkHostname(void* client, char* name, uint32_t size) { return getClientText(client, "hostName", name, size); }
EXPORT int cvClientGetNetworkHostnameMangled(void* client, char* name, uint32_t size) { return getClientText(client, "hostNameMangled", name, size); }
EXPORT int cvClientGetClientDescription(void* client, char* text, uint32_t size) { return getClientText(client, "description", text, size); }
EXPORT int cvClientGetJobResultDirectory(void* client, char* path, uint32_t size) { return getClientText(client, "jobResultDirectory", path, size); }
EXPORT int cvClientGetGUIDStr(void* client, char* guid, uint32_t size) { return getClientText(client, "guid", guid, size); }

// The name up to its first dot.
EXPORT int cvClientGetShortName(void* client, char* shortName, uint32_t size)
{
    std::string name;
    int retVal = Ini().get(((CVClient*)client)->section, "name", name) ? CV_E_SUCCESS : CV_E_NOT_FOUND;
    copyOut(name.substr(0, name.find('.')), shortName, size);
    return retVal;
}

EXPORT int cvClientGetCommCellName(void* client, char* name, uint32_t size) { return getCommCellText(client, "name", name, size); }
EXPORT int cvClientGetCSHostname(void* client, char* name, uint32_t size) { return getCommCellText(client, "csHostName", name, size); }

EXPORT int cvClientGetCSInstallDirectory(void* client, char* path, int platformType, uint32_t size)
{
    return getCommCellText(client, "csInstallDirectory" + std::to_string(platformType), path, size);
}

EXPORT int GetNetHostName(char* netHostName, uint32_t size)
{
    copyOut(hostName(), netHostName, size);
    return CV_E_SUCCESS;
}

// The client whose hostName is this machine's host name.
EXPORT int getLocalClientId(uint32_t* clientId)
{
    CVClient local{findClient(Ini(), "hostName", hostName())};
    return cvClientGetClientId(&local, clientId);
}

EXPORT void* createNewSubclientObject(uint64_t id) { return new Subclient{"Subclient " + std::to_string(id)}; }
EXPORT void deleteSubclientObject(void* subclient) { delete (Subclient*)subclient; }

EXPORT int subclientGetSubClientName(void* subclient, char* name, uint32_t size)
{
    return getText(Ini(), ((Subclient*)subclient)->section, "name", name, size);
}

// The edge web server is the client that edgeWebServerClientId names: its section, "" when none.
static std::string edgeWebServer(const Ini& ini, void* subclient, std::string& clientId)
{
    ini.get(((Subclient*)subclient)->section, "edgeWebServerClientId", clientId);
    return clientId.empty() ? "" : findClient(ini, nullptr, clientId);
}

EXPORT int subclientGetEdgeWebServerUrl(void* subclient, char* url, uint32_t size)
{
    Ini ini;
    std::string clientId;
    return getText(ini, edgeWebServer(ini, subclient, clientId), "webServerUrl", url, size);
}

EXPORT int subclientGetEdgeWebServerDetails(void* subclient, int32_t* webserverClientId, char* webserverName, char* webserverUrl, uint32_t size)
{
    Ini ini;
    std::string clientId, section = edgeWebServer(ini, subclient, clientId);
    int nameCode = getText(ini, section, "hostName", webserverName, size);
    int urlCode = getText(ini, section, "webServerUrl", webserverUrl, size);
    if (!section.empty())
        *webserverClientId = atoi(clientId.c_str());
    return nameCode != CV_E_SUCCESS ? nameCode : urlCode;
}

EXPORT void* createNewApplicationIdObject() { return new ApplicationId(); }

EXPORT void* createNewApplicationIdObjectWithHierarchy(uint32_t ccid, uint32_t clid, uint32_t atid, uint32_t instid, const char* backupset, const char* subclient)
{
    return new ApplicationId{ccid, clid, atid, instid, backupset, subclient};
}

EXPORT void deleteApplicationIdObject(void* applicationId) { delete (ApplicationId*)applicationId; }

// The nodes listed in [DataAccessNodes] for <ccid>/<clid>/<atid>/<instid>/<backupset>/<subclient>.
EXPORT char* getDataAccessNodes(uint32_t ccid, uint32_t clid, uint32_t atid, uint32_t instid, const char* backupset, const char* subclient,
                                uint32_t* outputSize, int32_t* retVal)
{
    Ini ini;
    std::string nodes;
    std::string key = std::to_string(ccid) + "/" + std::to_string(clid) + "/" + std::to_string(atid) + "/" + std::to_string(instid) + "/" + backupset + "/" + subclient;
    if (!ini.get("DataAccessNodes", key, nodes) || split(nodes, ',').empty())
    {
        *retVal = CV_E_NOT_FOUND;
        return newOutput("", outputSize);
    }
    std::string xml = "<DataAccessNodes>";
    for (const std::string& clientId : split(nodes, ','))
    {
        std::string name;
        ini.get("Client " + clientId, "name", name);
        xml += "<Node" + attribute("clientId", clientId) + attribute("clientName", name) + "/>";
    }
    *retVal = CV_E_SUCCESS;
    return newOutput(xml + "</DataAccessNodes>", outputSize);
}

EXPORT void* getApplicationTypeGranAD(uint32_t clientId, uint32_t commcellId) { return new ApplicationTypeGranAD{clientId, commcellId}; }

EXPORT int applicationTypeGranADgetADUserName(void* obj, char* adUserName, uint32_t size)
{
    ApplicationTypeGranAD* ad = (ApplicationTypeGranAD*)obj;
    Ini ini;
    return getText(ini, findClient(ini, nullptr, std::to_string(ad->clientId), true, ad->commCellId), "adUserName", adUserName, size);
}

static int isInGroup(const char* group, int appTypeId)
{
    std::string list;
    return Ini().get("AppTypeGroups", group, list) && isListed(list, std::to_string(appTypeId)) ? 1 : 0;
}

EXPORT int AppTypes_isFileSystemAppType(int appTypeId) { return isInGroup("FileSystem", appTypeId); }
EXPORT int AppTypes_isDBAppType(int appTypeId) { return isInGroup("Database", appTypeId); }

EXPORT void* createCVSimOperatingSystemObj() { return new CVSimOperatingSystem(); }
EXPORT void deleteCVSimOperatingSystemObj(void* obj) { delete (CVSimOperatingSystem*)obj; }

EXPORT int cvSimOperatingSystemIsWindows(void*, int* osId, int* isWindows)
{
    std::string name;
    if (!Ini().get("OperatingSystems", std::to_string(*osId), name))
        return CV_E_NOT_FOUND;
    *isWindows = name.compare(0, 7, "Windows") == 0 ? 1 : 0;
    return CV_E_SUCCESS;
}

// One-way messages: a line in requests.log, the entry point and then its inputs.
EXPORT void onDemandDataIndexing(const char* inputString, const char* monitoringPolicyName, const char* fileName, const char* clientName,
                                 int encodedInputString, int* errorCode)
{
    *errorCode = findClient(Ini(), "name", clientName).empty() ? CV_E_NOT_FOUND : CV_E_SUCCESS;
    if (*errorCode == CV_E_SUCCESS)
        appendLine("requests.log", std::string("onDemandDataIndexing\t") + inputString + "\t" + monitoringPolicyName + "\t" + fileName + "\t" +
                                       clientName + "\t" + std::to_string(encodedInputString));
}

EXPORT int ProcessCachedFiles(const char* requestId)
{
    if (!*requestId)
        return CV_E_EMPTY_REQUEST;
    appendLine("requests.log", std::string("ProcessCachedFiles\t") + requestId);
    return CV_E_SUCCESS;
}

EXPORT int SendMQInitializerMessage(uint32_t clientId, int subscriptionType)
{
    if (findClient(Ini(), nullptr, std::to_string(clientId)).empty())
        return CV_E_NOT_FOUND;
    appendLine("requests.log", "SendMQInitializerMessage\t" + std::to_string(clientId) + "\t" + std::to_string(subscriptionType));
    return CV_E_SUCCESS;
}

// The first path of the policy's contents; an unknown policy leaves the buffer as it came. The
// wrapper's buffer holds 8192 characters.
EXPORT void getMonitoringPolicyContentsFirstpath(char* path, uint32_t monitoringPolicyId)
{
    std::string contents;
    if (!Ini().get("MonitoringPolicy " + std::to_string(monitoringPolicyId), "contents", contents))
        return;
    std::vector<std::string> paths = split(contents, ';');
    copyOut(paths.empty() ? "" : paths[0], path, 8192);
}
