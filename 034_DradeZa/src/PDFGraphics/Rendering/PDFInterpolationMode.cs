/*
 * The values 3, 5 and 7 equal System.Drawing's InterpolationMode numbers for the same modes.
 */
namespace DradeZa.PDFGraphics.Rendering
{
    public enum PDFInterpolationMode
    {
        Bilinear = 3,
        NearestNeighbor = 5,
        HighQualityBicubic = 7
    }
}
