// Stand-in for the console's party system and party chat, for the one party of this console,
// which is one device. Party chat's rule: it is active while the party has two members or more.
// A party pulls its reserved players (those invited) or its inactive players (its members who
// are not active members of the stored game session) into its game session. Each change that
// matchmaking makes to the status of the party's match session raises MatchStatusChanged.
#include "session.h"
#include <algorithm>

namespace
{
using namespace stub;

// The PartyErrorStatus codes, as the bindings number them.
const uint32_t InternalError = 2278293505u, EmptyParty = 2278293511u, PartyActionRestricted = 2278293512u, PartyJoinFailure = 2278293515u;

struct PartyMember : Obj
{
    str xuid;
    bool local = true;
    uint64_t joinTime = 0;
};

struct GamePlayer : Obj
{
    str xuid;
    uint64_t joinTime = 0, invitedTime = 0;
};

struct DeviceGroup : Obj
{
    List* items;
};

struct View : Obj
{
    List *members, *groups, *reserved;
    uint32_t joinability;
    Ref *gameSession, *matchSession;
    bool inAnotherTitle;
};

struct RosterEvent : Obj
{
    List *added, *removed, *addedReserved, *removedReserved;
    View* view;
};

struct ViewEvent : Obj
{
    View* view;
};

struct SessionEvent : Obj
{
    Ref* session;
    uint32_t status = 0;
    List* players = nullptr;
    List* groups = nullptr;
};

struct Association : Obj
{
    str partyId;
    std::vector<str> xuids;
};

struct ChatMember : Obj
{
    str xuid;
    bool local;
};

struct ChatView : Obj
{
    List* members;
};

str partyId;
std::vector<PartyMember*> members;
std::vector<std::pair<str, uint64_t>> reserved;  // xbox user id, time invited
std::vector<GamePlayer*> available;
uint32_t joinability = 0;
Ref *gameSession = nullptr, *matchSession = nullptr;
bool inAnotherTitle = false, chatSuppressed = false, chatActive = false;
bool suppressToast = false;
int32_t suppressToastMode = 0;

Event<ObjectResultCallback> gamePlayersChanged, gameSessionReady, matchStatusChanged, rosterChanged, stateChanged, chatViewChanged;
Event<GenericBoolCallback> chatActiveChanged, chatSuppressedChanged;

template <class CB, class A> void raise(const Event<CB>& e, A arg)
{
    for (auto& s : e.subs)
    {
        auto sub = s;
        post([=] { sub.first(S_OK, arg, sub.second); });
    }
}

PartyMember* findMember(const str& xuid)
{
    for (PartyMember* m : members)
        if (m->xuid == xuid) return m;
    return nullptr;
}

std::vector<std::pair<str, uint64_t>>::iterator findReserved(const str& xuid)
{
    return std::find_if(reserved.begin(), reserved.end(), [&](const std::pair<str, uint64_t>& p) { return p.first == xuid; });
}

Ref* copy(Ref* r)
{
    return r ? newRef(*r) : nullptr;
}

List* groupsOf(const std::vector<Obj*>& items)
{
    List* groups = new List();
    if (!items.empty())
    {
        DeviceGroup* g = new DeviceGroup();
        g->items = listOf(items);
        groups->items.push_back((intptr_t)g);
    }
    return groups;
}

View* view()
{
    View* v = new View();
    std::vector<Obj*> copies;
    for (PartyMember* m : members) copies.push_back(new PartyMember(*m));
    v->members = listOf(copies);
    v->groups = groupsOf(copies);
    std::vector<str> r;
    for (auto& p : reserved) r.push_back(p.first);
    v->reserved = listOf(r);
    v->joinability = joinability;
    v->gameSession = copy(gameSession);
    v->matchSession = copy(matchSession);
    v->inAnotherTitle = inAnotherTitle;
    return v;
}

ChatView* chatView()
{
    std::vector<ChatMember*> v;
    for (PartyMember* m : members)
    {
        v.push_back(new ChatMember());
        v.back()->xuid = m->xuid;
        v.back()->local = m->local;
    }
    ChatView* c = new ChatView();
    c->members = listOf(v);
    return c;
}

// Raises the roster event and what follows from a roster change; caller holds mu.
void rosterChange(const std::vector<str>& added, const std::vector<str>& removed, const std::vector<str>& addedReserved, const std::vector<str>& removedReserved)
{
    if (members.empty())
    {
        // The party ends with its last member.
        partyId.clear();
        reserved.clear();
        available.clear();
        gameSession = matchSession = nullptr;
    }
    RosterEvent* e = new RosterEvent();
    e->added = listOf(added);
    e->removed = listOf(removed);
    e->addedReserved = listOf(addedReserved);
    e->removedReserved = listOf(removedReserved);
    e->view = view();
    raise(rosterChanged, e);
    if (!added.empty() || !removed.empty())
    {
        ViewEvent* s = new ViewEvent();
        s->view = e->view;
        raise(stateChanged, s);
        raise(chatViewChanged, chatView());
    }
    bool active = members.size() >= 2;
    if (active != chatActive)
    {
        chatActive = active;
        raise(chatActiveChanged, (int32_t)active);
    }
}

bool sameRef(Ref* a, Ref* b)
{
    return a && b && *a == *b;
}

// MatchStatus from the stored match session's matchmaking status.
uint32_t matchStatus(Ref* r)
{
    auto it = store.find(r->key());
    switch (it == store.end() ? 1 : it->second->matchmaking.status)
    {
    case 2: return 0;            // Searching
    case 3: return (uint32_t)-16;  // Expired
    case 4: return 1;            // Found
    case 5: return (uint32_t)-15;  // Canceled
    default: return (uint32_t)-1;  // None
    }
}

void raiseMatchStatus(Ref* ref)
{
    SessionEvent* e = new SessionEvent();
    e->session = newRef(*ref);
    e->status = matchStatus(ref);
    raise(matchStatusChanged, e);
}

void raiseGamePlayers()
{
    SessionEvent* e = new SessionEvent();
    e->session = copy(gameSession);
    std::vector<Obj*> copies;
    for (GamePlayer* p : available) copies.push_back(new GamePlayer(*p));
    e->players = listOf(copies);
    e->groups = groupsOf(copies);
    raise(gamePlayersChanged, e);
}

void pull(const std::vector<std::pair<str, uint64_t>>& players)
{
    for (auto& p : players)
    {
        auto it = std::find_if(available.begin(), available.end(), [&](GamePlayer* g) { return g->xuid == p.first; });
        GamePlayer* g = it == available.end() ? new GamePlayer() : *it;
        if (it == available.end()) available.push_back(g);
        g->xuid = p.first;
        g->invitedTime = p.second;
        PartyMember* m = findMember(p.first);
        g->joinTime = m ? m->joinTime : 0;
    }
    raiseGamePlayers();
}
}

