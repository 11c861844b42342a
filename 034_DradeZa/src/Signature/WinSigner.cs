using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.Util;
using DradeZa.Forms.Signature;

namespace DradeZa.Signature
{
	/// <summary>
	/// A signer object on windows.
	/// </summary>
	public class WinSigner : ISigner
	{
		private readonly X509Certificate2 m_oCertificate;
		private Boolean m_bEmbedRevocation;

		private readonly Action _onRevokedSignatureError;

		// Additional bits to embedded in the cms object
		private readonly List<X509Certificate2> m_oAdditionalCertificates;
		private readonly List<Byte[]> m_oCRLs;
		private readonly List<Byte[]> m_oOCSPRespones;

		public WinSigner(X509Certificate2 pCertificate, Action onRevokedSignatureError)
		{
			m_oCertificate = pCertificate;
			m_bEmbedRevocation = false;
			m_oAdditionalCertificates = new List<X509Certificate2>();
			m_oCRLs = new List<byte[]>();
			m_oOCSPRespones = new List<Byte[]>();
			_onRevokedSignatureError = onRevokedSignatureError ?? throw new ArgumentNullException(nameof(onRevokedSignatureError));
		}

		/// <summary>
		/// Get the common name.
		/// </summary>
		public String CommonName
		{
			get
			{
				DistinguishedName oDN = new DistinguishedName(m_oCertificate.SubjectName.Name);
				return oDN.CommonName;
			}
		}

		/// <summary>
		/// Get the distinguished name on the certificate
		/// </summary>
		public String DistinguishedName
		{
			get
			{
				return Mirilix.Core.Utilities.Cryptography.DistinguishedName.DecodeDistinguishedName(m_oCertificate.Subject);
			}
		}

		/// <summary>
		/// Optionally many signature implmementations may be able to pre-verify the caller's certificate.
		/// This pre-check allows the developer to abort signing before jumping into the document and 
		/// changing its state.
		/// 
		/// In addition to building the chain, we pull out and efficiently embed revocation information here.
		/// </summary>
		/// <returns></returns>
		public Boolean PrecomputeSignature()
		{
			// Based on stuff from
			// https://www.qoppa.com/support/developerdocs/src/com/qoppa/pdfProcess/sign/PKCS7SignatureHandler.html#line.518

			X509Chain chain = new X509Chain();
			// Online lookups are used to build the chain and embedded OCSP/CRL's.
			chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
			// Rely on keyUsage validation by Windows Crypto
			chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreWrongUsage;
			chain.Build(m_oCertificate);
			try
			{
				for (var iChainElement = 0; iChainElement < chain.ChainElements.Count; iChainElement++)
				{
					var element = chain.ChainElements[iChainElement];
					var cert = element.Certificate;

					if (RevocationUtil.TryExtractOCSPUrl(cert, out string strOcspUrl))
					{
						// The certificate we are trying to verify does not issue OCSP requests.
						// The next ChainElement should be the issuer of that certificate.

						// Handle the situation where we're at the end of the chain where we didn't
						// trust the certification authority.
						X509Certificate2 issuerCert = null;
						if (iChainElement < chain.ChainElements.Count - 1)
						{
							issuerCert = chain.ChainElements[iChainElement + 1].Certificate;
						}
						
						if (issuerCert != null)
						{
							byte[] basicOCSPResponse;
							List<X509Certificate2> ocspExtraCertificates;
							var status = RevocationUtil.ProcessOCSP(cert, issuerCert, strOcspUrl, out basicOCSPResponse, out ocspExtraCertificates);

							switch (status)
							{
								case RevocationUtil.RevocationStatusEnum.Good:
									foreach (var extraCert in ocspExtraCertificates)
									{
										m_oAdditionalCertificates.Add(extraCert);
									}
									m_oOCSPRespones.Add(basicOCSPResponse);
									m_bEmbedRevocation = true;
									break;
								case RevocationUtil.RevocationStatusEnum.Revoked:
									_onRevokedSignatureError();
									return false;
							}
						}
					}
					if (RevocationUtil.TryExtractCRLURL(cert, out List<string> lstCrlUrls))
					{
						foreach (var strCrlUrl in lstCrlUrls)
						{
							byte[] crl;
							var status = RevocationUtil.ProcessCRL(cert, iChainElement < chain.ChainElements.Count - 1 ? chain.ChainElements[iChainElement + 1].Certificate : cert, strCrlUrl, out crl);

							switch (status)
							{
								case RevocationUtil.RevocationStatusEnum.Good:
									m_oCRLs.Add(crl);
									m_bEmbedRevocation = true;
									break;
								case RevocationUtil.RevocationStatusEnum.Revoked:
									_onRevokedSignatureError();
									return false;
							}
						}
					}
				}
				return true;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				// Cannot precompute the signature, signer must pass the invalid signer through.
				return false;
			}
			finally
			{
				foreach (X509ChainElement chainElement in chain.ChainElements)
					chainElement.Certificate.Dispose();
				chain.Dispose();
			}
		}

