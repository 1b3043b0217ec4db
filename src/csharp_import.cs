/*
 * Exposes the native "Multiplayer" library to managed code through P/Invoke.
 * MatchStatusChangedEventArgs is the one managed wrapper here: it owns a native event handle,
 * reads the event's session and status through MatchStatusChangedEventArgsPlugin, and releases the
 * handle when disposed. Every other class is a static group of extern entry points, one group per
 * native object kind, and native objects cross the boundary as IntPtr handles. Most groups pair
 * their accessors with a _Dispose entry, and list-valued members follow a shared handle, _Length,
 * _GetAt and _Dispose pattern. Event and async entries take a callback delegate, plus an IntPtr
 * userData on registration and start calls.
 */
using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    /// <summary>
    /// Implements UnityAOT.IWrappedObject through SetNativePtr and GetNativePtr. Dispose releases
    /// the native handle, and the finalizer calls Dispose too, so the handle is released even when
    /// callers never dispose the wrapper.
    /// </summary>
    public class MatchStatusChangedEventArgs : UnityAOT.IWrappedObject, IDisposable
    {
        /// <summary>
        /// Native handle passed as self to every MatchStatusChangedEventArgsPlugin call.
        /// IntPtr.Zero means the wrapper holds nothing, either because it was never set or because
        /// Dispose has already released it.
        /// </summary>
        private IntPtr m_Self;
        /// <summary>
        /// Cache for the MatchSession property. It stays null until a native read returns a
        /// non-zero handle, and from then on it is returned without any further native call.
        /// </summary>
        private WindowsMultiplayerSessionReference m_MatchSession;

        public WindowsMultiplayerSessionReference MatchSession
        {
            get
            {
                // Reads lazily. If the native call returns IntPtr.Zero, nothing is cached, the
                // property returns null, and the next read asks the native side again. Once a
                // wrapper is cached, later reads return that same object, even after Dispose has
                // zeroed m_Self.
                if (m_MatchSession == null)
                {
                    // The returned handle goes unchanged into a new
                    // WindowsMultiplayerSessionReference wrapper, and that wrapper's own code
                    // decides how the handle is later released.
                    IntPtr MatchSessionNative = MatchStatusChangedEventArgsPlugin.MatchStatusChangedEventArgs_MatchSession(m_Self);
                    if (MatchSessionNative != IntPtr.Zero)
                    {
                        m_MatchSession = new WindowsMultiplayerSessionReference(MatchSessionNative);
                    }
                }

                return m_MatchSession;
            }
        }

        /// <summary>
        /// Nothing is cached here, so each read makes a fresh native call. The UInt32 result is
        /// cast to MatchStatus without a range check, so a value that matches no named member comes
        /// through as an unnamed enum value instead of raising an error.
        /// </summary>
        public MatchStatus GetMatchStatus
        { 
            get 
            { 
                return (MatchStatus)MatchStatusChangedEventArgsPlugin.MatchStatusChangedEventArgs_MatchStatus(m_Self);
            }
        }

        /// <summary>
        /// Takes over the given handle. This wrapper releases it in Dispose or in the finalizer, so
        /// the same handle should not be given to a second wrapper, which would release it again.
        /// </summary>
        public MatchStatusChangedEventArgs(IntPtr self)
        {
            SetNativePtr(self);
        }

        /// <summary>
        /// Creates an empty wrapper. Its properties pass IntPtr.Zero to native code until
        /// SetNativePtr supplies a handle.
        /// </summary>
        public MatchStatusChangedEventArgs()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Replaces the handle that later native calls will use. It does not release the previous
        /// handle, and it leaves any MatchSession value already cached in place.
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
        /// Dispose does not call GC.SuppressFinalize, so this finalizer still runs after an
        /// explicit Dispose. By then m_Self is zero, so the second call does nothing.
        /// </summary>
        ~MatchStatusChangedEventArgs()
        {
            Dispose();
        }
        
        public void Dispose()
        {
            // The zero check and the reset below make repeated Dispose calls harmless. Only the
            // first call with a live handle reaches the native release.
            if (m_Self != IntPtr.Zero)
            {
                MatchStatusChangedEventArgsPlugin.MatchStatusChangedEventArgs_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Entry points for a native group of game players. Players yields a list handle that has its
    /// own Length, GetAt and Dispose entries, and GamePlayerDeviceGroup_Dispose releases the group
    /// itself. The native side sets which handle the _Length and _GetAt calls expect.
    /// </summary>
    public class GamePlayerDeviceGroupPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="GamePlayerDeviceGroup_Players")]
        public static extern IntPtr GamePlayerDeviceGroup_Players(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="GamePlayerDeviceGroup_Players_Length")]
        public static extern UInt32 GamePlayerDeviceGroup_Players_Length(IntPtr self);

        /// <summary>
        /// Takes a UInt32 index. The native side decides how an index at or beyond the reported
        /// length is handled.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="GamePlayerDeviceGroup_Players_GetAt")]
        public static extern IntPtr GamePlayerDeviceGroup_Players_GetAt(IntPtr self, UInt32 idx);

        /// <summary>
        /// Releases the list handle from GamePlayerDeviceGroup_Players, which is a separate release
        /// from GamePlayerDeviceGroup_Dispose.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="GamePlayerDeviceGroup_Players_Dispose")]
        public static extern void GamePlayerDeviceGroup_Players_Dispose(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="GamePlayerDeviceGroup_Dispose")]
        public static extern void GamePlayerDeviceGroup_Dispose(IntPtr self);
    }

    /// <summary>
    /// Per-player reads. The two times come back as raw UInt64 values whose unit and epoch the
    /// native side defines. XboxUserId comes back as an unmarshaled IntPtr, so the caller has to
    /// read it itself.
    /// </summary>
    public class GamePlayerPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="GamePlayer_LastInvitedTime")]
        public static extern UInt64 GamePlayer_LastInvitedTime(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="GamePlayer_PartyJoinTime")]
        public static extern UInt64 GamePlayer_PartyJoinTime(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="GamePlayer_XboxUserId")]
        public static extern IntPtr GamePlayer_XboxUserId(IntPtr self);

        /// <summary>
        /// Releases a player handle, such as one obtained from a _GetAt call on a player list.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="GamePlayer_Dispose")]
        public static extern void GamePlayer_Dispose(IntPtr self);
    }

    /// <summary>
    /// Reads a players-changed event, which carries two lists: a flat AvailablePlayers list and an
    /// AvailablePlayersGroupedByDevice list. Each list has its own Length, GetAt and Dispose
    /// entries. GameSession returns a handle with no release entry in this class.
    /// </summary>
    public class GamePlayersChangedEventArgsPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_AvailablePlayers")]
        public static extern IntPtr GamePlayersChangedEventArgs_AvailablePlayers(IntPtr self);
        
        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_AvailablePlayers_Length")]
        public static extern UInt32 GamePlayersChangedEventArgs_AvailablePlayers_Length(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_AvailablePlayers_GetAt")]
        public static extern IntPtr GamePlayersChangedEventArgs_AvailablePlayers_GetAt(IntPtr self, UInt32 idx);
    
        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_AvailablePlayers_Dispose")]
        public static extern void GamePlayersChangedEventArgs_AvailablePlayers_Dispose(IntPtr self);
        
        /// <summary>
        /// The grouped list follows the same four-call pattern as AvailablePlayers, and its items
        /// are themselves handles.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice")]
        public static extern IntPtr GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice(IntPtr self);
        
        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice_Length")]
        public static extern UInt32 GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice_Length(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice_GetAt")]
        public static extern IntPtr GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice_GetAt(IntPtr self, UInt32 idx);
    
        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice_Dispose")]
        public static extern void GamePlayersChangedEventArgs_AvailablePlayersGroupedByDevice_Dispose(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_GameSession")]
        public static extern IntPtr GamePlayersChangedEventArgs_GameSession(IntPtr self);
        
        /// <summary>
        /// Releases the event handle itself. The list handles read from it have their own Dispose
        /// entries above.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="GamePlayersChangedEventArgs_Dispose")]
        public static extern void GamePlayersChangedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// A game-session-ready event exposes only a session handle and its own release.
    /// </summary>
    public class GameSessionReadyEventArgsPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="GameSessionReadyEventArgs_GameSession")]
        public static extern IntPtr GameSessionReadyEventArgs_GameSession(IntPtr self);
        
        [DllImport ("Multiplayer", EntryPoint="GameSessionReadyEventArgs_Dispose")]
        public static extern void GameSessionReadyEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Backs the MatchStatusChangedEventArgs wrapper above. That wrapper calls MatchSession lazily
    /// and MatchStatus on every read, and it calls Dispose once per handle.
    /// </summary>
    public class MatchStatusChangedEventArgsPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="MatchStatusChangedEventArgs_MatchSession")]
        public static extern IntPtr MatchStatusChangedEventArgs_MatchSession(IntPtr self);
        
        /// <summary>
        /// Returns a raw UInt32, which the wrapper casts to MatchStatus.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="MatchStatusChangedEventArgs_MatchStatus")]
        public static extern UInt32 MatchStatusChangedEventArgs_MatchStatus(IntPtr self);
        
        [DllImport ("Multiplayer", EntryPoint="MatchStatusChangedEventArgs_Dispose")]
        public static extern void MatchStatusChangedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Entry points for native session references. Create builds one from three strings and returns
    /// its handle. The three getters return unmarshaled IntPtr values, and Dispose releases the
    /// reference.
    /// </summary>
    public class WindowsMultiplayerSessionReferencePlugin
    {
        /// <summary>
        /// Each string is marshaled as a null-terminated UTF-16 buffer that the marshaler frees
        /// after the call returns. Native code therefore has to copy any string it keeps beyond the
        /// call.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="WindowsMultiplayerSessionReference_Create")]
        public static extern IntPtr WindowsMultiplayerSessionReference_Create([MarshalAs(UnmanagedType.LPWStr)] string sessionName, [MarshalAs(UnmanagedType.LPWStr)] string serviceConfigId, [MarshalAs(UnmanagedType.LPWStr)] string sessionTemplateName);

        [DllImport ("Multiplayer", EntryPoint="WindowsMultiplayerSessionReference_ServiceConfigurationId")]
        public static extern IntPtr WindowsMultiplayerSessionReference_ServiceConfigurationId(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="WindowsMultiplayerSessionReference_SessionName")]
        public static extern IntPtr WindowsMultiplayerSessionReference_SessionName(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="WindowsMultiplayerSessionReference_SessionTemplateName")]
        public static extern IntPtr WindowsMultiplayerSessionReference_SessionTemplateName(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="WindowsMultiplayerSessionReference_Dispose")]
        public static extern void WindowsMultiplayerSessionReference_Dispose(IntPtr self);
    }

    /// <summary>
    /// These entries take no self handle, so they act on one native party-chat state. The bool
    /// getters use default bool return marshaling, a 4-byte Win32 BOOL, while the setter passes a
    /// 1-byte I1. Both sides must keep these sizes in step.
    /// </summary>
    public class PartyChatPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="PartyChat_IsPartyChatActive")]
        public static extern bool PartyChat_IsPartyChatActive();

        [DllImport ("Multiplayer", EntryPoint="PartyChat_SetIsPartyChatSuppressed")]
        public static extern void PartyChat_SetIsPartyChatSuppressed([MarshalAs(UnmanagedType.I1)] bool val);

        [DllImport ("Multiplayer", EntryPoint="PartyChat_GetIsPartyChatSuppressed")]
        public static extern bool PartyChat_GetIsPartyChatSuppressed();

        /// <summary>
        /// The bool returned right away is separate from the result delivered later through
        /// callback, which is given userData.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="PartyChat_GetPartyChatViewAsync")]
        public static extern bool PartyChat_GetPartyChatViewAsync(UnityAOT.ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Native code keeps only a function pointer, which does not root the delegate. The caller
        /// must hold a reference to the delegate while it is registered and pass that same delegate
        /// to the matching UnRegister entry, since unregistration receives no userData.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="PartyChat_RegisterForIsPartyChatActiveChanged")]
        public static extern void PartyChat_RegisterForIsPartyChatActiveChanged(UnityAOT.GenericBoolCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="PartyChat_RegisterForIsPartyChatSuppressedChanged")]
        public static extern void PartyChat_RegisterForIsPartyChatSuppressedChanged(UnityAOT.GenericBoolCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="PartyChat_RegisterForPartyChatViewChanged")]
        public static extern void PartyChat_RegisterForPartyChatViewChanged(UnityAOT.ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Identifies the registration only by the delegate, so it must be the same delegate that
        /// was registered.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="PartyChat_UnRegisterForIsPartyChatActiveChanged")]
        public static extern void PartyChat_UnRegisterForIsPartyChatActiveChanged(UnityAOT.GenericBoolCallback callback);

        [DllImport ("Multiplayer", EntryPoint="PartyChat_UnRegisterForIsPartyChatSuppressedChanged")]
        public static extern void PartyChat_UnRegisterForIsPartyChatSuppressedChanged(UnityAOT.GenericBoolCallback callback);

        [DllImport ("Multiplayer", EntryPoint="PartyChat_UnRegisterForPartyChatViewChanged")]
        public static extern void PartyChat_UnRegisterForPartyChatViewChanged(UnityAOT.ObjectResultCallback callback);
    }

    /// <summary>
    /// IsLocal returns Int32 rather than bool, so the caller interprets the integer. XboxUserId
    /// returns an unmarshaled IntPtr.
    /// </summary>
    public class PartyChatMemberPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="PartyChatMember_IsLocal")]
        public static extern Int32 PartyChatMember_IsLocal(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyChatMember_XboxUserId")]
        public static extern IntPtr PartyChatMember_XboxUserId(IntPtr self);
        
        [DllImport ("Multiplayer", EntryPoint="PartyChatMember_Dispose")]
        public static extern void PartyChatMember_Dispose(IntPtr self);
    }

    /// <summary>
    /// A party-chat view exposes its members as a list handle with Length, GetAt and Dispose
    /// entries, separate from PartyChatView_Dispose for the view itself.
    /// </summary>
    public class PartyChatViewPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="PartyChatView_Members")]
        public static extern IntPtr PartyChatView_Members(IntPtr self);
        
        [DllImport ("Multiplayer", EntryPoint="PartyChatView_Members_Length")]
        public static extern UInt32 PartyChatView_Members_Length(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyChatView_Members_GetAt")]
        public static extern IntPtr PartyChatView_Members_GetAt(IntPtr self, UInt32 idx);
    
        [DllImport ("Multiplayer", EntryPoint="PartyChatView_Members_Dispose")]
        public static extern void PartyChatView_Members_Dispose(IntPtr self);
        
        [DllImport ("Multiplayer", EntryPoint="PartyChatView_Dispose")]
        public static extern void PartyChatView_Dispose(IntPtr self);
    }

    /// <summary>
    /// Global toast settings with no self handle. The bool getter uses 4-byte BOOL return
    /// marshaling while the setter passes one byte. The mode enum is marshaled as its underlying
    /// integer, so that type's width must match the native one.
    /// </summary>
    public class PartyConfigPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="PartyConfig_GetSuppressGameSessionReadyToast")]
        public static extern bool PartyConfig_GetSuppressGameSessionReadyToast();

        [DllImport ("Multiplayer", EntryPoint="PartyConfig_SetSuppressGameSessionReadyToast")]
        public static extern void PartyConfig_SetSuppressGameSessionReadyToast([MarshalAs(UnmanagedType.I1)] bool val);

        [DllImport ("Multiplayer", EntryPoint="PartyConfig_GetSuppressGameSessionReadyToastMode")]
        public static extern SuppressGameSessionReadyToastMode PartyConfig_GetSuppressGameSessionReadyToastMode();

        [DllImport ("Multiplayer", EntryPoint="PartyConfig_SetSuppressGameSessionReadyToastMode")]
        public static extern void PartyConfig_SetSuppressGameSessionReadyToastMode(SuppressGameSessionReadyToastMode val);
    }

    /// <summary>
    /// Party-wide operations, none of which takes a self handle. Most entries take an int
    /// actingUser. Async entries return a bool right away and report their result later through a
    /// GenericActionCallback or an ObjectResultCallback, each given the caller's userData. Event
    /// registration follows the same delegate-lifetime rule as PartyChatPlugin.
    /// </summary>
    public class PartyPlugin
    {
        /// <summary>
        /// SessionJoinability crosses the boundary as its underlying integer in both directions.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_GetJoinability")]
        public static extern SessionJoinability Party_GetJoinability();

        [DllImport ("Multiplayer", EntryPoint="Party_SetJoinability")]
        public static extern void Party_SetJoinability(SessionJoinability val);

        /// <summary>
        /// Returns an unmarshaled IntPtr, which the caller reads itself.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_GetPartyId")]
        public static extern System.IntPtr Party_GetPartyId();

        /// <summary>
        /// Five event kinds can be registered here, each with a matching UnRegister entry below
        /// that takes only the delegate. The event objects reach the ObjectResultCallback as
        /// handles, which can be read through the matching *EventArgsPlugin class.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_RegisterForGamePlayersChanged")]
        public static extern void Party_RegisterForGamePlayersChanged(UnityAOT.ObjectResultCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_RegisterForGameSessionReady")]
        public static extern void Party_RegisterForGameSessionReady(UnityAOT.ObjectResultCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_RegisterForMatchStatusChanged")]
        public static extern void Party_RegisterForMatchStatusChanged(UnityAOT.ObjectResultCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_RegisterForPartyRosterChanged")]
        public static extern void Party_RegisterForPartyRosterChanged(UnityAOT.ObjectResultCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_RegisterForPartyStateChanged")]
        public static extern void Party_RegisterForPartyStateChanged(UnityAOT.ObjectResultCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_UnRegisterForGamePlayersChanged")]
        public static extern void Party_UnRegisterForGamePlayersChanged(UnityAOT.ObjectResultCallback callback);

        [DllImport ("Multiplayer", EntryPoint="Party_UnRegisterForGameSessionReady")]
        public static extern void Party_UnRegisterForGameSessionReady(UnityAOT.ObjectResultCallback callback);

        [DllImport ("Multiplayer", EntryPoint="Party_UnRegisterForMatchStatusChanged")]
        public static extern void Party_UnRegisterForMatchStatusChanged(UnityAOT.ObjectResultCallback callback);

        [DllImport ("Multiplayer", EntryPoint="Party_UnRegisterForPartyRosterChanged")]
        public static extern void Party_UnRegisterForPartyRosterChanged(UnityAOT.ObjectResultCallback callback);

        [DllImport ("Multiplayer", EntryPoint="Party_UnRegisterForPartyStateChanged")]
        public static extern void Party_UnRegisterForPartyStateChanged(UnityAOT.ObjectResultCallback callback);

        /// <summary>
        /// The int array is pinned or copied and passed as a pointer to its first element, and
        /// native code learns the length only from numLocalUsersToAdd. For example, the array {3,
        /// 7} is passed with a count of 2. The count must not exceed the array length. This count
        /// is an int, whereas other array entries here use uint.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_AddLocalUsersAsync")]
        public static extern bool Party_AddLocalUsersAsync(int actingUser, [In, MarshalAs (UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)]int[] localUsersToAdd, int numLocalUsersToAdd, UnityAOT.GenericActionCallback callback, IntPtr userData);

        /// <summary>
        /// The session is passed as a native session reference handle, for example one returned by
        /// WindowsMultiplayerSessionReference_Create.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_DisassociateGameSessionAsync")]
        public static extern bool Party_DisassociateGameSessionAsync(int actingUser, System.IntPtr sessionReferenceToDisassociate, UnityAOT.GenericActionCallback callback, IntPtr userData);

        /// <summary>
        /// The player list arrives through callback as an object, which can be read with the
        /// GamePlayersChangedEventArgs or GamePlayerDeviceGroup entries only if the native side
        /// returns those kinds.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_GetAvailableGamePlayersAsync")]
        public static extern bool Party_GetAvailableGamePlayersAsync(int actingUser, UnityAOT.ObjectResultCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_GetAvailableGamePlayersGroupedByDeviceAsync")]
        public static extern bool Party_GetAvailableGamePlayersGroupedByDeviceAsync(int actingUser, UnityAOT.ObjectResultCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_GetPartyViewAsync")]
        public static extern bool Party_GetPartyViewAsync(UnityAOT.ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Same as Party_GetPartyViewAsync but with an extra PartyFlags value, passed as its
        /// underlying integer.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_GetPartyViewAsyncEx")]
        public static extern bool Party_GetPartyViewAsyncEx(PartyFlags flags, UnityAOT.ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// partyId is marshaled as a UTF-16 buffer that lives only for the duration of the call.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_GetPartyViewByPartyIdAsync")]
        public static extern bool Party_GetPartyViewByPartyIdAsync(int actingUser, [MarshalAs(UnmanagedType.LPWStr)] string partyId, UnityAOT.ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Each string element is marshaled into its own UTF-16 buffer, and all of them are freed
        /// after the call. numTargetXboxUserIds gives the count native code reads, so it must not
        /// exceed the array length.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_GetUserPartyAssociationsAsync")]
        public static extern bool Party_GetUserPartyAssociationsAsync(int actingUser, [In, MarshalAs (UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] String[] targetXboxUserIds, uint numTargetXboxUserIds, UnityAOT.ObjectResultCallback callback, IntPtr userData);

        /// <summary>
        /// Uses the same string-array marshaling and the same count rule as
        /// Party_GetUserPartyAssociationsAsync. Completion is reported through a
        /// GenericActionCallback.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_InviteToPartyAsync")]
        public static extern bool Party_InviteToPartyAsync(int actingUser, [In, MarshalAs (UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]String[] usersToInvite, uint numUsersToInvite, UnityAOT.GenericActionCallback callback, IntPtr userData);
        
        [DllImport ("Multiplayer", EntryPoint="Party_JoinPartyByIdAsync")]
        public static extern bool Party_JoinPartyByIdAsync(int actingUser, [MarshalAs(UnmanagedType.LPWStr)] string partyId, UnityAOT.GenericActionCallback callback, IntPtr userData);

        /// <summary>
        /// Both pull entries take a session reference handle. Who still owns that handle after the
        /// call is defined natively.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_PullInactivePlayersAsync")]
        public static extern bool Party_PullInactivePlayersAsync(int actingUser, System.IntPtr sessionReference, UnityAOT.GenericActionCallback callback, IntPtr userData);
        
        [DllImport ("Multiplayer", EntryPoint="Party_PullReservedPlayersAsync")]
        public static extern bool Party_PullReservedPlayersAsync(int actingUser, System.IntPtr sessionReference, UnityAOT.GenericActionCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_RegisterGameSessionAsync")]
        public static extern bool Party_RegisterGameSessionAsync(int actingUser, System.IntPtr sessionReference, UnityAOT.GenericActionCallback callback, IntPtr userData);

       /// <summary>
       /// The Compare variants take a second session reference, sessionReferenceComparand,
       /// alongside the one being registered. Its role is set by the native side.
       /// </summary>
       [DllImport ("Multiplayer", EntryPoint="Party_RegisterGameSessionCompareAsync")]
        public static extern bool Party_RegisterGameSessionCompareAsync(int actingUser, System.IntPtr sessionReference, System.IntPtr sessionReferenceComparand, UnityAOT.GenericActionCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_RegisterMatchSessionAsync")]
        public static extern bool Party_RegisterMatchSessionAsync(int actingUser, System.IntPtr sessionReference, UnityAOT.GenericActionCallback callback, IntPtr userData);

        [DllImport ("Multiplayer", EntryPoint="Party_RegisterMatchSessionCompareAsync")]
        public static extern bool Party_RegisterMatchSessionCompareAsync(int actingUser, System.IntPtr sessionReference, System.IntPtr sessionReferenceComparand, UnityAOT.GenericActionCallback callback, IntPtr userData);

        /// <summary>
        /// Unlike the other party operations, this one takes no actingUser. The int array is passed
        /// with a uint count that must not exceed the array length.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_RemoveLocalUsersAsync")]
        public static extern bool Party_RemoveLocalUsersAsync([In, MarshalAs (UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)]int[] userIdsToRemove, uint numUsersToRemove, UnityAOT.GenericActionCallback callback, IntPtr userData);

        /// <summary>
        /// Takes only the acting user and a completion callback.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="Party_SwitchPartyTitleAsync")]
        public static extern bool Party_SwitchPartyTitleAsync(int actingUser, UnityAOT.GenericActionCallback callback, IntPtr userData);
    }

    /// <summary>
    /// A device group of party members follows the same pattern as GamePlayerDeviceGroupPlugin: a
    /// Members list handle with Length, GetAt and Dispose entries, plus a release for the group
    /// itself.
    /// </summary>
    public class PartyMemberDeviceGroupPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="PartyMemberDeviceGroup_Members")]
        public static extern IntPtr PartyMemberDeviceGroup_Members(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyMemberDeviceGroup_Members_Length")]
        public static extern UInt32 PartyMemberDeviceGroup_Members_Length(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyMemberDeviceGroup_Members_GetAt")]
        public static extern IntPtr PartyMemberDeviceGroup_Members_GetAt(IntPtr self, UInt32 idx);

        [DllImport ("Multiplayer", EntryPoint="PartyMemberDeviceGroup_Members_Dispose")]
        public static extern void PartyMemberDeviceGroup_Members_Dispose(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyMemberDeviceGroup_Dispose")]
        public static extern void PartyMemberDeviceGroup_Dispose(IntPtr self);
    }

    /// <summary>
    /// IsLocal returns int rather than bool. JoinTime is a raw UInt64 whose unit is set natively.
    /// XboxUserId returns an unmarshaled IntPtr.
    /// </summary>
    public class PartyMemberPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="PartyMember_IsLocal")]
        public static extern int PartyMember_IsLocal(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyMember_JoinTime")]
        public static extern UInt64 PartyMember_JoinTime(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyMember_XboxUserId")]
        public static extern IntPtr PartyMember_XboxUserId(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyMember_Dispose")]
        public static extern void PartyMember_Dispose(IntPtr self);
    }

    /// <summary>
    /// A roster change carries four lists (added, added reserved, removed and removed reserved
    /// members) plus a PartyView handle. Each list has its own Length, GetAt and Dispose entries,
    /// all separate from the event's release at PartyRosterChangedEventArgs_Dispose.
    /// </summary>
    public class PartyRosterChangedEventArgsPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_AddedMembers")]
        public static extern IntPtr PartyRosterChangedEventArgs_AddedMembers(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_AddedMembers_Length")]
        public static extern UInt32 PartyRosterChangedEventArgs_AddedMembers_Length(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_AddedMembers_GetAt")]
        public static extern IntPtr PartyRosterChangedEventArgs_AddedMembers_GetAt(IntPtr self, UInt32 idx);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_AddedMembers_Dispose")]
        public static extern void PartyRosterChangedEventArgs_AddedMembers_Dispose(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_AddedReservedMembers")]
        public static extern IntPtr PartyRosterChangedEventArgs_AddedReservedMembers(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_AddedReservedMembers_Length")]
        public static extern UInt32 PartyRosterChangedEventArgs_AddedReservedMembers_Length(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_AddedReservedMembers_GetAt")]
        public static extern IntPtr PartyRosterChangedEventArgs_AddedReservedMembers_GetAt(IntPtr self, UInt32 idx);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_AddedReservedMembers_Dispose")]
        public static extern void PartyRosterChangedEventArgs_AddedReservedMembers_Dispose(IntPtr self);

        /// <summary>
        /// PartyView returns a handle with no release entry in this class.
        /// </summary>
        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_PartyView")]
        public static extern IntPtr PartyRosterChangedEventArgs_PartyView(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_RemovedMembers")]
        public static extern IntPtr PartyRosterChangedEventArgs_RemovedMembers(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_RemovedMembers_Length")]
        public static extern UInt32 PartyRosterChangedEventArgs_RemovedMembers_Length(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_RemovedMembers_GetAt")]
        public static extern IntPtr PartyRosterChangedEventArgs_RemovedMembers_GetAt(IntPtr self, UInt32 idx);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_RemovedMembers_Dispose")]
        public static extern void PartyRosterChangedEventArgs_RemovedMembers_Dispose(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_RemovedReservedMembers")]
        public static extern IntPtr PartyRosterChangedEventArgs_RemovedReservedMembers(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_RemovedReservedMembers_Length")]
        public static extern UInt32 PartyRosterChangedEventArgs_RemovedReservedMembers_Length(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_RemovedReservedMembers_GetAt")]
        public static extern IntPtr PartyRosterChangedEventArgs_RemovedReservedMembers_GetAt(IntPtr self, UInt32 idx);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_RemovedReservedMembers_Dispose")]
        public static extern void PartyRosterChangedEventArgs_RemovedReservedMembers_Dispose(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyRosterChangedEventArgs_Dispose")]
        public static extern void PartyRosterChangedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// A party-state change exposes only a PartyView handle and the event's own release.
    /// </summary>
    public class PartyStateChangedEventArgsPlugin
    {
        [DllImport ("Multiplayer", EntryPoint="PartyStateChangedEventArgs_PartyView")]
        public static extern IntPtr PartyStateChangedEventArgs_PartyView(IntPtr self);

        [DllImport ("Multiplayer", EntryPoint="PartyStateChangedEventArgs_Dispose")]
        public static extern void PartyStateChangedEventArgs_Dispose(IntPtr self);
    }
} // namespace Multiplayer
