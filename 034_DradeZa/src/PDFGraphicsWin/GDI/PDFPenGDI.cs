/*
 * Wraps a System.Drawing Pen behind IPDFPen, translating PDF line caps, joins and dash styles into
 * GDI+ settings. One constructor builds a new pen from a color. The other picks a stock, system or
 * class-level static pen by named color and then keeps a private copy of it, so every instance
 * owns a pen it may dispose. Dash arrays given in absolute units are divided by the current width,
 * so Width must be set before calling the array overload of SetDashPattern. After Dispose, Pen is
 * null and any member that reads it throws.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using LineCap = System.Drawing.Drawing2D.LineCap;
using LineJoin = System.Drawing.Drawing2D.LineJoin;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

#endregion

namespace DradeZa.PDFGraphicsWin.GDI
{
	/// <summary>
	/// The GDI Implementation of an IPDFPen
	/// </summary>
	public class PDFPenGDI : IPDFPen, IDisposable
	{
		#region Constructors

		/// <summary>
		/// Creates a pen from a BBColor
		/// </summary>
		/// <param name="pColor">A BBColor</param>
		/// <param name="pWidth">The pen width</param>
		public PDFPenGDI(BBColor pColor, Single pWidth = 1.0f)
		{
			// MiterClipped is the start join because it is also what the StrokeLineJoin setter
			// maps PDF Miter to.
			Pen = new Pen(WinExtentions.ToGDIColor(pColor), pWidth) {LineJoin = LineJoin.MiterClipped};
			m_bBrushDisposable = true;
		}

		public PDFPenGDI(PDFColors pColor)
		{
			m_bBrushDisposable = false;
			switch (pColor)
			{
				case PDFColors.White:
					// The preset and system pens are shared instances, so a copy of them is kept
					// below; the IPDFPen setters change only that copy and Dispose releases it.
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
				case PDFColors.BB_BLUE10:
					// The shared static pens are cloned before the line join is changed so the
					// shared instances are never altered.
					Pen = (Pen) _bluePen.Clone();
					Pen.LineJoin = LineJoin.MiterClipped;
					m_bBrushDisposable = true;
					break;
				case PDFColors.BB_SELECT:
					Pen = Pens.Black;
					break;
				case PDFColors.BB_SELECT_LIGHT:
					Pen = Pens.Black;
					break;
				case PDFColors.BB_TableForeColor:
					Pen = (Pen) _forePen.Clone();
					Pen.LineJoin = LineJoin.MiterClipped;
					m_bBrushDisposable = true;
					break;
				case PDFColors.BB_TableControlDarkDark:
					Pen = (Pen) _darkPen.Clone();
					Pen.LineJoin = LineJoin.MiterClipped;
					m_bBrushDisposable = true;
					break;
				default:
					Pen = Pens.Black;
					break;
			}

			// Stock and system pens are shared and read-only, so a copy is kept instead.
			if (!m_bBrushDisposable)
			{
				Pen = (Pen)Pen.Clone();
				m_bBrushDisposable = true;
			}
		}

		#endregion

		#region IPDFGraphicsObject

		/// <summary>
		/// The setter is private: the pen is fixed by the constructor and only cleared by Dispose.
		/// </summary>
		public Pen Pen { get; private set; }

		public void Dispose()
		{
			if (m_bBrushDisposable)
				Pen?.Dispose();
			Pen = null;
		}

		#endregion

		#region IPDFPen

		public BBColor Color
		{
			// Both directions go through the WinExtentions color conversions, so the alpha set by
			// the graphics state's opacity travels with the color.
			get { return Pen.Color.ToBBColor(); }
			set { Pen.Color = value.ToGDIColor(); }
		}

		public Single Width
		{
			get { return Pen.Width; }
			set { Pen.Width = value; }
		}

		public PDFLineJoin StrokeLineJoin
		{
			get
			{
				// Any join other than Round or Bevel, including plain Miter and MiterClipped,
				// reads back as PDF Miter.
				switch (Pen.LineJoin)
				{
					case LineJoin.Round:
						return PDFLineJoin.Round;
					case LineJoin.Bevel:
						return PDFLineJoin.Bevel;
				}
				return PDFLineJoin.Miter;
			}
			set
			{
				// Errors from GDI+ while setting the join are swallowed and leave the pen's join
				// as it was; enum values not listed also change nothing.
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
					}
				}
				catch
				{
				}
			}
		}

		public Single MiterLimit
		{
			get { return Pen.MiterLimit; }
			set { Pen.MiterLimit = value; }
		}

		public Single[] DashPattern
		{
			get { return Pen.DashPattern; }
		}

		public Single DashOffset
		{
			get { return Pen.DashOffset; }
		}

		public void SetDashPattern(Single[] pattern, Single offset = 0.0f)
		{
			// A null or empty array means no dashing, and the pen is switched to solid.
			if (pattern == null || pattern.Length == 0)
			{
				SetDashPattern(PDFDashStyle.Solid);
				return;
			}

			// A single entry is used for both dash and gap, so [4] becomes [4, 4]; a single zero
			// entry means solid.
			if (pattern.Length == 1)
			{
				if (BBMath.IsZero(pattern[0]))
				{
					SetDashPattern(PDFDashStyle.Solid);
					return;
				}
				pattern = new float[] {pattern[0], pattern[0]};
			}

			// GDI+ measures dashes in multiples of the pen width, so each entry and the offset are
			// divided by Width. For example, width 2, pattern [6, 3] and offset 3 become [3, 1.5]
			// and 1.5, which GDI+ draws as 6 and 3 units. A width of zero or less falls back to
			// solid.
			float[] dashPattern = new float[pattern.Length];
			if (Width > 0f)
			{
				for (int i = 0; i < pattern.Length; i++)
					dashPattern[i] = pattern[i]/Width;
				offset /= Width;
			}
			else
			{
				SetDashPattern(PDFDashStyle.Solid);
				return;
			}

			// Assigning a non-null DashPattern also switches the pen's DashStyle to Custom.
			Pen.DashPattern = dashPattern;
			Pen.DashOffset = offset;
		}

		/// <summary>
		/// The fixed patterns here are already in pen-width units, so they are not divided by
		/// Width. Custom only switches the style and keeps the current array. The GDI_ styles use
		/// the built-in GDI+ patterns and leave the offset unchanged.
		/// </summary>
		public void SetDashPattern(PDFDashStyle style)
		{
			switch (style)
			{
				case PDFDashStyle.Solid:
					Pen.DashStyle = DashStyle.Solid;
					Pen.DashOffset = 0;
					break;
				case PDFDashStyle.Dash3On3Off:
					Pen.DashStyle = DashStyle.Custom;
					Pen.DashOffset = 0;
					Pen.DashPattern = new float[] {3, 3};
					break;
				case PDFDashStyle.Dash1On2Off2On:
					Pen.DashStyle = DashStyle.Custom;
					Pen.DashOffset = 1;
					Pen.DashPattern = new float[] {2, 2};
					break;
				case PDFDashStyle.Dash2On1Off:
					Pen.DashStyle = DashStyle.Custom;
					Pen.DashOffset = 0;
					Pen.DashPattern = new float[] {2, 1};
					break;
				case PDFDashStyle.Dash2Off3On:
					Pen.DashStyle = DashStyle.Custom;
					Pen.DashOffset = 6;
					Pen.DashPattern = new float[] {3, 5};
					break;
				case PDFDashStyle.Dash1On3Off2On:
					Pen.DashStyle = DashStyle.Custom;
					Pen.DashOffset = 11;
					Pen.DashPattern = new float[] {2, 3};
					break;
				case PDFDashStyle.Custom:
					Pen.DashStyle = DashStyle.Custom;
					break;
				case PDFDashStyle.GDI_Dash:
					Pen.DashStyle = DashStyle.Dash;
					break;
				case PDFDashStyle.GDI_DashDot:
					Pen.DashStyle = DashStyle.DashDot;
					break;
				case PDFDashStyle.GDI_DashDotDot:
					Pen.DashStyle = DashStyle.DashDotDot;
					break;
				case PDFDashStyle.GDI_Dot:
					Pen.DashStyle = DashStyle.Dot;
					break;
				default:
					Pen.DashStyle = DashStyle.Solid;
					Pen.DashOffset = 0;
					break;
			}
		}

		public PDFLineCap StrokeLineCap
		{
			get
			{
				// Only StartCap is read, since the setter always gives the start and end caps the
				// same value. Any other cap reads back as Butt.
				switch (Pen.StartCap)
				{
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
						Pen.SetLineCap(LineCap.Flat, LineCap.Flat, DashCap.Flat);
						break;
					case PDFLineCap.Round:
						Pen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
						break;
					case PDFLineCap.Square:
						// DashCap has no square value, so square line ends pair with flat dash
						// ends.
						Pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
						break;
				}
			}
		}

		#endregion

		#region Private members

		/// <summary>
		/// True when this instance owns Pen and may dispose it; both constructors leave it true.
		/// </summary>
		private bool m_bBrushDisposable;
		/// <summary>
		/// These static pens are shared by all instances and never disposed here; instances only
		/// use clones of them.
		/// </summary>
		private static readonly Pen _bluePen = new Pen(WinGraphicUtil.BLUE_COLOR, 1);
		private static readonly Pen _forePen = new Pen(WinGraphicUtil.FORE_COLOR, 1);
		private static readonly Pen _darkPen = new Pen(WinGraphicUtil.CONTROL_DARK_DARK_DARK_COLOR, 1);

		#endregion
	}
}
