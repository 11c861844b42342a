/*
 * Extends IRenderableBitmap with System.Drawing drawing. The Draw overloads paint onto a GDI+
 * Graphics from a source rectangle, optionally with ImageAttributes or a target rectangle. The
 * DrawTo overloads paint through an APDFGraphics with dimming and pixel snapping. Both families
 * take an optional progress callback and cancellation token, each defaulting to null.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphicsWin
{
    public interface IRenderableBitmapGDI : IRenderableBitmap
    {
        void Draw(Graphics pGraphics, BBRectangle pBitmapRect, System.Action pProgressUpdate = null, CancellationToken? pCancel = null);
        void Draw(Graphics pGraphics, BBRectangle pBitmapRect, ImageAttributes ia, System.Action pProgressUpdate = null, CancellationToken? pCancel = null);
        void Draw(Graphics pGraphics, BBRectangle pBitmapRect, BBRectangleF pDrawToRect, System.Action pProgressUpdate = null, CancellationToken? pCancel = null);

        /// <summary>
        /// pElements are matrix elements; pDimParams fade the image; the Grow snap mode enlarges
        /// the target to whole pixels.
        /// </summary>
        void DrawTo(APDFGraphics pPDFGraphics, float[] pElements, DradeZa.PDFGraphics.DimParams pDimParams, System.Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow);
        /// <summary>
        /// Positions the image by a target rectangle instead of matrix elements, and also defaults
        /// to Grow snapping.
        /// </summary>
        void DrawTo(APDFGraphics pPDFGraphics, BBRectangleF pDrawToRect, DradeZa.PDFGraphics.DimParams pDimParams, System.Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow);

        /// <summary>
        /// Draws at a point with no scaling and with no progress, cancellation or snap parameters.
        /// </summary>
        void DrawUnscaled(APDFGraphics pGraphics, BBPoint pPoint);
        void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBColor c );
        void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBPoint pPoint, BBColor c);
        /// <summary>
        /// Takes matrix elements like DrawTo, but has no dimming, progress, cancellation or snap
        /// parameters.
        /// </summary>
        void DrawMask(APDFGraphics pPDFGraphics, float[] pElements);
    }
}
