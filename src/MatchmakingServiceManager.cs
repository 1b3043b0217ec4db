using System;
using System.Runtime.InteropServices;
using UnityPlugin;
using UnityAOT;

namespace Multiplayer
{
    public class MatchmakingServiceManagerPlugin
    {
        /// <summary>
        /// String parameters are marshalled as null-terminated UTF-16. A null string is passed as a
        /// null pointer. The callback and userData are handed to native code for later completion.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MatchmakingServiceManager_CreateMatchTicketAsync")]
        public static extern bool MatchmakingServiceManager_CreateMatchTicketAsync(int userId, System.IntPtr ticketSessionReference, [MarshalAs(UnmanagedType.LPWStr)] System.String matchmakingServiceConfigurationId, [MarshalAs(UnmanagedType.LPWStr)] System.String hopperName, System.Int64 ticketTimeout, Multiplayer.PreserveSessionMode preserveSession, [MarshalAs(UnmanagedType.LPWStr)] System.String ticketAttributesJson, UnityAOT.ObjectResultCallback callback, System.IntPtr userData);

        [DllImport("Multiplayer", EntryPoint = "MatchmakingServiceManager_DeleteMatchTicketAsync")]
        public static extern bool MatchmakingServiceManager_DeleteMatchTicketAsync(int userId, [MarshalAs(UnmanagedType.LPWStr)] System.String serviceConfigurationId, [MarshalAs(UnmanagedType.LPWStr)] System.String hopperName, [MarshalAs(UnmanagedType.LPWStr)] System.String ticketId, UnityAOT.GenericActionCallback callback, System.IntPtr userData);

        [DllImport("Multiplayer", EntryPoint = "MatchmakingServiceManager_GetHopperStatisticsAsync")]
        public static extern bool MatchmakingServiceManager_GetHopperStatisticsAsync(int userId, [MarshalAs(UnmanagedType.LPWStr)] System.String serviceConfigurationId, [MarshalAs(UnmanagedType.LPWStr)] System.String hopperName, UnityAOT.ObjectResultCallback callback, System.IntPtr userData);

        [DllImport("Multiplayer", EntryPoint = "MatchmakingServiceManager_GetMatchTicketDetailsAsync")]
        public static extern bool MatchmakingServiceManager_GetMatchTicketDetailsAsync(int userId, [MarshalAs(UnmanagedType.LPWStr)] System.String serviceConfigurationId, [MarshalAs(UnmanagedType.LPWStr)] System.String hopperName, [MarshalAs(UnmanagedType.LPWStr)] System.String ticketId, UnityAOT.ObjectResultCallback callback, System.IntPtr userData);
    }

    /// <summary>
    /// Each public method starts one native matchmaking request and returns an async operation
    /// object. The method builds the operation around the caller's callback, then passes the
    /// operation's handle as userData together with a static thunk. Validate receives the bool the
    /// native start call returns. When the request finishes, native code calls the thunk, which
    /// recovers the operation from userData. The thunk then completes it with the result code and
    /// the result pointer, and frees the handle. The thunks carry MonoPInvokeCallback because
    /// ahead-of-time compiled Unity builds need this to call static methods from native code. They
    /// also catch every exception so that none escapes into the native caller.
    /// </summary>
    public class MatchmakingServiceManager
    {
        public static GetObjectAsyncOp<CreateMatchTicketResponse> CreateMatchTicketAsync(int userId, Multiplayer.ServicesMultiplayerSessionReference ticketSessionReference, System.String matchmakingServiceConfigurationId, System.String hopperName, System.Int64 ticketTimeout, Multiplayer.PreserveSessionMode preserveSession, System.String ticketAttributesJson, GetObjectAsyncOp<CreateMatchTicketResponse>.GetObjectAsyncCallback callback)
        {
            GetObjectAsyncOp<CreateMatchTicketResponse> operation = new GetObjectAsyncOp<CreateMatchTicketResponse>(callback);
            // A null ticketSessionReference becomes IntPtr.Zero. Otherwise the session's own
            // handle is passed without transferring ownership.
            return operation.Validate(MatchmakingServiceManagerPlugin.MatchmakingServiceManager_CreateMatchTicketAsync(userId, ticketSessionReference != null ? ticketSessionReference.GetNativePtr() : System.IntPtr.Zero, matchmakingServiceConfigurationId, hopperName, ticketTimeout, preserveSession, ticketAttributesJson, ObjectCreateMatchTicketAsyncThunk, operation.GetHandle()));
        }

