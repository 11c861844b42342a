/*
 * Lets the user draw either a rectangle, by dragging, or a polygon, vertex by vertex and
 * optionally with Bezier curve segments, on the active document canvas, and hands the finished
 * shape to event listeners or to an overriding subclass. Vertices are kept in PDF coordinates in
 * m_oPDFVerts, while the pointer is kept in screen coordinates, and the canvas converts between
 * the two on every read. A press (DoAddVertex) starts a shape or adds a vertex, a move with the
 * button held updates the floating segment and may turn the drag into a curve, and the release
 * finishes a rectangle or turns the drag into control points; Return, C and Backspace finish,
 * close or undo. Two mode fields steer all of this: m_eFloatMode says whether a polyline or a
 * rectangle is being built between clicks, and m_eDragMode says what the current drag is shaping.
 * Before a vertex, curve or closing segment is accepted, the Filter methods flatten the curves and
 * reject self-crossing unless a subclass allows it.
 */
using System;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;

namespace Mirilix.Framework.View.Input.Select
{
	/// <summary>
	/// Subclasses shape the behaviour through the virtual Allow properties, PointCountRequired, the
	/// Filter methods and the hook methods; the base turns snapping to its own vertices and
	/// self-intersection off, and turns curves, polygons, rectangles, click-closing and
	/// double-click finishing on.
	/// </summary>
	public class SelectPolyOrRectangle : AInteraction
	{
		/// <summary>
		/// Receives the list built by ClonePDFVerts, not m_oPDFVerts itself, so a later Reset does
		/// not empty the list a handler holds.
		/// </summary>
		public delegate void SelectPolygonHandler(List<PolyPointItem> pPoints);
		/// <summary>
		/// pRectangle is in screen coordinates, not PDF, and is normalised to a positive width and
		/// height; pRightToLeft is true when the drag ended to the left of where it started.
		/// </summary>
		public delegate void SelectRectangleHandler(BBRectangleF pRectangle, bool pRightToLeft);

		/// <summary>
		/// Vertices of the shape in PDF coordinates, in drawing order; each may carry previous and
		/// next control points that make the adjoining segments Bezier curves. Cleared by Reset, by
		/// the start of a new line and by FinishRectangle before it writes the corners.
		/// </summary>
		protected List<PolyPointItem> m_oPDFVerts;

		/// <summary>
		/// Current pointer in screen coordinates, after snapping when snapping was requested;
		/// PDFMousePoint converts it on each read, so the PDF value follows the canvas's current
		/// mapping.
		/// </summary>
		private BBPointF m_oScreenMousePoint;
		/// <summary>
		/// Set when BeginGettingLine refused the first click; the release and left-button moves are
		/// then ignored until a later accepted first click clears it.
		/// </summary>
		private bool m_bLineRejected;
		/// <summary>
		/// One-shot flag set by SkipNextMouseMove and consumed by the next MouseMove, which then
		/// does nothing else.
		/// </summary>
		private bool m_bSkipNextMouseMove;

		/// <summary>
		/// Screen point of the last press, used by MouseMoveLeft to tell a drag of 6 pixels or more
		/// from a click; the release resets it to empty.
		/// </summary>
		private BBPointF m_oMouseDownPoint;

		/// <summary>
		/// What the current left-button drag is shaping; chosen on the press or during the drag and
		/// put back to None in the finally block of every release that passes IsValidPoint.
		/// </summary>
		protected PolyDragModeEnum m_eDragMode;
		/// <summary>
		/// Whether a polyline (Line) or a click-click rectangle (Rectangle) is under construction
		/// between clicks; None when idle or when a rectangle drag has moved away from its start.
		/// </summary>
		protected PolyFloatModeEnum m_eFloatMode;

		/// <summary>
		/// Set by FinishDrawing and DoCloseInteraction, cleared by the constructor and by Reset.
		/// </summary>
		private bool m_bIsComplete;

		/// <summary>
		/// When not empty, SetScreenMousePoint also repaints the box from this screen point to the
		/// raw pointer; this class itself only ever resets it to empty.
		/// </summary>
		protected BBPointF m_oTotalSegmentLengthEndPoint = BBPointF.Empty;

		/// <summary>
		/// The area of a label a subclass draws beside the shape; repainted with the shape.
		/// </summary>
		protected BBRectangleF _textRect = BBRectangleF.Empty;

		/// <summary>
		/// Rectangle drags from the first vertex to the opposite corner, Curve bends the segment
		/// that ends at the last vertex, and CurveClose bends the segment back into the first
		/// vertex and closes the shape.
		/// </summary>
		protected enum PolyDragModeEnum
		{
			Rectangle,
			Curve,
			CurveClose,
			None
		}

		/// <summary>
		/// Only Line makes AutoPan follow mouse moves and lets UndoLastPoint remove vertices.
		/// </summary>
		protected enum PolyFloatModeEnum
		{
			Rectangle,
			Line,
			None
		}

		public event SelectPolygonHandler OnSelectPolygon;
		public event SelectRectangleHandler OnSelectRectangle;

		/// <summary>
		/// Builds the interaction without input, units or batch-annotation managers, passing only
		/// the key on to the base constructor.
		/// </summary>
		public SelectPolyOrRectangle(string pKey)
			: this(null, null, null, pKey)
		{
		}

		public SelectPolyOrRectangle(InputManager pInputManager, Mirilix.Framework.Support.Units.UnitsManager pUnitsManager, Mirilix.Framework.Support.Annotations.BatchAnnotationManager pBatchAnnotationManager, string pKey)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			IsComplete = false;
			m_oPDFVerts = new List<PolyPointItem>();
			m_bSkipNextMouseMove = false;
		}

		/// <summary>
		/// Makes the next MouseMove return at once, so that move event leaves the stored pointer as
		/// it is, and stops the extra length-label repaint.
		/// </summary>
		protected void SkipNextMouseMove()
		{
			m_bSkipNextMouseMove = true;
			m_oTotalSegmentLengthEndPoint = BBPointF.Empty;
		}

