using System;
using System.Runtime.InteropServices;
using UnityAOT;
using UnityPlugin;

namespace Multiplayer
{
    /// <summary>
    /// Bindings for Game Chat functions.
    /// </summary>
    public class GameChatManager
    {
        #region Performance Counters

        /// <summary>
        /// No length goes with the buffer, so it must hold every int the native side writes; here
        /// that is 2 * 5 = 10.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_GetStats")]
        public static extern void GameChatManager_GetStats([In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] int[] buffer);

        /// <summary>
        /// Slots per packet type in m_Statistics, which is the stride GetStatistic uses.
        /// </summary>
        private static int kMaxMessageTypeCount = 5;

        /// <summary>
        /// Stays null until the first RefreshStatistics call.
        /// </summary>
        private static int[] m_Statistics = null;

        /// <summary>
        /// Allocates the buffer once, then refills the same array on each call, overwriting earlier
        /// counts.
        /// </summary>
        public static void RefreshStatistics()
        {
            if (m_Statistics == null)
            {
                m_Statistics = new int[(int)ChatPacketType.kMaxChatPacketTypes * kMaxMessageTypeCount];
            }

            GameChatManager_GetStats(m_Statistics);
        }

        /// <summary>
        /// Reads the last refreshed values, so call RefreshStatistics first or m_Statistics is
        /// null. Index = packet * 5 + message: packet 1 with message 3 reads slot 8, and packet 1
        /// with message 5 is index 10 and throws IndexOutOfRangeException.
        /// </summary>
        public static int GetStatistic(ChatPacketType pType, ChatMessageType mType)
        {
            return m_Statistics[(int)pType * kMaxMessageTypeCount + (int)mType];
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes Chat Manager and Game Chat with the given options.
        /// </summary>
        public static void InitializeGameChat(ref GameChatOptions options)
        {
            GameChatManagerPlugin.GameChatManager_InitializeGameChat(ref options);
        }

        public static void Shutdown()
        {
            GameChatManagerPlugin.GameChatManager_Shutdown();
        }

        /// <summary>
        /// Closes down the chat session.
        /// </summary>
        public static void Close()
        {
            GameChatManagerPlugin.GameChatManager_Close();
        }

        public static bool IsInitialized
        {
            get { return GameChatManagerPlugin.GameChatManager_IsInitialized(); }
        }
        #endregion

        #region User management

        /// <summary>
        /// Null when native returns no list; otherwise the new ChatUserList takes the native
        /// pointer and disposes it.
        /// </summary>
        public static ChatUserList GetChatUsers()
        {
            var child = GameChatManagerPlugin.GameChatManager_GetChatUsers();
            if (child == IntPtr.Zero)
                return null;
            return new ChatUserList(child);
        }

        /// <summary>
        /// If (users != null), Add the "users" to the given chat channel index. If (users == null), add all of the local users to the desired chat channel.
        /// </summary>
        public static ActionAsyncOp AddLocalUsersToChatChannelAsync(byte channelIndex, int[] users, ActionAsyncOp.ActionAsyncCallback callback)
        {
            // The callback's exceptions go to MultiplayerLog.LogCallbackException. One static
            // GenericActionThunk serves every call, and the op's handle passed as userData is what
            // tells the calls apart.
            var op = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // A null array goes with a count of 0, which is the all-local-users case described
            // above.
            return op.Validate(GameChatManagerPlugin.GameChatManager_AddLocalUsersToChatChannelAsync(channelIndex, users, users != null ? users.Length : 0, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }

        /// <summary>
        /// Add the given user to the appropriate chat channel.
        /// </summary>
        public static ActionAsyncOp AddLocalUserToChatChannelAsync(byte channelIndex, int userId, ActionAsyncOp.ActionAsyncCallback callback)
        {
            var op = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            return op.Validate(GameChatManagerPlugin.GameChatManager_AddLocalUserToChatChannelAsync(channelIndex, userId, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }

        /// <summary>
        /// Remove the given user from the given chat channel index.
        /// </summary>
        public static ActionAsyncOp RemoveLocalUserFromChatChannelAsync(byte channelIndex, int userId, ActionAsyncOp.ActionAsyncCallback callback)
        {
            var op = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            return op.Validate(GameChatManagerPlugin.GameChatManager_RemoveLocalUserFromChatChannelAsync(channelIndex, userId, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }

        /// <summary>
        /// Toggle's a chat user's mute state from all of the chat channels.
        /// </summary>
        /// <returns> true if the user is muted after this function call, false if the user is unmuted.</returns>
        public static bool ToggleChatUserMuteState(ChatUser user)
        {
            // Reads IsMuted once, then unmutes or mutes in every channel. The return value
            // reflects the call made, not a fresh read.
            if (user != null)
            {
                if (user.IsMuted)
                {
                    UnmuteUserFromAllChannels(user);
                    return false;
                }
                else
                {
                    MuteUserFromAllChannels(user);
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Mutes all users connected to all of the various chat channels in the current chat session.
        /// </summary>
        public static void MuteAllUsersFromAllChannels()
        {
            GameChatManagerPlugin.GameChatManager_MuteAllUsersFromAllChannels();
        }

        /// <summary>
        /// Unmutes all users connected to all of various chat channels in the current chat session.
        /// </summary>
        public static void UnmuteAllUsersFromAllChannels()
        {
            GameChatManagerPlugin.GameChatManager_UnmuteAllUsersFromAllChannels();
        }

        /// <summary>
        /// Mutes the "desktopChat::ChatUser * user" from all available chat channels in a current chat session.
        /// </summary>
        /// <param name="user">The ChatUser to be muted form all chat channels.</param>
        public static void MuteUserFromAllChannels(ChatUser user)
        {
            // A null user is sent to native as IntPtr.Zero rather than rejected here.
            GameChatManagerPlugin.GameChatManager_MuteUserFromAllChannels(user != null ? user.GetNativePtr() : IntPtr.Zero);
        }

        /// <summary>
        /// Unmutes the "desktopChat::ChatUser * user" from all available chat channels in a current chat session.
        /// </summary>
        /// <param name="user">The ChatUser to be unmuted from all chat channels.</param>
        public static void UnmuteUserFromAllChannels(ChatUser user)
        {
            GameChatManagerPlugin.GameChatManager_UnmuteUserFromAllChannels(user != null ? user.GetNativePtr() : IntPtr.Zero);
        }

        /// <summary>
        /// Mutes the given user if they are the "bad reputation" list. If the user is already muted, function returns immediately.  Callback will be an ActionAsyncOp
        /// </summary>
        /// <param name="user">The ChatUser to be muted form all chat channels.</param>
        public static ActionAsyncOp MuteUserIfReputationIsBadAsync(ChatUser user, ActionAsyncOp.ActionAsyncCallback callback)
        {
            var op = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            // A null user is passed to native as IntPtr.Zero; the native bool result goes to
            // op.Validate.
            return op.Validate(GameChatManagerPlugin.GameChatManager_MuteUserIfReputationIsBadAsync(user != null ? user.GetNativePtr() : IntPtr.Zero, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }

        #endregion

        #region Microphone

        /// <summary>
        /// The PerformanceCounter for the ChatManager
        /// </summary>
        public static ChatPerformanceCounters ChatPerformanceCounters
        {
            get
            {
                // Each read makes a new wrapper over the returned pointer, and each wrapper
                // disposes that pointer when finalized, so keep one instance rather than reading
                // this property repeatedly. Returns null when native has none.
                var child = GameChatManagerPlugin.GameChatManager_ChatPerformanceCounters();
                if (child == IntPtr.Zero)
                    return null;
                return new ChatPerformanceCounters(child);
            }
        }

        /// <summary>
        /// true if the chat session currently has focus on microphone input
        /// </summary>
        public static bool HasMicFocus
        {
            get { return GameChatManagerPlugin.GameChatManager_HasMicFocus(); }
        }
        #endregion

        /// <summary>
        /// The identifier is an opaque pointer handed straight to native; this wrapper never reads
        /// it.
        /// </summary>
        public static void HandleNewRemoteConsole(IntPtr uniqueRemoteConsoleIdentifier)
        {
            GameChatManagerPlugin.GameChatManager_HandleNewRemoteConsole(uniqueRemoteConsoleIdentifier);
        }

        public static ActionAsyncOp RemoveRemoteConsoleAsync(IntPtr uniqueRemoteConsoleIdentifier, ActionAsyncOp.ActionAsyncCallback callback)
        {
            var op = new ActionAsyncOp(callback, MultiplayerLog.LogCallbackException);
            return op.Validate(GameChatManagerPlugin.GameChatManager_RemoveRemoteConsoleAsync(uniqueRemoteConsoleIdentifier, ActionAsyncOp.GenericActionThunk, op.GetHandle()));
        }
    }
}
