/*
 * Keeps one PageContentCache per page handle, creates each cache the first time its page is
 * visible and disposes the caches of pages that are no longer in the viewport. Both draw requests
 * first drop those stale caches. They then walk the visible page views, skip any page that does
 * not overlap the screen, and draw each remaining page over a white fill from its cache. The main
 * request only starts a background draw for a new cache. The threaded request takes the priority
 * lock and draws new caches right away.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.PDF.Core.PageRenderCaching;

namespace Mirilix.Core.PDF.Adapter.PageRenderCaching
{
    /// <summary>
    /// This class contains a page cache for each page in the viewport.
    /// All caches are managed using a dictionary keyed off of the PageHandle
    /// </summary>
    public class PageContentRenderLayer : IPageContentRenderLayer
    {
        private readonly ICacheUtilities _cacheUtilities;
        /// <summary>
        /// Keyed by the adapter's PageHandle, using the key's own equality, so a page keeps its
        /// cache across viewport rebuilds for as long as its handle is the same.
        /// </summary>
        private readonly Dictionary<object, PageContentCache> _pageContentCaches = new Dictionary<object, PageContentCache>();

        /// <summary>
        /// True when any single cache reports rendering in a thread. With no caches it is false.
        /// </summary>
        public bool IsRenderingInThread => _pageContentCaches.Values.Any(cache => cache.IsRenderingInThread);

        public PageContentRenderLayer(ICacheUtilities cacheUtilities)
        {
            _cacheUtilities = cacheUtilities;
        }

        public void Dispose()
        {
            foreach (var pageContentCache in _pageContentCaches.Values)
                pageContentCache.Dispose();
            _pageContentCaches.Clear();
        }

        public bool WantsToDraw => _pageContentCaches.Values.Any(cache => cache.WantsToDraw);

        public bool RequestDrawTo(CancellationToken cancel, Viewport viewport, BBRectangle clipRect, IGraphicsContext graphics, RefreshFlags flags)
        {
            // Stale caches are disposed before drawing, so the dictionary only holds pages of the
            // current viewport.
            RemoveCachesNotInViewport(viewport);

            var drawn = true;
            foreach (var pageView in viewport.PageViews)
            {
                var renderAdapter = pageView.RenderAdapter;
                _pageContentCaches.TryGetValue(renderAdapter.PageHandle, out PageContentCache pageCache);

                var drawableBounds = BBRectangle.Intersect(viewport.ScreenBounds, pageView.PageBoundsInScreen);
                // A page with no overlap with the screen is skipped. It gets no cache and does not
                // affect the result.
                if (drawableBounds.Width == 0 || drawableBounds.Height == 0)
                    continue;

                // Create cache if none already exists
                if (pageCache == null)
                {
                    // A new cache only queues a background draw here. The page is not painted in
                    // this call, not even white, and the overall result becomes false so that the
                    // caller knows content is still missing.
                    _pageContentCaches[renderAdapter.PageHandle] = pageCache = new PageContentCache(_cacheUtilities, renderAdapter);
                    pageCache.TaskDraw(viewport, pageView, drawableBounds, clipRect);
                    drawn = false;
                    continue;
                }
                else
                {
                    // White goes down first, so that areas the cache cannot supply yet show as
                    // blank page rather than the background colour.
                    DrawWhiteBackground(graphics, drawableBounds);

                    //STEP 1 - if pagecontent cache hasn't been cleared, draw from that, queueing draws of all unavailable areas
                    //Draw bg white for any page which hasn't drawn yet (wasn't immediately available)
                    PageContentCache.PageCacheDrawResult drawResult = pageCache.Draw(graphics,
                        cancel, viewport, pageView, drawableBounds, clipRect, flags);
                    // The results are ANDed, so the value is true only if every visible page with
                    // an existing cache was fully drawn.
                    drawn &= drawResult.AllPageContentDrawn;
                }
            }
            return drawn;
        }

        /// <summary>
        /// Runs the whole pass under the priority lock for all visible adapters. If the lock is not
        /// obtained, it returns false and draws nothing. The result is assigned rather than ANDed,
        /// so it holds the outcome of the last page that was drawn, and it stays false if every
        /// page was skipped.
        /// </summary>
        public bool RequestDrawToOnThread(CancellationToken cancel, Viewport viewport, BBRectangle clipRect, IGraphicsContext graphics, RefreshFlags flags)
        {
            RemoveCachesNotInViewport(viewport);

            var renderAdapters = viewport.PageViews.Select(pv => pv.RenderAdapter);

            var drawn = false;
            if (_cacheUtilities.PriorityLockEnter(renderAdapters))
            {
                try
                {
                    foreach (var pageView in viewport.PageViews)
                    {
                        var renderAdapter = pageView.RenderAdapter;

                        _pageContentCaches.TryGetValue(renderAdapter.PageHandle, out PageContentCache pageCache);

                        var drawableBounds = BBRectangle.Intersect(viewport.ScreenBounds, pageView.PageBoundsInScreen);
                        if (drawableBounds.Width == 0 || drawableBounds.Height == 0)
                            continue;

                        // Create cache if none already exists
                        if (pageCache == null)
                            _pageContentCaches[renderAdapter.PageHandle] = pageCache = new PageContentCache(_cacheUtilities, renderAdapter);

                        //STEP 1 - if pagecontent cache hasn't been cleared, draw from that, queueing draws of all unavailable areas
                        //Draw bg white for any page which hasn't drawn yet (wasn't immediately available)
                        DrawWhiteBackground(graphics, drawableBounds);

                        drawn = pageCache.DrawOnThread(graphics, viewport, pageView,
                            cancel, drawableBounds, clipRect, flags);
                    }
                }
                finally
                {
                    // Released in finally, so an exception while drawing does not leave the lock
                    // held.
                    _cacheUtilities.PriorityLockExit();
                }
            }

            return drawn;
        }

        /// <summary>
        /// Collects the keys first and removes them afterwards, because removing entries from a
        /// Dictionary while enumerating it throws InvalidOperationException.
        /// </summary>
        private void RemoveCachesNotInViewport(Viewport viewport)
        {
            var cachesToRemove = new List<object>();
            // A cache is stale when no page view in the viewport has its handle. Each stale cache
            // is disposed before its entry is dropped.
            foreach (var kvp in _pageContentCaches.Where(kvp => viewport.PageViews.All(pv => pv.RenderAdapter.PageHandle != kvp.Key)))
            {
                var key = kvp.Key;
                var value = kvp.Value;
                value.Dispose();
                cachesToRemove.Add(key);
            }

            foreach (var pageHandle in cachesToRemove)
            {
                _pageContentCaches.Remove(pageHandle);
            }
        }

        private void DrawWhiteBackground(IGraphicsContext graphics, BBRectangle drawRect)
        {
            graphics.FillRectangle(drawRect, BBColor.White);
        }
    }
}
