// Stand-in for the console's matchmaking service. Its rule: two waiting tickets in one hopper
// make a match. The match creates the target session in the session store, named "match-N" under
// the first ticket session's template, with the members of both ticket sessions reserved in it.
// A ticket waits until its timeout (100 ns ticks, as are all wait times) and is expired after it.
// A hopper's estimated wait is the average wait of the tickets it has matched, or, before its
// first match, the time its oldest waiting ticket has waited.
#include "session.h"
#include <algorithm>

namespace
{
using namespace stub;

enum TicketStatus { Expired = 1, Searching = 2, Found = 3, Canceled = 4 };
// MatchmakingStatus, as a session's MatchmakingServer shows it.
enum { MmSearching = 2, MmExpired = 3, MmFound = 4, MmCanceled = 5 };

struct Ticket : Obj
{
    str id, scid, hopper, attributes, sessionKey;
    Ref session;
    Ref* target = nullptr;
    uint32_t status = Searching, preserve = 0;
    uint64_t created = 0, matched = 0;
    int64_t timeout = 0;
};

struct Hopper
{
    std::vector<Ticket*> tickets;
    int64_t matchedWaitTotal = 0, matchedCount = 0;
};

struct TicketDetails : Obj
{
    Ticket ticket;
    int64_t wait = 0;
};

struct CreateResponse : Obj
{
    str id;
    int64_t wait = 0;
};

struct HopperStatistics : Obj
{
    str name;
    uint32_t waiting = 0;
    int64_t wait = 0;
};

std::map<std::pair<str, str>, Hopper> hoppers;

void showOnSession(const Ticket& t, uint32_t status, const str& details)
{
    auto it = store.find(t.sessionKey);
    if (it == store.end()) return;
    MatchmakingServer& m = it->second->matchmaking;
    bool changed = m.status != status;
    m.status = status;
    m.details = details;
    m.target = t.target;
    if (changed) matchmakingStatusChanged(*it->second);
}

// Expires the hopper's waiting tickets past their timeout; caller holds mu.
void expire(Hopper& h)
{
    uint64_t now = fileTimeNow();
    for (Ticket* t : h.tickets)
        if (t->status == Searching && now > t->created + (uint64_t)t->timeout)
        {
            t->status = Expired;
            showOnSession(*t, MmExpired, u"expired");
        }
}

int64_t estimatedWait(const Hopper& h)
{
    if (h.matchedCount) return h.matchedWaitTotal / h.matchedCount;
    uint64_t now = fileTimeNow(), oldest = now;
    for (Ticket* t : h.tickets)
        if (t->status == Searching && t->created < oldest) oldest = t->created;
    return (int64_t)(now - oldest);
}

void match(Hopper& h, Ticket* a, Ticket* b)
{
    Session* first = store[a->sessionKey];
    Session* target = new Session();
    target->ref.scid = a->scid;
    target->ref.templateName = first->ref.templateName;
    target->ref.name = newId("match-");
    target->properties.owner = target;
    target->branch = newId("branch-");
    target->correlationId = newId("correlation-");
    target->startTime = fileTimeNow();
    target->changeNumber = 1;
    target->etag = newId("etag-");
    for (Ticket* t : {a, b})
        for (Member* m : store[t->sessionKey]->members)
        {
            if (target->member(m->xuid)) continue;
            Member* r = new Member();
            r->owner = target;
            r->xuid = m->xuid;
            r->id = target->nextMemberId++;
            r->status = 0;  // Reserved
            target->members.push_back(r);
        }
    store[target->ref.key()] = target;
    uint64_t now = fileTimeNow();
    for (Ticket* t : {a, b})
    {
        t->status = Found;
        t->matched = now;
        t->target = newRef(target->ref);
        h.matchedWaitTotal += (int64_t)(now - t->created);
        h.matchedCount++;
        showOnSession(*t, MmFound, u"found");
    }
}

Ticket* find(Hopper& h, const str& id)
{
    for (Ticket* t : h.tickets)
        if (t->id == id) return t;
    return nullptr;
}
}

EXPORT int32_t MatchmakingServiceManager_CreateMatchTicketAsync(int userId, Ref* ticketSession, const char16_t* scid, const char16_t* hopperName, int64_t ticketTimeout,
                                                                int32_t preserve, const char16_t* attributesJson, ObjectResultCallback cb, void* ud)
{
    if (userId <= 0 || !ticketSession || !scid || !hopperName || ticketTimeout < 0) return false;
    Lock g(mu);
    if (!store.count(ticketSession->key()))
    {
        completeObject(cb, ud, E_NOT_FOUND, nullptr);
        return true;
    }
    Hopper& h = hoppers[{from(scid), from(hopperName)}];
    expire(h);
    Ticket* t = new Ticket();
    t->id = newId("ticket-");
    t->scid = from(scid);
    t->hopper = from(hopperName);
    t->session = *ticketSession;
    t->sessionKey = ticketSession->key();
    t->timeout = ticketTimeout;
    t->preserve = preserve;
    t->attributes = from(attributesJson);
    t->created = fileTimeNow();
    h.tickets.push_back(t);
    CreateResponse* r = new CreateResponse();
    r->id = t->id;
    r->wait = estimatedWait(h);
    showOnSession(*t, MmSearching, u"searching");
    store[t->sessionKey]->matchmaking.typicalWait = r->wait;
    Ticket* waiting = nullptr;
    for (Ticket* o : h.tickets)
        if (o != t && o->status == Searching && o->sessionKey != t->sessionKey) { waiting = o; break; }
    if (waiting) match(h, waiting, t);
    completeObject(cb, ud, S_OK, r);
    return true;
}

