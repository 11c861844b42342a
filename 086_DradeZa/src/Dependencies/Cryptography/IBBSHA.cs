namespace DradeZa.Dependencies.Cryptography
{
    // Written for the build: IBBCryptographyFactory names these and 188's BBSHA256/384/512 implement
    // them beside IBBHashAlgorithm, whose ComputeHash is all that the hashers offer; they stood nowhere.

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
