/*
 * Declares the native entry points that ChatUserList uses: the user count, the user handle at an
 * index and the release of the list handle. Each one takes the list pointer as self.
 */
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class ChatUserListPlugin
    {
        #region Length

        [DllImport("Multiplayer", EntryPoint = "ChatUserList_Length")]
        public static extern uint ChatUserList_Length(System.IntPtr self);

        #endregion

        #region GetAt

        [DllImport("Multiplayer", EntryPoint = "ChatUserList_GetAt")]
        public static extern System.IntPtr ChatUserList_GetAt(System.IntPtr self, uint idx);


        #endregion

        #region Dispose

        [DllImport("Multiplayer", EntryPoint = "ChatUserList_Dispose")]
        public static extern void ChatUserList_Dispose(System.IntPtr self);

        #endregion
    }
}
