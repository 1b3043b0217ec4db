// Stand-in for the console's multiplayer session service: local sessions and their parts, the
// store of written sessions, writes by mode, reads and queries.
// - A write applies to the stored session what the writer's copy changed since it was created or
//   read (Session::changed); the rest keeps the stored value, and the constants stay as the write
//   that created the session set them. The store gives each new member its next member id.
// - A member's device token is the 64-bit FNV-1a hash, in 16 hex digits, of the UTF-16 units of
//   its secure device address text, so members on one device share it; the host candidates are
//   the accepted members' device tokens.
#include "session.h"
#include <algorithm>
#include <cstdio>
#include <set>

#define GET(P, Name, T, R, expr) EXPORT R P##_##Name(T* self) { Lock g(mu); return expr; }
#define STR(P, Name, T, expr) EXPORT const char16_t* P##_##Name(T* self) { Lock g(mu); return keep(expr); }
#define DISPOSE(P) EXPORT void P##_Dispose(void*) {}

namespace stub
{
std::map<str, Session*> store;

bool Member::isCurrentUser() const
{
    return owner && xuid == owner->actingXuid;
}

Member* Session::member(const str& xuid) const
{
    for (Member* m : members)
        if (m->xuid == xuid) return m;
    return nullptr;
}

Member* Session::currentUser() const
{
    return member(actingXuid);
}

uint32_t Session::membersAccepted() const
{
    return (uint32_t)std::count_if(members.begin(), members.end(), [](Member* m) { return m->status != 0; });
}

bool Session::isTurnOf(const Member* m) const
{
    return m && std::count(properties.turn.begin(), properties.turn.end(), m) > 0;
}

Session* Session::clone(const str& asXuid) const
{
    Session* s = new Session(*this);
    s->actingXuid = asXuid;
    auto own = subscriptions.find(asXuid);
    s->subscribedChangeTypes = own == subscriptions.end() ? 0 : own->second;
    s->changed.clear();
    s->changedCustom.clear();
    s->reserved.clear();
    s->properties.owner = s;
    std::map<const Member*, Member*> copies;
    for (Member*& m : s->members)
    {
        Member* c = new Member(*m);
        c->owner = s;
        copies[m] = c;
        m = c;
    }
    auto remap = [&](std::vector<Member*>& v) {
        for (Member*& m : v)
            if (copies.count(m)) m = copies[m];
    };
    for (Member* m : s->members) remap(m->inGroup);
    remap(s->properties.turn);
    return s;
}

str toJson(const std::map<str, str>& properties)
{
    str json = u"{";
    for (auto& p : properties) json += (json.size() > 1 ? u"," : u"") + (u"\"" + p.first + u"\":" + p.second);
    return json + u"}";
}

static std::map<str, uint32_t> memberStatuses(const Session& s)
{
    std::map<str, uint32_t> r;
    for (Member* m : s.members) r[m->xuid] = m->status;
    return r;
}

uint32_t compareSessions(const Session& a, const Session& b)
{
    uint32_t flags = 0;
    if (a.properties.hostDeviceToken != b.properties.hostDeviceToken) flags |= 0x2;
    if (a.initializationStage != b.initializationStage || a.initializingEpisode != b.initializingEpisode) flags |= 0x4;
    if (a.matchmaking.status != b.matchmaking.status) flags |= 0x8;
    std::map<str, uint32_t> sa = memberStatuses(a), sb = memberStatuses(b);
    std::set<str> xa, xb;
    for (auto& p : sa) xa.insert(p.first);
    for (auto& p : sb) xb.insert(p.first);
    if (xa != xb) flags |= 0x10;
    for (Member* m : a.members)
    {
        Member* o = b.member(m->xuid);
        if (!o) continue;
        if (o->status != m->status) flags |= 0x20;
        if (o->properties != m->properties) flags |= 0x100;
    }
    if (a.properties.joinRestriction != b.properties.joinRestriction || a.properties.closed != b.properties.closed) flags |= 0x40;
    if (a.properties.custom != b.properties.custom) flags |= 0x80;
    return flags;
}
}

using namespace stub;

static Session* newSession(int userId, Ref* ref)
{
    Session* s = new Session();
    s->ref = *ref;
    s->actingXuid = xuidOf(userId);
    s->properties.owner = s;
    return s;
}

EXPORT void* MultiplayerSession_Create(int userId, Ref* ref)
{
    if (!ref) return nullptr;
    Lock g(mu);
    return newSession(userId, ref);
}

EXPORT void* MultiplayerSession_CreateAs(int userId, Ref* ref, uint32_t maxMembersInSession, bool clientMatchmakingCapable, int32_t visibility,
                                         const char16_t** initiators, uint32_t initiatorSize, const char16_t* customConstantsJson)
{
    if (!ref) return nullptr;
    Lock g(mu);
    Session* s = newSession(userId, ref);
    s->constants.maxMembers = maxMembersInSession;
    s->constants.capabilities.clientMatchmaking = clientMatchmakingCapable;
    s->constants.visibility = visibility;
    s->constants.initiators = from(initiators, initiatorSize);
    if (customConstantsJson) s->constants.customJson = customConstantsJson;
    return s;
}

