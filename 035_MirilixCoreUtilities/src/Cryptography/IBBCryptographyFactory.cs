using System.IO;
using DradeZa.Dependencies.Cryptography;

namespace Mirilix.Core.Utilities.Cryptography
{
    /// <summary>
    /// Creates the crypto objects behind these interfaces, so callers do not depend on the
    /// framework types directly.
    /// </summary>
    public interface IBBCryptographyFactory
    {
        /// <summary>
        /// Creates an AES object.
        /// </summary>
        /// <returns></returns>
        IBBAes CreateBBAes();

        /// <summary>
        /// Each call returns a separate hasher. Sharing one across threads needs outside locking.
        /// </summary>
        IBBSHA256 CreateBBSHA256();

        IBBSHA384 CreateBBSHA384();

        IBBSHA512 CreateBBSHA512();

        IBBX509Certificate2 CreateSOLDAZA509Certificate2();

        /// <summary>
        /// rawData holds the encoded certificate bytes. The parameterless overload gives an empty
        /// certificate.
        /// </summary>
        IBBX509Certificate2 CreateSOLDAZA509Certificate2(byte[] rawData);

        /// <summary>
        /// Creates a crypto stream over the given stream.
        /// </summary>
        /// <param name="pStream"></param>
        /// <param name="pBBCryptoTransform"></param>
        /// <param name="pCryptoStreamMode"></param>
        /// <returns></returns>
        IBBCryptoStream CreateBBCryptoStream(Stream pStream, IBBCryptoTransform pBBCryptoTransform, BBCryptoStreamMode pCryptoStreamMode);

        /// <summary>
        /// Creates a RNGCryptoServiceProvider object.
        /// </summary>
        /// <returns></returns>
        IBBRNGCryptoServiceProvider CreateBBRNGCryptoServiceProvider();
    }
}
