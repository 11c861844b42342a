namespace Mirilix.Core.Registration.Cryptography
{
    /// <summary>
    /// AES encryption of license bytes keyed by a password string; decryption needs the same
    /// password that was used to encrypt.
    /// </summary>
    public interface IMS_AES
    {
        /// <summary>
        /// Encrypts the specified plain text using a defined initialization vector and key password using AES (Rijndael)
        /// </summary>
        /// <param name="plainText">The text to be encrypted.</param>
        /// <param name="keyEncryption">The password used to generate the key using a SHA-1 hash.</param>
        byte[] EncryptAES ( byte[] plainText, string keyEncryption );

        /// <summary>
        /// Decrypts the specified cipher text using a defined initialization vector and key password using AES (Rijndael)
        /// </summary>
        /// <param name="cipherText">The text to be decrypted.</param>
        /// <param name="keyEncryptedWith">The password used to decrypt; the same as which data is encrypted.</param>
        byte [] DecryptAES ( byte[] cipherText, string keyEncryptedWith );
    }
}