		/// <summary>
		/// Compute the signed cms object
		/// </summary>
		/// <param name="pDigest"></param>
		/// <returns></returns>
		public byte[] ComputeSignature(byte[] pDigest)
		{
			CmsSigner signer = new CmsSigner(m_oCertificate);
			if(APreferences.Keg.SignatureAlgorithm == APreferences.AlgorithmEnum.SHA256)
				signer.DigestAlgorithm = new Oid("SHA256");

			try
			{
				if (m_bEmbedRevocation)
				{
					foreach (X509Certificate2 certificate in m_oAdditionalCertificates)
					{
						signer.Certificates.Add(certificate);
					}
					// IncludeOption is automatically set while using OCSP response.
					// But we are leveraging both and the attached message takes precedence...
					signer.IncludeOption = X509IncludeOption.WholeChain;

					Pkcs9AttributeObject attr = RevocationUtil.EncodeRevocationInformationAsAttribute(m_oOCSPRespones, m_oCRLs);
					signer.SignedAttributes.Add(attr);
				}
			}
			catch (Exception e)
			{
				// Log, but ignore.

				// Expected:
				// If we can't get the revocation info, we can probably still build the PDF.
				PDFUtil.Report.Err(e);
			}

			SignedCms oCMS = new SignedCms(new ContentInfo(pDigest), true);
			try
			{
				try
				{
					oCMS.ComputeSignature(signer, false);
				}
				catch (CryptographicException)
				{
					// Retry with the digest algorithm the certificate itself was signed with
					var strAlgorithm = m_oCertificate.SignatureAlgorithm.FriendlyName.ToLower();
					if (strAlgorithm.Contains("md5"))
						signer.DigestAlgorithm = new Oid("MD5");
					else if (strAlgorithm.Contains("sha1"))
						signer.DigestAlgorithm = new Oid("SHA1");
					else if (strAlgorithm.Contains("sha256"))
						signer.DigestAlgorithm = new Oid("SHA256");
					else if (strAlgorithm.Contains("sha384"))
						signer.DigestAlgorithm = new Oid("SHA384");
					else if (strAlgorithm.Contains("sha512"))
						signer.DigestAlgorithm = new Oid("SHA512");
					else
						throw;
					oCMS.ComputeSignature(signer, false);
				}
			}
			catch (CryptographicException e)
			{
				// At least on 3G SHA256 isn't supported.  For whatever reason, fall back on SHA1
				// Security Bulletins are typically mailed out in advance of algorithms being deprecated
				// https://technet.microsoft.com/en-us/library/security/2880823

				// <RevocationUtil::RetrieveResponseFromUrl> might call X509Certificate2::Verify and that function swallows the
				// exception and the code path continues on.  When this function is invoked, the Execption looks like this:
				//
				// e.HResult = -2147023689 -> 0x8007000F
				// e.Message = "No Description for this error,"
				// e.InnerException = null
				//
				// When we start the signing process, the exception looks like this:
				//
				// e.HResult = -1073741275 -> 0xc0000005
				// e.Message = "Access violation\r\n"
				// e.InnerException = null
				//
				// The exception code is Access Violation.  
				//
				// Yet another platform invoke exception...
				if ((e.HResult == unchecked((Int32)0xC0000005) || e.HResult == unchecked((Int32)0x80090020))
					&& APreferences.Keg.SignatureAlgorithm == APreferences.AlgorithmEnum.SHA256)
				{
					signer.DigestAlgorithm = new Oid("SHA1");
					oCMS.ComputeSignature(signer, false);
				}
				else
				{
					PDFUtil.Report.Err(e, "ComputeSignature Failure: HRESULT = " + e.HResult.ToString());
					throw;
				}
			}
			Byte[] result = oCMS.Encode();

			// Add Time Stamps
			try
			{
				// Microsoft time stamps
				// See: https://github.com/dotnet/corefx/blob/v2.2.1/src/System.Security.Cryptography.Pkcs/src/System/Security/Cryptography/Pkcs/SignedCms.cs#L770
				if (TSPUtil.TryExtractTSAUrl(signer.Certificate, out string tsaUrl))
				{
					var timed = TSPUtil.TimestampSignature(result, tsaUrl);
					if (timed != null)
					{
						return timed;
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return result;
		}
	}
}
