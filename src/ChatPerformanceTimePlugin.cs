/*
 * Declares the native entry points behind ChatPerformanceTime: three getters that return
 * millisecond values as doubles, and a release call. Each one takes the timing object's handle as
 * self.
 */
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class ChatPerformanceTimePlugin
    {
        #region AverageTimeInMilliseconds

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceTime_AverageTimeInMilliseconds")]
        public static extern double ChatPerformanceTime_AverageTimeInMilliseconds(System.IntPtr self);

        #endregion

        #region MaxTimeInMilliseconds

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceTime_MaxTimeInMilliseconds")]
        public static extern double ChatPerformanceTime_MaxTimeInMilliseconds(System.IntPtr self);
        #endregion

        #region MinTimeInMilliseconds

        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceTime_MinTimeInMilliseconds")]
        public static extern double ChatPerformanceTime_MinTimeInMilliseconds(System.IntPtr self);
        #endregion

        #region Dispose

        /// <summary>
        /// ChatPerformanceTime.Dispose calls this only for a nonzero handle and then zeroes it, so
        /// each handle reaches this call once from that wrapper.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "ChatPerformanceTime_Dispose")]
        public static extern void ChatPerformanceTime_Dispose(System.IntPtr self);
        #endregion
    }
}
