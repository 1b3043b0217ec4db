/*
 * These are the native entry points in the Multiplayer library for hopper statistics. Create
 * returns a handle, and the getters take that handle to return the wait time, the name as a raw
 * string pointer and an unsigned waiting-player count. Dispose releases the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class HopperStatisticsResponsePlugin
    {
        [DllImport("Multiplayer", EntryPoint = "HopperStatisticsResponse_Create")]
        public static extern System.IntPtr HopperStatisticsResponse_Create();

        [DllImport("Multiplayer", EntryPoint = "HopperStatisticsResponse_EstimatedWaitTime")]
        public static extern System.Int64 HopperStatisticsResponse_EstimatedWaitTime(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "HopperStatisticsResponse_HopperName")]
        public static extern System.IntPtr HopperStatisticsResponse_HopperName(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "HopperStatisticsResponse_PlayersWaitingToMatch")]
        public static extern System.UInt32 HopperStatisticsResponse_PlayersWaitingToMatch(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "HopperStatisticsResponse_Dispose")]
        public static extern void HopperStatisticsResponse_Dispose(System.IntPtr self);
    }
}
