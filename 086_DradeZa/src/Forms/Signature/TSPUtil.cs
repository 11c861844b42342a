/*
 * Adds timestamp tokens to CMS signatures and checks them later, using BouncyCastle for the ASN.1
 * and CMS work and .NET for hashing and chain building. TimestampSignature hashes each signer's
 * signature bytes and sends the hash through GetTimestampToken and GetTSAResponse as an HTTP POST
 * to a timestamp server. It then stores the returned token as that signer's unsigned attribute.
 * ValidateTimeStamp goes the other way: it finds that attribute, rehashes the same signature bytes
 * with the token's imprint algorithm, verifies the token against its signing certificate and
 * builds that certificate's chain. TryExtractTSAUrl reads a server URL from a certificate
 * extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace DradeZa.Forms.Signature
{
    public class TSPUtil
    {
        /// <summary>
        /// Pairs the OID string sent in a timestamp request with the hash used to build that
        /// request's imprint, so the two cannot drift apart.
        /// </summary>
        private struct HashAlgorithmWithOid
        {
            public string Oid;
            public HashAlgorithm Algorithm;
        }
        /// <summary>
        /// OID of the certificate extension that TryExtractTSAUrl looks up in the certificate's
        /// extension collection.
        /// </summary>
        private const string ID_TSA = "1.2.840.113583.1.1.9.1";
        /// <summary>
        /// Key of the unsigned signer attribute that carries the timestamp token;
        /// TimestampSignature writes it and ValidateTimeStamp searches for it.
        /// </summary>
        private const string ID_TIME_STAMP_TOKEN = "1.2.840.113549.1.9.16.2.14";

        /// <summary>
        /// Returns false with pURL null when the certificate lacks the extension; otherwise the
        /// extension value must parse as described below, or the casts and indexing fail.
        /// </summary>
        public static bool TryExtractTSAUrl(X509Certificate2 pCert, out string pURL)
        {
            pURL = null;

            X509Extension TSATimmeSTampsExt = pCert.Extensions[ID_TSA];

            if (TSATimmeSTampsExt == null)
            {
                return false;
            }
            else
            {
                // The extension value is read as a DER sequence whose second element is a tagged
                // object wrapping an octet string; those octets are the URL text.
                using (MemoryStream memStream = new MemoryStream(TSATimmeSTampsExt.RawData))
                {
                    Asn1InputStream ais = new Asn1InputStream(memStream);
                    Asn1Sequence topLevel = ais.ReadObject() as DerSequence;
                    Asn1TaggedObject obj = topLevel[1] as DerTaggedObject;
                    Asn1OctetString Oct = obj.GetObject() as DerOctetString;
                    byte[] OctBytes = Oct.GetOctets();
                    // ISO-8859-1 maps each byte to one character, so every octet becomes exactly
                    // one character of the URL.
                    Encoding asciiEncoding = Encoding.GetEncoding("ISO-8859-1");
                    pURL = asciiEncoding.GetString(OctBytes);
                    return true;
                }
            }

        }

        /// <summary>
        /// Returns the re-encoded signed data with each signer carrying a token; an unreachable
        /// server or a server failure throws from GetTimestampToken and no partial result is
        /// returned.
        /// </summary>
        public static byte[] TimestampSignature(byte[] pSignature, string pTSPUrl)
        {
            CmsSignedData CSD = new CmsSignedData(pSignature);

            // Tried in order: SHA-1 first, and SHA-256 only if the server rejects the algorithm.
            List<HashAlgorithmWithOid> tsaAlgorithms = new List<HashAlgorithmWithOid>
            {
                new HashAlgorithmWithOid{Oid = "1.3.14.3.2.26", Algorithm = new SHA1CryptoServiceProvider()},
                new HashAlgorithmWithOid{Oid = "2.16.840.1.101.3.4.2.1", Algorithm = new SHA256CryptoServiceProvider()}
            };

            List<SignerInformation> signerInfos = new List<SignerInformation>();

            foreach (SignerInformation SI in CSD.GetSignerInfos().GetSigners())
            {
                // The token covers the signer's signature value, not the signed content, and
                // ValidateTimeStamp rehashes exactly these bytes.
                byte[] tsdigest = SI.GetSignature();
                byte[] tsptoken = GetTimestampToken(pTSPUrl, null, null, tsdigest, tsaAlgorithms);

                // The new table holds only the token attribute, so it takes the place of whatever
                // unsigned attributes the signer had.
                Dictionary<DerObjectIdentifier, object> table = new Dictionary<DerObjectIdentifier, object>();
                DerSet TSPtokenDerSet = new DerSet(new Asn1InputStream(tsptoken).ReadObject());
                table.Add(new DerObjectIdentifier(ID_TIME_STAMP_TOKEN), new Org.BouncyCastle.Asn1.Cms.Attribute(new DerObjectIdentifier(ID_TIME_STAMP_TOKEN), TSPtokenDerSet));
                AttributeTable att = new AttributeTable(table);
                signerInfos.Add(SignerInformation.ReplaceUnsignedAttributes(SI, att));
            }

            SignerInformationStore signerStore = new SignerInformationStore(signerInfos);
            return CmsSignedData.ReplaceSigners(CSD, signerStore).GetEncoded();
        }

        /// <summary>
        /// Returns true with pTimeStamp null when no signer has a token, because there is nothing
        /// to check. Otherwise only the first BouncyCastle signer that has a token is checked, and
        /// the result is true only when its status ends as Valid.
        /// </summary>
        public static bool ValidateTimeStamp(SignedCms pSignedCms, byte[] pSignature, out SignatureTimeStamp pTimeStamp)
        {
            pTimeStamp = null;
            bool isTime = false;

            // The break only leaves the inner attribute loop; the outer loop keeps scanning
            // signers, which does not change the result.
            SignerInfoEnumerator signerInfosE = pSignedCms.SignerInfos.GetEnumerator();
            while (signerInfosE.MoveNext())
            {
                CryptographicAttributeObjectEnumerator att = signerInfosE.Current.UnsignedAttributes.GetEnumerator();
                while (att.MoveNext())
                {
                    if (att.Current.Oid.Value == ID_TIME_STAMP_TOKEN)
                    {
                        isTime = true;
                        break;
                    }
                }
            }

            if (!isTime)
            {
                return true;
            }

            // The same signature is parsed a second time with BouncyCastle, which gives access to
            // the token's inner CMS structure.
            CmsSignedData CSD2 = new CmsSignedData(pSignature);

            foreach (SignerInformation SI in CSD2.GetSignerInfos().GetSigners())
            {
                X509Chain x509chain = null;
                byte[] signedHash = SI.GetSignature();
                Org.BouncyCastle.Asn1.Cms.Attribute attr = SI.UnsignedAttributes == null ? null : SI.UnsignedAttributes[new DerObjectIdentifier(ID_TIME_STAMP_TOKEN)];
                if (attr != null)
                {
                    // Only the first value of the attribute is used as the token.
                    TimeStampToken token = new TimeStampToken(new CmsSignedData(attr.AttrValues[0].GetDerEncoded()));

                    HashAlgorithm algo = null;
                    // Only the two algorithms that GetTimestampToken can request are accepted; any
                    // other imprint algorithm makes the check fail with pTimeStamp left null.
                    switch (token.TimeStampInfo.MessageImprintAlgOid)
                    {
                        case "1.3.14.3.2.26":
                            algo = new SHA1CryptoServiceProvider();
                            break;
                        case "2.16.840.1.101.3.4.2.1":
                            algo = new SHA256CryptoServiceProvider();
                            break;
                    }
                    if (algo == null)
                    {
                        return false;
                    }

                    // Recomputes what GetTimestampToken sent. If the signature bytes are S and the
                    // token says SHA-256, the check compares SHA256(S) with the token's imprint; a
                    // single changed byte in S gives Invalid.
                    byte[] tokenHash = algo.ComputeHash(signedHash);
                    byte[] timeStampHash = token.TimeStampInfo.GetMessageImprintDigest();
                    DigitalSignature.TimeStampStatus status;

                    if (tokenHash.SequenceEqual(timeStampHash))
                    {
                        status = DigitalSignature.TimeStampStatus.Valid;
                    }
                    else
                    {
                        status = DigitalSignature.TimeStampStatus.Invalid;
                    }

                    IStore<X509Certificate> store = token.GetCertificates();
                    var allIn = store.EnumerateMatches(new BouncyCastleSelectAll()).OfType<X509Certificate>();
                    // The signing certificate must be embedded in the token, which holds because
                    // requests set SetCertReq(true); without it the method returns false.
                    var cert = store.EnumerateMatches(token.SignerID).OfType<X509Certificate>().FirstOrDefault();
                    if (cert == null)
                    {
                        return false;
                    }
                    byte[] certAsBytes = cert.GetEncoded();

                    if (status == DigitalSignature.TimeStampStatus.Valid)
                    {
                        try
                        {
                            // Checks the token's own signature and attributes against its signing
                            // certificate; a failure downgrades the status to Invalid instead of
                            // throwing.
                            token.Validate(cert);
                        }
                        catch (TspException)
                        {
                            status = DigitalSignature.TimeStampStatus.Invalid;
                        }
                    }

                    if (status == DigitalSignature.TimeStampStatus.Valid)
                    {
                        try
                        {
                            x509chain = new X509Chain();
                            // Revocation is checked online for every chain element, and expiry is
                            // ignored so that a certificate that has since expired can still
                            // anchor a past timestamp.
                            x509chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                            x509chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                            x509chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid;

                            // Every other certificate in the token is offered as a possible
                            // intermediate; the signer certificate itself is left out.
                            foreach (var it in allIn.Except(new[] { cert }).Select(c => new X509Certificate2(c.GetEncoded())))
                            {
                                x509chain.ChainPolicy.ExtraStore.Add(it);
                            }

                            var netCert = new X509Certificate2(certAsBytes);
                            if (!x509chain.Build(netCert))
                            {
                                status = DigitalSignature.TimeStampStatus.NotTrusted;
                            }
                        }
                        catch
                        {
                            status = DigitalSignature.TimeStampStatus.NotTrusted;
                        }
                    }

                    // The out value is filled for Valid, Invalid and NotTrusted alike; x509chain
                    // is null when the chain was never built.
                    var appCert = new X509Certificate2(certAsBytes);
                    pTimeStamp = new SignatureTimeStamp(status, token.TimeStampInfo.GenTime, appCert, x509chain);
                    return status == DigitalSignature.TimeStampStatus.Valid;
                }
            }
            // Reached when SignedCms listed a token but BouncyCastle found none on any signer.
            return false;
        }

        #region Helper Methods
        /// <summary>
        /// Uses the first algorithm in the sequence and on an algorithm rejection recurses with the
        /// rest, so with the list above SHA-1 is tried first and then SHA-256. When none remain, or
        /// on any other failure code, it throws.
        /// </summary>
        private static byte[] GetTimestampToken(string pURL, string pUserName, string pPassword, byte[] pDigest, IEnumerable<HashAlgorithmWithOid> algorithms)
        {
            var algorithm = algorithms.First();
            TimeStampRequestGenerator requestGenerator = new TimeStampRequestGenerator();
            requestGenerator.SetCertReq(true);
            // The clock ticks give each request a nonce that differs between calls, and the server
            // must echo it back.
            BigInteger requestNonce = BigInteger.ValueOf(DateTime.Now.Ticks);
            byte[] hashedData = algorithm.Algorithm.ComputeHash(pDigest);
            var request = requestGenerator.Generate(algorithm.Oid, hashedData, requestNonce);
            TimeStampResponse response = new TimeStampResponse(GetTSAResponse(pURL, pUserName, pPassword, request.GetEncoded()));
            // Checks the response against this request, including the nonce and imprint, before
            // the failure info is read.
            response.Validate(request);
            PkiFailureInfo failure = response.GetFailInfo();
            if (failure != null)
            {
                if (failure.IntValue == 128)
                {
                    // this is BadAlg that sometimes needs to be requested as SHA256 instead of SHA1
                    algorithms = algorithms.Skip(1);
                    if (algorithms.Any())
                        return GetTimestampToken(pURL, pUserName, pPassword, pDigest, algorithms);
                }

                throw new Exception("TSA Failure:  '" + pURL + "' Code: " + failure.IntValue.ToString());
            }
            TimeStampToken token = response.TimeStampToken;
            if (token == null)
            {
                throw new Exception("TSA Failure: Token is null");
            }

            return token.GetEncoded();
        }

        private static byte[] GetTSAResponse(string pURL, string pUserName, string pPassword, byte[] pRequestBytes)
        {
            // Sends the DER request as the body of a POST and returns the raw response body, which
            // the caller parses as a timestamp response.
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(pURL);
            webRequest.ContentType = "application/timestamp-query";
            webRequest.ContentLength = pRequestBytes.Length;
            webRequest.Method = "POST";
            webRequest.UserAgent = "PPKHandler";
            // Basic credentials are attached only when a user name is given; GetTimestampToken
            // always passes null here.
            if (pUserName != null && pPassword != "")
            {
                CredentialCache myCache = new CredentialCache();
                myCache.Add(new Uri(pURL), "Basic", new NetworkCredential(pUserName, pPassword, pURL));
                webRequest.Credentials = myCache;
            }

            using (Stream stream = webRequest.GetRequestStream())
            {
                stream.Write(pRequestBytes, 0, pRequestBytes.Length);
            }

            WebResponse tspResponse = webRequest.GetResponse(); ;
            byte[] tspResponseBytes = null;
            using (tspResponse)
            using (Stream responseStream = tspResponse.GetResponseStream())
            {
                byte[] inBuffer = new byte[4096];

                using (MemoryStream temp = new MemoryStream())
                {
                    int l = 0;
                    // Copies the body in 4096-byte chunks until Read returns 0, because the
                    // response length is not known in advance.
                    do
                    {
                        l = responseStream.Read(inBuffer, 0, inBuffer.Length);
                        temp.Write(inBuffer, 0, l);
                    } while (l != 0);

                    tspResponseBytes = temp.ToArray();
                }
            }

            return tspResponseBytes;
        }

        /// <summary>
        /// A selector that accepts every certificate, used to list all certificates in a token's
        /// store; it holds no state, so Clone returns a fresh instance.
        /// </summary>
        private class BouncyCastleSelectAll : ISelector<X509Certificate>
        {
            public object Clone()
            {
                return new BouncyCastleSelectAll();
            }

            public bool Match(X509Certificate obj)
            {
                return true;
            }
        }
        #endregion
    }
}
