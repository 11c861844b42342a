using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Threading;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Core.Application.Rendering.RenderServices;
using Timer = Mirilix.Core.Utilities.Threading.Timer;

namespace Mirilix.Core.Application.Rendering
{
#if REPEATED_DECLARATION // older copy of RenderServices.Canvas.CanvasPageCache (src/RenderServices/Canvas/CanvasPageCache.cs, built), written for a GPU-aware engine (IRenderSurface.GpuBacked, PageView with scaleForHighRes)
    public class CanvasPageCache
    {
        private RenderService _renderService;
        Dictionary<Page, PageCacheEntry> _pageCacheEntries = new Dictionary<Page, PageCacheEntry>();
        object _pageCacheEntriesSyncRoot = new object();

        Queue<CanvasCacheBuildRequest> _cacheBuildRequestQueue = new Queue<CanvasCacheBuildRequest>();
        Task _processTask;
        object _cacheBuildSyncRoot = new object();

        private CanvasCacheBuildRequest _activeRequest;
        private bool _usingGpu;


        private readonly Func<IPDFGraphicsFactory, BBSize, IRenderSurface> _createRenderSurfaceOverride;


        const int SETTLE_TIMER = 100;
        const int BUFFER_TIME = 50;
        Timer _settleTimer;
        private double _elapsedTime;

        public CanvasPageCache(RenderService renderService, Func<IPDFGraphicsFactory, BBSize, IRenderSurface> createRenderSurfaceOverride = null,
            bool usingGpu = false)
        {
            _renderService = renderService;
            _createRenderSurfaceOverride = createRenderSurfaceOverride;

            if (_renderService.GpuContext != null)
            {
                _renderService.GpuContext.MakeCurrentFailed += (sender, e) =>
                {
                    _usingGpu = false;
                };
            }
            _usingGpu = usingGpu;
        }

        public delegate void CanvasCacheBuiltDelegate(Page page, IRenderSurface rendereCache);

        public delegate void InProgressCallback(Page page, BBRectangleF existingCacheBoundsPDF, IRenderSurface inprogressSurface, BBRectangleF inprogressBoundsPDF, bool removeTransparencyBeforePaint);

        public event CanvasCacheBuiltDelegate CanvasCacheBuilt;


