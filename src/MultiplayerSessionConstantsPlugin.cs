/*
 * Declares P/Invoke entry points into the native Multiplayer library for reading the constants of
 * a session object, plus one setter for the member cap. Every function takes the native object as
 * an IntPtr named self and uses the stdcall convention. The class keeps no state, so the lifetime
 * of self belongs to whoever obtained it. Scalar settings come back as plain int, uint or long
 * values, and text and nested objects come back as raw pointers. The initiator id list is reached
 * through separate length, indexed-get and dispose exports.
 */
namespace Multiplayer
{
	/// <summary>
	/// Holds only static extern declarations and has no instance members, so it is used through the
	/// class name alone.
	/// </summary>
	public class MultiplayerSessionConstantsPlugin
	{
		/// <summary>
		/// No EntryPoint is given, so the runtime binds each method to the native export with
		/// exactly the same name; renaming a declaration makes its first call throw
		/// EntryPointNotFoundException. StdCall must match the export, because on 32-bit x86 a
		/// mismatch unbalances the stack.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern void MultiplayerSessionConstants_SetMaxMembersInSession(System.IntPtr self, uint val);

		/// <summary>
		/// The capability, matchmaking and metrics queries return int rather than a marshaled bool,
		/// so turning the value into a flag is left to the caller.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern int MultiplayerSessionConstants_CapabilitiesConnectivity(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern int MultiplayerSessionConstants_CapabilitiesGameplay(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern int MultiplayerSessionConstants_CapabilitiesLarge(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern int MultiplayerSessionConstants_CapabilitiesSuppressPresenceActivityCheck(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern int MultiplayerSessionConstants_ClientMatchmakingCapable(System.IntPtr self);

		/// <summary>
		/// Returns a raw native pointer instead of a managed string, so the marshaler neither
		/// converts nor frees it, and the caller has to read the text itself, for example with a
		/// Marshal.PtrToString method that matches the native encoding.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSessionConstants_CustomConstantsJson(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern int MultiplayerSessionConstants_EnableMetricsBandwidthDown(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern int MultiplayerSessionConstants_EnableMetricsBandwidthUp(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern int MultiplayerSessionConstants_EnableMetricsCustom(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern int MultiplayerSessionConstants_EnableMetricsLatency(System.IntPtr self);

		/// <summary>
		/// Together with the _Length, _GetAt and _Dispose exports below, this exposes the initiator
		/// ids as a native collection rather than a marshaled array, so no managed string[] is
		/// built here.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSessionConstants_InitiatorXboxUserIds(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern uint MultiplayerSessionConstants_InitiatorXboxUserIds_Length(System.IntPtr self);

		/// <summary>
		/// The index is a uint, so a negative index cannot be expressed, and each item comes back
		/// as an unconverted raw pointer.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSessionConstants_InitiatorXboxUserIds_GetAt(System.IntPtr self, uint idx);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern void MultiplayerSessionConstants_InitiatorXboxUserIds_Dispose(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSessionConstants_ManagedInitialization(System.IntPtr self);

		/// <summary>
		/// This is the getter counterpart of MultiplayerSessionConstants_SetMaxMembersInSession;
		/// both use uint, so values above int.MaxValue pass through unchanged and must not be
		/// narrowed to int.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern uint MultiplayerSessionConstants_MaxMembersInSession(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSessionConstants_MeasurementServerAddressesJson(System.IntPtr self);

		/// <summary>
		/// The timeouts are 64-bit signed long values passed through with no conversion, so any
		/// unit handling belongs to the caller.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern long MultiplayerSessionConstants_MemberInactiveTimeout(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern long MultiplayerSessionConstants_MemberReadyTimeout(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern long MultiplayerSessionConstants_MemberReservationTimeout(System.IntPtr self);

		/// <summary>
		/// Visibility comes back as a raw uint, while MultiplayerSessionPlugin passes
		/// MultiplayerSessionVisibility as a 32-bit enum, so a cast is needed before comparing the
		/// two.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern uint MultiplayerSessionConstants_MultiplayerSessionVisibility(System.IntPtr self);

		/// <summary>
		/// The requirement sets come back as pointers to native objects, not as marshaled structs,
		/// so no field layout is declared here and nothing is copied into managed memory.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSessionConstants_PeerToHostRequirements(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern System.IntPtr MultiplayerSessionConstants_PeerToPeerRequirements(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern long MultiplayerSessionConstants_SessionEmptyTimeout(System.IntPtr self);

		/// <summary>
		/// Takes the same self as every getter, and nothing on the managed side records whether it
		/// has already run, so keeping the pointer from being used again afterwards is up to the
		/// caller.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		public static extern void MultiplayerSessionConstants_Dispose(System.IntPtr self);
	}
}
