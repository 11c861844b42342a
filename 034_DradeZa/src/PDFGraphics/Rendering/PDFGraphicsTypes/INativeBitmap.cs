/*
 * A disposable bitmap contract tied to its graphics factory. It reports size and transparency,
 * clones, saves to a stream in a chosen format, converts to a PDFBitmap and flips vertically.
 */
using System;
using System.IO;

using Mirilix.Core.Graphics;
using DradeZa.Dependencies;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    public interface INativeBitmap : IDisposable
    {
        IPDFGraphicsFactory PDFGraphicsFactory { get; }
        int Width { get; }
        int Height { get; }
        BBSize Size { get; }
        bool HasTransparency { get; }
        INativeBitmap Clone();
        void Save(Stream pStream, PDFImageFormat pImageFormat);
        PDFBitmap GetPDFBitmap();
        void FlipVertical();
    }
}
