namespace DradeZa.Dependencies.Cryptography
{
    // The SHA-256/384/512 hashers that IBBCryptographyFactory names and 188's BBSHA256/384/512
    // implement; they offer IBBHashAlgorithm's ComputeHash.

    /// <summary>
    /// A SHA-256 hasher.
    /// </summary>
    public interface IBBSHA256 : IBBHashAlgorithm
    {
    }

    /// <summary>
    /// A SHA-384 hasher.
    /// </summary>
    public interface IBBSHA384 : IBBHashAlgorithm
    {
    }

    /// <summary>
    /// A SHA-512 hasher.
    /// </summary>
    public interface IBBSHA512 : IBBHashAlgorithm
    {
    }
}
