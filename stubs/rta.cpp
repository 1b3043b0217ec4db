// Stand-in for the console's real-time activity service: session-changed and subscriptions-lost
// events for the users who enabled their multiplayer subscriptions. A user subscribes to a session
// by writing it after setting a change subscription on its copy (none unsubscribes); a write
// raises the event for each subscriber for whom it changed one of the subscribed change types
// (Everything: any change). The stand-in has no connection to lose: the test-only entry
// RTAMultiplayer_LoseSubscriptions ends a user's subscriptions as a lost connection would.
#include "session.h"
#include <set>

namespace
{
using namespace stub;

struct Registration
{
    int userId;
    bool lost;
    ObjectResultCallback cb;
    void* userData;
};

struct ChangeEvent : Obj
{
    Ref ref;
    str branch;
    uint64_t changeNumber;
};

std::map<int64_t, Registration> registrations;
int64_t nextToken = 0;
std::set<int> enabled;

int64_t add(int userId, bool lost, ObjectResultCallback cb, void* ud)
{
    if (userId <= 0 || !cb) return 0;
    Lock g(mu);
    registrations[++nextToken] = {userId, lost, cb, ud};
    return nextToken;
}

bool remove(int userId, int64_t token, bool lost)
{
    Lock g(mu);
    auto it = registrations.find(token);
    if (it == registrations.end() || it->second.userId != userId || it->second.lost != lost) return false;
    registrations.erase(it);
    return true;
}

// Posts the event to each callback of that kind for the user; caller holds mu.
void raise(int userId, bool lost, void* args)
{
    for (auto& r : registrations)
        if (r.second.userId == userId && r.second.lost == lost)
        {
            Registration reg = r.second;
            post([=] { reg.cb(S_OK, args, reg.userData); });
        }
}
}

namespace stub
{
void sessionWritten(const Session& stored, uint32_t changes)
{
    for (int user : enabled)
    {
        auto it = stored.subscriptions.find(xuidOf(user));
        if (it == stored.subscriptions.end() || !(it->second & 0x1 ? changes : it->second & changes)) continue;
        ChangeEvent* e = new ChangeEvent();
        e->ref = stored.ref;
        e->branch = stored.branch;
        e->changeNumber = stored.changeNumber;
        raise(user, false, e);
    }
}
}

EXPORT int64_t RTAMultiplayer_RegisterForMultiplayerSessionChangedCallback(int32_t userId, ObjectResultCallback cb, void* ud) { return add(userId, false, cb, ud); }
EXPORT int64_t RTAMultiplayer_RegisterMultiplayerSubscriptionsLostCallback(int32_t userId, ObjectResultCallback cb, void* ud) { return add(userId, true, cb, ud); }
EXPORT int32_t RTAMultiplayer_UnRegisterForMultiplayerSessionChangedCallback(int32_t userId, int64_t token) { return remove(userId, token, false); }
EXPORT int32_t RTAMultiplayer_UnRegisterMultiplayerSubscriptionsLostCallback(int32_t userId, int64_t token) { return remove(userId, token, true); }

EXPORT int32_t RTAMultiplayer_UnRegisterBothMultiplayerCallback(int32_t userId, int64_t changed, int64_t lost)
{
    bool a = !changed || remove(userId, changed, false);
    bool b = !lost || remove(userId, lost, true);
    return a && b;
}

EXPORT int32_t RTAMultiplayer_EnableMultiplayerSubscriptions(int32_t userId)
{
    if (userId <= 0) return false;
    Lock g(mu);
    enabled.insert(userId);
    return true;
}

EXPORT int32_t RTAMultiplayer_DisableMultiplayerSubscriptions(int32_t userId)
{
    Lock g(mu);
    return enabled.erase(userId) > 0;
}

// Test-only: the user's real-time connection is lost; its subscriptions end and the lost
// callbacks fire.
EXPORT void RTAMultiplayer_LoseSubscriptions(int32_t userId)
{
    Lock g(mu);
    enabled.erase(userId);
    for (auto& entry : store) entry.second->subscriptions.erase(xuidOf(userId));
    raise(userId, true, new Obj());
}

EXPORT const char16_t* RealTimeActivityMultiplayerSessionChangeEventArgs_Branch(ChangeEvent* self) { return keep(self->branch); }
EXPORT uint64_t RealTimeActivityMultiplayerSessionChangeEventArgs_ChangeNumber(ChangeEvent* self) { return self->changeNumber; }
EXPORT void* RealTimeActivityMultiplayerSessionChangeEventArgs_SessionReference(ChangeEvent* self) { return newRef(self->ref); }
EXPORT void RealTimeActivityMultiplayerSessionChangeEventArgs_Dispose(void*) {}
EXPORT void RealTimeActivityMultiplayerSubscriptionsLostEventArgs_Dispose(void*) {}
