/*
 * Wraps WNetGetConnection, which maps a local device name such as a drive letter to its remote
 * network name, together with the error codes it can return.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Mpr
	{
		private const string MPR_DLL = "mpr.dll";

		public const int NO_ERROR = 0;
		public const int ERROR_BAD_DEVICE = 1200;
		public const int ERROR_NOT_CONNECTED = 2250;
		public const int ERROR_MORE_DATA = 234;
		public const int ERROR_CONNECTION_UNAVAIL = 1201;
		public const int ERROR_NO_NETWORK = 1222;
		public const int ERROR_EXTENDED_ERROR = 1208;
		public const int ERROR_NO_NET_OR_BAD_PATH = 1203;

		/// <summary>
		/// length is in characters and is passed both in and out; on ERROR_MORE_DATA it holds the
		/// size needed, so retry with a larger StringBuilder.
		/// </summary>
		[DllImport(MPR_DLL, EntryPoint = "WNetGetConnection", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern int WNetGetConnection(
			[MarshalAs(UnmanagedType.LPTStr)] string localName,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
			ref int length);
	}
}
