using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class ChatUserListPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "ChatUserList_Length")]
        public static extern uint ChatUserList_Length(System.IntPtr self);

        /// <summary>
        /// idx is expected to be in 0 to Length - 1. The result is a native pointer to that user.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatUserList_GetAt")]
        public static extern System.IntPtr ChatUserList_GetAt(System.IntPtr self, uint idx);

        [DllImport("Multiplayer", EntryPoint = "ChatUserList_Dispose")]
        public static extern void ChatUserList_Dispose(System.IntPtr self);
    }
}
