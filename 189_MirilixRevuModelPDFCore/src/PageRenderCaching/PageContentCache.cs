using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using Mirilix.Core.Interface;
using Mirilix.Core.PDF.Adapter.PageRenderCaching;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Revu.Model.Core.Interfaces;
using Timer = Mirilix.Core.Utilities.Threading.Timer;

namespace Mirilix.Revu.Model.PDF.Core.PageRenderCaching
{
	internal class PageContentCache : IDisposable
	{
		#region Constants
		private const int HIGH_RES_CUTOFF_WIDTH = 2000;
		private const int HIGH_RES_CUTOFF_HEIGHT = 1400;

		public const int REALTIME_THRESHOLD = 20; //milliseconds for page to render before it attempts async rendering
		#endregion

		private readonly ICacheUtilities _cacheUtilities;

		// Event that happens after a set timing from the creation of the draw
		private const int BASE_THREAD_DELAY = 20;
		private const int MAX_THREAD_DELAY = 500;
		private readonly object _syncRoot = new object();
		private readonly object _inProgressSyncRoot = new object();
		private bool _isDisposed;

		private bool _isDrawingOnThread;
		private long _lastDrawTime = Int64.MaxValue;
		private Timer _settleTimer;
		private int _threadDelay = BASE_THREAD_DELAY;

		private CancellationTokenSource _drawCancellationTokenSource = new CancellationTokenSource();
		public IGraphicsSurface RenderSurface { get; private set; }
		public IGraphicsContext PDFGraphics { get; private set; }
		public BBRectangle PageBoundsInScreen { get; private set; }
		public BBRectangle DrawRect { get; private set; }
		public BBRectangle CachedClipRect { get; private set; }
		public float CachedScale { get; private set; }
		public int CachedRotation { get; private set; }
		public bool WantsToDraw { get; private set; }

		public bool IsRenderingInThread { get { return _isDrawingOnThread; } }

		public long LastDrawTime { get { return _lastDrawTime; } }
		/// <summary>
		/// This variable maintains a way to communicate between the Draw thread and the backround caching thread.
		/// Because a new surface is drawn to and then copied, there can be instances where the cached page draws
		/// a previously cached version of the RenderSurface. If not handled properly this will show up as a white box on screen.
		/// We store the surface and positioning of it into these variables for the CacheUpdateTask to utilize.
		/// These variables should ONLY be used due to this specific use case.
		/// </summary>
		private IGraphicsSurface _inProgressSurface;
		private BBPoint _inProgressPosition;
		private BBRectangleF _interpolatedDrawRect;

		public IPageRenderAdapter RenderAdapter { get; }

		public PageContentCache(ICacheUtilities cacheUtilities, IPageRenderAdapter renderAdapter)
		{
			PageBoundsInScreen = BBRectangle.Empty;
			DrawRect = BBRectangle.Empty;
			CachedClipRect = BBRectangle.Empty;
			CachedScale = 0;
			CachedRotation = 0;

			_cacheUtilities = cacheUtilities;
			RenderAdapter = renderAdapter;
		}

		#region Public Methods
		public void Dispose()
		{
			lock (_syncRoot)
			{
				ReleaseSurface();
				_drawCancellationTokenSource.Cancel();
				_settleTimer?.Dispose();
				_isDisposed = true;
			}
		}
		
		private void ReleaseSurface()
		{
			lock (_syncRoot)
			{
				PDFGraphics?.Dispose();
				PDFGraphics = null;

				RenderSurface?.Dispose();
				RenderSurface = null;
			}
		}
		#endregion

		#region Private Methods