        public void RequestPagesHaveValidCaches(List<PageView> pageViews, BBRectangle screenBounds, int? dimPercent,
            IPDFGraphicsFactory factory, CancellationToken cancel, int progressID = -1, InProgressCallback inprogressCallback = null)
        {
            // Queued but not yet started requests are always dropped; only the latest call's set
            // of pages is built. The request already being built is kept only if some new request
            // for the same page is satisfied by it, and is cancelled otherwise.
            lock (_cacheBuildSyncRoot)
            {
                bool activeRequestHandled = _activeRequest == null;

                _cacheBuildRequestQueue.Clear();

                List<CanvasCacheBuildRequest> anyInvalidCaches = new List<CanvasCacheBuildRequest>();

                var validPageViews = pageViews.Where(pv => !pv.Page.Disposed);
                foreach (PageView pageView in validPageViews)
                {
                    // Scale is the smaller of the width and height ratios, so the whole rotated
                    // page fits inside its on-screen bounds.
                    float widthScale = pageView.BoundsInScreen.Width / pageView.RotatedPageWidth;
                    float heightScale = pageView.BoundsInScreen.Height / pageView.RotatedPageHeight;

                    float scale = Math.Min(widthScale, heightScale);
                    BBRectangleF screenBoundsVisible = BBRectangleF.Intersect(screenBounds, pageView.BoundsInScreen);
                    BBRectangleF pdfBoundsVisible = pageView.ScreenToPDF(screenBoundsVisible);
                    CanvasCacheBuildRequest request = new CanvasCacheBuildRequest(pageView.Page, pdfBoundsVisible, dimPercent, scale, factory, pageView, progressID);
                    request.MergeCancellationToken(cancel);

                    lock (_pageCacheEntriesSyncRoot)
                    {
                        PageCacheEntry cache;
                        if (_pageCacheEntries.TryGetValue(pageView.Page, out cache))
                        {
                            // The bounds of the image cached so far are carried along so the
                            // in-progress callback can report both the old and the partly drawn
                            // area.
                            request.ExistingPDFBoundsVisible = cache.PDFBounds;
                            // A cached image is reused only when it was made by the same factory
                            // and at nearly the same scale, its request covers the newly visible
                            // bounds with the same rotation, dimming and layer states, and it has
                            // not been invalidated. Any other cached entry is marked stale, and
                            // its old image remains readable through ProcessActionWithCachedRender
                            // until the rebuild replaces it.
                            if (cache.Factory == factory && 
                                cache.BuildRequest.SatisfiesRequest(request) && 
                                Math.Abs(cache.RenderedScale - scale) < 0.0003f &&
                                cache.IsUpToDate)
                            {
                                continue;
                            }
                            cache.Invalidate();
                            anyInvalidCaches.Add(request);
                        }
                        else
                        {
                            anyInvalidCaches.Add(request);
                        }
                    }
                }
                if (anyInvalidCaches.Count == 0)
                {
                    return;
                }

                // While the running average of recent successful builds is over BUFFER_TIME
                // milliseconds, nothing is queued now; a timer reruns this call after SETTLE_TIMER
                // milliseconds with the same arguments. Each new call in that window cancels the
                // previous timer, so only the last call in a burst runs. The timer callback resets
                // _elapsedTime to zero, so the rerun always queues work.
                if (_elapsedTime > BUFFER_TIME)
                {
                    _settleTimer?.Cancel();
                    _settleTimer?.Dispose();
                    _settleTimer = new Timer((() =>
                    {
                        _settleTimer = null;
                        _elapsedTime = 0;
                        RequestPagesHaveValidCaches(pageViews, screenBounds, dimPercent, factory, cancel, progressID, inprogressCallback);
                    }), SETTLE_TIMER);
                    return;
                }

                foreach (CanvasCacheBuildRequest request in anyInvalidCaches)
                {
                    PageView pageView = request.PageView;
                    if (inprogressCallback != null)
                    {
                        // The callback turns PDF-space bounds into screen space through the
                        // requesting page view, because the render itself uses a separate page
                        // view placed at the origin.
                        request.InProgressCallback = (page, boundsCached, inprogressSurface, inprogressBoundsPDF, removeTransparencyBeforePaint) =>
                        {
                            BBRectangleF existingCachedScreenBounds = pageView.PDFToScreen(boundsCached);
                            BBRectangleF inprogressBoundsInScreen = pageView.PDFToScreen(inprogressBoundsPDF);
                            inprogressCallback(page, existingCachedScreenBounds, inprogressSurface, inprogressBoundsInScreen, removeTransparencyBeforePaint);
                        };
                    }

                    // Only the first request for the active request's page is checked against it.
                    // If the active build already covers this request, no new one is queued;
                    // otherwise the active build is cancelled and this request is queued after it.
                    if (!activeRequestHandled && _activeRequest != null && _activeRequest.Page == request.Page)
                    {
                        activeRequestHandled = true;
                        if (_activeRequest.SatisfiesRequest(request))
                        {
                            continue;
                        }
                        _activeRequest.Cancel();
                    }
                    _cacheBuildRequestQueue.Enqueue(request);
                }
                // No new request is for the active request's page, so its result is no longer
                // wanted and it is cancelled.
                if (!activeRequestHandled && _activeRequest != null)
                {
                    _activeRequest.Cancel();
                }

                // _processTask is null only when no worker is running, because GetNextRequest
                // clears it under this same lock when the queue empties. This keeps at most one
                // worker draining the queue.
                if (_cacheBuildRequestQueue.Any() && _processTask == null)
                {
                    _processTask = Task.Run(() =>
                    {
                        ProcessCanvasCacheBuildQueue();
                    });
                }
            }
        }

