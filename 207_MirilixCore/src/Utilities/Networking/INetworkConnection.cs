using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Networking;

/// <summary>
/// The same slot-order rule as INetwork applies: members, property getters included, bind by
/// position, so keep them as declared.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
[Guid("DCB00005-570F-4A9B-8D69-199FDBA5723B")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
public interface INetworkConnection
{
    /// <summary>
    /// Returns the network this connection belongs to.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    INetwork GetNetwork();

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
    Guid GetConnectionId();

    [MethodImpl(MethodImplOptions.InternalCall)]
    Guid GetAdapterId();

    [MethodImpl(MethodImplOptions.InternalCall)]
    NLM_DOMAIN_TYPE GetDomainType();
}
