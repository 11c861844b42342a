/*
 * Two internal enums classify resource entries: one gives how a font is held, the other gives the
 * resource kind.
 */
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    internal enum ResourceFontType
    {
        Embedded = 0,
        Subsetted,
        Other
    };

    internal enum ResourceItemType
    {
        font = 0,
        xobj,
        image,
        gs,
        colorspace
    };
}
