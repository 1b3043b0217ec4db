/*
 * Declares the native Multiplayer entry points for real-time activity subscriptions: per-user
 * registration of session-changed and subscriptions-lost callbacks, their removal by token, and
 * switching a user's subscriptions on and off. RTAMultiplayer forwards to each one directly, and
 * the manager's helper stores the returned tokens, treating zero as a failed registration.
 */
namespace Multiplayer
{
    using System;
    using System.Runtime.InteropServices;
    using UnityAOT;

    public class RTAMultiplayerPlugin
    {
        /// <summary>
        /// The callback is marshalled as a native function pointer. The manager passes a static
        /// thunk marked MonoPInvokeCallback, and as userData a GCHandle pointer that the thunk
        /// turns back into its helper.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "RTAMultiplayer_RegisterForMultiplayerSessionChangedCallback")]
        public static extern Int64 RTAMultiplayer_RegisterForMultiplayerSessionChangedCallback(Int32 userId, ObjectResultCallback callback, IntPtr userData);

        [DllImport("Multiplayer", EntryPoint = "RTAMultiplayer_UnRegisterForMultiplayerSessionChangedCallback")]
        public static extern bool RTAMultiplayer_UnRegisterForMultiplayerSessionChangedCallback(Int32 userId, Int64 eventHandler);

        [DllImport("Multiplayer", EntryPoint = "RTAMultiplayer_RegisterMultiplayerSubscriptionsLostCallback")]
        public static extern Int64 RTAMultiplayer_RegisterMultiplayerSubscriptionsLostCallback(Int32 userId, ObjectResultCallback callback, IntPtr userData);

        [DllImport("Multiplayer", EntryPoint = "RTAMultiplayer_UnRegisterMultiplayerSubscriptionsLostCallback")]
        public static extern bool RTAMultiplayer_UnRegisterMultiplayerSubscriptionsLostCallback(Int32 userId, Int64 eventHandler);

        /// <summary>
        /// The helper's Dispose sends both tokens in one call, and one of them may be zero.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "RTAMultiplayer_UnRegisterBothMultiplayerCallback")]
        public static extern bool RTAMultiplayer_UnRegisterBothMultiplayerCallback(Int32 userId, Int64 sessionChangedEventHandler, Int64 subscriptionLostEventHandler);

        /// <summary>
        /// The helper sets its enabled flag only when this returns true.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "RTAMultiplayer_EnableMultiplayerSubscriptions")]
        public static extern bool RTAMultiplayer_EnableMultiplayerSubscriptions(Int32 userId);

        [DllImport("Multiplayer", EntryPoint = "RTAMultiplayer_DisableMultiplayerSubscriptions")]
        public static extern bool RTAMultiplayer_DisableMultiplayerSubscriptions(Int32 userId);
    }
}
