/*
 * Wraps a native device group of party members. Members lazily wraps the group's native member
 * collection as a PartyMemberList, and the group pointer is released on Dispose or finalization.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyMemberDeviceGroup : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        private PartyMemberList m_Members;

        public PartyMemberList Members
        {
            get
            {
                if (m_Members == null)
                {
                    // PartyMemberList reads its elements through the PartyView_Members_*
                    // functions, so this group's member pointer is read with the same functions as
                    // PartyView.Members.
                    m_Members = new PartyMemberList(PartyMemberDeviceGroupPlugin.PartyMemberDeviceGroup_Members(m_Self));
                }
                return m_Members;
            }
        }

        public PartyMemberDeviceGroup(IntPtr self)
        {
            SetNativePtr(self);
        }

        public PartyMemberDeviceGroup()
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

        ~PartyMemberDeviceGroup()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                // Releases only the group pointer; the cached m_Members list is left alone.
                PartyMemberDeviceGroupPlugin.PartyMemberDeviceGroup_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
