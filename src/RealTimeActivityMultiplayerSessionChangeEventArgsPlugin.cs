/*
 * Native entry points behind RealTimeActivityMultiplayerSessionChangeEventArgs. The branch comes
 * back as a raw string pointer, the change number as an unsigned 64-bit value, and the session
 * reference as a pointer that the wrapper treats as absent when zero.
 */
namespace Multiplayer
{
    using System;
    using System.Runtime.InteropServices;
    using UnityAOT;
    using UnityPlugin;

    public class RealTimeActivityMultiplayerSessionChangeEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "RealTimeActivityMultiplayerSessionChangeEventArgs_Branch")]
        public static extern IntPtr RealTimeActivityMultiplayerSessionChangeEventArgs_Branch(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "RealTimeActivityMultiplayerSessionChangeEventArgs_ChangeNumber")]
        public static extern UInt64 RealTimeActivityMultiplayerSessionChangeEventArgs_ChangeNumber(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "RealTimeActivityMultiplayerSessionChangeEventArgs_SessionReference")]
        public static extern IntPtr RealTimeActivityMultiplayerSessionChangeEventArgs_SessionReference(IntPtr self);

        /// <summary>
        /// The wrapper calls this once for each nonzero pointer, then zeroes its own field.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "RealTimeActivityMultiplayerSessionChangeEventArgs_Dispose")]
        public static extern void RealTimeActivityMultiplayerSessionChangeEventArgs_Dispose(IntPtr self);
    }
}
