/*
 * Wraps a native party plugin for managed callers: static methods forward each request to a
 * PartyPlugin function, and static events relay the plugin's notifications. Notifications reach
 * those events through five static thunks that only the constructor registers, normally reached
 * through Create; Dispose, reached through Destroy, unregisters the same thunks. Each asynchronous
 * request builds an operation object, passes its handle to the plugin as user data together with a
 * completion thunk, and returns what Validate makes of the plugin's immediate reply. When the
 * plugin calls back, an object thunk recovers the operation from that user data, completes it and
 * then frees its handle. Every thunk catches and logs exceptions rather than letting them escape.
 */
using System;
using UnityPlugin;
using UnityAOT;

namespace Multiplayer
{
    /// <summary>
    /// Implements IDisposable only to undo the native registrations made in the constructor;
    /// instances hold no other state, since the events and request methods are all static.
    /// </summary>
    public class Party : IDisposable
    {
        /// <summary>
        /// Each of the five delegate types takes one event-args object, which the matching thunk
        /// builds from the native pointer or leaves null when that pointer is zero.
        /// </summary>
        public delegate void OnPartyStateChangedDelegate(PartyStateChangedEventArgs payload);

        public delegate void OnPartyRosterChangedDelegate(PartyRosterChangedEventArgs payload);

        public delegate void OnGamePlayersChangedDelegate(GamePlayersChangedEventArgs payload);

        public delegate void OnGameSessionReadyDelegate(GameSessionReadyEventArgs payload);

        public delegate void OnMatchStatusChangedDelegate(MatchStatusChangedEventArgs payload);

        /// <summary>
        /// Holds the single instance built by Create; it is null before Create and after Destroy,
        /// and both methods test it to decide whether to act.
        /// </summary>
        private static Party gInstance = null;

        /// <summary>
        /// Registers one static thunk per notification, passing IntPtr.Zero as user data because
        /// the thunks raise static events and need no per-registration context.
        /// </summary>
        public Party()
        {
            PartyPlugin.Party_RegisterForGamePlayersChanged(EventGamePlayersChangedThunk, IntPtr.Zero);
            PartyPlugin.Party_RegisterForGameSessionReady(EventGameSessionReadyThunk, IntPtr.Zero);
            PartyPlugin.Party_RegisterForMatchStatusChanged(EventMatchStatusChangedThunk, IntPtr.Zero);
            PartyPlugin.Party_RegisterForPartyRosterChanged(EventPartyRosterChangedThunk, IntPtr.Zero);
            PartyPlugin.Party_RegisterForPartyStateChanged(EventPartyStateChangedThunk, IntPtr.Zero);
        }

        /// <summary>
        /// Unregisters each thunk by passing the same static method the constructor registered, so
        /// the two lists must name the same five thunks; handlers attached to the static events are
        /// not detached here.
        /// </summary>
        public void Dispose()
        {
            PartyPlugin.Party_UnRegisterForGamePlayersChanged(EventGamePlayersChangedThunk);
            PartyPlugin.Party_UnRegisterForGameSessionReady(EventGameSessionReadyThunk);
            PartyPlugin.Party_UnRegisterForMatchStatusChanged(EventMatchStatusChangedThunk);
            PartyPlugin.Party_UnRegisterForPartyRosterChanged(EventPartyRosterChangedThunk);
            PartyPlugin.Party_UnRegisterForPartyStateChanged(EventPartyStateChangedThunk);
        }

        ////
        /// <summary>
        /// Create the Party Singleton
        /// </summary>
        ////
        public static void Create()
        {
            // Repeated calls do nothing while an instance exists, so the native registrations
            // happen once per Create and Destroy cycle.
            if (gInstance == null)
            {
                gInstance = new Multiplayer.Party();
            }
        }

        ////
        /// <summary>
        /// Destroy the Party Singleton
        /// </summary>
        ////
        public static void Destroy()
        {
            if (gInstance != null)
            {
                // Dispose runs before the field is cleared, so a later Create starts with the
                // thunks unregistered and registers them afresh.
                gInstance.Dispose();
                gInstance = null;
            }
        }

