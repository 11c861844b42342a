/*
 * Keeps a public key cached in a local file, encrypted with AES, and reads it back.
 * UpdatePublicKeyCacheAsync downloads the key text over HTTP, makes a fresh IV, encrypts the text
 * with EncryptPublicKey, then writes the IV as the first line and the Base64 ciphertext after it.
 * TryGetPublicKey reads those two parts back and hands them to DecryptPublicKey. Both crypto
 * methods build the AES key from the same resource string, so a file only reads back while that
 * string is unchanged. Reads report failure by returning false, while updates log the error and
 * rethrow it.
 */
using Mirilix.Core.Entitlement.Properties;
using Mirilix.Core.Logger;
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Mirilix.Core.Entitlement
{
    public class EntitlementJwtPublicKeyCache : IEntitlementJwtPublicKeyCache
    {
        protected readonly ILogger _logger;

        private readonly string _filePath = string.Empty;

        private string _publicKey = string.Empty;

        /// <summary>
        /// Rejects a blank path or a null logger up front, so the other methods use both without
        /// checks; the file itself need not exist yet.
        /// </summary>
        public EntitlementJwtPublicKeyCache(string filePath, ILogger logger)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("File path cannot be null or empty.", nameof(filePath));
            }
            else if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger), "Logger cannot be null.");
            }

            _filePath = filePath;
            _logger = logger;
        }

        public bool TryGetPublicKey(out string publicKey)
        {
            try
            {
                // A missing file is the expected state before the first update, so it counts as a
                // miss and is not logged.
                if (!File.Exists(_filePath))
                {
                    publicKey = string.Empty;
                    return false;
                }

                string iv = string.Empty;
                string content = string.Empty;
                using (StreamReader streamReader = new StreamReader(_filePath, Encoding.UTF8))
                {
                    // The first line is the IV as UpdatePublicKeyCacheAsync wrote it; ReadLine
                    // drops the line break that WriteLine added, and ReadToEnd takes the Base64
                    // body after it.
                    iv = streamReader.ReadLine();
                    content = streamReader.ReadToEnd();
                }

                // A wrong key, a damaged IV line or non-Base64 content throws inside
                // DecryptPublicKey and falls to the catch below, so callers get false and an empty
                // key.
                publicKey = DecryptPublicKey(iv, content);
                if (string.IsNullOrWhiteSpace(publicKey))
                {
                    publicKey = string.Empty;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                _logger.Err(nameof(EntitlementJwtPublicKeyCache), "An unexpected error occurred while reading the public key.", e);

                publicKey = string.Empty;
                return false;
            }
        }

        public async Task UpdatePublicKeyCacheAsync(string publicKeyEndpoint)
        {
            try
            {
                // A blank endpoint returns at once, leaving the existing cache file untouched and
                // raising nothing.
                if (string.IsNullOrWhiteSpace(publicKeyEndpoint))
                {
                    return;
                }

                // The download runs before any file work, so a failed request leaves the
                // previously cached file in place.
                string publicKey = await FetchPublicKeyAsync(publicKeyEndpoint);

                string directory = Path.GetDirectoryName(_filePath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // The first 16 hex digits of a new GUID give 16 UTF-8 bytes, which is the 16-byte
                // IV that AES-CBC needs; a new IV on each write means the same key text encrypts
                // differently every time.
                string iv = Guid.NewGuid().ToString("N").Substring(0, 16);
                string encryptedContent = EncryptPublicKey(iv, publicKey);

                using (StreamWriter streamWriter = new StreamWriter(_filePath, false, Encoding.UTF8))
                {
                    streamWriter.WriteLine(iv);
                    streamWriter.Write(encryptedContent);
                }
            }
            catch (Exception e)
            {
                string errorMessage = "An unexpected error occurred while updating the public key.";

                _logger.Err(nameof(EntitlementJwtPublicKeyCache), errorMessage, e);
                // Unlike TryGetPublicKey, failures here propagate after logging, wrapped in a
                // plain Exception that keeps the original as InnerException.
                throw new Exception(errorMessage, e);
            }
        }

        private async Task<string> FetchPublicKeyAsync(string publicKeyEndpoint)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                string url = publicKeyEndpoint;
                var response = await httpClient.GetAsync(url);

                // A non-success status throws HttpRequestException, which
                // UpdatePublicKeyCacheAsync logs and wraps; on success the whole response body is
                // taken as the key.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        private string EncryptPublicKey(string iv, string data)
        {
            using (Aes aesAlgorithm = Aes.Create())
            {
                // The UTF-8 bytes of the resource string become the AES key, so their length must
                // be a valid AES key size or this setter throws; DecryptPublicKey derives the key
                // the same way and must stay in step.
                aesAlgorithm.Key = Encoding.UTF8.GetBytes(EntitlementResources.entitlement_publickey_key);
                aesAlgorithm.IV = Encoding.UTF8.GetBytes(iv);
                aesAlgorithm.Mode = CipherMode.CBC;
                aesAlgorithm.Padding = PaddingMode.PKCS7;

                ICryptoTransform encryptor = aesAlgorithm.CreateEncryptor(aesAlgorithm.Key, aesAlgorithm.IV);
                byte[] encrypted;

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Disposing the CryptoStream at the end of this block flushes the final
                    // PKCS7-padded block, which is why ToArray is read only after it closes.
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        byte[] plainBytes = Encoding.UTF8.GetBytes(data);
                        cryptoStream.Write(plainBytes, 0, plainBytes.Length);
                    }
                    encrypted = memoryStream.ToArray();
                }

                return Convert.ToBase64String(encrypted);
            }
        }

        private string DecryptPublicKey(string iv, string encryptedData)
        {
            using (Aes aesAlgorithm = Aes.Create())
            {
                aesAlgorithm.Key = Encoding.UTF8.GetBytes(EntitlementResources.entitlement_publickey_key);
                aesAlgorithm.IV = Encoding.UTF8.GetBytes(iv);
                aesAlgorithm.Mode = CipherMode.CBC;
                aesAlgorithm.Padding = PaddingMode.PKCS7;

                ICryptoTransform decryptor = aesAlgorithm.CreateDecryptor(aesAlgorithm.Key, aesAlgorithm.IV);
                byte[] decryptedBytes;

                // Reverses EncryptPublicKey: Base64 text back to ciphertext bytes, decrypted while
                // read; padding is checked on the last block, and a mismatch throws
                // CryptographicException.
                using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(encryptedData)))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader streamReader = new StreamReader(cryptoStream))
                        {
                            decryptedBytes = Encoding.UTF8.GetBytes(streamReader.ReadToEnd());
                        }
                    }
                }

                return Encoding.UTF8.GetString(decryptedBytes);
            }
        }
    }
}