        private void ProcessCanvasCacheBuildQueue()
        {
            // Any exception from one build is reported and does not stop the worker.
            // _activeRequest is set and cleared under the build lock, so
            // RequestPagesHaveValidCaches always sees either the build in progress or none.
            for (CanvasCacheBuildRequest request = GetNextRequest(); request != null; request = GetNextRequest())
            {
                try
                {
                    GenerateCanvasCache(request);
                }
                catch (Exception e)
                {
                    PDFUtil.Report.ErrSilent(e);
                }
                lock (_cacheBuildSyncRoot)
                {
                    _activeRequest = null;
                }
            }
        }

        CanvasCacheBuildRequest GetNextRequest()
        {
            lock (_cacheBuildSyncRoot)
            {
                if (_cacheBuildRequestQueue.Count == 0)
                {
                    _processTask = null; // treating this as a sentinel value for safety - reset when no work to do
                    return null;
                }
                
                _activeRequest = _cacheBuildRequestQueue.Dequeue();
                return _activeRequest;
            }
        }

        void GenerateCanvasCache(CanvasCacheBuildRequest request)
        {
            DateTime started = DateTime.Now;

            if (request.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            Page page = request.Page;
            float scale = request.Scale;
            IPDFGraphicsFactory factory = request.Factory;
            float boundsWidth = request.PDFBoundsVisible.Width;
            float boundsHeight = request.PDFBoundsVisible.Height;
            // The page counts as fully visible only when the truncated visible width and height
            // equal the page size; only such renders may become FullPageRender.
            bool fullPageIsVisible = page.Width == (int) boundsWidth && page.Height == (int) boundsHeight;

            if (request.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            // The page view is placed at the origin so renderBounds is the visible area in pixels.
            // Its negated location shifts drawing so that area starts at pixel zero.
            PageView pageView = new PageView(page, BBPointF.Empty, scale, request.PageView.Rotation, scaleForHighRes: false);

            BBRectangleF renderBounds = pageView.PDFToScreen(request.PDFBoundsVisible);
            // Sizes are rounded up so partly covered pixels are kept; for example, a width of
            // 200.3 gives 201. A zero size means there is nothing visible, so nothing is rendered
            // or cached.
            int renderWidth = (int) Math.Ceiling(renderBounds.Width);
            int renderHeight = (int) Math.Ceiling(renderBounds.Height);

            BBPointF screenOffset = -renderBounds.Location;

            if (renderWidth == 0 || renderHeight == 0)
            {
                return;
            }

            IRenderSurface surface = null;

            // GPU surfaces are made through the render service's task so they are created on its
            // thread. If the created surface is not GPU backed, an ordinary surface from the
            // factory is used instead.
            if (_usingGpu)
            {
                _renderService.ProcessTask(new RenderServices.ActionRequest(() =>
                {
                    surface = _createRenderSurfaceOverride(factory, new BBSize(renderWidth, renderHeight));
                }, RenderRequestType.DocumentView));

                if (!surface.GpuBacked)
                {
                    surface.Dispose();
                    surface = factory.CreateRenderSurface(renderWidth, renderHeight);
                }
            }
            else
            {
                surface = factory.CreateRenderSurface(renderWidth, renderHeight);
            }

            RenderServices.RenderServiceRequest renderRequest = new RenderServices.RenderServiceRequest(page)
            {
                ClipRect = BBRectangleF.Empty,
                Scale = scale,
                BaseScale = 1.0f,
                DrawParams = new DrawParams
                {
                    DrawAnnotations = false,
                    Dim = request.DimPercent.HasValue,
                    DocRotation = request.PageView.Rotation
                },
                RenderSurface = surface,
                ScreenOffset = screenOffset,
                ProgressID = request.ProgressID,
                RequestType = RenderRequestType.DocumentView
            };
            renderRequest.MergeCancellationToken(request.CancellationToken);
            if (request.InProgressCallback != null)
            {
                renderRequest.InProgressCallback = (removeTransparencyBeforePaint) =>
                {
                    request.InProgressCallback(page, request.ExistingPDFBoundsVisible, surface, request.PDFBoundsVisible, removeTransparencyBeforePaint);
                };
            }

            DrawResult drawResult = _renderService.ProcessRenderRequest(renderRequest).DrawResult;

            if (drawResult == DrawResult.Success)
            {

                lock (_pageCacheEntriesSyncRoot)
                {
                    PageCacheEntry entry;
                    if (!_pageCacheEntries.TryGetValue(page, out entry))
                    {
                        entry = new PageCacheEntry();
                        page.Unloaded += PageOnUnloaded;
                        _pageCacheEntries.Add(page, entry);
                    }
                    // The entry is swapped on the render service's thread because the surface it
                    // replaces may be disposed there. The entry is added to the dictionary first
                    // and the Unloaded handler is attached only once, at creation.
                    _renderService.ProcessTask(new RenderServices.ActionRequest(() =>
                    {
                        entry.UpdateRenderCache(surface, scale, request, fullPageIsVisible, _usingGpu);
                    }, RenderRequestType.DocumentView));
                }
                CanvasCacheBuilt?.Invoke(page, surface);
            }
            else if (surface.GpuBacked)
            {
                _renderService.ProcessTask(new RenderServices.ActionRequest(() =>
                {
                    surface.Dispose();
                }, RenderRequestType.DocumentView));
            }
            else
            {
                surface.Dispose();
            }

            // _elapsedTime adds up build times, but any total below BUFFER_TIME resets it to zero.
            // Only a series of successful builds that together pass 50 ms turns on the settling
            // delay in RequestPagesHaveValidCaches.
            if (drawResult == DrawResult.Success)
            {
                TimeSpan elapsed = DateTime.Now - started;
                _elapsedTime += elapsed.TotalMilliseconds;
                if (_elapsedTime < BUFFER_TIME)
                {
                    _elapsedTime = 0;
                }
            }
        }


        private void PageOnUnloaded(Page page, bool pUnloadThumbnail)
        {
            // A closing document drops the page's entry and its surfaces; otherwise the entry is
            // only marked stale so its image can still be shown.
            if (page.Document.IsClosing)
            {
                ClearPage(page);
            }
            else
            {
                InvalidatePage(page);
            }
        }

        /// <summary>
        /// The action runs while the entry lock is held, so the entry cannot be replaced or
        /// disposed meanwhile. It must not call back into methods that need the build lock.
        /// </summary>
        public void ProcessActionWithCachedRender(Page page, IPDFGraphicsFactory factory, Action<ICachedRender> action)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                PageCacheEntry cache;
                if (_pageCacheEntries.TryGetValue(page, out cache))
                {
                    action(cache);
                }
            }
        }

