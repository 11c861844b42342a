/*
 * Wraps a render surface behind the IGraphicsSurface interface, passing through its size and
 * disposing it with the wrapper; the extension method gets the wrapped render surface back out.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Revu.Model.Core.Interfaces;
using System;

namespace Mirilix.Revu.Model.PDF.Core.Models
{
    public class GraphicsSurface : IGraphicsSurface, IDisposable
    {
        private IRenderSurface _surface;

        public IRenderSurface Surface => _surface;

        public GraphicsSurface(IRenderSurface surface)
        {
            _surface = surface;
        }

        public Mirilix.Core.Graphics.BBSize Size => _surface.Size;

        public void Dispose()
        {
            _surface?.Dispose();
        }
    }

    public static class IGraphicsSurfaceExtensions
    {
        public static IRenderSurface ToIRenderSurface(this IGraphicsSurface surface)
        {
            // Works only on a GraphicsSurface; for any other implementation the as-cast yields
            // null and reading Surface throws NullReferenceException.
            return (surface as GraphicsSurface).Surface;
        }
    }
}
