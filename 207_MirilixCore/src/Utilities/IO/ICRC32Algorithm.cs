using System.IO;
namespace Mirilix.Core.Utilities.IO;
/// <summary>
/// CalculateHash returns the checksum as a uint and ComputeHash as bytes; start and size select the
/// byte range.
/// </summary>
public interface ICRC32Algorithm
{
    uint CalculateHash(byte[] buffer, int start, int size);

    uint CalculateHash(uint seed, byte[] buffer, int start, int size);

    uint CalculateHash(uint polynomial, uint seed, byte[] buffer, int start, int size);

    byte[] ComputeHash(Stream inputStream);

    byte[] ComputeHash(byte[] buffer);

    byte[] ComputeHash(byte[] buffer, int offset, int count);
}
