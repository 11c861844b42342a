/*
 * Composes one frame in a fixed order. It clears to the background colour, lets the background
 * layer draw page content, draws foreground annotations on the active page only, then draws the UI
 * on top. The return value comes only from the background layer's result.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Core.PDF.Adapter.PageRenderCaching
{
    public class ForegroundRenderLayer : IForegroundRenderLayer
    {
        private readonly ICacheUtilities _cacheUtilities;
        private readonly IBackgroundRenderLayer _backgroundRenderLayer;

        public ForegroundRenderLayer(ICacheUtilities cacheUtilities, IBackgroundRenderLayer backgroundRenderLayer)
        {
            _cacheUtilities = cacheUtilities;
            _backgroundRenderLayer = backgroundRenderLayer;
        }

        /// <summary>
        /// Reports whatever the background layer reports.
        /// </summary>
        public bool IsRenderingInThread => _backgroundRenderLayer.IsRenderingInThread;

        public bool Draw(IGraphicsContext graphics, Viewport viewport, BBRectangle clipRect, RefreshFlags flags = 0)
        {
            graphics.Clear(_cacheUtilities.BackgroundColor);

            var bgDrawResult = _backgroundRenderLayer.RequestDrawTo(viewport, clipRect, graphics, flags);

            var activePageView = viewport.ActivePageView;
            // Annotations are checked and drawn for the active page view only, and other visible
            // pages get no foreground pass. The clip rectangle is converted to page space, and the
            // page origin is applied as a translation, the same way page content is drawn.
            if (activePageView.RenderAdapter.HasActiveAnnotations)
            {
                var bounds = activePageView.PageBoundsInScreen.Location;

                var rotatedClipRect = activePageView.ScreenToPDF(clipRect, viewport.Rotation, viewport.CurrentScale);

                graphics.PushTransform();
                graphics.ApplyTransform(BBMatrix.Translation(bounds));

                if (activePageView.RenderAdapter.HasForegroundAnnotations)
                    activePageView.RenderAdapter.DrawForegroundAnnotations(graphics, rotatedClipRect, viewport.Rotation, viewport.CurrentScale, viewport.BaseScale);

                graphics.PopTransform();
            }

            _cacheUtilities.DrawUI(graphics, clipRect, viewport);

            // The foreground annotation pass does not affect this value. Only whether all the page
            // content was drawn is returned.
            return bgDrawResult.AllPageContentDrawn;
        }

        /// <summary>
        /// The background layer is owned here, so it is disposed along with this layer.
        /// </summary>
        public void Dispose()
        {
            _backgroundRenderLayer.Dispose();
        }
    }
}
