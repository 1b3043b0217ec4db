/*
 * These are the native entry points in the Multiplayer library for a match-ticket response. Create
 * returns a handle, each getter takes that handle, and Dispose releases it. The ticket id comes
 * back as a raw string pointer that the wrapper converts.
 */
using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class CreateMatchTicketResponsePlugin
    {
        [DllImport("Multiplayer", EntryPoint = "CreateMatchTicketResponse_Create")]
        public static extern System.IntPtr CreateMatchTicketResponse_Create();

        [DllImport("Multiplayer", EntryPoint = "CreateMatchTicketResponse_EstimatedWaitTime")]
        public static extern System.Int64 CreateMatchTicketResponse_EstimatedWaitTime(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "CreateMatchTicketResponse_MatchTicketId")]
        public static extern System.IntPtr CreateMatchTicketResponse_MatchTicketId(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "CreateMatchTicketResponse_Dispose")]
        public static extern void CreateMatchTicketResponse_Dispose(System.IntPtr self);
    }
}
