/*
 * Reads, creates and checks one PDF signature dictionary, and reports its validation status. For a
 * signature already in the file, the constructor parses the dictionary and the raw bytes near its
 * ByteRange into fields. Validate then checks document integrity through the digest references
 * and, if that does not fail, joins the signed byte ranges and passes them with the Contents bytes
 * to the CMS validator, which returns certificate status, subject, issuer, timestamp and chain.
 * For a new signature, callers set the properties and call Build, which writes a dictionary with
 * placeholders; EndSign later fills in the final ByteRange and Contents. The certificate and
 * integrity status fields together decide Validation and its display strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Signature;
using DradeZa.Util;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// Represents a PDF digital signature.
    /// </summary>
    public class DigitalSignature
    {
        #region Constants
        /// <summary>
        /// Entry names of the signature dictionary, used as keys for m_oDict.
        /// </summary>
        private const string KEY_TYPE = "Type";
        private const string KEY_FILTER = "Filter";
        private const string KEY_SUBFILTER = "SubFilter";
        internal const string KEY_CONTENTS = "Contents";
        private const string KEY_CERT = "Cert";
        private const string KEY_BYTERANGE = "ByteRange";
        private const string KEY_REFERENCE = "Reference";
        private const string KEY_CHANGES = "Changes";
        private const string KEY_NAME = "Name";
        private const string KEY_M = "M";
        private const string KEY_LOCATION = "Location";
        private const string KEY_REASON = "Reason";
        private const string KEY_CONTACTINFO = "ContactInfo";
        private const string KEY_R = "R";
        private const string KEY_V = "V";
        private const string KEY_PROPBUILD = "Prop_Build";
        private const string KEY_PROPAUTHTIME = "Prop_AuthTime";
        private const string KEY_PROPAUTHTYPE = "Prop_AuthType";
        
        /// <summary>
        /// Value of the Type entry, the Filter handler name, and the SubFilter names; IsDetached
        /// compares SubFilter against the two detached forms.
        /// </summary>
        internal const string KEY_TYPE_SIG = "Sig";
        internal const string PPKLITE = "Adobe.PPKLite";
        internal const string PKCS7_DETACHED = "adbe.pkcs7.detached";
        internal const string CADES_DETACHED = "ETSI.CAdES.detached";
        internal const string PKCS7_SHA1 = "adbe.pkcs7.sha1";
        #endregion

        #region Member Variables
        /// <summary>
        /// Owning document; its Stream is read directly for the signed byte ranges and the Contents
        /// bytes.
        /// </summary>
        private Document m_oDoc;

        private PDFDictionary m_oDict;
        /// <summary>
        /// Lock dictionary from the constructor or from Build; may be null. When set, Validate
        /// requires at least one reference and otherwise marks integrity RefInvalid.
        /// </summary>
        private PDFDictionary m_oLockDict;

        private string m_sFilter;
        private string m_sSubFilter;
        /// <summary>
        /// Contents as one byte per char, null until Parse reads it from the raw file bytes or
        /// EndSign sets it.
        /// </summary>
        private string m_sContents;
        private List<string> m_oCert;
        /// <summary>
        /// Flat list of offset/length pairs from ByteRange, e.g. [0, 840, 960, 240] is bytes 0..839
        /// and 960..1199.
        /// </summary>
        private List<int> m_oByteRange;

        /// <summary>
        /// Digest references from the Reference array; empty after Parse when there is none, null
        /// on a new signature until Build adds one.
        /// </summary>
        private List<DigestSignatureReference> m_oReferences;

        //Changes (OPTIONAL) - Permits the uniform encoding of information that can describe changes to the document that have occurred since the signature was applied.

        private int m_iChangesPageAltered;
        private int m_iChangesFieldsAltered;
        private int m_iChangesFieldsFilled;

        private string m_sName;
        /// <summary>
        /// DateTime.MinValue when the M entry is absent.
        /// </summary>
        private DateTime m_oDate;
        private string m_sLocation;
        private string m_sReason;
        private string m_sContactInfo;

        /// <summary>
        /// Zero when V is absent.
        /// </summary>
        private int m_iFormatVersion;

        #region Property_Build

        private int m_iAuthTime;
        private string m_sAuthType;

        #endregion /Property_Build

        private DistinguishedName m_oSubject;
        private DistinguishedName m_oIssuedBy;
        private CertificateStatus m_eCertificateStatus;
        /// <summary>
        /// Internal so other code can set it. Starts as TBD, and Parse can already set RefInvalid
        /// before Validate runs.
        /// </summary>
        internal DocIntegrityStatus m_eDocIntegrityStatus;

        private ISignatureTimeStamp m_oTimeStamp;
        #endregion

        /// <summary>
        /// Filled only by the CMS validator's out parameter in Validate.
        /// </summary>
        private X509Chain m_oCertificateChain;

        #region DigitalSignature Internal Create Functions

        /// <summary>
        /// Constructor for an existing signature in the PDF
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pDict"></param>
        /// <param name="pLockDict">Can be null</param>
        internal DigitalSignature(Document pDoc, PDFDictionary pDict, PDFDictionary pLockDict)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
            m_oLockDict = pLockDict;
            // Compression is switched off for the object holding this dictionary, so it stays a
            // plain object in the file, where the byte offsets read by Parse and Validate apply.
            PDFXRef cur = m_oDoc.GetXRef(m_oDict.PDFXRefPtrRoot);
            if (cur != null)
                cur.AllowCompression = false;
            m_eCertificateStatus = CertificateStatus.TBD;
            m_eDocIntegrityStatus = DocIntegrityStatus.TBD;
            m_oTimeStamp = null;
            m_oSubject = null;
            m_oIssuedBy = null;
            // Parse runs after the statuses are set to TBD, so a RefInvalid that Parse finds is
            // not overwritten here.
            Parse();
        }
        
        /// <summary>
        /// Constructor for a new signature. The Build function must be called after.
        /// </summary>
        /// <param name="pDoc"></param>
        internal DigitalSignature(Document pDoc)
        {
            // Dict stays null and Parse is not run; Build must create the dictionary before
            // anything reads Dict or the byte range.
            m_oDoc = pDoc;
            m_eCertificateStatus = CertificateStatus.TBD;
            m_eDocIntegrityStatus = DocIntegrityStatus.TBD;
            m_oTimeStamp = null;
            m_oSubject = null;
            m_oIssuedBy = null;
        }
        #endregion

        internal PDFDictionary Dict { get { return m_oDict; } }

        #region Properties
        public string Filter { get { return m_sFilter; } internal set { m_sFilter = value; } }
        public string SubFilter { get { return m_sSubFilter; } internal set { m_sSubFilter = value; } }
        public string Name { get { return m_sName; } internal set { m_sName = value; } }
        public DateTime Modified { get { return m_oDate; } }
        /// <summary>
        /// Stays default until the first Validate finishes.
        /// </summary>
        public DateTime LastChecked { get; private set; } = default(DateTime);
        public string ModifiedFormatted { get { return new PDFDate(m_oDate).ToDigitalSignatureFormat(); } }
        public string LastCheckedFormatted { get { return new PDFDate(LastChecked).ToDigitalSignatureFormat(); } }
        public string Location { get { return m_sLocation; } internal set { m_sLocation = value; } }
        public string Reason { get { return m_sReason; } internal set { m_sReason = value; } }
        public string ContactInfo { get { return m_sContactInfo; } internal set { m_sContactInfo = value; } }

        public DistinguishedName Subject { get { return m_oSubject; } }
        public DistinguishedName IssuedBy { get { return m_oIssuedBy; } }

        public int RevisionNumber
        {
            get
            {
                // Looks up the sub-trailer at the end of the signed range; -1 when no sub-trailer
                // matches, including when EOFPosition is -1.
                var subTrailer = m_oDoc.Trailer.GetSubTrailer(this.EOFPosition);
                return subTrailer != null ? subTrailer.RevNumber : -1;
            }
        }

        public DigitalSignatureType DigitalSignatureType
        {
            get
            {
                // A DocMDP reference takes priority. Otherwise the first reference whose type is
                // not None wins, and None is returned when no reference qualifies.
                if (m_oReferences != null)
                {
                    foreach (var reference in m_oReferences)
                    {
                        if (reference.TransformMethodType == TransformMethodEnum.DocMDP)
                            return reference.DigitalSignatureType;
                    }

                    foreach (var reference in m_oReferences)
                    {
                        if (reference.DigitalSignatureType != DigitalSignatureType.None)
                            return reference.DigitalSignatureType;
                    }
                }
                return DigitalSignatureType.None;
            }
        }

        public bool IsCertification
        {
            get
            {
                // Returns false when the list holds references but none uses DocMDP, and also for
                // an empty list, because All is true on an empty sequence. A null list falls
                // through to the switch, and there DigitalSignatureType yields None.
                if ((m_oReferences?.All(reference => reference.TransformMethodType != TransformMethodEnum.DocMDP)).GetValueOrDefault())
                    return false;

                switch (DigitalSignatureType)
                {
                    case DigitalSignatureType.DigitalSignature:
                    case DigitalSignatureType.None:
                        return false;
                    default:
                        return true;
                }
            }
        }

        internal int EOFPosition
        {
            get
            {
                // The end of the last signed range is its start plus its length. For [0, 840, 960,
                // 240] that is 960 + 240 = 1200. With fewer than two entries the result is -1.
                if (m_oByteRange != null && m_oByteRange.Count > 1)
                    return m_oByteRange[m_oByteRange.Count - 2] + m_oByteRange[m_oByteRange.Count - 1];
                else
                    return -1;
            }
        }

        public ValidationEnum Validation
        {
            get
            {
                // The certificate status picks the branch and the integrity status refines it.
                // Integrity values outside Valid, RefInvalid and ExtraData map to NotYetVerified
                // under a valid or unknown certificate.
                switch (m_eCertificateStatus)
                {
                    case CertificateStatus.Valid:
                        switch (m_eDocIntegrityStatus)
                        {
                            case DocIntegrityStatus.Valid:
                                return IsCertification ? ValidationEnum.ValidCertification : ValidationEnum.ValidSignature;
                            case DocIntegrityStatus.RefInvalid:
                            case DocIntegrityStatus.ExtraData:
                                return ValidationEnum.ValidWithChanges;
                            default:
                                return ValidationEnum.NotYetVerified;
                        }
                    case CertificateStatus.Unknown:
                        switch (m_eDocIntegrityStatus)
                        {
                            case DocIntegrityStatus.Valid:
                                return ValidationEnum.IdentityUnknown;
                            case DocIntegrityStatus.RefInvalid:
                            case DocIntegrityStatus.ExtraData:
                                return ValidationEnum.IdentiityUnknownWithChanges;
                            default:
                                return ValidationEnum.NotYetVerified;
                        }
                    // A certification with an invalid certificate is reported as altered whatever
                    // the integrity status is.
                    case CertificateStatus.Invalid:
                        if (IsCertification)
                            return ValidationEnum.InvalidCertificationAltered;
                        
                        return m_eDocIntegrityStatus != DocIntegrityStatus.Valid ? ValidationEnum.InvalidSignatureAltered : ValidationEnum.InvalidSignature;

                    case CertificateStatus.Revoked:
                        return IsCertification ? ValidationEnum.InvalidCertificationRevoked : ValidationEnum.InvalidSignatureRevoked;

                    case CertificateStatus.Unverifiable:
                        return ValidationEnum.NotVerifiable;

                    // Covers TBD and Unverified certificate status, such as after SetUnverified,
                    // where only a failed integrity check gives a definite result.
                    default:
                        //we don't know what the certificate status is, but we do know the doc integrity
                        if ((m_eDocIntegrityStatus == DocIntegrityStatus.RefInvalid) ||
                            (m_eDocIntegrityStatus == DocIntegrityStatus.ExtraData))
                        {
                            return IsCertification
                                ? ValidationEnum.InvalidCertificationAltered
                                : ValidationEnum.InvalidSignatureAltered;
                        }

                        return ValidationEnum.NotYetVerified;
                }
            }
        }

        public bool DocumentUpdatedSinceSigned
        {
            // True after integrity validation finds data appended after the signed range or an
            // invalid reference.
            get { return m_eDocIntegrityStatus == DocIntegrityStatus.ExtraData || m_eDocIntegrityStatus == DocIntegrityStatus.RefInvalid; }
        }

        public bool DocumentLockedAfterSigning
        {
            // Requires a FieldMDP reference whose type is CertDocMDPNoChangesAllowed; a DocMDP
            // reference of that type does not count.
            get { return m_oReferences != null && m_oReferences.Any(reference => reference.TransformMethodType == TransformMethodEnum.FieldMDP && reference.DigitalSignatureType == DigitalSignatureType.CertDocMDPNoChangesAllowed); }
        }

        public bool ExtraData  //does this signature have unsigned data that cannot be trusted
        {
            get
            {
                // Compares the current stream length with the end of the signed range. When
                // EOFPosition is -1, any stream, even an empty one, gives true.
                return (m_oDoc.Stream.Length > EOFPosition);
            }
        }

        public ISignatureTimeStamp TimeStamp { get { return m_oTimeStamp; } }

        public string ValidationStatus { get { return ValidationToString(Validation); } }

        /// <summary>
        /// Maps each status to its resource string; a value with no case gives an empty string.
        /// </summary>
        private static string ValidationToString(ValidationEnum Validation)
        {
            switch (Validation)
            {
                case ValidationEnum.ValidSignature: return Properties.Resources.StrSignatureIsValid;
                case ValidationEnum.ValidCertification: return Properties.Resources.StrDocumentIsCertified;
                case ValidationEnum.ValidWithChanges: return Properties.Resources.StrSignatureIsValidDocumentUdpated;
                case ValidationEnum.NotYetVerified: return Properties.Resources.StrSignatureNotYetVerified;
                case ValidationEnum.IdentityUnknown: return Properties.Resources.StrSignersIdentityUnknown;
                case ValidationEnum.IdentiityUnknownWithChanges: return Properties.Resources.StrSignersIdentityUnknownDocumentUpdated;
                case ValidationEnum.InvalidSignatureAltered: return Properties.Resources.StrSignatureInvalidDocumentAltered;
                case ValidationEnum.InvalidSignature: return Properties.Resources.StrSignatureInvalid;
                case ValidationEnum.InvalidCertificationAltered: return Properties.Resources.StrCertificationInvalidDocumentAltered;
                case ValidationEnum.InvalidSignatureRevoked: return Properties.Resources.StrSignatureInvalidCertificateRevoked;
                case ValidationEnum.InvalidCertificationRevoked: return Properties.Resources.StrCertificationInvalidCertificateRevoked;
                case ValidationEnum.NotVerifiable: return Properties.Resources.StrSignatureNotVerifiable;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Switches the validation dispay to give a filtered view of the details (i.e. not display an update message).
        /// </summary>
        public string FilteredValidationStatus
        {
            get
            {
                // Drops the "with changes" part, so ValidWithChanges reads as ValidSignature and
                // IdentiityUnknownWithChanges reads as IdentityUnknown.
                switch (Validation)
                {
                    case ValidationEnum.ValidWithChanges:
                        return ValidationToString(ValidationEnum.ValidSignature);
                    case ValidationEnum.IdentiityUnknownWithChanges:
                        return ValidationToString(ValidationEnum.IdentityUnknown);
                    default:
                        return ValidationToString(Validation);
                }
            }
        }

        public string ValidationToolTip
        {
            get
            {
                var sb = new StringBuilder();
                bool useSubjectInTip = false;
                // The signer's name is added only when the certificate is valid and the integrity
                // check has produced a definite result.
                if (m_eCertificateStatus == CertificateStatus.Valid)
                {
                    var integrity = m_eDocIntegrityStatus;
                    if (integrity == DocIntegrityStatus.Valid || 
                        integrity == DocIntegrityStatus.ExtraData || 
                        integrity == DocIntegrityStatus.RefInvalid)
                    {
                        useSubjectInTip = true;
                    }
                }
                sb.Append(ValidationStatus);
                if (useSubjectInTip && m_oSubject != null)
                {
                    sb.AppendLine();
                    sb.Append(m_oSubject.CommonName);
                    if (!string.IsNullOrEmpty(m_oSubject.Email))
                    {
                        sb.Append(' ');
                        sb.Append('<');
                        sb.Append(Mirilix.Core.Utilities.Email.EmailIdnEncoder.Decode(m_oSubject.Email));
                        sb.Append('>');
                    }
                }

                // A timestamp's status line is appended whether or not the subject was shown.
                if (m_oTimeStamp != null)
                {
                    sb.AppendLine();
                    sb.Append(m_oTimeStamp.StatusMessage);
                }
                return sb.ToString();
            }
        }

        public X509Chain CertificateChain
        {
            get
            {
                return m_oCertificateChain;
            }
        }

        public byte[] Certificate
        {
            get
            {
                // Note: Currently, the signature plugins write the certificate 
                // of the signer into the contents field
                if (string.IsNullOrEmpty(m_sContents)) return null;

                // Each char of Contents is cast to a byte, keeping its low 8 bits, so the string
                // is expected to hold one byte per char.
                var bytes = new byte[m_sContents.Length];

                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] = (byte)m_sContents[i];

                return bytes;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised at the end of every Validate call, including calls that return early or fail.
        /// </summary>
        public event EventHandler ValidationChanged;
        #endregion

        /// <summary>
        /// Runs in this order: lock check, integrity check, byte-range read, then CMS check. Any
        /// early return leaves the certificate status as set so far. The finally block still
        /// records the check time and raises ValidationChanged.
        /// </summary>
        internal void Validate(System.Threading.CancellationToken pCancellationToken = default(System.Threading.CancellationToken))
        {
            try
            {
                byte[] rba = null;
                byte[] bytes;

                //Validate document integrity
                try
                {
                    // A lock dictionary without any reference cannot be checked, so integrity is
                    // marked RefInvalid and certificate validation is skipped.
                    if (m_oLockDict != null)
                    {
                        if (!(m_oReferences?.Any()).GetValueOrDefault())
                        {
                            m_eDocIntegrityStatus = DocIntegrityStatus.RefInvalid;
                            return;
                        }
                    }

                    // May keep a RefInvalid set earlier by Parse. When integrity fails, the
                    // certificate status stays as it was, so Validation decides from integrity
                    // through the default branch.
                    ValidateDocIntegrity();
                    if (m_eDocIntegrityStatus == DocIntegrityStatus.RefInvalid) return;

                    #region Certificate Status
                    //Get the certificate associated with the signature

                    if (m_sContents == null)
                    {
                        m_eCertificateStatus = CertificateStatus.Invalid;
                        return;
                    }

                    Stream sr = m_oDoc.Stream;
                    // At least two offset/length pairs are needed; with fewer, the certificate is
                    // marked invalid without reading the file.
                    if (m_oByteRange.Count < 4)
                    {
                        m_eCertificateStatus = CertificateStatus.Invalid;
                        return;
                    }

                    // The buffer size is the sum of the lengths. For [0, 840, 960, 240] that is
                    // 840 + 240 = 1080 bytes, filled with range one and then range two, back to
                    // back.
                    int nLength = 0;
                    for (int i = 0; i < m_oByteRange.Count - 1; i += 2)
                        nLength += m_oByteRange[i + 1];

                    rba = new byte[nLength];
                    int rbaCurr = 0;
                    for (int i = 0; i < m_oByteRange.Count - 1; i += 2)
                    {
                        int nStart = m_oByteRange[i];
                        int iLength = m_oByteRange[i + 1];

                        sr.Position = nStart;
                        // Stream.Read may return fewer bytes than asked, so reading repeats until
                        // the range's length is reached.
                        for (int nIter = 0; nIter < iLength;)
                        {
                            int nBytesRead = sr.Read(rba, rbaCurr, iLength - nIter);
                            // At end of stream the loop stops, and the bytes not read stay zero in
                            // the buffer.
                            if (nBytesRead == 0)
                                break;
                            rbaCurr += nBytesRead;
                            nIter += nBytesRead;
                        }
                    }

                }
                catch (Exception e)
                {
                    // A cancelled run does not report its exception, but the certificate is still
                    // marked invalid.
                    if (!pCancellationToken.IsCancellationRequested)
                    {
                        PDFUtil.Report.Err(e);
                    }

                    m_eCertificateStatus = CertificateStatus.Invalid;
                    return;
                }

                // Outside the try block, so a null m_sContents has already returned before this
                // line.
                bytes = new byte[m_sContents.Length];

                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] = (byte)m_sContents[i];

                // Detached subfilters tell the validator that the signed data is the byte ranges
                // passed in rba. The out parameters replace subject, issuer, timestamp and chain
                // in one call.
                m_eCertificateStatus = WinSignatureProcessor.ValidateCms(this, bytes, rba, IsDetached(), out m_oSubject, out m_oIssuedBy, out m_oTimeStamp, out m_oCertificateChain );
                #endregion
            }
            finally
            {
                // Runs on every exit path, so the document's security flags track this signature
                // even when validation fails.
                m_oDoc.DocSecurityFlagsUpdated.SetDigitalSignatureType(this);
                this.LastChecked = DateTime.Now;
                ValidationChanged?.Invoke(this, EventArgs.Empty);
            }

        }

        /// <summary>
        /// Case-insensitive match against the two detached subfilter names; null SubFilter gives
        /// false.
        /// </summary>
        private bool IsDetached()
        {
            return string.Equals(m_sSubFilter, PKCS7_DETACHED, StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(m_sSubFilter, CADES_DETACHED, StringComparison.OrdinalIgnoreCase);
        }

        #region Changes

        /// <summary>
        /// Stores the result so callers can read ComputedChanges later without recomputing.
        /// </summary>
        public void ComputeAndStoreChanges(List<DigitalSignature> signaturesList)
        {
            ComputedChanges = this.ComputeChanges(signaturesList);
        }

        public List<SignatureChange> ComputeChanges(List<DigitalSignature> signaturesList)
        {
            // Uses the first reference, or a new ad-hoc one when there is none, to diff the
            // document after this signature.
            var reference = m_oReferences?.FirstOrDefault() ?? new DigestSignatureReference(m_oDoc, this);

            // Without a list, or for the last signature in it, the diff runs to the end of the
            // document.
            if (signaturesList == null)
                return reference.ComputeDiff();

            // The list is expected to be in signing order, so the entry after this one marks where
            // the next revision begins.
            var index = signaturesList.IndexOf(this);
            if (index == (signaturesList.Count - 1))
                return reference.ComputeDiff();

            var next = signaturesList.ElementAt(index + 1);
            // Bounds the diff at the next signature's signed end, so only changes between the two
            // signatures are listed.
            return reference.ComputeDiff(next.EOFPosition); 
        }

        public List<SignatureChange> ComputedChanges { get; private set; }
    
        #endregion

        /// <summary>
        /// Sets m_eDocIntegrityStatus from the references when there are any, or from a length
        /// check and an ad-hoc reference when there are none. A recovered trailer then forces
        /// RefInvalid.
        /// </summary>
        private void ValidateDocIntegrity()
        {
            if (m_oReferences != null && m_oReferences.Count > 0)
            {
                // Starts at Success. Any Invalid wins over everything, and ExtraData wins over
                // Success, so [Success, ExtraData, Invalid] gives Invalid and [ExtraData, Success]
                // gives ExtraData. Other results leave the aggregate unchanged.
                TransformMethod.MDPValidationResults sigStatus = TransformMethod.MDPValidationResults.Success;
                foreach (var reference in m_oReferences)
                {
                    var referenceStatus = reference.Validate();
                    switch (referenceStatus)
                    {
                        case TransformMethod.MDPValidationResults.ExtraData:
                            if (sigStatus != TransformMethod.MDPValidationResults.Invalid)
                                sigStatus = TransformMethod.MDPValidationResults.ExtraData;
                            break;

                        case TransformMethod.MDPValidationResults.Invalid:
                            sigStatus = TransformMethod.MDPValidationResults.Invalid;
                            break;
                    }
                }

                // A RefInvalid set earlier, such as by Parse finding a mismatched ByteRange, is
                // not upgraded by successful references.
                if (m_eDocIntegrityStatus == DocIntegrityStatus.RefInvalid)
                {
                    // An invalid result found while parsing the byte range is kept.
                }
                else if (sigStatus == TransformMethod.MDPValidationResults.Success)
                {
                    m_eDocIntegrityStatus = DocIntegrityStatus.Valid;
                }
                else if (sigStatus == TransformMethod.MDPValidationResults.ExtraData)
                {
                    m_eDocIntegrityStatus = DocIntegrityStatus.ExtraData;
                }
                else if (sigStatus == TransformMethod.MDPValidationResults.Invalid)
                {
                    m_eDocIntegrityStatus = DocIntegrityStatus.RefInvalid;
                }
            }else if (this.m_oDoc.DocCatalog != null && this.m_oDoc.Stream.CanRead)
            {
                // True when the file continues past the signed end; with EOFPosition -1 any stream
                // data counts.
                var bHasExtraData = m_oDoc.Stream.Length > EOFPosition;

                //No explicit reference info so do the "old" ad-hoc validation
                switch(m_eDocIntegrityStatus)
                {
                    // RefInvalid and Unverifiable statuses are left unchanged by this ad-hoc path.
                    case DocIntegrityStatus.Valid:
                    case DocIntegrityStatus.ExtraData:
                    case DocIntegrityStatus.TBD:
                    case DocIntegrityStatus.Unverified:
                        // Only when data follows the signed range does an ad-hoc reference decide;
                        // otherwise the document is taken as unchanged and marked Valid.
                        if (bHasExtraData)
                        {
                            var reference = new DigestSignatureReference(m_oDoc, this);
                            TransformMethod.MDPValidationResults referenceStatus = reference.Validate();
                            if (referenceStatus == TransformMethod.MDPValidationResults.Success)
                            {
                                m_eDocIntegrityStatus = DocIntegrityStatus.Valid;
                            }
                            else if (referenceStatus == TransformMethod.MDPValidationResults.ExtraData)
                            {
                                m_eDocIntegrityStatus = DocIntegrityStatus.ExtraData;
                            }
                            else if (referenceStatus == TransformMethod.MDPValidationResults.Invalid)
                            {
                                m_eDocIntegrityStatus = DocIntegrityStatus.RefInvalid;
                            }
                        }
                        else
                            m_eDocIntegrityStatus = DocIntegrityStatus.Valid;
                        break;
                }
            }
            else
            {
                // Without a catalog or a readable stream no integrity result is set, and the
                // recovered-trailer check is skipped.
                return;
            }

            try
            {
                // The trailer is read under the document's read lock; the finally block releases
                // it even if the check throws.
                this.m_oDoc.EnterReadLock();
                
                //if this document has been flagged as being recovered the dig sig cannot be described as valid.
                if (this.m_oDoc.Trailer.IsRecovered)
                {
                    // A recovered document overrides any result above, including Valid.
                    this.m_eDocIntegrityStatus = DocIntegrityStatus.RefInvalid;
                }
            }
            finally
            {
                this.m_oDoc.ExitReadLock();
            }
        }

        /// <summary>
        /// Fills every field from m_oDict, reading Contents and checking ByteRange against the raw
        /// file bytes. Filter is read without a null check, so a Filter name is expected.
        /// </summary>
        internal void Parse()
        {
            //Filter
            m_sFilter = (m_oDoc.GetXRefItem(m_oDict[KEY_FILTER]) as PDFName).Value;

            // SubFilter is optional and stays null when absent or not a name.
            PDFName subFilter = m_oDoc.GetXRefItem(m_oDict[KEY_SUBFILTER]) as PDFName;
            m_sSubFilter = subFilter != null ? subFilter.Value : null;

            //Cert
            m_oCert = new List<string>();
            PDFObject cert = m_oDoc.GetXRefItem(m_oDict[KEY_CERT]);

            // Cert may be one string or an array of strings; every array item is cast to a string.
            if (cert != null)
            {
                if (cert is PDFString)
                {
                    m_oCert.Add((cert as PDFString).Value);
                }
                else if (cert is PDFArray)
                {
                    foreach (PDFObject item in cert as PDFArray)
                    {
                        m_oCert.Add((item as PDFString).Value);
                    }
                }
            }

            //Contents
            m_sContents = null;

            //ByteRange
            m_oByteRange = new List<int>();

            // Each ByteRange item is read as an integer; a missing or non-array ByteRange leaves
            // the list empty and skips Contents.
            PDFArray byteRange = m_oDoc.GetXRefItem(m_oDict[KEY_BYTERANGE]) as PDFArray;
            if (byteRange != null)
            {
                foreach (PDFObject item in byteRange)
                {
                    m_oByteRange.Add((item as PDFNumber).ValueInt);
                }

                try
                {
                    // Positions at the third value, the start of the second signed range, where
                    // the /ByteRange entry is expected to follow in the file.
                    m_oDoc.Stream.Position = m_oByteRange[2];
                    // Reads five words: the key and four values, e.g. "/ByteRange", "[0", "840",
                    // "960", "240]".
                    var tokens = Enumerable.Range(1, 5).Select(i => PDFObject.ReadWord(this.m_oDoc.Stream)).ToList();
                    // Brackets are stripped and each value is compared with the parsed one. A
                    // mismatch replaces the parsed value with the file value and marks integrity
                    // RefInvalid.
                    if (tokens[0].Trim().TrimStart('/') == KEY_BYTERANGE)
                    {
                        for (int i = 1; i < 5; i++)
                        {
                            var val = int.Parse(tokens[i].TrimStart('[').TrimEnd(']'));
                            if (val != m_oByteRange[i - 1])
                            {
                                m_oByteRange[i - 1] = val;
                                m_eDocIntegrityStatus = DocIntegrityStatus.RefInvalid;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // A short ByteRange, a bad seek or a non-numeric word also marks integrity
                    // RefInvalid.
                    m_eDocIntegrityStatus = DocIntegrityStatus.RefInvalid;
                }

                if (m_oDict.ContainsKey(KEY_CONTENTS))
                {
                    // Contents is read only with exactly one gap, the bytes between the two signed
                    // ranges.
                    if (m_oByteRange.Count == 4)
                    {
                        // The gap starts where the first range ends. For [0, 840, 960, 240],
                        // beginHex is 840, endHex is 960, and 960 - 840 + 1 = 121 bytes are read.
                        int beginHex = m_oByteRange[0] + m_oByteRange[1];
                        var endHex = m_oByteRange[2];

                        var lengthInBytes = 0;
                        if (m_oDoc.Stream != null)
                        {
                            m_oDoc.Stream.Position = beginHex;
                            var blockStream = PDFObject.ReadBlock(m_oDoc.Stream, endHex - beginHex + 1);
                            if (blockStream != null)
                            {
                                // The string is parsed from the raw bytes and not from the
                                // dictionary, so Contents matches what is in the file.
                                var pdfString = PDFString.ParseData(blockStream, ref lengthInBytes);
                                if (pdfString != null)
                                {
                                    m_sContents = pdfString.Value;
                                }
                            }
                        }
                    }
                }
            }

            //Reference
            m_oReferences = new List<DigestSignatureReference>();
            PDFArray reference = m_oDoc.GetXRefItem(m_oDict[KEY_REFERENCE]) as PDFArray;
            if (reference != null)
            {
                foreach(var refItem in reference)
                {
                    var refDict = m_oDoc.GetXRefItem(refItem) as PDFDictionary;
                    // Each Reference item is resolved to a dictionary and wrapped with this
                    // signature as its owner.
                    m_oReferences.Add(new DigestSignatureReference(m_oDoc, refDict, this));
                }
            }

            //Changes
            m_iChangesPageAltered = 0;
            m_iChangesFieldsAltered = 0;
            m_iChangesFieldsFilled = 0;

            PDFArray changes = m_oDoc.GetXRefItem(m_oDict[KEY_CHANGES]) as PDFArray;
            // Changes is used only when it has exactly three numbers; otherwise all three counts
            // stay zero.
            if (changes != null && changes.Length == 3)
            {
                m_iChangesPageAltered = (changes[0] as PDFNumber).ValueInt;
                m_iChangesFieldsAltered = (changes[1] as PDFNumber).ValueInt;
                m_iChangesFieldsFilled = (changes[2] as PDFNumber).ValueInt;
            }

            //Name
            PDFString name = m_oDoc.GetXRefItem(m_oDict[KEY_NAME]) as PDFString;
            // Name, Location, Reason and ContactInfo are decoded as PDF text strings, and each is
            // null when absent or not a string.
            m_sName = name != null ? new PDFTextString(name).Value : null;

            //M
            PDFString date = m_oDoc.GetXRefItem(m_oDict[KEY_M]) as PDFString;
            // The M string is parsed as a PDF date.
            if (date != null)
                m_oDate = new DradeZa.PDFTypes.Extended.PDFDate(date).DateTime;
            else
                m_oDate = DateTime.MinValue;

            //Location
            PDFString location = m_oDoc.GetXRefItem(m_oDict[KEY_LOCATION]) as PDFString;
            m_sLocation = location != null ? new PDFTextString(location).Value : null;

            //Reason
            PDFString reason = m_oDoc.GetXRefItem(m_oDict[KEY_REASON]) as PDFString;
            m_sReason = reason != null ? new PDFTextString(reason).Value : null;

            //ContactInfo
            PDFString contactInfo = m_oDoc.GetXRefItem(m_oDict[KEY_CONTACTINFO]) as PDFString;
            m_sContactInfo = contactInfo != null ? new PDFTextString(contactInfo).Value : null;

            //Format Version
            PDFNumber version = m_oDoc.GetXRefItem(m_oDict[KEY_V]) as PDFNumber;
            m_iFormatVersion = version != null ? version.ValueInt : 0;

            #region Property_Build
            //Auth Time
            PDFNumber authTime = m_oDoc.GetXRefItem(m_oDict[KEY_PROPAUTHTIME]) as PDFNumber;
            // Build property values default to zero or null when absent.
            m_iAuthTime = authTime != null ? authTime.ValueInt : 0;

            //Auth Type
            PDFName authType = m_oDoc.GetXRefItem(m_oDict[KEY_PROPAUTHTYPE]) as PDFName;
            m_sAuthType = authType != null ? authType.Value : null;
            #endregion /Property_Build
        }

        /// <summary>
        /// Writes a fresh signature dictionary from the properties set so far. Contents and
        /// ByteRange are sized placeholders, handed back so the caller can fill them once offsets
        /// are known, and EndSign then stores the final values.
        /// </summary>
        internal void Build(int pPredictedContentSize, int pPredictedByteRangeSize, DigitalSignatureType pDigitalSignatureType, List<string> pLockFields, AcroFormFieldSignature.LockActionEnum pLockAction, PDFDictionary pLockDictionary, out PDFPlaceHolder pPlaceHolderContents, out PDFPlaceHolder pPlaceHolderByteRange)
        {
            // Replaces any previous dictionary, so entries from an earlier Build are not kept.
            m_oDict = new PDFDictionary();
            m_oDict[KEY_TYPE] = new PDFName(KEY_TYPE_SIG, false);
            m_oDict[KEY_FILTER] = new PDFName(m_sFilter, false);
            if (!String.IsNullOrEmpty(m_sSubFilter))
            {
                m_oDict[KEY_SUBFILTER] = new PDFName(m_sSubFilter, false);
            }

            //Placeholder Contents
            pPlaceHolderContents = new PDFPlaceHolder(pPredictedContentSize);
            // The predicted sizes reserve room in the output before the final values exist.
            m_oDict[KEY_CONTENTS] = pPlaceHolderContents;

            pPlaceHolderByteRange = new PDFPlaceHolder(pPredictedByteRangeSize);
            m_oDict[KEY_BYTERANGE] = pPlaceHolderByteRange;

            // A signature type creates one typed reference. Field locking is used only when there
            // is no type, so a typed signature ignores the lock arguments.
            if(pDigitalSignatureType != DigitalSignatureType.None)
            {
                PDFArray refArray = new PDFArray();
                m_oReferences = new List<DigestSignatureReference>(1);
                var reference = new DigestSignatureReference(m_oDoc, pDigitalSignatureType, this);
                m_oReferences.Add(reference);
                refArray.Add(reference.Dict);

                if (refArray != null && refArray.Length > 0)
                    m_oDict[KEY_REFERENCE] = refArray;
                else
                    m_oDict.Remove(KEY_REFERENCE);
            }
            else if (pLockFields != null && pLockFields.Any() || pLockAction != AcroFormFieldSignature.LockActionEnum.@None)
            {
                //build the field lock reference (fieldmdp)
                PDFArray refArray = new PDFArray();
                m_oReferences = new List<DigestSignatureReference>(1);
                var reference = DigestSignatureReference.CreateFieldMDP(m_oDoc, this, pLockFields, pLockAction);
                m_oReferences.Add(reference);
                refArray.Add(reference.Dict);
                m_oDict[KEY_REFERENCE] = refArray;
                // The lock dictionary is kept only on the field-lock path, which Validate later
                // uses to require references.
                m_oLockDict = pLockDictionary;
            }

            if (!String.IsNullOrEmpty(m_sName))
                m_oDict[KEY_NAME] = new PDFTextString(m_sName).Encode();

            // M is always set to the current time, overwriting any date read earlier.
            m_oDict[KEY_M] = PDFDate.Now.DateString;

            if (!String.IsNullOrEmpty(m_sLocation))
                m_oDict[KEY_LOCATION] = new PDFTextString(m_sLocation).Encode();

            if (!String.IsNullOrEmpty(m_sReason))
                m_oDict[KEY_REASON] = new PDFTextString(m_sReason).Encode();

            if (!String.IsNullOrEmpty(m_sContactInfo))
                m_oDict[KEY_CONTACTINFO] = new PDFTextString(m_sContactInfo).Encode();

            // Adds the dictionary to the document, and the false argument is passed through for
            // it.
            m_oDoc.Add(m_oDict, false);

            // The three certifying DocMDP types also register this signature in the catalog's
            // permissions.
            if (pDigitalSignatureType == DigitalSignatureType.CertDocMDPNoChangesAllowed || 
                pDigitalSignatureType == DigitalSignatureType.CertDocMDPFillFormFields ||
                pDigitalSignatureType == DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
            {
                m_oDoc.DocCatalog.SetPermsDocMDP(this);
            }
        }

        /// <summary>
        /// Moves both statuses to Unverified unless they already show failure, so an integrity
        /// RefInvalid or an Invalid certificate is kept.
        /// </summary>
        internal void SetUnverified()
        {
            if (m_eDocIntegrityStatus != DocIntegrityStatus.RefInvalid)
                m_eDocIntegrityStatus = DocIntegrityStatus.Unverified;

            if (m_eCertificateStatus != CertificateStatus.Invalid)
                m_eCertificateStatus = CertificateStatus.Unverified;
        }

        /// <summary>
        /// Replaces the placeholders with the final ByteRange and Contents, and refreshes the
        /// matching fields so EOFPosition and Certificate reflect the signed result.
        /// </summary>
        internal void EndSign(PDFArray pByteRange, PDFString pContents)
        {
            m_oDict[KEY_BYTERANGE] = pByteRange;
            m_oByteRange = new List<int>();
            foreach (PDFObject item in pByteRange)
            {
                m_oByteRange.Add((item as PDFNumber).ValueInt);
            }
            m_oDict[KEY_CONTENTS] = pContents;
            m_sContents = pContents.Value;

            // Reloads the date from the M entry written by Build; if M is missing the previous
            // date is kept.
            PDFString date = m_oDoc.GetXRefItem(m_oDict[KEY_M]) as PDFString;
            if (date != null)
                m_oDate = new DradeZa.PDFTypes.Extended.PDFDate(date).DateTime;
        }

        #region SignatureChange
        /// <summary>
        /// Base for the change entries produced by the reference diff, which ComputeChanges
        /// returns.
        /// </summary>
        public class SignatureChange
        {
            public SignatureChange() { }

            public class AnnotationAdded : SignatureChange
            {
                public PDFXRefPtr xref;
                public AnnotationTypeEnu type;
                public int pageIndex;
                public string nameID;

                public AnnotationAdded(PDFXRefPtr xref, AnnotationTypeEnu annotType, int pageIndex, string nameId)
                {
                    type = annotType;
                    this.pageIndex = pageIndex;
                    this.xref = xref;
                    nameID = nameId;
                }

                public override string ToString()
                {
                    // A pageIndex of -1 means no page is known, and the page part is left out of
                    // the text.
                    if (pageIndex == -1)
                        return string.Format("Added {0}", type);

                    return string.Format("Added {0} on Page {1}", type, pageIndex);
                }
            }

            public class AnnotationRemoved : SignatureChange
            {
                public PDFXRefPtr xref;
                public AnnotationTypeEnu type;
                public int pageIndex;

                public AnnotationRemoved(PDFXRefPtr xref, AnnotationTypeEnu annotType, int pageIndex)
                {
                    type = annotType;
                    this.pageIndex = pageIndex;
                    this.xref = xref;
                }

                public override string ToString()
                {
                    if (pageIndex == -1)
                        return string.Format("Removed {0}", type);

                    return string.Format("Removed {0} on Page {1}", type, pageIndex);
                }
            }

            public class PagesAdded : SignatureChange
            {
                public int count;

                public PagesAdded(int count)
                {
                    this.count = count;
                }

                public override string ToString()
                {
                    // Plural for any count but one: 1 gives "Added 1 Page", 3 gives "Added 3
                    // Pages".
                    return string.Format("Added {0} Page{1}", count, (count == 1 ? "" : "s"));
                }
            }

            public class PagesRemoved : SignatureChange
            {
                public int count;

                public PagesRemoved(int count)
                {
                    this.count = count;
                }

                public override string ToString()
                {
                    return string.Format("Removed {0} Page{1}", count, (count == 1 ? "" : "s"));
                }
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// Combined result shown to users, derived in Validation from the certificate and integrity
        /// statuses.
        /// </summary>
        public enum ValidationEnum
        {
            /// <summary>
            /// Unique identity confirmed and integrity has not been violated.
            /// </summary>
            ValidSignature,
            /// <summary>
            /// Document is certified and integrity has not been violated.
            /// </summary>
            ValidCertification,
            /// <summary>
            /// Unique Identity Confirmed but the document has been updated since signing.
            /// </summary>
            ValidWithChanges,
            /// <summary>
            /// Not yet validated.
            /// </summary>
            NotYetVerified,
            /// <summary>
            /// Signatures identity is unknown but the document has not changed since signing.
            /// </summary>
            IdentityUnknown,

            /// <summary>
            /// Signatures identity is unknown and the document has changed since signing.
            /// </summary>
            IdentiityUnknownWithChanges,
            /// <summary>
            /// Signature is invalid and the document was altered.
            /// </summary>
            InvalidSignatureAltered,
            /// <summary>
            /// Certification is invalid and the document was altered.
            /// </summary>
            InvalidCertificationAltered,

            /// <summary>
            /// Signature is invalid but the document was not altered.
            /// </summary>
            InvalidSignature,

            /// <summary>
            /// Signer's Identity is invalid because the certificate is revoked.
            /// </summary>
            InvalidSignatureRevoked,

            /// <summary>
            /// Certification can't be verified because the certificate is revoked.
            /// </summary>
            InvalidCertificationRevoked,

            /// <summary>
            /// Signature can't be verified because certificate is not in the trusted identity list and any certificate in the chain is not able to be downloaded.
            /// </summary>
            NotVerifiable
        }

        /// <summary>
        /// TBD is set at construction, Unverified by SetUnverified; the remaining values come from
        /// the CMS validator or from Validate's early failures.
        /// </summary>
        public enum CertificateStatus
        {
            Valid,
            Unknown,
            Revoked,
            Invalid,
            TBD,
            Unverified,
            Unverifiable, //certificate cannot be verified, probably due to no certificate in the chain file.
        }

        /// <summary>
        /// Valid, ExtraData and RefInvalid are set by the integrity check and by Parse; TBD is the
        /// start value and Unverified comes from SetUnverified.
        /// </summary>
        internal enum DocIntegrityStatus
        {
            Valid,
            RefInvalid,
            ExtraData,
            TBD,
            Unverified,
            Unverifiable
        }

        /// <summary>
        /// Status values for a signature timestamp.
        /// </summary>
        public enum TimeStampStatus
        {
            Valid,
            Invalid,
            NotTrusted,
        }
        #endregion
    }
}
