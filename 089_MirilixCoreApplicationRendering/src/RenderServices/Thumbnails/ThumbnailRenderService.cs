using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace Mirilix.Core.Application.Rendering.RenderServices.Thumbnails
{
    /// <summary>
    /// Responsible for generating thumbnails and caching them
    /// </summary>
    public class ThumbnailRenderService
    {
        /// Queue is operated on from multiple _task threads, since operations on a queue are not atomic
        /// (Enqueue operation), this could cause issues.
        ///
        /// It is also queued on from differing threads
        private readonly Queue<Task> _taskQueue = new Queue<Task>();
        private readonly object _taskQueueSyncRoot = new object();
        private Task _processTask;

        private readonly RenderService _renderService;
        private readonly ThumbnailCache _cache;

        public ThumbnailRenderService(RenderService renderService, Documents documents = null)
        {
            _renderService = renderService;
            _cache = new ThumbnailCache(_renderService, documents);
            _cache.ThumbnailBuilt += CacheOnThumbnailBuilt;
        }

        public delegate void ThumbnailBuiltDelegate(Page page, IRenderSurface thumbnail);

        public event ThumbnailBuiltDelegate ThumbnailBuilt;
        private void CacheOnThumbnailBuilt(Page page, IRenderSurface thumbnail)
        {
            ThumbnailBuilt?.Invoke(page, thumbnail);
        }

        /// <summary>
        ///     Queues the request for the background _task and returns the task that
        ///     completes once the request has been processed
        /// </summary>
        /// <param name="request"></param>
        private Task<ThumbnailRenderResult> QueueRenderRequest(ThumbnailRenderRequest request)
        {
            Task<ThumbnailRenderResult> task = null;

            // Created unstarted. ProcessQueue runs it with RunSynchronously, so requests execute
            // strictly in queue order on the worker thread.
            task = new Task<ThumbnailRenderResult>(() => HandleRequest(request));

            lock (_taskQueueSyncRoot) {
                _taskQueue.Enqueue(task);
            }

            // The worker clears _processTask under this lock, so a task queued while it is exiting
            // still gets a worker.
            lock (_taskQueueSyncRoot) {
                if (_processTask == null) {
                    _processTask = Task.Run(() => ProcessQueue());
                }
            }

            return task;
        }

        private void ProcessQueue()
        {
            Task t;
            while ((t = GetNextTask()) != null) {
                t.RunSynchronously();
            }
        }

        private Task GetNextTask()
        {
            lock (_taskQueueSyncRoot) {
                if (_taskQueue.Count == 0) {
                    _processTask = null;
                    return null;
                }

                return _taskQueue.Dequeue();
            }
        }

        /// <summary>
        /// Draws the cached thumbnail and then the page's annotations over it. Without a cached
        /// thumbnail, it draws a light grey placeholder instead. Success is false only when the
        /// annotation pass fails or an exception is caught.
        /// </summary>
        private ThumbnailRenderResult HandleRequest(ThumbnailRenderRequest request)
        {
            try {
                var graphics = request.Graphics;
                var success = true;
                //first we need to tell the surface what is directly under the annotations.
                //so normally we have a background image -- which is the cached portion and the not active document page
                //and then we draw the active document page -- however the conditions for annotations are different
                //so the classic app, although duplicative just sets a transform and then redraws the image

                //we also don't render any additional stuff which makes it easier, there is no polylines
                //and the background is transparent (at least that is how it was in the classic app)

                void RenderAction(IRenderSurface thumbnail)
                {
                    graphics.DrawRenderSurface(thumbnail, request.PageBoundsInSurface, PixelSnapMode.Round);

                    if (request.Page.Annotations.AnnotationWithRemoteCount > 0) {
                        //we only want to print annotations that are not set to no print/hidden
                        graphics.PushGS(GSCloneEnum.Full);
                        graphics.TranslateTransform(request.PageBoundsInSurface.X, request.PageBoundsInSurface.Y);
                        // Uses the same aspect fit as the bitmap so annotations line up with it.
                        // For example, bounds of 100x130 on a 612x792 page give min(0.163, 0.164)
                        // = 0.163.
                        float ratio = Math.Min(request.PageBoundsInSurface.Width / request.Page.Width, request.PageBoundsInSurface.Height / request.Page.Height);

                        var serviceRequest = new RenderServiceRequest(request.Page) {
                            Graphics = graphics,
                            ClipRect = request.Page.CropBox, //for annotations
                            DrawParams = new DrawParams {
                                DrawPage = false, //if using active graphics then it has already been drawn in the preceding block
                                AnnotationDimInfo = request.AnnotationDimInfo
                            },
                            Scale = ratio,
                            BaseScale = request.BaseScale,
                            RequestType = RenderRequestType.ThumbnailView
                        };
                        var renderResult = _renderService.ProcessRenderRequest(serviceRequest);
                        success = renderResult.DrawResult == DrawResult.Success;

                        graphics.PopGS();
                    }
                }

                // RenderAction runs under the cache lock, so the thumbnail cannot be disposed
                // mid-draw.
                if (!_cache.TryProcessActionWithCachedThumbnail(request.Page, request.Graphics.PDFGraphicsFactory, RenderAction)) {
                    var smooting = graphics.SmoothingMode;
                    // The previous smoothing mode is restored afterwards, leaving the caller's
                    // graphics unchanged.
                    graphics.SmoothingMode = PDFSmoothingMode.None;
                    var rectangle = request.PageBoundsInSurface;
                    // Shrinks the placeholder by 1 px on each side.
                    rectangle.Inflate(-1, -1);
                    graphics.FillRectangle(graphics.CreateBrush(PDFColors.LightGray), rectangle);
                    graphics.SmoothingMode = smooting;
                }

                return new ThumbnailRenderResult() { Success = success };
            } catch (Exception e) {
                PDFUtil.Report.ErrSilent(e);
                return new ThumbnailRenderResult() { Success = false };
            }
        }

        public ThumbnailRenderResult ProcessRenderRequest(ThumbnailRenderRequest request)
        {
            // Blocks until the worker reaches and finishes this request. Calling it from inside a
            // queued request would never return.
            return QueueRenderRequest(request).Result;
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

        public void StopThumbnailLoad()
        {
            _cache.StopThumbnailLoad();
        }
    }

    /// <summary>
    /// Success defaults to false.
    /// </summary>
    public class ThumbnailRenderResult
    {
        public bool Success = false;
    }

    public class ThumbnailRenderRequest
    {
        public APDFGraphics Graphics;
        public BBRectangle PageBoundsInSurface;
        public Page Page;
        public float BaseScale;
        public IAnnotationDimInfo AnnotationDimInfo;
    }
}
