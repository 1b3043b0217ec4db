// Stand-in for the console's multiplayer activity and invite service over the stored sessions.
// It keeps no social graph: a social group of an owner is the users who share a stored session
// of that service configuration with the owner.
#include "session.h"
#include <algorithm>
#include <set>

namespace
{
using namespace stub;

struct Activity
{
    str handleId, sessionKey;
};

struct ActivityDetails : Obj
{
    str handleId, owner;
    Session* session;
};

// The activity of each (xbox user id, service configuration id), and the session behind each
// activity or invite handle id.
std::map<std::pair<str, str>, Activity> activities;
std::map<str, str> handles;

ActivityDetails* details(const str& xuid, const Activity& a)
{
    ActivityDetails* d = new ActivityDetails();
    d->handleId = a.handleId;
    d->owner = xuid;
    d->session = store[a.sessionKey];
    return d;
}

void addActivitiesOf(List* result, const str& scid, const std::vector<str>& xuids)
{
    for (const str& x : xuids)
    {
        auto it = activities.find({x, scid});
        if (it != activities.end() && store.count(it->second.sessionKey)) result->items.push_back((intptr_t)details(x, it->second));
    }
}
}

EXPORT int32_t MultiplayerServiceManager_SetActivityAsync(int userId, Ref* ref, GenericActionCallback cb, void* ud)
{
    if (!ref || userId <= 0) return false;
    Lock g(mu);
    if (!store.count(ref->key()))
    {
        completeAction(cb, ud, E_NOT_FOUND);
        return true;
    }
    Activity a{newId("activity-"), ref->key()};
    activities[{xuidOf(userId), ref->scid}] = a;
    handles[a.handleId] = a.sessionKey;
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT int32_t MultiplayerServiceManager_ClearActivityAsync(int userId, const char16_t* scid, GenericActionCallback cb, void* ud)
{
    if (!scid || userId <= 0) return false;
    Lock g(mu);
    activities.erase({xuidOf(userId), from(scid)});
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT int32_t MultiplayerServiceManager_GetActivitiesForUsersAsync(int, const char16_t* scid, const char16_t** xuids, uint32_t n, ObjectResultCallback cb, void* ud)
{
    if (!scid) return false;
    Lock g(mu);
    List* result = new List();
    addActivitiesOf(result, scid, from(xuids, n));
    completeObject(cb, ud, S_OK, result);
    return true;
}

EXPORT int32_t MultiplayerServiceManager_GetActivitiesForSocialGroupAsync(int, const char16_t* scid, const char16_t* owner, int32_t, ObjectResultCallback cb, void* ud)
{
    if (!scid || !owner) return false;
    Lock g(mu);
    std::set<str> group;
    for (auto& entry : store)
    {
        Session* s = entry.second;
        if (s->ref.scid != scid || !s->member(owner)) continue;
        for (Member* m : s->members)
            if (m->xuid != owner) group.insert(m->xuid);
    }
    List* result = new List();
    addActivitiesOf(result, scid, std::vector<str>(group.begin(), group.end()));
    completeObject(cb, ud, S_OK, result);
    return true;
}

EXPORT int32_t MultiplayerServiceManager_SendInvitesAsync(int userId, Ref* ref, const char16_t** xuids, uint32_t n, uint32_t, const char16_t*, ObjectResultCallback cb, void* ud)
{
    if (!ref || userId <= 0) return false;
    Lock g(mu);
    if (!store.count(ref->key()))
    {
        completeObject(cb, ud, E_NOT_FOUND, nullptr);
        return true;
    }
    std::vector<str> ids;
    for (uint32_t i = 0; i < n; i++)
    {
        ids.push_back(newId("invite-"));
        handles[ids.back()] = ref->key();
    }
    completeObject(cb, ud, S_OK, listOf(ids));
    return true;
}

// The console's own invite screen: it opens for a stored session.
EXPORT int32_t MultiplayerServiceManager_ShowSendGameInvitesAsync(int userId, Ref* ref, const char16_t*, const char16_t*, GenericActionCallback cb, void* ud)
{
    if (!ref || userId <= 0) return false;
    Lock g(mu);
    completeAction(cb, ud, store.count(ref->key()) ? S_OK : E_NOT_FOUND);
    return true;
}

EXPORT int32_t MultiplayerServiceManager_GetCurrentSessionByHandleAsync(int userId, const char16_t* handleId, ObjectResultCallback cb, void* ud)
{
    if (!handleId) return false;
    Lock g(mu);
    auto it = handles.find(handleId);
    if (it == handles.end() || !store.count(it->second))
        completeObject(cb, ud, E_NOT_FOUND, nullptr);
    else
        completeObject(cb, ud, S_OK, store[it->second]->clone(xuidOf(userId)));
    return true;
}

LIST_ENTRIES(InvitationHandleIdList)
LIST_ENTRIES(MultiplayerActivityDetailsList)
EXPORT int32_t MultiplayerActivityDetails_Closed(ActivityDetails* self) { Lock g(mu); return self->session->properties.closed; }
EXPORT const char16_t* MultiplayerActivityDetails_HandleId(ActivityDetails* self) { return keep(self->handleId); }
EXPORT uint32_t MultiplayerActivityDetails_JoinRestriction(ActivityDetails* self) { Lock g(mu); return self->session->properties.joinRestriction; }
EXPORT uint32_t MultiplayerActivityDetails_MaxMembersCount(ActivityDetails* self) { Lock g(mu); return self->session->constants.maxMembers; }
EXPORT uint32_t MultiplayerActivityDetails_MembersCount(ActivityDetails* self) { Lock g(mu); return self->session->membersAccepted(); }
EXPORT const char16_t* MultiplayerActivityDetails_OwnerXboxUserId(ActivityDetails* self) { return keep(self->owner); }
EXPORT void* MultiplayerActivityDetails_SessionReference(ActivityDetails* self) { return newRef(self->session->ref); }
EXPORT uint32_t MultiplayerActivityDetails_TitleId(ActivityDetails* self)
{
    Lock g(mu);
    Member* m = self->session->member(self->owner);
    return m ? m->activeTitleId : 0;
}
EXPORT uint32_t MultiplayerActivityDetails_Visibility(ActivityDetails* self) { Lock g(mu); return self->session->constants.visibility; }
EXPORT void MultiplayerActivityDetails_Dispose(void*) {}
