/*
 * Encrypts and decrypts byte arrays with AES under a key that PBKDF2 (Rfc2898DeriveBytes) derives
 * from a password string and a fixed class-wide salt. EncryptAES emits a self-describing blob made
 * of a 4-byte IV length, the IV, then the ciphertext. DecryptAES reads that header back through
 * ReadDecryptionData before decrypting the rest. Both methods reject null or empty input with
 * ArgumentNullException and wrap any later failure in a plain Exception that carries the inner
 * error.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Mirilix.Core.Registration.Cryptography
{
  public class MS_AES : IMS_AES
  {
    /// <summary>
    /// Both methods use this salt, so a blob only decrypts with the same password and the same
    /// salt.
    /// </summary>
    private static readonly byte[] keySalt = Encoding.ASCII.GetBytes("KEY_SALT_PLACEHOLDER");

    public byte[] EncryptAES(byte[] plainText, string keyEncryption)
    {
      if (plainText == null || plainText.Length == 0)
      {
        throw new ArgumentNullException("plainText");
      }
      if (string.IsNullOrEmpty(keyEncryption))
      {
        throw new ArgumentNullException("keyEncryption");
      }
      byte[] encrypted = null;
      AesCryptoServiceProvider aesAlg = null;
      try
      {

        Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(keyEncryption, keySalt);
        aesAlg = new AesCryptoServiceProvider();
        // KeySize is the provider default, so the derived key length follows it; at 256 bits this
        // asks PBKDF2 for 32 bytes.
        aesAlg.Key = keyGenerator.GetBytes(aesAlg.KeySize / 8);
        // The IV is the one the provider generated for this instance, so each call produces a
        // different IV.
        ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
        using (var stream = new MemoryStream())
        {
          // Header layout, with a 16-byte IV as an example: 4 length bytes plus 16 IV bytes make a
          // 20-byte prefix, and a 5-byte input padded to one 16-byte block gives 36 bytes in all.
          stream.Write(BitConverter.GetBytes(aesAlg.IV.Length), 0, 4);

          stream.Write(aesAlg.IV, 0, aesAlg.IV.Length);
          using (var csEncrypt = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
          using (var swEncrypt = new BinaryWriter(csEncrypt))
          {
            //Write all data to the stream.
            swEncrypt.Write(plainText);
          }
          // This is read after the CryptoStream is disposed, because disposing flushes the final
          // padded block into the MemoryStream.
          encrypted = stream.ToArray();
        }
      }
      catch (Exception e)
      {
        throw new Exception("Decryption failed", e);
      }
      finally
      {
        if (aesAlg != null)
        {
          aesAlg.Clear();
        }
      }
      return encrypted;
    }

    public byte[] DecryptAES(byte[] cipherText, string keyEncryptedWith)
    {
      if (cipherText == null || cipherText.Length == 0)
      {
        throw new ArgumentNullException("cipherText");
      }
      if (string.IsNullOrEmpty(keyEncryptedWith))
      {
        throw new ArgumentNullException("keyEncyptedWith");
      }

      AesCryptoServiceProvider aesAlg = null;
      byte[] plaintext = null;

      try
      {
        Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(keyEncryptedWith, keySalt);
        using (var stream = new MemoryStream(cipherText))
        {
          aesAlg = new AesCryptoServiceProvider();
          aesAlg.Key = keyGenerator.GetBytes(aesAlg.KeySize / 8);
          // Consumes the length prefix and IV, which leaves the stream positioned at the
          // ciphertext that the CryptoStream then reads.
          aesAlg.IV = ReadDecryptionData(stream);
          aesAlg.Padding = PaddingMode.None;
          ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
          plaintext = new byte[stream.Length];
          using (var csDecrypt = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
          using (var srDecrypt = new BinaryReader(csDecrypt))
          {
            // Read the decrypted byte to the plaintext.
            srDecrypt.Read(plaintext, 0, plaintext.Length);
          }
        }
      }
      catch (Exception e)
      {
        throw new Exception("Decryption failed", e);
      }
      finally
      {
        if (aesAlg != null)
        {
          aesAlg.Clear();
        }
      }
      return plaintext;
    }

    private byte[] ReadDecryptionData(Stream s)
    {
      byte[] sizeBytes = new byte[4];

      if (s.Read(sizeBytes, 0, sizeBytes.Length) != sizeBytes.Length)
      {
        throw new SystemException("Stream did not contain properly formatted byte array");
      }

      // The length comes from the first four bytes in machine byte order, matching BitConverter in
      // EncryptAES; a negative value makes the allocation throw.
      byte[] buffer = new byte[BitConverter.ToInt32(sizeBytes, 0)];

      if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
      {
        throw new SystemException("Did not read byte array properly");
      }

      return buffer;
    }
  }
}
