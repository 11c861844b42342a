/*
 * Wraps a GDI+ Pen and converts between it and the PDF stroke settings: line join, line cap, dash
 * style, dash pattern, dash offset, width, miter limit and color. Both constructors leave the
 * wrapper holding a pen it owns and will dispose, either a new pen or a clone of a stock or shared
 * one. A caller typically sets the dash style first and then an explicit pattern and offset, as
 * the graphics state does when it applies itself. The getters map GDI+ values back to PDF values,
 * and several GDI+ settings fold into one PDF value, so a value set and then read back can differ.
 */
using System.Drawing;

using System.Drawing.Drawing2D;
using Mirilix.Utilities.GUI.Support;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI
{
	/// <summary>
	/// GDI+ implementation of <see cref="IPDFPen"/>
	/// </summary>
	/// <exclude />
	public class PDFPenGDI : IPDFPen
	{
		/// <summary>
		/// Set to true by both shown constructors; Dispose only frees the pen when this is set.
		/// </summary>
		private bool ADisposePen;
		private Pen APen;		

		/// <prop type="System.Drawing.Pen" name="Pen">
		/// Underlying GDI+ pen
		/// </prop>
        public Pen Pen
        {
            get
            {
                return this.APen;
            }
            // The setter is private, so outside code can read and change the pen's settings but
            // cannot swap in a different pen.
            private set
            {
                this.APen = value;
            }
        }

		/// <summary>
		/// Constructor for a pen of the specified color.
		/// </summary>
		public PDFPenGDI(Color pColor, float pWidth = 1.0f)
		{
			this.APen = new Pen(pColor, pWidth);
			// MiterClipped is used for the PDF Miter join here and in the StrokeLineJoin setter,
			// so a new pen matches what that setter would produce.
			this.APen.LineJoin = LineJoin.MiterClipped;
			this.ADisposePen = true;
		}

		/// <summary>
		/// Constructor for a pen of the specified color.
		/// </summary>
		public PDFPenGDI(PDFColors pColor)
		{
			// These pens are shared static instances owned by GDI+ or ColorUtil, and the stock Pens
			// and SystemPens cannot be changed, so a copy is kept and owned instead.
			switch (pColor)
			{
				case PDFColors.White:
					this.APen = Pens.White;
					break;
				case PDFColors.Black:
					this.APen = Pens.Black;
					break;
				case PDFColors.Gray:
					this.APen = Pens.Gray;
					break;
				case PDFColors.LightGray:
					this.APen = Pens.LightGray;
					break;
				case PDFColors.DarkGray:
					this.APen = Pens.DarkGray;
					break;
				case PDFColors.Red:
					this.APen = Pens.Red;
					break;
				case PDFColors.Green:
					this.APen = Pens.Green;
					break;
				case PDFColors.Blue:
					this.APen = Pens.Blue;
					break;
                case PDFColors.DarkBlue:
                    this.APen = Pens.DarkBlue;
                    break;
				case PDFColors.Cyan:
					this.APen = Pens.Cyan;
					break;
				case PDFColors.Magenta:
					this.APen = Pens.Magenta;
					break;
				case PDFColors.Yellow:
					this.APen = Pens.Yellow;
					break;
                case PDFColors.AliceBlue:
                    this.APen = Pens.AliceBlue;
                    break;
                case PDFColors.Transparent:
                    this.APen = Pens.Transparent;
                    break;
				case PDFColors.Window:
					this.APen = SystemPens.Window;
					break;
				case PDFColors.Control:
					this.APen = SystemPens.Control;
					break;
				case PDFColors.ControlDark:
					this.APen = SystemPens.ControlDark;
					break;
				case PDFColors.BB_BLUE10:
					this.APen = ColorUtil.BB_BLUE10_PEN;
					// The join is set on the shared pen before the clone below, so the owned copy
					// starts with a MiterClipped join.
					this.APen.LineJoin = LineJoin.MiterClipped;
					break;
				case PDFColors.BB_SELECT:
					this.APen = Pens.Black;
					break;
				case PDFColors.BB_SELECT_LIGHT:
					this.APen = Pens.Black;
					break;
				case PDFColors.BB_TableForeColor:
					this.APen = ColorUtil.BB_COLOR_TABLE.PenForeColor;
					this.APen.LineJoin = LineJoin.MiterClipped;
					break;
				case PDFColors.BB_TableControlDarkDark:
					this.APen = ColorUtil.BB_COLOR_TABLE.PenControlDarkDark;
					this.APen.LineJoin = LineJoin.MiterClipped;
					break;
				default:
					this.APen = Pens.Black;
					break;
			}

			// The clone is made after the switch, so every branch, including the default Black,
			// ends with its own copy.
			this.APen = (Pen)this.APen.Clone();
			this.ADisposePen = true;
		}

		#region IPDFPen Members

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			if(this.ADisposePen && APen != null)
			{
				this.APen.Dispose();
			}
			// The field is cleared even when the pen was not disposed, and any property used after
			// Dispose then dereferences null.
			this.APen = null;
		}
        		
		/// <summary>
		/// Color of the pen
		/// </summary>
		public Color Color
		{
			get
			{
				return APen.Color;
			}
			set
			{
				APen.Color = value;
			}
		}		

		/// <summary>
		/// Width of the pen
		/// </summary>
		public float Width
		{
			get
			{
				return APen.Width;
			}
			set
			{
				APen.Width = value;
			}
		}

		/// <summary>
		/// Stroke line Joint
		/// </summary>
		public PDFLineJoin StrokeLineJoin
		{
			get
			{
				// Both GDI+ Miter and MiterClipped read back as PDF Miter, and any other GDI+ join
				// also falls back to Miter.
				switch (this.APen.LineJoin)
				{
                    case LineJoin.Miter:    // Changed to MiterClipped for stability
                    case LineJoin.MiterClipped:
						return PDFLineJoin.Miter;

                    case LineJoin.Round:
						return PDFLineJoin.Round;

                    case LineJoin.Bevel:
						return PDFLineJoin.Bevel;
				}
                return PDFLineJoin.Miter;
			}
			set
			{
                // PDF join values other than the three listed leave the pen's join unchanged, and
                // any exception GDI+ raises while setting the join is swallowed.
                try
				{
					switch (value)
					{
						case PDFLineJoin.Miter:
							this.APen.LineJoin = LineJoin.MiterClipped;
							break;

						case PDFLineJoin.Round:
							this.APen.LineJoin = LineJoin.Round;
							break;

						case PDFLineJoin.Bevel:
							this.APen.LineJoin = LineJoin.Bevel;
							break;
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Miter limit beyond which the line join changes from mitered to bevelled.
		/// </summary>
		public float MiterLimit
		{
			get
			{
				return APen.MiterLimit;
			}
			set
			{
				APen.MiterLimit = value;
			}
		}

		/// <summary>
		/// Dash pattern of the stroke
		/// </summary>
		public float[] DashPattern
		{
			get
			{
				return APen.DashPattern;
			}
			set
			{
				APen.DashPattern = value;
			}
		}

		/// <summary>
		/// Dash style of the stroke
		/// </summary>
		public PDFDashStyle DashStyle
		{
			get
			{
				// The named patterns such as Dash3On3Off are stored as GDI+ Custom, so they read
				// back as PDFDashStyle.Custom rather than their own value.
				switch (APen.DashStyle)
				{
					case DashStyle.Solid:
						return PDFDashStyle.Solid;

					case DashStyle.Dash:
						return PDFDashStyle.GDI_Dash;

					case DashStyle.DashDot:
						return PDFDashStyle.GDI_DashDot;

					case DashStyle.Dot:
						return PDFDashStyle.GDI_Dot;

					case DashStyle.DashDotDot:
						return PDFDashStyle.GDI_DashDotDot;

					case DashStyle.Custom:
						return PDFDashStyle.Custom;
				}
				return PDFDashStyle.Solid;
			}
			set
			{
				switch(value)
				{
					case PDFDashStyle.Solid:
						APen.DashStyle = DashStyle.Solid;
						// Solid clears the offset so that a later switch back to a dashed style
						// does not start part-way through a dash.
						APen.DashOffset = 0f;
						break;

					case PDFDashStyle.Dash3On3Off:
						APen.DashStyle = DashStyle.Custom;
						APen.DashOffset = 0f;
						// GDI+ measures dash pattern entries in multiples of the pen width, so {
						// 3, 3 } on a width 2 pen draws 6 units on and 6 off.
						APen.DashPattern = new float[] { 3f, 3f };
						break;

					case PDFDashStyle.Dash1On2Off2On:
						APen.DashStyle = DashStyle.Custom;
						// Each preset pairs a pattern with a start offset into it: { 2, 2 } with
						// offset 1 starts half-way through the first dash.
						APen.DashOffset = 1f;
						APen.DashPattern = new float[] { 2f, 2f };
						break;

					case PDFDashStyle.Dash2On1Off:
						APen.DashStyle = DashStyle.Custom;
						APen.DashOffset = 0f;
						APen.DashPattern = new float[] { 2f, 1f };
						break;

					case PDFDashStyle.Dash2Off3On:
						APen.DashStyle = DashStyle.Custom;
						APen.DashOffset = 6f;
						APen.DashPattern = new float[] { 3f, 5f };
						break;

					case PDFDashStyle.Dash1On3Off2On:
						APen.DashStyle = DashStyle.Custom;
						APen.DashOffset = 11f;
						APen.DashPattern = new float[] { 2f, 3f };
						break;
		
					case PDFDashStyle.Custom:
						// Custom keeps whatever pattern and offset the pen already has, and the
						// caller is expected to set DashPattern separately.
						APen.DashStyle = DashStyle.Custom;
						break;

					case PDFDashStyle.GDI_Dash:
						// The stock GDI+ styles change only the style and keep the current offset.
						APen.DashStyle = DashStyle.Dash;
						break;

					case PDFDashStyle.GDI_DashDot:
						APen.DashStyle = DashStyle.DashDot;
						break;

					case PDFDashStyle.GDI_DashDotDot:
						APen.DashStyle = DashStyle.DashDotDot;
						break;

					case PDFDashStyle.GDI_Dot:
						APen.DashStyle = DashStyle.Dot;
						break;
				}
			}
		}
		
		/// <summary>
		/// Stroke line cap
		/// </summary>
		public PDFLineCap StrokeLineCap
		{
			get
			{
				// Only the start cap is read, and the setter below always writes the same cap to
				// both ends.
				switch (APen.StartCap)
				{
					case LineCap.Flat:
						return PDFLineCap.Butt;

					case LineCap.Round:
						return PDFLineCap.Round;

					case LineCap.Square:
						return PDFLineCap.Square;
				}
				return PDFLineCap.Butt;
			}
			set
			{
				switch (value)
				{
					case PDFLineCap.Butt:
						APen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
						break;
					case PDFLineCap.Round:
						APen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
						break;
					case PDFLineCap.Square:
						// GDI+ has no square dash cap, so square line ends are paired with flat
						// dash ends.
						APen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
						break;
				}
			}
		}

		/// <summary>
		/// Dash offset
		/// </summary>
		public float DashOffset
		{
			get
			{
				return APen.DashOffset;
			}
			set
			{
				APen.DashOffset = value;
			}
		}


		#endregion
	}
}
