using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Networking;

/// <summary>
/// CoClass lets new INetworkListManager() create the NetworkListManager COM object. Member order is
/// the vtable order and must not change.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
[CoClass(typeof(NetworkListManager))]
public interface INetworkListManager
{
    /// <summary>
    /// NLM_ENUM_NETWORK selects connected, disconnected or all networks; the enumeration yields
    /// INetwork objects.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IEnumerable GetNetworks([In] NLM_ENUM_NETWORK Flags);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    INetwork GetNetwork([In] Guid gdNetworkId);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IEnumerable GetNetworkConnections();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    INetworkConnection GetNetworkConnection([In] Guid gdNetworkConnectionId);

    bool IsConnectedToInternet
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    bool IsConnected
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }

    [MethodImpl(MethodImplOptions.InternalCall)]
    NLM_CONNECTIVITY GetConnectivity();
}
