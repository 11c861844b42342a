/*
 * Managed COM import of the Windows Network List Manager INetwork interface, together with the
 * category and domain enums it returns. The runtime dispatches each member to the COM object by
 * slot, so declaration order must follow the native vtable; moving or inserting a member shifts
 * every later call onto the wrong slot. Strings cross as BSTRs, and timestamps arrive as split
 * 32-bit FILETIME halves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Core.Utilities.Networking
{
	public enum NLM_NETWORK_CATEGORY
	{
		NLM_NETWORK_CATEGORY_PUBLIC				=	0x00,
		NLM_NETWORK_CATEGORY_PRIVATE			=	0x01,
		NLM_NETWORK_CATEGORY_DOMAIN_AUTHENTICATED	=	0x02
	}

	public enum NLM_DOMAIN_TYPE
	{
		NLM_DOMAIN_TYPE_NON_DOMAIN_NETWORK		=	0x00,
		NLM_DOMAIN_TYPE_DOMAIN_NETWORK			=	0x01,
		NLM_DOMAIN_TYPE_DOMAIN_AUTHENTICATED	=	0x02
	}

	/// <summary>
	/// This GUID identifies the native interface and must match exactly for the cast from the COM
	/// object to succeed.
	/// </summary>
	[Guid("DCB00002-570F-4A9b-8D69-199FDBA5723B"), ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface INetwork
	{
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetName([MarshalAs(UnmanagedType.BStr), In] string szNetworkNewName);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetDescription();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetDescription([MarshalAs(UnmanagedType.BStr), In] string szDescription);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		Guid GetNetworkId();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		NLM_DOMAIN_TYPE GetDomainType();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IEnumerable GetNetworkConnections();

		/// <summary>
		/// Each FILETIME arrives as low and high 32-bit halves; combine them as ((long)high
		/// &lt;&lt; 32) | low, then call DateTime.FromFileTime. For example, high 1 and low 0 give
		/// 4294967296 intervals of 100 ns.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] 
		void GetTimeCreatedAndConnected(
		out uint pdwLowDateTimeCreated, 
		out uint pdwHighDateTimeCreated,
		out uint pdwLowDateTimeConnected, 
		out uint pdwHighDateTimeConnected);

		/// <summary>
		/// Property getters occupy vtable slots too, one slot each, in declaration order.
		/// </summary>
		bool IsConnectedToInternet { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }


		bool IsConnected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }


		/// <summary>
		/// The result is a flag set; test bits such as NLM_CONNECTIVITY_IPV4_INTERNET with AND
		/// rather than with equality.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		NLM_CONNECTIVITY GetConnectivity();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		NLM_NETWORK_CATEGORY GetCategory();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void SetCategory([In] NLM_NETWORK_CATEGORY NewCategory);
	}
}
