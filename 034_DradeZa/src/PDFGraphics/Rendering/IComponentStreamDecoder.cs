/*
 * Decodes into unmanaged memory at a pointer, with the layout given by width, height and stride.
 */
namespace DradeZa.PDFGraphics.Rendering
{
    public interface IComponentStreamDecoder
    {
        unsafe void Decode(byte* scan0Fixed, int pWidth, int imgHeight, int pStride);
    }
}
