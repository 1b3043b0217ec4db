// Stand-in for the console's multiplayer session service: the shapes of a session and its parts,
// shared by the session, activity, real-time and matchmaking parts of the stand-in.
#pragma once
#include "stub.h"
#include <map>
#include <set>

namespace stub
{
struct ManagedInitialization : Obj
{
    bool set = false, autoEvaluate = false;
    int64_t joinTimeout = 0, measurementTimeout = 0, evaluationTimeout = 0;
    uint32_t membersNeededToStart = 0;
};

struct PeerToHost : Obj
{
    int64_t latencyMaximum = 0;
    uint64_t bandwidthDown = 0, bandwidthUp = 0;
    uint32_t hostSelectionMetric = 0;
};

struct PeerToPeer : Obj
{
    int64_t latencyMaximum = 0;
    uint64_t bandwidth = 0;
};

struct Capabilities : Obj
{
    bool connectivity = false, gameplay = false, large = false, suppressPresenceActivityCheck = false, clientMatchmaking = false;
};

struct Constants : Obj
{
    uint32_t maxMembers = 100, visibility = 5;  // Open
    std::vector<str> initiators;
    str customJson = u"{}", measurementServerAddressesJson;
    int64_t reservationTimeout = 0, inactiveTimeout = 0, readyTimeout = 0, emptyTimeout = 0;
    Capabilities capabilities;
    bool metricsLatency = false, metricsBandwidthDown = false, metricsBandwidthUp = false, metricsCustom = false;
    ManagedInitialization managedInitialization;
    PeerToHost peerToHost;
    PeerToPeer peerToPeer;
};

struct QosMeasurements : Obj
{
    str deviceToken, customJson;
    int64_t latency = 0;
    uint64_t bandwidthDown = 0, bandwidthUp = 0;
};

struct Session;

struct Member : Obj
{
    Session* owner = nullptr;
    uint32_t id = 0, status = 3, activeTitleId = 0, nat = 0;  // Active
    str xuid, constantsJson = u"{}", serverMeasurementsJson, secureDeviceAddressBase64, deviceToken;
    std::map<str, str> properties;
    bool initializeRequested = false;
    std::vector<str> encounters, groups;
    std::vector<Member*> inGroup;
    std::vector<QosMeasurements*> measurements;
    uint64_t joinTime = 0;
    bool isCurrentUser() const;
};

struct MatchmakingServer : Obj
{
    uint32_t status = 1;  // None
    str details;
    Ref* target = nullptr;
    int64_t typicalWait = 0;
};

struct Properties : Obj
{
    Session* owner = nullptr;
    std::vector<str> keywords, serverConnectionStringCandidates;
    uint32_t joinRestriction = 1;  // None
    bool closed = false;
    str hostDeviceToken, matchmakingServerConnectionPath, matchmakingTargetSessionConstantsJson;
    std::map<str, str> custom;
    std::vector<Member*> turn;
};

struct Session : Obj
{
    Ref ref;
    str actingXuid, etag, branch, correlationId, serversJson = u"{}";
    uint64_t changeNumber = 0, startTime = 0, stageStartTime = 0;
    // The reading user's own subscription; the stored session keeps each user's by xbox user id.
    uint32_t subscribedChangeTypes = 0, initializationStage = 1, initializingEpisode = 0;
    std::map<str, uint32_t> subscriptions;
    // What this copy changed since it was created or read: the setters called ("member" for the
    // current user's membership and member), the custom properties set or deleted, and the xbox
    // user ids reserved.
    std::set<std::string> changed;
    std::set<str> changedCustom, reserved;
    bool matchmakingResubmit = false;
    Constants constants;
    Properties properties;
    std::vector<Member*> members;
    std::vector<str> hostCandidates;
    MatchmakingServer matchmaking;
    uint32_t nextMemberId = 0;

    Member* currentUser() const;
    Member* member(const str& xuid) const;
    // The members that are not reservations.
    uint32_t membersAccepted() const;
    bool isTurnOf(const Member* m) const;
    // A deep copy as read by the user with this xbox user id, with nothing changed yet.
    Session* clone(const str& asXuid) const;
};

str toJson(const std::map<str, str>& properties);

// The stored sessions, keyed by Ref::key(); callers hold mu.
extern std::map<str, Session*> store;
// Called with mu held after each successful write with the change types it made, for the
// real-time subscriptions.
void sessionWritten(const Session& stored, uint32_t changeTypes);
uint32_t compareSessions(const Session& a, const Session& b);
// Called with mu held when matchmaking changes a stored session's matchmaking status, for the
// party whose match session it is.
void matchmakingStatusChanged(const Session& s);
}
