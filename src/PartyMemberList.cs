/*
 * Adapts a native party member collection to WrappedCachedList using the PartyView_Members_*
 * plugin functions; it serves both PartyView.Members and PartyMemberDeviceGroup.Members.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyMemberList : WrappedCachedList<PartyMember>
    { 
        public PartyMemberList(IntPtr self) : base(self)
        {
        }
        public PartyMemberList() : base()
        {
        }

        protected override PartyMember CreateIthElement(int i)
        {
            // Wraps element i in a new PartyMember each time this hook runs.
            return new PartyMember(PartyViewPlugin.PartyView_Members_GetAt(m_Self, (UInt32)i));
        }

        protected override void SetupLength()
        {
            Length = PartyViewPlugin.PartyView_Members_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            PartyViewPlugin.PartyView_Members_Dispose(m_Self);
        }
    }
}
