namespace Multiplayer
{
    using System;
    using UnityAOT;
    using UnityPlugin;

    /// <summary>
    /// Thin managed front for the native real-time activity calls. It adds no checks, so tokens and
    /// results pass straight through.
    /// </summary>
    public class RTAMultiplayer
    {
        /// <summary>
        /// Register an event that will be called to return session changes to a registered title
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are registering for.</param>
        /// <param name="callback">The event the library will invoke when the session has been changed.</param>
        /// <param name="userData">Opaque data that will be returned along with the event.</param>
        /// <returns>A registration token that the calling thread can use to unregister for notifications.</returns>
        public static Int64 RegisterForMultiplayerSessionChangedCallback(Int32 userId , ObjectResultCallback callback , IntPtr userData)
        {
            // A returned token of zero is treated by the manager's helper as a failed
            // registration.
            return RTAMultiplayerPlugin.RTAMultiplayer_RegisterForMultiplayerSessionChangedCallback(userId , callback , userData);
        }
        /// <summary>
        /// Takes the token returned by the matching register call and reports whether native
        /// removal succeeded.
        /// </summary>
        public static bool UnRegisterForMultiplayerSessionChangedCallback(Int32 userId , Int64 eventHandler)
        {
            return RTAMultiplayerPlugin.RTAMultiplayer_UnRegisterForMultiplayerSessionChangedCallback(userId , eventHandler);
        }

        /// <summary>
        /// Register an event that will be called when the subscriptions of a registered title are lost
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are registering for.</param>
        /// <param name="callback">The event the library will invoke when the subscriptions have been lost.</param>
        /// <param name="userData">Opaque data that will be returned along with the event.</param>
        /// <returns>A registration token that the calling thread can use to unregister for notifications.</returns>
        public static Int64 RegisterMultiplayerSubscriptionsLostCallback(Int32 userId , ObjectResultCallback callback , IntPtr userData)
        {
            return RTAMultiplayerPlugin.RTAMultiplayer_RegisterMultiplayerSubscriptionsLostCallback(userId , callback , userData);
        }
        public static bool UnRegisterMultiplayerSubscriptionsLostCallback(Int32 userId , Int64 eventHandler)
        {
            return RTAMultiplayerPlugin.RTAMultiplayer_UnRegisterMultiplayerSubscriptionsLostCallback(userId , eventHandler);
        }
        /// <summary>
        /// Removes both handlers in one native call. The helper's Dispose can pass a zero token for
        /// a kind it never registered.
        /// </summary>
        public static bool UnRegisterBothMultiplayerCallback(Int32 userId , Int64 sessionChangedEventHandler , Int64 subscriptionLostEventHandler)
        {
            return RTAMultiplayerPlugin.RTAMultiplayer_UnRegisterBothMultiplayerCallback(userId , sessionChangedEventHandler , subscriptionLostEventHandler);
        }

        /// <summary>
        /// Enable subscriptions.
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are requesting the subscription for..</param>
        /// <returns> A boolean for subscription request success.</returns>
        public static bool EnableMultiplayerSubscriptions(Int32 userId)
        {
            // Enabling is per user, not per handler. The helper calls this again only after a
            // disable or a lost event has cleared its flag.
            return RTAMultiplayerPlugin.RTAMultiplayer_EnableMultiplayerSubscriptions(userId);
        }

        /// <summary>
        /// Disables subscriptions.
        /// </summary>
        /// <param name="userId">The userid of the signed-in user we are disableing the subscription for.</param>
        /// <returns> A boolean for subscription disable success.</returns>
        public static bool DisableMultiplayerSubscriptions(Int32 userId)
        {
            return RTAMultiplayerPlugin.RTAMultiplayer_DisableMultiplayerSubscriptions(userId);
        }
    }
}
