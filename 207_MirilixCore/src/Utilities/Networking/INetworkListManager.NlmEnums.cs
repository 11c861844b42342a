/*
 * COM import of the Network List Manager entry point, with its enumeration flags and its
 * connectivity event interface. CoClass lets code write new INetworkListManager(), which creates
 * the NetworkListManager COM class. From it, networks and connections come back as INetwork and
 * INetworkConnection objects, either enumerated or looked up by GUID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Core.Utilities.Networking
{
	[Flags]
	public enum NLM_ENUM_NETWORK
	{
		NLM_ENUM_NETWORK_CONNECTED		=	0x01,
		NLM_ENUM_NETWORK_DISCONNECTED	=	0x02,
		/// <summary>
		/// ALL is 3, connected plus disconnected.
		/// </summary>
		NLM_ENUM_NETWORK_ALL			=	NLM_ENUM_NETWORK_CONNECTED | NLM_ENUM_NETWORK_DISCONNECTED
	}

	[Guid("DCB00000-570F-4A9b-8D69-199FDBA5723B"), ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[CoClass(typeof(NetworkListManager))]
	public interface INetworkListManager
	{
		/// <summary>
		/// Returns a COM enumerator; its items come back as object and are cast to INetwork.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IEnumerable GetNetworks([In] NLM_ENUM_NETWORK Flags);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		INetwork GetNetwork([In] System.Guid gdNetworkId);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IEnumerable GetNetworkConnections();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		INetworkConnection GetNetworkConnection([In] System.Guid gdNetworkConnectionId);

		bool IsConnectedToInternet { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }


		bool IsConnected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }


		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		NLM_CONNECTIVITY GetConnectivity();
	}

	/// <summary>
	/// Event sink interface, based on IUnknown unlike the dual interfaces above; a listener
	/// implements it and subscribes through COM connection points to receive ConnectivityChanged.
	/// </summary>
	[Guid("DCB00001-570F-4A9b-8D69-199FDBA5723B"), ComImport]
	[TypeLibType(TypeLibTypeFlags.FOleAutomation)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface INetworkListManagerEvents
	{
		void ConnectivityChanged([In] NLM_CONNECTIVITY newConnectivity);
	}
}