		#region Cache Methods
		/// <summary>
		/// Draws the cached quickly using the old data. This is best used when the screen data cache needs
		/// a small offset or scale change for the next draw
		/// </summary>
		public bool DrawOnThread(IGraphicsContext graphics, Viewport viewport, CachePageView pageView,
			CancellationToken cancel, BBRectangle drawRect, BBRectangle clipRect, RefreshFlags flags)
		{
			WantsToDraw = false;
			if (CacheIsValid(viewport, pageView, drawRect, flags))
			{
				// The page may have moved on screen since the cache was made, so the cached
				// rectangles are shifted by the same delta to keep them aligned with the new page
				// position; the stored image itself is reused unchanged.
				DrawRect = new BBRectangle(DrawRect.Location - (PageBoundsInScreen.Location - pageView.PageBoundsInScreen.Location), DrawRect.Size);
				CachedClipRect = new BBRectangle(CachedClipRect.Location - (PageBoundsInScreen.Location - pageView.PageBoundsInScreen.Location), CachedClipRect.Size);
				PageBoundsInScreen = pageView.PageBoundsInScreen;

				graphics.DrawRenderSurfaceUnscaled(RenderSurface, DrawRect.Location);
				return true;
			}

			pageView.RenderAdapter.LoadDrawInfo().Wait();
			if (RefreshCache(cancel, viewport, pageView, drawRect, clipRect, false))
			{
				graphics.DrawRenderSurfaceUnscaled(RenderSurface, DrawRect.Location);
				return true;
			}

			return false;
		}

