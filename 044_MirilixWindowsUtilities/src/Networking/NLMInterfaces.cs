/*
 * Exposes the Windows Network List Manager COM API to managed code as interface declarations and
 * the enums passed across it, with no state or logic of its own. A caller creates the manager
 * through the coclass attribute, lists networks or connections, looks one up by Guid, and asks any
 * level for connectivity flags, while INetworkConnection.GetNetwork links a connection back to its
 * network. Because these are vtable bindings, member order and signatures must match the native
 * layout.
 */
#pragma warning disable CS1591, CS1573, CS0591, CS1434, CS0108

namespace Mirilix.Windows.Utilities.Networking
{
  using System; using Mirilix.Core.Utilities.Networking;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Bit flags that combine: IPv4 internet plus IPv6 local network is 64 | 512 = 576, so test a bit
  /// with (value &amp; NLM_CONNECTIVITY_IPV4_INTERNET) != 0 rather than equality.
  /// </summary>
  [Flags]
  public enum NLM_CONNECTIVITY
  {
    /// <summary>
    /// Zero means no bits set, so HasFlag(NLM_CONNECTIVITY_DISCONNECTED) is true for every value;
    /// test for disconnection with value == 0 instead.
    /// </summary>
    NLM_CONNECTIVITY_DISCONNECTED = 0,
    NLM_CONNECTIVITY_IPV4_NOTRAFFIC = 1,
    NLM_CONNECTIVITY_IPV6_NOTRAFFIC = 2,
    NLM_CONNECTIVITY_IPV4_SUBNET = 16, // 0x00000010
    NLM_CONNECTIVITY_IPV4_LOCALNETWORK = 32, // 0x00000020
    NLM_CONNECTIVITY_IPV4_INTERNET = 64, // 0x00000040
    NLM_CONNECTIVITY_IPV6_SUBNET = 256, // 0x00000100
    NLM_CONNECTIVITY_IPV6_LOCALNETWORK = 512, // 0x00000200
    NLM_CONNECTIVITY_IPV6_INTERNET = 1024, // 0x00000400
  }

  /// <summary>
  /// Members take implicit values 0, 1 and 2 in declaration order, and those numbers are what cross
  /// to the native side, so inserting or reordering members changes their meaning.
  /// </summary>
  public enum NLM_DOMAIN_TYPE
  {
    NLM_DOMAIN_TYPE_NON_DOMAIN_NETWORK,
    NLM_DOMAIN_TYPE_DOMAIN_NETWORK,
    NLM_DOMAIN_TYPE_DOMAIN_AUTHENTICATED,
  }

  /// <summary>
  /// ALL equals CONNECTED | DISCONNECTED (1 | 2 = 3), even though the enum has no Flags attribute.
  /// </summary>
  public enum NLM_ENUM_NETWORK
  {
    NLM_ENUM_NETWORK_CONNECTED = 1,
    NLM_ENUM_NETWORK_DISCONNECTED = 2,
    NLM_ENUM_NETWORK_ALL = 3,
  }

  public enum NLM_NETWORK_CATEGORY
  {
    NLM_NETWORK_CATEGORY_PUBLIC,
    NLM_NETWORK_CATEGORY_PRIVATE,
    NLM_NETWORK_CATEGORY_DOMAIN_AUTHENTICATED,
  }

  /// <summary>
  /// IUnknown-only callback contract: an object implementing it receives the new combined
  /// connectivity flags each time ConnectivityChanged is invoked on it.
  /// </summary>
  [ComImport]
  [Guid("DCB00001-570F-4A9B-8D69-199FDBA5723B")]
  [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface INetworkListManagerEvents
  {
    void ConnectivityChanged([In] NLM_CONNECTIVITY newConnectivity);
  }

  /// <summary>
  /// The CoClass attribute lets C# write new INetworkListManager() to create the NetworkListManager
  /// coclass; without PreserveSig a failing HRESULT surfaces as an exception.
  /// </summary>
  [ComImport]
  [CoClass(typeof (NetworkListManager))]
  [Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B")]
  [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
  public interface INetworkListManager
  {
    /// <summary>
    /// Flags selects connected, disconnected or all networks; the non-generic enumerable yields
    /// object items that callers cast to the interface they need.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    System.Collections.IEnumerable GetNetworks([In] NLM_ENUM_NETWORK Flags);

    /// <summary>
    /// Looks up one network by the Guid that INetwork.GetNetworkId returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    INetwork GetNetwork([In] Guid gdNetworkId);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    System.Collections.IEnumerable GetNetworkConnections();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    INetworkConnection GetNetworkConnection([In] Guid gdNetworkConnectionId);

    /// <summary>
    /// Property getters take vtable slots in declaration order like methods, so these two must stay
    /// between GetNetworkConnection and GetConnectivity.
    /// </summary>
    bool IsConnectedToInternet { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

    bool IsConnected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    NLM_CONNECTIVITY GetConnectivity();
  }

  [ComImport]
  [Guid("DCB00005-570F-4A9B-8D69-199FDBA5723B")]
  [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
  public interface INetworkConnection
  {
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    INetwork GetNetwork();

    bool IsConnectedToInternet { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

    bool IsConnected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    NLM_CONNECTIVITY GetConnectivity();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    Guid GetConnectionId();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    Guid GetAdapterId();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    NLM_DOMAIN_TYPE GetDomainType();
  }

  [ComImport]
  [Guid("DCB00002-570F-4A9B-8D69-199FDBA5723B")]
  [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
  public interface INetwork
  {
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetName();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SetName([In] [MarshalAs(UnmanagedType.BStr)] string szNetworkNewName);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetDescription();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SetDescription([In] [MarshalAs(UnmanagedType.BStr)] string szDescription);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    Guid GetNetworkId();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    NLM_DOMAIN_TYPE GetDomainType();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [return: MarshalAs(UnmanagedType.Interface)]
    System.Collections.IEnumerable GetNetworkConnections();

    /// <summary>
    /// Each timestamp arrives as two 32-bit halves; combine them as ((ulong)high &lt;&lt; 32) |
    /// low, so high 1 and low 5 give 4294967301.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetTimeCreatedAndConnected(
        out uint pdwLowDateTimeCreated,
        out uint pdwHighDateTimeCreated,
        out uint pdwLowDateTimeConnected,
        out uint pdwHighDateTimeConnected);

    bool IsConnectedToInternet { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

    bool IsConnected { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    NLM_CONNECTIVITY GetConnectivity();

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    NLM_NETWORK_CATEGORY GetCategory();

    /// <summary>
    /// The category crosses as the enum's numeric value, for example NLM_NETWORK_CATEGORY_PRIVATE
    /// sends 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SetCategory([In] NLM_NETWORK_CATEGORY NewCategory);
  }
}
