/*
 * Drives GameChatManager through local users, channels, muting, reputation and packet statistics.
 * xUnit builds a new instance for each test, so the constructor starts chat with auto-mute on
 * before every test and Dispose shuts it down afterwards. Tests that need other options shut down
 * and call Start again themselves. User ids map to Xbox user id strings by adding a fixed base,
 * and User looks a chat user up by id in a freshly fetched list.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using Xunit;

namespace Multiplayer.Tests
{
    /// <summary>
    /// Game chat is one per console, so its tests run one at a time in this class.
    /// </summary>
    public class GameChatTests : IDisposable
    {
        /// <summary>
        /// The C library's setenv, where overwrite 1 replaces any value already set; used here to
        /// name a user that the reputation check treats as bad.
        /// </summary>
        [DllImport("libc", EntryPoint = "setenv")]
        static extern int SetNativeEnvironment(string name, string value, int overwrite);

        public GameChatTests()
        {
            Start(true);
        }

        static void Start(bool autoMuteBadReputationUsers)
        {
            GameChatOptions options = new GameChatOptions();
            // SetDefaults runs first so that only the fields set below differ from the defaults;
            // the jitter buffer count of 3 is what DynamicNeededPacketCount reports later.
            options.SetDefaults();
            options.PerformanceCountersEnabled = true;
            options.JitterBufferLowestNeededPacketCount = 3;
            options.AutoMuteBadReputationUsers = autoMuteBadReputationUsers;
            GameChatManager.InitializeGameChat(ref options);
        }

        public void Dispose()
        {
            GameChatManager.Shutdown();
        }

        /// <summary>
        /// Returns null when the id is not in chat, which the removal checks rely on.
        /// </summary>
        static ChatUser User(int userId)
        {
            ChatUserList users = GameChatManager.GetChatUsers();
            for (int i = 0; i < users.Length; i++)
            {
                if (users[i].UserId == userId)
                {
                    return users[i];
                }
            }
            return null;
        }

        [Fact]
        public void LocalUsersChatInChannelsUntilShutdown()
        {
            Assert.True(GameChatManager.IsInitialized);
            // No mic focus until a local user is in chat; adding users gives it.
            Assert.False(GameChatManager.HasMicFocus);
            Assert.True(Wait.For(GameChatManager.AddLocalUserToChatChannelAsync(1, 51, null)).Success);
            // User 51 now sits in channels 1 and 2, so it lists two channels with channel 1 first;
            // user 52 is only in channel 2.
            Assert.True(Wait.For(GameChatManager.AddLocalUsersToChatChannelAsync(2, new[] { 51, 52 }, null)).Success);
            Assert.True(GameChatManager.HasMicFocus);

            ChatUser user = User(51);
            Assert.Equal("2814600000000051", user.XboxUserId);
            Assert.True(user.IsLocal);
            Assert.Equal(2u, user.GetAllChannels().Length);
            Assert.Equal(1, user.GetAllChannels()[0]);
            Assert.Equal(3u, user.DynamicNeededPacketCount);
            // Setters write through to the native user, so a fresh lookup reads back the new
            // values.
            user.Volume = 0.5f;
            user.LocalRenderTargetVolume = 0.25f;
            user.ParticipantType = ChatParticipantTypes.Listener;
            Assert.Equal(0.5f, User(51).Volume);
            Assert.Equal(0.25f, User(51).LocalRenderTargetVolume);
            Assert.Equal(ChatParticipantTypes.Listener, User(51).ParticipantType);

            GameChatManager.MuteAllUsersFromAllChannels();
            Assert.True(User(52).IsMuted);
            Assert.Equal(ChatRestriction.Muted, User(52).RestrictionMode);
            GameChatManager.UnmuteAllUsersFromAllChannels();
            Assert.False(User(52).IsMuted);

            // Leaving its only channel removes user 52 from chat altogether, so a second removal
            // fails.
            Assert.True(Wait.For(GameChatManager.RemoveLocalUserFromChatChannelAsync(2, 52, null)).Success);
            Assert.Null(User(52));
            Assert.False(Wait.For(GameChatManager.RemoveLocalUserFromChatChannelAsync(2, 52, null)).Success);

            ChatPerformanceCounters counters = GameChatManager.ChatPerformanceCounters;
            Assert.NotNull(counters);
            Assert.True(counters.SendExecutionTime.MaxTimeInMilliseconds >= counters.SendExecutionTime.MinTimeInMilliseconds);

            // Close ends chat: users are gone and adding fails until chat is started again.
            // Dispose still calls Shutdown afterwards.
            GameChatManager.Close();
            Assert.False(GameChatManager.IsInitialized);
            Assert.Null(GameChatManager.GetChatUsers());
            Assert.False(Wait.For(GameChatManager.AddLocalUserToChatChannelAsync(1, 51, null)).Success);
        }

        [Fact]
        public void NullUserArrayMeansEveryLocalUserInChat()
        {
            Wait.For(GameChatManager.AddLocalUsersToChatChannelAsync(1, new[] { 53, 54 }, null));
            // A null array puts every local user already in chat, here 53 and 54, into channel 4
            // as well.
            Assert.True(Wait.For(GameChatManager.AddLocalUsersToChatChannelAsync(4, null, null)).Success);
            Assert.Equal(2u, User(53).GetAllChannels().Length);
            Assert.Equal(2u, User(54).GetAllChannels().Length);
        }

        [Fact]
        public void MuteToggleAndReputation()
        {
            // Set before the users join, so with auto-mute on from the constructor, user 56 enters
            // chat muted.
            SetNativeEnvironment("MULTIPLAYER_STUB_BAD_REPUTATION", "2814600000000056", 1);
            Wait.For(GameChatManager.AddLocalUsersToChatChannelAsync(0, new[] { 55, 56 }, null));
            Assert.True(User(56).IsMuted);
            // The toggle returns the new mute state.
            Assert.True(GameChatManager.ToggleChatUserMuteState(User(55)));
            Assert.True(User(55).IsMuted);
            Assert.False(GameChatManager.ToggleChatUserMuteState(User(55)));
            Assert.False(User(55).IsMuted);

            // User 55 has no bad reputation, so the call succeeds but leaves it unmuted.
            Assert.True(Wait.For(GameChatManager.MuteUserIfReputationIsBadAsync(User(55), null)).Success);
            Assert.False(User(55).IsMuted);

            GameChatManager.Shutdown();
            // Restarted with auto-mute off, user 56 joins unmuted, and only the explicit
            // reputation call mutes it.
            Start(false);
            Wait.For(GameChatManager.AddLocalUsersToChatChannelAsync(0, new[] { 56 }, null));
            Assert.False(User(56).IsMuted);
            Assert.True(Wait.For(GameChatManager.MuteUserIfReputationIsBadAsync(User(56), null)).Success);
            Assert.True(User(56).IsMuted);
        }

        [Fact]
        public void StatisticsCountMessagesToRemoteConsoles()
        {
            GameChatManager.RefreshStatistics();
            // Counts are compared against these baselines rather than assumed to start at zero.
            int added = GameChatManager.GetStatistic(ChatPacketType.OutgoingPacket, ChatMessageType.UserAddedMessage);
            int removed = GameChatManager.GetStatistic(ChatPacketType.OutgoingPacket, ChatMessageType.UserRemovedMessage);
            // Opaque handles naming two remote consoles.
            IntPtr first = new IntPtr(0x1001), second = new IntPtr(0x1002);
            GameChatManager.HandleNewRemoteConsole(first);
            GameChatManager.HandleNewRemoteConsole(second);
            Wait.For(GameChatManager.AddLocalUsersToChatChannelAsync(0, new[] { 57, 58 }, null));
            Wait.For(GameChatManager.RemoveLocalUserFromChatChannelAsync(0, 57, null));
            Assert.True(Wait.For(GameChatManager.RemoveRemoteConsoleAsync(second, null)).Success);
            Assert.False(Wait.For(GameChatManager.RemoveRemoteConsoleAsync(second, null)).Success);
            Wait.For(GameChatManager.RemoveLocalUserFromChatChannelAsync(0, 58, null));

            GameChatManager.RefreshStatistics();
            // Each add or remove message goes once to each remote console: 2 users added with 2
            // consoles give 4; user 57 removed with 2 consoles, plus user 58 removed after only
            // one console is left, give 3.
            Assert.Equal(added + 4, GameChatManager.GetStatistic(ChatPacketType.OutgoingPacket, ChatMessageType.UserAddedMessage));
            Assert.Equal(removed + 3, GameChatManager.GetStatistic(ChatPacketType.OutgoingPacket, ChatMessageType.UserRemovedMessage));
            Assert.Equal(0, GameChatManager.GetStatistic(ChatPacketType.IncomingPacket, ChatMessageType.UserAddedMessage));
            Assert.True(GameChatManager.ChatPerformanceCounters.OutgoingPacketBandwidthBitsPerSecond > 0);

            GameChatManager.Shutdown();
            Start(true);
            // Shutdown resets the counters, and the restarted chat knows no remote console, so
            // adding user 59 sends nothing and removing the first console fails.
            Assert.Equal(0, GameChatManager.ChatPerformanceCounters.OutgoingPacketBandwidthBitsPerSecond);
            Wait.For(GameChatManager.AddLocalUsersToChatChannelAsync(0, new[] { 59 }, null));
            GameChatManager.RefreshStatistics();
            Assert.Equal(0, GameChatManager.GetStatistic(ChatPacketType.OutgoingPacket, ChatMessageType.UserAddedMessage));
            Assert.False(Wait.For(GameChatManager.RemoveRemoteConsoleAsync(first, null)).Success);
        }
    }
}