static Member* join(Session* s, const char16_t* constantsJson, bool initializeRequested)
{
    Lock g(mu);
    s->changed.insert("member");
    Member* m = s->currentUser();
    if (!m)
    {
        m = new Member();
        m->owner = s;
        m->xuid = s->actingXuid;
        m->id = s->nextMemberId++;
        m->joinTime = fileTimeNow();
        s->members.push_back(m);
    }
    m->status = 3;  // Active
    if (constantsJson) m->constantsJson = constantsJson;
    m->initializeRequested = initializeRequested;
    return m;
}

EXPORT void* MultiplayerSession_Join(Session* self, const char16_t* json) { return join(self, json, false); }
EXPORT void* MultiplayerSession_JoinEx(Session* self, const char16_t* json, bool initializeRequested) { return join(self, json, initializeRequested); }

EXPORT void MultiplayerSession_Leave(Session* self)
{
    Lock g(mu);
    self->changed.insert("member");
    auto& v = self->members;
    v.erase(std::remove(v.begin(), v.end(), self->currentUser()), v.end());
}

static void reserve(Session* s, const char16_t* xuid, const char16_t* constantsJson, bool initializeRequested)
{
    Lock g(mu);
    if (s->member(from(xuid))) return;
    s->reserved.insert(from(xuid));
    Member* m = new Member();
    m->owner = s;
    m->xuid = from(xuid);
    m->id = s->nextMemberId++;
    m->status = 0;  // Reserved
    if (constantsJson) m->constantsJson = constantsJson;
    m->initializeRequested = initializeRequested;
    s->members.push_back(m);
}

EXPORT void MultiplayerSession_AddMemberReservation(Session* self, const char16_t* xuid, const char16_t* json) { reserve(self, xuid, json, false); }
EXPORT void MultiplayerSession_AddMemberReservationEx(Session* self, const char16_t* xuid, const char16_t* json, bool initializeRequested) { reserve(self, xuid, json, initializeRequested); }

// Setters on the session and on its current user; those of the current user do nothing before Join.
#define SET(Name, Args, body) EXPORT void MultiplayerSession_##Name(Session* self Args) { Lock g(mu); self->changed.insert(#Name); body; }
#define SET_USER(Name, Args, body) \
    EXPORT void MultiplayerSession_##Name(Session* self Args) { Lock g(mu); Member* m = self->currentUser(); if (m) { self->changed.insert("member"); body; } }
#define COMMA ,
SET(SetClosed, COMMA bool closed, self->properties.closed = closed)
SET(SetHostDeviceToken, COMMA const char16_t* v, self->properties.hostDeviceToken = from(v))
SET(SetMatchmakingResubmit, COMMA bool v, self->matchmakingResubmit = v)
SET(SetMatchmakingServerConnectionPath, COMMA const char16_t* v, self->properties.matchmakingServerConnectionPath = from(v))
SET(SetMatchmakingTargetSessionConstantsJson, COMMA const char16_t* v, self->properties.matchmakingTargetSessionConstantsJson = from(v))
SET(SetMaxMembersInSession, COMMA uint32_t v, self->constants.maxMembers = v)
SET(SetMeasurementServerAddresses, COMMA const char16_t* v, self->constants.measurementServerAddressesJson = from(v))
SET(SetServersJson, COMMA const char16_t* v, self->serversJson = from(v))
SET(SetSessionChangeSubscription, COMMA uint32_t v, self->subscribedChangeTypes = v)
SET(SetVisibility, COMMA int32_t v, self->constants.visibility = v)
SET(SetSessionCustomPropertyJson, COMMA const char16_t* name COMMA const char16_t* json, self->changedCustom.insert(from(name)); self->properties.custom[from(name)] = from(json))
SET(DeleteSessionCustomPropertyJson, COMMA const char16_t* name, self->changedCustom.insert(from(name)); self->properties.custom.erase(from(name)))
SET(SetServerConnectionStringCandidates, COMMA const char16_t** v COMMA uint32_t n, self->properties.serverConnectionStringCandidates = from(v, n))
SET(SetSessionCapabilities, COMMA Capabilities* c, if (c) self->constants.capabilities = *c)
SET(SetTimeouts, COMMA int64_t reserved COMMA int64_t inactive COMMA int64_t ready COMMA int64_t empty,
    self->constants.reservationTimeout = reserved; self->constants.inactiveTimeout = inactive; self->constants.readyTimeout = ready; self->constants.emptyTimeout = empty)
SET(SetPeerToHostRequirements, COMMA int64_t latency COMMA uint32_t down COMMA uint32_t up COMMA int32_t metric,
    self->constants.peerToHost.latencyMaximum = latency; self->constants.peerToHost.bandwidthDown = down; self->constants.peerToHost.bandwidthUp = up;
    self->constants.peerToHost.hostSelectionMetric = metric)
