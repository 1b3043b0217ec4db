// Stand-in for the console's secure networking on this one machine: association templates read
// from the game's manifest (Multiplayer.manifest beside this library), secure device addresses,
// secure device associations between them, and quality-of-service measurements.
// - An address is a kind byte (1 for a console, 2 for a dedicated server) followed by the UTF-8
//   name of the machine: this device's is its host name. Its text form is base64.
// - An association made to this device's own address is a loop: every live listener of its
//   template gets the one inbound side, and destroying either side shows the other as destroyed
//   remotely.
// - Measurements probe over loopback UDP, once per address: latency times numberOfProbes one-byte
//   round trips, bandwidth numberOfProbes round trips of 1 KiB, and every latency (or bandwidth)
//   metric of an address comes from the same round trips. Latencies read back as TimeSpan, bandwidths
//   as UInt32 kilobits per second, and the private payload as a String of its bytes taken as
//   UTF-16.
#include "stub.h"
#include <arpa/inet.h>
#include <chrono>
#include <cstring>
#include <dlfcn.h>
#include <fstream>
#include <map>
#include <netinet/in.h>
#include <sstream>
#include <sys/socket.h>
#include <unistd.h>

namespace
{
using namespace stub;

struct Socket : Obj
{
    str name;
    uint32_t protocol = 0, lower = 0, upper = 0, usages = 0;
};

struct Template : Obj
{
    str name, relyingParty;
    uint32_t usages = 0, requirement = 0;
    Socket initiator, acceptor;
};

struct Address : Obj
{
    std::string bytes;
};

struct HostName : Obj
{
    str raw;
    uint32_t type = 0;  // DomainName
};

struct Association : Obj
{
    Template* t;
    Address* remote;
    uint32_t state, localPort, remotePort;
    Association* peer = nullptr;
    HostName local, remoteHost;
    unsigned char sockaddr[28];
};

struct PropertyValue : Obj
{
    uint32_t type = 0;  // Empty
    int64_t i = 0;
    str s;
};

struct Measurement : Obj
{
    Address* address;
    uint32_t metric, status;
    PropertyValue* value;
};

struct MeasureResult : Obj
{
    std::vector<Measurement*> all;
};

template <class CB> struct Listener
{
    CB cb;
    void* userData;
    Obj* target;
};

typedef void (*StateCallback)(uint32_t oldState, void* association, void* self);
enum { CreatingOutbound = 1, CreatingInbound = 2, Ready = 3, DestroyingLocal = 4, DestroyingRemote = 5, Destroyed = 6 };

std::vector<Template*> templates;
std::map<int64_t, Listener<StateCallback>> stateListeners, incomingListeners;
int64_t nextToken = 0;
std::vector<Association*> associations;
std::string payload;
bool payloadPublished = false;
uint32_t maxProbeConnections = 0;
bool rainUp = false, rainDown = false;

uint32_t parseNumber(const std::string& s)
{
    return (uint32_t)strtoul(s.c_str(), nullptr, 0);
}

void parseSocket(const std::string& text, Socket& s)
{
    std::stringstream in(text);
    std::string name, protocol, ports, usages;
    std::getline(in, name, ':');
    std::getline(in, protocol, ':');
    std::getline(in, ports, ':');
    std::getline(in, usages, ':');
    s.name = widen(name);
    s.protocol = protocol == "Tcp" ? 2 : 1;
    s.lower = parseNumber(ports);
    size_t dash = ports.find('-');
    s.upper = dash == std::string::npos ? s.lower : parseNumber(ports.substr(dash + 1));
    s.usages = parseNumber(usages);
}

// Reads the manifest once; caller holds mu.
void load()
{
    static bool loaded = false;
    if (loaded) return;
    loaded = true;
    Dl_info info;
    dladdr((void*)&load, &info);
    std::string path = info.dli_fname;
    path = path.substr(0, path.rfind('/') + 1) + "Multiplayer.manifest";
    std::ifstream file(path);
    std::string line;
    while (std::getline(file, line))
    {
        std::stringstream in(line);
        std::string name, usages, requirement, party, initiator, acceptor;
        if (!(in >> name) || name[0] == '#' || !(in >> usages >> requirement >> party >> initiator >> acceptor)) continue;
        Template* t = new Template();
        t->name = widen(name);
        t->usages = parseNumber(usages);
        t->requirement = requirement == "Required" ? 0 : requirement == "Optional" ? 1 : 2;
        t->relyingParty = widen(party);
        parseSocket(initiator, t->initiator);
        parseSocket(acceptor, t->acceptor);
        templates.push_back(t);
    }
}

Template* findTemplate(const str& name)
{
    load();
    for (Template* t : templates)
        if (t->name == name) return t;
    return nullptr;
}

const char* alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

std::string toBase64(const std::string& bytes)
{
    std::string out;
    for (size_t i = 0; i < bytes.size(); i += 3)
    {
        size_t n = std::min<size_t>(3, bytes.size() - i);
        uint32_t v = 0;
        for (size_t k = 0; k < 3; k++) v = v << 8 | (k < n ? (uint8_t)bytes[i + k] : 0);
        for (size_t k = 0; k < 4; k++) out += k <= n ? alphabet[(v >> (18 - 6 * k)) & 63] : '=';
    }
    return out;
}

bool fromBase64(const std::string& text, std::string& bytes)
{
    if (text.empty() || text.size() % 4) return false;
    for (size_t i = 0; i < text.size(); i += 4)
    {
        uint32_t n = 0;
        int pad = 0;
        for (size_t k = 0; k < 4; k++)
        {
            const char* p = text[i + k] ? strchr(alphabet, text[i + k]) : nullptr;
            if (text[i + k] == '=' && i + 4 == text.size() && k >= 2) pad++;
            else if (!p || pad) return false;
            n = n << 6 | (p ? (uint32_t)(p - alphabet) : 0);
        }
        bytes += (char)(n >> 16);
        if (pad < 2) bytes += (char)(n >> 8);
        if (pad < 1) bytes += (char)n;
    }
    return true;
}

std::string toUtf8(const str& text)
{
    std::string out;
    for (size_t i = 0; i < text.size(); i++)
    {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < text.size()) c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        int extra = c < 0x80 ? 0 : c < 0x800 ? 1 : c < 0x10000 ? 2 : 3;
        out += (char)(extra ? (0xFF << (7 - extra)) | (c >> (6 * extra)) : c);
        for (int k = extra - 1; k >= 0; k--) out += (char)(0x80 | ((c >> (6 * k)) & 0x3F));
    }
    return out;
}

