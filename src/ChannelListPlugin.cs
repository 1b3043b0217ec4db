/*
 * Declares the native entry points that ChannelList calls: the element count, the byte at an index
 * and the release of the list handle. Each one takes the native list pointer as self.
 */
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class ChannelListPlugin
    {
        #region Length

        [DllImport("Multiplayer", EntryPoint = "ChannelList_Length")]
        public static extern uint ChannelList_Length(System.IntPtr self);

        #endregion

        #region GetAt

        [DllImport("Multiplayer", EntryPoint = "ChannelList_GetAt")]
        public static extern byte ChannelList_GetAt(System.IntPtr self, uint idx);


        #endregion

        #region Dispose

        [DllImport("Multiplayer", EntryPoint = "ChannelList_Dispose")]
        public static extern void ChannelList_Dispose(System.IntPtr self);

        #endregion
    }
}
