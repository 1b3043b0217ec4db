// Stand-in for the console's native `Multiplayer` library: handles, strings, lists, the worker
// thread that completes async calls and raises events, the callback log, and session references.
#include "stub.h"
#include <chrono>
#include <condition_variable>
#include <cstdio>
#include <deque>
#include <thread>
#include <unordered_set>

namespace stub
{
std::mutex mu;

str from(const char16_t* s)
{
    return s ? str(s) : str();
}

std::vector<str> from(const char16_t** s, uint32_t n)
{
    std::vector<str> v;
    for (uint32_t i = 0; s && i < n; i++) v.push_back(from(s[i]));
    return v;
}

const char16_t* keep(const str& s)
{
    static std::mutex poolMu;
    static std::unordered_set<str> pool;
    std::lock_guard<std::mutex> g(poolMu);
    return pool.insert(s).first->c_str();
}

std::string narrow(const str& s)
{
    std::string r;
    for (char16_t c : s) r += c < 0x80 ? (char)c : '?';
    return r;
}

str widen(const std::string& s)
{
    return str(s.begin(), s.end());
}

str number(uint64_t n)
{
    return widen(std::to_string(n));
}

str newId(const char* prefix)
{
    static uint64_t next = 0;
    return widen(prefix) + number(++next);
}

List* listOf(const std::vector<str>& strings)
{
    List* l = new List();
    for (const str& s : strings) l->items.push_back((intptr_t)keep(s));
    return l;
}

str Ref::key() const
{
    return scid + u"/" + templateName + u"/" + name;
}

Ref* newRef(const Ref& r)
{
    return new Ref(r);
}

str xuidOf(int userId)
{
    return number(2814600000000000ull + (uint64_t)userId);
}

uint64_t fileTimeNow()
{
    using namespace std::chrono;
    // 100 ns ticks from 1601-01-01 to 1970-01-01.
    return 116444736000000000ull + duration_cast<nanoseconds>(system_clock::now().time_since_epoch()).count() / 100;
}

void post(std::function<void()> fn)
{
    // Never destroyed: the worker still waits on them while the process exits.
    static std::mutex& qMu = *new std::mutex();
    static std::condition_variable& qCv = *new std::condition_variable();
    static std::deque<std::function<void()>>& queue = *new std::deque<std::function<void()>>();
    static std::once_flag started;
    std::call_once(started, [] {
        std::thread([] {
            for (;;)
            {
                std::function<void()> task;
                {
                    std::unique_lock<std::mutex> g(qMu);
                    qCv.wait(g, [] { return !queue.empty(); });
                    task = std::move(queue.front());
                    queue.pop_front();
                }
                task();
            }
        }).detach();
    });
    {
        std::lock_guard<std::mutex> g(qMu);
        queue.push_back(std::move(fn));
    }
    qCv.notify_one();
}

void completeObject(ObjectResultCallback cb, void* userData, uint32_t result, void* object)
{
    post([=] { cb(result, result == S_OK ? object : nullptr, userData); });
}

void completeAction(GenericActionCallback cb, void* userData, uint32_t result)
{
    post([=] { cb(result, userData); });
}
}

using namespace stub;

EXPORT void LogCallbackException(const char16_t* message)
{
    fprintf(stderr, "%s\n", narrow(from(message)).c_str());
}

static Ref* createRef(const char16_t* sessionName, const char16_t* serviceConfigId, const char16_t* sessionTemplateName)
{
    Ref r;
    r.name = from(sessionName);
    r.scid = from(serviceConfigId);
    r.templateName = from(sessionTemplateName);
    return newRef(r);
}

EXPORT void* ServicesMultiplayerSessionReference_Create(const char16_t* sessionName, const char16_t* serviceConfigId, const char16_t* sessionTemplateName)
{
    return createRef(sessionName, serviceConfigId, sessionTemplateName);
}

// The services' path form: /serviceconfigs/{scid}/sessionTemplates/{template}/sessions/{name}.
EXPORT void* ServicesMultiplayerSessionReference_ParseFromUriPath(const char16_t* uriPath)
{
    str path = from(uriPath);
    const str parts[] = {u"/serviceconfigs/", u"/sessionTemplates/", u"/sessions/"};
    str values[3];
    size_t at = 0;
    for (int i = 0; i < 3; i++)
    {
        if (path.compare(at, parts[i].size(), parts[i]) != 0) return nullptr;
        at += parts[i].size();
        size_t end = i < 2 ? path.find(u'/', at) : path.size();
        if (end == str::npos || end == at || (i == 2 && path.find(u'/', at) != str::npos)) return nullptr;
        values[i] = path.substr(at, end - at);
        at = end;
    }
    return createRef(values[2].c_str(), values[0].c_str(), values[1].c_str());
}

EXPORT void* ServicesMultiplayerSessionReference_ToUriPath(Ref* self, const char16_t** outString)
{
    Text* t = new Text();
    t->value = u"/serviceconfigs/" + self->scid + u"/sessionTemplates/" + self->templateName + u"/sessions/" + self->name;
    *outString = t->value.c_str();
    return t;
}

EXPORT void ServicesMultiplayerSessionReference_ToUriPath_Dispose(void*) {}
EXPORT const char16_t* ServicesMultiplayerSessionReference_ServiceConfigurationId(Ref* self) { return keep(self->scid); }
EXPORT const char16_t* ServicesMultiplayerSessionReference_SessionName(Ref* self) { return keep(self->name); }
EXPORT const char16_t* ServicesMultiplayerSessionReference_SessionTemplateName(Ref* self) { return keep(self->templateName); }
EXPORT void ServicesMultiplayerSessionReference_Dispose(void*) {}

EXPORT void* WindowsMultiplayerSessionReference_Create(const char16_t* sessionName, const char16_t* serviceConfigId, const char16_t* sessionTemplateName)
{
    return createRef(sessionName, serviceConfigId, sessionTemplateName);
}

EXPORT const char16_t* WindowsMultiplayerSessionReference_ServiceConfigurationId(Ref* self) { return keep(self->scid); }
EXPORT const char16_t* WindowsMultiplayerSessionReference_SessionName(Ref* self) { return keep(self->name); }
EXPORT const char16_t* WindowsMultiplayerSessionReference_SessionTemplateName(Ref* self) { return keep(self->templateName); }
EXPORT void WindowsMultiplayerSessionReference_Dispose(void*) {}
