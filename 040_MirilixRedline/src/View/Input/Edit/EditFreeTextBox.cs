/*
 * Edits free-text annotations with the mouse on top of EditMarkup, adding live previews for moving
 * callout boxes and for dragging their resize, start and knee handles. MouseDownLeft records the
 * pressed free text; MouseMoveLeft invalidates the screen area the moved callout covers, Paint
 * draws the outline preview from the inherited start and end points, and MouseUpLeft applies the
 * snapped move inside an undo step. Handle drags split the work the same way:
 * MouseMoveControlPoint stores the preview box and callout line points in the m_oLast fields and
 * invalidates them, PaintControlPoint draws them, and MouseUpControlPoint commits the new point.
 * Reset clears all preview state, and cases other than a single selected callout go to the base
 * class.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using Mirilix.Redline.View.DocumentTab;
using DradeZa.ManagedObjects;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.Properties;
using DradeZa.Util;

namespace Mirilix.Redline.View.Input.Edit
{
	public class EditFreeTextBox : EditMarkup
	{
		/// <summary>
		/// Screen-space preview of the box being resized or of the current box; RectangleF.Empty
		/// means no box preview yet, which PaintControlPoint checks before drawing it.
		/// </summary>
		private RectangleF m_oLastRectangleBox;
		/// <summary>
		/// Screen-space points of the previewed callout line, kept in the frame
		/// BackThroughTheAAMatrix maps to: the start is the callout start handle and the end is the
		/// knee. PointF.Empty marks an unset point, which turns the preview into a two-point line
		/// or no line.
		/// </summary>
		private PointF m_oLastStartPointLine;
		private PointF m_oLastEndPointLine;
		/// <summary>
		/// Free text under the last left press, or null when the press hit something else; with
		/// null, MouseMoveLeft does nothing and Paint draws nothing.
		/// </summary>
		private AnnotationFreeText m_oJustSelectedAnnotation;
		/// <summary>
		/// Set by any left-button move and cleared only by Reset, so Paint draws the move outline
		/// only after the mouse has actually moved.
		/// </summary>
		private bool m_bDidMove = false;

		public EditFreeTextBox(Redline pRedline) :
			base(pRedline)
		{
			m_oLastRectangleBox = new RectangleF();
			m_oLastStartPointLine = new PointF();
			m_oLastEndPointLine = new PointF();
		}

		public override void Reset()
		{
			// Preview state is cleared before the base reset so the next gesture starts from Empty
			// markers.
			m_oJustSelectedAnnotation = null;

			m_oLastRectangleBox = new RectangleF();
			m_oLastStartPointLine = new PointF();
			m_oLastEndPointLine = new PointF();
			m_bDidMove = false;
			base.Reset();
		}

		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// The cast yields null for any annotation that is not a free text.
			m_oJustSelectedAnnotation = pAnnotation as AnnotationFreeText;
			base.MouseDownLeft(e, pAnnotation);
		}

		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			m_bDidMove = true;

			// Only a free text pressed in MouseDownLeft is handled; a single selected callout gets
			// the custom preview below, and other free texts use the base move.
			if (m_oJustSelectedAnnotation != null)
			{
				// Callout freetext moving.
				if (m_oJustSelectedAnnotation.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout &&
						m_oActiveAnnotations.Count == 1)
				{
					// A grabbed handle means a handle drag; the base class's stored offsets are
					// added so the handle keeps its distance from the cursor instead of jumping to
					// it.
					if (m_oControlPoint != null)
					{
						EndPoint = e.Location;
						this.MouseMoveControlPointHandler(m_oControlPoint, new Point((int)(e.Location.X + m_fControlPointOffsetX), (int)(e.Location.Y + m_fControlPointOffsetY)));
					}
					else
					{
						// Moving
						#region Calculate repaint rect

						ControlPoint[] l_aControlPoints = m_oJustSelectedAnnotation.ControlPoints.ToArray();

						// Bounds start at the extreme float values so that the first point
						// replaces them.
						float l_fMinX = Single.MaxValue;
						float l_fMinY = Single.MaxValue;
						float l_fMaxX = Single.MinValue;
						float l_fMaxY = Single.MinValue;

						PointF l_oStart = this.StartPoint;
						PointF l_oEnd = this.EndPoint;

						DocumentView l_oDocView = this.ActiveDocumentView;
						// First pass covers the callout where the previous move drew it, shifted
						// by the old drag delta, so the stale preview is erased. Example:
						// StartPoint (100,100) and EndPoint (130,90) move every point by
						// (+30,-10).
						for (int i = 0; i < l_aControlPoints.Length; i++)
						{
							ControlPoint l_oCurrentControlPoint = l_aControlPoints[i];

							PointF l_oNewPointPDF = l_oDocView.PDFToScreen(l_oCurrentControlPoint.PointF);

							// Adjust visually, so that it can be redrawn.
							if (l_oCurrentControlPoint != m_oJustSelectedAnnotation.ControlPointCalloutStart)
							{
								// The callout start stays anchored to its target and does not move
								// with the box, so it keeps its stored position.
								l_oNewPointPDF.X -= l_oStart.X - l_oEnd.X;
								l_oNewPointPDF.Y -= l_oStart.Y - l_oEnd.Y;
							}

							if (l_oNewPointPDF.X < l_fMinX)
								l_fMinX = l_oNewPointPDF.X;
							if (l_oNewPointPDF.Y < l_fMinY)
								l_fMinY = l_oNewPointPDF.Y;
							if (l_oNewPointPDF.X > l_fMaxX)
								l_fMaxX = l_oNewPointPDF.X;
							if (l_oNewPointPDF.Y > l_fMaxY)
								l_fMaxY = l_oNewPointPDF.Y;
						}

						// Now we need to adjust the position with a snap, so it can be repainted correctly.
						PointF l_oNewMouseLocation = e.Location;

						PointF l_oDefaultPositionScreen = l_oDocView.PDFToScreen(m_oJustSelectedAnnotation.ControlPointDefaultAnchor.PointF);

						// The mouse is offset by the distance between press point and default
						// anchor, so the anchor itself is snapped, then the offset is added back.
						// Example: press (120,80) and anchor (100,70) give offset (20,10); mouse
						// (205,143) becomes (185,133), snaps to (180,130) and returns as
						// (200,140).
						float l_fDiffX = l_oStart.X - l_oDefaultPositionScreen.X;
						float l_fDiffY = l_oStart.Y - l_oDefaultPositionScreen.Y;

						l_oNewMouseLocation.X = l_oNewMouseLocation.X - l_fDiffX;
						l_oNewMouseLocation.Y = l_oNewMouseLocation.Y - l_fDiffY;

						l_oNewMouseLocation = m_oRedline.PointSnapper.GetSnapPointScreen(l_oDocView, l_oNewMouseLocation);

						l_oNewMouseLocation.X = l_oNewMouseLocation.X + l_fDiffX;
						l_oNewMouseLocation.Y = l_oNewMouseLocation.Y + l_fDiffY;

						// Set the new end point. Notice that we have to add the difference, which we had when selecting the annot (pinch)
						this.EndPoint = l_oNewMouseLocation;

						// Second pass adds the new position, so the invalidated area covers both
						// the old and the new preview.
						for (int i = 0; i < l_aControlPoints.Length; i++)
						{
							ControlPoint l_oCurrentControlPoint = l_aControlPoints[i];

							PointF l_oNewPointPDF = l_oDocView.PDFToScreen(l_oCurrentControlPoint.PointF);

							// Adjust visually, so that it can be redrawn.
							if (l_oCurrentControlPoint != m_oJustSelectedAnnotation.ControlPointCalloutStart)
							{
								l_oNewPointPDF.X -= l_oStart.X - l_oNewMouseLocation.X;
								l_oNewPointPDF.Y -= l_oStart.Y - l_oNewMouseLocation.Y;
							}

							if (l_oNewPointPDF.X < l_fMinX)
								l_fMinX = l_oNewPointPDF.X;
							if (l_oNewPointPDF.Y < l_fMinY)
								l_fMinY = l_oNewPointPDF.Y;
							if (l_oNewPointPDF.X > l_fMaxX)
								l_fMaxX = l_oNewPointPDF.X;
							if (l_oNewPointPDF.Y > l_fMaxY)
								l_fMaxY = l_oNewPointPDF.Y;
						}

						// A 5-pixel margin on every side keeps the outline strokes and line ends
						// inside the repainted area.
						Region l_oInvalidate = new Region(new RectangleF(l_fMinX - 5, l_fMinY - 5, l_fMaxX - l_fMinX + 10, l_fMaxY - l_fMinY + 10));

						l_oDocView.Invalidate(l_oInvalidate);
						l_oInvalidate.Dispose();
						#endregion
					}
				}
				else
				{
					base.MouseMoveLeft(e, pAnnotation);
				}
			}

		}

		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			PDFDocumentTab l_oPDFTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;

			if (l_oPDFTab == null)
				return;

			// Callout freetext moving.
			AnnotationFreeText l_oAnnotationFreeText = m_oJustSelectedAnnotation;
			// Cleared before any branch runs, so Paint stops drawing the move preview however this
			// release is handled.
			m_oJustSelectedAnnotation = null;

			DocumentView l_oDocView = this.ActiveDocumentView;
			// Only a plain move of a single callout is committed here: no grabbed handle and
			// m_bItemCopied unset. Everything else goes to the base class.
			if (m_oControlPoint == null &&
				l_oAnnotationFreeText != null &&
				l_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout &&
				m_oActiveAnnotations.Count == 1 &&
				!m_bItemCopied)
			{
				l_oAnnotationFreeText.Moving = false;

				this.EndPoint = e.Location;

				PointF l_oStart = this.StartPoint;
				PointF l_oEnd = this.EndPoint;

				string l_strRedlineMoveDescribeText = Resources.MoveUndoDescription() + " " + l_oAnnotationFreeText.DisplayText;

				// A release at the press point, within PDFUtil.CompareFloat tolerance, skips both
				// the move and its undo step.
				if (!PDFUtil.CompareFloat(l_oStart.X - l_oEnd.X, 0) ||
					!PDFUtil.CompareFloat(l_oStart.Y - l_oEnd.Y, 0))
				{
					try
					{
						m_oActiveAnnotations = null;

						// The move is wrapped in an undo step; the finally block ends it even when
						// the move throws.
						m_oRedline.UndoRedo.Begin(
							l_oPDFTab.Document,
							l_strRedlineMoveDescribeText,
							l_oPDFTab.TabInfo.PageNumbesAsBoolean);

						// Points are taken back through the annotation's matrix, so offsets and
						// snapping work in that frame rather than in raw page space.
						PointF l_oDefaultAnchor = l_oAnnotationFreeText.BackThroughTheAAMatrix(l_oAnnotationFreeText.ControlPointDefaultAnchor.PointF);
						PointF l_oMouseDownPoint = l_oAnnotationFreeText.BackThroughTheAAMatrix(m_oStartPointPDF);
						PointF l_oMouseUpPoint = l_oAnnotationFreeText.BackThroughTheAAMatrix(m_oEndPointPDF);

						// As in MouseMoveLeft, the anchor is snapped rather than the mouse.
						// Example: press (120,80) and anchor (100,70) give offset (20,10); release
						// (185,143) minus the offset is (165,133), which snaps to (160,130). The
						// pinch adjust is then 120-(160+20) = -60 and 80-(130+10) = -60.
						float l_fOriginalOffsetX = l_oMouseDownPoint.X - l_oDefaultAnchor.X;
						float l_fOriginalOffsetY = l_oMouseDownPoint.Y - l_oDefaultAnchor.Y;

						l_oMouseUpPoint.X -= l_fOriginalOffsetX;
						l_oMouseUpPoint.Y -= l_fOriginalOffsetY;

						//Snap to content or snap to grid
						l_oMouseUpPoint = this.m_oRedline.PointSnapper.GetSnapPointPDF(l_oDocView, l_oMouseUpPoint);

						//Adjust the pinch to cancel out misalignment from the original pinch
						float l_fPinchAdjustX = l_oMouseDownPoint.X - (l_oMouseUpPoint.X + l_fOriginalOffsetX);
						float l_fPinchAdjustY = l_oMouseDownPoint.Y - (l_oMouseUpPoint.Y + l_fOriginalOffsetY);

						RectangleF l_oRectFPDF = l_oAnnotationFreeText.RectangleF;

						// Subtracting the pinch adjust moves the box by exactly the snapped
						// displacement, +60 on each axis in the example above.
						PointF l_oNewPoint = new PointF(l_oRectFPDF.X - l_fPinchAdjustX, l_oRectFPDF.Y - l_fPinchAdjustY);

						l_oAnnotationFreeText.MoveTo(l_oNewPoint, false, true);
					}
					finally
					{
						m_oRedline.UndoRedo.End(l_oPDFTab.Document);
						m_oActiveAnnotations = null;
					}
				}

				// This also runs when no move took place, so a click on a callout still ends in
				// PanZoom mode with the default cursor.
				m_oRedline.UpdateRenderPage(l_oPDFTab.Document);

				// Set the cursor back to the arrow
				m_oRedline.ARXSession.Cursor = this.DefaultCursor;

				// Select the new cursor
				m_oRedline.CurrentInteractionMode = InteractionModeEnu.PanZoom;
			}
			else
			{
				base.MouseUpLeft(e, pAnnotation);
			}
		}

		public override void MouseMoveControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
		{
			#region Calculate repaint rect
			DocumentView l_oDocView = ActiveDocumentView;
			if (IsResizeControlPoint(pControlPoint))
			{
				// The region of the old preview box is captured before m_oLastRectangleBox changes
				// and is then united with the new box, so shrinking also erases the previous
				// outline.
				Region l_oRegionInvalidate = new Region(GetControlPointScreenRectangle(pControlPoint));

				AnnotationFreeText l_oAnnotationFreeText = pControlPoint.Annotation as AnnotationFreeText;

				PointF l_oSnapPoint = m_oRedline.PointSnapper.GetSnapPointPDF(l_oDocView, l_oDocView.ScreenToPDF(pScreenPoint));
				// The snapped PDF point gives the new box through CalculateNewRectangle; the
				// result is kept in screen units for painting.
				m_oLastRectangleBox = l_oDocView.PDFToScreen(l_oAnnotationFreeText.CalculateNewRectangle(pControlPoint, l_oSnapPoint));

				l_oRegionInvalidate.Union(GetControlPointScreenRectangle(pControlPoint));

				l_oDocView.Invalidate(l_oRegionInvalidate);
			}
			else
			{
				// Move Callout
				AnnotationFreeText l_oAnnot = pControlPoint.Annotation as AnnotationFreeText;
				// The region of the previous callout preview is built before the m_oLast points
				// change, so the old line is erased as well.
				Region l_oOldCalloutLineRegion = null;
				PointF l_oScreenPointCallOutLine = l_oDocView.PDFToScreen(
					l_oAnnot.BackThroughTheAAMatrix(l_oAnnot.Callout[1]));
				// A set end point means a three-point line (start, knee, callout point); otherwise
				// only the start segment exists.
				if (m_oLastEndPointLine != PointF.Empty)
					l_oOldCalloutLineRegion = GetPolyRegion(
						l_oAnnot,
						m_oLastStartPointLine,
						m_oLastEndPointLine,
						l_oScreenPointCallOutLine);
				else if (m_oLastStartPointLine != PointF.Empty)
					l_oOldCalloutLineRegion = GetPolyRegion(
						l_oAnnot,
						m_oLastStartPointLine,
						l_oScreenPointCallOutLine);

				// The box does not move while a callout handle is dragged, but its current
				// position is needed to centre the line.
				m_oLastRectangleBox = l_oDocView.PDFToScreen(l_oAnnot.RectangleF);

				if (pControlPoint == l_oAnnot.ControlPointCalloutStart)
				{
					// First Determine Point
					if (l_oAnnot.ControlPointCalloutKnee != null)
					{
						// With a knee, the knee stays fixed and the start follows the snapped
						// mouse; with Shift held, GetShiftPoint constrains the start relative to
						// the knee in the back-mapped frame before converting back to screen.
						m_oLastEndPointLine = l_oDocView.PDFToScreen(l_oAnnot.BackThroughTheAAMatrix(l_oAnnot.ControlPointCalloutKnee.PointF));
						pScreenPoint = m_oRedline.PointSnapper.GetSnapPointScreen(l_oDocView, pScreenPoint);

						pScreenPoint = l_oDocView.ScreenToPDF(pScreenPoint);
						pScreenPoint = l_oAnnot.BackThroughTheAAMatrix(pScreenPoint);

						// Now Snap
						if (this.SHIFTDown)
						{
							pScreenPoint = this.GetShiftPoint(pScreenPoint, l_oAnnot.BackThroughTheAAMatrix(l_oAnnot.ControlPointCalloutKnee.PointF));
						}

						pScreenPoint = l_oDocView.PDFToScreen(pScreenPoint);

						m_oLastStartPointLine = pScreenPoint;
					}
					else
					{
						// Without a knee, the start takes only the mouse's X, and its Y is pinned
						// to the vertical middle of the box.
						m_oLastEndPointLine = PointF.Empty;
						pScreenPoint = l_oDocView.ScreenToPDF(pScreenPoint);
						pScreenPoint = l_oAnnot.BackThroughTheAAMatrix(pScreenPoint);
						pScreenPoint = l_oDocView.PDFToScreen(pScreenPoint);

						m_oLastStartPointLine = new PointF(pScreenPoint.X, m_oLastRectangleBox.Y + m_oLastRectangleBox.Height / 2);
					}
				}
				else if (pControlPoint == l_oAnnot.ControlPointCalloutKnee)
				{
					// First Determine Point
					pScreenPoint = l_oDocView.ScreenToPDF(pScreenPoint);
					PointF l_oPointPDF = l_oAnnot.BackThroughTheAAMatrix(pScreenPoint);

					RectangleF l_oCurrentRectPDF = l_oAnnot.RectangleF;

					// The knee is pinned to the box's centre line: the horizontal centre for pages
					// rotated 90 or 270, otherwise the vertical centre, with the other coordinate
					// taken from the mouse. Example: rotation 450 reduces to 90, and a box at X
					// 100 with width 40 puts the knee at X 120.
					switch (l_oAnnot.Page.Rotate % 360)
					{
						case 90:
						case 270:
							m_oLastEndPointLine = l_oDocView.PDFToScreen(new PointF(l_oCurrentRectPDF.X + l_oCurrentRectPDF.Width / 2, l_oPointPDF.Y));
							break;
						default:
							m_oLastEndPointLine = l_oDocView.PDFToScreen(new PointF(l_oPointPDF.X, l_oCurrentRectPDF.Y + l_oCurrentRectPDF.Height / 2));
							break;
					}

					m_oLastStartPointLine = l_oDocView.PDFToScreen(l_oAnnot.BackThroughTheAAMatrix(l_oAnnot.ControlPointCalloutStart.PointF));

				}

				Region l_oCalloutLineRegion = null;
				if (m_oLastEndPointLine != PointF.Empty)
					l_oCalloutLineRegion = GetPolyRegion(
						l_oAnnot,
						m_oLastStartPointLine,
						m_oLastEndPointLine,
						l_oScreenPointCallOutLine);
				else if (m_oLastStartPointLine != PointF.Empty)
					l_oCalloutLineRegion = GetPolyRegion(
						l_oAnnot,
						m_oLastStartPointLine,
						l_oScreenPointCallOutLine);

				if (l_oOldCalloutLineRegion != null)
					l_oCalloutLineRegion.Union(l_oOldCalloutLineRegion);

				l_oDocView.Invalidate(l_oCalloutLineRegion);

			}
			#endregion
		}

		/// <summary>
		/// Returns the bounding rectangle of the given screen points, padded by one pixel, for
		/// invalidating the callout preview. Each point goes from screen to PDF, forward through
		/// ThroughTheAAMatrix and back to screen, because the m_oLast points are held in the
		/// back-mapped frame.
		/// </summary>
		private Region GetPolyRegion(AnnotationFreeText pAnnot, params PointF[] pPoints)
		{
			float l_fMinX = Single.MaxValue;
			float l_fMinY = Single.MaxValue;
			float l_fMaxX = Single.MinValue;
			float l_fMaxY = Single.MinValue;

			DocumentView l_oDocView = this.ActiveDocumentView;

			foreach (PointF l_oPoint in pPoints)
			{
				PointF l_oPointScreen = l_oDocView.ScreenToPDF(l_oPoint);
				l_oPointScreen = pAnnot.ThroughTheAAMatrix(l_oPointScreen);
				l_oPointScreen = l_oDocView.PDFToScreen(l_oPointScreen);

				if (l_oPointScreen.X < l_fMinX)
				{
					l_fMinX = l_oPointScreen.X - 1;
				}
				if (l_oPointScreen.Y < l_fMinY)
				{
					l_fMinY = l_oPointScreen.Y - 1;
				}
				if (l_oPointScreen.X > l_fMaxX)
				{
					l_fMaxX = l_oPointScreen.X + 1;
				}
				if (l_oPointScreen.Y > l_fMaxY)
				{
					l_fMaxY = l_oPointScreen.Y + 1;
				}
			}

			Region l_oRegionInvalidate = new Region(new RectangleF(l_fMinX, l_fMinY,
									l_fMaxX - l_fMinX, l_fMaxY - l_fMinY));
			return l_oRegionInvalidate;
		}

		/// <summary>
		/// The eight corner and edge handles count as resize handles; callers treat any other
		/// handle, such as the callout start or knee, as a callout handle.
		/// </summary>
		private bool IsResizeControlPoint(ControlPoint pControlPoint)
		{
			Annotation l_oAnnotation = pControlPoint.Annotation;
			return
				   pControlPoint == l_oAnnotation.ControlPointLowerLeft ||
				   pControlPoint == l_oAnnotation.ControlPointLowerRight ||
				   pControlPoint == l_oAnnotation.ControlPointUpperLeft ||
				   pControlPoint == l_oAnnotation.ControlPointUpperRight ||
				   pControlPoint == l_oAnnotation.ControlPointStretchLeft ||
				   pControlPoint == l_oAnnotation.ControlPointStretchRight ||
				   pControlPoint == l_oAnnotation.ControlPointStretchTop ||
				   pControlPoint == l_oAnnotation.ControlPointStretchBottom;
		}

		/// <summary>
		/// The preview box goes from screen to PDF, through ThroughTheAAMatrixBounding to its
		/// bounding box, and back to screen. It is then grown by 2 pixels on each side to cover the
		/// outline stroke.
		/// </summary>
		private RectangleF GetControlPointScreenRectangle(ControlPoint pControlPoint)
		{
			DocumentView docView = ActiveDocumentView;
			RectangleF l_oRectF = docView.ScreenToPDF(m_oLastRectangleBox);
			RectangleF l_oRectFThroughMatran = pControlPoint.Annotation.ThroughTheAAMatrixBounding(l_oRectF);
			RectangleF screenRect = docView.PDFToScreen(l_oRectFThroughMatran);
			screenRect.Inflate(2, 2);
			return screenRect;
		}

		public override void MouseUpControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
		{
			DocumentView docView = ActiveDocumentView;
			PDFDocumentTab l_oPDFTab= docView.DocumentTab as PDFDocumentTab;

			if (l_oPDFTab == null)
				return;

			AnnotationFreeText l_oAnnotation = pControlPoint.Annotation as AnnotationFreeText;
			PointF l_oNewPoint = PointF.Empty;

			if (IsResizeControlPoint(pControlPoint))
			{
				l_oNewPoint = m_oRedline.PointSnapper.GetSnapPointPDF(docView, docView.ScreenToPDF(pScreenPoint));

				// Avoid making annotation with 0 width, which would cause it to disappear.
				ControlPoint l_oOpposite = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint);
				// When the snapped point would give zero width or height against the opposite
				// handle, the release is ignored and the annotation keeps its size.
				if (GraphicUtil.CompareWidthOrHeight(l_oNewPoint, l_oOpposite.PointF))
					return;
			}
			else
			{
				// Move Callout
				m_oLastRectangleBox = docView.PDFToScreen(l_oAnnotation.RectangleF);

				if (pControlPoint == l_oAnnotation.ControlPointCalloutStart)
				{
					// First Determine Point
					pScreenPoint = docView.ScreenToPDF(pScreenPoint);

					// Mirrors MouseMoveControlPoint, so the committed start matches the preview:
					// the snapped point, optionally Shift-constrained against the knee, or the
					// mouse X on the box's middle line.
					if (l_oAnnotation.ControlPointCalloutKnee != null)
					{
						pScreenPoint = m_oRedline.PointSnapper.GetSnapPointPDF(docView, pScreenPoint);
						l_oNewPoint = l_oAnnotation.BackThroughTheAAMatrix(pScreenPoint);

						if (this.SHIFTDown)
						{
							l_oNewPoint = this.GetShiftPoint(l_oNewPoint, l_oAnnotation.BackThroughTheAAMatrix(l_oAnnotation.ControlPointCalloutKnee.PointF));
						}
					}
					else
					{
						pScreenPoint = l_oAnnotation.BackThroughTheAAMatrix(pScreenPoint);
						pScreenPoint = docView.PDFToScreen(pScreenPoint);

						l_oNewPoint = docView.ScreenToPDF(new PointF(pScreenPoint.X, m_oLastRectangleBox.Y + m_oLastRectangleBox.Height / 2));
					}
				}
				else if (pControlPoint == l_oAnnotation.ControlPointCalloutKnee)
				{
					// First Determine Point
					pScreenPoint = docView.ScreenToPDF(pScreenPoint);
					// The point makes a round trip through screen space before its PDF value is
					// read, so it is in the same back-mapped frame as the knee preview.
					pScreenPoint = l_oAnnotation.BackThroughTheAAMatrix(pScreenPoint);
					pScreenPoint = docView.PDFToScreen(pScreenPoint);

					PointF l_oPointPDF = docView.ScreenToPDF(pScreenPoint);

					RectangleF l_oCurrentRectPDF = l_oAnnotation.RectangleF;
					switch (l_oAnnotation.Page.Rotate % 360)
					{
						case 90:
						case 270:
							l_oNewPoint = new PointF(l_oCurrentRectPDF.X + l_oCurrentRectPDF.Width / 2, l_oPointPDF.Y);
							break;
						default:
							l_oNewPoint = new PointF(l_oPointPDF.X, l_oCurrentRectPDF.Y + l_oCurrentRectPDF.Height / 2);
							break;
					}
				}
				// Callout points were computed in the back-mapped frame, so they are mapped
				// forward before being stored; resize points skip this and are stored as snapped.
				l_oNewPoint = l_oAnnotation.ThroughTheAAMatrix(l_oNewPoint);
			}

			l_oAnnotation.MoveControlPoint(pControlPoint, l_oNewPoint);

			// The page is re-rendered so the committed change replaces the preview.
			m_oRedline.UpdateRenderPage(l_oPDFTab.Document);
		}

		/// <summary>
		/// Paints the control point.
		/// </summary>
		/// <param name="pGraphics">The p graphics.</param>
		/// <param name="pControlPoint">The p control point.</param>
		public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			AnnotationFreeText l_oAnnotationFreeText = pControlPoint.Annotation as AnnotationFreeText;
			if (null != l_oAnnotationFreeText)
			{
				DocumentView docView = ActiveDocumentView;

				ControlPoint l_oOppositeControlPoint = null;
				// The same eight handles that IsResizeControlPoint checks.
				bool l_bResizeControlPoint =
					pControlPoint == l_oAnnotationFreeText.ControlPointLowerLeft ||
					pControlPoint == l_oAnnotationFreeText.ControlPointLowerRight ||
					pControlPoint == l_oAnnotationFreeText.ControlPointUpperLeft ||
					pControlPoint == l_oAnnotationFreeText.ControlPointUpperRight ||
					pControlPoint == l_oAnnotationFreeText.ControlPointStretchLeft ||
					pControlPoint == l_oAnnotationFreeText.ControlPointStretchRight ||
					pControlPoint == l_oAnnotationFreeText.ControlPointStretchTop ||
					pControlPoint == l_oAnnotationFreeText.ControlPointStretchBottom;

				// The reference handle for rotation setup is the opposite corner for a resize, the
				// knee for the start handle, and the start handle for the knee.
				if (l_bResizeControlPoint)
				{
					// Resizing freetext box
					l_oOppositeControlPoint = l_oAnnotationFreeText.GetOppositeControlPoint(pControlPoint);
				}
				else if (pControlPoint == l_oAnnotationFreeText.ControlPointCalloutStart)
				{
					// Moving callout line
					l_oOppositeControlPoint = l_oAnnotationFreeText.ControlPointCalloutKnee;
				}
				else
				{
					// Moving callout knee
					l_oOppositeControlPoint = l_oAnnotationFreeText.ControlPointCalloutStart;
				}

				docView.SetupGraphicsForAnnotationRotation(
					pGraphics,
					l_oAnnotationFreeText,
					l_oOppositeControlPoint);

				// An Empty box means no preview box has been stored yet, so only the callout line
				// is drawn.
				if (m_oLastRectangleBox != RectangleF.Empty)
				{
					// Paint Resizing freetext box
					if (l_bResizeControlPoint)
					{
						// Draw out the rectangle with a semi transparent background.
						Color l_oBrushColor = Color.FromArgb(200, 255, 255, 255);
						// The default fill is white at alpha 200; a non-white interior colour
						// replaces it at alpha 160. The colours are compared by ARGB so that any
						// fully white colour counts as white.
						Color l_oInteriorColor = l_oAnnotationFreeText.InteriorColor;
						if (l_oInteriorColor.ToArgb() != Color.White.ToArgb())
						{
							l_oBrushColor = Color.FromArgb(160, l_oInteriorColor.R, l_oInteriorColor.G, l_oInteriorColor.B);
						}
						// The old clip is saved and the clip set to the box, so the text preview
						// cannot spill outside it; the clip is restored after the text is
						// rendered.
						Region l_oOldClip = pGraphics.Clip;
						Brush l_oBrush = new SolidBrush(l_oBrushColor);
						pGraphics.FillRectangle(l_oBrush, m_oLastRectangleBox);
						l_oBrush.Dispose();

						pGraphics.DrawRectangle(
							Pens.Black,
							m_oLastRectangleBox);

						pGraphics.Clip = new Region(m_oLastRectangleBox);

						RectangleF l_oRectPDF = docView.ScreenToPDF(m_oLastRectangleBox);
						PDFDocumentTab l_oPDFDocumentTab = docView.DocumentTab as PDFDocumentTab;
						if (l_oPDFDocumentTab == null)
							return;
						PDFTabInfo l_oTabInfo = l_oPDFDocumentTab.TabInfo;
						// Tab zoom times the base scale converts PDF units of the rich text into
						// screen pixels.
						float l_fScaleX = l_oTabInfo.Scale * Redline.BaseScaleX;
						float l_fScaleY = l_oTabInfo.Scale * Redline.BaseScaleY;

						// The text is laid out in a zero-origin rectangle the size of the box,
						// rotated to match the annotation.
						RectangleF l_oRotatedRect = l_oAnnotationFreeText.RotateRectangle(
							new RectangleF(0, 0, l_oRectPDF.Width, l_oRectPDF.Height));

						Matrix l_oSave = pGraphics.Transform;
						Matrix l_oTransform = new Matrix();
						l_oTransform.Translate(m_oLastRectangleBox.X, m_oLastRectangleBox.Y);
						l_oTransform.Scale(l_fScaleX, l_fScaleY);

						// After translating to the box's top-left and scaling, an extra shift by
						// the rotated height or width moves the origin to the corner that lands at
						// top-left once Rotate turns the axes. Example: at 90 degrees the origin
						// moves right by the rotated height.
						switch (l_oTabInfo.Rotation)
						{
							case 90:
								l_oTransform.Translate(l_oRotatedRect.Height, 0);
								break;
							case 180:
								l_oTransform.Translate(l_oRotatedRect.Width, l_oRotatedRect.Height);
								break;
							case 270:
								l_oTransform.Translate(0, l_oRotatedRect.Width);
								break;
							case 0:
							default:
								break;
						}

						l_oTransform.Rotate(l_oTabInfo.Rotation);
						// Only rotate by the width/height. 
						pGraphics.MultiplyTransform(l_oTransform);

						PDFRichText l_oRichText = l_oAnnotationFreeText.RichText;
						if (l_oRichText != null)
						{
							l_oRichText.Render(
								pGraphics,
								l_oRotatedRect,
								ARTRenderer.RenderModeEnu.NoBackground,
								ARTRenderer.DisplayModeEnu.MarkupDisplay);
						}


						// The transform is restored before the clip, so callout lines below are
						// drawn without the text transform.
						pGraphics.Transform = l_oSave;

						pGraphics.Clip = l_oOldClip;
					}
				}

				// The preview lines start from Callout[1]; without a callout array that point
				// stays Empty and no line is drawn.
				PointF l_oCalloutKnee = PointF.Empty;
				if (l_oAnnotationFreeText.Callout != null)
					l_oCalloutKnee = docView.PDFToScreen(l_oAnnotationFreeText.Callout[1]);

				// Paints the arrow line
				if (l_oCalloutKnee != PointF.Empty)
				{
					// With a knee the line goes from Callout[1] to the knee and on to the start;
					// otherwise it runs directly to the start.
					if (m_oLastEndPointLine != PointF.Empty)
					{
						pGraphics.DrawLine(Pens.Black,
						  l_oCalloutKnee.X,
						  l_oCalloutKnee.Y,
						  m_oLastEndPointLine.X,
						  m_oLastEndPointLine.Y);
						pGraphics.DrawLine(Pens.Black,
						  m_oLastEndPointLine.X,
						  m_oLastEndPointLine.Y,
						  m_oLastStartPointLine.X,
						  m_oLastStartPointLine.Y);
					}
					else if (m_oLastStartPointLine != PointF.Empty)
					{
						pGraphics.DrawLine(Pens.Black,
						l_oCalloutKnee.X,
						l_oCalloutKnee.Y,
						m_oLastStartPointLine.X,
						m_oLastStartPointLine.Y);
					}
				}
			}
		}

		public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
		{
			// The transform is saved and restored in finally, because rotation setup and the
			// handle painters change it.
			Matrix l_oOldTransform = pGraphics.Transform;

			try
			{
				if (m_oJustSelectedAnnotation != null)
				{
					// Callout freetext moving.
					if (m_oJustSelectedAnnotation.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout &&
						m_oActiveAnnotations.Count == 1)
					{
						// With no grabbed handle, the move outline is drawn only after the mouse
						// has moved, so a plain click shows nothing extra.
						if (m_oControlPoint == null)
						{
							if (m_bDidMove)
							{
								pDocumentView.SetupGraphicsForAnnotationRotation(pGraphics, m_oJustSelectedAnnotation);

								RectangleF l_oJustSelectedRect = m_oJustSelectedAnnotation.RectangleF;

								PointF l_oStartPoint = m_oStartPointPDF;
								PointF l_oEndPoint = m_oEndPointPDF;

								l_oStartPoint = m_oJustSelectedAnnotation.BackThroughTheAAMatrix(l_oStartPoint);
								l_oEndPoint = m_oJustSelectedAnnotation.BackThroughTheAAMatrix(l_oEndPoint);

								// The drag delta is measured in the back-mapped frame and the box
								// is shifted by it. Example: start (100,100) and end (130,90) give
								// change (-30,10), so X grows by 30 and Y drops by 10.
								float l_fChangeX = l_oStartPoint.X - l_oEndPoint.X;
								float l_fChangeY = l_oStartPoint.Y - l_oEndPoint.Y;

								l_oJustSelectedRect.X -= l_fChangeX;
								l_oJustSelectedRect.Y -= l_fChangeY;

								// Callout[0] stays at its target and Callout[1] moves by the full
								// delta. Callout[2] follows the delta on one axis and is pinned to
								// the box's centre line on the other, depending on page rotation.
								PointF[] l_aPoints = m_oJustSelectedAnnotation.Callout.ToArray();

								switch (m_oJustSelectedAnnotation.Page.Rotate)
								{
									case 90:
									case 270:
										l_aPoints[2] = new PointF(l_oJustSelectedRect.X + l_oJustSelectedRect.Width / 2, l_aPoints[2].Y - l_fChangeY);
										break;
									default:
										l_aPoints[2] = new PointF(l_aPoints[2].X - l_fChangeX, l_oJustSelectedRect.Y + l_oJustSelectedRect.Height / 2);
										break;
								}

								l_aPoints[1] = new PointF(l_aPoints[1].X - l_fChangeX, l_aPoints[1].Y - l_fChangeY);

								l_oJustSelectedRect = pDocumentView.PDFToScreen(l_oJustSelectedRect);
								for (int i = 0; i < l_aPoints.Length; i++)
								{
									l_aPoints[i] = pDocumentView.PDFToScreen(l_aPoints[i]);
								}

								pGraphics.DrawRectangle(Pens.Black, l_oJustSelectedRect);
								// The preview line runs from Callout[0] to Callout[2] and on to
								// Callout[1].
								pGraphics.DrawLine(Pens.Black, l_aPoints[0].X, l_aPoints[0].Y, l_aPoints[2].X, l_aPoints[2].Y);
								pGraphics.DrawLine(Pens.Black, l_aPoints[2].X, l_aPoints[2].Y, l_aPoints[1].X, l_aPoints[1].Y);
							}
						}
						else
						{
							// Rotation handles have their own painter; every other handle goes
							// through PaintControlPoint.
							ControlPoint.TypeEnum l_oControlPointType = m_oControlPoint.BallType;

							if (l_oControlPointType != ControlPoint.TypeEnum.Rotation)
							{
								this.PaintControlPoint(pGraphics, m_oControlPoint);
							}
							else
							{
								this.PaintControlPointRotation(pGraphics, m_oControlPoint);
							}
						}
					}
					else
					{
						// The base class paints only when the pressed free text is not a single
						// callout; when no free text was pressed, nothing is painted.
						base.Paint(pDocumentView, pGraphics);
					}
				}
			}
			finally
			{
				pGraphics.Transform = l_oOldTransform;
			}
		}
	}
}
