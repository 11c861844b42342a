using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Mirilix.Studio.Installer.CustomBA.Interop;

namespace Mirilix.Studio.Installer.CustomBA.Interop
{
    /// <summary>
    /// CertCreateSelfSignCertificate returns IntPtr.Zero on failure, with the code in
    /// Marshal.GetLastWin32Error. A non-zero result is a CERT_CONTEXT owned by the caller and freed
    /// once with CertFreeCertificateContext, after which the pointer must not be used. The subject
    /// blob holds an encoded name that also serves as issuer, because the certificate signs itself;
    /// zero pointers for the algorithm and extensions leave them to the function's defaults.
    /// </summary>
    public static class Crypt32
    {
        /// The name of the library file.
        private const string CRYPT32_DLL = "Crypt32.dll";

        /// Creates a self-signed certificate.
        /// <param name="hCryptProvOrNCryptKey">Optional. Handle to the CSP used to sign the certificate.</param>
        /// <param name="pSubjectIssuerBlob">Pointer to a CRYPTOAPI_BLOB structure containing the subject and issuer names.</param>
        /// <param name="dwFlags">Flags that modify the behavior of the function.</param>
        /// <param name="pKeyProvInfo">Optional. Pointer to a CRYPT_KEY_PROV_INFO structure that specifies the container name, provider name, provider type, provider flags, and type of the key pair to be used in the cryptographic message.</param>
        /// <param name="pSignatureAlgorithm">Optional. Pointer to a CRYPT_ALGORITHM_IDENTIFIER structure that specifies the cryptographic algorithm and any associated parameters used to create the signature.</param>
        /// <param name="pStartTime">Optional. Pointer to a SYSTEMTIME structure that specifies the beginning of the range of time during which the certificate should be considered valid.</param>
        /// <param name="pEndTime">Optional. Pointer to a SYSTEMTIME structure that specifies the end of the range of time during which the certificate should be considered valid.</param>
        /// <param name="pExtensions">Optional. Pointer to the extensions to add to the certificate.</param>
        /// <returns>If the function succeeds, the function returns pointer to a CERT_CONTEXT structure that contains the encoded form of the certificate.</returns>
        [DllImport(CRYPT32_DLL, CallingConvention = CallingConvention.Winapi, SetLastError = true, ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true)]
        [ResourceExposure(ResourceScope.None), ResourceConsumption(ResourceScope.Machine)]
        public static extern IntPtr CertCreateSelfSignCertificate(IntPtr hCryptProvOrNCryptKey, CRYPTOAPI_BLOB pSubjectIssuerBlob, Int32 dwFlags, CRYPT_KEY_PROV_INFO pKeyProvInfo, IntPtr pSignatureAlgorithm, SYSTEMTIME pStartTime, SYSTEMTIME pEndTime, IntPtr pExtensions);

        /// The CertFreeCertificateContext function frees a certificate context by decrementing its reference count.
        /// When the reference count goes to zero, CertFreeCertificateContext frees the memory for the CERT_CONTEXT data structure.
        /// <param name="pCertContext">Pointer to the certificate context to be freed.</param>
        /// <returns>This function always returns TRUE.</returns>
        [DllImport(CRYPT32_DLL, CallingConvention = CallingConvention.Winapi, SetLastError = true, ExactSpelling = false, CharSet = CharSet.Unicode, PreserveSig = true)]
        [ResourceExposure(ResourceScope.None), ResourceConsumption(ResourceScope.Machine)]
        public static extern Boolean CertFreeCertificateContext(IntPtr pCertContext);
    }
}