        /// <summary>
        /// This blocks until every given page has an up-to-date entry. It waits on the current
        /// worker and then checks again. With no worker running and some page still missing or
        /// stale, it keeps looping until another request builds that page.
        /// </summary>
        public void WaitForPagesToHaveValidCaches(IEnumerable<Page> pages)
        {
            bool isBuilt = false;
            while (!isBuilt)
            {
                Task processTask;
                lock (_cacheBuildSyncRoot)
                {
                    processTask = _processTask;
                }
                processTask?.Wait();

                lock (_pageCacheEntriesSyncRoot)
                {
                    if (pages.All(page => 
                        {
                            PageCacheEntry cache;
                            return _pageCacheEntries.TryGetValue(page, out cache) && cache.IsUpToDate;
                        }))
                        {
                            isBuilt = true;
                        }
                }
            }
        }


        public void Clear()
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                foreach (KeyValuePair<Page, PageCacheEntry> kvp in _pageCacheEntries)
                {
                    kvp.Key.Unloaded -= PageOnUnloaded;
                    kvp.Value.Dispose(_usingGpu);
                }
                _pageCacheEntries.Clear();
            }
        }

        public void InvalidatePage(Page page)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                PageCacheEntry cache;
                if (_pageCacheEntries.TryGetValue(page, out cache))
                {
                    cache.Invalidate();
                }
            }
        }

        private void ClearPage(Page page)
        {
            lock (_pageCacheEntriesSyncRoot)
            {
                PageCacheEntry cache;
                if (_pageCacheEntries.TryGetValue(page, out cache))
                {
                    _pageCacheEntries.Remove(page);
                    cache.Dispose(_usingGpu);
                    page.Unloaded -= PageOnUnloaded;
                }
            }
        }

        public interface ICachedRender
        {
            IRenderSurface Render { get; }
            BBRectangleF PDFBounds { get; }
            float RenderedScale { get; }
            bool IsUpToDate { get; }
            IRenderSurface FullPageRender { get; }
            float FullPageRenderedScale { get; }
        }

        class PageCacheEntry : ICachedRender
        {

            public float RenderedScale { get; private set; }
            public IRenderSurface Render { get; private set; }
            public CanvasCacheBuildRequest BuildRequest { get; private set; }
            public IRenderSurface FullPageRender { get; private set; }
            public float FullPageRenderedScale { get; private set; }

            public BBRectangleF PDFBounds => BuildRequest.PDFBoundsVisible;

            public IPDFGraphicsFactory Factory => Render.PDFGraphicsFactory;

            public void Dispose(bool usingGpu)
            {
                // Render and FullPageRender may be the same surface, so it is disposed only once.
                bool disposedViaFullRender = Render == FullPageRender && Render != null;
                // With the GPU now off, a GPU-backed surface is not disposed here but kept in a
                // field.
                if (usingGpu || !Render.GpuBacked)
                {
                    Render?.Dispose();
                }
                else
                {
                    _renderSurfaceDoNotDispose = Render;
                }
                if (!disposedViaFullRender)
                {
                    if (usingGpu || FullPageRender?.GpuBacked != true)
                    {
                        FullPageRender?.Dispose();
                    }
                    else
                    {
                        _renderSurfaceDoNotDispose = FullPageRender;
                    }
                }
            }

            public void Invalidate()
            {
                IsUpToDate = false;
            }

            public void UpdateRenderCache(IRenderSurface surface, float scale, CanvasCacheBuildRequest buildRequest, bool fullPageIsVisible, bool usingGpu = false)
            {
                // The previous Render is left alone when it is also FullPageRender, because that
                // surface is still in use.
                if (Render != FullPageRender || Render == null)
                {
                    if (usingGpu || Render?.GpuBacked != true)
                    {
                        Render?.Dispose();
                    }
                    else
                    {
                        _renderSurfaceDoNotDispose = Render;
                    }
                }
                RenderedScale = scale;
                Render = surface;
                BuildRequest = buildRequest;
                IsUpToDate = true;

                // FullPageRender only moves to a larger scale. With a new full-page render at 2.0
                // over one kept at 1.5, the old surface is disposed and the new one is kept. At a
                // lower scale, the higher-scale full-page image stays.
                if (fullPageIsVisible && scale > FullPageRenderedScale)
                {
                    FullPageRender?.Dispose();
                    FullPageRenderedScale = scale;
                    FullPageRender = surface;
                }
            }
            
            private IRenderSurface _renderSurfaceDoNotDispose;
            public bool IsUpToDate { get; private set; } = true;
        }

        
        /// <summary>
        /// A hash of each optional content group's on/off state, in order, so a layer toggle makes
        /// cached renders fail SatisfiesRequest.
        /// </summary>
        private static int GetLayerStatesHash(Page page)
        {
            List<bool> layerStates = page.GetOCGroups().Select(ocg => ocg.On).ToList();
            int hash = 17;
            for (int i = 0; i < layerStates.Count; i++)
            {
                hash = hash * 23 + layerStates[i].GetHashCode();
            }

            return hash;
        }

        private class CanvasCacheBuildRequest : CancellableRenderRequest
        {
            public Page Page;
            public BBRectangleF PDFBoundsVisible;
            public BBRectangleF ExistingPDFBoundsVisible;
            public float Scale;
            public IPDFGraphicsFactory Factory;
            public int? DimPercent;
            private int _layerStatesHash;

            public InProgressCallback InProgressCallback;
            public int ProgressID;
            public PageView PageView;

            public CanvasCacheBuildRequest(Page page, BBRectangleF pdfBoundsVisible, int? dimPercent, float scale, IPDFGraphicsFactory factory, PageView pageView, int progressID)
            {
                Page = page;
                PDFBoundsVisible = pdfBoundsVisible;
                Scale = scale;
                Factory = factory;
                PageView = pageView;
                ProgressID = progressID;
                DimPercent = dimPercent;
                _layerStatesHash = GetLayerStatesHash(page);
            }

            public bool SatisfiesRequest(CanvasCacheBuildRequest request)
            {
                // Scale must match exactly here, while the cache check in
                // RequestPagesHaveValidCaches allows a 0.0003 difference.
                return Page == request.Page &&
                       PDFBoundsVisible.Contains(request.PDFBoundsVisible) &&
                       PageView.Rotation == request.PageView.Rotation &&
                       Scale == request.Scale && DimPercent == request.DimPercent &&
                       Factory == request.Factory &&
                       _layerStatesHash == request._layerStatesHash;
            }
        }
    }
