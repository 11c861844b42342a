using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop;
public static class Netapi32
{
    /// <summary>
    /// Special is a high bit combined with a base type, for example Special | Disk is 0x80000000,
    /// so mask it off before comparing types.
    /// </summary>
    [Flags]
    public enum ShareType
    {
        Disk = 0x0,
        Printer = 0x1,
        Device = 0x2,
        IPC = 0x3,
        Special = unchecked((int)0x80000000),
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHARE_INFO_1
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string NetName;
        public ShareType ShareType;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Remark;
    }

    private const string NETAPI32_DLL = "netapi32";
    public const int NO_ERROR = 0x00000000;
    public const int ERROR_ACCESS_DENIED = 0x00000005;
    public const int ERROR_BAD_NETPATH = 0x00000035;

    /// <summary>
    /// dwLevel 1 fills lpBuffer with an array of SHARE_INFO_1; free it with NetApiBufferFree, also
    /// when ERROR_MORE_DATA is returned.
    /// </summary>
    [DllImport(NETAPI32_DLL, CharSet = CharSet.Unicode)]
    public static extern int NetShareEnum(string lpServerName, int dwLevel, out IntPtr lpBuffer, int dwPrefMaxLen, out int entriesRead, out int totalEntries, ref int hResume);

    [DllImport(NETAPI32_DLL)]
    public static extern int NetApiBufferFree(IntPtr lpBuffer);
}
