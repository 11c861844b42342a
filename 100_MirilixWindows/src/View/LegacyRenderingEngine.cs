/*
 * Paints a document canvas through an off-screen 32-bit DIB section: each Paint asks the canvas
 * render service for valid page caches, has it compose the visible pages into the back buffer,
 * draws overlays such as buttons, control points, grid, popups and input feedback, then copies the
 * clipped area to the window. While caches are still building, the service calls
 * InProgressCallback, which throttles itself and draws partial page surfaces straight onto the
 * control. Canvas-built and annotation events invalidate the canvas only when they concern this
 * engine's document. The DIB handle, the bitmap over its pixels and the graphics drawing into it
 * are created together by InitPaintGraphics and released together by Dispose. Paint records the
 * page views and rotation that the callback later reads.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices.Canvas;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Interop;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Util;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.View
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The constructor subscribes to static events on Redline.Core, which keep a reference to the
    /// engine until Dispose removes the handlers.
    /// </summary>
    public class LegacyRenderingEngine
    {
        /// <summary>
        /// Makes Dispose run only once and turns Paint into a no-op after disposal.
        /// </summary>
        private bool _isDisposed;
        private DocumentCanvas _documentCanvas;
        private DocumentContext _documentContext;
        private Document _document;
        private bool _useIterativeDraw;
        private int _renderRate;
        /// <summary>
        /// Reset by every Paint, so the throttle in InProgressCallback measures time from the start
        /// of the current frame.
        /// </summary>
        private System.DateTime _lastInProgressDrawTime;
        private int _progressCounter;
        /// <summary>
        /// Handle of the DIB section that owns the back-buffer pixel memory; _paintImage wraps that
        /// memory and _paintGraphics draws into it, so the three are replaced and freed as a set.
        /// </summary>
        private System.IntPtr _hBitmap;
        private PDFBitmapGDI _paintImage;
        private PDFGraphicsGDI _paintGraphics;
        /// <summary>
        /// Page views and rotation of the last completed Paint, used by InProgressCallback to place
        /// partial surfaces at current screen positions.
        /// </summary>
        private List<PageView> _pageViews;
        private int _lastContextRotation;
        private readonly CanvasRenderService _canvasService;
        private readonly InputManager _inputManager;

        private static ITheme Theme => BBTheme.Theme;

        /// <summary>
        /// Cancelled in Dispose; its token goes to every cache request and is merged into every
        /// render request so pending work for this engine stops.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public LegacyRenderingEngine(DocumentCanvas pDocumentCanvas, InputManager inputManager)
        {
            _documentCanvas = pDocumentCanvas;
            _documentContext = pDocumentCanvas.DocumentContext;
            _document = _documentContext?.Document;
            // CanvasBuilt fires once a page surface is ready, which triggers a repaint through
            // CanvasServiceOnCanvasBuilt.
            _canvasService = new CanvasRenderService(Revu.Application.RenderService);
            _canvasService.CanvasBuilt += CanvasServiceOnCanvasBuilt;

            _inputManager = inputManager;

            // Allocating here lets the first Paint reuse the buffer; a zero width or height leaves
            // it unallocated.
            InitPaintGraphics(pDocumentCanvas.Width, pDocumentCanvas.Height);

            Redline.Core.OnAnnotationsLoaded += Core_OnAnnotationsLoaded;
            Redline.Core.OnAnnotationsSwitch += Core_OnAnnotationsSwitch;
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;
            // Cancelling before freeing the buffer lets background render work observe
            // cancellation first.
            _cancellationTokenSource.Cancel();
            Redline.Core.OnAnnotationsLoaded -= Core_OnAnnotationsLoaded;
            Redline.Core.OnAnnotationsSwitch -= Core_OnAnnotationsSwitch;

            // Freed in dependency order: the graphics, then the bitmap wrapping the DIB pixels,
            // and last the DIB handle that owns that memory.
            if (_paintGraphics != null)
            {
                _paintGraphics.Dispose();
                _paintGraphics = null;
            }
            if (_paintImage != null)
            {
                _paintImage.Dispose();
                _paintImage = null;
            }
            if (_hBitmap != System.IntPtr.Zero)
            {
                GDI32.DeleteObject(_hBitmap);
                _hBitmap = System.IntPtr.Zero;
            }

            _documentContext = null;
            _documentCanvas = null;
            _document = null;

            _canvasService.ClearCache();
        }

        public void WaitForPageBuffersToBeGenerated(IEnumerable<Page> pages)
        {
            _canvasService.WaitForCacheToBeReady(pages);
        }

        internal void ClearPageBufferCache()
        {
            _canvasService.ClearCache();
        }

        /// <summary>
        /// Order matters: caches are requested, the buffer is resized, pages are composed, overlays
        /// are drawn inside a clip, input feedback is drawn, and only then is the buffer copied to
        /// the window.
        /// </summary>
        internal void Paint(PaintEventArgs e, FrameState frameState)
        {
            if (_isDisposed)
            {
                return;
            }

            if (_document.Pages == null)
            {
                return;
            }

            // Restarting the throttle means the first partial draw of this frame waits at least
            // 250 ms.
            _lastInProgressDrawTime = System.DateTime.Now;
            _progressCounter = 0;
            
            var pageViews = frameState.PageViews;

            // A null percent tells the render service not to dim pages.
            int? dimPercent = null;
            if (_documentCanvas.Dimmer)
            {
                dimPercent = APreferences.Keg.PageDimPercent;
            }

            _canvasService.RequestPageViewsHaveValidCaches(pageViews, frameState.ClipRect, dimPercent,
                PDFGraphicsFactoryGDI.Instance, _cancellationTokenSource.Token, _documentCanvas.ProgressID,
                InProgressCallback, frameState.Annotation3DDrawStates);

            var width = _documentCanvas.Width;
            var height = _documentCanvas.Height;
            var screenClipRect = frameState.ClipRect;

             // May replace the buffer if the control grew; if the size is zero and no buffer
             // exists, graphics stay null and the window is just cleared to the canvas color.
             InitPaintGraphics(width, height);
             if (_paintGraphics == null)
             {
                 e.Graphics.Clear(Theme.CanvasColor);
                 return;
             }
             // Saves only the clip so the intersection below limits the page overlays and is
             // undone by the matching PopGS.
             _paintGraphics.PushGS(GSCloneEnum.ClipOnly);
             _paintGraphics.IntersectClip(screenClipRect);

             var renderRequest = new CanvasRenderRequest
             {
                 BaseScale = Redline.BaseScaleX,
                 ScreenClipRect = screenClipRect,
                 PageViews = pageViews,
                 Graphics = _paintGraphics,
                 BackgroundColor = Theme.CanvasColor.ToBBColor(),
                 DrawViewports = _inputManager.CurrentInteraction.DrawViewportsInDrawBuffer,
                 DrawSpaces = _inputManager.CurrentInteraction.DrawSpacesInDrawBuffer,
                 ProgressID = _documentCanvas.ProgressID,
                 Dim = _documentCanvas.Dimmer,
                 Annotation3DDrawStates = frameState.Annotation3DDrawStates
             };

             // Merging the engine token means Dispose also cancels this request.
             renderRequest.MergeCancellationToken(_cancellationTokenSource.Token);

             // The second argument tells the service whether the call comes from a thread other
             // than the invoker's.
             _canvasService.ProcessRenderRequest(renderRequest, Redline.Core.GetInvoker().InvokeRequired);

            // Overlay errors are reported silently so one failing page neither aborts the frame
            // nor skips the PopGS that follows.
            try
            {
                foreach (var pageView in pageViews)
                {
                    CanvasDrawingUtil.DrawButtonsAndControlPoints(_documentCanvas.DocumentContext, pageView,
                        _paintGraphics, pageView.Page, frameState.Scale);

                    if (APreferences.Keg.ShowGrid)
                    {
                        CanvasDrawingUtil.DrawGrid(_paintGraphics, pageView.BoundsInScreen.Width,
                            pageView.BoundsInScreen.Height, frameState.Rotation, pageView.Page,
                            pageView.BoundsInScreen.Location, screenClipRect);
                    }

                    if (pageView.IsActivePage)
                        _inputManager.PopupHandler.Draw(pageView, _documentContext, _documentCanvas.Font, screenClipRect,
                            _paintGraphics, pageView.Page);
                }
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }

            _paintGraphics.PopGS();

            _inputManager.Paint(_documentCanvas, _paintGraphics);

            // Assumes that while a control point is active, one page view in the list is marked
            // active.
            if (_documentCanvas.ActiveControlPoint != null)
            {
                var pageView = pageViews.First(pv => pv.IsActivePage);
                CanvasDrawingUtil.DrawActiveControlPoint(
                    _documentCanvas.ActiveControlPoint,
                    _paintGraphics,
                    pageView,
                    pageView.Page,
                    _documentCanvas.DocumentContext,
                    pageView.CurrentScale);
            }

            // Stored only after a full frame, so the in-progress callback works with the views
            // that are on screen.
            _pageViews = pageViews;
            _lastContextRotation = frameState.Rotation;

            // The DIB is selected into the buffer graphics' DC and the clip rectangle is
            // block-copied to the window DC at the same coordinates, since the buffer is laid out
            // in control coordinates; the previous object is then reselected and both DCs are
            // released.
            if (_hBitmap != System.IntPtr.Zero)
            {
                var hdc3 = e.Graphics.GetHdc();
                var hdc = (_paintGraphics.RawGraphics as System.Drawing.Graphics).GetHdc();
                var handle = GDI32.SelectObject(hdc, _hBitmap);

                
                GDI32.BitBlt(hdc3, screenClipRect.X, screenClipRect.Y, screenClipRect.Width, screenClipRect.Height,
                    hdc,
                    screenClipRect.X, screenClipRect.Y, 0x00CC0020);
                
                GDI32.SelectObject(hdc, handle);
                (_paintGraphics.RawGraphics as System.Drawing.Graphics).ReleaseHdc(hdc);
                e.Graphics.ReleaseHdc(hdc3);
            }
            else
            {
                e.Graphics.Clear(Theme.CanvasColor);
            }
            
 

            if (_pageViews != null)
            {
                // Tells the page manager which page views this refresh showed.
                Redline.Core.PageManager.DoDocumentViewRefreshed(_documentContext.DocumentView, _pageViews);
            }

        }

        /// <summary>
        /// The full-page cache flag goes straight to the render service, while the iterative-draw
        /// flag decides whether InProgressCallback draws anything.
        /// </summary>
        internal void SetRenderOptions(bool useFullPageCache, bool useIterativeDraw, int pRenderRate)
        {
            _canvasService.SweetenWithFullImage = useFullPageCache;
            _useIterativeDraw = useIterativeDraw;
            _renderRate = pRenderRate;
        }

        #region Event Handlers

        /// <summary>
        /// Events for pages of other documents are ignored; load time is tracked only on a page's
        /// first draw, draw time on every build.
        /// </summary>
        private void CanvasServiceOnCanvasBuilt(Page page, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface render, long loadWaitTime, long drawWaitTime, bool isFirstDraw)
        {
            if (page.Document != _documentContext?.Document)
                return;

            _documentCanvas.Invalidate();

            if (isFirstDraw)
            {
                PageAnalyticsHelper.TrackExperiencedPageLoadTime(page, loadWaitTime);
            }

            PageAnalyticsHelper.TrackExperiencedPageDrawTime(page, drawWaitTime);
        }

        /// <summary>
        /// Repaints only when the loaded annotations belong to this engine's document.
        /// </summary>
        private void Core_OnAnnotationsLoaded(Document pDocument)
        {
            if (pDocument != null)
            {
                if (pDocument == _documentContext?.Document)
                    InvalidateCanvas();
            }
        }

        /// <summary>
        /// Only the first annotation's document is checked; an empty list passes and still
        /// repaints.
        /// </summary>
        private void Core_OnAnnotationsSwitch(List<DradeZa.Annotations.Annotation> pAnnotations)
        {
            if ((pAnnotations.Count > 0) && (pAnnotations[0].Document != _documentContext?.Document))
                return;

            InvalidateCanvas();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// BeginInvoke posts the repaint to the control's thread, because these events can arrive
        /// from other threads, and it needs a created handle, hence the guard.
        /// </summary>
        private void InvalidateCanvas()
        {
            if (_documentCanvas != null && _documentCanvas.IsHandleCreated && !_documentCanvas.IsDisposed)
            {
                _documentCanvas?.BeginInvoke(new RefreshHandler(_documentCanvas.Invalidate));
            }
        }

        private delegate void RefreshHandler();

        /// <summary>
        /// The buffer only grows: with an 800x600 buffer, resizing to 1000x600 allocates a new one,
        /// resizing to 640x480 reuses it and clears the stale pixels, and going back to 800x600
        /// neither allocates nor clears.
        /// </summary>
        private void InitPaintGraphics(int pWidth, int pHeight)
        {
            var needsNewBuffer = (_paintImage == null || _hBitmap == System.IntPtr.Zero || pWidth > _paintImage.Width || pHeight > _paintImage.Height)
                                 && pWidth != 0 && pHeight != 0;

            if (needsNewBuffer)
            {
                if (_paintGraphics != null)
                {
                    _paintGraphics.Dispose();
                    _paintGraphics = null;
                }
                if (_paintImage != null)
                {
                    _paintImage.Dispose();
                    _paintImage = null;
                }
                if (_hBitmap != System.IntPtr.Zero)
                {
                    GDI32.DeleteObject(_hBitmap);
                    _hBitmap = System.IntPtr.Zero;
                }

                var bmi = new GDI32.BITMAPINFO();
                bmi.bmiheader.biSize = Marshal.SizeOf(typeof(GDI32.BITMAPINFOHEADER));
                bmi.bmiheader.biWidth = pWidth;
                // A negative height makes the DIB top-down, so row 0 is the top row, matching the
                // 4 * width stride given to PDFBitmapGDI.
                bmi.bmiheader.biHeight = -pHeight;
                bmi.bmiheader.biPlanes = 1;
                bmi.bmiheader.biCompression = 0;
                bmi.bmiheader.biBitCount = 32;

                // The memory DC is only needed to create the DIB section; the bitmap outlives it,
                // so the DC is deleted right away.
                var hMemDC = GDI32.CreateCompatibleDC(System.IntPtr.Zero);
                _hBitmap = GDI32.CreateDIBSection(hMemDC, ref bmi, 0, out var addr, System.IntPtr.Zero, 0);
                GDI32.DeleteDC(hMemDC);

                // Wraps the DIB's pixel memory directly, so drawing through _paintGraphics writes
                // into the same bits that Paint later block-copies.
                _paintImage = new PDFBitmapGDI(pWidth, pHeight, 4 * pWidth, PDFPixelFormat.Format32bppPArgb, addr);

                _paintGraphics = APDFGraphics.FromImage(_paintImage, APDFGraphicsType.GDI) as PDFGraphicsGDI;
                _paintGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                _paintGraphics.Clear(Theme.CanvasColor.ToBBColor());
            }
            else if (_paintImage != null)
            {
                if (pWidth != _paintImage.Width || pHeight != _paintImage.Height)
                {
                    _paintGraphics.Clear(Theme.CanvasColor.ToBBColor());
                }
            }

            // Runs on every call, so drawing helpers always get the current graphics, which may be
            // null when no buffer exists.
            CanvasDrawingUtil.Initialize(_paintGraphics, _inputManager);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void InProgressCallback(PageView pageView, BBRectangleF cachedScreenBounds, IRenderSurface inprogressSurface, BBRectangleF inprogressScreenBounds, bool removeTransparencyBeforePaint)
        {
            if (!_useIterativeDraw || _documentCanvas.IsDisposed)
            {
                return;
            }

            // Nothing new to show when the finished cache already covers the partial area.
            if (cachedScreenBounds.Contains(inprogressScreenBounds))
            {
                return;
            }

            var now = System.DateTime.Now;
            int waitTime;
            // Throttle schedule: with Paint at 0 ms, a callback at 100 ms is skipped, one at 300
            // ms draws, the next needs more than 500 ms after that (past 800 ms), and each later
            // one more than 1000 ms.
            switch (_progressCounter)
            {
                case 0:
                    {
                        waitTime = 250;
                        break;
                    }
                case 1:
                    {
                        waitTime = 500;
                        break;
                    }
                case 2:
                    {
                        waitTime = 1000;
                        break;
                    }
                default:
                    {
                        waitTime = 1000;
                        break;
                    }
            }

            if ((now - _lastInProgressDrawTime).TotalMilliseconds > waitTime)
            {
                _progressCounter++;
                _lastInProgressDrawTime = now;

                // Draw what we have now
                using (var g = _documentCanvas.CreateGraphics())
                {
                    // The page's view from the last Paint may sit elsewhere on screen than the
                    // view in the callback; the difference is applied as a translation.
                    var inprogressPageView = _pageViews.FirstOrDefault(pv => pv.Page == pageView.Page);
                    if (inprogressPageView != null)
                    {
                        // Correct the fact that the surface is really small, so we have to move it up and to the left
                        g.TranslateTransform(inprogressPageView.BoundsInScreen.X - pageView.BoundsInScreen.X, inprogressPageView.BoundsInScreen.Y - pageView.BoundsInScreen.Y);
                    }

                    // Excluding the cached area keeps the rougher partial surface from painting
                    // over finished content.
                    if (!cachedScreenBounds.IsEmpty)
                    {
                        var clipreg = g.Clip;
                        clipreg.Exclude(cachedScreenBounds.ToGDI());
                        g.Clip = clipreg;
                    }

                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;

                    // Adds the frame rotation and the page's rotation difference; adding 360 keeps
                    // the value positive before the modulo, e.g. 0 + 0 - 90 - 0 + 360 gives 270.
                    var renderRotation = inprogressPageView != null
                                             ? (_lastContextRotation + inprogressPageView.Page.Rotate - pageView.Rotation - pageView.Page.Rotate + 360) % 360
                                             : 0;

                    // Now we need to rotate and translate the inprogress surface to refect this (and compensate for the actual rotation rendering)
                    g.TranslateTransform(inprogressScreenBounds.X, inprogressScreenBounds.Y);
                    g.RotateTransform(renderRotation);
                    // Rotating about the surface's top-left corner swings the image away from its
                    // bounds; these translations move it back into the same rectangle for each
                    // quarter turn.
                    switch (renderRotation)
                    {
                        case 90:
                            {
                                g.TranslateTransform(0, -inprogressScreenBounds.Height);
                                break;
                            }
                        case 180:
                            {
                                g.TranslateTransform(-inprogressScreenBounds.Width, -inprogressScreenBounds.Height);
                                break;
                            }
                        case 270:
                            {
                                g.TranslateTransform(-inprogressScreenBounds.Width, 0);
                                break;
                            }
                    }

                    var bitmap = (inprogressSurface as PDFBitmapGDI).Bitmap;
                    // The surface is cloned before its transparency is removed so the service's
                    // surface is left untouched; the clone is drawn, disposed, and the return just
                    // leaves the using block.
                    if (removeTransparencyBeforePaint)
                    {
                        bitmap = bitmap.Clone() as System.Drawing.Bitmap;
                        PDFGraphicsGDIBuffered.RemoveTransparency(bitmap, new BBRectangle(BBPoint.Empty, bitmap.Size.ToBB()));
                        g.DrawImageUnscaled(bitmap, new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size));
                        bitmap.Dispose();
                        return;
                    }
                    g.DrawImageUnscaled(bitmap, new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size));
                }
            }
        }

        #endregion

        /// <summary>
        /// Delegates to the render service, which holds the page buffers.
        /// </summary>
        public bool HasPageBuffer(Page page)
        {
            return _canvasService.HasPageBuffer(page);
        }
    }
}
