/*
 * Adapts a GDI+ Pen to the PDF pen interface, translating PDF line join, cap and dash settings to
 * their GDI+ counterparts and back. One constructor builds a new pen from a colour and width; the
 * other starts from a named shared pen. Property setters act directly on the wrapped Pen, which
 * Dispose releases and sets to null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.GUI.Drawing;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI
{
	/// <summary>
	/// Wraps a GDI+ Pen that is owned and disposed here. The shared stock, system and table pens
	/// are copied rather than used directly, and never disposed.
	/// </summary>
	public class PDFPenGDI : IPDFPen, IDisposable
	{
		private Pen pen;

		public Pen Pen
		{
			get
			{
				return this.pen;
			}
			private set
			{
				this.pen = value;
			}
		}

		/// <summary>
		/// Miter joins use MiterClipped here, the same value the StrokeLineJoin setter writes for
		/// Miter.
		/// </summary>
		public PDFPenGDI(BBColor pColor, float pWidth = 1f)
		{
			this.Pen = new Pen(pColor.ToGDIColor(), pWidth);
			this.Pen.LineJoin = LineJoin.MiterClipped;
		}

		/// <summary>
		/// Maps a named colour to a copy of a shared pen, with Black for unknown names, so setters on
		/// this wrapper change only the copy.
		/// </summary>
		public PDFPenGDI(PDFColors pColor)
		{
			PDFColors color = pColor;
			switch (color)
			{
				case PDFColors.White:
				{
					this.Pen = Pens.White;
					break;
				}
				case PDFColors.Black:
				{
					this.Pen = Pens.Black;
					break;
				}
				case PDFColors.Gray:
				{
					this.Pen = Pens.Gray;
					break;
				}
				case PDFColors.LightGray:
				{
					this.Pen = Pens.LightGray;
					break;
				}
				case PDFColors.DarkGray:
				{
					this.Pen = Pens.DarkGray;
					break;
				}
				case PDFColors.Red:
				{
					this.Pen = Pens.Red;
					break;
				}
				case PDFColors.Green:
				{
					this.Pen = Pens.Green;
					break;
				}
				case PDFColors.Blue:
				{
					this.Pen = Pens.Blue;
					break;
				}
				case PDFColors.DarkBlue:
				{
					this.Pen = Pens.DarkBlue;
					break;
				}
				case PDFColors.Cyan:
				{
					this.Pen = Pens.Cyan;
					break;
				}
				case PDFColors.Magenta:
				{
					this.Pen = Pens.Magenta;
					break;
				}
				case PDFColors.Yellow:
				{
					this.Pen = Pens.Yellow;
					break;
				}
				case PDFColors.AliceBlue:
				{
					this.Pen = Pens.AliceBlue;
					break;
				}
				case PDFColors.Transparent:
				{
					this.Pen = Pens.Transparent;
					break;
				}
				case PDFColors.Background:
				{
					this.Pen = SystemPens.Window;
					break;
				}
				case PDFColors.Control:
				{
					this.Pen = SystemPens.Control;
					break;
				}
				case PDFColors.ControlDark:
				{
					this.Pen = SystemPens.ControlDark;
					break;
				}
				case PDFColors.SelectionBox:
				{
					this.Pen = ColorUtil.BB_BLUE10_PEN;
					this.Pen.LineJoin = LineJoin.MiterClipped;
					break;
				}
				case PDFColors.PageEdit:
				{
					this.Pen = ColorUtil.BB_COLOR_TABLE.PenForeColor;
					this.Pen.LineJoin = LineJoin.MiterClipped;
					break;
				}
				case PDFColors.PageEditAlt:
				{
					this.Pen = ColorUtil.BB_COLOR_TABLE.PenControlDarkDark;
					this.Pen.LineJoin = LineJoin.MiterClipped;
					break;
				}
				default:
				{
					this.Pen = Pens.Black;
					break;
				}
			}
			// The stock Pens and SystemPens objects are immutable in GDI+ and throw if changed, so
			// the clone is what lets the setters work. The clone keeps the LineJoin set above.
			this.Pen = (Pen)this.Pen.Clone();
		}

		/// <summary>
		/// After Dispose the Pen is null, so every property here throws and the wrapper cannot be
		/// reused.
		/// </summary>
		public void Dispose()
		{
			if (this.Pen != null)
			{
				this.Pen.Dispose();
			}
			this.Pen = null;
		}

		public BBColor Color
		{
			get
			{
				return this.Pen.Color.ToBBColor();
			}
			set
			{
				this.Pen.Color = value.ToGDIColor();
			}
		}

		public float Width
		{
			get
			{
				return this.Pen.Width;
			}
			set
			{
				this.Pen.Width = value;
			}
		}

		public PDFLineJoin StrokeLineJoin
		{
			get
			{
				// Miter, MiterClipped and any other join read back as Miter; only Bevel and Round
				// are reported as themselves.
				LineJoin lineJoin = this.Pen.LineJoin;
				if (lineJoin == LineJoin.Bevel)
				{
					return PDFLineJoin.Bevel;
				}
				if (lineJoin == LineJoin.Round)
				{
					return PDFLineJoin.Round;
				}
				if (lineJoin != LineJoin.MiterClipped)
				{
					return PDFLineJoin.Miter;
				}
				return PDFLineJoin.Miter;
			}
			set
			{
				// PDF Miter maps to MiterClipped. A value outside the three leaves the current
				// join unchanged, and any exception from the pen is swallowed rather than passed
				// on.
				try
				{
					PDFLineJoin lineJoinValue = value;
					switch (lineJoinValue)
					{
						case PDFLineJoin.Miter:
						{
							this.Pen.LineJoin = LineJoin.MiterClipped;
							break;
						}
						case PDFLineJoin.Round:
						{
							this.Pen.LineJoin = LineJoin.Round;
							break;
						}
						case PDFLineJoin.Bevel:
						{
							this.Pen.LineJoin = LineJoin.Bevel;
							break;
						}
					}
				}
				catch
				{
				}
			}
		}

		public float MiterLimit
		{
			get
			{
				return this.Pen.MiterLimit;
			}
			set
			{
				this.Pen.MiterLimit = value;
			}
		}

		public float[] DashPattern
		{
			get
			{
				return this.Pen.DashPattern;
			}
			// In GDI+, assigning a pattern also switches the pen to DashStyle.Custom, and the
			// lengths are multiples of the pen width.
			set
			{
				this.Pen.DashPattern = value;
			}
		}

		public PDFDashStyle DashStyle
		{
			get
			{
				// GDI+ Dash is reported as Dashed2, the reverse of the setter's mapping. The
				// presets Dashed, Summit, Warning, Form and Title are all stored as Custom, so
				// they read back as Custom; for example, setting Form and then reading gives
				// Custom.
				switch (this.Pen.DashStyle)
				{
					case DashStyle.Solid:
					{
						break;
					}
					case DashStyle.Dash:
					{
						return PDFDashStyle.Dashed2;
					}
					case DashStyle.Dot:
					{
						return PDFDashStyle.Dotted;
					}
					case DashStyle.DashDot:
					{
						return PDFDashStyle.DashDot;
					}
					case DashStyle.DashDotDot:
					{
						return PDFDashStyle.DashDotDot;
					}
					case DashStyle.Custom:
					{
						return PDFDashStyle.Custom;
					}
					default:
					{
						return PDFDashStyle.Solid;
					}
				}
				return PDFDashStyle.Solid;
			}
			set
			{
				PDFDashStyle dashStyle = value;
				switch (dashStyle)
				{
					// Solid breaks out to the code after the switch, which clears the style and
					// offset the same way the default case does.
					case PDFDashStyle.Solid:
					{
						break;
					}
					// Each preset writes a style, an offset and a two-entry on/off pattern. For
					// example, Dashed draws 3 width-units on and 3 off from offset 0, while Form
					// draws 3 on and 5 off starting 6 units in.
					case PDFDashStyle.Dashed:
					{
						this.Pen.DashStyle = DashStyle.Custom;
						this.Pen.DashOffset = 0f;
						this.Pen.DashPattern = new float[]{ 3f, 3f };
						return;
					}
					case PDFDashStyle.Summit:
					{
						this.Pen.DashStyle = DashStyle.Custom;
						this.Pen.DashOffset = 1f;
						this.Pen.DashPattern = new float[]{ 2f, 2f };
						return;
					}
					case PDFDashStyle.Warning:
					{
						this.Pen.DashStyle = DashStyle.Custom;
						this.Pen.DashOffset = 0f;
						this.Pen.DashPattern = new float[]{ 2f, 1f };
						return;
					}
					case PDFDashStyle.Form:
					{
						this.Pen.DashStyle = DashStyle.Custom;
						this.Pen.DashOffset = 6f;
						this.Pen.DashPattern = new float[]{ 3f, 5f };
						return;
					}
					case PDFDashStyle.Title:
					{
						this.Pen.DashStyle = DashStyle.Custom;
						this.Pen.DashOffset = 11f;
						this.Pen.DashPattern = new float[]{ 2f, 3f };
						return;
					}
					// Custom only switches the style and keeps whatever pattern and offset the pen
					// already has.
					case PDFDashStyle.Custom:
					{
						this.Pen.DashStyle = DashStyle.Custom;
						return;
					}
					// The built-in GDI+ styles leave DashOffset as it was.
					case PDFDashStyle.Dashed2:
					{
						this.Pen.DashStyle = DashStyle.Dash;
						return;
					}
					case PDFDashStyle.DashDot:
					{
						this.Pen.DashStyle = DashStyle.DashDot;
						return;
					}
					case PDFDashStyle.DashDotDot:
					{
						this.Pen.DashStyle = DashStyle.DashDotDot;
						return;
					}
					case PDFDashStyle.Dotted:
					{
						this.Pen.DashStyle = DashStyle.Dot;
						return;
					}
					default:
					{
						this.Pen.DashStyle = DashStyle.Solid;
						this.Pen.DashOffset = 0f;
						return;
					}
				}
				this.Pen.DashStyle = DashStyle.Solid;
				this.Pen.DashOffset = 0f;
			}
		}

		public PDFLineCap StrokeLineCap
		{
			get
			{
				// Only StartCap is read, since the setter always writes the same start and end
				// cap. An unmapped cap such as Triangle reads as Butt.
				LineCap startCap = this.Pen.StartCap;
				if (startCap == LineCap.Flat)
				{
					return PDFLineCap.Butt;
				}
				if (startCap == LineCap.Round)
				{
					return PDFLineCap.Round;
				}
				if (startCap != LineCap.Square)
				{
					return PDFLineCap.Butt;
				}
				return PDFLineCap.ProjectingSquare;
			}
			set
			{
				PDFLineCap lineCap = value;
				switch (lineCap)
				{
					case PDFLineCap.Butt:
					{
						this.Pen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
						break;
					}
					case PDFLineCap.Round:
					{
						this.Pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
						break;
					}
					// GDI+ DashCap has no square form, so square caps keep flat dash ends. A value
					// outside the three leaves the caps unchanged.
					case PDFLineCap.ProjectingSquare:
					{
						this.Pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
						break;
					}
				}
			}
		}

		public float DashOffset
		{
			get
			{
				return this.Pen.DashOffset;
			}
			set
			{
				this.Pen.DashOffset = value;
			}
		}
	}
}
