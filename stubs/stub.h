// Stand-in for the console's native `Multiplayer` library and the online services, party system,
// chat and secure networking behind it. It keeps all of its state in this process's memory.
//
// Handles are pointers to objects that stay alive until the process ends, so every _Dispose entry
// is safe to call twice and with a zero handle. Strings cross as UTF-16 (char16_t); a returned
// string lives as long as the process. One mutex guards the state; callbacks into managed code run
// on one worker thread, in the order they were posted, without that mutex held.
//
// The userId rule: every userId above 0 is a signed-in local user, and its xbox user id is the
// decimal text of 2814600000000000 + userId. A member's gamertag is "Player " and its xbox user id.
#pragma once
#include <cstdint>
#include <functional>
#include <mutex>
#include <string>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))

namespace stub
{
typedef std::u16string str;
typedef void (*ObjectResultCallback)(uint32_t result, void* lresult, void* userData);
typedef void (*GenericActionCallback)(uint32_t result, void* userData);
typedef void (*GenericBoolCallback)(uint32_t result, int32_t lresult, void* userData);

const uint32_t S_OK = 0;
const uint32_t E_FAIL = 0x80004005;
const uint32_t E_INVALIDARG = 0x80070057;
const uint32_t E_NOT_FOUND = 0x80190194;  // HTTP 404
const uint32_t E_CONFLICT = 0x80190199;   // HTTP 409
const uint32_t E_PRECONDITION = 0x8019019C;  // HTTP 412

extern std::mutex mu;
typedef std::lock_guard<std::mutex> Lock;

struct Obj
{
    virtual ~Obj() {}
};

// A list of handles, strings or small values; every list entry of one element kind reads it.
struct List : Obj
{
    std::vector<intptr_t> items;
};

// A string handed out as its own handle (ToUriPath, ToString).
struct Text : Obj
{
    str value;
};

// A session reference, for both ServicesMultiplayerSessionReference and
// WindowsMultiplayerSessionReference.
struct Ref : Obj
{
    str scid, templateName, name;
    bool operator==(const Ref& o) const { return scid == o.scid && templateName == o.templateName && name == o.name; }
    str key() const;
};

str from(const char16_t* s);
std::vector<str> from(const char16_t** s, uint32_t n);
const char16_t* keep(const str& s);
std::string narrow(const str& s);
str widen(const std::string& s);
str number(uint64_t n);
str newId(const char* prefix);

List* listOf(const std::vector<str>& strings);
template <class T> List* listOf(const std::vector<T*>& objects)
{
    List* l = new List();
    for (T* o : objects) l->items.push_back((intptr_t)o);
    return l;
}
Ref* newRef(const Ref& r);

str xuidOf(int userId);
uint64_t fileTimeNow();

// Runs fn on the worker thread after every task posted before it.
void post(std::function<void()> fn);
void completeObject(ObjectResultCallback cb, void* userData, uint32_t result, void* object);
void completeAction(GenericActionCallback cb, void* userData, uint32_t result);

// Callbacks registered with their user data; remove takes the same callback.
template <class CB> struct Event
{
    std::vector<std::pair<CB, void*>> subs;
    void add(CB cb, void* ud) { subs.push_back({cb, ud}); }
    void remove(CB cb)
    {
        for (size_t i = 0; i < subs.size(); i++)
            if (subs[i].first == cb) { subs.erase(subs.begin() + i); return; }
    }
};
}

#define LIST_ENTRIES(P) \
    EXPORT uint32_t P##_Length(void* self) { return self ? (uint32_t)((stub::List*)self)->items.size() : 0; } \
    EXPORT void* P##_GetAt(void* self, uint32_t idx) { return (void*)((stub::List*)self)->items.at(idx); } \
    EXPORT void P##_Dispose(void*) {}
