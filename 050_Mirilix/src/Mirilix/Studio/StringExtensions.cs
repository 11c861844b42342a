/*
 * Encrypts and decrypts strings with RijndaelManaged at its default 256-bit key and 128-bit block.
 * The key and IV are derived from a passphrase through Rfc2898DeriveBytes with a fixed salt.
 * Encrypt converts the UTF-16 bytes of the string to Base64 ciphertext, and Decrypt reverses this,
 * so both calls need the same passphrase.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Mirilix.Studio
{
    public static class StringExtensions
    {
        /// <summary>
        /// Eight bytes is the smallest salt Rfc2898DeriveBytes accepts. Changing these bytes
        /// changes every derived key, and existing ciphertext would then no longer decrypt.
        /// </summary>
        private static readonly byte[] SaltBytes = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
       
        public static string Encrypt(this string pString, string pKey)
        {
            string result;
            using (var memory = new MemoryStream())
            using (var rij = new RijndaelManaged())
            {
                // The key and IV are taken one after the other from the same derived stream: the
                // first 32 bytes form the key and the next 16 the IV. Decrypt must keep this
                // order, or it gets a different key and IV.
                var key = new Rfc2898DeriveBytes(pKey, SaltBytes);
                rij.Key = key.GetBytes(rij.KeySize / 8);
                rij.IV = key.GetBytes(rij.BlockSize / 8);
                using (var cs = new CryptoStream(memory, rij.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // A null input throws here.
                    var bytes = Encoding.Unicode.GetBytes(pString);
                    cs.Write(bytes, 0, bytes.Length);
                    cs.FlushFinalBlock();
                    // The memory is read only after FlushFinalBlock, so the padded final block is
                    // included in the output.
                    result = Convert.ToBase64String(memory.ToArray());
                }
            }
            return result;
        }

        public static string Decrypt(this string pString, string pKey)
        {
            string result;
            using (var memory = new MemoryStream())
            using (var rij = new RijndaelManaged())
            {
                var key = new Rfc2898DeriveBytes(pKey, SaltBytes);
                rij.Key = key.GetBytes(rij.KeySize / 8);
                rij.IV = key.GetBytes(rij.BlockSize / 8);

                using (var cs = new CryptoStream(memory, rij.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    // Invalid Base64 throws a FormatException here. A wrong passphrase usually
                    // fails at FlushFinalBlock when the padding check fails.
                    var bytes = Convert.FromBase64String(pString);
                    cs.Write(bytes, 0, bytes.Length);
                    cs.FlushFinalBlock();
                    // new char[1] holds a single null character, so TrimEnd removes any trailing
                    // '\0' characters from the decrypted text.
                    result = Encoding.Unicode.GetString(memory.ToArray()).TrimEnd(new char[1]);
                }
            }
            return result;
        }
    }
}
