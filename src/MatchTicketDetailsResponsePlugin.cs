/*
 * These are the native entry points in the Multiplayer library for match-ticket details. Create
 * returns a handle, and Dispose releases it. MatchStatus and PreserveSession return raw UInt32
 * values, which the wrapper casts to enums. The two session getters return handles that may be
 * zero. TicketAttributes returns a raw string pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class MatchTicketDetailsResponsePlugin
    {
        [DllImport("Multiplayer", EntryPoint = "MatchTicketDetailsResponse_Create")]
        public static extern System.IntPtr MatchTicketDetailsResponse_Create();

        [DllImport("Multiplayer", EntryPoint = "MatchTicketDetailsResponse_EstimatedWaitTime")]
        public static extern System.Int64 MatchTicketDetailsResponse_EstimatedWaitTime(System.IntPtr self);

        /// <summary>
        /// The returned number is cast to TicketStatus in the wrapper without validation.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MatchTicketDetailsResponse_MatchStatus")]
        public static extern System.UInt32 MatchTicketDetailsResponse_MatchStatus(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MatchTicketDetailsResponse_PreserveSession")]
        public static extern System.UInt32 MatchTicketDetailsResponse_PreserveSession(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MatchTicketDetailsResponse_TargetSession")]
        public static extern System.IntPtr MatchTicketDetailsResponse_TargetSession(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MatchTicketDetailsResponse_TicketAttributes")]
        public static extern System.IntPtr MatchTicketDetailsResponse_TicketAttributes(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MatchTicketDetailsResponse_TicketSession")]
        public static extern System.IntPtr MatchTicketDetailsResponse_TicketSession(System.IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MatchTicketDetailsResponse_Dispose")]
        public static extern void MatchTicketDetailsResponse_Dispose(System.IntPtr self);
    }
}
