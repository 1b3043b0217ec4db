/*
 * Declares the P/Invoke surface of the native Multiplayer library for session objects. It covers
 * creating a session handle from a user id and a session reference, joining, leaving and reserving
 * members, and editing session and current-user properties. It also covers matchmaking,
 * quality-of-service, timeout and capability options, reading session state back, comparing two
 * sessions and disposing the handle. All calls except the two creators and the comparison take the
 * session as an IntPtr named self, and every call uses stdcall. The class holds no state, so call
 * order and handle lifetime are the caller's job. Strings go in as UTF-16 through LPWStr, bools as
 * one byte through I1 and enums as 32-bit ints, while strings and objects coming back stay raw
 * pointers.
 */
using System.Runtime.InteropServices;

namespace Multiplayer
{
	/// <summary>
	/// Holds only static extern declarations, and each method name must equal its native export
	/// name because no EntryPoint is set.
	/// </summary>
	public class MultiplayerSessionPlugin
	{
		/// <summary>
		/// Takes just a user id and a session reference pointer, whereas CreateAs takes the same
		/// two plus the initial constants as separate arguments.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_Create(int userId, System.IntPtr multiplayerSessionReference);

		/// <summary>
		/// The native side receives only the address of the marshaled pointer array for
		/// initiatorXboxUserIds, so its count travels separately in initiatorSize; a two-element
		/// array, for example, goes with initiatorSize 2. clientMatchmakingCapable is sent as one
		/// byte (I1) rather than the default four-byte BOOL, and visibility as a 32-bit int, so
		/// these attributes must keep matching the native parameter types.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_CreateAs(
			int userId,
			[In]
			System.IntPtr multiplayerSessionReference,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			uint maxMembersInSession,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool clientMatchmakingCapable,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
			MultiplayerSessionVisibility multiplayerSessionVisibility,
			[In]
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
			string[] initiatorXboxUserIds,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			uint initiatorSize,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string sessionCustomConstantsJson);

		/// <summary>
		/// The LPWStr strings reach native code as UTF-16 pointers that are valid only for the
		/// duration of the call, so the native side cannot hold on to them. [In] means nothing is
		/// copied back.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_AddMemberReservation(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string xboxUserId,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string memberCustomConstantsJson);

		/// <summary>
		/// Identical to AddMemberReservation apart from the trailing initializeRequested flag,
		/// which is sent as a single byte.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_AddMemberReservationEx(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string xboxUserId,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string memberCustomConstantsJson,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool initializeRequested);

		/// <summary>
		/// The Delete calls take only the property name, whereas their Set counterparts further
		/// down take the name plus a JSON value string.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_DeleteCurrentUserMemberCustomPropertyJson(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string name);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_DeleteSessionCustomPropertyJson(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string name);

		/// <summary>
		/// Join and JoinEx return an IntPtr while Leave returns nothing, and the marshaler does not
		/// release the returned pointer.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_Join(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string memberCustomConstantsJson);

		/// <summary>
		/// Differs from Join only in initializeRequested, which is marshaled as one byte like the
		/// other bool parameters.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_JoinEx(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string memberCustomConstantsJson,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool initializeRequested);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_Leave([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetCurrentUserMemberCustomPropertyJson(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string name,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string valueJson);