#define EVENT(Name, E, CB) \
    EXPORT void Party_RegisterFor##Name(CB cb, void* ud) { Lock g(mu); E.add(cb, ud); } \
    EXPORT void Party_UnRegisterFor##Name(CB cb) { Lock g(mu); E.remove(cb); }
EVENT(GamePlayersChanged, gamePlayersChanged, ObjectResultCallback)
EVENT(GameSessionReady, gameSessionReady, ObjectResultCallback)
EVENT(MatchStatusChanged, matchStatusChanged, ObjectResultCallback)
EVENT(PartyRosterChanged, rosterChanged, ObjectResultCallback)
EVENT(PartyStateChanged, stateChanged, ObjectResultCallback)

EXPORT int32_t Party_GetJoinability() { Lock g(mu); return joinability; }
EXPORT void Party_SetJoinability(int32_t v) { Lock g(mu); joinability = v; }
EXPORT const char16_t* Party_GetPartyId() { Lock g(mu); return partyId.empty() ? nullptr : keep(partyId); }

static std::vector<str> addUsers(const std::vector<str>& xuids)
{
    if (partyId.empty()) partyId = newId("party-");
    std::vector<str> added;
    for (const str& x : xuids)
    {
        if (findMember(x)) continue;
        PartyMember* m = new PartyMember();
        m->xuid = x;
        m->joinTime = fileTimeNow();
        members.push_back(m);
        added.push_back(x);
    }
    std::vector<str> removedReserved;
    for (const str& x : added)
    {
        auto it = findReserved(x);
        if (it != reserved.end()) reserved.erase(it), removedReserved.push_back(x);
    }
    rosterChange(added, {}, {}, removedReserved);
    return added;
}

