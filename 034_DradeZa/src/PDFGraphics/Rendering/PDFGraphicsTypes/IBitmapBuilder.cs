/*
 * Receives one image stream with its colour space, interpolator, mask data, pixel size, and
 * interpolate and image-mask flags in a single GetImage call.
 */
using System.IO;
using DradeZa.PDFGraphics.ColorSpace;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface IBitmapBuilder
    {
        void GetImage(Stream imageStream, AColorSpace colorspace, ComponentInterpolator interpolator, MaskData maskData, int width, int height, bool interpolate, bool imageMask);
    }
}