		public PageCacheDrawResult Draw(IGraphicsContext graphics, CancellationToken cancel, Viewport viewport, CachePageView pageView, BBRectangle drawRect,
			BBRectangle clipRect, RefreshFlags flags)
		{
			PageCacheDrawResult result;
			lock (_syncRoot)
			{
				WantsToDraw = false;
				// Checks if the cache data needs to be updated
				if (CacheIsValid(viewport, pageView, drawRect, flags))
				{
					DrawRect = new BBRectangle(DrawRect.Location - (PageBoundsInScreen.Location - pageView.PageBoundsInScreen.Location), DrawRect.Size);
					CachedClipRect = new BBRectangle(CachedClipRect.Location - (PageBoundsInScreen.Location - pageView.PageBoundsInScreen.Location), CachedClipRect.Size);
					PageBoundsInScreen = pageView.PageBoundsInScreen;

					graphics.DrawRenderSurfaceUnscaled(RenderSurface, DrawRect.Location);
					result = new PageCacheDrawResult(true);
				}
				else
				{
					// If the draw time is less then 20ms continue to draw iteratively
					if (_lastDrawTime <= REALTIME_THRESHOLD)
					{
						var success = false;
						graphics.PushTransform();
						try
						{
							graphics.ApplyTransform(BBMatrix.Translation(drawRect.Location));
							var timer = Stopwatch.StartNew();
							success = RealtimeDraw(graphics, cancel, viewport, pageView, drawRect, clipRect, true);
							timer.Stop();

							if (success)
							{
								_lastDrawTime = timer.ElapsedMilliseconds;
							}
						}
						finally
						{
							graphics.PopTransform();
						}
						// The direct draw went straight to the screen, so any stored surface no
						// longer matches what is shown and is dropped.
						ReleaseSurface();

						if (_lastDrawTime > REALTIME_THRESHOLD || !success)
						{
							// Zeroing the time lets the next Draw try the direct path again once
							// the background render has finished.
							_lastDrawTime = 0;
							var data = TaskDraw(viewport, pageView, drawRect, clipRect);
							result = new PageCacheDrawResult(success, data);
						}
						else
							result = new PageCacheDrawResult(true);
					}
					else
					{
						// Checks if there is currently a thread running and if the threadDelay needs to be updated
						if (_isDrawingOnThread)
						{
							_drawCancellationTokenSource.Cancel();
							_drawCancellationTokenSource = new CancellationTokenSource();
							if (_threadDelay < MAX_THREAD_DELAY)
								_threadDelay += 50;
						}

						_settleTimer?.Cancel();
						_settleTimer?.Dispose();
						// Replacing the timer on every call means only the last request in a burst
						// starts a background render.
						_settleTimer = new Timer(() => TaskDraw(viewport, pageView, drawRect, clipRect), _threadDelay);

						graphics.FillRectangle(drawRect, BBColor.White);

						if (RenderSurface != null)
						{
							// Sets the draw scale and offset to the difference between the cached IGraphicsSurface image and the entire PDF Doc
							var scale = viewport.CurrentScale/CachedScale;
							var offset = new BBPointF((DrawRect.Location.X - PageBoundsInScreen.Location.X) * scale,
								(DrawRect.Location.Y - PageBoundsInScreen.Location.Y) * scale);
							var screenbounds = pageView.PageBoundsInScreen.Location + offset;
							var size = new BBSizeF(DrawRect.Width * scale, DrawRect.Height * scale);
							var _drawOffset = new BBRectangleF(screenbounds, size);

							// Higher-quality interpolation is used on large screens or when
							// enlarging; when shrinking on small screens the cheaper path is kept
							// for speed.
							var doHighQualityInterpolation = viewport.ScreenBounds.Width > HIGH_RES_CUTOFF_WIDTH || viewport.ScreenBounds.Height > HIGH_RES_CUTOFF_HEIGHT || scale >= 1.0f;

							if (_cacheUtilities.SweetenWithFullImage)
							{
								var point = pageView.PageBoundsInScreen.Location;

								if (pageView.RenderAdapter.HasCachedImage())
									pageView.RenderAdapter.DrawCachedImage(graphics, point, viewport.CurrentScale, viewport.BaseScale);
							}

							graphics.DrawRenderSurface(RenderSurface, _drawOffset, doHighQualityInterpolation);
							// Stored so progressive updates from a background render are placed
							// where this stretched preview was drawn.
							_interpolatedDrawRect = _drawOffset;
						}

						result = new PageCacheDrawResult(false, _settleTimer.Task);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Draws the cache data at full quality in the background and invalidates the view when done
		/// </summary>
		internal async Task TaskDraw(Viewport viewport, CachePageView pageview, BBRectangle drawRect, BBRectangle clipRect)
		{
			try
			{
				// Both outcomes request a redraw, so the next Draw either uses the new surface or
				// runs the decision again.
				_isDrawingOnThread = true;
				var cancel = _drawCancellationTokenSource.Token;

				await pageview.RenderAdapter.LoadDrawInfo();
				// Draws the data to SPage
				if (RefreshCache(cancel, viewport, pageview, drawRect, clipRect, true))
				{
					WantsToDraw = true;
					_cacheUtilities.Invalidate();
				}
				else
				{
					WantsToDraw = true;
					_cacheUtilities.Invalidate();
				}
			}
			finally
			{
				_isDrawingOnThread = false;
			}
		}

		/// <summary>
		/// Determines if the arguements match the cached results.
		/// </summary>
		private bool CacheIsValid(Viewport viewport, CachePageView pageView, BBRectangle drawRect, RefreshFlags flags)
		{
			// Checks if the scale and rotation match the previous render
			var scale = CachedScale != viewport.CurrentScale;
			var rotation = CachedRotation != viewport.Rotation;

			// For memory storage reasons, the cached image is smaller then the Viewport
			var sizecheck = new BBRectangle(CachedClipRect.Location - PageBoundsInScreen.Location, CachedClipRect.Size);
			var cachecheck = new BBRectangle(DrawRect.Location - PageBoundsInScreen.Location, DrawRect.Size);
			var current = new BBRectangle(drawRect.Location - pageView.PageBoundsInScreen.Location, drawRect.Size);

			// Checks the new clippath or the new drawrect is bigger then the previous paint to determine if redraw is needed
			var resize = !sizecheck.Contains(current);
			var relocation = !cachecheck.Contains(current);
			var location = resize || relocation;

			// HasFlag with a combined mask is true only when all three flags are set together, so
			// a single flag on its own does not invalidate the cache here.
			var refresh = flags.HasFlag(RefreshFlags.Force | RefreshFlags.SkipCache | RefreshFlags.Annotations);
			// A null surface always means invalid, even when scale, rotation and area all match.
			return RenderSurface != null && !scale && !rotation && !location && !refresh;
		}

		/// <summary>
		/// Perform the necessary draw operations to the data in the Cache object, 
		/// this will draw the active annotations (Eg a redaction square staying visible
		/// while dragging it). This performs the actual draw to SPage.
		/// </summary>
		private bool RefreshCache(CancellationToken cancel, Viewport viewport, CachePageView pageview, BBRectangle drawRect,
			BBRectangle clipRect, bool doIterativeDraw)
		{
			// With nothing cached there is no old image to show during the render, so progress is
			// always drawn incrementally.
			if (RenderSurface == null)
				doIterativeDraw = true;

			var rendersurface = _cacheUtilities.CreateRenderSurface(drawRect.Width, drawRect.Height);
			var pdfgraphics = _cacheUtilities.CreatePdfGraphics(rendersurface);

			// Published before drawing so PageOnDrawProgressing can show the partly drawn surface
			// while the page renders.
			lock (_inProgressSyncRoot)
			{
				_inProgressSurface = rendersurface;
				_inProgressPosition = drawRect.Location;
			}

			var prios = viewport.PageViews.Select(pv => pv.RenderAdapter);
			// When the priority lock cannot be taken, a redraw is requested and the new surface is
			// left unpublished; it is not disposed on this path.
			var locktaken = _cacheUtilities.PriorityLockEnter(prios);
			if (!locktaken)
			{
				_cacheUtilities.Invalidate();
				return false;
			}

			var success = false;

			long timeElapsedToDraw = 0;
			var doclockcookie = pageview.RenderAdapter.GetDocumentDrawLockIfNecessary();
			try
			{
				var timer = Stopwatch.StartNew();
				success = PageDraw(pdfgraphics, cancel, viewport, pageview, drawRect, clipRect, doIterativeDraw);
				timer.Stop();

				timeElapsedToDraw = timer.ElapsedMilliseconds;
			}
			finally
			{
				pageview.RenderAdapter.ReleaseDocumentDrawLock(doclockcookie);
				if (locktaken)
					_cacheUtilities.PriorityLockExit();
			}

			if (success)
			{
				// _syncRoot is taken before _inProgressSyncRoot here; any other code that needs
				// both must use the same order to avoid a deadlock.
				lock (_syncRoot)
				{
					// If the cache is disposed, discard the newly drawn surface.
					lock (_inProgressSyncRoot)
					{
						// Dispose may have run while the page was being drawn outside the lock, so
						// the new surface is thrown away instead of being stored.
						if (_isDisposed)
						{
							pdfgraphics.Dispose();
							_inProgressSurface = null;
							rendersurface.Dispose();
							return false;
						}
						else
						{

							ReleaseSurface();
							_inProgressSurface = null;
							RenderSurface = rendersurface;
							PDFGraphics = pdfgraphics;
							PageBoundsInScreen = pageview.PageBoundsInScreen;
							DrawRect = drawRect;
							CachedClipRect = clipRect;
							CachedScale = viewport.CurrentScale;
							CachedRotation = viewport.Rotation;
							_lastDrawTime = timeElapsedToDraw;
							// A finished render resets the back-off delay used by Draw.
							_threadDelay = BASE_THREAD_DELAY;

							// If the draw area is the entire page and the option is turned on, save a cached image to the cell.

							var entirepage = pageview.PageBoundsInScreen == drawRect;

							if (_cacheUtilities.SweetenWithFullImage & entirepage)
								pageview.RenderAdapter.SetCachedImage(RenderSurface, viewport.CurrentScale);

							return true;
						}
					}
				}
			}

			// If this point is reached, the page draw did not succeed
			pdfgraphics.Dispose();
			lock (_inProgressSyncRoot)
			{
				_inProgressSurface = null;
			}
			rendersurface.Dispose();

			return false;
		}

		private bool RealtimeDraw(IGraphicsContext graphics, CancellationToken cancel, Viewport viewport, CachePageView pageview,
			BBRectangle drawRect, BBRectangle clipRect, bool doIterativeDraw)
		{
			var page = pageview.RenderAdapter;
			// When a full-page image is available it is shown instead, so incremental progress
			// drawing is turned off.
			var sweetenwithfullimage = _cacheUtilities.SweetenWithFullImage && pageview.RenderAdapter.HasCachedImage();
			doIterativeDraw = doIterativeDraw && _cacheUtilities.DoIterativeDraw && !sweetenwithfullimage;
			var locktaken = false;
			var doclockcookie = false;
			var gotlock = false;
			try
			{
				var prios = viewport.PageViews.Select(pv => pv.RenderAdapter);
				locktaken = _cacheUtilities.PriorityLockEnter(prios);
				if (!locktaken)
				{
					_cacheUtilities.Invalidate();
					return false;
				}

				// Unlike RefreshCache this only tries the document lock, so the UI-thread draw
				// gives up and requests a redraw instead of blocking.
				doclockcookie = pageview.RenderAdapter.TryGetDocumentDrawLockIfNecessary(out gotlock);
				if (!gotlock)
				{
					_cacheUtilities.Invalidate();
					return false;
				}
				_cacheUtilities.BeginPageDraw();
				if (doIterativeDraw)
					page.SubscribeToDrawProgressing(PageOnDrawProgressing);


				// The caller has already translated to drawRect, so this adds the page offset
				// within that rectangle.
				graphics.ApplyTransform(BBMatrix.Translation(pageview.PageBoundsInScreen.Location - drawRect.Location));
				var pdfClip = pageview.ScreenToPDF(clipRect, viewport.Rotation, viewport.CurrentScale);

				var success = page.DrawPageContent(
					graphics,
					pdfClip,
					cancel,
					viewport.ProgressId,
					viewport.Rotation,
					viewport.CurrentScale,
					viewport.BaseScale,
					viewport.Dim);
				return success;
			}
			finally
			{
				if (doIterativeDraw)
					page.UnSubscribeToDrawProgressing();
				pageview.RenderAdapter.ReleaseDocumentDrawLock(doclockcookie);
				if (locktaken)
					_cacheUtilities.PriorityLockExit();
			}
		}

		private bool PageDraw(IGraphicsContext graphics, CancellationToken cancel, Viewport viewport, CachePageView pageview,
			BBRectangle drawRect, BBRectangle clipRect, bool doIterativeDraw)
		{
			var page = pageview.RenderAdapter;
			var sweetenwithfullimage = _cacheUtilities.SweetenWithFullImage && pageview.RenderAdapter.HasCachedImage();
			doIterativeDraw = doIterativeDraw && _cacheUtilities.DoIterativeDraw && !sweetenwithfullimage;

			try
			{
				_cacheUtilities.BeginPageDraw();
				if (doIterativeDraw)
					page.SubscribeToDrawProgressing(PageOnDrawProgressing);

				graphics.ApplyTransform(BBMatrix.Translation(pageview.PageBoundsInScreen.Location - drawRect.Location));

				// Converts the screen bounds to PDF coordinates
				var pdfClip = pageview.ScreenToPDF(clipRect, viewport.Rotation, viewport.CurrentScale);

				// Draws the page content within the PDF clip area
				var success = page.DrawPageContent(
					graphics,
					pdfClip,
					cancel,
					viewport.ProgressId,
					viewport.Rotation,
					viewport.CurrentScale,
					viewport.BaseScale,
					viewport.Dim);
				return success;
			}
			finally
			{
				if (doIterativeDraw)
					page.UnSubscribeToDrawProgressing();
			}
		}
		#endregion

		/// <summary>
		/// Runs while the page draws; the lock keeps the surface from being swapped or cleared
		/// mid-copy.
		/// </summary>
		private void PageOnDrawProgressing(bool removeTransparencyBeforeDraw)
		{
			lock (_inProgressSyncRoot)
			{
				if (_inProgressSurface != null)
					_cacheUtilities.IterativePageDraw(_inProgressSurface, removeTransparencyBeforeDraw, _inProgressPosition, _interpolatedDrawRect);
			}
		}

		#endregion

		public class PageCacheDrawResult
		{
			public bool AllPageContentDrawn { get; private set; }
			public Task BackgroundCacheUpdateTask { get; private set; }

			public PageCacheDrawResult(bool allPageContentDrawn, Task backgroundCacheUpdateTask = null)
			{
				AllPageContentDrawn = allPageContentDrawn;
				// Callers can always await the task, because a missing task is replaced with a
				// completed one.
				BackgroundCacheUpdateTask = backgroundCacheUpdateTask ?? TaskUtil.CompletedTask;
			}
		}
	}
}
