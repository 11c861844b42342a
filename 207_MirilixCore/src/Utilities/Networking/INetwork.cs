using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Networking;

/// <summary>
/// COM import of a Network List Manager interface. Members bind by vtable slot in declaration
/// order, so never reorder, add or remove them, and the Guid must match the native interface.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Guid("DCB00002-570F-4A9B-8D69-199FDBA5723B")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
public interface INetwork
{
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetName([MarshalAs(UnmanagedType.BStr), In] string szNetworkNewName);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetDescription();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetDescription([MarshalAs(UnmanagedType.BStr), In] string szDescription);

    [MethodImpl(MethodImplOptions.InternalCall)]
    Guid GetNetworkId();

    [MethodImpl(MethodImplOptions.InternalCall)]
    NLM_DOMAIN_TYPE GetDomainType();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IEnumerable GetNetworkConnections();

    /// <summary>
    /// Each time is a FILETIME split in halves: ((ulong)high &lt;&lt; 32) | low, then
    /// DateTime.FromFileTime. For example, high 1 and low 0 gives 4294967296 ticks of 100 ns.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetTimeCreatedAndConnected(out uint pdwLowDateTimeCreated, out uint pdwHighDateTimeCreated, out uint pdwLowDateTimeConnected, out uint pdwHighDateTimeConnected);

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

    [MethodImpl(MethodImplOptions.InternalCall)]
    NLM_NETWORK_CATEGORY GetCategory();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetCategory([In] NLM_NETWORK_CATEGORY NewCategory);
}
