/*
 * Wraps a GDI+ Pen and translates PDF stroke settings into it: color, width, miter limit, line
 * join, line cap and dash. Dash lengths arrive in user units and are divided by the pen width,
 * because GDI+ measures dash pattern entries and offset in multiples of the pen width. Named dash
 * styles map either to fixed preset patterns or to GDI+ built-in dash styles.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.AccessControl;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix;

namespace DradeZa.PDFGraphicsWin.GDI
{
    /// <summary>
    /// Wraps a GDI+ Pen that is owned and disposed here. Shared stock pens are copied rather than
    /// used directly.
    /// </summary>
    public class PDFPenGDI : IPDFPen, IDisposable
    {
        /// <summary>
        /// These pens are cloned if modified
        /// </summary>
        private static readonly Pen _bluePen = new Pen(WinGraphicUtil.BLUE_COLOR);
        /// <summary>
        /// Like _bluePen, this pen is left unmodified and this class only ever clones it, so each
        /// wrapper gets a separate pen.
        /// </summary>
        private static readonly Pen _forePen = new Pen(WinGraphicUtil.FORE_COLOR);
        private static readonly Pen _darkPen = new Pen(WinGraphicUtil.CONTROL_DARK_DARK_DARK_COLOR);

        public Pen Pen { get; private set; }
        /// <summary>
        /// Builds a new pen with the given color and width. MiterClipped gives a miter join that
        /// turns into a bevel where the miter limit is exceeded.
        /// </summary>
        public PDFPenGDI(BBColor pColor, float pWidth = 1.0f)
        {
            Pen = new Pen(pColor.ToGDIColor(), pWidth)
            {
                LineJoin = LineJoin.MiterClipped,
            };
        }

        /// <summary>
        /// Maps a named color to a stock, system or static pen. BB_SELECT, BB_SELECT_LIGHT and any
        /// unlisted value fall back to black.
        /// </summary>
        public PDFPenGDI(PDFColors pColor)
        {
            // Set once a static pen has been copied in the switch, so the copy at the end is
            // skipped and the pen is not cloned twice.
            bool bCloned = false;

            // Stock and system pens are shared, read-only objects. They are copied after the
            // switch, so only copies are modified and disposed.
            switch (pColor)
            {
                case PDFColors.White:
                    Pen = Pens.White;
                    break;
                case PDFColors.Black:
                    Pen = Pens.Black;
                    break;
                case PDFColors.Gray:
                    Pen = Pens.Gray;
                    break;
                case PDFColors.LightGray:
                    Pen = Pens.LightGray;
                    break;
                case PDFColors.DarkGray:
                    Pen = Pens.DarkGray;
                    break;
                case PDFColors.Red:
                    Pen = Pens.Red;
                    break;
                case PDFColors.Green:
                    Pen = Pens.Green;
                    break;
                case PDFColors.Blue:
                    Pen = Pens.Blue;
                    break;
                case PDFColors.DarkBlue:
                    Pen = Pens.DarkBlue;
                    break;
                case PDFColors.Cyan:
                    Pen = Pens.Cyan;
                    break;
                case PDFColors.Magenta:
                    Pen = Pens.Magenta;
                    break;
                case PDFColors.Purple:
                    Pen = Pens.Purple;
                    break;
                case PDFColors.Yellow:
                    Pen = Pens.Yellow;
                    break;
                case PDFColors.AliceBlue:
                    Pen = Pens.AliceBlue;
                    break;
                case PDFColors.Transparent:
                    Pen = Pens.Transparent;
                    break;
                case PDFColors.Window:
                    Pen = SystemPens.Window;
                    break;
                case PDFColors.Control:
                    Pen = SystemPens.Control;
                    break;
                case PDFColors.ControlDark:
                    Pen = SystemPens.ControlDark;
                    break;


                // The static pen is cloned straight away because its join is then changed, and
                // that change must not reach the shared instance.
                case PDFColors.BB_BLUE10:
                case PDFColors.LinkBorder:
                    Pen = (Pen)_bluePen.Clone();
                    Pen.LineJoin = LineJoin.MiterClipped;
                    bCloned = true;
                    break;
                case PDFColors.BB_SELECT:
                    Pen = Pens.Black;
                    break;
                case PDFColors.BB_SELECT_LIGHT:
                    Pen = Pens.Black;
                    break;

                case PDFColors.BB_TableForeColor:
                    Pen = (Pen)_forePen.Clone();
                    Pen.LineJoin = LineJoin.MiterClipped;
                    bCloned = true;
                    break;

                case PDFColors.BB_TableControlDarkDark:
                    Pen = (Pen)_darkPen.Clone();
                    Pen.LineJoin = LineJoin.MiterClipped;
                    bCloned = true;
                    break;

                default:
                    Pen = Pens.Black;
                    break;
            }

            // Stock and system pens are copied here; their copies keep the stock join rather than
            // MiterClipped.
            if (!bCloned)
                Pen = (Pen)Pen.Clone();
        }

        public void Dispose()
        {
            // Pen becomes null, so a second call does nothing.
            Pen?.Dispose();
            Pen = null;
        }
        /// <summary>
        /// Converts between BBColor and the GDI+ color on each access; nothing is cached.
        /// </summary>
        public BBColor Color
        {
            get { return Pen.Color.ToBBColor(); }
            set { Pen.Color = value.ToGDIColor(); }
        }
        /// <summary>
        /// SetDashPattern divides by this value, so the width must be set before a pattern.
        /// NormalizeLineWidths and NormalizeFontLineWidths both do so.
        /// </summary>
        public float Width
        {
            get { return Pen.Width; }
            set { Pen.Width = value; }
        }
        public PDFLineJoin StrokeLineJoin
        {
            // LineJoin.Miter, MiterClipped and any other GDI+ join besides Bevel and Round all
            // read back as PDF Miter.
            get
            {
                switch (Pen.LineJoin)
                {
                    case LineJoin.Bevel:
                        return PDFLineJoin.Bevel;
                    case LineJoin.Round:
                        return PDFLineJoin.Round;

                    case LineJoin.MiterClipped:
                        return PDFLineJoin.Miter;
                }

                return PDFLineJoin.Miter;
            }
            set
            {
                // PDF Miter is stored as MiterClipped to match the constructors; values outside
                // the three PDF joins leave the pen untouched.
                try
                {
                    switch (value)
                    {
                        case PDFLineJoin.Miter:
                            Pen.LineJoin = LineJoin.MiterClipped;
                            break;
                        case PDFLineJoin.Round:
                            Pen.LineJoin = LineJoin.Round;
                            break;
                        case PDFLineJoin.Bevel:
                            Pen.LineJoin = LineJoin.Bevel;
                            break;
                        default:
                            break;
                    }
                }
                catch { }
            }
        }
        public float MiterLimit
        {
            get { return Pen.MiterLimit; }
            set { Pen.MiterLimit = value; }
        }

		/// <summary>
		/// Returns the GDI+ entries, which are already divided by the width, not the PDF lengths.
		/// </summary>
		public float[] DashPattern
		{
			get { return Pen.DashPattern; }
		}
		public float DashOffset
		{
			get{ return Pen.DashOffset; }
		}

		/// <summary>
		/// Scales a PDF dash pattern into GDI+ width multiples; assigning DashPattern also switches
		/// the pen to DashStyle.Custom. Example: pattern [6, 3] with offset 3 and width 3 gives [2,
		/// 1] and offset 1. When the width is zero or less, minSize is the divisor instead: width 0
		/// and minSize 2 turn [4, 2] into [2, 1]. With neither positive the line becomes solid.
		/// </summary>
		public void SetDashPattern(float[] pattern, float offset = 0.0f, float minSize = 0)
		{
			if (pattern == null)
			{
				SetDashPattern(PDFDashStyle.Solid);
				return;
			}

			// A single entry means equal on and off lengths, so [5] becomes [5, 5]; a single zero
			// entry means no gaps and the line is drawn solid.
			if (pattern.Length == 1)
			{
				if (BBMath.IsZero(pattern[0]))
				{
					Pen.DashStyle = DashStyle.Solid;
					Pen.DashOffset = 0;
					return;
				}
				pattern = new[] {pattern[0], pattern[0] };
			}

			var newPattern = new float[pattern.Length];
			if (Width > 0.0f)
			{
				for (var i = 0; i < pattern.Length; i++)
					newPattern[i] = pattern[i] / Width;

				offset /= Width;

				Pen.DashPattern = newPattern;
				Pen.DashOffset = offset;
			}
			else if (minSize > 0.0f)
			{
				for (var i = 0; i < pattern.Length; i++)
					newPattern[i] = pattern[i] / minSize;

				offset /= minSize;

				Pen.DashPattern = newPattern;
				Pen.DashOffset = offset;
			}
			else
			{
				SetDashPattern(PDFDashStyle.Solid);
			}
		}

		/// <summary>
		/// Sets a named style. Preset patterns are in width multiples and replace any custom
		/// pattern and offset. Custom only switches the style and keeps the pattern already on the
		/// pen, and the GDI+ built-in styles keep the current offset. Calibration and
		/// PDFDashStyleDashDotDashDot reuse built-in styles, and unlisted values become solid.
		/// </summary>
		public void SetDashPattern(PDFDashStyle style)
        {
            switch (style)
            {
                case PDFDashStyle.Solid:
                default:
                    Pen.DashStyle = DashStyle.Solid;
                    Pen.DashOffset = 0.0f;
                    break;

                case PDFDashStyle.Dash3On3Off:
                    Pen.DashStyle = DashStyle.Custom;
                    Pen.DashOffset = 0.0f;
                    Pen.DashPattern = new float[] { 3, 3 };
                    break;

                case PDFDashStyle.Dash1On2Off2On:
                    Pen.DashStyle = DashStyle.Custom;
                    Pen.DashOffset = 1.0f;
                    Pen.DashPattern = new float[] { 2, 2 };
                    break;

                case PDFDashStyle.Dash2On1Off:
                    Pen.DashStyle = DashStyle.Custom;
                    Pen.DashOffset = 0.0f;
                    Pen.DashPattern = new float[] { 2, 1 };
                    break;

                case PDFDashStyle.Dash2Off3On:
                    Pen.DashStyle = DashStyle.Custom;
                    Pen.DashOffset = 6.0f;
                    Pen.DashPattern = new float[] { 3, 5 };
                    break;

                case PDFDashStyle.Dash1On3Off2On:
                    Pen.DashStyle = DashStyle.Custom;
                    Pen.DashOffset = 11.0f;
                    Pen.DashPattern = new float[] { 2, 3 };
                    break;

                case PDFDashStyle.Custom:
                    Pen.DashStyle = DashStyle.Custom;
                    break;

                case PDFDashStyle.GDI_Dash:
                case PDFDashStyle.Calibration:
                    Pen.DashStyle = DashStyle.Dash;
                    break;

                case PDFDashStyle.GDI_DashDot:
                case PDFDashStyle.PDFDashStyleDashDotDashDot:
                    Pen.DashStyle = DashStyle.DashDot;
                    break;

                case PDFDashStyle.GDI_DashDotDot:
                    Pen.DashStyle = DashStyle.DashDotDot;
                    break;

                case PDFDashStyle.GDI_Dot:
                    Pen.DashStyle = DashStyle.Dot;
                    break;
            }
        }
        public PDFLineCap StrokeLineCap
        {
            get
            {
                // Reads only StartCap, which the setter always sets equal to EndCap; any other
                // GDI+ cap reads back as Butt.
                switch (Pen.StartCap)
                {
                    case LineCap.Flat:
                        return PDFLineCap.Butt;
                    case LineCap.Round:
                        return PDFLineCap.Round;
                    case LineCap.Square:
                        return PDFLineCap.Square;
                    default:
                        return PDFLineCap.Butt;
                }
            }
            set
            {
                switch (value)
                {
                    case PDFLineCap.Butt:
                        Pen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
                        break;
                    case PDFLineCap.Round:
                        Pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
                        break;
                    case PDFLineCap.Square:
                        // GDI+ DashCap has no square form, so square caps use flat dash ends while
                        // the line ends stay square.
                        Pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
                        break;
                }
            }
        }

    }
}
