using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.Runtime.InteropServices;
using DradeZa.Forms.Signature;
using Mirilix.Core.Utilities;
using DradeZa.Util;
using Mirilix.Core.Utilities.Cryptography;

namespace DradeZa.Signature
{
	/// <summary>
	/// Miscellaneous utilities needed to deal with Signatures
	/// </summary>
	public static class WinSignatureProcessor
	{
		/// <summary>
		/// Validate the CMS object provided
		/// </summary>
		/// <param name="pSignature">The signature to verify</param>
		/// <param name="pCertificate">The certificate to validate against</param>
		/// <param name="pData">The message the certificate is attempting to verify</param>
		/// <param name="pDetached">True if the message is included with the CMS object</param>
		/// <param name="pChain">The certificate chain from the signature</param>
		/// <returns>The certificate status</returns>
		public static DigitalSignature.CertificateStatus ValidateCms(DigitalSignature pSignature, Byte[] pCertificate, Byte[] pData, Boolean pDetached, out DistinguishedName pSubject, out DistinguishedName pIssuedBy, out ISignatureTimeStamp pTimeStamp, out X509Chain pChain)
		{
			pSubject = null;
			pIssuedBy = null;
			pTimeStamp = null;
			pChain = null;

			try
			{
				SignedCms oEmbeddedCms = new SignedCms(new ContentInfo(pData), pDetached);
				try
				{
					oEmbeddedCms.Decode(pCertificate);
					var oTimeStamp = (SignatureTimeStamp)null;
					try
					{
						TSPUtil.ValidateTimeStamp(oEmbeddedCms, pCertificate, out oTimeStamp);
					}
					finally
					{
						pTimeStamp = oTimeStamp;
					}
				}
				catch (CryptographicException e)
				{
					// With an AES256 signature, Windows XP does not understand AES256
					// Attempt to parse the CMS object with Bouncy Castle
					var strMessage = e.Message.ToLower();
					if (strMessage.Contains("unknown cryptographic algorithm") || strMessage.Contains("invalid algorithm specified"))
					{
						if (WindowsXPFallbackValidation(pData, pCertificate, pSignature.Modified, out pSubject, out pIssuedBy, out pChain))
							return DigitalSignature.CertificateStatus.Valid;

						try
						{
							var nCertCount = oEmbeddedCms.Certificates.Count;
							if (nCertCount > 0)
							{
								pSubject = new DistinguishedName(oEmbeddedCms.Certificates[nCertCount - 1].SubjectName.Name);
								pIssuedBy = new DistinguishedName(oEmbeddedCms.Certificates[nCertCount - 1].IssuerName.Name);
							}
						}
						catch (Exception ex)
						{
							PDFUtil.Report.Err(ex, "Unable to retrieve certificate information");
						}
						return DigitalSignature.CertificateStatus.Unverifiable;
					}

					PDFUtil.Report.Err(e);
					return DigitalSignature.CertificateStatus.Invalid;
				}

				if (ValidationUtil.CheckSignature(pData, pCertificate) == false)
				{
					var legacyValidationStatus = LegacyDigestValidation(ref pSubject, ref pIssuedBy, oEmbeddedCms);
					if (legacyValidationStatus is DigitalSignature.CertificateStatus status)
						return status;
				}

				// Mirilix PDFs only contain one signer per signature
				var cert = oEmbeddedCms.SignerInfos.OfType<SignerInfo>().Select(info => info.Certificate).FirstOrDefault();
				if (oEmbeddedCms.Certificates.Count > 0)
				{
					pSubject = new DistinguishedName(cert.SubjectName.Name);
					pIssuedBy = new DistinguishedName(cert.IssuerName.Name);
				}
				else
				{
					// The certificate used to sign the document.
					pSubject = null;
					pIssuedBy = null;
				}

				var lstCertificateChain = new List<X509Certificate2> { cert };
				// Some signatures may have multipule certs, we only care about the cert that was used to sign
				// but we can also go on to try to validate the cert chain.
				foreach (var oCert in oEmbeddedCms.Certificates)
				{
					if (!oCert.Equals(cert))
					{
						lstCertificateChain.Add(oCert);
					}
				}

				// First look in our cert chian for the revocation or signature failures
				if (!ValidateCertChain(lstCertificateChain, pSignature.Modified, out pChain))
				{
					try
					{
						// Microsoft does KeyUsage checks for us.
						oEmbeddedCms.CheckSignature(false);
					}
					catch (CryptographicException e)
					{
						if (e.HResult == unchecked((int)0x80092010) || e.Message.ToLower().Contains("the certificate is revoked"))
							return DigitalSignature.CertificateStatus.Revoked;
						else if ((e.HResult == unchecked((int)0x800B0101) || e.Message.ToLower().Contains("certificate is not within its validity period")) && pTimeStamp != null
							&& pTimeStamp.Status == SignatureTimeStamp.TimeStampStatus.Valid)
							return DigitalSignature.CertificateStatus.Valid;
						else
							return DigitalSignature.CertificateStatus.Unknown;
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return DigitalSignature.CertificateStatus.Invalid;
			}

			return DigitalSignature.CertificateStatus.Valid;
		}

		private static DigitalSignature.CertificateStatus? LegacyDigestValidation(ref DistinguishedName pSubject, ref DistinguishedName pIssuedBy, SignedCms verifyCms)
		{
			var certifcates = verifyCms.Certificates;
			int len = certifcates.Count;

			try
			{
				verifyCms.CheckSignature(true);
			}
			catch (CryptographicException e)
			{
				if (e.Message.ToLower().Contains("the data is invalid"))
				{
					if (len > 0)
					{
						pSubject = new DistinguishedName(certifcates[len - 1].SubjectName.Name);
						pIssuedBy = new DistinguishedName(certifcates[len - 1].IssuerName.Name);
					}
					return DigitalSignature.CertificateStatus.Unverifiable;
				}
				return DigitalSignature.CertificateStatus.Invalid;
			}
			return null; // this simply means there was no exception
		}

		/// <summary>
		/// Validate the signature on Windows XP
		/// </summary>
		/// <param name="pData">The data to verify</param>
		/// <param name="pCert">The encoded certificate</param>
		/// <param name="pSubject">The subject name</param>
		/// <param name="pIssuedBy">The issuer name</param>
		/// <param name="pChain">The certificate chain</param>
		/// <returns>True if the document verifies</returns>
		private static Boolean WindowsXPFallbackValidation(Byte[] pData, Byte[] pCert, DateTime pSignatureModified, out DistinguishedName pSubject, out DistinguishedName pIssuedBy, out X509Chain pChain)
		{
			pSubject = null;
			pIssuedBy = null;
			pChain = null;

			var version = Environment.OSVersion.Version;
			if (version.Major == 5 && version.Minor >= 1)
			{
				PDFUtil.Report.Msg("Using Signature Fallback Mechanism for Windows XP");
				// Windows XP does not understand AES 256 algorithms
				// On XP, manually decode the pkcs7 data
				try
				{
					List<X509Certificate2> lCertChain = CertUtil.ValidateAESForXP(pData, pCert);
					Int32 nCertChainSize = lCertChain.Count;
					if (nCertChainSize > 0)
					{
						pSubject = new DistinguishedName(lCertChain[nCertChainSize - 1].SubjectName.Name);
						pIssuedBy = new DistinguishedName(lCertChain[nCertChainSize - 1].IssuerName.Name);
						Boolean bRes = ValidateCertChain(lCertChain, pSignatureModified, out pChain);
						if (!bRes)
							bRes = lCertChain[nCertChainSize - 1].Verify();
						if (bRes) return true;
					}
				}
				catch (Exception e)
				{
					// We never fell back on BC
					PDFUtil.Report.Err(e, "Windows XP Signature Fallback Mechanism Failed");
				}
			}
			return false;
		}

		//In addition to regular validation, see if the user has the certificate in their store.
		/// <summary>
		/// Validates the cert chain.
		/// 
		/// First, if the cert is in our trusted identity whitelist, we can early return because
		/// of opt-in preferences to trust those PPKLite encoded signatures.
		/// 
		/// Next, validate the chain.  This will catch revoked and expired certs.
		/// 
		/// Finally, check their local store.  Indicate the cert is valid but also indicate
		/// whether or not they need chain verification.
		/// </summary>
		/// <param name="pCertChain"></param>
		/// <param name="pSignatureModified">The time the signature was sent</param>
		/// <param name="pChain">Populated with the encountered X509 Chain</param>
		/// <returns>True if the document verifies</returns>
		private static Boolean ValidateCertChain(List<X509Certificate2> pCertChain, DateTime pSignatureModified, out X509Chain pChain)
		{
			pChain = null;
			if (pCertChain.Count == 1 && TrustedIdentities.Identities.Open(TrustedIdentities.TrustedIdentityOpenMode.ReadOnly))
			{
				try
				{
					var oTrustedID = TrustedIdentities.Identities.Lookup(pCertChain[0].Thumbprint);
					if (oTrustedID != null)
					{
						// We need to validate the thumbprint to ensure that we not somehow given a valid thumbprint for an invalid cert.
						if (oTrustedID.ValidateThumbprint())
							return true;
					}
				}
				finally
				{
					//Ensure the trusted identities is properly closed and ready for another attempt later.
					TrustedIdentities.Identities.Close();
				}
			}

			try
			{

				X509Chain Chain = new X509Chain();
				Chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
				Chain.ChainPolicy.RevocationMode = X509RevocationMode.Offline;
				Chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
				Chain.ChainPolicy.VerificationTime = pSignatureModified;
				for (Int32 i = 1; i < pCertChain.Count; i++)
				{
					// The first cert is expected to be the signing certificate.  All others are intermediaries
					Chain.ChainPolicy.ExtraStore.Add(pCertChain[i]);
				}

				var bResult = Chain.Build(pCertChain[0]);
				pChain = Chain; // Pass the cert chain out even if there was an error.
				if (bResult) return true;

				// The below logic is HEAVILY due to Revocation Caching.  In rare scenarios where documents are saved and resaved 
				// in quick succession, we could have a negative result over a positive result.
				Chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
				bResult = Chain.Build(pCertChain[0]);
				pChain = Chain;
				if (bResult) return true;

			}
			catch
			{
				// just ignore any errors
			}

			// If non-intermediate signers (such as PPKLite), they may or may not be trusted, look in the client's local store.
			// If it is in the local store, we don't need to validate the certificate, so we can prove
			// that the document is authentic but we need to warn that it may be less authentic
			// As the creator could have signed with a trusted certificate and then been de-certified, 
			// we only prove the cert is still trusted.  We don't know if the certificate is still 
			// valid for the time when the signature was explicitly signed.
			if (pCertChain.Count == 1)
			{
				pChain = null;
				if (LookInStore(pCertChain[0], StoreName.My))
					return true;
				if (LookInStore(pCertChain[0], StoreName.TrustedPeople))
					return true;
				if (LookInStore(pCertChain[0], StoreName.AddressBook))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Look for the certificate in the store provided.  Make sure to match the full certificate
		/// not something crafted to look identical to the CN in the certificate.
		/// 
		/// Note that if we wish to support all 3 stores, we will need to provide the store, to
		/// make use of X509Store.Location
		/// </summary>
		/// <param name="pCert"></param>
		/// <param name="pStore"></param>
		/// <returns></returns>
		private static Boolean LookInStore(X509Certificate2 pCert, StoreName pStore)
		{
			Boolean bCertFound = false;
			X509Store store = new X509Store(pStore, StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);
			foreach (X509Certificate2 x509cert in store.Certificates)
			{
				// Match on thumbprint.  Could we match on exported public keys?
				if (x509cert.Thumbprint == pCert.Thumbprint)
				{
					bCertFound = true;
					break;
				}
			}
			store.Close();
			return bCertFound;
		}

		/// <summary>
		/// Show the certificate
		/// </summary>
		/// <param name="pHwnd">The parent window</param>
		/// <param name="pSignature">The signature</param>
		public static void ShowCertificate(IntPtr pHwnd, DigitalSignature pSignature)
		{
			try
			{
				Byte[] vCert = pSignature.Certificate;
				if (vCert == null) 
					return;

				X509Certificate2 oCert = new X509Certificate2(vCert);
				X509Certificate2UI.DisplayCertificate(oCert, pHwnd);
				oCert.Reset();
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Load the certificate into a X509Certificate2 object
		/// </summary>
		/// <param name="pSignature">The signature</param>
		/// <returns>The certificate if possible</returns>
		public static X509Certificate2 LoadCertificate(DigitalSignature pSignature)
		{
			try
			{
				Byte[] vCert = pSignature.Certificate;
				if (vCert == null) return null;
				return new X509Certificate2(vCert);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return null;
			}
		}

		
	}
}