EXPORT int32_t MatchmakingServiceManager_GetMatchTicketDetailsAsync(int userId, const char16_t* scid, const char16_t* hopperName, const char16_t* ticketId,
                                                                    ObjectResultCallback cb, void* ud)
{
    if (userId <= 0 || !scid || !hopperName || !ticketId) return false;
    Lock g(mu);
    Hopper& h = hoppers[{from(scid), from(hopperName)}];
    expire(h);
    Ticket* t = find(h, ticketId);
    if (!t)
    {
        completeObject(cb, ud, E_NOT_FOUND, nullptr);
        return true;
    }
    TicketDetails* d = new TicketDetails();
    d->ticket = *t;
    d->wait = t->status == Found ? (int64_t)(t->matched - t->created) : estimatedWait(h);
    completeObject(cb, ud, S_OK, d);
    return true;
}

EXPORT int32_t MatchmakingServiceManager_DeleteMatchTicketAsync(int userId, const char16_t* scid, const char16_t* hopperName, const char16_t* ticketId,
                                                                GenericActionCallback cb, void* ud)
{
    if (userId <= 0 || !scid || !hopperName || !ticketId) return false;
    Lock g(mu);
    Hopper& h = hoppers[{from(scid), from(hopperName)}];
    Ticket* t = find(h, ticketId);
    if (t)
    {
        if (t->status == Searching) showOnSession(*t, MmCanceled, u"canceled");
        h.tickets.erase(std::find(h.tickets.begin(), h.tickets.end(), t));
    }
    completeAction(cb, ud, t ? S_OK : E_NOT_FOUND);
    return true;
}

EXPORT int32_t MatchmakingServiceManager_GetHopperStatisticsAsync(int userId, const char16_t* scid, const char16_t* hopperName, ObjectResultCallback cb, void* ud)
{
    if (userId <= 0 || !scid || !hopperName) return false;
    Lock g(mu);
    Hopper& h = hoppers[{from(scid), from(hopperName)}];
    expire(h);
    HopperStatistics* s = new HopperStatistics();
    s->name = from(hopperName);
    for (Ticket* t : h.tickets)
        if (t->status == Searching && store.count(t->sessionKey)) s->waiting += (uint32_t)store[t->sessionKey]->members.size();
    s->wait = estimatedWait(h);
    completeObject(cb, ud, S_OK, s);
    return true;
}

EXPORT void* CreateMatchTicketResponse_Create() { return new CreateResponse(); }
EXPORT int64_t CreateMatchTicketResponse_EstimatedWaitTime(CreateResponse* self) { return self->wait; }
EXPORT const char16_t* CreateMatchTicketResponse_MatchTicketId(CreateResponse* self) { return keep(self->id); }
EXPORT void CreateMatchTicketResponse_Dispose(void*) {}

EXPORT void* HopperStatisticsResponse_Create() { return new HopperStatistics(); }
EXPORT int64_t HopperStatisticsResponse_EstimatedWaitTime(HopperStatistics* self) { return self->wait; }
EXPORT const char16_t* HopperStatisticsResponse_HopperName(HopperStatistics* self) { return keep(self->name); }
EXPORT uint32_t HopperStatisticsResponse_PlayersWaitingToMatch(HopperStatistics* self) { return self->waiting; }
EXPORT void HopperStatisticsResponse_Dispose(void*) {}

EXPORT void* MatchTicketDetailsResponse_Create() { return new TicketDetails(); }
EXPORT int64_t MatchTicketDetailsResponse_EstimatedWaitTime(TicketDetails* self) { return self->wait; }
EXPORT uint32_t MatchTicketDetailsResponse_MatchStatus(TicketDetails* self) { return self->ticket.status; }
EXPORT uint32_t MatchTicketDetailsResponse_PreserveSession(TicketDetails* self) { return self->ticket.preserve; }
EXPORT void* MatchTicketDetailsResponse_TargetSession(TicketDetails* self) { return self->ticket.target ? newRef(*self->ticket.target) : nullptr; }
EXPORT const char16_t* MatchTicketDetailsResponse_TicketAttributes(TicketDetails* self) { return keep(self->ticket.attributes); }
EXPORT void* MatchTicketDetailsResponse_TicketSession(TicketDetails* self) { return self->ticket.sessionKey.empty() ? nullptr : newRef(self->ticket.session); }
EXPORT void MatchTicketDetailsResponse_Dispose(void*) {}
