/*
 * COM import of INetworkConnection, a single connection of a network, plus the NLM_CONNECTIVITY
 * flag set that this interface, INetwork and INetworkListManager all report. Member order follows
 * the native vtable, so it must stay fixed.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Core.Utilities.Networking
{
	/// <summary>
	/// Disconnected is zero, so a result with no bit set means no connectivity. Bits combine across
	/// protocols: for example, 0x440 is IPv4 internet plus IPv6 internet.
	/// </summary>
	[Flags]
	public enum NLM_CONNECTIVITY
	{
		NLM_CONNECTIVITY_DISCONNECTED			=	0x00000000,
		NLM_CONNECTIVITY_IPV4_NOTRAFFIC			=	0x00000001,
		NLM_CONNECTIVITY_IPV6_NOTRAFFIC			=	0x00000002,
		NLM_CONNECTIVITY_IPV4_SUBNET			=	0x00000010,
		NLM_CONNECTIVITY_IPV4_LOCALNETWORK		=	0x00000020,
		NLM_CONNECTIVITY_IPV4_INTERNET			=	0x00000040,
		NLM_CONNECTIVITY_IPV6_SUBNET			=	0x00000100,
		NLM_CONNECTIVITY_IPV6_LOCALNETWORK		=	0x00000200,
		NLM_CONNECTIVITY_IPV6_INTERNET			=	0x00000400,
	}

	[ComImport, Guid("DCB00005-570F-4a9b-8D69-199FDBA5723B"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface INetworkConnection
	{
		/// <summary>
		/// Returns the network this connection belongs to.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		INetwork GetNetwork();


		bool IsConnectedToInternet { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }


		bool IsConnected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }


		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		NLM_CONNECTIVITY GetConnectivity();

		/// <summary>
		/// Connection and adapter ids are GUIDs; INetworkListManager.GetNetworkConnection looks a
		/// connection up by this id.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		Guid GetConnectionId();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		Guid GetAdapterId();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		NLM_DOMAIN_TYPE GetDomainType();
	}
}
