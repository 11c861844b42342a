/*
 * Wraps one SKPaint configured for antialiased stroking and keeps it in step with the PDF pen
 * properties. Each setter records the value and writes the Skia equivalent into the paint, while
 * Width lives only in the paint. Dash patterns are stored as given and turned into a Skia dash
 * path effect, and named dash styles expand into fixed patterns. The pen owns the paint and
 * releases it in Dispose, and Paint hands out that same instance for drawing.
 */
using System;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using SkiaSharp;

namespace DradeZa.PDFGraphicsWin.Skia
{
    internal class PDFPenSk : IPDFPen, IDisposable
    {
        private BBColor _color;
        private float _miterLimit;
        private SKPaint _skPaint;
        private PDFLineCap _strokeLineCap;
        private PDFLineJoin _strokeLineJoin;
        private float[] _dashPattern;
        private float _dashOffset;

        public PDFPenSk()
        {
            // The paint must exist before the setters below, since each one writes through to it.
            _skPaint = new SKPaint();
            _skPaint.IsAntialias = true;
            _skPaint.IsStroke = true;
            this.Color = BBColor.Black;
            this.StrokeLineCap = PDFLineCap.Butt;
            this.MiterLimit = 10;
            this.Width = 1;
            this.StrokeLineJoin = PDFLineJoin.Miter;
        }

 

        public PDFPenSk(PDFColors pColor)
            : this()
        {
            // Starts from the defaults of the parameterless constructor, so Window, Control and
            // ControlDark keep black.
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
                case PDFColors.Purple:
                    Color = BBColor.Purple;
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
                    break;
                case PDFColors.Control:
                    break;
                case PDFColors.ControlDark:
                    break;
                case PDFColors.BB_BLUE10:
                case PDFColors.LinkBorder:
                    // BB_BLUE10 and LinkBorder share one fixed color.
                    this.Color = BBColor.FromArgb(0, 131, 219);
                    break;
                case PDFColors.BB_SELECT:
                    this.Color = new BBColor(GraphicUtil.SELECT_COLOR.Color);
                    break;
                case PDFColors.BB_SELECT_LIGHT:
                    this.Color = new BBColor(GraphicUtil.SELECT_COLOR_LIGHT.Color);
                    break;
                default:
                    Color = BBColor.Black;
                    break;
            }
        }

        public PDFPenSk(BBColor pColor, float pWidth = 1)
            : this()
        {
            // Color and width replace the defaults set by this(); omitting pWidth keeps a width of
            // 1.
            Color = pColor;
            Width = pWidth;
        }

        public BBColor Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                // The paint's color is updated immediately, so the BBColor's alpha controls stroke
                // transparency.
                _skPaint.Color = _color.ToSKColor();
            }
        }

        public float[] DashPattern => _dashPattern;

        public float DashOffset => _dashOffset;

        public void SetDashPattern(float[] pattern, float offset = 0, float unused = 0)
        {
            // A one-element pattern is read as equal on and off lengths: [4] becomes [4, 4], while
            // [0] becomes null and draws solid.
            if (pattern != null && pattern.Length == 1)
            {
                // pattern with one elemnt gets mapped to dashing n on and off
                // let's not do this because there would be no case where this
                // is correct. Only case is when pattern value is zero.
                if (BBMath.IsZero(pattern[0]))
                {
                    pattern = null;
                }
                else
                {
                    pattern = new[] { pattern[0], pattern[0] };
                }
            }
            // keep this logic intact since it is getting called by the Pdf 
            // reader and we don't want to risk changing how the patterns are displayed
            // for the reader
            _dashPattern = pattern;
            _dashOffset = offset;
            // Null and empty patterns both remove the dash effect, though DashPattern then holds
            // the null or empty array as given.
            if (pattern == null || pattern.Length == 0)
                _skPaint.PathEffect = null;
            else
                _skPaint.PathEffect = SKPathEffect.CreateDash(pattern.Length % 2 == 0 ? pattern : pattern.Concat(pattern).ToArray(), offset);
        }

        public void SetDashPattern(PDFDashStyle style)
        {
            // Each preset replaces both pattern and offset, while Custom keeps whatever pattern
            // and offset the pen already has.
            switch (style)
            {
                // Solid and the default case clear the paint effect, DashPattern and DashOffset.
                case PDFDashStyle.Solid:
                    SetDashPattern(null, 0);
                    break;
                case PDFDashStyle.Dash3On3Off:
                    SetDashPattern(new float[] {3, 3},0);
                    break;
                case PDFDashStyle.Dash1On2Off2On:
                    SetDashPattern(new float[] {2, 2}, 1);
                    break;
                case PDFDashStyle.Dash2On1Off:
                    SetDashPattern(new float[] {2, 1}, 0);
                    break;
                case PDFDashStyle.Dash2Off3On:
                    SetDashPattern(new float[] { 3, 5}, 6);
                    break;
                case PDFDashStyle.Dash1On3Off2On:
                    SetDashPattern(new float[] {2, 3}, 11);
                    break;
                case PDFDashStyle.Custom:
                    break;
                case PDFDashStyle.GDI_Dot:
                    // Built from the current Width, so Width must be set before this style is
                    // applied; a width of 2 gives [2, 2] with zero offset.
                    SetDashPattern(new[] { Width, Width });
                    break;
                // GDI_Dash, GDI_DashDot and GDI_DashDotDot (and Calibration and
                // PDFDashStyleDashDotDashDot, drawn like them) have no case here, so they draw solid.
                default:
                    SetDashPattern(null, 0);
                    break;
            }
        }

        public float MiterLimit
        {
            get
            {
                return _miterLimit;
            }
            set
            {
                // One assignment keeps the stored value and the paint's miter limit equal.
                _skPaint.StrokeMiter = _miterLimit = value;
            }
        }

        public SKPaint Paint
        {
            get
            {
                return _skPaint;
            }
        }

        public PDFLineCap StrokeLineCap
        {
            get
            {
                return _strokeLineCap;
            }
            set
            {
                _strokeLineCap = value;
                // Any value outside the three known caps maps to Square.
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
                    default:
                        _skPaint.StrokeCap = SKStrokeCap.Square;
                        break;
                }
            }
        }

        public PDFLineJoin StrokeLineJoin
        {
            get
            {
                return _strokeLineJoin;
            }
            set
            {
                _strokeLineJoin = value;
                // Any value outside the three known joins maps to Bevel.
                switch (value)
                {
                    case PDFLineJoin.Miter:
                        _skPaint.StrokeJoin = SKStrokeJoin.Miter;
                        break;
                    case PDFLineJoin.Round:
                        _skPaint.StrokeJoin = SKStrokeJoin.Round;
                        break;
                    case PDFLineJoin.Bevel:
                        _skPaint.StrokeJoin = SKStrokeJoin.Bevel;
                        break;
                    default:
                        _skPaint.StrokeJoin = SKStrokeJoin.Bevel;
                        break;
                }
            }
        }

        /// <summary>
        /// Width has no backing field; it reads and writes the paint's stroke width directly.
        /// </summary>
        public float Width { get { return _skPaint.StrokeWidth; } set { _skPaint.StrokeWidth = value; } }

        public void Dispose()
        {
            _skPaint?.Dispose();
            // After Dispose, the paint is null, so any later Width, Color or other write-through
            // setter throws NullReferenceException.
            _skPaint = null;
        }
    }
}
