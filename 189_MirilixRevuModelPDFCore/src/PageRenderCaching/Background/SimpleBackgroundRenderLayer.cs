/*
 * Keeps one screen-sized cache of the page background and redraws the requested clip region into
 * it synchronously whenever the view, annotations, flags or uncached region call for it. It then
 * copies the whole cache to the target unscaled.
 */
using System;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.PageRenderCaching;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core.PageRenderCaching.Background
{
    /// <summary>
    /// This implementation of background uses a simple on/off drawing model. If there were changes to the view or
    /// contents that would need a refresh, the given viewing area will be redrawn. Otherwise just the cache will be
    /// drawn. 
    /// </summary>
    public class SimpleBackgroundRenderLayer : IBackgroundRenderLayer
    {
        private readonly IPageContentRenderLayer _pageContentRenderLayer;
        private readonly InactiveScreenCache _cache;
        /// <summary>
        /// Result of the last real draw, returned again when a request needs no redraw.
        /// </summary>
        private bool _hasAllPageContentDrawn;
        private static double EPSILON = .001;

        public bool IsRenderingInThread => _pageContentRenderLayer.IsRenderingInThread;

        public SimpleBackgroundRenderLayer(ICacheUtilities cacheUtilities, IPageContentRenderLayer pageContentRenderLayer)
        {
            _pageContentRenderLayer = pageContentRenderLayer;
            _cache = new InactiveScreenCache(cacheUtilities);
            _hasAllPageContentDrawn = false;
        }

        public void Dispose()
        {
            _pageContentRenderLayer.Dispose();
            _cache.Dispose();
        }

        public BGDrawToResult RequestDrawTo(Viewport viewport, BBRectangle clipRect, IGraphicsContext graphics, RefreshFlags flags)
        {
            bool resizeSurface = false;
            // A size mismatch, including having no surface yet, recreates the surface and forces a
            // redraw.
            if(viewport.ScreenBounds.Size != _cache.RenderSurface?.Size)
            {
                _cache.Dispose();
                _cache.CreateNewSurface(viewport.ScreenBounds.Width, viewport.ScreenBounds.Height);
                resizeSurface = true;
            }
            bool rotationChanged = _cache.Rotation != viewport.Rotation;
            bool offsetChanged = viewport.Offset != _cache.Offset;
            bool scaleChanged = (Math.Abs(viewport.CurrentScale - _cache.Scale)) > EPSILON;
            bool activePageChanged = _cache.ActivePageIndex != viewport.ActivePageView.RenderAdapter.Index;
            // A clip region outside what the cache has already rendered forces a draw even when
            // nothing else changed.
            bool regionNotCached = !_cache.RenderedBounds.Contains(clipRect);
            bool needsRedraw = flags.HasFlag(RefreshFlags.PageContent) || (flags.HasFlag(RefreshFlags.Annotations) || !_cache.ActiveAnnotationsMatchCache(viewport.ActivePageView.RenderAdapter.ActiveAnnotations));
            
            if(needsRedraw || activePageChanged || rotationChanged || offsetChanged || scaleChanged || resizeSurface || _pageContentRenderLayer.WantsToDraw || regionNotCached)
            {
                // Only clipRect is rendered into the cache's own graphics, yet the whole surface
                // is copied afterwards, so areas outside clipRect keep their earlier content.
                _hasAllPageContentDrawn = _cache.Draw(_cache.Graphics, _pageContentRenderLayer, CancellationToken.None, viewport, clipRect, flags, false);
            }
            graphics.DrawRenderSurfaceUnscaled(_cache.RenderSurface, new BBPoint());

            // When no redraw happened, this repeats the completeness reported by the previous
            // draw.
            return new BGDrawToResult(_hasAllPageContentDrawn, null);
        }
    }
}