		/// <summary>
		/// Allows the interaction whatever security flags the document carries.
		/// </summary>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return true;
		}

		/// <summary>
		/// Changing page discards any shape in progress, together with the extra snap points,
		/// through Reset.
		/// </summary>
		public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			Reset();
		}

		public override void OnDocumentContextSwitch(DocumentContext pDocumentContext)
		{
			Reset();
		}

		/// <summary>
		/// When a subclass enables AllowSnapVerts, the vertex list is registered with the units
		/// manager as additional snap points; Reset clears them again.
		/// </summary>
		public override void Init()
		{
			base.Init();

			if (AllowSnapVerts)
			{
				Redline.Core.UnitsManager.SetAdditionalSnapPoints(m_oPDFVerts);
			}
		}

		/// <summary>
		/// Returns the field itself, so a caller that changes this list changes the shape in
		/// progress.
		/// </summary>
		public List<PolyPointItem> Verts
		{
			get { return m_oPDFVerts; }
		}

		public bool IsComplete
		{
			get { return m_bIsComplete; }
			protected set { m_bIsComplete = value; }
		}

		/// <summary>
		/// Read only by Init.
		/// </summary>
		protected virtual bool AllowSnapVerts
		{
			get { return false; }
		}

		/// <summary>
		/// True makes each of the four crossing filters in this class return false at once.
		/// </summary>
		protected virtual bool AllowSelfIntersection
		{
			get { return false; }
		}

		protected virtual bool AllowCurves
		{
			get { return true; }
		}

		/// <summary>
		/// When true, closing at the first vertex (by click, C, a closing curve or a rectangle)
		/// appends a copy of the first vertex as an extra last vertex, double click finishes with
		/// only two vertices, and Paint draws no closing segment once the polyline is no longer
		/// open.
		/// </summary>
		protected virtual bool AllowUnclosed
		{
			get { return false; }
		}

		protected virtual bool AllowPolygon
		{
			get { return true; }
		}

		protected virtual bool AllowRectangle
		{
			get { return true; }
		}

		/// <summary>
		/// Whether a double click ends the shape.
		/// </summary>
		protected virtual bool CanDoubleClickToEnd => true;

		/// <summary>
		/// Gates only closing by a click near the first vertex; C and Return can still close the
		/// shape.
		/// </summary>
		protected virtual bool AllowClickClosed
		{
			get { return true; }
		}

		/// <summary>
		/// -1 means any number of vertices. A positive value finishes the shape in DoAddVertex as
		/// soon as the list reaches that count and lets Return finish only when exactly one vertex
		/// is missing; values from 0 to 3 also keep a first drag from ever becoming a rectangle.
		/// </summary>
		protected virtual int PointCountRequired
		{
			get { return -1; }
		}

		/// <summary>
		/// Receives the snapped screen point of the first click; returning false rejects the whole
		/// shape and sets m_bLineRejected.
		/// </summary>
		protected virtual bool BeginGettingLine(BBPointF pPoint)
		{
			return true;
		}

		/// <summary>
		/// Called after each vertex is appended; the base refreshes the whole display only when
		/// that vertex is the first.
		/// </summary>
		protected virtual void VertAdded(PolyPointItem pPoint)
		{
			if (m_oPDFVerts.Count == 1)
			{
				Redline.Core.RefreshDisplay();
			}
		}

		/// <summary>
		/// Called after a drag has changed a vertex's control points.
		/// </summary>
		protected virtual void HandleBarUpdated(PolyPointItem pPoint)
		{
		}

		/// <summary>
		/// Paint calls this only while a polyline is open, feedback was drawn, no curve drag is
		/// active and the segment from the pointer back to the first vertex passes
		/// FilterMousePoint; the base draws nothing.
		/// </summary>
		protected virtual void DrawClosingLine(DocumentCanvas pDocumentCanvas,
			APDFGraphics pGraphics)
		{
		}

		/// <summary>
		/// Builds a new list of point.Clone() results in the same order; FinishDrawing hands this
		/// list, not m_oPDFVerts, to SelectPolygon.
		/// </summary>
		protected List<PolyPointItem> ClonePDFVerts()
		{
			List<PolyPointItem> result = new List<PolyPointItem>();
			foreach (PolyPointItem point in m_oPDFVerts)
			{
				result.Add(point.Clone());
			}
			return result;
		}

		/// <summary>
		/// Converts the screen point to PDF and stores it at index; an index at or past the end
		/// appends one new vertex instead, which is why callers pass Count to add a vertex.
		/// </summary>
		private void SetScreenVert(BBPointF value, int index)
		{
			DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
			if (index >= m_oPDFVerts.Count)
			{
				m_oPDFVerts.Add(new PolyPointItem(activeDocumentCanvas.ScreenToPDF(value)));
			}
			else
			{
				m_oPDFVerts[index].Point = activeDocumentCanvas.ScreenToPDF(value);
			}
		}

		protected BBPointF GetScreenVert(int index)
		{
			return ActiveDocumentCanvas.PDFToScreen(m_oPDFVerts[index].Point);
		}

		protected BBPointF GetScreenPoint(PolyPointItem pPoint)
		{
			return ActiveDocumentCanvas.PDFToScreen(pPoint.Point);
		}

		/// <summary>
		/// These accessors index the list directly, so on an empty list they throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		protected PolyPointItem LastPDFPolyPoint
		{
			get { return m_oPDFVerts[m_oPDFVerts.Count - 1]; }
		}

		protected BBPointF LastPDFVert
		{
			get { return m_oPDFVerts[m_oPDFVerts.Count - 1].Point; }
		}

		protected BBPointF LastScreenVert
		{
			get
			{
				return ActiveDocumentCanvas.PDFToScreen(LastPDFVert);
			}
		}

		protected BBPointF FirstPDFVert
		{
			get { return m_oPDFVerts[0].Point; }
		}

		protected BBPointF FirstScreenVert
		{
			get { return ActiveDocumentCanvas.PDFToScreen(FirstPDFVert); }
		}

		/// <summary>
		/// The setter converts a PDF point to screen and stores it without snapping, notifying or
		/// repainting, unlike the ScreenMousePoint setter.
		/// </summary>
		protected BBPointF PDFMousePoint
		{
			get { return ActiveDocumentCanvas.ScreenToPDF(m_oScreenMousePoint); }
			set { m_oScreenMousePoint = ActiveDocumentCanvas.PDFToScreen(value); }
		}

		/// <summary>
		/// Moves the pointer and repaints only what changed. It unions into one region the bounds
		/// of the old drag feedback and of the box from the first vertex to the old pointer, stores
		/// the new point, then adds the same bounds for the new point plus the length-label and
		/// text areas, and invalidates that region once. Each box is grown by InvalidateInflator;
		/// with no vertices nothing is invalidated.
		/// </summary>
		protected void SetScreenMousePoint(BBPointF pValue, bool pUpdateMouse, bool pDoSnap)
		{
			float inflator = InvalidateInflator;

			DocumentCanvas documentCanvas = ActiveDocumentCanvas;
			int vertCount = m_oPDFVerts.Count;
			Region region = new Region();
			region.MakeEmpty();

			if (vertCount > 0)
			{
				//invalidate old line - to mouse position
				InvalidateDragLines(documentCanvas, region);

				// invalidate old area
				BBRectangleF oldRect = GraphicUtil.FindBoundingBoxPoints(new[]
				{
					ScreenMousePoint,
					GetScreenVert(0)
				});

				oldRect.Inflate(inflator, inflator);

				region.Union(oldRect.ToGDI());
			}

			// pDoSnap false keeps the raw point; otherwise the units manager snaps it to content
			// or markup as configured.
			if (pDoSnap)
			{
				// With Shift held and a snap target enabled, the pointer is first constrained by
				// GetShiftPoint relative to an anchor vertex and then snapped along that result;
				// with no vertex yet there is no anchor, so it falls back to a plain snap.
				if (SHIFTDown && (SupportSnapToContent || SupportSnapToMarkup))
				{
					if (vertCount > 0)
					{
						BBPointF pdfValue = documentCanvas.ScreenToPDF(pValue);
						BBPointF pdfVert = LastPDFVert;

						// While closing with a curve the anchor is the first vertex, because the
						// drag is shaping the segment that ends there.
						if (m_eDragMode == PolyDragModeEnum.CurveClose)
						{
							pdfVert = FirstPDFVert;
						}

						PDFVectorDataSnapAngle angle;
						var line = GetShiftPoint(pdfValue, pdfVert, out angle);

						m_oScreenMousePoint = documentCanvas.PDFToScreen(Redline.Core.UnitsManager.GetSnapPointPDF(
							documentCanvas,
							line,
							angle,
							SupportSnapToContent,
							SupportSnapToMarkup,
							true));
					}
					else
					{
						m_oScreenMousePoint = Redline.Core.UnitsManager.GetSnapPointScreen(
							documentCanvas,
							pValue,
							SupportSnapToContent,
							SupportSnapToMarkup,
							true);
					}
				}
				else
				{
					m_oScreenMousePoint =
						Redline.Core.UnitsManager.GetSnapPointScreen(
							documentCanvas,
							pValue,
							SupportSnapToContent,
							SupportSnapToMarkup,
							true);
				}
			}
			else
			{
				m_oScreenMousePoint = pValue;
			}

			// pUpdateMouse lets a subclass see, through MousePointUpdated, the PDF position after
			// snapping.
			if (pUpdateMouse)
			{
				MousePointUpdated(PDFMousePoint);
			}

			if (vertCount > 0)
			{
				// invalidate new line
				InvalidateDragLines(documentCanvas, region);

				// invalidate new area
				BBRectangleF rect = GraphicUtil.FindBoundingBoxPoints(new[]
				{
					ScreenMousePoint,
					GetScreenVert(0)
				});

				rect.Inflate(inflator, inflator);

				region.Union(rect.ToGDI());

				// This box runs to the raw pValue, not to the snapped pointer.
				if (!m_oTotalSegmentLengthEndPoint.IsEmpty)
				{
					rect = GraphicUtil.FindBoundingBoxPoints(new[]
					{
						m_oTotalSegmentLengthEndPoint,
						pValue
					});
					rect.Inflate(inflator, inflator);
					region.Union(rect.ToGDI());
				}

				// Keeps a label that a subclass draws beside the shape repainted as the pointer
				// moves.
				if (_textRect != BBRectangleF.Empty)
				{
					rect = _textRect;
					rect.Inflate(inflator, inflator);
					region.Union(rect.ToGDI());
				}

				documentCanvas.Invalidate(region);
			}
			// The GDI region is disposed on every path, including when nothing was invalidated.
			region.Dispose();
		}

		/// <summary>
		/// Assigning always snaps and notifies MousePointUpdated; SetScreenMousePoint can skip
		/// either.
		/// </summary>
		protected BBPointF ScreenMousePoint
		{
			get { return m_oScreenMousePoint; }
			set
			{
				SetScreenMousePoint(value, true, true);
			}
		}

		/// <summary>
		/// Runs ProcessDragLines with handlers that, instead of drawing, add each line's or curve's
		/// bounding box, grown by InvalidateInflator, to pRegion. A curve's box covers both ends
		/// and both control points, which contains the whole cubic Bezier.
		/// </summary>
		private bool InvalidateDragLines(DocumentCanvas pDocumentCanvas, Region pRegion)
		{
			float inf = InvalidateInflator;
			return ProcessDragLines(
				pDocumentCanvas,
				(p1, p2) =>
				{
					BBRectangleF rect = GraphicUtil.FindBoundingBoxPoints(new[]
					{
						p1,
						p2
					});

					rect.Inflate(inf, inf);

					pRegion.Union(rect.ToGDI());
				},
				(p1, p2, p3, p4) =>
				{
					BBRectangleF rect = GraphicUtil.FindBoundingBoxPoints(new[]
					{
						p1,
						p2,
						p3,
						p4
					});

					rect.Inflate(inf, inf);

					pRegion.Union(rect.ToGDI());
				},
				(p1, p2) =>
				{
					BBRectangleF rect = GraphicUtil.FindBoundingBoxPoints(new[]
					{
						p1,
						p2
					});

					rect.Inflate(inf, inf);

					pRegion.Union(rect.ToGDI());
				});
		}

		/// <summary>
		/// Margin in screen pixels added on every side of each repainted box; 12 by default.
		/// </summary>
		protected virtual float InvalidateInflator
		{
			get { return 12.0f; }
		}

		/// <summary>
		/// Removes vertices only while a polyline is being built; removing the last one ends the
		/// shape by setting the float mode to None and refreshes the whole display. The result
		/// tells InterceptUndo whether the undo was consumed here.
		/// </summary>
		protected virtual bool UndoLastPoint()
		{
			if ((m_eFloatMode == PolyFloatModeEnum.Line) && (m_oPDFVerts.Count > 0))
			{
				m_oPDFVerts.RemoveAt(m_oPDFVerts.Count - 1);
				if (m_oPDFVerts.Count == 0)
				{
					m_eFloatMode = PolyFloatModeEnum.None;
					Redline.Core.RefreshDisplay();
				}
				ActiveDocumentCanvas.Invalidate();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Claims the undo command only when a vertex was removed; otherwise returns false.
		/// </summary>
		public override bool InterceptUndo()
		{
			if (UndoLastPoint())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Redo is never handled here: it switches the input manager to its default interaction and
		/// returns false.
		/// </summary>
		public override bool InterceptRedo()
		{
			Redline.Core.InputManager.SetDefaultInteraction();
			return false;
		}

		public override bool InterceptsUndoRedo
		{
			get { return true; }
		}

		/// <summary>
		/// Reports Yes while any vertex exists, otherwise leaves the decision to the default.
		/// </summary>
		public override UndoRedoRetVal CanUndo
		{
			get
			{
				if (m_oPDFVerts.Count > 0)
				{
					return UndoRedoRetVal.Yes;
				}

				return UndoRedoRetVal.Default;
			}
		}

		public override UndoRedoRetVal CanRedo
		{
			get { return UndoRedoRetVal.Default; }
		}

		protected virtual void MousePointUpdated(BBPointF pPDFMousePoint)
		{
		}

		/// <summary>
		/// Returns to the idle state: no vertices, empty pointer, both modes None, rejection
		/// cleared, extra snap points removed and the text area emptied, and then lets the base
		/// reset run.
		/// </summary>
		public override void Reset()
		{
			m_oPDFVerts.Clear();
			m_oScreenMousePoint = BBPointF.Empty;
			m_eFloatMode = PolyFloatModeEnum.None;
			m_eDragMode = PolyDragModeEnum.None;
			m_bLineRejected = false;

			Redline.Core.UnitsManager.ClearAdditionalSnapPoints();

			IsComplete = false;
			_textRect = BBRectangleF.Empty;
			base.Reset();
		}

		/// <summary>
		/// While a polyline is open the view auto-pans on mouse moves; otherwise the base decides.
		/// </summary>
		internal protected override AutoPanTypeEnu AutoPan
		{
			get
			{
				if (m_eFloatMode == PolyFloatModeEnum.Line)
				{
					return AutoPanTypeEnu.MouseMove;
				}
				return base.AutoPan;
			}
		}

		/// <summary>
		/// A positive DragBehaviorForShapes preference makes a drag create curves unless Ctrl is
		/// held; at zero or below, Ctrl must be held to get curves. For example, with the
		/// preference at 1 and no Ctrl, a drag bends the segment.
		/// </summary>
		private bool DragCreatesCurves
		{
			get
			{
				if (APreferences.Keg.DragBehaviorForShapes > 0)
				{
					return !CTRLDown;
				}
				else
				{
					return CTRLDown;
				}
			}
		}

		/// <summary>
		/// Handles a press at screen point (pX, pY) with pClicks presses. When idle, a single click
		/// starts a new polyline and picks the drag mode; while drawing, the press tries in turn to
		/// collapse a handle, close at the first vertex, finish on double click, or add a vertex,
		/// each step guarded by the crossing filters. pDoSnap false uses the raw point throughout.
		/// </summary>
		public void DoAddVertex(float pX, float pY, int pClicks, bool pDoSnap = true)
		{
			// The press is recorded and the pointer moved before any decision below reads
			// ScreenMousePoint or PDFMousePoint.
			m_oMouseDownPoint = new BBPointF(pX, pY);
			SetScreenMousePoint(m_oMouseDownPoint, true, pDoSnap);

			switch (m_eFloatMode)
			{
				case PolyFloatModeEnum.None:
				{
					if (pClicks == 1)
					{
						// Snapped separately from the pointer, with the last argument false
						// instead of true; the first vertex is placed at this point.
						BBPointF screenPoint =
							(pDoSnap
								? Redline.Core.UnitsManager.GetSnapPointScreen(
									ActiveDocumentCanvas,
									new BBPointF(pX, pY),
									SupportSnapToContent,
									SupportSnapToMarkup,
									false)
								: new BBPointF(pX, pY));

						if (!BeginGettingLine(screenPoint))
						{
							m_bLineRejected = true;
							break;
						}

						m_bLineRejected = false;
						m_oPDFVerts.Clear();
						m_eFloatMode = PolyFloatModeEnum.Line;

						// With no fixed count, or more than three points, a drag from the first
						// click makes curves when that is enabled, or else a rectangle if allowed.
						// With a count from 0 to 3 a rectangle is never chosen: for example,
						// PointCountRequired 2 with curves allowed gives Curve whatever
						// DragCreatesCurves says.
						if ((PointCountRequired < 0) || (PointCountRequired > 3))
						{
							if (AllowPolygon && AllowCurves && DragCreatesCurves)
							{
								m_eDragMode = PolyDragModeEnum.Curve;
							}
							else if (AllowRectangle)
							{
								m_eDragMode = PolyDragModeEnum.Rectangle;
							}
							else
							{
								m_eDragMode = PolyDragModeEnum.None;
							}
						}
						else
						{
							if (AllowPolygon && AllowCurves)
							{
								m_eDragMode = PolyDragModeEnum.Curve;
							}
							else
							{
								m_eDragMode = PolyDragModeEnum.None;
							}
						}

						// Index 0 of the just-cleared list appends the first vertex.
						SetScreenVert(screenPoint, 0);

						VertAdded(LastPDFPolyPoint);
					}

					break;
				}
				case PolyFloatModeEnum.Line:
				{
					BBPointF pdfPoint = PDFMousePoint;
					BBPointF screenPoint = ScreenMousePoint;
					int vertCount = m_oPDFVerts.Count;

					// A click exactly on the vertex before the last, when neither the last
					// vertex's next handle nor that vertex's previous handle is set, would only
					// retrace the last segment, so it is ignored.
					if (vertCount > 1 && pdfPoint == m_oPDFVerts[vertCount - 2].Point
						&& !m_oPDFVerts[vertCount - 1].HasControlPointNext && !m_oPDFVerts[vertCount - 2].HasControlPointPrev)
					{
						break;
					}

					// IF Click at the end of a curve control point line
					if (vertCount > 0)
					{
						PolyPointItem lastPoint = m_oPDFVerts[vertCount - 1];

						// A click within 6 pixels of the last vertex while it has an outgoing
						// handle collapses that handle onto the vertex, so the next segment starts
						// straight, and adds no vertex.
						if (lastPoint.HasControlPointNext)
						{
							DocumentCanvas documentCanvas = ActiveDocumentCanvas;
							BBPointF lastScreenPoint = documentCanvas.PDFToScreen(lastPoint.Point);

							if (Math.Abs(lastScreenPoint.X - screenPoint.X) < 6 &&
								Math.Abs(lastScreenPoint.Y - screenPoint.Y) < 6)
							{
								lastPoint.ControlPointNext = lastPoint.Point;
								documentCanvas.Invalidate();

								break;
							}
						}
					}

					// IF Closing the Poly-Line
					if (AllowClickClosed && vertCount > 1 && !FilterLastPoint(m_oPDFVerts[0].Point)
						&& Math.Abs(GetScreenVert(0).X - screenPoint.X) < 6 &&
						Math.Abs(GetScreenVert(0).Y - screenPoint.Y) < 6)
					{
						// Reached by a click within 6 pixels of the first vertex, with at least
						// two vertices and a segment to it that passes FilterLastPoint. With curve
						// dragging the press becomes a CurveClose drag that the release completes;
						// otherwise the shape finishes now, an unclosed shape first getting a copy
						// of the first vertex as its last.
						if (AllowCurves && DragCreatesCurves)
						{
							m_eDragMode = PolyDragModeEnum.CurveClose;
						}
						else
						{
							if (AllowUnclosed)
							{
								SetScreenVert(FirstScreenVert, m_oPDFVerts.Count);

								VertAdded(LastPDFPolyPoint);
							}

							FinishDrawing();
						}

						break;
					}

					// IF Adding a straight line vertex
					if (!FilterLastPoint(PDFMousePoint))
					{
						// A double click finishes an unclosed shape of two or more vertices or a
						// closed one of three or more; two vertices also finish a closed shape
						// when either of them has a handle. For example, a closed shape with two
						// straight vertices does not finish and falls through to add the point as
						// a vertex.
						if (pClicks == 2 && CanDoubleClickToEnd)
						{
							bool finish = (AllowUnclosed && (vertCount > 1)) || (vertCount > 2);

							if (!finish && (vertCount == 2))
							{
								finish = m_oPDFVerts[0].HasControlPointPrev ||
									m_oPDFVerts[0].HasControlPointNext ||
									m_oPDFVerts[1].HasControlPointPrev ||
									m_oPDFVerts[1].HasControlPointNext;
							}

							if (finish)
							{
								FinishDrawing();
								break;
							}
						}

						// Skips a vertex identical to the last one, so a second press at the same
						// spot, as in a double click, adds none.
						if (LastPDFVert != PDFMousePoint)
						{
							m_oPDFVerts.Add(new PolyPointItem(PDFMousePoint));
							VertAdded(LastPDFPolyPoint);
						}

						// With a fixed count, reaching it finishes the shape at once.
						if (m_oPDFVerts.Count == PointCountRequired)
						{
							FinishDrawing();
						}
					}

					break;
				}
			}
		}

		/// <summary>
		/// Points rejected by IsValidPoint are ignored entirely.
		/// </summary>
		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (!IsValidPoint(null, new BBPointF(e.X, e.Y)))
			{
				return;
			}

			DoAddVertex(e.X, e.Y, e.Clicks);
		}

		/// <summary>
		/// Completes what the press started, judged by the drag mode. A rectangle drag of 6 pixels
		/// or more on either axis finishes the rectangle, a curve drag turns the pointer into a
		/// handle on the last vertex, and a closing drag either finishes at the first vertex or
		/// bends the closing segment through the pointer and finishes.
		/// </summary>
		public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (!IsValidPoint(null, new BBPointF(e.X, e.Y)))
			{
				return;
			}

			try
			{
				if (m_bLineRejected)
				{
					return;
				}

				m_oMouseDownPoint = BBPointF.Empty;
				BBPointF screenPoint = ScreenMousePoint;
				int numVerts = m_oPDFVerts.Count;

				switch (m_eDragMode)
				{
					case PolyDragModeEnum.None:
					{
						// A click-click rectangle finishes on this second release once the pointer
						// is 6 pixels or more from its start on either axis; a release nearer than
						// that abandons it through Reset.
						if (m_eFloatMode == PolyFloatModeEnum.Rectangle)
						{
							if (Math.Abs(GetScreenVert(0).X - ScreenMousePoint.X) >= 6 ||
								Math.Abs(GetScreenVert(0).Y - ScreenMousePoint.Y) >= 6)
							{
								FinishRectangle();
							}
							else
							{
								Reset();
							}
						}

						break;
					}
					case PolyDragModeEnum.Rectangle:
					{
						if (Math.Abs(GetScreenVert(0).X - ScreenMousePoint.X) >= 6 ||
							Math.Abs(GetScreenVert(0).Y - ScreenMousePoint.Y) >= 6)
						{
							FinishRectangle();
						}
						else if (!AllowPolygon)
						{
							m_eFloatMode = PolyFloatModeEnum.Rectangle;
						}

						break;
					}
					case PolyDragModeEnum.Curve:
					{
						// Nothing changes when the release is within 6 pixels of the last vertex,
						// so a plain click leaves that vertex straight.
						if (numVerts > 0)
						{
							if (Math.Abs(GetScreenVert(numVerts - 1).X - screenPoint.X) >= 6 ||
								Math.Abs(GetScreenVert(numVerts - 1).Y - screenPoint.Y) >= 6)
							{
								PolyPointItem lastVertex = m_oPDFVerts[numVerts - 1];
								BBPointF pdfMouse = PDFMousePoint;

								// FILTER the new point
								BBPointF p1;
								BBPointF c1;
								BBPointF c2;
								BBPointF p2;

								// With an earlier vertex, the segment from it to the last vertex
								// with the proposed handle is tested first, and a crossing leaves
								// the vertex unchanged. c2 comes from GetLineIndent on the last
								// vertex and the pointer, or is the vertex itself when their
								// distance is zero.
								if (numVerts > 1)
								{
									// Set Line points
									PolyPointItem p1Vertex = m_oPDFVerts[numVerts - 2];
									p1 = p1Vertex.Point;

									if (p1Vertex.HasControlPointNext)
									{
										c1 = p1Vertex.ControlPointNext;
									}
									else
									{
										c1 = p1;
									}

									// Set indent points
									p2 = lastVertex.Point;
									float length = GraphicUtil.LineLength(p2, pdfMouse);
									if (!BBMath.IsZero(length))
									{
										c2 = GraphicUtil.GetLineIndent(p2, pdfMouse, length);
									}
									else
									{
										c2 = p2;
									}

									if (FilterCurve(p1, c1, c2, p2, false))
									{
										break;
									}
								}

								// The feedback bounds are gathered before the handle changes and
								// repainted after it.
								Region region = new Region();
								region.MakeEmpty();

								DocumentCanvas canvas = ActiveDocumentCanvas;
								InvalidateDragLines(canvas, region);

								// The pointer becomes the new handle; the second argument is true
								// only when this is the first vertex.
								lastVertex.SetControlPointSmooth(pdfMouse, (numVerts == 1));

								HandleBarUpdated(lastVertex);

								canvas.Invalidate(region);
								region.Dispose();
							}
						}

						break;
					}
					case PolyDragModeEnum.CurveClose:
					{
						// A release within 6 pixels of the first vertex closes without changing
						// any handle; an unclosed shape first gets a copy of the first vertex
						// appended.
						BBPointF firstScreenVert = FirstScreenVert;
						if ((Math.Abs(firstScreenVert.X - screenPoint.X) < 6) &&
							(Math.Abs(firstScreenVert.Y - screenPoint.Y) < 6))
						{
							// DONE
							if (AllowUnclosed)
							{
								SetScreenVert(FirstScreenVert, m_oPDFVerts.Count);
								VertAdded(LastPDFPolyPoint);
							}
							FinishDrawing();
						}
						else
						{
							// Otherwise c2 is the pointer and c1 its indent from the first vertex.
							// A closed shape stores SetControlPoints(c1, c2) on vertex 0; an
							// unclosed one stores SetControlPoints(its own point, c2) on vertex 0,
							// then appends a copy of the first vertex carrying
							// SetControlPoints(c1, its own point). FinishDrawing runs before the
							// finally block resets the drag mode, so it still sees CurveClose.
							BBPointF p1 = FirstPDFVert;
							BBPointF c2 = PDFMousePoint;
							BBPointF c1 = GraphicUtil.GetLineIndent(p1, c2, GraphicUtil.LineLength(p1, c2));

							if (AllowUnclosed)
							{
								PolyPointItem firstVert = m_oPDFVerts[0];
								firstVert.SetControlPoints(firstVert.Point, c2);

								HandleBarUpdated(firstVert);

								SetScreenVert(FirstScreenVert, numVerts);
								PolyPointItem lastVert = LastPDFPolyPoint;
								lastVert.SetControlPoints(c1, lastVert.Point);
								VertAdded(lastVert);
							}
							else
							{
								m_oPDFVerts[0].SetControlPoints(c1, c2);

								HandleBarUpdated(m_oPDFVerts[0]);
							}
							FinishDrawing();
						}

						break;
					}
				}
			}
			finally
			{
				// Runs even on the early return for a rejected line and on exceptions, so the next
				// press always starts from no drag.
				m_eDragMode = PolyDragModeEnum.None;
			}
		}

		/// <summary>
		/// Handles moves with the left button held: a rectangle drag updates the corner, and any
		/// other mode moves the pointer and may turn the press into a curve drag.
		/// </summary>
		public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			if (m_bLineRejected)
			{
				return;
			}

			if (!IsValidPoint(null, new BBPointF(e.X, e.Y)))
			{
				return;
			}

			switch (m_eDragMode)
			{
				case PolyDragModeEnum.Rectangle:
				{
					// The distance is measured from the pointer as it was before this move updates
					// it; once 6 pixels away, the shape is no longer an open polyline.
					if (Math.Abs(GetScreenVert(0).X - ScreenMousePoint.X) >= 6 ||
						Math.Abs(GetScreenVert(0).Y - ScreenMousePoint.Y) >= 6)
					{
						m_eFloatMode = PolyFloatModeEnum.None;
					}

					ScreenMousePoint = new BBPointF(e.X, e.Y);
					break;
				}
				default:
				{
					ScreenMousePoint = new BBPointF(e.X, e.Y);

					// While a polyline is open, a drag of 6 pixels or more from the press becomes
					// a curve drag when curves are allowed, enabled by Ctrl or the preference, and
					// the pointer passes FilterLastPoint.
					if (m_eFloatMode == PolyFloatModeEnum.Line)
					{
						if (Math.Abs(m_oMouseDownPoint.X - e.X) >=6 ||
							Math.Abs(m_oMouseDownPoint.Y - e.Y) >= 6)
						{
							if (AllowCurves && DragCreatesCurves && 
								m_eDragMode == PolyDragModeEnum.None && !FilterLastPoint(PDFMousePoint))
							{
								m_eDragMode = PolyDragModeEnum.Curve;
							}
						}
					}

					break;
				}
			}
		}

		protected virtual bool IsValidPoint(DocumentCanvas canvas, BBPointF pt)
		{
			return true;
		}

		/// <summary>
		/// Moves without the button: the pointer follows only when no drag is active or a
		/// click-click rectangle is floating, and the one move after SkipNextMouseMove is dropped.
		/// </summary>
		public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e,
			Annotation pAnnotation)
		{
			if (m_bSkipNextMouseMove)
			{
				m_bSkipNextMouseMove = false;
				return;
			}

			if (!IsValidPoint(pDocumentCanvas, new BBPointF(e.X, e.Y)))
			{
				return;
			}

			switch (m_eDragMode)
			{
				case PolyDragModeEnum.None:
				{
					ScreenMousePoint = new BBPointF(e.X, e.Y);
					break;
				}
			}

			switch (m_eFloatMode)
			{
				case PolyFloatModeEnum.Rectangle:
				{
					ScreenMousePoint = new BBPointF(e.X, e.Y);
					break;
				}
			}
		}

		/// <summary>
		/// Handles the C key. For shapes without a fixed count it closes through the first vertex
		/// if that segment passes FilterLastPoint, but skips a closed shape of one vertex or of two
		/// straight vertices. IsComplete is set and true returned on every path, so the key is
		/// consumed even when nothing finishes.
		/// </summary>
		protected virtual bool DoCloseInteraction()
		{
			IsComplete = true;
			if (PointCountRequired < 0)
			{
				if (!AllowUnclosed && (m_oPDFVerts.Count <= 1))
				{
					return true;
				}

				if (!FilterLastPoint(m_oPDFVerts[0].Point))
				{
					if (!AllowUnclosed && (m_oPDFVerts.Count == 2))
					{
						if (!m_oPDFVerts[0].HasControlPointPrev &&
							!m_oPDFVerts[0].HasControlPointNext &&
							!m_oPDFVerts[1].HasControlPointPrev &&
							!m_oPDFVerts[1].HasControlPointNext)
						{
							return true;
						}
					}

					// The pointer is moved onto the first vertex, with snapping and notification,
					// before the shape finishes.
					ScreenMousePoint = FirstScreenVert;

					if (AllowUnclosed)
					{
						SetScreenVert(FirstScreenVert, m_oPDFVerts.Count);
						VertAdded(LastPDFPolyPoint);
					}
					FinishDrawing();
				}
			}
			return true;
		}

		/// <summary>
		/// Keys act only when no drag is in progress, at least one vertex exists and neither Ctrl,
		/// Alt nor Shift is held; any other key or state goes to the base.
		/// </summary>
		public override bool KeyDown(KeyEventArgs e)
		{
			switch (m_eDragMode)
			{
				case PolyDragModeEnum.None:
				{
					if ((m_oPDFVerts.Count > 0) &&
						((e.Modifiers & Keys.Control) != Keys.Control) &&
						((e.Modifiers & Keys.Alt) != Keys.Alt) &&
						((e.Modifiers & Keys.Shift) != Keys.Shift))
					{
						switch (e.KeyCode)
						{
							// With fewer than two vertices Return is swallowed. With a fixed count
							// it finishes only when one vertex is missing, adding the pointer as
							// that vertex; for example, a count of 3 with two vertices places the
							// third at the pointer. Otherwise, if the segment to the first vertex
							// passes FilterLastPoint, a closed shape needs more than two straight
							// vertices, and an unclosed one drops a dangling outgoing handle from
							// its last vertex before finishing.
							case Keys.Return:
							{
								if (m_oPDFVerts.Count <= 1)
								{
									return true;
								}

								if (PointCountRequired > 0)
								{
									if (m_oPDFVerts.Count == PointCountRequired - 1)
									{
										SetScreenVert(ScreenMousePoint, m_oPDFVerts.Count);
										VertAdded(LastPDFPolyPoint);
										FinishDrawing();
									}

									return true;
								}

								if (!FilterLastPoint(m_oPDFVerts[0].Point))
								{
									if (!AllowUnclosed)
									{
										if ((m_oPDFVerts.Count == 2) &&
											!m_oPDFVerts[0].HasControlPointPrev &&
											!m_oPDFVerts[0].HasControlPointNext &&
											!m_oPDFVerts[1].HasControlPointPrev &&
											!m_oPDFVerts[1].HasControlPointNext)
										{
											return true;
										}

										// The pointer is moved onto the first vertex for a closed
										// shape and onto the last vertex for an unclosed one
										// before finishing.
										ScreenMousePoint = FirstScreenVert;
									}
									else
									{
										ScreenMousePoint = LastScreenVert;
									}

									if (AllowUnclosed)
									{
										PolyPointItem lastVert =
											m_oPDFVerts[m_oPDFVerts.Count - 1];

										if (lastVert.HasControlPointNext)
										{
											lastVert.ControlPointNext = lastVert.Point;
										}
									}

									FinishDrawing();
								}

								return true;
							}
							case Keys.C:
							{
								return DoCloseInteraction();
							}
							// Backspace removes the last vertex and is consumed even when
							// UndoLastPoint removed nothing.
							case Keys.Back:
							{
								UndoLastPoint();
								return true;
							}
						}
					}
					break;
				}
			}
			return base.KeyDown(e);
		}

		/// <summary>
		/// Returns GetSelectPen(pGraphics) unless a subclass overrides it.
		/// </summary>
		protected virtual IPDFPen CreatePen(APDFGraphics pGraphics)
		{
			return GetSelectPen(pGraphics);
		}

		/// <summary>
		/// Paint releases its pen through this hook in its finally block.
		/// </summary>
		protected virtual void DisposePen(IPDFPen pPen)
		{
			pPen.Dispose();
		}

		/// <summary>
		/// Draws the snap widget, then the shape according to the drag mode: the committed segments
		/// as lines or Beziers, a handle marker on the last vertex, the live feedback from
		/// ProcessDragLines and, depending on the mode, a closing segment. A rectangle drag or a
		/// click-click rectangle draws four lines from the first vertex to the pointer instead.
		/// </summary>
		public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			// PAINT the snap circle
			if (SupportSnapToContent || SupportSnapToMarkup)
			{
				Redline.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
			}

			// PAINT the Interaction
			int numVerts = m_oPDFVerts.Count;

			IPDFPen pen = null;

			try
			{
				pen = GetSelectPen(pGraphics);

				switch (m_eDragMode)
				{
					case PolyDragModeEnum.Curve:
					case PolyDragModeEnum.CurveClose:
					case PolyDragModeEnum.None:
					{
						// A click-click rectangle is drawn like a rectangle drag even though the
						// drag mode is not Rectangle.
						if (m_eFloatMode == PolyFloatModeEnum.Rectangle)
						{
							goto case PolyDragModeEnum.Rectangle;
						}

						BBPointF mousePoint = ScreenMousePoint;

						for (int i = 0; i < numVerts - 1; i++)
						{
							bool hasCpNext = false;
							bool hasCpPrev = false;

							BBPointF p1 = BBPointF.Empty;
							BBPointF p2 = BBPointF.Empty;
							BBPointF cp1 = BBPointF.Empty;
							BBPointF cp2 = BBPointF.Empty;

							bool skipThisLine = false;

							PolyPointItem p1Vertex = m_oPDFVerts[i];
							PolyPointItem p2Vertex = m_oPDFVerts[i + 1];

							p1 = pDocumentCanvas.PDFToScreen(p1Vertex.Point);
							p2 = pDocumentCanvas.PDFToScreen(p2Vertex.Point);

							// is this line drawn by the drag feedback instead?
							if ((i == 0) && (m_eDragMode == PolyDragModeEnum.CurveClose))
							{
								// While closing with a curve, segment 0 is left to the drag
								// feedback, which shows it with its new handle, unless the pointer
								// is within 6 pixels of the first vertex; during a curve drag the
								// last committed segment is the one being bent, so it is left to
								// the feedback too.
								skipThisLine =
									(Math.Abs(p1.X - mousePoint.X) >= 6) ||
									(Math.Abs(p1.Y - mousePoint.Y) >= 6);
							}
							else if ((i == numVerts - 2) && (m_eDragMode == PolyDragModeEnum.Curve))
							{
								skipThisLine = true;
							}

							if (!skipThisLine)
							{
								// DRAW the line
								hasCpNext = p1Vertex.HasControlPointNext;
								if (hasCpNext)
								{
									cp1 = pDocumentCanvas.PDFToScreen(p1Vertex.ControlPointNext);
								}

								hasCpPrev = p2Vertex.HasControlPointPrev;
								if (hasCpPrev)
								{
									cp2 = pDocumentCanvas.PDFToScreen(p2Vertex.ControlPointPrev);
								}

								// A segment is a straight line when neither end has a handle on
								// its side; a missing handle is replaced by that segment's own end
								// point, which still gives a cubic Bezier.
								if (!hasCpNext && !hasCpPrev)
								{
									pGraphics.DrawLine(pen, p1, p2);
								}
								else if (!hasCpNext && hasCpPrev)
								{
									pGraphics.DrawBezier(pen, p1.X, p1.Y, p1.X, p1.Y, cp2.X, cp2.Y, p2.X,
										p2.Y);
								}
								else if (hasCpNext && !hasCpPrev)
								{
									pGraphics.DrawBezier(pen, p1.X, p1.Y, cp1.X, cp1.Y, p2.X, p2.Y, p2.X,
										p2.Y);
								}
								else if (hasCpNext && hasCpPrev)
								{
									pGraphics.DrawBezier(pen, p1.X, p1.Y, cp1.X, cp1.Y, cp2.X, cp2.Y, p2.X,
										p2.Y);
								}
							}
						}

						if (numVerts > 0)
						{
							// Between clicks, a last vertex with an outgoing handle is marked by
							// an 8-pixel blue square centred on it.
							if ((m_eDragMode == PolyDragModeEnum.None) &&
								(m_eFloatMode == PolyFloatModeEnum.Line))
							{
								// Draw the control point handle of the last vertex.
								PolyPointItem lastVert = m_oPDFVerts[numVerts - 1];
								if (lastVert.HasControlPointNext)
								{
									BBPointF screenPt = pDocumentCanvas.PDFToScreen(lastVert.Point);
									IPDFPen handlePen = pGraphics.CreatePen(PDFColors.Blue);
									pGraphics.DrawRectangle(
										handlePen,
										new BBRectangleF(
											screenPt.X - 4,
											screenPt.Y - 4,
											8,
											8));
									handlePen.Dispose();
								}
							}
						}

						if (numVerts > 0)
						{
							// The third handler draws handle bars: a selection-pen line with a
							// small blue circle at its first point.
							bool linesDrawn = ProcessDragLines(
								pDocumentCanvas,
								(p1, p2) => { pGraphics.DrawLine(pen, p1, p2); },
								(p1, p2, p3, p4) => { pGraphics.DrawBezier(pen, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y); },
								(p1, p2) =>
								{
									pGraphics.DrawLine(DrawBuffer.PEN_SELECTION, p1, p2);
									IPDFPen barPen = pGraphics.CreatePen(PDFColors.Blue);
									pGraphics
										.DrawEllipse(barPen,
											new BBRectangleF(p1.X - 2, p1.Y - 2, 4, 4));
									barPen.Dispose();
								});

							// An open polyline shows its closing segment only if feedback was
							// drawn, no curve drag is active and the segment from the pointer to
							// the first vertex passes FilterMousePoint.
							if (m_eFloatMode == PolyFloatModeEnum.Line)
							{
								if (linesDrawn && (m_eDragMode != PolyDragModeEnum.Curve))
								{
									if (numVerts > 1)
									{
										if (!FilterMousePoint(m_oPDFVerts[0].Point))
										{
											DrawClosingLine(pDocumentCanvas, pGraphics);
										}
									}
								}
							}
							else
							{
								// Once the polyline is no longer open, a closed shape draws its
								// segment from the last vertex to the first as a line or a Bezier
								// from the last vertex's outgoing and the first vertex's incoming
								// handles; p1Screen here holds the last vertex and p2Screen the
								// first.
								if (!AllowUnclosed)
								{
									PolyPointItem p1 = m_oPDFVerts[0];
									PolyPointItem p2 = m_oPDFVerts[m_oPDFVerts.Count - 1];

									BBPointF p1Screen = pDocumentCanvas.PDFToScreen(p2.Point);
									BBPointF p2Screen = pDocumentCanvas.PDFToScreen(p1.Point);
									BBPointF cp1Screen = BBPointF.Empty;
									BBPointF cp2Screen = BBPointF.Empty;

									bool hasCpNext = p2.HasControlPointNext;
									if (hasCpNext)
									{
										cp1Screen = pDocumentCanvas.PDFToScreen(p2.ControlPointNext);
									}

									bool hasCpPrev = p1.HasControlPointPrev;
									if (hasCpPrev)
									{
										cp2Screen = pDocumentCanvas.PDFToScreen(p1.ControlPointPrev);
									}

									if (hasCpNext && hasCpPrev)
									{
										pGraphics.DrawBezier(
											pen,
											p1Screen.X,
											p1Screen.Y,
											cp1Screen.X,
											cp1Screen.Y,
											cp2Screen.X,
											cp2Screen.Y,
											p2Screen.X,
											p2Screen.Y);
									}
									else if (hasCpNext && (hasCpPrev == false))
									{
										pGraphics.DrawBezier(
											pen,
											p1Screen.X,
											p1Screen.Y,
											cp1Screen.X,
											cp1Screen.Y,
											p2Screen.X,
											p2Screen.Y,
											p2Screen.X,
											p2Screen.Y);
									}
									else if ((hasCpNext == false) && hasCpPrev)
									{
										pGraphics.DrawBezier(
											pen,
											p1Screen.X,
											p1Screen.Y,
											p1Screen.X,
											p1Screen.Y,
											cp2Screen.X,
											cp2Screen.Y,
											p2Screen.X,
											p2Screen.Y);
									}
									else
									{
										pGraphics.DrawLine(pen, LastScreenVert, FirstScreenVert);
									}
								}
							}
						}
						break;
					}
					// Drawn as four screen-space lines only when the PDF rectangle passes
					// FilterRectangleF.
					case PolyDragModeEnum.Rectangle:
					{
						if (numVerts > 0)
						{
							BBPointF p1 = m_oPDFVerts[0].Point;
							BBPointF p2 = PDFMousePoint;

							if (!FilterRectangleF(p1.X, p1.Y, p2.X, p2.Y))
							{
								float left = GetScreenVert(0).X;
								float top = GetScreenVert(0).Y;
								float right = ScreenMousePoint.X;
								float bottom = ScreenMousePoint.Y;

								pGraphics.DrawLine(pen, left, top, left, bottom);
								pGraphics.DrawLine(pen, left, bottom, right, bottom);
								pGraphics.DrawLine(pen, right, bottom, right, top);
								pGraphics.DrawLine(pen, right, top, left, top);
							}
						}
						break;
					}
				}
			}
			finally
			{
				// The pen is released on every path through Paint.
				DisposePen(pen);
			}
		}

		/// <summary>
		/// Shared by Paint and InvalidateDragLines: lineHandler gets straight segments,
		/// curveHandler four Bezier points, closingLineHandler the handle bars. It first previews
		/// the segment being bent, then, only while a polyline is open, the segment from the last
		/// vertex toward the pointer. It returns false with nothing or only part drawn when there
		/// are no vertices, no open polyline, or a filter rejects the preview.
		/// </summary>
		private bool ProcessDragLines(DocumentCanvas pDocumentCanvas, LineHandler lineHandler,
			CurveHandler curveHandler, LineHandler closingLineHandler)
		{
			int numVerts = m_oPDFVerts.Count;

			if (numVerts == 0)
			{
				return false;
			}

			BBPointF screenMouse = ScreenMousePoint;

			if (numVerts > 1)
			{
				PolyPointItem p1Vertex = null;
				BBPointF p1strtScreenEnd = BBPointF.Empty;
				BBPointF c1strtScreen = BBPointF.Empty;
				BBPointF c2endScreen = BBPointF.Empty;
				BBPointF p2endScreen = BBPointF.Empty;

				switch (m_eDragMode)
				{
					// Previews, in screen space, the last segment with the handle that releasing
					// now would create; if that curve would cross the shape, nothing more is
					// drawn.
					case PolyDragModeEnum.Curve:
					{
						p1Vertex = m_oPDFVerts[numVerts - 2];
						p1strtScreenEnd = pDocumentCanvas.PDFToScreen(p1Vertex.Point);

						if (p1Vertex.HasControlPointNext)
						{
							c1strtScreen = pDocumentCanvas.PDFToScreen(p1Vertex.ControlPointNext);
						}
						else
						{
							c1strtScreen = p1strtScreenEnd;
						}

						p2endScreen = LastScreenVert;
						float length = GraphicUtil.LineLength(p2endScreen, screenMouse);
						if (!BBMath.IsZero(length))
						{
							c2endScreen = GraphicUtil.GetLineIndent(p2endScreen, screenMouse, length);
						}
						else
						{
							c2endScreen = p2endScreen;
						}

						if (FilterCurve(p1strtScreenEnd, c1strtScreen, c2endScreen, p2endScreen, true))
						{
							return false;
						}

						curveHandler(p1strtScreenEnd, c1strtScreen, c2endScreen, p2endScreen);
						break;
					}
					// Previews the first segment with the pointer as vertex 0's outgoing handle,
					// passed as first vertex, pointer, vertex 1's incoming handle (or vertex 1),
					// vertex 1; within 6 pixels of the first vertex it is skipped.
					case PolyDragModeEnum.CurveClose:
					{
						p1strtScreenEnd = FirstScreenVert;

						if ((Math.Abs(p1strtScreenEnd.X - screenMouse.X) >= 6) ||
							(Math.Abs(p1strtScreenEnd.Y - screenMouse.Y) >= 6))
						{
							c2endScreen = screenMouse;

							if (FilterCurveClosing(c2endScreen, true))
							{
								return false;
							}

							p1Vertex = m_oPDFVerts[1];
							p2endScreen = pDocumentCanvas.PDFToScreen(p1Vertex.Point);
							if (p1Vertex.HasControlPointPrev)
							{
								c1strtScreen = pDocumentCanvas.PDFToScreen(p1Vertex.ControlPointPrev);
							}
							else
							{
								c1strtScreen = p2endScreen;
							}

							curveHandler(p1strtScreenEnd, c2endScreen, c1strtScreen, p2endScreen);
						}
						break;
					}
					// Between clicks, a pointer position that fails FilterLastPoint stops the
					// preview.
					case PolyDragModeEnum.None:
					{
						if (FilterLastPoint(PDFMousePoint))
						{
							return false;
						}
						break;
					}
				}
			}

			// Past this point only an open polyline draws its floating segment.
			if (m_eFloatMode != PolyFloatModeEnum.Line)
			{
				return false;
			}

			// With an outgoing handle on the last vertex, the floating segment is a curve that
			// ends at the pointer, or, in CurveClose more than 6 pixels from the first vertex, at
			// the first vertex with its two handle bars.
			PolyPointItem lastPolyPoint = m_oPDFVerts[numVerts - 1];
			if (lastPolyPoint.HasControlPointNext)
			{
				BBPointF lastPoint = pDocumentCanvas.PDFToScreen(lastPolyPoint.Point);
				BBPointF controlPoint = pDocumentCanvas.PDFToScreen(lastPolyPoint.ControlPointNext);
				BBPointF cp1Closing = screenMouse;
				BBPointF p2Closing = screenMouse;

				if (m_eDragMode == PolyDragModeEnum.CurveClose)
				{
					BBPointF p2 = FirstScreenVert;

					if ((Math.Abs(p2.X - ScreenMousePoint.X) >= 6) ||
						(Math.Abs(p2.Y - ScreenMousePoint.Y) >= 6))
					{
						p2Closing = p2;
						cp1Closing =
							GraphicUtil.GetLineIndent(p2, screenMouse, GraphicUtil.LineLength(p2, screenMouse));

						closingLineHandler(cp1Closing, p2Closing);
						closingLineHandler(screenMouse, p2Closing);
					}
				}

				curveHandler(lastPoint, controlPoint, cp1Closing, p2Closing);
			}
			else if (m_eDragMode == PolyDragModeEnum.Curve)
			{
				// In a curve drag without that handle only handle bars are shown: from the pointer
				// to the last vertex and, with an earlier vertex, from the indent point to the
				// pointer.
				BBPointF lastVert = LastScreenVert;
				BBPointF mouse = ScreenMousePoint;

				closingLineHandler(mouse, lastVert);
				if (numVerts > 1)
				{
					BBPointF indent = GraphicUtil.GetLineIndent(lastVert, mouse,
						GraphicUtil.LineLength(lastVert, mouse));
					closingLineHandler(indent, mouse);
				}
			}
			else if (m_eDragMode == PolyDragModeEnum.CurveClose)
			{
				// The closing curve from the last vertex to the first uses the last vertex as its
				// own first control point and is skipped when the pointer lies exactly on the
				// first vertex.
				BBPointF firstPoint = pDocumentCanvas.PDFToScreen(lastPolyPoint.Point);
				BBPointF secondPoint = firstPoint;

				BBPointF lastPoint = FirstScreenVert;
				float len = GraphicUtil.LineLength(lastPoint, screenMouse);
				if (!BBMath.IsZero(len))
				{
					BBPointF indent = GraphicUtil.GetLineIndent(lastPoint, screenMouse, GraphicUtil.LineLength(lastPoint, screenMouse));

					curveHandler(firstPoint, secondPoint, indent, lastPoint);
				}
			}
			else
			{
				// A pointer position that fails FilterLastPoint draws nothing and returns false.
				if (FilterLastPoint(PDFMousePoint))
				{
					return false;
				}
				lineHandler(LastScreenVert, ScreenMousePoint);
			}

			return true;
		}

		private delegate void LineHandler(BBPointF p1, BBPointF p2);
		private delegate void CurveHandler(BBPointF p1, BBPointF p2, BBPointF p3, BBPointF p4);

		/// <summary>
		/// A rectangle that FilterRectangleF rejects resets the interaction. Otherwise
		/// OnSelectRectangle receives the screen rectangle and direction, the vertices are replaced
		/// by the four PDF corners with a starting corner chosen by page rotation, plus a copy of
		/// that corner when unclosed, and FinishDrawing reports them as a polygon.
		/// </summary>
		protected void FinishRectangle()
		{
			BBPointF p1 = FirstPDFVert;
			BBPointF p2 = PDFMousePoint;

			if (FilterRectangleF(p1.X, p1.Y, p2.X, p2.Y))
			{
				Reset();
				ActiveDocumentCanvas.Invalidate();
				return;
			}

			BBRectangleF rect =
				new BBRectangleF(
					Math.Min(p1.X, p2.X),
					Math.Min(p1.Y, p2.Y),
					Math.Abs(p1.X - p2.X),
					Math.Abs(p1.Y - p2.Y));

			if (OnSelectRectangle != null)
			{
				BBPointF pt1 = FirstScreenVert;
				BBPointF pt2 = ScreenMousePoint;

				// True when the drag went leftward; for example, a start x of 200 and an end x of
				// 150 give true.
				bool rtl = pt2.X < pt1.X;

				OnSelectRectangle(
					new BBRectangleF(
						Math.Min(pt1.X, pt2.X),
						Math.Min(pt1.Y, pt2.Y),
						Math.Abs(pt1.X - pt2.X),
						Math.Abs(pt1.Y - pt2.Y)),
					rtl);
			}

			var page = Redline.Core.ActivePage;
			m_oPDFVerts.Clear();
			// Every case lists the corners in the same cycle but starts one corner further on: the
			// default begins at (x, y + h), 90 at (x, y), 180 at (x + w, y), 270 at (x + w, y +
			// h). Any value other than 90, 180 or 270, including 0 and negative remainders, takes
			// the default.
			switch (page.Rotate % 360)
			{
				case 90: // 0 + 90
				{
					m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y));
					m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y));
					m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y + rect.Height));
					m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y + rect.Height));
					if (AllowUnclosed)
					{
						m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y));
					}
					break;
				}
				case 180: // 90 + 90
				{
					m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y));
					m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y + rect.Height));
					m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y + rect.Height));
					m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y));
					if (AllowUnclosed)
					{
						m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y));
					}
					break;
				}
				case 270: // 180 + 90
				{
					m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y + rect.Height));
					m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y + rect.Height));
					m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y));
					m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y));
					if (AllowUnclosed)
					{
						m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y + rect.Height));
					}
					break;
				}
				default: // 270 + 90
				{
					m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y + rect.Height));
					m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y));
					m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y));
					m_oPDFVerts.Add(new PolyPointItem(rect.X + rect.Width, rect.Y + rect.Height));
					if (AllowUnclosed)
					{
						m_oPDFVerts.Add(new PolyPointItem(rect.X, rect.Y + rect.Height));
					}
					break;
				}
			}

			FinishDrawing();
		}

		/// <summary>
		/// Marks the interaction complete and, unless the list is empty, checks the closing before
		/// reporting. On success the float mode becomes None and a copy of the vertices goes to
		/// SelectPolygon.
		/// </summary>
		protected virtual void FinishDrawing()
		{
			IsComplete = true;
			if (m_oPDFVerts.Count == 0) // This is the Undo Path
			{
				return;
			}

			// Check Self Intersection
			if (m_eDragMode == PolyDragModeEnum.CurveClose)
			{
				// Need special treatment for the final closing curve, because it may not exist yet
				if (FilterCurveClosing(m_oPDFVerts[0].ControlPointNext, false))
				{
					// A closing curve that FilterCurveClosing rejects, tested with vertex 0's
					// outgoing handle, discards the whole shape.
					Reset();
					ActiveDocumentCanvas.Invalidate();
					return;
				}
			}
			else
			{
				// Outside a CurveClose finish, a segment to the first vertex that fails
				// FilterLastPoint leaves the shape open, so more vertices can still be added.
				if (FilterLastPoint(m_oPDFVerts[0].Point))
				{
					return;
				}
			}

			// The float mode is cleared before SelectPolygon runs, so the shape is no longer an
			// open polyline while handlers see it.
			m_eFloatMode = PolyFloatModeEnum.None;
			SelectPolygon(ClonePDFVerts());
		}

		/// <summary>
		/// Takes the finished shape (a copy of the vertices). The base raises OnSelectPolygon;
		/// tools that act on the shape themselves override it.
		/// </summary>
		protected virtual void SelectPolygon(List<PolyPointItem> pPoints)
		{
			if (OnSelectPolygon != null)
			{
				OnSelectPolygon(pPoints);
			}
		}

		/// <summary>
		/// This filter method tests to see if a mouseline will cross a previous line.
		/// </summary>
		/// <param name="pPDFEndPoint">The next point in the line</param>
		/// <returns></returns>
		protected virtual bool FilterMousePoint(BBPointF pPDFEndPoint)
		{
			if (AllowSelfIntersection)
			{
				return false;
			}

			int numVerts = m_oPDFVerts.Count;

			if (numVerts == 0)
			{
				return false;
			}

			// Flatten the previously drawn curve
			List<BBPointF> pdfPoints = GraphicUtil.FlattenCurve(m_oPDFVerts,
				Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal, false);

			// The path tested is the flattened shape extended to the pointer, along the last
			// vertex's outgoing handle when it has one; the test segment runs from the pointer to
			// pPDFEndPoint, and LinesCross also receives the pointer and the first vertex.
			PolyPointItem lastPoint = m_oPDFVerts[numVerts - 1];
			BBPointF firstPoint = m_oPDFVerts[0].Point;

			List<BBPointF> testPoints = new List<BBPointF>();

			BBPointF lastPdfPoint = PDFMousePoint;
			testPoints.Add(lastPdfPoint);
			testPoints.Add(pPDFEndPoint);

			// test if the previous point is forming a curve
			if (lastPoint.HasControlPointNext)
			{
				GraphicUtil.ProcessFlattenCurve(
					pdfPoints,
					lastPoint.Point,
					lastPoint.ControlPointNext,
					lastPdfPoint,
					lastPdfPoint,
					Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal,
					false);
			}
			else
			{
				pdfPoints.Add(lastPdfPoint);
			}

			bool crosses = LinesCross(pdfPoints, testPoints, lastPdfPoint, firstPoint);
			if (crosses)
			{
				return true;
			}

			// Each alternate shape is flattened with the flag true and checked the same way,
			// passing its own last and first points; the first crossing found rejects the point.
			List<List<PolyPointItem>> shapes = AlternateCrossTestShapes;

			if (shapes != null)
			{
				foreach (List<PolyPointItem> ptsList in shapes)
				{
					pdfPoints = GraphicUtil.FlattenCurve(ptsList,
						Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal, true);

					// Close the line
					crosses = LinesCross(pdfPoints, testPoints, pdfPoints[pdfPoints.Count - 1], pdfPoints[0]);
					if (crosses)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// This filter method tests to see if pPDFEndPoint will cause the closing field to cross a previous line.
		/// </summary>
		/// <param name="pPDFEndPoint">The next point in the line</param>
		/// <returns></returns>
		protected virtual bool FilterLastPoint(BBPointF pPDFEndPoint)
		{
			// Tests the segment from the last vertex to pPDFEndPoint, curved along the last
			// vertex's outgoing handle when present, against the flattened shape and each
			// alternate shape; callers pass the pointer to vet a new vertex and the first vertex
			// to vet closing. No vertices, or allowed self-intersection, pass.
			if (AllowSelfIntersection)
			{
				return false;
			}

			int numVerts = m_oPDFVerts.Count;

			if (numVerts == 0)
			{
				return false;
			}

			// Flatten the previously drawn curve
			List<BBPointF> pdfPoints = GraphicUtil.FlattenCurve(m_oPDFVerts,
				Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal, false);

			PolyPointItem lastPoint = m_oPDFVerts[numVerts - 1];
			BBPointF firstPoint = m_oPDFVerts[0].Point;

			List<BBPointF> testPoints;
			BBPointF lastPdfPoint = lastPoint.Point;

			if (lastPoint.HasControlPointNext)
			{
				testPoints = GraphicUtil.FlattenCurve(
					lastPoint.Point,
					lastPoint.ControlPointNext,
					pPDFEndPoint,
					pPDFEndPoint,
					Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal,
					true);
			}
			else
			{
				testPoints = new List<BBPointF>();
				testPoints.Add(lastPoint.Point);
				testPoints.Add(pPDFEndPoint);
			}

			bool crosses = LinesCross(pdfPoints, testPoints, lastPdfPoint, firstPoint);
			if (crosses)
			{
				return true;
			}

			List<List<PolyPointItem>> shapes = AlternateCrossTestShapes;

			if (shapes != null)
			{
				foreach (List<PolyPointItem> ptsList in shapes)
				{
					pdfPoints = GraphicUtil.FlattenCurve(ptsList,
						Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal, true);

					// Close the line
					crosses = LinesCross(pdfPoints, testPoints, pdfPoints[pdfPoints.Count - 1], pdfPoints[0], MeasurementHelpers.HasCurves(ptsList));
					if (crosses)
					{
						return true;
					}
				}
			}

			return false;
		}

		protected bool FilterCurveClosing(BBPointF pNewControlPoint, bool pScreenSpace)
		{
			// Vets a CurveClose with pNewControlPoint as vertex 0's outgoing handle. The new first
			// segment (vertex 0 to vertex 1) and the closing curve from the last vertex into
			// vertex 0 are each flattened and checked against themselves, each other, the rest of
			// the shape and every alternate shape. Screen input is converted to PDF first; fewer
			// than two vertices pass.
			if (AllowSelfIntersection)
			{
				return false;
			}

			DocumentCanvas canvas = ActiveDocumentCanvas;
			if (pScreenSpace)
			{
				pNewControlPoint = canvas.ScreenToPDF(pNewControlPoint);
			}

			int numVerts = m_oPDFVerts.Count;

			if (numVerts < 2)
			{
				return false;
			}

			// Flatten the new potential curve.  Start with the closing curve.
			BBPointF startPoint = FirstPDFVert;
			BBPointF endPoint = pNewControlPoint;
			PolyPointItem secondPoint = m_oPDFVerts[1];
			BBPointF secondPoint_Point = secondPoint.Point;
			BBPointF secondPoint_CP;

			if (secondPoint.HasControlPointPrev)
			{
				secondPoint_CP = secondPoint.ControlPointPrev;
			}
			else
			{
				secondPoint_CP = secondPoint_Point;
			}

			List<BBPointF> closingCurvePoints =
				GraphicUtil.FlattenCurve(
					startPoint,
					endPoint,
					secondPoint_CP,
					secondPoint_Point,
					Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal,
					true);

			BBPointF intersection;
			int i, j;

			// Two non-adjacent pieces of the flattened curve that cross away from its two end
			// points mean the curve loops on itself; neighbours (|i - j| at most 1) share an end
			// and are skipped. For example, pieces 0 and 2 are compared, 0 and 1 are not.
			for (i = 0; i < closingCurvePoints.Count - 1; i++)
			{
				for (j = 0; j < closingCurvePoints.Count - 1; j++)
				{
					if ((Math.Abs(i - j) > 1) &&
						GraphicUtil.LinesCross(
							closingCurvePoints[i],
							closingCurvePoints[i + 1],
							closingCurvePoints[j],
							closingCurvePoints[j + 1],
							out intersection) &&
						(!GraphicUtil.ComparePoints(intersection, startPoint)) &&
						(!GraphicUtil.ComparePoints(intersection, secondPoint_Point)))
					{
						return true;
					}
				}
			}

			// Now flatten the last curve segment.
			PolyPointItem lastPoint = LastPDFPolyPoint;
			// The closing curve leaves the last vertex along its outgoing handle and reaches
			// vertex 0 through the indent of the new handle, or through vertex 0 itself when the
			// handle lies on it.
			startPoint = lastPoint.Point;
			endPoint = lastPoint.ControlPointNext;

			secondPoint_Point = FirstPDFVert;
			secondPoint_CP = secondPoint_Point;

			float p2CpLength = GraphicUtil.LineLength(secondPoint_Point, pNewControlPoint);
			if (!BBMath.IsZero(p2CpLength))
			{
				secondPoint_CP = GraphicUtil.GetLineIndent(
					secondPoint_Point,
					pNewControlPoint,
					GraphicUtil.LineLength(secondPoint_Point, pNewControlPoint));
			}

			List<BBPointF> finalCurvePoints =
				GraphicUtil.FlattenCurve(
					startPoint,
					endPoint,
					secondPoint_CP,
					secondPoint_Point,
					Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal,
					true);

			for (i = 0; i < finalCurvePoints.Count - 1; i++)
			{
				for (j = 0; j < finalCurvePoints.Count - 1; j++)
				{
					if ((Math.Abs(i - j) > 1) &&
						GraphicUtil.LinesCross(
							finalCurvePoints[i],
							finalCurvePoints[i + 1],
							finalCurvePoints[j],
							finalCurvePoints[j + 1],
							out intersection) &&
						(!GraphicUtil.ComparePoints(intersection, startPoint)) &&
						(!GraphicUtil.ComparePoints(intersection, secondPoint_Point)))
					{
						return true;
					}
				}
			}

			// Test the new closing curve against new final curve
			if (LinesCross(closingCurvePoints, finalCurvePoints,
				closingCurvePoints[0], closingCurvePoints[closingCurvePoints.Count - 1]))
			{
				return true;
			}

			// Now flatten the previous vertices
			PolyPointItem secondToLastPoint = m_oPDFVerts[numVerts - 1];
			BBPointF endVertPoint;
			startPoint = m_oPDFVerts[1].Point;
			endVertPoint = secondToLastPoint.Point;

			// The remaining shape, flattened over the index range 1 to numVerts, is tested against
			// both new curves, passing the last vertex and vertex 1 as the extra points.
			List<BBPointF> previousLine =
				GraphicUtil.FlattenCurve(
					m_oPDFVerts,
					Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal,
					1,
					numVerts);

			// Test the closing curve first
			if (LinesCross(previousLine, closingCurvePoints, endVertPoint, startPoint))
			{
				return true;
			}

			// Test the final curve second
			if (LinesCross(previousLine, finalCurvePoints, endVertPoint, startPoint))
			{
				return true;
			}

			// Testing with alt shapes
			List<List<PolyPointItem>> ptsLists = AlternateCrossTestShapes;
			if (ptsLists != null)
			{
				foreach (List<PolyPointItem> ptsList in ptsLists)
				{
					previousLine = GraphicUtil.FlattenCurve(
						ptsList,
						Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal,
						true);

					// Close the line

					// Test the closing curve first
					if (LinesCross(previousLine, closingCurvePoints,
						previousLine[previousLine.Count - 1],
						previousLine[0]))
					{
						return true;
					}

					// Test the final curve second
					if (LinesCross(previousLine, finalCurvePoints,
						previousLine[previousLine.Count - 1],
						previousLine[0]))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// This filter method tests to see if a curve will cross a previous line.
		/// </summary>
		/// <param name="p1">The start point of the curve</param>
		/// <param name="c1">The first control point</param>
		/// <param name="c2">The second control point</param>
		/// <param name="p2">The end point of the curve</param>
		/// <param name="pScreenSpace">Whether the points are in screen space</param>
		/// <returns></returns>
		protected virtual bool FilterCurve(BBPointF p1, BBPointF c1, BBPointF c2, BBPointF p2, bool pScreenSpace)
		{
			// Screen input is converted to PDF first. Checks run in order: the curve against
			// itself, against each alternate shape, then, with at least three vertices, against
			// the committed shape flattened over indices 0 to numVerts - 1. Fewer than two
			// vertices pass, and two vertices are checked only against the curve itself and the
			// alternates.
			DocumentCanvas canvas = ActiveDocumentCanvas;
			if (pScreenSpace)
			{
				p1 = canvas.ScreenToPDF(p1);
				c1 = canvas.ScreenToPDF(c1);
				c2 = canvas.ScreenToPDF(c2);
				p2 = canvas.ScreenToPDF(p2);
			}

			if (AllowSelfIntersection)
			{
				return false;
			}

			int numVerts = m_oPDFVerts.Count;

			if (numVerts < 2)
			{
				return false;
			}

			// Flatten the potential curve.
			List<BBPointF> testPoints =
				GraphicUtil.FlattenCurve(
					p1,
					c1,
					c2,
					p2,
					Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal,
					true);

			BBPointF intersection;
			int i, j;

			for (i = 0; i < testPoints.Count - 1; i++)
			{
				for (j = 0; j < testPoints.Count - 1; j++)
				{
					if ((Math.Abs(i - j) > 1) &&
						GraphicUtil.LinesCross(testPoints[i], testPoints[i + 1],
							testPoints[j], testPoints[j + 1],
							out intersection) &&
						(!GraphicUtil.ComparePoints(intersection, p1)) &&
						(!GraphicUtil.ComparePoints(intersection, p2)))
					{
						return true;
					}
				}
			}

			List<BBPointF> pdfPoints;
			// Test against alternate sets first
			List<List<PolyPointItem>> ptsLists = AlternateCrossTestShapes;
			if (ptsLists != null)
			{
				foreach (List<PolyPointItem> ptsList in ptsLists)
				{
					pdfPoints = GraphicUtil.FlattenCurve(
						ptsList,
						Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal,
						true);

					// Close the line
					bool crosses = LinesCross(pdfPoints, testPoints,
						pdfPoints[pdfPoints.Count - 1],
						pdfPoints[0]);
					if (crosses)
					{
						return true;
					}
				}
			}

			// With only two vertices there is no earlier segment besides the one being bent, so no
			// further test is made.
			if (numVerts < 3)
			{
				return false;
			}

			PolyPointItem p1Vertex = m_oPDFVerts[numVerts - 2];
			BBPointF p2Pt = m_oPDFVerts[0].Point;
			BBPointF p1Pt = p1Vertex.Point;

			// Now flatten the previous vertices
			pdfPoints = GraphicUtil.FlattenCurve(
				m_oPDFVerts,
				Mirilix.Types.Core.Enums.CurveToleranceQuality.Normal,
				0,
				numVerts - 1);

			// Test the curve against the previous vertices
			return LinesCross(pdfPoints, testPoints, p1Pt, p2Pt);
		}

		/// <summary>
		/// Appends the vertices to pGp as one closed figure in screen coordinates. Each vertex
		/// connects to the next, and the last wraps to the first, as a Bezier when either end has a
		/// handle on that side and as a line otherwise; lists of one vertex or none add nothing.
		/// </summary>
		protected static void UpdateGraphicsPathFromPoints(List<PolyPointItem> pPoints, DocumentCanvas pDocumentCanvas, IPDFGraphicsPath pGp)
		{
			if (pPoints.Count <= 1)
			{
				return;
			}

			for (int i = 0; i < pPoints.Count; i++)
			{
				PolyPointItem poly1 = pPoints[i];
				// The modulo wraps the last vertex back to the first; for example, three vertices
				// give segments 0-1, 1-2 and 2-0.
				PolyPointItem poly2 = pPoints[(i + 1) % pPoints.Count];

				BBPointF p1 = pDocumentCanvas.PDFToScreen(poly1.Point);
				BBPointF p2 = pDocumentCanvas.PDFToScreen(poly2.Point);

				BBPointF c1 = p1;
				BBPointF c2 = p2;
				bool bHasControlPoint1 = poly1.HasControlPointNext;
				if (bHasControlPoint1)
					c1 = pDocumentCanvas.PDFToScreen(poly1.ControlPointNext);
				bool bHasControlPoint2 = poly2.HasControlPointPrev;
				if (bHasControlPoint2)
					c2 = pDocumentCanvas.PDFToScreen(poly2.ControlPointPrev);

				if (bHasControlPoint1 || bHasControlPoint2)
				{
					pGp.AddBezier(p1, c1, c2, p2);
				}
				else
				{
					pGp.AddLine(p1, p2);
				}
			}
			pGp.CloseFigure();
		}
	}
}
