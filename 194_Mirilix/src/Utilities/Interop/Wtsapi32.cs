using System.Runtime.InteropServices;

namespace Mirilix.Utilities.Interop
{
  /// <summary>
  /// Remote Desktop server and process enumeration calls.
  /// </summary>
  public static class WtsApi32
  {
    #region Structures and Enums
    /// <summary>
    /// Sequential layout so entries can be read one by one from the array that
    /// WTSEnumerateProcesses returns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WTSProcessInfo
    {
      public uint SessionId;
      public uint ProcessId;

      [MarshalAs(UnmanagedType.LPStr)]
      public string pProcessName;

      /// <summary>
      /// Points into memory owned by the returned buffer and is invalid after WTSFreeMemory.
      /// </summary>
      public System.IntPtr pUserSid;
    }
    #endregion

    #region Functions
    /// <summary>
    /// Retrieves information about the processes running on the specified RD Session Host server.
    /// </summary>
    /// <param name="ProcessHandle">Process Handle</param>
    /// <param name="Reserved">Reserved 0/1</param>
    /// <param name="Version">WTS_PROCESS_INFO version 1</param>
    /// <param name="ppProcessInfo">Pointer to an array of WTS_PROCESS_INFO </param>
    /// <param name="pCount">Count of processes returned in ppProcessInfo array</param>
    /// <returns>True for success or False for failure.To get extended error information.</returns>
    [DllImport("wtsapi32.dll", SetLastError = true)]
    public static extern bool WTSEnumerateProcesses(System.IntPtr ProcessHandle, int Reserved, uint Version, ref System.IntPtr ppProcessInfo, ref uint pCount);

    /// <summary>
    /// Opens a handle to the specified RD Session Host server.
    /// </summary>
    /// <param name="ServerName">Server Name</param>
    /// <returns>Returns a handle to the RD Session Host server if the function is successful. Otherwise, NULL is returned.</returns>
    [DllImport("wtsapi32.dll", SetLastError = true)]
    public static extern System.IntPtr WTSOpenServer(string ServerName);

    /// <summary>
    /// Closes an open handle to a Remote Desktop Session Host (RD Session Host) server.
    /// </summary>
    /// <param name="hServer">Server Handle</param>
    [DllImport("wtsapi32.dll", SetLastError = true)]
    public static extern void WTSCloseServer(System.IntPtr hServer);

    /// <summary>
    /// Frees memory allocated by a Remote Desktop Services function.
    /// </summary>
    /// <param name="pMemory">A pointer to the memory to free.</param>
    [DllImport("wtsapi32.dll", SetLastError = true)]
    public static extern void WTSFreeMemory(System.IntPtr pMemory);
    #endregion
  }
}