SET(SetPeerToPeerRequirements, COMMA int64_t latency COMMA uint32_t bandwidth,
    self->constants.peerToPeer.latencyMaximum = latency; self->constants.peerToPeer.bandwidth = bandwidth)
SET(SetQualityOfServiceConnectivityMetrics, COMMA bool latency COMMA bool down COMMA bool up COMMA bool custom,
    self->constants.metricsLatency = latency; self->constants.metricsBandwidthDown = down; self->constants.metricsBandwidthUp = up; self->constants.metricsCustom = custom)
SET(SetManagedInitialization, COMMA int64_t join COMMA int64_t measurement COMMA int64_t evaluation COMMA bool autoEvaluate COMMA uint32_t needed,
    ManagedInitialization& i = self->constants.managedInitialization; i.set = true; i.joinTimeout = join; i.measurementTimeout = measurement;
    i.evaluationTimeout = evaluation; i.autoEvaluate = autoEvaluate; i.membersNeededToStart = needed;
    self->initializationStage = 2; self->initializingEpisode++; self->stageStartTime = fileTimeNow())
SET(SetInitializationStatus, COMMA bool succeeded, self->initializationStage = succeeded ? 1 : 5; self->stageStartTime = fileTimeNow())
SET_USER(SetCurrentUserMemberCustomPropertyJson, COMMA const char16_t* name COMMA const char16_t* json, m->properties[from(name)] = from(json))
SET_USER(DeleteCurrentUserMemberCustomPropertyJson, COMMA const char16_t* name, m->properties.erase(from(name)))
SET_USER(SetCurrentUserStatus, COMMA int32_t status, m->status = status)
SET_USER(SetCurrentUserSecureDeviceAddressBase64, COMMA const char16_t* v, m->secureDeviceAddressBase64 = from(v))
SET_USER(SetCurrentUserQualityOfServiceServerMeasurementsJson, COMMA const char16_t* v, m->serverMeasurementsJson = from(v))
SET_USER(SetCurrentUserQualityOfServiceMeasurements, COMMA QosMeasurements* q, m->measurements.assign(q ? 1 : 0, q))
SET_USER(SetCurrentUserMembersInGroup, COMMA List* l, m->inGroup.clear(); if (l) for (intptr_t i : l->items) m->inGroup.push_back((Member*)i))

STR(MultiplayerSession, Branch, Session, self->branch)
GET(MultiplayerSession, ChangeNumber, Session, uint64_t, self->changeNumber)
GET(MultiplayerSession, CurrentUser, Session, void*, self->currentUser())
// The session's first timeout (in milliseconds) to run out, counted from its start; 0 without one.
EXPORT uint64_t MultiplayerSession_DateOfNextTimer(Session* self)
{
    Lock g(mu);
    const Constants& c = self->constants;
    int64_t first = 0;
    for (int64_t t : {c.reservationTimeout, c.inactiveTimeout, c.readyTimeout, c.emptyTimeout})
        if (t > 0 && (first == 0 || t < first)) first = t;
    return first && self->startTime ? self->startTime + (uint64_t)first * 10000 : 0;
}
STR(MultiplayerSession, ETag, Session, self->etag)
GET(MultiplayerSession, HostCandidates, Session, void*, listOf(self->hostCandidates))
GET(MultiplayerSession, InitializationStage, Session, uint32_t, self->initializationStage)
GET(MultiplayerSession, InitializingEpisode, Session, uint32_t, self->initializingEpisode)
GET(MultiplayerSession, InitializingStageStartTime, Session, uint64_t, self->stageStartTime)
GET(MultiplayerSession, MatchmakingServer, Session, void*, &self->matchmaking)
GET(MultiplayerSession, Members, Session, void*, listOf(self->members))
GET(MultiplayerSession, MembersAccepted, Session, uint32_t, self->membersAccepted())
STR(MultiplayerSession, MultiplayerCorrelationId, Session, self->correlationId)
STR(MultiplayerSession, ServersJson, Session, self->serversJson)
GET(MultiplayerSession, SessionConstants, Session, void*, &self->constants)
GET(MultiplayerSession, SessionProperties, Session, void*, &self->properties)
GET(MultiplayerSession, SessionReference, Session, void*, newRef(self->ref))
GET(MultiplayerSession, StartTime, Session, uint64_t, self->startTime)
GET(MultiplayerSession, SubscribedChangeTypes, Session, uint32_t, self->subscribedChangeTypes)
DISPOSE(MultiplayerSession)
LIST_ENTRIES(MultiplayerSession_Members)
LIST_ENTRIES(MultiplayerSession_HostCandidates)

EXPORT uint32_t MultiplayerSession_CompareMultiplayerSessions(Session* current, Session* other)
{
    Lock g(mu);
    return compareSessions(*current, *other);
}

