/*
 * Draws the page background from cached render surfaces. For each request it either draws the page
 * straight to the target, redraws the front cache synchronously, or shows the existing front
 * cache, scaled to the new view if it moved, while a timer schedules a background redraw.
 * RequestDrawTo decides under _syncRoot by comparing the viewport with the front cache's offset,
 * scale, rotation, page, size and annotations. When the timer fires, TaskDraw renders into the
 * back buffer or a fresh cache and, unless cancelled, swaps it in as the front cache under the
 * same lock. A newer request cancels an in-flight background draw and lengthens the next wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Adapter.PageRenderCaching;
using Mirilix.Core.PDF.Adapter.PageRenderCaching.Interfaces;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Revu.Model.Core.Interfaces;
using Timer = Mirilix.Core.Utilities.Threading.Timer;

namespace Mirilix.Revu.Model.PDF.Core.PageRenderCaching.Background
{
    /// <summary>
    /// This implementation uses a "settling" model. It will draw using the simple model if the redraw has been request
    /// within 50ms, and the settling model if more than 50ms has passed since the last redraw. The settling model
    /// uses a thread to redraw once the viewport has "settled" - once it hasn't changed for approximately 50ms.
    /// </summary>
    public class SettlingBackgroundRenderLayer : IBackgroundRenderLayer
    {
        /// <summary>
        /// Surface shown on screen; its recorded offset, scale, rotation, page and annotations are
        /// what every request is compared against, and TaskDraw replaces it with the finished
        /// buffer.
        /// </summary>
        private InactiveScreenCache _frontBufferCache;
        private readonly IPageContentRenderLayer _pageContentRenderLayer;
        private readonly ICacheUtilities _cacheUtilities;
        /// <summary>
        /// Spare surface that TaskDraw reuses when its size still matches the screen; after a swap
        /// it holds the previous front cache.
        /// </summary>
        private InactiveScreenCache _backBufferCache;
        private Timer _settleTimer;
        private CancellationTokenSource _drawCancellationTokenSource;
        /// <summary>
        /// Wait before the settle timer fires. It grows by REALTIME_THRESHOLD for each background
        /// draw cancelled by a newer request and returns to BASE_THREAD_DELAY after a successful
        /// swap, so two cancellations in a row give 150.
        /// </summary>
        private int _threadDelay = BASE_THREAD_DELAY;
        private bool _isDrawingOnThread;
        /// <summary>
        /// _syncRoot guards the buffer fields and the timer across RequestDrawTo, the swap in
        /// TaskDraw and Dispose, while _drawLock lets only one TaskDraw render at a time.
        /// </summary>
        private readonly Object _syncRoot = new Object();
        private readonly Object _drawLock = new Object();
        /// <summary>
        /// Scale differences at or below this count as unchanged, so rounding noise does not
        /// trigger redraws.
        /// </summary>
        private static double EPSILON = .001;

        private const int HIGH_RES_CUTOFF_WIDTH = 2000;
        private const int HIGH_RES_CUTOFF_HEIGHT = 1400;
        private const int BASE_THREAD_DELAY = 50; // In ms
        private const int REALTIME_THRESHOLD = 50; // In ms
        
        /// <summary>
        /// True while TaskDraw runs or while the page content layer reports its own threaded
        /// rendering.
        /// </summary>
        public bool IsRenderingInThread => _isDrawingOnThread || _pageContentRenderLayer.IsRenderingInThread;
        public long LastDrawTime { get { return _frontBufferCache.LastDrawTime; } }

        public SettlingBackgroundRenderLayer(ICacheUtilities cacheUtilities, IPageContentRenderLayer pageContentRenderLayer)
        {
            _frontBufferCache = new InactiveScreenCache(cacheUtilities);
            _backBufferCache = new InactiveScreenCache(cacheUtilities);
            _pageContentRenderLayer = pageContentRenderLayer;
            _cacheUtilities = cacheUtilities;
            _drawCancellationTokenSource = new CancellationTokenSource();
        }

        public void Dispose()
        {
            lock(_syncRoot)
            {
                // Cancels any in-flight background draw so it stops before the layers are
                // disposed.
                _drawCancellationTokenSource.Cancel();
                _frontBufferCache.Dispose();
                _backBufferCache.Dispose();
                _settleTimer?.Dispose();
                _pageContentRenderLayer.Dispose();
            }
        }

        public BGDrawToResult RequestDrawTo(Viewport viewport, BBRectangle clipRect, IGraphicsContext graphics, RefreshFlags flags)
        {
            lock(_syncRoot)
            {
                // Each flag compares the viewport with the state the front cache was drawn for.
                // needsRedraw also turns true when the flags ask for page content or annotations,
                // or when the active annotations differ from the cached ones.
                bool offsetChanged = viewport.Offset != _frontBufferCache.Offset;
                bool scaleChanged = (Math.Abs(viewport.CurrentScale - _frontBufferCache.Scale)) > EPSILON;
                bool activePageChanged = _frontBufferCache.ActivePageIndex != viewport.ActivePageView.RenderAdapter.Index;
                bool rotationChanged = _frontBufferCache.Rotation != viewport.Rotation;
                bool resizeSurface = viewport.ScreenBounds.Size != _frontBufferCache.RenderSurface?.Size;
                bool needsRedraw = flags.HasFlag(RefreshFlags.PageContent) || (flags.HasFlag(RefreshFlags.Annotations) || !_frontBufferCache.ActiveAnnotationsMatchCache(viewport.ActivePageView.RenderAdapter.ActiveAnnotations));
                bool requestDraw = offsetChanged ||
                                    scaleChanged ||
                                    needsRedraw  ||
                                    _pageContentRenderLayer.WantsToDraw ||
                                    activePageChanged ||
                                    rotationChanged ||
                                    resizeSurface;
                
                // With active annotations or selected text, the page is drawn straight to the
                // target within clipRect, bypassing the cached surface. LastDrawTime is zeroed so
                // the next request qualifies for the realtime path.
                if(viewport.ActivePageView.RenderAdapter.HasActiveAnnotations || viewport.ActivePageView.RenderAdapter.HasSelectedText)
                {
                    var hasAllPageContentDrawn = _frontBufferCache.Draw(graphics, _pageContentRenderLayer, CancellationToken.None, viewport, clipRect, flags, false);
                    _frontBufferCache.LastDrawTime = 0; // Don't draw via cache if moused over
                    return new BGDrawToResult(hasAllPageContentDrawn, null);
                }
                
                // Redraw in realtime 
                if (_frontBufferCache.LastDrawTime <= BASE_THREAD_DELAY && requestDraw)
                {
                    // A last draw time of at most BASE_THREAD_DELAY lets the front cache be
                    // redrawn synchronously over the whole screen, recreating its surface first if
                    // the screen size changed, before it is copied unscaled.
                    if(resizeSurface)
                    {
                        _frontBufferCache.Dispose();
                        _frontBufferCache.CreateNewSurface(viewport.ScreenBounds.Width, viewport.ScreenBounds.Height);
                    }
                    var hasAllPageContentDrawn =  _frontBufferCache.Draw(_frontBufferCache.Graphics, _pageContentRenderLayer, CancellationToken.None, viewport, viewport.ScreenBounds, flags,false);
                    graphics.DrawRenderSurfaceUnscaled(_frontBufferCache.RenderSurface, new BBPoint());
                    return new BGDrawToResult(hasAllPageContentDrawn, null);
                }
                
                // Settle/Redraw
                if(requestDraw)
                {
                    // A background draw still running is cancelled through its token, and a new
                    // source serves the next TaskDraw; the delay grows so that continued changes
                    // wait longer before settling.
                    if(_isDrawingOnThread)
                    {
                        _drawCancellationTokenSource.Cancel();
                        _drawCancellationTokenSource = new CancellationTokenSource();
                        _threadDelay += REALTIME_THRESHOLD;
                    }

                    // Restarting the timer means only the last request in a burst is redrawn in
                    // the background, using the viewport and flags this lambda captures.
                    _settleTimer?.Cancel();
                    _settleTimer?.Dispose();
                    _settleTimer = new Timer(()=>TaskDraw(_pageContentRenderLayer, viewport, viewport.ScreenBounds, flags), _threadDelay);

                    // Until TaskDraw finishes, the old front cache stands in. It is drawn as is
                    // when only content, annotations, page or size changed, and stretched to the
                    // new geometry otherwise.
                    if (_frontBufferCache.RenderSurface != null)
                    {
                        // No changes, draw the cache normally
                        if ((!rotationChanged && !offsetChanged && !scaleChanged))
                        {
                            graphics.DrawRenderSurfaceUnscaled(_frontBufferCache.RenderSurface, new BBPoint());
                        }
                        else // There have been changes, draw the cache... scaled
                        {
                            // Example: cache at scale 1.0 and offset (100, 50), viewport at scale
                            // 2.0 and offset (300, 120) on a 1000 x 800 screen. scaleDiff is 2,
                            // the cache is placed at (300 - 200, 120 - 100) = (100, 20) and
                            // stretched to 2000 x 1600.
                            float scaleDiff = viewport.CurrentScale / _frontBufferCache.Scale;

                            BBPoint cacheOffset = new BBPoint((int)(viewport.Offset.X - _frontBufferCache.Offset.X * scaleDiff),
                                (int)(viewport.Offset.Y - _frontBufferCache.Offset.Y * scaleDiff));
                            BBSize cacheSize = new BBSize((int)(viewport.ScreenBounds.Width * scaleDiff), (int)(viewport.ScreenBounds.Height * scaleDiff));
                            BBRectangle cacheBounds = new BBRectangle(cacheOffset, cacheSize);
                            // True for screens past either cutoff or when zooming in (scaleDiff of
                            // 1 or more); false only when zooming out on a smaller screen.
                            bool draw2x = viewport.ScreenBounds.Width > HIGH_RES_CUTOFF_WIDTH || viewport.ScreenBounds.Height > HIGH_RES_CUTOFF_HEIGHT || scaleDiff >= 1f;
                            graphics.DrawRenderSurface(_frontBufferCache.RenderSurface, cacheBounds, draw2x);
                        }
                    }
                    // Reports the content as incomplete and hands back the new timer's task.
                    return new BGDrawToResult(false, _settleTimer?.Task);
                }

                // Nothing changed, draw the cache normally
                graphics.DrawRenderSurfaceUnscaled(_frontBufferCache.RenderSurface, new BBPoint());
                // The cache matches the request, so its content counts as complete.
                return new BGDrawToResult(true, null);
            }
        }
        
        /// <summary>
        /// Runs when the settle timer fires and renders the viewport captured by the request that
        /// started it.
        /// </summary>
        private void TaskDraw(IPageContentRenderLayer pageContentRenderLayer, Viewport viewport, BBRectangle clipRect, RefreshFlags flags)
        {
            bool drawLockTaken = false;
            try
            {
                Monitor.Enter(_drawLock, ref drawLockTaken);
                _isDrawingOnThread = true;
                // Read after taking _drawLock, so a source replaced while this call waited yields
                // the newer token, and a later replacement cancels this one.
                CancellationToken token = _drawCancellationTokenSource.Token;
                InactiveScreenCache bufferCache;
                // Reuses the back buffer when its size matches the screen; otherwise a fresh cache
                // of the screen size is built.
                if(viewport.ScreenBounds.Size == _backBufferCache.RenderSurface?.Size)
                    bufferCache = _backBufferCache;
                else
                {
                    bufferCache = new InactiveScreenCache(_cacheUtilities);
                    bufferCache.CreateNewSurface(viewport.ScreenBounds.Width, viewport.ScreenBounds.Height);
                }
                bufferCache.Draw(bufferCache.Graphics, pageContentRenderLayer, token, viewport, clipRect, flags, true);
                // A cancelled result is dropped: a freshly built cache is disposed, while the
                // reused back buffer is kept for later.
                if (token.IsCancellationRequested)
                {
                    if (bufferCache != _backBufferCache) bufferCache.Dispose();
                    return;
                }

                // The swap runs under _syncRoot so RequestDrawTo never sees a half-swapped pair.
                // The old back buffer is disposed only when a fresh cache replaces it, and the old
                // front becomes the new back buffer.
                lock(_syncRoot)
                {
                    _threadDelay = BASE_THREAD_DELAY;
                    if (bufferCache != _backBufferCache) _backBufferCache.Dispose();
                    _backBufferCache = _frontBufferCache;
                    _frontBufferCache = bufferCache;
                }
                
                // Called after _syncRoot is released, once the new front cache is in place.
                _cacheUtilities.Invalidate();
            }
            finally
            {
                // Cleared on every exit, including cancellation and exceptions; the draw lock is
                // released only if Enter took it.
                _isDrawingOnThread = false;
                if (drawLockTaken) Monitor.Exit(_drawLock);
            }
        }
    }
}
