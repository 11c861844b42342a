namespace Mirilix.Core.Utilities.Cryptography
{
    /// <summary>
    /// Describes the access mode of a crypto stream.
    /// </summary>
    public enum BBCryptoStreamMode
    {
        /// <summary>
        /// Read access to the stream.
        /// </summary>
        Read = 0,

        /// <summary>
        /// Write access to the stream.
        /// </summary>
        Write = 1
    }
}