GET(MultiplayerSessionMember, ActiveTitleId, Member, uint32_t, self->activeTitleId)
STR(MultiplayerSessionMember, DeviceToken, Member, self->deviceToken)
GET(MultiplayerSessionMember, Encounters, Member, void*, listOf(self->encounters))
STR(MultiplayerSessionMember, Gamertag, Member, u"Player " + self->xuid)
GET(MultiplayerSessionMember, Groups, Member, void*, listOf(self->groups))
GET(MultiplayerSessionMember, InitializationEpisode, Member, uint32_t, self->initializeRequested && self->owner ? self->owner->initializingEpisode : 0)
GET(MultiplayerSessionMember, InitializationFailureCause, Member, uint32_t, self->owner && self->owner->initializationStage == 5 ? 8 : 1)  // Episode or None
GET(MultiplayerSessionMember, InitializeRequested, Member, int32_t, self->initializeRequested)
GET(MultiplayerSessionMember, IsCurrentUser, Member, int32_t, self->isCurrentUser())
GET(MultiplayerSessionMember, IsTurnAvailable, Member, int32_t, self->owner && self->owner->isTurnOf(self))
GET(MultiplayerSessionMember, JoinTime, Member, uint64_t, self->joinTime)
STR(MultiplayerSessionMember, MatchmakingResultServerMeasurementsJson, Member, self->serverMeasurementsJson)
STR(MultiplayerSessionMember, MemberCustomConstantsJson, Member, self->constantsJson)
STR(MultiplayerSessionMember, MemberCustomPropertiesJson, Member, toJson(self->properties))
GET(MultiplayerSessionMember, MemberId, Member, uint32_t, self->id)
GET(MultiplayerSessionMember, MemberMeasurements, Member, void*, listOf(self->measurements))
STR(MultiplayerSessionMember, MemberServerMeasurementsJson, Member, self->serverMeasurementsJson)
GET(MultiplayerSessionMember, MembersInGroup, Member, void*, listOf(self->inGroup))
GET(MultiplayerSessionMember, Nat, Member, uint32_t, self->nat)
STR(MultiplayerSessionMember, SecureDeviceAddressBase64, Member, self->secureDeviceAddressBase64)
GET(MultiplayerSessionMember, Status, Member, uint32_t, self->status)
STR(MultiplayerSessionMember, XboxUserId, Member, self->xuid)
DISPOSE(MultiplayerSessionMember)
LIST_ENTRIES(MultiplayerSessionMember_Encounters)
LIST_ENTRIES(MultiplayerSessionMember_Groups)
LIST_ENTRIES(MultiplayerSessionMember_MemberMeasurements)
LIST_ENTRIES(MultiplayerSessionMember_MembersInGroup)
EXPORT void MultiplayerSessionMember_SetEncounters(Member* self, const char16_t** v, uint32_t n)
{
    Lock g(mu);
    if (self->isCurrentUser()) self->owner->changed.insert("member");
    self->encounters = from(v, n);
}
EXPORT void MultiplayerSessionMember_SetGroups(Member* self, const char16_t** v, uint32_t n)
{
    Lock g(mu);
    if (self->isCurrentUser()) self->owner->changed.insert("member");
    self->groups = from(v, n);
}

GET(MultiplayerSessionProperties, Closed, Properties, int32_t, self->closed)
STR(MultiplayerSessionProperties, HostDeviceToken, Properties, self->hostDeviceToken)
GET(MultiplayerSessionProperties, JoinRestriction, Properties, uint32_t, self->joinRestriction)
GET(MultiplayerSessionProperties, Keywords, Properties, void*, listOf(self->keywords))
STR(MultiplayerSessionProperties, MatchmakingServerConnectionString, Properties, self->matchmakingServerConnectionPath)
STR(MultiplayerSessionProperties, MatchmakingTargetSessionConstantsJson, Properties, self->matchmakingTargetSessionConstantsJson)
GET(MultiplayerSessionProperties, ServerConnectionStringCandidates, Properties, void*, listOf(self->serverConnectionStringCandidates))
STR(MultiplayerSessionProperties, SessionCustomPropertiesJson, Properties, toJson(self->custom))
GET(MultiplayerSessionProperties, TurnCollection, Properties, void*, listOf(self->turn))
DISPOSE(MultiplayerSessionProperties)
LIST_ENTRIES(MultiplayerSessionProperties_Keywords)
LIST_ENTRIES(MultiplayerSessionProperties_ServerConnectionStringCandidates)
LIST_ENTRIES(MultiplayerSessionProperties_TurnCollection)
EXPORT void MultiplayerSessionProperties_SetJoinRestriction(Properties* self, int32_t v) { Lock g(mu); self->owner->changed.insert("SetJoinRestriction"); self->joinRestriction = v; }
EXPORT void MultiplayerSessionProperties_SetKeywords(Properties* self, const char16_t** v, uint32_t n) { Lock g(mu); self->owner->changed.insert("SetKeywords"); self->keywords = from(v, n); }
// val is the first of size members; the wrapper hands one member.
EXPORT void MultiplayerSessionProperties_SetTurnCollection(Properties* self, Member* val, uint32_t size)
{
    Lock g(mu);
    self->owner->changed.insert("SetTurnCollection");
    self->turn.assign(val && size ? 1 : 0, val);
}

