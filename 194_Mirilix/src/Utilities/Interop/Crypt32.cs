/*
 * Declares managed signatures for Windows Crypt32 functions so callers can create a self-signed
 * certificate, release the certificate context it returns, and verify a detached message
 * signature. Callers fill a CRYPT_VERIFY_MESSAGE_PARA, using the encoding constants, before
 * verifying, and hand each context from CertCreateSelfSignCertificate to
 * CertFreeCertificateContext once finished.
 */
using System;
using System.Runtime.InteropServices; using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Utilities.Interop
{
    public class Crypt32
    {
        /// <summary>
        /// The encoding flags are combined with bitwise OR, giving 0x00010001, when both encodings
        /// apply.
        /// </summary>
        public const int X509_ASN_ENCODING = 0x00000001;
        public const int PKCS_7_ASN_ENCODING = 0x00010000;

        [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CRYPT_VERIFY_MESSAGE_PARA
        {
            /// <summary>
            /// cbSize must hold the struct's own byte size, such as Marshal.SizeOf of this struct,
            /// because the native API checks it.
            /// </summary>
            public Int32 cbSize;
            public System.UInt32 dwMsgEncodingType;
            public System.IntPtr hCryptProv;
            public System.IntPtr pfnGetSignerCertificate;
            public System.IntPtr pvGetArg;
        }

        /// <summary>
        /// A zero pointer signals failure; SetLastError lets the caller read the reason through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImportAttribute("Crypt32.dll", EntryPoint = "CertCreateSelfSignCertificate", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CertCreateSelfSignCertificate(IntPtr hCryptProvOrNCryptKey, CRYPTOAPI_BLOB pSubjectIssuerBlob, int dwFlags, CRYPT_KEY_PROV_INFO pKeyProvInfo, IntPtr pSignatureAlgorithm, SYSTEMTIME pStartTime, SYSTEMTIME pEndTime, IntPtr pExtensions);

        [DllImportAttribute("Crypt32.dll", EntryPoint = "CertFreeCertificateContext", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool CertFreeCertificateContext(IntPtr pCertContext);

        /// <summary>
        /// A false return means verification failed, with the reason readable through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImportAttribute("Crypt32.dll", EntryPoint = "CryptVerifyDetachedMessageSignature", SetLastError = true)]
        public static extern Boolean
            CryptVerifyDetachedMessageSignature([In] ref CRYPT_VERIFY_MESSAGE_PARA pVerifyPara,
            [In] Int32 dwSignerIndex, [In] Byte[] pbDetachedSignBlob, [In] Int32 cbDetachedSignBlob,
            [In] Int32 cToBeSigned, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.FunctionPtr, SizeParamIndex = 2)] IntPtr[] rgpbToBeSigned,
            [In] Int32[] rgcbToBeSigned, [In, Out] IntPtr ppSignerCert);
    }
}
