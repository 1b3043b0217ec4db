// Stand-in for the console's game chat, which has no microphone or speaker here. Its rules:
// - Adding a null array of users to a channel adds every local user already in chat.
// - A user's reputation is bad when its xbox user id is listed, comma-separated, in the
//   environment variable MULTIPLAYER_STUB_BAD_REPUTATION.
// - Each user added to or removed from chat is a user-added or user-removed message of 8 bytes
//   plus the xbox user id's UTF-16 text, sent to every remote console; nothing arrives from them.
// - The performance counters time the stand-in's own sending work, and their bandwidth is the
//   bits sent or received since chat was initialized. Initializing starts the statistics and
//   counters from zero; shutting down or closing forgets the users and the remote consoles.
// - With AutoMuteBadReputationUsers set, a user whose reputation is bad is muted when added.
#include "stub.h"
#include <algorithm>
#include <chrono>
#include <cstdlib>
#include <set>

namespace
{
using namespace stub;

// GameChatOptions as laid out in GameChatOptions.cs.
struct Options
{
    const char16_t* connectionTemplateName;
    int32_t optionalPortSpecification, maxConnections, chatSessionPeriod, audioThreadPeriodInMilliseconds, audioThreadAffinityMask, audioThreadPriority,
        audioEncodingQuality, diagnosticsTraceLevel, jitterBufferLowestNeededPacketCount, jitterBufferMaxPackets, jitterBufferPacketsBeforeRelaxingNeeded, flags;
};

const int32_t kPerformanceCountersEnabled = 0x10, kAutoMuteBadReputationUsers = 0x40;
enum { Incoming = 0, Outgoing = 1, UserAdded = 2, UserRemoved = 3, MessageTypes = 5 };

struct ChatUser : Obj
{
    int userId;
    str xuid;
    std::set<uint8_t> channels;
    float volume = 1.0f, renderTargetVolume = 1.0f;
    uint32_t participantType = 3;  // Listener | Talker
    bool muted = false;
};

struct PerformanceTime : Obj
{
    double total = 0, min = 0, max = 0;
    uint64_t count = 0;
    void add(double ms)
    {
        min = count ? std::min(min, ms) : ms;
        max = count ? std::max(max, ms) : ms;
        total += ms;
        count++;
    }
};

struct Counters : Obj
{
    PerformanceTime audioThreadExecution, audioThreadPeriod, captureExecution, incomingPacket, renderExecution, sendExecution;
    double incomingBitsPerSecond = 0, outgoingBitsPerSecond = 0;
};

bool initialized = false;
Options options;
std::vector<ChatUser*> users;
std::set<void*> remoteConsoles;
int32_t stats[2 * MessageTypes];
uint64_t bytesSent = 0, bytesReceived = 0;
std::chrono::steady_clock::time_point started;
PerformanceTime sendTime;

ChatUser* find(int userId)
{
    for (ChatUser* u : users)
        if (u->userId == userId) return u;
    return nullptr;
}

bool known(ChatUser* user)
{
    return user && std::count(users.begin(), users.end(), user);
}

void send(int messageType, const str& xuid)
{
    auto start = std::chrono::steady_clock::now();
    for (size_t i = 0; i < remoteConsoles.size(); i++)
    {
        stats[Outgoing * MessageTypes + messageType]++;
        bytesSent += 8 + 2 * xuid.size();
    }
    sendTime.add(std::chrono::duration<double, std::milli>(std::chrono::steady_clock::now() - start).count());
}

bool badReputation(const str& xuid)
{
    const char* list = getenv("MULTIPLAYER_STUB_BAD_REPUTATION");
    std::string all = std::string(",") + (list ? list : "") + ",";
    return all.find("," + narrow(xuid) + ",") != std::string::npos;
}

bool addToChannel(uint8_t channel, const std::vector<int>& userIds)
{
    for (int id : userIds)
        if (id <= 0) return false;
    for (int id : userIds)
    {
        ChatUser* u = find(id);
        if (!u)
        {
            u = new ChatUser();
            u->userId = id;
            u->xuid = xuidOf(id);
            u->muted = (options.flags & kAutoMuteBadReputationUsers) && badReputation(u->xuid);
            users.push_back(u);
            send(UserAdded, u->xuid);
        }
        u->channels.insert(channel);
    }
    return true;
}
}

