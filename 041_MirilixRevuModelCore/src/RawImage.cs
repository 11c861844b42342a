// IPageRasterizer (here) returns it; 066's PageRasterizer creates it from a graphics context's bytes, size and
// pixel format, and 066's InputImageContainer (the compare-documents engine's input) reads those four back.
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core
{
    /// <summary>
    /// A rasterized page region: the pixel bytes with their width, height and pixel format.
    /// </summary>
    public class RawImage
    {
        public RawImage(byte[] pData, int pWidth, int pHeight, PixelFormat pFormat)
        {
            Data = pData;
            Width = pWidth;
            Height = pHeight;
            Format = pFormat;
        }

        public byte[] Data { get; }

        public int Width { get; }

        public int Height { get; }

        public PixelFormat Format { get; }
    }
}