#endif
}

namespace Mirilix.Core.Application.Rendering.RenderServices.Bitmap
{
    public class RenderToBitmapRequest : BaseRenderRequest
    {
        public Page Page { get; set; }
        public float Scale { get; set; } = 1f;
        public float BaseScale { get; set; } = 1f;
        public int PageRotation { get; set; }
        public BBPointF ScreenOffset { get; set; } = BBPointF.Empty;
        public DrawParams DrawParams { get; set; }
        public IPDFGraphicsFactory GraphicsFactory { get; set; }
        public int ProgressID { get; set; } = -1;
        public BBRectangleF Frame { get; set; } = BBRectangleF.Empty;
    }

    public class RenderToBitmapResponse : IDisposable
    {
        public RenderToBitmapRequest Request;
        public readonly IRenderSurface RenderSurface;
        public readonly DradeZa.PDFGraphics.Rendering.APDFGraphics Graphics;
        public DrawResult Result;

        public RenderToBitmapResponse(RenderToBitmapRequest request, IRenderSurface renderSurface, DradeZa.PDFGraphics.Rendering.APDFGraphics graphics, DrawResult result)
        {
            this.Request = request;
            this.RenderSurface = renderSurface;
            this.Graphics = graphics;
            this.Result = result;
        }

        public void Dispose()
        {
            RenderSurface?.Dispose();
            Graphics?.Dispose();
        }
    }

