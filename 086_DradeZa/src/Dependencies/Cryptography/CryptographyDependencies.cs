/*
 * Declares a cryptography layer behind interfaces. IBBCryptographyFactory creates AES ciphers, SHA
 * hashers, X.509 certificate wrappers, crypto streams and a random generator, and the enums carry
 * cipher, padding, stream and export settings. An IBBAes turns a key and IV into
 * IBBCryptoTransform objects, and CreateBBCryptoStream wraps a Stream with such a transform in
 * read or write mode. IBBCryptoStream is IDisposable, and FlushFinalBlock sits beside Read and
 * Write.
 */
using System;
using System.IO;

namespace DradeZa.Dependencies.Cryptography
{
    /// <summary>
    /// The numbers equal those of .NET's CipherMode, so an integer cast between the two enums keeps
    /// each mode.
    /// </summary>
    public enum BBCipherMode
    {
        CBC = 1,
        ECB = 2,
        OFB = 3,
        CFB = 4,
        CTS = 5
    }

    public enum BBCryptoStreamMode
    {
        Read,
        Write
    }

    /// <summary>
    /// The numbers equal those of .NET's PaddingMode, starting at 1 for None rather than 0.
    /// </summary>
    public enum BBPaddingMode
    {
        None = 1,
        PKCS7 = 2,
        Zeros = 3,
        ANSIX923 = 4,
        ISO10126 = 5
    }

    /// <summary>
    /// Pfx and Pkcs12 share 3, so they compare equal and a switch can hold only one of them as a
    /// case label; the numbering matches .NET's X509ContentType.
    /// </summary>
    public enum SOLDAZA509ContentType
    {
        Unknown = 0,
        Cert = 1,
        SerializedCert = 2,
        Pfx = 3,
        Pkcs12 = 3,
        SerializedStore = 4,
        Pkcs7 = 5,
        Authenticode = 6
    }

    public interface IBBAes
    {
        int KeySize { get; set; }
        BBCipherMode Mode { get; set; }
        BBPaddingMode Padding { get; set; }
        IBBCryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV);
        IBBCryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV);
    }

    public interface IBBCryptoStream : IDisposable
    {
        void FlushFinalBlock();
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
    }

    public interface IBBCryptoTransform
    {
        int InputBlockSize { get; }
        /// <summary>
        /// Mirrors the .NET ICryptoTransform.TransformBlock shape: the output goes into
        /// outputBuffer from outputOffset and the int result is returned.
        /// </summary>
        int TransformBlock(byte[] inputBuffer, int inputOffset, int inputSize, byte[] outputBuffer, int outputOffset);
    }

    public interface IBBCryptographyFactory
    {
        IBBAes CreateBBAes();
        IBBSHA256 CreateBBSHA256();
        IBBSHA384 CreateBBSHA384();
        IBBSHA512 CreateBBSHA512();
        IBBX509Certificate2 CreateSOLDAZA509Certificate2();
        IBBX509Certificate2 CreateSOLDAZA509Certificate2(byte[] rawData);
        IBBCryptoStream CreateBBCryptoStream(Stream pStream, IBBCryptoTransform pBBCryptoTransform, BBCryptoStreamMode pCryptoStreamMode);
        IBBRNGCryptoServiceProvider CreateBBRNGCryptoServiceProvider();
    }

    public interface IBBHashAlgorithm
    {
        byte[] ComputeHash(byte[] buffer);
    }

    public interface IBBRNGCryptoServiceProvider
    {
        /// <summary>
        /// Fills the array passed in rather than returning a new one, so the caller's array length
        /// sets how many bytes are produced.
        /// </summary>
        void GetBytes(byte[] data);
    }

    public interface IBBX509Certificate2
    {
        string IssuerName { get; }
        DateTime NotAfter { get; }
        DateTime NotBefore { get; }
        string SubjectName { get; }
        string Thumbprint { get; }
        void Reset();
        byte[] Export(SOLDAZA509ContentType contentType);
    }
}
