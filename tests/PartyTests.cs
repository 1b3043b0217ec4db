/*
 * Exercises the one shared party and its party chat through their async calls, each awaited with
 * Wait.For, and checks both what the calls return and the events the party raises. The constructor
 * creates the party and chat and routes five party events into one list, and Last<T> reads the
 * newest payload of a type from it, so each assertion sees the notification the preceding call
 * caused. Dispose unhooks those handlers and removes local users 41, 42 and 43, so the next test
 * starts with no local users in the party. StoredSession gives the game and match tests a session
 * reference that has already been written to the multiplayer store.
 */
using System;
using System.Collections.Generic;
using UnityAOT;
using Xunit;

namespace Multiplayer.Tests
{
    /// <summary>
    /// The console has one party, so its tests run one at a time in this class.
    /// </summary>
    public class PartyTests : IDisposable
    {
        /// <summary>
        /// Holds every party event payload in arrival order; Record and Last both lock it, so a
        /// handler and a reader never touch the list at the same time.
        /// </summary>
        readonly List<object> m_Events = new List<object>();

        public PartyTests()
        {
            // xUnit builds a new instance for each test, so the party and chat are created and the
            // handlers attached once per test, before any call is made.
            Party.Create();
            PartyChat.Create();
            // All five events share one handler, so the list mixes payload types and Last<T> sorts
            // them out by type.
            Party.OnPartyRosterChanged += Record;
            Party.OnPartyStateChanged += Record;
            Party.OnGameSessionReady += Record;
            Party.OnMatchStatusChanged += Record;
            Party.OnGamePlayersChanged += Record;
        }

        public void Dispose()
        {
            // The events are static, so unhooking stops them from holding this instance and
            // feeding it events from later tests; it comes before the removal, so cleanup's own
            // roster changes are not recorded.
            Party.OnPartyRosterChanged -= Record;
            Party.OnPartyStateChanged -= Record;
            Party.OnGameSessionReady -= Record;
            Party.OnMatchStatusChanged -= Record;
            Party.OnGamePlayersChanged -= Record;
            // Covers every user number any test here adds, even ones a given test never added; the
            // result is not checked, so cleanup carries on whatever it reports.
            Wait.For(Party.RemoveLocalUsersAsync(new[] { 41, 42, 43 }, null));
        }

        void Record(object payload)
        {
            lock (m_Events)
            {
                m_Events.Add(payload);
            }
        }

        /// <summary>
        /// Scans from the end for the newest payload of type T and returns null when none has
        /// arrived, so a member access on the result then fails the test.
        /// </summary>
        T Last<T>() where T : class
        {
            lock (m_Events)
            {
                return m_Events.FindLast(e => e is T) as T;
            }
        }

        /// <summary>
        /// The random session name means each call yields a distinct stored session, so game, other
        /// and match in the test below never collide.
        /// </summary>
        static WindowsMultiplayerSessionReference StoredSession(int userId)
        {
            ServicesMultiplayerSessionReference reference = ServicesMultiplayerSessionReference.Create(Guid.NewGuid().ToString("N"), "scid-party", "game");
            MultiplayerSession session = MultiplayerSession.Create(userId, reference);
            session.Join(null);
            Assert.True(Wait.For(MultiplayerServiceManager.WriteSessionAsync(userId, session, MultiplayerSessionWriteMode.CreateNew, null, null)).Success);
            return reference.ToWindowsMultiplayerSessionReference();
        }

