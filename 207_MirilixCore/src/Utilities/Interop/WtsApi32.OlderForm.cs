/*
 * Enumerates processes on a terminal server: open a server handle, call WTSEnumerateProcesses to
 * get an array of WTSProcessInfo, free it with WTSFreeMemory, then close the server.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
	public static class WtsApi32
	{
		private const string WTSAPI32_DLL = "wtsapi32.dll";

		/// <summary>
		/// The process name is an ANSI string pointer marshaled into a .NET string, while pUserSid
		/// stays a raw pointer into the native buffer.
		/// </summary>
		public struct WTSProcessInfo
		{
			public uint SessionId;
			public uint ProcessId;
			[MarshalAs(UnmanagedType.LPStr)]
			public string pProcessName;
			public IntPtr pUserSid;
		}

		/// <summary>
		/// Version is 1 for this record; ppProcessInfo receives the start of the array and pCount
		/// its entry count.
		/// </summary>
		[DllImport(WTSAPI32_DLL, SetLastError = true)]
		public static extern bool WTSEnumerateProcesses(
			IntPtr ProcessHandle,
			Int32 Reserved,
			uint Version,
			ref IntPtr ppProcessInfo,
			ref uint pCount
		);

		[DllImport("wtsapi32.dll", SetLastError = true)]
		public static extern IntPtr WTSOpenServer(string ServerName);

		[DllImport("wtsapi32.dll", SetLastError = true)]
		public static extern void WTSCloseServer(IntPtr hServer);

		[DllImport("wtsapi32.dll", SetLastError = true)]
		public static extern void WTSFreeMemory(IntPtr pMemory);
	}
}
