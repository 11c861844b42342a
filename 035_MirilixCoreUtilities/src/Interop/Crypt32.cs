/*
 * Declares Crypt32.dll bindings that create and free a self-signed certificate context and verify
 * a detached message signature, along with the encoding constants and the parameter record that
 * verification reads.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
	public class Crypt32
	{
		private const string CRYPT32_DLL = "Crypt32.dll";

		/// <summary>
		/// The two encodings are ORed together, giving 65537, for dwMsgEncodingType.
		/// </summary>
		public const int X509_ASN_ENCODING = 1;

		public const int PKCS_7_ASN_ENCODING = 65536; 

		/// <summary>
		/// A zero return means failure, and a nonzero context is released with
		/// CertFreeCertificateContext.
		/// </summary>
		[DllImport(CRYPT32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern IntPtr CertCreateSelfSignCertificate(IntPtr hCryptProvOrNCryptKey,
			CRYPTOAPI_BLOB pSubjectIssuerBlob,
			int dwFlags,
			CRYPT_KEY_PROV_INFO pKeyProvInfo,
			IntPtr pSignatureAlgorithm,
			SYSTEMTIME pStartTime,
			SYSTEMTIME pEndTime,
			IntPtr pExtensions);

		[DllImport(CRYPT32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern bool CertFreeCertificateContext(IntPtr pCertContext);

		/// <summary>
		/// cToBeSigned counts the entries in both parallel arrays.
		/// </summary>
		[DllImport(CRYPT32_DLL, SetLastError = true)]
		public static extern bool CryptVerifyDetachedMessageSignature(ref CRYPT_VERIFY_MESSAGE_PARA pVerifyPara,
																		int dwSignerIndex,
																		byte[] pbDetachedSignBlob,
																		int cbDetachedSignBlob,
																		int cToBeSigned,
																		IntPtr[] rgpbToBeSigned,
																		int[] rgcbToBeSigned,
																		IntPtr ppSignerCert);

		[StructLayout(LayoutKind.Sequential)]
		public struct CRYPT_VERIFY_MESSAGE_PARA 
		{ 
			/// <summary>
			/// cbSize must hold Marshal.SizeOf of this struct.
			/// </summary>
			public int    cbSize; 
			public uint   dwMsgEncodingType; 
			public IntPtr hCryptProv; 
			public IntPtr pfnGetSignerCertificate; 
			public IntPtr pvGetArg;
		}

	}
}
