/*
 * Reads one PDF signature dictionary, checks its signed byte ranges and CMS signature against the
 * document bytes, and turns the results into an icon, a status text and a tooltip. For reading,
 * the two-argument constructor calls Load, which fills contents, byteRange and references.
 * Validate then sets docIntegrityStatus through CheckDocumentIntegrity before it settles
 * certificateStatus, and the display properties only read those two enums. For signing, the
 * one-argument constructor and CreateDictionary build a dictionary with placeholders, and
 * SetByteRangeAndContents later stores the final values. ResetValidation marks both results stale
 * but keeps a recorded failure.
 */
using DradeZa;
using DradeZa.Forms.Signature;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities;
using static Mirilix.Utilities.CertUtil;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DradeZa.Forms.Signature
{
	public class DigitalSignature
	{
		/// <summary>
		/// Both constructors start at TBD, ResetValidation sets Unverified, and Validate sets
		/// Unverifiable when the algorithm or data cannot be checked.
		/// </summary>
		private enum CertificateStatus
		{
			Valid,
			Unknown,
			Revoked,
			Invalid,
			TBD,
			Unverified,
			Unverifiable
		}

		/// <summary>
		/// TBD is the constructors' start value and Unverified is set by ResetValidation;
		/// RefInvalid means a reference digest failed, and ExtraData means bytes after the signed
		/// range were not accepted.
		/// </summary>
		private enum DocIntegrityStatus
		{
			Valid,
			RefInvalid,
			ExtraData,
			TBD,
			Unverified,
			Unverifiable
		}

		private Document document;

		/// <summary>
		/// Null for a signature being created until CreateDictionary builds it.
		/// </summary>
		private PDFDictionary dictionary;

		private string filter;

		private string subFilter;

		/// <summary>
		/// Raw Contents value in which each char holds one byte; every user turns it back into
		/// bytes by casting each char.
		/// </summary>
		private string contents;

		/// <summary>
		/// Values of the Cert entry, one per string when Cert is an array.
		/// </summary>
		private List<string> certs;

		/// <summary>
		/// Start/length pairs from ByteRange; Load keeps any count but reads Contents only when
		/// there are exactly four values.
		/// </summary>
		private List<int> byteRange;

		private List<DigestSignatureReference> references;

		/// <summary>
		/// These three counters come from the Changes array and stay zero unless it has exactly
		/// three entries.
		/// </summary>
		private int changedPages;

		private int changedFields;

		private int filledFields;

		private string name;

		private DateTime modified;

		private string location;

		private string reason;

		private string contactInfo;

		private int version;

		private int authTime;

		private string authType;

		private DistinguishedName subject;

		private DistinguishedName issuer;

		private CertificateStatus certificateStatus;

		private DocIntegrityStatus docIntegrityStatus;

		/// <summary>
		/// Reading constructor: sets AllowCompression to false on the entry returned by document.ᐃ,
		/// if there is one, then loads every value at once.
		/// </summary>
		internal DigitalSignature(Document pDoc, PDFDictionary pDict)
		{
			document = pDoc;
			dictionary = pDict;
			PDFXRef xref = document.ᐃ(dictionary.PDFXRefPtrRoot);
			if (xref != null)
			{
				xref.AllowCompression = false;
			}
			certificateStatus = CertificateStatus.TBD;
			docIntegrityStatus = DocIntegrityStatus.TBD;
			subject = null;
			issuer = null;
			Load();
		}

		/// <summary>
		/// Signing constructor: dictionary stays null, so CreateDictionary must run before anything
		/// that reads Dictionary or calls Load.
		/// </summary>
		internal DigitalSignature(Document pDoc)
		{
			document = pDoc;
			certificateStatus = CertificateStatus.TBD;
			docIntegrityStatus = DocIntegrityStatus.TBD;
			subject = null;
			issuer = null;
		}

		internal PDFDictionary Dictionary
		{
			get
			{
				return dictionary;
			}
		}

		public string Filter
		{
			get
			{
				return filter;
			}
			internal set
			{
				filter = value;
			}
		}

		public string SubFilter
		{
			get
			{
				return subFilter;
			}
			internal set
			{
				subFilter = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			internal set
			{
				name = value;
			}
		}

		/// <summary>
		/// DateTime.MinValue when the M entry was absent.
		/// </summary>
		public DateTime Modified => modified;

		public string ModifiedFormatted => new PDFDate(modified).ToDigitalSignatureFormat();

		public string Location
		{
			get
			{
				return location;
			}
			internal set
			{
				location = value;
			}
		}

		public string Reason
		{
			get
			{
				return reason;
			}
			internal set
			{
				reason = value;
			}
		}

		public string ContactInfo
		{
			get
			{
				return contactInfo;
			}
			internal set
			{
				contactInfo = value;
			}
		}

		public DistinguishedName Subject => subject;

		public DistinguishedName IssuedBy => issuer;

		/// <summary>
		/// Returns the ᐁ() value of the first reference that gives one of the three DocMDP
		/// certification types; with no such reference, or a null or empty list, it reports a plain
		/// DigitalSignature.
		/// </summary>
		public DigitalSignatureType DigitalSignatureType
		{
			get
			{
				if (references != null)
				{
					foreach (DigestSignatureReference item in references)
					{
						DigitalSignatureType itemType = item.ᐁ();
						if (itemType == DigitalSignatureType.CertDocMDPNoChangesAllowed || itemType == DigitalSignatureType.CertDocMDPFillFormFields || itemType == DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
						{
							return item.ᐁ();
						}
					}
				}
				return DigitalSignatureType.DigitalSignature;
			}
		}

		/// <summary>
		/// Only None and DigitalSignature count as plain signatures; given the getter above, true
		/// means one of the three DocMDP types.
		/// </summary>
		public bool IsCertification
		{
			get
			{
				switch (DigitalSignatureType)
				{
				default:
					return true;
				case DigitalSignatureType.None:
				case DigitalSignatureType.DigitalSignature:
					return false;
				}
			}
		}

		/// <summary>
		/// End offset of the last signed range, its start plus its length; for ByteRange [0 100 300
		/// 50] this is 300 + 50 = 350. Returns -1 with fewer than two values.
		/// </summary>
		internal int SignedRangeEnd
		{
			get
			{
				if (byteRange != null && byteRange.Count > 1)
				{
					return byteRange[byteRange.Count - 2] + byteRange[byteRange.Count - 1];
				}
				return -1;
			}
		}

		/// <summary>
		/// A valid certificate with valid data picks the certified or plain valid icon, and a later
		/// change picks the changed-view icon; Invalid and Revoked share the invalid icon. TBD and
		/// Unverified reach the last branch, where only RefInvalid shows as invalid.
		/// </summary>
		public Image ValidationImage
		{
			get
			{
				switch (certificateStatus)
				{
				case CertificateStatus.Valid:
					switch (docIntegrityStatus)
					{
					case DocIntegrityStatus.Valid:
						if (IsCertification)
						{
							return Resources.digsig_certified_valid_32x32;
						}
						return Resources.digsig_valid_32x32;
					case DocIntegrityStatus.RefInvalid:
					case DocIntegrityStatus.ExtraData:
						return Resources.digsig_valid_changedview_32x32;
					default:
						return Resources.digsig_unknown3_32x32;
					}
				case CertificateStatus.Unknown:
					switch (docIntegrityStatus)
					{
					case DocIntegrityStatus.Valid:
						return Resources.digsig_unknown2_32x32;
					default:
						return Resources.digsig_unknown3_32x32;
					case DocIntegrityStatus.RefInvalid:
					case DocIntegrityStatus.ExtraData:
						return Resources.digsig_unknown1_32x32;
					}
				case CertificateStatus.Invalid:
				case CertificateStatus.Revoked:
					return Resources.digsig_invalid_32x32;
				case CertificateStatus.Unverifiable:
					return Resources.digsig_unknown3_32x32;
				default:
					switch (docIntegrityStatus)
					{
					default:
						return Resources.digsig_unknown3_32x32;
					case DocIntegrityStatus.RefInvalid:
						return Resources.digsig_invalid_32x32;
					}
				}
			}
		}

		/// <summary>
		/// Follows the same decision table as ValidationImage, but Invalid and Revoked get separate
		/// texts, each split by IsCertification.
		/// </summary>
		public string ValidationStatus
		{
			get
			{
				switch (certificateStatus)
				{
				case CertificateStatus.Valid:
					switch (docIntegrityStatus)
					{
					case DocIntegrityStatus.Valid:
						if (IsCertification)
						{
							return Resources.StrDocumentIsCertified;
						}
						return Resources.StrSignatureIsValid;
					case DocIntegrityStatus.RefInvalid:
					case DocIntegrityStatus.ExtraData:
						return Resources.StrSignatureIsValidDocumentUdpated;
					default:
						return Resources.StrSignatureNotYetVerified;
					}
				case CertificateStatus.Unknown:
					switch (docIntegrityStatus)
					{
					case DocIntegrityStatus.Valid:
						return Resources.StrSignersIdentityUnknown;
					case DocIntegrityStatus.RefInvalid:
					case DocIntegrityStatus.ExtraData:
						return Resources.StrSignersIdentityUnknownDocumentUpdated;
					default:
						return Resources.StrSignatureNotYetVerified;
					}
				case CertificateStatus.Invalid:
					if (IsCertification)
					{
						return Resources.StrCertificationInvalidDocumentAltered;
					}
					return Resources.StrSignatureInvalidDocumentAltered;
				case CertificateStatus.Revoked:
					if (IsCertification)
					{
						return Resources.StrCertificationInvalidCertificateRevoked;
					}
					return Resources.StrSignatureInvalidCertificateRevoked;
				case CertificateStatus.Unverifiable:
					return Resources.StrSignatureNotVerifiable;
				default:
					switch (docIntegrityStatus)
					{
					default:
						return Resources.StrSignatureNotYetVerified;
					case DocIntegrityStatus.RefInvalid:
						if (IsCertification)
						{
							return Resources.StrCertificationInvalidDocumentAltered;
						}
						return Resources.StrSignatureInvalidDocumentAltered;
					}
				}
			}
		}

		/// <summary>
		/// Starts with ValidationStatus; only for a Valid certificate whose integrity is Valid,
		/// RefInvalid or ExtraData does it add a line with the signer's common name and, when
		/// present, the decoded email in angle brackets.
		/// </summary>
		public string ValidationToolTip
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder();
				bool showSigner = false;
				if (certificateStatus == CertificateStatus.Valid)
				{
					switch (docIntegrityStatus)
					{
					case DocIntegrityStatus.Valid:
					case DocIntegrityStatus.RefInvalid:
					case DocIntegrityStatus.ExtraData:
						showSigner = true;
						break;
					}
				}
				stringBuilder.Append(ValidationStatus);
				if (showSigner && subject != null)
				{
					stringBuilder.AppendLine();
					stringBuilder.Append(subject.CommonName);
					if (!string.IsNullOrEmpty(subject.Email))
					{
						stringBuilder.Append(' ');
						stringBuilder.Append('<');
						stringBuilder.Append(EmailIdnEncoder.Decode(subject.Email));
						stringBuilder.Append('>');
					}
				}
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Rebuilds bytes from contents char by char and hands them to X509Certificate2; any
		/// exception goes to PDFUtil.Report.Err instead of reaching the caller.
		/// </summary>
		public void ShowCertificate(IntPtr pHwnd)
		{
			try
			{
				byte[] certificateBytes = new byte[contents.Length];
				for (int i = 0; i < certificateBytes.Length; i++)
				{
					certificateBytes[i] = (byte)contents[i];
				}
				X509Certificate2 x509Certificate = new X509Certificate2(certificateBytes);
				X509Certificate2UI.DisplayCertificate(x509Certificate, pHwnd);
				// Releases the certificate once the display call has returned.
				x509Certificate.Reset();
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Returns null both when no Contents was read and when building the certificate throws;
		/// the caller owns and must dispose a returned certificate.
		/// </summary>
		public X509Certificate2 LoadCertificate()
		{
			try
			{
				if (contents != null)
				{
					byte[] certificateBytes = new byte[contents.Length];
					for (int i = 0; i < certificateBytes.Length; i++)
					{
						certificateBytes[i] = (byte)contents[i];
					}
					return new X509Certificate2(certificateBytes);
				}
				return null;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return null;
			}
		}

		/// <summary>
		/// Checks integrity first, then the signature; a non-certification copies lastSignature's
		/// integrity status, so earlier-validated signatures must be passed in. The finally
		/// notifies DocSecurityFlagsUpdated.ᐁ on every exit, including the early returns.
		/// </summary>
		internal void Validate(DigitalSignature lastSignature)
		{
			try
			{
				CheckDocumentIntegrity(lastSignature);
				// A certification whose reference digests failed stops here, so certificateStatus
				// keeps its previous value and the display falls to its RefInvalid branch.
				if (docIntegrityStatus == DocIntegrityStatus.RefInvalid && IsCertification)
				{
					return;
				}
				if (contents == null)
				{
					certificateStatus = CertificateStatus.Invalid;
					return;
				}
				byte[] signatureBytes = new byte[contents.Length];
				for (int i = 0; i < signatureBytes.Length; i++)
				{
					signatureBytes[i] = (byte)contents[i];
				}
				Stream stream = document.ᐁ();
				// At least two start/length pairs are needed; anything shorter marks the signature
				// Invalid.
				if (byteRange.Count < 4)
				{
					certificateStatus = CertificateStatus.Invalid;
					return;
				}
				long rangeTotal = 0;
				// Each pair must lie inside the stream, summed as long so large lengths cannot
				// wrap; [0 100 300 50] on a 400-byte stream passes with a total of 150.
				for (int j = 0; j < byteRange.Count - 1; j += 2)
				{
					int rangeStart = byteRange[j];
					int rangeLength = byteRange[j + 1];
					if (rangeStart < 0 || rangeLength < 0 || (long)rangeStart + rangeLength > stream.Length)
					{
						certificateStatus = CertificateStatus.Invalid;
						return;
					}
					rangeTotal += rangeLength;
				}
				// The total sizes one array, so it must also fit in an int.
				if (rangeTotal > stream.Length || rangeTotal > int.MaxValue)
				{
					certificateStatus = CertificateStatus.Invalid;
					return;
				}
				int totalLength = (int)rangeTotal;
				byte[] signedData = new byte[totalLength];
				int offset = 0;
				for (int k = 0; k < byteRange.Count - 1; k += 2)
				{
					int start = byteRange[k];
					int length = byteRange[k + 1];
					stream.Position = start;
					int read = 0;
					// Read may return fewer bytes than asked, so it loops; a zero read ends that
					// pair early and leaves the rest of its slot zero.
					while (read < length)
					{
						int count = stream.Read(signedData, offset, length - read);
						if (count == 0)
						{
							break;
						}
						offset += count;
						read += count;
					}
				}
				ContentInfo contentInfo = new ContentInfo(signedData);
				// Detached mode is used only for the adbe.pkcs7.detached subfilter; otherwise the
				// CMS message is treated as carrying its own content.
				SignedCms signedCms = new SignedCms(contentInfo, subFilter == "adbe.pkcs7.detached");
				try
				{
					signedCms.Decode(signatureBytes);
				}
				catch (CryptographicException ex)
				{
					string message = ex.Message.ToLower();
					// An unsupported-algorithm error is not taken as tampering: the fallback gets
					// a chance, and if it fails both statuses become Unverifiable, with signer
					// names still read when certificates are present.
					if (message.Contains("unknown cryptographic algorithm") || message.Contains("invalid algorithm specified"))
					{
						if (ValidateXPFallback(signedData, signatureBytes))
						{
							certificateStatus = CertificateStatus.Valid;
							return;
						}
						try
						{
							int count = signedCms.Certificates.Count;
							if (count > 0)
							{
								subject = new DistinguishedName(signedCms.Certificates[count - 1].SubjectName);
								issuer = new DistinguishedName(signedCms.Certificates[count - 1].IssuerName);
							}
						}
						catch (Exception e)
						{
							PDFUtil.Report.Err(e, "Unable to retreive certificate information");
						}
						certificateStatus = CertificateStatus.Unverifiable;
						docIntegrityStatus = DocIntegrityStatus.Unverifiable;
						return;
					}
					// Any other decode error makes the certificate Invalid and leaves integrity as
					// CheckDocumentIntegrity set it.
					PDFUtil.Report.Err(ex);
					certificateStatus = CertificateStatus.Invalid;
					return;
				}
				int certificateCount = signedCms.Certificates.Count;
				try
				{
					// With true, only the signature value is checked, not the certificate chain. A
					// "data is invalid" message gives Unverifiable; any other failure means the
					// signed bytes do not match, so both statuses become failures.
					signedCms.CheckSignature(true);
				}
				catch (CryptographicException ex2)
				{
					if (ex2.Message.ToLower().Contains("the data is invalid"))
					{
						certificateStatus = CertificateStatus.Unverifiable;
						docIntegrityStatus = DocIntegrityStatus.Unverifiable;
						if (certificateCount > 0)
						{
							subject = new DistinguishedName(signedCms.Certificates[certificateCount - 1].SubjectName);
							issuer = new DistinguishedName(signedCms.Certificates[certificateCount - 1].IssuerName);
						}
					}
					else
					{
						certificateStatus = CertificateStatus.Invalid;
						docIntegrityStatus = DocIntegrityStatus.RefInvalid;
					}
					return;
				}
				// The last certificate in the CMS set is taken as the signer, the same choice made
				// in the error paths and the chain build in IsTrusted.
				if (certificateCount > 0)
				{
					subject = new DistinguishedName(signedCms.Certificates[certificateCount - 1].SubjectName);
					issuer = new DistinguishedName(signedCms.Certificates[certificateCount - 1].IssuerName);
				}
				else
				{
					subject = null;
					issuer = null;
				}
				List<X509Certificate2> certificates = new List<X509Certificate2>();
				foreach (X509Certificate2 certificate in signedCms.Certificates)
				{
					certificates.Add(certificate);
				}
				// Without local trust, CheckSignature(false) also validates the certificates; a
				// revocation error, matched by a specific HResult or by message text, gives
				// Revoked, and any other error gives Unknown. Either success path ends as Valid.
				if (!IsTrusted(certificates))
				{
					try
					{
						signedCms.CheckSignature(false);
					}
					catch (CryptographicException ex3)
					{
						if (ex3.HResult == unchecked((int)0x80092010) || ex3.Message.ToLower().Contains("the certificate is revoked"))
						{
							certificateStatus = CertificateStatus.Revoked;
						}
						else
						{
							certificateStatus = CertificateStatus.Unknown;
						}
						return;
					}
				}
				certificateStatus = CertificateStatus.Valid;
			}
			catch (Exception e2)
			{
				// Any unexpected exception is reported and makes the certificate Invalid.
				PDFUtil.Report.Err(e2);
				certificateStatus = CertificateStatus.Invalid;
			}
			finally
			{
				document.DocSecurityFlagsUpdated.ᐁ(this);
			}
		}

		/// <summary>
		/// Runs only when the OS version is major 5 with minor 1 or above. It re-checks through
		/// CertUtil.ValidateAESForXP and returns true only when that yields certificates and they
		/// are trusted or the last one's Verify succeeds. Subject and issuer are set even when it
		/// returns false.
		/// </summary>
		private bool ValidateXPFallback(byte[] signedData, byte[] signatureBytes)
		{
			Version osVersion = Environment.OSVersion.Version;
			bool isWindowsXP = osVersion.Major == 5 && osVersion.Minor >= 1;
			if (isWindowsXP)
			{
				PDFUtil.Report.Msg("Using Signature Fallback Mechanism for Windows XP");
				try
				{
					List<X509Certificate2> certificates = CertUtil.ValidateAESForXP(signedData, signatureBytes);
					int count = certificates.Count;
					if (count > 0)
					{
						subject = new DistinguishedName(certificates[count - 1].SubjectName);
						issuer = new DistinguishedName(certificates[count - 1].IssuerName);
						bool trusted = IsTrusted(certificates);
						if (!trusted)
						{
							trusted = certificates[count - 1].Verify();
						}
						if (trusted)
						{
							return true;
						}
					}
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e, "Windows XP Signature Fallback Mechanism Failed");
				}
			}
			return false;
		}

		/// <summary>
		/// Tries three tests in order: the first certificate's thumbprint in TrustedIdentities, a
		/// chain built to the last certificate with the others as extra store (offline revocation,
		/// expiry ignored), and for a lone certificate its presence in the user's My or
		/// TrustedPeople store. The list must not be empty.
		/// </summary>
		private bool IsTrusted(List<X509Certificate2> certificates)
		{
			if (TrustedIdentities.Identities.Open(TrustedIdentities.TrustedIdentityOpenMode.ReadOnly))
			{
				try
				{
					TrustedIdentities.TrustedID trustedID = TrustedIdentities.Identities.Lookup(certificates[0].Thumbprint);
					if (trustedID != null && trustedID.ValidateThumbprint())
					{
						return true;
					}
				}
				finally
				{
					// Close runs even when Lookup throws, since Open has succeeded.
					TrustedIdentities.Identities.Close();
				}
			}
			// Chain errors are swallowed so the store test below still runs.
			try
			{
				X509Chain chain = new X509Chain();
				chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
				chain.ChainPolicy.RevocationMode = X509RevocationMode.Offline;
				chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid;
				for (int i = 0; i < certificates.Count - 1; i++)
				{
					chain.ChainPolicy.ExtraStore.Add(certificates[i]);
				}
				if (chain.Build(certificates[certificates.Count - 1]))
				{
					return true;
				}
			}
			catch
			{
			}
			if (certificates.Count == 1)
			{
				if (IsInStore(certificates[0], StoreName.My))
				{
					return true;
				}
				if (IsInStore(certificates[0], StoreName.TrustedPeople))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares thumbprints against the named CurrentUser store, opened read-only and closed
		/// before returning.
		/// </summary>
		private bool IsInStore(X509Certificate2 certificate, StoreName storeName)
		{
			bool result = false;
			X509Store x509Store = new X509Store(storeName, StoreLocation.CurrentUser);
			x509Store.Open(OpenFlags.ReadOnly);
			foreach (X509Certificate2 storedCertificate in x509Store.Certificates)
			{
				if (storedCertificate.Thumbprint == certificate.Thumbprint)
				{
					result = true;
					break;
				}
			}
			x509Store.Close();
			return result;
		}

		/// <summary>
		/// Reference digests decide first: all passing gives Valid, and the first failure gives
		/// RefInvalid and skips the remaining osb() calls. Certifications stop there; any other
		/// signature that is not the last copies the last one's status, and the last one checks
		/// bytes after its signed range.
		/// </summary>
		private void CheckDocumentIntegrity(DigitalSignature lastSignature)
		{
			if (references != null && references.Count > 0)
			{
				bool allValid = true;
				foreach (DigestSignatureReference item in references)
				{
					if (allValid)
					{
						allValid &= item.osb();
					}
				}
				if (allValid)
				{
					docIntegrityStatus = DocIntegrityStatus.Valid;
				}
				else
				{
					docIntegrityStatus = DocIntegrityStatus.RefInvalid;
				}
			}
			if (IsCertification)
			{
				return;
			}
			if (lastSignature != null && lastSignature != this)
			{
				docIntegrityStatus = lastSignature.docIntegrityStatus;
				return;
			}
			// A 500-byte stream with SignedRangeEnd 350 has 150 bytes added after signing; with
			// SignedRangeEnd -1 any non-empty stream counts as extra.
			bool hasExtraData = document.ᐁ().Length > SignedRangeEnd;
			// RefInvalid, Unverifiable and any other status stop here; only Valid, ExtraData, TBD
			// and Unverified are re-evaluated.
			switch (docIntegrityStatus)
			{
			default:
				return;
			case DocIntegrityStatus.Valid:
			case DocIntegrityStatus.ExtraData:
			case DocIntegrityStatus.TBD:
			case DocIntegrityStatus.Unverified:
				break;
			}
			if (hasExtraData)
			{
				// A new reference built from the document and this signature judges the appended
				// bytes: Valid when its osb() returns true, otherwise ExtraData.
				DigestSignatureReference digestSignatureReference = new DigestSignatureReference(document, this);
				if (digestSignatureReference.osb())
				{
					docIntegrityStatus = DocIntegrityStatus.Valid;
				}
				else
				{
					docIntegrityStatus = DocIntegrityStatus.ExtraData;
				}
			}
			else
			{
				docIntegrityStatus = DocIntegrityStatus.Valid;
			}
		}

		/// <summary>
		/// Resolves each entry through document.ovo. Filter must be present as a name; the other
		/// entries may be absent and then default to null, zero or DateTime.MinValue.
		/// </summary>
		internal void Load()
		{
			filter = (document.ovo(dictionary["Filter"]) as PDFName).Value;
			subFilter = (document.ovo(dictionary["SubFilter"]) as PDFName)?.Value;
			certs = new List<string>();
			PDFObject certObject = document.ovo(dictionary["Cert"]);
			if (certObject != null)
			{
				if (certObject is PDFString)
				{
					certs.Add((certObject as PDFString).Value);
				}
				else if (certObject is PDFArray)
				{
					PDFArray certArray = certObject as PDFArray;
					// Every item of a Cert array must be a string.
					foreach (PDFObject current in certArray)
					{
						certs.Add((current as PDFString).Value);
					}
				}
			}
			contents = null;
			byteRange = new List<int>();
			PDFArray byteRangeArray = document.ovo(dictionary["ByteRange"]) as PDFArray;
			if (byteRangeArray != null)
			{
				foreach (PDFObject item in byteRangeArray)
				{
					byteRange.Add((item as PDFNumber).ValueInt);
				}
				// Contents is parsed from the raw stream between the two ranges; for [0 100 300
				// 50] it reads a 201-byte block starting at offset 100 and parses a PDF string
				// from its start.
				if (dictionary.ᐁ("Contents") && byteRange.Count == 4)
				{
					int contentsStart = byteRange[0] + byteRange[1];
					int contentsEnd = byteRange[2];
					int pOffset = 0;
					// The offsets must be non-negative, ordered and inside the stream before the
					// stream position is moved.
					if (document.ᐁ() != null && byteRange[0] >= 0 && byteRange[1] >= 0 && contentsStart >= 0 && contentsEnd >= contentsStart && contentsEnd <= document.ᐁ().Length)
					{
						document.ᐁ().Position = contentsStart;
						PDFBlock pDFBlock = PDFObject.ReadBlock(document.ᐁ(), contentsEnd - contentsStart + 1);
						if (pDFBlock != null)
						{
							PDFString pDFString = PDFString.ParseData(pDFBlock, ref pOffset);
							if (pDFString != null)
							{
								contents = pDFString.Value;
							}
						}
					}
				}
			}
			references = new List<DigestSignatureReference>();
			PDFArray referenceArray = document.ovo(dictionary["Reference"]) as PDFArray;
			if (referenceArray != null)
			{
				foreach (PDFObject item2 in referenceArray)
				{
					// Each Reference entry is resolved and wrapped with this signature as its
					// owner.
					PDFDictionary pDict = document.ovo(item2) as PDFDictionary;
					references.Add(new DigestSignatureReference(document, pDict, this));
				}
			}
			PDFArray changesArray = document.ovo(dictionary["Changes"]) as PDFArray;
			if (changesArray != null && changesArray.Length == 3)
			{
				changedPages = (changesArray[0] as PDFNumber).ValueInt;
				changedFields = (changesArray[1] as PDFNumber).ValueInt;
				filledFields = (changesArray[2] as PDFNumber).ValueInt;
			}
			else
			{
				changedPages = 0;
				changedFields = 0;
				filledFields = 0;
			}
			PDFString nameString = document.ovo(dictionary["Name"]) as PDFString;
			// Text entries are decoded through PDFTextString, as CreateDictionary encodes them.
			name = nameString != null ? new PDFTextString(nameString).Value : null;
			PDFString modifiedString = document.ovo(dictionary["M"]) as PDFString;
			if (modifiedString != null)
			{
				modified = new PDFDate(modifiedString).DateTime;
			}
			else
			{
				modified = DateTime.MinValue;
			}
			PDFString locationString = document.ovo(dictionary["Location"]) as PDFString;
			location = locationString != null ? new PDFTextString(locationString).Value : null;
			PDFString reasonString = document.ovo(dictionary["Reason"]) as PDFString;
			reason = reasonString != null ? new PDFTextString(reasonString).Value : null;
			PDFString contactInfoString = document.ovo(dictionary["ContactInfo"]) as PDFString;
			contactInfo = contactInfoString != null ? new PDFTextString(contactInfoString).Value : null;
			// Missing V or Prop_AuthTime give 0; a missing Prop_AuthType gives null.
			version = (document.ovo(dictionary["V"]) as PDFNumber)?.ValueInt ?? 0;
			authTime = (document.ovo(dictionary["Prop_AuthTime"]) as PDFNumber)?.ValueInt ?? 0;
			authType = (document.ovo(dictionary["Prop_AuthType"]) as PDFName)?.Value;
		}

		/// <summary>
		/// Builds a fresh dictionary for signing from the current field values. Contents and
		/// ByteRange get placeholders of the given sizes, returned through out so the caller can
		/// fill them once offsets are known. Any type other than DigitalSignature gets one new
		/// reference, kept in references and written as the Reference array, and M is always the
		/// current time.
		/// </summary>
		internal void CreateDictionary(int contentsLength, int byteRangeLength, DigitalSignatureType signatureType, out PDFPlaceHolder contentsPlaceHolder, out PDFPlaceHolder byteRangePlaceHolder)
		{
			dictionary = new PDFDictionary();
			dictionary["Type"] = new PDFName("Sig", isSubstring: false);
			dictionary["Filter"] = new PDFName(filter, isSubstring: false);
			// An empty SubFilter, like the empty text entries below, is left out of the
			// dictionary.
			if (!string.IsNullOrEmpty(subFilter))
			{
				dictionary["SubFilter"] = new PDFName(subFilter, isSubstring: false);
			}
			contentsPlaceHolder = new PDFPlaceHolder(contentsLength);
			dictionary["Contents"] = contentsPlaceHolder;
			byteRangePlaceHolder = new PDFPlaceHolder(byteRangeLength);
			dictionary["ByteRange"] = byteRangePlaceHolder;
			if (signatureType != DigitalSignatureType.DigitalSignature)
			{
				PDFArray pDFArray = new PDFArray();
				references = new List<DigestSignatureReference>();
				DigestSignatureReference digestSignatureReference = new DigestSignatureReference(document, signatureType, this);
				references.Add(digestSignatureReference);
				pDFArray.Add(digestSignatureReference.ᐁ());
				if (pDFArray != null && pDFArray.Length > 0)
				{
					dictionary["Reference"] = pDFArray;
				}
				else
				{
					dictionary.Remove("Reference");
				}
			}
			if (!string.IsNullOrEmpty(name))
			{
				dictionary["Name"] = new PDFTextString(name).Encode();
			}
			dictionary["M"] = PDFDate.Now.DateString;
			if (!string.IsNullOrEmpty(location))
			{
				dictionary["Location"] = new PDFTextString(location).Encode();
			}
			if (!string.IsNullOrEmpty(reason))
			{
				dictionary["Reason"] = new PDFTextString(reason).Encode();
			}
			if (!string.IsNullOrEmpty(contactInfo))
			{
				dictionary["ContactInfo"] = new PDFTextString(contactInfo).Encode();
			}
			document.ᐁ(dictionary, false);
			// Only the three DocMDP types also pass this signature to DocCatalog.ᐁ.
			DigitalSignatureType pType = signatureType;
			switch (pType)
			{
			default:
				return;
			case DigitalSignatureType.CertDocMDPNoChangesAllowed:
			case DigitalSignatureType.CertDocMDPFillFormFields:
			case DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup:
				document.DocCatalog.ᐁ(this);
				return;
			}
		}

		/// <summary>
		/// Marks both statuses for re-checking but keeps RefInvalid and Invalid, so a known failure
		/// survives a reset.
		/// </summary>
		internal void ResetValidation()
		{
			if (docIntegrityStatus != DocIntegrityStatus.RefInvalid)
			{
				docIntegrityStatus = DocIntegrityStatus.Unverified;
			}
			if (certificateStatus != CertificateStatus.Invalid)
			{
				certificateStatus = CertificateStatus.Unverified;
			}
		}

		/// <summary>
		/// Replaces the placeholders with final values and mirrors them in byteRange and contents,
		/// so SignedRangeEnd and Validate see what was written; every ByteRange item must be a
		/// number.
		/// </summary>
		internal void SetByteRangeAndContents(PDFArray byteRangeArray, PDFString contentsString)
		{
			dictionary["ByteRange"] = byteRangeArray;
			byteRange = new List<int>();
			foreach (PDFObject item in byteRangeArray)
			{
				byteRange.Add((item as PDFNumber).ValueInt);
			}
			dictionary["Contents"] = contentsString;
			contents = contentsString.Value;
		}
	}
}