GET(MultiplayerSessionConstants, CapabilitiesConnectivity, Constants, int32_t, self->capabilities.connectivity)
GET(MultiplayerSessionConstants, CapabilitiesGameplay, Constants, int32_t, self->capabilities.gameplay)
GET(MultiplayerSessionConstants, CapabilitiesLarge, Constants, int32_t, self->capabilities.large)
GET(MultiplayerSessionConstants, CapabilitiesSuppressPresenceActivityCheck, Constants, int32_t, self->capabilities.suppressPresenceActivityCheck)
GET(MultiplayerSessionConstants, ClientMatchmakingCapable, Constants, int32_t, self->capabilities.clientMatchmaking)
STR(MultiplayerSessionConstants, CustomConstantsJson, Constants, self->customJson)
GET(MultiplayerSessionConstants, EnableMetricsBandwidthDown, Constants, int32_t, self->metricsBandwidthDown)
GET(MultiplayerSessionConstants, EnableMetricsBandwidthUp, Constants, int32_t, self->metricsBandwidthUp)
GET(MultiplayerSessionConstants, EnableMetricsCustom, Constants, int32_t, self->metricsCustom)
GET(MultiplayerSessionConstants, EnableMetricsLatency, Constants, int32_t, self->metricsLatency)
GET(MultiplayerSessionConstants, InitiatorXboxUserIds, Constants, void*, listOf(self->initiators))
GET(MultiplayerSessionConstants, ManagedInitialization, Constants, void*, &self->managedInitialization)
GET(MultiplayerSessionConstants, MaxMembersInSession, Constants, uint32_t, self->maxMembers)
STR(MultiplayerSessionConstants, MeasurementServerAddressesJson, Constants, self->measurementServerAddressesJson)
GET(MultiplayerSessionConstants, MemberInactiveTimeout, Constants, int64_t, self->inactiveTimeout)
GET(MultiplayerSessionConstants, MemberReadyTimeout, Constants, int64_t, self->readyTimeout)
GET(MultiplayerSessionConstants, MemberReservationTimeout, Constants, int64_t, self->reservationTimeout)
GET(MultiplayerSessionConstants, MultiplayerSessionVisibility, Constants, uint32_t, self->visibility)
GET(MultiplayerSessionConstants, PeerToHostRequirements, Constants, void*, &self->peerToHost)
GET(MultiplayerSessionConstants, PeerToPeerRequirements, Constants, void*, &self->peerToPeer)
GET(MultiplayerSessionConstants, SessionEmptyTimeout, Constants, int64_t, self->emptyTimeout)
DISPOSE(MultiplayerSessionConstants)
LIST_ENTRIES(MultiplayerSessionConstants_InitiatorXboxUserIds)
EXPORT void MultiplayerSessionConstants_SetMaxMembersInSession(Constants* self, uint32_t v) { Lock g(mu); self->maxMembers = v; }

GET(MultiplayerManagedInitialization, AutoEvaluate, ManagedInitialization, int32_t, self->autoEvaluate)
GET(MultiplayerManagedInitialization, EvaluationTimeout, ManagedInitialization, int64_t, self->evaluationTimeout)
GET(MultiplayerManagedInitialization, JoinTimeout, ManagedInitialization, int64_t, self->joinTimeout)
GET(MultiplayerManagedInitialization, ManagedInitializationSet, ManagedInitialization, int32_t, self->set)
GET(MultiplayerManagedInitialization, MeasurementTimeout, ManagedInitialization, int64_t, self->measurementTimeout)
GET(MultiplayerManagedInitialization, MembersNeededToStart, ManagedInitialization, uint32_t, self->membersNeededToStart)
DISPOSE(MultiplayerManagedInitialization)
GET(MultiplayerPeerToHostRequirements, BandwidthDownMinimumInKilobitsPerSecond, PeerToHost, uint64_t, self->bandwidthDown)
GET(MultiplayerPeerToHostRequirements, BandwidthUpMinimumInKilobitsPerSecond, PeerToHost, uint64_t, self->bandwidthUp)
GET(MultiplayerPeerToHostRequirements, HostSelectionMetric, PeerToHost, uint32_t, self->hostSelectionMetric)
GET(MultiplayerPeerToHostRequirements, LatencyMaximum, PeerToHost, int64_t, self->latencyMaximum)
DISPOSE(MultiplayerPeerToHostRequirements)
GET(MultiplayerPeerToPeerRequirements, BandwidthMinimumInKilobitsPerSecond, PeerToPeer, uint64_t, self->bandwidth)
GET(MultiplayerPeerToPeerRequirements, LatencyMaximum, PeerToPeer, int64_t, self->latencyMaximum)
DISPOSE(MultiplayerPeerToPeerRequirements)