str fromUtf8(const std::string& bytes)
{
    str out;
    for (size_t i = 0; i < bytes.size();)
    {
        uint8_t b = bytes[i++];
        int extra = b < 0xC0 ? 0 : b < 0xE0 ? 1 : b < 0xF0 ? 2 : 3;
        uint32_t c = extra ? b & (0x3F >> extra) : b;
        for (int k = 0; k < extra && i < bytes.size(); k++) c = c << 6 | (bytes[i++] & 0x3F);
        if (c >= 0x10000) out += (char16_t)(0xD800 + ((c - 0x10000) >> 10)), c = 0xDC00 + ((c - 0x10000) & 0x3FF);
        out += (char16_t)c;
    }
    return out;
}

bool validAddress(const std::string& bytes)
{
    return bytes.size() >= 2 && (bytes[0] == 1 || bytes[0] == 2);
}

Address* device()
{
    static Address* self = nullptr;
    if (!self)
    {
        char name[256] = {0};
        gethostname(name, sizeof name - 1);
        self = new Address();
        self->bytes = std::string(1, '\1') + name;
    }
    return self;
}

bool known(const Address* a)
{
    if (a->bytes == device()->bytes) return true;
    for (Association* s : associations)
        if (s->state != Destroyed && s->remote->bytes == a->bytes) return true;
    return false;
}

Association* associate(Template* t, Address* remote, uint32_t state)
{
    Association* a = new Association();
    a->t = t;
    a->remote = remote;
    a->state = state;
    bool inbound = state == CreatingInbound;
    a->localPort = inbound ? t->acceptor.lower : t->initiator.lower;
    a->remotePort = inbound ? t->initiator.lower : t->acceptor.lower;
    a->local.raw = u"::1";
    a->local.type = 2;  // Ipv6
    bool server = remote->bytes[0] == 2;
    a->remoteHost.raw = server ? fromUtf8(remote->bytes.substr(1)) : u"::1";
    a->remoteHost.type = server ? 0 : 2;
    memset(a->sockaddr, 0, sizeof a->sockaddr);
    a->sockaddr[0] = 23;  // AF_INET6 as the console numbers it, little-endian
    uint16_t port = htons((uint16_t)a->remotePort);
    memcpy(a->sockaddr + 2, &port, 2);
    a->sockaddr[23] = 1;  // ::1
    associations.push_back(a);
    return a;
}

