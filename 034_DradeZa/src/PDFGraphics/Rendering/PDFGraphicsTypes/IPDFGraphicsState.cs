using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    /// <summary>
    /// Current drawing state: transform, colours, opacity, line style and blend.
    /// </summary>
    public interface IPDFGraphicsState
    {
        /// <summary>
        /// pCloneEnum decides which parts are copied.
        /// </summary>
        IPDFGraphicsState Clone(GSCloneEnum pCloneEnum);

        /// <summary>
        /// Sets up starting values from the graphics context.
        /// </summary>
        void Initialize(APDFGraphics pPDFGraphics);

        /// <summary>
        /// Applies the clip using the current transform CM.
        /// </summary>
        void SetClipCM(APDFGraphics pGraphics);

        /// <summary>
        /// Current transformation matrix.
        /// </summary>
        BBMatrix CM { get; set; }

        Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode { get; set; }

        /// <summary>
        /// True when no special blend mode is set, so ordinary drawing can be used.
        /// </summary>
        bool IsBlendModeNormal { get; }

        /// <summary>
        /// Soft mask bytes; empty means no soft mask.
        /// </summary>
        byte[] SMaskData { get; set; }

        /// <summary>
        /// Fill opacity as an int; its range is not fixed here.
        /// </summary>
        int FillOpacity { get; set; }

        int StrokeOpacity { get; set; }

        BBColor FillColor { get; set; }

        BBColor StrokeColor { get; set; }

        float StrokeWidth { get; set; }

        float StrokeMiterLimit { get; set; }

        PDFLineCap StrokeLineCap { get; set; }

        PDFLineJoin StrokeLineJoin { get; set; }

        PDFDashStyle StrokeDashStyle { get; set; }

        float StrokeDashOffset { get; set; }

        /// <summary>
        /// Dash lengths used when StrokeDashStyle is Custom.
        /// </summary>
        float[] StrokeDashPattern { get; set; }

        /// <summary>
        /// Saves the line width, for use with NonDashedLineWidthRestore and
        /// NonDashedLineWidthReset.
        /// </summary>
        void NonDashedLineWidthSave();

        /// <summary>
        /// Restore line width to last saved value.
        /// </summary>
        void NonDashedLineWidthRestore();

        /// <summary>
        /// Reset line width save to its stating state. The next call to restore will do nothing.
        /// </summary>
        void NonDashedLineWidthReset();

        /// <summary>
        /// Pushes the state into the brush and pen; pUpdateGraphics also updates the graphics
        /// context.
        /// </summary>
        void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen);

        /// <summary>
        /// Normalizes the font line widths.
        /// </summary>
        /// <param name="pPDFGraphics">The PDF graphics.</param>
        /// <param name="pPen">The pen.</param>
        /// <param name="pTextScale">The text scale.</param>
        void NormalizeFontLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen, float pTextScale);

        /// <summary>
        /// Normalizes the line widths.
        /// </summary>
        /// <param name="pPDFGraphics">The PDF graphics.</param>
        /// <param name="pPen">The pen.</param>
        void NormalizeLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen);

        /// <summary>
        /// Compares the transparency.
        /// </summary>
        /// <param name="pOther">The other.</param>
        bool CompareTransparency(IPDFGraphicsState pOther);
    }
}
