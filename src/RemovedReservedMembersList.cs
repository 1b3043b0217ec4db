/*
 * Same shape as RemovedMembersList, but reads the removed reserved-member ids of the
 * roster-changed event data through PartyRosterChangedEventArgsPlugin.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using System.Runtime.InteropServices;
    using UnityAOT;
    public class RemovedReservedMembersList : WrappedCachedList<string>
    { 
        public RemovedReservedMembersList(IntPtr self) : base(self)
        {
        }
        public RemovedReservedMembersList() : base()
        {
        }

        protected override string CreateIthElement(int i)
        {
            // The index is cast to UInt32 and the returned pointer is marshalled as UTF-16;
            // IntPtr.Zero becomes a null string.
            return Marshal.PtrToStringUni(PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_RemovedReservedMembers_GetAt(m_Self, (UInt32)i));
        }

        protected override void SetupLength()
        {
            Length = PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_RemovedReservedMembers_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // Releases the native reserved-member collection handle held in the inherited m_Self.
            PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_RemovedReservedMembers_Dispose(m_Self);
        }
    }
}
