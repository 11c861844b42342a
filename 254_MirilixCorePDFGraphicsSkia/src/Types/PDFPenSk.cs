using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using SkiaSharp;
using System.Linq;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
    /// <summary>
    /// Implementation of IPDFPen using SkiaSharp
    /// </summary>
    internal class PDFPenSk : IPDFPen
    {
        /// <summary>
        /// Color
        /// </summary>
        private BBColor _color;

        private float _miterLimit;

        /// <summary>
        /// Reference to SKPaint object for actual status of attributes
        /// </summary>
        private SKPaint _skPaint;

        /// <summary>
        /// Line Cap
        /// </summary>
        private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFLineCap _strokeLineCap;

        /// <summary>
        /// Line Join
        /// </summary>
        private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFLineJoin _strokeLineJoin;

        #region Constructors and Destructors

        /// <summary>
        /// Default constructor without size and color
        /// </summary>
        public PDFPenSk()
        {
            // The paint is created before the property setters below run, because each setter
            // writes straight into it.
            _skPaint = new SKPaint
            {
                IsAntialias = true,
                IsStroke = true
            };

            //Initial properties
            Color = BBColor.Black;
            StrokeLineCap = PDFLineCap.Butt;
            MiterLimit = 10;
            Width = 1.0f;
            StrokeLineJoin = PDFLineJoin.Miter;
        }

        /// <summary>
        /// Constructor only with color
        /// </summary>
        /// <param name="pColor">Color</param>
        public PDFPenSk(PDFColors pColor)
            : this()
        {
            switch (pColor)
            {
                case PDFColors.Black:
                    Color = BBColor.Black;
                    break;
                case PDFColors.White:
                    Color = BBColor.White;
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
                case PDFColors.ExtGState:
                    Color = BBColor.Transparent;
                    break;
                case PDFColors.HighlightColor:
                    // This colour is built from RGB only, so its alpha comes from whatever
                    // FromArgb gives a three-argument call.
                    Color = BBColor.FromArgb(0, 131, 219);
                    break;
                case PDFColors.SelectColor:
                    Color = new BBColor(GraphicUtil.SELECT_COLOR.Color);
                    break;
                case PDFColors.SelectLightColor:
                    Color = new BBColor(GraphicUtil.SELECT_COLOR_LIGHT.Color);
                    break;
                default:
                    Color = BBColor.Black;    // default
                    break;
            }
        }

        /// <summary>
        /// Constructor with color and size
        /// </summary>
        /// <param name="pColor">Color</param>
        /// <param name="pWidth">Width</param>
        public PDFPenSk(BBColor pColor, float pWidth = 1.0f)
            : this()
        {
            Color = pColor;
            Width = pWidth;
        }

        #endregion

        /// <summary>
        /// GetSet the color
        /// </summary>
        public BBColor Color
        {
            get { return _color; }
            set
            {
                _color = value;
                _skPaint.Color = PDFGraphicsSkUtil.ToSKColor(_color);
            }
        }

        /// <summary>
        /// Current dash patter.
        /// </summary>
        public float[] DashPattern { get; private set; }

        public float DashOffset { get; private set; }

        /// <summary>
        /// Set a new dash pattern
        /// </summary>
        /// <param name="pattern">e.g. { 5, 0 } would create a line with 5 dashes separated by 0 spaces.</param>
        /// <param name="offset">specified where the pattern starts</param>
        /// <remarks>Do not dispose Pattern array, it is kept and passed on to the pen which uses it.</remarks>
        public void SetDashPattern(float[] pattern, float offset = 0.0f)
        {
            // A one-element pattern is expanded to an equal dash and gap. For example, {4} becomes
            // {4, 4}, because a dash effect needs an even number of intervals. A zero-length
            // single entry means solid.
            if (pattern != null && pattern.Length == 1)
            {
                //http://msdn.microsoft.com/en-us/library/system.drawing.pen.dashpattern.aspx
                //When the length of the dash pattern array is an odd number, 
                //doubling the array smooths the dashes. Therefore, an array that contains three 
                //elements, such as { 2, 1, 1 }, is treated as if it contains the following 
                //elements: { 2, 1, 1, 2, 1, 1 }.

                if (Core.Graphics.BBMath.IsZero(pattern[0]))
                {
                    pattern = null;
                }
                else
                {
                    pattern = new float[] { pattern[0], pattern[0] };
                }
            }

            // The array is kept by reference and also passed to the dash effect, so callers should
            // not modify it afterwards.
            DashPattern = pattern;
            DashOffset = offset;
            // A null or empty pattern removes the path effect, which gives a solid line.
            if (pattern == null || pattern.Length == 0)
                _skPaint.PathEffect = null;
            else
                _skPaint.PathEffect = SKPathEffect.CreateDash(pattern.Length % 2 == 0 ? pattern : pattern.Concat(pattern).ToArray(), offset);
        }

        /// <summary>
        /// Set dash pattern with one of five available styles
        /// </summary>
        /// <param name="style">Selected pattern</param>
        public void SetDashPattern(PDFDashStyle style)
        {
            switch (style)
            {
                case PDFDashStyle.Dash:
                    SetDashPattern(new[] { 3.0f, 3.0f }, 0);
                    break;
                case PDFDashStyle.DashDot:
                    SetDashPattern(new[] { 2.0f, 2.0f }, 1);
                    break;
                case PDFDashStyle.Dot:
                    SetDashPattern(new[] { 2.0f, 1.0f }, 0);
                    break;
                case PDFDashStyle.HugeDash:
                    SetDashPattern(new[] { 3.0f, 5.0f }, 6);
                    break;
                case PDFDashStyle.LongDash:
                    SetDashPattern(new[] { 2.0f, 3.0f }, 11);
                    break;
                case PDFDashStyle.Custom:
                    // Custom leaves the current path effect untouched, so an explicit pattern set
                    // earlier stays in force.
                    break;
                default:
                    // Solid and any other unlisted style clear the dash effect. DashPattern and
                    // DashOffset are reset as well.
                    SetDashPattern(null, 0);
                    break;
            }
        }

        /// <summary>
        /// It is more of a guideline than a guarantee
        /// </summary>
        public float MiterLimit
        {
            get { return _miterLimit; }
            // Both the cached value and the paint are assigned in one statement, so they cannot
            // drift apart.
            set { _skPaint.StrokeMiter = _miterLimit = value; }
        }

        /// <summary>
        /// The referent to the SKPaint object associated with this instance.
        /// Necessary for drawing paths with pens instead of with brushes
        /// </summary>
        public SKPaint Paint
        {
            get { return _skPaint; }
        }

        /// <summary>
        /// Gets or sets the style of line ends drawn with the pen.
        /// </summary>
        public PDFLineCap StrokeLineCap
        {
            get
            {
                return _strokeLineCap;
            }
            set
            {
                _strokeLineCap = value;
                switch (value)
                {
                    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFLineCap.Round:
                        _skPaint.StrokeCap = SKStrokeCap.Round;
                        break;

                    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFLineCap.Butt:
                        _skPaint.StrokeCap = SKStrokeCap.Butt;
                        break;

                    case DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFLineCap.Square:
                        _skPaint.StrokeCap = SKStrokeCap.Square;
                        break;

                    // Unknown caps map to Square, not to the Butt default that the constructor
                    // sets.
                    default:
                        _skPaint.StrokeCap = SKStrokeCap.Square;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the style of line joins drawn with the pen.
        /// </summary>
        public PDFLineJoin StrokeLineJoin
        {
            get
            {
                return _strokeLineJoin;
            }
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

                    case PDFLineJoin.Bevel:
                        _skPaint.StrokeJoin = SKStrokeJoin.Bevel;
                        break;

                    // Unknown joins map to Bevel.
                    default:
                        _skPaint.StrokeJoin = SKStrokeJoin.Bevel;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets / sets the width of this pen.
        /// </summary>
        public float Width
        {
            // Width has no backing field: the paint's StrokeWidth is the only copy. Reading it
            // after Dispose throws.
            get { return _skPaint.StrokeWidth; }
            set { _skPaint.StrokeWidth = value; }
        }

        public void Dispose()
        {
            _skPaint?.Dispose();
            _skPaint = null;
        }
    }
}
