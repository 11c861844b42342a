/*
 * One cached thumbnail: the page, plus the factory and scale it was rendered with, used to judge
 * whether it is still valid; Dispose releases only the surface.
 */
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering.RenderServices.Thumbnails
{
    class ThumbnailCacheEntry
    {
        public Page Page;
        public IPDFGraphicsFactory Factory;
        public float RenderedScale;
        public IRenderSurface Thumbnail;

        public void Dispose()
        {
            Thumbnail.Dispose();
        }
    }
}