// Moves an association to a state and tells its listeners; runs on the worker thread.
void changeState(Association* a, uint32_t state)
{
    std::vector<Listener<StateCallback>> targets;
    uint32_t old;
    {
        Lock g(mu);
        old = a->state;
        a->state = state;
        for (auto& l : stateListeners)
            if (l.second.target == a) targets.push_back(l.second);
    }
    for (auto& l : targets) l.cb(old, a, l.userData);
}

// Round trips of size bytes to a loopback UDP socket of this process; seconds each.
std::vector<double> probe(uint32_t count, size_t size)
{
    std::vector<double> times;
    int fd = socket(AF_INET, SOCK_DGRAM, 0);
    sockaddr_in addr{};
    addr.sin_family = AF_INET;
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    socklen_t len = sizeof addr;
    if (fd < 0 || bind(fd, (sockaddr*)&addr, len) != 0 || getsockname(fd, (sockaddr*)&addr, &len) != 0)
    {
        if (fd >= 0) close(fd);
        return times;
    }
    std::string data(size, 'q');
    std::vector<char> buffer(size);
    for (uint32_t i = 0; i < std::max<uint32_t>(count, 1); i++)
    {
        auto start = std::chrono::steady_clock::now();
        if (sendto(fd, data.data(), size, 0, (sockaddr*)&addr, len) < 0 || recv(fd, buffer.data(), size, 0) < 0) break;
        times.push_back(std::chrono::duration<double>(std::chrono::steady_clock::now() - start).count());
    }
    close(fd);
    return times;
}

PropertyValue* value(uint32_t type, int64_t i)
{
    PropertyValue* v = new PropertyValue();
    v->type = type;
    v->i = i;
    return v;
}

// The measured value of one metric; latencies in ticks, bandwidths in kilobits per second. The
// round trips of each size are probed once per address and kept in trips for its other metrics.
PropertyValue* measure(uint32_t metric, uint32_t probes, std::map<size_t, std::vector<double>>& trips)
{
    if (metric == 1)
    {
        PropertyValue* v = value(payloadPublished ? 12 : 0, 0);
        v->s = str((const char16_t*)payload.data(), payload.size() / 2);
        return v;
    }
    bool latency = metric >= 2 && metric <= 4;
    size_t size = latency ? 1 : 1024;
    if (!trips.count(size)) trips[size] = probe(probes, size);
    const std::vector<double>& times = trips[size];
    if (times.empty()) return nullptr;
    double sum = 0, lo = times[0], hi = times[0];
    for (double t : times) sum += t, lo = std::min(lo, t), hi = std::max(hi, t);
    int kind = latency ? metric - 2 : (metric - 5) % 3;  // average, maximum, minimum
    if (latency) return value(15, (int64_t)((kind == 0 ? sum / times.size() : kind == 1 ? hi : lo) * 1e7));
    double seconds = kind == 0 ? sum / times.size() : kind == 1 ? lo : hi;  // the fastest trip is the highest bandwidth
    return value(5, (int64_t)(1024 * 8 / 1000.0 / std::max(seconds, 1e-9)));
}

bool sameAddress(const Address* a, const Address* b)
{
    return a && b && a->bytes == b->bytes;
}
}

EXPORT int32_t InitializePlugin(uint32_t)
{
    Lock g(mu);
    load();
    return 0;
}

EXPORT void* SecureDeviceAddress_Create() { Lock g(mu); return device(); }

EXPORT void* SecureDeviceAddress_Create_Base64(const char16_t* text)
{
    Address* a = new Address();
    if (!text || !fromBase64(narrow(text), a->bytes) || !validAddress(a->bytes)) return nullptr;
    return a;
}

EXPORT void* SecureDeviceAddress_Create_DedicatedServerAddress(const char16_t* hostnameOrAddress)
{
    if (!hostnameOrAddress || !*hostnameOrAddress) return nullptr;
    Address* a = new Address();
    a->bytes = "\2" + toUtf8(hostnameOrAddress);
    return a;
}

