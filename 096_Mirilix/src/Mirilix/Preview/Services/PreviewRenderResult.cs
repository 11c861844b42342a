using System;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphicsWin.GDI;

namespace Mirilix.Preview.Services
{
    /// <summary>
    /// Class used to keep track of the request
    /// </summary>
    public class PreviewRenderResult 
    {
        /// <summary>
        /// Created lazily by GetCancellationToken. Cancel sets it to null, so the next render of
        /// this result gets a fresh token.
        /// </summary>
        private CancellationTokenSource _cancellationToken;
        /// <summary>
        /// Allows for not rendering content if it is suddenly smaller then this size
        /// As the focus triggers are click and drag or zooming we can get very fractional sizes where if
        /// they result in trying to render less then 1000 pixels in a given direction  we can expect a lot 
        /// of contention for GDI resources which can result in a crash.  See GDI+ documentation on the unsafe condition of 
        /// being in multiple threads with the same bitmap.
        /// </summary>
        private const int PAGES_MINIMUM_SIZE_THRESHOLD = 1000;

        /// <summary>
        /// Held weakly so cached or queued results do not keep a page alive. A null PageContext
        /// means the page was collected, and callers evict or skip such results.
        /// </summary>
        private readonly WeakReference<PreviewPageContext> _weakPageContext;
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewRenderResult"/> class.
        /// </summary>
        public PreviewRenderResult(PreviewPageContext pPreviewPageContext, BBRectangleF pRenderBounds, float pScale, int pRotation, int pDPI)
        {
            // Key is copied eagerly so the cache and queue can still be keyed after the context
            // has been collected.
            Key = pPreviewPageContext.ContextID;
            _weakPageContext = new WeakReference<PreviewPageContext>(pPreviewPageContext);
            Bounds = pRenderBounds;
            Scale = pScale;
            Rotation = pRotation;
            DPI = pDPI;
            PDFBitmap = null;
            RenderTime = -1;
        }

