using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.Forms.Signature;
using DradeZa.Util;

namespace DradeZa.Signature
{
    /// <summary>
    /// Utility class for processing / validating signatures acquired
    /// through the Windows Cryptography API
    /// </summary>
    public static class WinSignatureProcessor
    {
        /// <summary>
        /// Validate the DigitalSignature against pCertificate and pData
        /// </summary>
        /// <param name="pSignature">Signature to validate</param>
        /// <param name="pCertificate">Certificate to validate against</param>
        /// <param name="pData">Signature data</param>
        /// <param name="pDetached">Are the certificate & data detached from one another</param>
        /// <param name="pSubject">Output parameter for the signing person's distinguished name. NULL if not determined</param>
        /// <param name="pIssuedBy">Output parameter for the distinguished name of the entity issuing the certificate.  NULL if indeterminate</param>
        /// <param name="pTimeStamp">Time stamp, if it is defined.  This will return NULL if no time stamp data is present </param>
        /// <param name="pChain">Certificate chain</param>
        /// <returns>Signature validity</returns>
        public static Forms.Signature.DigitalSignature.CertificateStatus ValidateCms(
            Forms.Signature.DigitalSignature pSignature,
            byte[] pCertificate,
            byte[] pData,
            bool pDetached,
            out DistinguishedName pSubject,
            out DistinguishedName pIssuedBy,
            out Forms.Signature.ISignatureTimeStamp pTimeStamp,
            out X509Chain pChain)
        {
            pSubject = null;
            pIssuedBy = null;
            pTimeStamp = null;
            pChain = null;

            try
            {
                // Extract certificates from the signature data
                SignedCms verifyCms = new SignedCms(new ContentInfo(pData), pDetached);

                X509Certificate2 signerCert = null;
                List<X509Certificate2> certChain;
                try
                {
                    verifyCms.Decode(pCertificate);
                    Forms.Signature.SignatureTimeStamp timeStamp = null;
                    try
                    {
                        Forms.Signature.TSPUtil.ValidateTimeStamp(verifyCms, pCertificate, out timeStamp);
                    }
                    finally
                    {
                        pTimeStamp = timeStamp;
                    }
                }
                catch (System.Security.Cryptography.CryptographicException cryptoException)
                {
                    var message = cryptoException.Message.ToLower();
                    if (message.Contains("unknown cryptographic algorithm") || message.Contains("invalid algorithm specified"))
                    {
                        if (WindowsXPFallbackValidation(pData, pCertificate, pSignature.Modified, out pSubject, out pIssuedBy, out pChain))
                            return DigitalSignature.CertificateStatus.Valid;

                        try // to extract SubjectName and IssuerName
                        {
                            int count = verifyCms.Certificates.Count;
                            if (count > 0)
                            {
                                pSubject = new DistinguishedName(verifyCms.Certificates[(count - 1)].SubjectName.Name);
                                pIssuedBy = new DistinguishedName(verifyCms.Certificates[(count - 1)].IssuerName.Name);
                            }
                        }
                        catch (Exception oIssuerFindException)
                        {
                            PDFUtil.Report.Err(oIssuerFindException, "Unable to retrieve certificate information");
                        }
                        return DigitalSignature.CertificateStatus.Unverifiable; // we might have certificates but we cant sign, which is bad
                    }
                            
                    PDFUtil.Report.Err(cryptoException);
                    return DigitalSignature.CertificateStatus.Invalid;
                }

                // Validate signature against b64Data
                if (!Forms.Signature.ValidationUtil.CheckSignature(pData, pCertificate))
                {// check signature returns true if verified, CheckSignature from SignedCms/NET is the opposite
                    DigitalSignature.CertificateStatus? status = LegacyDigestValidation(ref pSubject, ref pIssuedBy, verifyCms);
                    if (status != null)
                        return status.Value;
                }

                // Select first signer info's cert as actual signer
                signerCert = verifyCms.SignerInfos.OfType<SignerInfo>().Select(info => info.Certificate).FirstOrDefault();

                if (verifyCms.Certificates.Count > 0)
                {
                    pSubject = new DistinguishedName(signerCert.SubjectName.Name);
                    pIssuedBy = new DistinguishedName(signerCert.IssuerName.Name);
                }
                else
                {
                    pSubject = null;
                    pIssuedBy = null;
                }

                certChain = new List<X509Certificate2>() { signerCert };
                foreach (X509Certificate2 additional in verifyCms.Certificates)
                    if (!additional.Equals(signerCert))
                        certChain.Add(additional);
                if (!ValidateCertChain(certChain, pSignature.Modified, out pChain))
                {
                    // ValidateCertChain can fail for just the root (signing) certificate(s). Check it's revocation
                    try
                    {
                        verifyCms.CheckSignature(false);
                    }
                    catch (CryptographicException cse)
                    {
                        if (cse.HResult == unchecked((int)0x80092010) || cse.Message.ToLower().Contains("the certificate is revoked"))
                            return DigitalSignature.CertificateStatus.Revoked;

                        if (cse.HResult == unchecked((int)0x800B0101) || cse.Message.ToLower().Contains("certificate is not within its validity period"))
                            if (pTimeStamp != null) // we have a revoked time stamp, so the signature should still be valid!
                                if (pTimeStamp.Status == DigitalSignature.TimeStampStatus.Valid)
                                    return DigitalSignature.CertificateStatus.Valid;

                        return DigitalSignature.CertificateStatus.Unknown;
                    }

                }
            }
            catch (Exception oEx)
            {
                PDFUtil.Report.Err(oEx);
                return DigitalSignature.CertificateStatus.Invalid;
            }

            return DigitalSignature.CertificateStatus.Valid;
        }