EXPORT const char16_t* SecureDeviceAddress_ToString(Address* self) { return self ? keep(widen(toBase64(self->bytes))) : nullptr; }
EXPORT void SecureDeviceAddress_ToString_Dispose(const char16_t*) {}
EXPORT void SecureDeviceAddress_Dispose(void*) {}

EXPORT int32_t SecureDeviceAddress_Compare(Address* self, Address* other)
{
    if (!self || !other) return (self != nullptr) - (other != nullptr);
    int c = self->bytes.compare(other->bytes);
    return (c > 0) - (c < 0);
}

EXPORT void* SecureDeviceAssociationTemplate_Templates() { Lock g(mu); load(); return listOf(templates); }
EXPORT void* SecureDeviceAssociationTemplate_GetTemplateByName(const char16_t* name) { Lock g(mu); return name ? findTemplate(name) : nullptr; }
EXPORT void* SecureDeviceAssociationTemplate_AcceptorSocketDescription(Template* self) { return &self->acceptor; }
EXPORT void* SecureDeviceAssociationTemplate_InitiatorSocketDescription(Template* self) { return &self->initiator; }
EXPORT uint32_t SecureDeviceAssociationTemplate_AllowedUsages(Template* self) { return self->usages; }
EXPORT uint32_t SecureDeviceAssociationTemplate_MultiplayerSessionRequirement(Template* self) { return self->requirement; }
EXPORT const char16_t* SecureDeviceAssociationTemplate_Name(Template* self) { return keep(self->name); }
EXPORT const char16_t* SecureDeviceAssociationTemplate_RelyingParty(Template* self) { return keep(self->relyingParty); }
EXPORT void SecureDeviceAssociationTemplate_Dispose(void*) {}
LIST_ENTRIES(SecureDeviceAssociationTemplateList)
EXPORT uint32_t SecureDeviceSocketDescription_AllowedUsages(Socket* self) { return self->usages; }
EXPORT uint32_t SecureDeviceSocketDescription_BoundPortRangeLower(Socket* self) { return self->lower; }
EXPORT uint32_t SecureDeviceSocketDescription_BoundPortRangeUpper(Socket* self) { return self->upper; }
EXPORT uint32_t SecureDeviceSocketDescription_IpProtocol(Socket* self) { return self->protocol; }
EXPORT const char16_t* SecureDeviceSocketDescription_Name(Socket* self) { return keep(self->name); }
EXPORT void SecureDeviceSocketDescription_Dispose(void*) {}

static int32_t createAssociation(const char16_t* templateName, Address* address, ObjectResultCallback cb, void* ud)
{
    Lock g(mu);
    Template* t = templateName ? findTemplate(templateName) : nullptr;
    if (!t || !address || !validAddress(address->bytes)) return false;
    Association* a = associate(t, address, CreatingOutbound);
    completeObject(cb, ud, S_OK, a);
    Association* b = nullptr;
    for (auto& l : incomingListeners)
    {
        if (l.second.target != t || !sameAddress(address, device())) continue;
        if (!b)
        {
            b = associate(t, device(), CreatingInbound);
            a->peer = b;
            b->peer = a;
        }
        Listener<StateCallback> listener = l.second;
        post([=] { listener.cb(S_OK, b, listener.userData); });
    }
    if (b) post([=] { changeState(b, Ready); });
    post([=] { changeState(a, Ready); });
    return true;
}

EXPORT int32_t NetworkingManager_CreateAssociationAsync(const char16_t* t, Address* a, ObjectResultCallback cb, void* ud) { return createAssociation(t, a, cb, ud); }
EXPORT int32_t NetworkingManager_RecreateAssociationAsync(const char16_t* t, Address* a, ObjectResultCallback cb, void* ud) { return createAssociation(t, a, cb, ud); }
EXPORT void CreateAssociationAsyncResult_Dispose(void*) {}

