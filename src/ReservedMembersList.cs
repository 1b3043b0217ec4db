/*
 * Adapts a party view's native reserved-member list to WrappedCachedList<string> through
 * PartyViewPlugin.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using System.Runtime.InteropServices;
    using UnityAOT;
    public class ReservedMembersList : WrappedCachedList<string>
    { 
        public ReservedMembersList(IntPtr self) : base(self)
        {
        }
        public ReservedMembersList() : base()
        {
        }

        protected override string CreateIthElement(int i)
        {
            // Converts element i from a null-terminated UTF-16 native string; a zero pointer
            // yields null.
            return Marshal.PtrToStringUni(PartyViewPlugin.PartyView_ReservedMembers_GetAt(m_Self, (UInt32)i));
        }

        protected override void SetupLength()
        {
            Length = PartyViewPlugin.PartyView_ReservedMembers_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            PartyViewPlugin.PartyView_ReservedMembers_Dispose(m_Self);
        }
    }
}
