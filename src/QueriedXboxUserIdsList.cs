/*
 * Adapts a user-party association's native list of queried user ids to WrappedCachedList<string>
 * and converts each element pointer to a managed string.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using System.Runtime.InteropServices;
    using UnityAOT;
    public class QueriedXboxUserIdsList : WrappedCachedList<string>
    { 
        public QueriedXboxUserIdsList(IntPtr self) : base(self)
        {
        }
        public QueriedXboxUserIdsList() : base()
        {
        }

        protected override string CreateIthElement(int i)
        {
            // Marshal.PtrToStringUni reads a null-terminated UTF-16 string and returns null for
            // IntPtr.Zero, so a missing element yields null rather than an exception.
            return Marshal.PtrToStringUni(UserPartyAssociationPlugin.UserPartyAssociation_QueriedXboxUserIds_GetAt(m_Self, (UInt32)i));
        }

        protected override void SetupLength()
        {
            Length = UserPartyAssociationPlugin.UserPartyAssociation_QueriedXboxUserIds_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            UserPartyAssociationPlugin.UserPartyAssociation_QueriedXboxUserIds_Dispose(m_Self);
        }
    }
}
