using System;
using System.IO;

using Mirilix.Core.Graphics;
using DradeZa.Dependencies;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    /// <summary>
    /// Disposable drawing target that can be saved to a stream or file.
    /// </summary>
    public interface IRenderSurface : IDisposable
    {
        IPDFGraphicsFactory PDFGraphicsFactory { get; }
        int Width { get; }
        int Height { get; }
        BBSize Size { get; }
        IRenderSurface Clone();
        void Save(Stream pStream, PDFImageFormat pImageFormat);
        /// <summary>
        /// pStream here is a file path, not a stream.
        /// </summary>
        void Save(string pStream, PDFImageFormat pImageFormat);
        PDFBitmap GetPDFBitmap();
        /// <summary>
        /// Finishes the drawing still pending on the surface, so that its pixels can be read or drawn elsewhere.
        /// </summary>
        void Flush();
    }
}
