/*
 * Wraps a native party view and exposes its game and match session references, its
 * in-another-title flag, its joinability and three member collections. Each object-valued property
 * is built from a native pointer on first read and cached in a field. Scalar properties query the
 * plugin on every read. Dispose releases only the view's own pointer and leaves the cached child
 * wrappers to their own disposal.
 */
namespace Multiplayer
{
    using System;
    using UnityPlugin;
    using UnityAOT;
    public class PartyView : IWrappedObject, IDisposable
    {
        private IntPtr m_Self;

        /// <summary>
        /// Stays null while the native side reports no game session, so the getter keeps asking
        /// until a pointer appears.
        /// </summary>
        private WindowsMultiplayerSessionReference m_GameSession;

        private WindowsMultiplayerSessionReference m_MatchSession;

        private PartyMemberList m_Members;

        private PartyMemberDeviceGroupList m_MembersGroupedByDevice;

        private ReservedMembersList m_ReservedMembers;

        public WindowsMultiplayerSessionReference GameSession
        {
            get
            {
                if (m_GameSession == null)
                {
                    // A zero pointer means no session; the getter returns null without caching, so
                    // a later read queries again.
                    var ptr = PartyViewPlugin.PartyView_GameSession(m_Self);
                    if(ptr != IntPtr.Zero)
                    {
                        m_GameSession = new WindowsMultiplayerSessionReference(ptr);
                    }
                }
                return m_GameSession;
            }
        }

        public Boolean IsPartyInAnotherTitle
        {
            get
            {
                // Exactly 1 means true; any other native value gives false.
                return PartyViewPlugin.PartyView_IsPartyInAnotherTitle(m_Self) == 1;
            }
        }

        public SessionJoinability Joinability
        {
            get
            {
                // Cast straight to the enum with no range check, so a native value outside the
                // defined members becomes an unnamed SessionJoinability value.
                return (SessionJoinability)PartyViewPlugin.PartyView_Joinability(m_Self);
            }
        }

        public WindowsMultiplayerSessionReference MatchSession
        {
            get
            {
                if (m_MatchSession == null)
                {
                    // Same lazy pattern as GameSession: null while the plugin returns zero, then
                    // wrapped and cached once the pointer is non-zero.
                    var ptr = PartyViewPlugin.PartyView_MatchSession(m_Self);
                    if(ptr != IntPtr.Zero)
                    {
                        m_MatchSession = new WindowsMultiplayerSessionReference(ptr);
                    }
                }
                return m_MatchSession;
            }
        }

        public PartyMemberList Members
        {
            get
            {
                if (m_Members == null)
                {
                    // Unlike the session references, this native pointer is wrapped without a zero
                    // check and cached on first access.
                    m_Members = new PartyMemberList(PartyViewPlugin.PartyView_Members(m_Self));
                }
                return m_Members;
            }
        }

        public PartyMemberDeviceGroupList MembersGroupedByDevice
        {
            get
            {
                if (m_MembersGroupedByDevice == null)
                {
                    // Each element becomes a PartyMemberDeviceGroup, whose own Members property is
                    // another PartyMemberList.
                    m_MembersGroupedByDevice = new PartyMemberDeviceGroupList(PartyViewPlugin.PartyView_MembersGroupedByDevice(m_Self));
                }
                return m_MembersGroupedByDevice;
            }
        }

        public ReservedMembersList ReservedMembers
        {
            get
            {
                if (m_ReservedMembers == null)
                {
                    // ReservedMembersList marshals the elements as UTF-16 strings.
                    m_ReservedMembers = new ReservedMembersList(PartyViewPlugin.PartyView_ReservedMembers(m_Self));
                }
                return m_ReservedMembers;
            }
        }

        public PartyView(IntPtr self)
        {
            SetNativePtr(self);
        }

        public PartyView()
        {
            m_Self = IntPtr.Zero;
        }

        /// <summary>
        /// Replaces the pointer without releasing the old one and without clearing any cached child
        /// wrapper.
        /// </summary>
        public void SetNativePtr(IntPtr self)
        {
            m_Self = self;
        }

        public IntPtr GetNativePtr()
        {
            return m_Self;
        }

        ~PartyView()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                // Zeroing the pointer after release turns repeat calls, including the finalizer's,
                // into no-ops.
                PartyViewPlugin.PartyView_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
