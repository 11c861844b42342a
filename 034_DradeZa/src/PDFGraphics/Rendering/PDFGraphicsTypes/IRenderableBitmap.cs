using System;

using Mirilix.Core.Graphics;
using DradeZa.Dependencies;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    /// <summary>
    /// Decoded image ready to draw; holds native memory, so dispose it when done.
    /// </summary>
    public interface IRenderableBitmap : IDisposable
    {
        IPDFGraphicsFactory PDFGraphicsFactory { get; }
        int Width { get; }
        int Height { get; }
        /// <summary>
        /// long, because large images can pass int range.
        /// </summary>
        long GetByteSize();
        bool Interpolate { get; }
        /// <summary>
        /// Whether an inverted dim mode inverts this image (the renderers also invert when the InvertPhotographs preference is on).
        /// </summary>
        bool ShouldInvert { get; }
        /// <summary>
        /// Corner points where the image is drawn, updated by TransformPoints.
        /// </summary>
        BBPointF[] DrawPoints { get; set; }
        void TransformPoints(float[] pMatrixElements);
        IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics);
        IRenderableBitmap Clone();
        /// <summary>
        /// Prepares stencil mask state; pFirstObjDrawn marks whether it is the first object drawn.
        /// </summary>
        void InitalizeImageMask(bool pFirstObjDrawn);
        bool CheckImageMaskForTransparency();
        bool IsSolidColor(out BBColor pColor);
        bool IsImageMaskColor { get; }
        /// <summary>
        /// pPrinting lets printing choose a different mask colour path.
        /// </summary>
        void SetImageMaskColor(BBColor pFillColor, bool pPrinting);
        void SetLayerMaskColor();
    }
}