        [Fact]
        public void PartyFormsFromLocalUsersAndShowsItsView()
        {
            // In these tests a local user number and its asserted user id share their last digits,
            // as 41 and "2814600000000041" here.
            Assert.True(Wait.For(Party.AddLocalUsersAsync(41, new[] { 41 }, null)).Success);
            PartyRosterChangedEventArgs roster = Last<PartyRosterChangedEventArgs>();
            Assert.Equal("2814600000000041", roster.AddedMembers[0]);
            Assert.NotNull(Last<PartyStateChangedEventArgs>());
            string partyId = Party.GetPartyId();
            Assert.False(string.IsNullOrEmpty(partyId));

            Party.SetJoinability(SessionJoinability.JoinableByFriends);
            // The invited user is not local, so it is reported among reserved members, not
            // members.
            Assert.True(Wait.For(Party.InviteToPartyAsync(41, new[] { "2814600000000099" }, null)).Success);
            Assert.Equal("2814600000000099", Last<PartyRosterChangedEventArgs>().AddedReservedMembers[0]);
            // The second local user joins through the id read above rather than through
            // AddLocalUsersAsync.
            Assert.True(Wait.For(Party.JoinPartyByIdAsync(42, partyId, null)).Success);

            PartyView view = Wait.For(Party.GetPartyViewByPartyIdAsync(41, partyId, null)).Result;
            Assert.Equal(2u, view.Members.Length);
            Assert.Equal("2814600000000042", view.Members[1].XboxUserId);
            Assert.True(view.Members[1].IsLocal);
            // Both members are local to this device, so grouping by device yields one group
            // holding both.
            Assert.Equal(1u, view.MembersGroupedByDevice.Length);
            Assert.Equal(2u, view.MembersGroupedByDevice[0].Members.Length);
            Assert.Equal("2814600000000099", view.ReservedMembers[0]);
            Assert.Equal(SessionJoinability.JoinableByFriends, view.Joinability);
            Assert.Equal(SessionJoinability.JoinableByFriends, Party.GetJoinability());
            Assert.Equal(view.Members.Length, Wait.For(Party.GetPartyViewAsyncEx(PartyFlags.PartyViewDefault, null)).Result.Members.Length);

            // Only 42 is in the party, so the result has one association listing just that one
            // queried id; 77 adds no entry.
            UserPartyAssociationList associations = Wait.For(Party.GetUserPartyAssociationsAsync(41, new[] { "2814600000000042", "2814600000000077" }, null)).Result;
            Assert.Equal(1u, associations.Length);
            Assert.Equal(partyId, associations[0].PartyId);
            Assert.Equal(1u, associations[0].QueriedXboxUserIds.Length);

            // The roster event after removal both names the removed member and carries a view that
            // holds only 41.
            Assert.True(Wait.For(Party.RemoveLocalUsersAsync(new[] { 42 }, null)).Success);
            Assert.Equal("2814600000000042", Last<PartyRosterChangedEventArgs>().RemovedMembers[0]);
            Assert.Equal(1u, Last<PartyRosterChangedEventArgs>().PartyView.Members.Length);
        }

        [Fact]
        public void UnknownPartyIdAndEmptyPartyFail()
        {
            // No local user has been added yet, so the view call itself fails with the EmptyParty
            // code.
            GetObjectAsyncOp<PartyView> empty = Wait.For(Party.GetPartyViewAsync(null));
            Assert.False(empty.Success);
            Assert.Equal((uint)PartyErrorStatus.EmptyParty, empty.ResultCode);
            Wait.For(Party.AddLocalUsersAsync(41, new[] { 41 }, null));
            // An unknown party id fails for both the view lookup and the join, even once a party
            // exists.
            Assert.False(Wait.For(Party.GetPartyViewByPartyIdAsync(41, "party-none", null)).Success);
            Assert.False(Wait.For(Party.JoinPartyByIdAsync(43, "party-none", null)).Success);
        }