        /// <summary>
        /// creates a new result from this one with the bounds adjusted to reflect the new scale
        /// used to support zoom between level change overlays
        /// this allows for a representation stand in until a better level of detail is available.
        /// </summary>
        /// <param name="pCloneFrom">The previous result this is a clone of.</param>
        /// <param name="pNewScale">The new scale of the clone.</param>
        public PreviewRenderResult(PreviewRenderResult pCloneFrom, float pNewScale, int pNewRotation, int pNewDPI)
        {
            Key = pCloneFrom.PageContext.ContextID;
            _weakPageContext = new WeakReference<PreviewPageContext>(pCloneFrom.PageContext);
            Bounds = BBRectangleF.Scale(pCloneFrom.Bounds, pNewScale / pCloneFrom.Scale);
            Scale = pNewScale;
            Rotation = pNewRotation;
            DPI = pNewDPI;
            PDFBitmap = pCloneFrom.PDFBitmap;
            RenderTime = pCloneFrom.RenderTime;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// Gets the page context.
        /// </summary>
        public PreviewPageContext PageContext
        {
            get
            {
                PreviewPageContext context = null;
                _weakPageContext.TryGetTarget(out context);
                return context;
            }
        }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        public BBRectangleF Bounds { get; private set; }

        /// <summary>
        /// Gets the scale.
        /// </summary>
        public float Scale { get; }
        public int Rotation { get; }
        public int DPI { get; }
        public PDFBitmapGDI PDFBitmap { get; private set; }
        public long RenderTime { get; private set; }
        public DateTime LastAccessed { get; private set; }

        public void UpdateLastAccessed()
        {
            LastAccessed = DateTime.Now;
        }

        public CancellationToken GetCancellationToken()
        {
            if (_cancellationToken == null)
            {
                _cancellationToken = new CancellationTokenSource();
            }
            return _cancellationToken.Token;
        }
        public void Cancel()
        {
            _cancellationToken?.Cancel();
            _cancellationToken?.Cancel();
            _cancellationToken = null;
        }
        /// <summary>
        /// True only when DPI, rotation and scale all match (scale compared through BBMath.Compare)
        /// and these bounds fully contain the other request's bounds.
        /// </summary>
        public bool ContainsBoundsAtScale(PreviewRenderResult pResult)
        {
            if (DPI != pResult.DPI)
            {
                return false;
            }
            if (Rotation != pResult.Rotation)
            {
                return false;
            }
            if (BBMath.Compare(Scale, pResult.Scale) == 0)
            {
                return Bounds.Contains(pResult.Bounds);
            }
            return false;
        }

        public bool InterectsWithBounds(PreviewRenderResult pResult)
        {
            if (DPI != pResult.DPI)
            {
                return false;
            }
            if (Rotation != pResult.Rotation)
            {
                return false;
            }
            // The other request's bounds are brought into this result's scale before testing for
            // overlap. At this scale 2 and the other scale 1, its bounds are doubled.
            float sizeChange = Scale / pResult.Scale;
            return BBRectangleF.Scale(pResult.Bounds, sizeChange).IntersectsWith(Bounds);
        }

        /// <summary>
        /// Returns this when scale and DPI already match. A change in rotation alone does not
        /// produce a new result.
        /// </summary>
        public PreviewRenderResult MatchScales(float pNewScale, int pNewRotation, int pNewDPI)
        {
            if (BBMath.Compare(Scale, pNewScale) != 0 || DPI != pNewDPI)
            {
                return new PreviewRenderResult(this, pNewScale, pNewRotation, pNewDPI);
            }
            return this;
        }

        /// <summary>
        /// Bounds are in page pixels, where the full page is inches × DPI × Scale. The rectangle is
        /// grown on each side by the given fraction and clamped to the page. Any dimension under
        /// 1000 is then widened around its centre to 1000, but never past the page size. Example: a
        /// width of 500 with 0.2 grows to 700, then to 1000.
        /// </summary>
        public void ExpandBounds(float pPercentLarger)
        {
            PreviewPageContext context = PageContext;
            if(context == null)
            {
                return;
            }
            BBRectangleF newSize = Bounds;
            float fullWidth = context.PageWidthInches * DPI * Scale;
            float fullHeight = context.PageHeightInches * DPI * Scale;

            // Do not allow for a larger height or width then the page and make bounds zero based.
            float xOffset = newSize.Width * pPercentLarger;
            float yOffset = newSize.Height * pPercentLarger;
            newSize = BBRectangleF.FromLTRB(Math.Max(0, newSize.Left - xOffset),
                                                   Math.Max(0, newSize.Top - yOffset),
                                                   Math.Min(fullWidth, newSize.Right + xOffset),
                                                   Math.Min(fullHeight, newSize.Bottom + yOffset));
            // Update new bounds if there are to small
            if (newSize.Width < PAGES_MINIMUM_SIZE_THRESHOLD)
            {
                // Half the shortfall is taken from the left so the widened area stays centred. It
                // is clamped at 0 when the area sits near the page edge.
                xOffset = (PAGES_MINIMUM_SIZE_THRESHOLD - newSize.Width) / 2;
                newSize.X = Math.Max(0, newSize.Left - xOffset);
                newSize.Width = Math.Min(fullWidth, PAGES_MINIMUM_SIZE_THRESHOLD);
            }
            if (newSize.Height < PAGES_MINIMUM_SIZE_THRESHOLD)
            {
                yOffset = (PAGES_MINIMUM_SIZE_THRESHOLD - newSize.Height) / 2;
                newSize.Y = Math.Max(0, newSize.Top - yOffset);
                newSize.Height = Math.Min(fullHeight, PAGES_MINIMUM_SIZE_THRESHOLD);
            }
            Bounds = newSize;
        }

        internal void SetResult(PDFBitmapGDI pPDFBitmap, long pRenderTime)
        {
            PDFBitmap = pPDFBitmap;
            RenderTime = pRenderTime;
        }

        /// <summary>
        /// A result is usable only when a bitmap was set and the bounds are non-empty.
        /// </summary>
        internal bool Validate()
        {
            return PDFBitmap != null && Bounds.IsEmpty == false;
        }
    }
}
