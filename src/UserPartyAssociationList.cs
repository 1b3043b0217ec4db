/*
 * Adapts a native list of user-party associations to WrappedCachedList and wraps each element in a
 * new UserPartyAssociation.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class UserPartyAssociationList : WrappedCachedList<UserPartyAssociation>
    { 
        public UserPartyAssociationList(IntPtr self) : base(self)
        {
        }
        public UserPartyAssociationList() : base()
        {
        }

        protected override UserPartyAssociation CreateIthElement(int i)
        {
            // Every call makes a new wrapper with its own finalizer, which calls
            // UserPartyAssociation_Dispose on the element pointer.
            return new UserPartyAssociation(UserPartyAssociationListPlugin.UserPartyAssociationList_GetAt(m_Self, (UInt32)i));
        }

        protected override void SetupLength()
        {
            Length = UserPartyAssociationListPlugin.UserPartyAssociationList_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // Releases the list handle itself through UserPartyAssociationListPlugin.
            UserPartyAssociationListPlugin.UserPartyAssociationList_Dispose(m_Self);
        }
    }
}
