// PDFContentCleanseBase reads its members only through ToString(), as resource-dictionary category
// names (ExtGState, ColorSpace, XObject, PDF 32000-1, 7.8.3) and as the Form value of an XObject's
// Subtype.
namespace DradeZa.PDFGraphics.Cleanse
{
    internal enum ResourceType
    {
        ExtGState,
        ColorSpace,
        XObject,
        Form
    }
}
