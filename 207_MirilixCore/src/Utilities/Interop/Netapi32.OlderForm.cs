/*
 * Enumerates network shares. NetShareEnum fills a native buffer of SHARE_INFO_1 records, which the
 * caller marshals one by one, and NetApiBufferFree must release that buffer afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Netapi32
	{
		private const string NETAPI32_DLL = "netapi32";

		public const int NO_ERROR = 0;
		public const int ERROR_ACCESS_DENIED = 5;
		public const int ERROR_BAD_NETPATH = 53;

		[Flags]
		public enum ShareType
		{
			Disk = 0x00000000,
			Printer = 0x00000001,
			Device = 0x00000002,
			IPC = 0x00000003,
			/// <summary>
			/// Special is the high bit and needs unchecked because 0x80000000 exceeds the int
			/// range; it combines with the low type values.
			/// </summary>
			Special = unchecked((int)0x80000000)
		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		public struct SHARE_INFO_1
		{
			[MarshalAs(UnmanagedType.LPWStr)]
			public string NetName;
			public ShareType ShareType;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string Remark;
		}

		[DllImport(NETAPI32_DLL)]
		public static extern int NetApiBufferFree(IntPtr lpBuffer);

		/// <summary>
		/// Level 1 yields SHARE_INFO_1 entries; hResume carries the position between calls when not
		/// every entry fits.
		/// </summary>
		[DllImport(NETAPI32_DLL, CharSet = CharSet.Unicode)]
		public static extern int NetShareEnum(string lpServerName, int dwLevel, out IntPtr lpBuffer, int dwPrefMaxLen, out int entriesRead, out int totalEntries, ref int hResume);
	}
}