EXPORT void* MultiplayerSessionCapabilities_Create() { return new Capabilities(); }
GET(MultiplayerSessionCapabilities, ClientMatchmaking, Capabilities, int32_t, self->clientMatchmaking)
GET(MultiplayerSessionCapabilities, Connectivity, Capabilities, int32_t, self->connectivity)
GET(MultiplayerSessionCapabilities, Gameplay, Capabilities, int32_t, self->gameplay)
GET(MultiplayerSessionCapabilities, Large, Capabilities, int32_t, self->large)
GET(MultiplayerSessionCapabilities, SuppressPresenceActivityCheck, Capabilities, int32_t, self->suppressPresenceActivityCheck)
EXPORT void MultiplayerSessionCapabilities_SetClientMatchmaking(Capabilities* self, bool v) { Lock g(mu); self->clientMatchmaking = v; }
EXPORT void MultiplayerSessionCapabilities_SetConnectivity(Capabilities* self, bool v) { Lock g(mu); self->connectivity = v; }
EXPORT void MultiplayerSessionCapabilities_SetGameplay(Capabilities* self, bool v) { Lock g(mu); self->gameplay = v; }
EXPORT void MultiplayerSessionCapabilities_SetLarge(Capabilities* self, bool v) { Lock g(mu); self->large = v; }
EXPORT void MultiplayerSessionCapabilities_SetSuppressPresenceActivityCheck(Capabilities* self, bool v) { Lock g(mu); self->suppressPresenceActivityCheck = v; }
DISPOSE(MultiplayerSessionCapabilities)

EXPORT void* MultiplayerQualityOfServiceMeasurements_Create(const char16_t* deviceToken, int64_t latency, uint64_t down, uint64_t up, const char16_t* customJson)
{
    QosMeasurements* q = new QosMeasurements();
    q->deviceToken = from(deviceToken);
    q->latency = latency;
    q->bandwidthDown = down;
    q->bandwidthUp = up;
    q->customJson = from(customJson);
    return q;
}
GET(MultiplayerQualityOfServiceMeasurements, BandwidthDownInKilobitsPerSecond, QosMeasurements, uint64_t, self->bandwidthDown)
GET(MultiplayerQualityOfServiceMeasurements, BandwidthUpInKilobitsPerSecond, QosMeasurements, uint64_t, self->bandwidthUp)
STR(MultiplayerQualityOfServiceMeasurements, CustomJson, QosMeasurements, self->customJson)
GET(MultiplayerQualityOfServiceMeasurements, Latency, QosMeasurements, int64_t, self->latency)
STR(MultiplayerQualityOfServiceMeasurements, MemberDeviceToken, QosMeasurements, self->deviceToken)
DISPOSE(MultiplayerQualityOfServiceMeasurements)

GET(MatchmakingServer, Status, MatchmakingServer, uint32_t, self->status)
STR(MatchmakingServer, StatusDetails, MatchmakingServer, self->details)
GET(MatchmakingServer, TargetSessionRef, MatchmakingServer, void*, self->target ? newRef(*self->target) : nullptr)
GET(MatchmakingServer, TypicalWait, MatchmakingServer, int64_t, self->typicalWait)
DISPOSE(MatchmakingServer)

// ---- Writes ----

struct WriteResult : Obj
{
    uint32_t status = 0;
    bool succeeded = false;
    str details;
    Session* session = nullptr;
};

GET(WriteSessionResult, Details, WriteResult, const char16_t*, keep(self->details))
GET(WriteSessionResult, Session, WriteResult, void*, self->session)
GET(WriteSessionResult, Status, WriteResult, uint32_t, self->status)
GET(WriteSessionResult, Succeeded, WriteResult, int32_t, self->succeeded)
DISPOSE(WriteSessionResult)

enum WriteStatus { AccessDenied = 1, Created = 2, Conflict = 3, HandleNotFound = 4, OutOfSync = 5, Updated = 7 };

// The settings that a write takes from the writer's copy when its setter was called on it.
#define TAKE(Name, field) {#Name, [](Session& n, const Session& s) { n.field = s.field; }}
static const std::multimap<std::string, void (*)(Session&, const Session&)> settings = {
    TAKE(SetClosed, properties.closed), TAKE(SetHostDeviceToken, properties.hostDeviceToken), TAKE(SetMatchmakingResubmit, matchmakingResubmit),
    TAKE(SetMatchmakingServerConnectionPath, properties.matchmakingServerConnectionPath),
    TAKE(SetMatchmakingTargetSessionConstantsJson, properties.matchmakingTargetSessionConstantsJson), TAKE(SetServersJson, serversJson),
    TAKE(SetServerConnectionStringCandidates, properties.serverConnectionStringCandidates), TAKE(SetJoinRestriction, properties.joinRestriction),
    TAKE(SetKeywords, properties.keywords), TAKE(SetTurnCollection, properties.turn), TAKE(SetInitializationStatus, initializationStage),
    TAKE(SetInitializationStatus, stageStartTime)};

