/*
 * The only native entry point for subscriptions-lost event args; it releases the object behind the
 * pointer.
 */
namespace Multiplayer
{
    using System;
    using System.Runtime.InteropServices;
    using UnityAOT;
    using UnityPlugin;

    public class RealTimeActivityMultiplayerSubscriptionsLostEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "RealTimeActivityMultiplayerSubscriptionsLostEventArgs_Dispose")]
        public static extern void RealTimeActivityMultiplayerSubscriptionsLostEventArgs_Dispose(IntPtr self);
    }
}
