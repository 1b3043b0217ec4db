/*
 * Wraps native party-state-changed event data and exposes the party view it carries. The native
 * pointer is released on Dispose or finalization.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyStateChangedEventArgs : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        private PartyView m_PartyView;

        public PartyView PartyView
        {
            get
            {
                // Lazy lookup. A zero pointer from the plugin leaves m_PartyView null, so the
                // property returns null and asks the native side again on the next read. A
                // non-zero pointer is wrapped once and reused.
                if (m_PartyView == null)
                {
                    var ptr = PartyStateChangedEventArgsPlugin.PartyStateChangedEventArgs_PartyView(m_Self);
                    if(ptr != IntPtr.Zero)
                    {
                        m_PartyView = new PartyView(ptr);
                    }
                }
                return m_PartyView;
            }
        }

        public PartyStateChangedEventArgs(IntPtr self)
        {
            SetNativePtr(self);
        }

        public PartyStateChangedEventArgs()
        {
            m_Self = IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~PartyStateChangedEventArgs()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                // Releases only the event-args pointer; a cached PartyView wrapper is not disposed
                // here and releases its own pointer through its own Dispose or finalizer.
                PartyStateChangedEventArgsPlugin.PartyStateChangedEventArgs_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
