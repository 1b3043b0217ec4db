/*
 * Holds the native pointer for a subscriptions-lost event but exposes no data from it. Its only
 * job is to release that pointer through the native Dispose, either explicitly or from the
 * finalizer.
 */
namespace Multiplayer
{
    using System;
    using UnityAOT;
    using UnityPlugin;

    public class RealTimeActivityMultiplayerSubscriptionsLostEventArgs : IWrappedObject, IDisposable
    {
        private IntPtr m_Self = IntPtr.Zero;

        #region Constructors
        public RealTimeActivityMultiplayerSubscriptionsLostEventArgs(IntPtr self)
        {
            this.SetNativePtr(self);
        }

        /// <summary>
        /// The pointer stays zero, so Dispose releases nothing.
        /// </summary>
        public RealTimeActivityMultiplayerSubscriptionsLostEventArgs()
        {
            m_Self = IntPtr.Zero;
        }
        #endregion

        #region IWrappedObject
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }
        #endregion

        #region IDisposable
        ~RealTimeActivityMultiplayerSubscriptionsLostEventArgs()
        {
			Dispose();
        }

        public void Dispose()
        {
            // The zero check makes repeated Dispose calls harmless, and zeroing after the release
            // stops the finalizer from freeing the object a second time.
            if ((m_Self != IntPtr.Zero))
            {
                RealTimeActivityMultiplayerSubscriptionsLostEventArgsPlugin.RealTimeActivityMultiplayerSubscriptionsLostEventArgs_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
        #endregion
    }
}
