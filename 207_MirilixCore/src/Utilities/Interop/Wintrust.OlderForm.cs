/*
 * Reads and writes the machine's WinTrust policy flags, a bit set built from the WTPF_ constants,
 * typically by reading, changing bits, then writing back.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Wintrust
	{
		const string WINTRUST_DLL = "Wintrust.dll";

		/// <summary>
		/// Each constant is a single bit; set one with OR, or clear it with AND NOT, on the value
		/// read from WintrustGetRegPolicyFlags.
		/// </summary>
		public const uint WTPF_TRUSTTEST = 0x00000020;
		public const uint WTPF_TESTCANBEVALID = 0x00000080;
		public const uint WTPF_IGNOREEXPIRATION = 0x00000100;
		public const uint WTPF_IGNOREREVOKATION = 0x00000200;
		public const uint WTPF_OFFLINEOK_IND = 0x00000400;
		public const uint WTPF_OFFLINEOK_COM = 0x00000800;
		public const uint WTPF_OFFLINEOKNBU_IND = 0x00001000;
		public const uint WTPF_OFFLINEOKNBU_COM = 0x00002000;
		public const uint WTPF_VERIFY_V1_OFF = 0x00010000;
		public const uint WTPF_IGNOREREVOCATIONONTS = 0x00020000;
		public const uint WTPF_ALLOWONLYPERTRUST = 0x00040000;

		[DllImport(WINTRUST_DLL, SetLastError = true)]
		public static extern void WintrustGetRegPolicyFlags(out uint dwPolicyFlags);

		/// <summary>
		/// Returns false on failure; SetLastError lets Marshal.GetLastWin32Error report the cause.
		/// </summary>
		[DllImport(WINTRUST_DLL, SetLastError = true)]
		public static extern bool WintrustSetRegPolicyFlags(uint dwPolicyFlags);
	}
}
