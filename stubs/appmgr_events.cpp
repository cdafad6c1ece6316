// STAND-IN, not the product's code: libCVAppMgrExtern.so's events and messages, locales and named
// events (see standin.h). Message texts and locales come from commcell.ini; raised events go to
// events.log; named events are POSIX named semaphores.
#include "standin.h"
#include <cctype>
#include <cstdio>
#include <cstdlib>
#include <fcntl.h>
#include <semaphore.h>

struct EvEvent
{
    std::vector<std::string> arguments;
    int applicationType = 0;
    std::string applicationName;
    int jobId = 0;
    std::string focus;
    int productType = 0;
};
struct EvLocaleAdapters {};
struct FxNamedEvent { sem_t* semaphore; };

#define EVENT ((EvEvent*)evPtr)

// The text of [Messages <localeId>] keyed by the message id in hex; false when there is none.
static bool messageText(const Ini& ini, uint32_t msgId, uint32_t localeId, std::string& text)
{
    for (const auto& entry : ini.entries("Messages " + std::to_string(localeId)))
        if (strtoul(entry.first.c_str(), nullptr, 16) == msgId)
        {
            text = entry.second;
            return true;
        }
    return false;
}

// The message of that locale, else of locale 0, with %1, %2, ... replaced by the pushed arguments.
static std::string format(const EvEvent* event, uint32_t msgId, uint32_t localeId)
{
    Ini ini;
    std::string text, result;
    if (!messageText(ini, msgId, localeId, text))
        messageText(ini, msgId, 0, text);
    for (size_t i = 0; i < text.size(); i++)
    {
        char* end = nullptr;
        unsigned long n = text[i] == '%' && isdigit((unsigned char)text[i + 1]) ? strtoul(&text[i + 1], &end, 10) : 0;
        if (n >= 1 && n <= event->arguments.size())
        {
            result += event->arguments[n - 1];
            i = end - text.c_str() - 1;
        }
        else
            result += text[i];
    }
    return result;
}

EXPORT void* evEventGetObject() { return new EvEvent(); }
EXPORT void* evEventGetWithDebugFileInstance(void* evPtr) { return new EvEvent(*EVENT); }
EXPORT void evEventDeleteObject(void* evPtr) { delete EVENT; }

EXPORT int evEventPushInteger(void* evPtr, int i)
{
    EVENT->arguments.push_back(std::to_string(i));
    return (int)EVENT->arguments.size();
}

EXPORT void evEventPushString(void* evPtr, const char* text) { EVENT->arguments.push_back(text); }

EXPORT int EvEvent_initializeEventManaged(void* evPtr, int applicationType, const char* applicationName, int jobId)
{
    EVENT->applicationType = applicationType;
    EVENT->applicationName = applicationName;
    EVENT->jobId = jobId;
    return 1;
}

// An existing focus stays unless bOverWrite.
EXPORT void EvEvent_setFocusForManaged(void* evPtr, const char* vmName, int productType, int bOverWrite)
{
    if (!EVENT->focus.empty() && !bOverWrite)
        return;
    EVENT->focus = vmName;
    EVENT->productType = productType;
}

EXPORT char* evPrintfWithSequenceNum(void* evPtr, uint32_t msgId, uint32_t* msgSize, int64_t)
{
    return newOutput(format(EVENT, msgId, 0), msgSize);
}

EXPORT char* evPrintfWithLocaleId(void* evPtr, uint32_t msgId, uint64_t* msgSize, uint32_t localeId)
{
    uint32_t size;
    char* message = newOutput(format(EVENT, msgId, localeId), &size);
    *msgSize = size;
    return message;
}

// Raises the event: one line in events.log; the arguments are cleared.
EXPORT void evEventInfo(void* evPtr, int id, uint32_t jobId, int flags)
{
    char head[96];
    snprintf(head, sizeof(head), "id=0x%08x\tjobId=%u\tflags=%d\t", (unsigned)id, jobId, flags);
    appendLine("events.log", head + ("application=" + EVENT->applicationName) + "\tfocus=" + EVENT->focus + "\t" + format(EVENT, id, 0));
    EVENT->arguments.clear();
}

EXPORT void* createAdaptersObj() { return new EvLocaleAdapters(); }
EXPORT void deleteAdaptersObj(void* obj) { delete (EvLocaleAdapters*)obj; }

EXPORT int evLocaleGetLocaleId(void*, const char* localeName, uint32_t* localeId)
{
    std::string id;
    if (!Ini().get("Locales", localeName, id))
        return CV_E_NOT_FOUND;
    *localeId = (uint32_t)strtoul(id.c_str(), nullptr, 10);
    return CV_E_SUCCESS;
}

// POSIX names start with a slash.
static sem_t* openNamedEvent(const char* eventName)
{
    std::string name = eventName[0] == '/' ? eventName : std::string("/") + eventName;
    sem_t* semaphore = sem_open(name.c_str(), O_CREAT, 0644, 0);
    return semaphore == SEM_FAILED ? nullptr : semaphore;
}

EXPORT void* createFxNamedEventObj(const char* eventName, int) { return new FxNamedEvent{openNamedEvent(eventName)}; }

EXPORT void setEvent(void* obj)
{
    if (((FxNamedEvent*)obj)->semaphore)
        sem_post(((FxNamedEvent*)obj)->semaphore);
}

EXPORT void deleteFxNamedEventObj(void* obj)
{
    if (((FxNamedEvent*)obj)->semaphore)
        sem_close(((FxNamedEvent*)obj)->semaphore);
    delete (FxNamedEvent*)obj;
}

EXPORT void SetEvent_Service(const char* eventName)
{
    void* event = createFxNamedEventObj(eventName, 0);
    setEvent(event);
    deleteFxNamedEventObj(event);
}
