/*
 * Holds one graphics state for the Skia renderer: fill and stroke colors with their opacities,
 * line width, cap, join, miter limit, dash settings, blend mode, soft-mask bytes and the current
 * Skia transform. Opacity is kept in the colors' alpha, so setting either a color or an opacity
 * leaves the alpha equal to the opacity. Clone copies every field, but carries the transform over
 * only for the matrix-bearing clone kinds. Apply and the two Normalize methods push the state onto
 * a brush and pen, turning dash styles into pen patterns. ToSkBlendModeEnum maps the blend mode to
 * a Skia blend mode, subject to the BlendModes preference.
 */
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering;
using SkiaSharp;

namespace DradeZa.PDFGraphicsWin.Skia;

public class PDFGraphicsStateSk : IPDFGraphicsState
{
    private PDFLineCap _strokeLineCap;
    private PDFLineJoin _strokeLineJoin;
    private GraphicsUtil.BlendModeEnum _blendMode;
    private BBColor _fillColor;
    private int _fillOpacity;
    private byte[]? _sMaskData;
    private int _strokeOpacity;
    private BBColor _strokeColor;
    private float _strokeDashOffset;
    private float[]? _strokeDashPattern;
    private PDFDashStyle _strokeDashStyle;
    private float _strokeMiterLimit;
    private float _strokeWidth;
    /// <summary>
    /// Holds the stroke width stored by NonDashedLineWidthSave, and -1 means no width is stored.
    /// </summary>
    private float _nonDashedLineWidth;

    public PDFGraphicsStateSk(APDFGraphics pPDFGraphics)
    {
        Initialize(pPDFGraphics);
    }

    /// <summary>
    /// Copies every field, but the transform is copied only for the matrix clone kinds checked
    /// below.
    /// </summary>
    private PDFGraphicsStateSk(PDFGraphicsStateSk pCopy, GSCloneEnum pCloneEnum)
    {
        _strokeOpacity = pCopy._strokeOpacity;
        _fillOpacity = pCopy._fillOpacity;
        _blendMode = pCopy._blendMode;
        // The soft-mask bytes are copied by reference, so the clone and the source share one
        // array.
        _sMaskData = pCopy._sMaskData;
        _nonDashedLineWidth = pCopy._nonDashedLineWidth;
        _fillColor = pCopy._fillColor;
        _strokeColor = pCopy._strokeColor;
        _strokeWidth = pCopy._strokeWidth;
        _strokeLineCap = pCopy._strokeLineCap;
        _strokeLineJoin = pCopy._strokeLineJoin;
        _strokeMiterLimit = pCopy._strokeMiterLimit;
        _strokeDashOffset = pCopy._strokeDashOffset;
        // The dash array is also shared by reference with the source state.
        _strokeDashPattern = pCopy._strokeDashPattern;
        _strokeDashStyle = pCopy._strokeDashStyle;
        // For Clip, Transparent or any other kind not listed, TransformSkMatrix keeps the default
        // SKMatrix value rather than the source's transform.
        if (pCloneEnum == GSCloneEnum.Matrix ||
            pCloneEnum == GSCloneEnum.MatrixAndClip ||
            pCloneEnum == GSCloneEnum.MatrixAndTransparent ||
            pCloneEnum == GSCloneEnum.MatrixClipTransparent)
        {
            TransformSkMatrix = pCopy.TransformSkMatrix;
        }
    }

    public GraphicsUtil.BlendModeEnum BlendMode
    {
        get { return _blendMode; }
        set { _blendMode = value; }
    }

    /// <summary>
    /// Holds the current transform as a Skia matrix, and CM converts it to and from BBMatrix on
    /// every access.
    /// </summary>
    public SKMatrix TransformSkMatrix { get; set; }


    public BBMatrix CM
    {
        get => TransformSkMatrix.ToBBMatrix();
        set => TransformSkMatrix = value.ToSkMatrix();
    }