        private static DigitalSignature.CertificateStatus? LegacyDigestValidation(ref DistinguishedName pSubject, ref DistinguishedName pIssuedBy, SignedCms verifyCms)
        {
            int count = verifyCms.Certificates.Count;
            try
            {
                verifyCms.CheckSignature(true);
            }
            catch (CryptographicException exc)
            {
                if (exc.Message.ToLower().Contains("the data is invalid"))
                {// Ok we have a problem with the digest.  Although Acrobat will not flag this certificate as invalid,
                    // Illustrator (indirectly through .Net)  may.  We'll just call it unverifiable, which is better that invalid.
                    if (count > 0)
                    {
                        pSubject = new DistinguishedName(verifyCms.Certificates[(count - 1)].SubjectName.Name);
                        pIssuedBy = new DistinguishedName(verifyCms.Certificates[(count - 1)].IssuerName.Name);
                    }
                    return DigitalSignature.CertificateStatus.Unverifiable;
                }

                return DigitalSignature.CertificateStatus.Invalid;
            }

            return null;
        }

        private static bool WindowsXPFallbackValidation(byte[] pData, byte[] pCert, DateTime pSignatureModified, out DistinguishedName pSubject, out DistinguishedName pIssuedBy, out X509Chain pChain)
        {
            pSubject = null;
            pIssuedBy = null;
            pChain = null;
            // System.Security.Cryptography.PKCS.CmsSigner does not support AES encryption on Windows XP
            // We use a fallback validation on XP for AES signatures
            // https://msdn.microsoft.com/en-us/library/windows/desktop/dd206731(v=vs.85).aspx
            var version = Environment.OSVersion.Version;
            if (version.Major == 5 && version.Minor >= 1) // XP 32/64-bit
            {
                PDFUtil.Report.Msg("Using Signature Fallback Mechanism for Windows XP");
                try
                {
                    List<X509Certificate2> certs = CertUtil.ValidateAESForXP(pData, pCert);

                    int count = certs.Count;
                    if (count > 0)
                    {
                        pSubject = new DistinguishedName(certs[(count - 1)].SubjectName.Name);
                        pIssuedBy = new DistinguishedName(certs[(count - 1)].IssuerName.Name);
                        bool pass = ValidateCertChain(certs, pSignatureModified, out pChain);
                        if (!pass) // just do a simple verification.  This was the validation methodology prior to ValidateCertChain
                            pass = certs[(count - 1)].Verify();
                        if (pass)
                            return true;
                    }
                }
                catch (Exception exNoXPSig)
                {
                    PDFUtil.Report.Err(exNoXPSig, "Windows XP Signature Fallback Mechanism Failed");
                }
            }
            return false;
        }
        
