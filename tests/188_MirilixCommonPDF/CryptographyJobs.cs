using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DradeZa.Dependencies.Cryptography;
using Mirilix.Common.PDF.Dependencies.Cryptography;
using Xunit;

namespace Mirilix.Tests.CommonPDF
{
    // 188's platform cryptography as the engine asks for it through IBBCryptographyFactory: the AES
    // of a PDF security handler (AESV2/AESV3: CBC, PKCS#7, a 16-byte random IV before the data),
    // the SHA-2 hashes of the revision-6 password check, and the certificates of signatures.
    public class CryptographyJobs
    {
        private readonly IBBCryptographyFactory m_oFactory = new BBCryptographyFactory();

        private static byte[] Run(IBBAes pAes, bool pEncrypt, byte[] pKey, byte[] pIV, byte[] pData)
        {
            var output = new MemoryStream();
            IBBCryptoTransform transform = pEncrypt ? pAes.CreateEncryptor(pKey, pIV) : pAes.CreateDecryptor(pKey, pIV);
            using (IBBCryptoStream stream = new BBCryptographyFactory().CreateBBCryptoStream(output, transform, BBCryptoStreamMode.Write))
            {
                stream.Write(pData, 0, pData.Length);
                stream.FlushFinalBlock();
            }
            return output.ToArray();
        }

        private IBBAes Aes()
        {
            IBBAes aes = m_oFactory.CreateBBAes();
            aes.KeySize = 256;
            aes.Mode = BBCipherMode.CBC;
            aes.Padding = BBPaddingMode.PKCS7;
            return aes;
        }

        [Fact]
        public void APdfStringIsEncryptedAndDecryptedAsAnAesSecurityHandlerDoes()
        {
            byte[] key = m_oFactory.CreateBBSHA256().ComputeHash(Encoding.UTF8.GetBytes("user"));
            var iv = new byte[16];
            m_oFactory.CreateBBRNGCryptoServiceProvider().GetBytes(iv);
            byte[] text = Encoding.ASCII.GetBytes("first note");

            byte[] cipher = Run(Aes(), true, key, iv, text);
            Assert.Equal(16, cipher.Length);

            // What another reader of the file gets from the same key and IV.
            using (var reference = System.Security.Cryptography.Aes.Create())
            using (ICryptoTransform decryptor = reference.CreateDecryptor(key, iv))
            {
                Assert.Equal(text, decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }

            // Read back through a stream in read mode, as the engine reads an encrypted stream.
            var plain = new byte[32];
            int read;
            using (IBBCryptoStream stream = m_oFactory.CreateBBCryptoStream(new MemoryStream(cipher), Aes().CreateDecryptor(key, iv), BBCryptoStreamMode.Read))
            {
                read = stream.Read(plain, 0, plain.Length);
            }
            Assert.Equal(text, plain.Take(read).ToArray());
        }

        [Fact]
        public void AWrongKeyIsRefusedAndTheHashesAndRandomBytesAreTheStandardOnes()
        {
            byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            byte[] wrong = Enumerable.Range(2, 32).Select(i => (byte)i).ToArray();
            byte[] iv = new byte[16];
            byte[] cipher = Run(Aes(), true, key, iv, Encoding.ASCII.GetBytes("a password-protected string"));
            Assert.ThrowsAny<CryptographicException>(() => Run(Aes(), false, wrong, iv, cipher));

            byte[] abc = Encoding.ASCII.GetBytes("abc");
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD",
                BitConverter.ToString(m_oFactory.CreateBBSHA256().ComputeHash(abc)).Replace("-", ""));
            Assert.Equal("CB00753F45A35E8BB5A03D699AC65007272C32AB0EDED1631A8B605A43FF5BED8086072BA1E7CC2358BAECA134C825A7",
                BitConverter.ToString(m_oFactory.CreateBBSHA384().ComputeHash(abc)).Replace("-", ""));
            Assert.StartsWith("DDAF35A193617ABACC417349AE204131",
                BitConverter.ToString(m_oFactory.CreateBBSHA512().ComputeHash(abc)).Replace("-", ""));

            var first = new byte[32];
            var second = new byte[32];
            IBBRNGCryptoServiceProvider rng = m_oFactory.CreateBBRNGCryptoServiceProvider();
            rng.GetBytes(first);
            rng.GetBytes(second);
            Assert.NotEqual(first, second);
        }

        // A self-signed RSA certificate (CN=Test Signer, O=Mirilix, valid until 2046) in DER form.
        private const string SignerCertificate =
                "MIICGTCCAYKgAwIBAgIBBzANBgkqhkiG9w0BAQsFADAoMRQwEgYDVQQDDAtUZXN0IFNpZ25lcjEQMA4GA1UECgwHTWlyaWxp" +
                "eDAeFw0yNjEyMTMxNjM1MjlaFw00NjEyMDgxNjM1MjlaMCgxFDASBgNVBAMMC1Rlc3QgU2lnbmVyMRAwDgYDVQQKDAdNaXJp" +
                "bGl4MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCp/Cj/btJQUOfr8uRO13HoaWOtIy/U0VT9ENmb3ivNk7S4YfCI3UuI" +
                "9iQfbrriso1cWeb6Mw2CTD95dGJUiAgfjBHiXPblzRhoCt54oxDDcMqxsPn10ROxuVDvHYY5I3iKFHjJgQ4NtD3UzTSsHHqd" +
                "YEihvpWSXIWyEhwrozU0BwIDAQABo1MwUTAdBgNVHQ4EFgQUt5kdaMBYBZd1LgNJW1EcsPzP3ngwHwYDVR0jBBgwFoAUt5kd" +
                "aMBYBZd1LgNJW1EcsPzP3ngwDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAAOBgQAoyhc1vxQ1rHsPLD02v+MUMYOs" +
                "llfTJGbfSiZ5EVkalgZSNHK7wtjgdrl6+zoeGfJ3V5uCVl6dAbUZ8D9UFGZwm5IGVR84tFvk8AdMVkUF1Rb4i9mQ0hFnYbPe" +
                "XPtJfYZjKxpGvIkTlLr9vRHlAudMOyoh41OQt3hCbdofg9zFiA==";

        [Fact]
        public void ASigningCertificateIsReadFromItsBytesAndExportedUnchanged()
        {
            byte[] der = Convert.FromBase64String(SignerCertificate);

            IBBX509Certificate2 certificate = m_oFactory.CreateSOLDAZA509Certificate2(der);

            Assert.Contains("CN=Test Signer", certificate.SubjectName);
            Assert.Contains("CN=Test Signer", certificate.IssuerName);
            Assert.Equal(2046, certificate.NotAfter.ToUniversalTime().Year);
            Assert.Equal(BitConverter.ToString(SHA1.Create().ComputeHash(der)).Replace("-", ""), certificate.Thumbprint);
            Assert.Equal(der, certificate.Export(SOLDAZA509ContentType.Cert));

            Assert.ThrowsAny<CryptographicException>(() => m_oFactory.CreateSOLDAZA509Certificate2(new byte[] { 1, 2, 3 }));
        }
    }
}
