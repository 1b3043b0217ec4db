/*
 * Wraps a native chat user handle and reads its state through a plugin call on each property
 * access; only the user id string has a field of its own. Native flags arrive as ints, and
 * enum-typed values arrive as uints that are cast to the managed enums. The channel list comes
 * back as a new ChannelList wrapper. Dispose and the finalizer release the handle at most once.
 */
using System;

namespace Multiplayer
{
    public class ChatUser : UnityAOT.IWrappedObject, IDisposable
    {
        /// <summary>
        /// Builds a new ChannelList on every call instead of caching one, and returns null when
        /// native code returns a zero handle.
        /// </summary>
        public ChannelList GetAllChannels()
        {
            var child = ChatUserPlugin.ChatUser_GetAllChannels(m_Self);
            if (child == IntPtr.Zero)
                return null;
            return new ChannelList(child);
        }

        public uint DynamicNeededPacketCount
        {
            get { return ChatUserPlugin.ChatUser_DynamicNeededPacketCount(m_Self); }
        }

        public bool IsLocal
        {
            // Only exactly 1 maps to true; a native 0, 2 or -1 all give false. IsLocalUserMuted
            // and IsMuted below follow the same rule.
            get { return ChatUserPlugin.ChatUser_IsLocal(m_Self) == 1; }
        }

        public bool IsLocalUserMuted
        {
            get { return ChatUserPlugin.ChatUser_IsLocalUserMuted(m_Self) == 1; }
        }

        public bool IsMuted
        {
            get { return ChatUserPlugin.ChatUser_IsMuted(m_Self) == 1; }
        }

        public float LocalRenderTargetVolume
        {
            get { return ChatUserPlugin.ChatUser_LocalRenderTargetVolume(m_Self); }
            set { ChatUserPlugin.ChatUser_SetLocalRenderTargetVolume(m_Self, value); }
        }

        public uint NumberOfPendingAudioPacketsToPlay
        {
            get { return ChatUserPlugin.ChatUser_NumberOfPendingAudioPacketsToPlay(m_Self); }
        }

        public ChatParticipantTypes ParticipantType
        {
            // Casts the raw uint to the enum with no range check, so an unknown native value gives
            // an enum value that has no named member.
            get { return (ChatParticipantTypes)ChatUserPlugin.ChatUser_ParticipantType(m_Self); }
            set { ChatUserPlugin.ChatUser_SetParticipantType(m_Self, (uint)value); }
        }

        public ChatRestriction RestrictionMode
        {
            get { return (ChatRestriction)ChatUserPlugin.ChatUser_RestrictionMode(m_Self); }
        }

        public ChatUserTalkingMode TalkingMode
        {
            get { return (ChatUserTalkingMode)ChatUserPlugin.ChatUser_TalkingMode(m_Self); }
        }

        public float Volume
        {
            get { return ChatUserPlugin.ChatUser_Volume(m_Self); }
            set { ChatUserPlugin.ChatUser_SetVolume(m_Self, value); }
        }

        public string XboxUserId
        {
            // The cache field is passed by ref together with a lambda that reads the native string
            // pointer. The lambda captures this, so it reads m_Self at the moment it runs.
            get { return UnityPlugin.Utils.MarshalCachedString(ref m_XboxUserId, () => { return ChatUserPlugin.ChatUser_XboxUserId(m_Self); }); }
        }
        
        public int UserId
        {
            get { return ChatUserPlugin.ChatUser_UserId(m_Self); }
        }

        public ChatUser(System.IntPtr self)
        {
            SetNativePtr(self);
        }

        public ChatUser()
        {
            m_Self = IntPtr.Zero;
        }

        public void SetNativePtr(System.IntPtr self)
        {
            m_Self = self;
        }

        public System.IntPtr GetNativePtr()
        {
            return m_Self;
        }

        private System.IntPtr m_Self;

        private string m_XboxUserId;

        ~ChatUser()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_Self != IntPtr.Zero)
            {
                ChatUserPlugin.ChatUser_Dispose(m_Self);
                m_Self = IntPtr.Zero;
            }
        }
    }
}
