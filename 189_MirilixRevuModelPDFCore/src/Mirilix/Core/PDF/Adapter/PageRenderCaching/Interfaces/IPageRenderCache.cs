using Mirilix.Core.Graphics;
using Mirilix.Core.Interface;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Utilities.Graphics;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces
{
    // This interface serves as a set of functions a platform must implement to
    // utilize the PageRenderCache
    public interface ICacheUtilities : IPlatformPainter
    {
        // The cache needs to be able to create render surfaces by itself
        IGraphicsSurface CreateRenderSurface(int width, int height);

        // Also need to be able to create graphics which draw to those surfaces
        IGraphicsContext CreatePdfGraphics(IGraphicsSurface renderSurface);

        // Platforms need to be able to determine if they need to draw spaces
        bool DrawSpaces { get; }

        #region Logging functions

        // Debug messages
        void Log(string message);

        // Debug messages
        void Log(string key, string message);

        #endregion
        /// <summary>
        /// Lets a platform request all threads acting on IPageRenderAdapters that are not in the given adapter collection be paused
        /// </summary>
        /// <param name="adaptersToDraw"></param>
        /// <returns>whether we were able to enter the lock or not</returns>
        bool PriorityLockEnter(IEnumerable<IPageRenderAdapter> adaptersToDraw);
        /// <summary>
        /// Let's a platform tell all threads to resume acting on IPageRenderAdapters
        /// </summary>
        void PriorityLockExit();
    }

    // This interface serves as a to-do list a platform must implement to use the
    // PageRenderCache
    public interface IPlatformPainter
    {
        // Whether the platform wants the cache to draw the full resolution
        // image after drawing a lower resolution one
        bool SweetenWithFullImage { get; }

        // Platforms draw viewports differently
        void DrawViewports(IGraphicsContext graphics, CachePageView pageView, IPDFToScreen converter);

        // Draw the UI of the platform
        void DrawUI(IGraphicsContext graphics, BBRectangle clipRect, Viewport viewport);

        // Tell the platform to start drawing on a thread
        void BeginPageDraw();

        // Draw the page progressively
        void IterativePageDraw(IGraphicsSurface renderSurface, bool removeTransparencyBeforeDraw, BBPoint location, 
            BBRectangleF alreadyDrawnBounds);

        // Invalidate the platforms drawing
        void Invalidate();

        /// <summary>
        /// Color the platform paints behind page content.
        /// </summary>
        BBColor BackgroundColor { get; }

        /// <summary>
        /// Whether the platform wants pages drawn progressively through IterativePageDraw.
        /// </summary>
        bool DoIterativeDraw { get; }
    }

    /// <summary>
    /// Layer drawn behind page content; RequestDrawTo reports its outcome as a BGDrawToResult.
    /// </summary>
    public interface IBackgroundRenderLayer : IDisposable
    {
        BGDrawToResult RequestDrawTo(Viewport viewport, BBRectangle clipRect, IGraphicsContext graphics, RefreshFlags flags);

        /// <summary>
        /// True while this layer is rendering on a background thread.
        /// </summary>
        bool IsRenderingInThread { get; }
    }
    /// <summary>
    /// Layer that draws page content and may need several passes; keep calling RequestDrawTo while
    /// WantsToDraw is true.
    /// </summary>
    public interface IPageContentRenderLayer : IDisposable
    {
        /// <summary>
        /// Checked after each RequestDrawTo to learn whether more drawing is still required.
        /// </summary>
        bool WantsToDraw { get; }

        bool IsRenderingInThread { get; }

        /// <summary>
        /// Draws all required content.
        /// Call this and subsequently call WantsToDraw to check for more required drawing before moving on.
        /// </summary>
        /// <param name="cancel">To be cancelled if desired</param>
        /// <param name="viewport">The current viewport</param>
        /// <param name="clipRect">Viewing area that needs redraw</param>
        /// <param name="graphics">The graphics object that was requested by the CachePageView</param>
        /// <param name="flags"></param>
        /// <returns>Whether the layer finished drawing completely or got canceled. If it did not complete, true is returned.</returns>
        bool RequestDrawTo(CancellationToken cancel, Viewport viewport, BBRectangle clipRect, IGraphicsContext graphics, RefreshFlags flags);

        /// <summary>
        /// Threaded counterpart of RequestDrawTo with the same parameters and cancellation token.
        /// </summary>
        bool RequestDrawToOnThread(CancellationToken cancel, Viewport viewport, BBRectangle clipRect, IGraphicsContext graphics, RefreshFlags flags);

    }


    /// <summary>
    /// Layer drawn over page content, after background and page layers.
    /// </summary>
    public interface IForegroundRenderLayer : IDisposable
    {
        /// <summary>
        /// Flags default to None, so callers may omit them.
        /// </summary>
        bool Draw(IGraphicsContext graphics, Viewport viewport, BBRectangle clipRect, RefreshFlags flags = RefreshFlags.None);
    }
}