static str deviceTokenOf(const str& address)
{
    if (address.empty()) return str();
    uint64_t h = 14695981039346656037ull;
    for (char16_t c : address) h = (h ^ c) * 1099511628211ull;
    char hex[17];
    snprintf(hex, sizeof hex, "%016llx", (unsigned long long)h);
    return widen(hex);
}

// Applies a write by mode; on success the store holds the merged session. Caller holds mu.
static WriteResult* write(int userId, Session* s, int32_t mode, uint32_t& hresult)
{
    WriteResult* r = new WriteResult();
    str key = s->ref.key(), xuid = xuidOf(userId);
    Session* old = store.count(key) ? store[key] : nullptr;
    if (userId <= 0)
        r->status = AccessDenied, hresult = 0x80070005, r->details = u"no signed-in user";
    else if (mode == 0 && old)
        r->status = Conflict, hresult = E_CONFLICT, r->details = u"the session exists";
    else if ((mode == 2 || mode == 3) && !old)
        r->status = HandleNotFound, hresult = E_NOT_FOUND, r->details = u"no such session";
    else if (mode == 3 && old->etag != s->etag)
        r->status = OutOfSync, hresult = E_PRECONDITION, r->details = u"the session changed since it was read";
    if (r->status)
    {
        r->session = old ? old->clone(xuid) : nullptr;
        return r;
    }
    Session* n = old ? old->clone(xuid) : s->clone(xuid);
    if (!old)
    {
        n->members.clear();
        n->nextMemberId = 0;
        n->branch = newId("branch-");
        n->correlationId = newId("correlation-");
        n->startTime = fileTimeNow();
    }
    // The writer's own membership, if its copy changed it, and the reservations its copy added.
    bool membership = s->changed.count("member") > 0;
    Member* kept = n->member(xuid);
    auto& members = n->members;
    if (membership && kept && !s->member(xuid)) members.erase(std::find(members.begin(), members.end(), kept));
    for (Member* m : s->members)
    {
        bool mine = membership && m->xuid == xuid;
        if (!mine && (!s->reserved.count(m->xuid) || n->member(m->xuid))) continue;
        Member* c = new Member(*m);
        c->owner = n;
        c->id = mine && kept ? kept->id : n->nextMemberId++;
        if (mine) c->deviceToken = deviceTokenOf(c->secureDeviceAddressBase64);
        if (mine && kept) *std::find(members.begin(), members.end(), kept) = c;
        else members.push_back(c);
    }
    for (const str& name : s->changedCustom)
    {
        auto p = s->properties.custom.find(name);
        if (p == s->properties.custom.end()) n->properties.custom.erase(name);
        else n->properties.custom[name] = p->second;
    }
    for (auto& setting : settings)
        if (s->changed.count(setting.first)) setting.second(*n, *s);
    if (s->changed.count("SetSessionChangeSubscription")) n->subscriptions[xuid] = s->subscribedChangeTypes;
    // The turn and the groups name the stored members.
    auto rename = [&](std::vector<Member*>& v) {
        std::vector<Member*> named;
        for (Member* m : v)
            if (n->member(m->xuid)) named.push_back(n->member(m->xuid));
        v = named;
    };
    rename(n->properties.turn);
    n->hostCandidates.clear();
    for (Member* m : n->members)
    {
        rename(m->inGroup);
        if (m->status != 0 && !m->deviceToken.empty()) n->hostCandidates.push_back(m->deviceToken);
    }
    uint32_t changes = old ? compareSessions(*old, *n) : ~0u;
    n->changeNumber++;
    n->etag = newId("etag-");
    store[key] = n;
    r->status = old ? Updated : Created;
    r->succeeded = true;
    r->session = n->clone(xuid);
    hresult = S_OK;
    sessionWritten(*n, changes);
    return r;
}

static bool writeAsync(int userId, Session* s, int32_t mode, ObjectResultCallback cb, void* ud, bool tryWrite)
{
    if (!s || mode < 0 || mode > 3) return false;
    uint32_t hr = S_OK;
    WriteResult* r;
    {
        Lock g(mu);
        r = write(userId, s, mode, hr);
    }
    if (tryWrite)
        completeObject(cb, ud, S_OK, r);
    else
        completeObject(cb, ud, hr, r->session);
    return true;
}

EXPORT int32_t MultiplayerServiceManager_WriteSessionAsync(int userId, Session* s, int32_t mode, const char16_t*, ObjectResultCallback cb, void* ud)
{
    return writeAsync(userId, s, mode, cb, ud, false);
}

EXPORT int32_t MultiplayerServiceManager_TryWriteSessionAsync(int userId, Session* s, int32_t mode, const char16_t*, ObjectResultCallback cb, void* ud)
{
    return writeAsync(userId, s, mode, cb, ud, true);
}

