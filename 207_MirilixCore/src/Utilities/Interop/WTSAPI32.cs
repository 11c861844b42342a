using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop;
public static class WtsApi32
{
    /// <summary>
    /// Field order must match the native process info record, because the array from
    /// WTSEnumerateProcesses is read entry by entry with this layout.
    /// </summary>
    public struct WTSProcessInfo
    {
        public uint SessionId;
        public uint ProcessId;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pProcessName;
        public IntPtr pUserSid;
    }
    private const string WTSAPI32_DLL = "wtsapi32.dll";

    /// <summary>
    /// Free ppProcessInfo with WTSFreeMemory after reading; pCount gives the entry count. Close
    /// handles from WTSOpenServer with WTSCloseServer.
    /// </summary>
    [DllImport(WTSAPI32_DLL, CharSet = CharSet.Ansi, SetLastError = true)]
    public static extern bool WTSEnumerateProcesses(IntPtr ProcessHandle, int Reserved, uint Version, ref IntPtr ppProcessInfo, ref uint pCount);

    [DllImport(WTSAPI32_DLL, CharSet = CharSet.Ansi, SetLastError = true)]
    public static extern IntPtr WTSOpenServer(string ServerName);

    [DllImport(WTSAPI32_DLL, SetLastError = true)]
    public static extern void WTSCloseServer(IntPtr hServer);

    [DllImport(WTSAPI32_DLL, SetLastError = true)]
    public static extern void WTSFreeMemory(IntPtr pMemory);
    
}