        public static UnityAOT.ActionAsyncOp DeleteMatchTicketAsync(int userId, System.String serviceConfigurationId, System.String hopperName, System.String ticketId, ActionAsyncOp.ActionAsyncCallback callback)
        {
            // This operation is built with MultiplayerLog.LogCallbackException. It uses the shared
            // GenericActionThunk instead of one of the object thunks below.
            ActionAsyncOp operation = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            return operation.Validate(MatchmakingServiceManagerPlugin.MatchmakingServiceManager_DeleteMatchTicketAsync(userId, serviceConfigurationId, hopperName, ticketId, UnityAOT.ActionAsyncOp.GenericActionThunk, operation.GetHandle()));
        }

        public static GetObjectAsyncOp<HopperStatisticsResponse> GetHopperStatisticsAsync(int userId, System.String serviceConfigurationId, System.String hopperName, GetObjectAsyncOp<HopperStatisticsResponse>.GetObjectAsyncCallback callback)
        {
            GetObjectAsyncOp<HopperStatisticsResponse> operation = new GetObjectAsyncOp<HopperStatisticsResponse>(callback);
            return operation.Validate(MatchmakingServiceManagerPlugin.MatchmakingServiceManager_GetHopperStatisticsAsync(userId, serviceConfigurationId, hopperName, ObjectGetHopperStatisticsAsyncThunk, operation.GetHandle()));
        }

        public static GetObjectAsyncOp<MatchTicketDetailsResponse> GetMatchTicketDetailsAsync(int userId, System.String serviceConfigurationId, System.String hopperName, System.String ticketId, GetObjectAsyncOp<MatchTicketDetailsResponse>.GetObjectAsyncCallback callback)
        {
            GetObjectAsyncOp<MatchTicketDetailsResponse> operation = new GetObjectAsyncOp<MatchTicketDetailsResponse>(callback);
            return operation.Validate(MatchmakingServiceManagerPlugin.MatchmakingServiceManager_GetMatchTicketDetailsAsync(userId, serviceConfigurationId, hopperName, ticketId, ObjectGetMatchTicketDetailsAsyncThunk, operation.GetHandle()));
        }


        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectCreateMatchTicketAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                // userData is the handle from operation.GetHandle(), and it is turned back into
                // the operation that started this request.
                GetObjectAsyncOp<CreateMatchTicketResponse> op = AsyncOp<GetObjectAsyncOp<CreateMatchTicketResponse>>.GetMyObject(userData);
                // If the handle no longer resolves to an operation, the callback is ignored.
                if (op != null)
                {
                    op.Complete(result, lresult);
                    // The handle is freed only after Complete, so the operation stays reachable
                    // until the caller's callback has run.
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged here rather than thrown, because they would otherwise
                // unwind into native code.
                MultiplayerLog.LogCallbackException(Utils.FormatException(e));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetHopperStatisticsAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<HopperStatisticsResponse> op = AsyncOp<GetObjectAsyncOp<HopperStatisticsResponse>>.GetMyObject(userData);
                if (op != null)
                {
                    // The native result code and object pointer are handed on, and
                    // GetObjectAsyncOp turns them into the response for the caller.
                    op.Complete(result, lresult);
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(e));
            }
        }

        [MonoPInvokeCallback(typeof(ObjectResultCallback))]
        public static void ObjectGetMatchTicketDetailsAsyncThunk(uint result, IntPtr lresult, IntPtr userData)
        {
            try
            {
                GetObjectAsyncOp<MatchTicketDetailsResponse> op = AsyncOp<GetObjectAsyncOp<MatchTicketDetailsResponse>>.GetMyObject(userData);
                if (op != null)
                {
                    op.Complete(result, lresult);
                    // This frees the operation handle after the ticket-details result has been
                    // delivered.
                    op.FreeHandle();
                }
            }
            catch (Exception e)
            {
                MultiplayerLog.LogCallbackException(Utils.FormatException(e));
            }
        }

    }
}
