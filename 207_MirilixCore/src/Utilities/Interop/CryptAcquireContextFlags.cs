using System;
namespace Mirilix.Core.Utilities.Interop;
[Flags]
public enum CryptAcquireContextFlags
{
    /// <summary>
    /// 0xF0000000 exceeds int.MaxValue, so unchecked stores it as a negative int with the same
    /// bits.
    /// </summary>
    CRYPT_VERIFYCONTEXT = unchecked((int)0xF0000000),

    CRYPT_NEWKEYSET = 0x00000008,

    CRYPT_DELETEKEYSET = 0x00000010,

    CRYPT_MACHINE_KEYSET = 0x00000020,

    CRYPT_SILENT = 0x00000040
}
