/*
 * Keeps an off-screen Skia surface the size of the document canvas, holding rendered pages,
 * annotations and UI decorations, and copies it to the screen on each paint. Each UpdateFrame call
 * takes a new FrameState and decides whether to re-render that cache now, rebuild it, or only ask
 * the canvas render service to bring page caches up to date. Render-service, annotation-refresh
 * and document-settled events set _forceCacheDraw or _delayCacheDraw and invalidate the canvas, so
 * the work happens on a later UpdateFrame. Paint layers page backgrounds or full-page renders,
 * then the cache mapped from the offset and scale it was rendered at to the current ones, then a
 * picture recorded from partial renders, then input overlays. That partial-render picture is
 * shared between callbacks and painting, and it is read and replaced only under
 * _inprogressPictureSyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices.Canvas;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.Skia;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using SkiaSharp;

namespace Mirilix.Windows.View
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// This is a rendering engine for the document canvas based on Skia. It handles rendering a frame state which consists of
    /// all the information necessary to render the current frame (e.g. page views and markup state).
    /// </summary>
    public class SkiaRenderingEngine : IDisposable
    {
        /// <summary>
        /// Its token goes to every render request and full-page request, so cancelling it in
        /// Dispose stops outstanding work.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly CanvasRenderService _canvasService;
        private readonly PDF.Document _document;
        private readonly DocumentCanvas _documentCanvas;
        private readonly InputManager _inputManager;
        private readonly FullPageCache _fullPageCache;
        private readonly IScreenDrawer _screenDrawer;

        /// <summary>
        /// Picture recorded from partial page renders by InProgressCallback and drawn over the
        /// cache in Paint. It is discarded on pan or zoom, when a page canvas finishes building,
        /// and in Dispose.
        /// </summary>
        private SKPicture _inprogressPicture;
        private readonly object _inprogressPictureSyncRoot = new object();

        /// <summary>
        /// Most recent state passed to UpdateFrame. Paint uses its offset and scale as the current
        /// view.
        /// </summary>
        private FrameState _lastFrameState;
        /// <summary>
        /// State the annotations cache was last rendered with. Paint maps the cache from its offset
        /// and scale to the current ones. It is null once the cache is released.
        /// </summary>
        private FrameState _annotationsCacheFrameState;
        private RenderSurfaceSk _annotationsCacheSurface;
        private PDFGraphicsSkia _annotationsCacheGraphics;
        /// <summary>
        /// Invert setting the cache was built under; a mismatch with the canvas forces the cache to
        /// be rebuilt.
        /// </summary>
        private bool _invertColorsCache;
        /// <summary>
        /// When set, the next UpdateFrame calls RenderFrame whatever the refresh flags are.
        /// RenderFrame clears it.
        /// </summary>
        private bool _forceCacheDraw;
        /// <summary>
        /// Marks the cache as stale without redrawing it yet. OnDocumentContextSettled later turns
        /// this into a forced draw.
        /// </summary>
        private bool _delayCacheDraw;
        private bool _useIterativeDraw;
        private bool _useFullPageCache;
        /// <summary>
        /// Times RenderFrame; CanvasServiceOnCanvasBuilt uses the last duration to choose between
        /// an immediate and a deferred redraw.
        /// </summary>
        private readonly Stopwatch _frameTimer = new Stopwatch();
        /// <summary>
        /// A new in-progress picture is recorded only when more than 250 ms have passed since this
        /// time.
        /// </summary>
        private DateTime _lastInProgressDrawTime;

        public SkiaRenderingEngine(DocumentCanvas documentCanvas, InputManager inputManager, FullPageCache fullPageCache, IScreenDrawer screenDrawer)
        {
            _documentCanvas = documentCanvas;
            _inputManager = inputManager;
            _fullPageCache = fullPageCache;
            _screenDrawer = screenDrawer;
            _canvasService = new CanvasRenderService(Revu.Application.RenderService);
            _canvasService.CanvasBuilt += CanvasServiceOnCanvasBuilt;
            _invertColorsCache = false;
            _document = _documentCanvas.DocumentContext.Document;
            // This subscription and the settle handler below are removed again in Dispose.
            _document.OnAnnotationRefresh += _document_OnAnnotationRefresh;
            Redline.Core.OnDocumentContextSettled += OnDocumentContextSettled;
        }
        
        public void Dispose()
        {
            // Cancel first so pending renders stop before the picture and cache they could touch
            // are disposed.
            _cancellationTokenSource.Cancel();
            lock (_inprogressPictureSyncRoot)
            {
                _inprogressPicture?.Dispose();
                _inprogressPicture = null;
            }
            _document.OnAnnotationRefresh -= _document_OnAnnotationRefresh;
            Redline.Core.OnDocumentContextSettled -= OnDocumentContextSettled;
            ReleaseAnnotationsCache();
            _canvasService.ClearCache();
            _cancellationTokenSource.Dispose();
        }

        public bool HasPageBuffer(Page page)
        {
            return _canvasService.HasPageBuffer(page);
        }

        public void WaitForPageBuffersToBeGenerated(IEnumerable<Page> pages)
        {
            _canvasService.WaitForCacheToBeReady(pages);
        }

        public void SetRenderOptions(
            bool useFullPageCache,
            bool useIterativeDraw)
        {
            // Set to false on every call, regardless of the two arguments.
            _canvasService.SweetenWithFullImage = false;
            _useFullPageCache = useFullPageCache;
            _useIterativeDraw = useIterativeDraw;
        }

        /// <summary>
        /// This is the main call that updates the state. It will detect what parts of the state have changed and perform the necessary render requests.
        /// </summary>
        public void UpdateFrame(FrameState frameState)
        {
            // The first call has no previous state to compare against, so this block is skipped.
            if (_lastFrameState != null)
            {
                var previousActivePage = _lastFrameState.PageViews.FirstOrDefault(pv => pv.IsActivePage);
                var newActivePage = frameState.PageViews.FirstOrDefault(pv => pv.IsActivePage);
                // Moving the active page, including to or from no active page, needs a full cache
                // redraw.
                if (previousActivePage?.Page != newActivePage?.Page)
                {
                    _forceCacheDraw = true;
                }

                lock (_inprogressPictureSyncRoot)
                {
                    if (_inprogressPicture != null)
                    {
                        // A pan or zoom puts the recorded picture at the wrong place, so it is
                        // dropped. Resetting the time makes a new recording wait another 250 ms.
                        if (_lastFrameState.ScreenOffset != frameState.ScreenOffset
                            || _lastFrameState.Scale != frameState.Scale)
                        {
                            _inprogressPicture.Dispose();
                            _inprogressPicture = null;
                            _lastInProgressDrawTime = DateTime.Now;
                        }
                    }
                }
            }

            _lastFrameState = frameState;

            // The first call always gets here, as do a canvas resize and an invert toggle. Because
            // _forceCacheDraw is set, RenderFrame runs below, so _annotationsCacheFrameState is
            // non-null by the offset check further down.
            if (_annotationsCacheSurface == null
                || _annotationsCacheSurface.Width != _documentCanvas.Width
                || _annotationsCacheSurface.Height != _documentCanvas.Height
                || _invertColorsCache != _documentCanvas.InvertColors)
            {
                ReleaseAnnotationsCache();
                InitializeAnnotationsCache();
                _forceCacheDraw = true;
                _invertColorsCache = _documentCanvas.InvertColors;
            }

            var refreshFlags = _lastFrameState.RefreshFlags;

            // An exact Save flag or a forced draw re-renders the cache synchronously in this call.
            if (refreshFlags == GraphicsUtil.RefreshFlags.Save || _forceCacheDraw)
            {
                RenderFrame(_lastFrameState);
            }

            // A Print flag invalidates the render-service caches of every page currently in view.
            if (refreshFlags == GraphicsUtil.RefreshFlags.Print)
            {
                _canvasService.InvalidatePageCaches(_lastFrameState.PageViews.Select(pv => pv.Page));
            }

            // If the cache was rendered at another offset or scale, Paint keeps stretching the old
            // cache while a redraw waits for the document to settle. Right after RenderFrame in
            // this call, both states are the same object, so this does not fire.
            if (frameState.ScreenOffset != _annotationsCacheFrameState.ScreenOffset
                || !frameState.Scale.Equals(_annotationsCacheFrameState.Scale))
            {
                _delayCacheDraw = true;
            }

            // Dimming is passed only while the canvas dimmer is on; null means no dimming.
            int? dimPercent = null;
            if (_documentCanvas.Dimmer)
            {
                dimPercent = Preferences.Keg.PageDimPercent;
            }

            bool invertColors = _documentCanvas.InvertColors;
            BBColor invertBackgroundColor = _documentCanvas.InvertBackgroundColor;
            // The cache surface has the canvas size, so page caches are requested for the whole
            // visible area.
            var renderBounds = new BBRectangle(0, 0, _annotationsCacheSurface.Width, _annotationsCacheSurface.Height);

            // Partial results are reported through InProgressCallback, and completed pages raise
            // CanvasBuilt.
            _canvasService.RequestPageViewsHaveValidCaches(
                _lastFrameState.PageViews, 
                renderBounds, 
                dimPercent, 
                invertColors,
                invertBackgroundColor,
                PDFGraphicsFactorySkia.Instance,
                _cancellationTokenSource.Token,
                _documentCanvas.ProgressID,
                InProgressCallback,
                frameState.Annotation3DDrawStates);

            if (_useFullPageCache)
            {
                // Any refresh at all drops the full-page renders of every page in the document,
                // not only the visible ones. The active page is then requested again.
                if (_lastFrameState.RefreshFlags != GraphicsUtil.RefreshFlags.Nothing)
                {
                    _fullPageCache.RemovePageCaches(_document.Pages);
                }

                var activePageView = _lastFrameState.PageViews.FirstOrDefault(pv => pv.IsActivePage);
                if (activePageView != null)
                {
                    _fullPageCache.RequestPageHasValidCache(
                        activePageView.Page,
                        _lastFrameState.AnnotationDimInfo,
                        _lastFrameState.RefreshFlags,
                        _lastFrameState.DimPercent,
                        _lastFrameState.InvertColors,
                        _lastFrameState.InvertBackgroundColor,
                        _cancellationTokenSource.Token);
                }
            }
        }

        private void OnDocumentContextSettled(IDocumentContextCore documentContext)
        {
            // Only reacts to this canvas's own context, and only when a redraw was deferred.
            if (documentContext == _documentCanvas.DocumentContext && _delayCacheDraw)
            {
                _delayCacheDraw = false;

                // The flag is already cleared here. If renders are still pending, the CanvasBuilt
                // handler sets a flag again when a page completes.
                if (_canvasService.HasPendingRenders())
                {
                    return;
                }

                _forceCacheDraw = true;
                _documentCanvas.Invalidate();
            }
        }

        /// <summary>
        /// This function is responsible for rendering the current state of the document canvas to the part of the surface where annotations 
        /// are drawn. At the end it sets a flag that requests the screen drawer repaints the screen by copying the pixels from the current 
        /// surface to the screen.
        /// </summary>
        private void RenderFrame(FrameState frameState)
        {
            // Restarted here and stopped at the end, so IsRunning is true only while a frame is
            // being rendered.
            _frameTimer.Restart();

            var settings = new CanvasRenderRequest
            {
                BaseScale = Redline.BaseScaleX,
                ScreenClipRect = new BBRectangle(0, 0, _annotationsCacheSurface.Width, _annotationsCacheSurface.Height),
                PageViews = frameState.PageViews,
                Graphics = _annotationsCacheGraphics,
                BackgroundColor = Theme.Theme.CanvasColor.ToBBColor(),
                DrawViewports = _inputManager.CurrentInteraction.DrawViewportsInDrawBuffer,
                DrawSpaces = _inputManager.CurrentInteraction.DrawSpacesInDrawBuffer,
                Annotation3DDrawStates = frameState.Annotation3DDrawStates,
                AnnotationDimInfo = frameState.AnnotationDimInfo,
                DrawHiddenDimmed = frameState.DrawHiddenDimmed,
                InvertColors = frameState.InvertColors,
                InvertBackgroundColor = frameState.InvertBackgroundColor,
            };
            settings.MergeCancellationToken(_cancellationTokenSource.Token);

            // When called off the invoker's thread, the service is asked to draw and save
            // asynchronously.
            var mustDrawAndSaveAsync = Redline.Core.GetInvoker().InvokeRequired;
            _canvasService.ProcessRenderRequest(settings, mustDrawAndSaveAsync);

            // UI decorations are drawn into the same cache after the pages, so they are cached
            // with them.
            DrawUI(_annotationsCacheGraphics, new BBRectangle(0, 0, _annotationsCacheSurface.Width, _annotationsCacheSurface.Height), frameState.PageViews);

            _frameTimer.Stop();

            // Recording this state is what later lets Paint map the cache to newer offsets and
            // scales.
            _annotationsCacheFrameState = frameState;
            // Tells the screen drawer that the cache has new pixels to copy.
            _screenDrawer.FreshBuffer = true;
            _forceCacheDraw = false;
        }

        /// <summary>
        /// This function copies the pixels from the annotations cache surface to the bitmap representing the screen.
        /// It also renders anything that is not part of the cache.
        /// </summary>
        public void Paint(PaintEventArgs e)
        {
            var screenSurface = _screenDrawer.ScreenSurface;
            // Without a screen surface or any frame yet, the control is simply cleared with the
            // canvas colour.
            if (screenSurface != null && _lastFrameState != null)
            {
                var canvas = screenSurface.Surface;
                canvas.Canvas.Clear(PDFGraphicsSkUtil.ToSKColor(Theme.Theme.CanvasColor.ToBBColor()));

                // Occlude page with page background or full page render
                foreach (var pageView in _lastFrameState.PageViews)
                {
                    // Each page is positioned at its screen location and rotated about its
                    // top-left corner by the canvas rotation.
                    canvas.Canvas.Save();
                    canvas.Canvas.Translate(pageView.BoundsInScreen.X, pageView.BoundsInScreen.Y);
                    canvas.Canvas.RotateDegrees(_documentCanvas.Rotation);
                    float pw = pageView.Page.Width * pageView.CurrentScale;
                    float ph = pageView.Page.Height * pageView.CurrentScale;
                    // After rotating about the corner, the page rectangle would lie outside its
                    // screen box, and these shifts bring it back. For 90 degrees, a local point
                    // (x, y) ends at (ph - y, x), which fills a box ph wide and pw high. Other
                    // rotation values get no shift.
                    switch (_documentCanvas.Rotation)
                    {
                        case 90:
                            canvas.Canvas.Translate(0, -ph);
                            break;
                        case 180:
                            canvas.Canvas.Translate(-pw, -ph);
                            break;
                        case 270:
                            canvas.Canvas.Translate(-pw, 0);
                            break;
                    }
                    // A full-page render covers the page when one is ready. Otherwise a plain
                    // background is drawn: white, or the invert background colour.
                    var fullPageRender = _fullPageCache.TryGetFullPageRender(pageView.Page);
                    if (fullPageRender != null)
                    {
                        canvas.Canvas.DrawImage(fullPageRender, SKRect.Create(0, 0, pw, ph));
                    }
                    else
                    {
                        var pageBackgroundPaint = _documentCanvas.InvertColors
                            ? SKPaints.GetBackgroundPaint(_documentCanvas.InvertBackgroundColor)
                            : SKPaints.White;
                        canvas.Canvas.DrawRect(0, 0, pw, ph, pageBackgroundPaint);
                    }
                    canvas.Canvas.Restore();
                }

                // Transform the annotations surface and draw it
                if (_annotationsCacheFrameState != null)
                {
                    // Maps the cache from when it was rendered to now: remove the old offset,
                    // scale by the ratio of scales, then add the current offset. For example, with
                    // a cached offset of 10, a current offset of 30 and a scale ratio of 2, cache
                    // x = 110 becomes 100, then 200, then 230.
                    var annotationSurfaceTransform = SKMatrix.CreateIdentity();
                    var passScale = _lastFrameState.Scale / _annotationsCacheFrameState.Scale;
                    annotationSurfaceTransform = annotationSurfaceTransform.PostConcat(SKMatrix.CreateTranslation(-_annotationsCacheFrameState.ScreenOffset.X, -_annotationsCacheFrameState.ScreenOffset.Y));
                    annotationSurfaceTransform = annotationSurfaceTransform.PostConcat(SKMatrix.CreateScale(passScale, passScale));
                    annotationSurfaceTransform = annotationSurfaceTransform.PostConcat(SKMatrix.CreateTranslation(_lastFrameState.ScreenOffset.X, _lastFrameState.ScreenOffset.Y));

                    canvas.Canvas.Save();
                    canvas.Canvas.SetMatrix(annotationSurfaceTransform);
                    _screenDrawer.DrawForegroundSurface(_annotationsCacheSurface.Surface);
                    canvas.Canvas.Restore();
                }

                // Partial renders are drawn on top of the possibly stale cache. Updating the time
                // throttles the next recording.
                lock (_inprogressPictureSyncRoot)
                {
                    if (_inprogressPicture != null)
                    {
                        canvas.Canvas.DrawPicture(_inprogressPicture);
                        _lastInProgressDrawTime = DateTime.Now;
                    }
                }

                // Interaction overlays go straight onto the screen surface and are never part of
                // the cache.
                using (var g = new PDFGraphicsSkia(new RenderSurfaceSk(canvas), APDFGraphicsType.Screen))
                {
                    g.SmoothingMode = PDFSmoothingMode.HighQuality;
                    var enhanceThinLines = Preferences.Keg.EnhanceThinLines;
                    try
                    {
                        // Thin-line enhancement is switched off only while overlays paint. The
                        // finally block restores the user's setting even if painting throws.
                        Preferences.Keg.EnhanceThinLines = false;
                        _inputManager.Paint(_documentCanvas, g);
                        if (_documentCanvas.ActiveControlPoint != null)
                        {
                            // The active control point is drawn in the coordinates of the active
                            // page view.
                            var pageView = _lastFrameState.PageViews.First(pv => pv.IsActivePage);
                            CanvasDrawingUtil.DrawActiveControlPoint(_documentCanvas.ActiveControlPoint, g, pageView, pageView.Page, _documentCanvas.DocumentContext, pageView.CurrentScale);
                        }
                    }
                    finally
                    {
                        Preferences.Keg.EnhanceThinLines = enhanceThinLines;
                    }
                }

                // Notifies the page manager which page views were just shown.
                Redline.Core.PageManager.DoDocumentViewRefreshed(_documentCanvas.DocumentView, _lastFrameState.PageViews);
            }
            else
            {
                e.Graphics.Clear(Theme.Theme.CanvasColor);
            }
        }
        
        private void InitializeAnnotationsCache()
        {
            // Sized from the canvas so UpdateFrame can detect resizes by comparing dimensions.
            _annotationsCacheSurface = new RenderSurfaceSk(_documentCanvas.Width, _documentCanvas.Height);
            _annotationsCacheGraphics = new PDFGraphicsSkia(_annotationsCacheSurface, APDFGraphicsType.Screen)
            {
                SmoothingMode = PDFSmoothingMode.HighQuality
            };
            CanvasDrawingUtil.Initialize(_annotationsCacheGraphics, _inputManager);
        }

        /// <summary>
        /// After this, the next UpdateFrame finds no surface and rebuilds and redraws the cache.
        /// </summary>
        public void ClearAllCaches()
        {
            ReleaseAnnotationsCache();
            _canvasService.ClearCache();
        }

        private void ReleaseAnnotationsCache()
        {
            if (_annotationsCacheGraphics != null)
            {
                ((APDFGraphics)_annotationsCacheGraphics).Dispose();
                _annotationsCacheGraphics = null;
            }
            if (_annotationsCacheSurface != null)
            {
                _annotationsCacheSurface.Dispose();
                _annotationsCacheSurface = null;
            }

            // Clearing this makes Paint skip the cache layer until RenderFrame runs again.
            _annotationsCacheFrameState = null;
        }

        /// <summary>
        /// Draws per-page decorations into the given graphics. The grid follows the user
        /// preference, and the popup is drawn only on the active page.
        /// </summary>
        private void DrawUI(APDFGraphics g, BBRectangle clipRect, IEnumerable<PageView> pageViews)
        {
            foreach (var pageView in pageViews)
            {
                CanvasDrawingUtil.DrawButtonsAndControlPoints(_documentCanvas.DocumentContext, pageView, g, pageView.Page, pageView.CurrentScale);

                if (Preferences.Keg.ShowGrid)
                {
                    CanvasDrawingUtil.DrawGrid(g, pageView.BoundsInScreen.Width, pageView.BoundsInScreen.Height, pageView.Rotation, pageView.Page, pageView.BoundsInScreen.Location, clipRect);
                }

                if (pageView.IsActivePage)
                {
                    _inputManager.PopupHandler.Draw(pageView, _documentCanvas.DocumentContext, _documentCanvas.Font, (BBRectangleF)clipRect, g, pageView.Page);
                }
            }
        }

        private void InProgressCallback(
            PageView pageView, 
            BBRectangleF cachedScreenBounds, 
            IRenderSurface inprogressSurface, 
            BBRectangleF inprogressScreenBounds, 
            bool removeTransparencyBeforeDraw)
        {
            // Partial renders are ignored when iterative drawing is off, or when a full-page
            // render already covers the page in Paint.
            if (!_useIterativeDraw || _fullPageCache.TryGetFullPageRender(pageView.Page) != null)
            {
                return;
            }
            // Nothing new is shown when the partial area lies entirely inside the already cached
            // area.
            if (cachedScreenBounds.Contains(inprogressScreenBounds))
            {
                return;
            }

            // The page is looked up in the latest frame; if it has left the view, there is nothing
            // to place it against.
            var cachedPageView = _lastFrameState.PageViews.FirstOrDefault(pv => pv.Page == pageView.Page);

            if (cachedPageView == null)
            {
                return;
            }

            // Throttles recordings to at most one per 250 ms, counted from the last recording or
            // paint.
            if ((DateTime.Now - _lastInProgressDrawTime).TotalMilliseconds > 250)
            {
                // Read once into a local so the size and clip use one consistent surface.
                var cacheSurface = _annotationsCacheSurface;
                if (cacheSurface == null)
                {
                    return;
                }
                using (var recorder = new SKPictureRecorder())
                {
                    var c = recorder.BeginRecording(new SKRect(0, 0, cacheSurface.Width, cacheSurface.Height));
                    // Limits the picture to the cached screen area, in anti-aliased intersect
                    // mode.
                    c.ClipRect(cachedScreenBounds.ToSKRect(), SKClipOperation.Intersect, true);

                    // Shifts by how far the page has moved between the view the render was
                    // requested for and the latest view.
                    c.Translate(cachedPageView.BoundsInScreen.X - pageView.BoundsInScreen.X, cachedPageView.BoundsInScreen.Y - pageView.BoundsInScreen.Y);

                    // Scales the render from the scale it was made at to the current frame scale.
                    var passScale = _lastFrameState.Scale / pageView.CurrentScale;
                    c.Scale(passScale);

                    // Net rotation between the two views, with 360 added and the remainder taken
                    // to keep it in 0 to 359. For example, frame 0, cached page rotate 90, view
                    // rotation 90 and page rotate 90 give (0 + 90 - 90 - 90 + 360) % 360 = 270.
                    var rotation = (_lastFrameState.Rotation + cachedPageView.Page.Rotate - pageView.Rotation - pageView.Page.Rotate + 360) % 360;
                    c.Translate(inprogressScreenBounds.X, inprogressScreenBounds.Y);
                    c.RotateDegrees(rotation);

                    // Same corner correction as in Paint, using the partial render's width and
                    // height.
                    switch (rotation)
                    {
                        case 90:
                            c.Translate(0, -inprogressScreenBounds.Height);
                            break;
                        case 180:
                            c.Translate(-inprogressScreenBounds.Width, -inprogressScreenBounds.Height);
                            break;
                        case 270:
                            c.Translate(-inprogressScreenBounds.Width, 0);
                            break;
                    }

                    // A clone is flattened onto the page background colour and then disposed, so
                    // the surface passed in is left unchanged.
                    if (removeTransparencyBeforeDraw)
                    {
                        var clone = inprogressSurface.Clone() as RenderSurfaceSk;
                        var bgColor = BBColor.White;
                        if (_documentCanvas.InvertColors)
                        {
                            bgColor = _documentCanvas.InvertBackgroundColor;
                        }
                        clone.RemoveTransparency(bgColor);
                        c.DrawSurface(clone.Surface, SKPoint.Empty);
                        clone.Dispose();
                    }
                    else
                    {
                        c.DrawSurface(((RenderSurfaceSk)inprogressSurface).Surface, SKPoint.Empty);
                    }

                    // Swapped under the lock so Paint never draws a picture that is being
                    // disposed.
                    lock (_inprogressPictureSyncRoot)
                    {
                        _inprogressPicture?.Dispose();
                        _inprogressPicture = recorder.EndRecording();
                    }
                    
                }

                // Requests a repaint so the new picture becomes visible.
                _documentCanvas.Invalidate();
            }
        }

        private void CanvasServiceOnCanvasBuilt(Page page, IRenderSurface render, long loadWaitTime, long drawWaitTime, bool isFirstDraw)
        {
            // A finished page canvas supersedes any partial picture.
            lock (_inprogressPictureSyncRoot)
            {
                _inprogressPicture?.Dispose();
                _inprogressPicture = null;
            }

            // Load time is tracked only for a page's first draw; draw time is tracked every time.
            if (isFirstDraw)
            {
                PageAnalyticsHelper.TrackExperiencedPageLoadTime(page, loadWaitTime);
            }
            PageAnalyticsHelper.TrackExperiencedPageDrawTime(page, drawWaitTime);

            // If no frame is rendering and the last one took under 250 ms, the cache is redrawn on
            // the next update. Otherwise the redraw waits for the document context to settle.
            if (!_frameTimer.IsRunning && _frameTimer.ElapsedMilliseconds < 250)
            {
                _forceCacheDraw = true;
            }
            else
            {
                _delayCacheDraw = true;
            }
            _documentCanvas.Invalidate();
        }

        private void _document_OnAnnotationRefresh(Annotation pAnnotation)
        {
            // Any annotation change invalidates the cached annotation layer, so a full redraw is
            // forced.
            _forceCacheDraw = true;
            _documentCanvas.Invalidate();
        }
    }
}
