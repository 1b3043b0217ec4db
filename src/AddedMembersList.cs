/*
 * Two string lists read the member changes held by a native party-roster change object. Each list
 * wraps a native handle in m_Self and overrides three WrappedCachedList hooks. The hooks supply
 * the element count, the string at an index and the release call. Each hook calls the flat native
 * entry point for its own list.
 */
using System;
using System.Runtime.InteropServices;
using UnityAOT;

namespace Multiplayer
{
    public class AddedMembersList : WrappedCachedList<System.String>
    {
        public AddedMembersList(IntPtr self) : base(self)
        {
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public AddedMembersList()
        {
        }

        protected override System.String CreateIthElement(Int32 i)
        {
            // The index is cast to uint, so a negative i becomes a large unsigned index.
            // PtrToStringUni copies the native UTF-16 text into a managed string and returns null
            // for a zero pointer.
            return Marshal.PtrToStringUni(PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_AddedMembers_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_AddedMembers_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            // This releases only the list handle in m_Self through the list's own dispose entry
            // point. The parent event args object is released separately.
            PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_AddedMembers_Dispose(m_Self);
        }
    }

    public class AddedReservedMembersList : WrappedCachedList<System.String>
    {
        public AddedReservedMembersList(IntPtr self) : base(self)
        {
        }

        /// <summary>
        ///     C# Initializes uninitialized.
        /// </summary>
        public AddedReservedMembersList()
        {
        }

        protected override System.String CreateIthElement(Int32 i)
        {
            // This reads the element the same way as AddedMembersList, but from the
            // reserved-members entry points.
            return Marshal.PtrToStringUni(PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_AddedReservedMembers_GetAt(m_Self, (uint)i));
        }

        protected override void SetupLength()
        {
            Length = PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_AddedReservedMembers_Length(m_Self);
        }

        protected override void DisposeChild()
        {
            PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_AddedReservedMembers_Dispose(m_Self);
        }
    }
}
