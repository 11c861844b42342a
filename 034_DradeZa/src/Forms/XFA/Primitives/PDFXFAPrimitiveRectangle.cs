/*
 * Draws an XFA rectangle or a border as a fill plus four separately styled edge strokes. The box
 * comes either from the layout, inset by margins and turned for 90 or 270 rotations, or ready-made
 * with a border. BuildEdges lays the four sides around the box and styles them from the edge list.
 * It shifts each side by handedness while widening shared bounds, then trims the side ends to
 * those bounds. Draw fills the box and strokes the visible sides over it.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace DradeZa.Forms.XFA.Primitives
{
	public class PDFXFAPrimitiveRectangle : PDFXFAPrimitive
	{
		/// <summary>
		/// One side with its own style and endpoints, so each side can be stroked separately.
		/// </summary>
		protected struct PDFXFAPrimitiveEdge
		{
			public BBColor m_oStroke { get; set; }

			public float m_fThickness { get; set; }

			public PDFLineCap m_oCap { get; set; }

			public PDFDashStyle m_oStrokeStyle { get; set; }

			public BBPointF m_oStart { get; set; }

			public BBPointF m_oFinish { get; set; }

			public Presence m_oPresence { get; set; }

			public EdgePosition m_ePosition { get; set; }
		}

		/// <summary>
		/// Matches the array slots BuildEdges fills, which is also the order entries are taken from
		/// the edge list.
		/// </summary>
		protected enum EdgePosition
		{
			Top,
			Right,
			Bottom,
			Left
		}

		private Hand _hand;

		private IBorder _xfaBorder;

		private IXFARectangle _xfaRectangle;

		/// <summary>
		/// Null until BuildEdges receives a list; while null, Draw does no fill and no edges.
		/// </summary>
		private PDFXFAPrimitiveEdge[] _edges;

		/// <summary>
		/// Outer extent of the strokes. It starts at the box sides and is moved by
		/// AdjustHandedness, and AlignCorners clamps side ends to it.
		/// </summary>
		private float xMax;

		private float xMin;

		private float yMax;

		private float yMin;

		public override IXFAContent XFAContent => _xfaRectangle;

		internal PDFXFAPrimitiveRectangle(Document pDoc, Page pPage, IXFARectangle pXfaInfo)
			: base(pDoc, pPage)
		{
			_xfaRectangle = pXfaInfo;
			_edges = null;
			Rebuild();
		}

		internal PDFXFAPrimitiveRectangle(Document pDoc, Page pPage, BBRectangleF pRect, IBorder pBorder)
			: base(pDoc, pPage)
		{
			_xfaBorder = pBorder;
			rect = pRect;
			_edges = null;
			Rebuild();
		}

		/// <summary>
		/// For an XFA rectangle, Rebuild recomputes rect from the layout, so the passed rectangle
		/// lasts only for a border.
		/// </summary>
		public void Rebuild(BBRectangleF pRect)
		{
			rect = pRect;
			Rebuild();
		}

		public override void Rebuild()
		{
			if (_xfaRectangle != null)
			{
				_hand = _xfaRectangle.Hand;
				rect = GetDrawRectangle(_xfaRectangle, page);
				// Margins shrink the box on every side; e.g. (0,0,100,50) with 5 pt margins
				// becomes (5,5,90,40).
				rect.X += _xfaRectangle.MarginLeftPts;
				rect.Y += _xfaRectangle.MarginBottomPts;
				rect.Width -= _xfaRectangle.MarginLeftPts + _xfaRectangle.MarginRightPts;
				rect.Height -= _xfaRectangle.MarginTopPts + _xfaRectangle.MarginBottomPts;
				// A quarter turn keeps the center and swaps width and height: (0,0,100,40) becomes
				// (30,-30,40,100).
				if (_xfaRectangle.Rotation == 90 || _xfaRectangle.Rotation == 270)
				{
					BBPointF center = GraphicUtil.FindCenter(rect);
					rect = new BBRectangleF(center.X - rect.Height / 2f, center.Y - rect.Width / 2f, rect.Height, rect.Width);
				}
				BuildEdges(_xfaRectangle.Edges);
				// Without a visible three-component fill, fill keeps its earlier value.
				if (_xfaRectangle.Fill != null && _xfaRectangle.FillPresence == Presence.visible && _xfaRectangle.Fill.Count == 3)
				{
					fill = ((_xfaRectangle.FillPresence == Presence.visible) ? BBColor.FromArgb(_xfaRectangle.Fill[0], _xfaRectangle.Fill[1], _xfaRectangle.Fill[2]) : BBColor.Transparent);
				}
			}
			else if (_xfaBorder != null)
			{
				// A border keeps the rectangle it was given, with no margin inset or rotation.
				_hand = _xfaBorder.Hand;
				BuildEdges(_xfaBorder.Edges);
				if (_xfaBorder.Fill != null && _xfaBorder.FillPresence == Presence.visible && _xfaBorder.Fill.Count == 3)
				{
					fill = ((_xfaBorder.FillPresence == Presence.visible) ? BBColor.FromArgb(_xfaBorder.Fill[0], _xfaBorder.Fill[1], _xfaBorder.Fill[2]) : BBColor.Transparent);
				}
			}
		}

		protected void BuildEdges(IReadOnlyList<IEdge> rectEdges)
		{
			// A null list leaves any earlier edges untouched.
			if (rectEdges == null)
			{
				return;
			}
			// Top runs left to right, Right from top down, Bottom right to left and Left bottom
			// up, so each finish is the next side's start.
			_edges = new PDFXFAPrimitiveEdge[4];
			_edges[0].m_oStart = new BBPointF(rect.X, rect.Y + rect.Height);
			_edges[0].m_oFinish = new BBPointF(rect.X + rect.Width, rect.Y + rect.Height);
			_edges[0].m_ePosition = EdgePosition.Top;
			yMax = rect.Y + rect.Height;
			_edges[1].m_oStart = new BBPointF(rect.X + rect.Width, rect.Y + rect.Height);
			_edges[1].m_oFinish = new BBPointF(rect.X + rect.Width, rect.Y);
			_edges[1].m_ePosition = EdgePosition.Right;
			xMax = rect.X + rect.Width;
			_edges[2].m_oStart = new BBPointF(rect.X + rect.Width, rect.Y);
			_edges[2].m_oFinish = new BBPointF(rect.X, rect.Y);
			_edges[2].m_ePosition = EdgePosition.Bottom;
			yMin = rect.Y;
			_edges[3].m_oStart = new BBPointF(rect.X, rect.Y);
			_edges[3].m_oFinish = new BBPointF(rect.X, rect.Y + rect.Height);
			_edges[3].m_ePosition = EdgePosition.Left;
			xMin = rect.X;
			int edgeIndex = 0;
			// List entries style Top, Right, Bottom and Left in that order.
			foreach (IEdge current in rectEdges)
			{
				switch (current.Cap)
				{
				case Cap.square:
					_edges[edgeIndex].m_oCap = PDFLineCap.Square;
					break;
				case Cap.butt:
					_edges[edgeIndex].m_oCap = PDFLineCap.Butt;
					break;
				case Cap.round:
					_edges[edgeIndex].m_oCap = PDFLineCap.Round;
					break;
				}
				_edges[edgeIndex].m_oPresence = current.Presence;
				switch (current.Stroke)
				{
				case Stroke.solid:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.Solid;
					break;
				case Stroke.dashDot:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.GDI_DashDot;
					break;
				case Stroke.dashDotDot:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.GDI_DashDotDot;
					break;
				case Stroke.dashed:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.GDI_Dash;
					break;
				case Stroke.dotted:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.GDI_Dot;
					break;
				// The four 3D stroke kinds are drawn solid.
				case Stroke.lowered:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.Solid;
					break;
				case Stroke.raised:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.Solid;
					break;
				case Stroke.etched:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.Solid;
					break;
				case Stroke.embossed:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.Solid;
					break;
				default:
					_edges[edgeIndex].m_oStrokeStyle = PDFDashStyle.Solid;
					break;
				}
				_edges[edgeIndex].m_fThickness = current.ThicknessPts;
				// Three or more components give the color; fewer, or null, give black.
				if (current.Color != null && current.Color.Count >= 3)
				{
					_edges[edgeIndex].m_oStroke = BBColor.FromArgb(current.Color[0], current.Color[1], current.Color[2]);
				}
				else
				{
					_edges[edgeIndex].m_oStroke = BBColor.Black;
				}
				edgeIndex++;
			}
			// Missing sides copy the previous side's style. One entry styles all four, and two
			// entries give Bottom and Left the Right style. An empty list skips this and leaves
			// every thickness at 0, so Draw strokes nothing.
			while (edgeIndex > 0 && edgeIndex < 4)
			{
				_edges[edgeIndex].m_oCap = _edges[edgeIndex - 1].m_oCap;
				_edges[edgeIndex].m_oPresence = _edges[edgeIndex - 1].m_oPresence;
				_edges[edgeIndex].m_oStrokeStyle = _edges[edgeIndex - 1].m_oStrokeStyle;
				_edges[edgeIndex].m_fThickness = _edges[edgeIndex - 1].m_fThickness;
				_edges[edgeIndex].m_oStroke = _edges[edgeIndex - 1].m_oStroke;
				edgeIndex++;
			}
			// AdjustHandedness moves the bounds set above and AlignCorners needs the moved bounds,
			// so this order is fixed.
			AdjustHandedness();
			AlignCorners();
		}

		private void AdjustHandedness()
		{
			// Right hand moves each side inward by half its thickness and pulls its ends in by the
			// same amount. Left moves it outward and pushes the ends out, and any other hand
			// leaves it centered. Each bound ends at the outer face of its stroke: for Top with
			// thickness 2, yMax grows by 0 for right, 2 for left and 1 otherwise.
			for (int i = 0; i < 4; i++)
			{
				int direction = 0;
				if (_hand == Hand.left)
				{
					direction = -1;
				}
				else if (_hand == Hand.right)
				{
					direction = 1;
				}
				float startDx = 0f;
				float finishDx = 0f;
				float startDy = 0f;
				float finishDy = 0f;
				switch (_edges[i].m_ePosition)
				{
				case EdgePosition.Top:
					startDx = _edges[i].m_fThickness / 2f * direction;
					finishDx = -_edges[i].m_fThickness / 2f * direction;
					startDy = -_edges[i].m_fThickness / 2f * direction;
					finishDy = -_edges[i].m_fThickness / 2f * direction;
					yMax += _edges[i].m_fThickness / 2f + startDy;
					break;
				case EdgePosition.Right:
					startDx = -_edges[i].m_fThickness / 2f * direction;
					finishDx = -_edges[i].m_fThickness / 2f * direction;
					startDy = -_edges[i].m_fThickness / 2f * direction;
					finishDy = _edges[i].m_fThickness / 2f * direction;
					xMax += _edges[i].m_fThickness / 2f + startDx;
					break;
				case EdgePosition.Bottom:
					startDx = -_edges[i].m_fThickness / 2f * direction;
					finishDx = _edges[i].m_fThickness / 2f * direction;
					startDy = _edges[i].m_fThickness / 2f * direction;
					finishDy = _edges[i].m_fThickness / 2f * direction;
					yMin += -_edges[i].m_fThickness / 2f + startDy;
					break;
				case EdgePosition.Left:
					startDx = _edges[i].m_fThickness / 2f * direction;
					finishDx = _edges[i].m_fThickness / 2f * direction;
					startDy = _edges[i].m_fThickness / 2f * direction;
					finishDy = -_edges[i].m_fThickness / 2f * direction;
					xMin += -_edges[i].m_fThickness / 2f + startDx;
					break;
				}
				_edges[i].m_oStart += new BBPointF(startDx, 0f);
				_edges[i].m_oStart += new BBPointF(0f, startDy);
				_edges[i].m_oFinish += new BBPointF(finishDx, 0f);
				_edges[i].m_oFinish += new BBPointF(0f, finishDy);
			}
		}

		protected void AlignCorners()
		{
			// Pulls back any end whose half-thickness reaches past the bounds, keeping each stroke
			// within them; ends only ever move inward. E.g. with xMin 0 and thickness 4, a Top
			// start at X 1 moves to X 2.
			for (int i = 0; i < 4; i++)
			{
				switch (_edges[i].m_ePosition)
				{
				case EdgePosition.Top:
					if (_edges[i].m_oStart.X - _edges[i].m_fThickness / 2f < xMin)
					{
						_edges[i].m_oStart = new BBPointF(xMin + _edges[i].m_fThickness / 2f, _edges[i].m_oStart.Y);
					}
					if (_edges[i].m_oFinish.X + _edges[i].m_fThickness / 2f > xMax)
					{
						_edges[i].m_oFinish = new BBPointF(xMax - _edges[i].m_fThickness / 2f, _edges[i].m_oFinish.Y);
					}
					break;
				case EdgePosition.Bottom:
					if (_edges[i].m_oFinish.X - _edges[i].m_fThickness / 2f < xMin)
					{
						_edges[i].m_oFinish = new BBPointF(xMin + _edges[i].m_fThickness / 2f, _edges[i].m_oFinish.Y);
					}
					if (_edges[i].m_oStart.X + _edges[i].m_fThickness / 2f > xMax)
					{
						_edges[i].m_oStart = new BBPointF(xMax - _edges[i].m_fThickness / 2f, _edges[i].m_oStart.Y);
					}
					break;
				case EdgePosition.Left:
					if (_edges[i].m_oStart.Y - _edges[i].m_fThickness / 2f < yMin)
					{
						_edges[i].m_oStart = new BBPointF(_edges[i].m_oStart.X, yMin + _edges[i].m_fThickness / 2f);
					}
					if (_edges[i].m_oFinish.Y + _edges[i].m_fThickness / 2f > yMax)
					{
						_edges[i].m_oFinish = new BBPointF(_edges[i].m_oFinish.X, yMax - _edges[i].m_fThickness / 2f);
					}
					break;
				case EdgePosition.Right:
					if (_edges[i].m_oFinish.Y - _edges[i].m_fThickness / 2f < yMin)
					{
						_edges[i].m_oFinish = new BBPointF(_edges[i].m_oFinish.X, yMin + _edges[i].m_fThickness / 2f);
					}
					if (_edges[i].m_oStart.Y + _edges[i].m_fThickness / 2f > yMax)
					{
						_edges[i].m_oStart = new BBPointF(_edges[i].m_oStart.X, yMax - _edges[i].m_fThickness / 2f);
					}
					break;
				}
			}
		}

		public override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
		{
			if (_edges == null)
			{
				return base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);
			}
			// The fill covers the whole box first, so the edges are stroked on top of it.
			IPDFBrush brush = g.CreateBrush(fill);
			g.FillRectangle(brush, rect);
			for (int i = 0; i < 4; i++)
			{
				// Hidden sides and sides of zero thickness are skipped.
				if (_edges[i].m_oPresence == Presence.visible && _edges[i].m_fThickness > 0f)
				{
					DrawEdge(g, _edges[i]);
				}
			}
			return base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim);
		}

		protected void DrawEdge(APDFGraphics g, PDFXFAPrimitiveEdge pEdge)
		{
			// Each side gets its own pen, since color, width, cap and dash can differ per side.
			IPDFPen pen = g.CreatePen(pEdge.m_oStroke, pEdge.m_fThickness);
			pen.StrokeLineCap = pEdge.m_oCap;
			pen.SetDashPattern(pEdge.m_oStrokeStyle);
			g.DrawLine(pen, pEdge.m_oStart.X, pEdge.m_oStart.Y, pEdge.m_oFinish.X, pEdge.m_oFinish.Y);
		}
	}
}
