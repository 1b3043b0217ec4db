/*
 * Declares the native Multiplayer entry points behind ChatUser, each taking the user handle as
 * self. The getters return plain values or handles. The setters pair with the read-write
 * properties for the two volumes and the participant type, and ChatUser_Dispose releases the
 * handle.
 */
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class ChatUserPlugin
    {
        #region DynamicNeededPacketCount

        [DllImport("Multiplayer", EntryPoint = "ChatUser_DynamicNeededPacketCount")]
        public static extern uint ChatUser_DynamicNeededPacketCount(System.IntPtr self);

        #endregion

        #region IsLocal

        /// <summary>
        /// Returns an int rather than a bool, and ChatUser maps only 1 to true. The two other flag
        /// entry points below use the same convention.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatUser_IsLocal")]
        public static extern int ChatUser_IsLocal(System.IntPtr self);

        #endregion

        #region IsLocalUserMuted

        [DllImport("Multiplayer", EntryPoint = "ChatUser_IsLocalUserMuted")]
        public static extern int ChatUser_IsLocalUserMuted(System.IntPtr self);

        #endregion

        #region IsMuted

        [DllImport("Multiplayer", EntryPoint = "ChatUser_IsMuted")]
        public static extern int ChatUser_IsMuted(System.IntPtr self);

        #endregion

        #region LocalRenderTargetVolume

        [DllImport("Multiplayer", EntryPoint = "ChatUser_LocalRenderTargetVolume")]
        public static extern float ChatUser_LocalRenderTargetVolume(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatUser_SetLocalRenderTargetVolume")]
        public static extern void ChatUser_SetLocalRenderTargetVolume(System.IntPtr self, float val);

        #endregion

        #region NumberOfPendingAudioPacketsToPlay

        [DllImport("Multiplayer", EntryPoint = "ChatUser_NumberOfPendingAudioPacketsToPlay")]
        public static extern uint ChatUser_NumberOfPendingAudioPacketsToPlay(System.IntPtr self);

        #endregion

        #region ParticipantType

        /// <summary>
        /// Enum values cross the boundary as uint. ChatUser casts between uint and
        /// ChatParticipantTypes in both directions, and RestrictionMode and TalkingMode below
        /// follow the same pattern.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatUser_ParticipantType")]
        public static extern uint ChatUser_ParticipantType(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatUser_SetParticipantType")]
        public static extern void ChatUser_SetParticipantType(System.IntPtr self, uint val);

        #endregion

        #region RestrictionMode

        [DllImport("Multiplayer", EntryPoint = "ChatUser_RestrictionMode")]
        public static extern uint ChatUser_RestrictionMode(System.IntPtr self);

        #endregion

        #region TalkingMode

        [DllImport("Multiplayer", EntryPoint = "ChatUser_TalkingMode")]
        public static extern uint ChatUser_TalkingMode(System.IntPtr self);

        #endregion

        #region Volume

        [DllImport("Multiplayer", EntryPoint = "ChatUser_Volume")]
        public static extern float ChatUser_Volume(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatUser_SetVolume")]
        public static extern void ChatUser_SetVolume(System.IntPtr self, float val);

        #endregion

        #region XboxUserId

        /// <summary>
        /// Returns a pointer to native string data, not a managed string. ChatUser passes it
        /// through UnityPlugin.Utils.MarshalCachedString together with its m_XboxUserId field.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatUser_XboxUserId")]
        public static extern System.IntPtr ChatUser_XboxUserId(System.IntPtr self);

        #endregion

        #region Dispose

        /// <summary>
        /// ChatUser calls this only while its handle is nonzero and zeroes the handle afterwards.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatUser_Dispose")]
        public static extern void ChatUser_Dispose(System.IntPtr self);
        #endregion

        /// <summary>
        /// Returns a channel list handle or IntPtr.Zero. ChatUser wraps a nonzero result in a new
        /// ChannelList, whose DisposeChild calls ChannelList_Dispose on it.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatUser_GetAllChannels")]
        public static extern System.IntPtr ChatUser_GetAllChannels(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "ChatUser_UserId")]
        public static extern int ChatUser_UserId(System.IntPtr self);

    }
}