        private static bool ValidateCertChain(List<X509Certificate2> pCertChain, DateTime pSignatureModified, out X509Chain pChain)
        {
            pChain = null;

            if (pCertChain.Count == 1)
            {// if only 1 certificate, then we have a self signed certificate.
                // check our own trusted identity file!
                if (Forms.Signature.TrustedIdentities.Identities.Open(Forms.Signature.TrustedIdentities.TrustedIdentityOpenMode.ReadOnly))
                {
                    try
                    {
                        Forms.Signature.TrustedIdentities.TrustedID oTrusted = Forms.Signature.TrustedIdentities.Identities.Lookup(pCertChain[0].Thumbprint);
                        if (oTrusted != null)
                            if (oTrusted.ValidateThumbprint())
                                return true;
                    }
                    finally
                    {
                        Forms.Signature.TrustedIdentities.Identities.Close();
                    }
                }
            }

            try
            {
                X509Chain cert_chain = new X509Chain();
                cert_chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                cert_chain.ChainPolicy.RevocationMode = X509RevocationMode.Offline; // we prefer offline processing
                cert_chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                cert_chain.ChainPolicy.VerificationTime = pSignatureModified;
                for (int i = 1; i < pCertChain.Count; i++)
                    cert_chain.ChainPolicy.ExtraStore.Add(pCertChain[i]);
                bool b_result = cert_chain.Build(pCertChain[0]);
                pChain = cert_chain;
                if (b_result)
                    return true;

                // try again with online mode
                cert_chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                b_result = cert_chain.Build(pCertChain[0]);
                pChain = cert_chain;
                if (b_result)
                    return true; 
            }
            catch (Exception)    
            {
            }

            if (pCertChain.Count == 1)
            {// if only 1 certificate, then we have a self signed certificate.
                // check the cert store in case we had issues with revocation errors
                // and the user decided to trust.
                pChain = null;
                if (LookInStore(pCertChain[0], StoreName.My))
                    return true;

                if (LookInStore(pCertChain[0], StoreName.TrustedPeople))
                    return true;
            }

            return false;
        }

        private static bool LookInStore(X509Certificate2 pCert, StoreName pStore)
        {
            bool bTrusted = false;
            X509Store store = new X509Store(pStore, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection fcollection = (X509Certificate2Collection)store.Certificates;
            foreach (X509Certificate2 oCert in fcollection)
            {
                if (oCert.Thumbprint == pCert.Thumbprint)
                {
                    bTrusted = true;
                    break;
                }
            }
            store.Close();

            return bTrusted;
        }

        /// <summary>
        /// Displays the signing certificate
        /// </summary>
        /// <param name="pSignature">Signature to display</param>
        public static void ShowCertificate(IntPtr pHwnd, DigitalSignature pSignature)
        {
            try
            {
                byte [] pCertData = pSignature.Certificate;
                if (pCertData == null)
                    return;
                X509Certificate2 oCert = new X509Certificate2(pCertData);
                X509Certificate2UI.DisplayCertificate(oCert, pHwnd);

                oCert.Reset();
            }
            catch(Exception oEx)
            {
                PDFUtil.Report.Err(oEx);
            }
        }

        /// <summary>
        /// Load the x509 certificate for the digital signature
        /// </summary>
        /// <param name="pSignature">Signature to display</param>
        public static X509Certificate2 LoadCertificate(DigitalSignature pSignature)
        {
            try
            {
                byte[] pCertData = pSignature.Certificate;
                if (pCertData == null)
                    return null;
                return new X509Certificate2(pCertData);
            }
            catch (Exception oEx)
            {
                PDFUtil.Report.Err(oEx);
                return null;
            }
        }
    }

    /// <summary>
    /// Implementation of the ISigner interface that uses Windows' CAPI.
    /// </summary>
    public class WinSigner : ISigner
    {
        private X509Certificate2 m_oCertificate;
        private KeyValuePair<string, int> m_oSignatureLengthKeyValue;