    public class BatchRenderToBitmapRequest : BaseRenderRequest
    {
        public IEnumerable<RenderToBitmapRequest> RenderRequests { get; }

        public BatchRenderToBitmapRequest(IEnumerable<RenderToBitmapRequest> requests)
        {
            this.RenderRequests = requests;
        }
    }

    public class BatchRenderToBitmapResponse
    {
        public readonly BatchRenderToBitmapRequest Request;
        public IEnumerable<RenderToBitmapResponse> Responses { get; }
        
        public BatchRenderToBitmapResponse(BatchRenderToBitmapRequest request, IEnumerable<RenderToBitmapResponse> responses)
        {
            this.Request = request;
            this.Responses = responses;
        }
    }

    public class RenderToBitmapService
    {
        private readonly RenderService _renderService;
        public RenderToBitmapService(RenderService renderService)
        {
            _renderService = renderService;
        }

        public void QueueRenderRequest(RenderToBitmapRequest request, Action<RenderToBitmapResponse> onCompleted)
        {
            RenderServices.RenderServiceRequest renderServiceRequest = BuildRenderServiceRequest(request);
            _renderService.QueueRenderRequest(renderServiceRequest, result =>
            {
                onCompleted(new RenderToBitmapResponse(request, renderServiceRequest.RenderSurface, renderServiceRequest.Graphics, result.DrawResult));
            });
        }

