/*
 * Wraps a native handle to peer-to-peer requirements, reading a minimum bandwidth in kilobits per
 * second and a maximum latency from the plugin on each property access. The handle comes from the
 * constructor or SetNativePtr and is released once, by Dispose or the finalizer.
 */
using System;

namespace Multiplayer
{
    // @interface MultiplayerPeerToPeerRequirements : NSObject

    public class MultiplayerPeerToPeerRequirements : UnityAOT.IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        // @property (readonly) uint64_t BandwidthMinimumInKilobitsPerSecond;
        public ulong BandwidthMinimumInKilobitsPerSecond { get { return MultiplayerPeerToPeerRequirementsPlugin.MultiplayerPeerToPeerRequirements_BandwidthMinimumInKilobitsPerSecond(m_Self); } }

        // @property (readonly) int64_t LatencyMaximum;
        public long LatencyMaximum { get { return MultiplayerPeerToPeerRequirementsPlugin.MultiplayerPeerToPeerRequirements_LatencyMaximum(m_Self); } }

        public MultiplayerPeerToPeerRequirements(IntPtr self)
        {
            SetNativePtr(self);
        }

        public MultiplayerPeerToPeerRequirements()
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

        ~MultiplayerPeerToPeerRequirements()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The zero check and the reset that follows keep the native dispose from running
            // twice.
            if (m_Self != IntPtr.Zero)
            {
                MultiplayerPeerToPeerRequirementsPlugin.MultiplayerPeerToPeerRequirements_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
