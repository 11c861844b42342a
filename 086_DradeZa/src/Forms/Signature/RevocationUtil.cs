/*
 * Checks whether a certificate has been revoked, using either certificate revocation lists (CRLs)
 * or OCSP, and packages the evidence for a signature. TryExtractCRLURL and TryExtractOCSPUrl read
 * the endpoints out of the certificate's own extensions. ProcessCRL and ProcessOCSP then contact
 * those endpoints and return a RevocationStatusEnum together with the raw data they received. CRLs
 * are fetched over HTTP or, for ldap URLs, through LDAPCRLUtil from the current user's domain
 * controller. EncodeRevocationInformationAsAttribute takes the collected CRL bytes and OCSP bytes
 * and wraps them into a single PKCS#9 attribute object.
 */
using System;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using X509v3 = Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.Ocsp;
using DradeZa.Util;
using PKCS9v2 = System.Security.Cryptography.Pkcs.Pkcs9AttributeObject;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Text;
using System.Linq;
using System.IO;
using System.Collections.Generic;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// Reads the CRL attributes of one directory object, addressed through the domain controller
    /// found for the current user rather than any host named in the URL.
    /// </summary>
    internal class LDAPCRLUtil
    {
        public string DistinguishedName { get; private set; }

        public string DomainController { get; private set; }

        public string ObjectPath { get; private set; }

        private const string CRLAttributeName = "certificateRevocationList";
        private const string DeltaAttributeName = "deltaRevocationList";

        /// <summary>
        /// The domain controller is looked up before the name is checked, so a blank name still
        /// causes a directory query before the ArgumentException is thrown.
        /// </summary>
        public LDAPCRLUtil(string distinguishedName)
        {
            this.DistinguishedName = distinguishedName;
            this.DomainController = GetCurrentUsersDomainController();

            if (string.IsNullOrWhiteSpace(distinguishedName))
                throw new ArgumentException("distinguishedName");

            if (string.IsNullOrWhiteSpace(DomainController))
                throw new InvalidOperationException("Unable to retrieve current user's domain name");

            ObjectPath = "LDAP://" + this.DomainController + "/" + this.DistinguishedName;
        }

        /// <summary>
        /// Resolves the current user's domain from a Domain-type DirectoryContext, then picks one
        /// of its controllers; the controller's ToString result is used as the host name.
        /// </summary>
        public string GetCurrentUsersDomainController()
        {
            using var domain = System.DirectoryServices.ActiveDirectory.Domain.GetDomain(
                new System.DirectoryServices.ActiveDirectory.DirectoryContext(System.DirectoryServices.ActiveDirectory.DirectoryContextType.Domain));
            using var domainController = domain?.FindDomainController();

            return domainController?.ToString();
        }

        public bool LDAPObjectExists()
        {
            bool exists = false;
            if (System.DirectoryServices.DirectoryEntry.Exists(ObjectPath))
            {
                exists = true;
            }

            return exists;
        }

        /// <summary>
        /// Opens a fresh DirectoryEntry for each call and disposes it before returning; returns
        /// null when the object has no such attribute.
        /// </summary>
        private object GetObjectAttributeValue(string attributeName)
        {
            object result;

            using var directoryEntry = new System.DirectoryServices.DirectoryEntry(ObjectPath);

            if (!directoryEntry.Properties.Contains(attributeName))
                return null;

            result = directoryEntry.Properties[attributeName].Value;

            return result;
        }


        /// <summary>
        /// The `as` cast turns a value that is not a single byte array into null, which ProcessCRL
        /// treats as "no CRL".
        /// </summary>
        public byte[] GetCRL()
        {
            return GetObjectAttributeValue(CRLAttributeName) as byte[];
        }

        /// <summary>
        /// Same lookup as GetCRL, for the delta list attribute; null when it is absent.
        /// </summary>
        public byte[] GetDeltaRL()
        {
            return GetObjectAttributeValue(DeltaAttributeName) as byte[];
        }


    }

    /// <summary>
    /// Stateless static helpers; every method takes the certificates and URLs it needs as
    /// arguments.
    /// </summary>
    public class RevocationUtil
    {
        /// <summary>
        /// Timeout is returned only by ProcessOCSP, on connect failures or timeouts; all other
        /// failures map to Unknown.
        /// </summary>
        public enum RevocationStatusEnum { Good, Unknown, Revoked, Timeout };
        private const string ID_AUTHORITY_INFORMATION_ACCESS = "1.3.6.1.5.5.7.1.1";
        private const string ID_CRL_DISTRIBUTION_POINTS = "2.5.29.31";
        private const string UriSchemeLDAP = "ldap";

        /// <summary>
        /// Returns true only if at least one URL was found, so a parse failure partway through can
        /// still return true with the URLs gathered before it.
        /// </summary>
        public static bool TryExtractCRLURL(X509Certificate2 pCert, out List<string> pURLs)
        {
            pURLs = new List<string>();
            try
            {
                var ext = pCert.Extensions[ID_CRL_DISTRIBUTION_POINTS];
                if (ext == null)
                    return false;

                using (MemoryStream ms = new MemoryStream(ext.RawData))
                {
                    Asn1InputStream asn1 = new Asn1InputStream(ms);

                    DerSequence seq = asn1.ReadObject() as DerSequence;

                    // The extension value is a sequence of distribution points, and each of them
                    // is a sequence of tagged fields.
                    for (int j = 0; j < seq.Count; j++)
                    {
                        DerSequence s = seq[j] as DerSequence;
                        for (int i = 0; i < s.Count; i++)
                        {
                            DerTaggedObject a = s[i] as DerTaggedObject;
                            // Only tagged field 0 is followed, and inside it only inner tag 0, a
                            // sequence of names; other fields are skipped.
                            if (a.TagNo == 0)
                            {

                                DerTaggedObject b = a.GetObject() as DerTaggedObject;
                                if (b.TagNo == 0)
                                {
                                    foreach (Asn1Encodable name in Asn1Sequence.GetInstance(b, false))
                                    {
                                    DerTaggedObject c = name as DerTaggedObject;
                                    // Only names tagged 6 are kept as URLs; names with any other
                                    // tag are ignored.
                                    if (c != null && c.TagNo == 6)
                                    {
                                        DerOctetString d = c.GetObject() as DerOctetString;
                                        if (d != null)
                                        {
                                            // This Octet String references the CRL URL
                                            byte[] issuingURLoctets = d.GetOctets();
                                            // Each byte is decoded as ISO-8859-1, one character
                                            // per byte, so the URL text is not altered.
                                            var issuingURL = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(issuingURLoctets);

                                            pURLs.Add(issuingURL);
                                        }
                                    }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An element of an unexpected shape makes a cast yield null and throws here; the
                // failure is logged instead of rethrown.
                PDFUtil.Report.Err(e, "Extract CRL Failure");
            }

            return pURLs.Count > 0;
        }

        /// <summary>
        /// pCRLData receives the full CRL, or null when none was used; for ldap URLs the delta CRL
        /// is checked but never returned.
        /// </summary>
        public static RevocationStatusEnum ProcessCRL(X509Certificate2 pCert, X509Certificate2 pCACert, string pURL, out byte[] pCRLData)
        {
            try
            {
                var uri = new Uri(pURL);
                byte[] lRes = null;

                // test for ldap and use other connection methods
                if (string.Compare(uri.Scheme, UriSchemeLDAP, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    var util = new LDAPCRLUtil(pURL.Substring(pURL.IndexOf('/', UriSchemeLDAP.Length + 3) + 1));
                    pCRLData = null;
                    // A missing directory object skips this block and falls through to the final
                    // Unknown, with pCRLData null.
                    if (util.LDAPObjectExists())
                    {
                        var crl = util.GetCRL();
                        var deltaCrl = util.GetDeltaRL();
                        // Test Certificate against both the deltaCRL and the CRL
                        RevocationStatusEnum deltaVerification = RevocationStatusEnum.Unknown; // Assume unknown if not available
                        RevocationStatusEnum crlVerification = RevocationStatusEnum.Unknown; // Assume unknown if not available

                        if (crl != null)
                        {
                            pCRLData = crl;
                            crlVerification = VerifyWithCRL(pCert, pCACert, crl);
                        }
                        if (deltaCrl != null)
                            deltaVerification = VerifyWithCRL(pCert, pCACert, deltaCrl);

                        // if either is revoked, result is revoked
                        if (deltaVerification == RevocationStatusEnum.Revoked || crlVerification == RevocationStatusEnum.Revoked)
                            return RevocationStatusEnum.Revoked;

                        // if the CRL, or a delta CRL that is present, is unknown, return unknown
                        if ((deltaCrl != null && deltaVerification == RevocationStatusEnum.Unknown) || crlVerification == RevocationStatusEnum.Unknown)
                            return RevocationStatusEnum.Unknown;

                        // if the CRL, and a delta CRL if present, is good, return good.
                        return RevocationStatusEnum.Good;
                    }
                }
                else
                {
                    // Download and parse errors are not caught here; they reach the catch below
                    // and become Unknown.
                    lRes = ProcessHTTPCRLRequest(pURL);
                    pCRLData = lRes;
                    return VerifyWithCRL(pCert, pCACert, lRes);
                }

            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Download CRL Failure");
                pCRLData = null;
                return RevocationStatusEnum.Unknown;
            }

            return RevocationStatusEnum.Unknown;
        }

        /// <summary>
        /// A CRL whose signature does not verify against the CA's public key gives Unknown rather
        /// than Good. Parse errors throw to the caller.
        /// </summary>
        private static RevocationStatusEnum VerifyWithCRL(X509Certificate2 pCert, X509Certificate2 pCACert, byte[] responseData)
        {
            var crlParser = new X509CrlParser();
            var crl = crlParser.ReadCrl(responseData);
            var certificateParser = new X509CertificateParser();
            var org509 = certificateParser.ReadCertificate(pCert.RawData);
            if (!crl.IsSignatureValid(certificateParser.ReadCertificate(pCACert.RawData).GetPublicKey()))
                return RevocationStatusEnum.Unknown;
            var revoked = crl.IsRevoked(org509);

            if (revoked)
                return RevocationStatusEnum.Revoked;
            else
                return RevocationStatusEnum.Good;
        }

        /// <summary>
        /// Reads the whole HTTP body in 4096-byte chunks. A PEM-wrapped CRL is converted to DER
        /// here, so callers always receive binary CRL bytes.
        /// </summary>
        private static byte[] ProcessHTTPCRLRequest(string pURL)
        {
            var mech = (HttpWebRequest)WebRequest.Create(pURL);
            mech.Method = "GET";
            byte[] responseData = null;

            var response = mech.GetResponse();

            // Read Request
            using (var stream = response.GetResponseStream())
            {

                byte[] buffer = new byte[4096];
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    int count = 0;
                    // The last Read returns 0 and that zero-length write does nothing, so the
                    // stream holds exactly the body bytes.
                    do
                    {
                        count = stream.Read(buffer, 0, buffer.Length);
                        memoryStream.Write(buffer, 0, count);
                    } while (count != 0);
                    responseData = memoryStream.ToArray();
                }
                // At this point, the download is complete. But it might be one of two things:
                // 1 - the original binary CRL stream
                // 2 - a PEM formatted stream which means that it starts with "-----BEGIN X509 CRL-----"
                var rawResults = Encoding.UTF8.GetString(responseData).Trim();
                // The header "-----BEGIN X509 CRL-----" is 24 characters and the footer "-----END
                // X509 CRL-----" is 22.
                if (rawResults.StartsWith("-----BEGIN X509 CRL-----"))
                {
                    // this is a PEM formatted stream that needs some massaging.
                    if (rawResults.StartsWith("-----BEGIN X509 CRL-----"))
                        rawResults = rawResults.Substring("-----BEGIN X509 CRL-----".Length);

                    if (rawResults.TrimEnd('\r', '\n', ' ').EndsWith("-----END X509 CRL-----"))
                        rawResults = rawResults.TrimEnd('\r', '\n', ' ').Substring(0, rawResults.Length - "-----END X509 CRL-----".Length);
                    // After the markers are cut off, the line breaks are removed and a single
                    // trailing '-' is trimmed, leaving only Base64 text for decoding.
                    rawResults = rawResults.Replace("\r\n", "").Replace("\n", "");
                    if (rawResults.EndsWith("-"))
                        rawResults = rawResults.Substring(0, rawResults.Length - 1);

                    responseData = Convert.FromBase64String(rawResults);
                }
            }
            response.Close();
            return responseData;
        }

        /// <summary>
        /// Returns at the first OCSP access entry; the sets pURL to null and returns false when
        /// there is none or parsing throws.
        /// </summary>
        public static bool TryExtractOCSPUrl(X509Certificate2 pCert, out string pURL)
        {
            pURL = null;

            try
            {
                var ext = pCert.Extensions[ID_AUTHORITY_INFORMATION_ACCESS];
                if (ext == null)
                    return false;

                using (MemoryStream ms = new MemoryStream(ext.RawData))
                {
                    Asn1InputStream asn1 = new Asn1InputStream(ms);

                    DerSequence seq = asn1.ReadObject() as DerSequence;

                    // Each entry is an access description: an access method OID at index 0, then a
                    // tagged location at index 1.
                    foreach (var entry in seq)
                    {
                        DerSequence s = entry as DerSequence;
                        if (s != null)
                        {
                            DerObjectIdentifier ob = s[0] as DerObjectIdentifier;
                            if (ob != null)
                            {
                                if (ob.Id == "1.3.6.1.5.5.7.48.1") // OCSP Request
                                {
                                    DerTaggedObject dt = s[1] as DerTaggedObject;
                                    // The tagged location is read as an octet string, and its
                                    // bytes are the URL text.
                                    DerOctetString os = dt.GetObject() as DerOctetString;

                                    byte[] ocspExtension = os.GetOctets();

                                    var encoding = System.Text.Encoding.GetEncoding("ISO-8859-1");

                                    // The valid OCSP url:
                                    pURL = encoding.GetString(ocspExtension);

                                    return true;
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Extract OCSP Failure");
            }

            return false;
        }

        /// <summary>
        /// Both lists must be non-null. An empty list leaves out its tagged element, so two empty
        /// lists give an empty sequence. Each CRL must be a single DER object, such as pCRLData
        /// from ProcessCRL.
        /// </summary>
        public static PKCS9v2 EncodeRevocationInformationAsAttribute(List<byte[]> pOCSPResponses, List<byte[]> pCRLs)
        {
            Asn1EncodableVector evc = new Asn1EncodableVector();
            if (pCRLs.Count > 0)
            {
                Asn1EncodableVector crlVector = new Asn1EncodableVector();
                foreach (var item in pCRLs)
                {
                    var crlInput = new Asn1InputStream(item);
                    crlVector.Add(crlInput.ReadObject());
                }

                // CRLs go in a sequence under explicit tag 0, and OCSP responses under explicit
                // tag 1.
                evc.Add(new DerTaggedObject(true, 0, new DerSequence(crlVector)));
            }

            if (pOCSPResponses.Count > 0)
            {
                Asn1EncodableVector ocspVector = new Asn1EncodableVector();

                // Each entry is expected to be a BasicOcspResp encoding, such as pResponse from
                // ProcessOCSP, and is rewrapped as a full OCSP response.
                foreach (var item in pOCSPResponses)
                {
                    var octetString = new DerOctetString(item);
                    Asn1EncodableVector basicOCSPResponse = new Asn1EncodableVector();
                    basicOCSPResponse.Add(new DerObjectIdentifier("1.3.6.1.5.5.7.48.1.1")); // BasicOCSPResponse
                    basicOCSPResponse.Add(octetString);

                    // The response status 0 is set for every entry, whatever the original response
                    // said.
                    var responseType = new DerEnumerated(0); // Successful
                    Asn1EncodableVector responseAttributes = new Asn1EncodableVector();
                    responseAttributes.Add(responseType);
                    responseAttributes.Add(new DerTaggedObject(true, 0, new DerSequence(basicOCSPResponse)));

                    ocspVector.Add(new DerSequence(responseAttributes));
                }
                evc.Add(new DerTaggedObject(true, 1, new DerSequence(ocspVector)));
            }

            var asn1Sequence = new DerSequence(evc);

            // The attribute value is the DER encoding of the whole sequence, stored under the
            // given OID.
            return new PKCS9v2(new System.Security.Cryptography.Oid("1.2.840.113583.1.1.8"), asn1Sequence.GetDerEncoded());

        }

        /// <summary>
        /// pResponse is set only once the response's signature has passed the check, and stays set
        /// even if the status then turns out to be Revoked or Unknown. pCerts is filled only on
        /// Good.
        /// </summary>
        public static RevocationStatusEnum ProcessOCSP(X509Certificate2 pEndCert, X509Certificate2 pCACert, string pOCSPURL, out byte[] pResponse, out List<X509Certificate2> pCerts)
        {
            pResponse = null;
            pCerts = null;
            try
            {
                // The request names the end certificate by the CA's certificate and the end
                // certificate's serial number.
                byte[] ocspReqBytes = GetOCSPPackage(pEndCert, pCACert);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(pOCSPURL);
                request.ContentType = "application/ocsp-request";
                request.ContentLength = ocspReqBytes.Length;
                request.Method = "POST";

                request.UserAgent = "PPKHandler";
                // Reload bypasses any cached copy, so every check reaches the responder.
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
                request.ServicePoint.Expect100Continue = false;

                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(ocspReqBytes, 0, ocspReqBytes.Length);
                }

                byte[] responseData = null;


                var response = request.GetResponse();

                // Read Request
                using (var stream = response.GetResponseStream())
                {
                    byte[] buffer = new byte[4096];
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        int count = 0;
                        do
                        {
                            count = stream.Read(buffer, 0, buffer.Length);
                            memoryStream.Write(buffer, 0, count);

                        } while (count != 0);

                        responseData = memoryStream.ToArray();
                    }
                }

                response.Close();

                var orgResponse = new OcspResp(responseData);

                BasicOcspResp basic = orgResponse.GetResponseObject() as BasicOcspResp;

                // A response that is not a basic response, for example an error status that
                // carries no body, gives Unknown.
                if (basic == null)
                {
                    PDFUtil.Report.Err("Error Processing OCSP null");
                    return RevocationStatusEnum.Unknown;
                }

                // The CA certificate checks the signature; Unknown is returned if neither the CA
                // nor a responder it delegated to signed the response.
                var issuerCert = new X509CertificateParser().ReadCertificate(pCACert.GetRawCertData());
                if (!IsOCSPResponseSignedFor(basic, issuerCert))
                {
                    PDFUtil.Report.Err("Error Processing OCSP signature");
                    return RevocationStatusEnum.Unknown;
                }

                pResponse = basic.GetEncoded();
                pCerts = null;

                // Only the first single response is read, because the request holds only one
                // certificate ID.
                var value = basic.Responses[0].GetCertStatus();

                // BouncyCastle reports a good status as null, so null here means Good.
                if (value == null)
                {
                    // Certificates from the OCSP result
                    pCerts = new List<X509Certificate2>();
                    foreach (var item in basic.GetCerts())
                    {
                        pCerts.Add(new X509Certificate2(item.GetEncoded()));
                    }
                    return RevocationStatusEnum.Good;
                }

                if (value is RevokedStatus)
                {
                    return RevocationStatusEnum.Revoked;
                }

                if (value is UnknownStatus)
                {
                    return RevocationStatusEnum.Unknown;
                }
                // Any other status type throws, and the general catch turns it into Unknown.
                throw new Exception("Unexpected OCSP certificate status: " + value.ToString());

            }
            catch (WebException webEx)
            {
                // Only connect failures and timeouts map to Timeout; any other WebException is
                // logged and gives Unknown.
                if ((webEx.Status == WebExceptionStatus.ConnectFailure) || (webEx.Status == WebExceptionStatus.Timeout))
                {
                    // The connect timed out. Exceeding the threshold for the OCSP check.
                    return RevocationStatusEnum.Timeout;
                }
                PDFUtil.Report.Err(webEx, "Error Processing OCSP");
                return RevocationStatusEnum.Unknown;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Error Processing OCSP");
                return RevocationStatusEnum.Unknown;
            }



        }

        /// <summary>
        /// Returns true if the CA key verifies the response directly, or if some embedded
        /// certificate qualifies as a responder under the test below.
        /// </summary>
        private static bool IsOCSPResponseSignedFor(BasicOcspResp basic, Org.BouncyCastle.X509.X509Certificate issuer)
        {
            // Signed directly by the issuing CA
            if (basic.Verify(issuer.GetPublicKey()))
                return true;

            // Signed by a responder certificate delegated by the issuing CA
            foreach (var responder in basic.GetCerts())
            {
                try
                {
                    // BouncyCastle's Verify throws when the signature does not match, so
                    // certificates not issued by this CA are skipped.
                    responder.Verify(issuer.GetPublicKey());
                }
                catch (Exception)
                {
                    continue;
                }

                var usages = responder.GetExtendedKeyUsage();
                // A delegated responder must carry the checked extended key usage, be within its
                // validity period now, and its key must verify the response.
                if (usages != null && usages.Any(p => p.Id == "1.3.6.1.5.5.7.3.9") && responder.IsValidNow && basic.Verify(responder.GetPublicKey()))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds and DER-encodes an unsigned OCSP request for one certificate, with a random nonce
        /// extension.
        /// </summary>
        private static byte[] GetOCSPPackage(X509Certificate2 pEndCert, X509Certificate2 pCACert)
        {
            OcspReqGenerator ocspReqGen = new OcspReqGenerator();
            var certificateParser = new X509CertificateParser();
            var org509 = certificateParser.ReadCertificate(pCACert.GetRawCertData());

            // The string below represents "SHA1".
            // Also, the serial number string is in hexidecimal. Since we don't need to do any complicated math directly on the string, we'll keep it a hex string
            var certID = new CertificateID("1.3.14.3.2.26", org509, new Org.BouncyCastle.Math.BigInteger((pEndCert.SerialNumber), 16));
            ocspReqGen.AddRequest(certID);

            // Nonce extension for the request
            byte[] synonymEncoding = new byte[] { 0x04, 0x10 }.Concat(Guid.NewGuid().ToByteArray()).ToArray();

            // The extension value is the two-byte prefix plus the 16 GUID bytes, 18 bytes in all,
            // so every request carries a different nonce.
            X509v3.X509Extension OCSP_NONCE_EXT = new X509v3.X509Extension(false, new BerOctetString(synonymEncoding));
            Dictionary<DerObjectIdentifier, X509v3.X509Extension> dic = new Dictionary<DerObjectIdentifier, Org.BouncyCastle.Asn1.X509.X509Extension>();
            dic.Add(new DerObjectIdentifier("1.3.6.1.5.5.7.48.1.2"), OCSP_NONCE_EXT);
            ocspReqGen.SetRequestExtensions(new Org.BouncyCastle.Asn1.X509.X509Extensions(dic));
            return ocspReqGen.Generate().GetEncoded();

        }

    }
}