        // Revocation Details
        private bool m_bEmbedRevocation;
        private readonly List<X509Certificate2> m_oAdditionalCertificates;
        private readonly List<byte[]> m_oCRLs;
        private readonly List<byte[]> m_oOCSPRespones;
        private readonly Action _onRevokedSignatureError;
        private readonly Action _onOCSPError;
        private readonly Action<string> _onConnectionError;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="pCertificate">Certificate to use for signing</param>
        /// <param name="onRevokedSignatureError">Called when a certificate in the chain is revoked</param>
        /// <param name="onOCSPError">Called when the OCSP revocation status could not be determined</param>
        /// <param name="onConnectionError">Called with the OCSP URL when the connection timed out</param>
        public WinSigner(X509Certificate2 pCertificate, Action onRevokedSignatureError, Action? onOCSPError = null, Action<string>? onConnectionError = null)
        {
            m_oCertificate = pCertificate;

            // Revocation Details
            m_bEmbedRevocation = false;
            m_oAdditionalCertificates = new List<X509Certificate2>();
            m_oCRLs = new List<byte[]>();
            m_oOCSPRespones = new List<byte[]>();
            _onRevokedSignatureError = onRevokedSignatureError ?? throw new ArgumentNullException(nameof(onRevokedSignatureError));
            _onOCSPError = onOCSPError;
            _onConnectionError = onConnectionError;
        }

        #region Properties

        /// <summary>
        /// Get the common name of the certificate.
        /// </summary>
        public string CommonName
        {
            get { return new DistinguishedName(m_oCertificate.SubjectName.Name).CommonName; }
        }

