/*
 * Adapts a party view's native members-grouped-by-device collection to WrappedCachedList and wraps
 * each element as a PartyMemberDeviceGroup.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyMemberDeviceGroupList : WrappedCachedList<PartyMemberDeviceGroup>
    { 
        public PartyMemberDeviceGroupList(IntPtr self) : base(self)
        {
        }
        public PartyMemberDeviceGroupList() : base()
        {
        }

        protected override PartyMemberDeviceGroup CreateIthElement(int i)
        {
            // Makes a new group wrapper on each call, around the pointer the plugin returns for
            // index i cast to UInt32.
            return new PartyMemberDeviceGroup(PartyViewPlugin.PartyView_MembersGroupedByDevice_GetAt(m_Self, (UInt32)i));
        }

        protected override void SetupLength()
        {
            Length = PartyViewPlugin.PartyView_MembersGroupedByDevice_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // Releases the native collection handle m_Self, which is inherited from the base list.
            PartyViewPlugin.PartyView_MembersGroupedByDevice_Dispose(m_Self);
        }
    }
}
