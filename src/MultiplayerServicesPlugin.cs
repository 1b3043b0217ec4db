/*
 * Declares the managed entry points into a native library named Multiplayer, with one static class
 * for each kind of native object. Most exports take an opaque IntPtr handle as their first
 * argument, and each handle class has a Dispose export for releasing it. Each list is exposed
 * through a base export plus Length, GetAt and Dispose exports: a caller reads Length, indexes
 * from zero to Length minus one, and then disposes. Flags come back as int, enum-like values as
 * uint and text as raw IntPtr, so any conversion to managed types happens in callers. The manager
 * class uses an int userId in place of a handle and takes callback delegates plus an opaque
 * userData pointer.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
  /// <summary>
  /// Groups the session member accessors. Scalar fields return uint, int or ulong. Text and JSON
  /// fields return raw pointers. The four list fields Encounters, Groups, MemberMeasurements and
  /// MembersInGroup each follow the base, Length, GetAt and Dispose pattern.
  /// </summary>
  public class MultiplayerSessionMemberPlugin {
    /// <summary>
    /// The string array is marshaled in-only as an array of UTF-16 pointers. The marshaler's
    /// temporary copies are freed when the call returns, so the native side must copy any string it
    /// keeps. size is passed on its own and should equal data.Length; for example, two encounter
    /// names go with size 2.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_SetEncounters")]
    public static extern void MultiplayerSessionMember_SetEncounters(System.IntPtr self, [MarshalAs (UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr), In] string[] data, uint size);

    /// <summary>
    /// Uses the same contract as SetEncounters: in-only UTF-16 strings that are valid only during
    /// the call, and a size that matches the array. A null array reaches native code as a null
    /// pointer.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_SetGroups")]
    public static extern void MultiplayerSessionMember_SetGroups(System.IntPtr self, [MarshalAs (UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr), In] string[] data, uint size);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_ActiveTitleId")]
    public static extern unsafe uint MultiplayerSessionMember_ActiveTitleId(System.IntPtr self);

    /// <summary>
    /// Returns a raw pointer rather than a marshaled string, so reading it into a string is left to
    /// the caller.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_DeviceToken")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_DeviceToken(System.IntPtr self);

    /// <summary>
    /// Starts the Encounters list group. The Length, GetAt and Dispose exports below complete it
    /// and share its naming prefix.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Encounters")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_Encounters(System.IntPtr self);

    /// <summary>
    /// Gives the upper bound for GetAt: a length of 3 allows indices 0, 1 and 2. An empty list
    /// returns 0, so a loop written as idx &lt; length runs zero times.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Encounters_Length")]
    public static extern uint MultiplayerSessionMember_Encounters_Length(System.IntPtr self);

    /// <summary>
    /// idx goes straight to native code with no bounds check on the managed side, so callers must
    /// keep it below the value returned by Encounters_Length.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Encounters_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_Encounters_GetAt(System.IntPtr self, uint idx);

    /// <summary>
    /// Releases the Encounters list. Calling it after the last GetAt read keeps the
    /// length-then-index walk valid.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Encounters_Dispose")]
    public static extern void MultiplayerSessionMember_Encounters_Dispose(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Gamertag")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_Gamertag(System.IntPtr self);

    /// <summary>
    /// Starts the Groups list group, built the same way as Encounters. SetGroups above writes this
    /// field from a managed string array.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Groups")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_Groups(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Groups_Length")]
    public static extern uint MultiplayerSessionMember_Groups_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Groups_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_Groups_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Groups_Dispose")]
    public static extern void MultiplayerSessionMember_Groups_Dispose(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_InitializationEpisode")]
    public static extern unsafe uint MultiplayerSessionMember_InitializationEpisode(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_InitializationFailureCause")]
    public static extern unsafe uint MultiplayerSessionMember_InitializationFailureCause(System.IntPtr self);

    /// <summary>
    /// Flags come back as int rather than bool, so converting to bool is up to the caller.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_InitializeRequested")]
    public static extern unsafe int MultiplayerSessionMember_InitializeRequested(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_IsCurrentUser")]
    public static extern unsafe int MultiplayerSessionMember_IsCurrentUser(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_IsTurnAvailable")]
    public static extern unsafe int MultiplayerSessionMember_IsTurnAvailable(System.IntPtr self);

    /// <summary>
    /// Returns a 64-bit unsigned value with no DateTime conversion. Its unit and epoch are defined
    /// by the native side.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_JoinTime")]
    public static extern unsafe ulong MultiplayerSessionMember_JoinTime(System.IntPtr self);

    /// <summary>
    /// JSON text comes back as a raw pointer, and nothing here parses it.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MatchmakingResultServerMeasurementsJson")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_MatchmakingResultServerMeasurementsJson(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MemberCustomConstantsJson")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_MemberCustomConstantsJson(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MemberCustomPropertiesJson")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_MemberCustomPropertiesJson(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MemberId")]
    public static extern unsafe uint MultiplayerSessionMember_MemberId(System.IntPtr self);

    /// <summary>
    /// Starts the MemberMeasurements list group, which has the same Length, GetAt and Dispose
    /// contract as the other lists.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MemberMeasurements")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_MemberMeasurements(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MemberMeasurements_Length")]
    public static extern uint MultiplayerSessionMember_MemberMeasurements_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MemberMeasurements_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_MemberMeasurements_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MemberMeasurements_Dispose")]
    public static extern void MultiplayerSessionMember_MemberMeasurements_Dispose(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MemberServerMeasurementsJson")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_MemberServerMeasurementsJson(System.IntPtr self);

    /// <summary>
    /// Starts the MembersInGroup list group. Its index range is bounded by MembersInGroup_Length,
    /// just as for the other lists.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MembersInGroup")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_MembersInGroup(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MembersInGroup_Length")]
    public static extern uint MultiplayerSessionMember_MembersInGroup_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MembersInGroup_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_MembersInGroup_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_MembersInGroup_Dispose")]
    public static extern void MultiplayerSessionMember_MembersInGroup_Dispose(System.IntPtr self);

    /// <summary>
    /// Returns the raw uint rather than an enum type, so callers cast it to whichever enum they
    /// use.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Nat")]
    public static extern unsafe uint MultiplayerSessionMember_Nat(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_SecureDeviceAddressBase64")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_SecureDeviceAddressBase64(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Status")]
    public static extern unsafe uint MultiplayerSessionMember_Status(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_XboxUserId")]
    public static extern unsafe System.IntPtr MultiplayerSessionMember_XboxUserId(System.IntPtr self);

    /// <summary>
    /// Releases the member handle itself. This is separate from the per-list Dispose exports above,
    /// each of which releases only its own list.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionMember_Dispose")]
    public static extern void MultiplayerSessionMember_Dispose(System.IntPtr self);
  }
  /// <summary>
  /// Groups the session property setters and getters. The join restriction setter takes the enum
  /// while its getter returns uint, so round-tripping a value means casting the uint back.
  /// </summary>
  public class MultiplayerSessionPropertiesPlugin {
    /// <summary>
    /// The enum is marshaled as its underlying integer, so its numeric values must line up with
    /// what the native export expects.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_SetJoinRestriction")]
    public static extern void MultiplayerSessionProperties_SetJoinRestriction(System.IntPtr self, MultiplayerSessionJoinRestriction val);

    /// <summary>
    /// Follows the same string-array contract as the member setters: in-only UTF-16 strings plus a
    /// size that should equal data.Length.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_SetKeywords")]
    public static extern void MultiplayerSessionProperties_SetKeywords(System.IntPtr self, [MarshalAs (UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr), In] string[] data, uint size);

    /// <summary>
    /// Unlike the string setters, the turn collection is passed as a raw pointer plus a count. The
    /// caller must build the unmanaged buffer and keep it valid for the duration of the call.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_SetTurnCollection")]
    public static extern void MultiplayerSessionProperties_SetTurnCollection(System.IntPtr self, System.IntPtr val, uint size);

    /// <summary>
    /// Closed comes back as int, so the caller does the conversion to bool.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_Closed")]
    public static extern unsafe int MultiplayerSessionProperties_Closed(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_HostDeviceToken")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_HostDeviceToken(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_JoinRestriction")]
    public static extern unsafe uint MultiplayerSessionProperties_JoinRestriction(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_Keywords")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_Keywords(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_Keywords_Length")]
    public static extern uint MultiplayerSessionProperties_Keywords_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_Keywords_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_Keywords_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_Keywords_Dispose")]
    public static extern void MultiplayerSessionProperties_Keywords_Dispose(System.IntPtr self);

    /// <summary>
    /// The connection string comes back as a raw pointer, and the caller reads it.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_MatchmakingServerConnectionString")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_MatchmakingServerConnectionString(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_MatchmakingTargetSessionConstantsJson")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_MatchmakingTargetSessionConstantsJson(System.IntPtr self);

    /// <summary>
    /// Starts the ServerConnectionStringCandidates list group. Its indices run from zero up to the
    /// value from its Length export, exclusive.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_ServerConnectionStringCandidates")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_ServerConnectionStringCandidates(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_ServerConnectionStringCandidates_Length")]
    public static extern uint MultiplayerSessionProperties_ServerConnectionStringCandidates_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_ServerConnectionStringCandidates_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_ServerConnectionStringCandidates_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_ServerConnectionStringCandidates_Dispose")]
    public static extern void MultiplayerSessionProperties_ServerConnectionStringCandidates_Dispose(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_SessionCustomPropertiesJson")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_SessionCustomPropertiesJson(System.IntPtr self);

    /// <summary>
    /// Reads the turn collection back through the list pattern, while SetTurnCollection above
    /// writes it as a raw buffer.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_TurnCollection")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_TurnCollection(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_TurnCollection_Length")]
    public static extern uint MultiplayerSessionProperties_TurnCollection_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_TurnCollection_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerSessionProperties_TurnCollection_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_TurnCollection_Dispose")]
    public static extern void MultiplayerSessionProperties_TurnCollection_Dispose(System.IntPtr self);

    /// <summary>
    /// Releases the properties handle. The list Dispose exports above are separate calls.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionProperties_Dispose")]
    public static extern void MultiplayerSessionProperties_Dispose(System.IntPtr self);
  }
  /// <summary>
  /// Session reference exports. Create and ParseFromUriPath build a handle from plain strings and
  /// need no existing handle. The result is what the manager exports take as sessionReference, and
  /// it is released through the Dispose export below.
  /// </summary>
  public class ServicesMultiplayerSessionReferencePlugin {
    /// <summary>
    /// The three strings are marshaled as UTF-16 pointers only for the duration of the call. The
    /// returned IntPtr is the new handle and should be paired with
    /// ServicesMultiplayerSessionReference_Dispose.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="ServicesMultiplayerSessionReference_Create")]
    public static extern unsafe System.IntPtr ServicesMultiplayerSessionReference_Create([MarshalAs (UnmanagedType.LPWStr)] string sessionName, [MarshalAs (UnmanagedType.LPWStr)] string serviceConfigId, [MarshalAs (UnmanagedType.LPWStr)] string sessionTemplateName);

    /// <summary>
    /// Builds a handle from one path string instead of three parts. No error code or exception is
    /// declared, so the returned pointer is the only signal of the result.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="ServicesMultiplayerSessionReference_ParseFromUriPath")]
    public static extern unsafe System.IntPtr ServicesMultiplayerSessionReference_ParseFromUriPath([MarshalAs (UnmanagedType.LPWStr)] string uriPath);

    /// <summary>
    /// This getter and the two below mirror Create's three arguments. They return raw pointers
    /// rather than managed strings.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="ServicesMultiplayerSessionReference_ServiceConfigurationId")]
    public static extern unsafe System.IntPtr ServicesMultiplayerSessionReference_ServiceConfigurationId(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="ServicesMultiplayerSessionReference_SessionName")]
    public static extern unsafe System.IntPtr ServicesMultiplayerSessionReference_SessionName(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="ServicesMultiplayerSessionReference_SessionTemplateName")]
    public static extern unsafe System.IntPtr ServicesMultiplayerSessionReference_SessionTemplateName(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="ServicesMultiplayerSessionReference_Dispose")]
    public static extern void ServicesMultiplayerSessionReference_Dispose(System.IntPtr self);
  }
  /// <summary>
  /// Static operations keyed by an int userId, each returning bool and taking an
  /// ObjectResultCallback or GenericActionCallback plus userData. Delegates are marshaled as
  /// function pointers. If native code calls one after the export returns, the caller must keep the
  /// delegate referenced, or the garbage collector may reclaim it.
  /// </summary>
  public class MultiplayerServiceManagerPlugin {
    /// <summary>
    /// The bool return uses default marshaling as a four-byte value, unlike the one-byte I1 bool
    /// parameters in this class. sessionReference is a handle from
    /// ServicesMultiplayerSessionReference.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_GetCurrentSessionAsync")]
    public static extern bool MultiplayerServiceManager_GetCurrentSessionAsync(int userId, System.IntPtr sessionReference, ObjectResultCallback callback, IntPtr userData);

    /// <summary>
    /// Takes a long positional list: UTF-16 filter strings, the visibility enum as an integer,
    /// three include flags marshaled as single bytes via I1, and maxItems. Only position ties
    /// arguments to the native export, so the order must match exactly.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_GetSessionsAsync")]
    public static extern bool MultiplayerServiceManager_GetSessionsAsync(int userId, [MarshalAs (UnmanagedType.LPWStr)] string serviceConfigurationId, [MarshalAs (UnmanagedType.LPWStr)] string sessionTemplateNameFilter, [MarshalAs (UnmanagedType.LPWStr)] string xboxUserIdFilter, [MarshalAs (UnmanagedType.LPWStr)] string keywordFilter, MultiplayerSessionVisibility visibilityFilter, uint contractVersionFilter, [MarshalAs (UnmanagedType.I1)] bool includePrivateSessions, [MarshalAs (UnmanagedType.I1)] bool includeReservations, [MarshalAs (UnmanagedType.I1)] bool includeInactiveSessions, uint maxItems, ObjectResultCallback callback, IntPtr userData);

    /// <summary>
    /// Takes a session handle and a write mode enum marshaled as its integer value. handleId is a
    /// UTF-16 string, and a null string arrives as a null pointer.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_WriteSessionAsync")]
    public static extern bool MultiplayerServiceManager_WriteSessionAsync(int userId, System.IntPtr multiplayerSession, MultiplayerSessionWriteMode multiplayerSessionWriteMode, [MarshalAs (UnmanagedType.LPWStr)] string handleId, ObjectResultCallback callback, IntPtr userData);

    /// <summary>
    /// Uses GenericActionCallback rather than ObjectResultCallback, and takes no handle, only the
    /// user and a configuration id string.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_ClearActivityAsync")]
    public static extern bool MultiplayerServiceManager_ClearActivityAsync(int userId, [MarshalAs (UnmanagedType.LPWStr)] string serviceConfigurationId, GenericActionCallback callback, IntPtr userData);

    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_GetActivitiesForSocialGroupAsync")]
    public static extern bool MultiplayerServiceManager_GetActivitiesForSocialGroupAsync(int userId, [MarshalAs (UnmanagedType.LPWStr)] string serviceConfigurationId, [MarshalAs (UnmanagedType.LPWStr)] string socialGroupOwnerXboxUserId, SocialGroupType socialGroup, ObjectResultCallback callback, IntPtr userData);

    /// <summary>
    /// The user id array is marshaled in-only with a separate count. numXboxUserIds should equal
    /// xboxUserIds.Length; for example, three ids go with 3.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_GetActivitiesForUsersAsync")]
    public static extern bool MultiplayerServiceManager_GetActivitiesForUsersAsync(int userId, [MarshalAs (UnmanagedType.LPWStr)] string serviceConfigurationId, [MarshalAs (UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr), In] string[] xboxUserIds, uint numXboxUserIds, ObjectResultCallback callback, IntPtr userData);

    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_GetCurrentSessionByHandleAsync")]
    public static extern bool MultiplayerServiceManager_GetCurrentSessionByHandleAsync(int userId, [MarshalAs (UnmanagedType.LPWStr)] string handleId, ObjectResultCallback callback, IntPtr userData);

    /// <summary>
    /// Matches GetSessionsAsync except that a user id array plus its count replaces the single
    /// xboxUserIdFilter string. The three I1 flags and maxItems keep the same positions after the
    /// filters.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_GetSessionsForUsersFilterAsync")]
    public static extern bool MultiplayerServiceManager_GetSessionsForUsersFilterAsync(int userId, [MarshalAs (UnmanagedType.LPWStr)] string serviceConfigurationId, [MarshalAs (UnmanagedType.LPWStr)] string sessionTemplateNameFilter, [MarshalAs (UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr), In] string[] xboxUserIdsFilter, uint numXboxUserIdsFilter, [MarshalAs (UnmanagedType.LPWStr)] string keywordFilter, MultiplayerSessionVisibility visibilityFilter, uint contractVersionFilter, [MarshalAs (UnmanagedType.I1)] bool includePrivateSessions, [MarshalAs (UnmanagedType.I1)] bool includeReservations, [MarshalAs (UnmanagedType.I1)] bool includeInactiveSessions, uint maxItems, ObjectResultCallback callback, IntPtr userData);

    /// <summary>
    /// Combines a session reference handle, an id array with its count, a uint titleId and a
    /// context string. The count should equal xboxUserIds.Length.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_SendInvitesAsync")]
    public static extern bool MultiplayerServiceManager_SendInvitesAsync(int userId, System.IntPtr sessionReference, [MarshalAs (UnmanagedType.LPArray, ArraySubType=UnmanagedType.LPWStr), In] string[] xboxUserIds, uint numXboxUserIds, uint titleId, [MarshalAs (UnmanagedType.LPWStr)] string contextStringId, ObjectResultCallback callback, IntPtr userData);

    /// <summary>
    /// Needs only a session reference handle. Like ClearActivityAsync, it uses
    /// GenericActionCallback.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_SetActivityAsync")]
    public static extern bool MultiplayerServiceManager_SetActivityAsync(int userId, System.IntPtr sessionReference, GenericActionCallback callback, IntPtr userData);

    /// <summary>
    /// Has the same signature as WriteSessionAsync, so arguments move between the two unchanged.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_TryWriteSessionAsync")]
    public static extern bool MultiplayerServiceManager_TryWriteSessionAsync(int userId, System.IntPtr multiplayerSession, MultiplayerSessionWriteMode multiplayerSessionWriteMode, [MarshalAs (UnmanagedType.LPWStr)] string handleId, ObjectResultCallback callback, IntPtr userData);

    /// <summary>
    /// The two text arguments are UTF-16 strings valid only for the call, and the callback is a
    /// GenericActionCallback.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerServiceManager_ShowSendGameInvitesAsync")]
    public static extern bool MultiplayerServiceManager_ShowSendGameInvitesAsync(int userId, System.IntPtr sessionReference, [MarshalAs (UnmanagedType.LPWStr)] string inviteDisplayTextId, [MarshalAs (UnmanagedType.LPWStr)] string customActivationContext, GenericActionCallback callback, IntPtr userData);
  }
  /// <summary>
  /// A list handle with only Length, GetAt and Dispose, walked from index 0 to Length minus 1.
  /// </summary>
  public class MultiplayerActivityDetailsListPlugin {
    [DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetailsList_Length")]
    public static extern unsafe uint MultiplayerActivityDetailsList_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetailsList_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerActivityDetailsList_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="MultiplayerActivityDetailsList_Dispose")]
    public static extern void MultiplayerActivityDetailsList_Dispose(System.IntPtr self);
  }
  /// <summary>
  /// GetAt is declared before Length here. Declaration order has no effect, because each method
  /// binds by its EntryPoint name.
  /// </summary>
  public class InvitationHandleIdListPlugin {
    [DllImport("Multiplayer", EntryPoint="InvitationHandleIdList_GetAt")]
    public static extern unsafe System.IntPtr InvitationHandleIdList_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="InvitationHandleIdList_Length")]
    public static extern unsafe uint InvitationHandleIdList_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="InvitationHandleIdList_Dispose")]
    public static extern void InvitationHandleIdList_Dispose(System.IntPtr self);
  }
  /// <summary>
  /// Session state accessors: counts, flags and enum-like values as numbers, text as pointers, and
  /// Keywords through the list pattern.
  /// </summary>
  public class MultiplayerSessionStatesPlugin {
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_AcceptedMemberCount")]
    public static extern unsafe uint MultiplayerSessionStates_AcceptedMemberCount(System.IntPtr self);

    /// <summary>
    /// IsMyTurn comes back as int, so converting it to bool is up to the caller.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_IsMyTurn")]
    public static extern unsafe int MultiplayerSessionStates_IsMyTurn(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_JoinRestriction")]
    public static extern unsafe uint MultiplayerSessionStates_JoinRestriction(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_Keywords")]
    public static extern unsafe System.IntPtr MultiplayerSessionStates_Keywords(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_Keywords_Length")]
    public static extern uint MultiplayerSessionStates_Keywords_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_Keywords_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerSessionStates_Keywords_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_Keywords_Dispose")]
    public static extern void MultiplayerSessionStates_Keywords_Dispose(System.IntPtr self);

    /// <summary>
    /// Returns a pointer that is separate from this states handle. Disposing the states handle is a
    /// different call from anything done with this pointer.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_SessionReference")]
    public static extern unsafe System.IntPtr MultiplayerSessionStates_SessionReference(System.IntPtr self);

    /// <summary>
    /// Returns a 64-bit unsigned value like JoinTime, with no conversion on the managed side.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_StartTime")]
    public static extern unsafe ulong MultiplayerSessionStates_StartTime(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_Status")]
    public static extern unsafe uint MultiplayerSessionStates_Status(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_Visibility")]
    public static extern unsafe uint MultiplayerSessionStates_Visibility(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_XboxUserId")]
    public static extern unsafe System.IntPtr MultiplayerSessionStates_XboxUserId(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStates_Dispose")]
    public static extern void MultiplayerSessionStates_Dispose(System.IntPtr self);
  }
  /// <summary>
  /// A list handle with only Length, GetAt and Dispose. Indices are checked only by the caller
  /// against Length.
  /// </summary>
  public class MultiplayerSessionStatesListPlugin {
    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStatesList_Length")]
    public static extern unsafe uint MultiplayerSessionStatesList_Length(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStatesList_GetAt")]
    public static extern unsafe System.IntPtr MultiplayerSessionStatesList_GetAt(System.IntPtr self, uint idx);

    [DllImport("Multiplayer", EntryPoint="MultiplayerSessionStatesList_Dispose")]
    public static extern void MultiplayerSessionStatesList_Dispose(System.IntPtr self);
  }
  /// <summary>
  /// Write result accessors. Succeeded comes back as int and Status as uint, while Session and
  /// Details return raw pointers.
  /// </summary>
  public class WriteSessionResultPlugin {
    [DllImport("Multiplayer", EntryPoint="WriteSessionResult_Details")]
    public static extern unsafe System.IntPtr WriteSessionResult_Details(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="WriteSessionResult_Session")]
    public static extern unsafe System.IntPtr WriteSessionResult_Session(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="WriteSessionResult_Status")]
    public static extern unsafe uint WriteSessionResult_Status(System.IntPtr self);

    [DllImport("Multiplayer", EntryPoint="WriteSessionResult_Succeeded")]
    public static extern unsafe int WriteSessionResult_Succeeded(System.IntPtr self);

    /// <summary>
    /// Releases the result handle. It takes the same handle that the other WriteSessionResult
    /// exports read from.
    /// </summary>
    [DllImport("Multiplayer", EntryPoint="WriteSessionResult_Dispose")]
    public static extern void WriteSessionResult_Dispose(System.IntPtr self);
  }
}
