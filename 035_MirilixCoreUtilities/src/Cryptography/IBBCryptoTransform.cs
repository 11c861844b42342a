/*
 * Transforms inputSize bytes from inputBuffer at inputOffset into outputBuffer at outputOffset,
 * and reports its input block size.
 */
namespace Mirilix.Core.Utilities.Cryptography
{
    public interface IBBCryptoTransform
    {
        int InputBlockSize { get; }
        int TransformBlock(byte[] inputBuffer,
                           int inputOffset,
                           int inputSize,
                           byte[] outputBuffer,
                           int outputOffset);
    }
}
