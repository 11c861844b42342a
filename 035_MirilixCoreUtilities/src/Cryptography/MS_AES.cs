using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Mirilix.Core.Logger;

namespace Mirilix.Core.Utilities.Cryptography
{
    /// <summary>
    /// Performs AES encryption / decryption.  For more information please see https://msdn.microsoft.com/en-us/library/system.security.cryptography.aescryptoserviceprovider(v=vs.110).aspx.
    /// </summary>
    /// <remarks>
    /// Please create a unique, random salt of the same byte length as the key being generated for this class, and if used, the same salt needs to be used.
    /// </remarks>
    public class MS_AES : IMS_AES
    {
        private static readonly byte[] keySalt = System.Text.Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        #region Public Methods

        /// <summary>
        /// Encrypts the specified plain text using AES http://en.wikipedia.org/wiki/Advanced_Encryption_Standard.
        /// </summary>
        /// <param name="plainText">The plain text to be encrypted.</param>
        /// <param name="keyEncryption">The key used to encrypt the plaintext.</param>
        /// <returns>A byte array containing the encrypted data. (NOT BASE64)</returns>
        /// <exception cref="System.ArgumentNullException">
        /// plainText
        /// or
        /// key
        /// </exception>
        public byte[] EncryptAES(byte[] plainText, string keyEncryption)
        {
            if (plainText == null || plainText.Length == 0)
            {
                throw new ArgumentNullException("plainText");
            }
            if (String.IsNullOrEmpty(keyEncryption))
            {
                throw new ArgumentNullException("keyEncryption");
            }

            byte[] encrypted = null;
            AesCryptoServiceProvider aesAlg = null;
            try
            {
                #region [Rfc2898DeriveBytes keyDerivation]	
                var keyDerivation = new Rfc2898DeriveBytes(keyEncryption, MS_AES.keySalt);
                #endregion

                // Create an AesCryptoServiceProvider object with the specified key and IV.
                aesAlg = new AesCryptoServiceProvider();
                aesAlg.Key = keyDerivation.GetBytes(aesAlg.KeySize / 8);
                keyDerivation.Dispose();

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption. 
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    msEncrypt.Write(System.BitConverter.GetBytes(aesAlg.IV.Length), 0, sizeof(int));
                    msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);

                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (BinaryWriter bwEncrypt = new BinaryWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            bwEncrypt.Write(plainText);
                        }
                    }
                    encrypted = msEncrypt.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw new System.Exception("Decryption failed", ex);
            }
            finally
            {
                // Clear the AesCryptoServiceProvider object.
                if (aesAlg != null)
                    aesAlg.Clear();
            }

            // Return the encrypted bytes from the memory stream.
            return encrypted;

        }

        /// <summary>
        /// Decrypts the AES encoded byte array
        /// </summary>
        /// <param name="cipherText">The encypted byte array</param>
        /// <param name="keyEncyptedWith">The key the encypted text was encrypted with</param>
        /// <returns>A byte array that was decryped</returns>
        /// <exception cref="System.ArgumentNullException">
        /// cipherText
        /// or
        /// key
        /// </exception>
        public byte[] DecryptAES(byte[] cipherText, string keyEncyptedWith)
        {
            if (cipherText == null || cipherText.Length == 0)
            {
                throw new ArgumentNullException("cipherText");
            }

            if (String.IsNullOrEmpty(keyEncyptedWith))
            {
                throw new ArgumentNullException("keyEncyptedWith");
            }

            AesCryptoServiceProvider aesAlg = null;
            byte[] plaintext = null;

            try
            {
                #region key		
                var keyDerivation = new Rfc2898DeriveBytes(keyEncyptedWith, MS_AES.keySalt);
                #endregion key

                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    // Create an AesCryptoServiceProvider object with the specified key and IV.
                    aesAlg = new AesCryptoServiceProvider();
                    aesAlg.Key = keyDerivation.GetBytes(aesAlg.KeySize / 8);
                    keyDerivation.Dispose();

                    aesAlg.IV = ReadDecryptionData(msDecrypt);

                    aesAlg.Padding = PaddingMode.PKCS7;

                    // Create a decrytor to perform the stream transform.
                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    plaintext = new byte[msDecrypt.Length];

                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (BinaryReader brDecrypt = new BinaryReader(csDecrypt))
                        {
                            int total = 0;
                            int read;
                            while ((read = brDecrypt.Read(plaintext, total, plaintext.Length - total)) > 0)
                            {
                                total += read;
                            }
                            Array.Resize(ref plaintext, total);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new System.Exception("Decryption failed", ex);
            }
            finally
            {
                // Clear the AesCryptoServiceProvider object.
                if (aesAlg != null)
                    aesAlg.Clear();
            }

            return plaintext;
        }

        #endregion

        #region Private Methods

        private byte[] ReadDecryptionData(Stream s)
        {
            var ivLengthBytes = new byte[sizeof(int)];
            if (s.Read(ivLengthBytes, 0, ivLengthBytes.Length) != ivLengthBytes.Length)
            {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }
            var buffer = new byte[BitConverter.ToInt32(ivLengthBytes, 0)];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new SystemException("Did not read byte array properly");
            }
            return buffer;
        }

        #endregion
    }
}
