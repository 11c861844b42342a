/*
 * Turns an XFA line description into one stroked segment on a page. Rebuild sets the layout
 * rectangle and Parse derives the pen settings and both endpoints from it in a fixed order: inset
 * by margins, orient by slope, offset by handedness, then rotate about the rectangle's center.
 * Draw only strokes between the stored endpoints and then hands over to the base class.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace DradeZa.Forms.XFA.Primitives
{
	public class PDFXFAPrimitiveLine : PDFXFAPrimitive
	{
		public enum SlopeEnu
		{
			Positive,
			Negative,
			None
		}

		/// <summary>
		/// Positive or Negative follow the layout's slope and anything else is None; only Positive
		/// swaps the Y values, so None is oriented and offset like Negative.
		/// </summary>
		public SlopeEnu slope;

		public Hand hand;

		private IXFALine _xfaLineInfo;

		private float _topMargin;

		private float _bottomMargin;

		private float _rightMargin;

		private float _leftMargin;

		/// <summary>
		/// Final endpoints after rotation; Draw reads them as they are.
		/// </summary>
		private float x1;

		private float y1;

		private float x2;

		private float y2;

		public override IXFAContent XFAContent => _xfaLineInfo;

		internal PDFXFAPrimitiveLine(Document pDoc, Page pPage, IXFALine pXFALineInfo)
			: base(pDoc, pPage)
		{
			_xfaLineInfo = pXFALineInfo;
			Rebuild();
		}

		/// <summary>
		/// The rectangle must be set before Parse, because every endpoint is computed from it.
		/// </summary>
		public override void Rebuild()
		{
			rect = GetDrawRectangle(_xfaLineInfo, page);
			Parse();
		}

		private void Parse()
		{
			IEdge lineEdge = _xfaLineInfo.Edge;
			_topMargin = _xfaLineInfo.MarginTopPts;
			_bottomMargin = _xfaLineInfo.MarginBottomPts;
			_rightMargin = _xfaLineInfo.MarginRightPts;
			_leftMargin = _xfaLineInfo.MarginLeftPts;
			if (_xfaLineInfo.LineSlope == Slope.negative)
			{
				slope = SlopeEnu.Negative;
			}
			else if (_xfaLineInfo.LineSlope == Slope.positive)
			{
				slope = SlopeEnu.Positive;
			}
			else
			{
				slope = SlopeEnu.None;
			}
			hand = _xfaLineInfo.Hand;
			// A cap value outside these three leaves the earlier cap in place.
			switch (lineEdge.Cap)
			{
			case Cap.square:
				cap = PDFLineCap.Square;
				break;
			case Cap.butt:
				cap = PDFLineCap.Butt;
				break;
			case Cap.round:
				cap = PDFLineCap.Round;
				break;
			}
			presence = lineEdge.Presence;
			switch (lineEdge.Stroke)
			{
			case Stroke.solid:
				strokeStyle = PDFDashStyle.Solid;
				break;
			case Stroke.dashDot:
				strokeStyle = PDFDashStyle.GDI_DashDot;
				break;
			case Stroke.dashDotDot:
				strokeStyle = PDFDashStyle.GDI_DashDotDot;
				break;
			case Stroke.dashed:
				strokeStyle = PDFDashStyle.GDI_Dash;
				break;
			case Stroke.dotted:
				strokeStyle = PDFDashStyle.GDI_Dot;
				break;
			// The four 3D stroke kinds have no dash pattern here and are drawn solid.
			case Stroke.lowered:
				strokeStyle = PDFDashStyle.Solid;
				break;
			case Stroke.raised:
				strokeStyle = PDFDashStyle.Solid;
				break;
			case Stroke.etched:
				strokeStyle = PDFDashStyle.Solid;
				break;
			case Stroke.embossed:
				strokeStyle = PDFDashStyle.Solid;
				break;
			default:
				strokeStyle = PDFDashStyle.Solid;
				break;
			}
			thickness = lineEdge.ThicknessPts;
			// Only an exact three-component color is used; null or any other count gives black.
			if (lineEdge.Color != null && lineEdge.Color.Count == 3)
			{
				stroke = BBColor.FromArgb(lineEdge.Color[0], lineEdge.Color[1], lineEdge.Color[2]);
			}
			else
			{
				stroke = BBColor.Black;
			}
			// By default the segment runs from the left, higher-Y corner to the right, lower-Y
			// corner. E.g. rect (0,0,100,50) with no margins gives (0,50) to (100,0), and a
			// positive slope turns it into (0,0) to (100,50).
			x1 = rect.X + _leftMargin;
			y1 = rect.Y + rect.Height - _topMargin;
			x2 = rect.X + rect.Width - _rightMargin;
			y2 = rect.Y + _bottomMargin;
			if (slope == SlopeEnu.Positive)
			{
				float swap = y1;
				y1 = y2;
				y2 = swap;
			}
			// Handedness reads thickness, set above, and runs before rotation, so the offset turns
			// with the line.
			AdjustHandedness();
			BBPointF center = GraphicUtil.FindCenter(rect);
			float dx1 = center.X - x1;
			float dx2 = center.X - x2;
			float dy1 = center.Y - y1;
			float dy2 = center.Y - y2;
			// Endpoints are turned about the center; any other rotation value leaves them
			// unchanged. E.g. center (50,25) and endpoint (0,50) give dx=50, dy=-25, so 90 yields
			// (25,-25) and 180 yields (100,0).
			switch (_xfaLineInfo.Rotation)
			{
			case 90:
				x1 = center.X + dy1;
				y1 = center.Y - dx1;
				x2 = center.X + dy2;
				y2 = center.Y - dx2;
				break;
			case 180:
				x1 = center.X + dx1;
				y1 = center.Y + dy1;
				x2 = center.X + dx2;
				y2 = center.Y + dy2;
				break;
			case 270:
				x1 = center.X - dy1;
				y1 = center.Y + dx1;
				x2 = center.X - dy2;
				y2 = center.Y + dx2;
				break;
			}
		}

		public override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
		{
			IPDFPen pen = g.CreatePen(stroke, thickness);
			pen.StrokeLineCap = cap;
			pen.SetDashPattern(strokeStyle);
			g.DrawLine(pen, x1, y1, x2, y2);
			return base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);
		}

		/// <summary>
		/// Shifts both endpoints by half the thickness, in X only when the line is not horizontal
		/// and in Y only when it is not vertical; a hand other than left or right leaves the line
		/// centered.
		/// </summary>
		private void AdjustHandedness()
		{
			if (slope == SlopeEnu.Positive)
			{
				if (hand == Hand.left)
				{
					if (y1 != y2)
					{
						x1 -= thickness / 2f;
						x2 -= thickness / 2f;
					}
					if (x1 != x2)
					{
						y1 += thickness / 2f;
						y2 += thickness / 2f;
					}
					else
					{
						// For a vertical positive-slope line the full-thickness shift follows the
						// half shift above, so left nets +t/2; e.g. thickness 2 moves x from 10 to
						// 11.
						x1 += thickness;
						x2 += thickness;
					}
				}
				else if (hand == Hand.right)
				{
					if (y1 != y2)
					{
						x1 += thickness / 2f;
						x2 += thickness / 2f;
					}
					if (x1 != x2)
					{
						y1 -= thickness / 2f;
						y2 -= thickness / 2f;
					}
					else
					{
						// Mirrors the left case, so right nets -t/2 for a vertical line.
						x1 -= thickness;
						x2 -= thickness;
					}
				}
			}
			else if (hand == Hand.left)
			{
				if (y1 != y2)
				{
					x1 += thickness / 2f;
					x2 += thickness / 2f;
				}
				if (x1 != x2)
				{
					y1 += thickness / 2f;
					y2 += thickness / 2f;
				}
			}
			else if (hand == Hand.right)
			{
				if (y1 != y2)
				{
					x1 -= thickness / 2f;
					x2 -= thickness / 2f;
				}
				if (x1 != x2)
				{
					y1 -= thickness / 2f;
					y2 -= thickness / 2f;
				}
			}
		}
	}
}