        public void QueueRenderRequest(BatchRenderToBitmapRequest requests, Action<BatchRenderToBitmapResponse> onCompleted)
        {
            List<RenderServices.RenderServiceRequest> serviceRequests = new List<RenderServices.RenderServiceRequest>();
            foreach (RenderToBitmapRequest request in requests.RenderRequests)
            {
                serviceRequests.Add(BuildRenderServiceRequest(request));
            }

            RenderServices.BatchRenderServiceRequest batchRenderServiceRequest = new RenderServices.BatchRenderServiceRequest(serviceRequests, requests.RequestType);
            batchRenderServiceRequest.MergeCancellationToken(requests.CancellationToken);

            _renderService.QueueRenderRequest(batchRenderServiceRequest,
                response =>
                {
                    IEnumerable<RenderToBitmapResponse> results =
                        response.Responses.Select(r => new RenderToBitmapResponse(r.Request.Tag as RenderToBitmapRequest, r.Request.RenderSurface, r.Request.Graphics, r.DrawResult));

                    onCompleted(new BatchRenderToBitmapResponse(requests, results));
                });
        }

        private static RenderServices.RenderServiceRequest BuildRenderServiceRequest(RenderToBitmapRequest request)
        {
            // An empty Frame means the whole crop box. Otherwise the frame is clipped to the crop
            // box.
            BBRectangleF frame = request.Frame.IsEmpty ? request.Page.CropBox : BBRectangleF.Intersect(request.Frame, request.Page.CropBox);
            
            // For pages turned 90 or 270 degrees, width and height are swapped. For example, a 600
            // by 800 frame at scale 0.5 gives a 400 by 300 surface.
            bool pageIsLandscape = request.Page.Rotate % 360 == 90 || request.Page.Rotate % 360 == 270;
            int width = (int) Math.Round((pageIsLandscape ? frame.Height : frame.Width) * request.Scale);
            int height = (int) Math.Round((pageIsLandscape ? frame.Width : frame.Height) * request.Scale);

            IRenderSurface renderSurface = request.GraphicsFactory.CreateRenderSurface(width, height);

            // set up a pretransform to the PDF graphics;
            // we need to take into account that we might be rendering a cropped portion of the page
            // and that the crop box could be offset from the MediaBox.
            BBRectangleF renderArea = new BBRectangleF(
                frame.X - request.Page.CropBox.X, frame.Y - request.Page.CropBox.Y,
                frame.Width, frame.Height);

            BBMatrix pretransform = BBMatrix.Identity;
            int rotate = request.PageRotation;
            // The translation depends on the requested rotation. Rotations other than 0, 90, 180
            // and 270 get no translation.
            switch (rotate)
            {
                case 0:
                    pretransform = BBMatrix.Translation(-renderArea.X, request.Page.CropBox.Height - renderArea.Y - renderArea.Height);
                    break;
                case 90:
                    pretransform = BBMatrix.Translation(-renderArea.X, -renderArea.Y);
                    break;
                case 180:
                    pretransform = BBMatrix.Translation(request.Page.CropBox.Width - renderArea.X - renderArea.Width, -renderArea.Y);
                    break;
                case 270:
                    pretransform = BBMatrix.Translation(request.Page.CropBox.Width - renderArea.X - renderArea.Width, request.Page.CropBox.Height - renderArea.Y - renderArea.Height);
                    break;
            }

            // The transform is written into the caller's DrawParams object, so that object's
            // PostTransformMatrix is replaced.
            request.DrawParams.PostTransformMatrix = pretransform;

            RenderServices.RenderServiceRequest renderRequest = new RenderServices.RenderServiceRequest(request.Page)
            {
                RenderSurface = renderSurface,
                ScreenOffset = request.ScreenOffset,
                ClipRect = frame,
                Scale = request.Scale,
                BaseScale = request.BaseScale,
                DrawParams = request.DrawParams,
                ProgressID = request.ProgressID,
                RequestType = request.RequestType,
                Tag = request
            };
            renderRequest.MergeCancellationToken(request.CancellationToken);
            return renderRequest;
        }
    }
}
