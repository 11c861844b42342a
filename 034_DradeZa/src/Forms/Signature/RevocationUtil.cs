/*
 * Checks whether a signer's certificate has been revoked. It reads the CRL and OCSP locations out
 * of the certificate's extensions, fetches the lists or responses over HTTP or from the directory,
 * and verifies them against the issuing CA's certificate. TryExtractCRLURL and TryExtractOCSPUrl
 * walk the raw DER of the extensions with BouncyCastle. ProcessCRL and ProcessOCSP then download,
 * verify and classify the result as Good, Unknown or Revoked, and hand back the raw CRL or basic
 * OCSP response through out parameters. Those raw bytes feed
 * EncodeRevocationInformationAsAttribute, which packs them into one attribute for a PKCS#7
 * signature.
 */
using DradeZa.Util;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// This class is intended to contain logic related to the operations of the PKCS7 Signature for certificate revocation.
    /// </summary>
    public class RevocationUtil
    {
        /// <summary>
        /// The two extension OIDs are looked up in pCert.Extensions; the scheme is compared
        /// case-insensitively to send ProcessCRL down the directory path.
        /// </summary>
        private const string ID_AUTHORITY_INFORMATION_ACCESS = "1.3.6.1.5.5.7.1.1";
        private const string ID_CRL_DISTRIBUTION_POINTS = "2.5.29.31";
        private const string UriSchemeLDAP = "ldap";

        /// <summary>
        /// Collects every URI named in the certificate's CRL distribution points extension into
        /// pURLs, returning true only if at least one was found. The DER is walked by hand: a
        /// sequence of DistributionPoint sequences, then in each the [0] distributionPoint field,
        /// then its [0] fullName, whose general names tagged [6] are decoded as URLs. A parse error
        /// is logged, and URLs gathered before it are still returned.
        /// </summary>
        public static bool TryExtractCRLURL(X509Certificate2 pCert, out List<string> pURLs)
        {
            pURLs = new List<string>();
            try
            {
                //try to extract the CDP from the cert.
                System.Security.Cryptography.X509Certificates.X509Extension extensionCDP = pCert.Extensions[ID_CRL_DISTRIBUTION_POINTS];
                // No extension gives false with an empty, non-null list.
                if (extensionCDP == null) { return false; }
                using (MemoryStream stream = new MemoryStream(extensionCDP.RawData))
                {
                    Asn1InputStream assignment = new Asn1InputStream(stream);
                    DerSequence root = assignment.ReadObject() as DerSequence;
                    for (int i = 0; i < root.Count; i++)
                    {
                        DerSequence value = root[i] as DerSequence;
                        for (int j = 0; j < value.Count; j++)
                        {
                            DerTaggedObject interval = value[j] as DerTaggedObject;
                            // Only tag 0 is followed; other tagged fields of a distribution point
                            // are ignored.
                            if (interval.TagNo == 0)
                            {
                                DerTaggedObject distributionPart = interval.GetObject() as DerTaggedObject;
                                // Only the full-name form (tag 0) is read; any other form of
                                // distribution point name yields no URL.
                                if (distributionPart.TagNo == 0)
                                {
                                    // The explicit flag is false, so the implicitly tagged
                                    // GeneralNames are read as a plain sequence.
                                    foreach (Asn1Encodable name in Asn1Sequence.GetInstance(distributionPart, false))
                                    {
                                    DerTaggedObject innerPart = name as DerTaggedObject;
                                    if (innerPart != null && innerPart.TagNo == 6)
                                    {
                                        DerOctetString derOctet = innerPart.GetObject() as DerOctetString;
                                        if (derOctet != null)
                                        {
                                            byte[] octs = derOctet.GetOctets();
                                            // ISO-8859-1 maps each byte to one character, so the
                                            // URI text is taken byte for byte.
                                            string url = Encoding.GetEncoding("ISO-8859-1").GetString(octs);
                                            pURLs.Add(url);                                            
                                        }
                                    }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Extract CRL Failure");
            }

            return pURLs.Count > 0;
        }
        /// <summary>
        /// Downloads the CRL at pURL and checks pCert against it, with pCACert as the signer. For
        /// an LDAP URL, the part after the host is used as the object's distinguished name and read
        /// from the current user's domain controller, and both base and delta lists are checked.
        /// Any other scheme is fetched with a plain GET. pCRLData receives the base CRL bytes
        /// (never the delta), or null when nothing was read.
        /// </summary>
        public static RevocationStatusEnum ProcessCRL(X509Certificate2 pCert, X509Certificate2 pCACert, string pURL, out byte[] pCRLData)
        {
            try
            {
                // A malformed URL throws here and ends in the catch as Unknown.
                Uri uri = new Uri(pURL);
                byte[] responseData = null;                
                if (string.Compare(uri.Scheme, UriSchemeLDAP, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    LDAPCRLUtil ldapUtil = new LDAPCRLUtil(pURL.Substring(pURL.IndexOf('/', UriSchemeLDAP.Length + 3) + 1));
                    pCRLData = null;
                    if (ldapUtil.LDAPObjectExists())
                    {
                        // Each attribute is read separately, and an absent one comes back null.
                        byte[] rawCRLData = ldapUtil.GetCRL();
                        byte[] deltaData = ldapUtil.GetDeltaRL();
                        RevocationStatusEnum rawCRLValidStatus = RevocationStatusEnum.Unknown;
                        RevocationStatusEnum deltaCRLValidStatus = RevocationStatusEnum.Unknown;
                        if (rawCRLData != null)
                        {
                            pCRLData = rawCRLData;
                            rawCRLValidStatus = VerifyWithCRL(pCert, pCACert, rawCRLData);
                        }
                        if (deltaData != null)
                        {
                            deltaCRLValidStatus = VerifyWithCRL(pCert, pCACert, deltaData);
                        }
                        // Revoked from either list wins over everything else.
                        if (deltaCRLValidStatus == RevocationStatusEnum.Revoked ||
                            rawCRLValidStatus == RevocationStatusEnum.Revoked)
                        {
                            return RevocationStatusEnum.Revoked;
                        }
                        // A missing base CRL leaves its status Unknown, so Good needs a base CRL
                        // that verified. A missing delta does not count against the result, but a
                        // delta that failed its signature check does: base Good with no delta
                        // gives Good, while base Good with delta Unknown gives Unknown.
                        if ((deltaData != null && deltaCRLValidStatus == RevocationStatusEnum.Unknown) ||
                            rawCRLValidStatus == RevocationStatusEnum.Unknown)
                        {
                            return RevocationStatusEnum.Unknown;
                        }
                        //the CRL, and a delta CRL if present, came back good.
                        return RevocationStatusEnum.Good;
                    }

                }
                else
                {
                    // The body is parsed directly, so an unreachable URL or a non-CRL response
                    // throws and ends in the catch as Unknown.
                    responseData = ProcessHTTPCRLRequest(pURL);
                    pCRLData = responseData;
                    return VerifyWithCRL(pCert, pCACert, responseData);
                }
            }
            catch(Exception ex)
            {
                // Errors from the directory lookup (such as LDAPCRLUtil's constructor finding no
                // domain controller), the download or parsing are logged here; the result is
                // Unknown with null data.
                PDFUtil.Report.Err(ex, "Download CRL Failure");
                pCRLData = null;
                return RevocationStatusEnum.Unknown;
            }
            // Reached only when the LDAP object does not exist, in which case pCRLData is null.
            return RevocationStatusEnum.Unknown;
        }

        /// <summary>
        /// Parses the CRL and both certificates with BouncyCastle. A CRL whose signature does not
        /// match the CA's public key gives Unknown rather than Good, so a list from another issuer
        /// cannot clear the certificate. Otherwise the result is Revoked if the CRL lists the
        /// certificate, else Good.
        /// </summary>
        private static RevocationStatusEnum VerifyWithCRL(X509Certificate2 pCert, X509Certificate2 pCACert, byte[] responseData)
        {
            X509CrlParser crlParser = new X509CrlParser();
            X509Crl crl = crlParser.ReadCrl(responseData);
            X509CertificateParser parser = new X509CertificateParser();
            Org.BouncyCastle.X509.X509Certificate bcCert = parser.ReadCertificate(pCert.RawData);
            if (!crl.IsSignatureValid(parser.ReadCertificate(pCACert.RawData).GetPublicKey()))
            {
                return RevocationStatusEnum.Unknown;
            }
            if (crl.IsRevoked(bcCert) == true)
            {
                return RevocationStatusEnum.Revoked;
            }
            return RevocationStatusEnum.Good;
        }

        /// <summary>
        /// Reads the whole body of a GET response in 4096-byte chunks until Read returns 0, and
        /// returns it as one array. An HTTP error status surfaces as a WebException from
        /// GetResponse, which the caller catches.
        /// </summary>
        private static byte[] ProcessHTTPCRLRequest(string pURL)
        {
            HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(pURL);
            httpReq.Method = "GET";
            WebResponse httpResponse = httpReq.GetResponse();
            byte[] responseData = null;
            using (Stream responseStream = httpResponse.GetResponseStream())
            {
                MemoryStream ms = new MemoryStream();
                byte[] bytes = new byte[4096];
                using (MemoryStream ms2 = new MemoryStream())
                {
                    int count = 0;
                    do
                    {
                        count = responseStream.Read(bytes, 0, bytes.Length);
                        ms2.Write(bytes, 0, count);
                    } while (count != 0);

                    responseData = ms2.ToArray();
                }
            }

            httpResponse.Close();
            return responseData;
        }

        /// <summary>
        /// Finds the OCSP responder URL in the authority information access extension, a sequence
        /// of (access method, location) pairs. The first pair whose method matches the identifier
        /// checked below gives pURL. Returns false, with pURL null, when the extension or a
        /// matching entry is absent, or on a parse error, which is logged.
        /// </summary>
        public static bool TryExtractOCSPUrl(X509Certificate2 pCert, out string pURL)
        {
            pURL = null;
            try
            {
                System.Security.Cryptography.X509Certificates.X509Extension aiaExtension = pCert.Extensions[ID_AUTHORITY_INFORMATION_ACCESS];
                if (aiaExtension == null) { return false; }
                //This is kind of annoying, we have to go through the ASN1 byte structure in order to get the OCSP status responder URI.
                using (MemoryStream stream = new MemoryStream(aiaExtension.RawData))
                {
                    Asn1InputStream ais = new Asn1InputStream(stream);
                    DerSequence seq = ais.ReadObject() as DerSequence;
                    foreach (Asn1Encodable enc in seq)
                    {
                        DerSequence blah = enc as DerSequence;
                        if (blah != null)
                        {
                            DerObjectIdentifier ocsp = blah[0] as DerObjectIdentifier;                            
                            if (ocsp != null && ocsp.Id == "1.3.6.1.5.5.7.48.1")
                            {
                                DerTaggedObject tag = blah[1] as DerTaggedObject;                                                                
                                // The location is read as a tagged octet string, and its bytes
                                // become text one byte per character.
                                DerOctetString derOct = tag.GetObject() as DerOctetString;                                                                
                                byte[] octs = derOct.GetOctets();
                                Encoding ascii = System.Text.Encoding.GetEncoding("ISO-8859-1");
                                pURL = ascii.GetString(octs);
                                return true;
                            }
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Extract OCSP Failure");
            }
            return false;
        }

        /// <summary>
        /// implements my own attribute object for the revocation information of OCSP/CRL embedded into PKCS signature.
        /// </summary>
        public static System.Security.Cryptography.Pkcs.Pkcs9AttributeObject EncodeRevocationInformationAsAttribute(List<byte[]> pOCSPResponses, List<byte[]> pCRLs)
        {
            // Builds the attribute as a sequence holding an optional [0] sequence of CRLs and an
            // optional [1] sequence of OCSP responses. Each part is left out when its list is
            // empty, so two empty lists give an empty sequence; a null list throws.
            Asn1EncodableVector v = new Asn1EncodableVector();

            if (pCRLs.Count > 0)
            {
                Asn1EncodableVector v1 = new Asn1EncodableVector();
                foreach (byte[] crl in pCRLs)
                {
                    // Each CRL byte array is parsed and re-embedded as an ASN.1 object; only the
                    // first object in each array is taken.
                    Asn1InputStream ais = new Asn1InputStream(crl);//we assume the crl is encoded using binary DER as per https://tools.ietf.org/html/rfc5280
                    v1.Add(ais.ReadObject());
                }
                v.Add(new DerTaggedObject(true, 0, new DerSequence(v1)));
            }
            if (pOCSPResponses.Count > 0)
            {
                Asn1EncodableVector v2 = new Asn1EncodableVector();
                foreach (byte[] bytes in pOCSPResponses)
                {
                    // Each entry is expected to be an encoded basic OCSP response, as ProcessOCSP
                    // returns in pResponse. It is wrapped here into a full OCSP response: a
                    // status, plus [0] response bytes holding the type identifier and the octet
                    // string.
                    DerOctetString doctet = new DerOctetString(bytes);
                    Asn1EncodableVector v3 = new Asn1EncodableVector();
                    v3.Add(new DerObjectIdentifier("1.3.6.1.5.5.7.48.1.1"));//id_pkix_ocsp_basic
                    v3.Add(doctet);
                    DerEnumerated den = new DerEnumerated(0);//enumerated value of successful.
                    Asn1EncodableVector v4 = new Asn1EncodableVector();
                    v4.Add(den);
                    v4.Add(new DerTaggedObject(true, 0, new DerSequence(v3)));
                    v2.Add(new DerSequence(v4));
                }
                //The spec says these should be context specific tagged constructed
                v.Add(new DerTaggedObject(true, 1, new DerSequence(v2)));
            }
            // The result is the DER of the whole sequence under this OID, ready to add to the
            // signed attributes.
            System.Security.Cryptography.Oid oid = new System.Security.Cryptography.Oid("1.2.840.113583.1.1.8");// spec: adbe-revocationInfoArchival
            DerSequence ders = new DerSequence(v);
            byte[] encodedDER = ders.GetDerEncoded();
            return new Pkcs9AttributeObject(oid, encodedDER);

        }

        /// <summary>
        /// Good is the first member, so default(RevocationStatusEnum) is Good; any path that means
        /// Unknown has to set it explicitly.
        /// </summary>
        public enum RevocationStatusEnum
        {
            Good,
            Unknown,
            Revoked
        }
        /// <summary>
        /// Sends an OCSP request for pEndCert to pOCSPURL, checks that the response was signed by
        /// pCACert or by a responder it delegated to, and classifies the first single response.
        /// pResponse gets the encoded basic response once its signature checks out; pCerts gets the
        /// certificates embedded in the response, but only on a Good result. Any exception is
        /// logged and gives Unknown, including the unrecognised-status one thrown below. In that
        /// last case pResponse keeps the response already encoded.
        /// </summary>
        public static RevocationStatusEnum ProcessOCSP(X509Certificate2 pEndCert, X509Certificate2 pCACert, string pOCSPURL, out byte[] pResponse, out List<X509Certificate2> pCerts)
        {
            pResponse = null;
            pCerts = null;
            try
            {
                byte[] package = GetOCSPPackage(pEndCert, pCACert);
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(pOCSPURL);
                //this specific call will fail without these headers.
                httpReq.ContentType = "application/ocsp-request";
                httpReq.ContentLength = package.Length;
                httpReq.Method = "POST";
                httpReq.UserAgent = "PPKHandler";
                // Reload bypasses any cached copy, so each call asks the responder for a fresh
                // status.
                httpReq.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
                httpReq.ServicePoint.Expect100Continue = false;// For Servers that do NOT support this like IIS.

                using (Stream reqStream = httpReq.GetRequestStream())
                {
                    reqStream.Write(package, 0, package.Length);                    
                }
                byte[] responseData = null;
                WebResponse httpResponse = httpReq.GetResponse();
                using (Stream responseStream = httpResponse.GetResponseStream())
                {
                    MemoryStream ms = new MemoryStream();
                    byte[] bytes = new byte[4096];
                    using (MemoryStream ms2 = new MemoryStream())
                    {
                        int count = 0;
                        do
                        {
                            count = responseStream.Read(bytes, 0, bytes.Length);
                            ms2.Write(bytes, 0, count);
                        } while (count != 0);

                        responseData = ms2.ToArray();
                    }
                }
                
                httpResponse.Close();
                //BouncyCastle OCSP Response is immutable, if we were to wish to sign the response, we would need to make our own, and have it sign ourselves.                               
                BasicOcspResp basicResponse = new OcspResp(responseData).GetResponseObject() as BasicOcspResp;
                if (!IsOCSPResponseSignedFor(basicResponse, new X509CertificateParser().ReadCertificate(pCACert.GetRawCertData())))
                {
                    PDFUtil.Report.Err("Error Processing OCSP signature");
                    return RevocationStatusEnum.Unknown;
                }
                pResponse = basicResponse.GetEncoded();
                pCerts = null;
                // Only the first single response is read; BouncyCastle represents a good status as
                // null.
                var status = basicResponse.Responses[0].GetCertStatus();
                if (status == null)
                {
                    //Take the chain from here
                    pCerts = new List<X509Certificate2>();
                    foreach (Org.BouncyCastle.X509.X509Certificate cert in basicResponse.GetCerts())
                    {
                        pCerts.Add(new X509Certificate2(cert.GetEncoded()));
                    }
                    return RevocationStatusEnum.Good;
                }
                if (status is RevokedStatus)
                {
                    return RevocationStatusEnum.Revoked;
                }
                if (status is UnknownStatus)
                {
                    return RevocationStatusEnum.Unknown;
                }
                throw new Exception("Unexpected OCSP certificate status: " + status.ToString());
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Error Processing OCSP");
                return RevocationStatusEnum.Unknown;
            }

        }

        /// <summary>
        /// Accepts the response if the issuer's key verifies it directly. Otherwise each
        /// certificate embedded in the response is tried. One not signed by the issuer is skipped,
        /// because Verify throws. One that is signed must carry the extended key usage identifier
        /// checked below, be within its validity period now, and have signed the response itself.
        /// Returns false when no path succeeds.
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
                    responder.Verify(issuer.GetPublicKey());
                }
                catch (Exception)
                {
                    continue;
                }

                var usages = responder.GetExtendedKeyUsage();
                if (usages != null && usages.Any(p => p.Id == "1.3.6.1.5.5.7.3.9") && responder.IsValidNow && basic.Verify(responder.GetPublicKey()))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the DER-encoded OCSP request for one certificate. The CertificateID hashes the
        /// issuer certificate's name and key with SHA-1 and adds the end certificate's serial
        /// number. SerialNumber is a hex string, so "0A1F" is parsed with radix 16 into 2591.
        /// </summary>
        private static byte[] GetOCSPPackage(X509Certificate2 pEndCert, X509Certificate2 pCACert)
        {
            // https://stackoverflow.com/a/22308355 
            // https://stackoverflow.com/a/2020618
            // https://blogs.msdn.microsoft.com/shawnfa/2009/05/14/examination-of-the-system-security-cryptography-x509certificates-x509certificate2-class/            
            OcspReqGenerator ocspGen = new OcspReqGenerator();
            X509CertificateParser parser = new X509CertificateParser();
            //we assume pCACert here can be the actual chained certificate for the certificate you wish to process, but Acrobat seems to also send along the chain certificate...we may need to determine this
            //in the future in an automatic or semi-automatic manner to support more CA's
            Org.BouncyCastle.X509.X509Certificate bcCACert = parser.ReadCertificate(pCACert.GetRawCertData());
            CertificateID certId = new CertificateID(CertificateID.HashSha1, bcCACert, new Org.BouncyCastle.Math.BigInteger(pEndCert.SerialNumber, 16));
            ocspGen.AddRequest(certId);
            //we'll throw in a random nonce for really no reason.
            var nonce = new byte[] { 0x04, 0x10 }.Concat(Guid.NewGuid().ToByteArray()).ToArray();
            var nonceEncrypted = new Org.BouncyCastle.Asn1.X509.X509Extension(false, new BerOctetString(nonce));
            var dic = new Dictionary<DerObjectIdentifier, Org.BouncyCastle.Asn1.X509.X509Extension>();
            dic.Add(new DerObjectIdentifier("1.3.6.1.5.5.7.48.1.2"), nonceEncrypted);
            ocspGen.SetRequestExtensions(new X509Extensions(dic));
            var req = ocspGen.Generate().GetEncoded();
            return req;
        }
    }
       
}
