/*
 * Names rotate and flip operations in pairs that share one value, eight values in all, matching
 * System.Drawing's RotateFlipType. Both names in a pair compare equal and cannot both be switch
 * case labels.
 */
namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public enum PDFRotateFlipType
    {
        Rotate180FlipXY = 0,
        RotateNoneFlipNone = 0,
        Rotate270FlipXY = 1,
        Rotate90FlipNone = 1,
        Rotate180FlipNone = 2,
        RotateNoneFlipXY = 2,
        Rotate270FlipNone = 3,
        Rotate90FlipXY = 3,
        Rotate180FlipY = 4,
        RotateNoneFlipX = 4,
        Rotate90FlipX = 5,
        Rotate270FlipY = 5,
        RotateNoneFlipY = 6,
        Rotate180FlipX = 6,
        Rotate90FlipY = 7,
        Rotate270FlipX = 7
    }
}
