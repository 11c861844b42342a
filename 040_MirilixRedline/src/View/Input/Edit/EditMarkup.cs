/*
 * Runs the edit gesture that moves the selected annotations or drags one of their control points
 * in a PDF document view. A left mouse-down captures the annotations to edit (only the current
 * input annotation while Shift is held), looks for a control point at the click and records the
 * start point in PDF coordinates. Mouse-moves then either preview a drag of the whole selection or
 * hand off to rotation, group-resize or control-point handlers, and each repaints only the
 * affected screen region. Mouse-up commits the move, paste, rotation or group resize between
 * paired Begin and End calls, then restores the cursor and the interaction mode. Paint reads the
 * same shared fields to draw the drag preview or the control-point feedback, and empty virtual
 * hooks let subclasses supply per-type control-point behaviour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.View.Input.Edit
{
	public class EditMarkup : DefaultInteraction
	{
		
		
    	/// <summary>
    	/// Annotations captured at mouse-down and sorted by GetIndex. The field is null outside a
    	/// gesture and is set back to null once a move or paste is committed.
    	/// </summary>
    	protected List<Annotation> m_oActiveAnnotations;
		
		
    	/// <summary>
    	/// First entry of the captured list, taken before sorting. Its default anchor control
    	/// point, or its rect location when it has none, is the reference point that drag snapping
    	/// aligns.
    	/// </summary>
    	protected Annotation m_oPrimaryAnnotation;
		
		
    	/// <summary>
    	/// Control point hit at mouse-down. While it is non-null, move, up and paint events edit
    	/// that point instead of moving the selection.
    	/// </summary>
    	protected ControlPoint m_oControlPoint;
		
		
    	/// <summary>
    	/// Start and end are stored in PDF space, so the screen values produced by the StartPoint
    	/// and EndPoint properties stay in step if the view scrolls or zooms during the gesture.
    	/// </summary>
    	protected PointF m_oStartPointPDF;
		
		
    	protected PointF m_oEndPointPDF;
		
		
    	/// <summary>
    	/// Screen offset from the mouse to the control point at mouse-down. It is added to every
    	/// later mouse position so the point keeps its distance from the cursor instead of jumping
    	/// to it.
    	/// </summary>
    	protected float m_fControlPointOffsetX;
		
		
    	protected float m_fControlPointOffsetY;
		
		
    	/// <summary>
    	/// Set when Ctrl was down at mouse-down and CopyItem returned true, or when a drop lands on
    	/// another page. When set, the commit pastes instead of moving in place.
    	/// </summary>
    	protected bool m_bItemCopied;
		
		
    	/// <summary>
    	/// Becomes true once a selection drag has started and stays true until mouse-up. Paint
    	/// draws the translated preview only while it is set.
    	/// </summary>
    	private bool m_bDragging;
		
		
    	/// <summary>
    	/// Screen rectangle of the group-resize preview, held in the unrotated frame. Empty means
    	/// there is nothing to paint.
    	/// </summary>
    	protected RectangleF m_rGroupRect;
		
		
    	/// <summary>
    	/// Centre of the preview rectangle. The paint and invalidation code rotates the rectangle
    	/// about this point.
    	/// </summary>
    	private PointF m_oGroupRotationCenter;
		
		
    	/// <summary>
    	/// Normalized box of the group control points at mouse-down. Its height-to-width ratio is
    	/// the slope that GetShiftPointGroup keeps.
    	/// </summary>
    	protected RectangleF m_rGroupInitRect;
		
		
    	/// <summary>
    	/// Last screen point given to rotation handling. The Shift handlers replay it, and
    	/// PointF.Empty means there is no cached point.
    	/// </summary>
    	protected PointF m_oCachedScreenPoint;
		
		
    	/// <summary>
    	/// Set by a double-click on a control point, so the following move events are ignored and
    	/// mouse-up only resets the state.
    	/// </summary>
    	protected bool m_bDoubleClickControlPoint;
		
		
    	/// <summary>
    	/// Returned through SkipProcessMultiSelect. It is set after a click that a click handler
    	/// reports as handled.
    	/// </summary>
    	private bool m_bSkipMultiSelect;
		
		
    	/// <summary>
    	/// Used with List.Sort to order annotations by ascending GetIndex; for example, indices 5
    	/// and 2 compare as 1, so the annotation with index 2 sorts first.
    	/// </summary>
    	private int CompareAnnotationIndex(Annotation first, Annotation second)
		{
			if (first != null && second != null)
			{
				return first.GetIndex().CompareTo(second.GetIndex());
			}
			return -1;
		}
		
		
    	/// <summary>
    	/// Stays true until the pointer moves at least 2 pixels on either axis from the start
    	/// point. Mouse-up then treats the gesture as a click rather than a move.
    	/// </summary>
    	private bool m_bClickOnly;
    	
		
    	/// <summary>
    	/// Assigning StartPoint goes through the property setter, which converts through
    	/// ActiveDocumentView, so an active document view must exist when this object is built.
    	/// </summary>
    	public EditMarkup(Redline pRedline) : base(pRedline)
		{
			m_oActiveAnnotations = null;
			m_oPrimaryAnnotation = null;
			m_oControlPoint = null;
			this.StartPoint = Point.Empty;
			m_bItemCopied = false;
			m_bDragging = false;
			m_rGroupRect = RectangleF.Empty;
			m_bDoubleClickControlPoint = false;
			m_bSkipMultiSelect = false;
			m_bClickOnly = true;
		}
		
		
    	/// <summary>
    	/// Converts on every read and write, so callers always see the stored PDF point in the
    	/// current screen coordinates.
    	/// </summary>
    	protected PointF StartPoint
		{
			get
			{
				return this.ActiveDocumentView.PDFToScreen(this.m_oStartPointPDF);
			}
    		set
			{
				this.m_oStartPointPDF = this.ActiveDocumentView.ScreenToPDF(value);
			}
		}
		
		
    	protected PointF EndPoint
		{
			get
			{
				return this.ActiveDocumentView.PDFToScreen(this.m_oEndPointPDF);
			}
    		set
			{
				this.m_oEndPointPDF = this.ActiveDocumentView.ScreenToPDF(value);
			}
		}
		
		
    	internal override bool SkipSetCursor
		{
			get
			{
				return true;
			}
		}
		
		
    	/// <summary>
    	/// The skip flag is cleared before the base initialisation so a new activation does not
    	/// inherit the result of an earlier click.
    	/// </summary>
    	public override void Init()
		{
			m_bSkipMultiSelect = false;
			base.Init();
		}
		
		
    	/// <summary>
    	/// Clears Moving on every captured annotation before the list is dropped, so none stays
    	/// flagged as moving after a reset.
    	/// </summary>
    	public override void Reset()
		{
			base.Reset();
			if (m_oActiveAnnotations != null)
			{
				foreach (Annotation i in m_oActiveAnnotations)
				{
					i.Moving = false;
				}
			}
			m_oActiveAnnotations = null;
			m_oPrimaryAnnotation = null;
			m_oControlPoint = null;
			this.StartPoint = Point.Empty;
			EndPoint = Point.Empty;
			m_fControlPointOffsetX = 0f;
			m_fControlPointOffsetY = 0f;
			m_bItemCopied = false;
			m_bDoubleClickControlPoint = false;
		}
		
		
    	public override bool AllowAnnotationSelection
		{
			get
			{
				return false;
			}
		}
		
		
    	/// <summary>
    	/// Replays the cached point when Shift changes, so control-point feedback that depends on
    	/// Shift updates without the mouse moving. OnSHIFTUp does the same.
    	/// </summary>
    	internal override void OnSHIFTDown()
		{
			if (m_oControlPoint != null && m_oCachedScreenPoint != Point.Empty)
			{
				MouseMoveControlPointHandler(m_oControlPoint, m_oCachedScreenPoint);
			}
		}
		
		
    	internal override void OnSHIFTUp()
		{
			if (m_oControlPoint != null && m_oCachedScreenPoint != Point.Empty)
			{
				MouseMoveControlPointHandler(m_oControlPoint, m_oCachedScreenPoint);
			}
		}
		
		
    	public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// Only PDF tabs are handled; on any other tab the press leaves all state unchanged.
			PDFDocumentTab pdfTab = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;
			if (pdfTab == null)
			{
				return;
			}
			m_bClickOnly = true;
			Annotation primaryAnnot;
			// With Shift held only the current input annotation is captured. Otherwise the tab's
			// active annotations are copied into a new list that this gesture owns.
			if (this.m_oRedline.ᐓ().SHIFTDown)
			{
				primaryAnnot = this.m_oRedline.ᐓ().CurrentInputAnnotation;
				m_oActiveAnnotations = new List<Annotation>();
				if (primaryAnnot != null)
				{
					m_oActiveAnnotations.Add(primaryAnnot);
				}
			}
			else
			{
				m_oActiveAnnotations = new List<Annotation>(pdfTab.ᐁ().ActiveAnnotations);
			}
			// The primary annotation is picked before the sort, so it is the first item in the
			// original selection order, not the one with the lowest index.
			if (m_oActiveAnnotations.Count > 0)
			{
				m_oPrimaryAnnotation = m_oActiveAnnotations[0];
			}
			else
			{
				m_oPrimaryAnnotation = null;
			}
			m_oActiveAnnotations.Sort(CompareAnnotationIndex);
			// A click on empty space, a document whose security flags forbid comments, or any
			// captured annotation that is read-only, locked or text markup ends the gesture by
			// switching back to the default interaction mode.
			if (pAnnotation == null)
			{
				m_oRedline.CurrentInteractionMode = m_oRedline.ᐓ().DefaultInterractionMode;
				return;
			}
			else
			{
				if (!pAnnotation.Doc.DocSecurityFlags.CanComment)
				{
					m_oRedline.CurrentInteractionMode = m_oRedline.ᐓ().DefaultInterractionMode;
					return;
				}
			}
			foreach (Annotation current in m_oActiveAnnotations)
			{
				if (current.ReadOnly || current.Locked)
				{
					m_oRedline.CurrentInteractionMode = m_oRedline.ᐓ().DefaultInterractionMode;
					return;
				}
				if (current is AnnotationMarkup && (current as AnnotationMarkup).IsTextMarkup)
				{
					m_oRedline.CurrentInteractionMode = m_oRedline.ᐓ().DefaultInterractionMode;
					return;
				}
			}
			AnnotationMarkup annotationMarkup = pAnnotation as AnnotationMarkup;
			// For a measure annotation the measure dock tab is found and given this annotation's
			// measure before editing starts.
			if (annotationMarkup != null && annotationMarkup.IsMeasure)
			{
				DockTabMeasure2 dockTabMeasure = this.m_oRedline.DockContainer.FindDockTab(typeof(DockTabMeasure2)) as DockTabMeasure2;
				dockTabMeasure.SetCurrentMeasure(annotationMarkup.Measure);
			}
			// The result for this annotation and click location decides the branch: non-null
			// starts a control-point edit, null starts a move of the whole selection.
			m_oControlPoint = base.ᐁ(pAnnotation, e.Location);
			DocumentView activeDocumentView = this.ActiveDocumentView;
			if (m_oControlPoint != null)
			{
				Cursor controlPointCursor = GetControlPointCursor(m_oControlPoint);
				m_oRedline.ᐓ().ᐁ(controlPointCursor);
				// A double-click goes straight to the double-click hook and sets the flag that
				// makes the later move and up events do nothing.
				if (e.Clicks == 2)
				{
					m_bDoubleClickControlPoint = true;
					DoubleClickControlPoint(m_oControlPoint);
				}
				else
				{
					if (m_oControlPoint.Group)
					{
						this.ControlPointGroupInit();
					}
					else
					{
						this.ControlPointInit();
					}
					// Both axes use the Y base scale times the tab scale. For example, a control
					// point shown at screen (110,205) and clicked at (100,200) gives offsets of 10
					// and 5.
					float scale = Redline.BaseScaleY * pdfTab.ᐁ().Scale;
					PointF screenPoint = activeDocumentView.PDFToScreen(m_oControlPoint.GetScaledPointF(scale, scale));
					m_fControlPointOffsetX = screenPoint.X - (float)e.Location.X;
					m_fControlPointOffsetY = screenPoint.Y - (float)e.Location.Y;
				}
			}
			else
			{
				// A count measure clicked away from a control point is not moved; the mode resets
				// instead.
				if (m_oPrimaryAnnotation is AnnotationMeasureCount)
				{
					m_oRedline.CurrentInteractionMode = m_oRedline.ᐓ().DefaultInterractionMode;
					return;
				}
				else
				{
					// Ctrl at press time copies the items, and the stored result decides at
					// release whether to paste.
					if (m_oRedline.ᐓ().CTRLDown)
					{
						m_bItemCopied = m_oRedline.ᐓ().CopyItem();
					}
					m_oRedline.ᐓ().ᐁ(GetCursorMarkupSelect(m_oPrimaryAnnotation as AnnotationMarkup, e.Location));
				}
			}
			// Start and end both begin at the click, so the drag offset starts at zero.
			this.StartPoint = e.Location;
			EndPoint = e.Location;
		}
		
		
    	/// <summary>
    	/// Projects pPoint onto the line through pStartPoint whose slope is plus or minus the
    	/// initial box's height over width, so a resized group keeps its aspect ratio. The slope is
    	/// negated when dx &gt; 0 and dy &lt;= 0, or when dx &lt;= 0 and dy &gt; 0, so the line
    	/// runs toward the pointer's quadrant. For example, a 100x50 box gives slope 0.5; with
    	/// start (0,0) and point (10,10), x = 15/1.25 = 12 and y = 7.5/1.25 = 6, which lies on y =
    	/// 0.5x.
    	/// </summary>
    	protected PointF GetShiftPointGroup(PointF pPoint, PointF pStartPoint)
		{
			float slope = (float)this.m_rGroupInitRect.Height / (float)this.m_rGroupInitRect.Width;
			float deltaX = pPoint.X - pStartPoint.X;
			float deltaY = pPoint.Y - pStartPoint.Y;
			if (deltaX > 0f)
			{
				if (deltaY <= 0f)
				{
					slope = -slope;
				}
			}
			else
			{
				if (deltaY > 0f)
				{
					slope = -slope;
				}
			}
			float x = (slope * slope * pStartPoint.X + pPoint.X - slope * pStartPoint.Y + slope * pPoint.Y) / (1f + slope * slope);
			float y = (-slope * pStartPoint.X + slope * pPoint.X + pStartPoint.Y + slope * slope * pPoint.Y) / (1f + slope * slope);
			return new PointF(x, y);
		}
		
		
    	/// <summary>
    	/// Captures the group box at mouse-down. Non-markup annotations get an empty box.
    	/// </summary>
    	protected virtual void ControlPointGroupInit()
		{
			AnnotationMarkup annotationMarkup = m_oControlPoint.Annotation as AnnotationMarkup;
			if (annotationMarkup != null)
			{
				this.m_rGroupInitRect = annotationMarkup.FindGroupControlPointBBoxNormalized();
				return;
			}
			this.m_rGroupInitRect = RectangleF.Empty;
		}
		
		
    	/// <summary>
    	/// The region of the old preview is taken before the rectangle changes and is later joined
    	/// with the new one, so both outlines are repainted. The snapped pointer and the opposite
    	/// corner are rotated back by the group rotation about their midpoint, which lets the
    	/// rectangle be built axis-aligned and drawn rotated by Paint.
    	/// </summary>
    	private void MouseMoveControlPointGroup(ControlPoint pControlPoint, PointF pScreenPoint)
		{
			ControlPoint oppositeControlPointGroup = pControlPoint.Annotation.GetOppositeControlPointGroup(pControlPoint);
			float rotation = 0f;
			AnnotationMarkup annotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
			if (annotationMarkup != null)
			{
				rotation = annotationMarkup.GroupRotation;
			}
			DocumentView activeDocumentView = this.ActiveDocumentView;
			Region region = this.GetGroupRectRegion(rotation);
			PointF p = activeDocumentView.PDFToScreen(oppositeControlPointGroup.PointF);
			pScreenPoint = this.m_oRedline.ᐧ().GetSnapPointScreen(activeDocumentView, pScreenPoint);
			this.RotateAboutMidPoint(ref p, ref pScreenPoint, rotation);
			this.m_rGroupRect = BuildRectangleFromPoints(p, pScreenPoint);
			this.m_oGroupRotationCenter = GraphicUtil.FindCenter(this.m_rGroupRect);
			// The aspect projection runs in PDF space when Shift is up or the group rotation is
			// not zero; the result is then turned back into screen space and the rectangle is
			// rebuilt.
			if (!this.m_oRedline.ᐓ().SHIFTDown || !GraphicUtil.CompareFloat(rotation, 0f))
			{
				pScreenPoint = activeDocumentView.PDFToScreen(this.GetShiftPointGroup(activeDocumentView.ScreenToPDF(pScreenPoint), activeDocumentView.ScreenToPDF(p)));
				this.m_rGroupRect = this.BuildRectangleFromPoints(p, pScreenPoint);
			}
			using (Region newRegion = this.GetGroupRectRegion(rotation))
			{
				region.Union(newRegion);
			}
			activeDocumentView.Invalidate(region);
			region.Dispose();
		}
		
		
    	/// <summary>
    	/// The rectangle is inflated by 4 pixels on every side so the outline's edges are covered,
    	/// then rotated about the stored centre. The caller owns and disposes the returned region.
    	/// </summary>
    	private Region GetGroupRectRegion(float pRotation)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			RectangleF m_rGroupRect = this.m_rGroupRect;
			m_rGroupRect.Inflate(4f, 4f);
			graphicsPath.AddRectangle(m_rGroupRect);
			Matrix matrix = new Matrix();
			matrix.RotateAt(pRotation, this.m_oGroupRotationCenter);
			graphicsPath.Transform(matrix);
			matrix.Dispose();
			Region result = new Region(graphicsPath);
			graphicsPath.Dispose();
			return result;
		}
		
		
    	/// <summary>
    	/// Both points are rotated by the negated angle about their shared midpoint, so the
    	/// midpoint stays where it is.
    	/// </summary>
    	private void RotateAboutMidPoint(ref PointF pFirst, ref PointF pSecond, float pRotation)
		{
			PointF pointF = GraphicUtil.MidPoint(pFirst, pSecond);
			PointF[] array = new PointF[2]
			{
				pFirst,
				pSecond
			};
			Matrix matrix = new Matrix();
			matrix.RotateAt(-pRotation, pointF);
			matrix.TransformPoints(array);
			matrix.Dispose();
			pFirst = array[0];
			pSecond = array[1];
		}

    	/// <summary>
    	/// Returns pPoint rotated by pRotation degrees about pCenter using a GDI+ matrix.
    	/// </summary>
    	private PointF RotatePoint(PointF pPoint, PointF pCenter, float pRotation)
		{
			PointF[] array = new PointF[1]
			{
				pPoint
			};
			Matrix matrix = new Matrix();
			matrix.RotateAt(pRotation, pCenter);
			matrix.TransformPoints(array);
			matrix.Dispose();
			return array[0];
		}
		
		
    	/// <summary>
    	/// Builds a normalized rectangle from any two opposite corners; for example, (10,40) and
    	/// (30,20) give X 10, Y 20, width 20, height 20.
    	/// </summary>
    	protected RectangleF BuildRectangleFromPoints(PointF p1, PointF p2)
		{
			return new RectangleF(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
		}
		
		
    	/// <summary>
    	/// Commits a group resize. The pointer is converted to PDF and snapped, rotated by the
    	/// group rotation about the opposite control point, optionally projected to keep the aspect
    	/// ratio, then rotated back before the control point is moved.
    	/// </summary>
    	protected virtual void MouseUpControlPointGroup(ControlPoint pControlPoint, PointF pScreenPoint)
		{
			DocumentView activeDocumentView = this.ActiveDocumentView;
			try
			{
				PDFDocumentTab pDFDocumentTab = this.m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
				PagePosition pagePosition = (pDFDocumentTab != null) ? pDFDocumentTab.ᐁ().guq() : null;
				this.m_oRedline.ᐥ().Begin(pControlPoint.Annotation.Doc, Resources.ᐁᒩ(), pagePosition);
				AnnotationMarkup annotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
				if (annotationMarkup == null)
				{
					// This early return still runs the finally block, so the Begin call already
					// made is always matched by End.
					return;
				}
				float groupRotation = annotationMarkup.GroupRotation;
				ControlPoint oppositeControlPointGroup = annotationMarkup.GetOppositeControlPointGroup(pControlPoint);
				PointF pointF = oppositeControlPointGroup.PointF;
				PointF p = activeDocumentView.ScreenToPDF(pScreenPoint);
				p = this.m_oRedline.ᐧ().GetSnapPointPDF(activeDocumentView, p);
				PointF pointF2 = this.RotatePoint(p, pointF, groupRotation);
				if (!this.m_oRedline.ᐓ().SHIFTDown || !GraphicUtil.CompareFloat(groupRotation, 0f))
				{
					pointF2 = this.GetShiftPointGroup(pointF2, pointF);
				}
				p = this.RotatePoint(pointF2, pointF, -groupRotation);
				// The move runs inside a batch update, and DefineControlPoints is called only
				// after the batch ends.
				annotationMarkup.BeginBatchUpdate();
				annotationMarkup.MoveControlPoint(pControlPoint, p);
				annotationMarkup.EndBatchUpdate();
				annotationMarkup.DefineControlPoints();
			}
			finally
			{
				// Clearing the rectangle stops Paint drawing the preview, and the whole view is
				// invalidated because the committed shape can differ from the preview.
				this.m_rGroupRect = RectangleF.Empty;
				this.m_oRedline.ᐥ().End(pControlPoint.Annotation.Doc);
				activeDocumentView.Invalidate();
			}
		}
		
		
    	/// <summary>
    	/// Draws the preview rectangle rotated by the group rotation about its centre. The
    	/// transform is reset in the finally block, and Paint also restores its own saved transform
    	/// afterwards.
    	/// </summary>
    	private void PaintControlPointGroup(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			try
			{
				AnnotationMarkup annotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
				if (annotationMarkup != null && this.m_rGroupRect != RectangleF.Empty)
				{
					float groupRotation = annotationMarkup.GroupRotation;
					Matrix matrix = new Matrix();
					matrix.RotateAt(groupRotation, this.m_oGroupRotationCenter);
					pGraphics.MultiplyTransform(matrix);
					matrix.Dispose();
					pGraphics.DrawRectangle(Pens.Black, this.m_rGroupRect);
				}
			}
			finally
			{
				pGraphics.ResetTransform();
			}
		}
		
		
    	/// <summary>
    	/// Hook called at mouse-down for control points that are not group points. The base version
    	/// does nothing.
    	/// </summary>
    	public virtual void ControlPointInit()
		{
		}
		
		
    	public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// Moves are ignored during a double-click gesture and when no annotations were
			// captured.
			if (!this.m_bDoubleClickControlPoint)
			{
				if (this.m_oPrimaryAnnotation != null && this.m_oActiveAnnotations != null && this.m_oActiveAnnotations.Count > 0)
				{
					PointF startPoint = this.StartPoint;
					if (this.m_oControlPoint != null)
					{
						this.EndPoint = e.Location;
						Point point = e.Location;
						point = new Point((int)((float)point.X + this.m_fControlPointOffsetX), (int)((float)e.Location.Y + this.m_fControlPointOffsetY));
						// Control-point moves are forwarded, with the mouse-down offset applied,
						// only once the pointer differs from the start point.
						if (!PDFUtil.CompareFloat((float)e.Location.X, startPoint.X) || !PDFUtil.CompareFloat((float)e.Location.Y, startPoint.Y))
						{
							this.MouseMoveControlPointHandler(this.m_oControlPoint, point);
							return;
						}
					}
					else
					{
						PointF endPoint = this.EndPoint;
						// Once dragging has begun, every move is processed even if the pointer
						// returns to the start point.
						if (this.m_bDragging || !PDFUtil.CompareFloat((float)e.Location.X, startPoint.X) || !PDFUtil.CompareFloat((float)e.Location.Y, startPoint.Y))
						{
							if (Math.Abs((float)e.Location.X - startPoint.X) >= 2f || Math.Abs((float)e.Location.Y - startPoint.Y) >= 2f)
							{
								this.m_bClickOnly = false;
							}
							if (!this.m_bPanning)
							{
								this.m_oRedline.ᐓ().ᐁ(DefaultInteraction.ᐇ);
							}
							this.m_bDragging = true;
							DocumentView activeDocumentView = this.ActiveDocumentView;
							PDFDocumentTab pDFDocumentTab = this.m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
							// The region first collects each annotation's screen rect shifted by
							// the previous end-minus-start delta and padded by 1 pixel; the new
							// positions are added below. Because the list is not empty, the region
							// always exists by the time it is joined again.
							Region region = null;
							foreach (Annotation current in this.m_oActiveAnnotations)
							{
								if (!this.m_bItemCopied)
								{
									current.Moving = true;
								}
								RectangleF left = activeDocumentView.PDFToScreen(pDFDocumentTab.ᐁ(current));
								RectangleF invalidateRect = new RectangleF(left.X - (startPoint.X - endPoint.X) - 1f, left.Y - (startPoint.Y - endPoint.Y) - 1f, left.Width + 2f, left.Height + 2f);
								if (region == null)
								{
									region = new Region(invalidateRect);
								}
								else
								{
									region.Union(invalidateRect);
								}
							}
							PointF pointF = e.Location;
							if (pointF != startPoint)
							{
								// Snapping aligns the anchor, not the cursor. The start-to-anchor
								// offset is removed, the result is snapped, and the offset is
								// added back. For example, start (100,100) and anchor (90,95) give
								// offset (10,5); pointer (150,120) becomes (140,115), and a snap
								// to (142,115) makes the end (152,120).
								ControlPoint controlPoint = this.m_oPrimaryAnnotation.ControlPointDefaultAnchor;
								PointF pointF2 = (controlPoint != null) ? controlPoint.PointF : this.m_oPrimaryAnnotation.Rect.Location;
								PointF pointF3 = activeDocumentView.PDFToScreen(pointF2);
								float offsetX = startPoint.X - pointF3.X;
								float offsetY = startPoint.Y - pointF3.Y;
								// Shift locks movement to the axis with the larger travel, and a
								// tie locks X; for example, a move of (30,10) keeps Y at the start
								// value.
								if (this.SHIFTDown)
								{
									float distanceX = Math.Abs(pointF.X - startPoint.X);
									float distanceY = Math.Abs(pointF.Y - startPoint.Y);
									if (distanceX > distanceY)
									{
										pointF.Y = startPoint.Y;
									}
									else
									{
										pointF.X = startPoint.X;
									}
								}
								pointF.X -= offsetX;
								pointF.Y -= offsetY;
								pointF = this.m_oRedline.ᐧ().GetSnapPointScreen(activeDocumentView, pointF, true, true);
								pointF.X += offsetX;
								pointF.Y += offsetY;
							}
							this.EndPoint = pointF;
							foreach (Annotation current2 in this.m_oActiveAnnotations)
							{
								RectangleF annotationRect = activeDocumentView.PDFToScreen(pDFDocumentTab.ᐁ(current2));
								RectangleF invalidateRect2 = new RectangleF(annotationRect.X - (startPoint.X - pointF.X) - 1f, annotationRect.Y - (startPoint.Y - pointF.Y) - 1f, annotationRect.Width + 2f, annotationRect.Height + 2f);
								region.Union(invalidateRect2);
							}
							activeDocumentView.Invalidate(region);
							region.Dispose();
						}
					}
				}
			}
		}
		
		
    	public void MouseMoveControlPointHandler(ControlPoint pControlPoint, PointF pScreenPoint)
		{
			if (pControlPoint.BallType == ControlPoint.TypeEnum.Rotation)
			{
				this.MouseMoveControlPointRotation(pControlPoint, pScreenPoint);
				return;
			}
			if (pControlPoint.Group)
			{
				this.MouseMoveControlPointGroup(pControlPoint, pScreenPoint);
				return;
			}
			this.MouseMoveControlPoint(pControlPoint, pScreenPoint);
		}
		
		
    	public virtual void MouseMoveControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
		{
		}
		
		
    	/// <summary>
    	/// Commits or dismisses the gesture. The end point is taken from the release location, so
    	/// start and end compare the raw press and release positions.
    	/// </summary>
    	public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			PDFDocumentTab pdfTab = this.m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
			if (pdfTab == null)
			{
				return;
			}
			DocumentView activeDocumentView = this.ActiveDocumentView;
			this.EndPoint = e.Location;
			PointF startPoint = this.StartPoint;
			PointF endPoint = this.EndPoint;
			if (!this.m_bDoubleClickControlPoint)
			{
				if (this.m_oPrimaryAnnotation != null && this.m_oActiveAnnotations != null && this.m_oActiveAnnotations.Count > 0)
				{
					// A move is committed when the pointer ever travelled 2 pixels from the start
					// during the drag, or when the net displacement is at least 2 pixels on either
					// axis.
					if (!this.m_bClickOnly || (Math.Abs(startPoint.X - endPoint.X) >= 2f || Math.Abs(startPoint.Y - endPoint.Y) >= 2f))
					{
						if (this.m_oControlPoint == null)
						{
							this.m_bDragging = false;
							foreach (Annotation current in this.m_oActiveAnnotations)
							{
								current.Moving = false;
							}
							// The paste point is computed while the captured list still exists,
							// because it uses the bounding box of their control points.
							PointF pointF = GetPastePoint(activeDocumentView, pdfTab, e);
							if (!this.m_bItemCopied)
							{
								Page currentPage = pdfTab.ᐁ().CurrentPage;
								Page page;
								PointF pagePoint;
								// Dropping onto a page other than the current page turns the move
								// into a cut followed by a paste.
								if (pdfTab.ᐁ().TryFindPage(activeDocumentView, pointF, out page, out pagePoint) && currentPage != page)
								{
									this.m_bItemCopied = true;
									this.m_oRedline.ᐓ().CutItem();
								}
							}
							if (this.m_bItemCopied)
							{
								this.m_oActiveAnnotations = null;
								this.m_oRedline.ᐓ().PasteItem(pointF);
							}
							else
							{
								string text;
								// The label is a resource string followed by the annotation's
								// display text for a single annotation, and a different resource
								// string for several.
								if (this.m_oActiveAnnotations.Count == 1)
								{
									text = Resources.ᙣ() + " " + this.m_oActiveAnnotations[0].DisplayText;
								}
								else
								{
									text = Resources.ᙤ();
								}
								try
								{
									this.m_oRedline.ᐥ().Begin(pdfTab.Document, text, pdfTab.ᐁ().guq());
									bool preserveParent = this.m_oActiveAnnotations.Count > 1;
									ControlPoint controlPoint = this.m_oPrimaryAnnotation.ControlPointDefaultAnchor;
									PointF pointF3 = (controlPoint != null) ? controlPoint.PointF : this.m_oPrimaryAnnotation.Rect.Location;
									Annotation[] array = this.m_oActiveAnnotations.ToArray();
									this.m_oActiveAnnotations = null;
									// Uses the same anchor-relative snapping as the drag preview,
									// but in PDF space. For example, start (200,300), anchor
									// (190,290) and offset (10,10) with pointer (250,300) give
									// candidate (240,290); if the snap leaves it unchanged, move
									// is (-50,0), so a rect at (180,280) moves to (230,280).
									PointF mStartPointPDF = this.m_oStartPointPDF;
									PointF pointF4 = activeDocumentView.ScreenToPDF(e.Location);
									float offsetX = mStartPointPDF.X - pointF3.X;
									float offsetY = mStartPointPDF.Y - pointF3.Y;
									if (this.SHIFTDown)
									{
										float distanceX = Math.Abs(pointF4.X - mStartPointPDF.X);
										float distanceY = Math.Abs(pointF4.Y - mStartPointPDF.Y);
										if (distanceX > distanceY)
										{
											pointF4.Y = mStartPointPDF.Y;
										}
										else
										{
											pointF4.X = mStartPointPDF.X;
										}
									}
									pointF4.X -= offsetX;
									pointF4.Y -= offsetY;
									pointF4 = this.m_oRedline.ᐧ().GetSnapPointPDF(activeDocumentView, pointF4, true, false);
									float moveX = mStartPointPDF.X - (pointF4.X + offsetX);
									float moveY = mStartPointPDF.Y - (pointF4.Y + offsetY);
									List<AnnotationMarkup> list = new List<AnnotationMarkup>();
									Annotation[] array2 = array;
									for (int i = 0; i < array2.Length; i++)
									{
										Annotation annotation = array2[i];
										// Count measures are skipped and keep their position.
										if (!(annotation is AnnotationMeasureCount))
										{
											AnnotationMarkup annotationMarkup = annotation as AnnotationMarkup;
											// Grouped parents are put in a batch update while
											// their members move, and their batches end only after
											// every annotation has moved.
											if (annotationMarkup != null && annotationMarkup.IsGroupedParent)
											{
												list.Add(annotationMarkup);
												annotationMarkup.BeginBatchUpdate();
											}
											RectangleF left = pdfTab.ᐁ(annotation);
											PointF point = new PointF(left.X - moveX, left.Y - moveY);
											annotation.MoveTo(point, preserveParent, true);
										}
									}
									foreach (AnnotationMarkup current2 in list)
									{
										current2.EndBatchUpdate();
										current2.DefineControlPoints();
									}
								}
								finally
								{
									// End always matches the Begin above, and the captured state
									// is cleared even if a move throws.
									this.m_oRedline.ᐥ().End(pdfTab.Document);
									this.m_oActiveAnnotations = null;
									this.m_oPrimaryAnnotation = null;
								}
								this.m_oRedline.ᐁ(pdfTab.Document);
							}
						}
						else
						{
							Point p = e.Location;
							Point point2 = new Point((int)((float)p.X + this.m_fControlPointOffsetX), (int)((float)e.Location.Y + this.m_fControlPointOffsetY));
							// The point is cleared before dispatch, so the release handlers run
							// with no active control point. The rotation commit reads the point
							// cached by the last move rather than this one.
							ControlPoint releasedControlPoint = this.m_oControlPoint;
							this.m_oControlPoint = null;
							if (releasedControlPoint.BallType == ControlPoint.TypeEnum.Rotation)
							{
								this.MouseUpControlPointRotation(releasedControlPoint, point2);
							}
							else if (releasedControlPoint.Group)
							{
								this.MouseUpControlPointGroup(releasedControlPoint, point2);
							}
							else
							{
								this.MouseUpControlPoint(releasedControlPoint, point2);
							}
						}
					}
					else
					{
						if (this.m_bClickOnly)
						{
							// For a click with no control point, the skip flag is set only when
							// the click handler reports the click as handled and the primary
							// annotation is still the tab's active annotation.
							if (this.m_oControlPoint == null)
							{
								this.m_bSkipMultiSelect = false;
								bool flag = this.SingleClick(this.m_oPrimaryAnnotation, e.Location);
								if (flag && this.m_oPrimaryAnnotation == pdfTab.ᐁ().ActiveAnnotation)
								{
									this.m_bSkipMultiSelect = true;
								}
							}
							else
							{
								ControlPoint clickedControlPoint = this.m_oControlPoint;
								this.m_oControlPoint = null;
								this.m_bSkipMultiSelect = this.SingleClickControlPoint(clickedControlPoint);
							}
						}
					}
				}
			}
			// Every path through the gesture, double-click included, ends here with the default
			// cursor, the reset interaction mode and a cleared double-click flag.
			this.m_oRedline.ᐓ().ᐁ(this.DefaultCursor);
			this.m_oRedline.CurrentInteractionMode = this.ResetInteractionMode;
			this.m_bDoubleClickControlPoint = false;
			this.m_oRedline.ᐅ();
		}
		
		
    	/// <summary>
    	/// Applies the Shift axis lock, then shifts the captured control points' bounding box by
    	/// the PDF displacement from the start point. Page rotations of 90, 180 and 270 add the
    	/// width and/or height to pick another corner. For example, a 40x20 box at (50,60) moved by
    	/// (10,0) on a page rotated 180 gives (100,80).
    	/// </summary>
    	private PointF GetPastePoint(DocumentView pDocumentView, PDFDocumentTab pTab, MouseEventArgs e)
		{
			PointF mStartPointPDF = this.m_oStartPointPDF;
			PointF pointF = pDocumentView.ScreenToPDF(e.Location);
			if (this.SHIFTDown)
			{
				float distanceX = Math.Abs(pointF.X - mStartPointPDF.X);
				float distanceY = Math.Abs(pointF.Y - mStartPointPDF.Y);
				if (distanceX > distanceY)
				{
					pointF.Y = mStartPointPDF.Y;
				}
				else
				{
					pointF.X = mStartPointPDF.X;
				}
			}
			RectangleF rectangleF = Annotation.FindBoundingBoxControlPoints(m_oActiveAnnotations);
			PointF result = new PointF(rectangleF.X - (mStartPointPDF.X - pointF.X), rectangleF.Y - (mStartPointPDF.Y - pointF.Y));
			switch (pTab.ᐁ().CurrentPage.Rotate)
			{
				case 90:
				{
					result.X += rectangleF.Width;
					break;
				}
				case 180:
				{
					result.X += rectangleF.Width;
					result.Y += rectangleF.Height;
					break;
				}
				case 270:
				{
					result.Y += rectangleF.Height;
					break;
				}
			}
			return result;
		}
		
		
    	internal override bool SkipProcessMultiSelect
		{
			get
			{
				return m_bSkipMultiSelect;
			}
		}
		
		
    	/// <summary>
    	/// A Ctrl-click on a markup annotation whose contents are a hyperlink clears the input
    	/// flags and opens the link. True means the click was handled.
    	/// </summary>
    	protected virtual bool SingleClick(Annotation pAnnotation, PointF pPoint)
		{
			if (CTRLDown)
			{
				AnnotationMarkup annotationMarkup = pAnnotation as AnnotationMarkup;
				if (annotationMarkup != null && annotationMarkup.ContentsIsHyperlink)
				{
					m_oRedline.ClearInputFlags();
					LaunchURL(annotationMarkup.Contents);
					return true;
				}
			}
			return false;
		}
		
		
    	/// <summary>
    	/// The default reports the click as not handled, so multi-selection processing goes ahead.
    	/// </summary>
    	protected virtual bool SingleClickControlPoint(ControlPoint pControlPoint)
		{
			return false;
		}
		
		
    	protected virtual void DoubleClickControlPoint(ControlPoint pControlPoint)
		{
		}
		
		
    	/// <summary>
    	/// Mode applied at the end of every mouse-up; subclasses can override it.
    	/// </summary>
    	protected virtual InteractionModeEnu ResetInteractionMode
		{
			get
			{
				return m_oRedline.ᐓ().DefaultInterractionMode;
			}
		}
		
		
    	public virtual void MouseUpControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
		{
		}
		
		
    	/// <summary>
    	/// The incoming transform is saved and restored in the finally block. The snap widget is
    	/// drawn whenever no control point is active, even before a drag starts.
    	/// </summary>
    	public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
		{
			PDFDocumentTab pDFDocumentTab = pDocumentView.DocumentTab as PDFDocumentTab;
			if (pDFDocumentTab == null)
			{
				return;
			}
			Matrix transform = pGraphics.Transform;
			try
			{
				if (this.m_oActiveAnnotations != null && this.m_oActiveAnnotations.Count > 0)
				{
					if (this.m_oControlPoint == null)
					{
						this.m_oRedline.ᐧ().DrawSnapContentWidget(pDocumentView, pGraphics);
						PointF startPoint = this.StartPoint;
						PointF endPoint = this.EndPoint;
						float offsetX = startPoint.X - endPoint.X;
						float offsetY = startPoint.Y - endPoint.Y;
						// During a drag the graphics are shifted by the end-minus-start screen
						// delta and the tab offset. Each annotation that is not a count measure is
						// then drawn at the tab scale, with the transform restored after each one.
						if (this.m_bDragging)
						{
							pGraphics.TranslateTransform(-offsetX, -offsetY);
							PDFTabInfo pDFTabInfo = pDFDocumentTab.ᐁ();
							pGraphics.TranslateTransform(pDFTabInfo.Offset.X, pDFTabInfo.Offset.Y);
							float scaleX = Redline.BaseScaleX * pDFTabInfo.Scale;
							int rotation = pDFTabInfo.Rotation;
							foreach (Annotation current in this.m_oActiveAnnotations)
							{
								if (!(current is AnnotationMeasureCount))
								{
									Matrix transform2 = pGraphics.Transform;
									current.Page.DrawAnnotation(pGraphics, RectangleF.Empty, rotation, scaleX, Redline.BaseScaleX, current, false);
									pGraphics.Transform = transform2;
								}
							}
						}
					}
					else
					{
						if (this.m_oControlPoint.BallType == ControlPoint.TypeEnum.Rotation)
						{
							this.PaintControlPointRotation(pGraphics, m_oControlPoint);
						}
						else if (this.m_oControlPoint.Group)
						{
							this.PaintControlPointGroup(pGraphics, m_oControlPoint);
						}
						else
						{
							this.PaintControlPoint(pGraphics, m_oControlPoint);
						}
					}
				}
			}
			finally
			{
				pGraphics.Transform = transform;
			}
		}
		
		
    	public virtual void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
		}
		
		
    	/// <summary>
    	/// Caches the pointer for the Shift handlers and the paint code, then invalidates a square
    	/// around the centre whose half-size is the radius plus 24 pixels, which covers the arc and
    	/// the label.
    	/// </summary>
    	public virtual void MouseMoveControlPointRotation(ControlPoint pControlPoint, PointF pScreenPoint)
		{
			this.m_oCachedScreenPoint = pScreenPoint;
			AnnotationMarkup annotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
			if (annotationMarkup != null)
			{
				bool flag = annotationMarkup.IsGroupedParent && pControlPoint.Group;
				float rotation;
				if (flag)
				{
					rotation = annotationMarkup.GroupRotation;
				}
				else
				{
					rotation = annotationMarkup.Rotation;
				}
				PointF pInitialPoint;
				PointF pCenterPoint;
				PointF pNewPoint;
				float lineLength;
				float deltaAngle = this.GetNewDeltaAngle(pControlPoint, this.m_oCachedScreenPoint, out pInitialPoint, out pCenterPoint, out pNewPoint, out lineLength);
				float newRotation = rotation + deltaAngle;
				if (newRotation < 0f)
				{
					newRotation += 360f;
				}
				if (newRotation > 360f)
				{
					newRotation -= 360f;
				}
				RectangleF rect = new RectangleF(pCenterPoint, SizeF.Empty);
				rect.Inflate(lineLength + 24f, lineLength + 24f);
				using (Region region = new Region(rect))
				{
					this.ActiveDocumentView.Invalidate(region);
				}
			}
		}
		
		
    	/// <summary>
    	/// Applies the rotation from the cached pointer. A grouped parent dragged by a group point
    	/// gets a new GroupRotation; any other markup goes through Edit, Rotation and Rebuild.
    	/// </summary>
    	public virtual void MouseUpControlPointRotation(ControlPoint pControlPoint, PointF pScreenPoint)
		{
			PDFDocumentTab pDFDocumentTab = this.ActiveDocumentView.DocumentTab as PDFDocumentTab;
			if (pDFDocumentTab == null)
			{
				return;
			}
			AnnotationMarkup annotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
			if (annotationMarkup != null)
			{
				bool flag = annotationMarkup.IsGroupedParent && pControlPoint.Group;
				float rotation = flag ? annotationMarkup.GroupRotation : annotationMarkup.Rotation;
				PointF pInitialPoint;
				PointF pCenterPoint;
				PointF pNewPoint;
				float lineLength;
				float deltaAngle = this.GetNewDeltaAngle(pControlPoint, this.m_oCachedScreenPoint, out pInitialPoint, out pCenterPoint, out pNewPoint, out lineLength);
				// Sums outside 0 to 360 are wrapped once; for example, 350 + 20 = 370 becomes 10.
				float newRotation = rotation + deltaAngle;
				if (newRotation < 0f)
				{
					newRotation += 360f;
				}
				if (newRotation > 360f)
				{
					newRotation -= 360f;
				}
				// Without Shift the angle is rounded to the nearest 15 degrees; for example, 52
				// gives (int)3.97 = 3, which is 45, and 53 gives (int)4.03 = 4, which is 60.
				if (!this.SHIFTDown)
				{
					newRotation = (float)((int)(newRotation / 15f + 0.5));
					newRotation *= 15f;
				}
				try
				{
					this.m_oRedline.ᐥ().Begin(annotationMarkup.Doc, Resources.ᐁᒚ() + " " + annotationMarkup.DisplayText, pDFDocumentTab.ᐁ().guq());
					if (flag)
					{
						annotationMarkup.GroupRotation = newRotation;
					}
					else
					{
						annotationMarkup.Edit();
						annotationMarkup.Rotation = newRotation;
						annotationMarkup.Rebuild();
					}
				}
				finally
				{
					this.m_oRedline.ᐥ().End(annotationMarkup.Doc);
				}
			}
			// Clearing the cached point stops the Shift replays and the rotation feedback from
			// drawing.
			this.m_oCachedScreenPoint = PointF.Empty;
			this.m_oRedline.ᐁ(pDFDocumentTab.Document);
		}
		
		
    	/// <summary>
    	/// Draws lines from the control point to the centre and from the centre to the new point,
    	/// plus an arc that starts at the annotation rotation minus 90 plus the view rotation and
    	/// sweeps the delta angle.
    	/// </summary>
    	public virtual void PaintControlPointRotation(APDFGraphics pGraphics, ControlPoint pControlPoint)
		{
			if (this.m_oControlPoint != null)
			{
				if (this.m_oCachedScreenPoint != PointF.Empty)
				{
					AnnotationMarkup annotationMarkup = this.m_oControlPoint.Annotation as AnnotationMarkup;
					if (annotationMarkup != null)
					{
						DocumentView activeDocumentView = this.ActiveDocumentView;
						bool flag = annotationMarkup.IsGroupedParent && pControlPoint.Group;
						float rotation;
						if (flag)
						{
							rotation = annotationMarkup.GroupRotation;
						}
						else
						{
							rotation = annotationMarkup.Rotation;
						}
						PointF pInitialPoint;
						PointF pCenterPoint;
						PointF pNewPoint;
						float lineLength;
						float deltaAngle = this.GetNewDeltaAngle(pControlPoint, this.m_oCachedScreenPoint, out pInitialPoint, out pCenterPoint, out pNewPoint, out lineLength);
						float startAngle = rotation - 90f + (activeDocumentView.DocumentTab as PDFDocumentTab).ᐁ().Rotation;
						pGraphics.DrawLine(DrawBuffer.PEN_SELECTION, pInitialPoint, pCenterPoint);
						pGraphics.DrawLine(DrawBuffer.PEN_SELECTION, pCenterPoint, pNewPoint);
						RectangleF rect = new RectangleF(pCenterPoint.X - lineLength, pCenterPoint.Y - lineLength, lineLength * 2f, lineLength * 2f);
						pGraphics.DrawArc(DrawBuffer.PEN_SELECTION, rect, startAngle, deltaAngle);
						int degrees = (int)(deltaAngle + rotation);
						if (degrees < 0)
						{
							degrees += 360;
						}
						if (degrees >= 360)
						{
							degrees -= 360;
						}
						// The label uses the same 15-degree rounding as the commit unless Shift is
						// held, and the modulo turns 360 into 0.
						if (!this.SHIFTDown)
						{
							float wrappedRotation = deltaAngle + rotation;
							if (wrappedRotation < 0f)
							{
								wrappedRotation += 360f;
							}
							if (wrappedRotation > 360f)
							{
								wrappedRotation -= 360f;
							}
							degrees = (int)(wrappedRotation / 15f + 0.5f) * 15;
						}
						degrees %= 360;
						string s = degrees.ToString() + "°";
						pGraphics.DrawString(s, activeDocumentView.Font, Brushes.DarkBlue, pInitialPoint.X + 1f, pInitialPoint.Y + 4f);
					}
				}
			}
		}
		
		
    	/// <summary>
    	/// The initial point is the control point in screen space; the centre is the group centre
    	/// for group points and the rect centre otherwise. The line length is the radius, pNewPoint
    	/// is derived from the centre, the pointer and the negated radius, and the returned angle
    	/// is folded into the range -180 to 180, so 270 becomes -90.
    	/// </summary>
    	protected float GetNewDeltaAngle(ControlPoint pControlPoint, PointF pScreenPoint, out PointF pInitialPoint, out PointF pCenterPoint, out PointF pNewPoint, out float pLineLength)
		{
			DocumentView activeDocumentView = this.ActiveDocumentView;
			PDFDocumentTab pDFDocumentTab = activeDocumentView.DocumentTab as PDFDocumentTab;
			float scale = pDFDocumentTab.ᐁ().Scale * Redline.BaseScaleY;
			pInitialPoint = activeDocumentView.PDFToScreen(pControlPoint.GetScaledPointF(scale, scale));
			if (pControlPoint.Group)
			{
				pCenterPoint = activeDocumentView.PDFToScreen((pControlPoint.Annotation as AnnotationMarkup).GroupCenter);
			}
			else
			{
				RectangleF annotationRect = pControlPoint.Annotation.Rect;
				pCenterPoint = activeDocumentView.PDFToScreen(GraphicUtil.FindCenter(annotationRect));
			}
			pLineLength = GraphicUtil.LineLength(pInitialPoint, pCenterPoint);
			pNewPoint = GraphicUtil.GetLineIndent(pCenterPoint, pScreenPoint, -pLineLength);
			float angle = GraphicUtil.AngleCircle(pInitialPoint, pCenterPoint, pNewPoint);
			if (angle > 180f)
			{
				angle -= 360f;
			}
			if (angle < -180f)
			{
				angle += 360f;
			}
			return angle;
		}
	}
}
