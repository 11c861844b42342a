/*
 * Computes CRC-32 checksums. CalculateHash returns a uint over a buffer range, optionally with a
 * seed and a polynomial, while ComputeHash returns the checksum as bytes.
 */
using System.IO;

namespace Mirilix.Core.Utilities.IO
{
	public interface ICRC32Algorithm
	{
		uint CalculateHash(byte[] buffer, int start, int size);
		uint CalculateHash(uint seed, byte[] buffer, int start, int size);
		uint CalculateHash(uint polynomial, uint seed,byte[] buffer, int start, int size);

		byte[] ComputeHash(Stream inputStream);
		byte[] ComputeHash(byte[] buffer);
		byte[] ComputeHash(byte[] buffer, int offset, int count);
	}
}
