/*
 * Six string lists over native collections, each a WrappedCachedList<string> whose overrides
 * differ only in which plugin entry points they call. Encounters and groups use session-member
 * entry points, and host candidates use session ones. Initiator user IDs use session constants,
 * keywords use session states, and invitation handle IDs use their own list plugin. Every override
 * uses the inherited m_Self list handle. Each element is read by index and copied with
 * Marshal.PtrToStringUni, which reads a null-terminated UTF-16 string and returns null for a zero
 * pointer.
 */
using System;

namespace Multiplayer
{
    public class EncountersList : UnityAOT.WrappedCachedList<System.String>
    {
        public EncountersList(System.IntPtr self) : base(self)
        {
        }
        public EncountersList() : base()
        {
        }
        /// <summary>
        /// The Int32 index is cast to UInt32 for the native GetAt, so indexes 0 through Length-1
        /// pass through unchanged.
        /// </summary>
        protected override System.String CreateIthElement(System.Int32 i)
        {
            System.IntPtr result = MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Encounters_GetAt(m_Self, (System.UInt32)i);
            // PtrToStringUni copies the characters into a new managed string; the native pointer
            // is not stored or freed here.
            return System.Runtime.InteropServices.Marshal.PtrToStringUni(result);
        }
        protected override void SetupLength()
        {
            // Length comes from the native encounters count, not from any managed state.
            this.Length = MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Encounters_Length(m_Self);
        }
        protected override void DisposeChild()
        {
            // Disposes the native list handle only; strings already returned are managed copies
            // and stay usable.
            MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Encounters_Dispose(m_Self);
        }
    }
    public class GroupsList : UnityAOT.WrappedCachedList<System.String>
    {
        public GroupsList(System.IntPtr self) : base(self)
        {
        }
        public GroupsList() : base()
        {
        }
        protected override System.String CreateIthElement(System.Int32 i)
        {
            System.IntPtr result = MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Groups_GetAt(m_Self, (System.UInt32)i);
            return System.Runtime.InteropServices.Marshal.PtrToStringUni(result);
        }
        protected override void SetupLength()
        {
            this.Length = MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Groups_Length(m_Self);
        }
        protected override void DisposeChild()
        {
            MultiplayerSessionMemberPlugin.MultiplayerSessionMember_Groups_Dispose(m_Self);
        }
    }

    public class HostCandidatesList : UnityAOT.WrappedCachedList<System.String>
    {
        public HostCandidatesList(System.IntPtr self) : base(self)
        {
        }
        public HostCandidatesList() : base()
        {
        }
        protected override System.String CreateIthElement(System.Int32 i)
        {
            // Unlike the member lists above, host candidates are read through the multiplayer
            // session entry points.
            System.IntPtr result = MultiplayerSessionPlugin.MultiplayerSession_HostCandidates_GetAt(m_Self, (System.UInt32)i);
            return System.Runtime.InteropServices.Marshal.PtrToStringUni(result);
        }
        protected override void SetupLength()
        {
            this.Length = MultiplayerSessionPlugin.MultiplayerSession_HostCandidates_Length(m_Self);
        }
        protected override void DisposeChild()
        {
            MultiplayerSessionPlugin.MultiplayerSession_HostCandidates_Dispose(m_Self);
        }
    }
    public class InitiatorXboxUserIdsList : UnityAOT.WrappedCachedList<System.String>
    {
        public InitiatorXboxUserIdsList(System.IntPtr self) : base(self)
        {
        }
        public InitiatorXboxUserIdsList() : base()
        {
        }
        protected override System.String CreateIthElement(System.Int32 i)
        {
            // Initiator user IDs come from the session constants entry points and are marshaled
            // the same way as the other lists.
            System.IntPtr result = MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_InitiatorXboxUserIds_GetAt(m_Self, (System.UInt32)i);
            return System.Runtime.InteropServices.Marshal.PtrToStringUni(result);
        }
        protected override void SetupLength()
        {
            this.Length = MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_InitiatorXboxUserIds_Length(m_Self);
        }
        protected override void DisposeChild()
        {
            MultiplayerSessionConstantsPlugin.MultiplayerSessionConstants_InitiatorXboxUserIds_Dispose(m_Self);
        }
    }
    public class InvitationHandleIdList : UnityAOT.WrappedCachedList<System.String>
    {
        public InvitationHandleIdList(System.IntPtr self) : base(self)
        {
        }
        public InvitationHandleIdList() : base()
        {
        }
        protected override System.String CreateIthElement(System.Int32 i)
        {
            // The only list here backed by its own plugin class rather than a session or member
            // plugin.
            System.IntPtr result = InvitationHandleIdListPlugin.InvitationHandleIdList_GetAt(m_Self, (System.UInt32)i);
            return System.Runtime.InteropServices.Marshal.PtrToStringUni(result);
        }
        protected override void SetupLength()
        {
            this.Length = InvitationHandleIdListPlugin.InvitationHandleIdList_Length(m_Self);
        }
        protected override void DisposeChild()
        {
            InvitationHandleIdListPlugin.InvitationHandleIdList_Dispose(m_Self);
        }
    }
    public class KeywordsList : UnityAOT.WrappedCachedList<System.String>
    {
        public KeywordsList(System.IntPtr self) : base(self)
        {
        }
        public KeywordsList() : base()
        {
        }
        protected override System.String CreateIthElement(System.Int32 i)
        {
            // Keywords come from the session states entry points.
            System.IntPtr result = MultiplayerSessionStatesPlugin.MultiplayerSessionStates_Keywords_GetAt(m_Self, (System.UInt32)i);
            return System.Runtime.InteropServices.Marshal.PtrToStringUni(result);
        }
        protected override void SetupLength()
        {
            this.Length = MultiplayerSessionStatesPlugin.MultiplayerSessionStates_Keywords_Length(m_Self);
        }
        protected override void DisposeChild()
        {
            MultiplayerSessionStatesPlugin.MultiplayerSessionStates_Keywords_Dispose(m_Self);
        }
    }
}
