/*
 * Wraps a native party-chat view, exposes its member collection, and releases the native pointer
 * on Dispose or finalization.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyChatView : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        private PartyChatMemberList m_Members;

        public PartyChatMemberList Members
        {
            get
            {
                // The list is built from the native pointer on first access and reused afterwards;
                // a zero pointer is not checked for here.
                if (m_Members == null)
                {
                    m_Members = new PartyChatMemberList(PartyChatViewPlugin.PartyChatView_Members(m_Self));
                }
                return m_Members;
            }
        }

        public PartyChatView(IntPtr self)
        {
            SetNativePtr(self);
        }

        public PartyChatView()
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

        ~PartyChatView()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                // Only this object's pointer is released; a cached m_Members list is not disposed
                // here.
                PartyChatViewPlugin.PartyChatView_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
