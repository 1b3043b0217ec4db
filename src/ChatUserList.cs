/*
 * Exposes a native chat user list as a cached list of ChatUser objects, using plugin calls for the
 * length, the element handles and the release.
 */
using System;

namespace Multiplayer
{
    public class ChatUserList : UnityAOT.WrappedCachedList<ChatUser>
    {
        public ChatUserList(System.IntPtr self) : base(self) {}
        public ChatUserList() {}

        protected override ChatUser CreateIthElement(int i)
        {
            // Each element wraps its handle in a new ChatUser, whose Dispose or finalizer later
            // calls ChatUser_Dispose on it.
            return new ChatUser(ChatUserListPlugin.ChatUserList_GetAt(m_Self, unchecked((uint)i)));
        }

        protected override void SetupLength()
        {
            Length = ChatUserListPlugin.ChatUserList_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            ChatUserListPlugin.ChatUserList_Dispose(m_Self);
        }
    }
}
