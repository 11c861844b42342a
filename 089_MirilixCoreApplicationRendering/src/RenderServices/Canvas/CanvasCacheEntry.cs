/*
 * Holds the latest rendered surface for one page, with its scale, rotation and the request that
 * built it, and optionally the largest-scale whole-page surface seen so far. Only
 * UpdateRenderCache clears the two stale flags. Render and FullPageRender may be the same object,
 * so disposal checks for that and frees it once.
 */
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering.RenderServices.Canvas
{
    internal class CanvasCacheEntry : ICachedRender
    {
        public float RenderedScale { get; private set; }
        public bool IsScaleUpToDate { get; private set; } = true;
        public bool IsContentUpToDate { get; private set; } = true;
        public IRenderSurface Render { get; private set; }
        public int CombinedRotation { get; private set; }
        public CanvasCacheBuildRequest BuildRequest { get; private set; }

        public IRenderSurface FullPageRender { get; private set; }
        public float FullPageRenderedScale { get; private set; }
        public int FullPageCombinedRotation { get; private set; }

        /// <summary>
        /// Both flags start true and every UpdateRenderCache sets both back to true.
        /// </summary>
        public bool IsUpToDate => IsScaleUpToDate && IsContentUpToDate;

        public BBRectangleF PDFBounds => BuildRequest.PDFBoundsVisible;

        public IPDFGraphicsFactory Factory => Render.PDFGraphicsFactory;

        public void Dispose()
        {
            // When both references point at one surface, it is disposed once through Render.
            bool bufferRefernceEqualOriginal = Render == FullPageRender && Render != null;
            Render?.Dispose();
            if (!bufferRefernceEqualOriginal)
            {
                FullPageRender?.Dispose();
            }
        }

        public void InvalidateScale()
        {
            IsScaleUpToDate = false;
        }

        public void InvalidateContent()
        {
            IsContentUpToDate = false;
        }

        /// <summary>
        /// Replaces Render with the new surface; if content was marked stale, the whole-page
        /// surface is dropped first, so no surface drawn from old content is kept.
        /// </summary>
        public void UpdateRenderCache(IRenderSurface surface, float scale, CanvasCacheBuildRequest buildRequest, bool fullPageIsVisible)
        {
            //only dispose render if the full page is not set to that render.
            if (Render != FullPageRender || Render == null)
            {
                Render?.Dispose();
            }

            if (!IsContentUpToDate)
            {
                FullPageRender?.Dispose();
                FullPageRender = null;
                // Resetting to 0 means any later whole-page render at a positive scale replaces
                // it.
                FullPageRenderedScale = 0;
            }

            RenderedScale = scale;
            Render = surface;
            BuildRequest = buildRequest;
            IsScaleUpToDate = true;
            IsContentUpToDate = true;
            // View rotation plus page rotation, e.g. 90 + 180 = 270; no modulo is applied.
            CombinedRotation = buildRequest.PageView.Rotation + buildRequest.PageRotation;

            // The new surface also becomes the whole-page surface only when it shows the entire
            // page at a larger scale than the current one, and both references then share it.
            if (fullPageIsVisible && scale > FullPageRenderedScale)
            {
                FullPageRender?.Dispose();
                FullPageRenderedScale = scale;
                FullPageRender = surface;
                FullPageCombinedRotation = CombinedRotation;
            }
        }
    }
}
