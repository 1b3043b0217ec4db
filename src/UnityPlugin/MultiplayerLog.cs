/*
 * Sends callback exception messages to the native Multiplayer library's logger as UTF-16 strings.
 */
using System.Runtime.InteropServices;

namespace UnityPlugin
{
    class MultiplayerLog
    {
        [DllImport("Multiplayer")]
        public extern static void LogCallbackException([MarshalAs(UnmanagedType.LPWStr)]string message);
    }
}
