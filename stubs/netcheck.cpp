// STAND-IN, not the product's code: libCVEvExternalExtern.so's network connectivity check. It makes a
// real TCP connection, within a few seconds, to the relay when one is named, else to the target, on
// the port of [NetCheck] in commcell.ini, bound first to the source address when one is given.
#include "standin.h"
#include <fcntl.h>
#include <netdb.h>
#include <poll.h>
#include <sys/socket.h>
#include <unistd.h>

enum { CV_NET_CHECK_SUCCESS = 0, CV_NET_CHECK_NOT_DEFINED = -1 };   // CVNetCheckManagedErrors
static const int CONNECT_TIMEOUT_MS = 3000;

struct CCVNetCheckAPI {};

EXPORT void* createCCVNetCheckAPIObject() { return new CCVNetCheckAPI(); }
EXPORT void deleteCCVNetCheckAPIObject(void* obj) { delete (CCVNetCheckAPI*)obj; }

static bool connects(int sock, const addrinfo* target, const char* source)
{
    addrinfo hints = {}, *local = nullptr;
    hints.ai_family = target->ai_family;
    hints.ai_socktype = SOCK_STREAM;
    if (source && *source)
    {
        bool bound = getaddrinfo(source, nullptr, &hints, &local) == 0 && bind(sock, local->ai_addr, local->ai_addrlen) == 0;
        if (local)
            freeaddrinfo(local);
        if (!bound)
            return false;
    }
    fcntl(sock, F_SETFL, fcntl(sock, F_GETFL) | O_NONBLOCK);
    if (connect(sock, target->ai_addr, target->ai_addrlen) == 0)
        return true;
    pollfd wait = {sock, POLLOUT, 0};
    int error = -1;
    socklen_t length = sizeof(error);
    return poll(&wait, 1, CONNECT_TIMEOUT_MS) == 1 && getsockopt(sock, SOL_SOCKET, SO_ERROR, &error, &length) == 0 && error == 0;
}

EXPORT int CCVNetCheckAPI_RunNetworkConnectivityCheck(void*, const char* targetInterfaceName, uint32_t, const char* relayInterfaceName,
                                                      uint32_t, uint64_t, const char* sourceInterfaceName, const char*)
{
    std::string port;
    const char* host = relayInterfaceName && *relayInterfaceName ? relayInterfaceName : targetInterfaceName;
    addrinfo hints = {}, *target = nullptr;
    hints.ai_socktype = SOCK_STREAM;
    hints.ai_flags = AI_NUMERICSERV;
    if (!host || !Ini().get("NetCheck", "port", port) || getaddrinfo(host, port.c_str(), &hints, &target) != 0)
        return CV_NET_CHECK_NOT_DEFINED;
    int sock = socket(target->ai_family, SOCK_STREAM, 0);
    bool ok = sock >= 0 && connects(sock, target, sourceInterfaceName);
    if (sock >= 0)
        close(sock);
    freeaddrinfo(target);
    return ok ? CV_NET_CHECK_SUCCESS : CV_NET_CHECK_NOT_DEFINED;
}
