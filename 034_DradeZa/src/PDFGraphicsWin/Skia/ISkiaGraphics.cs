using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using SkiaSharp;

namespace DradeZa.PDFGraphicsWin.Skia
{
    /// <summary>
    /// A renderable bitmap used by the Skia graphics engine.
    /// </summary>
#if REPEATED_DECLARATION // type IRenderableBitmapSk repeats the copy kept in 034_DradeZa/src/PDFGraphicsWin/Skia/IRenderableBitmapSk.cs
    public interface IRenderableBitmapSk : IRenderableBitmap
    {
    }
#endif // REPEATED_DECLARATION

    /// <summary>
    /// Draws a bitmap onto a Skia canvas.
    /// </summary>
    public interface ISkBitmapWriter
    {
        /// <summary>
        /// Draws the bitmap to the provided SKCanvas. Actual drawing is dependent on the PixelSnapMode.
        /// </summary>
        /// <param name="pCanvas">The SKCanvas to draw to.</param>
        /// <param name="pProgressUpdate"></param>
        /// <param name="pCancel"></param>
        /// <param name="pSnapMode">The snap mode to use when drawing.</param>
        /// <param name="pPaint">The SKPaint used to set the paint options</param>
        void Draw(SKCanvas pCanvas, System.Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null, DradeZa.PDFTypes.Extended.PixelSnapMode pSnapMode = DradeZa.PDFTypes.Extended.PixelSnapMode.Grow, SKPaint pPaint = null);

        /// <summary>
        /// Draws the image mask to the canvas.
        /// </summary>
        /// <param name="skCanvas"></param>
        /// <param name="paint"></param>
        /// <param name="pProgressUpdate"></param>
        /// <param name="pCancel"></param>
        void DrawMask(SKCanvas skCanvas, SKPaint paint, System.Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null);
    }
}
