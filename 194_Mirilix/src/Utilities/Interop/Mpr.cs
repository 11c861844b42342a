/*
 * Wraps WNetGetConnection, which resolves a local drive name to its remote network name, together
 * with the error codes it can return.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Utilities.Interop
{
  public static class Mpr
  {
    public const int NO_ERROR = 0;
    public const int ERROR_BAD_DEVICE = 1200;
    public const int ERROR_NOT_CONNECTED = 2250;
    /// <summary>
    /// Returned when remoteName is too small; length then holds the size needed for a retry.
    /// </summary>
    public const int ERROR_MORE_DATA = 234;
    public const int ERROR_CONNECTION_UNAVAIL = 1201;
    public const int ERROR_NO_NETWORK = 1222;
    public const int ERROR_EXTENDED_ERROR = 1208;
    public const int ERROR_NO_NET_OR_BAD_PATH = 1203;


    [DllImport("mpr.dll", EntryPoint = "WNetGetConnection", SetLastError = true,
      CharSet = CharSet.Unicode)]
    public static extern int WNetGetConnection(
      [MarshalAs(UnmanagedType.LPTStr)] string localName,
      [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
      ref int length);

  }
}
