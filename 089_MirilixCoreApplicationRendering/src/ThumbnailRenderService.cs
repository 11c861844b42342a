/*
 * Draws page thumbnails onto a caller's graphics. Each request copies the cached thumbnail into
 * the target bounds and overlays markups when the page has annotations counted by
 * AnnotationWithRemoteCount; a white placeholder is drawn when no thumbnail is cached. Requests
 * run one at a time on a background queue consumer, and ProcessRenderRequest blocks until its own
 * request has run. Thumbnails are built and held by a ThumbnailCache, whose build events are
 * re-raised as ThumbnailBuilt, and the remaining public methods pass straight through to that
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using APDFGraphics = DradeZa.PDFGraphics.Rendering.APDFGraphics;
using PDFGraphics = DradeZa.PDFGraphics;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using PDFSmoothingMode = DradeZa.PDFGraphics.Rendering.PDFSmoothingMode;

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    ///     Only request you'll ever need to get an image of a Page
    /// </summary>
    public class ThumbnailRenderRequest
    {
        /// <summary>
        ///     This is the Graphics OBJECT to draw to, this is drawn ONTO, and then can be played to
        ///     a Control or an image.
        /// </summary>
        public APDFGraphics Graphics;

        /// <summary>
        ///     This is the Page to draw
        /// </summary>
        public Page Page;

        /// <summary>
        ///     Where should the page be drawn?
        /// </summary>
        public BBRectangle PageBoundsInSurface;

        /// <summary>
        /// Passed on unchanged as the BaseScale of the markup request.
        /// </summary>
        public float BaseScale;
    }

    /// <summary>
    ///     Result from the render request
    /// </summary>
    public class ThumbnailRenderResult
    {
        /// <summary>
        ///     Did the call to DrawPageAndMarkups succeed
        /// </summary>
        public bool Success;
    }

    /// <summary>
    /// Uses the same serial-queue pattern as CanvasRenderService, but only for thumbnail render
    /// requests.
    /// </summary>
    public class ThumbnailRenderService
    {
        /// <summary>
        ///     Save the currently going task so that we don't accidentally start 2 simultaneous things.
        /// </summary>
        private Task _processTask;

        private RenderService _renderService;

        private ThumbnailCache _cache;

        /// <summary>
        ///     Protect the queue access
        /// </summary>
        private readonly object _taskQueueSyncRoot = new object();

        /// <summary>
        ///     Queue used to process all the done-for-you-threaded-actions
        /// </summary>
        private readonly Queue<Task> _taskQueue = new Queue<Task>();

        /// <summary>
        /// documents is handed to the thumbnail cache as given and defaults to null.
        /// </summary>
        public ThumbnailRenderService(RenderService renderService, Documents documents = null)
        {
            _renderService = renderService;

            _cache = new ThumbnailCache(_renderService, documents);
            _cache.ThumbnailBuilt += CacheOnThumbnailBuilt;
        }

        private void CacheOnThumbnailBuilt(Page page, IRenderSurface thumbnail)
        {
            ThumbnailBuilt?.Invoke(page, thumbnail);
        }

        /// <summary>
        /// The task is created unstarted and enqueued. A consumer is started only when none is
        /// running, and GetNextTask clears the marker under the same lock once the queue drains.
        /// </summary>
        private Task<ThumbnailRenderResult> QueueRenderRequest(ThumbnailRenderRequest request)
        {
            Task<ThumbnailRenderResult> task = new Task<ThumbnailRenderResult>(() =>
            {
                return HandleRequest(request);
            });
            lock (_taskQueueSyncRoot)
            {
                _taskQueue.Enqueue(task);
            }

            lock (_taskQueueSyncRoot)
            {
                if (_processTask == null)
                {
                    _processTask = Task.Run(ProcessQueue);
                }
            }

            return task;
        }

        public event ThumbnailBuiltDelegate ThumbnailBuilt;

        private async Task ProcessQueue()
        {
            Task task = GetNextTask();
            while (task != null)
            {
                task.Start();

                // Queued tasks only run HandleRequest, which catches every exception, so awaiting
                // them here does not throw.
                await task;

                task = GetNextTask();
            }
        }

        private Task GetNextTask()
        {
            lock (_taskQueueSyncRoot)
            {
                if (_taskQueue.Count == 0)
                {
                    _processTask = null;
                    return null;
                }
                return _taskQueue.Dequeue();
            }
        }

        /// <summary>
        /// Returns Success false only when an exception occurs or the markup pass does not return
        /// Completed; a missing thumbnail still counts as success.
        /// </summary>
        private ThumbnailRenderResult HandleRequest(ThumbnailRenderRequest request)
        {
            try
            {
                PDFGraphics.Rendering.APDFGraphics graphics = request.Graphics;

                bool success = true;

                // Runs only when the cache has a thumbnail for the page; the thumbnail is
                // stretched into PageBoundsInSurface without pixel snapping.
                System.Action<DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface> drawRenderToGraphic = (thumbnail =>
                {
                    graphics.DrawRenderSurface(thumbnail, request.PageBoundsInSurface,
                        PixelSnapMode.None);

                    if (request.Page.Annotations.AnnotationWithRemoteCount > 0)
                    {
                        // Only the transform is saved, because only the transform is changed
                        // before the matching PopGS.
                        graphics.PushGS(GSCloneEnum.CTM);

                        graphics.TranslateTransform(request.PageBoundsInSurface.X, request.PageBoundsInSurface.Y);
                        // Markups are scaled to fit the bounds while keeping the page's aspect
                        // ratio. For example, 100×150 bounds for a 612×792 page give min(0.163,
                        // 0.189) = 0.163.
                        float scaleToFit = Math.Min(
                            request.PageBoundsInSurface.Width/(float) request.Page.Width,
                            request.PageBoundsInSurface.Height/(float) request.Page.Height);

                        RenderServiceRequest renderRequest = new RenderServiceRequest()
                        {
                            Graphics = graphics,
                            ClipRect = request.Page.CropBox,
                            Page = request.Page,
                            DrawParams = new DrawParams()
                            {
                                DrawPage = false,
                            },
                            Scale = scaleToFit,
                            BaseScale = request.BaseScale,
                            RequestType = RenderRequestType.ThumbnailView
                        };
                        DrawResult renderResult =
                            _renderService.ProcessRenderRequest(renderRequest);
                        // success becomes false unless the markup pass returns Completed.
                        success = renderResult == DrawResult.Completed;

                        graphics.PopGS();
                    }
                });

                // When no cached thumbnail is available, a white rectangle inset one pixel on each
                // side stands in for the page, drawn with HighSpeed smoothing that is restored
                // afterwards.
                if (!_cache.TryProcessActionWithCachedThumbnail(request.Page, request.Graphics.PDFGraphicsFactory, drawRenderToGraphic))
                {
                    var oldSmoothing = graphics.SmoothingMode;
                    graphics.SmoothingMode = DradeZa.PDFGraphics.Rendering.PDFSmoothingMode.HighSpeed;

                    BBRectangle rect = request.PageBoundsInSurface;
                    rect.Inflate(-1, -1);
                    graphics.FillRectangle(graphics.CreateBrush(DradeZa.PDFGraphics.Rendering.PDFColors.White), rect);

                    graphics.SmoothingMode = oldSmoothing;
                }

                return new ThumbnailRenderResult { Success = success };
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                return new ThumbnailRenderResult { Success = false };
            }
        }

        /// <summary>
        /// Blocks the calling thread until this request has run behind all earlier queued thumbnail
        /// requests.
        /// </summary>
        public ThumbnailRenderResult ProcessRenderRequest(ThumbnailRenderRequest request)
        {
            var queueResult = QueueRenderRequest(request);
            return queueResult.Result;
        }

        public void RequestPagesHaveValidThumbnailsCached(List<Page> pages, int renderSize, IPDFGraphicsFactory factory)
        {
            _cache.RequestPagesHaveValidThumbnails(pages, renderSize, factory);
        }

        public bool PagesHaveValidThumbnailsCached(List<Page> pages, int renderSize, IPDFGraphicsFactory factory)
        {
            return _cache.PagesHaveValidThumbnails(pages, renderSize, factory);
        }

        public void WaitForCacheToBeReady()
        {
            _cache.WaitForThumbnailQueueToComplete();
        }

        /// <summary>
        /// Clears the cache at once, without waiting behind pending queued thumbnail draws.
        /// </summary>
        public void ClearCache()
        {
            _cache.Clear();
        }

        public void StopThumbnailLoad()
        {
            _cache.StopThumbnailLoad();
        }

        public delegate void ThumbnailBuiltDelegate(Page page, IRenderSurface thumbnail);
    }
}
