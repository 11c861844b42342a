namespace Mirilix.Core.Utilities.Cryptography
{
    /// <summary>
    /// Describes cipher modes for the cipher
    /// </summary>
    public enum BBCipherMode
    {
        /// <summary>
        /// Values 1 to 5 line up with System.Security.Cryptography.CipherMode, and the padding
        /// values below with PaddingMode. A cast between them keeps its meaning only while that
        /// numbering holds.
        /// </summary>
        CBC = 1,
        
        ECB = 2,
        
        OFB = 3,
        
        CFB = 4,
        
        CTS = 5
    }

    /// <summary>
    /// Describes padding modes for the cipher
    /// </summary>
    public enum BBPaddingMode
    {
        /// <summary>
        /// No padding
        /// </summary>
        None = 1,
        
        /// <summary>
        /// PKCS #7 padding
        /// </summary>
        PKCS7 = 2,
        
        /// <summary>
        /// Padd with all zeroes
        /// </summary>
        Zeros = 3,
        
        /// <summary>
        /// ANSI X923 padding
        /// </summary>
        ANSIX923 = 4,
        
        /// <summary>
        /// ISO10126 padding
        /// </summary>
        ISO10126 = 5,
    }

    /// <summary>
    /// rgbKey must match KeySize, e.g. 32 bytes for 256 bits. Decrypting needs the same key, IV,
    /// mode and padding that were used to encrypt.
    /// </summary>
    public interface IBBAes
    {
        int KeySize { get; set; }
        BBCipherMode Mode { get; set; }
        BBPaddingMode Padding { get; set; }
        IBBCryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV);
        IBBCryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV);
    }
}
