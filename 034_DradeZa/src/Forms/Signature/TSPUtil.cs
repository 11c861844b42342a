/*
 * Adds RFC 3161 timestamp tokens to CMS signatures and checks them again later. TimestampSignature
 * goes through each signer of an encoded CMS blob. For each one it gets a token over a hash of
 * that signer's signature value, using GetTimestampToken and GetTSAResponse, and stores the token
 * as an unsigned attribute before re-encoding. ValidateTimeStamp does the reverse: it finds that
 * attribute, recomputes the same hash with the algorithm the token names, verifies the token with
 * its embedded signer certificate and builds an X509Chain for that certificate. TryExtractTSAUrl
 * separately reads a timestamp server URL out of a certificate extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Net;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.X509;
using ASN1Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using ASN1Exception = Org.BouncyCastle.Asn1.Asn1Exception;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// Holds no state: every member is static, and each call creates its own hash objects, parsers
    /// and web request.
    /// </summary>
    public class TSPUtil
    {
        // object identifier for the timestamp server certificate extension (1.2.840.113583.1.1.9.1)
        private const string ID_TSA = @"1.2.840.113583.1.1.9.1";

        // object identifier for timestamp attribute (1.2.840.113549.1.9.16.2.14)
        private const string ID_TIME_STAMP_TOKEN = @"1.2.840.113549.1.9.16.2.14";

        /// <summary>
        /// Tries to extract the TSA url from the certificate.
        /// </summary>
        /// <param name="pCert">The certificate.</param>
        /// <param name="pURL">The extracted URL.</param>
        /// <returns></returns>
        public static bool TryExtractTSAUrl(X509Certificate2 pCert, out string pURL)
        {
            // The output is null on the only false path, when the certificate lacks the extension.
            pURL = null;

            // The extension collection's string indexer looks up by OID and gives null when no
            // extension has that OID.
            X509Extension tsaExtension = pCert.Extensions[ID_TSA];

            if (tsaExtension == null)
            {
                return false;
            }
            
            // read the certificate
            // passestream extension value as the only parameter to the asn1inputstream constructor
            using (MemoryStream asn1Stream = new MemoryStream(tsaExtension.RawData))
            {
                Asn1InputStream x = new Asn1InputStream(asn1Stream);
                // The value must be a DER sequence whose second element is a tagged object
                // wrapping an octet string with the URL bytes. Any other shape throws from the
                // casts below instead of returning false.
                Asn1Sequence seq = x.ReadObject() as DerSequence;

                // get the URI from sequence
                byte[] timeStampURL = ((Asn1OctetString)((((Asn1TaggedObject)seq[1]) as DerTaggedObject).GetObject() as DerOctetString)).GetOctets();
                // ISO-8859-1 maps each byte to exactly one character, so five URL bytes always
                // decode to a five-character string.
                Encoding isoLatin1 = Encoding.GetEncoding("ISO-8859-1");
                pURL = isoLatin1.GetString(timeStampURL);

                return true;
            }
        }

        /// <summary>
        /// Timestamps the signature
        /// </summary>
        /// <param name="pSignature">The signature.</param>
        /// <returns></returns>
        public static byte[] TimestampSignature(byte[] pSignature, string pTSPUrl)
        {
            // pSignature must be a complete encoded CMS SignedData structure. A parse failure
            // throws before any server is contacted.
            CmsSignedData cmsSigData = new CmsSignedData(pSignature);

            // Order matters: GetTimestampToken requests with the first entry (the SHA-1 pairing)
            // and moves to the next only when the server answers BadAlg.
            var algorithms = new List<HashAlgorithmWithOid>()
            {
                new HashAlgorithmWithOid()
                {
                    Oid = @"1.3.14.3.2.26",
                    Algorithm = new SHA1CryptoServiceProvider(),
                },
                new HashAlgorithmWithOid()
                {
                    Oid = @"2.16.840.1.101.3.4.2.1",
                    Algorithm = new SHA256CryptoServiceProvider(),
                },
            };

            // Signers cannot be changed in place, so a new set is built and swapped in at the end.
            List<SignerInformation> updatedSigners = new List<SignerInformation>();
            foreach (SignerInformation signer in cmsSigData.GetSignerInfos().GetSigners())
            {
                // The hash sent to the server covers the signer's signature value, not the signed
                // content; ValidateTimeStamp hashes the same bytes when checking.
                byte[] signature = signer.GetSignature();
                // Null user name and password mean GetTSAResponse attaches no credentials.
                byte[] tst = GetTimestampToken(pTSPUrl, null, null, signature, algorithms);

                // The table built here holds only the timestamp attribute and replaces the
                // signer's whole unsigned set, so any other unsigned attributes the signer had are
                // not carried over.
                Dictionary<string, ASN1Attribute> dcUnsignedAttr = new Dictionary<string, ASN1Attribute>();
                // A CMS attribute value is a SET of values, so the parsed token is wrapped as its
                // single member.
                DerSet TSTSet = new DerSet(new Asn1InputStream(tst).ReadObject());
                dcUnsignedAttr.Add(ID_TIME_STAMP_TOKEN, new ASN1Attribute(new DerObjectIdentifier(ID_TIME_STAMP_TOKEN), TSTSet));
                AttributeTable signerUnsignedAttr = new AttributeTable(dcUnsignedAttr);

                // Only unsigned attributes change; signed attributes and the signature value stay
                // as they were, so the original signature still verifies.
                updatedSigners.Add(SignerInformation.ReplaceUnsignedAttributes(signer, signerUnsignedAttr));
            }
            SignerInformationStore signerStore = new SignerInformationStore(updatedSigners);
            // Any exception from a server request propagates, so one failing signer aborts the
            // call and no partially stamped blob is returned.
            return CmsSignedData.ReplaceSigners(cmsSigData, signerStore).GetEncoded();
        }

        /// <summary>
        /// A selector that accepts every object, used to list all certificates in a token's store.
        /// </summary>
        private class BouncyCastleSelectAll : IX509Selector
        {
            public object Clone()
            {
                return new BouncyCastleSelectAll();
            }

            public bool Match(object obj)
            {
                return true;
            }
        }

        /// <summary>
        /// Validates the signature timestamp
        /// </summary>
        /// <param name="pSignedCms">The signed CMS.</param>
        /// <param name="pSignature">The signature.</param>
        /// <returns></returns>
        public static bool ValidateTimeStamp(SignedCms pSignedCms, byte[] pSignature, out SignatureTimeStamp pTimeStamp)
        {
            // This stays null unless a signer carrying a token gets far enough to build a result.
            pTimeStamp = null;

            // First search for a timestamping attribute in the signed info.
            bool hasTSA = false;
            // This first pass uses the framework's SignedCms only to learn whether any signer has
            // a token; break leaves the inner loop only, and later signers are still scanned.
            var signers = pSignedCms.SignerInfos.GetEnumerator();
            while (signers.MoveNext())
            {
                var attrs = signers.Current.UnsignedAttributes.GetEnumerator();
                while (attrs.MoveNext())
                {
                    if (attrs.Current.Oid.Value == ID_TIME_STAMP_TOKEN)
                    {
                        hasTSA = true;
                        break;
                    }
                }
            }

            if (!hasTSA)
            {
                // With no token on any signer, the method reports success and leaves pTimeStamp
                // null.
                return true;
            }

            // The raw bytes are parsed again with BouncyCastle, on the assumption that they encode
            // the same CMS as pSignedCms.
            CmsSignedData cmsSigData = new CmsSignedData(pSignature);
            foreach (SignerInformation signer in cmsSigData.GetSignerInfos().GetSigners())
            {
                X509Chain chain = null;
                byte[] signature = signer.GetSignature();

                // A signer with no unsigned attributes has a null table, which is treated the same
                // as a missing timestamp attribute.
                ASN1Attribute attr = signer.UnsignedAttributes == null ? null : signer.UnsignedAttributes[new DerObjectIdentifier(ID_TIME_STAMP_TOKEN)];

                if (attr != null)
                {
                    // Only the first attribute value is read; it is the token's own CMS
                    // SignedData, as stored by TimestampSignature.
                    TimeStampToken tst = new TimeStampToken(new CmsSignedData(attr.AttrValues[0].GetDerEncoded()));

                    HashAlgorithm hashAlgorithm = null;
                    // Only the two algorithms that GetTimestampToken can request are recognised.
                    // Any other imprint algorithm returns false with pTimeStamp still null.
                    switch (tst.TimeStampInfo.MessageImprintAlgOid)
                    {
                        case @"1.3.14.3.2.26":
                            hashAlgorithm = new SHA1CryptoServiceProvider();
                            break;
                        case @"2.16.840.1.101.3.4.2.1":
                            hashAlgorithm = new SHA256CryptoServiceProvider();
                            break;
                    }

                    if (hashAlgorithm == null)
                    {
                        return false;
                    }

                    // Recomputes the digest that was sent to the server, so a match shows the
                    // token covers this exact signature value.
                    byte[] checksum = hashAlgorithm.ComputeHash(signature);
                    byte[] messageImprint = tst.TimeStampInfo.GetMessageImprintDigest();

                    DigitalSignature.TimeStampStatus status;

                    if (checksum.SequenceEqual(messageImprint))
                    {
                        status = DigitalSignature.TimeStampStatus.Valid;
                    }
                    else
                    {
                        // A mismatch does not stop processing, so the result still carries the
                        // token time and certificate.
                        status = DigitalSignature.TimeStampStatus.Invalid;
                    }

                    // The certificates are present in tokens made here because the request set
                    // SetCertReq(true).
                    IX509Store store = tst.GetCertificates("Collection");
                    // The query is lazy and is enumerated only when the chain's extra store is
                    // filled.
                    var matches = store.GetMatches(new TSPUtil.BouncyCastleSelectAll()).OfType<X509Certificate>();
                    X509Certificate signerCert = store.GetMatches(tst.SignerID).OfType<X509Certificate>().FirstOrDefault();
                    if (signerCert == null)
                    {
                        // A token whose signer certificate is not embedded gives false with
                        // pTimeStamp null.
                        return false;
                    }

                    if (status == DigitalSignature.TimeStampStatus.Valid)
                    {
                        try
                        {
                            // Validate throws when the token's signature or signer certificate
                            // does not check out, and any such exception marks the stamp Invalid.
                            tst.Validate(signerCert);
                        }
                        catch (Exception)
                        {
                            status = DigitalSignature.TimeStampStatus.Invalid;
                        }
                    }

                    byte[] signerEncoded = signerCert.GetEncoded();
                    // The chain is built only after both the hash and token checks pass. Otherwise
                    // the chain stays null in the result.
                    if (status == DigitalSignature.TimeStampStatus.Valid)
                    {
                        try
                        {
                            chain = new X509Chain();
                            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                            chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                            // Revocation is checked online for every certificate in the chain. An
                            // expired timestamp certificate does not fail the build by itself
                            // because of IgnoreNotTimeValid.
                            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid;

                            // Every embedded certificate except the signer's goes into the extra
                            // store so that intermediates can be found.
                            foreach (X509Certificate2 cert in matches.Except(new X509Certificate[] { signerCert }).Select(c => new X509Certificate2(c.GetEncoded())))
                            {
                                chain.ChainPolicy.ExtraStore.Add(cert);
                            }

                            X509Certificate2 store509signer = new X509Certificate2(signerEncoded);
                            // A false build, such as an unknown root or a revoked certificate, and
                            // any exception both give NotTrusted rather than Invalid.
                            bool valid = chain.Build(store509signer);
                            if (!valid)
                            {
                                status = DigitalSignature.TimeStampStatus.NotTrusted;
                            }
                        }
                        catch
                        {
                            status = DigitalSignature.TimeStampStatus.NotTrusted;
                        }
                    }

                    X509Certificate2 store509 = new X509Certificate2(signerEncoded);

                    pTimeStamp = new SignatureTimeStamp(status, tst.TimeStampInfo.GenTime, store509, chain);

                    // Returns after the first BouncyCastle signer that holds a token; later
                    // signers are not examined.
                    return status == DigitalSignature.TimeStampStatus.Valid;
                }
            }
            // Reached when the first pass found a token but no signer in pSignature has one.
            return false;
        }

        #region Private/Helper Methods
        /// <summary>
        /// Pairs a hash OID with a matching hash object, so the request names the algorithm that
        /// actually produced the digest.
        /// </summary>
        private struct HashAlgorithmWithOid
        {
            public string Oid;
            public HashAlgorithm Algorithm;
        }

        // helper requests a timestamp token for the signature
        private static byte[] GetTimestampToken(string pURL, string pUserName, string pPassword, byte[] pDigest, IEnumerable<HashAlgorithmWithOid> algorithms)
        {
            // First throws on an empty sequence. The retry below recurses only while items remain,
            // so this holds on every call.
            var currentAlgorithm = algorithms.First();

            // create the timestamp request
            TimeStampRequestGenerator requestGenerator = new TimeStampRequestGenerator();
            // Asks the server to embed its certificate in the token; ValidateTimeStamp depends on
            // finding it there.
            requestGenerator.SetCertReq(true);
            // The nonce is taken from the clock ticks; response.Validate compares the response
            // against the request.
            BigInteger nonce = BigInteger.ValueOf(DateTime.Now.Ticks);

            // hash the signature: <the digest of the signatures calculation>.
            byte[] messageDigest = currentAlgorithm.Algorithm.ComputeHash(pDigest);

            // hash the asn1 signature block
            TimeStampRequest request = requestGenerator.Generate(currentAlgorithm.Oid, messageDigest, nonce);

            // get timestamp response
            TimeStampResponse response = new TimeStampResponse(GetTSAResponse(pURL, pUserName, pPassword, request.GetEncoded()));

            // check failure
            response.Validate(request);
            // Fail info is null when the server granted the request.
            PkiFailureInfo pkiError = response.GetFailInfo();
            if (pkiError != null)
            {
                // hash algorithm is unrecognized or unsupported.
                if (pkiError.IntValue == PkiFailureInfo.BadAlg)
                {
                    // prune the current algorithm away from the list.
                    var prunedAlgorithms = algorithms.Skip(1);

                    // retry the request some other algorithm is possible.
                    if (prunedAlgorithms.Any())
                    {
                        // Example: SHA-1 rejected with BadAlg → retry with SHA-256 alone. If that
                        // is also rejected, the remaining list is empty and the code falls through
                        // to the throw.
                        return GetTimestampToken(pURL, pUserName, pPassword, pDigest, prunedAlgorithms);
                    }
                }

                // Any failure code other than BadAlg, or running out of algorithms, throws with
                // the URL and numeric code.
                throw new Exception("TSA Failure:  '" + pURL + "' Code: " + pkiError.IntValue.ToString());
            }

            TimeStampToken reply = response.TimeStampToken;
            if (reply == null)
            {
                // A response with no failure info but also no token is treated as a failure.
                throw new Exception("TSA Failure: Token is null");
            }

            // DER-encoded token bytes, which TimestampSignature parses back into an ASN.1 object.
            return reply.GetEncoded();
        }
        
        // helper methods for authentication from web timestamp servers
        private static byte[] GetTSAResponse(string pURL, String pUserName, string pPassword, byte[] pRequestBytes)
        {
            // WebRequest.Create only returns an HttpWebRequest for http or https URLs; other
            // schemes make this cast throw.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(pURL);
            request.ContentType = @"application/timestamp-query";
            request.ContentLength = pRequestBytes.Length;
            request.Method = @"POST";
            request.UserAgent = @"PPKHandler";

            // TimestampSignature passes a null user name, so no credentials are attached on that
            // path.
            if (null != pUserName && "" != pPassword)
            {
                CredentialCache myCache = new CredentialCache();
                // Basic credentials are registered for exactly this URL's URI.
                myCache.Add(new Uri(pURL), @"Basic", new NetworkCredential(pUserName, pPassword, pURL));
                request.Credentials = myCache;
            }

            // write stream body
            using (Stream body = request.GetRequestStream())
            {
                // The request stream must be closed before GetResponse sends the request.
                // GetResponse throws WebException on an error status.
                body.Write(pRequestBytes, 0, pRequestBytes.Length);
            }
            WebResponse response = request.GetResponse();

            byte[] data = null;
            // get stream body
            using (response)
            using (Stream output = response.GetResponseStream())
            {
                // Reads 4096-byte chunks until Read returns 0. For example, a 5000-byte reply
                // reads 4096, then 904, then 0.
                byte[] buf = new byte[4096];
                using (MemoryStream ms = new MemoryStream())
                {
                    int bytesRead;
                    do
                    {
                        bytesRead = output.Read(buf, 0, buf.Length);
                        // On the final pass bytesRead is 0, so this write adds nothing.
                        ms.Write(buf, 0, bytesRead);

                    } while (bytesRead != 0);

                    data = ms.ToArray();
                }
            }

            return data;
        }
        #endregion
    }
}
