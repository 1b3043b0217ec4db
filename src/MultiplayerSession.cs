/*
 * Gives managed code a handle-based view of one native session. The factories make the native
 * object, and the Join, Leave and Set methods change it in place through m_Self. The getters read
 * it back on every call and build fresh wrappers for nested objects. A session that comes back
 * from the service arrives through GetObjectAsyncOp<T>, which builds the wrapper with the
 * parameterless constructor and then calls SetNativePtr. Dispose or the finalizer releases the
 * handle once, and MembersList walks the native member array by index.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    /// <summary>
    /// Wraps a native multiplayer session, local or as the service last stored it, and owns the
    /// handle held in m_Self until Dispose releases it.
    /// </summary>
    public class MultiplayerSession : UnityAOT.IWrappedObject, IDisposable
    {
        /// <summary>
        /// Zero means no native session: the parameterless constructor leaves it so, and Dispose
        /// resets it after release so that a later Dispose or the finalizer does nothing.
        /// </summary>
        private IntPtr m_Self;

        /// <summary>
        /// A new local session for the reference, acting as userId. It reaches the service only
        /// through MultiplayerServiceManager.WriteSessionAsync.
        /// </summary>
        public static MultiplayerSession Create(int userId, ServicesMultiplayerSessionReference sessionReference)
        {
            // A null reference goes to native code as a zero handle instead of being rejected, and
            // a zero return yields null instead of a wrapper around nothing, so callers must check
            // the result.
            IntPtr retVal = MultiplayerSessionPlugin.MultiplayerSession_Create(userId, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero);
            return retVal == IntPtr.Zero ? null : new MultiplayerSession(retVal);
        }

        /// <summary>
        /// As Create, with the session's constants set from the arguments.
        /// </summary>
        public static MultiplayerSession CreateAs(int userId, ServicesMultiplayerSessionReference sessionReference, uint maxMembersInSession, bool clientMatchmakingCapable, MultiplayerSessionVisibility multiplayerSessionVisibility, string[] initiatorXboxUserIds, string sessionCustomConstantsJson)
        {
            // The native call takes the initiator count beside the array as a uint: three ids give
            // 3, and a null array gives 0.
            IntPtr retVal = MultiplayerSessionPlugin.MultiplayerSession_CreateAs(userId, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, maxMembersInSession, clientMatchmakingCapable, multiplayerSessionVisibility, initiatorXboxUserIds, (uint)(initiatorXboxUserIds != null ? initiatorXboxUserIds.Length : 0), sessionCustomConstantsJson);
            return retVal == IntPtr.Zero ? null : new MultiplayerSession(retVal);
        }

        /// <summary>
        /// The change types that differ between two sessions.
        /// </summary>
        public static MultiplayerSessionChangeTypes CompareMultiplayerSessions(MultiplayerSession current, MultiplayerSession other)
        {
            // Both sessions must be non-null, because GetNativePtr is called on each, so a null
            // argument throws NullReferenceException before native code is reached.
            return MultiplayerSessionPlugin.MultiplayerSession_CompareMultiplayerSessions(current.GetNativePtr(), other.GetNativePtr());
        }

        /// <summary>
        /// Join and JoinEx wrap the handle that native code returns through WrapMember, giving null
        /// when that handle is zero; Main ignores the result.
        /// </summary>
        public MultiplayerSessionMember Join(string memberCustomConstantsJson) { return WrapMember(MultiplayerSessionPlugin.MultiplayerSession_Join(m_Self, memberCustomConstantsJson)); }
        public MultiplayerSessionMember JoinEx(string memberCustomConstantsJson, bool initializeRequested) { return WrapMember(MultiplayerSessionPlugin.MultiplayerSession_JoinEx(m_Self, memberCustomConstantsJson, initializeRequested)); }
        public void Leave() { MultiplayerSessionPlugin.MultiplayerSession_Leave(m_Self); }
        public void AddMemberReservation(string xboxUserId, string memberCustomConstantsJson) { MultiplayerSessionPlugin.MultiplayerSession_AddMemberReservation(m_Self, xboxUserId, memberCustomConstantsJson); }
        public void AddMemberReservationEx(string xboxUserId, string memberCustomConstantsJson, bool initializeRequested) { MultiplayerSessionPlugin.MultiplayerSession_AddMemberReservationEx(m_Self, xboxUserId, memberCustomConstantsJson, initializeRequested); }

        public void DeleteCurrentUserMemberCustomPropertyJson(string name) { MultiplayerSessionPlugin.MultiplayerSession_DeleteCurrentUserMemberCustomPropertyJson(m_Self, name); }
        public void DeleteSessionCustomPropertyJson(string name) { MultiplayerSessionPlugin.MultiplayerSession_DeleteSessionCustomPropertyJson(m_Self, name); }
        public void SetClosed(bool closed) { MultiplayerSessionPlugin.MultiplayerSession_SetClosed(m_Self, closed); }
        public void SetCurrentUserMemberCustomPropertyJson(string name, string valueJson) { MultiplayerSessionPlugin.MultiplayerSession_SetCurrentUserMemberCustomPropertyJson(m_Self, name, valueJson); }
        /// <summary>
        /// A null list, null measurements or null capabilities (here, on the next line and in
        /// SetSessionCapabilities) go to native code as a zero handle; the wrapper passed in is not
        /// disposed here and must still hold its handle when the call is made.
        /// </summary>
        public void SetCurrentUserMembersInGroup(MultiplayerSessionMemberList membersInGroup) { MultiplayerSessionPlugin.MultiplayerSession_SetCurrentUserMembersInGroup(m_Self, membersInGroup != null ? membersInGroup.GetNativePtr() : IntPtr.Zero); }
        public void SetCurrentUserQualityOfServiceMeasurements(MultiplayerQualityOfServiceMeasurements measurements) { MultiplayerSessionPlugin.MultiplayerSession_SetCurrentUserQualityOfServiceMeasurements(m_Self, measurements != null ? measurements.GetNativePtr() : IntPtr.Zero); }
        public void SetCurrentUserQualityOfServiceServerMeasurementsJson(string serverMeasurementsJson) { MultiplayerSessionPlugin.MultiplayerSession_SetCurrentUserQualityOfServiceServerMeasurementsJson(m_Self, serverMeasurementsJson); }
        public void SetCurrentUserSecureDeviceAddressBase64(string value) { MultiplayerSessionPlugin.MultiplayerSession_SetCurrentUserSecureDeviceAddressBase64(m_Self, value); }
        public void SetCurrentUserStatus(MultiplayerSessionMemberStatus status) { MultiplayerSessionPlugin.MultiplayerSession_SetCurrentUserStatus(m_Self, status); }
        public void SetHostDeviceToken(string hostDeviceToken) { MultiplayerSessionPlugin.MultiplayerSession_SetHostDeviceToken(m_Self, hostDeviceToken); }
        public void SetInitializationStatus(bool initializationSucceeded) { MultiplayerSessionPlugin.MultiplayerSession_SetInitializationStatus(m_Self, initializationSucceeded); }
        public void SetManagedInitialization(long joinTimeout, long measurementTimeout, long evaluationTimeout, bool autoEvaluate, uint membersNeededToStart) { MultiplayerSessionPlugin.MultiplayerSession_SetManagedInitialization(m_Self, joinTimeout, measurementTimeout, evaluationTimeout, autoEvaluate, membersNeededToStart); }
        public void SetMatchmakingResubmit(bool matchResubmit) { MultiplayerSessionPlugin.MultiplayerSession_SetMatchmakingResubmit(m_Self, matchResubmit); }
        public void SetMatchmakingServerConnectionPath(string serverConnectionPath) { MultiplayerSessionPlugin.MultiplayerSession_SetMatchmakingServerConnectionPath(m_Self, serverConnectionPath); }
        public void SetMatchmakingTargetSessionConstantsJson(string matchmakingTargetSessionConstantsJson) { MultiplayerSessionPlugin.MultiplayerSession_SetMatchmakingTargetSessionConstantsJson(m_Self, matchmakingTargetSessionConstantsJson); }
        public void SetMaxMembersInSession(uint maxMembersInSession) { MultiplayerSessionPlugin.MultiplayerSession_SetMaxMembersInSession(m_Self, maxMembersInSession); }
        public void SetPeerToHostRequirements(long latencyMaximum, uint bandwidthDownMinimumInKilobitsPerSecond, uint bandwidthUpMinimumInKilobitsPerSecond, MultiplayMetrics hostSelectionMetric) { MultiplayerSessionPlugin.MultiplayerSession_SetPeerToHostRequirements(m_Self, latencyMaximum, bandwidthDownMinimumInKilobitsPerSecond, bandwidthUpMinimumInKilobitsPerSecond, hostSelectionMetric); }
        public void SetPeerToPeerRequirements(long latencyMaximum, uint bandwidthMinimumInKilobitsPerSecond) { MultiplayerSessionPlugin.MultiplayerSession_SetPeerToPeerRequirements(m_Self, latencyMaximum, bandwidthMinimumInKilobitsPerSecond); }
        public void SetQualityOfServiceConnectivityMetrics(bool enableLatencyMetric, bool enableBandwidthDownMetric, bool enableBandwidthUpMetric, bool enableCustomMetric) { MultiplayerSessionPlugin.MultiplayerSession_SetQualityOfServiceConnectivityMetrics(m_Self, enableLatencyMetric, enableBandwidthDownMetric, enableBandwidthUpMetric, enableCustomMetric); }
        /// <summary>
        /// As in CreateAs, the count travels beside the array, and it is 0 for a null array.
        /// </summary>
        public void SetServerConnectionStringCandidates(string[] serverConnectionStringCandidates) { MultiplayerSessionPlugin.MultiplayerSession_SetServerConnectionStringCandidates(m_Self, serverConnectionStringCandidates, (uint)(serverConnectionStringCandidates != null ? serverConnectionStringCandidates.Length : 0)); }
        public void SetServersJson(string val) { MultiplayerSessionPlugin.MultiplayerSession_SetServersJson(m_Self, val); }
        public void SetSessionCapabilities(MultiplayerSessionCapabilities capabilities) { MultiplayerSessionPlugin.MultiplayerSession_SetSessionCapabilities(m_Self, capabilities != null ? capabilities.GetNativePtr() : IntPtr.Zero); }
        public void SetSessionChangeSubscription(MultiplayerSessionChangeTypes changeTypes) { MultiplayerSessionPlugin.MultiplayerSession_SetSessionChangeSubscription(m_Self, changeTypes); }
        /// <summary>
        /// valueJson is JSON text, so a string value carries its own quotes: Main passes the seven
        /// characters "hello", both quotes included.
        /// </summary>
        public void SetSessionCustomPropertyJson(string name, string valueJson) { MultiplayerSessionPlugin.MultiplayerSession_SetSessionCustomPropertyJson(m_Self, name, valueJson); }
        public void SetTimeouts(long reservedRemovalTimeout, long inactiveRemovalTimeout, long readyRemovalTimeout, long sessionEmptyTimeout) { MultiplayerSessionPlugin.MultiplayerSession_SetTimeouts(m_Self, reservedRemovalTimeout, inactiveRemovalTimeout, readyRemovalTimeout, sessionEmptyTimeout); }
        public void SetVisibility(MultiplayerSessionVisibility visibility) { MultiplayerSessionPlugin.MultiplayerSession_SetVisibility(m_Self, visibility); }

        /// <summary>
        /// The measurement servers, as JSON; the session's constants read them back through
        /// MeasurementServerAddressesJson.
        /// </summary>
        public void SetMeasurementServerAddresses(string measurementServerAddressesJson)
        {
            // The JSON goes over as a UTF-16 copy on the unmanaged heap instead of through
            // automatic string marshalling; a null string gives a zero pointer.
            IntPtr native = Marshal.StringToHGlobalUni(measurementServerAddressesJson);
            try
            {
                // The buffer lives only for the length of this call, so native code has to copy
                // whatever it keeps.
                MultiplayerSessionPlugin.MultiplayerSession_SetMeasurementServerAddresses(m_Self, native);
            }
            finally
            {
                // finally frees the copy even when the native call throws; freeing a zero pointer
                // does nothing.
                Marshal.FreeHGlobal(native);
            }
        }

        /*
         * The read side is not cached: the setters above change the native session in place.
         */
        public string Branch { get { return Utils.MarshalString(() => { return MultiplayerSessionPlugin.MultiplayerSession_Branch(m_Self); }); } }
        public ulong ChangeNumber { get { return MultiplayerSessionPlugin.MultiplayerSession_ChangeNumber(m_Self); } }
        /// <summary>
        /// WrapMember turns a zero native handle into null here.
        /// </summary>
        public MultiplayerSessionMember CurrentUser { get { return WrapMember(MultiplayerSessionPlugin.MultiplayerSession_CurrentUser(m_Self)); } }
        /// <summary>
        /// The native value is read as a Windows file time, counted in 100-nanosecond ticks in UTC;
        /// a value that is negative once cast to long makes FromFileTimeUtc throw
        /// ArgumentOutOfRangeException, and InitializingStageStartTime and StartTime convert the
        /// same way.
        /// </summary>
        public DateTime DateOfNextTimer { get { return DateTime.FromFileTimeUtc((long)MultiplayerSessionPlugin.MultiplayerSession_DateOfNextTimer(m_Self)); } }
        public string ETag { get { return Utils.MarshalString(() => { return MultiplayerSessionPlugin.MultiplayerSession_ETag(m_Self); }); } }
        /// <summary>
        /// Unlike CurrentUser and MatchmakingServer, the list, constants, properties and reference
        /// getters wrap whatever handle comes back, zero included, and each read builds a new
        /// wrapper, so two reads give two distinct objects.
        /// </summary>
        public HostCandidatesList HostCandidates { get { return new HostCandidatesList(MultiplayerSessionPlugin.MultiplayerSession_HostCandidates(m_Self)); } }
        public MultiplayerInitializationStage InitializationStage { get { return (MultiplayerInitializationStage)MultiplayerSessionPlugin.MultiplayerSession_InitializationStage(m_Self); } }
        public uint InitializingEpisode { get { return MultiplayerSessionPlugin.MultiplayerSession_InitializingEpisode(m_Self); } }
        public DateTime InitializingStageStartTime { get { return DateTime.FromFileTimeUtc((long)MultiplayerSessionPlugin.MultiplayerSession_InitializingStageStartTime(m_Self)); } }
        /// <summary>
        /// A zero handle gives null here, so callers must check before use.
        /// </summary>
        public MatchmakingServer MatchmakingServer { get { IntPtr x = MultiplayerSessionPlugin.MultiplayerSession_MatchmakingServer(m_Self); return x == IntPtr.Zero ? null : new MatchmakingServer(x); } }
        public MembersList Members { get { return new MembersList(MultiplayerSessionPlugin.MultiplayerSession_Members(m_Self)); } }
        public uint MembersAccepted { get { return MultiplayerSessionPlugin.MultiplayerSession_MembersAccepted(m_Self); } }
        public string MultiplayerCorrelationId { get { return Utils.MarshalString(() => { return MultiplayerSessionPlugin.MultiplayerSession_MultiplayerCorrelationId(m_Self); }); } }
        public string ServersJson { get { return Utils.MarshalString(() => { return MultiplayerSessionPlugin.MultiplayerSession_ServersJson(m_Self); }); } }
        /// <summary>
        /// Each MultiplayerSessionConstants built here owns its handle until its Dispose or
        /// finalizer releases it, so every read adds a wrapper with its own native object.
        /// </summary>
        public MultiplayerSessionConstants SessionConstants { get { return new MultiplayerSessionConstants(MultiplayerSessionPlugin.MultiplayerSession_SessionConstants(m_Self)); } }
        public MultiplayerSessionProperties SessionProperties { get { return new MultiplayerSessionProperties(MultiplayerSessionPlugin.MultiplayerSession_SessionProperties(m_Self)); } }
        public ServicesMultiplayerSessionReference SessionReference { get { return new ServicesMultiplayerSessionReference(MultiplayerSessionPlugin.MultiplayerSession_SessionReference(m_Self)); } }
        public DateTime StartTime { get { return DateTime.FromFileTimeUtc((long)MultiplayerSessionPlugin.MultiplayerSession_StartTime(m_Self)); } }
        public MultiplayerSessionChangeTypes SubscribedChangeTypes { get { return (MultiplayerSessionChangeTypes)MultiplayerSessionPlugin.MultiplayerSession_SubscribedChangeTypes(m_Self); } }

        /// <summary>
        /// Shared by Join, JoinEx and CurrentUser, so that all three turn a zero handle into null
        /// in the same way.
        /// </summary>
        static MultiplayerSessionMember WrapMember(IntPtr member)
        {
            return member == IntPtr.Zero ? null : new MultiplayerSessionMember(member);
        }

        /// <summary>
        /// Takes ownership of self: this wrapper's Dispose will release it.
        /// </summary>
        public MultiplayerSession(IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        /// Needed by GetObjectAsyncOp&lt;T&gt;, whose new() constraint builds an empty wrapper and
        /// then hands it the handle through SetNativePtr.
        /// </summary>
        public MultiplayerSession()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Stores the handle without releasing any handle already held; in
        /// GetObjectAsyncOp&lt;T&gt;.Complete the wrapper is fresh and still holds zero.
        /// </summary>
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        /// <summary>
        /// Runs Dispose, so a session that was never disposed still releases its native object when
        /// it is collected.
        /// </summary>
        ~MultiplayerSession()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The zero check and the reset below make repeated calls harmless: an explicit Dispose
            // followed by the finalizer releases the native session once.
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerSessionPlugin.MultiplayerSession_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}

namespace Multiplayer
{
    /// <summary>
    /// The members of a session, read through MultiplayerSession_Members_*.
    /// </summary>
    public class MembersList : WrappedCachedList<MultiplayerSessionMember>
    {
        /// <summary>
        /// Takes the native list handle that DisposeChild later releases.
        /// </summary>
        public MembersList(IntPtr self) : base(self) {}
        public MembersList() {}

        protected override MultiplayerSessionMember CreateIthElement(int i)
        {
            // The index goes to native code as a uint, and each call makes a new member wrapper
            // around the returned handle, zero included.
            return new MultiplayerSessionMember(MultiplayerSessionPlugin.MultiplayerSession_Members_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            // The length is asked of native code through the list handle, not counted on the
            // managed side.
            Length = MultiplayerSessionPlugin.MultiplayerSession_Members_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            MultiplayerSessionPlugin.MultiplayerSession_Members_Dispose(m_Self);
        }
    }
}
