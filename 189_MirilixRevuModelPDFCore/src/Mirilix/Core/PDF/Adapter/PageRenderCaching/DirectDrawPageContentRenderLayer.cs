/*
 * Draws the page content of every page straight into the graphics context on each request, with no
 * cache in between. It takes the shared priority lock over all page adapters, draws each page in
 * page-local coordinates and releases the lock in a finally block. The threaded request just runs
 * the same synchronous path.
 */
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Core.PDF.Adapter.PageRenderCaching
{
    /// <summary>
    /// Used when viewport width > cache max dimension and we can't cache anything.  
    /// Draws page geom directly to the viewport.
    /// </summary>
    public class DirectDrawPageContentRenderLayer : IPageContentRenderLayer
    {
        private readonly ICacheUtilities _cacheUtilities;

        public DirectDrawPageContentRenderLayer(ICacheUtilities cacheUtilities)
        {
            _cacheUtilities = cacheUtilities;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// It never has queued work pending, so it reports no wish to draw later.
        /// </summary>
        public bool WantsToDraw => false;
        public bool IsRenderingInThread => false;

        /// <summary>
        /// If the priority lock is not acquired, nothing is drawn and false is returned. Otherwise
        /// the result starts as true and is ANDed with each page's draw result, so a single page
        /// that is not fully drawn makes the whole result false.
        /// </summary>
        public bool RequestDrawTo(CancellationToken cancel, Viewport viewport, BBRectangle clipRect, IGraphicsContext graphics, RefreshFlags flags)
        {
            bool drawn = false;
            var adapters = viewport.PageViews.Select(pv => pv.RenderAdapter);
            if (_cacheUtilities.PriorityLockEnter(adapters))
            {
                drawn = true;
                try
                {
                    foreach (var pv in viewport.PageViews)
                    {
                        var renderAdapter = pv.RenderAdapter;

                        //have to set up transform here like the cache does.
                        graphics.PushTransform();
                        // Each page is drawn with the page's screen origin as the drawing origin.
                        // The push here is paired with the pop after the draw, so one page's
                        // translation does not build up into the next.
                        graphics.ApplyTransform(BBMatrix.Translation(pv.PageBoundsInScreen.Location));

                        var pdfClipRect = pv.ScreenToPDF(clipRect, viewport.Rotation, viewport.CurrentScale);
                        // Blocks the calling thread until the adapter's draw info is loaded,
                        // because DrawPageContent runs right after it.
                        renderAdapter.LoadDrawInfo().Wait();
                        var thisDrawn = renderAdapter.DrawPageContent(graphics, pdfClipRect, cancel, viewport.ProgressId,
                            viewport.Rotation, viewport.CurrentScale, viewport.BaseScale, viewport.Dim);

                        graphics.PopTransform();

                        drawn &= thisDrawn;
                    }
                }
                finally
                {
                    // The lock is released even when drawing throws, so later requests can take
                    // it.
                    _cacheUtilities.PriorityLockExit();
                }
            }
            return drawn;
        }

        public bool RequestDrawToOnThread(CancellationToken cancel, Viewport viewport, BBRectangle clipRect, IGraphicsContext graphics, RefreshFlags flags)
        {
            return RequestDrawTo(cancel, viewport, clipRect, graphics, flags);
        }
    }
}
