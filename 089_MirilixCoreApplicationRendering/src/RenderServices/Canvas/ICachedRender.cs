using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering.RenderServices.Canvas
{
    /// <summary>
    ///     Class that caches the last render of a page in the PDF
    /// </summary>
    public interface ICachedRender
    {
        /// <summary>
        ///     The render info
        /// </summary>
        IRenderSurface Render { get; }

        /// <summary>
        ///     The size of the render in PDF units (points)
        /// </summary>
        BBRectangleF PDFBounds { get; }

        /// <summary>
        ///     The amount to scale the render to get it to be 1 PDF unit (point) = 1 pixel
        /// </summary>
        float RenderedScale { get; }

        /// <summary>
        ///     Whether the full page is the same as when the render was saved off
        /// </summary>
        bool IsUpToDate { get; }

        /// <summary>
        ///     The resulting combined PDF and user rotation when rendering
        /// </summary>
        int CombinedRotation { get; }

        /// <summary>
        ///     Render of full page with no zoom or pan.
        /// </summary>
        IRenderSurface FullPageRender { get; }

        /// <summary>
        ///     The full page render's scale.
        /// </summary>
        float FullPageRenderedScale { get; }

        /// <summary>
        ///     The resulting combined PDF and user rotation for the full page render
        /// </summary>
        int FullPageCombinedRotation { get; }
    }
}
