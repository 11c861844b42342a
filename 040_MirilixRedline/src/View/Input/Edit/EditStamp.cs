/*
 * Resizes stamp annotations while the user drags one of their control points. Each mouse move
 * works out a rubber-band rectangle in screen space and repaints the union of the old and new
 * areas. PaintControlPoint draws that rectangle rotated around the opposite control point, and
 * mouse-up commits the move to the annotation. Unless Shift is held or a BBOX point is dragged,
 * the pointer is first projected onto the diagonal that keeps the stamp's width-to-height ratio.
 * The stamp and the rubber-band rectangle are shared between these calls, and Reset clears both.
 */
using System.Drawing;
using System.Windows.Forms;

using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Edit
{
	public class EditStamp : EditMarkup
	{
		private RectangleF m_oFinalRubberBandRect;
		private AnnotationBRXStamp m_oFinalBRXStamp;

		#region Class Management
		public EditStamp(Redline pRedline)
			: base(pRedline)
		{
			m_oFinalRubberBandRect = RectangleF.Empty;
			m_oFinalBRXStamp = null;
		}
		#endregion
		#region Properties
		#endregion
		#region Methods
		public override void Reset()
		{
			m_oFinalRubberBandRect = RectangleF.Empty;
			m_oFinalBRXStamp = null;

			base.Reset();
		}

		/// <summary>
		/// Works in the stamp's unrotated space. The slope m is height/width, and its sign is
		/// chosen so that the line through the anchor points into the quadrant of the drag. The
		/// pointer is then projected at a right angle onto that line. Example: BBox 200x100 gives m
		/// 0.5; with anchor (0,0) and pointer (10,10), dx and dy are both positive, so m stays 0.5
		/// and the result is (12,6), which lies on y = 0.5x. The result is mapped back through the
		/// matrix. PointF.Empty is returned when no stamp has been set yet.
		/// </summary>
		protected override PointF GetShiftPoint(PointF pPoint, PointF pStartPoint)
		{
			if (m_oFinalBRXStamp == null)
			{
				return PointF.Empty;
			}

			pPoint = m_oFinalBRXStamp.BackThroughTheAAMatrix(pPoint);
			pStartPoint = m_oFinalBRXStamp.BackThroughTheAAMatrix(pStartPoint);

			float m;
			float fMSquared;
			float xR;
			float yR;
			PointF oNewPoint;

			m = m_oFinalBRXStamp.BBox.Height / m_oFinalBRXStamp.BBox.Width;

			float dx = pPoint.X - pStartPoint.X;
			float dy = pPoint.Y - pStartPoint.Y;

			if (dx > 0)
			{
				if (dy <= 0)
				{
					m = -m;
				}
			}
			else
			{
				if (dy > 0)
				{
					m = -m;
				}
			}

			fMSquared = m * m;

			xR = (fMSquared * pStartPoint.X + pPoint.X - m * pStartPoint.Y + m * pPoint.Y) / (1 + fMSquared);
			yR = (-m * pStartPoint.X + m * pPoint.X + pStartPoint.Y + fMSquared * pPoint.Y) / (1 + fMSquared);

			oNewPoint = new PointF(xR, yR);

			return m_oFinalBRXStamp.ThroughTheAAMatrix(oNewPoint);
		}

		public override void MouseMoveControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
		{
			m_oCachedScreenPoint = pScreenPoint;

			DocumentView oView = ActiveDocumentView;

			// The old rubber-band area is captured before the rectangle changes, so the union
			// below also repaints the region the previous outline left behind.
			Region oOldDirty = new Region(GetRubberRect());

			m_oFinalBRXStamp = pControlPoint.Annotation as AnnotationBRXStamp;

			// The pointer is converted to PDF space and snapped before the new rectangle is
			// calculated.
			PointF oPt = m_oRedline.Input.GetSnapPointPDF(oView, oView.ScreenToPDF(pScreenPoint));

			if (SHIFTDown || (pControlPoint.BallType == ControlPoint.TypeEnum.BBOX))
			{
				m_oFinalRubberBandRect = oView.PDFToScreen(m_oFinalBRXStamp.CalculateNewRectangle(pControlPoint, oPt));
			}
			else
			{
				m_oFinalRubberBandRect = oView.PDFToScreen(m_oFinalBRXStamp.CalculateNewRectangle(pControlPoint, GetShiftPoint(oPt, pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF)));
			}

			oOldDirty.Union(GetRubberRect());

			oView.Invalidate(oOldDirty);
			oOldDirty.Dispose();
		}

		/// <summary>
		/// Returns Empty when no control point is active. Otherwise it maps the screen rectangle to
		/// PDF space and takes its bounds through the annotation's matrix, so a rotated outline is
		/// fully covered. It then maps the result back to screen space.
		/// </summary>
		private RectangleF GetRubberRect()
		{
			if (m_oControlPoint == null)
			{
				return RectangleF.Empty;
			}

			DocumentView oView = ActiveDocumentView;

			RectangleF oScreenRect = m_oFinalRubberBandRect;

			RectangleF oPDFRect = oView.ScreenToPDF(oScreenRect);
			RectangleF oNewPDFRect = m_oControlPoint.Annotation.ThroughTheAAMatrixBounding(oPDFRect);
			RectangleF oNewScreenRect = oView.PDFToScreen(oNewPDFRect);
			oNewScreenRect.Inflate(2, 2);	// To get anti-aliasing 

			return oNewScreenRect;
		}

		/// <summary>
		/// Does nothing outside a PDF tab. When GraphicUtil.CompareWidthOrHeight reports true for
		/// the two unrotated points, it returns without moving the point and leaves the rubber-band
		/// state as it was. Otherwise it moves the point, clears the drag state and repaints the
		/// document.
		/// </summary>
		public override void MouseUpControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
		{
			DocumentView oView = ActiveDocumentView;

			PDFDocumentTab oTab = oView.DocumentTab as PDFDocumentTab;
			if (oTab == null)
			{
				return;
			}

			AnnotationBRXStamp oAnnot = (pControlPoint.Annotation as AnnotationBRXStamp);
			ControlPoint oOppositeControlPoint = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);

			PointF oPt = m_oRedline.Input.GetSnapPointPDF(oView, oView.ScreenToPDF(pScreenPoint));

			m_oFinalBRXStamp = oAnnot;

			if (!SHIFTDown && (pControlPoint.BallType != ControlPoint.TypeEnum.BBOX))
			{
				oPt = GetShiftPoint(oPt, oOppositeControlPoint.PointF);
			}

			if (GraphicUtil.CompareWidthOrHeight(oAnnot.BackThroughTheAAMatrix(oPt), oAnnot.BackThroughTheAAMatrix(oOppositeControlPoint.PointF)))
			{
				return;
			}

			oAnnot.MoveControlPoint(pControlPoint, oPt);

			m_oCachedScreenPoint = PointF.Empty;

			m_oFinalRubberBandRect = RectangleF.Empty;

			m_oRedline.InvalidateView(oTab.Document);
		}

		public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			// Draws only while a drag has produced a rectangle and a control point is active.
			if (m_oFinalRubberBandRect != RectangleF.Empty && m_oControlPoint != null)
			{
				AnnotationBRXStamp a = m_oControlPoint.Annotation as AnnotationBRXStamp;

				if (a != null)
				{
					// Rotate graphics in place around anchor point.
					ControlPoint oAnchor = a.GetOppositeControlPoint(m_oControlPoint);

					float xScale = a.ScaleX;
					float yScale = a.ScaleY;

					//If we are at non horizontal rotation, we need to reverse the scale-calculation factor to account for our swap
					int iPageRotation = a.Page.Rotate % 360;
					// A page rotation of 450 also becomes 90 here, because of the modulo.
					if (iPageRotation == 90 || iPageRotation == 270)
					{ //swap (a,b) to (b,a)
						float temp = xScale;
						xScale = yScale;
						yScale = temp;
					}

					ActiveDocumentView.SetupGraphicsForAnnotationRotation(pGraphics, a, oAnchor, xScale, yScale, true);

					// The pen width is the reciprocal of the annotation's unswapped ScaleX; for
					// example, a ScaleX of 2 gives a width of 0.5.
					float dMaxXY = 1 / a.ScaleX;
					Pen oPen = new Pen(Color.Black, dMaxXY);
					pGraphics.DrawRectangle(oPen, m_oFinalRubberBandRect);
					oPen.Dispose();
				}
			}
		}
		#endregion
	}
}
