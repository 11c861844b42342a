/*
 * Renders one page, with or without its annotations, to a raw pixel buffer through a graphics
 * context created by the service API.
 */
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    public class PageRasterizer : IPageRasterizer
    {
        private ICompareDocsServiceAPI _serviceApi;
        public PageRasterizer(ICompareDocsServiceAPI pServiceApi)
        {
            _serviceApi = pServiceApi;
        }

        public RawImage Rasterize( IDrawable pDrawable, BBRectangleF pRegion, BBMatrix pTransform, float pWidth,
                                   float pHeight, float pScale, bool pIncludeAnnotations )
        {
            // The context is sized from pWidth and pHeight truncated to whole pixels, so 612.7
            // becomes 612; pScale goes only to Draw, and the returned image takes its size and
            // format from the context. The context is disposed after its bytes are copied out.
            using (IGraphics g = _serviceApi.CreateGraphicsContext( (int)pWidth, (int)pHeight, 1f ))
            {
                pDrawable.Draw( g, pRegion, pTransform, pScale, pIncludeAnnotations );

                return new RawImage( g.GetBytes(), g.Width, g.Height, g.Format );
            }
        }
    }
}
