/*
 * Reads and writes the registry-stored trust policy flags. Each WTPF constant is a single bit,
 * combined with the others by OR.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.Interop
{
  public static class Wintrust
  {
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

    /// <summary>
    /// The usual sequence reads the current flags, sets or clears bits, and writes the result back;
    /// for example, 0x100 | 0x200 gives 0x300.
    /// </summary>
    [DllImport(@"Wintrust.dll", SetLastError = true)]
    public static extern void WintrustGetRegPolicyFlags(
      out uint dwPolicyFlags);

    /// <summary>
    /// Returns false on failure, with the cause available as the last Win32 error.
    /// </summary>
    [DllImport(@"Wintrust.dll", SetLastError = true)]
    public static extern bool WintrustSetRegPolicyFlags(uint dwPolicyFlags);
  }
}
