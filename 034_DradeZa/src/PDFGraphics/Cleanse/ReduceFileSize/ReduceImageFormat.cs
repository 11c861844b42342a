/*
 * NoChange sits at -1, and the five output formats take 0 to 4 in declared order.
 */
namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    public enum ReduceImageFormat
    {
        NoChange = -1,
        PNG = 0,
        JPEG,
        JPEG2000,
        MonochromeTiff,
        JBIG2
    }
}
