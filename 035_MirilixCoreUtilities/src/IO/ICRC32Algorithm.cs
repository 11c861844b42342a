using System.IO;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// Provides a collection of CRC32 hashing routines.
    /// </summary>
    public interface ICRC32Algorithm
    {
        /// <summary>
        /// A convenience static property which computes the CRC32 hash, according the the IEEE 802.3 CRC32 spec, referenced in ISO 3309
        /// </summary>
        /// <param name="buffer">The block of data to hash</param>
        /// <param name="start">Start index in the supplied buffer from which to compute the hash</param>
        /// <param name="size">The number of bytes to generate the hash for.</param>
        /// <returns>The CRC32 hash</returns>
        uint CalculateHash(byte[] buffer, int start, int size);

        /// <summary>
        /// Convenience static method which computes the CRC32 hash, given a seed and block of bytes
        /// </summary>
        /// <param name="seed">The "seed" for the algorithm. Useful for chaining calls of this algorithm together.
        /// To start a hash, the seed should be 0</param>
        /// <param name="buffer">The block of data to hash</param>
        /// <param name="start">Start index in the supplied buffer from which to compute the hash</param>
        /// <param name="size">The number of bytes to generate the hash for.</param>
        /// <returns>The CRC32 hash</returns>
        uint CalculateHash(uint seed, byte[] buffer, int start, int size);

        /// <summary>
        /// Convenience static method which computes the CRC32 hash using the supplied polynomial, a seed. and block of bytes
        /// </summary>
        /// <param name="polynomial"></param>
        /// <param name="seed">The "seed" for the algorithm. Useful for chaining calls of this algorithm together.
        /// To start a hash, the seed should be 0</param>
        /// <param name="buffer">The block of data to hash</param>
        /// <param name="start">Start index in the supplied buffer from which to compute the hash</param>
        /// <param name="size">The number of bytes to generate the hash for.</param>
        /// <returns>The CRC32 hash</returns>
        uint CalculateHash(uint polynomial, uint seed, byte[] buffer, int start, int size);

        /// <summary>
        /// Computes the hash value for the supplied data
        /// </summary>
        /// <param name="inputStream">Byte stream containing the data to compute the hash code upon.</param>
        /// <returns>Bytes returned by the hashing operation.</returns>
        byte[] ComputeHash(Stream inputStream);

        /// <summary>
        /// Computes the hash value for the supplied data
        /// </summary>
        /// <param name="buffer">Byte array containing the data to compute the hash code upon.</param>
        /// <returns>Bytes returned by the hashing operation.</returns>
        byte[] ComputeHash(byte[] buffer);

        /// <summary>
        /// Computes the hash value for an array segment
        /// </summary>
        /// <param name="buffer">Byte array containing the data to compute the hash code upon.</param>
        /// <param name="offset">Offset into the array to begin hash computation</param>
        /// <param name="count">Number of bytes to include in the hash computation</param>
        /// <returns>Bytes returned by the hashing operation.</returns>
        byte[] ComputeHash(byte[] buffer, int offset, int count);
    }
}
