/*
 * Declares share enumeration: NetShareEnum fills a native buffer of SHARE_INFO_1 records, which
 * the caller reads and later releases with NetApiBufferFree.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.Interop
{
  public static class Netapi32
  {
    public const int NO_ERROR = 0;
    public const int ERROR_ACCESS_DENIED = 5;
    public const int ERROR_BAD_NETPATH = 53;

    // Structure used with NetShareEnum API call.
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHARE_INFO_1
    {
      [MarshalAs(UnmanagedType.LPWStr)]
      public string NetName;
      public ShareType ShareType;
      [MarshalAs(UnmanagedType.LPWStr)]
      public string Remark;
    }

    /// <summary>
    /// Disk is 0, so HasFlag(Disk) is true for every value. Test the kind as value &amp; 0x3
    /// instead: for example, 0x80000003 &amp; 0x3 gives IPC, with Special also set.
    /// </summary>
    [System.Flags]
    public enum ShareType
    {
      Disk = 0x00000000,
      Printer = 0x00000001,
      Device = 0x00000002,
      IPC = 0x00000003,
      Special = unchecked((int)0x80000000),
    }

    // API calls

    [DllImport("netapi32", EntryPoint = "NetShareEnum"
      , CharSet = CharSet.Unicode)]
    public static extern int NetShareEnum(
      string lpServerName,
      int dwLevel,
      out IntPtr lpBuffer,
      int dwPrefMaxLen,
      out int entriesRead,
      out int totalEntries,
      ref int hResume);

    /// <summary>
    /// Takes the buffer pointer that NetShareEnum returned; release it once.
    /// </summary>
    [DllImport("netapi32", EntryPoint = "NetApiBufferFree")]
    public static extern int NetApiBufferFree(IntPtr lpBuffer);
  }
}
