/*
 * Holds one level of PDF graphics state for the Skia renderer: fill and stroke colors with their
 * opacities folded into alpha, stroke geometry and dash settings, blend mode, soft-mask bytes and
 * the current transform as an SKMatrix. Initialize sets the defaults and takes the transform from
 * the Skia graphics object. Clone builds a new instance for a saved state, copying the transform
 * only for some clone kinds. Before drawing, Apply pushes colors, width, dash, cap, join and miter
 * limit into the brush and pen. NormalizeLineWidths or NormalizeFontLineWidths decide how the
 * width and dash lengths are scaled.
 */
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using SkiaSharp;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.PDFGraphicsWin.Skia
{

    public class PDFGraphicsStateSk : IPDFGraphicsState
    {
        private PDFLineCap _strokeLineCap;
        private PDFLineJoin _strokeLineJoin;
        private Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum _blendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
        private BBColor _fillColorBeforeInvert;
        private BBColor _fillColor;
        private int _fillOpacity;
        private byte[] _sMaskData = null;
        private int _strokeOpacity;
        private BBColor _strokeColor;
        private float _strokeDashOffset;
        private float[] _strokeDashPattern;
        private PDFDashStyle _strokeDashStyle;
        private float _strokeMiterLimit;
        private float _strokeWidth;
        /// <summary>
        /// A value of -1 means no pre-dash stroke width is saved; NonDashedLineWidthSave, Restore
        /// and Reset manage it.
        /// </summary>
        private float _nonDashedLineWidth;

        public PDFGraphicsStateSk(APDFGraphics pPDFGraphics)
        {
            Initialize(pPDFGraphics);
        }

        /// <summary>
        /// The dash pattern and soft-mask arrays are shared by reference with the source, so
        /// changing their elements changes both states. When pCloneEnum is neither Matrix nor in
        /// the Full to FullwText range, TransformSkMatrix stays default(SKMatrix), whose entries
        /// are all zero rather than identity.
        /// </summary>
        private PDFGraphicsStateSk(PDFGraphicsStateSk pCopy, GSCloneEnum pCloneEnum)
        {
            _strokeOpacity = pCopy._strokeOpacity;
            _fillOpacity = pCopy._fillOpacity;

            // set transparency-specific data
            _blendMode = pCopy._blendMode;
            _sMaskData = pCopy._sMaskData;
            _nonDashedLineWidth = pCopy._nonDashedLineWidth;
            _fillColorBeforeInvert = pCopy._fillColorBeforeInvert;
            _fillColor = pCopy._fillColor;
            _strokeColor = pCopy._strokeColor;
            _strokeWidth = pCopy._strokeWidth;
            _strokeLineCap = pCopy._strokeLineCap;
            _strokeLineJoin = pCopy._strokeLineJoin;
            _strokeMiterLimit = pCopy._strokeMiterLimit;
            _strokeDashOffset = pCopy._strokeDashOffset;
            _strokeDashPattern = pCopy._strokeDashPattern;
            _strokeDashStyle = pCopy._strokeDashStyle;
            // only set if we are copying entire graphics state or matrix
            if (pCloneEnum == GSCloneEnum.Matrix || (pCloneEnum >= GSCloneEnum.Full && pCloneEnum <= GSCloneEnum.FullwText))
            {
                // The range test relies on the numeric order of GSCloneEnum, so any member
                // declared between Full and FullwText also copies the matrix.
                TransformSkMatrix = pCopy.TransformSkMatrix;
            }
        }

        public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode { get => _blendMode; set => _blendMode = value; }
        public SKMatrix TransformSkMatrix { get; set; }
        

        /// <summary>
        /// CM converts on every get and set, so each read builds a new BBMatrix and any perspective
        /// terms of TransformSkMatrix are lost.
        /// </summary>
        public BBMatrix CM { get => TransformSkMatrix.ToBBMatrix(); set => TransformSkMatrix = value.ToSkMatrix(); }

        public BBColor FillColorBeforeInvert
        {
            get => _fillColorBeforeInvert;
            // The alpha of the incoming color is replaced by the current fill opacity; FillColor
            // does the same.
            set => _fillColorBeforeInvert = BBColor.FromArgb(_fillOpacity, value);
        }

        public BBColor FillColor
        {
            get => _fillColor;
            // With FillOpacity 128, assigning opaque red stores red with alpha 128. Because the
            // opacity setter also rewrites this alpha, the order in which color and opacity are
            // set does not change the result.
            set => _fillColor = BBColor.FromArgb(_fillOpacity, value);
        }

        public int FillOpacity
        {
            get => _fillOpacity;
            set
            {
                // Clamps to 0..255, so -5 becomes 0 and 300 becomes 255. The following lines
                // rewrite the alpha of both stored fill colors so they always carry the current
                // opacity.
                if (value < 0)
                    _fillOpacity = 0;
                else if (value > 255)
                    _fillOpacity = 255;
                else
                    _fillOpacity = (byte)value;


                _fillColorBeforeInvert = BBColor.FromArgb(_fillOpacity, _fillColorBeforeInvert);
                _fillColor = BBColor.FromArgb(_fillOpacity, _fillColor);
            }
        }

        public bool IsBlendModeNormal
        {
            get
            {
                // If we want to use the softmask capability, we must define the
                // graphics state to be in a non-normal transparent state
                if (_sMaskData != null)
                    return false;
                // If we are supporting blend modes and the blend mode is not
                // 'Normal' then the transparency state is not normal at all
                else if (APreferences.Keg.BlendModes && _blendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
                    return false;

                return true;
            }
        }

        public byte[] SMaskData { get => _sMaskData; set => _sMaskData = value; }

        public BBColor StrokeColor
        {
            get => _strokeColor;
            // The alpha is forced to the current stroke opacity, and the StrokeOpacity setter
            // re-applies it whenever the opacity changes later.
            set => _strokeColor = BBColor.FromArgb(_strokeOpacity, value);
        }

        public float StrokeDashOffset { get => _strokeDashOffset; set => _strokeDashOffset = value; }

        public float[] StrokeDashPattern { get => _strokeDashPattern; set => _strokeDashPattern = value; }

        public PDFDashStyle StrokeDashStyle
        {
            get => _strokeDashStyle;
            set
            {
                _strokeDashStyle = value;
                // Choosing Solid also clears the custom pattern and offset, so a later switch to
                // Custom starts with no pattern and a zero offset.
                if (value == PDFDashStyle.Solid)
                {
                    StrokeDashPattern = null;
                    _strokeDashOffset = 0.0f;
                }
            }
        }

        public PDFLineCap StrokeLineCap { get => _strokeLineCap; set => _strokeLineCap = value; }

        public PDFLineJoin StrokeLineJoin { get => _strokeLineJoin; set => _strokeLineJoin = value; }

        public float StrokeMiterLimit { get => _strokeMiterLimit; set => _strokeMiterLimit = value; }

        public int StrokeOpacity
        {
            get => _strokeOpacity;
            set
            {
                // Uses the same 0..255 clamping as FillOpacity, then re-stamps the stroke color's
                // alpha.
                if (value < 0)
                    _strokeOpacity = 0;
                else if (value > 255)
                    _strokeOpacity = 255;
                else
                    _strokeOpacity = (byte)value;

                _strokeColor = BBColor.FromArgb(_strokeOpacity, _strokeColor);
            }
        }

        public float StrokeWidth { get => _strokeWidth; set => _strokeWidth = value; }

        public IPDFGraphicsState Clone(GSCloneEnum pCloneEnum)
        {
            return new PDFGraphicsStateSk(this, pCloneEnum);
        }

        public bool CompareTransparency(IPDFGraphicsState pOther)
        {
            // Returns true when the blend mode or either opacity differs, and false when all three
            // match; soft-mask data and colors are not compared.
            return (BlendMode != pOther.BlendMode) ||
                (FillOpacity != pOther.FillOpacity) ||
                (StrokeOpacity != pOther.StrokeOpacity);
        }

        public void Initialize(APDFGraphics pPDFGraphics)
        {
            // initialize backing fields to leave properties unfired
            _fillColorBeforeInvert = BBColor.Black;
            _fillColor = BBColor.Black;
            _strokeColor = BBColor.Black;
            _strokeWidth = 1;
            _strokeLineCap = PDFLineCap.Butt;
            _strokeLineJoin = PDFLineJoin.Miter;
            _strokeMiterLimit = 10;
            _strokeDashOffset = 0;
            _strokeDashPattern = null;
            _strokeDashStyle = PDFDashStyle.Solid;
            
            // pPDFGraphics must be a PDFGraphicsSkia, because the result of the as-cast is
            // dereferenced. When its Canvas is null, the transform starts as identity.
            var gdi = pPDFGraphics as PDFGraphicsSkia;
            TransformSkMatrix = gdi.Canvas != null ? gdi.TransformSkMatrix : SKMatrix.CreateIdentity();

            _strokeOpacity = 255;
            _fillOpacity = 255;
            // -1 marks that no pre-dash stroke width is saved.
            _nonDashedLineWidth = -1;

            // blending
            _blendMode = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            _sMaskData = null;
        }

        public void NonDashedLineWidthReset()
        {
            _nonDashedLineWidth = -1;
        }

        public void NonDashedLineWidthRestore()
        {
            // Restores the width saved by NonDashedLineWidthSave once and then drops back to -1.
            // It does nothing when nothing is saved, while Reset discards a saved width without
            // touching StrokeWidth.
            if (_nonDashedLineWidth != -1)
            {
                _strokeWidth = _nonDashedLineWidth;
                _nonDashedLineWidth = -1;
            }
        }

        public void NonDashedLineWidthSave()
        {
            _nonDashedLineWidth = _strokeWidth;
        }

        public void SetClipCM(APDFGraphics pGraphics)
        {
            // Throws InvalidCastException when pGraphics is not a PDFGraphicsSkia; the state takes
            // the same graphics transform that Initialize reads.
            TransformSkMatrix = ((PDFGraphicsSkia)pGraphics).TransformSkMatrix;
        }

        /// <summary>
        /// Applies this object as the graphics state of the graphics object. If
        /// pUpdateGraphics is true, anything that can be done to the graphics
        /// (such as updating the transform or clip rectangle), should be done.
        /// </summary>
        /// <param name="pPDFGraphics">The graphics to set this graphic state
        /// to.</param>
        /// <param name="pUpdateGraphics">If true, update the graphics object as much as
        /// possible (including the clip region and transform), otherwise leave
        /// as much of the graph untouched as possible.</param>
        /// <param name="pBrush">Brush object to apply graphic state fill
        /// properties to.</param>
        /// <param name="pPen">Pen object to apply graphic state edge/outline
        /// properties to.</param>
        public void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen)
        {
            // The brush gets _fillColor, not FillColorBeforeInvert, and both brush and pen colors
            // already carry their opacity as alpha.
            pBrush.Color = _fillColor;
            pPen.Color = StrokeColor;
            // Sets the width and dash pattern before cap, join and miter limit are copied to the
            // pen.
            NormalizeLineWidths(pPDFGraphics, pPen);
            pPen.StrokeLineCap = this.StrokeLineCap;
            pPen.StrokeLineJoin = this.StrokeLineJoin;
            pPen.MiterLimit = this.StrokeMiterLimit;
        }

        public void NormalizeFontLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen, float pTextScale)
        {
            // Divides the stroke width and any custom dash lengths and offset by pTextScale: at
            // scale 4, width 2, pattern [4, 2] and offset 2 become 0.5, [1, 0.5] and 0.5. Unlike
            // NormalizeLineWidths, it does not call CheckWidth, and a scale of zero yields
            // infinite float values rather than an exception. Preset styles only get the scaled
            // width, and Solid leaves the pen's current dash in place.
            pPen.Width = _strokeWidth / pTextScale;

            switch (_strokeDashStyle)
            {
                case PDFDashStyle.Custom:
                    // A null custom pattern stays null through the conditional access, and the pen
                    // then draws solid.
                    float[] lDashPattern = _strokeDashPattern?.Select(f => f / pTextScale).ToArray();
                    pPen.SetDashPattern(lDashPattern, _strokeDashOffset / pTextScale);
                    break;
                case PDFDashStyle.Dash3On3Off:
                case PDFDashStyle.Dash1On2Off2On:
                case PDFDashStyle.Dash2On1Off:
                case PDFDashStyle.Dash2Off3On:
                case PDFDashStyle.Dash1On3Off2On:
                case PDFDashStyle.GDI_Dash:
                case PDFDashStyle.GDI_Dot:
                case PDFDashStyle.GDI_DashDot:
                case PDFDashStyle.GDI_DashDotDot:
                    pPen.SetDashPattern(_strokeDashStyle);
                    break;

                case PDFDashStyle.Solid:
                    break;
            }
        }

        /// <summary>
        /// Normalizes the line widths by applying a width corresponding to at
        /// least 1 pixel in the current transform/zoom. This function is only
        /// called when a series of commands that require the widths be normal
        /// (such as stroke or fill).  It is called before the creation of the
        /// pen to apply those commands with, not when a width / transform is
        /// set in the graphics state.
        /// </summary>
        /// <param name="pPDFGraphics">Graphics with the transform to
        /// normalize widths against.</param>
        /// <param name="pPen">Pen to normalize.</param>
        public void NormalizeLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen)
        {
            // The width is set first because the pen builds its GDI_Dot pattern from its current
            // Width.
            float lWidth = pPDFGraphics.CheckWidth(StrokeWidth);
            pPen.Width = lWidth;
            switch(_strokeDashStyle){
                case PDFDashStyle.Solid:
                case PDFDashStyle.Dash3On3Off:
                case PDFDashStyle.Dash1On2Off2On:
                case PDFDashStyle.Dash2On1Off:
                case PDFDashStyle.Dash2Off3On:
                case PDFDashStyle.Dash1On3Off2On:
                case PDFDashStyle.GDI_Dash:
                case PDFDashStyle.GDI_Dot:
                case PDFDashStyle.GDI_DashDot:
                case PDFDashStyle.GDI_DashDotDot:
                    // Solid is passed on so that the pen clears any earlier dash effect. Apart
                    // from GDI_Dot, the presets use fixed lengths that do not follow the width.
                    pPen.SetDashPattern(_strokeDashStyle);
                    break;
                case PDFDashStyle.Custom:
                    // Custom lengths go to the pen unscaled, and the pen reshapes one-element and
                    // odd-length patterns.
                    pPen.SetDashPattern(_strokeDashPattern, _strokeDashOffset);
                    break;
            }
        }

        public SKBlendMode SKBlendMode {
            get {
                // The BlendModes preference is checked again on each read, so toggling it changes
                // the result without touching BlendMode.
                return ToSkBlendModeEnum(BlendMode);
            }
        }

        private SKBlendMode ToSkBlendModeEnum(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum mode)
        {
            // With blend modes disabled, every stored mode, including Multiply, renders as plain
            // source-over.
            if (!APreferences.Keg.BlendModes) return SKBlendMode.SrcOver;
            switch (mode)
            {
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Saturation:
                    return SKBlendMode.Saturation;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Luminosity:
                    return SKBlendMode.Luminosity;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Lighten:
                    return SKBlendMode.Lighten;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Color:
                    return SKBlendMode.Color;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.ColorBurn:
                    return SKBlendMode.ColorBurn;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.ColorDodge:
                    return SKBlendMode.ColorDodge;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Darken:
                    return SKBlendMode.Darken;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Difference:
                    return SKBlendMode.Difference;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Exclusion:
                    return SKBlendMode.Exclusion;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.HardLight:
                    return SKBlendMode.HardLight;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Hue:
                    return SKBlendMode.Hue;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply:
                    return SKBlendMode.Multiply;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Overlay:
                    return SKBlendMode.Overlay;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Screen:
                    return SKBlendMode.Screen;
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.SoftLight:
                    return SKBlendMode.SoftLight;
                // Normal and any mode without a case here fall back to source-over.
                case Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal:
                default:
                    return SKBlendMode.SrcOver;
            }
        }

    }
}
