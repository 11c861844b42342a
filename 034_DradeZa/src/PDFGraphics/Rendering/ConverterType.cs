/*
 * Values start at 1, so a zero ConverterType, the default, matches no member.
 */
namespace DradeZa.PDFGraphics.Rendering
{
    public enum ConverterType
    {
        SimpleNotMasked=1,
        SimpleMasked,
        ComplexNotMaxed,
        ComplexMasked
    }
}
