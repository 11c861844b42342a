/*
 * Draws the visible page views of a canvas onto a graphics target. Each request fills the
 * background, then draws every page as a white sheet with its cached page render, a border and
 * viewport overlays, and finally sends markup drawing to the RenderService in one batch. Render
 * requests and queued actions share one queue, and a single background consumer runs them in
 * order, so queued draws and queued cache clears run one at a time. ProcessRenderRequest blocks
 * the caller until its queued draw finishes. Cached page images come from a CanvasPageCache, whose
 * build events are re-raised as CanvasBuilt, and GPU drawing of those images is switched off for
 * good once the GPU context reports a failed MakeCurrent.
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
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering.RenderServices.Canvas;

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    ///     This class is the exposed interface to the RenderSerice.  It deals in more GUI-specific requests than the
    ///     RenderService does such as scale and rotation.
    /// </summary>
    public class CanvasRenderService
    {
        /// <summary>
        ///     Protect the queue access
        /// </summary>
        private readonly object _taskQueueSyncRoot = new object();

        /// <summary>
        ///     Queue used to process all the done-for-you-threaded-actions
        /// </summary>
        private readonly Queue<Task> _taskQueue = new Queue<Task>();

        /// <summary>
        ///     Save the currently going task so that we don't accidentally start 2 simultaneous things.
        /// </summary>
        private Task _processTask;

        /// <summary>
        /// Shared renderer that receives draw actions and markup batches; its GpuContext also
        /// decides whether a failure handler is attached in the constructor.
        /// </summary>
        private RenderService _renderService;

        /// <summary>
        /// Holds the per-page cached renders; it is built from the same RenderService in the
        /// constructor.
        /// </summary>
        private CanvasPageCache _pageCache;

        /// <summary>
        /// When true, cached page images are copied through the RenderService instead of directly
        /// on the queue thread; MakeCurrentFailed clears it and nothing sets it back.
        /// </summary>
        private bool _useGpu;

        /// <summary>
        /// Wires the page cache's build event to CanvasBuilt and, only when the RenderService has a
        /// GPU context, attaches a handler that disables GPU drawing.
        /// </summary>
        public CanvasRenderService(RenderService renderService, bool pUseGpu = false, Func<IPDFGraphicsFactory, BBSize, IRenderSurface> createRenderSurfaceOverride = null)
        {
            _renderService = renderService;

            _useGpu = pUseGpu;
            _pageCache = new CanvasPageCache(_renderService);
            _pageCache.CanvasCacheBuilt += PageCacheOnCanvasBuilt;
            if (_renderService.GpuContext != null)
            {
                // The handler only ever turns GPU drawing off, so one failure keeps every later
                // draw on the non-GPU path for the life of this service.
                _renderService.GpuContext.MakeCurrentFailed += (sender, e) => { _useGpu = false; };
            }
        }

        private void PageCacheOnCanvasBuilt(Page page, IRenderSurface render, long loadWaitTime, long drawWaitTime, bool isFirstDraw)
        {
            CanvasBuilt?.Invoke(page, render, loadWaitTime, drawWaitTime, isFirstDraw);
        }

        /// <summary>
        /// The task is created unstarted so that only the queue consumer starts it; the caller gets
        /// it back to wait on its result.
        /// </summary>
        private Task<CanvasRenderResult> QueueRenderRequest(CanvasRenderRequest request)
        {
            var task = new Task<CanvasRenderResult>(() => { return HandleRequest(request); });
            lock (_taskQueueSyncRoot)
            {
                _taskQueue.Enqueue(task);
            }
            lock (_taskQueueSyncRoot)
            {
                // A null _processTask means no consumer is running. GetNextTask clears it under
                // this same lock only when it finds the queue empty, so the item enqueued above is
                // always picked up, either by the running consumer or by the one started here.
                if (_processTask == null)
                {
                    _processTask = Task.Run(ProcessQueue);
                }
            }
            return task;
        }

        public event CanvasBuiltDelegate CanvasBuilt;

        /// <summary>
        /// Runs an arbitrary action on the same serial queue as render requests, after everything
        /// already queued; the caller does not wait and gets no handle to the task.
        /// </summary>
        public void QueueTask(Action action)
        {
            lock (_taskQueueSyncRoot)
            {
                _taskQueue.Enqueue(new Task(action));
            }

            lock (_taskQueueSyncRoot)
            {
                if (_processTask == null)
                {
                    _processTask = Task.Run(ProcessQueue);
                }
            }
        }

        /// <summary>
        /// Runs queued tasks strictly one after another. An exception in one task is reported and
        /// the loop moves on to the next task.
        /// </summary>
        private async Task ProcessQueue()
        {
            Task task = GetNextTask();
            while (task != null)
            {
                // Enqueued tasks are cold, so the consumer starts each one here and awaits it
                // before dequeuing the next, which keeps at most one queued item running at a
                // time.
                task.Start();

                try
                {
                    await task;
                }
                catch (Exception e)
                {
                    // Faults from actions passed to QueueTask end up here and the loop continues;
                    // render requests already catch their own exceptions inside HandleRequest.
                    PDFUtil.Report.ErrSilent(e);
                }

                task = GetNextTask();
            }
        }

        /// <summary>
        /// Dequeues under the queue lock; on an empty queue it also clears _processTask inside the
        /// same lock, which ends the consumer loop and lets the next enqueue start a fresh
        /// consumer.
        /// </summary>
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
        /// Runs on the queue consumer. The first result value is true only if every markup response
        /// is Success or there was no markup work. The second is true only if every page view's
        /// cached render was drawn and up to date. Any exception makes both values false.
        /// </summary>
        private CanvasRenderResult HandleRequest(CanvasRenderRequest request)
        {
            try
            {
                // When no graphics was supplied, a Normal graphics is created on the request's
                // surface and stored back on the request, so the markup requests built below use
                // that same object.
                if (request.Graphics == null)
                {
                    request.Graphics = request.Surface.PDFGraphicsFactory.CreatePDFGraphics(request.Surface, APDFGraphicsType.Normal);
                }

                APDFGraphics graphics = request.Graphics;
                List<RenderServices.RenderServiceRequest> markupRequests = new List<RenderServices.RenderServiceRequest>();
                // The whole clip rectangle is filled with the request's background color before
                // any page is drawn; each page then paints over its own area.
                using (IPDFBrush brushDocBackground = graphics.CreateBrush(request.BackgroundColor))
                {
                    _renderService.ProcessTask(
                        new RenderServices.ActionRequest(() =>
                        {
                            graphics.FillRectangle(brushDocBackground,
                                request.ScreenClipRect);
                        }, RenderRequestType.Markups));
                }

                var allPageContentDrawn = true;
                foreach (var pageView in request.PageViews)
                {
                    #region Draw Background and border

                    // The border is skipped when the clip rectangle lies wholly inside the page,
                    // since no page edge is on screen then.
                    var drawBorder = !pageView.BoundsInScreen.Contains(request.ScreenClipRect);
                    // Each page's screen bounds are filled white first, so any part of the page
                    // not covered by the cached image shows white rather than the background
                    // color.
                    using (IPDFBrush brushWhite = graphics.CreateBrush(BBColor.White))
                    {
                        _renderService.ProcessTask(
                            new RenderServices.ActionRequest(() =>
                            {
                                graphics.FillRectangle(brushWhite, pageView.BoundsInScreen);
                            }, RenderRequestType.Markups));
                    }
                    #endregion Draw Background and border

                    #region Draw Page
                    // This stays false unless the page-view branch below runs with an up-to-date
                    // cache. The full-image branch and a skipped action both leave it false, and
                    // then the whole result reports that not all content was drawn.
                    var latestPageContentDrawn = false;
                    _pageCache.ProcessActionWithCachedRender(pageView.Page,
                        action: (cachedRender) =>
                        {
                            // In full-image mode, the whole-page render is stretched over the page
                            // bounds first. The partial render is drawn on top only when it was
                            // rendered at a higher scale than the full image.
                            if (SweetenWithFullImage && cachedRender.FullPageRender != null)
                            {
                                var bhitRect = SnapCacheRectToPixels(pageView.BoundsInScreen,
                                    cachedRender.FullPageRender.Size, pageView.CurrentScale,
                                    cachedRender.FullPageRenderedScale);

                                graphics.DrawRenderSurface(cachedRender.FullPageRender,
                                    bhitRect.X,
                                    bhitRect.Y,
                                    bhitRect.Width,
                                    bhitRect.Height);
                                if (cachedRender.RenderedScale >
                                    cachedRender.FullPageRenderedScale)
                                {
                                    // The partial render covers only cachedRender.PDFBounds, so
                                    // its position comes from converting those PDF bounds to
                                    // screen, not from the page bounds.
                                    bhitRect = SnapCacheRectToPixels(
                                        pageView.PDFToScreen(cachedRender.PDFBounds),
                                        cachedRender.Render.Size, pageView.CurrentScale,
                                        cachedRender.RenderedScale);
                                    graphics.DrawRenderSurface(cachedRender.Render,
                                        bhitRect.X,
                                        bhitRect.Y,
                                        bhitRect.Width,
                                        bhitRect.Height);
                                }
                            }
                            else // PAGE VIEW 
                            {
                                // Page-view mode draws only the cached partial render, placed at
                                // its PDF bounds converted to screen.
                                var cacheScreenBounds = SnapCacheRectToPixels(
                                    pageView.PDFToScreen(cachedRender.PDFBounds), cachedRender.Render.Size,
                                    pageView.CurrentScale, cachedRender.RenderedScale);
                                Action drawCacheToCanvas = () =>
                                {
                                    // The cache surface is flushed immediately before it is used
                                    // as the drawing source.
                                    cachedRender.Render.Flush();

                                    graphics.DrawRenderSurface(cachedRender.Render, cacheScreenBounds.X,
                                        cacheScreenBounds.Y, cacheScreenBounds.Width,
                                        cacheScreenBounds.Height);
                                };
                                // With GPU drawing on, the copy is handed to the RenderService as
                                // a Markups action; otherwise it runs right here on the queue
                                // thread.
                                if (_useGpu)
                                {
                                    _renderService.ProcessTask(new RenderServices.ActionRequest(drawCacheToCanvas, RenderRequestType.Markups));
                                }

                                else
                                {
                                    drawCacheToCanvas();
                                }

                                latestPageContentDrawn = cachedRender.IsUpToDate;
                            }
                        });

                    // A single page with stale or missing content makes allPageContentDrawn false
                    // for the whole request.
                    allPageContentDrawn &= latestPageContentDrawn;

                    #endregion Draw Page 

                    _renderService.ProcessTask(
                        new RenderServices.ActionRequest(() =>
                        {
                            #region Draw Border around page

                            // The border and the viewports are drawn after the page image, so they
                            // sit on top of it.
                            if (drawBorder)
                            {
                                // Active pages get the link-border color and all other pages get
                                // black.
                                using (
                                    IPDFPen p =
                                        graphics.CreatePen(pageView.IsActivePage
                                            ? PDFColors.LinkBorder
                                            : PDFColors.Black))
                                {
                                    // Smoothing is turned off so the one-pixel outline stays
                                    // crisp, and it is restored afterwards so later drawing keeps
                                    // the caller's mode.
                                    PDFSmoothingMode oldSmoothing = graphics.SmoothingMode;
                                    graphics.SmoothingMode = PDFSmoothingMode.None;
                                    // The rectangle grows by half a pixel on every side. For
                                    // example, bounds X=10 and W=100 give an outline from 9.5 to
                                    // 110.5, which puts the line just outside the page edge
                                    // instead of over its content.
                                    graphics.DrawRectangle(
                                        p,
                                        pageView.BoundsInScreen.X - 0.5f,
                                        pageView.BoundsInScreen.Y - 0.5f,
                                        pageView.BoundsInScreen.Width + 1f,
                                        pageView.BoundsInScreen.Height + 1f);
                                    graphics.SmoothingMode = oldSmoothing;
                                }
                            }

                            #endregion Draw Border around page

                            #region Draw ViewPorts

                            // Viewports are drawn only on the active page and only when the
                            // request asks for them.
                            if (pageView.IsActivePage && request.DrawViewports)
                            {
                                foreach (ViewPort viewPort in pageView.Page.ViewPorts)
                                {
                                    // don't draw the location viewports
                                    if (viewPort.Measure.MeasureType != Measure.MeasureTypeEnu.Rectlinear)
                                    {
                                        continue;
                                    }

                                    PaintViewPort(graphics, viewPort, pageView);
                                }
                            }

                            #endregion Draw ViewPorts
                        }, RenderRequestType.Markups));

                    // A markup pass is built for a page only when it has annotations counted by
                    // AnnotationWithRemoteCount, spaces to draw, or selected text. Other pages
                    // need nothing beyond the cached image.
                    if (pageView.Page.Annotations.AnnotationWithRemoteCount > 0 ||
                        ((request.DrawSpaces && pageView.Page.Spaces.Count > 0) ||
                         (pageView.Page.IsTextSelected)))
                    {
                        // DrawPage is false because the page content already came from the cache.
                        // ScreenOffset and Scale place the markups at the page's screen location
                        // and current zoom.
                        RenderServices.RenderServiceRequest renderRequest = new RenderServices.RenderServiceRequest(pageView.Page)
                        {
                            Graphics = request.Graphics,
                            DrawParams = new DrawParams()
                            {
                                DrawPage = false,
                                DrawSpaces = request.DrawSpaces,
                                DrawTextSelection = true,
                                Dim = request.Dim,
                                DocRotation = pageView.Rotation,

                            },
                            Scale = pageView.CurrentScale,
                            BaseScale = request.BaseScale,
                            ScreenOffset = pageView.BoundsInScreen.Location,
                            ProgressID = request.ProgressID,
                            RequestType = RenderRequestType.Markups
                        };
                        markupRequests.Add(renderRequest);
                    }
                }

                // This defaults to true so that a request with no markup work reports success.
                bool drawResult = true;
                if (markupRequests.Count > 0)
                {
                    // The markup requests of all pages go to the RenderService in one batch, and a
                    // single non-Success response makes drawResult false.
                    RenderServices.BatchRenderServiceRequest batchMarkupRequest = new RenderServices.BatchRenderServiceRequest(markupRequests, RenderRequestType.Markups);
                    drawResult = _renderService.ProcessRenderRequest(batchMarkupRequest).Responses.All(
                        (response) => response.DrawResult == DrawResult.Success);
                }

                return new CanvasRenderResult(drawResult, allPageContentDrawn);
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                return new CanvasRenderResult(false, false);
            }
        }

        /// <summary>
        /// Rounds the position to whole pixels and takes the size from the cache surface rather
        /// than the screen bounds: width = cache width × currentScale / renderedScale. For example,
        /// a 500×700 cache rendered at scale 2 and shown at scale 1 at X=10.6 gives X=11 and a size
        /// of 250×350.
        /// </summary>
        private static BBRectangleF SnapCacheRectToPixels(BBRectangleF screenBounds, BBSize cacheSize,
            float currentScale, float renderedScale)
        {
            var result = screenBounds;

            result.X = (int)Math.Round(result.X);
            result.Y = (int)Math.Round(result.Y);

            result.Width = (int)Math.Round(cacheSize.Width * currentScale / renderedScale);
            result.Height = (int)Math.Round(cacheSize.Height * currentScale / renderedScale);

            return result;
        }

        /// <summary>
        /// Draws a viewport as a lightly filled rectangle spanning its two corners. It then writes
        /// the viewport's name and display ratio in 12-pixel, half-transparent black text inside
        /// that rectangle, clipped to it.
        /// </summary>
        public static void PaintViewPort(APDFGraphics pGraphics, ViewPort pViewPort, IPDFToScreen converter)
        {
            BBPointF lowerLeftCornerScreen = converter.PDFToScreen(pViewPort.LowerLeftCorner);
            BBPointF upperRightCornerScreen = converter.PDFToScreen(pViewPort.UpperRightCorner);

            using (IPDFGraphicsPath path = pGraphics.CreateGraphicsPath())
            {
                // The four lines trace the rectangle edge by edge between the converted corners,
                // so the path closes correctly whichever corner ends up higher on screen.
                path.AddLine(lowerLeftCornerScreen.X,
                    lowerLeftCornerScreen.Y, upperRightCornerScreen.X, lowerLeftCornerScreen.Y);
                path.AddLine(upperRightCornerScreen.X, lowerLeftCornerScreen.Y, upperRightCornerScreen.X, upperRightCornerScreen.Y);
                path.AddLine(upperRightCornerScreen.X, upperRightCornerScreen.Y, lowerLeftCornerScreen.X, upperRightCornerScreen.Y);
                path.AddLine(lowerLeftCornerScreen.X, upperRightCornerScreen.Y, lowerLeftCornerScreen.X, lowerLeftCornerScreen.Y);

                using (IPDFBrush brush = pGraphics.CreateBrush(GraphicUtil.SELECT_COLOR_LIGHT))
                {
                    pGraphics.FillPath(brush, path);
                }

                // clip to the viewport and paint the color outline/overlay
                pGraphics.PushGS(GSCloneEnum.Full);
                // The state is saved before the clip, transforms and smoothing change below, and
                // the matching PopGS at the end undoes them.
                pGraphics.IntersectClip(path);

                IFontCache fontCache = PDFFactory.Worker.GetFontCache();
                int fontSizeScreen = 12;
                BBRectangleF boundsScreen = path.GetBounds();

                // Inset from the upper left corner of the screen bounds and proceed to paint the text
                float x = boundsScreen.X + 8;
                // The first baseline sits 20 pixels below the top (1 + 12 + 6 + 1 for a 12-pixel
                // font) and 8 pixels in from the left edge.
                float y = boundsScreen.Y + 1 + fontSizeScreen + fontSizeScreen * 0.5f + 1;
                using (IPDFBrush grayBrush = pGraphics.CreateBrush(BBColor.FromArgb(128, BBColor.Black)))
                {
                    var old = pGraphics.SmoothingMode;
                    pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;

                    pGraphics.TranslateTransform(x, y);
                    // Scaling by the font size makes one unit equal one font size, so the later
                    // TranslateTransform(0, 1.15f) moves down about 13.8 pixels to the second
                    // line.
                    pGraphics.ScaleTransform(fontSizeScreen, fontSizeScreen);

                    if (!string.IsNullOrEmpty(pViewPort.Name))
                    {
                        FontRenderer.DrawString(pGraphics, grayBrush, new FontMappedString(pViewPort.Name, fontCache, null, false, false), fontSizeScreen);
                    }
                    pGraphics.TranslateTransform(0, 1.15f);

                    // if the x scale and y scale seem to be switched, swap the display
                    string displayRatio = pViewPort.Measure.DisplayRatio;
                    // The swap applies only when the measure has a Y format and the page is
                    // rotated a quarter turn. It also needs a ratio of exactly two comma-separated
                    // parts, with X in the first and Y in the second. Every X or Y in a part is
                    // replaced, and the parts trade places; for example, "X 1:100, Y 1:50" becomes
                    // "X 1:50, Y 1:100".
                    if (pViewPort.Measure.YFormat != null)
                    {
                        if (pViewPort.Page.Rotate == 90 || pViewPort.Page.Rotate == 270)
                        {
                            var temp = displayRatio.Split(',');
                            if (temp.Length == 2 && temp[0].IndexOf('X') >= 0 && temp[1].IndexOf('Y') >= 0)
                            {
                                temp[0] = temp[0].Trim().Replace('X', 'Y');
                                temp[1] = temp[1].Trim().Replace('Y', 'X');
                                displayRatio = string.Format("{0}, {1}", temp[1], temp[0]);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(displayRatio))
                    {
                        FontRenderer.DrawString(pGraphics, grayBrush, new FontMappedString(displayRatio, fontCache, null, false, false), fontSizeScreen);
                    }

                    pGraphics.SmoothingMode = old;
                }
                pGraphics.PopGS();
            }
        }

        /// <summary>
        /// Blocks the calling thread on Result until the queued draw has run behind every earlier
        /// queued item. It must not be called from code already running on this queue, since that
        /// item would then wait on one queued after it.
        /// </summary>
        public CanvasRenderResult ProcessRenderRequest(CanvasRenderRequest request)
        {
            var queueResult = QueueRenderRequest(request);
            return queueResult.Result;
        }

        /// <summary>
        /// Forwards straight to the page cache without going through the queue.
        /// </summary>
        public void RequestPageViewsHaveValidCaches(List<PageView> pageViews, BBRectangle screenBounds, int? dimPercent, IPDFGraphicsFactory factory, CancellationToken cancel, int progressID = -1, CanvasPageCache.InProgressCallback inprogressCallback = null, Dictionary<Annotation3D, Annotation3DDrawState> annotation3DDrawStates = null)
        {
            _pageCache.RequestPagesHaveValidCaches(pageViews, screenBounds, dimPercent, factory, cancel, progressID, inprogressCallback, annotation3DDrawStates);
        }

        /// <summary>
        /// Whether each page's full image is drawn under its sharper partial render.
        /// </summary>
        public bool SweetenWithFullImage
        {
            get => _pageCache.SweetenWithFullImage;
            set => _pageCache.SweetenWithFullImage = value;
        }

        public bool HasPageBuffer(Page page)
        {
            return _pageCache.HasPageBuffer(page);
        }

        public bool HasPendingRenders()
        {
            return _pageCache.HasPendingRenders();
        }

        /// <summary>
        /// Invalidation goes straight to the page cache and is not ordered against queued draws.
        /// </summary>
        public void InvalidatePageCaches(IEnumerable<Page> pages)
        {
            _pageCache.InvalidatePages(pages);
        }

        public void WaitForCacheToBeReady(IEnumerable<Page> pages)
        {
            _pageCache.WaitForPagesToHaveValidCaches(pages);
        }

        /// <summary>
        /// Unlike the other cache methods, clearing is queued, so it waits for earlier queued draws
        /// and cannot run in the middle of one.
        /// </summary>
        public void ClearCache()
        {
            QueueTask(() => { _pageCache.Clear(); });
        }

        public void InvalidatePageCache(Page page)
        {
            _pageCache.InvalidatePage(page);
        }

        public delegate void CanvasBuiltDelegate(Page page, IRenderSurface thumbnail, long loadWaitTime, long drawWaitTime, bool isFirstDraw);
    }
}
