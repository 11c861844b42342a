/*
 * Edits polyline and polygon markup annotations by dragging, adding, removing and converting their
 * points, and drags measurement captions. During a drag, BuildPoints keeps a page-space working
 * copy of the annotation's main and alternate paths in m_oPoints and m_oPointsAlternate.
 * ProcessPoint updates that copy, PaintControlPoint draws it in red, and MouseUpControlPoint
 * commits the final point to the annotation and calls Reset to drop the copy. The add, subtract,
 * convert and arc commands first change the working copy and run ValidatePoints, and only then
 * apply the same change to the annotation and rebuild it. One flat index spans the main path
 * followed by each alternate path, and GetPath turns it back into a list and a local index. The
 * caption helpers share the grab offset, caption size and selected-segment lists kept in the
 * protected fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
	using Redline = Mirilix.Framework.Redline;
	using PagePosition = Mirilix.Framework.View.DocumentContext.PagePosition;
	using PDF = DradeZa;
	/// <summary>
	/// Inherits modifier-key state (CTRLDown, SHIFTDown, ALTDown), the active control point,
	/// StartPoint and EndPoint from its base types, and reads them in the methods below.
	/// </summary>
	public class EditPoly : EditMarkup
	{

		/*********************************************************************
		 * Constants
		 */

		internal const float ADD_SENSITIVITY = 10.0f;
		/// <summary>
		/// Evaluates to 36 and is handed to GraphicUtil.GetTangentLineFromCorner when ConvertPoint
		/// turns a corner into a curve point.
		/// </summary>
		internal const float CONVERT_TO_CURVE_INDENT = 360f / 10f;    // Change the bounding rect and tangent lines (indent = bounding.Width/height divided by CONVERT_TO_CURVE_INDENT)

		/*********************************************************************
		 * Members
		 */

		Add.PolyTypeEnum m_ePolyType = Add.PolyTypeEnum.Line;
		/// <summary>
		/// Page-space working copy of the main path, built by BuildPoints. It is edited during a
		/// drag, or by the add, subtract and convert commands before they touch the annotation. It
		/// is null again after Reset.
		/// </summary>
		protected List<PolyPointItem> m_oPoints = null;
		/// <summary>
		/// Working copies of the alternate paths, in the same order as
		/// AnnotationPolyBase.AlternatePaths, or null when the annotation has none. Their points
		/// follow m_oPoints in the flat index used by GetPath.
		/// </summary>
		protected List<List<PolyPointItem>> m_oPointsAlternate = null;
		/// <summary>
		/// Annotation under the last left mouse-down. MouseUpLeft reads it to decide whether the
		/// release needs Cloud9 handling.
		/// </summary>
		AnnotationPolyBase m_oAnnotationPolyBase = null;
		BBPointF m_oLastPoint = BBPoint.Empty;
		/// <summary>
		/// True while an anchor is dragged to pull out curve handles, which happens when CTRL was
		/// held or Convert mode was active when ControlPointInit ran. It changes how
		/// ProcessPointNorm, ProcessEditControlPoint, PaintControlPoint and SingleClickControlPoint
		/// treat the input.
		/// </summary>
		protected bool m_bConvertingPoint = false;

		/// <summary>
		/// Offset between the point where a caption was grabbed and the caption position. It is
		/// subtracted from the mouse position wherever the dragged caption is placed, so the grab
		/// point stays under the cursor.
		/// </summary>
		protected BBPointF m_oCaptionGrabOffset;
		/// <summary>
		/// Largest caption width and height over all dragged segments, set by UpdateCaptionSize. It
		/// sizes the drag preview and its repaint rectangles.
		/// </summary>
		protected BBSizeF m_oCaptionSize;
		protected PDFRichText m_oDragRichText;
		protected APDFTextCommand m_oMouseTextCommand;
		protected List<APDFTextCommand> m_oMouseTextCommands;
		/// <summary>
		/// Segment whose caption is being dragged, or -1 when the caption is not tied to a segment.
		/// IsDraggingSegmentText reads this value.
		/// </summary>
		protected int m_iMouseSegmentIndex;
		/// <summary>
		/// Segments selected for a multi-caption drag. DoUpdateMouseSegmentIndices keeps this list
		/// parallel to m_oMouseTextCommands, and GetMouseDragInfo pairs the two lists by position.
		/// </summary>
		protected List<int> m_oMouseSegmentIndices;

		/// <summary>
		/// These three fields track the last committed anchor move, to detect moves of two
		/// neighbouring anchors in a row. _canLogControlPointMoves allows one analytics event until
		/// the annotation selection changes.
		/// </summary>
		DateTime _dateTimeLastControlPointMoved;
		ControlPoint _lastControlPointMoved;
		bool _canLogControlPointMoves = true;

		/*********************************************************************
		 * Constructor
		 */

		public EditPoly (InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey):
			base (pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			m_oDragRichText = null;
			// Starts with no segment caption drag and empty multi-drag selections, which
			// GetMouseDragInfo and DoUpdateMouseSegmentIndices rely on.
			m_iMouseSegmentIndex = -1;
			m_oMouseSegmentIndices = new List<int> ();
			m_oMouseTextCommand = null;
			m_oMouseTextCommands = new List<APDFTextCommand> ();

			// This subscription resets the adjacent-move tracking whenever the annotation
			// selection changes.
			Redline.Core.OnAnnotationsSwitch += RedlineOnAnnotationsSwitch;
		}

		/*********************************************************************
		 * 'Virtuals' from AInteraction
		 */

		public override bool ValidateSecurity (PDF.Security.DocSecurityFlags pDocSecurityFlags)
		{
			// Without security flags the document cannot be checked, so editing is refused.
			if (pDocSecurityFlags == null)
				return false;
			return pDocSecurityFlags.CanComment;
		}

		/// <summary>
		/// When true, scaling a poly keeps its aspect ratio even with SHIFT held. By default SHIFT
		/// releases the constraint (see ProcessPointScale and MouseUpControlPointGroup).
		/// </summary>
		protected virtual bool ForceAspectRatio => false;
		/// <summary>
		/// Dropping the working copies makes the next BuildPoints rebuild them from the annotation,
		/// so a new edit never starts from an earlier drag's points.
		/// </summary>
		public override void Reset ()
		{
			m_oPoints = null;
			m_oPointsAlternate = null;
			m_ePolyType = Add.PolyTypeEnum.Line;
			m_oLastPoint = BBPoint.Empty;
			this.m_bConvertingPoint = false;
			base.Reset ();
		}

		/*********************************************************************
		 * 'Protected' Methods
		 */

		protected void GetPath (int pIndex, out List<PolyPointItem> pPoints, out int pNewIndex)
		{
			// Maps a flat control point index onto the working copies. Indexes below
			// m_oPoints.Count stay in the main path, and later ones walk the alternate paths in
			// order. With 4 main points and alternate paths of 3 and 5 points, index 6 gives the
			// first alternate path at local index 2, and index 9 gives the second at local index
			// 2. An index past the end leaves null and -1, which every caller checks.
			pPoints = null;
			pNewIndex = -1;
			if (pIndex < m_oPoints.Count)
			{
				pPoints = m_oPoints;
				pNewIndex = pIndex;
			}
			else if (m_oPointsAlternate != null)
			{
				int iStartCount = m_oPoints.Count;
				foreach (List<PolyPointItem> lpItems in m_oPointsAlternate)
				{
					int iEndCount = iStartCount + lpItems.Count;
					if (pIndex < iEndCount)
					{
						pPoints = lpItems;
						pNewIndex = pIndex - iStartCount;
						break;
					}
					iStartCount += lpItems.Count;
				}
			}
		}

		/// <summary>
		/// Refreshes the working copy only when its point counts differ from the annotation's.
		/// Calls made during a drag therefore keep the positions already moved. After Reset (null),
		/// or after points are added or removed, every point is cloned and all its coordinates pass
		/// through ThroughTheAAMatrix.
		/// </summary>
		protected void BuildPoints (AnnotationPolyBase pAnn)
		{
			if (m_oPoints == null || m_oPoints.Count != pAnn.Points.Count)
			{
				m_oPoints = new List<PolyPointItem> ();
				foreach (PolyPointItem oItem in pAnn.Points)
				{
					PolyPointItem oNew = oItem.Clone ();
					oNew.ProcessPoints (pPoint => pAnn.ThroughTheAAMatrix (pPoint));

					m_oPoints.Add (oNew);
				}
			}
			// Alternate paths are compared by their total point count. For example, two cached
			// paths of 3 and 4 points match an AlternatePointCount of 7 and are kept as they are.
			int iCountAlt = 0;
			if (m_oPointsAlternate != null)
			{
				foreach (List<PolyPointItem> lpItems in m_oPointsAlternate)
				{
					iCountAlt += lpItems.Count;
				}
			}
			if (iCountAlt != pAnn.AlternatePointCount)
			{
				// No alternate points means no alternate list at all, which GetPath,
				// ValidatePoints and the segment walks handle through their null checks.
				if (pAnn.AlternatePointCount == 0)
				{
					m_oPointsAlternate = null;
				}
				else
				{
					m_oPointsAlternate = new List<List<PolyPointItem>> ();
					foreach (List<PolyPointItem> lpItems in pAnn.AlternatePaths)
					{
						List<PolyPointItem> lpNew = new List<PolyPointItem> ();
						foreach (PolyPointItem oItem in lpItems)
						{
							PolyPointItem oNew = oItem.Clone ();
							oNew.ProcessPoints (pPoint => pAnn.ThroughTheAAMatrix (pPoint));
							lpNew.Add (oNew);
						}
						m_oPointsAlternate.Add (lpNew);
					}
				}
			}
		}

		/// <summary>
		/// Unlike BuildPoints, these clones stay in the annotation's own coordinates, which is what
		/// ProcessPointScale needs before the bounding-box scaling.
		/// </summary>
		private List<PolyPointItem> GetPoints (AnnotationPolyBase pAnn)
		{
			List<PolyPointItem> lpRet = new List<PolyPointItem> ();
			foreach (PolyPointItem oItem in pAnn.Points)
			{
				lpRet.Add (oItem.Clone ());
			}
			return lpRet;
		}

		/// <summary>
		/// Writes each point of pPoints into the item at the same position in m_oPoints, passing
		/// the point and both of its handles through ThroughTheAAMatrix. It depends on BuildPoints
		/// having made m_oPoints at least as long as pPoints.
		/// </summary>
		private void ProcessPointsThroughTheAAMatrix (Annotation pAnn, List<PolyPointItem> pPoints)
		{
			int i = 0;
			foreach (PolyPointItem oPoint in pPoints)
			{
				PolyPointItem item = m_oPoints[i];
				item.Point = pAnn.ThroughTheAAMatrix (oPoint.Point);
				item.ControlPointPrev = pAnn.ThroughTheAAMatrix (oPoint.ControlPointPrev);
				item.ControlPointNext = pAnn.ThroughTheAAMatrix (oPoint.ControlPointNext);
				i++;
			}
		}

		/// <summary>
		/// Starts a drag. For an anchor of a poly other than the angle, radius and count measures,
		/// CTRL or Convert mode starts a conversion drag. The working point's handles are then
		/// collapsed onto the point, so the drag pulls both handles out from zero length. Group
		/// setup always runs afterwards.
		/// </summary>
		public override void ControlPointInit ()
		{
			if (m_oControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
			{
				AnnotationPolyBase ann = m_oControlPoint.Annotation as AnnotationPolyBase;
				if (!(ann is AnnotationMeasureAngle) && !(ann is AnnotationMeasureRadius) && !(ann is AnnotationMeasureCount))
				{
					EditControlPoint.EditControlPointEnu? eActive = GetActiveControlPointEditType (this.InputManager);
					if (this.CTRLDown || (eActive != null && eActive == EditControlPoint.EditControlPointEnu.Convert))
					{
						m_bConvertingPoint = true;
						BuildPoints (ann);
						int iIndex = ann.ControlPoints.IndexOf (m_oControlPoint);
						if (iIndex >= 0)
						{
							List<PolyPointItem> lpItems;
							int iNewIndex;
							GetPath (iIndex, out lpItems, out iNewIndex);

							if (lpItems != null && iNewIndex >= 0)
							{
								PolyPointItem oEditItem = lpItems [iNewIndex];
								oEditItem.ControlPointPrev = oEditItem.Point;
								oEditItem.ControlPointNext = oEditItem.Point;
							}
						}
					}
				}
			}

			ControlPointGroupInit ();
		}

		/// <summary>
		/// Each move updates the working copy through ProcessPoint with invalidation. The poly type
		/// is refreshed so PaintPath knows whether to close the path. The move cursor is left
		/// unchanged during a conversion drag.
		/// </summary>
		public override void MouseMoveControlPoint (ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			m_oLastPoint = pScreenPoint;

			if (pControlPoint.Annotation is AnnotationPolyline)
			{
				m_ePolyType = Add.PolyTypeEnum.Line;
			}
			if (pControlPoint.Annotation is AnnotationPolygon)
			{
				m_ePolyType = Add.PolyTypeEnum.Polygon;
				if ((pControlPoint.Annotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
					m_ePolyType = Add.PolyTypeEnum.Cloud;
				else if ((pControlPoint.Annotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9)
					m_ePolyType = Add.PolyTypeEnum.Cloud9;
			}

			if (!m_bConvertingPoint)
			{
				this.InputManager.SetDocumentViewCursor (AInteraction.CURSOR_MOVE_POINT_ALL);
			}
			AnnotationPolyBase pAnn = pControlPoint.Annotation as AnnotationPolyBase;

			ProcessPoint (pAnn, pControlPoint, pScreenPoint, true);
			// Point counts match after ProcessPoint, so this call leaves the moved points in
			// place.
			BuildPoints (pAnn);
		}
		/// <summary>
		/// Commits a drag. Anchors are processed once more without invalidation to get the final
		/// snapped point. That point is converted to page space and committed only when
		/// ValidatePoints accepts the working copy. Other ball types go to the group scaling path.
		/// Afterwards the working copy is dropped and annotations are rebuilt.
		/// </summary>
		public override void MouseUpControlPoint (ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
			DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;
			// Without a document context nothing is committed and the working copy is kept.
			if (oDocumentContext == null) return;

			AnnotationPolyBase ann = pControlPoint.Annotation as AnnotationPolyBase;

			if (pControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
			{
				BBPointF ptScreen = ProcessPoint (ann, pControlPoint, pScreenPoint, false);
				BBPointF ptPDF = oDocumentCanvas.ScreenToPDF (ptScreen);
				if (ValidatePoints (ann))
				{
					AnnotationPolygon pPoly = ann as AnnotationPolygon;
					// A polygon tied to a Cloud9 friend is edited inside one annotation batch,
					// together with UpdateCloud9Start. End runs in finally, even when the edit is
					// declined.
					if (pPoly != null && pPoly.Cloud9Friend != null)
					{
						try
						{
							BatchAnnotationManager.Begin (pPoly.Document, string.Format (CoreLoc.Translated.StrEditX, pPoly.DisplayText), oDocumentContext.GetPagePosition ());
							if (!ProcessEditControlPoint (pControlPoint, ann, ptPDF))
							{
								// When ProcessEditControlPoint declines, the method returns before
								// Reset and the refresh below.
								return;
							}
							pPoly.Cloud9Friend.UpdateCloud9Start ();
						}
						finally
						{
							BatchAnnotationManager.End (pPoly.Document);
						}
					}
					else if (!ProcessEditControlPoint (pControlPoint, ann, ptPDF))
					{
						return;
					}
				}
			}
			else
			{
				MouseUpControlPointGroup (pControlPoint, pScreenPoint);
			}
			Reset ();
			((IRefreshView)Redline.Core).DoViewRefresh (oDocumentContext.Document, GraphicsUtil.RefreshFlags.RebuildAnnotations);

		}

		/// <summary>
		/// Applies the final point to the annotation and returns false when nothing is changed. In
		/// a conversion drag it sets curve handles. Otherwise it moves the control point, first
		/// skipping drops that land where the other counted control points already sit, and after
		/// the adjacent-move analytics.
		/// </summary>
		private bool ProcessEditControlPoint (ControlPoint pControlPoint, AnnotationPolyBase ann, BBPointF pdfPoint)
		{
			if (m_bConvertingPoint)
			{
				if (pControlPoint is ControlPointHandleBar)
				{
					ann.MoveControlPointHandleBar (pControlPoint as ControlPointHandleBar, pdfPoint, true);
				}
				else
				{
					int iIndex = ann.ControlPoints.IndexOf (pControlPoint);
					if (iIndex >= 0)
					{
						List<PolyPointItem> lpItems;
						int iNewIndex;
						ann.GetPath (iIndex, out lpItems, out iNewIndex);
						if (lpItems == null || iNewIndex < 0)
							return false;

						PolyPointItem oEditItem = lpItems[iNewIndex];

						// The point goes back through BackThroughTheAAMatrix into the annotation's
						// own coordinates before it is stored as a handle.
						BBPointF pt = ann.BackThroughTheAAMatrix (pdfPoint);
						ann.Edit ();
						// On an open path the last point gets no next handle and the first point
						// no previous handle; on a closed path every point gets both. The previous
						// handle is derived by GraphicUtil.GetLineIndent from the anchor, the new
						// next handle and their distance.
						if (ann.IsClosed || iNewIndex < lpItems.Count - 1)
						{
							oEditItem.ControlPointNext = pt;
						}
						if (ann.IsClosed || iNewIndex > 0)
						{
							oEditItem.ControlPointPrev = GraphicUtil.GetLineIndent (oEditItem.Point, pt, GraphicUtil.LineLength (oEditItem.Point, pt));
						}
						// After the handles change, the first anchor, the measurement text and the
						// geometry are refreshed in this order, as in the other commit paths of
						// this class.
						ann.SetFirstControlPointAsAnchor ();
						ann.ReformatMeasure ();
						ann.Rebuild ();
					}
				}
			}
			else
			{
				// Starts true and turns false at the first other control point whose position
				// differs from pdfPoint. A false return here therefore means every compared point
				// already sits where the drop landed.
				bool isSameLocation = true;
				IReadOnlyList<ControlPoint> controlPoints = pControlPoint.Annotation.ControlPoints;
				int controlPointsCount = controlPoints.Count;
				// Without a Cloud9 friend, the last four control points are left out of the
				// comparison.
				if ((pControlPoint.Annotation as AnnotationPolyBase).Cloud9Friend == null)
				{
					controlPointsCount -= 4;
				}
				for (int i = 0; i < controlPointsCount; i++)
				{
					ControlPoint currentControlPoint = controlPoints[i];
					if (currentControlPoint != pControlPoint &&
						!GraphicUtil.ComparePoints(currentControlPoint.PointF, pdfPoint))
					{
						isSameLocation = false;
						break;
					}
				}
				if (isSameLocation) { return false; }

				// Moving an anchor right after one of its neighbours logs the elapsed seconds with
				// one decimal in the invariant culture, so 2.36 seconds is sent as "2.4". Only the
				// first such pair is logged until the selection changes. The last moved point and
				// its time are updated on every move.
				if (pControlPoint.Annotation.SupportsControlPointMoveAnalyticsLogging)
				{
					if (_canLogControlPointMoves &&
						IsPreviouslyMovedControlPointAdjacent(pControlPoint))
					{
						TimeSpan timeDifference = DateTime.Now - _dateTimeLastControlPointMoved;
						string timeDifferenceText =
							string.Format(CultureInfo.InvariantCulture,
							"{0:0.0}",
							timeDifference.TotalSeconds);

						UtilitiesFactory.Worker.GetAnalytics().EventTrack
							(AnalyticsCategory.TimeBasedContent,
							"MovedAdjacentControlPoints",
							timeDifferenceText);

						_canLogControlPointMoves = false;
					}

					_lastControlPointMoved = pControlPoint;
					_dateTimeLastControlPointMoved = DateTime.Now;
				}

				ann.MoveControlPoint (pControlPoint, pdfPoint);
			}
			return true;
		}

		/// <summary>
		/// Looks only at anchors and checks whether the last moved anchor is the previous or next
		/// neighbour of pControlPoint. The ends wrap only on closed polys: with anchors A, B, C and
		/// D on a closed poly, A's neighbours are D and B, while on an open one A has only B. A
		/// point not among the anchors gives false.
		/// </summary>
		private bool IsPreviouslyMovedControlPointAdjacent(ControlPoint pControlPoint)
		{
			if (_lastControlPointMoved == null) { return false; }

			List<ControlPoint> controlPoints =
				new List<ControlPoint>(pControlPoint.Annotation.ControlPoints.Where
				(cp => (cp.BallType == ControlPoint.TypeEnum.Anchor)));
			int controlPointIndex = controlPoints.IndexOf(pControlPoint);
			AnnotationPolyBase annotationPoly = (AnnotationPolyBase)pControlPoint.Annotation;

			ControlPoint previousControlPoint = null;
			ControlPoint nextControlPoint = null;

			if (controlPointIndex == -1)
			{
				return false;
			}
			else if (controlPointIndex == 0)
			{
				if (annotationPoly.IsClosed) { previousControlPoint = controlPoints.Last(); }
				nextControlPoint = controlPoints[controlPointIndex + 1];
			}
			else if (controlPointIndex == controlPoints.Count - 1)
			{
				previousControlPoint = controlPoints[controlPointIndex - 1];
				if (annotationPoly.IsClosed) { nextControlPoint = controlPoints.First(); }
			}
			else
			{
				previousControlPoint = controlPoints[controlPointIndex - 1];
				nextControlPoint = controlPoints[controlPointIndex + 1];
			}

			return previousControlPoint == _lastControlPointMoved ||
					nextControlPoint == _lastControlPointMoved;
		}

		/// <summary>
		/// The whole working copy must be valid, meaning the main path and every alternate path.
		/// </summary>
		protected virtual bool ValidatePoints (AnnotationPolyBase pAnnPoly)
		{
			if (!ValidatePoints (pAnnPoly, m_oPoints))
				return false;
			if (m_oPointsAlternate != null)
			{
				foreach (List<PolyPointItem> lpItems in m_oPointsAlternate)
				{
					if (!ValidatePoints (pAnnPoly, lpItems))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A path with fewer than two points is never valid. Two points pass on an open path, and
		/// on a closed one only when a handle exists (see the note below). Three or more points
		/// always pass.
		/// </summary>
		private bool ValidatePoints (AnnotationPolyBase pAnnPoly, List<PolyPointItem> pPoints)
		{
			switch (pPoints.Count)
			{
				case 0:
				case 1:
					return false;

				case 2:
					// If polygon and closed, make sure at least one has a curve, otherwise we will get duplitate points
					if (pAnnPoly.IsClosed)
					{
						foreach (PolyPointItem item in pPoints)
						{
							if (item.HasControlPointPrev || item.HasControlPointNext)
								return true;
						}
						return false;
					}
					break;

			}
			return true;
		}

		/// <summary>
		/// Draws a working path in red screen coordinates. A segment is a Bezier when its start has
		/// a next handle or its end has a previous handle, and a straight line otherwise. A missing
		/// handle is replaced by the segment's own end point, so a one-sided curve still has four
		/// defined control points.
		/// </summary>
		private void PaintPath (DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, List<PolyPointItem> pPoints)
		{
			if (pPoints.Count > 1)
			{
				for (int i = 0; i < pPoints.Count - 1; i++)
				{
					PolyPointItem oPoint1 = pPoints[i];
					PolyPointItem oPoint2 = pPoints[i + 1];
					BBPointF pt1 = pDocumentCanvas.PDFToScreen (oPoint1.Point);
					BBPointF pt2 = pDocumentCanvas.PDFToScreen (oPoint2.Point);
					BBPointF ptForward1 = pt1;
					BBPointF ptForward2 = pt2;

					bool pFlag;
					if ((pFlag = oPoint1.HasControlPointNext))
						ptForward1 = pDocumentCanvas.PDFToScreen (oPoint1.ControlPointNext);
					bool pFlag2;
					if ((pFlag2 = oPoint2.HasControlPointPrev))
						ptForward2 = pDocumentCanvas.PDFToScreen (oPoint2.ControlPointPrev);
					if (pFlag | pFlag2)
						pGraphics.DrawBezier (pGraphics.CreatePen (PDFColors.Red), pt1.X, pt1.Y, ptForward1.X, ptForward1.Y,
												ptForward2.X, ptForward2.Y, pt2.X, pt2.Y);
					else
						pGraphics.DrawLine (pGraphics.CreatePen (PDFColors.Red), pt1, pt2);
				
				}

				// Every poly type except Line also draws the closing segment from the last point
				// back to the first, using the same handle rule.
				if (m_ePolyType != Windows.View.Input.Add.PolyTypeEnum.Line)
				{
					PolyPointItem oPoint1 = pPoints[0];
					PolyPointItem oPoint2 = pPoints[pPoints.Count - 1];
					BBPointF pt1 = pDocumentCanvas.PDFToScreen (oPoint2.Point);
					BBPointF pt2 = pDocumentCanvas.PDFToScreen (oPoint1.Point);
					BBPointF ptForward1 = pt1;
					BBPointF ptForward2 = pt2;

					bool pFlag;
					if ((pFlag = oPoint2.HasControlPointNext))
						ptForward1 = pDocumentCanvas.PDFToScreen (oPoint2.ControlPointNext);
					bool pFlag2;
					if ((pFlag2 = oPoint1.HasControlPointPrev))
						ptForward2 = pDocumentCanvas.PDFToScreen (oPoint1.ControlPointPrev);
					if (pFlag | pFlag2)
						pGraphics.DrawBezier (pGraphics.CreatePen (PDFColors.Red), pt1.X, pt1.Y, ptForward1.X, ptForward1.Y,
												ptForward2.X, ptForward2.Y, pt2.X, pt2.Y);
					else
						pGraphics.DrawLine (pGraphics.CreatePen (PDFColors.Red), pt1, pt2);
				
				}
			}
		}

		/// <summary>
		/// Paints the drag preview: the snap widget, every working path, then the handle lines. A
		/// handle bar shows the line to its own handle, plus the opposite handle when the
		/// annotation's point is smooth. A conversion drag shows both handles of the anchor.
		/// </summary>
		public override void PaintControlPoint (APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
			this.UnitsManager.DrawSnapContentWidget (oDocumentCanvas, pGraphics);

			if (m_oPoints != null && m_oPoints.Count > 1)
			{
				PaintPath (oDocumentCanvas, pGraphics, m_oPoints);
				if (m_oPointsAlternate != null)
				{
					foreach (List<PolyPointItem> lpItems in m_oPointsAlternate)
					{
						PaintPath (oDocumentCanvas, pGraphics, lpItems);
					}
				}
				var oPen = pGraphics.CreatePen (PDFColors.Red);


				if (pControlPoint is ControlPointHandleBar)
				{
					ControlPointHandleBar oHandler = pControlPoint as ControlPointHandleBar;

					int iIndex = pControlPoint.Annotation.ControlPoints.IndexOf (oHandler.Reference);
					if (iIndex >= 0)
					{
						List<PolyPointItem> lpItems;
						int iNewIndex;
						GetPath (iIndex, out lpItems, out iNewIndex);
						if (lpItems != null && iNewIndex >= 0)
						{
							PolyPointItem oItem = lpItems[iNewIndex];

							BBPointF pt = oDocumentCanvas.PDFToScreen (oItem.Point);
							List<PolyPointItem> lpRealItems;
							int iRealIndex;
							(pControlPoint.Annotation as AnnotationPolyBase).GetPath (iIndex, out lpRealItems, out iRealIndex);
							// Smoothness is read from the annotation's own point, not from the
							// working copy.
							bool bSmooth = lpRealItems != null && iRealIndex >= 0 ? lpRealItems[iRealIndex].IsSmooth : false;
							switch (oHandler.Direction)
							{
								case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
									pGraphics.DrawLine (oPen, pt, oDocumentCanvas.PDFToScreen (oItem.ControlPointPrev));
									if (bSmooth)
									{
										pGraphics.DrawLine (oPen, pt, oDocumentCanvas.PDFToScreen (oItem.ControlPointNext));
									}
									break;

								case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
									pGraphics.DrawLine (oPen, pt, oDocumentCanvas.PDFToScreen (oItem.ControlPointNext));
									if (bSmooth)
									{
										pGraphics.DrawLine (oPen, pt, oDocumentCanvas.PDFToScreen (oItem.ControlPointPrev));
									}
									break;
							}


						}
					}
				}

				if (m_bConvertingPoint)
				{
					int iIndex = (pControlPoint.Annotation as AnnotationPolyBase).ControlPoints.IndexOf (pControlPoint);
					List<PolyPointItem> lpItems;
					int iNewIndex;
					GetPath (iIndex, out lpItems, out iNewIndex);
					if (lpItems != null && iNewIndex >= 0)
					{
						PolyPointItem oItem = lpItems[iNewIndex];

						BBPointF pt = oDocumentCanvas.PDFToScreen (oItem.Point);
						pGraphics.DrawLine (oPen, pt, oDocumentCanvas.PDFToScreen (oItem.ControlPointPrev));
						pGraphics.DrawLine (oPen, pt, oDocumentCanvas.PDFToScreen (oItem.ControlPointNext));
					}
				}
			}
		}

		/// <summary>
		/// Screen bounding box of the main working path, grown by 2 pixels on each side and
		/// rounded. It is used to invalidate the area a drag covers.
		/// </summary>
		protected virtual BBRectangle GetRectangle ()
		{
			BBRectangleF rct = ActiveDocumentCanvas.PDFToScreen (GraphicUtil.FindBoundingBoxPoints (m_oPoints));
			rct.Inflate (2, 2);
			return BBRectangle.Round (rct);
		}

		/// <summary>
		/// Finds the flat index of the dragged point; a handle bar that is not itself in
		/// ControlPoints uses its reference anchor's index. Anchor ball types move point by point,
		/// and every other ball type scales the whole poly. Returns the resulting screen point, or
		/// Empty when no index is found.
		/// </summary>
		protected BBPointF ProcessPoint (AnnotationPolyBase pAnn, ControlPoint pControlPoint, BBPointF pScreenPoint, bool pInvalidate)
		{
			BuildPoints (pAnn);

			int iIndex = pAnn.ControlPoints.IndexOf (pControlPoint);
			if (iIndex == -1)
			{
				ControlPointHandleBar handler = pControlPoint as ControlPointHandleBar;
				if (handler != null)
				{
					ControlPoint pRef = handler.Reference;
					iIndex = pAnn.ControlPoints.IndexOf (pRef);
				}
			}

			if (iIndex == -1)
				return BBPointF.Empty;

			if (pControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
				return ProcessPointNorm (pAnn, pControlPoint, pScreenPoint, iIndex, pInvalidate);
			return ProcessPointScale (pAnn, pControlPoint, pScreenPoint, pInvalidate);
		}


		/// <summary>
		/// Moves one working point or handle to the snapped mouse position. With SHIFT, a handle
		/// may snap to an axis-aligned handle position; otherwise the point is constrained by
		/// GetShiftPoint against the anchor and snapped by angle. Without SHIFT, normal screen
		/// snapping applies. The changed area is invalidated when pInvalidate is set.
		/// </summary>
		protected virtual BBPointF ProcessPointNorm (AnnotationPolyBase pAnn, ControlPoint pControlPoint, BBPointF pScreenPoint, int pIndex, bool pInvalidate)
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
			Rectangle rctBefore = pInvalidate ? GetRectangle ().ToGDI () : Rectangle.Empty;
			int iRealIndex;
			List<PolyPointItem> lpItems;
			BBPointF pt = oDocumentCanvas.ScreenToPDF (pScreenPoint);
			if (this.SHIFTDown)
			{
				bool bProcessed = false;
				BBPointF ptRef = pControlPoint.PointF;
				if (pControlPoint is ControlPointHandleBar)
				{
					ControlPointHandleBar oHandler = pControlPoint as ControlPointHandleBar;
					ptRef = oHandler.Reference.PointF;

					int iIndex = pAnn.ControlPoints.IndexOf (oHandler.Reference);
					GetPath (iIndex, out lpItems, out iRealIndex);
					if (lpItems == null || iRealIndex < 0)
						return BBPointF.Empty;
					BBPointF ptStart = lpItems[iRealIndex].Point;
					BBPointF ptEnd = BBPointF.Empty;

					bool bEndFound = false;
					switch (oHandler.Direction)
					{
						case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
							if (iRealIndex > 0)
							{
								ptEnd = lpItems[iRealIndex - 1].Point;
								bEndFound = true;
							}
							else if (pAnn.IsClosed)
							{
								ptEnd = lpItems[lpItems.Count - 1].Point;
								bEndFound = true;
							}
							break;

						case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
							if (iRealIndex < lpItems.Count - 1)
							{
								ptEnd = lpItems[iRealIndex + 1].Point;
								bEndFound = true;
							}
							else if (pAnn.IsClosed)
							{
								ptEnd = lpItems[0].Point;
								bEndFound = true;
							}
							break;
					}

					if (bEndFound)
					{
						// The candidates are the horizontal and vertical handle positions at a
						// GraphicUtil.KAPPA fraction of the segment's span. ptP1 accepts pt within
						// ADD_SENSITIVITY in X and fLenSens in Y, and ptP2 the reverse. For
						// example, SnapSensitivity 5, Scale 2 and BaseScaleX 1 give an fLenSens of
						// 2.5. Horizontal or vertical segments offer no candidates.
						float fDeltaX = ptEnd.X - ptStart.X;
						float fDeltaY = ptEnd.Y - ptStart.Y;

						if (!fDeltaX.IsZero () && !fDeltaY.IsZero ())
						{
							DocumentContext context = oDocumentCanvas.DocumentContext;
							float fLenSens = PDF.APreferences.Keg.SnapSensitivity / (context.Scale * Redline.BaseScaleX);
							BBPointF ptP1 = new BBPointF (ptStart.X + fDeltaX * GraphicUtil.KAPPA, ptStart.Y);
							BBPointF ptP2 = new BBPointF (ptStart.X, ptStart.Y + fDeltaY * GraphicUtil.KAPPA);

							if (Math.Abs (pt.X - ptP1.X) < ADD_SENSITIVITY && Math.Abs (pt.Y - ptP1.Y) < fLenSens)
							{
								pt = ptP1;
								bProcessed = true;
							}
							else if (Math.Abs (pt.X - ptP2.X) < fLenSens && Math.Abs (pt.Y - ptP2.Y) < ADD_SENSITIVITY)
							{
								pt = ptP2;
								bProcessed = true;
							}
						}
					}
				}

				if (!bProcessed)
				{
					PDFVectorDataSnapAngle eAngle;
					BBPointF ptProcessed = GetShiftPoint (pt, ptRef, out eAngle);
					pt = UnitsManager.GetSnapPointPDF (oDocumentCanvas, ptProcessed, eAngle, true, true, pInvalidate);
				}
			}
			else
			{
				pt = oDocumentCanvas.ScreenToPDF (UnitsManager.GetSnapPointScreen (oDocumentCanvas, pScreenPoint, true, true, pInvalidate));
			}

			// pIndex is the flat index from ProcessPoint: the dragged anchor's own index, or for a
			// handle bar its reference anchor's index.
			GetPath (pIndex, out lpItems, out iRealIndex);
			if (lpItems == null || iRealIndex < 0)
				return BBPointF.Empty;
			PolyPointItem item = lpItems[iRealIndex];

			if (m_bConvertingPoint)
			{
				if (pControlPoint is ControlPointHandleBar)
				{
					switch ((pControlPoint as ControlPointHandleBar).Direction)
					{
						case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
							item.ControlPointPrev = pt;
							break;
						case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
							item.ControlPointNext = pt;
							break;
					}
				}
				else
				{
					// A conversion drag of an anchor sets the next handle to the mouse point and
					// derives the previous handle with GetLineIndent. A zero-length drag leaves
					// both handles unchanged.
					float fLength = GraphicUtil.LineLength (item.Point, pt);
					if (!fLength.IsZero ())
					{
						item.ControlPointNext = pt;
						item.ControlPointPrev = GraphicUtil.GetLineIndent (item.Point, pt, fLength);
					}
				}
			}
			else
			{
				if (pControlPoint is ControlPointHandleBar)
				{
					List<PolyPointItem> lpRealItems;
					pAnn.GetPath (pIndex, out lpRealItems, out iRealIndex);
					// For a smooth point, the opposite handle is recomputed with GetLineIndent
					// from the anchor, the new handle and the opposite handle's current length.
					bool bSmooth = lpRealItems != null && iRealIndex >= 0 ? lpRealItems[iRealIndex].IsSmooth : false;

					switch ((pControlPoint as ControlPointHandleBar).Direction)
					{
						case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
							item.ControlPointPrev = pt;
							if (bSmooth)
							{
								item.ControlPointNext = GraphicUtil.GetLineIndent (item.Point, pt, GraphicUtil.LineLength (item.ControlPointNext, item.Point));
							}
							break;

						case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
							item.ControlPointNext = pt;
							if (bSmooth)
							{
								item.ControlPointPrev = GraphicUtil.GetLineIndent (item.Point, pt, GraphicUtil.LineLength (item.ControlPointPrev, item.Point));
							}
							break;
					}
				}
				else
				{
					// A plain anchor drag hands the delta from the item's point to pt to
					// PolyPointItem.Offset. For example, an item at (10, 20) dropped at (15, 18)
					// is offset by (5, -2).
					float fDeltaX = pt.X - item.Point.X;
					float fDeltaY = pt.Y - item.Point.Y;
					item.Offset (fDeltaX, fDeltaY);
				}

			}
			if (pInvalidate)
			{
				Rectangle rctAfter = GetRectangle ().ToGDI ();
				// If the new box contains the old one, only the new box is repainted. Otherwise
				// the union of both is invalidated so the old outline is erased. The Region is
				// disposed right after use.
				if (rctAfter.Contains (rctBefore))
				{
					oDocumentCanvas.Invalidate (rctAfter);
				}
				else
				{
					Region rgn = new Region (rctBefore);
					rgn.Union (rctAfter);
					oDocumentCanvas.Invalidate (rgn);
					rgn.Dispose ();
				}
			}
			return oDocumentCanvas.PDFToScreen (pt);
		}

		/// <summary>
		/// Scaling works in annotation space. It fits the bounding box between the dragged corner
		/// and the opposite corner, then maps the points back to page space into m_oPoints. A
		/// zero-width or zero-height original box keeps its scale on that axis.
		/// </summary>
		private BBPointF ProcessPointScale (AnnotationPolyBase pAnn, ControlPoint pControlPoint, BBPointF pScreenPoint, bool pInvalidate)
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
			Rectangle rctBefore = pInvalidate ? GetRectangle ().ToGDI () : Rectangle.Empty;
			// The annotation's points are cloned fresh on every move, so each scale step starts
			// from the committed geometry rather than compounding earlier steps.
			List<PolyPointItem> lpItems = GetPoints (pAnn);

			// The control point's Offset is added to the page point before snapping, and the
			// snapped point then moves back to annotation space.
			BBPointF pt = oDocumentCanvas.ScreenToPDF(pScreenPoint) + pControlPoint.Offset;
			pt = UnitsManager.GetSnapPointPDF (oDocumentCanvas, pt);
			pt = pAnn.BackThroughTheAAMatrix (pt);

			ControlPoint pOppositeControlPoint = pAnn.GetOppositeControlPoint (pControlPoint);
			BBPointF ptOpposite = pAnn.BackThroughTheAAMatrix (pOppositeControlPoint.PointF);

			// SHIFT frees the aspect ratio unless ForceAspectRatio holds. Otherwise
			// GetShiftPointGroup constrains pt relative to the opposite corner.
			if (!this.SHIFTDown || ForceAspectRatio)
			{
				pt = GetShiftPointGroup (pt, ptOpposite);
			}

			// Example: an original box of 100 by 50 at (10, 10), dragged into a new box of 200 by
			// 50 at (10, 10), gives a delta of (0, 0), a scale of 2 in X and 1 in Y.
			BBRectangleF rctBack = pAnn.BackThroughAAMatrixBox;
			BBRectangleF rctNew = BuildRectangleFromPoints (pt, ptOpposite);
			float fDeltaX = rctNew.X - rctBack.X;
			float fDeltaY = rctNew.Y - rctBack.Y;
			float fScaleX = !rctBack.Width.IsZero () ? rctNew.Width / rctBack.Width : 1;
			float fScaleY = !rctBack.Height.IsZero () ? rctNew.Height / rctBack.Height : 1;
			AnnotationPolyBase.MoveToBoundingBox (rctBack, fDeltaX, fDeltaY, fScaleX, fScaleY, lpItems);
			ProcessPointsThroughTheAAMatrix (pAnn, lpItems);
			if (pInvalidate)
			{
				Rectangle rctAfter = GetRectangle ().ToGDI ();
				if (rctAfter.Contains (rctBefore))
				{
					oDocumentCanvas.Invalidate (rctAfter);
				}
				else
				{
					Region rgn = new Region (rctBefore);
					rgn.Union (rctAfter);
					oDocumentCanvas.Invalidate (rgn);
					rgn.Dispose ();
				}
			}
			// Returns the control point's stored position, not the dragged point.
			return pControlPoint.PointF;
		}

		/*********************************************************************
		 * Process Inputs
		 */

		public override void MouseDownLeft (System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			m_oAnnotationPolyBase = pAnnotation as AnnotationPolyBase;
			base.MouseDownLeft (e, pAnnotation);
		}

		public override void MouseUpLeft (System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			// An ALT release on a Cloud9 polygon wraps the base handling and the callout update in
			// one batch. Annotations are rebuilt in finally, even if an exception is thrown.
			AnnotationPolygon pPolygon = m_oAnnotationPolyBase as AnnotationPolygon;
			if (pPolygon != null && pPolygon.Cloud9Friend != null && ALTDown == true)
			{
				DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
				PagePosition oPagePosition = oDocumentContext != null ? oDocumentContext.GetPagePosition () : null;
				try
				{
					BatchAnnotationManager.Begin (pPolygon.Document, CoreLoc.Translated.StrEdit + " " + pPolygon.DisplayText, oPagePosition);
					base.MouseUpLeft (e, pAnnotation);
					EditCloud9.UpdateCalloutAnchorAndStart (pPolygon.Cloud9Friend, InputManager);
				}
				finally
				{
					BatchAnnotationManager.End (pPolygon.Document);
					((IRefreshView)Redline.Core).DoViewRefresh (pPolygon.Document, GraphicsUtil.RefreshFlags.RebuildAnnotations);
				}
			}
			else
			{
				base.MouseUpLeft (e, pAnnotation);
			}
		}

		/// <summary>
		/// Commits a non-group scale drag inside an annotation batch labelled with the scale-group
		/// text. The dropped point gets the same offset, snapping and aspect constraint as in
		/// ProcessPointScale. It is not applied when GraphicUtil.CompareWidthOrHeight returns true
		/// for it and the opposite corner. bBatch makes End match only a Begin that ran, and the
		/// group rectangle is cleared and annotations rebuilt in every case.
		/// </summary>
		protected override void MouseUpControlPointGroup (ControlPoint pControlPoint, BBPointF pScreenPoint)
		{
			DocumentCanvas oDocumentCanvas = ActiveDocumentCanvas;
			bool bBatch = false;
			try
			{
				// Group control points are scaled by the base class instead.
				if (pControlPoint.Group == true)
				{
					base.MouseUpControlPointGroup (pControlPoint, pScreenPoint);
					return;
				}
				DocumentContext oDocumentContext = ActiveDocumentCanvas.DocumentContext;
				PagePosition oPagePosition = oDocumentContext != null ? oDocumentContext.GetPagePosition () : null;
				BatchAnnotationManager.Begin (pControlPoint.Annotation.Document, CoreLoc.Translated.StrScaleGroup, oPagePosition);
				bBatch = true;
				AnnotationPolyBase ann = pControlPoint.Annotation as AnnotationPolyBase;
				if (ann == null) return;
				BBPointF ptPDF = oDocumentCanvas.ScreenToPDF (pScreenPoint) + pControlPoint.Offset;
				ptPDF = UnitsManager.GetSnapPointPDF (oDocumentCanvas, ptPDF);
				ptPDF = ann.BackThroughTheAAMatrix (ptPDF);

				ControlPoint pOppositeControlPoint = ann.GetOppositeControlPoint (pControlPoint);
				BBPointF ptOpposite = ann.BackThroughTheAAMatrix (pOppositeControlPoint.PointF);

				if (!InputManager.SHIFTDown || ForceAspectRatio)
				{
					ptPDF = GetShiftPointGroup (ptPDF, ptOpposite);
				}
				if (GraphicUtil.CompareWidthOrHeight (ptOpposite, ptPDF))
				{
					return;
				}

				// The constrained point is mapped back through ThroughTheAAMatrix because
				// MoveControlPoint receives page points here, as in ProcessEditControlPoint.
				ptPDF = ann.ThroughTheAAMatrix (ptPDF);
				ann.MoveControlPoint (pControlPoint, ptPDF);

				AnnotationPolygon polygon = ann as AnnotationPolygon;
				if (polygon != null && polygon.Cloud9Friend != null)
				{
					polygon.Cloud9Friend.UpdateCloud9Start ();
				}
			}
			finally
			{
				m_rGroupRect = BBRectangleF.Empty;
				if (bBatch)
				{
					BatchAnnotationManager.End (pControlPoint.Annotation.Document);
				}
				((IRefreshView)Redline.Core).DoViewRefresh (pControlPoint.Annotation.Document, GraphicsUtil.RefreshFlags.RebuildAnnotations);
			}
		}

		/// <summary>
		/// A non-group control point takes the annotation's BackThroughAAMatrixBox as the initial
		/// group rectangle.
		/// </summary>
		protected override void ControlPointGroupInit ()
		{
			if (m_oControlPoint.Group == true)
			{
				base.ControlPointGroupInit ();
			}
			else
			{
				AnnotationPolyBase ann = m_oControlPoint.Annotation as AnnotationPolyBase;
				if (ann != null)
				{
					m_rGroupInitRect = ann.BackThroughAAMatrixBox;
				}
			}
		}


		/// <summary>
		/// Returns the polygon that carries the Cloud9 link. A free text with a valid Cloud9
		/// returns its Cloud9Friend, a polygon with a Cloud9Friend returns itself, and anything
		/// else returns null.
		/// </summary>
		internal static AnnotationPolyBase GetCloud9Polygon (Annotation pAnn)
		{
			if (pAnn is AnnotationFreeText)
			{
				AnnotationFreeText oFreeText = pAnn as AnnotationFreeText;
				if (oFreeText.IsValidCloud9 ())
				{
					return oFreeText.Cloud9Friend;
				}
			}
			else if (pAnn is AnnotationPolyBase)
			{
				AnnotationPolygon polygon = pAnn as AnnotationPolygon;
				if (polygon.Cloud9Friend != null)
					return polygon;
			}
			return null;
		}


		/// <summary>
		/// A click the base class does not handle adds a point on the segment under it, when SHIFT
		/// is held or the Add edit mode is active. Angle, radius and count measures never get
		/// points, and a SHIFT add also needs IsPolyShiftCommandSupported.
		/// </summary>
		protected override bool SingleClick (Annotation pAnnotation, BBPointF pPoint)
		{
			if (base.SingleClick (pAnnotation, pPoint))
			{
				return true;
			}

			// Non-poly markup still gets here through its Cloud9 polygon, so a click on a free
			// text's cloud edits that cloud.
			AnnotationPolyBase ann = pAnnotation as AnnotationPolyBase ?? GetCloud9Polygon(pAnnotation as AnnotationMarkup); 
			if (ann != null)
			{
				if (pAnnotation is AnnotationMeasureAngle || pAnnotation is AnnotationMeasureRadius || pAnnotation is AnnotationMeasureCount)
					return false;
				if (this.SHIFTDown && !IsPolyShiftCommandSupported (ActiveDocumentCanvas, ann))
					return false;
				EditControlPoint.EditControlPointEnu? eActive = GetActiveControlPointEditType (this.InputManager);
				if (this.SHIFTDown || (eActive != null && eActive == EditControlPoint.EditControlPointEnu.Add))
				{
					return AddPoint (ann, pPoint);
				}
			}

			return false;
		}

		/// <summary>
		/// Allows SHIFT commands in three cases: nothing is selected, the poly is the only selected
		/// annotation, or the selection is only a group that is the poly or lists it as a friend.
		/// Any other selection refuses.
		/// </summary>
		private static bool IsPolyShiftCommandSupported (DocumentCanvas pDocumentCanvas, AnnotationPolyBase pAnnPoly)
		{
			DocumentContext pDc = pDocumentCanvas.DocumentContext;
			if (pDc == null)
				return false;

			int iCount = pDc.ActiveAnnotations.Count;
			if (iCount > 0)
			{
				if (iCount == 1)
				{
					if (pDc.ActiveAnnotation != pAnnPoly)
						return false;
				}
				else
				{
					Annotation pGroup;
					List<AnnotationMarkup> lpFriends;
					if (AnnotationMarkup.IsGroupOnly (pDc.ActiveAnnotations, out pGroup, out lpFriends))
					{
						if (pAnnPoly != pGroup && !lpFriends.Contains (pAnnPoly))
							return false;
					}
					else
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// During a conversion drag, a click toggles the point between curve and corner. Otherwise
		/// SHIFT or Subtract mode removes the point. Annotations are rebuilt in finally whether or
		/// not anything changed.
		/// </summary>
		protected override bool SingleClickControlPoint (ControlPoint pControlPoint)
		{
			Document oDoc = null;
			try
			{

				AnnotationPolyBase ann = pControlPoint.Annotation as AnnotationPolyBase ?? GetCloud9Polygon(pControlPoint.Annotation as AnnotationMarkup);
				if (ann == null || ann is AnnotationMeasureAngle || ann is AnnotationMeasureCount || ann is AnnotationMeasureRadius)
					return false;


				EditControlPoint.EditControlPointEnu? eActive = GetActiveControlPointEditType (this.InputManager);
				oDoc = ann.Document;
				if (m_bConvertingPoint)
				{
					return ConvertPoint (ann, pControlPoint);
				}

				if (this.SHIFTDown || (eActive != null && eActive == EditControlPoint.EditControlPointEnu.Subtract))
				{
					if (this.SHIFTDown && !IsPolyShiftCommandSupported (ActiveDocumentCanvas, ann))
						return false;
					return SubtractPoint (ann, pControlPoint);
				}
			}
			finally
			{
				((IRefreshView)Redline.Core).DoViewRefresh (oDoc, GraphicsUtil.RefreshFlags.RebuildAnnotations);
			}
			return false;
		}

		/// <summary>
		/// Decides whether to offer the arc command. It returns true when the point, taken back
		/// through BackThroughTheAAMatrix, lies near a segment whose ends differ in both X and Y.
		/// The main path is checked, then its closing segment when closed, then each alternate
		/// path. Locked, read-only or non-commentable annotations never qualify.
		/// </summary>
		internal static bool CanConvertToArc (DocumentCanvas pDocumentCanvas, AnnotationPolyBase pAnnPoly, BBPointF pScreenPoint)
		{
			if (pAnnPoly.Locked || pAnnPoly.ReadOnly) return false;

			if (!pAnnPoly.Document.DocSecurityFlags.CanComment)
				return false;

			DocumentContext pDc = pDocumentCanvas.DocumentContext;
			if (pDc == null)
				return false;
			// View scale handed to the hit test together with ADD_SENSITIVITY.
			float fScale = (pDc.Scale * Redline.BaseScaleX);

			BBPointF ptPdf = pDocumentCanvas.ScreenToPDF (pScreenPoint);
			float fLen;
			BBPointF ptBack = pAnnPoly.BackThroughTheAAMatrix (ptPdf);
			int iCount = pAnnPoly.Points.Count;
			for (int i = 1; i < iCount; i++)
			{
				PolyPointItem oFirst = pAnnPoly.Points[i - 1];
				PolyPointItem oLast = pAnnPoly.Points[i];
				if (!BBMath.Equals (oFirst.Point.X, oLast.Point.X) && !BBMath.Equals (oFirst.Point.Y, oLast.Point.Y) && GraphicUtil.TryFindNearestPointOnBezier (oFirst.Point, oFirst.ControlPointNext, oLast.ControlPointPrev, oLast.Point, ptBack, ADD_SENSITIVITY, fScale, out fLen))
				{
					return true;
				}
			}
			// The closing segment runs from the last point back to the first; iCount > 0 avoids
			// indexing an empty path.
			if (pAnnPoly.IsClosed && iCount > 0)
			{
				PolyPointItem oFirst = pAnnPoly.Points[iCount - 1];
				PolyPointItem oLast = pAnnPoly.Points[0];

				if (!BBMath.Equals (oFirst.Point.X, oLast.Point.X) && !BBMath.Equals (oFirst.Point.Y, oLast.Point.Y) && GraphicUtil.TryFindNearestPointOnBezier (oFirst.Point, oFirst.ControlPointNext, oLast.ControlPointPrev, oLast.Point, ptBack, ADD_SENSITIVITY, fScale, out fLen))
				{
					return true;
				}
			}
			List<List<PolyPointItem>> lpAlternates = pAnnPoly.AlternatePaths;
			if (lpAlternates != null)
			{
				foreach (var item in lpAlternates)
				{
					iCount = item.Count;
					for (int i = 1; i < iCount; i++)
					{
						PolyPointItem oFirst = item[i - 1];
						PolyPointItem oLast = item[i];
						if (!BBMath.Equals (oFirst.Point.X, oLast.Point.X) && !BBMath.Equals (oFirst.Point.Y, oLast.Point.Y) && GraphicUtil.TryFindNearestPointOnBezier (oFirst.Point, oFirst.ControlPointNext, oLast.ControlPointPrev, oLast.Point, ptBack, ADD_SENSITIVITY, fScale, out fLen))
						{
							return true;
						}
					}
					if (pAnnPoly.IsClosed)
					{
						PolyPointItem oFirst = item[iCount - 1];
						PolyPointItem oLast = item[0];
						if (!BBMath.Equals (oFirst.Point.X, oLast.Point.X) && !BBMath.Equals (oFirst.Point.Y, oLast.Point.Y) && GraphicUtil.TryFindNearestPointOnBezier (oFirst.Point, oFirst.ControlPointNext, oLast.ControlPointPrev, oLast.Point, ptBack, ADD_SENSITIVITY, fScale, out fLen))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the same hit test as CanConvertToArc but accepts any segment shape. It applies only
		/// when the context menu, SHIFT or the Add edit mode asks for insertion. Measure types and
		/// refused SHIFT selections never qualify.
		/// </summary>
		internal static bool CanInsertPoint (DocumentCanvas pDocumentCanvas, AnnotationPolyBase pAnnPoly, BBPointF pScreenPoint, bool pSHIFTDown, bool pContextMenu, InputManager inputManager)
		{
			if (pAnnPoly is AnnotationMeasureAngle || pAnnPoly is AnnotationMeasureRadius || pAnnPoly is AnnotationMeasureCount)
				return false;

			if (pAnnPoly.Locked || pAnnPoly.ReadOnly) return false;

			if (!pAnnPoly.Document.DocSecurityFlags.CanComment)
				return false;

			if (pSHIFTDown && !IsPolyShiftCommandSupported (pDocumentCanvas, pAnnPoly))
				return false;

			EditControlPoint.EditControlPointEnu? eActive = GetActiveControlPointEditType (inputManager);
			if ((pContextMenu == true || pSHIFTDown == true)
				|| (eActive != null && eActive.Value == EditControlPoint.EditControlPointEnu.Add))
			{
				DocumentContext pDc = pDocumentCanvas.DocumentContext;
				if (pDc == null)
					return false;

				float fScale = (pDc.Scale * Redline.BaseScaleX);
				BBPointF ptPdf = pDocumentCanvas.ScreenToPDF (pScreenPoint);
				float fLen;
				BBPointF ptBack = pAnnPoly.BackThroughTheAAMatrix (ptPdf);
				int iCount = pAnnPoly.Points.Count;
				for (int i = 1; i < iCount; i++)
				{
					PolyPointItem oFirst = pAnnPoly.Points[i - 1];
					PolyPointItem oLast = pAnnPoly.Points[i];
					if (GraphicUtil.TryFindNearestPointOnBezier (oFirst.Point, oFirst.ControlPointNext, oLast.ControlPointPrev, oLast.Point, ptBack, ADD_SENSITIVITY, fScale, out fLen))
						return true;
				}
				if (pAnnPoly.IsClosed && iCount > 0)
				{
					PolyPointItem oFirst = pAnnPoly.Points[iCount - 1];
					PolyPointItem oLast = pAnnPoly.Points[0];
					if (GraphicUtil.TryFindNearestPointOnBezier (oFirst.Point, oFirst.ControlPointNext, oLast.ControlPointPrev, oLast.Point, ptBack, ADD_SENSITIVITY, fScale, out fLen))
						return true;
				}
				List<List<PolyPointItem>> lpAlternates = pAnnPoly.AlternatePaths;
				if (lpAlternates != null)
				{
					foreach (var item in lpAlternates)
					{
						iCount = item.Count;
						for (int i = 1; i < iCount; i++)
						{
							PolyPointItem oFirst = item[i - 1];
							PolyPointItem oLast = item[i];
							if (GraphicUtil.TryFindNearestPointOnBezier (oFirst.Point, oFirst.ControlPointNext, oLast.ControlPointPrev, oLast.Point, ptBack, ADD_SENSITIVITY, fScale, out fLen))
							{
								return true;
							}
						}
						if (pAnnPoly.IsClosed)
						{
							PolyPointItem oFirst = item[iCount - 1];
							PolyPointItem oLast = item[0];

							if (GraphicUtil.TryFindNearestPointOnBezier (oFirst.Point, oFirst.ControlPointNext, oLast.ControlPointPrev, oLast.Point, ptBack, ADD_SENSITIVITY, fScale, out fLen))
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Removal is offered only on anchor ball types, after the same lock, security,
		/// SHIFT-selection and mode checks as insertion.
		/// </summary>
		internal static bool CanSubtractPoint (DocumentCanvas pDocumentCanvas, ControlPoint pControlPoint, bool pSHIFTDown, bool pContextMenu, InputManager inputManager)
		{
			Annotation pAnn = pControlPoint.Annotation;
			if (pAnn is AnnotationMeasureAngle || pAnn is AnnotationMeasureRadius || pAnn is AnnotationMeasureCount)
				return false;
			if (pAnn.Locked || pAnn.ReadOnly) return false;

			if (!pAnn.Document.DocSecurityFlags.CanComment)
				return false;

			if (pSHIFTDown && !IsPolyShiftCommandSupported (pDocumentCanvas, pAnn as AnnotationPolyBase))
				return false;

			EditControlPoint.EditControlPointEnu? eActive = GetActiveControlPointEditType (inputManager);

			if ((pContextMenu == true || pSHIFTDown == true)
				|| (eActive != null && eActive.Value == EditControlPoint.EditControlPointEnu.Subtract))
			{
				if (pControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Conversion is offered on anchor ball types when CTRL, the context menu or Convert mode
		/// asks for it. From the context menu, a handle bar is excluded.
		/// </summary>
		internal static bool CanConvertPoint (ControlPoint pControlPoint, bool pCTRLDown, bool pContextMenu, InputManager inputManager)
		{
			Annotation pAnn = pControlPoint.Annotation;
			if (pAnn is AnnotationMeasureAngle || pAnn is AnnotationMeasureRadius || pAnn is AnnotationMeasureCount)
				return false;
			if (pAnn.Locked || pAnn.ReadOnly) return false;

			if (!pAnn.Document.DocSecurityFlags.CanComment)
				return false;

			EditControlPoint.EditControlPointEnu? eActive = GetActiveControlPointEditType (inputManager);

			if ((pContextMenu == true || pCTRLDown == true)
				|| (eActive != null && eActive.Value == EditControlPoint.EditControlPointEnu.Convert))
			{
				if (pControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
				{
					if (pContextMenu && pControlPoint is ControlPointHandleBar)
						return false;
					else
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the edit mode from an EditControlPoint interaction that is either current or one
		/// level below on the interaction stack. Returns null when neither is one.
		/// </summary>
		internal static EditControlPoint.EditControlPointEnu? GetActiveControlPointEditType (InputManager inputManager)
		{
			EditControlPoint pEdit = inputManager.CurrentInteraction as EditControlPoint;
			if (pEdit != null)
			{
				return pEdit.EditType;
			}
			else if (inputManager.InteractionDepth > 1)
			{
				pEdit = inputManager.PeekInteraction (1) as EditControlPoint;
				if (pEdit != null)
				{
					return pEdit.EditType;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks every segment in flat index order and converts the first one TryConvertToArc
		/// accepts. The order is the main path, its closing segment when closed, then each
		/// alternate path with its own closing segment. Example: a closed main path of 4 points and
		/// an alternate path of 3 give the pairs (0,1), (1,2), (2,3), (3,0), (4,5), (5,6) and
		/// (6,4).
		/// </summary>
		internal bool ConvertToArc (AnnotationPolyBase pAnnPoly, BBPointF pScreenPoint)
		{
			BBPointF ptPdf = ActiveDocumentCanvas.ScreenToPDF (pScreenPoint);

			if (pAnnPoly.Locked || pAnnPoly.ReadOnly) return false;

			if (!pAnnPoly.Document.DocSecurityFlags.CanComment)
				return false;

			BuildPoints (pAnnPoly);

			int iCount = m_oPoints.Count;
			for (int i = 1; i < iCount; i++)
			{
				if (TryConvertToArc (pAnnPoly, i - 1, i, ptPdf))
					return true;
			}
			if (pAnnPoly.IsClosed && TryConvertToArc (pAnnPoly, iCount - 1, 0, ptPdf))
				return true;
			// iStart is the flat index of the current alternate path's first point.
			int iStart = iCount;
			if (m_oPointsAlternate != null)
			{
				foreach (List<PolyPointItem> lpItems in m_oPointsAlternate)
				{
					iCount = lpItems.Count;
					for (int i = 1; i < iCount; i++)
					{
						if (TryConvertToArc (pAnnPoly, iStart + i - 1, iStart + i, ptPdf))
							return true;
					}
					if (pAnnPoly.IsClosed && TryConvertToArc (pAnnPoly, iStart + iCount - 1, iStart, ptPdf))
						return true;
					iStart += iCount;
				}
			}
			return false;
		}

		/// <summary>
		/// Same segment walk as ConvertToArc, but it inserts a point on the first segment near the
		/// click.
		/// </summary>
		internal bool AddPoint (AnnotationPolyBase pAnnPoly, BBPointF pScreenPoint)
		{
			BBPointF ptPdf = ActiveDocumentCanvas.ScreenToPDF (pScreenPoint);
			if (pAnnPoly.Locked || pAnnPoly.ReadOnly) return false;

			if (!pAnnPoly.Document.DocSecurityFlags.CanComment)
				return false;

			BuildPoints (pAnnPoly);

			int iCount = m_oPoints.Count;
			for (int i = 1; i < iCount; i++)
			{
				if (TryInsertPoint (pAnnPoly, i - 1, i, ptPdf))
					return true;
			}
			if (pAnnPoly.IsClosed && TryInsertPoint (pAnnPoly, iCount - 1, 0, ptPdf))
				return true;
			int iStart = iCount;
			if (m_oPointsAlternate != null)
			{
				foreach (List<PolyPointItem> lpItems in m_oPointsAlternate)
				{
					iCount = lpItems.Count;
					for (int i = 1; i < iCount; i++)
					{
						if (TryInsertPoint (pAnnPoly, iStart + i - 1, iStart + i, ptPdf))
							return true;
					}
					if (pAnnPoly.IsClosed && TryInsertPoint (pAnnPoly, iStart + iCount - 1, iStart, ptPdf))
						return true;
					iStart += iCount;
				}
			}
			return false;
		}

		/// <summary>
		/// Turns one segment into an arc when the click is near it, choosing each handle's axis
		/// from the segment direction and the winding of its neighbourhood.
		/// </summary>
		private bool TryConvertToArc (AnnotationPolyBase pAnnPoly, int pIndex1, int pIndex2, BBPointF pPDFPoint)
		{
			DocumentContext pDc = ActiveDocumentCanvas.DocumentContext;
			if (pDc == null)
				return false;

			float fScale = (pDc.Scale * Redline.BaseScaleX);

			int iNewIndex1, iNewIndex2;
			List<PolyPointItem> lpItems1;
			GetPath (pIndex1, out lpItems1, out iNewIndex1);
			List<PolyPointItem> lpItems2;
			GetPath (pIndex2, out lpItems2, out iNewIndex2);

			// Both ends must lie in the same working path; a pair that spans two paths is refused.
			if (lpItems1 == null || iNewIndex1 < 0 ||
				lpItems2 == null || iNewIndex2 < 0 ||
				lpItems1 != lpItems2)
			{
				return false;
			}

			PolyPointItem oItem1 = lpItems1[iNewIndex1];
			PolyPointItem oItem2 = lpItems1[iNewIndex2];

			BBPointF ptBack1 = pAnnPoly.BackThroughTheAAMatrix (oItem1.Point);
			BBPointF ptBack2 = pAnnPoly.BackThroughTheAAMatrix (oItem2.Point);
			// Horizontal or vertical segments are not converted.
			if (!BBMath.Equals (ptBack1.X, ptBack2.X) && !BBMath.Equals (ptBack1.Y, ptBack2.Y))
			{
				BuildPoints (pAnnPoly);

				float fLen;
				if (GraphicUtil.TryFindNearestPointOnBezier (oItem1.Point, oItem1.ControlPointNext, oItem2.ControlPointPrev, oItem2.Point, pPDFPoint, ADD_SENSITIVITY, fScale, out fLen))
				{
					// Handle lengths are a GraphicUtil.KAPPA fraction of the segment's width and
					// height, measured between the back-mapped ends.
					float fGapX = Math.Abs (ptBack2.X - ptBack1.X) * GraphicUtil.KAPPA;
					float fGapY = Math.Abs (ptBack2.Y - ptBack1.Y) * GraphicUtil.KAPPA;
					// The neighbours before and after the segment wrap around the path. With a
					// 4-point path and the segment (3, 0), ptBack0 is point 2 and ptBack3 is point
					// 1.
					BBPointF ptBack0 = BBPointF.Empty;
					if (iNewIndex1 > 0)
					{
						ptBack0 = pAnnPoly.BackThroughTheAAMatrix (lpItems1[iNewIndex1 - 1].Point);
					}
					else
					{
						ptBack0 = pAnnPoly.BackThroughTheAAMatrix (lpItems1[lpItems1.Count - 1].Point);
					}
					BBPointF ptBack3 = BBPointF.Empty;
					if (iNewIndex2 < lpItems1.Count - 1)
					{
						ptBack3 = pAnnPoly.BackThroughTheAAMatrix (lpItems1[iNewIndex2 + 1].Point);
					}
					else
					{
						ptBack3 = pAnnPoly.BackThroughTheAAMatrix (lpItems1[0].Point);
					}

					List<PolyPointItem> lpStandardYUp = new List<PolyPointItem> ()
						{
							new PolyPointItem(ptBack0.X, ptBack0.Y),
							new PolyPointItem(ptBack1.X, ptBack1.Y),
							new PolyPointItem(ptBack2.X, ptBack2.Y),
							new PolyPointItem(ptBack3.X, ptBack3.Y),
						};

					// The winding of these four points, negated and named for a Y-up system,
					// decides which way the arc bulges.
					bool bClockwiseYUp = !GraphicUtil.IsPolygonClockWise(lpStandardYUp);

					// Each quadrant of the segment direction picks an axis for each handle.
					// Example: from (0, 0) to (100, 50) with bClockwiseYUp, the start handle goes
					// to (100·KAPPA, 0) and the end handle to (100, 50 − 50·KAPPA). The other
					// winding swaps the two axes.
					if (ptBack1.X < ptBack2.X)
					{
						if (ptBack1.Y < ptBack2.Y)
						{
							if (bClockwiseYUp)
							{
								lpItems1[iNewIndex1].ControlPointNext = new BBPointF(ptBack1.X + fGapX, ptBack1.Y);
								lpItems1[iNewIndex2].ControlPointPrev = new BBPointF(ptBack2.X, ptBack2.Y - fGapY);
							}
							else
							{
								lpItems1[iNewIndex1].ControlPointNext = new BBPointF(ptBack1.X, ptBack1.Y + fGapY);
								lpItems1[iNewIndex2].ControlPointPrev = new BBPointF(ptBack2.X - fGapX, ptBack2.Y);
							}
						}
						else
						{
							if (bClockwiseYUp)
							{
								lpItems1[iNewIndex1].ControlPointNext = new BBPointF(ptBack1.X, ptBack1.Y - fGapY);
								lpItems1[iNewIndex2].ControlPointPrev = new BBPointF(ptBack2.X - fGapX, ptBack2.Y);
							}
							else
							{
								lpItems1[iNewIndex1].ControlPointNext = new BBPointF(ptBack1.X + fGapX, ptBack1.Y);
								lpItems1[iNewIndex2].ControlPointPrev = new BBPointF(ptBack2.X, ptBack2.Y + fGapY);
							}
						}
					}
					else
					{
						if (ptBack1.Y < ptBack2.Y)
						{
							if (bClockwiseYUp)
							{
								lpItems1[iNewIndex1].ControlPointNext = new BBPointF(ptBack1.X, ptBack1.Y + fGapY);
								lpItems1[iNewIndex2].ControlPointPrev = new BBPointF(ptBack2.X + fGapX, ptBack2.Y);
							}
							else
							{
								lpItems1[iNewIndex1].ControlPointNext = new BBPointF(ptBack1.X - fGapX, ptBack1.Y);
								lpItems1[iNewIndex2].ControlPointPrev = new BBPointF(ptBack2.X, ptBack2.Y - fGapY);
							}
						}
						else
						{
							if (bClockwiseYUp)
							{
								lpItems1[iNewIndex1].ControlPointNext = new BBPointF(ptBack1.X - fGapX, ptBack1.Y);
								lpItems1[iNewIndex2].ControlPointPrev = new BBPointF(ptBack2.X, ptBack2.Y + fGapY);
							}
							else
							{
								lpItems1[iNewIndex1].ControlPointNext = new BBPointF(ptBack1.X, ptBack1.Y - fGapY);
								lpItems1[iNewIndex2].ControlPointPrev = new BBPointF(ptBack2.X + fGapX, ptBack2.Y);
							}
						}
					}

					// The handles are copied to the annotation's real items only when the working
					// copy still validates, followed by the usual refresh sequence.
					if (ValidatePoints (pAnnPoly))
					{
						List<PolyPointItem> lpRealItems;
						int iRealIndex1;
						pAnnPoly.GetPath (pIndex1, out lpRealItems, out iRealIndex1);
						int iRealIndex2;
						pAnnPoly.GetPath (pIndex2, out lpRealItems, out iRealIndex2);
						pAnnPoly.Edit ();
						lpRealItems[iRealIndex1].ControlPointNext = lpItems1[iNewIndex1].ControlPointNext;
						lpRealItems[iRealIndex2].ControlPointPrev = lpItems1[iNewIndex2].ControlPointPrev;
						pAnnPoly.SetFirstControlPointAsAnchor ();
						pAnnPoly.ReformatMeasure ();
						pAnnPoly.UpdateCloud9Friend ();
						pAnnPoly.Rebuild ();
						((IRefreshView)Redline.Core).DoViewRefresh (pAnnPoly.Document, GraphicsUtil.RefreshFlags.RebuildAnnotations);
						return true;
					}
				}
			}
			return false;
		}

		private bool TryInsertPoint (AnnotationPolyBase pAnnPoly, int pIndex1, int pIndex2, BBPointF pPDFPoint)
		{
			// To check if we are close to the segment between pIndex1 and pIndex2

			DocumentContext pDc = ActiveDocumentCanvas.DocumentContext;
			if (pDc == null)
				return false;

			float fScale = (pDc.Scale * Redline.BaseScaleX);

			// These points are in auto align coordinate space 
			int iNewIndex1, iNewIndex2;
			List<PolyPointItem> lpItems1;
			GetPath (pIndex1, out lpItems1, out iNewIndex1);
			List<PolyPointItem> lpItems2;
			GetPath (pIndex2, out lpItems2, out iNewIndex2);

			if (lpItems1 == null || iNewIndex1 < 0 ||
				lpItems2 == null || iNewIndex2 < 0 ||
				lpItems1 != lpItems2)
			{
				return false;
			}

			PolyPointItem oItem1 = lpItems1[iNewIndex1];
			PolyPointItem oItem2 = lpItems1[iNewIndex2];

			float fLen;
			// fLen is the split parameter found by the hit test. SplitBezier cuts the segment
			// there into two four-point halves: inPts1 ends at the new point and inPts2 starts
			// there.
			if (GraphicUtil.TryFindNearestPointOnBezier (oItem1.Point, oItem1.ControlPointNext, oItem2.ControlPointPrev, oItem2.Point, pPDFPoint, ADD_SENSITIVITY, fScale, out fLen))
			{
				// The point is close to those control points - make the point insertion

				bool bShouldHaveControlPoint = oItem1.HasControlPointNext || oItem2.HasControlPointPrev;

				BBPointF[] inPts1;
				BBPointF[] inPts2;
				GraphicUtil.SplitBezier (oItem1.Point, oItem1.ControlPointNext, oItem2.ControlPointPrev, oItem2.Point, fLen, out inPts1, out inPts2);

				pAnnPoly.Edit ();

				int iRealIndex1;
				List<PolyPointItem> lpRealItems;
				pAnnPoly.GetPath (pIndex1, out lpRealItems, out iRealIndex1);

				int iRealIndex2;
				pAnnPoly.GetPath (pIndex2, out lpRealItems, out iRealIndex2);

				// The neighbours take the outer handles of the two halves and the new point takes
				// the inner ones, all mapped back with BackThroughTheAAMatrix.
				if (bShouldHaveControlPoint)
				{
					lpRealItems[iRealIndex1].ControlPointNext = pAnnPoly.BackThroughTheAAMatrix (inPts1[1]);
					lpRealItems[iRealIndex2].ControlPointPrev = pAnnPoly.BackThroughTheAAMatrix (inPts2[2]);
				}

				PolyPointItem oNewItem = new PolyPointItem (pAnnPoly.BackThroughTheAAMatrix (inPts1[3]));
				if (bShouldHaveControlPoint)
				{
					oNewItem.ControlPointPrev = pAnnPoly.BackThroughTheAAMatrix (inPts1[2]);
					oNewItem.ControlPointNext = pAnnPoly.BackThroughTheAAMatrix (inPts2[1]);
				}

				// For a closing segment pIndex2 is the path start, so the new point is appended
				// after the last item instead of inserted.
				if (pIndex2 > pIndex1)
				{
					lpRealItems.Insert (iRealIndex2, oNewItem);
				}
				else
					lpRealItems.Add (oNewItem);

				pAnnPoly.SetFirstControlPointAsAnchor ();
				pAnnPoly.ReformatMeasure ();

				// The split segment's text offset is removed, and an empty offset is inserted for
				// the new second segment, so the offsets stay aligned with the segments.
				pAnnPoly.RemoveSegmentTextOffset (pIndex1, false);
				if (pIndex2 > pIndex1)
				{
					pAnnPoly.InsertEmptySegmentTextOffset (pIndex2);
				}

				pAnnPoly.Rebuild ();
				((IRefreshView)Redline.Core).DoViewRefresh (pAnnPoly.Document, GraphicsUtil.RefreshFlags.RebuildAnnotations);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes either a curve handle or a whole anchor. Each change is tried on the working
		/// copy first and applied to the annotation only when ValidatePoints accepts the result.
		/// Rotation control points report success without any change; other ball types return
		/// false.
		/// </summary>
		internal bool SubtractPoint (AnnotationPolyBase pAnnPoly, ControlPoint pControlPoint)
		{
			if (pAnnPoly.Locked || pAnnPoly.ReadOnly) return false;

			if (!pAnnPoly.Document.DocSecurityFlags.CanComment)
				return false;

			BuildPoints (pAnnPoly);

			switch (pControlPoint.BallType)
			{
					case ControlPoint.TypeEnum.Anchor:
					// A handle bar collapses the handle on its side onto the anchor.
					if (pControlPoint is ControlPointHandleBar)
					{
						ControlPointHandleBar handler = pControlPoint as ControlPointHandleBar;
						int iIndex = pAnnPoly.ControlPoints.IndexOf (handler.Reference);
						if (iIndex >= 0)
						{
							List<PolyPointItem> lpItems;
							int iNewIndex;
							GetPath (iIndex, out lpItems, out iNewIndex);
							if (lpItems == null || iNewIndex < 0)
								return false;
							PolyPointItem oLast = lpItems[iNewIndex];
							switch (handler.Direction)
							{
								case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
									oLast.ControlPointPrev = oLast.Point;
									break;

								case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
									oLast.ControlPointNext = oLast.Point;
									break;
							}

							if (ValidatePoints (pAnnPoly))
							{
								List<PolyPointItem> lpRealItems;
								int iRealIndex;
								pAnnPoly.GetPath (iIndex, out lpRealItems, out iRealIndex);
								if (lpRealItems == null || iRealIndex < 0)
									return false;
								pAnnPoly.Edit ();
								PolyPointItem oRealLast = lpRealItems[iRealIndex];
								switch (handler.Direction)
								{
									case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
										oRealLast.ControlPointPrev = oRealLast.Point;
										break;

									case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
										oRealLast.ControlPointNext = oRealLast.Point;
										break;
								}
								RebuildAnnPoly (pAnnPoly, iRealIndex);									
							}
						}
					}
					else
					{
						int iIndex = pAnnPoly.ControlPoints.IndexOf (pControlPoint);
						if (iIndex >= 0)
						{
							List<PolyPointItem> lpItems;
							int iNewIndex;
							GetPath (iIndex, out lpItems, out iNewIndex);
							if (lpItems == null || iNewIndex < 0)
								return false;
							// Removing the anchor from the working copy first lets ValidatePoints
							// decide whether the path would still be valid.
							lpItems.RemoveAt (iNewIndex);
							List<PolyPointItem> lpRealItems;
							int iRealIndex;
							if (ValidatePoints (pAnnPoly))
							{
								// Remember edit before make the new point change
								pAnnPoly.GetPath (iIndex, out lpRealItems, out iRealIndex);
								if (lpRealItems == null || iRealIndex < 0)
									return false;
								pAnnPoly.Edit ();
								lpRealItems.RemoveAt (iRealIndex);
								RebuildAnnPoly (pAnnPoly, iRealIndex);									
							}
							else if (lpItems.Count == 2 && pAnnPoly.SupportsCutouts)
							{
								int iAlternateIndex = pAnnPoly.GetPath(iIndex, out lpRealItems, out iRealIndex);
								if (lpRealItems == null || iRealIndex < 0 || iAlternateIndex < 0)
									return false;
								pAnnPoly.Edit();
								pAnnPoly.AlternatePaths.RemoveAt(iAlternateIndex);
								RebuildAnnPoly(pAnnPoly, iRealIndex);
							}
						}
					}
					return true;

					case ControlPoint.TypeEnum.Rotation:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Shared refresh after a removal: the segment text offsets on both sides of the removed
		/// point are dropped, then the Cloud9 friend and the geometry are updated and annotations
		/// are rebuilt.
		/// </summary>
		private void RebuildAnnPoly (AnnotationPolyBase pAnnPoly, int pRealIndex)
		{
			pAnnPoly.SetFirstControlPointAsAnchor ();
			pAnnPoly.ReformatMeasure ();
			pAnnPoly.RemoveSegmentTextOffset (pRealIndex - 1, false);
			pAnnPoly.RemoveSegmentTextOffset (pRealIndex, true);
			pAnnPoly.UpdateCloud9Friend ();
			pAnnPoly.Rebuild ();
			((IRefreshView)Redline.Core).DoViewRefresh (pAnnPoly.Document, GraphicsUtil.RefreshFlags.RebuildAnnotations);
		}

		/// <summary>
		/// Toggles a point between corner and curve. A point with any handle loses both handles. A
		/// point without handles gets tangent handles from GraphicUtil.GetTangentLineFromCorner,
		/// using its neighbours, whether the path is closed, and CONVERT_TO_CURVE_INDENT. The
		/// toggle runs on the working copy for validation, then repeats on the annotation's real
		/// point.
		/// </summary>
		internal bool ConvertPoint (AnnotationPolyBase pAnnPoly, ControlPoint pControlPoint)
		{
			if (pAnnPoly.Locked || pAnnPoly.ReadOnly) return false;

			if (!pAnnPoly.Document.DocSecurityFlags.CanComment)
				return false;

			BuildPoints (pAnnPoly);

			int iIndex = pAnnPoly.ControlPoints.IndexOf (pControlPoint);
			if (iIndex >= 0)
			{
				List<PolyPointItem> lpItems;
				int iNewIndex;
				GetPath (iIndex, out lpItems, out iNewIndex);
				if (lpItems == null || iNewIndex < 0)
					return false;
				PolyPointItem oLast = lpItems[iNewIndex];
				if (oLast.HasControlPointNext || oLast.HasControlPointPrev)
				{
					oLast.ControlPointPrev = oLast.Point;
					oLast.ControlPointNext = oLast.Point;
				}
				else
				{
					BBPointF pPrev;
					BBPointF pNext;
					GraphicUtil.GetTangentLineFromCorner (lpItems, iNewIndex, pAnnPoly.IsClosed, CONVERT_TO_CURVE_INDENT, out pPrev, out pNext);

					oLast.ControlPointPrev = pPrev;
					oLast.ControlPointNext = pNext;
				}
				if (ValidatePoints (pAnnPoly))
				{
					List<PolyPointItem> lpRealItems;
					int iRealIndex;
					pAnnPoly.GetPath (iIndex, out lpRealItems, out iRealIndex);
					if (lpRealItems == null || iRealIndex < 0)
						return false;
					PolyPointItem oRealLast = lpRealItems[iRealIndex];
					pAnnPoly.Edit ();
					if (oRealLast.HasControlPointNext || oRealLast.HasControlPointPrev)
					{
						oRealLast.ControlPointPrev = oRealLast.Point;
						oRealLast.ControlPointNext = oRealLast.Point;
					}
					else
					{
						BBPointF pPrev;
						BBPointF pNext;
						GraphicUtil.GetTangentLineFromCorner (lpRealItems, iRealIndex, pAnnPoly.IsClosed, CONVERT_TO_CURVE_INDENT, out pPrev, out pNext);

						oRealLast.ControlPointPrev = pPrev;
						oRealLast.ControlPointNext = pNext;
					}
					pAnnPoly.SetFirstControlPointAsAnchor ();
					pAnnPoly.ReformatMeasure ();
					pAnnPoly.UpdateCloud9Friend ();
					pAnnPoly.Rebuild ();
					((IRefreshView)Redline.Core).DoViewRefresh (pAnnPoly.Document, GraphicsUtil.RefreshFlags.RebuildAnnotations);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Screen rectangle of the caption during a drag. It is centred on the mouse end point plus
		/// pPdfOffset minus the grab offset, sized by m_oCaptionSize, and grown by 8 pixels on each
		/// side.
		/// </summary>
		protected BBRectangleF GetTextRect (BBPointF pPdfOffset)
		{
			DocumentCanvas docCanvas = ActiveDocumentCanvas;
			BBPointF pdfEndPoint = docCanvas.ScreenToPDF(EndPoint);
			BBPointF pdfTextPoint = new BBPointF(pdfEndPoint.X + pPdfOffset.X - m_oCaptionGrabOffset.X,
				pdfEndPoint.Y + pPdfOffset.Y - m_oCaptionGrabOffset.Y);
			BBRectangleF textRect = new BBRectangleF(pdfTextPoint.X - (m_oCaptionSize.Width / 2), pdfTextPoint.Y - (m_oCaptionSize.Height / 2),
				m_oCaptionSize.Width, m_oCaptionSize.Height);

			textRect = docCanvas.PDFToScreen(textRect);

			textRect.Inflate(8, 8);

			return textRect;
		}

		/// <summary>
		/// Returns the area to repaint for one caption: the union of its rectangle before and after
		/// EndPoint takes the mouse location, padded on the shorter side toward a square. Example:
		/// a union 40 wide and 100 high has its width inflated by (100 − 40) / 2 = 30.
		/// </summary>
		protected BBRectangle GetMouseMoveLeftInvalidRect(MouseEventArgs e, BBPointF pPdfOffset)
		{
			BBRectangleF textRect1 = GetTextRect(pPdfOffset);
			EndPoint = e.Location.ToBB ();
			BBRectangleF textRect2 = GetTextRect(pPdfOffset);

			BBRectangle invalidRect = BBRectangle.Round(GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { textRect1, textRect2 }));

			invalidRect.Inflate(invalidRect.Height < invalidRect.Width ? 0 : (invalidRect.Height - invalidRect.Width) / 2, invalidRect.Width < invalidRect.Height ? 0 : (invalidRect.Width - invalidRect.Height) / 2);

			return invalidRect;
		}

		/// <summary>
		/// Without a caption drag, the base handling runs. Otherwise each dragged segment caption
		/// is shifted by the difference between its default position and the current one, and their
		/// repaint areas are joined. When several captions move, 10 more pixels are added.
		/// </summary>
		protected void DoMouseMoveLeft (MouseEventArgs e, Annotation pAnnotation, bool pMovingCaption, BBPointF pCaptionPosition)
		{
			if (!pMovingCaption)
			{
				base.MouseMoveLeft (e, pAnnotation);
				return;
			}

			BBPointF pCurrentDefaultPosition = MeasurementHelpers.GetDragCaptionPosition(m_iMouseSegmentIndex, pAnnotation, pCaptionPosition, m_oMouseTextCommand);

			List<BBRectangleF> rects = new List<BBRectangleF>();
			BBRectangle totalInvalidRect = new BBRectangle();

			foreach (Tuple<int, APDFTextCommand> segmentInfo in GetMouseDragInfo())
			{
				BBPointF segmentDefaultPosition = MeasurementHelpers.GetDragCaptionPosition(segmentInfo.Item1, pAnnotation, pCaptionPosition, segmentInfo.Item2);
				BBPointF offsetDelta = segmentDefaultPosition - pCurrentDefaultPosition;

				totalInvalidRect = GetMouseMoveLeftInvalidRect (e, offsetDelta);
				rects.Add(totalInvalidRect);
			}
			totalInvalidRect = BBRectangle.Round (GraphicUtil.FindBoundingBoxRectangles (rects));
			if (m_oMouseSegmentIndices.Count > 1)
			{
				totalInvalidRect.Inflate(10, 10);
			}
			ActiveDocumentCanvas.Invalidate(totalInvalidRect.ToGDI ());
		}

		protected BBPointF GetCaptionOffset (Annotation pAnnotation, BBPointF pCaptionPositionDefault, bool pIsDraggingSegmentText)
		{
			// Calculate caption position offset
			BBPointF pdfEndPoint = ActiveDocumentCanvas.ScreenToPDF (EndPoint);

			// X & Y transformed and adjusted even if text is not rotated in order to create a relative position that stays consistent with annotation rotation, etc.
			BBPointF pdfOffsetCaptionPosition = pAnnotation.BackThroughTheAAMatrix (new BBPointF (pdfEndPoint.X - m_oCaptionGrabOffset.X,
				pdfEndPoint.Y - m_oCaptionGrabOffset.Y));

			BBPointF pdfDefaultCaptionPosition = pCaptionPositionDefault;

			// For a segment caption, the reference is the drag start point, also less the grab
			// offset, so the result is just the drag distance in annotation space.
			if (pIsDraggingSegmentText)
			{
				pdfEndPoint = ActiveDocumentCanvas.ScreenToPDF(StartPoint);
				pdfDefaultCaptionPosition = pAnnotation.BackThroughTheAAMatrix(new BBPointF(pdfEndPoint.X - m_oCaptionGrabOffset.X,
					pdfEndPoint.Y - m_oCaptionGrabOffset.Y));
			}

			// This position is relative to the annotation (not page), this supports the case where the annotation is changed
			// after the caption was draged, the caption will be moved as well
			return new BBPointF (pdfOffsetCaptionPosition.X - pdfDefaultCaptionPosition.X,
					pdfOffsetCaptionPosition.Y - pdfDefaultCaptionPosition.Y);
		}

		/// <summary>
		/// Rotates the caption position by −pRotation about the screen centre of pRect. With zero
		/// rotation, both ref values are left as given.
		/// </summary>
		protected void UpdateMatrixAndCaptionPos(DocumentCanvas pDocumentCanvas, float pRotation, BBRectangleF pRect, ref BBMatrix pMatrix, ref BBPointF pCaptionPos)
		{
			// Rotate the text according to the attached segment
			BBPointF[] posToTransform = new BBPointF[] { pCaptionPos };

			if (pRotation != 0)
			{
				BBRectangleF annRectScreen = pDocumentCanvas.PDFToScreen (pRect);

				float centerX = annRectScreen.X + annRectScreen.Width / 2f;
				float centerY = annRectScreen.Y + annRectScreen.Height / 2f;

				pMatrix = BBMatrix.Identity;
				pMatrix.Translate (centerX, centerY);
				pMatrix.Rotate (-pRotation);
				pMatrix.Translate (-centerX, -centerY);

				pMatrix.TransformPoints (posToTransform);

				pCaptionPos = posToTransform[0];
			}
		}

		protected bool IsDraggingSegmentText
		{
			get { return m_iMouseSegmentIndex > -1; }
		}

		/// <summary>
		/// An index of -1 clears the multi-drag selection. With SHIFT, the segment and its text
		/// command are added to the selections and duplicates are dropped; without SHIFT they
		/// replace the selections.
		/// </summary>
		protected void DoUpdateMouseSegmentIndices(int pMouseSegmentIndex, APDFTextCommand pMouseTextCommand)
		{
			if (pMouseSegmentIndex == -1)
			{
				m_oMouseSegmentIndices.Clear();
				m_oMouseTextCommands.Clear();
				return;
			}
			if (pMouseSegmentIndex != -1)
			{
				if (SHIFTDown)
				{
					m_oMouseSegmentIndices.Add(pMouseSegmentIndex);
					m_oMouseSegmentIndices = m_oMouseSegmentIndices.Distinct().ToList();

					m_oMouseTextCommands.Add(pMouseTextCommand);
					m_oMouseTextCommands = m_oMouseTextCommands.Distinct().ToList();
				}
				else
				{
					m_oMouseSegmentIndices.Clear();
					m_oMouseSegmentIndices.Add(pMouseSegmentIndex);

					m_oMouseTextCommands.Clear();
					m_oMouseTextCommands.Add(pMouseTextCommand);
				}
			}
		}

		/// <summary>
		/// The drag counts once the mouse has moved more than 1 pixel on either axis, or more than
		/// 3 pixels when several segments are dragged. For example, a 2-pixel move with two
		/// segments is not enough.
		/// </summary>
		protected bool MovedMinimumDistance
		{
			get 
			{
				float horizontalMove = Math.Abs(EndPoint.X - StartPoint.X);
				float verticalMove = Math.Abs(EndPoint.Y - StartPoint.Y);
				float CAPTION_DRAG_SENSITIVITY = this.m_oMouseSegmentIndices.Count > 1 ? 3f : 1f;
				return horizontalMove > CAPTION_DRAG_SENSITIVITY || verticalMove > CAPTION_DRAG_SENSITIVITY;
			}
		}

		/// <summary>
		/// Returns the appropriate list of indexes and text commands for the current caption drag state
		/// </summary>
		protected List<Tuple<int, APDFTextCommand>> GetMouseDragInfo()
		{
			List<Tuple<int, APDFTextCommand>> segmentInfoList = new List<Tuple<int, APDFTextCommand>>();

			// Selected segments are paired by position with their text commands. With none
			// selected, the single current segment and command are used.
			if (m_oMouseSegmentIndices.Count != 0)
			{
				for (int i = 0; i < m_oMouseSegmentIndices.Count; i++)
				{
					Tuple<int, APDFTextCommand> segmentInfo = new Tuple<int, APDFTextCommand>(m_oMouseSegmentIndices[i], m_oMouseTextCommands[i]);
					segmentInfoList.Add(segmentInfo);
				}
			}
			else
			{
				Tuple<int, APDFTextCommand> segmentInfo = new Tuple<int, APDFTextCommand>(m_iMouseSegmentIndex, m_oMouseTextCommand);
				segmentInfoList.Add(segmentInfo);
			}

			return segmentInfoList;
		}

		/// <summary>
		/// Draws one dragged caption, and draws nothing before the minimum drag distance is
		/// reached. The caption is placed at the end point plus the offset between this segment's
		/// default position and the current one, and rotated about the annotation. It is optionally
		/// turned by pDragCaptionRotation, then scaled to the view and rotated by the page rotation
		/// before rendering in a rectangle of the caption size.
		/// </summary>
		protected void DoPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics, DocumentContext pDc, int pMouseSegmentIndex, APDFTextCommand pMouseTextCommand, Annotation pAnnotation, 
			BBPointF pCaptionPosition, float pRotation, float pDragCaptionRotation, PDFTextData pTextData, PDFRichText pPDFRichText, bool pMovingCaption)
		{
			if (pMovingCaption && !MovedMinimumDistance)
			{
				return;
			}
			BBPointF pCurrentPosition = MeasurementHelpers.GetDragCaptionPosition(m_iMouseSegmentIndex, pAnnotation, pCaptionPosition, m_oMouseTextCommand);
			BBPointF pCurrentDefaultPosition = MeasurementHelpers.GetDragCaptionPosition(pMouseSegmentIndex, pAnnotation, pCaptionPosition, pMouseTextCommand);
			BBPointF offsetDeltaNoRotation = pCurrentDefaultPosition - pCurrentPosition;

			BBPointF pdfEndPoint = pDocumentCanvas.ScreenToPDF(EndPoint);
			BBPointF textPointScreen = pDocumentCanvas.PDFToScreen(
				new BBPointF(pdfEndPoint.X + offsetDeltaNoRotation.X - m_oCaptionGrabOffset.X, pdfEndPoint.Y + offsetDeltaNoRotation.Y - m_oCaptionGrabOffset.Y));

			BBMatrix identityMatrix = BBMatrix.Identity;
			// transformation matrix is in the device space
			float caretRotation = pRotation;
			// This call only moves textPointScreen; the matrix it builds is replaced on the next
			// lines.
			UpdateMatrixAndCaptionPos(pDocumentCanvas, caretRotation, pAnnotation.Rect, ref identityMatrix, ref textPointScreen);

			float sScaleX = pDc.Scale * Redline.BaseScaleX;
			float sScaleY = pDc.Scale * Redline.BaseScaleY;
			identityMatrix = BBMatrix.Identity;

			// Any pDragCaptionRotation other than 9999 turns a non-segment caption about its
			// screen point by 360 minus the caret rotation, plus that value.
			if (pDragCaptionRotation != 9999f && !IsDraggingSegmentText)
			{
				identityMatrix.RotateAt(360 - caretRotation + pDragCaptionRotation, textPointScreen);
			}

			MeasurementHelpers.UpdateDraggingMatrixWithRotation(textPointScreen, IsDraggingSegmentText, pMouseTextCommand, pAnnotation.Page, identityMatrix);

			// The translation places the caption's top-left corner so its centre lands on
			// textPointScreen, using the caption size scaled to the view.
			identityMatrix.Translate(textPointScreen.X - (m_oCaptionSize.Width / 2) * sScaleX, textPointScreen.Y - (m_oCaptionSize.Height / 2) * sScaleY);

			identityMatrix.Scale(sScaleX, sScaleY);
			identityMatrix.Rotate(pDc.Rotation);
			pGraphics.MultiplyTransform(identityMatrix);

			BBRectangleF oRect = new BBRectangleF(0, 0, m_oCaptionSize.Width, m_oCaptionSize.Height);

			PDFRichText mouseRichText = null;
			string mouseUnits = string.Empty;
			MeasurementHelpers.UpdateMouseText(pTextData, pMouseTextCommand, pPDFRichText, ref mouseRichText, ref mouseUnits);

			if (mouseRichText != null)
			{
				mouseRichText.Render (pGraphics, oRect, ARTRenderer.RenderModeEnu.Normal, ARTRenderer.DisplayModeEnu.LeaderLine);
			}
		}

		protected void UpdateCaptionSize(PDFTextData pPDFTextData, PDFRichText pRichText)
		{
			// The layout box is effectively unbounded, so the line-returns-only size reflects the text alone.
			// The caption size is the largest width and height over all the dragged segments.
			BBRectangleF rect = new BBRectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
			m_oCaptionSize = BBSizeF.Empty;

			foreach (Tuple<int, APDFTextCommand> segmentInfo in GetMouseDragInfo())
			{
				PDFRichText mouseRichText = null;
				string mouseUnits = string.Empty;
				MeasurementHelpers.UpdateMouseText(pPDFTextData, segmentInfo.Item2, pRichText, ref mouseRichText, ref mouseUnits);

				DeviceRTRenderer renderer = new DeviceRTRenderer(mouseRichText, rect, DradeZa.Fonts.RichText.Renderers.ARTRenderer.DisplayModeEnu.LeaderLine, DradeZa.Fonts.RichText.Renderers.ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
				BBSizeF size = renderer.GetPreferredSize(DradeZa.Fonts.RichText.Renderers.ARTRenderer.WordWrapModeEnu.LineReturnsOnly);

				// Example: segment captions of 40 by 12 and 30 by 20 give a caption size of 40 by
				// 20.
				m_oCaptionSize.Width = Math.Max(m_oCaptionSize.Width, size.Width);
				m_oCaptionSize.Height = Math.Max(m_oCaptionSize.Height, size.Height);
			}
		}

		/// <summary>
		/// Also re-enables the one-time adjacent-move analytics event.
		/// </summary>
		private void RedlineOnAnnotationsSwitch(List<Annotation> pAnnotations)
		{
			// Annotation selection has changed - reset control variables
			_dateTimeLastControlPointMoved = DateTime.MinValue;
			_lastControlPointMoved = null;
			_canLogControlPointMoves = true;
		}
	}
}
