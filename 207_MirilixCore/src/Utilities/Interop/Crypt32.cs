/*
 * Declares the crypt32.dll calls for creating and freeing a self-signed certificate and for
 * checking a detached message signature, along with the encoding constants and the parameter
 * structure that check takes. A certificate context returned by the create call stays allocated
 * until it is passed to CertFreeCertificateContext.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    /// <summary>
    /// Win32 Crypt32.dll methods:
    /// https://www.pinvoke.net/default.aspx/crypt32/
    /// </summary>
    public class Crypt32
    {
        private const string CRYPT32_DLL = "Crypt32.dll"; // crypt32.dll
        /// <summary>
        /// The two encoding flags are OR-ed for dwMsgEncodingType, giving 0x00010001.
        /// </summary>
        public const Int32 X509_ASN_ENCODING = 0x00000001;
        public const Int32 PKCS_7_ASN_ENCODING = 0x00010000;

        [DllImport(CRYPT32_DLL, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr CertCreateSelfSignCertificate(
            IntPtr hCryptProvOrNCryptKey,
            CRYPTOAPI_BLOB pSubjectIssuerBlob,
            Int32 dwFlags,
            CRYPT_KEY_PROV_INFO pKeyProvInfo,
            IntPtr pSignatureAlgorithm,
            SYSTEMTIME pStartTime,
            SYSTEMTIME pEndTime,
            IntPtr pExtensions);

        [DllImport(CRYPT32_DLL, SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        /// <summary>
        /// cbSize must be set to Marshal.SizeOf of this struct before the verify call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CRYPT_VERIFY_MESSAGE_PARA
        {
            public Int32 cbSize;
            public UInt32 dwMsgEncodingType;
            public IntPtr hCryptProv;
            public IntPtr pfnGetSignerCertificate;
            public IntPtr pvGetArg;
        }



        /// <summary>
        /// rgpbToBeSigned and rgcbToBeSigned are parallel arrays of cToBeSigned entries, giving
        /// each signed buffer and its byte length.
        /// </summary>
        [DllImport(CRYPT32_DLL, SetLastError = true)]
        public static extern bool CryptVerifyDetachedMessageSignature(
            ref CRYPT_VERIFY_MESSAGE_PARA pVerifyPara,
            Int32 dwSignerIndex,
            byte[] pbDetachedSignBlob,
            Int32 cbDetachedSignBlob,
            Int32 cToBeSigned,
            IntPtr[] rgpbToBeSigned,
            Int32[] rgcbToBeSigned,
            IntPtr ppSignerCert);

    }

}
