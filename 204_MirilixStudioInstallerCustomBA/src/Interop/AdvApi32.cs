using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Mirilix.Studio.Installer.CustomBA.Interop
{
    /// <summary>
    /// Values are the key-spec ALG_IDs passed to CryptGenKey; for that call the upper 16 bits of
    /// its flags give the key size, e.g. 2048 &lt;&lt; 16 = 0x08000000 for a 2048-bit key.
    /// </summary>
    public enum AlgorithmTypes
    {
        AT_KEYEXCHANGE = 1,
        AT_SIGNATURE = 2,
    }

    public enum ProviderTypes
    {
        PROV_RSA_FULL = 1,

        /// Provider with RSA_AES Encryption
        PROV_RSA_AES = 24,

        /// Provider with just signature
        PROV_RSA_SIG = 2,

        /// Provider for SChannel use(Win95,98,Me)
        PROV_RSA_SCHANNEL = 12,

        /// Provider with Digital Signature Standard
        PROV_DSS = 3,

        /// Provider with DSS and Diffie-Hellman schemes for data exchange
        PROV_DSS_DH = 13,

        /// To support SChannel use (Win2000)
        PROV_DH_SCHANNEL = 18,

        /// For User key containership with session key for Fortezza(FIPS-171) support
        PROV_FORTEZZA = 4,

        /// Provider type used by Exchange mail client.
        PROV_MS_EXCHANGE = 5,

        /// Provider type used for SSL.
        PROV_SSL = 6
    }

    /// Specifies flags to be used when acquiring a cryptographic context.
    [Flags]
    public enum CryptAcquireContextFlags
    {
        /// <summary>
        /// 0xF0000000 exceeds int.MaxValue, so the cast is unchecked and the stored value is
        /// negative. With this flag no key container is opened and the container name must be null.
        /// </summary>
        CRYPT_VERIFYCONTEXT = unchecked((int)0xF0000000),
        CRYPT_NEWKEYSET = 0x00000008,
        CRYPT_DELETEKEYSET = 0x00000010,
        CRYPT_MACHINE_KEYSET = 0x00000020,
        CRYPT_SILENT = 0x00000040
    }

    /// <summary>
    /// Entry points bind to the Unicode exports. SetLastError lets Marshal.GetLastWin32Error report
    /// the failure code after a false return, if read before any other interop call. A handle from
    /// CryptAcquireContext is released with CryptReleaseContext, whose flags must be zero.
    /// </summary>
    public static class AdvApi32
    {
        /// The name of the library file.
        private const string ADVAPI32_DLL = "advapi32.dll";

        /// Acquires a handle to a particular user key container within a cryptographic service provider (CSP).
        /// <param name="phProv">A Handle to the CSP.</param>
        /// <param name="pszContainer">The pointer to a null-terminated string that contains the name of the key container.</param>
        /// <param name="pszProvider">Pointer to a null-terminated string that contains the name of the CSP to be used.</param>
        /// <param name="dwProvType">The type of provider to acquire.</param>
        /// <param name="dwFlags">Flags values.</param>
        /// <returns>If the function succeeds, it returns a TRUE. Otherwise, it returns a FALSE.</returns>
        [DllImport(ADVAPI32_DLL, CallingConvention = CallingConvention.Winapi, SetLastError = true, ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true)]
        [ResourceExposure(ResourceScope.None), ResourceConsumption(ResourceScope.Machine)]
        public static extern Boolean CryptAcquireContext(out IntPtr phProv, [MarshalAs(UnmanagedType.LPWStr)] string pszContainer, [MarshalAs(UnmanagedType.LPWStr)] string pszProvider, ProviderTypes dwProvType, CryptAcquireContextFlags dwFlags);

        /// Creates a random cryptographic session key or key pair.
        /// <param name="hProv">The handle of the cryptographic service provider (CSP) used to create the key.</param>
        /// <param name="algid">The algorithm identifier of the cryptographic algorithm for which the key is to be created.</param>
        /// <param name="dwFlags">Flags values.</param>
        /// <param name="phKey">The pointer to a HCRYPTKEY handle for the key.</param>
        /// <returns>If the function succeeds, it returns a TRUE. Otherwise, it returns a FALSE.</returns>
        [DllImport(ADVAPI32_DLL, CallingConvention = CallingConvention.Winapi, SetLastError = true, ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true)]
        [ResourceExposure(ResourceScope.None), ResourceConsumption(ResourceScope.Machine)]
        public static extern Boolean CryptGenKey(IntPtr hProv, AlgorithmTypes algid, UInt32 dwFlags, out IntPtr phKey);

        /// Releases the handle of a cryptographic service provider (CSP) and a key container.
        /// <param name="hProv">Handle of a CSP.</param>
        /// <param name="dwFlags">Flags values.</param>
        /// <returns>If the function succeeds, it returns a TRUE. Otherwise, it returns a FALSE.</returns>
        [DllImport(ADVAPI32_DLL, CallingConvention = CallingConvention.Winapi, SetLastError = true, ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true)]
        [ResourceExposure(ResourceScope.None), ResourceConsumption(ResourceScope.Machine)]
        public static extern Boolean CryptReleaseContext(IntPtr hProv, int dwFlags);
    }
}
