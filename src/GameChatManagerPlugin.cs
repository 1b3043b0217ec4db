/*
 * Declares the native entry points that GameChatManager calls for chat setup and teardown, channel
 * membership, muting, remote consoles and diagnostics. Each async entry point takes a
 * GenericActionCallback and an opaque userData handle from ActionAsyncOp.GetHandle. It returns a
 * bool that GameChatManager passes to ActionAsyncOp.Validate. GameChatManager wraps the handles
 * returned for users and counters in ChatUserList and ChatPerformanceCounters.
 */
using System.Runtime.InteropServices;
using UnityAOT;

namespace Multiplayer
{
    public class GameChatManagerPlugin
    {
        /// <summary>
        /// GameChatOptions is passed by reference in its sequential Unicode layout, so the order of
        /// its managed fields must match the order native code reads.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_InitializeGameChat")]
        public static extern void GameChatManager_InitializeGameChat(ref GameChatOptions options);
        /// <summary>
        /// The user ids go as a pointer to 32-bit ints with an explicit count. GameChatManager
        /// passes null and 0 when no array is given, which its comment describes as adding all
        /// local users.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_AddLocalUsersToChatChannelAsync")]
        public static extern bool GameChatManager_AddLocalUsersToChatChannelAsync([MarshalAs(UnmanagedType.U1)] byte channelIndex, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.I4)] int[] users, int numUsers, GenericActionCallback callback, System.IntPtr userData);
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_AddLocalUserToChatChannelAsync")]
        public static extern bool GameChatManager_AddLocalUserToChatChannelAsync([MarshalAs(UnmanagedType.U1)] byte channelIndex, int userId, GenericActionCallback callback, System.IntPtr userData);
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_Close")]
        public static extern void GameChatManager_Close();
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_GetChatUsers")]
        public static extern System.IntPtr GameChatManager_GetChatUsers();
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_HandleNewRemoteConsole")]
        public static extern void GameChatManager_HandleNewRemoteConsole(System.IntPtr uniqueRemoteConsoleIdentifier);
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_MuteAllUsersFromAllChannels")]
        public static extern void GameChatManager_MuteAllUsersFromAllChannels();
        /// <summary>
        /// Takes a native ChatUser handle; GameChatManager passes IntPtr.Zero when the managed user
        /// is null, and the unmute and reputation entry points get the same treatment.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_MuteUserFromAllChannels")]
        public static extern void GameChatManager_MuteUserFromAllChannels(System.IntPtr user);
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_MuteUserIfReputationIsBadAsync")]
        public static extern bool GameChatManager_MuteUserIfReputationIsBadAsync(System.IntPtr user, GenericActionCallback callback, System.IntPtr userData);
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_RemoveLocalUserFromChatChannelAsync")]
        public static extern bool GameChatManager_RemoveLocalUserFromChatChannelAsync([MarshalAs(UnmanagedType.U1)] byte channelIndex, int userId, GenericActionCallback callback, System.IntPtr userData);
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_RemoveRemoteConsoleAsync")]
        public static extern bool GameChatManager_RemoveRemoteConsoleAsync(System.IntPtr uniqueRemoteConsoleIdentifier, GenericActionCallback callback, System.IntPtr userData);
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_UnmuteAllUsersFromAllChannels")]
        public static extern void GameChatManager_UnmuteAllUsersFromAllChannels();
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_UnmuteUserFromAllChannels")]
        public static extern void GameChatManager_UnmuteUserFromAllChannels(System.IntPtr user);
        /// <summary>
        /// GameChatManager wraps each nonzero result in a new ChatPerformanceCounters. Repeated
        /// reads therefore give separate wrappers, and each one releases the handle it holds.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_ChatPerformanceCounters")]
        public static extern System.IntPtr GameChatManager_ChatPerformanceCounters();
        /// <summary>
        /// With no MarshalAs attribute, a bool return is marshalled as a 4-byte Win32 BOOL, unlike
        /// the int results that ChatUser compares with 1.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_HasMicFocus")]
        public static extern bool GameChatManager_HasMicFocus();
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_Shutdown")]
        public static extern void GameChatManager_Shutdown();
        [DllImport("Multiplayer", EntryPoint = "GameChatManager_IsInitialized")]
        public static extern bool GameChatManager_IsInitialized();
    }
}
