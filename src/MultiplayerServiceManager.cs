/*
 * Starts asynchronous multiplayer service requests in native code and routes their completions
 * back to managed callbacks. Each public method wraps the caller's callback in an async op, turns
 * wrapper arguments into raw handles (null becomes IntPtr.Zero) and arrays into an array plus
 * count. It then calls the plugin with a static thunk and the op's handle, and returns the op
 * after Validate receives the native return value. The thunk later turns its user-data pointer
 * back into the op, completes it with the result code and result pointer, and frees the handle,
 * catching and logging any exception.
 */
using System;

namespace Multiplayer
{
    /// <summary>
    /// Holds no state; every member is static, and each request's state lives in its op object
    /// until the thunk frees the op's handle.
    /// </summary>
    public class MultiplayerServiceManager
    {
        /// <summary>
        /// The op's type parameter, MultiplayerSession, is the same type
        /// ObjectGetCurrentSessionAsyncThunk uses to look the op up again.
        /// </summary>
        public static UnityAOT.GetObjectAsyncOp<MultiplayerSession> GetCurrentSessionAsync(int userId, ServicesMultiplayerSessionReference sessionReference, UnityAOT.GetObjectAsyncOp<MultiplayerSession>.GetObjectAsyncCallback callback)
        {
            // The op is created before the native call because its handle has to go along as the
            // user data the thunk later resolves.
            var op = new UnityAOT.GetObjectAsyncOp<MultiplayerSession>(callback);

            // A null sessionReference is sent as IntPtr.Zero rather than dereferenced.
            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_GetCurrentSessionAsync(userId, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, ObjectGetCurrentSessionAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Every filter and flag is forwarded unchanged; this wrapper applies no defaults or
        /// checks, so a maxItems of 0 or empty filter strings reach native code as given.
        /// </summary>
        public static UnityAOT.GetObjectAsyncOp<MultiplayerSessionStatesList> GetSessionsAsync(int userId, string serviceConfigurationId, string sessionTemplateNameFilter, string xboxUserIdFilter, string keywordFilter, MultiplayerSessionVisibility visibilityFilter, uint contractVersionFilter, bool includePrivateSessions, bool includeReservations, bool includeInactiveSessions, uint maxItems, UnityAOT.GetObjectAsyncOp<MultiplayerSessionStatesList>.GetObjectAsyncCallback callback)
        {
            var op = new UnityAOT.GetObjectAsyncOp<MultiplayerSessionStatesList>(callback);

            // Completion arrives through ObjectGetSessionsAsyncThunk, whose GetMyObject type must
            // match the GetObjectAsyncOp<MultiplayerSessionStatesList> created above.
            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_GetSessionsAsync(userId, serviceConfigurationId, sessionTemplateNameFilter, xboxUserIdFilter, keywordFilter, visibilityFilter, contractVersionFilter, includePrivateSessions, includeReservations, includeInactiveSessions, maxItems, ObjectGetSessionsAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Sends the given session to the plugin with the chosen write mode and handle id; the
        /// result is delivered as a MultiplayerSession.
        /// </summary>
        public static UnityAOT.GetObjectAsyncOp<MultiplayerSession> WriteSessionAsync(int userId, MultiplayerSession multiplayerSession, MultiplayerSessionWriteMode multiplayerSessionWriteMode, string handleId, UnityAOT.GetObjectAsyncOp<MultiplayerSession>.GetObjectAsyncCallback callback)
        {
            var op = new UnityAOT.GetObjectAsyncOp<MultiplayerSession>(callback);

            // Uses its own thunk even though the op type matches GetCurrentSessionAsync, so each
            // request kind has a distinct entry point back from native code.
            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_WriteSessionAsync(userId, multiplayerSession != null ? multiplayerSession.GetNativePtr() : IntPtr.Zero, multiplayerSessionWriteMode, handleId, ObjectWriteSessionAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// A request with no result object uses ActionAsyncOp and the shared GenericActionThunk
        /// instead of a dedicated thunk.
        /// </summary>
        public static UnityAOT.ActionAsyncOp ClearActivityAsync(int userId, string serviceConfigurationId, UnityAOT.ActionAsyncOp.ActionAsyncCallback callback)
        {
            // MultiplayerLog.LogCallbackException is given to the op as its second argument, the
            // same logger the object thunks below use for exceptions.
            var op = new UnityAOT.ActionAsyncOp(callback, UnityPlugin.MultiplayerLog.LogCallbackException);

            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_ClearActivityAsync(userId, serviceConfigurationId, UnityAOT.ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }

        /// <summary>
        /// Requests activities for a social group owner and group type, delivered as a
        /// MultiplayerActivityDetailsList.
        /// </summary>
        public static UnityAOT.GetObjectAsyncOp<MultiplayerActivityDetailsList> GetActivitiesForSocialGroupAsync(int userId, string serviceConfigurationId, string socialGroupOwnerXboxUserId, UnityPlugin.SocialGroupType socialGroup, UnityAOT.GetObjectAsyncOp<MultiplayerActivityDetailsList>.GetObjectAsyncCallback callback)
        {
            var op = new UnityAOT.GetObjectAsyncOp<MultiplayerActivityDetailsList>(callback);

            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_GetActivitiesForSocialGroupAsync(userId, serviceConfigurationId, socialGroupOwnerXboxUserId, socialGroup, ObjectGetActivitiesForSocialGroupAsyncThunk, op.GetHandle()));
        }

        public static UnityAOT.GetObjectAsyncOp<MultiplayerActivityDetailsList> GetActivitiesForUsersAsync(int userId, string serviceConfigurationId, string[] xboxUserIds, UnityAOT.GetObjectAsyncOp<MultiplayerActivityDetailsList>.GetObjectAsyncCallback callback)
        {
            var op = new UnityAOT.GetObjectAsyncOp<MultiplayerActivityDetailsList>(callback);

            // The count is derived here: for xboxUserIds of {"a", "b"} the plugin receives the
            // array and 2; for null it receives null and 0.
            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_GetActivitiesForUsersAsync(userId, serviceConfigurationId, xboxUserIds, (uint)(xboxUserIds != null ? xboxUserIds.Length : 0), ObjectGetActivitiesForUsersAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Looks a session up by handle id rather than by session reference.
        /// </summary>
        public static UnityAOT.GetObjectAsyncOp<MultiplayerSession> GetCurrentSessionByHandleAsync(int userId, string handleId, UnityAOT.GetObjectAsyncOp<MultiplayerSession>.GetObjectAsyncCallback callback)
        {
            var op = new UnityAOT.GetObjectAsyncOp<MultiplayerSession>(callback);

            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_GetCurrentSessionByHandleAsync(userId, handleId, ObjectGetCurrentSessionByHandleAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Takes the same filters as GetSessionsAsync, except that users are filtered by an array
        /// of ids instead of a single id string.
        /// </summary>
        public static UnityAOT.GetObjectAsyncOp<MultiplayerSessionStatesList> GetSessionsForUsersFilterAsync(int userId, string serviceConfigurationId, string sessionTemplateNameFilter, string[] xboxUserIdsFilter, string keywordFilter, MultiplayerSessionVisibility visibilityFilter, uint contractVersionFilter, bool includePrivateSessions, bool includeReservations, bool includeInactiveSessions, uint maxItems, UnityAOT.GetObjectAsyncOp<MultiplayerSessionStatesList>.GetObjectAsyncCallback callback)
        {
            var op = new UnityAOT.GetObjectAsyncOp<MultiplayerSessionStatesList>(callback);

            // xboxUserIdsFilter is sent with its length as a uint, or 0 when null; the remaining
            // arguments keep the order used by GetSessionsAsync.
            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_GetSessionsForUsersFilterAsync(userId, serviceConfigurationId, sessionTemplateNameFilter, xboxUserIdsFilter, (uint)(xboxUserIdsFilter != null ? xboxUserIdsFilter.Length : 0), keywordFilter, visibilityFilter, contractVersionFilter, includePrivateSessions, includeReservations, includeInactiveSessions, maxItems, ObjectGetSessionsForUsersFilterAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Sends invites for a session to a list of users with a title id and context string id,
        /// and the op carries the resulting invitation handle ids.
        /// </summary>
        public static UnityAOT.GetObjectAsyncOp<InvitationHandleIdList> SendInvitesAsync(int userId, ServicesMultiplayerSessionReference sessionReference, string[] xboxUserIds, uint titleId, string contextStringId, UnityAOT.GetObjectAsyncOp<InvitationHandleIdList>.GetObjectAsyncCallback callback)
        {
            var op = new UnityAOT.GetObjectAsyncOp<InvitationHandleIdList>(callback);

            // Both conversions apply here: a null sessionReference becomes IntPtr.Zero and a null
            // xboxUserIds becomes a zero count.
            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_SendInvitesAsync(userId, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, xboxUserIds, (uint)(xboxUserIds != null ? xboxUserIds.Length : 0), titleId, contextStringId, ObjectSendInvitesAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Sets activity from the session reference; completion goes through GenericActionThunk
        /// with no result object.
        /// </summary>
        public static UnityAOT.ActionAsyncOp SetActivityAsync(int userId, ServicesMultiplayerSessionReference sessionReference, UnityAOT.ActionAsyncOp.ActionAsyncCallback callback)
        {
            var op = new UnityAOT.ActionAsyncOp(callback, UnityPlugin.MultiplayerLog.LogCallbackException);

            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_SetActivityAsync(userId, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, UnityAOT.ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }

        /// <summary>
        /// Takes the same arguments as WriteSessionAsync, but the op carries a WriteSessionResult
        /// instead of a MultiplayerSession.
        /// </summary>
        public static UnityAOT.GetObjectAsyncOp<WriteSessionResult> TryWriteSessionAsync(int userId, MultiplayerSession multiplayerSession, MultiplayerSessionWriteMode multiplayerSessionWriteMode, string handleId, UnityAOT.GetObjectAsyncOp<WriteSessionResult>.GetObjectAsyncCallback callback)
        {
            var op = new UnityAOT.GetObjectAsyncOp<WriteSessionResult>(callback);

            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_TryWriteSessionAsync(userId, multiplayerSession != null ? multiplayerSession.GetNativePtr() : IntPtr.Zero, multiplayerSessionWriteMode, handleId, ObjectTryWriteSessionAsyncThunk, op.GetHandle()));
        }

        /// <summary>
        /// Unlike the other session-based calls, takes a WindowsMultiplayerSessionReference, but
        /// converts it to a handle the same way.
        /// </summary>
        public static UnityAOT.ActionAsyncOp ShowSendGameInvitesAsync(int userId, WindowsMultiplayerSessionReference sessionReference, string inviteDisplayTextId, string customActivationContext, UnityAOT.ActionAsyncOp.ActionAsyncCallback callback)
        {
            var op = new UnityAOT.ActionAsyncOp(callback, UnityPlugin.MultiplayerLog.LogCallbackException);

            return op.Validate(MultiplayerServiceManagerPlugin.MultiplayerServiceManager_ShowSendGameInvitesAsync(userId, sessionReference != null ? sessionReference.GetNativePtr() : IntPtr.Zero, inviteDisplayTextId, customActivationContext, UnityAOT.ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }

        // Thunks

        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectGetCurrentSessionAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            // The whole body is guarded because the thunk runs as a callback from native code,
            // where a managed exception must not propagate.
            try
            {
                // Turns the user-data pointer back into the op made in GetCurrentSessionAsync; the
                // generic type has to be the one that op was created with.
                var op = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<MultiplayerSession>>.GetMyObject(userData);
                // When no op is found, nothing is completed and no handle is freed.
                if (op != null)
                {
                    // Hands the native result code and result pointer to the op.
                    op.Complete(result, lresult);
                    // FreeHandle runs only after Complete returns; if Complete throws, the catch
                    // below logs the exception and the handle is not freed.
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                // The formatted exception goes to the same logger the action ops were given.
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Same sequence as ObjectGetCurrentSessionAsyncThunk, resolving a
        /// GetObjectAsyncOp&lt;MultiplayerSessionStatesList&gt; for GetSessionsAsync.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectGetSessionsAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<MultiplayerSessionStatesList>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Resolves the MultiplayerSession op for WriteSessionAsync; its body matches the other
        /// session thunks and differs only in which request passes it.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectWriteSessionAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<MultiplayerSession>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Completes GetActivitiesForSocialGroupAsync with a MultiplayerActivityDetailsList op.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectGetActivitiesForSocialGroupAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<MultiplayerActivityDetailsList>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Completes GetActivitiesForUsersAsync; it uses the same op type as the social-group thunk
        /// but is a separate entry point.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectGetActivitiesForUsersAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<MultiplayerActivityDetailsList>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Completes GetCurrentSessionByHandleAsync with a MultiplayerSession op.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectGetCurrentSessionByHandleAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<MultiplayerSession>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Completes GetSessionsForUsersFilterAsync with a MultiplayerSessionStatesList op.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectGetSessionsForUsersFilterAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<MultiplayerSessionStatesList>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Completes SendInvitesAsync by resolving an InvitationHandleIdList op.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectSendInvitesAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<InvitationHandleIdList>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }

        /// <summary>
        /// Completes TryWriteSessionAsync; its op type is WriteSessionResult, so it resolves a
        /// different op type from ObjectWriteSessionAsyncThunk.
        /// </summary>
        [UnityAOT.MonoPInvokeCallback(typeof(UnityAOT.ObjectResultCallback))]
        public static void ObjectTryWriteSessionAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                var op = UnityAOT.AsyncOp<UnityAOT.GetObjectAsyncOp<WriteSessionResult>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                // As in every thunk here, the exception is logged and swallowed rather than
                // rethrown into native code.
                UnityPlugin.MultiplayerLog.LogCallbackException(UnityPlugin.Utils.FormatException(e));
            }
        }
    }
}