EXPORT int32_t NetworkingManager_DestroyAssociation(Association* a, GenericActionCallback cb, void* ud)
{
    Lock g(mu);
    if (!a || a->state >= DestroyingLocal) return false;
    Association* peer = a->peer && a->peer->state < DestroyingLocal ? a->peer : nullptr;
    post([=] {
        changeState(a, DestroyingLocal);
        if (peer) changeState(peer, DestroyingRemote);
        changeState(a, Destroyed);
        if (peer) changeState(peer, Destroyed);
        cb(S_OK, ud);
    });
    return true;
}

// The tunnel hands its association in through the out parameter and gets it back.
EXPORT void NetworkingManager_CreateAssociationStateChangedEvent(StateCallback cb, void* ud, int64_t* token, Association** association)
{
    Lock g(mu);
    stateListeners[++nextToken] = {cb, ud, *association};
    *token = nextToken;
}

EXPORT void NetworkingManager_CreateAssociationStateChangedEvent_Dispose(int64_t token, void*) { Lock g(mu); stateListeners.erase(token); }

EXPORT void NetworkingManager_CreateAssociationIncomingEvent(const char16_t* templateName, StateCallback cb, void* ud, int64_t* token, Template** t)
{
    Lock g(mu);
    *t = templateName ? findTemplate(templateName) : nullptr;
    *token = 0;
    if (!*t) return;
    incomingListeners[++nextToken] = {cb, ud, *t};
    *token = nextToken;
}

EXPORT void NetworkingManager_CreateAssociationIncomingEvent_Dispose(int64_t token, void*) { Lock g(mu); incomingListeners.erase(token); }

// A zero handle gives zero or nothing.
EXPORT void* SecureDeviceAssociation_LocalHostName(Association* self) { return self ? &self->local : nullptr; }
EXPORT void* SecureDeviceAssociation_RemoteHostName(Association* self) { return self ? &self->remoteHost : nullptr; }
EXPORT const char16_t* SecureDeviceAssociation_LocalPort(Association* self) { return self ? keep(number(self->localPort)) : nullptr; }
EXPORT const char16_t* SecureDeviceAssociation_RemotePort(Association* self) { return self ? keep(number(self->remotePort)) : nullptr; }
EXPORT void* SecureDeviceAssociation_RemoteSecureDeviceAddress(Association* self) { return self ? self->remote : nullptr; }
EXPORT uint32_t SecureDeviceAssociation_State(Association* self) { Lock g(mu); return self ? self->state : 0; }
EXPORT void* SecureDeviceAssociation_GetRemoteSocketAddressBytes(Association* self) { return self ? self->sockaddr : nullptr; }
EXPORT void SecureDeviceAssociation_DisposeRemoteSocketAddressBytes(void*) {}
EXPORT void SecureDeviceAssociation_Dispose(void*) {}

EXPORT const char16_t* HostName_CanonicalName(HostName* self) { return keep(self->raw); }
EXPORT const char16_t* HostName_DisplayName(HostName* self) { return keep(self->raw); }
EXPORT const char16_t* HostName_RawName(HostName* self) { return keep(self->raw); }
EXPORT uint32_t HostName_Type(HostName* self) { return self->type; }
EXPORT void HostName_Dispose(void*) {}

EXPORT void QualityOfService_ConfigureQualityOfService(uint32_t maxSimultaneousProbeConnections, bool up, bool down)
{
    Lock g(mu);
    maxProbeConnections = maxSimultaneousProbeConnections;
    rainUp = up;
    rainDown = down;
}

EXPORT void QualityOfService_PublishPrivatePayload(const char* data, uint32_t size)
{
    Lock g(mu);
    payload.assign(data ? data : "", data ? size : 0);
    payloadPublished = true;
}

EXPORT void QualityOfService_ClearPrivatePayload()
{
    Lock g(mu);
    payload.clear();
    payloadPublished = false;
}

