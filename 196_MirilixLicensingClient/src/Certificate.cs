/*
 * Loads a PKCS#12 store from a resource embedded in the assembly, takes its certificate and
 * private key, and uses them to build a signed JWT. CreateJwtToken works out its time values from
 * UnixEpoch and puts the certificate's SHA-1 thumbprint into the header as x5t. It then signs the
 * "header.payload" text through SignData with SHA-256 RSA. Encode turns each segment into unpadded
 * base64url. Callers load the store first and pass the results of GetCertificate and
 * GetAsymetericKey in.
 */
using System;
using System.IO;
using System.Globalization;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Crypto.Digests;
using Newtonsoft.Json;
using System.Reflection;
using System.Text;

namespace Mirilix.Licensing.Client
{
    class Certificate
    {
        public static string Encode(byte[] arg) {
            // Base64 padding only appears at the end, so keeping the text before the first '='
            // strips it, and then '+' and '/' become '-' and '_'. For example, bytes FB FF encode
            // to "+/8=", which becomes "-_8".
            return Convert.ToBase64String(arg).Split('=')[0].Replace('+', '-').Replace('/', '_');
        }

        public static Pkcs12Store Load(string resourceName, string password)
        {
            // This stream contains the PFX file embedded as a resource in this assembly
            using (Stream stream = typeof(Certificate).GetTypeInfo().Assembly.GetManifestResourceStream(resourceName))
            {
                // GetManifestResourceStream returns null for an unknown resource name, so that
                // case is reported as an ArgumentException.
                if (stream == null)
                {
                    throw new ArgumentException("resource:" + resourceName + " not found");
                }
                return new Pkcs12Store(stream, password.ToCharArray());
            }
        }

        public static X509Certificate GetCertificate(Pkcs12Store pkcs12Store)
        {
            // The loop returns on its first pass, so this gives the certificate of the first alias
            // in enumeration order, or null if the store has no aliases.
            foreach (object alias in pkcs12Store.Aliases)
            {
                return pkcs12Store.GetCertificate((string) alias).Certificate;
            }

            return null;
        }

        public static ICipherParameters GetAsymetericKey(Pkcs12Store pkcs12Store)
        {
            // Certificate-only entries are skipped, and the key of the first key entry is
            // returned.
            foreach (string alias in pkcs12Store.Aliases)
            {
                if (pkcs12Store.IsKeyEntry(alias))
                {
                    return pkcs12Store.GetKey(alias).Key;
                }
            }

            return null;
        }

        public static byte[] GetThumbprint(X509Certificate cert)
        {
            if (cert == null)
            {
                return null;
            }

            // SHA-1 over the DER encoding gives the 20-byte thumbprint.
            byte[] encodedCert = cert.GetEncoded();
            Sha1Digest dig = new Sha1Digest();
            byte[] digest = new byte[dig.GetDigestSize()];
            dig.BlockUpdate(encodedCert, 0, encodedCert.Length);
            dig.DoFinal(digest, 0);

            return digest;
        }

        public static readonly System.DateTime UnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);

        public static string CreateJwtToken(string audience, string issuer, X509Certificate certificate, ICipherParameters cipherParameters)
        {
            string header_iss = issuer;
            string claims_iss = issuer;
            string claims_aud = audience;
            string claims_jti = Guid.NewGuid().ToString();
            // Seconds since the epoch are truncated to int. The exp value is 55 minutes later,
            // which is 3300 seconds more.
            string claims_iat = ((int)(System.DateTime.UtcNow - UnixEpoch).TotalSeconds).ToString(CultureInfo.InvariantCulture);
            string claims_exp = ((int)(System.DateTime.UtcNow.AddMinutes(55) - UnixEpoch).TotalSeconds).ToString(CultureInfo.InvariantCulture);
            string claims_nbf = ((int)(System.DateTime.UtcNow - UnixEpoch).TotalSeconds).ToString(CultureInfo.InvariantCulture);

            var thumbprint = GetThumbprint(certificate);
            string encodedXT = Certificate.Encode(thumbprint);

            string header = Newtonsoft.Json.JsonConvert.SerializeObject(new {typ="JWT", alg="RS256", x5t=encodedXT});
            string headerenc = Encode(Encoding.UTF8.GetBytes(header));
            string payload = Newtonsoft.Json.JsonConvert.SerializeObject(new {iss=header_iss, aud=claims_iss, jti=claims_aud, iat=claims_jti, exp=claims_iat, nbf=claims_exp, claims_nbf});
            string payloadenc = Encode(Encoding.UTF8.GetBytes(payload));

            // The signature covers the two encoded segments joined by a dot, not the raw JSON.
            string signature = Encode(SignData(headerenc + "." + payloadenc, cipherParameters));

            return headerenc + "." + payloadenc + "." + signature;
        }

        public static byte[] SignData(string message, ICipherParameters privKey)
        {
            byte[] msg = Encoding.UTF8.GetBytes(message);
            // SHA-256withRSA is PKCS#1 v1.5 signing, which matches the RS256 named in the header.
            // Init(true) sets the signer up for signing, so privKey must be an RSA private key.
            ISigner sig = SignerUtilities.GetSigner("SHA-256withRSA");
            sig.Init(true, privKey);
            sig.BlockUpdate(msg, 0, msg.Length);
            byte[] signature = sig.GenerateSignature();

            return signature;
        }
    }
}
