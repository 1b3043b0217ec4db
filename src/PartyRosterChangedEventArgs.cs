/*
 * PartyRosterChangedEventArgs wraps a native party-roster change event. It exposes the members
 * added and removed, the reserved members added and removed, and a party view. Each of the four
 * member lists is built on first access from its native pointer and kept. The party view is
 * wrapped only when native code returns a nonzero pointer. Dispose releases just this event's
 * handle, once, and the finalizer calls Dispose for events that were never disposed.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyRosterChangedEventArgs : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        /// <summary>
        /// Like the other list fields below, this stays null until its property is first read.
        /// </summary>
        private AddedMembersList m_AddedMembers;

        private AddedReservedMembersList m_AddedReservedMembers;

        /// <summary>
        /// This stays null while native code reports no party view.
        /// </summary>
        private PartyView m_PartyView;

        private RemovedMembersList m_RemovedMembers;

        private RemovedReservedMembersList m_RemovedReservedMembers;

        public AddedMembersList AddedMembers
        {
            get
            {
                if (m_AddedMembers == null)
                {
                    // The list is built from whatever pointer native code returns, with no zero
                    // check, and then reused.
                    m_AddedMembers = new AddedMembersList(PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_AddedMembers(m_Self));
                }
                return m_AddedMembers;
            }
        }

        public AddedReservedMembersList AddedReservedMembers
        {
            get
            {
                if (m_AddedReservedMembers == null)
                {
                    m_AddedReservedMembers = new AddedReservedMembersList(PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_AddedReservedMembers(m_Self));
                }
                return m_AddedReservedMembers;
            }
        }

        public PartyView PartyView
        {
            get
            {
                if (m_PartyView == null)
                {
                    // When the pointer is zero, m_PartyView stays null and the next read asks
                    // native code again.
                    var ptr = PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_PartyView(m_Self);
                    if(ptr != IntPtr.Zero)
                    {
                        m_PartyView = new PartyView(ptr);
                    }
                }
                return m_PartyView;
            }
        }

        public RemovedMembersList RemovedMembers
        {
            get
            {
                if (m_RemovedMembers == null)
                {
                    m_RemovedMembers = new RemovedMembersList(PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_RemovedMembers(m_Self));
                }
                return m_RemovedMembers;
            }
        }

        public RemovedReservedMembersList RemovedReservedMembers
        {
            get
            {
                if (m_RemovedReservedMembers == null)
                {
                    m_RemovedReservedMembers = new RemovedReservedMembersList(PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_RemovedReservedMembers(m_Self));
                }
                return m_RemovedReservedMembers;
            }
        }

        public PartyRosterChangedEventArgs(IntPtr self)
        {
            // The event takes ownership of the handle, and Dispose passes it to
            // PartyRosterChangedEventArgs_Dispose.
            SetNativePtr(self);
        }

        public PartyRosterChangedEventArgs()
        {
            m_Self = IntPtr.Zero;
        }

        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~PartyRosterChangedEventArgs()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                // The cached lists and party view keep their own handles and are not disposed by
                // this call.
                PartyRosterChangedEventArgsPlugin.PartyRosterChangedEventArgs_Dispose(m_Self);
                // Zeroing the handle makes the finalizer's later Dispose, or any repeated Dispose,
                // a no-op.
                m_Self = IntPtr.Zero;
            }
        }
    }
}
