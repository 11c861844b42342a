/*
 * Holds polyline points with optional previous and next handles, and snaps a cursor position to
 * nearby points on a page. PolyPointItem marks a handle as absent by placing it exactly on its
 * point, so moves, offsets, transforms and handler calls update all three positions together.
 * SnapData.TrySnap finds the closest candidate separately on the X and Y axes. Candidates come
 * from handle-free extra points and from the page's annotation control points and centers, and can
 * also be measured against a supplied center point. It then combines the winning axes into one
 * point and passes it through SnapToAngle to keep it on the requested drag angle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Graphics;
using DradeZa.Util;
using DradeZa.Measurement.Vector;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa.Annotations
{
	/// <summary>
	/// A vertex plus two handles; a handle counts as present only while it differs from the vertex,
	/// as judged by GraphicUtil.ComparePoints.
	/// </summary>
	public class PolyPointItem : IPolyPointItem
	{
		#region Member Data

		private BBPointF m_oPoint = new BBPointF();
		private BBPointF m_oControlPointPrev = new BBPointF();
		private BBPointF m_oControlPointNext = new BBPointF();

		#endregion

		#region Constructors

		/// <summary>
		/// Both handles start on the vertex, so a new item reports no control points.
		/// </summary>
		public PolyPointItem(BBPointF pPoint)
		{
			m_oPoint = pPoint;
			m_oControlPointPrev = m_oPoint;
			m_oControlPointNext = m_oPoint;
		}

		public PolyPointItem(float pX, float pY)
		{
			m_oPoint = new BBPointF(pX, pY);
			m_oControlPointPrev = m_oPoint;
			m_oControlPointNext = m_oPoint;
		}

		#endregion

		#region Public Properties

		public BBPointF Point
		{
			get { return m_oPoint; }
			// Absent handles are moved with the vertex so they stay absent; handles already pulled
			// away keep their position.
			set
			{
				if (!HasControlPointPrev)
					m_oControlPointPrev = value;
				if (!HasControlPointNext)
					m_oControlPointNext = value;

				m_oPoint = value;
			}
		}

		public BBPointF ControlPointPrev
		{
			get { return m_oControlPointPrev; }
			set	{ m_oControlPointPrev = value;}
		}

		public BBPointF ControlPointNext
		{
			get { return m_oControlPointNext; }
			set	{m_oControlPointNext = value;}
		}

		/// <summary>
		/// Needs both handles present and lying on one line with the vertex, as tested by
		/// GraphicUtil.IsColiniear.
		/// </summary>
		public bool IsSmooth
		{
			get { return HasControlPointPrev && HasControlPointNext && 
						GraphicUtil.IsColiniear(m_oControlPointPrev, m_oPoint, m_oControlPointNext); }
		}

		public bool HasControlPointPrev
		{
			get { return !GraphicUtil.ComparePoints(m_oPoint, m_oControlPointPrev); }
		}

		public bool HasControlPointNext
		{
			get { return !GraphicUtil.ComparePoints(m_oPoint, m_oControlPointNext); }
		}

		public bool HasControlPoints
		{
			get { return HasControlPointPrev || HasControlPointNext; }
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// The next handle always becomes pPoint. For the first vertex the previous handle is
		/// collapsed onto the vertex. Otherwise it is set by GraphicUtil.GetLineIndent from the
		/// vertex, pPoint and the vertex-to-pPoint distance.
		/// </summary>
		public void SetControlPointSmooth(BBPointF pPoint, bool pIsFirst)
		{
			if (pIsFirst)
				m_oControlPointPrev = m_oPoint;
			else
				m_oControlPointPrev = GraphicUtil.GetLineIndent(m_oPoint, pPoint,
					GraphicUtil.LineLength(pPoint, m_oPoint));

			m_oControlPointNext = pPoint;
		}

		public void SetControlPoints(BBPointF pPrev, BBPointF pNext)
		{
			m_oControlPointPrev = pPrev;
			m_oControlPointNext = pNext;
		}

		public void SetControlPoints(float pXPrev, float pYPrev, float pXNext, float pYNext)
		{
			m_oControlPointPrev = new BBPointF(pXPrev, pYPrev);
			m_oControlPointNext = new BBPointF(pXNext, pYNext);
		}

		public void ClearControlPoint()
		{

			// The handles go onto the point, so HasControlPointPrev and HasControlPointNext
			// then report false.
			m_oControlPointPrev = m_oPoint;
			m_oControlPointNext = m_oPoint;
		}

		/// <summary>
		/// The handler is applied to the vertex and both handles, so absent handles stay equal to
		/// the vertex whenever the handler maps equal points to equal results.
		/// </summary>
		public void ProcessPoints(GraphicUtil.PointFHandler pHandler)
		{
			m_oPoint = pHandler(m_oPoint);
			m_oControlPointPrev = pHandler(m_oControlPointPrev);
			m_oControlPointNext = pHandler(m_oControlPointNext);

		}

		public void Offset(float pDeltaX, float pDeltaY)
		{
			m_oPoint = new BBPointF(m_oPoint.X + pDeltaX, m_oPoint.Y + pDeltaY);
			m_oControlPointPrev = new BBPointF(m_oControlPointPrev.X + pDeltaX, m_oControlPointPrev.Y + pDeltaY);
			m_oControlPointNext = new BBPointF(m_oControlPointNext.X + pDeltaX, m_oControlPointNext.Y + pDeltaY);
		}

		/// <summary>
		/// The constructor first collapses the handles onto the vertex, so the initializer must
		/// copy them afterwards to keep the handle state.
		/// </summary>
		public PolyPointItem Clone()
		{
			return new PolyPointItem(m_oPoint) {m_oControlPointPrev = m_oControlPointPrev,m_oControlPointNext = m_oControlPointNext};
		}

        public void Transform(BBMatrix pMatrix)
        {
            m_oPoint = GraphicUtil.TransformPoint(pMatrix, m_oPoint);
            m_oControlPointPrev = GraphicUtil.TransformPoint(pMatrix, m_oControlPointPrev);
            m_oControlPointNext = GraphicUtil.TransformPoint(pMatrix, m_oControlPointNext);

        }
		#endregion
	}

	/// <summary>
	/// Snaps positions on one page. Only SnapEdge survives between TrySnap calls.
	/// </summary>
	public class SnapData
	{
		#region Member Data

		/// <summary>
		/// Changed only by a center-based snap in TrySnap; otherwise it keeps its last value.
		/// </summary>
		public SnapEdgeEnum SnapEdge = SnapEdgeEnum.Left;
		private Page m_oPage;

		#endregion

		#region Constructors

		public SnapData(Page pPage)
		{
			m_oPage = pPage;
		}
		#endregion

		#region Snap methods

		public enum SnapTypeEnum
		{
			Markup,
            Form
		}

		public enum SnapEdgeEnum
		{
			Left,
			Top,
			Right,
			Bottom,
		}



		/// <summary>
		/// Returns false with an empty snap point and null assists when nothing lies within
		/// tolerance. Otherwise it returns the snapped point and the one or two points that caused
		/// it.
		/// </summary>
		public bool TrySnap(SnapTypeEnum pSnapType, PDFVectorDataSnapAngle pSnapAngle, List<PolyPointItem> pExtraPoints, BBPointF pPoint, BBPointF pGridPoint, float pScale,
			out BBPointF pSnapPoint, out List<BBPointF> pSnapAssists, out bool isCenter, BBPointF pCenterPoint=default(BBPointF)) 
		{

			pSnapPoint = BBPointF.Empty;
			pSnapAssists = null;
			isCenter = false;

			// The tolerance is in page units, so it shrinks as the view zooms in; a sensitivity of
			// 8 at scale 2 allows 4 units.
			float diff = APreferences.Keg.SnapSensitivity/pScale;

			BBPointF xAssistPoint = BBPointF.Empty;
			// X and Y candidates are tracked independently, and each keeps only the nearest point
			// found so far on its axis.
			float xSmallestDiff = float.MaxValue;
			BBPointF yAssistPoint = BBPointF.Empty;
			float ySmallestDiff = float.MaxValue;

			#region Snap to extra points

			if (pExtraPoints != null)
			{
				foreach(PolyPointItem item in pExtraPoints)
				{
					// Extra points that carry handles are skipped.
					if (item.HasControlPointNext || item.HasControlPointPrev)
						continue;

					BBPointF point = item.Point;
					float newDiff = Math.Abs(point.X - pPoint.X);
					if (newDiff <= diff && newDiff < xSmallestDiff)
					{
						xAssistPoint = point;
						xSmallestDiff = newDiff;
					}
					newDiff = Math.Abs(point.Y - pPoint.Y);
					if (newDiff <= diff && newDiff < ySmallestDiff)
					{
						yAssistPoint = point;
						ySmallestDiff = newDiff;
					}
				}	
			}

			#endregion

			#region Snap to this page's annot handles
            // Offsets of the matched point from pCenterPoint, used only to choose SnapEdge when a
            // center-based match wins.
            float x = 0f;
            float y = 0f;
            bool xCenter = false;
            bool yCenter = false;

            Annotation o = m_oPage.Annotations.AnnotationsWithRemote.FirstOrDefault();

 			foreach (Annotation oAnnot in m_oPage.Annotations.AnnotationsWithRemote)
				{
					Annotation.ActivationStateEnu oAS = oAnnot.ActivationState;

					bool isValid = false;

					switch (pSnapType)
					{
						case SnapTypeEnum.Markup:
							AnnotationMarkup oMarkup = oAnnot as AnnotationMarkup;
                            isValid = (oMarkup != null && !oMarkup.IsGroupedChild);
							break;
						case SnapTypeEnum.Form:
							isValid = oAnnot is AnnotationWidget;
							break;
					}
					// Filtered annotations take part only while dimmed markup is still drawn, that
					// is when MarkupDimFraction is above zero.
					if (isValid && !(oAnnot.Hidden) && (!oAnnot.Filtered || APreferences.Keg.MarkupDimFraction > 0))
					{
						bool bGroup = false;
						ControlPoint.TypeEnum eBallType = ControlPoint.TypeEnum.Normal;
						// A grouped parent offers its group scale handles; any other annotation
						// offers its normal, ungrouped handles.
						if (oAnnot.IsGroupedParent)
						{
							bGroup = true;
							eBallType = ControlPoint.TypeEnum.Scale;
						}
						foreach (ControlPoint oBall in oAnnot.ControlPoints)
						{
							if (oBall.BallType == eBallType && oBall.Group == bGroup)
							{
								BBPointF point = oBall.PointF;
								float newDiff = Math.Abs(point.X - pPoint.X);
								if (newDiff <= diff && newDiff < xSmallestDiff)
								{
									xAssistPoint = point;
									xSmallestDiff = newDiff;
									// A cursor-based match replaces any earlier center-based match
									// on this axis, so its center flag and offset are cleared.
									xCenter = false;
									y = 0f;
								}
								newDiff = Math.Abs(point.Y - pPoint.Y);
								if (newDiff <= diff && newDiff < ySmallestDiff)
								{
									yAssistPoint = point;
									ySmallestDiff = newDiff;
									yCenter = false;
									x = 0f;
								}
							}
						}
						
						// Markup annotations also offer their center point, found with
						// Annotation.FindCenterPoint, as a candidate.
						if (pSnapType == SnapTypeEnum.Markup && Annotation.FindCenterPoint(oAnnot) != BBPointF.Empty)
						{
							BBPointF point = Annotation.FindCenterPoint(oAnnot);
							float newDiff = Math.Abs(point.X - pPoint.X);
							if (newDiff <= diff && newDiff < xSmallestDiff)
							{
								xAssistPoint = point;
								xSmallestDiff = newDiff;
								xCenter = false;
								y = 0f;
							}
							newDiff = Math.Abs(point.Y - pPoint.Y);
							if (newDiff <= diff && newDiff < ySmallestDiff)
							{
								yAssistPoint = point;
								ySmallestDiff = newDiff;
								yCenter = false;
								x = 0f;
							}
						}
						// The same handles and centers are also measured against pCenterPoint.
						// These tests share the smallest-difference values with the cursor tests,
						// so whichever is closer wins each axis.
						if (!pCenterPoint.IsEmpty)
						{
							foreach (ControlPoint oBall in oAnnot.ControlPoints)
							{
								if (oBall.BallType == eBallType && oBall.Group == bGroup)
								{
									BBPointF point = oBall.PointF;
									float newDiff = Math.Abs(point.X - pCenterPoint.X);
									if (newDiff <= diff && newDiff < xSmallestDiff)
									{
                                        // An X alignment records the vertical offset, which later
                                        // decides between Top and Bottom.
                                        y = point.Y - pCenterPoint.Y;
										xAssistPoint = point;
										xSmallestDiff = newDiff;
										xCenter = true;
									}
									newDiff = Math.Abs(point.Y - pCenterPoint.Y);
									if (newDiff <= diff && newDiff < ySmallestDiff)
									{
                                        x = point.X - pCenterPoint.X;
										yAssistPoint = point;
										ySmallestDiff = newDiff;
										yCenter = true;
									}
								}
							}
							if (pSnapType == SnapTypeEnum.Markup && Annotation.FindCenterPoint(oAnnot) != BBPointF.Empty)
							{
								BBPointF point = Annotation.FindCenterPoint(oAnnot);
								float newDiff = Math.Abs(point.X - pCenterPoint.X);
								if (newDiff <= diff && newDiff < xSmallestDiff)
								{
                                    y = point.Y - pCenterPoint.Y;
									xAssistPoint = point;
									xSmallestDiff = newDiff;
									xCenter = true;
								}
								newDiff = Math.Abs(point.Y - pCenterPoint.Y);
								if (newDiff <= diff && newDiff < ySmallestDiff)
								{
                                    x = point.X - pCenterPoint.X;
									yAssistPoint = point;
									ySmallestDiff = newDiff;
									yCenter = true;
								}
							}
						}
					}
				}
				#endregion

                // Set when either axis' winning match came from the center test, even if the other
                // axis matched the cursor.
                isCenter = xCenter || yCenter;
                if (isCenter)
                {
                    // A horizontal offset, when nonzero, overrides the vertical choice. An offset
                    // of (5, -3) gives Right; with both offsets zero SnapEdge keeps its previous
                    // value.
                    if (y > 0)
                    {
                        SnapEdge = SnapEdgeEnum.Top;
                    }
                    else if (y < 0)
                    {
                        SnapEdge = SnapEdgeEnum.Bottom;
                    }
                    if (x > 0)
                    {
                        SnapEdge = SnapEdgeEnum.Right;
                    }
                    else if (x < 0)
                    {
                        SnapEdge = SnapEdgeEnum.Left;
                    }
                    // Angle snapping then runs from the supplied center rather than from the
                    // cursor.
                    pPoint = pCenterPoint;
                }
			if (xSmallestDiff <= diff)
			{
				if (ySmallestDiff <= diff)
				{
					// With both axes matched, the candidate takes X from one assist point and Y
					// from the other, for example (100, 40) from assists (100, 7) and (12, 40).
					pSnapPoint = new BBPointF(xAssistPoint.X, yAssistPoint.Y);

					BBPointF xSnap = SnapToAngle(pSnapAngle, pPoint, pSnapPoint, xAssistPoint, true);
					BBPointF ySnap = SnapToAngle(pSnapAngle, pPoint, pSnapPoint, yAssistPoint, false);

					// When both angle projections land on the same point, it satisfies both
					// alignments and both assists are reported.
					if (GraphicUtil.ComparePoints(xSnap, ySnap))
					{
						pSnapPoint = xSnap;
						pSnapAssists = new List<BBPointF>() { xAssistPoint, yAssistPoint };
					}
					else
					{
						// Otherwise the projection closer to the combined candidate wins, and only
						// its assist is reported.
						float xDist = GraphicUtil.LineLength(pSnapPoint, xSnap);
						float yDist = GraphicUtil.LineLength(pSnapPoint, ySnap);

						if (xDist < yDist)
						{
							pSnapPoint = xSnap;
							pSnapAssists = new List<BBPointF>() { xAssistPoint };
						}
						else
						{
							pSnapPoint = ySnap;
							pSnapAssists = new List<BBPointF>() { yAssistPoint };
						}
					}
					return true;
				}
				else
				{
					// With only X matched, the grid point supplies the Y coordinate.
					pSnapPoint = SnapToAngle(pSnapAngle, pPoint,
						new BBPointF(xAssistPoint.X, pGridPoint.Y), xAssistPoint, true);
					pSnapAssists = new List<BBPointF>() { xAssistPoint };
					return true;
				}
			}
			else if (ySmallestDiff <= diff)
			{
				// With only Y matched, the grid point supplies the X coordinate.
				pSnapPoint = SnapToAngle(pSnapAngle, pPoint,
					new BBPointF(pGridPoint.X, yAssistPoint.Y), yAssistPoint, false);
				pSnapAssists = new List<BBPointF>() { yAssistPoint };
				return true;
			}
			return false;
		}


		/// <summary>
		/// Moves pSnapPoint along the drag angle so it stays on the line through the assist point.
		/// With pVertical that line is vertical, otherwise horizontal.
		/// </summary>
		private BBPointF SnapToAngle(PDFVectorDataSnapAngle pSnapAngle, BBPointF pPoint, BBPointF pSnapPoint, BBPointF pAssistPoint, bool pVertical)
		{

			// No angle constraint, so the candidate is returned unchanged.
			if (pSnapAngle == PDFVectorDataSnapAngle.Degree0)
				return pSnapPoint;

			// A second point 10 units away defines the alignment line through the assist point;
			// only its direction matters.
			BBPointF p3 = pVertical ? new BBPointF(pAssistPoint.X,pAssistPoint.Y + 10) : new BBPointF(pAssistPoint.X + 10, pAssistPoint.Y);
			BBPointF p4;

			BBPointF p2 = BBPointF.Empty;

			// Sets the drag direction through pPoint: vertical for 90, diagonal for 45 and minus
			// 45, horizontal for any other value.
			switch (pSnapAngle)
			{
				case PDFVectorDataSnapAngle.Degree0:
					break;
				case PDFVectorDataSnapAngle.Degree90:
					p2 = new BBPointF(pPoint.X, pPoint.Y + 10);
					break;
				case PDFVectorDataSnapAngle.Degree45:
					p2 = new BBPointF(pPoint.X + 10, pPoint.Y + 10);
					break;
				case PDFVectorDataSnapAngle.DegreeMinus45:
					p2 = new BBPointF(pPoint.X - 10, pPoint.Y + 10);
					break;
				default:
					p2 = new BBPointF(pPoint.X + 10, pPoint.Y);
					break;
			}

			// For example, from (50, 50) at 45 degrees against a vertical line at X 100 the lines
			// meet at (100, 100). When LinesCross reports no crossing, the candidate is kept.
			if (GraphicUtil.LinesCross(pPoint, p2, pAssistPoint, p3, false, out p4))
			{
				return p4;
			}
			return pSnapPoint;
		}
		#endregion
	}
	
}
