/*
 * Drives a left-button press, drag and release on existing markups: it either moves the whole
 * selection or drags a single control point, which can scale a group, rotate, or move count
 * points. MouseDownLeft collects the annotations to act on, picks the primary one, hit-tests a
 * control point under the cursor and records the press in PDF space. MouseMoveLeft updates the end
 * point and either forwards to the control-point handlers or works out a snapped drag position
 * that Paint draws as a preview offset by end minus start. MouseUpLeft commits the change inside a
 * BatchAnnotationManager batch, by MoveTo, by cut and paste across pages, or by the per-type
 * control point handler, and runs a scale check for measurements. Its finally block pops this
 * interaction. State moves between these calls through the active list, the primary annotation,
 * the control point, the start and end points and m_oSubCounts; Reset clears them.
 */
using Mirilix;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.XFA;
using Mirilix.FeatureFlags;
using DradeZa;
using DradeZa.Annotations;
using static DradeZa.Annotations.SnapData;
using static DradeZa.Columns.BSIColumnItem;
using DradeZa.Properties;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types;
using Mirilix.Windows;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using MouseButtons = System.Windows.Forms.MouseButtons;
using PointF = System.Drawing.PointF;
using Region = System.Drawing.Region;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using AnnotationRenderServiceRequest = Mirilix.Core.Application.Rendering.RenderServices.AnnotationRenderServiceRequest;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    using PagePosition = Mirilix.Framework.View.DocumentContext.PagePosition;
    /// <summary>
    /// Interaction state machine for editing markups. Several methods are overridable and empty
    /// here: ControlPointInit, MouseMoveControlPoint(s), MouseUpControlPoint, PaintControlPoint,
    /// DoubleClickControlPoint and UpdateCutoutTargetPastePosition. Single-point dragging only has
    /// an effect when a derived class fills them in. The class implements IPDFDragCutoutPoints so
    /// that, before a measurement paste, this instance can be handed to the clipboard manager as
    /// its drag-cutout source.
    /// </summary>
    public class EditMarkup : AInteraction, RulerHighlight, IPDFDragCutoutPoints
    {

        /// <summary>
        /// Annotations affected by the current gesture. It is null outside a gesture, is set in
        /// MouseDownLeft, and is set to null in MouseUpLeft before pasting or moving, which stops
        /// Paint from drawing the drag preview.
        /// </summary>
        protected List<Annotation> m_oActiveAnnotations = null;
        /// <summary>
        /// Annotation whose nearest control point or rectangle anchors the drag offset. It is taken
        /// from index 0 before the list is sorted, so it keeps the first entry as the selection
        /// supplied it.
        /// </summary>
        protected Annotation m_oPrimaryAnnotation = null;
        /// <summary>
        /// Annotation that was actually under the cursor at press. On release it is used to skip a
        /// polygon whose Cloud9Friend is that annotation.
        /// </summary>
        protected Annotation m_oClickedAnnotation;
        /// <summary>
        /// Control point hit at press. Null means the markup body is being dragged; non-null sends
        /// move, release and paint to the control point handlers.
        /// </summary>
        protected ControlPoint m_oControlPoint = null;

        /// <summary>
        /// Press and current mouse positions, held in PDF units so they stay correct when the view
        /// zooms or scrolls between events. The StartPoint and EndPoint properties convert them to
        /// screen units on each read.
        /// </summary>
        protected BBPointF m_oStartPointPDF;
        protected BBPointF m_oEndPointPDF;
        /// <summary>
        /// Screen distance from the mouse to the centre of the pressed control point. It is added
        /// back to every later mouse position so the point does not jump to the cursor when
        /// dragging starts.
        /// </summary>
        protected float m_fControlPointOffsetX;
        protected float m_fControlPointOffsetY;
        /// <summary>
        /// True when the gesture will paste instead of move: a CTRL-drag copy succeeded, or a
        /// cross-page move cut the selection. While it is set, the originals keep Moving false, so
        /// they stay drawn in place.
        /// </summary>
        protected bool m_bItemCopied = false;
        /// <summary>
        /// Set once a body drag has actually started. IsMarkup reports it, and Paint draws the
        /// translated preview only while it is true.
        /// </summary>
        protected bool m_bMoving = false;

        /// <summary>
        /// Screen rectangle of the group-scale preview. Empty means no preview is shown, and
        /// PaintControlPointGroup draws nothing.
        /// </summary>
        protected BBRectangleF m_rGroupRect = BBRectangleF.Empty;
        /// <summary>
        /// Pivot used to rotate the group preview rectangle, both when invalidating and when
        /// painting.
        /// </summary>
        private BBPointF m_pGroupCenter;
        /// <summary>
        /// Normalized group bounding box captured at press. Its height-to-width ratio is the slope
        /// GetShiftPointGroup uses to keep the aspect ratio.
        /// </summary>
        protected BBRectangleF m_rGroupInitRect;

        /// <summary>
        /// Last screen point seen by the rotation handler. The SHIFT handlers replay it, and
        /// rotation painting runs only while it is not Empty.
        /// </summary>
        protected BBPointF m_oCachedScreenPoint;
        /// <summary>
        /// Set when a control point is double-clicked. It suppresses drag and release processing
        /// until MouseUpLeft clears it in its finally block.
        /// </summary>
        protected bool m_bDoubleClickControlPoint = false;

        /// <summary>
        /// Value exposed through SkipProcessMultiSelect. It is set when a click or rotation has
        /// already handled selection.
        /// </summary>
        private bool m_bSkipProcessMultiSelect = false;

        /// <summary>
        /// Recomputed at the start of each Paint and narrowed by UpdateCanPaste. A false value
        /// stops the paste on release and hides the preview outline.
        /// </summary>
        protected bool m_bCanPaste = true;

        /// <summary>
        /// Cleared once the mouse moves 2 pixels or more from the press, so a small jitter still
        /// counts as a click but a real drag does not.
        /// </summary>
        private bool m_bCanSingleClick = true;
        /// <summary>
        /// First control point of each count annotation that should move together. It is rebuilt on
        /// every press and cleared when the gesture ends.
        /// </summary>
        private List<ControlPoint> m_oSubCounts;

        public EditMarkup(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Repeats the field initializers. Setting StartPoint goes through
            // ActiveDocumentCanvas.ScreenToPDF, so construction reads the active canvas.
            m_oActiveAnnotations = null;
            m_oPrimaryAnnotation = null;
            m_oControlPoint = null;
            StartPoint = BBPoint.Empty;
            
            m_bItemCopied = false;
            m_bMoving = false;
            m_bCanPaste = true;
            m_rGroupRect = BBRectangleF.Empty;
            m_bDoubleClickControlPoint = false;
            m_bSkipProcessMultiSelect = false;
            m_bCanSingleClick = true;
            m_oSubCounts = null;
        }

        /// <summary>
        /// Shifts each active annotation's rectangle by the drag offset in PDF units and reports
        /// whether any shifted rectangle meets pBBox; otherwise it reports whether the end point
        /// itself lies inside. For example, start (10,10) and end (30,15) give offset (20,5), so a
        /// rectangle at (0,0) is tested at (20,5). With no active annotations the result is false.
        /// </summary>
        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            BBPointF oOffset = new BBPointF(m_oEndPointPDF.X - m_oStartPointPDF.X, m_oEndPointPDF.Y - m_oStartPointPDF.Y);

            if (m_oActiveAnnotations == null)
                return false;

            foreach (Annotation oAnnotation in m_oActiveAnnotations)
            {
                BBRectangleF oRect = oAnnotation.Rect;
                oRect.Location = new BBPointF(oRect.X + oOffset.X, oRect.Y + oOffset.Y);

                if (pBBox.IntersectsWith(oRect))
                    return true;
            }

            return pBBox.Contains(m_oEndPointPDF);
        }

        /// <summary>
        /// True only while a body drag is in progress; control point drags leave m_bMoving false.
        /// </summary>
        public override bool IsMarkup
        {
            get { return m_bMoving; }
        }

        /// <summary>
        /// Null flags mean no permission; otherwise editing requires the comment right.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;
            return pDocSecurityFlags.CanComment;
        }
        #region Points

        /// <summary>
        /// Getter converts the stored PDF point to current screen coordinates; setter stores the
        /// screen point converted to PDF.
        /// </summary>
        protected BBPointF StartPoint
        {
            get { return ActiveDocumentCanvas.PDFToScreen(m_oStartPointPDF); }
            set { m_oStartPointPDF = ActiveDocumentCanvas.ScreenToPDF(value); }
        }

        protected virtual BBPointF EndPoint
        {
            get { return ActiveDocumentCanvas.PDFToScreen(m_oEndPointPDF); }
            set { m_oEndPointPDF = ActiveDocumentCanvas.ScreenToPDF(value); }
        }
        #endregion


        /// <summary>
        /// Whether a CTRL-drag on a markup body copies the markup before moving; an edit mode that must
        /// keep its markup unique turns this off.
        /// </summary>
        public virtual bool AllowCtrlDragCopy
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true because this interaction sets cursors itself during press and move.
        /// </summary>
        public override bool SkipSetCursor
        {
            get { return true; }
        }

        /// <summary>
        /// Clears the multi-select skip flag before the base initialisation runs.
        /// </summary>
        public override void Init()
        {
            m_bSkipProcessMultiSelect = false;
            base.Init();
        }

        /// <summary>
        /// Clears each annotation's Moving flag before dropping the list, so the originals render
        /// normally again, then empties the gesture state.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            if (m_oActiveAnnotations != null)
                foreach (Annotation oAnnotation in m_oActiveAnnotations)
                    oAnnotation.Moving = false;

            m_oActiveAnnotations = null;
            m_oPrimaryAnnotation = null;
            m_oControlPoint = null;
            StartPoint = BBPoint.Empty;
            EndPoint = BBPoint.Empty;
            m_fControlPointOffsetX = 0;
            m_fControlPointOffsetY = 0;

            m_bItemCopied = false;

            m_bDoubleClickControlPoint = false;
        }

        /// <summary>
        /// Returns false: this interaction manages its own selection instead of allowing generic
        /// annotation selection.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        /// <summary>
        /// Orders annotations by ascending GetIndex. MouseDownLeft sorts with it only after
        /// choosing the primary annotation.
        /// </summary>
        private int AnnotationSortHelper(Annotation p1, Annotation p2)
        {
            return (p1 != null && p2 != null) ? p1.GetIndex().CompareTo(p2.GetIndex()) : -1;
        }

        /// <summary>
        /// Replays the cached point through the control point handler so the preview updates for
        /// the new SHIFT state without waiting for a mouse move.
        /// </summary>
        protected override void OnSHIFTDown()
        {
            if (m_oControlPoint != null && m_oCachedScreenPoint != BBPoint.Empty)
            {
                MouseMoveControlPointHandler(m_oControlPoint, m_oCachedScreenPoint);
            }
        }

        /// <summary>
        /// Same replay when SHIFT is released, so the constraint is removed from the preview at
        /// once.
        /// </summary>
        protected override void OnSHIFTUp()
        {
            if (m_oControlPoint != null && m_oCachedScreenPoint != BBPoint.Empty)
            {
                MouseMoveControlPointHandler(m_oControlPoint, m_oCachedScreenPoint);
            }
        }

        /// <summary>
        /// A context switch abandons the gesture by returning to the default interaction.
        /// </summary>
        public override void OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            InputManager.SetDefaultInteraction(false);
        }

        /// <summary>
        /// Builds the gesture state. It chooses the annotations to act on, leaves for another
        /// interaction when the click is on nothing, commenting is not allowed, any item is
        /// read-only or locked, or any item is a text markup. It then hit-tests a control point,
        /// gathers count points, sets the cursor, and records start and end as the same point.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentContext pDocumentContext = ActiveDocumentCanvas.DocumentContext;
            
            if (pDocumentContext == null)
                return;

            m_bCanSingleClick = true;

            // When grouped markups are shown individually, the selected-in-group set is used if
            // the input annotation belongs to it and more than one is selected. Otherwise only the
            // input annotation is used. With no input annotation the list stays empty.
            if (InputManager.ShowIndividualGroupedMarkups(pDocumentContext))
            {
                Annotation pInputAnnotation = InputManager.CurrentInputAnnotation;
                m_oActiveAnnotations = new List<Annotation>();
                if (pInputAnnotation != null)
                {
                    if (Redline.Core.ActiveDocumentContext.IsAnnotationSelectedInGroup(pInputAnnotation) && Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotationsCount > 1)
                        m_oActiveAnnotations = Redline.Core.ActiveDocumentContext.SelectedInGroupAnnotations;
                    else
                        m_oActiveAnnotations.Add(pInputAnnotation);
                    
                    Redline.Core.Documents.DoAnnotationSelectForInput(pInputAnnotation);
                }
            }
            else
                m_oActiveAnnotations = new List<Annotation>(pDocumentContext.ActiveAnnotations);

            m_oClickedAnnotation = pAnnotation;
            // The primary annotation is chosen before sorting, so it stays the first annotation as
            // supplied even if sorting reorders the list.
            m_oPrimaryAnnotation = m_oActiveAnnotations.Count > 0 ? m_oActiveAnnotations[0] : null;
            m_oActiveAnnotations.Sort(AnnotationSortHelper);

            if (pAnnotation == null)
            {
                InputManager.SetDefaultInteraction(false);
                return;
            }

            if (pAnnotation.Document.DocSecurityFlags.CanComment == false)
            {
                InputManager.SetDefaultInteraction(false);
                return;
            }

            // Any read-only or locked annotation pops this interaction, while a text markup hands
            // over to the default interaction; either way nothing is dragged.
            foreach (Annotation oAnnotation in m_oActiveAnnotations)
            {
                if (oAnnotation.ReadOnly || oAnnotation.Locked)
                {
                    InputManager.PopInteraction();
                    return;
                }

                if (oAnnotation is AnnotationMarkup && ((AnnotationMarkup)oAnnotation).IsTextMarkup)
                {
                    InputManager.SetDefaultInteraction(false);
                    return;
                }
            }

            // A null result means the click landed on the body rather than on a control point.
            m_oControlPoint = TryGetControlPoint(pAnnotation, e.Location.ToBB());
            m_oSubCounts = new List<ControlPoint>();
            // Under an EditCount interaction, the first control point of each count in the active
            // subgroup is collected so that all of them move together.
            if (InputManager.PeekInteraction(0) is EditCount)
            {
                foreach (Annotation pAnnot in pDocumentContext.ActiveSubGroup)
                {
                    if (pAnnot is AnnotationMeasureCount pCount)
                    {
                        m_oSubCounts.Add(pCount.ControlPoints[0]);
                    }
                }
            }

            // List.TrueForAll returns true for an empty list, so an empty subgroup also replaces
            // the active set here.
            if (pDocumentContext.ActiveSubGroup.TrueForAll(x => x is AnnotationMeasureCount))
            {
                m_oActiveAnnotations = pDocumentContext.ActiveSubGroup;
            }

            // CTRL widens the gesture to all active annotations and rebuilds the count point list
            // from every count among them.
            if (InputManager.CTRLDown)
            {
                m_oActiveAnnotations = pDocumentContext.ActiveAnnotations;
                m_oSubCounts.Clear();
                //Get all control points of count annotations
                foreach (Annotation pAnnot in m_oActiveAnnotations)
                {
                    if (pAnnot is AnnotationMeasureCount)
                    {
                        m_oSubCounts.Add(pAnnot.ControlPoints[0]);
                    }
                }
            }

            DocumentCanvas pView = ActiveDocumentCanvas;

            if (m_oControlPoint != null)
            {
                Cursor pCursor = Revu.Application.GetControlPointCursor(m_oControlPoint);
                InputManager.SetDocumentViewCursor(pCursor);

                // A double-click goes to DoubleClickControlPoint and sets a flag that blocks the
                // drag and release paths.
                if (e.Clicks == 2)
                {
                    m_bDoubleClickControlPoint = true;
                    DoubleClickControlPoint(m_oControlPoint);
                }
                else
                {
                    if (m_oControlPoint.Group)
                        ControlPointGroupInit();
                    else
                        ControlPointInit();

                    // The control point is scaled by BaseScaleY times the zoom before conversion
                    // to screen. The offset is the control point minus the mouse: a point at
                    // (105,200) pressed at (100,198) gives offset (5,2).
                    float fScale = Redline.BaseScaleY * pDocumentContext.Scale;
                    BBPointF oCPScreen = pView.PDFToScreen(m_oControlPoint.GetScaledPointF(fScale, fScale));

                    m_fControlPointOffsetX = oCPScreen.X - e.Location.X;
                    m_fControlPointOffsetY = oCPScreen.Y - e.Location.Y;
                }
            }
            else
            {
                // A CTRL-drag on the body copies the selection to the clipboard first; success
                // makes the release paste a copy instead of moving the originals.
                if (InputManager.CTRLDown && AllowCtrlDragCopy)
                    m_bItemCopied = Revu.Application.ClipboardManager.CopyItem(false);

                InputManager.SetDocumentViewCursor(Revu.Application.GetCursorMarkupSelect(m_oPrimaryAnnotation as AnnotationMarkup, e.Location.ToBB()));
            }

            // Start and end begin equal, so the drag offset is zero until the mouse moves.
            StartPoint = EndPoint = e.Location.ToBB();

            pView.Invalidate();
        }

        /// <summary>
        /// Projects pPoint onto a line through pStartPoint whose slope is the initial group aspect
        /// ratio, negated when the drag goes into the quadrant where dx and dy have opposite signs,
        /// so scaling keeps the proportions. For a 100×50 box the slope is 0.5; with start (0,0)
        /// and point (10,10) the result is (12,6).
        /// </summary>
        protected BBPointF GetShiftPointGroup(BBPointF pPoint, BBPointF pStartPoint)
        {
            float fSlope = (float)m_rGroupInitRect.Height / m_rGroupInitRect.Width;
            float fDeltaX = pPoint.X - pStartPoint.X;
            float fDeltaY = pPoint.Y - pStartPoint.Y;

            if (fDeltaX > 0)
            {
                if (fDeltaY <= 0)
                    fSlope = -fSlope;
            }
            else if (fDeltaY > 0)
            {
                fSlope = -fSlope;
            }

            float x = (fSlope * fSlope * pStartPoint.X + pPoint.X - fSlope * pStartPoint.Y + fSlope * pPoint.Y) / (1 + fSlope * fSlope);
            float y = (-fSlope * pStartPoint.X + fSlope * pPoint.X + pStartPoint.Y + fSlope * fSlope * pPoint.Y) / (1 + fSlope * fSlope);
            return new BBPointF(x, y);
        }

        #region IPDFDragCutoutPoints
        /// <summary>
        /// Returns Empty for both points; overrides can supply real cutout drag points to the
        /// clipboard manager during a measurement paste.
        /// </summary>
        public virtual void GetPDFDragCutoutPoints(out BBPointF pStartPointPDFDragCutout, out BBPointF pEndPointPDFDragCutout)
        {
            pStartPointPDFDragCutout = BBPointF.Empty;
            pEndPointPDFDragCutout = BBPointF.Empty;
        }
        #endregion

        /// <summary>
        /// Only markups supply a normalized group box; any other annotation gets Empty.
        /// </summary>
        protected virtual void ControlPointGroupInit()
        {
            if (m_oControlPoint.Annotation is AnnotationMarkup pAnnotationMarkup)
                m_rGroupInitRect = pAnnotationMarkup.FindGroupControlPointBBoxNormalized();
            else
                m_rGroupInitRect = BBRectangleF.Empty;
        }

        /// <summary>
        /// Updates the group-scale preview. It moves the dragged corner by the mouse delta, snaps
        /// it, converts both corners to the unrotated frame, and builds the preview rectangle.
        /// Unless ALT is held on an unrotated group, it applies the aspect constraint. It then
        /// invalidates the old and new preview areas together.
        /// </summary>
        private void MouseMoveControlPointGroup(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            ControlPoint pOppositePoint = pControlPoint.Annotation.ControlPointData.GetOppositeControlPointGroup(pControlPoint);
            float fRotation = 0;
            AnnotationMarkup pAnnotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
            if (pAnnotationMarkup != null)
                fRotation = pAnnotationMarkup.GroupRotation;

            DocumentCanvas pDC = ActiveDocumentCanvas;
            // Captures the old preview area before the rectangle changes, so the later union also
            // erases what was drawn before.
            Region oInvalidationRegion = CreateInvalidGroupRegion(fRotation);

            BBPointF pOppositePointScreen = pDC.PDFToScreen(pOppositePoint.PointF);

            //pControlPoint.PointF is the point we were clicked on, StartPointPDF is the screen point when the mouse went down.
            //They should always be the same initially, but if we move the mouse, the offset will be 
            //SP+(CP-SP) == SP-SP+CP == CP, so screenpoint==controlpoint.
            pScreenPoint = pDC.PDFToScreen(pControlPoint.PointF) - pDC.PDFToScreen(m_oStartPointPDF) + pScreenPoint;
            pScreenPoint = UnitsManager.GetSnapPointScreen(pDC, pScreenPoint);

            //The rotation of the annotation may push it out farther than the bounds of the rectangle, so we have to determine where
            //the mouse point would be in the unrotated space.
            NormalizePoints(ref pOppositePointScreen, ref pScreenPoint, fRotation);
            // The centre is taken from the unconstrained rectangle and stays the rotation pivot
            // even after the aspect constraint rebuilds the rectangle.
            m_rGroupRect = BuildRectangleFromPoints(pOppositePointScreen, pScreenPoint);
            m_pGroupCenter = m_rGroupRect.FindCenter();
            
            // ALT frees the aspect ratio only when the group rotation is zero; a rotated group is
            // always constrained.
            if (!InputManager.ALTDown || !fRotation.CompareFloat(0))
            {
                pScreenPoint = pDC.PDFToScreen(GetShiftPointGroup(pDC.ScreenToPDF(pScreenPoint), pDC.ScreenToPDF(pOppositePointScreen)));
                m_rGroupRect = BuildRectangleFromPoints(pOppositePointScreen, pScreenPoint);
            }
            using (Region oNewRegion = CreateInvalidGroupRegion(fRotation))
                oInvalidationRegion.Union(oNewRegion);
            pDC.Invalidate(oInvalidationRegion);
            oInvalidationRegion.Dispose();
        }

        /// <summary>
        /// Builds the area to repaint: the preview rectangle grown by 4 pixels on each side and
        /// rotated about the group centre. The caller owns and disposes the returned region.
        /// </summary>
        private Region CreateInvalidGroupRegion(float pRotation)
        {
            GraphicsPath oRotationPath = new GraphicsPath();
            var oRectangle = m_rGroupRect;
            oRectangle.Inflate(4, 4);
            oRotationPath.AddRectangle(oRectangle.ToGDI());

            Matrix m = new Matrix();
            m.RotateAt(pRotation, m_pGroupCenter.ToGDI());
            oRotationPath.Transform(m);
            m.Dispose();

            Region oRotationRegion = new Region(oRotationPath);
            oRotationPath.Dispose();
            return oRotationRegion;
        }

        /// <summary>
        /// Rotates both points by minus the rotation about their midpoint, giving the corners as
        /// they would be in the unrotated frame.
        /// </summary>
        private void NormalizePoints(ref BBPointF p1, ref BBPointF p2, float pRotation)
        {
            BBPointF pAnchorPoint = GraphicUtil.MidPoint(p1, p2);

            BBPointF[] points = new BBPointF[] { p1, p2 };
            BBMatrix pRotationMatrix = BBMatrix.Identity;
            pRotationMatrix.RotateAt(-pRotation, pAnchorPoint);
            pRotationMatrix.TransformPoints(points);
            p1 = points[0];
            p2 = points[1];
        }

        /// <summary>
        /// Rotates one point about an anchor by the given angle, using the same matrix approach as
        /// NormalizePoints.
        /// </summary>
        private BBPointF RotatePoint(BBPointF pPoint, BBPointF pAnchorPoint, float pRotation)
        {
            BBPointF[] points = new BBPointF[] { pPoint };
            BBMatrix pRotationMatrix = BBMatrix.Identity;
            pRotationMatrix.RotateAt(pRotation, pAnchorPoint);
            pRotationMatrix.TransformPoints(points);
            return points[0];
        }

        /// <summary>
        /// Builds a normalized rectangle from any two corners: (10,40) and (30,20) give x 10, y 20,
        /// width 20, height 20.
        /// </summary>
        protected BBRectangleF BuildRectangleFromPoints(BBPointF p1, BBPointF p2)
        {
            return new BBRectangleF(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
        }

        /// <summary>
        /// Commits a group scale in PDF units. It takes the control point plus the mouse delta
        /// since press, snaps it, rotates it about the opposite corner into the group frame,
        /// applies the aspect constraint, and rotates it back. Then it moves the point inside a
        /// batch update and refreshes the control points of the children and the parent.
        /// </summary>
        protected virtual void MouseUpControlPointGroup(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            DocumentCanvas pDC = ActiveDocumentCanvas;
            try
            {
                DocumentContext pDocumentContext = pDC.DocumentContext;
                PagePosition oPagePosition = pDocumentContext?.GetPagePosition();
                Annotation pAnnotation = pControlPoint.Annotation;

                if (!(pAnnotation is AnnotationMarkup pRealMarkup))
                    return;

                // A valid Cloud9 free text gets a transaction named after its display text;
                // everything else gets the generic group scale name.
                if (pRealMarkup is AnnotationFreeText && ((AnnotationFreeText)pRealMarkup).IsValidCloud9())
                    BatchAnnotationManager.Begin(pRealMarkup.Document, string.Format(CoreLoc.Translated.StrScaleX, pRealMarkup.DisplayText), oPagePosition);
                else
                    BatchAnnotationManager.Begin(pRealMarkup.Document, CoreLoc.Translated.StrScaleGroup, oPagePosition);
                    
                float fRotation = pRealMarkup.GroupRotation;

                BBPointF pOppositePoint = pRealMarkup.ControlPointData.GetOppositeControlPointGroup(pControlPoint).PointF;

                // Adds the mouse movement since press in PDF units to the control point's own
                // position, so the result does not depend on where inside the ball the press
                // landed.
                BBPointF pNewPoint = pControlPoint.PointF - m_oStartPointPDF + pDC.ScreenToPDF(pScreenPoint);
                pNewPoint = UnitsManager.GetSnapPointPDF(pDC, pNewPoint);

                BBPointF pShiftedPoint = RotatePoint(pNewPoint, pOppositePoint, fRotation);
                if (!InputManager.ALTDown || !fRotation.CompareFloat(0))
                    pShiftedPoint = GetShiftPointGroup(pShiftedPoint, pOppositePoint);

                pNewPoint = RotatePoint(pShiftedPoint, pOppositePoint, -fRotation);

                // Batch update brackets the move and the children's control point rebuild, so
                // dependent children are redefined against the parent's new geometry.
                pRealMarkup.BeginBatchUpdate();
                pRealMarkup.MoveControlPoint(pControlPoint, pNewPoint);

                if (pRealMarkup.IsGroupedParent)
                {
                    foreach (AnnotationMarkup pChild in pRealMarkup.GetGroupChildren())
                    {
                        pChild.DefineControlPoints(pChild.ControlPointData);

                        if (pChild.LabelReferencesCustomColumnType(BSIColumnItemType.Measure))
                        {
                            // Children whose label shows a measure column are re-measured after
                            // moving.
                            pChild.EditReformatMeasureRebuild(); //Remeasure to account for location change
                        }
                    }
                }
                pRealMarkup.EndBatchUpdate();

                // The parent's control points are redefined only after the batch update closes, so
                // they reflect the final geometry.
                pRealMarkup.DefineControlPoints(pRealMarkup.ControlPointData);

                if (pRealMarkup.LabelReferencesCustomColumnType(BSIColumnItemType.Measure))
                {
                    pRealMarkup.EditReformatMeasureRebuild(); //Remeasure to account for location change
                }
            }
            finally
            {
                // Runs even on the early return: it clears the preview, closes the annotation
                // batch and refreshes the markup area.
                m_rGroupRect = BBRectangleF.Empty;
                BatchAnnotationManager.End(pControlPoint.Annotation.Document);
                ((IRefreshView)Redline.Core).DoViewRefresh(pControlPoint.Annotation.Document, GraphicsUtil.RefreshFlags.MarkupArea);
            }
        }

        /// <summary>
        /// Draws the group-scale preview rectangle rotated by the group rotation about the stored
        /// centre. ResetTransform in finally undoes the rotation, and Paint then restores its saved
        /// transform.
        /// </summary>
        protected void PaintControlPointGroup(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            try
            {
                if (pControlPoint.Annotation is AnnotationMarkup pRealMarkup)
                {
                    if (m_rGroupRect != BBRectangleF.Empty)
                    {
                        float fRotation = pRealMarkup.GroupRotation;

                        BBMatrix m = BBMatrix.Identity;
                        m.RotateAt(fRotation, m_pGroupCenter);
                        pGraphics.MultiplyTransform(m);

                        pGraphics.DrawRectangle(pGraphics.CreatePen(DradeZa.PDFGraphics.Rendering.PDFColors.Black), m_rGroupRect);
                    }
                }
            }
            finally
            {
                pGraphics.ResetTransform();
            }
        }

        public virtual void ControlPointInit()
        {
        }

        /// <summary>
        /// Handles dragging in one of three modes. When count points are collected, it moves them
        /// all by the pixel delta. With a control point on anything but a custom count, it forwards
        /// the offset mouse point to the handler. Otherwise it moves the body, starting only once
        /// the mouse has left the press point, and computes a snapped end point for the preview.
        /// </summary>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (!m_bDoubleClickControlPoint && m_oPrimaryAnnotation != null && m_oActiveAnnotations != null && m_oActiveAnnotations.Count > 0)
            {
                BBPointF oStartPoint = StartPoint;
                DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;
                AnnotationMeasureCount pAnnotationMeasureCount = m_oPrimaryAnnotation as AnnotationMeasureCount;
                // Count group mode: the screen delta is truncated to whole pixels, every count
                // point is shifted by it, and a dictionary keeps each point only once before
                // handing them to MouseMoveControlPoints.
                if (m_oSubCounts.Count > 0)
                {
                    EndPoint = e.Location.ToBB();
                    var pOffset = new BBPoint((int)(EndPoint.X - StartPoint.X), (int)(EndPoint.Y - StartPoint.Y));

                    //Normal group moving logic for only count control points
                    var oCountPoints = new Dictionary<ControlPoint, BBPointF>();
                    foreach (var pControlPoint in m_oSubCounts)
                    {
                        BBPointF pPoint = pDocumentCanvas.PDFToScreen(pControlPoint.PointF);
                        BBPointF pNewPoint = new BBPointF(pPoint.X + pOffset.X, pPoint.Y + pOffset.Y);

                        // When the mouse is back exactly at the press point, no count point is
                        // moved.
                        if (BBMath.Equals(e.Location.X, oStartPoint.X) && BBMath.Equals(e.Location.Y, oStartPoint.Y))
                        {
                            continue;
                        }

                        if (!oCountPoints.TryGetValue(pControlPoint, out BBPointF _))
                        {
                            oCountPoints.Add(pControlPoint, pNewPoint);
                        }
                    }

                    MouseMoveControlPoints(oCountPoints);
                }
                else if (m_oControlPoint != null && (pAnnotationMeasureCount == null || !pAnnotationMeasureCount.IsCustom))
                {
                    EndPoint = e.Location.ToBB();
                    // Mouse plus the press offset gives the control point's target, truncated to
                    // whole pixels.
                    BBPoint oPoint = new BBPoint((int)(e.Location.X + m_fControlPointOffsetX), (int)(e.Location.Y + m_fControlPointOffsetY));

                    if (!BBMath.Equals(e.Location.X, oStartPoint.X) || !BBMath.Equals(e.Location.Y, oStartPoint.Y))
                        MouseMoveControlPointHandler(m_oControlPoint, oPoint);
                }
                else if (m_bMoving || !BBMath.Equals(e.Location.X, oStartPoint.X) || !BBMath.Equals(e.Location.Y, oStartPoint.Y))
                {
                    // Moving 2 pixels or more on either axis turns the gesture into a drag, so the
                    // release is no longer treated as a click.
                    if (Math.Abs(e.Location.X - oStartPoint.X) >= 2 || Math.Abs(e.Location.Y - oStartPoint.Y) >= 2)
                    {
                        m_bCanSingleClick = false;
                    }

                    if (!m_bPanning)
                        InputManager.SetDocumentViewCursor(CursorManager.MovePointAll);

                    DocumentContext pDocumentContext = pDocumentCanvas.DocumentContext;

                    // On the first move the document is refreshed once. Afterwards each annotation
                    // is flagged Moving unless it was copied, so copied originals stay visible
                    // while the preview moves.
                    if (!m_bMoving)
                        Redline.Core.DoViewRefresh(pDocumentContext.Document);

                    m_bMoving = true;

                    foreach (Annotation oAnnotation in m_oActiveAnnotations)
                    {
                        if (!m_bItemCopied)
                            oAnnotation.Moving = true;
                    }

                    // oMouse is shifted by the offset between the press and the anchor point,
                    // which is the primary's nearest control point or else its rectangle corner.
                    // oMouseUnmodified is shifted by the offset to the primary's centre. Snapping
                    // then works on the anchor, with the centre as a hint.
                    BBPointF oMouse = e.Location.ToBB();
                    {
                        BBPointF oMouseUnmodified = e.Location.ToBB();
                        {
                            if (oMouse != oStartPoint)
                            {
                                ControlPoint pNearestControlPoint = m_oPrimaryAnnotation.GetNearestControlPoint(m_oStartPointPDF);
                                BBPointF oPointToMove = pNearestControlPoint != null ? pNearestControlPoint.PointF : m_oPrimaryAnnotation.Rect.Location;
                                BBPointF pPrimaryAnnoCenter = pDocumentCanvas.PDFToScreen(m_oPrimaryAnnotation.Rect.CenterPoint);
                                BBPointF oScreenPoint = pDocumentCanvas.PDFToScreen(oPointToMove);
                                BBPointF oOffset = new BBPointF(oStartPoint.X - oScreenPoint.X, oStartPoint.Y - oScreenPoint.Y);
                                BBPointF oCenterPointOffset = new BBPointF(oStartPoint.X - pPrimaryAnnoCenter.X, oStartPoint.Y - pPrimaryAnnoCenter.Y);

                                // SHIFT keeps only the larger axis: start (100,100) and mouse
                                // (130,110) give mouse (130,100).
                                if (SHIFTDown)
                                {
                                    float fX = Math.Abs(oMouse.X - oStartPoint.X);
                                    float fY = Math.Abs(oMouse.Y - oStartPoint.Y);

                                    if (fX > fY)
                                        oMouse.Y = oStartPoint.Y;
                                    else
                                        oMouse.X = oStartPoint.X;
                                }

                                // With press (100,100) and anchor at screen (90,95), the offset is
                                // (10,5), so a mouse at (150,100) is snapped as anchor position
                                // (140,95).
                                oMouse.X -= oOffset.X;
                                oMouse.Y -= oOffset.Y;
                                oMouseUnmodified.X -= oCenterPointOffset.X;
                                oMouseUnmodified.Y -= oCenterPointOffset.Y;

                                oMouse = UnitsManager.GetSnapPointScreen(pDocumentCanvas, oMouse, true, true, true, out bool pIsSnapping, pDocumentCanvas.ScreenToPDF(oMouseUnmodified));

                                // When a snap hit an edge, snapping is redone from the centre
                                // shifted by half the primary's screen width or height toward that
                                // edge. The centre offset and the half size are then added back to
                                // return a mouse position. Horizontal and vertical edges are
                                // handled in two separate steps.
                                if (pIsSnapping)
                                {
                                    BBRectangleF pScreenRect = pDocumentCanvas.PDFToScreen(m_oPrimaryAnnotation.Rect);

                                    if (pDocumentContext.ActivePage.SnapData.SnapEdge == SnapEdgeEnum.Left)
                                    {
                                        oMouseUnmodified.X += -(pScreenRect.Width / 2.0f);
                                        oMouse = UnitsManager.GetSnapPointScreen(pDocumentCanvas, oMouseUnmodified, true, true, true);
                                        oMouse.X += oCenterPointOffset.X + (pScreenRect.Width / 2.0f);
                                    }
                                    else if (pDocumentContext.ActivePage.SnapData.SnapEdge == SnapEdgeEnum.Right)
                                    {
                                        oMouseUnmodified.X += (pScreenRect.Width / 2.0f);
                                        oMouse = UnitsManager.GetSnapPointScreen(pDocumentCanvas, oMouseUnmodified, true, true, true);
                                        oMouse.X += oCenterPointOffset.X + -(pScreenRect.Width / 2.0f);
                                    }
                                    else
                                    {
                                        oMouse.X += oCenterPointOffset.X;
                                    }

                                    if (pDocumentContext.ActivePage.SnapData.SnapEdge == SnapEdgeEnum.Top)
                                    {
                                        oMouse.X -= oCenterPointOffset.X;
                                        oMouseUnmodified.Y += -(pScreenRect.Height / 2.0f);
                                        oMouse = UnitsManager.GetSnapPointScreen(pDocumentCanvas, oMouseUnmodified, true, true, true);
                                        oMouse.Y += oCenterPointOffset.Y + (pScreenRect.Height / 2.0f);
                                        oMouse.X += oCenterPointOffset.X;
                                    }
                                    else if (pDocumentContext.ActivePage.SnapData.SnapEdge == SnapEdgeEnum.Bottom)
                                    {
                                        oMouse.X -= oCenterPointOffset.X;
                                        oMouseUnmodified.Y += (pScreenRect.Height / 2.0f);
                                        oMouse = UnitsManager.GetSnapPointScreen(pDocumentCanvas, oMouseUnmodified, true, true, true);
                                        oMouse.Y += oCenterPointOffset.Y + -(pScreenRect.Height / 2.0f);
                                        oMouse.X += oCenterPointOffset.X;
                                    }
                                    else
                                    {
                                        oMouse.Y += oCenterPointOffset.Y;
                                    }
                                }
                                else
                                {
                                    // With no snap, the anchor offset is undone, so the end point
                                    // is the SHIFT-constrained mouse position.
                                    oMouse.X += oOffset.X;
                                    oMouse.Y += oOffset.Y;
                                }
                            }

                            EndPoint = oMouse;
                            pDocumentCanvas.Invalidate();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Rotation balls go to the rotation handler; ADD, Move and every other type go to the
        /// group or single-point handler, depending on the point's Group flag.
        /// </summary>
        public void MouseMoveControlPointHandler(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            switch (pControlPoint.BallType)
            {
                case ControlPoint.TypeEnum.ADD:
                case ControlPoint.TypeEnum.Move:
                default:
                    {
                        if (pControlPoint.Group)
                            MouseMoveControlPointGroup(pControlPoint, pScreenPoint);
                        else
                            MouseMoveControlPoint(pControlPoint, pScreenPoint);

                        break;
                    }

                case ControlPoint.TypeEnum.Rotation:
                    {
                        MouseMoveControlPointRotation(pControlPoint, pScreenPoint);

                        break;
                    }
            }
        }

        public virtual void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
        }

        public virtual void MouseMoveControlPoints(Dictionary<ControlPoint, BBPointF> pControlScreenPoints)
        {
        }

        /// <summary>
        /// Finishes the gesture. A release within 2 pixels that is still clickable counts as a
        /// click. A body drag, or the drag of a custom count, is committed as a move or a cut and
        /// paste. A control point release is dispatched by ball type. Measurement changes can
        /// trigger an awaited scale check that cancels the batch. The finally block always pops the
        /// interaction and resets snapping and refresh state.
        /// </summary>
        public override async void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas pDocumentCanvas = ActiveDocumentCanvas;
            DocumentContext pDocumentContext = pDocumentCanvas.DocumentContext;

            if (pDocumentContext == null)
                return;
            
            EndPoint = e.Location.ToBB();
            BBPointF oStartPoint = StartPoint;
            BBPointF oEndPoint = EndPoint;
            bool bRefreshDisabled = false;

            try
            {
                // After a double-click on a control point, the release does nothing beyond the
                // finally cleanup.
                if (!m_bDoubleClickControlPoint && m_oPrimaryAnnotation != null && m_oActiveAnnotations != null && m_oActiveAnnotations.Count > 0)
                {
                    if (m_bCanSingleClick && Math.Abs(oStartPoint.X - oEndPoint.X) < 2 && Math.Abs(oStartPoint.Y - oEndPoint.Y) < 2)
                    {
                        // A body click that SingleClick handles for the active annotation marks
                        // multi-select processing as already done.
                        if (m_oControlPoint == null)
                        {
                            m_bSkipProcessMultiSelect = false;
                            if (SingleClick(m_oPrimaryAnnotation, e.Location.ToBB()))
                            {
                                if (m_oPrimaryAnnotation == pDocumentContext.ActiveAnnotation)
                                    m_bSkipProcessMultiSelect = true;
                            }
                        }
                        else
                        {
                            // The control point is cleared before the click handler runs, so later
                            // painting no longer draws its preview.
                            ControlPoint oControlPoint = m_oControlPoint;
                            m_oControlPoint = null;
                            m_bSkipProcessMultiSelect = SingleClickControlPoint(oControlPoint);
                        }
                    }
                    else
                    {
                        // The count that decides the path comes from the dragged control point if
                        // there is one, otherwise from the first active annotation.
                        AnnotationMeasureCount pAnnotationMeasureCount = null;
                        if (m_oControlPoint != null)
                            pAnnotationMeasureCount = m_oControlPoint.Annotation as AnnotationMeasureCount;
                        else
                            pAnnotationMeasureCount = m_oActiveAnnotations[0] as AnnotationMeasureCount;

                        if ((pAnnotationMeasureCount != null && pAnnotationMeasureCount.IsCustom == true) || m_oControlPoint == null)
                        {
                            m_bMoving = false;

                            foreach (Annotation oAnnotation in m_oActiveAnnotations)
                                oAnnotation.Moving = false;

                            // Called while m_oActiveAnnotations is still set, because it reads
                            // their bounding box; it returns the new top-left in PDF units and the
                            // centre of the moved box.
                            BBPointF oNewPoint = FindPDFPastePosition(pDocumentCanvas, pDocumentContext, e, out BBPointF pCenterPoint);

                            Page pActivePage = pDocumentContext.ActivePage;
                            bool bHandled = false;
                            bool bCopiedItem = false;
                            string strTransactionName;
                            //If it's a single annotation or cloud9, then display the barebones profile item name, otherwise show markups
                            if (m_oActiveAnnotations.Count == 1 || EditCloud9.IsCloud9Markup(m_oActiveAnnotations, InputManager))
                                strTransactionName = $"{CoreLoc.Translated.StrMove} {m_oActiveAnnotations[0].DisplayText}";
                            else
                                strTransactionName = CoreLoc.Translated.StrMoveMarkups;

                            try
                            {
                                // If the moved box's centre lands on another page and no count is
                                // involved, the selection is cut, a synthetic click at that centre
                                // activates the new page, and the paste point is taken through
                                // screen coordinates so it refers to the same spot after the page
                                // switch. Refresh stays suspended until the outer finally block.
                                if (pDocumentContext.TryFindPage(pCenterPoint, out Page pNewPage, out BBPointF _) && pAnnotationMeasureCount == null && pActivePage != pNewPage)
                                {
                                    bRefreshDisabled = true;
                                    Redline.Core.DoSuspendRefresh();
                                    if (!m_bItemCopied)
                                    {
                                        m_bItemCopied = true;

                                        BatchAnnotationManager.Begin(pDocumentContext.Document, strTransactionName);
                                        pDocumentContext.Document.TransactionStart(strTransactionName);

                                        bHandled = true;
                                        // A failed cut returns with bHandled true, so the
                                        // enclosing finally cancels both the transaction and the
                                        // batch.
                                        if (Revu.Application.ClipboardManager.CutItem(false) == false)
                                            return;

                                        bCopiedItem = true;
                                    }

                                    BBPointF pMousePoint = pDocumentCanvas.PDFToScreen(oNewPoint);
                                    Mirilix.Core.Graphics.BBPoint pRoundedPoint = Mirilix.Core.Graphics.BBPoint.Round(pDocumentCanvas.PDFToScreen(pCenterPoint));
                                    pDocumentCanvas.DrawBuffer.PageClick(new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, pRoundedPoint.X, pRoundedPoint.Y, 0));
                                    oNewPoint = pDocumentCanvas.ScreenToPDF(pMousePoint);
                                }

                                // Paste path for CTRL-drag copies and cross-page cuts. The target
                                // can be adjusted for a selected cutout, and the active list is
                                // cleared so the preview stops.
                                if (m_bItemCopied)
                                {
                                    BBPointF oTargetCutOutPDFPastePosition = oNewPoint;
                                    if (pDocumentContext.SelectedCutoutIndex != -1)
                                    {
                                        UpdateCutoutTargetPastePosition(pDocumentContext, ref oTargetCutOutPDFPastePosition);
                                    }
                                    
                                    List<Annotation> oTemp = m_oActiveAnnotations;
                                    m_oActiveAnnotations = null;

                                    if (m_bCanPaste)
                                    {
                                        bool bDoesAnyFailMeasureCheck = false;
                                        bool bAnnotationTypeRequiresMeasureCheck = false;
                                        // Measurements are pasted with a check and this instance
                                        // as the cutout source. A false result from PasteItem
                                        // returns at once, and its finally block then restores the
                                        // default interaction and cancels the batch. Otherwise the
                                        // awaited scale check decides whether the pasted items are
                                        // re-edited, re-measured and kept, or the batch is
                                        // cancelled.
                                        bAnnotationTypeRequiresMeasureCheck = MeasurementHelpers.DoAnnotationsRequireScale(oTemp);

                                        if (bAnnotationTypeRequiresMeasureCheck)
                                        {
                                            bDoesAnyFailMeasureCheck = false;
                                            List<Annotation> pPastedAnnotations = new List<Annotation>();

                                            try
                                            {
                                                BatchAnnotationManager.Begin(pDocumentContext.Document, CoreLoc.Translated.StrMoveMeasurement);

                                                //Need to activate the drag cutout point in the class instance
                                                Revu.Application.ClipboardManager.PDFDragCutoutPoints = this;
                                                bDoesAnyFailMeasureCheck = Revu.Application.ClipboardManager.PasteItem(true, oTargetCutOutPDFPastePosition, false, false, false, out pPastedAnnotations);

                                                if (!bDoesAnyFailMeasureCheck)
                                                    return;

                                                bool bScaleChangeDone = await CheckScaleHelpers.CheckScaleOnPastedMeasurements(Redline.Core.ActivePage, pPastedAnnotations, Redline.Core.RevuContextModel.ActiveDocumentContextModel, Redline.Core.RevuContextModel.ActiveScaleModel, InputManager);

                                                bDoesAnyFailMeasureCheck = bScaleChangeDone;
                                            }

                                            finally
                                            {
                                                try
                                                {
                                                    DocumentCanvas.SuspendDraw = true;
                                                    if (bDoesAnyFailMeasureCheck)
                                                    {
                                                        foreach (Annotation pPastedAnnot in pPastedAnnotations)
                                                        {
                                                            pPastedAnnot.Edit();

                                                            if (pPastedAnnot as AnnotationMarkup is AnnotationMarkup pAnnotationMarkup)
                                                            {
                                                                pAnnotationMarkup.ReformatMeasure();
                                                            }

                                                            pPastedAnnot.Rebuild();
                                                        }
                                                        BatchAnnotationManager.End(pDocumentContext.Document);
                                                    }
                                                    else
                                                    {
                                                        InputManager.SetDefaultInteraction();
                                                        BatchAnnotationManager.Cancel(pDocumentContext.Document);
                                                    }
                                                }
                                                finally
                                                {
                                                    DocumentCanvas.SuspendDraw = false;
                                                }
                                            }

                                            if (!bDoesAnyFailMeasureCheck)
                                            {
                                                return;
                                            }
                                        }
                                        // Items that need no scale take a plain paste at the
                                        // target position.
                                        if (!bAnnotationTypeRequiresMeasureCheck)
                                        {
                                            Revu.Application.ClipboardManager.PasteItem(oTargetCutOutPDFPastePosition, false);
                                        }

                                        // A completed cut is closed here, and bHandled is reset so
                                        // the outer finally does not cancel it.
                                        if (bCopiedItem)
                                        {
                                            pDocumentContext.Document.TransactionEnd();
                                            BatchAnnotationManager.End(pDocumentContext.Document);
                                            bHandled = false;
                                        }
                                    }
                                }
                                else
                                {
                                    // Same-page move in PDF units. The mouse is SHIFT-constrained,
                                    // moved onto the anchor and snapped with the centre as a hint,
                                    // then turned into a move amount. Each annotation is moved by
                                    // that amount, grouped parents are rebuilt, and a scale check
                                    // may cancel the batch.
                                    try
                                    {
                                        BatchAnnotationManager.Begin(pDocumentContext.Document, strTransactionName, pDocumentContext.GetPagePosition());

                                        bool bMultiSelect = MultiSelect;
                                        ControlPoint pNearestControlPoint = m_oPrimaryAnnotation.GetNearestControlPoint(m_oStartPointPDF);

                                        BBPointF pPointToMove = pNearestControlPoint != null ? pNearestControlPoint.PointF : m_oPrimaryAnnotation.Rect.Location;
                                        BBPointF pPrimaryAnnoCenter = m_oPrimaryAnnotation.Rect.CenterPoint;
                                        Annotation[] asAnnotations = m_oActiveAnnotations.ToArray();

                                        m_oActiveAnnotations = null;
                                        BBPointF pMouseMovementStart = m_oStartPointPDF;
                                        BBPointF pMouseMovementFinish = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());
                                        BBPointF pMousePositionUnmodified = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());
                                        float fMouseTargetOffsetX = pMouseMovementStart.X - pPointToMove.X;
                                        float fMouseTargetOffsetY = pMouseMovementStart.Y - pPointToMove.Y;
                                        float fCenterOffsetX = pMouseMovementStart.X - pPrimaryAnnoCenter.X;
                                        float fCenterOffsetY = pMouseMovementStart.Y - pPrimaryAnnoCenter.Y;

                                        if (SHIFTDown)
                                        {
                                            float fX = Math.Abs(pMouseMovementFinish.X - pMouseMovementStart.X);
                                            float fY = Math.Abs(pMouseMovementFinish.Y - pMouseMovementStart.Y);

                                            if (fX > fY)
                                                pMouseMovementFinish.Y = pMouseMovementStart.Y;
                                            else
                                                pMouseMovementFinish.X = pMouseMovementStart.X;
                                        }

                                        pMouseMovementFinish.X -= fMouseTargetOffsetX;
                                        pMouseMovementFinish.Y -= fMouseTargetOffsetY;
                                        pMousePositionUnmodified.X -= fCenterOffsetX;
                                        pMousePositionUnmodified.Y -= fCenterOffsetY;

                                        bool bIsSnapping = false;

                                        pMouseMovementFinish = UnitsManager.GetSnapPointPDF(pDocumentCanvas, pMouseMovementFinish, true, true, false, out bIsSnapping, pMousePositionUnmodified);

                                        // Start minus the snapped anchor position with the offset
                                        // added back. Without a snap, start (50,50) and mouse
                                        // (80,60) give (-30,-10), and subtracting that moves each
                                        // rectangle by +30,+10.
                                        float fMoveAmtX = pMouseMovementStart.X - (pMouseMovementFinish.X + fMouseTargetOffsetX);
                                        float fMoveAmtY = pMouseMovementStart.Y - (pMouseMovementFinish.Y + fMouseTargetOffsetY);

                                        // The edge handling mirrors MouseMoveLeft in PDF units,
                                        // using the primary's PDF rectangle. The move amount is
                                        // then recomputed directly as start minus the snapped
                                        // position.
                                        if (bIsSnapping)
                                        {
                                            BBRectangleF pScreenRect = m_oPrimaryAnnotation.Rect;

                                            if (pDocumentContext.ActivePage.SnapData.SnapEdge == SnapEdgeEnum.Left)
                                            {
                                                pMousePositionUnmodified.X += -(pScreenRect.Width / 2.0f);
                                                pMouseMovementFinish = UnitsManager.GetSnapPointPDF(pDocumentCanvas, pMousePositionUnmodified, true, true, true);
                                                pMouseMovementFinish.X += fCenterOffsetX + (pScreenRect.Width / 2.0f);
                                            }
                                            else if (pDocumentContext.ActivePage.SnapData.SnapEdge == SnapEdgeEnum.Right)
                                            {
                                                pMousePositionUnmodified.X += (pScreenRect.Width / 2.0f);
                                                pMouseMovementFinish = UnitsManager.GetSnapPointPDF(pDocumentCanvas, pMousePositionUnmodified, true, true, true);
                                                pMouseMovementFinish.X += fCenterOffsetX + -(pScreenRect.Width / 2.0f);
                                            }
                                            else
                                            {
                                                pMouseMovementFinish.X += fCenterOffsetX;
                                            }

                                            if (pDocumentContext.ActivePage.SnapData.SnapEdge == SnapEdgeEnum.Top)
                                            {
                                                pMouseMovementFinish.X -= fCenterOffsetX;
                                                pMousePositionUnmodified.Y += (pScreenRect.Height / 2.0f);
                                                pMouseMovementFinish = UnitsManager.GetSnapPointPDF(pDocumentCanvas, pMousePositionUnmodified, true, true, true);
                                                pMouseMovementFinish.Y += fCenterOffsetY + -(pScreenRect.Height / 2.0f);
                                                pMouseMovementFinish.X += fCenterOffsetX;
                                            }
                                            else if (pDocumentContext.ActivePage.SnapData.SnapEdge == SnapEdgeEnum.Bottom)
                                            {
                                                pMouseMovementFinish.X -= fCenterOffsetX;
                                                pMousePositionUnmodified.Y += (pScreenRect.Height / 2.0f);
                                                pMouseMovementFinish = UnitsManager.GetSnapPointPDF(pDocumentCanvas, pMousePositionUnmodified, true, true, true);
                                                pMouseMovementFinish.Y += fCenterOffsetY + -(pScreenRect.Height / 2.0f);
                                                pMouseMovementFinish.X += fCenterOffsetX;
                                            }
                                            else
                                            {
                                                pMouseMovementFinish.Y += fCenterOffsetY;
                                            }

                                            fMoveAmtX = pMouseMovementStart.X - pMouseMovementFinish.X;
                                            fMoveAmtY = pMouseMovementStart.Y - pMouseMovementFinish.Y;
                                        }

                                        List<AnnotationMarkup> pGroupedAnnotations = new List<AnnotationMarkup>();

                                        foreach (Annotation oAnnotation in asAnnotations)
                                        {
                                            AnnotationMeasureCount oCount = oAnnotation as AnnotationMeasureCount;
                                            AnnotationPolygon pPolygon = oAnnotation as AnnotationPolygon;
                                            // A polygon paired with the clicked annotation through
                                            // Cloud9Friend is skipped, so only the clicked one is
                                            // moved directly.
                                            if (pPolygon != null && pPolygon.Cloud9Friend != null && m_oClickedAnnotation == pPolygon.Cloud9Friend)
                                                continue;

                                            if (oAnnotation is AnnotationMarkup pAnnotationMarkup)
                                            {
                                                // Grouped parents start a batch update here, which
                                                // is ended only after every annotation has moved, so
                                                // children are redefined once against the final
                                                // positions.
                                                if (pAnnotationMarkup.IsGroupedParent)
                                                {
                                                    pGroupedAnnotations.Add(pAnnotationMarkup);
                                                    pAnnotationMarkup.BeginBatchUpdate();
                                                }
                                            }
                                            // A standard count under EditCount moves its single
                                            // control point by the truncated screen delta through
                                            // MouseUpControlPoint, and only if the mouse left the
                                            // press point.
                                            if (oCount != null && !oCount.IsCustom && InputManager.CurrentInteraction is EditCount)
                                            {
                                                ControlPoint cpTempControlPoint = oAnnotation.ControlPoints[0];
                                                BBPoint oTempPoint = new BBPoint((int)(EndPoint.X - StartPoint.X), (int)(EndPoint.Y - StartPoint.Y));

                                                BBPointF oTempCountPoint = pDocumentCanvas.PDFToScreen(cpTempControlPoint.PointF);
                                                BBPointF oTempNewCountPoint = new BBPointF(oTempCountPoint.X + oTempPoint.X, oTempCountPoint.Y + oTempPoint.Y);

                                                System.Drawing.Point pPoint = e.Location;
                                                if (BBMath.Equals(pPoint.X, oStartPoint.X) == false || BBMath.Equals(pPoint.Y, oStartPoint.Y) == false)
                                                {
                                                    MouseUpControlPoint(cpTempControlPoint, oTempNewCountPoint);
                                                }
                                            }
                                            else
                                            {
                                                BBRectangleF oRectF = pDocumentContext.GetAnnotationRect(oAnnotation);

                                                // A custom count is positioned by its stamp
                                                // rectangle instead of its annotation rectangle.
                                                if (oCount != null && oCount.IsCustom)
                                                {
                                                    oRectF = oCount.StampRectangle;
                                                }

                                                BBPointF pNewPosition = new BBPointF(oRectF.X - fMoveAmtX, oRectF.Y - fMoveAmtY);

                                                oAnnotation.MoveTo(pNewPosition, bMultiSelect, true);
                                            }

                                            AnnotationMarkup pMarkup = oAnnotation as AnnotationMarkup;
                                            // A label referencing the Space column has its caption
                                            // recomputed for the new location.
                                            if (pMarkup != null && pMarkup.LabelReferencesColumn("Space"))
                                            {
                                                pMarkup.UpdateSpaceNameInCaption();
                                            }
                                        }


                                        foreach (AnnotationMarkup pGrouped in pGroupedAnnotations)
                                        {
                                            AnnotationFreeText pFreeText = pGrouped as AnnotationFreeText;
                                            if (pFreeText != null)
                                            {
                                                // A grouped free text updates its Cloud9 start
                                                // before its children's control points are
                                                // redefined.
                                                pFreeText.UpdateCloud9Start();
                                            }

                                            foreach (AnnotationMarkup pChild in pGrouped.GetGroupChildren())
                                            {
                                                pChild.DefineControlPoints(pChild.ControlPointData);
                                            }
                                            pGrouped.EndBatchUpdate();
                                            pGrouped.DefineControlPoints(pGrouped.ControlPointData);
                                        }

                                        // The scale check runs only when editing is allowed, a
                                        // moved item needs a scale, and at least one item is
                                        // outside the page's viewports. A false result cancels the
                                        // batch and marks it handled, so the finally block does
                                        // not end it. If the check changed the scale, every moved
                                        // item is re-edited and re-measured.
                                        if (MeasurementHelpers.DoAnnotationsRequireScale(asAnnotations) && pDocumentContext.Document.DocSecurityFlags.CanEdit)
                                        {
                                            bool bDoesAnyFailMeasureCheck = false;
                                            bool bIsOutsideOfViewport = MeasurementHelpers.IsAnyAnnotationOutsideOfViewports(asAnnotations, pDocumentContext.ActivePage.ViewPorts);
                                            var pModel = ScaleCheckerFactory.CreateLimitedPagesWithoutViewportCheck(Redline.Core.RevuContextModel.ActiveDocumentContextModel, Redline.Core.RevuContextModel.ActiveScaleModel, true, InputManager);
                                            bDoesAnyFailMeasureCheck = !bIsOutsideOfViewport;
                                            if (!bDoesAnyFailMeasureCheck)
                                            {
                                                bDoesAnyFailMeasureCheck = await pModel.CheckScale(false, false);
                                            }
                                            
                                            //If scale change fails for any reason, we should just cancel both the move and the scale change
                                            if (!bDoesAnyFailMeasureCheck)
                                            {
                                                bHandled = true;
                                                BatchAnnotationManager.Cancel(pDocumentContext.Document);
                                            }
                                            if (pModel.WasScaleUpdated)
                                            {
                                                foreach (Annotation oAnnotation in asAnnotations)
                                                {
                                                    oAnnotation.Edit();
                                                    if (oAnnotation is AnnotationMarkup pAnnotationMarkup)
                                                    {
                                                        pAnnotationMarkup.ReformatMeasure();
                                                    }

                                                    oAnnotation.Rebuild();
                                                }
                                            }
                                        }
                                    }
                                    finally //We need to do this after finding out if the scale changed
                                    {
                                        // The batch is ended only if nothing above cancelled or
                                        // took it over; the gesture references are cleared either
                                        // way.
                                        if (!bHandled)
                                            BatchAnnotationManager.End(pDocumentContext.Document);

                                        m_oActiveAnnotations = null;
                                        m_oPrimaryAnnotation = null;
                                    }
                                }
                            }
                            finally
                            {
                                // bHandled still true means a cut or a cancelled move was not
                                // completed, so the document transaction and the batch are
                                // cancelled.
                                if (bHandled)
                                {
                                    pDocumentContext.Document.TransactionCancel(true);
                                    BatchAnnotationManager.Cancel(pDocumentContext.Document);
                                }
                            }
                        }
                        else
                        {
                            // Control point release: the press offset is added to the mouse and
                            // truncated, the point is cleared so the preview stops, and the
                            // per-type work runs inside one batch.
                            BBPoint oControlPointScreenPoint = new BBPoint((int)(e.Location.X + m_fControlPointOffsetX), (int)(e.Location.Y + m_fControlPointOffsetY));
                            ControlPoint oControlPoint = m_oControlPoint;
                            m_oControlPoint = null;
                            EndPoint = e.Location.ToBB();

                            BBPointF pMovement = FindPDFPastePosition(pDocumentCanvas, pDocumentContext, e, out BBPointF _);
                            var asAnnotations = m_oActiveAnnotations.ToArray();

                            BatchAnnotationManager.Begin(pDocumentContext.Document, CoreLoc.Translated.StrMoveMarkups);
                            // Exceptions from the dispatch are held so the batch and scale check
                            // still finish, then rethrown with their original stack.
                            var exStored = default(Exception);
                            try
                            {
                                switch (oControlPoint.BallType)
                                {
                                    case ControlPoint.TypeEnum.ADD:
                                    case ControlPoint.TypeEnum.Move:
                                    default:
                                    {
                                        if (oControlPoint.Group)
                                        {
                                            MouseUpControlPointGroup(oControlPoint, oControlPointScreenPoint);
                                        }
                                        else if (m_bItemCopied)
                                        {
                                            BBPointF pTargetPDFPastePosition = pMovement;
                                            if (pDocumentContext.SelectedCutoutIndex != -1)
                                            {
                                                UpdateCutoutTargetPastePosition(pDocumentContext, ref pTargetPDFPastePosition);
                                            }

                                            m_oActiveAnnotations = null;
                                            
                                            if (m_bCanPaste)
                                            {
                                                Revu.Application.ClipboardManager.PasteItem(pTargetPDFPastePosition, false);
                                            }
                                        }
                                        else
                                        {
                                            // More than one collected count point moves all of
                                            // them by the pixel delta inside a nested batch; the
                                            // press point itself moves nothing.
                                            if (m_oSubCounts.Count > 1)
                                            {
                                                BBPoint oTempPoint = new BBPoint((int)(EndPoint.X - StartPoint.X), (int)(EndPoint.Y - StartPoint.Y));

                                                //Normal group moving logic
                                                BatchAnnotationManager.Begin(pDocumentContext.Document, CoreLoc.Translated.StrMoveMarkups, pDocumentContext.GetPagePosition());
                                                try
                                                {
                                                    foreach (var pControlPoint in m_oSubCounts)
                                                    {
                                                        BBPointF pPoint = pDocumentCanvas.PDFToScreen(pControlPoint.PointF);
                                                        BBPointF pNewPoint = new BBPointF(pPoint.X + oTempPoint.X, pPoint.Y + oTempPoint.Y);

                                                        if (BBMath.Equals(e.Location.X, oStartPoint.X) && BBMath.Equals(e.Location.Y, oStartPoint.Y))
                                                        {
                                                            continue;
                                                        }

                                                        MouseUpControlPoint(pControlPoint, pNewPoint);
                                                    }
                                                }
                                                finally
                                                {
                                                    BatchAnnotationManager.End(pDocumentContext.Document);
                                                }
                                            }
                                            else
                                            {
                                                // A single point release uses the handler. Only that
                                                // point's annotation is scale-checked afterwards,
                                                // and Space or UserDefined labels are refreshed.
                                                MouseUpControlPoint(oControlPoint, oControlPointScreenPoint);
                                                asAnnotations = new Annotation[] { oControlPoint.Annotation };

                                                AnnotationMarkup pMarkup = oControlPoint.Annotation as AnnotationMarkup;
                                                if (pMarkup != null && pMarkup.LabelReferencesColumn("Space"))
                                                {
                                                    pMarkup.UpdateSpaceNameInCaption();
                                                }

                                                if (pMarkup != null && pMarkup.LabelReferencesColumn("UserDefined"))
                                                {
                                                    pMarkup.EditReformatMeasureRebuild();
                                                }
                                            }
                                        }

                                        break;
                                    }

                                    case ControlPoint.TypeEnum.Rotation:
                                    {
                                        MouseUpControlPointRotation(oControlPoint, oControlPointScreenPoint);

                                        break;
                                    }
                                }
                            }
                            catch (Exception e1)
                            {
                                exStored = e1;
                            }
                            
                            // The scale check runs only when CanEdit is set and some item lies
                            // outside the viewports. A failure cancels the batch; otherwise, or
                            // without edit rights, it is ended. Items that need no scale just end
                            // the batch.
                            if (MeasurementHelpers.DoAnnotationsRequireScale(asAnnotations))
                            {
                                bool bDoesAnyFailMeasureCheck = false;

                                if (pDocumentContext.Document.DocSecurityFlags.CanEdit)
                                {
                                    bool bIsOutsideOfViewport = MeasurementHelpers.IsAnyAnnotationOutsideOfViewports(asAnnotations.ToArray(), Redline.Core.ActivePage.ViewPorts);
                                    bDoesAnyFailMeasureCheck = !bIsOutsideOfViewport;
                                    if (!bDoesAnyFailMeasureCheck)
                                    {
                                        bDoesAnyFailMeasureCheck = await ScaleCheckerFactory.CreateLimitedPagesWithoutViewportCheck(
                                                Redline.Core.RevuContextModel.ActiveDocumentContextModel,
                                                Redline.Core.RevuContextModel.ActiveScaleModel,
                                                true
                                                , InputManager)
                                            .CheckScale(false, false);
                                    }

                                    if (!bDoesAnyFailMeasureCheck)
                                        BatchAnnotationManager.Cancel(pDocumentContext.Document);
                                    else
                                        BatchAnnotationManager.End(pDocumentContext.Document);
                                }
                                else
                                {
                                    BatchAnnotationManager.End(pDocumentContext.Document);
                                }
                            }
                            else
                                BatchAnnotationManager.End(pDocumentContext.Document);

                            if (exStored != null)
                                ExceptionDispatchInfo.Capture(exStored).Throw();
                        }
                    }
                }
            }
            finally
            {
                // The top interaction is popped only if it is an EditMarkup or a derived type. A
                // simulated mouse move then refreshes hover state, and refresh suspended for a
                // cross-page move is resumed.
                if (InputManager.InteractionDepth > 0)
                    if (InputManager.PeekInteraction(0) is EditMarkup)
                        InputManager.PopInteraction();

                UnitsManager.Reset(pDocumentCanvas);
                InputManager.SimulateMouseMove();
                m_bDoubleClickControlPoint = false;

                if (bRefreshDisabled)
                    Redline.Core.DoResumeRefresh();

                m_oSubCounts?.Clear();

                ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentContext.Document, GraphicsUtil.RefreshFlags.MarkupArea);
            }
        }

        /// <summary>
        /// True when more than one annotation is being moved; passed to MoveTo on release.
        /// </summary>
        protected virtual bool MultiSelect
        {
            get { return m_oActiveAnnotations != null && m_oActiveAnnotations.Count > 1; }
        }

        /// <summary>
        /// Takes the bounding box of the active annotations' control points, moves its top-left by
        /// the SHIFT-constrained mouse delta in PDF units, returns the moved box's centre, and
        /// returns the top-left adjusted for page rotation. Box (10,20,40,30) moved by (5,5) gives
        /// (15,25) and centre (35,40); with rotation 90 the returned corner is (55,25).
        /// </summary>
        private BBPointF FindPDFPastePosition(DocumentCanvas pDocumentCanvas, DocumentContext pDocumentContext, MouseEventArgs e, out BBPointF pCenterPoint)
        {
            BBPointF oStartPoint = m_oStartPointPDF;
            BBPointF oMouse = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());

            if (SHIFTDown)
            {
                float fX = Math.Abs(oMouse.X - oStartPoint.X);
                float fY = Math.Abs(oMouse.Y - oStartPoint.Y);

                if (fX > fY)
                    oMouse.Y = oStartPoint.Y;
                else
                    oMouse.X = oStartPoint.X;
            }

            BBRectangleF oMoveRect = Annotation.FindBoundingBoxControlPoints(m_oActiveAnnotations);
            BBPointF oNewCenter = new BBPointF(oMoveRect.X - (oStartPoint.X - oMouse.X), oMoveRect.Y - (oStartPoint.Y - oMouse.Y));
            BBRectangleF oNewRect = new BBRectangleF(oNewCenter, oMoveRect.Size);
            pCenterPoint = GraphicUtil.FindCenter(oNewRect);

            // Rotation 90 adds the width, 180 adds width and height, 270 adds the height; 0 and
            // any other value leave the corner unchanged.
            switch (pDocumentContext.ActivePage.Rotate)
            {
                case 90: oNewCenter.X += oMoveRect.Width; break;
                case 180:
                    oNewCenter.X += oMoveRect.Width;
                    oNewCenter.Y += oMoveRect.Height;
                    break;
                case 270: oNewCenter.Y += oMoveRect.Height; break;
                case 0: break;
            }

            return oNewCenter;
        }

        /// <summary>
        /// Reports the flag set by clicks and rotation, so the base interaction skips its own
        /// multi-select handling.
        /// </summary>
        protected override bool SkipProcessMultiSelect
        {
            get { return m_bSkipProcessMultiSelect; }
        }

        /// <summary>
        /// CTRL-click on a markup whose contents are a hyperlink clears the input flags and opens
        /// the link; true tells the caller the click was handled.
        /// </summary>
        protected virtual bool SingleClick(Annotation pAnnotation, BBPointF pPoint)
        {
            if (CTRLDown)
            {
                var pMarkup = pAnnotation as AnnotationMarkup;
                if (pMarkup != null && pMarkup.ContentsIsHyperlink)
                {
                    InputManager.ClearInputFlags();
                    Revu.Application.LaunchURL(pMarkup.Contents, null, false);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clicking a rotation ball counts as handled; any other ball type returns false.
        /// </summary>
        protected virtual bool SingleClickControlPoint(ControlPoint pControlPoint)
        {

            if (pControlPoint.BallType == ControlPoint.TypeEnum.Rotation)//Rotation point case
            {
                return true;
            }
            return false;
        }

        protected virtual void DoubleClickControlPoint(ControlPoint pControlPoint)
        {
        }

        public virtual void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
        }

        /// <summary>
        /// Shifts the cutout points by the drag offset in PDF units and asks the annotation whether
        /// they form a valid cutout. Annotations without cutout support report false with no
        /// intersection.
        /// </summary>
        private bool IsValidCopyPasteCutout(bool pCutoutHasCurves, Annotation pAnnotation, BBPointF[] pPoints, DocumentContext pDc, out bool pIntersects)
        {
            if (pAnnotation.SupportsCutouts == false)
            {
                pIntersects = false;
                return false;
            }

            BBPointF pOffset = m_oEndPointPDF - m_oStartPointPDF;
            List<BBPointF> pOffsettedPoints = new List<BBPointF>();
            for (int i = 0; i < pPoints.Length; i++)
            {
                pOffsettedPoints.Add(new BBPointF(pPoints[i].X + pOffset.X, pPoints[i].Y + pOffset.Y));
            }

            return pAnnotation.IsValidCutout(pCutoutHasCurves, pOffsettedPoints, out pIntersects);
        }

        /// <summary>
        /// Starts from false. Any page annotation that accepts the moved cutout allows pasting, but
        /// the first one that rejects it while intersecting forbids it and stops the scan, even
        /// after an earlier acceptance. If no annotation accepts, pasting stays off.
        /// </summary>
        private void UpdateCanPaste(AnnotationMarkup pAnnotationMarkup, DocumentContext pDc, BBPointF[] pPoints)
        {
            m_bCanPaste = false;

            bool bHasCurves = MeasurementHelpers.HasCurves(pAnnotationMarkup.AlternatePaths[pDc.SelectedCutoutIndex]);

            foreach (Annotation pAnnotation in pDc.ActivePage.Annotations)
            {
                bool bHasIntersection;
                if (IsValidCopyPasteCutout(bHasCurves, pAnnotation, pPoints, pDc, out bHasIntersection))
                {
                    m_bCanPaste = true;
                }
                else if (bHasIntersection)
                {
                    m_bCanPaste = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Draws the gesture preview. A body drag renders each annotation translated by end minus
        /// start and outlines it. A count group paints each collected point. A control point drag
        /// paints by ball type. The saved transform is restored in finally.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            DocumentContext pDocumentContext = pDocumentCanvas.DocumentContext;

            if (pDocumentContext == null)
                return;

            // Pasting is allowed by default only with no cutout selected; UpdateCanPaste may
            // re-enable it for a selected cutout during this paint.
            m_bCanPaste = pDocumentContext.SelectedCutoutIndex < 0; //can't paste if we have a cutout selected;

            BBMatrix oMatrix = pGraphics.Transform;
            try
            {
                if (m_oActiveAnnotations != null && m_oActiveAnnotations.Count > 0)
                {
                    //Don't paint and rotate when count in a count group
                    if ((!pDocumentContext.ActiveSubGroup.Any() || !pDocumentContext.ActiveSubGroup.TrueForAll(x => x is AnnotationMeasureCount)) && m_oControlPoint == null) //If cp isn't null, that's handled in the CP painting stage
                    {
                        UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

                        BBPointF oStartPoints = StartPoint;
                        BBPointF oMovePoints = EndPoint;
                        float fX = oStartPoints.X - oMovePoints.X;
                        float fY = oStartPoints.Y - oMovePoints.Y;

                        if (m_bMoving)
                        {
                            // The negated start-minus-end difference is the drag offset. The
                            // screen offset is added because annotations are drawn in page space.
                            pGraphics.TranslateTransform(-fX, -fY);
                            pGraphics.TranslateTransform(pDocumentContext.ScreenOffset.X, pDocumentContext.ScreenOffset.Y);

                            float fScale = Redline.BaseScaleX * pDocumentContext.Scale;
                            int nRotation = pDocumentContext.Rotation;

                            foreach (Annotation oAnnotation in m_oActiveAnnotations)
                            {
                                AnnotationMeasureCount pAnnotationMeasureCount = oAnnotation as AnnotationMeasureCount;
                                BBMatrix oAnnotationMatrix = pGraphics.Transform;

                                if (CanDrawAnnotations)
                                {
                                    AnnotationRenderServiceRequest pRequest = new AnnotationRenderServiceRequest
                                    {
                                        Annotation = oAnnotation,
                                        Graphics = pGraphics,
                                        Scale = fScale,
                                        BaseScale = Redline.BaseScaleX,
                                        DrawInPageSpace = true,
                                        DrawParams = new DradeZa.PDFGraphics.DrawParams { DocRotation = nRotation, DrawPage = false },
                                        RequestType = RenderRequestType.Markups
                                    };
                                    Revu.Application.RenderService.ProcessAnnotationRenderRequestImmediately(pRequest);
                                }

                                //Validate selection path when moving markups
                                var pAnnotationMarkup = oAnnotation as AnnotationMarkup;
                                var pMarkup = oAnnotation as AnnotationMarkup;
                                // Only ungrouped markups, grouped parents and counts get an
                                // outline. Custom counts use their single display path, a selected
                                // cutout uses its cutout path and updates the paste permission,
                                // and the rest use their display path.
                                if (pMarkup != null && (pMarkup.IsGrouped == false || pMarkup.IsGroupedParent || pAnnotationMeasureCount != null))
                                {
                                    BBPointF[] p;
                                    if (pAnnotationMarkup != null)
                                    {
                                        if (pAnnotationMeasureCount != null && pAnnotationMeasureCount.IsCustom)
                                        {
                                            p = pDocumentContext.GetSingleAnnotationDisplayPath(oAnnotation as AnnotationMarkup);
                                        }
                                        else
                                        {
                                            if (pDocumentContext.SelectedCutoutIndex >= 0)
                                            {
                                                p = pMarkup.GetActiveCutoutPath(pDocumentContext.SelectedCutoutIndex);
                                                UpdateCanPaste(pMarkup, pDocumentContext, p);
                                            }
                                            else
                                            {
                                                p = pDocumentContext.GetAnnotationDisplayPath(oAnnotation as AnnotationMarkup);
                                            }
                                        }
                                    }
                                    else
                                        p = GraphicUtil.RectangleFToPointFArray(pDocumentContext.GetAnnotationRect(oAnnotation));

                                    // When pasting is not allowed, the outline is skipped,
                                    // although the annotation itself was already rendered.
                                    if (!m_bCanPaste)
                                    {
                                        continue;
                                    }
                                    // Outline points are taken to screen, corrected for the screen
                                    // offset, put through the current transform, and drawn after
                                    // ResetTransform, so they end up in device coordinates.
                                    for (int i = 0; i < p.Length; i++)
                                    {
                                        p[i] = pDocumentCanvas.PDFToScreen(p[i]);
                                        p[i] -= pDocumentContext.ScreenOffset;
                                    }
                                    pGraphics.Transform.TransformPoints(p);
                                    pGraphics.ResetTransform();
                                    using (var oPath = pGraphics.CreateGraphicsPath())
                                    {
                                        oPath.AddLines(p);

                                        oPath.CloseFigure();
                                        pGraphics.DrawPath(CanvasDrawingUtil.PenSelection, oPath);
                                    }
                                }
                                // Restores the transform saved before this annotation, because the
                                // outline drawing reset it.
                                pGraphics.Transform = oAnnotationMatrix;
                            }
                        }
                        return;
                    }
                    else if (m_oSubCounts.Count > 0)
                    {
                        // Each count point is painted with the transform that was in place when
                        // Paint began.
                        foreach (ControlPoint cp in m_oSubCounts)
                        {
                            pGraphics.Transform = oMatrix;
                            PaintControlPoint(pGraphics,
                                cp);
                        }
                        return;
                    }

                    else if (m_oControlPoint != null)//case for CP painting
                    {
                        switch (m_oControlPoint.BallType)
                        {
                            case ControlPoint.TypeEnum.ADD:
                            case ControlPoint.TypeEnum.Move:
                            default:
                            {
                                if (m_oControlPoint.Group)
                                    PaintControlPointGroup(pGraphics, m_oControlPoint);
                                else
                                    PaintControlPoint(pGraphics, m_oControlPoint);
                            }
                                break;

                            case ControlPoint.TypeEnum.Rotation:
                                PaintControlPointRotation(pGraphics, m_oControlPoint);
                                break;
                        }
                    }
                }
            }
            finally
            {
                pGraphics.Transform = oMatrix;
            }
        }

        public virtual void PaintControlPoint(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
        }

        protected virtual bool CanDrawAnnotations => true;

        #region ControlPoint Rotation management

        /// <summary>
        /// Caches the mouse point for painting and commit, marks selection as handled, and
        /// invalidates a square around the rotation centre extending the line length plus 24
        /// pixels, which leaves room for the arc and the label.
        /// </summary>
        public virtual void MouseMoveControlPointRotation(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            m_oCachedScreenPoint = pScreenPoint;
            AnnotationMarkup pAnnotationMarkup = pControlPoint.Annotation as AnnotationMarkup;

            if (pAnnotationMarkup != null)
            {
                m_bSkipProcessMultiSelect = true;
                GetNewDeltaAngle(pControlPoint, m_oCachedScreenPoint, out var _, out var oCenterPoint, out var __, out var fLineLength);

                BBRectangleF oRectF = new BBRectangleF(oCenterPoint, BBSizeF.Empty);
                oRectF.Inflate(fLineLength + 24, fLineLength + 24); //offset for arc

                using (Region oRegion = new Region(oRectF.ToGDI()))
                    ActiveDocumentCanvas.Invalidate(oRegion);
            }
        }

        /// <summary>
        /// Commits a rotation. The base angle is the group rotation for a group ball on a grouped
        /// parent, otherwise the markup's own rotation, and the caption rotation for a caption
        /// ball. The mouse delta is added, the sum is brought once into 0 to 360, and unless SHIFT
        /// is held it is rounded to 15 degrees. The result is applied inside a batch.
        /// </summary>
        public virtual void MouseUpControlPointRotation(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            DocumentContext pDocumentContext = ActiveDocumentCanvas.DocumentContext;

            if (pDocumentContext == null)
                return;
            
            AnnotationMarkup pAnnotationMarkup = pControlPoint.Annotation as AnnotationMarkup;
            if (pAnnotationMarkup != null)
            {
                AnnotationPolygon pPolygon = pAnnotationMarkup as AnnotationPolygon;
                // ALT on a polygon paired with a Cloud9 friend turns off group rotation for the
                // change and turns it back on afterwards.
                bool bIsGroupedCloud9 = pPolygon != null && pPolygon.Cloud9Friend != null && ALTDown;

                if (bIsGroupedCloud9)
                {
                    pPolygon.AllowCloud9GroupRotation = false;
                }

                bool bIsGroup = pAnnotationMarkup.IsGroupedParent && pControlPoint.Group;
                float fRotation = bIsGroup ? pAnnotationMarkup.GroupRotation : pAnnotationMarkup.Rotation;

                if (pControlPoint.CaptionRotation)
                {
                    fRotation = pAnnotationMarkup.ResolvedCaptionRotation;
                }
                
                float fDeltaAngle = GetNewDeltaAngle(pControlPoint, m_oCachedScreenPoint, out _, out _, out _, out _);
                float fAngle = fRotation + fDeltaAngle;

                //we want to go from screenpoint to that CP to nearest 15th degree based on snap key state.
                if (fAngle < 0)
                    fAngle += 360;
                if (fAngle > 360)
                    fAngle -= 360;

                // Rounds to the nearest multiple of 15: 37 gives 30, 38 gives 45, and 353 gives
                // 360.
                if (SHIFTDown == false)
                    fAngle = (int)((fAngle) / 15 + .5) * 15; //rounds to nearest 15th degree

                try
                {
                    BatchAnnotationManager.Begin(pAnnotationMarkup.Document, string.Format(CoreLoc.Translated.StrRotateX, pAnnotationMarkup.DisplayText), pDocumentContext.GetPagePosition());

                    // A group rotation only sets GroupRotation; a single markup is edited,
                    // re-measured, rebuilt and gets its Space caption refreshed.
                    if (bIsGroup)
                    {
                        pAnnotationMarkup.GroupRotation = fAngle;
                    }
                    else
                    {
                        pAnnotationMarkup.Edit();
                        if (pControlPoint.CaptionRotation == false)
                        {
                            pAnnotationMarkup.Rotation = fAngle;
                        }
                        else
                        {
                            pAnnotationMarkup.CaptionRotation = fAngle;
                        }

                        pAnnotationMarkup.ReformatMeasure();
                        pAnnotationMarkup.Rebuild();

                        if (pAnnotationMarkup.LabelReferencesColumn("Space"))
                        {
                            pAnnotationMarkup.UpdateSpaceNameInCaption();
                        }
                    }

                    //Updating the outside annotatons caption to match the cloud's new rotation
                    if (bIsGroupedCloud9)
                    {
                        pPolygon.AllowCloud9GroupRotation = true;
                        pPolygon.Cloud9Friend.UpdateCloud9Start();
                    }

                    // A polygon with a Cloud9 friend always has the friend update its start, so
                    // the outside caption follows the new rotation.
                    if (pPolygon != null && pPolygon.Cloud9Friend != null)
                    {
                        pPolygon.Cloud9Friend.UpdateCloud9Start();
                    }

                }
                finally
                {
                    BatchAnnotationManager.End(pAnnotationMarkup.Document);
                }
            }
            // Clearing the cached point stops PaintControlPointRotation from drawing after the
            // release.
            m_oCachedScreenPoint = BBPointF.Empty;

            ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentContext.Document, GraphicsUtil.RefreshFlags.MarkupArea);
        }

        /// <summary>
        /// Draws the rotation feedback: a line from the ball to the centre, a line from the centre
        /// to the new point, an arc between them whose radius is the line length, and the resulting
        /// angle as text. The arc starts at the rotation minus 90 plus the document rotation and
        /// sweeps the delta.
        /// </summary>
        public void PaintControlPointRotation(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            if (m_oControlPoint != null && m_oCachedScreenPoint != BBPointF.Empty)
            {
                //draws the line and the arc
                AnnotationMarkup pAnnotationMarkup = m_oControlPoint.Annotation as AnnotationMarkup;
                if (pAnnotationMarkup != null)
                {
                    DocumentCanvas pView = ActiveDocumentCanvas;
                    DocumentContext pDocumentContext = pView.DocumentContext;

                    float fRotation;
                    if (pAnnotationMarkup.IsGroupedParent && pControlPoint.Group)
                    {
                        fRotation = pAnnotationMarkup.GroupRotation;
                    }
                    else if (pControlPoint.CaptionRotation)
                    {
                        fRotation = pAnnotationMarkup.ResolvedCaptionRotation;
                    }
                    else
                    {
                        fRotation = pAnnotationMarkup.Rotation;
                    }
                    
                    float fDeltaAngle = GetNewDeltaAngle(pControlPoint, m_oCachedScreenPoint, out BBPointF oInitialPoint, out BBPointF oCenterPoint, out BBPointF oNewPoint, out float fLineLength);
                    float fStartAngle = fRotation - 90 + pDocumentContext.Rotation;//rotated by -90 to adjust for the original position, also factoring in the current rotation

                    pGraphics.DrawLine(CanvasDrawingUtil.PenSelection, oInitialPoint, oCenterPoint);

                    pGraphics.DrawLine(CanvasDrawingUtil.PenSelection, oCenterPoint, oNewPoint);

                    BBRectangleF oRectF = new BBRectangleF(oCenterPoint.X - fLineLength, oCenterPoint.Y - fLineLength, fLineLength * 2, fLineLength * 2);
                    pGraphics.DrawArc(CanvasDrawingUtil.PenSelection, oRectF, fStartAngle, fDeltaAngle);

                    // The label angle is the truncated sum, wrapped into 0 to 359. Without SHIFT
                    // it is rounded to 15 degrees the same way as the commit. The final modulo
                    // turns 360 into 0: rotation 350 plus delta 15 gives 365, then 5, which rounds
                    // to 0.
                    int nNewDelta = (int)(fDeltaAngle + fRotation);

                    if (nNewDelta < 0)
                        nNewDelta += 360;

                    if (nNewDelta >= 360)
                        nNewDelta -= 360;

                    if (SHIFTDown == false)
                    {
                        float fNewAngle = fDeltaAngle + fRotation;
                        if (fNewAngle < 0)
                            fNewAngle += 360;
                        if (fNewAngle > 360)
                            fNewAngle -= 360;
                        nNewDelta = (int)(fNewAngle / 15f + .5f) * 15;
                    }

                    nNewDelta = nNewDelta % 360;

                    string strAngle = nNewDelta.ToString() + "°";

                    using (DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IBBFont oFont = pGraphics.PDFGraphicsFactory.CreateFont(pView.Font.FontFamily.Name, pView.Font.Size))
                    {
                        // For rotations from 90 to 100 degrees the label is drawn 5 pixels left of
                        // the ball instead of 1 pixel right.
                        if (fRotation >= 90 && fRotation <= 100)//This is to fix the rotation marker when rotated straight up(or near straight up) when finishing a rotation
                        {
                            pGraphics.DrawString(strAngle, oFont, pGraphics.CreateBrush(DradeZa.PDFGraphics.Rendering.PDFColors.DarkBlue), oInitialPoint.X - 5, oInitialPoint.Y + 4);
                        }
                        else
                            pGraphics.DrawString(strAngle, oFont, pGraphics.CreateBrush(DradeZa.PDFGraphics.Rendering.PDFColors.DarkBlue), oInitialPoint.X + 1, oInitialPoint.Y + 4);
                    }
                }
            }
        }

        /// <summary>
        /// Computes the signed rotation produced by the mouse. The ball position, scaled and taken
        /// to screen, is the start. The pivot is the group centre, the rotation point or the
        /// caption rotation point, depending on the ball. pNewPoint comes from GetLineIndent with
        /// the pivot, the mouse and the negated radius. The angle from AngleCircle is wrapped into
        /// -180 to 180: 270 becomes -90 and -200 becomes 160.
        /// </summary>
        protected float GetNewDeltaAngle(ControlPoint pControlPoint, BBPointF pScreenPoint, out BBPointF pInitialPoint, out BBPointF pCenterPoint, out BBPointF pNewPoint, out float pLineLength)
        {
            DocumentCanvas pView = ActiveDocumentCanvas;

            float fScale = pView.DocumentContext.Scale * Redline.BaseScaleY;

            pInitialPoint = pView.PDFToScreen(pControlPoint.GetScaledPointF(fScale, fScale));
            if (pControlPoint.Group)
            {
                pCenterPoint = pView.PDFToScreen(((AnnotationMarkup)pControlPoint.Annotation).GroupCenter);
            }
            else if (pControlPoint.CaptionRotation == false)
            {
                pCenterPoint = pView.PDFToScreen(((AnnotationMarkup)pControlPoint.Annotation).RotationPoint);
            }
            else
            {
                pCenterPoint = pView.PDFToScreen(((AnnotationMarkup)pControlPoint.Annotation).CaptionRotationPoint);
            }

            pLineLength = GraphicUtil.LineLength(pInitialPoint, pCenterPoint);

            pNewPoint = GraphicUtil.GetLineIndent(pCenterPoint, pScreenPoint, -pLineLength);

            float fAngle = GraphicUtil.AngleCircle(pInitialPoint, pCenterPoint, pNewPoint);//angle

            if (fAngle > 180)
                fAngle -= 360;

            if (fAngle < -180)
                fAngle += 360;

            return fAngle;
        }


        #endregion

        /// <summary>
        /// Current drag offset in screen pixels, end minus start.
        /// </summary>
        public virtual BBPointF MoveOffsetScreen => new BBPointF(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y);

        protected virtual void UpdateCutoutTargetPastePosition(DocumentContext pDc, ref BBPointF pTargetPastePDFPosition)
        {
        }
    }
}