        /// <summary>
        /// Get the distinguished name of of the certificate.
        /// </summary>
        public string DistinguishedName
        {
            get { return Mirilix.Core.Utilities.Cryptography.DistinguishedName.DecodeDistinguishedName(m_oCertificate.Subject); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Collects the revocation information of the certificate chain.
        /// Returns false if a certificate is revoked or an error occurred.
        /// </summary>
        public bool PrecomputeSignature()
        {
            X509Chain cert_chain = new X509Chain();
            cert_chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            cert_chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreWrongUsage;
            cert_chain.Build(m_oCertificate);

            try
            {
                bool bTimedOut = false;
                for (int nElementIndex = 0; nElementIndex < cert_chain.ChainElements.Count; nElementIndex++)
                {
                    X509Certificate2 eLeaf = cert_chain.ChainElements[nElementIndex].Certificate;
                    X509Certificate2 eIssuer = (nElementIndex < (cert_chain.ChainElements.Count - 1)) ? cert_chain.ChainElements[nElementIndex + 1].Certificate : null;
                    bool processRevocations = true;
                    // have to look up OCSP first because is it wasteful to get CRL and download it
                    // when OCSP will be chosen later on.
                    // though revocation info does not interfere with signature validation and
                    // validat in this respect, so .NET will choose what's available
                    // if revocation info does not select right one.
                    // .NET does not support including two kinds of revocation info in a signature.
                    // WinSigner does not seem to support two anyway.
                    string sOCSPUrl;
                    if (RevocationUtil.TryExtractOCSPUrl(eLeaf, out sOCSPUrl))
                    {
                        if (eIssuer != null)
                        {
                            byte[] oOCSPResponse;
                            List<X509Certificate2> oResponseCertChain;
                            var status = RevocationUtil.ProcessOCSP(eLeaf, eIssuer, sOCSPUrl, out oOCSPResponse, out oResponseCertChain);
                            // wasted that bit of time, so try 4 times
                            var oAttemptsMade = 3;
                            while (status == RevocationUtil.RevocationStatusEnum.Unknown &&
                                (oAttemptsMade-- > 0))
                            {
                                System.Threading.Thread.Sleep(50);
                                status = RevocationUtil.ProcessOCSP(eLeaf, eIssuer, sOCSPUrl, out oOCSPResponse, out oResponseCertChain);
                            }
                            switch (status)
                            {
                                case RevocationUtil.RevocationStatusEnum.Good:
                                    {
                                        foreach (X509Certificate2 item in oResponseCertChain)
                                        {
                                            m_oAdditionalCertificates.Add(item);
                                        }
                                        m_oOCSPRespones.Add(oOCSPResponse);
                                        m_bEmbedRevocation = true;
                                        processRevocations = false;
                                        break;
                                    }
                                case RevocationUtil.RevocationStatusEnum.Revoked:
                                    {
                                        // don't sign
                                        _onRevokedSignatureError();
                                        return false;
                                    }
                                case RevocationUtil.RevocationStatusEnum.Timeout:
                                    {
                                        // flag message
                                        if (_onConnectionError is not null)
                                            _onConnectionError(sOCSPUrl);
                                        bTimedOut = true;
                                        break;
                                    }
                                case RevocationUtil.RevocationStatusEnum.Unknown:
                                    {
                                        // flag message
                                        bTimedOut = true;
                                        break;
                                    }
                                default:
                                    break;
                            }
                        }
                    } // end if
                    // if OCSP got good revocation info, do not bother with CRLs
                    // last time I thought NET would choose OCSP.
                    // never mind - I get Adobe not valodating CRL embedded in signature from .NET.
                    List<string> lstCRLUrls;
                    if (processRevocations && RevocationUtil.TryExtractCRLURL(eLeaf, out lstCRLUrls))
                    {
                        foreach (string sCRLUrl in lstCRLUrls)
                        {
                            byte[] oCRL;
                            var status = RevocationUtil.ProcessCRL(eLeaf, eIssuer ?? eLeaf, sCRLUrl, out oCRL);
                            switch (status)
                            {
                                case RevocationUtil.RevocationStatusEnum.Good:
                                    {
                                        m_oCRLs.Add(oCRL);
                                        m_bEmbedRevocation = true;
                                        break;
                                    }
                                case RevocationUtil.RevocationStatusEnum.Revoked:
                                    {
                                        // don't sign
                                        _onRevokedSignatureError();
                                        return false;
                                    }
                            } // end switch
                        } // end foreach
                    } // end if
                } // end for element in chain

                if (bTimedOut && _onOCSPError is not null)
                    _onOCSPError();

                return true;
            }
            catch (Exception oEx)
            {
                PDFUtil.Report.Err(oEx);
                return false;
            }
            finally
            {
                cert_chain.Dispose();
            }
        }

        public string GetSignatureThumbprint()
        {
            string sThumbprint = null;
            if (m_oCertificate == null)
                return sThumbprint;
            sThumbprint = m_oCertificate.Thumbprint;
            return sThumbprint;
        }

        /// <summary>
        /// Compute the signature
        /// </summary>
        /// <param name="pDigest">Digest on the data to compute the digital sig</param>
        /// <returns>Computed signature</returns>
        public byte[] ComputeSignature(byte[] pDigest)
        {
            CmsSigner oCmsSigner = new CmsSigner(m_oCertificate);
            if (APreferences.Keg.SignatureAlgorithm == APreferences.AlgorithmEnum.SHA256)
                oCmsSigner.DigestAlgorithm = new System.Security.Cryptography.Oid("SHA256");

            try
            {
                if (m_bEmbedRevocation)
                {
                    foreach (X509Certificate2 addCert in m_oAdditionalCertificates)
                    {
                        oCmsSigner.Certificates.Add(addCert);
                    }
                    oCmsSigner.IncludeOption = X509IncludeOption.WholeChain; // Assuming this is what they choose if they do embed the revocation.

                    // Note:
                    // Referencing Acrobat 10 guide on digital signatures (chapter 3, page 67)
                    // > biometric and digest have an ETSI encoding
                    // > CRL and OCSP have a CAdES encoding (/ETSI.CAdES.detached)
                    // In previous testing I noticed that .NET always wants to use OCSP over CRL.  When I swapped the OIDs
                    // around such that OCSP is the last encoded bits in the CMS structure (there are 3 , just read the acrobat guide)
                    // Adobe will no longer flag the signature as invalid.
                    // For Now I am only encoding if oAdditionalCertificates is > 0.  .NET will
                    // only add OCSP responses if it actually used the OCSP mechanism successfully; otherwise the list will be empty.
                    // If the list is NOT empty, then encoding OCSP responses should not result in an invalid signature.
                    Pkcs9AttributeObject oRevocationAttribute = RevocationUtil.EncodeRevocationInformationAsAttribute(m_oOCSPRespones, m_oCRLs); //Note that this can break the signature
                    oCmsSigner.SignedAttributes.Add(oRevocationAttribute);
                }
            }
            catch (Exception exRevocationIncl)
            {
                PDFUtil.Report.Err(exRevocationIncl);
            }

            byte [] encoded_sig;
            SignedCms cms = new SignedCms(new ContentInfo(pDigest), true);
            try
            {
                try
                {
                    cms.ComputeSignature(oCmsSigner, false);
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    // we probably have a certificate that was created with a fallback algorithm
                    if (m_oCertificate.SignatureAlgorithm.FriendlyName.ToLower().Contains("md5"))
                        oCmsSigner.DigestAlgorithm = new System.Security.Cryptography.Oid("MD5");
                    else if (m_oCertificate.SignatureAlgorithm.FriendlyName.ToLower().Contains("sha1"))
                        oCmsSigner.DigestAlgorithm = new System.Security.Cryptography.Oid("SHA1");
                    else if (m_oCertificate.SignatureAlgorithm.FriendlyName.ToLower().Contains("sha256"))
                        oCmsSigner.DigestAlgorithm = new System.Security.Cryptography.Oid("SHA256");
                    else if (m_oCertificate.SignatureAlgorithm.FriendlyName.ToLower().Contains("sha384"))
                        oCmsSigner.DigestAlgorithm = new System.Security.Cryptography.Oid("SHA384");
                    else if (m_oCertificate.SignatureAlgorithm.FriendlyName.ToLower().Contains("sha512"))
                        oCmsSigner.DigestAlgorithm = new System.Security.Cryptography.Oid("SHA512");
                    else
                        throw;

                    cms.ComputeSignature(oCmsSigner, false);
                }
            }
            catch (System.Security.Cryptography.CryptographicException cExc)
            {
                // CRYPT_E_EXISTS 0x8009200B -2146885621 or (Unicode character of 0x0009200B)
                // PEERTRUST_E_TRUST_FAILURE -2146893792
                // and not from Acrobat, HRESULT = -1073741275, which I dont understand, but looks like a windows internal heap error
                if ((cExc.HResult == -1073741275 || cExc.HResult == -2146893792) &&
                    APreferences.Keg.SignatureAlgorithm == APreferences.AlgorithmEnum.SHA256)
                {
                    // SHA256 sigs of over 8k cause errors when signing with this windows certificate.
                    // however SHA1 sigs do not
                    // On Windows Vista, 7, and later, try to redo the sig with SHA1. Some OS's break on SHA256 with large sigs.
                    // On XP, SHA1 is default. Acrobat correctly flags signatures when SHA256 is used on XP.
                    oCmsSigner.DigestAlgorithm = new System.Security.Cryptography.Oid("SHA1");
                    cms.ComputeSignature(oCmsSigner, false);
                }
                else
                {
                    PDFUtil.Report.Err(cExc, "ComputeSignature Failure: HRESULT = " + cExc.HResult.ToString());
                    throw; // not an algorithm issue, must want to throw
                }
            }
            // Encode the actual signature
            encoded_sig = cms.Encode();

            // timestamp if needed
            try
            {
                string tsaUrl;
                if (Forms.Signature.TSPUtil.TryExtractTSAUrl(oCmsSigner.Certificate, out tsaUrl))
                {
                    var encodedTimestampRequest = Forms.Signature.TSPUtil.TimestampSignature(encoded_sig, tsaUrl);
                    if (encodedTimestampRequest != null)
                        encoded_sig = encodedTimestampRequest;
                }

            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return encoded_sig;
        }

        /// <summary>
        /// Store the digital signature length used for the given signature thumbprint
        /// so it can be written to the user preferences.
        /// </summary>
        /// <param name="pSize">Size used to write signature</param>
        /// <param name="pSignatureThumbprint">Current signature thumbprint</param>
        public void UpdateUserPreferencesSignatureSize(int pSize, string pSignatureThumbprint)
        {
            m_oSignatureLengthKeyValue = new KeyValuePair<string, int>(pSignatureThumbprint, pSize);
        }

        /// <summary>
        /// The necessary information to update the preferences key/value pair signature key/value pair
        /// </summary>
        public KeyValuePair<string, int> SignatureLengthKeyValue
        {
            get { return m_oSignatureLengthKeyValue; }
        }

        #endregion
    }
}