EXPORT int32_t Party_AddLocalUsersAsync(int actingUser, const int32_t* users, int32_t n, GenericActionCallback cb, void* ud)
{
    if (actingUser <= 0 || !users || n <= 0) return false;
    std::vector<str> xuids;
    for (int32_t i = 0; i < n; i++)
    {
        if (users[i] <= 0) return false;
        xuids.push_back(xuidOf(users[i]));
    }
    Lock g(mu);
    addUsers(xuids);
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT int32_t Party_RemoveLocalUsersAsync(const int32_t* users, uint32_t n, GenericActionCallback cb, void* ud)
{
    if (!users || n == 0) return false;
    Lock g(mu);
    std::vector<str> removed;
    for (uint32_t i = 0; i < n; i++)
    {
        PartyMember* m = findMember(xuidOf(users[i]));
        if (!m) continue;
        members.erase(std::find(members.begin(), members.end(), m));
        removed.push_back(m->xuid);
    }
    if (removed.empty())
    {
        completeAction(cb, ud, partyId.empty() ? EmptyParty : InternalError);
        return true;
    }
    rosterChange({}, removed, {}, {});
    completeAction(cb, ud, S_OK);
    return true;
}

static bool viewAsync(ObjectResultCallback cb, void* ud, const char16_t* id)
{
    Lock g(mu);
    if (partyId.empty() || (id && partyId != id))
        completeObject(cb, ud, partyId.empty() ? EmptyParty : PartyJoinFailure, nullptr);
    else
        completeObject(cb, ud, S_OK, view());
    return true;
}

EXPORT int32_t Party_GetPartyViewAsync(ObjectResultCallback cb, void* ud) { return viewAsync(cb, ud, nullptr); }
EXPORT int32_t Party_GetPartyViewAsyncEx(uint32_t, ObjectResultCallback cb, void* ud) { return viewAsync(cb, ud, nullptr); }

EXPORT int32_t Party_GetPartyViewByPartyIdAsync(int actingUser, const char16_t* id, ObjectResultCallback cb, void* ud)
{
    if (actingUser <= 0 || !id) return false;
    return viewAsync(cb, ud, id);
}

EXPORT int32_t Party_InviteToPartyAsync(int actingUser, const char16_t** xuids, uint32_t n, GenericActionCallback cb, void* ud)
{
    if (actingUser <= 0 || !xuids || n == 0) return false;
    Lock g(mu);
    if (!findMember(xuidOf(actingUser)))
    {
        completeAction(cb, ud, PartyActionRestricted);
        return true;
    }
    std::vector<str> added;
    for (const str& x : from(xuids, n))
    {
        if (findMember(x)) continue;
        auto it = findReserved(x);
        if (it == reserved.end()) reserved.push_back({x, fileTimeNow()}), added.push_back(x);
        else it->second = fileTimeNow();
    }
    rosterChange({}, {}, added, {});
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT int32_t Party_JoinPartyByIdAsync(int actingUser, const char16_t* id, GenericActionCallback cb, void* ud)
{
    if (actingUser <= 0 || !id) return false;
    Lock g(mu);
    if (partyId.empty() || partyId != id)
    {
        completeAction(cb, ud, PartyJoinFailure);
        return true;
    }
    addUsers({xuidOf(actingUser)});
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT int32_t Party_GetUserPartyAssociationsAsync(int actingUser, const char16_t** xuids, uint32_t n, ObjectResultCallback cb, void* ud)
{
    if (actingUser <= 0 || !xuids || n == 0) return false;
    Lock g(mu);
    List* result = new List();
    Association* a = new Association();
    a->partyId = partyId;
    for (const str& x : from(xuids, n))
        if (findMember(x)) a->xuids.push_back(x);
    if (!a->xuids.empty()) result->items.push_back((intptr_t)a);
    completeObject(cb, ud, S_OK, result);
    return true;
}

// Registers a session for the party; with a comparand, only when the current one equals it.
static bool registerSession(int actingUser, Ref* ref, Ref* comparand, bool compare, bool game, GenericActionCallback cb, void* ud)
{
    if (actingUser <= 0 || !ref) return false;
    Lock g(mu);
    Ref*& current = game ? gameSession : matchSession;
    uint32_t result = S_OK;
    if (!findMember(xuidOf(actingUser)))
        result = partyId.empty() ? EmptyParty : PartyActionRestricted;
    else if (compare && !(comparand ? sameRef(current, comparand) : current == nullptr))
        result = PartyActionRestricted;
    if (result == S_OK)
    {
        current = newRef(*ref);
        if (game)
        {
            SessionEvent* e = new SessionEvent();
            e->session = newRef(*ref);
            raise(gameSessionReady, e);
        }
        else
            raiseMatchStatus(ref);
    }
    completeAction(cb, ud, result);
    return true;
}

namespace stub
{
void matchmakingStatusChanged(const Session& s)
{
    if (matchSession && *matchSession == s.ref) raiseMatchStatus(matchSession);
}
}

EXPORT int32_t Party_RegisterGameSessionAsync(int u, Ref* r, GenericActionCallback cb, void* ud) { return registerSession(u, r, nullptr, false, true, cb, ud); }
EXPORT int32_t Party_RegisterGameSessionCompareAsync(int u, Ref* r, Ref* c, GenericActionCallback cb, void* ud) { return registerSession(u, r, c, true, true, cb, ud); }
EXPORT int32_t Party_RegisterMatchSessionAsync(int u, Ref* r, GenericActionCallback cb, void* ud) { return registerSession(u, r, nullptr, false, false, cb, ud); }
EXPORT int32_t Party_RegisterMatchSessionCompareAsync(int u, Ref* r, Ref* c, GenericActionCallback cb, void* ud) { return registerSession(u, r, c, true, false, cb, ud); }

EXPORT int32_t Party_DisassociateGameSessionAsync(int actingUser, Ref* ref, GenericActionCallback cb, void* ud)
{
    if (actingUser <= 0 || !ref) return false;
    Lock g(mu);
    bool matches = sameRef(gameSession, ref);
    if (matches) gameSession = nullptr, available.clear();
    completeAction(cb, ud, matches ? S_OK : PartyActionRestricted);
    return true;
}

static int32_t pullAsync(int actingUser, Ref* ref, bool inactive, GenericActionCallback cb, void* ud)
{
    if (actingUser <= 0 || !ref) return false;
    Lock g(mu);
    if (!sameRef(gameSession, ref))
    {
        completeAction(cb, ud, PartyActionRestricted);
        return true;
    }
    std::vector<std::pair<str, uint64_t>> players;
    if (inactive)
    {
        auto it = store.find(ref->key());
        for (PartyMember* m : members)
        {
            Member* s = it == store.end() ? nullptr : it->second->member(m->xuid);
            if (!s || s->status != 3) players.push_back({m->xuid, 0});
        }
    }
    else
        players = reserved;
    pull(players);
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT int32_t Party_PullReservedPlayersAsync(int u, Ref* r, GenericActionCallback cb, void* ud) { return pullAsync(u, r, false, cb, ud); }
EXPORT int32_t Party_PullInactivePlayersAsync(int u, Ref* r, GenericActionCallback cb, void* ud) { return pullAsync(u, r, true, cb, ud); }

static int32_t availableAsync(int actingUser, bool grouped, ObjectResultCallback cb, void* ud)
{
    if (actingUser <= 0) return false;
    Lock g(mu);
    std::vector<Obj*> copies;
    for (GamePlayer* p : available) copies.push_back(new GamePlayer(*p));
    completeObject(cb, ud, S_OK, grouped ? groupsOf(copies) : listOf(copies));
    return true;
}

EXPORT int32_t Party_GetAvailableGamePlayersAsync(int u, ObjectResultCallback cb, void* ud) { return availableAsync(u, false, cb, ud); }
EXPORT int32_t Party_GetAvailableGamePlayersGroupedByDeviceAsync(int u, ObjectResultCallback cb, void* ud) { return availableAsync(u, true, cb, ud); }

EXPORT int32_t Party_SwitchPartyTitleAsync(int actingUser, GenericActionCallback cb, void* ud)
{
    if (actingUser <= 0) return false;
    Lock g(mu);
    bool inParty = findMember(xuidOf(actingUser)) != nullptr;
    if (inParty) inAnotherTitle = false;
    completeAction(cb, ud, inParty ? S_OK : partyId.empty() ? EmptyParty : PartyActionRestricted);
    return true;
}

EXPORT int32_t PartyConfig_GetSuppressGameSessionReadyToast() { Lock g(mu); return suppressToast; }
EXPORT void PartyConfig_SetSuppressGameSessionReadyToast(bool v) { Lock g(mu); suppressToast = v; }
EXPORT int32_t PartyConfig_GetSuppressGameSessionReadyToastMode() { Lock g(mu); return suppressToastMode; }
EXPORT void PartyConfig_SetSuppressGameSessionReadyToastMode(int32_t v) { Lock g(mu); suppressToastMode = v; }

EXPORT void* PartyView_GameSession(View* self) { return copy(self->gameSession); }
EXPORT int32_t PartyView_IsPartyInAnotherTitle(View* self) { return self->inAnotherTitle; }
EXPORT uint32_t PartyView_Joinability(View* self) { return self->joinability; }
EXPORT void* PartyView_MatchSession(View* self) { return copy(self->matchSession); }
EXPORT void* PartyView_Members(View* self) { return self->members; }
EXPORT void* PartyView_MembersGroupedByDevice(View* self) { return self->groups; }
EXPORT void* PartyView_ReservedMembers(View* self) { return self->reserved; }
EXPORT void PartyView_Dispose(void*) {}
LIST_ENTRIES(PartyView_Members)
LIST_ENTRIES(PartyView_MembersGroupedByDevice)
LIST_ENTRIES(PartyView_ReservedMembers)

EXPORT int32_t PartyMember_IsLocal(PartyMember* self) { return self->local; }
EXPORT uint64_t PartyMember_JoinTime(PartyMember* self) { return self->joinTime; }
EXPORT const char16_t* PartyMember_XboxUserId(PartyMember* self) { return keep(self->xuid); }
EXPORT void PartyMember_Dispose(void*) {}
EXPORT void* PartyMemberDeviceGroup_Members(DeviceGroup* self) { return self->items; }
EXPORT void PartyMemberDeviceGroup_Dispose(void*) {}
LIST_ENTRIES(PartyMemberDeviceGroup_Members)

EXPORT void* PartyRosterChangedEventArgs_AddedMembers(RosterEvent* self) { return self->added; }
EXPORT void* PartyRosterChangedEventArgs_AddedReservedMembers(RosterEvent* self) { return self->addedReserved; }
EXPORT void* PartyRosterChangedEventArgs_RemovedMembers(RosterEvent* self) { return self->removed; }
EXPORT void* PartyRosterChangedEventArgs_RemovedReservedMembers(RosterEvent* self) { return self->removedReserved; }
EXPORT void* PartyRosterChangedEventArgs_PartyView(RosterEvent* self) { return self->view; }
EXPORT void PartyRosterChangedEventArgs_Dispose(void*) {}
LIST_ENTRIES(PartyRosterChangedEventArgs_AddedMembers)
LIST_ENTRIES(PartyRosterChangedEventArgs_AddedReservedMembers)
LIST_ENTRIES(PartyRosterChangedEventArgs_RemovedMembers)
LIST_ENTRIES(PartyRosterChangedEventArgs_RemovedReservedMembers)
EXPORT void* PartyStateChangedEventArgs_PartyView(ViewEvent* self) { return self->view; }
EXPORT void PartyStateChangedEventArgs_Dispose(void*) {}

EXPORT void* GameSessionReadyEventArgs_GameSession(SessionEvent* self) { return self->session; }
EXPORT void GameSessionReadyEventArgs_Dispose(void*) {}
EXPORT void* MatchStatusChangedEventArgs_MatchSession(SessionEvent* self) { return self->session; }
EXPORT uint32_t MatchStatusChangedEventArgs_MatchStatus(SessionEvent* self) { return self->status; }
EXPORT void MatchStatusChangedEventArgs_Dispose(void*) {}
EXPORT void* GamePlayersChangedEventArgs_GameSession(SessionEvent* self) { return self->session; }
EXPORT void* GamePlayersChangedEventArgs_AvailablePlayers(SessionEvent* self) { return self->players; }
EXPORT void* GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice(SessionEvent* self) { return self->groups; }
EXPORT void GamePlayersChangedEventArgs_Dispose(void*) {}
LIST_ENTRIES(GamePlayersChangedEventArgs_AvailablePlayers)
LIST_ENTRIES(GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice)
EXPORT void* GamePlayerDeviceGroup_Players(DeviceGroup* self) { return self->items; }
EXPORT void GamePlayerDeviceGroup_Dispose(void*) {}
LIST_ENTRIES(GamePlayerDeviceGroup_Players)
EXPORT uint64_t GamePlayer_LastInvitedTime(GamePlayer* self) { return self->invitedTime; }
EXPORT uint64_t GamePlayer_PartyJoinTime(GamePlayer* self) { return self->joinTime; }
EXPORT const char16_t* GamePlayer_XboxUserId(GamePlayer* self) { return keep(self->xuid); }
EXPORT void GamePlayer_Dispose(void*) {}

LIST_ENTRIES(UserPartyAssociationList)
EXPORT const char16_t* UserPartyAssociation_PartyId(Association* self) { return keep(self->partyId); }
EXPORT void* UserPartyAssociation_QueriedXboxUserIds(Association* self) { return listOf(self->xuids); }
EXPORT void UserPartyAssociation_Dispose(void*) {}
LIST_ENTRIES(UserPartyAssociation_QueriedXboxUserIds)

EXPORT int32_t PartyChat_IsPartyChatActive() { Lock g(mu); return chatActive; }
EXPORT int32_t PartyChat_GetIsPartyChatSuppressed() { Lock g(mu); return chatSuppressed; }

EXPORT void PartyChat_SetIsPartyChatSuppressed(bool v)
{
    Lock g(mu);
    if (v == chatSuppressed) return;
    chatSuppressed = v;
    raise(chatSuppressedChanged, (int32_t)v);
}

EXPORT int32_t PartyChat_GetPartyChatViewAsync(ObjectResultCallback cb, void* ud)
{
    Lock g(mu);
    completeObject(cb, ud, S_OK, chatView());
    return true;
}

EXPORT void PartyChat_RegisterForIsPartyChatActiveChanged(GenericBoolCallback cb, void* ud) { Lock g(mu); chatActiveChanged.add(cb, ud); }
EXPORT void PartyChat_RegisterForIsPartyChatSuppressedChanged(GenericBoolCallback cb, void* ud) { Lock g(mu); chatSuppressedChanged.add(cb, ud); }
EXPORT void PartyChat_RegisterForPartyChatViewChanged(ObjectResultCallback cb, void* ud) { Lock g(mu); chatViewChanged.add(cb, ud); }
EXPORT void PartyChat_UnRegisterForIsPartyChatActiveChanged(GenericBoolCallback cb) { Lock g(mu); chatActiveChanged.remove(cb); }
EXPORT void PartyChat_UnRegisterForIsPartyChatSuppressedChanged(GenericBoolCallback cb) { Lock g(mu); chatSuppressedChanged.remove(cb); }
EXPORT void PartyChat_UnRegisterForPartyChatViewChanged(ObjectResultCallback cb) { Lock g(mu); chatViewChanged.remove(cb); }
EXPORT void* PartyChatView_Members(ChatView* self) { return self->members; }
EXPORT void PartyChatView_Dispose(void*) {}
LIST_ENTRIES(PartyChatView_Members)
EXPORT int32_t PartyChatMember_IsLocal(ChatMember* self) { return self->local; }
EXPORT const char16_t* PartyChatMember_XboxUserId(ChatMember* self) { return keep(self->xuid); }
EXPORT void PartyChatMember_Dispose(void*) {}
