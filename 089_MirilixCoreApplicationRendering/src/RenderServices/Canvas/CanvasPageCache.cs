/*
 * Keeps one rendered surface per page and rebuilds them on a background task.
 * RequestPagesHaveValidCaches turns page views into build requests and drops those already covered
 * by a cached entry or by the running build. It then replaces the pending queue with the rest and
 * starts ProcessCanvasCacheBuildQueue if no task is running. That task dequeues requests one at a
 * time and renders each through the RenderService into a new surface. It stores the surface in the
 * page's entry and raises CanvasCacheBuilt, while page unload events invalidate or remove entries
 * and cancel a running build for that page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace Mirilix.Core.Application.Rendering.RenderServices.Canvas
{
    public class CanvasPageCache
    {
        private readonly RenderService _renderService;
        /// <summary>
        /// A build passes bounds in PDF space; the wrapper made in RequestPagesHaveValidCaches
        /// converts them to screen space before calling the caller's callback.
        /// </summary>
        public delegate void InProgressCallback(PageView pageView, BBRectangleF existingCacheBoundsPDF, IRenderSurface inprogressSurface, BBRectangleF inprogressBoundsPDF, bool removeTransparencyBeforePaint);

        /// <summary>
        /// Keyed by page; an entry is added only after a successful render, which also subscribes
        /// PageOnUnloaded for that page.
        /// </summary>
        private readonly Dictionary<Page, CanvasCacheEntry> _pageCacheEntries = new Dictionary<Page, CanvasCacheEntry>();
        public delegate void CanvasCacheBuiltDelegate(Page page, IRenderSurface renderSurface, long loadWaitTime, long drawWaitTime, bool isFirstDraw);
        public event CanvasCacheBuiltDelegate CanvasCacheBuilt;

        /// <summary>
        /// Guards _pageCacheEntries; _cacheBuildSyncRoot guards the queue, _activeRequest and
        /// _processTask. Where both are held, the build lock is taken first.
        /// </summary>
        private readonly Object _pageCacheEntriesSyncRoot = new Object();

        /// <summary>
        /// Pending builds; each RequestPagesHaveValidCaches call clears it, so only the latest
        /// call's requests stay queued.
        /// </summary>
        private readonly Queue<CanvasCacheBuildRequest> _cacheBuildRequestQueue = new Queue<CanvasCacheBuildRequest>();

        private readonly Object _cacheBuildSyncRoot = new Object();

        /// <summary>
        /// Non-null while the worker loop runs; GetNextRequest sets it back to null under the build
        /// lock when the queue is empty, which lets the next request call start a new task.
        /// </summary>
        private Task _processTask;
        /// <summary>
        /// The request being rendered; set on dequeue and cleared after it finishes, whether it
        /// succeeded, was cancelled or threw.
        /// </summary>
        private CanvasCacheBuildRequest _activeRequest;

        /// <summary>
        /// When set, a build whose surface holds the whole page is also kept as the entry's
        /// whole-page surface.
        /// </summary>
        public bool SweetenWithFullImage { get; set; }

        public CanvasPageCache(RenderService renderService)
        {
            _renderService = renderService;
        }

        /// <summary>
        /// Request that all views derived from this cache have valid page buffers.
        /// </summary>
        /// <param name="pageViews">The page views requesting a cache.</param>
        /// <param name="screenBounds">The bounds to limit the cache to.</param>
        /// <param name="dimPercent">The percentage of which to dim the document, or null if dim is not desired.</param>
        /// <param name="factory">The <see cref="IPDFGraphicsFactory"/> used to draw the documents.</param>
        /// <param name="cancel">A cancellation token to allow callers to cancel the build.</param>
        /// <param name="progressID">The progressID used to draw intermediate renders.</param>
        /// <param name="inprogressCallback">A callback to cause intermediate renders to occur so we can reuse existing/in-progress caches for next render pass.</param>
        /// <param name="annotation3DDrawStates">The draw states of 3D views, passed on to the page render.</param>
        public void RequestPagesHaveValidCaches(List<PageView> pageViews, BBRectangle screenBounds, int? dimPercent, IPDFGraphicsFactory factory, CancellationToken cancel, int progressID = -1, InProgressCallback inprogressCallback = null, Dictionary<Annotation3D, Annotation3DDrawState> annotation3DDrawStates = null)
        {
            lock (_cacheBuildSyncRoot)
            {
                // True when nothing is being built, which skips both the comparison with the
                // active build below and the final cancel; when a build is running it starts
                // false.
                bool processingAlready = _activeRequest == null;
                _cacheBuildRequestQueue.Clear();
                List<CanvasCacheBuildRequest> builds = new List<CanvasCacheBuildRequest>();
                // Pages already disposed get no request.
                foreach (PageView pageView in pageViews.Where(pv => !pv.Page.Disposed))
                {
                    // The smaller of the width and height ratios, so the page fits its screen box,
                    // e.g. a 500x900 box over a 250x300 rotated page gives min(2, 3) = 2.
                    float wScale = pageView.BoundsInScreen.Width / pageView.RotatedPageWidth;
                    float hScale = pageView.BoundsInScreen.Height / pageView.RotatedPageHeight;
                    float scale = Math.Min(wScale, hScale);
                    // Only the part of the page on screen is rendered, converted back into PDF
                    // coordinates.
                    BBRectangleF bounds = BBRectangleF.Intersect(screenBounds, pageView.BoundsInScreen);
                    BBRectangleF pdfBounds = pageView.ScreenToPDF(bounds);
                    var request = new CanvasCacheBuildRequest(pageView.Page, pdfBounds, dimPercent, scale, factory, pageView, progressID, annotation3DDrawStates);
                    request.MergeCancellationToken(cancel); 
                    lock (_pageCacheEntriesSyncRoot)
                    {
                        CanvasCacheEntry cacheEntry;
                        if (_pageCacheEntries.TryGetValue(pageView.Page, out cacheEntry))
                        {
                            // Recorded so in-progress draws know which area the old cache still
                            // covers; a whole-page surface widens that area to the full page.
                            request.ExistingPDFBoundsVisible = cacheEntry.PDFBounds;
                            if (cacheEntry.FullPageRender != null)
                            {
                                request.ExistingPDFBoundsVisible = new BBRectangleF(0, 0, pageView.Page.Width, pageView.Page.Height);
                            }
                            //The cache is already valid - bail
                            if (cacheEntry.Factory == factory && 
                                cacheEntry.BuildRequest.SatisfiesRequest(request) &&
                                BBMath.Equals(cacheEntry.RenderedScale, scale) && cacheEntry.IsUpToDate)
                            {
                                continue;
                            }
                            // Marks the entry stale, so HasPageBuffer and
                            // WaitForPagesToHaveValidCaches treat it as needing the new build.
                            cacheEntry.InvalidateScale();
                            builds.Add(request);
                        }
                        else
                        {
                            builds.Add(request);
                        }
                    }
                }
                // With nothing to build, any running build is cancelled and the queue is left
                // empty.
                if (builds.Count == 0)
                {
                    _activeRequest?.Cancel();
                    return;
                }
                foreach (CanvasCacheBuildRequest request in builds)
                {
                    PageView pageView = request.PageView;
                    if (inprogressCallback != null)
                    {
                        // Wraps the caller's callback so that PDF-space bounds from the build
                        // reach it in this view's screen space.
                        request.InProgressCallback = (page, existingCacheBoundsPDF, inprogressSurface, inprogressBoundsPDF, removeTransparencyBeforePaint) =>
                        {
                            BBRectangleF existingCacheBoundsScreen = pageView.PDFToScreen(existingCacheBoundsPDF);
                            BBRectangleF inprogressBoundsScreen = pageView.PDFToScreen(inprogressBoundsPDF);
                            inprogressCallback(pageView, existingCacheBoundsScreen, inprogressSurface, inprogressBoundsScreen, removeTransparencyBeforePaint);
                        };
                    }
                    if (!processingAlready && _activeRequest != null)
                    {
                        // A running, uncancelled build for the same page either covers the
                        // request, which is then dropped, or is cancelled and the request queued.
                        // In both cases the flag is set, so the final cancel is skipped.
                        if (_activeRequest.Page == request.Page && !_activeRequest.CancellationToken.IsCancellationRequested)
                        {
                            processingAlready = true;
                            if (_activeRequest.SatisfiesRequest(request))
                            {
                                continue;
                            }
                            _activeRequest.Cancel();
                        }
                    }
                    _cacheBuildRequestQueue.Enqueue(request);
                }
                // A running build whose page matched no new request is cancelled, leaving only the
                // newly queued work.
                if (!processingAlready)
                {
                    _activeRequest?.Cancel();
                }
                // A running task picks up the refilled queue itself, so a new task starts only
                // when none exists.
                if (_cacheBuildRequestQueue.Any() && _processTask == null)
                {
                    _processTask = Task.Run(() => ProcessCanvasCacheBuildQueue());
                }
            }
        }

        private void ProcessCanvasCacheBuildQueue()
        {
            // Runs until GetNextRequest finds the queue empty; that call also clears _processTask
            // under the same lock, so no request can be queued without a worker.
            for (CanvasCacheBuildRequest nextRequest = GetNextRequest(); nextRequest != null; nextRequest = GetNextRequest())
            {
                try
                {
                    GenerateCanvasCache(nextRequest);
                }
                catch(Exception e)
                {
                    // Failures are reported without rethrowing, so later queued pages still build.
                    PDFUtil.Report.ErrSilent(e);
                }
                lock (_cacheBuildSyncRoot)
                {
                    _activeRequest = null;
                }
            }
        }

        private CanvasCacheBuildRequest GetNextRequest()
        {
            lock (_cacheBuildSyncRoot)
            {
                if (_cacheBuildRequestQueue.Count == 0)
                {
                    _processTask = null;
                    return null;
                }
                _activeRequest = _cacheBuildRequestQueue.Dequeue();
                return _activeRequest;
            }
        }

        private void GenerateCanvasCache(CanvasCacheBuildRequest request)
        {
            // Requests cancelled while waiting in the queue are skipped before any work is done.
            if (request.CancellationToken.IsCancellationRequested)
            {
                return;
            }
            Page page = request.Page;
            float scale = request.Scale;
            IPDFGraphicsFactory factory = request.Factory;
            IRenderSurface surface = null;
            bool surfaceStored = false;
            try
            {
                // While rendering, unloading this page cancels the active request; the handler is
                // removed in finally.
                page.Unloaded += RequestPageOnUnloaded;
                if (request.CancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // A view at the origin with the request's scale and view rotation maps the visible
                // PDF region to surface pixels.
                PageView pageView = new PageView(page, BBPointF.Empty, scale, request.PageView.Rotation, false);
                BBRectangleF boundsInScreen = pageView.PDFToScreen(request.PDFBoundsVisible);
                // Sizes are rounded up so partial pixels at the edges are covered, e.g. 400.2
                // becomes 401.
                int width = (int) Math.Ceiling(boundsInScreen.Width);
                int height = (int) Math.Ceiling(boundsInScreen.Height);
                // Negating the region's screen location shifts it so its top-left corner lands at
                // the surface origin.
                BBPointF offset = -boundsInScreen.Location;
                if (width == 0 || height == 0)
                {
                    // invalid dimensions, don't create the cache
                    return;
                }
                surface = factory.CreateRenderSurface(width, height);
                var renderRequest = new RenderServiceRequest(page)
                {
                    ClipRect = BBRectangleF.Empty, Scale = scale, BaseScale = 1f,
                    DrawParams = new DrawParams()
                    {
                        DrawAnnotations = false,
                        DocRotation = request.PageView.Rotation,
                        Annotation3DDrawStates = request.Annotation3DDrawStates,
                    }, RenderSurface = surface, ScreenOffset = offset, ProgressID = request.ProgressID,
                    RequestType = RenderRequestType.DocumentView
                };
                // Dim percent maps to a brightness byte with integer division: 25 gives 255*75/100
                // = 191, 0 gives 255 and 100 gives 0; null means no dimming.
                renderRequest.DrawParams.DimParams = request.DimPercent.HasValue
                    ? new DimParams { DimType = DimType.ValueBased, Value = (byte)(255 * (100 - request.DimPercent.Value) / 100) }
                    : DimParams.None;
                renderRequest.MergeCancellationToken(request.CancellationToken);
                if (request.InProgressCallback != null)
                {
                    renderRequest.InProgressCallback = (removeTransparencyBeforePaint) =>
                    {
                        // Reports the partly drawn surface together with the old cache region, so
                        // a view can show both while the build continues.
                        request.InProgressCallback(pageView, request.ExistingPDFBoundsVisible, surface, request.PDFBoundsVisible, removeTransparencyBeforePaint);
                    };
                }
                RenderServiceResponse response = _renderService.ProcessRenderRequest(renderRequest);
                if (response.DrawResult == DrawResult.Success)
                {
                    // The whole page counts as visible when the entire rotated page at this scale
                    // fits the surface, e.g. a 200x300 page at scale 2 needs a surface of at least
                    // 400x600.
                    bool fullPageIsVisible = false;
                    if (SweetenWithFullImage)
                    {
                        float fullPageWidth = pageView.RotatedPageWidth * scale;
                        float fullPageHeight = pageView.RotatedPageHeight * scale;
                        fullPageIsVisible = fullPageWidth <= width && fullPageHeight <= height;
                    }
                    lock (_pageCacheEntriesSyncRoot)
                    {
                        CanvasCacheEntry cacheEntry;
                        // The first successful build for a page creates its entry and subscribes
                        // PageOnUnloaded once.
                        if (!_pageCacheEntries.TryGetValue(page, out cacheEntry))
                        {
                            cacheEntry = new CanvasCacheEntry();
                            page.Unloaded += PageOnUnloaded;
                            _pageCacheEntries.Add(page, cacheEntry);
                        }
                        // Ownership of the surface passes to the entry here, and the flag stops
                        // finally from disposing it.
                        cacheEntry.UpdateRenderCache(surface, scale, request, fullPageIsVisible);
                        surfaceStored = true;
                    }
                    // The handler is copied to a local before the null check, so a concurrent
                    // unsubscribe cannot cause a null call. It runs on the worker thread, outside
                    // the entries lock.
                    CanvasCacheBuiltDelegate handler = CanvasCacheBuilt;
                    handler?.Invoke(page, surface, response.LoadWaitTime, response.DrawWaitTime, response.IsFirstDraw);
                }
            }
            finally
            {
                // Partial, cancelled or failed draws are discarded and the old entry is kept.
                if (!surfaceStored)
                {
                    surface?.Dispose();
                }
                page.Unloaded -= RequestPageOnUnloaded;
            }
        }

        /// <summary>
        /// Runs on a separate task: for a closing document the page's entry is removed and
        /// disposed, otherwise the entry is only marked stale.
        /// </summary>
        private void PageOnUnloaded(Page page, bool pUnloadThumbnail)
        {
            Task.Run(() =>
            {
                if (page.Document.IsClosing)
                {
                    ClearPage(page);
                    return;
                }
                InvalidatePage(page);
            });
        }

        /// <summary>
        /// Cancels the active build when its page unloads mid-render; the lock is taken on a
        /// separate task, not on the thread raising the event.
        /// </summary>
        private void RequestPageOnUnloaded(Page page, bool pUnloadThumbnail)
        {
            Task.Run(() =>
            {
                lock (_cacheBuildSyncRoot)
                {
                    if (_activeRequest != null && _activeRequest.Page == page)
                    {
                        _activeRequest.Cancel();
                    }
                }
            });
        }

        /// <summary>
        /// The action runs while the entries lock is held, so it sees a stable entry and no build
        /// can store a result until it returns; nothing runs when the page has no entry.
        /// </summary>
        public void ProcessActionWithCachedRender(Page page, Action<ICachedRender> action)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                CanvasCacheEntry entry;
                if (_pageCacheEntries.TryGetValue(page, out entry))
                {
                    action(entry);
                }
            }
        }

        /// <summary>
        /// True while a build is running or queued.
        /// </summary>
        public bool HasPendingRenders()
        {
            lock (_cacheBuildSyncRoot)
            {
                return _activeRequest != null || _cacheBuildRequestQueue.Count > 0;
            }
        }

        /// <summary>
        /// Wait for all pages given to have valid caches.
        /// </summary>
        public void WaitForPagesToHaveValidCaches(IEnumerable<Page> pages)
        {
            // Repeats until every page either has an up-to-date entry or has no queued build; a
            // page with neither counts as done.
            while (true)
            {
                // This is a bit nuclear and blocks the main thread until the cache is built. This isn't used very much so it isn't all that bad,
                // but maybe additional granularity if a page is unloaded would be beneficial.
                Task task;
                lock (_cacheBuildSyncRoot)
                {
                    task = _processTask;
                }
                // Waited on outside the locks, since the worker needs the build lock to finish.
                task?.Wait();
                // Locks are taken in the documented order, build lock before entries lock.
                lock (_cacheBuildSyncRoot)
                lock (_pageCacheEntriesSyncRoot)
                {
                    if (pages.All(page =>
                    {
                        CanvasCacheEntry cacheEntry;
                        if (_pageCacheEntries.TryGetValue(page, out cacheEntry) && cacheEntry.IsUpToDate)
                        {
                            return true;
                        }
                        return _cacheBuildRequestQueue.All(request => request.Page != page);
                    }))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Clear all page caches, releasing memory.
        /// </summary>
        public void Clear()
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                // Each page is unsubscribed from PageOnUnloaded before its surfaces are disposed;
                // queued and running builds are left alone and may add entries again.
                foreach (KeyValuePair<Page, CanvasCacheEntry> entry in _pageCacheEntries)
                {
                    entry.Key.Unloaded -= PageOnUnloaded;
                    entry.Value.Dispose();
                }
                _pageCacheEntries.Clear();
            }
        }

        /// <summary>
        /// Invalidate the content of the given pages - forcing the cache rebuild.
        /// </summary>
        /// <param name="pages">The pages to invalidate caches for.</param>
        public void InvalidatePages(IEnumerable<Page> pages)
        {
            // Marking content stale makes the next request rebuild the page, and the whole-page
            // surface is dropped when that build is stored.
            lock (_pageCacheEntriesSyncRoot)
            {
                foreach (Page page in pages)
                {
                    CanvasCacheEntry cacheEntry;
                    if (_pageCacheEntries.TryGetValue(page, out cacheEntry))
                    {
                        cacheEntry.InvalidateContent();
                    }
                }
            }
        }

        /// <summary>
        /// Single-page form of InvalidatePages; a page without an entry is ignored.
        /// </summary>
        public void InvalidatePage(Page page)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                CanvasCacheEntry cacheEntry;
                if (_pageCacheEntries.TryGetValue(page, out cacheEntry))
                {
                    cacheEntry.InvalidateContent();
                }
            }
        }

        /// <summary>
        /// Removes and disposes the page's entry and unsubscribes its unload handler; does nothing
        /// when the page has no entry.
        /// </summary>
        private void ClearPage(Page page)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                CanvasCacheEntry cacheEntry;
                if (_pageCacheEntries.TryGetValue(page, out cacheEntry))
                {
                    _pageCacheEntries.Remove(page);
                    cacheEntry.Dispose();
                    page.Unloaded -= PageOnUnloaded;
                }
            }
        }

        /// <summary>
        /// False both for a page with no entry and for one whose entry is stale.
        /// </summary>
        public bool HasPageBuffer(Page page)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                CanvasCacheEntry cacheEntry;
                if (_pageCacheEntries.TryGetValue(page, out cacheEntry))
                {
                    return cacheEntry.IsUpToDate;
                }
            }
            return false;
        }
    }
}