    public BBColor FillColor
    {
        get => _fillColor;
        // The alpha of the incoming color is replaced by the current fill opacity, so a
        // half-transparent color set while FillOpacity is 255 becomes opaque.
        set => _fillColor = BBColor.FromArgb(_fillOpacity, value);
    }

    public int FillOpacity
    {
        get => _fillOpacity;
        set
        {
            // Clamps to 0..255, so 300 becomes 255 and -5 becomes 0, then rewrites the fill
            // color's alpha with the result.
            if (value < 0)
            {
                _fillOpacity = 0;
            }
            else if (value > 255)
            {
                _fillOpacity = 255;
            }
            else
            {
                _fillOpacity = (byte)value;
            }
            _fillColor = BBColor.FromArgb(_fillOpacity, _fillColor);
        }
    }

    public bool IsBlendModeNormal
    {
        get
        {
            // Any soft-mask data makes the state count as non-normal, whatever the blend mode is.
            if (_sMaskData != null)
            {
                return false;
            }

            // When the BlendModes preference is off, every blend mode counts as normal.
            return !APreferences.Keg.BlendModes || _blendMode == GraphicsUtil.BlendModeEnum.Normal;
        }
    }
    public byte[]? SMaskData
    {
        get => _sMaskData;
        set => _sMaskData = value;
    }

    public BBColor StrokeColor
    {
        get => _strokeColor;
        set => _strokeColor = BBColor.FromArgb(_strokeOpacity, value);
    }

    public float StrokeDashOffset
    {
        get => _strokeDashOffset;
        set => _strokeDashOffset = value;
    }

    public float[]? StrokeDashPattern
    {
        get => _strokeDashPattern;
        set => _strokeDashPattern = value;
    }

    public PDFDashStyle StrokeDashStyle
    {
        get => _strokeDashStyle;
        set
        {
            // Only Solid changes other fields: it clears the dash pattern and offset. Every other
            // style keeps the pattern and offset already stored.
            _strokeDashStyle = value;
            switch (value)
            {
                case PDFDashStyle.Solid:
                    {
                        StrokeDashPattern = null;
                        _strokeDashOffset = 0;
                        break;
                    }
                case PDFDashStyle.Dash3On3Off:
                case PDFDashStyle.Dash1On2Off2On:
                case PDFDashStyle.Dash2On1Off:
                case PDFDashStyle.Dash2Off3On:
                case PDFDashStyle.Dash1On3Off2On:
                case PDFDashStyle.Custom:
                    {
                        break;
                    }
            }
        }
    }

    public PDFLineCap StrokeLineCap
    {
        get => _strokeLineCap;
        set => _strokeLineCap = value;
    }

    public PDFLineJoin StrokeLineJoin
    {
        get => _strokeLineJoin;
        set => _strokeLineJoin = value;
    }

    public float StrokeMiterLimit
    {
        get => _strokeMiterLimit;
        set => _strokeMiterLimit = value;
    }

    public int StrokeOpacity
    {
        get => _strokeOpacity;
        set
        {
            if (value < 0)
            {
                _strokeOpacity = 0;
            }
            else if (value > 255)
            {
                _strokeOpacity = 255;
            }
            else
            {
                _strokeOpacity = (byte)value;
            }
            _strokeColor = BBColor.FromArgb(_strokeOpacity, _strokeColor);
        }
    }

    public float StrokeWidth
    {
        get => _strokeWidth;
        set => _strokeWidth = value;
    }

    /// <summary>
    /// The clone kind decides only whether the transform is copied; see the private constructor.
    /// </summary>
    public IPDFGraphicsState Clone(GSCloneEnum pCloneEnum)
    {
        return new PDFGraphicsStateSk(this, pCloneEnum);
    }

    /// <summary>
    /// Returns true when the blend mode, the fill opacity or the stroke opacity differs, and false
    /// when all three match.
    /// </summary>
    public bool CompareTransparency(IPDFGraphicsState pOther)
    {
        return BlendMode != pOther.BlendMode || FillOpacity != pOther.FillOpacity ||
               StrokeOpacity != pOther.StrokeOpacity;
    }

