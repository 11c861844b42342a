namespace Mirilix.Core.Utilities.Cryptography
{
    /// <summary>
    /// AES encryption asset.
    /// </summary>
    public interface IMS_AES
    {
        /// <summary>
        /// Encrypts a piece of clear text with using an AES symmetric key
        /// </summary>
        /// <param name="plainText">Text to be encrypted</param>
        /// <param name="keyEncryption">Symmetric key to be used for encryption</param>
        /// <returns>bytes representing the cipher text</returns>
        byte[] EncryptAES(byte[] plainText, string keyEncryption);

        /// <summary>
        /// Decrypts a piece of cipher text with an AES symmetric key
        /// </summary>
        /// <param name="cipherText">The text to be decrypted</param>
        /// <param name="keyEncyptedWith">The key used to encrypt the text</param>
        /// <returns>The clear text</returns>
        byte[] DecryptAES(byte[] cipherText, string keyEncyptedWith);
    }
}