EXPORT int32_t MultiplayerServiceManager_GetCurrentSessionAsync(int userId, Ref* ref, ObjectResultCallback cb, void* ud)
{
    if (!ref) return false;
    Lock g(mu);
    auto it = store.find(ref->key());
    if (it == store.end())
        completeObject(cb, ud, E_NOT_FOUND, nullptr);
    else
        completeObject(cb, ud, S_OK, it->second->clone(xuidOf(userId)));
    return true;
}

// ---- Queries ----

struct States : Obj
{
    Session* session;
    str xuid;
};

GET(MultiplayerSessionStates, AcceptedMemberCount, States, uint32_t, self->session->membersAccepted())
GET(MultiplayerSessionStates, IsMyTurn, States, int32_t, self->session->isTurnOf(self->session->member(self->xuid)))
GET(MultiplayerSessionStates, JoinRestriction, States, uint32_t, self->session->properties.joinRestriction)
GET(MultiplayerSessionStates, Keywords, States, void*, listOf(self->session->properties.keywords))
GET(MultiplayerSessionStates, SessionReference, States, void*, newRef(self->session->ref))
GET(MultiplayerSessionStates, StartTime, States, uint64_t, self->session->startTime)
GET(MultiplayerSessionStates, Visibility, States, uint32_t, self->session->constants.visibility)
STR(MultiplayerSessionStates, XboxUserId, States, self->xuid)
DISPOSE(MultiplayerSessionStates)
LIST_ENTRIES(MultiplayerSessionStates_Keywords)
LIST_ENTRIES(MultiplayerSessionStatesList)

// Active, Inactive or Reserved, by the status of the user's member (any member without a user).
static uint32_t sessionStatus(const Session& s, const str& xuid)
{
    uint32_t status = 2;  // Inactive
    for (Member* m : s.members)
    {
        if (!xuid.empty() && m->xuid != xuid) continue;
        if (m->status == 0) status = xuid.empty() ? status : 4;
        else if (m->status != 1) return 1;
    }
    return status;
}

EXPORT uint32_t MultiplayerSessionStates_Status(States* self)
{
    Lock g(mu);
    return sessionStatus(*self->session, self->xuid);
}

static bool query(const char16_t* scid, const char16_t* templateName, const std::vector<str>& xuids, const char16_t* keyword, int32_t visibility,
                  uint32_t contractVersion, bool includePrivate, bool includeReservations, bool includeInactive, uint32_t maxItems, ObjectResultCallback cb, void* ud)
{
    if (!scid) return false;
    Lock g(mu);
    List* result = new List();
    for (auto& entry : store)
    {
        Session* s = entry.second;
        if (maxItems && result->items.size() >= maxItems) break;
        if (s->ref.scid != scid || (templateName && *templateName && s->ref.templateName != templateName)) continue;
        if (keyword && *keyword && std::count(s->properties.keywords.begin(), s->properties.keywords.end(), str(keyword)) == 0) continue;
        if (visibility > 1 && (int32_t)s->constants.visibility != visibility) continue;
        if (!includePrivate && s->constants.visibility == 2) continue;
        // Every stored session is written under contract version 107.
        if (contractVersion && contractVersion != 107) continue;
        str matched;
        for (const str& x : xuids)
        {
            Member* m = s->member(x);
            if (m && (m->status != 0 || includeReservations)) { matched = x; break; }
        }
        if (!xuids.empty() && matched.empty()) continue;
        if (!includeInactive && sessionStatus(*s, matched) == 2) continue;
        States* st = new States();
        st->session = s->clone(matched);
        st->xuid = matched;
        result->items.push_back((intptr_t)st);
    }
    completeObject(cb, ud, S_OK, result);
    return true;
}

EXPORT int32_t MultiplayerServiceManager_GetSessionsAsync(int, const char16_t* scid, const char16_t* templateName, const char16_t* xuid, const char16_t* keyword,
                                                          int32_t visibility, uint32_t contractVersion, bool includePrivate, bool includeReservations,
                                                          bool includeInactive, uint32_t maxItems, ObjectResultCallback cb, void* ud)
{
    std::vector<str> xuids;
    if (xuid && *xuid) xuids.push_back(xuid);
    return query(scid, templateName, xuids, keyword, visibility, contractVersion, includePrivate, includeReservations, includeInactive, maxItems, cb, ud);
}

EXPORT int32_t MultiplayerServiceManager_GetSessionsForUsersFilterAsync(int, const char16_t* scid, const char16_t* templateName, const char16_t** xuids, uint32_t numXuids,
                                                                        const char16_t* keyword, int32_t visibility, uint32_t contractVersion, bool includePrivate,
                                                                        bool includeReservations, bool includeInactive, uint32_t maxItems, ObjectResultCallback cb, void* ud)
{
    if (numXuids == 0) return false;
    return query(scid, templateName, from(xuids, numXuids), keyword, visibility, contractVersion, includePrivate, includeReservations, includeInactive, maxItems, cb, ud);
}
