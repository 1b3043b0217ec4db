/*
 * Exercises MatchmakingServiceManager end to end. TicketSession stores a lobby session with its
 * user joined, and Ticket files a match ticket for that session with PreserveSessionMode.Always
 * and a skill attribute equal to the user id. One test matches two tickets in one hopper into a
 * shared target session. The other lets a ticket expire, deletes it, and tries to file a ticket
 * for a session that was never stored. Each SCID gets a fresh GUID, so hopper counts start from
 * empty.
 */
using System;
using System.Threading;
using UnityAOT;
using Xunit;

namespace Multiplayer.Tests
{
    public class MatchmakingTests
    {
        static ServicesMultiplayerSessionReference TicketSession(int userId, string scid)
        {
            ServicesMultiplayerSessionReference reference = ServicesMultiplayerSessionReference.Create(Guid.NewGuid().ToString("N"), scid, "lobby");
            MultiplayerSession session = MultiplayerSession.Create(userId, reference);
            session.Join(null);
            Assert.True(Wait.For(MultiplayerServiceManager.WriteSessionAsync(userId, session, MultiplayerSessionWriteMode.CreateNew, null, null)).Success);
            return reference;
        }

        /// <summary>
        /// timeout is in TimeSpan ticks; for user 31 the attributes are {"skill":31}.
        /// </summary>
        static CreateMatchTicketResponse Ticket(int userId, ServicesMultiplayerSessionReference session, string scid, string hopper, long timeout)
        {
            GetObjectAsyncOp<CreateMatchTicketResponse> op = Wait.For(MatchmakingServiceManager.CreateMatchTicketAsync(userId, session, scid, hopper, timeout, PreserveSessionMode.Always, "{\"skill\":" + userId + "}", null));
            Assert.True(op.Success);
            return op.Result;
        }

        [Fact]
        public void TwoTicketsMatchIntoATargetSession()
        {
            string scid = "scid-" + Guid.NewGuid().ToString("N");
            ServicesMultiplayerSessionReference first = TicketSession(31, scid);
            // Five minutes, so the ticket stays searching while the test runs.
            CreateMatchTicketResponse ticket = Ticket(31, first, scid, "quick", TimeSpan.FromMinutes(5).Ticks);

            HopperStatisticsResponse statistics = Wait.For(MatchmakingServiceManager.GetHopperStatisticsAsync(31, scid, "quick", null)).Result;
            Assert.Equal("quick", statistics.HopperName);
            // Only the first ticket is waiting so far.
            Assert.Equal(1u, statistics.PlayersWaitingToMatch);
            MatchTicketDetailsResponse waiting = Wait.For(MatchmakingServiceManager.GetMatchTicketDetailsAsync(31, scid, "quick", ticket.MatchTicketId, null)).Result;
            Assert.Equal(TicketStatus.Searching, waiting.MatchStatus);
            Assert.Equal("{\"skill\":31}", waiting.TicketAttributes);
            Assert.Equal(PreserveSessionMode.Always, waiting.PreserveSession);
            Assert.Equal(first, waiting.TicketSession);
            // The pause makes the first ticket wait at least 20 ms, which is checked against
            // EstimatedWaitTime in ticks below.
            Thread.Sleep(20);

            ServicesMultiplayerSessionReference second = TicketSession(32, scid);
            // A second ticket in the same hopper completes the match.
            CreateMatchTicketResponse other = Ticket(32, second, scid, "quick", TimeSpan.FromMinutes(5).Ticks);
            Assert.NotEqual(ticket.MatchTicketId, other.MatchTicketId);

            MatchTicketDetailsResponse found = Wait.For(MatchmakingServiceManager.GetMatchTicketDetailsAsync(31, scid, "quick", ticket.MatchTicketId, null)).Result;
            Assert.Equal(TicketStatus.Found, found.MatchStatus);
            Assert.True(found.EstimatedWaitTime >= TimeSpan.FromMilliseconds(20).Ticks);
            // Both tickets point at the same target session, which holds both users as members.
            Assert.Equal(found.TargetSession, Wait.For(MatchmakingServiceManager.GetMatchTicketDetailsAsync(32, scid, "quick", other.MatchTicketId, null)).Result.TargetSession);

            MultiplayerSession target = Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(31, found.TargetSession, null)).Result;
            Assert.Equal(2u, target.Members.Length);
            MultiplayerSession ticketSession = Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(31, first, null)).Result;
            // The ticket's own session records the match and its target, and the hopper is empty
            // again afterwards.
            Assert.Equal(MatchmakingStatus.Found, ticketSession.MatchmakingServer.Status);
            Assert.Equal(found.TargetSession, ticketSession.MatchmakingServer.TargetSessionRef);
            Assert.Equal(0u, Wait.For(MatchmakingServiceManager.GetHopperStatisticsAsync(31, scid, "quick", null)).Result.PlayersWaitingToMatch);
        }

        [Fact]
        public void ExpiredAndDeletedTickets()
        {
            string scid = "scid-" + Guid.NewGuid().ToString("N");
            // A timeout of 0 and a short pause give an expired ticket that has no target session.
            CreateMatchTicketResponse ticket = Ticket(33, TicketSession(33, scid), scid, "slow", 0);
            Thread.Sleep(5);
            MatchTicketDetailsResponse details = Wait.For(MatchmakingServiceManager.GetMatchTicketDetailsAsync(33, scid, "slow", ticket.MatchTicketId, null)).Result;
            Assert.Equal(TicketStatus.Expired, details.MatchStatus);
            Assert.Null(details.TargetSession);

            // Deleting removes the ticket: asking for its details then fails, and so does a second
            // delete.
            Assert.True(Wait.For(MatchmakingServiceManager.DeleteMatchTicketAsync(33, scid, "slow", ticket.MatchTicketId, null)).Success);
            Assert.False(Wait.For(MatchmakingServiceManager.GetMatchTicketDetailsAsync(33, scid, "slow", ticket.MatchTicketId, null)).Success);
            Assert.False(Wait.For(MatchmakingServiceManager.DeleteMatchTicketAsync(33, scid, "slow", ticket.MatchTicketId, null)).Success);

            ServicesMultiplayerSessionReference unknown = ServicesMultiplayerSessionReference.Create("none", scid, "lobby");
            // A ticket for a session that was never stored is refused.
            Assert.False(Wait.For(MatchmakingServiceManager.CreateMatchTicketAsync(33, unknown, scid, "slow", 100, PreserveSessionMode.Never, "{}", null)).Success);
        }
    }
}
