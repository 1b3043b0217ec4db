/*
 * Exposes the removed-member ids of native roster-changed event data as WrappedCachedList<string>,
 * reading them through PartyRosterChangedEventArgsPlugin.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using System.Runtime.InteropServices;
    using UnityAOT;
    public class RemovedMembersList : WrappedCachedList<string>
    { 
        public RemovedMembersList(IntPtr self) : base(self)
        {
        }
        public RemovedMembersList() : base()
        {
        }

        protected override string CreateIthElement(int i)
        {
            // Each element pointer is copied into a new managed string as null-terminated UTF-16;
            // a zero pointer gives null.
            return Marshal.PtrToStringUni(PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_RemovedMembers_GetAt(m_Self, (UInt32)i));
        }

        protected override void SetupLength()
        {
            Length = PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_RemovedMembers_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // Releases the native collection this list was built on.
            PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_RemovedMembers_Dispose(m_Self);
        }
    }
}
