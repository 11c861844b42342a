/*
 * Hashes a whole byte array and returns the digest as bytes.
 */
namespace Mirilix.Core.Utilities.Cryptography
{
    public interface IBBHashAlgorithm
    {
        byte[] ComputeHash(byte[] buffer);
    }
}
