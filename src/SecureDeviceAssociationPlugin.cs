/*
 * Declares P/Invoke entry points into the native "Multiplayer" library for a secure device
 * association handle. They read local and remote host names and ports, the remote socket address
 * bytes, the remote secure device address and state, and dispose the handle.
 */
using System;

namespace Multiplayer
{
	public class SecureDeviceAssociationPlugin 
	{
		[System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociation_Dispose")]
		public static extern void SecureDeviceAssociation_Dispose(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociation_LocalHostName")]
		public static extern System.IntPtr SecureDeviceAssociation_LocalHostName(System.IntPtr self);

		/// <summary>
		/// Ports come back as native pointers rather than numbers, as does RemotePort, so callers
		/// must marshal them.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociation_LocalPort")]
		public static extern System.IntPtr SecureDeviceAssociation_LocalPort(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociation_RemoteHostName")]
		public static extern System.IntPtr SecureDeviceAssociation_RemoteHostName(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociation_GetRemoteSocketAddressBytes")]
		public static extern System.IntPtr SecureDeviceAssociation_GetRemoteSocketAddressBytes(System.IntPtr self);

		/// <summary>
		/// Its parameter is a remote socket address pointer, not the association handle, unlike
		/// every other entry point here.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociation_DisposeRemoteSocketAddressBytes")]
		public static extern void SecureDeviceAssociation_DisposeRemoteSocketAddressBytes(System.IntPtr remoteSocketAddress);

		[System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociation_RemotePort")]
		public static extern System.IntPtr SecureDeviceAssociation_RemotePort(System.IntPtr self);

		[System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociation_RemoteSecureDeviceAddress")]
		public static extern System.IntPtr SecureDeviceAssociation_RemoteSecureDeviceAddress(System.IntPtr self);

		/// <summary>
		/// State is returned as a raw uint for the caller to interpret.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Multiplayer", EntryPoint="SecureDeviceAssociation_State")]
		public static extern uint SecureDeviceAssociation_State(System.IntPtr self);
	}
}
