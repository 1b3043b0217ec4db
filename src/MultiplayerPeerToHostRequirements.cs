/*
 * Wraps a native handle to peer-to-host requirements: minimum down and up bandwidth in kilobits
 * per second, a maximum latency and the metric for choosing a host. Each value is read from the
 * plugin on every property access. The metric arrives as a number and is cast straight to
 * MultiplayMetrics, so a value outside that enum comes back as an unnamed enum value rather than
 * an error. Dispose and the finalizer release the handle once and zero it.
 */
using System;

namespace Multiplayer
{
    // @interface MultiplayerPeerToHostRequirements : NSObject

    public class MultiplayerPeerToHostRequirements : UnityAOT.IWrappedObject, IDisposable
    {
        /// <summary>
        /// IntPtr.Zero marks an empty or released wrapper; getters pass it to native code
        /// unchanged.
        /// </summary>
        private IntPtr m_Self;

        // @property (readonly) uint64_t BandwidthDownMinimumInKilobitsPerSecond;
        public ulong BandwidthDownMinimumInKilobitsPerSecond { get { return MultiplayerPeerToHostRequirementsPlugin.MultiplayerPeerToHostRequirements_BandwidthDownMinimumInKilobitsPerSecond(m_Self); } }

        // @property (readonly) uint64_t BandwidthUpMinimumInKilobitsPerSecond;
        public ulong BandwidthUpMinimumInKilobitsPerSecond { get { return MultiplayerPeerToHostRequirementsPlugin.MultiplayerPeerToHostRequirements_BandwidthUpMinimumInKilobitsPerSecond(m_Self); } }

        // @property (readonly) MultiplayerMetrics HostSelectionMetric;
        public MultiplayMetrics HostSelectionMetric { get { return (MultiplayMetrics)MultiplayerPeerToHostRequirementsPlugin.MultiplayerPeerToHostRequirements_HostSelectionMetric(m_Self); } }

        // @property (readonly) int64_t LatencyMaximum;
        public long LatencyMaximum { get { return MultiplayerPeerToHostRequirementsPlugin.MultiplayerPeerToHostRequirements_LatencyMaximum(m_Self); } }

        public MultiplayerPeerToHostRequirements(IntPtr self)
        {
            SetNativePtr(self);
        }

        public MultiplayerPeerToHostRequirements()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Replaces the handle without disposing the previous one.
        /// </summary>
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~MultiplayerPeerToHostRequirements()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Resetting to IntPtr.Zero after release lets later Dispose calls and the finalizer
            // skip the native dispose.
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerPeerToHostRequirementsPlugin.MultiplayerPeerToHostRequirements_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
