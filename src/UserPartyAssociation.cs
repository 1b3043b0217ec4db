/*
 * Wraps a native user-party association and exposes its party id as a string and its queried user
 * ids as a lazily created list. The native pointer is released on Dispose or finalization.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class UserPartyAssociation : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        private String m_PartyId;

        private QueriedXboxUserIdsList m_QueriedXboxUserIds;

        public String PartyId
        {
            get
            {
                // The field goes by ref to Utils.MarshalCachedString along with a lambda that
                // reads the native party id, so any stored value lives in m_PartyId.
                return Utils.MarshalCachedString(ref m_PartyId, () => { return UserPartyAssociationPlugin.UserPartyAssociation_PartyId(m_Self); });
            }
        }

        public QueriedXboxUserIdsList QueriedXboxUserIds
        {
            get
            {
                // Built once from the native list pointer and reused afterwards; the pointer is
                // not checked for zero.
                if (m_QueriedXboxUserIds == null)
                {
                    m_QueriedXboxUserIds = new QueriedXboxUserIdsList(UserPartyAssociationPlugin.UserPartyAssociation_QueriedXboxUserIds(m_Self));
                }
                return m_QueriedXboxUserIds;
            }
        }

        public UserPartyAssociation(IntPtr self)
        {
            SetNativePtr(self);
        }

        public UserPartyAssociation()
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

        ~UserPartyAssociation()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                // Releases only the association; m_QueriedXboxUserIds is not disposed here.
                UserPartyAssociationPlugin.UserPartyAssociation_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
