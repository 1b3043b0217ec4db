/*
 * Exposes a native party-chat member collection as a WrappedCachedList by supplying its length,
 * element and disposal hooks through PartyChatViewPlugin.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyChatMemberList : WrappedCachedList<PartyChatMember>
    { 
        public PartyChatMemberList(IntPtr self) : base(self)
        {
        }
        public PartyChatMemberList() : base()
        {
        }

        protected override PartyChatMember CreateIthElement(int i)
        {
            // Each call wraps element i in a new PartyChatMember. The int index is cast to UInt32,
            // so in an unchecked context -1 would become 4294967295.
            return new PartyChatMember(PartyChatViewPlugin.PartyChatView_Members_GetAt(m_Self, (UInt32)i));
        }

        protected override void SetupLength()
        {
            Length = PartyChatViewPlugin.PartyChatView_Members_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            PartyChatViewPlugin.PartyChatView_Members_Dispose(m_Self);
        }
    }
}