    /// <summary>
    /// Resets every field to its default: black colors, width 1, butt caps, miter joins, miter
    /// limit 10, solid dash, full opacity, normal blend and no soft mask.
    /// </summary>
    public void Initialize(APDFGraphics pPDFGraphics)
    {
        _fillColor = BBColor.Black;
        _strokeColor = BBColor.Black;
        _strokeWidth = 1f;
        _strokeLineCap = PDFLineCap.Butt;
        _strokeLineJoin = PDFLineJoin.Miter;
        _strokeMiterLimit = 10f;
        _strokeDashOffset = 0;
        _strokeDashPattern = null;
        _strokeDashStyle = PDFDashStyle.Solid;
        var grSk = pPDFGraphics as PDFGraphicsSkia;
        // pPDFGraphics must be a PDFGraphicsSkia, because the cast result is dereferenced
        // directly. Its transform is used only once it has a Canvas, and identity is used before
        // that.
        TransformSkMatrix = grSk!.Canvas == null ? SKMatrix.CreateIdentity() : grSk.TransformSkMatrix;
        _strokeOpacity = 255;
        _fillOpacity = 255;
        _nonDashedLineWidth = -1f;
        _blendMode = GraphicsUtil.BlendModeEnum.Normal;
        _sMaskData = null;
    }

    public void NonDashedLineWidthReset()
    {
        _nonDashedLineWidth = -1f;
    }

    /// <summary>
    /// Puts the saved width back once and clears the store. A second call does nothing, so Save 2,
    /// set width 0.5, then Restore gives width 2 again.
    /// </summary>
    public void NonDashedLineWidthRestore()
    {
        if (_nonDashedLineWidth != -1f)
        {
            _strokeWidth = _nonDashedLineWidth;
            _nonDashedLineWidth = -1f;
        }
    }

    public void NonDashedLineWidthSave()
    {
        _nonDashedLineWidth = _strokeWidth;
    }

    /// <summary>
    /// Replaces this state's transform with the graphics object's current transform; the cast
    /// requires a PDFGraphicsSkia.
    /// </summary>
    public void SetClipCM(APDFGraphics pGraphics)
    {
        TransformSkMatrix = (pGraphics as PDFGraphicsSkia)!.TransformSkMatrix;
    }


    /// <summary>
    /// Colors go straight onto the brush and pen. Width and dash are set through
    /// NormalizeLineWidths, then cap, join and miter limit are copied.
    /// </summary>
    public  void Apply(APDFGraphics pPDFGraphics, bool pUpdateGraphics, IPDFBrush pBrush, IPDFPen pPen)
    {
        pBrush.Color = _fillColor;
        pPen.Color = StrokeColor;
        NormalizeLineWidths(pPDFGraphics, pPen);
        pPen.StrokeLineCap = StrokeLineCap;
        pPen.StrokeLineJoin = StrokeLineJoin;
        pPen.MiterLimit = StrokeMiterLimit;
    }

