/*
 * Wraps one SKPaint set up for antialiased stroking, and every pen property writes straight
 * through to that paint. Color, cap, join, miter limit and width map onto the matching Skia paint
 * settings, with unknown caps falling back to Square and unknown joins to Bevel. Dash patterns are
 * stored as given and installed on the paint as a Skia dash path effect. Named dash styles are
 * expanded into fixed patterns, some of them sized from the current width. The pen owns the paint
 * and releases it in Dispose.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using SkiaSharp;
using System;
using System.Linq;

namespace DradeZa.PDFGraphicsWin.Skia;

internal class PDFPenSk : IPDFPen, IDisposable
{
    private BBColor _color;
    private float _miterLimit;
    private SKPaint _skPaint;
    private PDFLineCap _strokeLineCap;
    private PDFLineJoin _strokeLineJoin;
    private float[]? _dashPattern;
    private float _dashOffset;

    public PDFPenSk()
    {
        // The paint must exist before the property setters below run, because each setter writes
        // into it.
        _skPaint = new SKPaint();
        _skPaint.IsAntialias = true;
        _skPaint.IsStroke = true;
        Color = BBColor.Black;
        StrokeLineCap = PDFLineCap.Butt;
        MiterLimit = 10.0F;
        Width = 1.0f;
        StrokeLineJoin = PDFLineJoin.Miter;
    }

    /// <summary>
    /// Maps a named color onto the pen. Window, Control, ControlDark and any unlisted value all
    /// give black.
    /// </summary>
    public PDFPenSk(PDFColors pColor) : this()
    {
        switch (pColor)
        {
            case PDFColors.White:
                Color = BBColor.White;
                break;
            case PDFColors.Black:
                Color = BBColor.Black;
                break;
            case PDFColors.Gray:
                Color = BBColor.Gray;
                break;
            case PDFColors.LightGray:
                Color = BBColor.LightGray;
                break;
            case PDFColors.DarkGray:
                Color = BBColor.DarkGray;
                break;
            case PDFColors.Red:
                Color = BBColor.Red;
                break;
            case PDFColors.Green:
                Color = BBColor.Green;
                break;
            case PDFColors.Blue:
                Color = BBColor.Blue;
                break;
            case PDFColors.DarkBlue:
                Color = BBColor.DarkBlue;
                break;
            case PDFColors.Cyan:
                Color = BBColor.Cyan;
                break;
            case PDFColors.Magenta:
                Color = BBColor.Magenta;
                break;
            case PDFColors.Yellow:
                Color = BBColor.Yellow;
                break;
            case PDFColors.AliceBlue:
                Color = BBColor.AliceBlue;
                break;
            case PDFColors.Transparent:
                Color = BBColor.Transparent;
                break;
            case PDFColors.Window:
            case PDFColors.Control:
            case PDFColors.ControlDark:
                Color = BBColor.Black;
                break;
            case PDFColors.BB_BLUE10:
                Color = BBColor.FromArgb(0, 131, 219);
                break;
            case PDFColors.BB_SELECT:
                Color = new BBColor(GraphicUtil.SELECT_COLOR.Color);
                break;
            case PDFColors.BB_SELECT_LIGHT:
                Color = new BBColor(GraphicUtil.SELECT_COLOR_LIGHT.Color);
                break;
            default:
                Color = BBColor.Black;
                break;
        }
    }

    /// <summary>
    /// The width is applied after Color, and it defaults to 1.
    /// </summary>
    public PDFPenSk(BBColor pColor, float pWidth = 1.0F) : this()
    {
        Color = pColor;
        Width = pWidth;
    }

    public BBColor Color
    {
        get => _color;
        set
        {
            _color = value;
            _skPaint.Color = _color.ToSKColor();
        }
    }

    public float[]? DashPattern => _dashPattern;

    public float DashOffset => _dashOffset;

    /// <summary>
    /// Stores the pattern and offset and rebuilds the paint's dash effect. A null or empty pattern
    /// removes the effect and draws a solid line.
    /// </summary>
    public void SetDashPattern(float[]? pattern, float offset = 0f)
    {
        // A one-entry pattern is treated as equal on and off lengths, so [3] becomes [3, 3], while
        // [0] becomes a solid line.
        if (pattern != null && pattern.Length == 1)
        {
            if (BBMath.IsZero(pattern[0]))
            {
                pattern = null;
            }
            else
            {
                pattern = new float[] { pattern[0], pattern[0] };
            }
        }
        // DashPattern returns this array after the one-entry handling but before the odd-length
        // doubling below.
        _dashPattern = pattern;
        _dashOffset = offset;
        if (pattern == null || pattern.Length == 0)
        {
            _skPaint.PathEffect = null;
        }
        else
        {
            // Skia dash intervals come in on/off pairs, so an odd-length pattern is repeated once:
            // [3, 1, 2] becomes [3, 1, 2, 3, 1, 2].
            _skPaint.PathEffect = SKPathEffect.CreateDash(pattern.Length % 2 == 0 ? pattern : pattern.Concat(pattern).ToArray(), offset);
        }
    }

    /// <summary>
    /// Expands a named style into a fixed pattern and offset through SetDashPattern.
    /// </summary>
    public void SetDashPattern(PDFDashStyle style)
    {
        switch (style)
        {
            case PDFDashStyle.Solid:
                // Setting Solid clears the path effect and the stored DashPattern and DashOffset.
                SetDashPattern(null, 0f);
                break;
            case PDFDashStyle.Dash3On3Off:
                SetDashPattern(new float[] { 3.0f, 3.0f });
                break;
            case PDFDashStyle.Dash1On2Off2On:
                SetDashPattern(new float[] { 2.0f, 2.0f }, 1.0f);
                break;
            case PDFDashStyle.Dash2On1Off:
                SetDashPattern(new float[] { 2.0f, 1.0f });
                break;
            case PDFDashStyle.Dash2Off3On:
                SetDashPattern(new float[] { 3.0f, 5.0f }, 6.0f);
                break;
            case PDFDashStyle.Dash1On3Off2On:
                SetDashPattern(new float[] { 2.0f, 3.0f }, 11.0f);
                break;
            // The dot length follows the current Width, so Width must be set first; a width of 2
            // gives [2, 2].
            case PDFDashStyle.GDI_Dot:
                SetDashPattern(new float[] { Width, Width });
                break;
            // Custom leaves whatever pattern was last set in place.
            case PDFDashStyle.Custom:
                break;
            // Styles without a case here, including GDI_Dash, GDI_DashDot and GDI_DashDotDot,
            // clear the dash to solid.
            default:
                SetDashPattern(null, 0f);
                break;
        }
    }

    public float MiterLimit
    {
        get => _miterLimit;
        // Updates the stored value and the paint's StrokeMiter together.
        set => _skPaint.StrokeMiter = _miterLimit = value;
    }

    public SKPaint Paint => _skPaint;

    public PDFLineCap StrokeLineCap
    {
        get => _strokeLineCap;

        set
        {
            _strokeLineCap = value;
            switch (value)
            {
                case PDFLineCap.Square:
                    _skPaint.StrokeCap = SKStrokeCap.Square;
                    break;
                case PDFLineCap.Butt:
                    _skPaint.StrokeCap = SKStrokeCap.Butt;
                    break;
                case PDFLineCap.Round:
                    _skPaint.StrokeCap = SKStrokeCap.Round;
                    break;
                // Any cap value outside the three listed is drawn as Square.
                default:
                    _skPaint.StrokeCap = SKStrokeCap.Square;
                    break;
            }
        }
    }

    public PDFLineJoin StrokeLineJoin
    {
        get => _strokeLineJoin;

        set
        {
            _strokeLineJoin = value;
            switch (value)
            {
                case PDFLineJoin.Miter:
                    _skPaint.StrokeJoin = SKStrokeJoin.Miter;
                    break;
                case PDFLineJoin.Round:
                    _skPaint.StrokeJoin = SKStrokeJoin.Round;
                    break;
                // Bevel and any unknown join both map to SKStrokeJoin.Bevel.
                case PDFLineJoin.Bevel:
                default:
                    _skPaint.StrokeJoin = SKStrokeJoin.Bevel;
                    break;
            }
        }
    }

    /// <summary>
    /// The width is kept only in the paint, so reading it returns the paint's StrokeWidth.
    /// </summary>
    public float Width
    {
        get => _skPaint!.StrokeWidth;
        set => _skPaint!.StrokeWidth = value;
    }

    /// <summary>
    /// After Dispose the paint is null, so the pen must not be used again: Paint returns null and
    /// the setters fail.
    /// </summary>
    public void Dispose()
    {
        _skPaint?.Dispose();
        _skPaint = null;
    }
}