        [Fact]
        public void GameAndMatchSessionsAndTheirPlayers()
        {
            Wait.For(Party.AddLocalUsersAsync(41, new[] { 41, 43 }, null));
            WindowsMultiplayerSessionReference game = StoredSession(41);
            Assert.True(Wait.For(Party.RegisterGameSessionAsync(41, game, null)).Success);
            Assert.Equal(game.SessionName, Last<GameSessionReadyEventArgs>().GameSession.SessionName);

            WindowsMultiplayerSessionReference other = StoredSession(41);
            // The compare form replaces the game session only when the current one equals the
            // third argument: passing other fails since game is registered, passing game succeeds
            // and other becomes the party's game session.
            Assert.False(Wait.For(Party.RegisterGameSessionCompareAsync(41, other, other, null)).Success);
            Assert.True(Wait.For(Party.RegisterGameSessionCompareAsync(41, other, game, null)).Success);
            Assert.Equal(other.SessionName, Wait.For(Party.GetPartyViewAsync(null)).Result.GameSession.SessionName);

            WindowsMultiplayerSessionReference match = StoredSession(41);
            Assert.True(Wait.For(Party.RegisterMatchSessionAsync(41, match, null)).Success);
            // Registering a match session first reports None; the two tickets below move it to
            // Searching and then Found.
            Assert.Equal(MatchStatus.None, Last<MatchStatusChangedEventArgs>().GetMatchStatus);
            Assert.False(Wait.For(Party.RegisterMatchSessionCompareAsync(41, other, other, null)).Success);
            // A random hopper keeps these two tickets from being matched with tickets placed
            // anywhere else.
            string hopper = "drv-" + Guid.NewGuid().ToString("N");
            Wait.For(MatchmakingServiceManager.CreateMatchTicketAsync(41, match.ToServicesMultiplayerSessionReference(), "scid-party", hopper, TimeSpan.FromMinutes(5).Ticks, PreserveSessionMode.Always, "{}", null));
            Assert.Equal(MatchStatus.Searching, Last<MatchStatusChangedEventArgs>().GetMatchStatus);
            // A second ticket on the same hopper, from the other local user, is what turns the
            // status to Found.
            Wait.For(MatchmakingServiceManager.CreateMatchTicketAsync(43, StoredSession(43).ToServicesMultiplayerSessionReference(), "scid-party", hopper, TimeSpan.FromMinutes(5).Ticks, PreserveSessionMode.Always, "{}", null));
            Assert.Equal(MatchStatus.Found, Last<MatchStatusChangedEventArgs>().GetMatchStatus);

            Assert.True(Wait.For(Party.InviteToPartyAsync(41, new[] { "2814600000000098" }, null)).Success);
            // Pulling reserved players reports the invited user 98 as an available game player.
            Assert.True(Wait.For(Party.PullReservedPlayersAsync(41, other, null)).Success);
            Assert.Equal("2814600000000098", Last<GamePlayersChangedEventArgs>().AvailablePlayers[0].XboxUserId);
            Assert.True(Wait.For(Party.PullInactivePlayersAsync(41, other, null)).Success);
            GamePlayerList players = Wait.For(Party.GetAvailableGamePlayersAsync(41, null)).Result;
            // The two players are the invited 98 first and the local 43 second; the calling user
            // 41 is not among them.
            Assert.Equal(2u, players.Length);
            Assert.Equal("2814600000000043", players[1].XboxUserId);
            Assert.True(players[1].PartyJoinTime > DateTime.UtcNow.AddMinutes(-1));
            Assert.True(players[0].LastInvitedTime > DateTime.UtcNow.AddMinutes(-1));
            Assert.Equal(2u, Wait.For(Party.GetAvailableGamePlayersGroupedByDeviceAsync(41, null)).Result[0].Players.Length);

            // game is no longer the current game session, so disassociating it fails, while
            // disassociating other succeeds and clears GameSession.
            Assert.False(Wait.For(Party.DisassociateGameSessionAsync(41, game, null)).Success);
            Assert.True(Wait.For(Party.DisassociateGameSessionAsync(41, other, null)).Success);
            Assert.Null(Wait.For(Party.GetPartyViewAsync(null)).Result.GameSession);
            Assert.True(Wait.For(Party.SwitchPartyTitleAsync(41, null)).Success);
            // User 42 was never added in this test, so switching the title for it is refused with
            // PartyActionRestricted.
            Assert.Equal((uint)PartyErrorStatus.PartyActionRestricted, Wait.For(Party.SwitchPartyTitleAsync(42, null)).ResultCode);
            Assert.False(Wait.For(Party.GetPartyViewAsync(null)).Result.IsPartyInAnotherTitle);

            PartyConfigPlugin.PartyConfig_SetSuppressGameSessionReadyToast(true);
            PartyConfigPlugin.PartyConfig_SetSuppressGameSessionReadyToastMode(SuppressGameSessionReadyToastMode.Always);
            Assert.True(PartyConfigPlugin.PartyConfig_GetSuppressGameSessionReadyToast());
            Assert.Equal(SuppressGameSessionReadyToastMode.Always, PartyConfigPlugin.PartyConfig_GetSuppressGameSessionReadyToastMode());
        }