EXPORT int32_t QualityOfService_MeasureQualityOfServiceAsync(Address** addresses, int32_t numAddresses, const int32_t* metrics, int32_t numMetrics, uint32_t,
                                                             uint32_t numberOfProbes, ObjectResultCallback cb, void* ud)
{
    if (!addresses || !metrics || numAddresses <= 0 || numMetrics <= 0) return false;
    for (int32_t m = 0; m < numMetrics; m++)
        if (metrics[m] < 1 || metrics[m] > 10) return false;
    std::vector<Address*> targets(addresses, addresses + numAddresses);
    std::vector<int32_t> wanted(metrics, metrics + numMetrics);
    post([=] {
        MeasureResult* r = new MeasureResult();
        for (Address* a : targets)
        {
            bool reachable;
            std::map<size_t, std::vector<double>> trips;
            {
                Lock g(mu);
                reachable = a && known(a);
            }
            for (int32_t metric : wanted)
            {
                Measurement* m = new Measurement();
                m->address = a;
                m->metric = metric;
                std::lock_guard<std::mutex> g(mu);
                m->value = reachable ? measure(metric, numberOfProbes, trips) : nullptr;
                m->status = m->value ? 1 : 3;  // Success or HostUnreachable
                r->all.push_back(m);
            }
        }
        cb(S_OK, r, ud);
    });
    return true;
}

EXPORT void* MeasureQualityOfServiceResult_Measurements(MeasureResult* self) { return listOf(self->all); }
LIST_ENTRIES(MeasureQualityOfServiceResult_Measurements)
LIST_ENTRIES(QualityOfServiceMeasurementList)

EXPORT void* MeasureQualityOfServiceResult_GetMeasurement(MeasureResult* self, Address* address, int32_t metric)
{
    for (Measurement* m : self->all)
        if (sameAddress(m->address, address) && (int32_t)m->metric == metric) return m;
    return nullptr;
}

EXPORT void* MeasureQualityOfServiceResult_GetMeasurementsForDevice(MeasureResult* self, Address* address)
{
    std::vector<Measurement*> v;
    for (Measurement* m : self->all)
        if (sameAddress(m->address, address)) v.push_back(m);
    return listOf(v);
}

EXPORT void* MeasureQualityOfServiceResult_GetMeasurementsForMetric(MeasureResult* self, int32_t metric)
{
    std::vector<Measurement*> v;
    for (Measurement* m : self->all)
        if ((int32_t)m->metric == metric) v.push_back(m);
    return listOf(v);
}

EXPORT uint32_t QualityOfServiceMeasurement_Metric(Measurement* self) { return self->metric; }
EXPORT void* QualityOfServiceMeasurement_MetricValue(Measurement* self) { return self->value; }
EXPORT void* QualityOfServiceMeasurement_SecureDeviceAddress(Measurement* self) { return self->address; }
EXPORT uint32_t QualityOfServiceMeasurement_Status(Measurement* self) { return self->status; }

struct Guid
{
    uint32_t a;
    uint16_t b, c;
    uint8_t d[8];
};

// Numeric types are 1 to 9 (UInt8 to Double); the scalar getters convert the held value.
EXPORT int32_t IPropertyValue_IsNumericScalar(PropertyValue* self) { return self->type >= 1 && self->type <= 9; }
EXPORT uint32_t IPropertyValue_Type(PropertyValue* self) { return self->type; }
EXPORT int32_t IPropertyValue_GetBoolean(PropertyValue* self) { return self->i != 0; }
EXPORT char16_t IPropertyValue_GetChar16(PropertyValue* self) { return (char16_t)self->i; }
EXPORT double IPropertyValue_GetDouble(PropertyValue* self) { return (double)self->i; }
EXPORT Guid IPropertyValue_GetGuid(PropertyValue*) { return Guid{}; }
EXPORT int16_t IPropertyValue_GetInt16(PropertyValue* self) { return (int16_t)self->i; }
EXPORT int32_t IPropertyValue_GetInt32(PropertyValue* self) { return (int32_t)self->i; }
EXPORT int64_t IPropertyValue_GetInt64(PropertyValue* self) { return self->i; }
EXPORT float IPropertyValue_GetSingle(PropertyValue* self) { return (float)self->i; }
EXPORT const char16_t* IPropertyValue_GetString(PropertyValue* self) { return keep(self->s); }
EXPORT int64_t IPropertyValue_GetTimeSpan(PropertyValue* self) { return self->i; }
EXPORT uint16_t IPropertyValue_GetUInt16(PropertyValue* self) { return (uint16_t)self->i; }
EXPORT uint32_t IPropertyValue_GetUInt32(PropertyValue* self) { return (uint32_t)self->i; }
EXPORT uint64_t IPropertyValue_GetUInt64(PropertyValue* self) { return (uint64_t)self->i; }
EXPORT uint8_t IPropertyValue_GetUInt8(PropertyValue* self) { return (uint8_t)self->i; }
