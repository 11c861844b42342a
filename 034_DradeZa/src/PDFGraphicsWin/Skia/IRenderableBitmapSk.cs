using System.Threading;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using SkiaSharp;

namespace DradeZa.PDFGraphicsWin.Skia
{
    /// <summary>
    /// Draws onto a Skia canvas; a null paint means default paint settings.
    /// </summary>
#if REPEATED_DECLARATION // type ISkBitmapWriter repeats the copy kept in 034_DradeZa/src/PDFGraphicsWin/Skia/ISkiaGraphics.cs
    public interface ISkBitmapWriter
    {
        void Draw(SKCanvas pCanvas, System.Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow, SKPaint pPaint = null);
        void DrawMask(SKCanvas skCanvas, SKPaint paint, System.Action pProgressUpdate = null, CancellationToken? pCancel = null);
    }
#endif // REPEATED_DECLARATION

    /// <summary>
    /// Skia bitmap that also records which mask kind it has.
    /// </summary>
    public interface IRenderableBitmapSk : IRenderableBitmap, ISkBitmapWriter
    {
        /// <summary>
        /// Despite being named Flags, MaskType is a plain enum that holds a single value.
        /// </summary>
        MaskType TransparencyFlags { get; }
    }
}
