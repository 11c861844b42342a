/*
 * Hands out file sources keyed by image index, stripe index and an indexed flag.
 */
using Mirilix.Core.Utilities.IO;
namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface ILargeBitmapDiskCache
    {
        int IncrementCount();
        IFileSource GetFileSource(int pImageIndex, int pStripeIndex, bool pIsIndexed);
    }
}
