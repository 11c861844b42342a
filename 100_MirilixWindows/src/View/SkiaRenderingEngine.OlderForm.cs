/*
 * Keeps an off-screen annotations cache surface, sized to the document canvas, and composites it
 * with page images on each paint. UpdateFrame stores the new frame, recreates the cache when the
 * canvas size changes, calls RenderFrame when only annotations changed or a redraw was forced, and
 * asks the canvas service and full-page cache for valid page buffers. Paint layers the page images
 * or white placeholders, the cache surface moved from the frame it was rendered at to the current
 * one, any in-progress partial-render picture, and the input overlays. Event handlers set
 * _forceCacheDraw or _delayCacheDraw and invalidate the canvas, so the next UpdateFrame acts on
 * them. Every access to the in-progress picture goes through _inprogressPictureSyncRoot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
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
using Mirilix.Utilities;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.View.Input;
using SkiaSharp;
using SkiaSharp.Views.Desktop;

namespace Mirilix.Windows.View
{
	using Redline = Mirilix.Framework.Redline;

	public class SkiaRenderingEngine : IDisposable
	{
		/// <summary>
		/// Subscribes to the canvas-built, annotation-refresh and document-context-settled events,
		/// whose handlers feed the redraw flags read by UpdateFrame.
		/// </summary>
		public SkiaRenderingEngine(DocumentCanvas documentCanvas, InputManager inputManager, FullPageCache fullPageCache, IScreenDrawer screenDrawer)
		{
			this._documentCanvas = documentCanvas;
			this._inputManager = inputManager;
			this._fullPageCache = fullPageCache;
			this._screenDrawer = screenDrawer;
			this._canvasService = new CanvasRenderService(Revu.Application.RenderService);
			this._canvasService.CanvasBuilt += this.CanvasServiceOnCanvasBuilt;
			this._document = this._documentCanvas.DocumentContext.Document;
			this._document.OnAnnotationRefresh += this._document_OnAnnotationRefresh;
			Redline.Core.OnDocumentContextSettled += this.OnDocumentContextSettled;
		}

		public void Dispose()
		{
			// Cancelling first lets requests that merged this token stop before the caches they
			// draw into are released; the source itself is disposed only at the end.
			this._cancellationTokenSource.Cancel();
			this._document.OnAnnotationRefresh -= this._document_OnAnnotationRefresh;
			Redline.Core.OnDocumentContextSettled -= this.OnDocumentContextSettled;
			this.ReleaseAnnotationsCache();
			this._canvasService.ClearCache();
			lock (this._inprogressPictureSyncRoot)
			{
				if (this._inprogressPicture != null)
				{
					this._inprogressPicture.Dispose();
					this._inprogressPicture = null;
				}
			}
			this._cancellationTokenSource.Dispose();
		}

		public bool HasPageBuffer(Page page)
		{
			return this._canvasService.HasPageBuffer(page);
		}

		public void WaitForPageBuffersToBeGenerated(IEnumerable<Page> pages)
		{
			this._canvasService.WaitForCacheToBeReady(pages);
		}

		public void SetRenderOptions(bool useFullPageCache, bool useIterativeDraw)
		{
			// Full-image sweetening is turned off on every call, whatever the arguments.
			this._canvasService.SweetenWithFullImage = false;
			this._useFullPageCache = useFullPageCache;
			this._useIterativeDraw = useIterativeDraw;
		}

		public void UpdateFrame(FrameState frameState)
		{
			// The first call has no previous frame to compare against, so active-page and pan/zoom
			// checks are skipped.
			if (this._lastFrameState != null)
			{
				Page page = this._lastFrameState.PageViews.FirstOrDefault((PageView pv) => pv.IsActivePage)?.Page;
				// A change of active page, including to or from no active page (null), forces the
				// cache to be rendered again.
				if (page != ((frameState.PageViews.FirstOrDefault((PageView pv) => pv.IsActivePage)?.Page != null) ? frameState.PageViews.FirstOrDefault((PageView pv) => pv.IsActivePage).Page : null))
				{
					this._forceCacheDraw = true;
				}
				object inprogressPictureSyncRoot = this._inprogressPictureSyncRoot;
				lock (inprogressPictureSyncRoot)
				{
					// The picture was recorded in the old screen coordinates, so a pan or zoom
					// discards it; resetting the time makes InProgressCallback wait another 250 ms
					// before recording again.
					if (this._inprogressPicture != null && (this._lastFrameState.ScreenOffset != frameState.ScreenOffset || this._lastFrameState.Scale != frameState.Scale))
					{
						this._inprogressPicture.Dispose();
						this._inprogressPicture = null;
						this._lastInProgressDrawTime = DateTime.Now;
					}
				}
			}
			this._lastFrameState = frameState;
			// A null surface on the first call also lands here; the new surface is empty, so a
			// render is forced.
			if (this._annotationsCacheSurface == null || this._annotationsCacheSurface.Width != this._documentCanvas.Width || this._annotationsCacheSurface.Height != this._documentCanvas.Height)
			{
				this.ReleaseAnnotationsCache();
				this.InitializeAnnotationsCache();
				this._forceCacheDraw = true;
			}
			GraphicsUtil.RefreshFlags refreshFlags = this._lastFrameState.RefreshFlags;
			// In other cases the old cache is kept and Paint stretches it to the new offset and
			// scale instead of re-rendering.
			if (refreshFlags == GraphicsUtil.RefreshFlags.AnnotationsOnly || this._forceCacheDraw)
			{
				this.RenderFrame(this._lastFrameState);
			}
			if (refreshFlags == GraphicsUtil.RefreshFlags.Backgrounds)
			{
				this._canvasService.InvalidatePageCaches(this._lastFrameState.PageViews.Select((PageView pv) => pv.Page));
			}
			// A cache rendered at another offset or scale is only approximate, so the settled
			// handler is asked to force a full redraw later.
			if (frameState.ScreenOffset != this._annotationsCacheFrameState.ScreenOffset || !frameState.Scale.Equals(this._annotationsCacheFrameState.Scale))
			{
				this._delayCacheDraw = true;
			}
			// Null means no dim percent is passed; the percentage comes from preferences only
			// while the canvas dimmer is on.
			int? pageDimPercent = null;
			if (this._documentCanvas.Dimmer)
			{
				pageDimPercent = new int?(APreferences.Keg.PageDimPercent);
			}
			BBRectangle clipRect = new BBRectangle(0, 0, this._annotationsCacheSurface.Width, this._annotationsCacheSurface.Height);
			// Partial results of these page renders reach InProgressCallback; finished buffers
			// raise CanvasBuilt.
			this._canvasService.RequestPageViewsHaveValidCaches(this._lastFrameState.PageViews, clipRect, pageDimPercent, PDFGraphicsFactorySkia.Instance, this._cancellationTokenSource.Token, this._documentCanvas.ProgressID, new CanvasPageCache.InProgressCallback(this.InProgressCallback), frameState.Annotation3DDrawStates);
			if (this._useFullPageCache)
			{
				// Any refresh flag drops the full-page images of every page in the document, but
				// only the active page is requested again.
				if (this._lastFrameState.RefreshFlags != GraphicsUtil.RefreshFlags.None)
				{
					this._fullPageCache.RemovePageCaches(this._document.Pages);
				}
				PageView pageView = this._lastFrameState.PageViews.FirstOrDefault((PageView pv) => pv.IsActivePage);
				if (pageView != null)
				{
					this._fullPageCache.RequestPageHasValidCache(pageView.Page, this._lastFrameState.AnnotationDimInfo, this._lastFrameState.RefreshFlags, this._cancellationTokenSource.Token);
				}
			}
		}

		private void OnDocumentContextSettled(IDocumentContextCore documentContext)
		{
			// Acts only for this canvas's own context and only once per delayed request, since the
			// flag is cleared first.
			if (documentContext == this._documentCanvas.DocumentContext && this._delayCacheDraw)
			{
				this._delayCacheDraw = false;
				// While renders are still pending, the handler returns without forcing a redraw,
				// leaving the delay flag cleared.
				if (this._canvasService.HasPendingRenders())
				{
					return;
				}
				this._forceCacheDraw = true;
				this._documentCanvas.Invalidate();
			}
		}

		/// <summary>
		/// Draws pages and annotations into the cache graphics through the canvas service, then the
		/// UI on top, and records the frame so Paint can map the cache to later frames. _frameTimer
		/// keeps this render's duration for CanvasServiceOnCanvasBuilt.
		/// </summary>
		private void RenderFrame(FrameState frameState)
		{
			this._frameTimer.Restart();
			CanvasRenderRequest canvasRenderRequest = new CanvasRenderRequest
			{
				BaseScale = Redline.BaseScaleX,
				ScreenClipRect = new BBRectangle(0, 0, this._annotationsCacheSurface.Width, this._annotationsCacheSurface.Height),
				PageViews = frameState.PageViews,
				Graphics = this._annotationsCacheGraphics,
				BackgroundColor = BBTheme.Theme.CanvasColor.ToBBColor(),
				DrawViewports = this._inputManager.CurrentInteraction.DrawViewportsInDrawBuffer,
				DrawSpaces = this._inputManager.CurrentInteraction.DrawSpacesInDrawBuffer,
				Annotation3DDrawStates = frameState.Annotation3DDrawStates,
				AnnotationDimInfo = frameState.AnnotationDimInfo,
				DrawHiddenDimmed = frameState.DrawHiddenDimmed
			};
			canvasRenderRequest.MergeCancellationToken(this._cancellationTokenSource.Token);
			// Passes the invoker's InvokeRequired value along with the request.
			this._canvasService.ProcessRenderRequest(canvasRenderRequest, Redline.Core.GetInvoker().InvokeRequired);
			this.DrawUI(this._annotationsCacheGraphics, new BBRectangle(0, 0, this._annotationsCacheSurface.Width, this._annotationsCacheSurface.Height), frameState.PageViews);
			this._frameTimer.Stop();
			this._annotationsCacheFrameState = frameState;
			this._screenDrawer.FreshBuffer = true;
			this._forceCacheDraw = false;
		}

		/// <summary>
		/// Draws only when a screen surface and a frame exist; otherwise the GDI graphics are just
		/// cleared to the canvas color.
		/// </summary>
		public void Paint(PaintEventArgs e)
		{
			RenderSurfaceSk screenSurface = this._screenDrawer.ScreenSurface;
			if (screenSurface != null && this._lastFrameState != null)
			{
				SKSurface surface = screenSurface.Surface;
				surface.Canvas.Clear(BBTheme.Theme.CanvasColor.ToSKColor());
				foreach (PageView pageView in this._lastFrameState.PageViews)
				{
					surface.Canvas.Save();
					surface.Canvas.Translate(pageView.BoundsInScreen.X, pageView.BoundsInScreen.Y);
					// Rotation is about the page's top-left screen corner; the following translate
					// moves the rotated page back into its bounds. At 90 degrees, local (0,0)
					// lands at (pageHeight,0) and (pageWidth,pageHeight) at (0,pageWidth), so the
					// page fills a pageHeight-wide box.
					surface.Canvas.RotateDegrees((float)this._documentCanvas.Rotation);
					float pageWidth = (float)pageView.Page.Width * pageView.CurrentScale;
					float pageHeight = (float)pageView.Page.Height * pageView.CurrentScale;
					switch (this._documentCanvas.Rotation)
					{
					case 90:
						surface.Canvas.Translate(0f, -pageHeight);
						break;
					case 180:
						surface.Canvas.Translate(-pageWidth, -pageHeight);
						break;
					case 270:
						surface.Canvas.Translate(-pageWidth, 0f);
						break;
					}
					// Without a full-page image only a white page-sized rectangle is drawn.
					SKImage fullPageImage = this._fullPageCache.TryGetFullPageRender(pageView.Page);
					if (fullPageImage != null)
					{
						surface.Canvas.DrawImage(fullPageImage, SKRect.Create(0f, 0f, pageWidth, pageHeight), null);
					}
					else
					{
						surface.Canvas.DrawRect(0f, 0f, pageWidth, pageHeight, SKPaints.White);
					}
					surface.Canvas.Restore();
				}
				if (this._annotationsCacheFrameState != null)
				{
					SKMatrix matrix = SKMatrix.CreateIdentity();
					// Maps cache coordinates to the current frame: remove the old offset, scale by
					// the ratio, add the new offset. Cached at scale 1 and offset (10,0), now
					// scale 2 and offset (30,0): cache point (20,0) becomes (10,0), then (20,0),
					// then (50,0).
					float scaleRatio = this._lastFrameState.Scale / this._annotationsCacheFrameState.Scale;
					matrix = matrix.PostConcat(SKMatrix.CreateTranslation(-this._annotationsCacheFrameState.ScreenOffset.X, -this._annotationsCacheFrameState.ScreenOffset.Y));
					matrix = matrix.PostConcat(SKMatrix.CreateScale(scaleRatio, scaleRatio));
					matrix = matrix.PostConcat(SKMatrix.CreateTranslation(this._lastFrameState.ScreenOffset.X, this._lastFrameState.ScreenOffset.Y));
					surface.Canvas.Save();
					surface.Canvas.SetMatrix(matrix);
					this._screenDrawer.DrawForegroundSurface(this._annotationsCacheSurface.Surface);
					surface.Canvas.Restore();
				}
				object inprogressPictureSyncRoot = this._inprogressPictureSyncRoot;
				lock (inprogressPictureSyncRoot)
				{
					if (this._inprogressPicture != null)
					{
						// Drawn without a transform, since the picture is recorded in screen
						// coordinates for the current frame and discarded on pan or zoom.
						surface.Canvas.DrawPicture(this._inprogressPicture, null);
						this._lastInProgressDrawTime = DateTime.Now;
					}
				}
				// The input overlay is drawn every paint on a fresh graphics wrapping the screen
				// surface, above all cached layers.
				using (PDFGraphicsSkia graphics = new PDFGraphicsSkia(new RenderSurfaceSk(surface), APDFGraphicsType.View)
				{
					SmoothingMode = PDFSmoothingMode.AntiAlias
				})
				{
					this._inputManager.Paint(this._documentCanvas, graphics);
					if (this._documentCanvas.ActiveControlPoint != null)
					{
						// First requires an active page whenever a control point is set.
						PageView activePageView = this._lastFrameState.PageViews.First((PageView pv) => pv.IsActivePage);
						CanvasDrawingUtil.DrawActiveControlPoint(this._documentCanvas.ActiveControlPoint, graphics, activePageView, activePageView.Page, this._documentCanvas.DocumentContext, activePageView.CurrentScale);
					}
				}
				Redline.Core.PageManager.DoDocumentViewRefreshed(this._documentCanvas.DocumentView, this._lastFrameState.PageViews);
				return;
			}
			e.Graphics.Clear(BBTheme.Theme.CanvasColor);
		}

		private void InitializeAnnotationsCache()
		{
			// The surface matches the canvas size, which UpdateFrame compares against on every
			// frame to decide when to rebuild it.
			this._annotationsCacheSurface = new RenderSurfaceSk(this._documentCanvas.Width, this._documentCanvas.Height);
			this._annotationsCacheGraphics = new PDFGraphicsSkia(this._annotationsCacheSurface, APDFGraphicsType.View)
			{
				SmoothingMode = PDFSmoothingMode.AntiAlias
			};
			CanvasDrawingUtil.Initialize(this._annotationsCacheGraphics, this._inputManager);
		}

		/// <summary>
		/// After this the next UpdateFrame sees a null surface, rebuilds it and forces a render.
		/// </summary>
		public void ClearAllCaches()
		{
			this.ReleaseAnnotationsCache();
			this._canvasService.ClearCache();
		}

		private void ReleaseAnnotationsCache()
		{
			if (this._annotationsCacheGraphics != null)
			{
				this._annotationsCacheGraphics.Dispose();
				this._annotationsCacheGraphics = null;
			}
			RenderSurfaceSk annotationsCacheSurface = this._annotationsCacheSurface;
			if (annotationsCacheSurface != null)
			{
				annotationsCacheSurface.Dispose();
			}
			this._annotationsCacheSurface = null;
			// Clearing the frame state makes Paint skip the cache layer until RenderFrame runs
			// again.
			this._annotationsCacheFrameState = null;
		}

		/// <summary>
		/// For each page draws buttons and control points, the grid when the preference is on, and
		/// popups only for the active page.
		/// </summary>
		private void DrawUI(APDFGraphics g, BBRectangle clipRect, IEnumerable<PageView> pageViews)
		{
			foreach (PageView pageView in pageViews)
			{
				CanvasDrawingUtil.DrawButtonsAndControlPoints(this._documentCanvas.DocumentContext, pageView, g, pageView.Page, pageView.CurrentScale);
				if (APreferences.Keg.ShowGrid)
				{
					CanvasDrawingUtil.DrawGrid(g, pageView.BoundsInScreen.Width, pageView.BoundsInScreen.Height, pageView.Rotation, pageView.Page, pageView.BoundsInScreen.Location, clipRect);
				}
				if (pageView.IsActivePage)
				{
					this._inputManager.PopupHandler.Draw(pageView, this._documentCanvas.DocumentContext, this._documentCanvas.Font, clipRect, g, pageView.Page);
				}
			}
		}

		/// <summary>
		/// Turns a partial page render into a screen-space picture shown until the finished buffer
		/// arrives. It returns early when iterative drawing is off, a full-page image already
		/// exists, or the partial region lies inside the already-cached bounds.
		/// </summary>
		private void InProgressCallback(PageView pageView, BBRectangleF cachedScreenBounds, IRenderSurface inprogressSurface, BBRectangleF inprogressScreenBounds, bool removeTransparencyBeforeDraw)
		{
			if (!this._useIterativeDraw || this._fullPageCache.TryGetFullPageRender(pageView.Page) != null || cachedScreenBounds.Contains(inprogressScreenBounds))
			{
				return;
			}
			// The page view passed in may belong to an older frame, so the current view of the
			// same page supplies the target position.
			PageView currentPageView = this._lastFrameState.PageViews.FirstOrDefault((PageView pv) => pv.Page == pageView.Page);
			if (currentPageView == null)
			{
				return;
			}
			// Throttles recording to one picture per 250 ms after the last one was drawn or
			// discarded.
			if ((DateTime.Now - this._lastInProgressDrawTime).TotalMilliseconds > 250.0)
			{
				RenderSurfaceSk cacheSurface = this._annotationsCacheSurface;
				if (cacheSurface == null)
				{
					return;
				}
				using (SKPictureRecorder recorder = new SKPictureRecorder())
				{
					SKCanvas canvas = recorder.BeginRecording(new SKRect(0f, 0f, (float)cacheSurface.Width, (float)cacheSurface.Height));
					// Clipping out the cached bounds keeps the partial render from covering
					// regions already drawn from the cache.
					canvas.ClipRect(cachedScreenBounds.ToSKRect(), SKClipOperation.Difference, true);
					canvas.Translate(currentPageView.BoundsInScreen.X - pageView.BoundsInScreen.X, currentPageView.BoundsInScreen.Y - pageView.BoundsInScreen.Y);
					// Maps from the frame the render was requested at to the current one: shift by
					// the change in page position, then scale by the current frame scale over the
					// request scale.
					float scale = this._lastFrameState.Scale / pageView.CurrentScale;
					canvas.Scale(scale);
					// Adding 360 keeps the result non-negative: old view rotation 270 and all
					// others 0 gives (0+0-270-0+360)%360 = 90. Only 90, 180 and 270 get a corner
					// correction below.
					int rotation = (this._lastFrameState.Rotation + currentPageView.Page.Rotate - pageView.Rotation - pageView.Page.Rotate + 360) % 360;
					canvas.Translate(inprogressScreenBounds.X, inprogressScreenBounds.Y);
					canvas.RotateDegrees((float)rotation);
					switch (rotation)
					{
					case 90:
						canvas.Translate(0f, -inprogressScreenBounds.Height);
						break;
					case 180:
						canvas.Translate(-inprogressScreenBounds.Width, -inprogressScreenBounds.Height);
						break;
					case 270:
						canvas.Translate(-inprogressScreenBounds.Width, 0f);
						break;
					}
					if (removeTransparencyBeforeDraw)
					{
						// The transparency is removed on a clone, so the surface handed in stays
						// unchanged; the clone is disposed after drawing.
						RenderSurfaceSk opaqueSurface = inprogressSurface.Clone() as RenderSurfaceSk;
						opaqueSurface.RemoveTransparency();
						canvas.DrawSurface(opaqueSurface.Surface, SKPoint.Empty, null);
						opaqueSurface.Dispose();
					}
					else
					{
						canvas.DrawSurface((inprogressSurface as RenderSurfaceSk).Surface, SKPoint.Empty, null);
					}
					object inprogressPictureSyncRoot = this._inprogressPictureSyncRoot;
					lock (inprogressPictureSyncRoot)
					{
						// Replaces the previous picture under the lock, because Paint reads it
						// there.
						SKPicture inprogressPicture = this._inprogressPicture;
						if (inprogressPicture != null)
						{
							inprogressPicture.Dispose();
						}
						this._inprogressPicture = recorder.EndRecording();
					}
				}
				this._documentCanvas.Invalidate();
			}
		}

		/// <summary>
		/// A finished buffer supersedes the partial picture, so it is dropped. Load time is tracked
		/// only on a page's first draw, draw time on every build.
		/// </summary>
		private void CanvasServiceOnCanvasBuilt(Page page, IRenderSurface render, long loadWaitTime, long drawWaitTime, bool isFirstDraw)
		{
			object inprogressPictureSyncRoot = this._inprogressPictureSyncRoot;
			lock (inprogressPictureSyncRoot)
			{
				SKPicture inprogressPicture = this._inprogressPicture;
				if (inprogressPicture != null)
				{
					inprogressPicture.Dispose();
				}
				this._inprogressPicture = null;
			}
			if (isFirstDraw)
			{
				PageAnalyticsHelper.TrackExperiencedPageLoadTime(page, loadWaitTime);
			}
			PageAnalyticsHelper.TrackExperiencedPageDrawTime(page, drawWaitTime);
			// After Stop, ElapsedMilliseconds holds the last RenderFrame's duration: a 40 ms
			// render forces an immediate redraw, while a render still running or one over 250 ms
			// defers it to the settled event.
			if (!this._frameTimer.IsRunning && this._frameTimer.ElapsedMilliseconds < 250L)
			{
				this._forceCacheDraw = true;
			}
			else
			{
				this._delayCacheDraw = true;
			}
			this._documentCanvas.Invalidate();
		}

		private void _document_OnAnnotationRefresh(Annotation pAnnotation)
		{
			// Any annotation refresh forces the cache to be rendered on the next UpdateFrame.
			this._forceCacheDraw = true;
			this._documentCanvas.Invalidate();
		}

		private readonly CanvasRenderService _canvasService;

		private readonly DradeZa.Document _document;

		private readonly DocumentCanvas _documentCanvas;

		private readonly InputManager _inputManager;

		private readonly FullPageCache _fullPageCache;

		private readonly IScreenDrawer _screenDrawer;

		/// <summary>
		/// One token is shared by all page, full-page and render requests and is cancelled only in
		/// Dispose.
		/// </summary>
		private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

		private readonly object _inprogressPictureSyncRoot = new object();

		private readonly Stopwatch _frameTimer = new Stopwatch();

		/// <summary>
		/// Partial render recorded in current screen coordinates; null when none is pending.
		/// </summary>
		private SKPicture _inprogressPicture;

		/// <summary>
		/// Frame from the latest UpdateFrame; Paint and InProgressCallback position everything
		/// against it.
		/// </summary>
		private FrameState _lastFrameState;

		/// <summary>
		/// Frame the cache surface was last rendered at; Paint maps from it to _lastFrameState.
		/// </summary>
		private FrameState _annotationsCacheFrameState;

		private RenderSurfaceSk _annotationsCacheSurface;

		private PDFGraphicsSkia _annotationsCacheGraphics;

		/// <summary>
		/// Makes the next UpdateFrame call RenderFrame; cleared at the end of RenderFrame.
		/// </summary>
		private bool _forceCacheDraw;

		/// <summary>
		/// Asks OnDocumentContextSettled to force a redraw once the context settles.
		/// </summary>
		private bool _delayCacheDraw;

		private bool _useIterativeDraw;

		private bool _useFullPageCache;

		/// <summary>
		/// Time the in-progress picture was last drawn or discarded, used for the 250 ms throttle
		/// in InProgressCallback.
		/// </summary>
		private DateTime _lastInProgressDrawTime;
	}
}
