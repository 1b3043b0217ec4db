/*
 * Declares the native Multiplayer entry points behind ChatPerformanceCounters, each taking the
 * counters handle as self. The timing getters return child handles, which the wrapper turns into
 * ChatPerformanceTime objects. The bandwidth getters return doubles directly, and Dispose releases
 * the counters handle.
 */
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class ChatPerformanceCountersPlugin
    {
        #region AudioThreadExecutionTime

        /// <summary>
        /// Returns a handle to a child timing object, or IntPtr.Zero, which the wrapper treats as
        /// no value and does not cache. The other timing entry points below behave the same way.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_AudioThreadExecutionTime")]
        public static extern System.IntPtr ChatPerformanceCounters_AudioThreadExecutionTime(System.IntPtr self);

        #endregion

        #region AudioThreadPeriodTime

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_AudioThreadPeriodTime")]
        public static extern System.IntPtr ChatPerformanceCounters_AudioThreadPeriodTime(System.IntPtr self);
        
        #endregion

        #region CaptureExecutionTime

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_CaptureExecutionTime")]
        public static extern System.IntPtr ChatPerformanceCounters_CaptureExecutionTime(System.IntPtr self);
        
        #endregion

        #region IncomingPacketBandwidthBitsPerSecond

        /// <summary>
        /// Returns a plain double, so there is nothing to release; the wrapper calls this on every
        /// property read.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_IncomingPacketBandwidthBitsPerSecond")]
        public static extern double ChatPerformanceCounters_IncomingPacketBandwidthBitsPerSecond(System.IntPtr self);
        
        #endregion

        #region IncomingPacketTime

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_IncomingPacketTime")]
        public static extern System.IntPtr ChatPerformanceCounters_IncomingPacketTime(System.IntPtr self);
        
        #endregion

        #region OutgoingPacketBandwidthBitsPerSecond

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_OutgoingPacketBandwidthBitsPerSecond")]
        public static extern double ChatPerformanceCounters_OutgoingPacketBandwidthBitsPerSecond(System.IntPtr self);
        
        #endregion

        #region RenderExecutionTime

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_RenderExecutionTime")]
        public static extern System.IntPtr ChatPerformanceCounters_RenderExecutionTime(System.IntPtr self);
        
        #endregion

        #region SendExecutionTime

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_SendExecutionTime")]
        public static extern System.IntPtr ChatPerformanceCounters_SendExecutionTime(System.IntPtr self);
        
        #endregion

        #region Dispose

        /// <summary>
        /// The wrapper calls this only while its handle is nonzero, and zeroes the handle
        /// afterwards.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceCounters_Dispose")]
        public static extern void ChatPerformanceCounters_Dispose(System.IntPtr self);

        #endregion
    }
}
