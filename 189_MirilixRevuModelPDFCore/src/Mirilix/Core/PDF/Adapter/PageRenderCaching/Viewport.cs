/*
 * Holds a fixed set of values for one draw request: the screen bounds, the scales, the rotation,
 * the offset, dimming, the progress id and the page views with their active page. Render layers
 * read these values while drawing. GetPDFToScreen pairs one page view with this viewport's
 * rotation and scale, so callers can convert coordinates without passing those values each time.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Interface;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Core.PDF.Adapter.PageRenderCaching
{
    public class Viewport
    {
        /// <summary>
        /// viewport screen bounds (screen bounds of drawer in general)
        /// </summary>
        public BBRectangle ScreenBounds { get; }

        public float CurrentScale { get; }
        public float BaseScale { get; }
        public BBPoint Offset { get; }

        public int ProgressId { get; }

        public int Rotation { get; }
        public bool Dim { get; }

        public List<CachePageView> PageViews { get; }
        public CachePageView ActivePageView { get; }

        public Viewport(BBRectangle screenBounds, List<CachePageView> pageViews, float currentScale, float baseScale, int rotation, BBPoint offset, bool dim, int progressId)
        {
            ScreenBounds = screenBounds;
            PageViews = pageViews;
            // First throws InvalidOperationException when no page view is active, so a viewport
            // cannot be built without an active page. If several pages are flagged, the first one
            // in the list is used.
            ActivePageView = pageViews.First(pv => pv.IsActivePage);
            CurrentScale = currentScale;
            BaseScale = baseScale;
            Rotation = rotation;
            Offset = offset;
            Dim = dim;
            ProgressId = progressId;
        }

        public IPDFToScreen GetPDFToScreen(CachePageView pageView)
        {
            return new PDFToScreen(pageView, this);
        }
    }

    /// <summary>
    /// Every conversion goes to the page view's PDFToScreen with the viewport's rotation and
    /// current scale. These never change after the viewport is built, so repeated calls give the
    /// same mapping.
    /// </summary>
    public class PDFToScreen : IPDFToScreen
    {
        private readonly CachePageView _pageView;
        private readonly Viewport _viewport;

        public PDFToScreen(CachePageView pageView, Viewport viewport)
        {
            _pageView = pageView;
            _viewport = viewport;
        }

        public int Rotation => _viewport.Rotation;
        public float CurrentScale => _viewport.CurrentScale;

        /// <summary>
        /// An explicit interface implementation, so this method can only be called through an
        /// IPDFToScreen reference.
        /// </summary>
        BBPointF IPDFToScreen.PDFToScreen(BBPointF point)
        {
            return _pageView.PDFToScreen(point, _viewport.Rotation, _viewport.CurrentScale);
        }

        BBRectangleF IPDFToScreen.PDFToScreen(BBRectangleF rect)
        {
            return _pageView.PDFToScreen(rect, _viewport.Rotation, _viewport.CurrentScale);
        }
    }
}