        [Fact]
        public void PartyChatFollowsTheRosterAndEventsSurviveCollection()
        {
            // The handlers are kept in locals so the same delegate instances can be unsubscribed
            // in the finally block.
            List<bool> active = new List<bool>();
            List<bool> suppressed = new List<bool>();
            PartyChatView changedView = null;
            PartyChat.OnIsPartyChatActiveChangedDelegate onActive = v => { lock (active) active.Add(v); };
            PartyChat.OnIsPartyChatSuppressedChangedDelegate onSuppressed = v => { lock (suppressed) suppressed.Add(v); };
            PartyChat.OnPartyChatViewChangedDelegate onView = v => changedView = v;
            PartyChat.OnIsPartyChatActiveChanged += onActive;
            PartyChat.OnIsPartyChatSuppressedChanged += onSuppressed;
            PartyChat.OnPartyChatViewChanged += onView;
            try
            {
                // Forces a full collection and finalizer pass after subscribing and before any
                // event fires, so the Wait.Until calls below show the handlers still receive
                // events afterward.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Wait.For(Party.AddLocalUsersAsync(41, new[] { 41 }, null));
                // With one member the chat is inactive; adding the second member makes it active.
                Assert.False(PartyChat.IsPartyChatActive());
                Wait.For(Party.AddLocalUsersAsync(42, new[] { 42 }, null));
                Assert.Equal("2814600000000042", Last<PartyRosterChangedEventArgs>().AddedMembers[0]);
                Assert.True(PartyChat.IsPartyChatActive());
                // The active change arrives asynchronously, so this polls until exactly one event,
                // true, has been recorded.
                Wait.Until(() => { lock (active) return active.Count == 1 && active[0]; });
                Assert.Equal(2u, changedView.Members.Length);

                PartyChatView view = Wait.For(PartyChat.GetPartyChatViewAsync(null)).Result;
                Assert.Equal("2814600000000041", view.Members[0].XboxUserId);
                Assert.True(view.Members[0].IsLocal);

                // Setting true twice and then false yields only [true, false], so repeating an
                // unchanged value raises no event.
                PartyChat.SetIsPartyChatSuppressed(true);
                PartyChat.SetIsPartyChatSuppressed(true);
                Assert.True(PartyChat.GetIsPartyChatSuppressed());
                PartyChat.SetIsPartyChatSuppressed(false);
                Wait.Until(() => { lock (suppressed) return suppressed.Count == 2; });
                Assert.Equal(new[] { true, false }, suppressed);

                // Removing 42 leaves one member, so a second active event, false, is expected.
                Wait.For(Party.RemoveLocalUsersAsync(new[] { 42 }, null));
                Wait.Until(() => { lock (active) return active.Count == 2 && !active[1]; });
            }
            finally
            {
                // Runs even when an assertion throws, so the static chat events stop calling into
                // a finished test's locals.
                PartyChat.OnIsPartyChatActiveChanged -= onActive;
                PartyChat.OnIsPartyChatSuppressedChanged -= onSuppressed;
                PartyChat.OnPartyChatViewChanged -= onView;
            }
        }
    }
}
