/*
 * Runs activity, invite and real-time change scenarios against MultiplayerServiceManager and
 * RTAMultiplayerManager, blocking on each async call with Wait.For and polling callback results
 * with Wait.Until. Stored writes a session with CreateNew so that activity and invite calls have a
 * stored session to point at, while SubscribedSession and Update do the same for change events. In
 * these tests each successful write moves the session's change number up by one. User ids are
 * small ints, and the matching Xbox user id string is that int added to a fixed base.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;
using Xunit;

namespace Multiplayer.Tests
{
    public class ActivityTests
    {
        /// <summary>
        /// Creates a session under a fresh GUID name with userId joined and a reservation for each
        /// other id, then writes it with CreateNew and returns its reference; the test fails here
        /// if the write does.
        /// </summary>
        static ServicesMultiplayerSessionReference Stored(int userId, string scid, params int[] others)
        {
            ServicesMultiplayerSessionReference reference = ServicesMultiplayerSessionReference.Create(Guid.NewGuid().ToString("N"), scid, "tmpl");
            MultiplayerSession session = MultiplayerSession.Create(userId, reference);
            session.Join(null);
            foreach (int other in others)
            {
                // Reservations take the Xbox user id string: other 12 gives "2814600000000012".
                session.AddMemberReservation((2814600000000000 + other).ToString(), null);
            }
            Assert.True(Wait.For(MultiplayerServiceManager.WriteSessionAsync(userId, session, MultiplayerSessionWriteMode.CreateNew, null, null)).Success);
            return reference;
        }

        [Fact]
        public void ActivitiesFollowTheSessionsTheyPointAt()
        {
            string scid = "scid-" + Guid.NewGuid().ToString("N");
            ServicesMultiplayerSessionReference reference = Stored(11, scid, 12);
            Assert.True(Wait.For(MultiplayerServiceManager.SetActivityAsync(11, reference, null)).Success);

            // Both ids are asked for, but only user 11 set an activity, so one entry comes back;
            // its member count of 1 shows that the reservation for 12 is not counted as a member.
            MultiplayerActivityDetailsList mine = Wait.For(MultiplayerServiceManager.GetActivitiesForUsersAsync(11, scid, new[] { "2814600000000011", "2814600000000012" }, null)).Result;
            Assert.Equal(1u, mine.Length);
            Assert.Equal("2814600000000011", mine[0].OwnerXboxUserId);
            Assert.Equal(reference, mine[0].SessionReference);
            Assert.Equal(1u, mine[0].MembersCount);
            Assert.Equal(100u, mine[0].MaxMembersCount);

            // User 12 reads the People group of its own Xbox user id and finds the same activity
            // under the same handle.
            MultiplayerActivityDetailsList group = Wait.For(MultiplayerServiceManager.GetActivitiesForSocialGroupAsync(12, scid, "2814600000000012", SocialGroupType.People, null)).Result;
            Assert.Equal(1u, group.Length);
            Assert.Equal(mine[0].HandleId, group[0].HandleId);

            GetObjectAsyncOp<MultiplayerSession> byHandle = Wait.For(MultiplayerServiceManager.GetCurrentSessionByHandleAsync(12, mine[0].HandleId, null));
            Assert.Equal(reference, byHandle.Result.SessionReference);

            Assert.True(Wait.For(MultiplayerServiceManager.ClearActivityAsync(11, scid, null)).Success);
            Assert.Equal(0u, Wait.For(MultiplayerServiceManager.GetActivitiesForUsersAsync(11, scid, new[] { "2814600000000011" }, null)).Result.Length);
        }

        [Fact]
        public void InvitesGiveAHandlePerInviteeForStoredSessionsOnly()
        {
            ServicesMultiplayerSessionReference reference = Stored(13, "scid-invites");
            // Two invitees give two distinct handles, and the second one resolves to the stored
            // session when read by user 14.
            InvitationHandleIdList invites = Wait.For(MultiplayerServiceManager.SendInvitesAsync(13, reference, new[] { "2814600000000014", "2814600000000015" }, 7, "ctx", null)).Result;
            Assert.Equal(2u, invites.Length);
            Assert.NotEqual(invites[0], invites[1]);
            Assert.Equal(reference, Wait.For(MultiplayerServiceManager.GetCurrentSessionByHandleAsync(14, invites[1], null)).Result.SessionReference);
            Assert.True(Wait.For(MultiplayerServiceManager.ShowSendGameInvitesAsync(13, reference.ToWindowsMultiplayerSessionReference(), "text", "ctx", null)).Success);

            // A reference that was never written makes every call needing a stored session fail,
            // as does a handle that was never issued.
            ServicesMultiplayerSessionReference unknown = ServicesMultiplayerSessionReference.Create("nothing", "scid-invites", "tmpl");
            Assert.False(Wait.For(MultiplayerServiceManager.SendInvitesAsync(13, unknown, new[] { "2814600000000014" }, 7, "ctx", null)).Success);
            Assert.False(Wait.For(MultiplayerServiceManager.ShowSendGameInvitesAsync(13, unknown.ToWindowsMultiplayerSessionReference(), "text", "ctx", null)).Success);
            Assert.False(Wait.For(MultiplayerServiceManager.SetActivityAsync(13, unknown, null)).Success);
            Assert.False(Wait.For(MultiplayerServiceManager.GetCurrentSessionByHandleAsync(13, "no-such-handle", null)).Success);
        }
    }

    public class RealTimeTests
    {
        /// <summary>
        /// Native hook that drops the given user's subscriptions, which raises the
        /// lost-subscription callback.
        /// </summary>
        [DllImport("Multiplayer")]
        static extern void RTAMultiplayer_LoseSubscriptions(int userId);

        /// <summary>
        /// Writes a new session with an Everything subscription for userId and returns the stored
        /// copy, whose change number is 1.
        /// </summary>
        static MultiplayerSession SubscribedSession(int userId)
        {
            MultiplayerSession session = MultiplayerSession.Create(userId, ServicesMultiplayerSessionReference.Create(Guid.NewGuid().ToString("N"), "scid-rta", "tmpl"));
            session.Join(null);
            session.SetSessionChangeSubscription(MultiplayerSessionChangeTypes.Everything);
            return Wait.For(MultiplayerServiceManager.WriteSessionAsync(userId, session, MultiplayerSessionWriteMode.CreateNew, null, null)).Result;
        }

        static MultiplayerSession Update(int userId, MultiplayerSession session)
        {
            // A fresh tick value makes every update a custom property change, which
            // CustomPropertyChange subscribers are expected to hear.
            session.SetSessionCustomPropertyJson("tick", DateTime.UtcNow.Ticks.ToString());
            GetObjectAsyncOp<MultiplayerSession> write = Wait.For(MultiplayerServiceManager.WriteSessionAsync(userId, session, MultiplayerSessionWriteMode.UpdateExisting, null, null));
            Assert.True(write.Success);
            return write.Result;
        }

        [Fact]
        public void SessionChangesReachRegisteredCallbacksUntilDeregistered()
        {
            RealTimeActivityMultiplayerSessionChangeEventArgs seen = null;
            RTAMultiplayerManager.OnMultiplayerSessionChangedCallback changed = (hr, user, args) => seen = args;
            RTAMultiplayerManager.RegisterMultiplayerSessionChangedCallback(21, changed);
            MultiplayerSession session = SubscribedSession(21);
            Update(21, session);
            // SubscribedSession leaves change number 1, and the update makes it 2.
            Wait.Until(() => seen != null && seen.ChangeNumber == 2);
            Assert.Equal(session.SessionReference, seen.SessionReference);
            Assert.Equal(session.Branch, seen.Branch);

            // After deregistering, the next update must not reach the callback; one more completed
            // call comes before the check, so an event from the update would already have been
            // delivered.
            RTAMultiplayerManager.DeregisterMultiplayerSessionChangedCallback(21, changed);
            seen = null;
            Update(21, session);
            Assert.True(Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(21, session.SessionReference, null)).Success);
            Assert.Null(seen);
        }

        [Fact]
        public void EachUserHearsOnlyTheChangesItSubscribedTo()
        {
            int[] users = { 23, 24, 25 };
            // Per-user subscriptions: 23 hears everything, 24 only member list and custom property
            // changes, and 25 only host device token changes.
            MultiplayerSessionChangeTypes[] types = { MultiplayerSessionChangeTypes.Everything, MultiplayerSessionChangeTypes.MemberListChange | MultiplayerSessionChangeTypes.CustomPropertyChange, MultiplayerSessionChangeTypes.HostDeviceTokenChange };
            ulong[] heard = new ulong[3];
            MultiplayerSession session = SubscribedSession(23);
            for (int i = 0; i < 3; i++)
            {
                int index = i;
                // index copies i so that each lambda writes its own slot rather than the loop's
                // final value.
                RTAMultiplayerManager.RegisterMultiplayerSessionChangedCallback(users[i], (hr, user, args) => heard[index] = args.ChangeNumber);
                // Each user writes its own subscription through a fresh session object for the
                // same reference; these three writes take the change number from 1 to 4.
                MultiplayerSession copy = MultiplayerSession.Create(users[i], session.SessionReference);
                copy.SetSessionChangeSubscription(types[i]);
                Wait.For(MultiplayerServiceManager.WriteSessionAsync(users[i], copy, MultiplayerSessionWriteMode.UpdateExisting, null, null));
            }
            // Read as user 24, the session reports that user's own subscription, not the creator's
            // Everything.
            MultiplayerSession read = Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(24, session.SessionReference, null)).Result;
            Assert.Equal(types[1], read.SubscribedChangeTypes);

            // Change 5 is a custom property update, so 23 and 24 hear it, while 25, subscribed
            // only to host device token changes, does not.
            Assert.Equal(5ul, Update(23, read).ChangeNumber);
            Wait.Until(() => heard[0] == 5 && heard[1] == 5);
            // A rewrite with a fresh session object for user 23; the test expects no user to hear
            // anything from it.
            Wait.For(MultiplayerServiceManager.WriteSessionAsync(23, MultiplayerSession.Create(23, session.SessionReference), MultiplayerSessionWriteMode.UpdateExisting, null, null));
            // One completion more, so that any event of the rewrite above would have been raised.
            Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(23, session.SessionReference, null));
            Assert.Equal(new ulong[] { 5, 5, 0 }, heard);
        }

        [Fact]
        public void AfterSubscriptionsAreLostOnlyANewSubscriptionBringsChanges()
        {
            int lost = 0;
            ulong lastChange = 0;
            RTAMultiplayerManager.OnMultiplayerSessionChangedCallback changed = (hr, user, args) => lastChange = args.ChangeNumber;
            // Teardown before any registration does nothing.
            RTAMultiplayerManager.DeregisterMultiplayerSessionChangedCallback(22, changed);
            RTAMultiplayerManager.DeregisterForAllEvents();
            // Registers the change callback and a lost-subscription callback for user 22 in one
            // call.
            RTAMultiplayerManager.RegisterBothCallbacks(22, changed, (hr, user, args) => lost++);
            MultiplayerSession session = SubscribedSession(22);
            // Dropping the subscription raises the lost callback once, and the stored session then
            // shows no subscribed change types.
            RTAMultiplayer_LoseSubscriptions(22);
            Wait.Until(() => lost == 1);
            // The helper enables the events again after the handlers, on the same thread as the
            // completion below.
            MultiplayerSession read = Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(22, session.SessionReference, null)).Result;
            Assert.Equal(MultiplayerSessionChangeTypes.None, read.SubscribedChangeTypes);
            // Reset so that only an event from the next update could set it; with no subscription,
            // change 2 must not arrive.
            lastChange = 0;
            Update(22, read);
            Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(22, session.SessionReference, null));
            Assert.Equal(0ul, lastChange);

            // Subscribing again in the same write as the update brings events back, so change 3
            // reaches the callback.
            read.SetSessionChangeSubscription(MultiplayerSessionChangeTypes.Everything);
            Update(22, read);
            Wait.Until(() => lastChange == 3);
        }
    }
}
