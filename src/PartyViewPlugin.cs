/*
 * Declares static P/Invoke bindings into a native library named "Multiplayer", which expose party
 * views, user–party associations and lists of associations as opaque IntPtr handles. Managed code
 * keeps no state: every function takes a handle as its first argument and the native side owns the
 * objects. Collection members share one shape: a getter returns a handle, _Length gives the count,
 * _GetAt reads one element by uint index, and _Dispose releases the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
	/// <summary>
	/// Has no fields and only groups the PartyView entry points; "self" is an IntPtr handle
	/// produced natively.
	/// </summary>
	public class PartyViewPlugin
	{
		/// <summary>
		/// The runtime loads the "Multiplayer" library and resolves the EntryPoint symbol on the
		/// first call, so a missing library or export fails at that call, not at startup.
		/// </summary>
		[DllImport("Multiplayer", EntryPoint = "PartyView_GameSession")]
		public static extern IntPtr PartyView_GameSession(IntPtr self);

		/// <summary>
		/// The native result is marshalled as a plain int, with no conversion to bool.
		/// </summary>
		[DllImport("Multiplayer", EntryPoint = "PartyView_IsPartyInAnotherTitle")]
		public static extern int PartyView_IsPartyInAnotherTitle(IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_Joinability")]
		public static extern uint PartyView_Joinability(IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_MatchSession")]
		public static extern IntPtr PartyView_MatchSession(IntPtr self);

		/// <summary>
		/// Members, Length, GetAt and Dispose are used together: for a count of 3, the valid GetAt
		/// indices are 0 to 2, and the uint parameter rules out negative indices.
		/// </summary>
		[DllImport("Multiplayer", EntryPoint = "PartyView_Members")]
		public static extern IntPtr PartyView_Members(IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_Members_Length")]
		public static extern uint PartyView_Members_Length (IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_Members_GetAt")]
		public static extern IntPtr PartyView_Members_GetAt(IntPtr self, uint idx);

		/// <summary>
		/// Pairs with PartyView_Members; the call order is getter, then Length and GetAt, then
		/// this.
		/// </summary>
		[DllImport("Multiplayer", EntryPoint = "PartyView_Members_Dispose")]
		public static extern void PartyView_Members_Dispose(IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_MembersGroupedByDevice")]
		public static extern IntPtr PartyView_MembersGroupedByDevice(IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_MembersGroupedByDevice_Length")]
		public static extern uint PartyView_MembersGroupedByDevice_Length (IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_MembersGroupedByDevice_GetAt")]
		public static extern IntPtr PartyView_MembersGroupedByDevice_GetAt(IntPtr self, uint idx);

		[DllImport("Multiplayer", EntryPoint = "PartyView_MembersGroupedByDevice_Dispose")]
		public static extern void PartyView_MembersGroupedByDevice_Dispose(IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_ReservedMembers")]
		public static extern IntPtr PartyView_ReservedMembers(IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_ReservedMembers_Length")]
		public static extern uint PartyView_ReservedMembers_Length (IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "PartyView_ReservedMembers_GetAt")]
		public static extern IntPtr PartyView_ReservedMembers_GetAt(IntPtr self, uint idx);

		[DllImport("Multiplayer", EntryPoint = "PartyView_ReservedMembers_Dispose")]
		public static extern void PartyView_ReservedMembers_Dispose(IntPtr self);

		/// <summary>
		/// Releases the party view handle itself, separately from the per-collection _Dispose entry
		/// points above.
		/// </summary>
		[DllImport("Multiplayer", EntryPoint = "PartyView_Dispose")]
		public static extern void PartyView_Dispose(IntPtr self);
	};

	/// <summary>
	/// PartyId returns an IntPtr, not a managed string, so the caller must marshal any text.
	/// </summary>
	public class UserPartyAssociationPlugin
	{
		[DllImport("Multiplayer", EntryPoint = "UserPartyAssociation_PartyId")]
		public static extern IntPtr UserPartyAssociation_PartyId(IntPtr self);

		/// <summary>
		/// Follows the same getter, Length, GetAt, Dispose shape as the party view collections.
		/// </summary>
		[DllImport("Multiplayer", EntryPoint = "UserPartyAssociation_QueriedXboxUserIds")]
		public static extern IntPtr UserPartyAssociation_QueriedXboxUserIds(IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "UserPartyAssociation_QueriedXboxUserIds_Length")]
		public static extern uint UserPartyAssociation_QueriedXboxUserIds_Length (IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "UserPartyAssociation_QueriedXboxUserIds_GetAt")]
		public static extern IntPtr UserPartyAssociation_QueriedXboxUserIds_GetAt(IntPtr self, uint idx);

		[DllImport("Multiplayer", EntryPoint = "UserPartyAssociation_QueriedXboxUserIds_Dispose")]
		public static extern void UserPartyAssociation_QueriedXboxUserIds_Dispose(IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "UserPartyAssociation_Dispose")]
		public static extern void UserPartyAssociation_Dispose(IntPtr self);
	};

	/// <summary>
	/// Only reads and releases a list handle; no entry point here creates one.
	/// </summary>
	public class UserPartyAssociationListPlugin
	{
		[DllImport("Multiplayer", EntryPoint = "UserPartyAssociationList_Length")]
		public static extern uint UserPartyAssociationList_Length (IntPtr self);

		[DllImport("Multiplayer", EntryPoint = "UserPartyAssociationList_GetAt")]
		public static extern IntPtr UserPartyAssociationList_GetAt(IntPtr self, uint idx);

		[DllImport("Multiplayer", EntryPoint = "UserPartyAssociationList_Dispose")]
		public static extern void UserPartyAssociationList_Dispose(IntPtr self);
	};
}
