/*
 * Tests the multiplayer session object built in memory and its round trip through
 * MultiplayerServiceManager's write, read and query calls. NewReference gives each session a fresh
 * random name, and Write awaits WriteSessionAsync, fails the test with the hex result code when it
 * does not succeed, and returns the session as the store returned it. Tests then read sessions
 * back as other users or compare copies to check change numbers, how an update keeps stored
 * values, which write modes fail and how query filters narrow results. One test checks that an
 * unawaited write still completes after a forced garbage collection.
 */
using System;
using UnityAOT;
using UnityPlugin;
using Xunit;

namespace Multiplayer.Tests
{
    public class SessionTests
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes; the scid parameter lets the query
        /// test put its sessions under a scid of its own.
        /// </summary>
        static ServicesMultiplayerSessionReference NewReference(string scid = "scid-sessions")
        {
            return ServicesMultiplayerSessionReference.Create(Guid.NewGuid().ToString("N"), scid, "tmpl");
        }

        /// <summary>
        /// Returns the stored session rather than the argument, so callers read ChangeNumber and
        /// ETag from the result.
        /// </summary>
        static MultiplayerSession Write(int userId, MultiplayerSession session, MultiplayerSessionWriteMode mode)
        {
            GetObjectAsyncOp<MultiplayerSession> op = Wait.For(MultiplayerServiceManager.WriteSessionAsync(userId, session, mode, null, null));
            Assert.True(op.Success, "write failed: " + op.ResultCode.ToString("X"));
            return op.Result;
        }

        [Fact]
        public void SessionBuiltLocallyReadsBackEverySetting()
        {
            // Nothing in this test is written to the store, so every assertion below reads only
            // this local object.
            MultiplayerSession session = MultiplayerSession.CreateAs(1, NewReference(), 8, true, MultiplayerSessionVisibility.Open, new[] { "2814600000000002" }, "{\"mode\":1}");
            // The member constants passed here come back later as MemberCustomConstantsJson.
            MultiplayerSessionMember me = session.JoinEx("{\"team\":2}", true);
            session.AddMemberReservation("2814600000000003", "{}");
            // Property values are raw JSON, so the string dust needs its own quotes; setting the
            // property yields {"map":"dust"}.
            session.SetSessionCustomPropertyJson("map", "\"dust\"");
            session.SetCurrentUserMemberCustomPropertyJson("ready", "true");
            // The asserts below read the second value, 20, as MemberInactiveTimeout and the
            // fourth, 40, as SessionEmptyTimeout.
            session.SetTimeouts(10, 20, 30, 40);
            // The 200 here is read back as BandwidthUpMinimumInKilobitsPerSecond and the metric as
            // HostSelectionMetric.
            session.SetPeerToHostRequirements(50, 100, 200, MultiplayMetrics.Latency);
            session.SetPeerToPeerRequirements(60, 300);
            // The last argument, 2, is read back as MembersNeededToStart.
            session.SetManagedInitialization(1000, 2000, 3000, true, 2);
            // The asserts read latency and bandwidth up as enabled and custom metrics as not.
            session.SetQualityOfServiceConnectivityMetrics(true, false, true, false);
            MultiplayerSessionCapabilities capabilities = MultiplayerSessionCapabilities.Create();
            capabilities.Large = true;
            session.SetSessionCapabilities(capabilities);
            // The 12 ms latency is stored as ticks, which the assert converts back to
            // milliseconds.
            session.SetCurrentUserQualityOfServiceMeasurements(MultiplayerQualityOfServiceMeasurements.Create("token", TimeSpan.FromMilliseconds(12), 5, 6, "{}"));
            session.SessionProperties.SetKeywords(new[] { "casual" });

            Assert.Equal("2814600000000001", me.XboxUserId);
            Assert.True(session.CurrentUser.IsCurrentUser);
            Assert.True(session.CurrentUser.InitializeRequested);
            Assert.Equal("{\"ready\":true}", session.CurrentUser.MemberCustomPropertiesJson);
            Assert.Equal("{\"team\":2}", session.CurrentUser.MemberCustomConstantsJson);
            Assert.Equal(12, TimeSpan.FromTicks(session.CurrentUser.MemberMeasurements[0].Latency).TotalMilliseconds);
            // Two members: the joined current user and the reservation, which has Reserved status.
            Assert.Equal(2u, session.Members.Length);
            Assert.Equal(MultiplayerSessionMemberStatus.Reserved, session.Members[1].Status);
            Assert.Equal("{\"map\":\"dust\"}", session.SessionProperties.SessionCustomPropertiesJson);
            Assert.Equal("casual", session.SessionProperties.Keywords[0]);

            MultiplayerSessionConstants constants = session.SessionConstants;
            Assert.Equal(8u, constants.MaxMembersInSession);
            Assert.True(constants.CapabilitiesLarge);
            Assert.Equal("{\"mode\":1}", constants.CustomConstantsJson);
            Assert.Equal("2814600000000002", constants.InitiatorXboxUserIds[0]);
            Assert.Equal(20, constants.MemberInactiveTimeout);
            Assert.Equal(40, constants.SessionEmptyTimeout);
            Assert.True(constants.EnableMetricsLatency && constants.EnableMetricsBandwidthUp && !constants.EnableMetricsCustom);
            Assert.Equal(MultiplayMetrics.Latency, constants.PeerToHostRequirements.HostSelectionMetric);
            Assert.Equal(200ul, constants.PeerToHostRequirements.BandwidthUpMinimumInKilobitsPerSecond);
            Assert.Equal(300ul, constants.PeerToPeerRequirements.BandwidthMinimumInKilobitsPerSecond);
            Assert.True(constants.ManagedInitialization.ManagedInitializationSet);
            Assert.Equal(2u, constants.ManagedInitialization.MembersNeededToStart);
            Assert.Equal(MultiplayerInitializationStage.Joining, session.InitializationStage);

            // Leave drops the current user but keeps the reservation, so one member remains.
            session.Leave();
            Assert.Null(session.CurrentUser);
            Assert.Equal(1u, session.Members.Length);
        }