		/// <summary>
		/// Members in group, QoS measurements, measurement server addresses and capabilities are
		/// all passed as opaque pointers, so the caller needs a native object in hand first, and
		/// nothing is built or copied on the managed side.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetCurrentUserMembersInGroup(
			[In]
			System.IntPtr self,
			[In]
			System.IntPtr membersInGroup);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetCurrentUserQualityOfServiceMeasurements(
			[In]
			System.IntPtr self,
			[In]
			System.IntPtr measurements);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetCurrentUserQualityOfServiceServerMeasurementsJson(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string serverMeasurementsJson);

		/// <summary>
		/// The value crosses as plain UTF-16 text, and no base64 decoding or checking happens on
		/// the managed side.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetCurrentUserSecureDeviceAddressBase64(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string value);

		/// <summary>
		/// The status enum is sent as a 32-bit int, so its numeric values must line up with the
		/// native enumeration.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetCurrentUserStatus(
			[In]
			System.IntPtr self,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
			MultiplayerSessionMemberStatus status);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetHostDeviceToken(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string hostDeviceToken);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetInitializationStatus(
			[In]
			System.IntPtr self,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool initializationSucceeded);

		/// <summary>
		/// Sends three long timeouts unchanged, autoEvalute as one byte and membersNeededToStart as
		/// an unsigned 32-bit count. All three timeouts share a type, so swapping two of them still
		/// compiles but passes the wrong values.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetManagedInitialization(
			[In]
			System.IntPtr self,
			[In]
			long joinTimeout,
			[In]
			long measurementTimeout,
			[In]
			long evaluationTimeout,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool autoEvalute,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			uint membersNeededToStart);

		/// <summary>
		/// matchResubmit crosses as a single byte, like every bool parameter in this class.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetMatchmakingResubmit(
			[In]
			System.IntPtr self,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool matchResubmit);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetMatchmakingServerConnectionPath(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string serverConnectionPath);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetMatchmakingTargetSessionConstantsJson(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string matchmakingTargetSessionConstantsJson);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetMaxMembersInSession(
			[In]
			System.IntPtr self,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			uint maxMembersInSession);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetMeasurementServerAddresses(
			[In]
			System.IntPtr self,
			[In]
			System.IntPtr measurementServerAddresses);

		/// <summary>
		/// latencyMaximum goes as a 64-bit long, both bandwidth minimums as unsigned 32-bit values
		/// in kilobits per second, and hostSelectionMetric as a 32-bit enum.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetPeerToHostRequirements(
			[In]
			System.IntPtr self,
			[In]
			long latencyMaximum,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			uint bandwidthDownMinimumInKilobitsPerSecond,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			uint bandwidthUpMinimumInKilobitsPerSecond,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
			MultiplayMetrics hostSelectionMetric);

		/// <summary>
		/// This is the peer-to-peer counterpart of SetPeerToHostRequirements, with one bandwidth
		/// minimum and no selection metric.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetPeerToPeerRequirements(
			[In]
			System.IntPtr self,
			[In]
			long latencyMaximum,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			uint bandwidthMinimumInKilobitsPerSecond);

		/// <summary>
		/// Four one-byte flags are sent in a fixed order; because they share a type, swapping two
		/// arguments compiles but enables the wrong metric.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetQualityOfServiceConnectivityMetrics(
			[In]
			System.IntPtr self,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool enableLatencyMetric,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool enableBandwidthDownMetric,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool enableBandwidthUpMetric,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool enableCustomMetric);

		/// <summary>
		/// As in CreateAs, the candidate array reaches native code only as a pointer to UTF-16
		/// string pointers, so numServerConnectionStringCandidates carries its length.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetServerConnectionStringCandidates(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
			string[] serverConnectionStringCandidates,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
			uint numServerConnectionStringCandidates);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetSessionCapabilities(
			[In]
			System.IntPtr self,
			[In]
			System.IntPtr capabilities);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetSessionCustomPropertyJson(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string name,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string valueJson);

		/// <summary>
		/// The four long timeouts are passed positionally and unconverted, so argument order alone
		/// decides which timeout each value sets.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetTimeouts(
			[In]
			System.IntPtr self,
			[In]
			long reservedRemovalTimeout,
			[In]
			long inactiveRemovalTimeout,
			[In]
			long readyRemovalTimeout,
			[In]
			long sessionEmptyTimeout);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetVisibility(
			[In]
			System.IntPtr self,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
			MultiplayerSessionVisibility visibility);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetServersJson(
			[In]
			System.IntPtr self,
			[In]
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
			string val);

		/// <summary>
		/// Takes two session pointers instead of self and returns
		/// UnityPlugin.MultiplayerSessionChangeTypes directly, marshaled as the enum's underlying
		/// integer type; SetSessionChangeSubscription sends the same enum as a 32-bit int.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern UnityPlugin.MultiplayerSessionChangeTypes MultiplayerSession_CompareMultiplayerSessions(
			[In]
			System.IntPtr current,
			[In]
			System.IntPtr other);

		/// <summary>
		/// closed crosses as one byte, so changing the MarshalAs would change the native argument
		/// size.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetClosed(
			[In]
			System.IntPtr self,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
			bool closed);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_SetSessionChangeSubscription(
			[In]
			System.IntPtr self,
			[MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
			UnityPlugin.MultiplayerSessionChangeTypes changeTypes);

		/// <summary>
		/// The getters from here on take only self, and object-valued results such as the current
		/// user, constants, properties, reference and matchmaking server come back as raw pointers
		/// that are not converted.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_CurrentUser([In] System.IntPtr self);

		/// <summary>
		/// DateOfNextTimer, InitializingStageStartTime and StartTime come back as unsigned 64-bit
		/// integers, with no conversion to DateTime on the managed side.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern ulong MultiplayerSession_DateOfNextTimer([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_ETag([In] System.IntPtr self);

		/// <summary>
		/// The host candidates are reached through this pointer plus the _Length, _GetAt and
		/// _Dispose exports, instead of a marshaled array.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_HostCandidates([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern uint MultiplayerSession_HostCandidates_Length(System.IntPtr self);

		/// <summary>
		/// The index is a uint, so negative indices cannot be expressed, and each item comes back
		/// as a raw pointer.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_HostCandidates_GetAt(System.IntPtr self, uint idx);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_HostCandidates_Dispose(System.IntPtr self);

		/// <summary>
		/// InitializationStage comes back as a raw uint rather than an enum, so callers cast it
		/// themselves.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern uint MultiplayerSession_InitializationStage([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern uint MultiplayerSession_InitializingEpisode([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern ulong MultiplayerSession_InitializingStageStartTime([In] System.IntPtr self);

		/// <summary>
		/// The member list follows the same length, indexed-get and dispose pattern as the host
		/// candidates.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_Members([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern uint MultiplayerSession_Members_Length(System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_Members_GetAt(System.IntPtr self, uint idx);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_Members_Dispose(System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern uint MultiplayerSession_MembersAccepted([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_MultiplayerCorrelationId([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_ServersJson([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_SessionConstants([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_SessionProperties([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_SessionReference([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern ulong MultiplayerSession_StartTime([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_Branch([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern ulong MultiplayerSession_ChangeNumber([In] System.IntPtr self);

		/// <summary>
		/// Returns the subscription as a raw uint, so it must be cast before it can be compared
		/// with UnityPlugin.MultiplayerSessionChangeTypes.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern uint MultiplayerSession_SubscribedChangeTypes([In] System.IntPtr self);

		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSession_MatchmakingServer([In] System.IntPtr self);

		/// <summary>
		/// Nothing here records that the session was disposed, so keeping self from being passed to
		/// any call afterwards, or disposed twice, is up to the caller.
		/// </summary>
		[DllImport("Multiplayer", CallingConvention = CallingConvention.StdCall)]
		public static extern void MultiplayerSession_Dispose([In] System.IntPtr self);
	}
}
