using System;

using Mirilix.Core.Graphics;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    /// <summary>
    /// Disposable pen mirroring the state's stroke settings.
    /// </summary>
    public interface IPDFPen : IDisposable
    {
        BBColor Color { get; set; }
        float Width { get; set; }
        PDFLineCap StrokeLineCap { get; set; }
        PDFLineJoin StrokeLineJoin { get; set; }
        float MiterLimit { get; set; }
        /// <summary>
        /// Dash lengths with a starting offset, default 0.
        /// </summary>
        void SetDashPattern(float[] pattern, float offset = 0, float minSize = 0); // minSize: the third argument that the kept renderers (086 PDFPenGDI, PDFPenSk) take and PDFGraphicsStateGDI passes
        /// <summary>
        /// Picks a predefined dash style in place of a custom pattern.
        /// </summary>
        void SetDashPattern(PDFDashStyle style);

        float[] DashPattern { get; }
        float DashOffset { get; }
    }
}