    /// <summary>
    /// Divides the stroke width by pTextScale, so width 2 at scale 4 gives a pen width of 0.5. A
    /// pTextScale of zero gives an infinite or NaN width in float arithmetic.
    /// </summary>
    public void NormalizeFontLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen, float pTextScale)
    {
        pPen.Width = _strokeWidth / pTextScale;
        switch (_strokeDashStyle)
        {
            // For Solid the pen's existing dash settings are left untouched here, unlike in
            // NormalizeLineWidths.
            case PDFDashStyle.Solid:
                {
                    break;
                }
            case PDFDashStyle.Dash3On3Off:
            case PDFDashStyle.Dash1On2Off2On:
            case PDFDashStyle.Dash2On1Off:
            case PDFDashStyle.Dash2Off3On:
            case PDFDashStyle.Dash1On3Off2On:
            case PDFDashStyle.GDI_Dash:
            case PDFDashStyle.GDI_Dot:
            case PDFDashStyle.GDI_DashDot:
            case PDFDashStyle.GDI_DashDotDot:
                {
                    pPen.SetDashPattern(_strokeDashStyle);
                    break;
                }
            case PDFDashStyle.Custom:
                {
                    // The custom pattern and offset are scaled like the width, so pattern [4, 2]
                    // with offset 8 at scale 4 becomes [1, 0.5] with offset 2. A null pattern
                    // stays null.
                    var dashPattern = _strokeDashPattern?.Select(f => f / pTextScale).ToArray();
                    var offset = _strokeDashOffset / pTextScale;
                    pPen.SetDashPattern(dashPattern, offset);
                    break;
                }
        }
    }

    public void NormalizeLineWidths(APDFGraphics pPDFGraphics, IPDFPen pPen)
    {
        // The width is set on the pen before the dash is chosen, which matters because the pen's
        // GDI_Dot pattern is built from its current Width.
        var lW = pPDFGraphics.CheckWidth(StrokeWidth);
        pPen.Width = lW;
        switch (_strokeDashStyle)
        {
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
                {
                    // Named styles, Solid included, are turned into patterns by the pen itself.
                    pPen.SetDashPattern(_strokeDashStyle);
                    break;
                }
            case PDFDashStyle.Custom:
                {
                    // The stored custom pattern and offset are passed unscaled.
                    pPen.SetDashPattern(_strokeDashPattern, _strokeDashOffset);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    public SKBlendMode SKBlendMode => ToSkBlendModeEnum(BlendMode);

    private SKBlendMode ToSkBlendModeEnum(GraphicsUtil.BlendModeEnum mode)
    {
        // When the preference is off, every blend mode is drawn as ordinary source-over.
        if (!APreferences.Keg.BlendModes)
        {
            return SKBlendMode.SrcOver;
        }
        switch(mode)
        {
            case GraphicsUtil.BlendModeEnum.Color:
            {
                return SKBlendMode.Color;
            }
            case GraphicsUtil.BlendModeEnum.Exclusion:
            {
                return SKBlendMode.Exclusion;
            }
            case GraphicsUtil.BlendModeEnum.ColorBurn:
            {
                return SKBlendMode.ColorBurn;
            }
            case GraphicsUtil.BlendModeEnum.ColorDodge:
            {
                return SKBlendMode.ColorDodge;
            }
            case GraphicsUtil.BlendModeEnum.Darken:
            {
                return SKBlendMode.Darken;
            }
            case GraphicsUtil.BlendModeEnum.Difference:
            {
                return SKBlendMode.Difference;
            }
            case GraphicsUtil.BlendModeEnum.HardLight:
            {
                return SKBlendMode.HardLight;
            }
            case GraphicsUtil.BlendModeEnum.Hue:
            {
                return SKBlendMode.Hue;
            }
            case GraphicsUtil.BlendModeEnum.Lighten:
            {
                return SKBlendMode.Lighten;
            }
            case GraphicsUtil.BlendModeEnum.Luminosity:
            {
                return SKBlendMode.Luminosity;
            }
            case GraphicsUtil.BlendModeEnum.Multiply:
            {
                return SKBlendMode.Multiply;
            }
            // Normal and any unlisted mode both map to SrcOver; every other mode maps to the Skia
            // mode of the same name.
            case GraphicsUtil.BlendModeEnum.Normal:
            {
                return SKBlendMode.SrcOver;
            }
            case GraphicsUtil.BlendModeEnum.Overlay:
            {
                return SKBlendMode.Overlay;
            }
            case GraphicsUtil.BlendModeEnum.Saturation:
            {
                return SKBlendMode.Saturation;
            }
            case GraphicsUtil.BlendModeEnum.Screen:
            {
                return SKBlendMode.Screen;
            }
            case GraphicsUtil.BlendModeEnum.SoftLight:
            {
                return SKBlendMode.SoftLight;
            }
            default:
            {
                return SKBlendMode.SrcOver;
            }
        }
    }
}