        [Fact]
        public void WrittenSessionReadsBackWithANewChangeNumber()
        {
            ServicesMultiplayerSessionReference reference = NewReference();
            MultiplayerSession local = MultiplayerSession.Create(1, reference);
            local.Join(null);
            local.SetSessionCustomPropertyJson("level", "3");
            MultiplayerSession written = Write(1, local, MultiplayerSessionWriteMode.CreateNew);
            // A first write of a new session yields change number 1; the synchronized update below
            // yields 2 and a new ETag.
            Assert.Equal(1ul, written.ChangeNumber);

            written.SetSessionCustomPropertyJson("level", "4");
            MultiplayerSession updated = Write(1, written, MultiplayerSessionWriteMode.SynchronizedUpdate);
            Assert.Equal(2ul, updated.ChangeNumber);
            Assert.NotEqual(written.ETag, updated.ETag);
            // written was edited to level 4 before its update and local still holds 3; masking
            // with the flag checks that bit alone, whatever else differs.
            Assert.Equal(MultiplayerSessionChangeTypes.CustomPropertyChange, MultiplayerSession.CompareMultiplayerSessions(written, local) & MultiplayerSessionChangeTypes.CustomPropertyChange);

            // Reading as user 2, who is not a member, shows user 1's member with IsCurrentUser
            // false, and the copy matches updated with no change types.
            GetObjectAsyncOp<MultiplayerSession> read = Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(2, reference, null));
            Assert.True(read.Success);
            Assert.Equal(2ul, read.Result.ChangeNumber);
            Assert.Equal("{\"level\":4}", read.Result.SessionProperties.SessionCustomPropertiesJson);
            Assert.Equal("2814600000000001", read.Result.Members[0].XboxUserId);
            Assert.False(read.Result.Members[0].IsCurrentUser);
            Assert.Equal(MultiplayerSessionChangeTypes.None, MultiplayerSession.CompareMultiplayerSessions(read.Result, updated));
        }

        [Fact]
        public void AWriteKeepsWhatTheWritersCopyDidNotChange()
        {
            ServicesMultiplayerSessionReference reference = NewReference();
            // Both writers use this one address, so their members end up with equal 16-byte device
            // tokens.
            string address = new SecureDeviceAddress().ToString();
            MultiplayerSession created = MultiplayerSession.CreateAs(9, reference, 3, false, MultiplayerSessionVisibility.Private, null, "{\"tier\":2}");
            created.Join(null);
            created.SetSessionCustomPropertyJson("map", "\"dust\"");
            created.SetCurrentUserSecureDeviceAddressBase64(address);
            MultiplayerSession stored = Write(9, created, MultiplayerSessionWriteMode.CreateNew);
            stored.SessionProperties.SetTurnCollection(stored.CurrentUser, 1);
            stored.SetSessionCustomPropertyJson("round", "1");
            Write(9, stored, MultiplayerSessionWriteMode.UpdateExisting);

            // User 4's copy is built fresh and only deletes round, yet after its write the
            // constants and map from user 9's writes remain while round is gone, so an update
            // keeps stored values the writer's copy left unset.
            MultiplayerSession joining = MultiplayerSession.Create(4, reference);
            joining.Join(null);
            joining.SetCurrentUserSecureDeviceAddressBase64(address);
            joining.DeleteSessionCustomPropertyJson("round");
            Write(4, joining, MultiplayerSessionWriteMode.UpdateExisting);

            MultiplayerSession read = Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(9, reference, null)).Result;
            Assert.Equal(3u, read.SessionConstants.MaxMembersInSession);
            Assert.Equal(MultiplayerSessionVisibility.Private, read.SessionConstants.MultiplayerSessionVisibility);
            Assert.Equal("{\"tier\":2}", read.SessionConstants.CustomConstantsJson);
            Assert.Equal("{\"map\":\"dust\"}", read.SessionProperties.SessionCustomPropertiesJson);
            Assert.NotEqual(read.Members[0].MemberId, read.Members[1].MemberId);
            // The turn set by user 9 is still available to user 9 after user 4's write.
            Assert.True(read.CurrentUser.IsTurnAvailable);
            Assert.Equal(16, read.Members[1].DeviceToken.Length);
            Assert.Equal(read.Members[0].DeviceToken, read.Members[1].DeviceToken);
            // HostCandidates holds device tokens, its second entry being member 1's.
            Assert.Equal(read.Members[1].DeviceToken, read.HostCandidates[1]);
        }

        [Fact]
        public void WriteModesFailWhereTheStoreSaysSo()
        {
            ServicesMultiplayerSessionReference reference = NewReference();
            MultiplayerSession local = MultiplayerSession.Create(1, reference);
            local.Join(null);

            // TryWriteSessionAsync reports the store's outcome in Result.Status while the
            // operation itself succeeds; UpdateExisting on a session that does not exist gives
            // HandleNotFound.
            GetObjectAsyncOp<WriteSessionResult> missing = Wait.For(MultiplayerServiceManager.TryWriteSessionAsync(1, local, MultiplayerSessionWriteMode.UpdateExisting, null, null));
            Assert.True(missing.Success);
            Assert.Equal(WriteSessionStatus.HandleNotFound, missing.Result.Status);
            Assert.False(missing.Result.Succeeded);

            GetObjectAsyncOp<WriteSessionResult> created = Wait.For(MultiplayerServiceManager.TryWriteSessionAsync(1, local, MultiplayerSessionWriteMode.UpdateOrCreateNew, null, null));
            Assert.Equal(WriteSessionStatus.Created, created.Result.Status);
            Assert.True(created.Result.Succeeded);
            // Kept at change number 1 so it can be written later as a stale copy.
            MultiplayerSession firstRead = created.Result.Session;

            // CreateNew on a name that already exists fails the operation with a nonzero code.
            GetObjectAsyncOp<MultiplayerSession> again = Wait.For(MultiplayerServiceManager.WriteSessionAsync(1, local, MultiplayerSessionWriteMode.CreateNew, null, null));
            Assert.False(again.Success);
            Assert.NotEqual(0u, again.ResultCode);

            // User 2's write moves the stored change number to 2, so the SynchronizedUpdate of
            // firstRead, still at 1, comes back OutOfSync with the stored session at 2.
            Write(2, MultiplayerSession.Create(2, reference), MultiplayerSessionWriteMode.UpdateExisting);
            GetObjectAsyncOp<WriteSessionResult> stale = Wait.For(MultiplayerServiceManager.TryWriteSessionAsync(1, firstRead, MultiplayerSessionWriteMode.SynchronizedUpdate, null, null));
            Assert.Equal(WriteSessionStatus.OutOfSync, stale.Result.Status);
            Assert.Equal(2ul, stale.Result.Session.ChangeNumber);

            // Reading a reference that was never written fails and leaves Result null.
            GetObjectAsyncOp<MultiplayerSession> unknown = Wait.For(MultiplayerServiceManager.GetCurrentSessionAsync(1, NewReference(), null));
            Assert.False(unknown.Success);
            Assert.Null(unknown.Result);
        }

        [Fact]
        public void AsyncCallSurvivesACollectionBeforeItCompletes()
        {
            MultiplayerSession local = MultiplayerSession.Create(1, NewReference());
            local.Join(null);
            bool done = false;
            // The write is not awaited and only the callback records completion; collecting before
            // it finishes shows the pending operation and callback survive until done is set.
            MultiplayerServiceManager.WriteSessionAsync(1, local, MultiplayerSessionWriteMode.CreateNew, null, op => done = op.Success);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Wait.Until(() => done);
        }

        [Fact]
        public void QueriesFindExactlyTheMatchingSessions()
        {
            // A random scid limits every query below to the two sessions written here.
            string scid = "scid-" + Guid.NewGuid().ToString("N");
            MultiplayerSession open = MultiplayerSession.Create(5, NewReference(scid));
            open.Join(null);
            open.SessionProperties.SetKeywords(new[] { "ranked" });
            Write(5, open, MultiplayerSessionWriteMode.CreateNew);
            MultiplayerSession hidden = MultiplayerSession.CreateAs(6, NewReference(scid), 4, false, MultiplayerSessionVisibility.Private, null, null);
            hidden.Join(null);
            hidden.AddMemberReservation("2814600000000007", null);
            Write(6, hidden, MultiplayerSessionWriteMode.CreateNew);

            MultiplayerSessionStatesList all = Wait.For(MultiplayerServiceManager.GetSessionsAsync(5, scid, null, null, null, MultiplayerSessionVisibility.Any, 0, true, true, true, 10, null)).Result;
            Assert.Equal(2u, all.Length);
            // Each query below differs from the first in one or two arguments: the keyword ranked
            // keeps only the open session, the tmpl template with the first flag false keeps one,
            // and a maximum of 1 caps the count.
            MultiplayerSessionStatesList ranked = Wait.For(MultiplayerServiceManager.GetSessionsAsync(5, scid, null, null, "ranked", MultiplayerSessionVisibility.Any, 0, true, true, true, 10, null)).Result;
            Assert.Equal(1u, ranked.Length);
            Assert.Equal("ranked", ranked[0].Keywords[0]);
            MultiplayerSessionStatesList publicOnly = Wait.For(MultiplayerServiceManager.GetSessionsAsync(5, scid, "tmpl", null, null, MultiplayerSessionVisibility.Any, 0, false, true, true, 10, null)).Result;
            Assert.Equal(1u, publicOnly.Length);
            MultiplayerSessionStatesList limited = Wait.For(MultiplayerServiceManager.GetSessionsAsync(5, scid, null, null, null, MultiplayerSessionVisibility.Any, 0, true, true, true, 1, null)).Result;
            Assert.Equal(1u, limited.Length);

            string reserved = "2814600000000007";
            // Filtering for the reserved user alone with the second flag false finds nothing; with
            // it true and user 5 added, both sessions come back.
            MultiplayerSessionStatesList withoutReservations = Wait.For(MultiplayerServiceManager.GetSessionsForUsersFilterAsync(5, scid, null, new[] { reserved }, null, MultiplayerSessionVisibility.Any, 0, true, false, true, 10, null)).Result;
            Assert.Equal(0u, withoutReservations.Length);
            MultiplayerSessionStatesList withReservations = Wait.For(MultiplayerServiceManager.GetSessionsForUsersFilterAsync(5, scid, null, new[] { reserved, "2814600000000005" }, null, MultiplayerSessionVisibility.Any, 0, true, true, true, 10, null)).Result;
            Assert.Equal(2u, withReservations.Length);
            // Result order is not assumed, so the reserved user's entry is picked by XboxUserId.
            MultiplayerSessionStates reservedState = withReservations[0].XboxUserId == reserved ? withReservations[0] : withReservations[1];
            Assert.Equal(MultiplayerSessionVisibility.Private, reservedState.Visibility);
            Assert.Equal(MultiplayerSessionStatus.Reserved, reservedState.Status);
            // Only user 6 joined the private session, so the reservation is not counted as
            // accepted.
            Assert.Equal(1u, reservedState.AcceptedMemberCount);
        }
    }
}