        /// <summary>
        /// MonoPInvokeCallback lets an ahead-of-time compiled build hand this static method to
        /// native code as a callback; the same holds for every thunk below.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void EventGamePlayersChangedThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            // The try block stops an exception from the args constructor or from a subscriber from
            // unwinding into the native caller; it is formatted and logged instead.
            try
            {
                // A zero lresult gives subscribers a null payload, so handlers must allow for
                // null; any other pointer is wrapped in a new args object before the event is
                // raised.
                GamePlayersChangedEventArgs args = lresult != IntPtr.Zero ? new GamePlayersChangedEventArgs(lresult) : null;
                // Skips the invoke when no handler is attached, since invoking a null event field
                // would throw NullReferenceException.
                if (OnGamePlayersChanged != null)
                {
                    OnGamePlayersChanged(args);
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        /// <summary>
        /// Same shape as the game-players thunk: a null args object for a zero pointer, then
        /// OnGameSessionReady is raised only if it has subscribers.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void EventGameSessionReadyThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GameSessionReadyEventArgs args = lresult != IntPtr.Zero ? new GameSessionReadyEventArgs(lresult) : null;
                if (OnGameSessionReady != null)
                {
                    OnGameSessionReady(args);
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        /// <summary>
        /// Relays match-status notifications the same way; a failure in a handler is logged and
        /// later notifications still arrive through this thunk.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void EventMatchStatusChangedThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                MatchStatusChangedEventArgs args = lresult != IntPtr.Zero ? new MatchStatusChangedEventArgs(lresult) : null;
                if (OnMatchStatusChanged != null)
                {
                    OnMatchStatusChanged(args);
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        /// <summary>
        /// Roster changes follow the same null-pointer rule, so a handler may receive null rather
        /// than an empty roster object.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void EventPartyRosterChangedThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                PartyRosterChangedEventArgs args = lresult != IntPtr.Zero ? new PartyRosterChangedEventArgs(lresult) : null;
                if (OnPartyRosterChanged != null)
                {
                    OnPartyRosterChanged(args);
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        /// <summary>
        /// Party-state notifications use the same pattern as the other four event thunks.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void EventPartyStateChangedThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                PartyStateChangedEventArgs args = lresult != IntPtr.Zero ? new PartyStateChangedEventArgs(lresult) : null;
                if (OnPartyStateChanged != null)
                {
                    OnPartyStateChanged(args);
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        /// <summary>
        /// The events are static, so handlers can subscribe before Create; the thunks that raise
        /// them are registered only by the constructor.
        /// </summary>
        public static event OnGamePlayersChangedDelegate OnGamePlayersChanged;

        public static event OnGameSessionReadyDelegate OnGameSessionReady;

        public static event OnMatchStatusChangedDelegate OnMatchStatusChanged;

        public static event OnPartyRosterChangedDelegate OnPartyRosterChanged;

        public static event OnPartyStateChangedDelegate OnPartyStateChanged;

        /// <summary>
        /// Reads joinability straight from the plugin on each call; no value is cached on the
        /// managed side.
        /// </summary>
        public static SessionJoinability GetJoinability()
        {
            return PartyPlugin.Party_GetJoinability();
        }

        /// <summary>
        /// Writes through to the plugin with no managed-side check of val.
        /// </summary>
        public static void SetJoinability(SessionJoinability val)
        {
            PartyPlugin.Party_SetJoinability(val);
        }

        public static System.String GetPartyId()
        {
            // Passes the plugin getter itself rather than its result, leaving MarshalString to
            // call it and turn the native value into a managed string.
            return Utils.MarshalString(PartyPlugin.Party_GetPartyId);
        }

        /// <summary>
        /// The count goes to the plugin as Int32 here, whereas the string-array and
        /// RemoveLocalUsersAsync requests cast their counts to UInt32.
        /// </summary>
        public static ActionAsyncOp AddLocalUsersAsync(System.Int32 actingUser, System.Int32[] localUsersToAdd, ActionAsyncOp.ActionAsyncCallback callback)
        {
            // The operation receives the caller's callback and the logging method; its handle is
            // passed as the user data alongside GenericActionThunk.
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // The caller gets whatever Validate returns for the plugin's immediate reply; how a
            // rejected start is reported is decided inside Validate.
            return asyncObject.Validate(PartyPlugin.Party_AddLocalUsersAsync(actingUser, localUsersToAdd, localUsersToAdd != null ? localUsersToAdd.Length : 0, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp DisassociateGameSessionAsync(System.Int32 actingUser, WindowsMultiplayerSessionReference sessionReferenceToDisassociate, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // A null session reference is sent as IntPtr.Zero rather than rejected here; every
            // method taking a WindowsMultiplayerSessionReference maps null the same way.
            return asyncObject.Validate(PartyPlugin.Party_DisassociateGameSessionAsync(actingUser, sessionReferenceToDisassociate != null ? sessionReferenceToDisassociate.GetNativePtr() : IntPtr.Zero, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static GetObjectAsyncOp<GamePlayerList> GetAvailableGamePlayersAsync(System.Int32 actingUser, GetObjectAsyncOp<GamePlayerList>.GetObjectAsyncCallback callback)
        {
            // Object-returning requests build a GetObjectAsyncOp from the callback alone, without
            // the logging method the action requests pass.
            GetObjectAsyncOp<GamePlayerList> asyncObject = new GetObjectAsyncOp<GamePlayerList>(callback);
            // Each object request gets its own static thunk, because the thunk must look up the
            // handle with the matching generic type.
            return asyncObject.Validate(PartyPlugin.Party_GetAvailableGamePlayersAsync(actingUser, ObjectGetAvailableGamePlayersAsyncThunk, asyncObject.GetHandle()));
        }

        public static GetObjectAsyncOp<GamePlayerDeviceGroupList> GetAvailableGamePlayersGroupedByDeviceAsync(System.Int32 actingUser, GetObjectAsyncOp<GamePlayerDeviceGroupList>.GetObjectAsyncCallback callback)
        {
            GetObjectAsyncOp<GamePlayerDeviceGroupList> asyncObject = new GetObjectAsyncOp<GamePlayerDeviceGroupList>(callback);
            // Same flow as GetAvailableGamePlayersAsync, but the result is grouped by device and
            // completed by its own thunk.
            return asyncObject.Validate(PartyPlugin.Party_GetAvailableGamePlayersGroupedByDeviceAsync(actingUser, ObjectGetAvailableGamePlayersGroupedByDeviceAsyncThunk, asyncObject.GetHandle()));
        }

        public static GetObjectAsyncOp<PartyView> GetPartyViewAsync(GetObjectAsyncOp<PartyView>.GetObjectAsyncCallback callback)
        {
            GetObjectAsyncOp<PartyView> asyncObject = new GetObjectAsyncOp<PartyView>(callback);
            // GetPartyViewAsync and its Ex variant build identical operations; they differ only in
            // the flags argument and in which thunk completes them.
            return asyncObject.Validate(PartyPlugin.Party_GetPartyViewAsync(ObjectGetPartyViewAsyncThunk, asyncObject.GetHandle()));
        }

        public static GetObjectAsyncOp<PartyView> GetPartyViewAsyncEx(PartyFlags flags, GetObjectAsyncOp<PartyView>.GetObjectAsyncCallback callback)
        {
            GetObjectAsyncOp<PartyView> asyncObject = new GetObjectAsyncOp<PartyView>(callback);
            return asyncObject.Validate(PartyPlugin.Party_GetPartyViewAsyncEx(flags, ObjectGetPartyViewAsyncExThunk, asyncObject.GetHandle()));
        }

        public static GetObjectAsyncOp<PartyView> GetPartyViewByPartyIdAsync(System.Int32 actingUser, System.String partyId, GetObjectAsyncOp<PartyView>.GetObjectAsyncCallback callback)
        {
            GetObjectAsyncOp<PartyView> asyncObject = new GetObjectAsyncOp<PartyView>(callback);
            // partyId is handed to the plugin as given, with no null or empty check on the managed
            // side.
            return asyncObject.Validate(PartyPlugin.Party_GetPartyViewByPartyIdAsync(actingUser, partyId, ObjectGetPartyViewByPartyIdAsyncThunk, asyncObject.GetHandle()));
        }

        public static GetObjectAsyncOp<UserPartyAssociationList> GetUserPartyAssociationsAsync(System.Int32 actingUser, System.String[] targetXboxUserIds, GetObjectAsyncOp<UserPartyAssociationList>.GetObjectAsyncCallback callback)
        {
            GetObjectAsyncOp<UserPartyAssociationList> asyncObject = new GetObjectAsyncOp<UserPartyAssociationList>(callback);
            // Example: three target ids give a count of 3 cast to UInt32; a null array is sent as
            // null with a count of 0.
            return asyncObject.Validate(PartyPlugin.Party_GetUserPartyAssociationsAsync(actingUser, targetXboxUserIds, (System.UInt32)(targetXboxUserIds != null ? targetXboxUserIds.Length : 0), ObjectGetUserPartyAssociationsAsyncThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp InviteToPartyAsync(System.Int32 actingUser, System.String[] usersToInvite, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // As with the association query, a null invite list is sent with a count of 0 rather
            // than being rejected.
            return asyncObject.Validate(PartyPlugin.Party_InviteToPartyAsync(actingUser, usersToInvite, (System.UInt32)(usersToInvite != null ? usersToInvite.Length : 0), ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp JoinPartyByIdAsync(System.Int32 actingUser, System.String partyId, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // Joining by id completes through GenericActionThunk, so the caller learns of success
            // or failure only in the callback.
            return asyncObject.Validate(PartyPlugin.Party_JoinPartyByIdAsync(actingUser, partyId, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp PullInactivePlayersAsync(System.Int32 actingUser, WindowsMultiplayerSessionReference sessionReference, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // PullInactivePlayersAsync and PullReservedPlayersAsync have identical bodies apart
            // from the plugin function they call.
            return asyncObject.Validate(PartyPlugin.Party_PullInactivePlayersAsync(actingUser, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp PullReservedPlayersAsync(System.Int32 actingUser, WindowsMultiplayerSessionReference sessionReference, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            return asyncObject.Validate(PartyPlugin.Party_PullReservedPlayersAsync(actingUser, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp RegisterGameSessionAsync(System.Int32 actingUser, WindowsMultiplayerSessionReference sessionReference, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            return asyncObject.Validate(PartyPlugin.Party_RegisterGameSessionAsync(actingUser, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp RegisterGameSessionCompareAsync(System.Int32 actingUser, WindowsMultiplayerSessionReference sessionReference, WindowsMultiplayerSessionReference sessionReferenceComparand, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // Each reference goes through the null-to-IntPtr.Zero mapping on its own, so either
            // one may be null independently of the other.
            return asyncObject.Validate(PartyPlugin.Party_RegisterGameSessionCompareAsync(actingUser, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, sessionReferenceComparand != null ? sessionReferenceComparand.GetNativePtr() : IntPtr.Zero, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp RegisterMatchSessionAsync(System.Int32 actingUser, WindowsMultiplayerSessionReference sessionReference, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // The match-session pair mirrors the game-session pair above, including the separate
            // comparand reference in the Compare form.
            return asyncObject.Validate(PartyPlugin.Party_RegisterMatchSessionAsync(actingUser, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp RegisterMatchSessionCompareAsync(System.Int32 actingUser, WindowsMultiplayerSessionReference sessionReference, WindowsMultiplayerSessionReference sessionReferenceComparand, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            return asyncObject.Validate(PartyPlugin.Party_RegisterMatchSessionCompareAsync(actingUser, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, sessionReferenceComparand != null ? sessionReferenceComparand.GetNativePtr() : IntPtr.Zero, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp RemoveLocalUsersAsync(System.Int32[] userIdsToRemove, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // Unlike the other requests this takes no acting user; only the array and its length,
            // 0 when the array is null, are sent.
            return asyncObject.Validate(PartyPlugin.Party_RemoveLocalUsersAsync(userIdsToRemove, (System.UInt32)(userIdsToRemove != null ? userIdsToRemove.Length : 0), ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        public static ActionAsyncOp SwitchPartyTitleAsync(System.Int32 actingUser, ActionAsyncOp.ActionAsyncCallback callback)
        {
            ActionAsyncOp asyncObject = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // The plugin receives only the acting user; the outcome arrives through the generic
            // action callback.
            return asyncObject.Validate(PartyPlugin.Party_SwitchPartyTitleAsync(actingUser, ActionAsyncOp.GenericActionThunk, asyncObject.GetHandle()));
        }

        /// <summary>
        /// Runs when the plugin finishes GetAvailableGamePlayersAsync; userData is the handle that
        /// method passed, so GetMyObject can map it back to the waiting operation.
        /// </summary>
        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetAvailableGamePlayersAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<GamePlayerList> asyncObject = GetObjectAsyncOp<GamePlayerList>.GetMyObject(userData);
                // When GetMyObject returns null, completion is skipped entirely: no caller
                // callback runs and no handle is freed.
                if (asyncObject != null)
                {
                    // Complete receives both the status code and the native object pointer,
                    // leaving any conversion to the operation itself.
                    asyncObject.Complete(result, lresult);
                    // FreeHandle follows Complete, so the handle is released only after completion
                    // has run; if Complete throws, FreeHandle is skipped and control goes to the
                    // catch.
                    asyncObject.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                // Exceptions go to the same log as those from the event thunks and never reach
                // native code.
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetAvailableGamePlayersGroupedByDeviceAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<GamePlayerDeviceGroupList> asyncObject = GetObjectAsyncOp<GamePlayerDeviceGroupList>.GetMyObject(userData);
                if (asyncObject != null)
                {
                    asyncObject.Complete(result, lresult);
                    asyncObject.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetPartyViewAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<PartyView> asyncObject = GetObjectAsyncOp<PartyView>.GetMyObject(userData);
                if (asyncObject != null)
                {
                    asyncObject.Complete(result, lresult);
                    asyncObject.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetPartyViewAsyncExThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<PartyView> asyncObject = GetObjectAsyncOp<PartyView>.GetMyObject(userData);
                if (asyncObject != null)
                {
                    asyncObject.Complete(result, lresult);
                    asyncObject.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetPartyViewByPartyIdAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<PartyView> asyncObject = GetObjectAsyncOp<PartyView>.GetMyObject(userData);
                if (asyncObject != null)
                {
                    asyncObject.Complete(result, lresult);
                    asyncObject.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetUserPartyAssociationsAsyncThunk(UInt32 result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<UserPartyAssociationList> asyncObject = GetObjectAsyncOp<UserPartyAssociationList>.GetMyObject(userData);
                if (asyncObject != null)
                {
                    asyncObject.Complete(result, lresult);
                    asyncObject.FreeHandle();
                }
            }
            catch (Exception ex)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(ex));
            }
        }
    }
}
