/*
 * Byte-sized codes from 0 to 10 that combine stroke or fill, close, pattern, and a winding or
 * alternate rule, with Noop last at 10.
 */
namespace DradeZa.PDFGraphics.PathBuilder
{
    internal enum PDFPathTerminatorTypeEnu : byte
    {
        Stroke = 0,
        StrokeClose,
        StrokePattern,
        StrokeClosePattern,
        FillWinding,
        FillAlternate,
        FillStrokeWinding,
        FillStrokeAlternate,
        FillStrokeCloseWinding,
        FillStrokeCloseAlternate,
        Noop
    }
}
