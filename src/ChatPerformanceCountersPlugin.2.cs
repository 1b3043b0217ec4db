using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    /// <summary>
    /// P/Invoke entry points for chat performance counters in the native "Multiplayer" library.
    /// Every call takes the native counters object as self.
    /// </summary>
    public class ChatPerformanceCountersPlugin
    {
        /// <summary>
        /// The timing counters come back as raw native pointers, not as numbers. Only the two
        /// bandwidth counters return plain doubles.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_AudioThreadExecutionTime")]
        public static extern System.IntPtr ChatPerformanceCounters_AudioThreadExecutionTime(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_AudioThreadPeriodTime")]
        public static extern System.IntPtr ChatPerformanceCounters_AudioThreadPeriodTime(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_CaptureExecutionTime")]
        public static extern System.IntPtr ChatPerformanceCounters_CaptureExecutionTime(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_IncomingPacketBandwidthBitsPerSecond")]
        public static extern double ChatPerformanceCounters_IncomingPacketBandwidthBitsPerSecond(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_IncomingPacketTime")]
        public static extern System.IntPtr ChatPerformanceCounters_IncomingPacketTime(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_OutgoingPacketBandwidthBitsPerSecond")]
        public static extern double ChatPerformanceCounters_OutgoingPacketBandwidthBitsPerSecond(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_RenderExecutionTime")]
        public static extern System.IntPtr ChatPerformanceCounters_RenderExecutionTime(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_SendExecutionTime")]
        public static extern System.IntPtr ChatPerformanceCounters_SendExecutionTime(System.IntPtr self);

        /// <summary>
        /// Releases the native counters object. Self should not be passed to the other entry points
        /// after this call.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_Dispose")]
        public static extern void ChatPerformanceCounters_Dispose(System.IntPtr self);
    }
}
