/*
 * Keeps an offscreen render surface together with the viewport state captured at its last Draw:
 * offset, scale, rotation, active page, rendered bounds and active annotations. Draw clears the
 * clip area and asks the page content layer to render, either on the calling thread or not. It
 * then outlines each page, draws viewports on the active page and draws background annotations.
 * Finally it records the timing and viewport state. CreateNewSurface must run before RenderSurface
 * or Graphics are used, and Dispose releases both.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Interface;
using Mirilix.Core.PDF.Adapter.PageRenderCaching;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using RefreshFlags = Mirilix.Core.Utilities.Graphics.RefreshFlags;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core.PageRenderCaching.Background
{
	internal class InactiveScreenCache : IDisposable
	{
		public BBPoint Offset;
		public float Scale;
		public int Rotation;
		public int ActivePageIndex;

		private readonly ICacheUtilities _cacheUtilities;
		private IActiveAnnotations _activeAnnotations;

		public IGraphicsSurface RenderSurface { get; private set; }
		public IGraphicsContext Graphics { get; private set; }
		public BBRectangle RenderedBounds { get; internal set; }

		/// <summary>
		/// Starts at Int64.MaxValue, and Dispose resets it to that value, so a cache that has not
		/// drawn reads as slow until Draw stores a measured time.
		/// </summary>
		public long LastDrawTime = Int64.MaxValue;

		public InactiveScreenCache(ICacheUtilities cacheUtilities)
		{
			_cacheUtilities = cacheUtilities;
		}

		public void Dispose()
		{
			RenderSurface?.Dispose();
			RenderSurface = null;
			Graphics?.Dispose();
			Graphics = null;
			LastDrawTime = long.MaxValue;
		}

		public void CreateNewSurface(int width, int height)
		{
			RenderSurface = _cacheUtilities.CreateRenderSurface(width, height);
			Graphics = _cacheUtilities.CreatePdfGraphics(RenderSurface);
		}

		/// <summary>
		/// Draws a reduced quality version of the PDF to an image. This is used
		/// when the user is navigating the Viewport quickly, or when the Cache needs
		/// the background drawn in a very small amount of time
		/// </summary>
		public bool Draw(IGraphicsContext graphics, IPageContentRenderLayer pageContentRenderLayer, CancellationToken cancel,
			Viewport viewport, BBRectangle clipRect, RefreshFlags flags, bool isDrawingOnThread = false)
		{
			bool success;
			Stopwatch timer = null;

			graphics.PushClipState();
			try
			{
				graphics.ClipPathIntersect(clipRect);
				graphics.Clear(_cacheUtilities.BackgroundColor);
				if (isDrawingOnThread)
					success = pageContentRenderLayer.RequestDrawToOnThread(cancel, viewport, clipRect, graphics, flags);
				else
					success = pageContentRenderLayer.RequestDrawTo(cancel, viewport, clipRect, graphics, flags);   

				// The timer starts after the page content request returns, so LastDrawTime covers
				// only the outlines, viewports and background annotations.
				timer = Stopwatch.StartNew();

				foreach (var view in viewport.PageViews)
				{
					// The outline grows by half a pixel on each side so the stroke sits just
					// outside the page. For example, a page at (10,20) sized 100x50 is stroked at
					// (9.5,19.5) sized 101x51.
					var rect = new BBRectangleF(view.PageBoundsInScreen.Location.X - 0.5f,
						view.PageBoundsInScreen.Location.Y - 0.5f,
						view.PageBoundsInScreen.Width + 1, view.PageBoundsInScreen.Height + 1);
					graphics.StrokeRectangle(rect, view.IsActivePage ? BBColor.BB_BLUE10 : BBColor.Black, StrokeFlags.None);

					if (view.IsActivePage)
						_cacheUtilities.DrawViewports(
							graphics,
							view,
							viewport.GetPDFToScreen(view));

					graphics.PushTransform();

					var point = view.PageBoundsInScreen.Location;
					graphics.ApplyTransform(BBMatrix.Translation(point));
					// The screen clip is converted into page space using the current rotation and
					// scale, so annotation drawing is limited to the visible area.
					var pdfClip = view.ScreenToPDF(clipRect, viewport.Rotation, viewport.CurrentScale);

					// Draws the background annotations of the page
					view.RenderAdapter.DrawBackgroundAnnotations(
						graphics,
						pdfClip,
						cancel,
						viewport.ProgressId,
						viewport.Rotation,
						viewport.CurrentScale,
						viewport.BaseScale,
						_cacheUtilities.DrawSpaces
					);
					graphics.PopTransform();
				}
				timer.Stop();
			}
			finally
			{
				// Popping in finally keeps the clip stack balanced if rendering throws.
				graphics.PopClipState();
			}

			// These values are recorded even when success is false. If the draw throws, the
			// previous values stay.
			Offset = viewport.Offset;
			Scale = viewport.CurrentScale;
			Rotation = viewport.Rotation;
			LastDrawTime = timer.ElapsedMilliseconds;
			ActivePageIndex = viewport.ActivePageView.RenderAdapter.Index;
			RenderedBounds = clipRect;

			_activeAnnotations = viewport.ActivePageView.RenderAdapter.ActiveAnnotations;

			return success;
		}

		public bool ActiveAnnotationsMatchCache(IActiveAnnotations activeAnnotations)
		{
			// Returns false before any Draw has captured annotations.
			return _activeAnnotations?.Matches(activeAnnotations) ?? false;
		}
	}
}
