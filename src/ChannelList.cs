/*
 * Exposes a native channel list as a cached list of byte channel indices. It gives the base list
 * the length, the byte at each index and the release of the native list, all through plugin calls
 * on m_Self.
 */
using System;

namespace Multiplayer
{
    public class ChannelList : UnityAOT.WrappedCachedList<byte>
    {
        public ChannelList(System.IntPtr self) : base(self) {}
        public ChannelList() {}

        protected override byte CreateIthElement(int i)
        {
            // unchecked turns a negative index into a large uint instead of throwing, so -1
            // becomes 4294967295.
            return ChannelListPlugin.ChannelList_GetAt(m_Self, unchecked((uint)i));
        }

        protected override void SetupLength()
        {
            Length = ChannelListPlugin.ChannelList_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            ChannelListPlugin.ChannelList_Dispose(m_Self);
        }
    }
}
