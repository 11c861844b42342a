using System.Runtime.InteropServices;
using System.Text;
namespace Mirilix.Core.Utilities.Interop;
public static class Mpr
{
    private const string MPR_DLL = "mpr.dll";
    public const int NO_ERROR               = 0x00000000;
    public const int ERROR_BAD_DEVICE       = 0x000004B0;
    public const int ERROR_NOT_CONNECTED    = 0x000008CA;
    public const int ERROR_MORE_DATA        = 0x000000EA;
    public const int ERROR_CONNECTION_UNAVAIL = 0x000004B1;
    public const int ERROR_NO_NETWORK       = 0x000004C6;
    public const int ERROR_EXTENDED_ERROR   = 0x000004B8;
    public const int ERROR_NO_NET_OR_BAD_PATH = 0x000004B3;

    /// <summary>
    /// length is in characters. When it is too small the call returns ERROR_MORE_DATA and sets
    /// length to the size needed, so retry with a larger buffer.
    /// </summary>
    [DllImport(MPR_DLL, SetLastError = true, CharSet = CharSet.Unicode)]
    public static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPTStr)] string localName, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int length);
}
