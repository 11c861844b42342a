/*
 * NoChange sits at -1, apart from the four depth choices numbered 0 to 3.
 */
namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    public enum ReduceColorDepthEnum
    {
        NoChange = -1,
        Color8Bit = 0,
        Grayscale,
        Monochrome,
        FullColor
    }
}