EXPORT void GameChatManager_InitializeGameChat(const Options* o)
{
    Lock g(mu);
    options = *o;
    options.connectionTemplateName = keep(from(o->connectionTemplateName));
    initialized = true;
    started = std::chrono::steady_clock::now();
    std::fill(stats, stats + 2 * MessageTypes, 0);
    bytesSent = bytesReceived = 0;
    sendTime = PerformanceTime();
}

static void end()
{
    Lock g(mu);
    initialized = false;
    for (ChatUser* u : users) send(UserRemoved, u->xuid);
    users.clear();
    remoteConsoles.clear();
}

EXPORT void GameChatManager_Shutdown() { end(); }
EXPORT void GameChatManager_Close() { end(); }
EXPORT int32_t GameChatManager_IsInitialized() { Lock g(mu); return initialized; }

EXPORT int32_t GameChatManager_HasMicFocus()
{
    Lock g(mu);
    return initialized && std::any_of(users.begin(), users.end(), [](ChatUser* u) { return !u->channels.empty(); });
}

EXPORT void* GameChatManager_GetChatUsers()
{
    Lock g(mu);
    return initialized ? listOf(users) : nullptr;
}

EXPORT int32_t GameChatManager_AddLocalUsersToChatChannelAsync(uint8_t channel, const int32_t* ids, int32_t n, GenericActionCallback cb, void* ud)
{
    Lock g(mu);
    std::vector<int> userIds;
    if (ids)
        userIds.assign(ids, ids + std::max(n, 0));
    else
        for (ChatUser* u : users) userIds.push_back(u->userId);
    if (!initialized || !addToChannel(channel, userIds)) return false;
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT int32_t GameChatManager_AddLocalUserToChatChannelAsync(uint8_t channel, int32_t userId, GenericActionCallback cb, void* ud)
{
    Lock g(mu);
    if (!initialized || !addToChannel(channel, {userId})) return false;
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT int32_t GameChatManager_RemoveLocalUserFromChatChannelAsync(uint8_t channel, int32_t userId, GenericActionCallback cb, void* ud)
{
    Lock g(mu);
    if (!initialized) return false;
    ChatUser* u = find(userId);
    if (!u || !u->channels.erase(channel))
    {
        completeAction(cb, ud, E_NOT_FOUND);
        return true;
    }
    if (u->channels.empty())
    {
        users.erase(std::find(users.begin(), users.end(), u));
        send(UserRemoved, u->xuid);
    }
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT void GameChatManager_MuteUserFromAllChannels(ChatUser* u) { Lock g(mu); if (known(u)) u->muted = true; }
EXPORT void GameChatManager_UnmuteUserFromAllChannels(ChatUser* u) { Lock g(mu); if (known(u)) u->muted = false; }
EXPORT void GameChatManager_MuteAllUsersFromAllChannels() { Lock g(mu); for (ChatUser* u : users) u->muted = true; }
EXPORT void GameChatManager_UnmuteAllUsersFromAllChannels() { Lock g(mu); for (ChatUser* u : users) u->muted = false; }

EXPORT int32_t GameChatManager_MuteUserIfReputationIsBadAsync(ChatUser* u, GenericActionCallback cb, void* ud)
{
    Lock g(mu);
    if (!initialized || !known(u)) return false;
    if (badReputation(u->xuid)) u->muted = true;
    completeAction(cb, ud, S_OK);
    return true;
}

EXPORT void GameChatManager_HandleNewRemoteConsole(void* console)
{
    Lock g(mu);
    if (initialized) remoteConsoles.insert(console);
}

EXPORT int32_t GameChatManager_RemoveRemoteConsoleAsync(void* console, GenericActionCallback cb, void* ud)
{
    Lock g(mu);
    if (!initialized) return false;
    completeAction(cb, ud, remoteConsoles.erase(console) ? S_OK : E_NOT_FOUND);
    return true;
}

EXPORT void GameChatManager_GetStats(int32_t* buffer)
{
    Lock g(mu);
    std::copy(stats, stats + 2 * MessageTypes, buffer);
}

EXPORT void* GameChatManager_ChatPerformanceCounters()
{
    Lock g(mu);
    if (!initialized || !(options.flags & kPerformanceCountersEnabled)) return nullptr;
    Counters* c = new Counters();
    c->sendExecution = sendTime;
    double seconds = std::chrono::duration<double>(std::chrono::steady_clock::now() - started).count();
    c->outgoingBitsPerSecond = seconds > 0 ? bytesSent * 8 / seconds : 0;
    c->incomingBitsPerSecond = seconds > 0 ? bytesReceived * 8 / seconds : 0;
    return c;
}

EXPORT void* ChatPerformanceCounters_AudioThreadExecutionTime(Counters* self) { return &self->audioThreadExecution; }
EXPORT void* ChatPerformanceCounters_AudioThreadPeriodTime(Counters* self) { return &self->audioThreadPeriod; }
EXPORT void* ChatPerformanceCounters_CaptureExecutionTime(Counters* self) { return &self->captureExecution; }
EXPORT void* ChatPerformanceCounters_IncomingPacketTime(Counters* self) { return &self->incomingPacket; }
EXPORT void* ChatPerformanceCounters_RenderExecutionTime(Counters* self) { return &self->renderExecution; }
EXPORT void* ChatPerformanceCounters_SendExecutionTime(Counters* self) { return &self->sendExecution; }
EXPORT double ChatPerformanceCounters_IncomingPacketBandwidthBitsPerSecond(Counters* self) { return self->incomingBitsPerSecond; }
EXPORT double ChatPerformanceCounters_OutgoingPacketBandwidthBitsPerSecond(Counters* self) { return self->outgoingBitsPerSecond; }
EXPORT void ChatPerformanceCounters_Dispose(void*) {}
EXPORT double ChatPerformanceTime_AverageTimeInMilliseconds(PerformanceTime* self) { return self->count ? self->total / self->count : 0; }
EXPORT double ChatPerformanceTime_MaxTimeInMilliseconds(PerformanceTime* self) { return self->max; }
EXPORT double ChatPerformanceTime_MinTimeInMilliseconds(PerformanceTime* self) { return self->min; }
EXPORT void ChatPerformanceTime_Dispose(void*) {}

LIST_ENTRIES(ChatUserList)
EXPORT void* ChatUser_GetAllChannels(ChatUser* self)
{
    Lock g(mu);
    List* l = new List();
    for (uint8_t c : self->channels) l->items.push_back(c);
    return l;
}
EXPORT uint32_t ChannelList_Length(List* self) { return self ? (uint32_t)self->items.size() : 0; }
EXPORT uint8_t ChannelList_GetAt(List* self, uint32_t idx) { return (uint8_t)self->items.at(idx); }
EXPORT void ChannelList_Dispose(void*) {}

EXPORT uint32_t ChatUser_DynamicNeededPacketCount(ChatUser*) { Lock g(mu); return (uint32_t)options.jitterBufferLowestNeededPacketCount; }
// Only local users are in chat: nothing arrives from the remote consoles.
EXPORT int32_t ChatUser_IsLocal(ChatUser*) { return 1; }
EXPORT int32_t ChatUser_IsLocalUserMuted(ChatUser* self) { Lock g(mu); return self->muted; }
EXPORT int32_t ChatUser_IsMuted(ChatUser* self) { Lock g(mu); return self->muted; }
EXPORT float ChatUser_LocalRenderTargetVolume(ChatUser* self) { Lock g(mu); return self->renderTargetVolume; }
EXPORT uint32_t ChatUser_NumberOfPendingAudioPacketsToPlay(ChatUser*) { return 0; }
EXPORT uint32_t ChatUser_ParticipantType(ChatUser* self) { Lock g(mu); return self->participantType; }
EXPORT uint32_t ChatUser_RestrictionMode(ChatUser* self) { Lock g(mu); return self->muted ? 4 : 0; }  // Muted or None
EXPORT void ChatUser_SetLocalRenderTargetVolume(ChatUser* self, float v) { Lock g(mu); self->renderTargetVolume = v; }
EXPORT void ChatUser_SetParticipantType(ChatUser* self, uint32_t v) { Lock g(mu); self->participantType = v; }
EXPORT void ChatUser_SetVolume(ChatUser* self, float v) { Lock g(mu); self->volume = v; }
EXPORT uint32_t ChatUser_TalkingMode(ChatUser*) { return 0; }  // NotTalking: there is no microphone
EXPORT int32_t ChatUser_UserId(ChatUser* self) { return self->userId; }
EXPORT float ChatUser_Volume(ChatUser* self) { Lock g(mu); return self->volume; }
EXPORT const char16_t* ChatUser_XboxUserId(ChatUser* self) { return keep(self->xuid); }
EXPORT void ChatUser_Dispose(void*) {}
