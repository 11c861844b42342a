/*
 * Edits polyline, polygon and cloud annotations interactively: it drags vertices and Bezier handle
 * bars, resizes the whole shape from its bounding-box balls, and adds, removes or converts points
 * on click. A working copy of the annotation's points, mapped through the annotation's AA matrix
 * into PDF space, is kept in m_oPoints. Mouse moves change only that copy, and PaintControlPoint
 * draws it as a preview. The mouse-up, click and convert paths write the change into the
 * annotation, using Edit, SetFirstControlPointAsAnchor, ReformatMeasure and Rebuild.
 * ControlPointInit decides whether a drag turns a corner into a curve, MouseMoveControlPoint and
 * ProcessPoint update the copy, and MouseUpControlPoint commits and calls Reset to drop the copy.
 * The static Can* methods run the same permission and hit tests without touching the editor's
 * state.
 */
using System;
using System.Drawing;
using Mirilix.Redline;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.Input;
using Mirilix.Redline.View.Input.Add;
using Mirilix.Redline.View.Input.Edit;
using Mirilix.Redline.BToolStrip;
using Mirilix.Redline.Command;
using Mirilix.Redline.Properties;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Functions;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

namespace Mirilix.Redline.View.Input.Edit
{
    /// <summary>
    /// Builds on EditMarkup; the fields below hold per-drag state that Reset clears.
    /// </summary>
    public class EditPoly : EditMarkup
    {
        #region .Private Members.
        /// <summary>
        /// Decides whether PaintControlPoint draws the closing segment: Line skips it, while
        /// Polygon and Cloud draw it. It is set from the annotation type on each mouse move and
        /// goes back to Line in Reset.
        /// </summary>
        private PolyTypeEnum m_ePolyType = PolyTypeEnum.Line;
        /// <summary>
        /// Working copy of the annotation's points in PDF space, or null between edits. InitData
        /// rebuilds it whenever it is null or its count differs from the annotation's, which is how
        /// it catches up after a point is inserted or removed. The code indexes it with positions
        /// found in pAnn.ControlPoints.
        /// </summary>
        protected List<PolyPointItem> m_oPoints = null;
        /// <summary>
        /// Last screen position seen by MouseMoveControlPoint; cleared by Reset.
        /// </summary>
        private PointF m_oScreenPoint = Point.Empty;
        /// <summary>
        /// True while a drag turns a vertex into a curve, set in ControlPointInit.
        /// ProcessPointAnchor, MouseUpControlPoint, PaintControlPoint and SingleClickControlPoint
        /// branch on it.
        /// </summary>
        protected bool m_bConvertingPoint = false;
        /// <summary>
        /// Measure dock tab, filled lazily by the MeasureTab property.
        /// </summary>
        private DockTabMeasure2 m_oDockTabMeasure = null;
        #endregion

        #region .Constructors.
        public EditPoly(Redline pRedline)
            : base(pRedline)
        { }
        #endregion

        #region .Properties.
        /// <summary>
        /// While the interaction control reports an edit-control-point command, the mode to return
        /// to is whatever ConsumeEditControlPoint returns; otherwise the base class decides.
        /// </summary>
        protected override InteractionModeEnu ResetInteractionMode
        {
            get
            {
                if (m_oRedline.InteractionControl.IsEditControlPoint)
                    return m_oRedline.InteractionControl.ConsumeEditControlPoint();
                return base.ResetInteractionMode;
            }
        }
        #endregion

        #region .Public Methods.
        /// <summary>
        /// Drops the working copy and the convert flag so the next edit reads the annotation
        /// afresh. MouseUpControlPoint calls it after a drop unless it returned early.
        /// </summary>
        public override void Reset()
        {
            m_oPoints = null;
            m_ePolyType = PolyTypeEnum.Line;
            m_oScreenPoint = Point.Empty;
            m_bConvertingPoint = false;
            base.Reset();
        }

        /// <summary>
        /// Fills m_oPoints with clones of the annotation's points, each mapped through
        /// ThroughTheAAMatrix via ProcessPoints. A copy whose length already matches is kept as it
        /// is, so edits made during a drag survive the repeated calls. For example, 5 cached points
        /// against 5 stored points rebuild nothing, while 6 stored points after an insert force a
        /// rebuild.
        /// </summary>
        private void InitData(AnnotationPolyBase pAnnPoly)
        {
            if (m_oPoints == null || m_oPoints.Count != pAnnPoly.Points.Count)
            {
                m_oPoints = new List<PolyPointItem>();
                foreach (PolyPointItem pt in pAnnPoly.Points)
                {
                    PolyPointItem newPt = pt.Clone();
                    newPt.ProcessPoints(delegate(PointF pPoint)
                    {
                        return pAnnPoly.ThroughTheAAMatrix(pPoint);
                    });

                    m_oPoints.Add(newPt);
                }
            }
        }

        /// <summary>
        /// Clones the stored points without applying the matrix. ProcessPointHandleBar takes a
        /// fresh backup on every call, so each resize step starts from the stored shape rather than
        /// from the previous step.
        /// </summary>
        private List<PolyPointItem> CreateBackUp(AnnotationPolyBase pAnnPoly)
        {
            List<PolyPointItem> arrNewPoints = new List<PolyPointItem>();
            foreach (PolyPointItem pt in pAnnPoly.Points)
                arrNewPoints.Add(pt.Clone());

            return arrNewPoints;
        }

        /// <summary>
        /// Writes pArrPoints into m_oPoints position by position, passing the point and both
        /// handles through the annotation's matrix. m_oPoints must be at least as long as
        /// pArrPoints; ProcessPoint calls InitData first, which makes the two lengths equal.
        /// </summary>
        private void SetBackPoints(Annotation pAnnPoly, List<PolyPointItem> pArrPoints)
        {
            int c = 0;
            foreach (PolyPointItem pt in pArrPoints)
            {
                PolyPointItem p = m_oPoints[c];
                p.Point = pAnnPoly.ThroughTheAAMatrix(pt.Point);
                p.ControlPointPrev = pAnnPoly.ThroughTheAAMatrix(pt.ControlPointPrev);
                p.ControlPointNext = pAnnPoly.ThroughTheAAMatrix(pt.ControlPointNext);

                c++;
            }
        }

        /// <summary>
        /// Runs when a control point is grabbed. For anchor balls of poly annotations other than
        /// angle and count measures, holding Ctrl or the Convert edit command turns on converting
        /// mode. It then collapses both handles of the grabbed vertex onto the vertex in the
        /// working copy, so the drag that follows grows new handles from the vertex. Group setup
        /// runs in every case.
        /// </summary>
        public override void ControlPointInit()
        {
            if (m_oControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
            {
                // A non-poly annotation gives null here, and the two type tests below then pass.
                AnnotationPolyBase pAnn = m_oControlPoint.Annotation as AnnotationPolyBase;
                bool bValidate = !(pAnn is AnnotationMeasureAngle);

                if (bValidate)
                {
                    bValidate = !(pAnn is AnnotationMeasureCount);

                    if (bValidate)
                    {
                        if(CTRLDown || (m_oRedline.InteractionControl.IsEditControlPoint &&
                            m_oRedline.InteractionControl.EditControlPointType == EditControlPoint.EditControlPointEnu.Convert))
                        {
                            m_bConvertingPoint = true;
                            InitData(pAnn);
                            // A grabbed handle bar is not in ControlPoints, so IndexOf gives -1
                            // and nothing is collapsed, though converting mode stays on.
                            int iIndex = pAnn.ControlPoints.IndexOf(m_oControlPoint);
                            if (iIndex >= 0)
                            {
                                PolyPointItem ppit = m_oPoints[iIndex];
                                ppit.ControlPointPrev = ppit.Point;
                                ppit.ControlPointNext = ppit.Point;
                            }
                        }
                    }
                }
            }

            ControlPointGroupInit();
        }

        /// <summary>
        /// Called on each mouse move during a drag. It records the poly kind for the closing-line
        /// preview and switches back to the Default mode unless converting. It then updates the
        /// working copy through ProcessPoint with repainting on. The InitData call afterwards does
        /// nothing while the copy's count still matches the annotation's.
        /// </summary>
        public override void MouseMoveControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
        {
            m_oScreenPoint = pScreenPoint;

            if (pControlPoint.Annotation as AnnotationPolyline != null)
            {
                m_ePolyType = PolyTypeEnum.Line;
            }
            if (pControlPoint.Annotation as AnnotationPolygon != null)
            {
                m_ePolyType = PolyTypeEnum.Polygon;
                // A polygon whose PolygonType is Cloud is recorded as Cloud instead of Polygon.
                if ((pControlPoint.Annotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud)
                {
                    m_ePolyType = PolyTypeEnum.Cloud;
                }
            }

            if (!m_bConvertingPoint)
            {
                m_oRedline.InteractionControl.SwitchInteractionMode(InteractionModeEnu.Default);
            }

            AnnotationPolyBase pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;
            ProcessPoint(pAnnPoly, pControlPoint, pScreenPoint, true);
            InitData(pAnnPoly);
        }

        /// <summary>
        /// Commits a drop. Anchor-type balls, meaning vertices and handle bars, go through
        /// ProcessPoint without repainting to get the final snapped position; the code then either
        /// shapes a curve (converting) or moves the vertex. Any other ball resizes the shape
        /// through MouseUpControlPointGroup. When ValidatePoints rejects the working copy nothing
        /// is written, but Reset and SetModified still run.
        /// </summary>
        public override void MouseUpControlPoint(ControlPoint pControlPoint, PointF pScreenPoint)
        {
            DocumentView pTabView = ActiveDocumentView;
            PDFDocumentTab pTab = pTabView.DocumentTab as PDFDocumentTab;
            // Without a PDF tab the drop is ignored and the drag state is left as it is.
            if (pTab == null)
                return;

            AnnotationPolyBase pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;

            if (pControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
            {
                // ProcessPoint returns a screen point, so the result is mapped back to PDF space
                // for the annotation calls.
                PointF pPoint = ProcessPoint(pAnnPoly, pControlPoint, pScreenPoint, false);
                PointF oPointPdf = pTabView.ScreenToPDF(pPoint);

                if (ValidatePoints(pAnnPoly))
                {
                    if (m_bConvertingPoint)
                    {
                        // In converting mode, a dragged handle bar is moved by the annotation's
                        // own MoveControlPointHandleBar.
                        if (pControlPoint is ControlPointHandleBar)
                        {
                            pAnnPoly.MoveControlPointHandleBar(pControlPoint as ControlPointHandleBar, oPointPdf, false);
                        }
                        else
                        {
                            int iIndex = pAnnPoly.ControlPoints.IndexOf(pControlPoint);
                            if (iIndex >= 0)
                            {
                                PolyPointItem ppit = pAnnPoly.Points[iIndex];
                                // Stored points are kept without the AA matrix, so the drop is
                                // taken back through it before it becomes a handle.
                                PointF oPointPdfBack = pAnnPoly.BackThroughTheAAMatrix(oPointPdf);
                                pAnnPoly.Edit();
                                // On an open shape the last point gets no Next handle and the
                                // first point no Prev handle. With 4 open points, index 0 sets
                                // only Next, index 3 only Prev, and indices 1 and 2 set both. A
                                // closed shape sets both handles at every index.
                                if (pAnnPoly.IsClosed || iIndex < (pAnnPoly.Points.Count - 1))
                                {
                                    ppit.ControlPointNext = oPointPdfBack;
                                }
                                if (pAnnPoly.IsClosed || iIndex > 0)
                                {
                                    // Prev comes from GetLineIndent given the vertex, the drop and
                                    // their distance, which is the same length the Next handle
                                    // has.
                                    ppit.ControlPointPrev = GraphicUtil.GetLineIndent(
                                        ppit.Point, oPointPdfBack,
                                        GraphicUtil.LineLength(ppit.Point, oPointPdfBack));
                                }
                                // After any point change this class refreshes the anchor marker,
                                // then the measure text, then the geometry, in this order.
                                pAnnPoly.SetFirstControlPointAsAnchor();
                                pAnnPoly.ReformatMeasure();
                                pAnnPoly.Rebuild();
                            }
                        }
                    }
                    else
                    {
                        // Compares the control points other than the dropped one, leaving out the
                        // last four entries of the list, with the drop position. If all of them
                        // coincide with it, the method returns without moving, resetting or
                        // marking the document modified. A single point that differs allows the
                        // move.
                        bool pAllSomePoint = true;
                        List<ControlPoint> cps = pControlPoint.Annotation.ControlPoints;
                        for (int i = 0; i < cps.Count - 4; i++)
                        {
                            ControlPoint cp = cps[i];
                            if (cp != pControlPoint && !GraphicUtil.ComparePoints(cp.PointF, oPointPdf))
                            {
                                pAllSomePoint = false;
                                break;
                            }
                        }

                        if (pAllSomePoint)
                        {
                            return;
                        }

                        // The vertex moves to the snapped PDF position as given; unlike the
                        // convert branch, the point is not taken back through the matrix first.
                        pAnnPoly.MoveControlPoint(pControlPoint, oPointPdf);
                    }
                }
            }
            else
            {
                MouseUpControlPointGroup(pControlPoint, pScreenPoint);
            }

            // Clears the working copy so the next drag reads the updated annotation, then marks
            // the document modified.
            Reset();
            m_oRedline.SetModified(pTab.Document);
        }

        /// <summary>
        /// Decides whether the working copy may be committed. Fewer than 2 points is rejected. A
        /// closed shape with exactly 2 points passes only if some point has a handle. Open 2-point
        /// lines and anything with 3 or more points pass. For example, removing a vertex from a
        /// closed 3-point straight polygon leaves 2 points without handles, which is rejected.
        /// </summary>
        protected virtual bool ValidatePoints(AnnotationPolyBase pAnnPoly)
        {
            switch (m_oPoints.Count)
            {
                case 0:
                case 1:
                    // Can't delete anymore.(at least 2 points)
                    return false;

                case 2:
                    if (pAnnPoly.IsClosed)
                    {
                        // A closed 2 point shape needs a curve.
                        foreach (PolyPointItem pt in m_oPoints)
                        {
                            if (pt.HasControlPointPrev || pt.HasControlPointNext)
                                return true;
                        }
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Draws the live preview from the working copy, mapping each PDF point to the screen. Each
        /// consecutive pair becomes a Bezier when either facing handle exists and a straight line
        /// otherwise. Until the copy holds at least 2 points, only the snap widget is drawn.
        /// </summary>
        public override void PaintControlPoint(APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            DocumentView pTabView = ActiveDocumentView;
            m_oRedline.DrawingHelper.DrawSnapContentWidget(pTabView, pGraphics);

            if (m_oPoints != null && m_oPoints.Count > 1)
            {
                // Draw lines.
                for (int i = 0; i < m_oPoints.Count - 1; i++)
                {
                    PolyPointItem pt1 = m_oPoints[i];
                    PolyPointItem pt2 = m_oPoints[i + 1];

                    PointF oPoint1 = pTabView.PDFToScreen(pt1.Point);
                    PointF oPoint2 = pTabView.PDFToScreen(pt2.Point);

                    // A missing handle falls back to its own endpoint, so a curve with only one
                    // real handle still draws as a Bezier.
                    PointF oNext = oPoint1;
                    PointF oPrev = oPoint2;

                    bool bNextCPoint = pt1.HasControlPointNext;
                    if (bNextCPoint)
                    {
                        oNext = pTabView.PDFToScreen(pt1.ControlPointNext);
                    }

                    bool bPrevCPoint = pt2.HasControlPointPrev;
                    if (bPrevCPoint)
                    {
                        oPrev = pTabView.PDFToScreen(pt2.ControlPointPrev);
                    }

                    if (bNextCPoint || bPrevCPoint)
                    {
                        pGraphics.DrawBezier(Pens.Black,
                            oPoint1.X, oPoint1.Y,
                            oNext.X, oNext.Y,
                            oPrev.X, oPrev.Y,
                            oPoint2.X, oPoint2.Y);
                    }
                    else
                    {
                        pGraphics.DrawLine(Pens.Black, oPoint1, oPoint2);
                    }
                }

                // Draw closing line.
                if (m_ePolyType != PolyTypeEnum.Line)
                {
                    // The closing segment runs from the last point to the first, using the last
                    // point's Next handle and the first point's Prev handle. Before the first
                    // mouse move m_ePolyType is still Line, so no closing segment appears yet.
                    PolyPointItem pt1 = m_oPoints[0];
                    PolyPointItem pt2 = m_oPoints[m_oPoints.Count - 1];

                    PointF oPoint1 = pTabView.PDFToScreen(pt2.Point);
                    PointF oPoint2 = pTabView.PDFToScreen(pt1.Point);

                    PointF oNext = oPoint1;
                    PointF oPrev = oPoint2;

                    bool bNextCPoint = pt2.HasControlPointNext;
                    if (bNextCPoint)
                    {
                        oNext = pTabView.PDFToScreen(pt2.ControlPointNext);
                    }

                    bool bPrevCPoint = pt1.HasControlPointPrev;
                    if (bPrevCPoint)
                    {
                        oPrev = pTabView.PDFToScreen(pt1.ControlPointPrev);
                    }

                    if (bNextCPoint || bPrevCPoint)
                    {
                        pGraphics.DrawBezier(Pens.Black,
                            oPoint1.X, oPoint1.Y,
                            oNext.X, oNext.Y,
                            oPrev.X, oPrev.Y,
                            oPoint2.X, oPoint2.Y);
                    }
                    else
                    {
                        pGraphics.DrawLine(Pens.Black, oPoint1, oPoint2);
                    }
                }

                // For a dragged handle bar, the bar is drawn from its reference vertex. A smooth
                // vertex also shows its opposite handle, because ProcessPointAnchor moves that
                // handle along with this one.
                if (pControlPoint is ControlPointHandleBar)
                {
                    ControlPointHandleBar pCH = pControlPoint as ControlPointHandleBar;
                    // Draw Handle Bar.
                    int iIndex = pControlPoint.Annotation.ControlPoints.IndexOf(pCH.Reference);
                    if (iIndex >= 0)
                    {
                        PolyPointItem ppit = m_oPoints[iIndex];
                        PointF pPoint = pTabView.PDFToScreen(ppit.Point);

                        AnnotationPolyBase ann = pControlPoint.Annotation as AnnotationPolyBase;
                        // Smoothness is read from the stored annotation point, not from the
                        // working copy.
                        bool bSmooth = ann.Points[iIndex].IsSmooth;

                        switch (pCH.Direction)
                        {
                            case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                                {
                                    pGraphics.DrawLine(Pens.Black, pPoint, pTabView.PDFToScreen(ppit.ControlPointPrev));
                                    if (bSmooth)
                                    {
                                        pGraphics.DrawLine(Pens.Black, pPoint, pTabView.PDFToScreen(ppit.ControlPointNext));
                                    }
                                    break;
                                }
                            case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                                {
                                    pGraphics.DrawLine(Pens.Black, pPoint, pTabView.PDFToScreen(ppit.ControlPointNext));
                                    if (bSmooth)
                                    {
                                        pGraphics.DrawLine(Pens.Black, pPoint, pTabView.PDFToScreen(ppit.ControlPointPrev));
                                    }
                                    break;
                                }
                        }
                    }
                }

                // In converting mode both handles of the grabbed vertex are drawn, so the handles
                // being pulled out of the vertex stay visible.
                if (m_bConvertingPoint)
                {
                    AnnotationPolyBase pAnn = pControlPoint.Annotation as AnnotationPolyBase;
                    int iIndex = pAnn.ControlPoints.IndexOf(pControlPoint);
                    if (iIndex >= 0)
                    {
                        PolyPointItem ppit = m_oPoints[iIndex];
                        PointF pPoint = pTabView.PDFToScreen(ppit.Point);
                        pGraphics.DrawLine(Pens.Black, pPoint, pTabView.PDFToScreen(ppit.ControlPointPrev));
                        pGraphics.DrawLine(Pens.Black, pPoint, pTabView.PDFToScreen(ppit.ControlPointNext));
                    }
                }
            }
        }

        /// <summary>
        /// Screen rectangle around the working copy, grown by 2 on each side and then rounded. For
        /// example, a box at (5,5) sized 10.4 by 20 becomes (3,3) sized 14.4 by 24, which rounds to
        /// 14 by 24.
        /// </summary>
        private Rectangle InvalidateRect()
        {
            RectangleF oRectF = ActiveDocumentView.PDFToScreen(GraphicUtil.FindBoundingBoxPoints(m_oPoints));
            oRectF.Inflate(2, 2);
            return Rectangle.Round(oRectF);
        }

        /// <summary>
        /// Updates the working copy for a drag position and returns a screen point. A handle bar is
        /// located through its reference vertex; a ball that is neither in ControlPoints nor a
        /// handle bar returns Point.Empty. Anchor-type balls go to ProcessPointAnchor with the
        /// index found here, and other balls resize the whole shape through ProcessPointHandleBar.
        /// </summary>
        protected PointF ProcessPoint(AnnotationPolyBase pAnn, ControlPoint pControlPoint,
            PointF pScreenPoint, bool pInvalidate)
        {
            // Makes sure the copy exists before it is indexed below.
            InitData(pAnn);
            int iIndex = pAnn.ControlPoints.IndexOf(pControlPoint);
            if (iIndex == -1)
            {
                // In this case, it's either
                // ControlPointGroup or ControlPointHandlebar
                ControlPointHandleBar pCH = pControlPoint as ControlPointHandleBar;
                if (pCH != null)
                {
                    ControlPoint pCPRefPoint = pCH.Reference;
                    iIndex = pAnn.ControlPoints.IndexOf(pCPRefPoint);
                }
            }
            if (iIndex == -1)
            {
                return Point.Empty;
            }

            PointF pPoint;
            if (pControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
            {
                pPoint = ProcessPointAnchor(pAnn, pControlPoint, pScreenPoint, iIndex, pInvalidate);
            }
            else
            {
                pPoint = ProcessPointHandleBar(pAnn, pControlPoint, pScreenPoint, pInvalidate);
            }

            return pPoint;
        }

        /// <summary>
        /// Works out the snapped target of a vertex or handle drag in PDF space and applies it to
        /// the working copy. It then repaints the changed area, refreshes the measure tab and
        /// returns the target in screen coordinates.
        /// </summary>
        private PointF ProcessPointAnchor(AnnotationPolyBase pAnn, ControlPoint pControlPoint,
            PointF pScreenPoint, int pIndex, bool pInvalidate)
        {
            DocumentView pView = ActiveDocumentView;

            // The rectangle from before the change is captured first so that the old preview is
            // repainted as well.
            Rectangle recBefore = pInvalidate ? 
                InvalidateRect() : Rectangle.Empty;


            PointF pPointPdf = pView.ScreenToPDF(pScreenPoint);
            // With Shift held, a dragged handle first tries to snap to axis-aligned spots relative
            // to its neighbouring vertex. Failing that, GetShiftPoint constrains the position
            // around the start point and the result is snapped with its angle.
            if (SHIFTDown)
            {
                bool pFoundCP = false;

                // For a plain vertex, the shift constraint is measured from the ball's own
                // position.
                PointF oStart = pControlPoint.PointF;
                if (pControlPoint is ControlPointHandleBar)
                {
                    ControlPointHandleBar pControlHandleBar = pControlPoint as ControlPointHandleBar;

                    oStart = pControlHandleBar.Reference.PointF;
                    int iIndex = pAnn.ControlPoints.IndexOf(pControlHandleBar.Reference);
                    // The reference vertex and the neighbour on the handle's side come from the
                    // working copy. On a closed shape the neighbour wraps around: Prev at index 0
                    // uses the last point, and Next at the last index uses the first. At the ends
                    // of an open shape no neighbour is found and this snap is skipped.
                    PointF oCurrent = m_oPoints[iIndex].Point;
                    PointF oOppositePt = PointF.Empty;

                    //Verifica se próximo ponto é continuação do bezier e aproxima pontos
                    bool bPointPopulated = false;
                    switch (pControlHandleBar.Direction)
                    {
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                            {
                                if (iIndex > 0)
                                {
                                    oOppositePt = m_oPoints[iIndex - 1].Point;
                                    bPointPopulated = true;
                                }
                                else if (pAnn.IsClosed)
                                {
                                    oOppositePt = m_oPoints[m_oPoints.Count - 1].Point;
                                    bPointPopulated = true;
                                }
                                break;
                            }
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                            {
                                if (iIndex < m_oPoints.Count - 1)
                                {
                                    oOppositePt = m_oPoints[iIndex + 1].Point;
                                    bPointPopulated = true;
                                }
                                else if (pAnn.IsClosed)
                                {
                                    oOppositePt = m_oPoints[0].Point;
                                    bPointPopulated = true;
                                }
                                break;
                            }
                    }
                    if (bPointPopulated)
                    {
                        float pDeltaX = oOppositePt.X - oCurrent.X;
                        float pDeltaY = oOppositePt.Y - oCurrent.Y;

                        // Only segments that are neither horizontal nor vertical get these
                        // candidates. For a vertex at (100,100) whose neighbour is at (200,150),
                        // the candidates are (100+100*KAPPA, 100) on the vertex's row and (100,
                        // 100+50*KAPPA) in its column.
                        if (!PDFUtil.CompareFloat(pDeltaX, 0) && !PDFUtil.CompareFloat(pDeltaY, 0))
                        {
                            var pRT = pView.DocumentTab as PDFDocumentTab;
                            // Turns the snap sensitivity into PDF units by dividing it by the view
                            // scale times BaseScaleX; for example, a sensitivity of 8 at a
                            // combined scale of 2 gives 4.
                            float pSensitity = PreferenceKeg.SnapSensitivity / (pRT.PageView.Scale * Redline.BaseScaleX);

                            PointF pXAxis = new PointF(oCurrent.X + (pDeltaX * GraphicUtil.KAPPA), oCurrent.Y);
                            PointF pYAxis = new PointF(oCurrent.X, oCurrent.Y + (pDeltaY * GraphicUtil.KAPPA));

                            // The row candidate needs the cursor within 10 along X and within the
                            // sensitivity along Y. The column candidate uses the same two limits
                            // the other way round. The row candidate is tested first and wins when
                            // both match.
                            if ((Math.Abs(pPointPdf.X - pXAxis.X) < 10) && (Math.Abs(pPointPdf.Y - pXAxis.Y) < pSensitity))
                            {
                                pPointPdf = pXAxis;
                                pFoundCP = true;
                            }
                            else if ((Math.Abs(pPointPdf.X - pYAxis.X) < pSensitity) && (Math.Abs(pPointPdf.Y - pYAxis.Y) < 10))
                            {
                                pPointPdf = pYAxis;
                                pFoundCP = true;
                            }
                        }
                    }
                }

                if (!pFoundCP)
                {
                    // Shift helper.
                    PDFVectorDataSnapAngle oSnapAngle;
                    pPointPdf = m_oRedline.DrawingHelper.GetSnapPointPDF(pView, GetShiftPoint(pPointPdf, oStart, out oSnapAngle), oSnapAngle, true, pInvalidate);
                }
            }
            else
            {
                // Without Shift, the screen point is snapped first and only then converted to PDF
                // space.
                pPointPdf = pView.ScreenToPDF(m_oRedline.DrawingHelper.GetSnapPointScreen(pView, pScreenPoint, true, pInvalidate));
            }

            // pIndex is the vertex's index, which is also the reference vertex's index for a
            // handle bar.
            PolyPointItem ppit = m_oPoints[pIndex];
            // In converting mode a handle drag sets just that handle. A vertex drag makes the
            // cursor the Next handle and derives Prev through GetLineIndent with the same length.
            // A zero-length drag leaves the handles collapsed as ControlPointInit set them.
            if (m_bConvertingPoint)
            {
                if (pControlPoint is ControlPointHandleBar)
                {
                    ControlPointHandleBar pHandleBar = pControlPoint as ControlPointHandleBar;
                    switch (pHandleBar.Direction)
                    {
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                            ppit.ControlPointPrev = pPointPdf;
                            break;
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                            ppit.ControlPointNext = pPointPdf;
                            break;
                    }
                }
                else
                {
                    // Add new bezier points.
                    float pLen = GraphicUtil.LineLength(ppit.Point, pPointPdf);
                    if (!PDFUtil.CompareFloat(0, pLen))
                    {
                        ppit.ControlPointNext = pPointPdf;
                        ppit.ControlPointPrev = GraphicUtil.GetLineIndent(ppit.Point, pPointPdf, pLen);
                    }
                }
            }
            else
            {
                // In a plain handle edit the dragged handle follows the cursor. On a smooth vertex
                // the opposite handle is rebuilt from the new position while keeping its old
                // length; the length argument is evaluated before that handle is overwritten.
                if (pControlPoint is ControlPointHandleBar)
                {
                    PolyPointItem oCurrentPoint = pAnn.Points[pIndex];

                    // Smoothness comes from the stored point, so toggling it takes effect only
                    // through the annotation.
                    bool bSmooth = oCurrentPoint.IsSmooth;

                    ControlPointHandleBar pHandleBar = pControlPoint as ControlPointHandleBar;
                    switch (pHandleBar.Direction)
                    {
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                            {
                                ppit.ControlPointPrev = pPointPdf;

                                if (bSmooth)
                                {
                                    PointF pCurr = ppit.Point;
                                    ppit.ControlPointNext = GraphicUtil.GetLineIndent(pCurr, pPointPdf,
                                        GraphicUtil.LineLength(ppit.ControlPointNext, pCurr));
                                }
                                break;
                            }
                        case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                            {
                                ppit.ControlPointNext = pPointPdf;

                                if (bSmooth)
                                {
                                    PointF pCurr = ppit.Point;
                                    ppit.ControlPointPrev = GraphicUtil.GetLineIndent(pCurr, pPointPdf,
                                        GraphicUtil.LineLength(ppit.ControlPointPrev, pCurr));
                                }
                                break;
                            }
                    }
                }
                else
                {
                    // A plain vertex drag offsets the item by the distance to the target; for
                    // example, a vertex at (50,50) dropped at (60,45) is offset by (10,-5).
                    float pX = pPointPdf.X - ppit.Point.X;
                    float pY = pPointPdf.Y - ppit.Point.Y;
                    ppit.Offset(pX, pY);
                }
            }

            // Only what changed is repainted: the new rectangle alone when it contains the old
            // one, otherwise the union of both so the old preview is erased. The using block
            // disposes the Region.
            if (pInvalidate)
            {
                Rectangle recAfter = InvalidateRect();

                if (recAfter.Contains(recBefore))
                    pView.Invalidate(recAfter);
                else
                {
                    using (Region rgn = new Region(recBefore))
                    {
                        rgn.Union(recAfter);

                        pView.Invalidate(rgn);
                    }
                }
            }

            // Live measure feedback. An angle measure sends its points 0 to 2, which needs at
            // least three points. Perimeter and area measures clear the tab and resend every
            // point, and area measures with the cloud intent use UpdateMeasureData2.
            if (pAnn as AnnotationPolyline != null)
            {
                if ((pAnn as AnnotationPolyline).Measure != null && (pAnn as AnnotationPolyline) is AnnotationMeasureAngle)
                    MeasureTab.UpdateMeasureData(m_oPoints[0].Point, m_oPoints[1].Point, m_oPoints[2].Point);
                else if ((pAnn as AnnotationPolyline).Measure != null && (pAnn as AnnotationPolyline) is AnnotationMeasurePerimeter)
                {
                    MeasureTab.ClearMeasureData();
                    MeasureTab.UpdateMeasureData(m_oPoints, false);
                }
            }
            if (pAnn as AnnotationMeasureArea != null)
            {
                if ((pAnn as AnnotationMeasureArea).Measure != null)
                {
                    MeasureTab.ClearMeasureData();
                    if ((pAnn as AnnotationMeasureArea).MeasureIntent == PolygonMeasureIntentEnum.PolygonCloud)
                        MeasureTab.UpdateMeasureData2(m_oPoints);
                    else
                        MeasureTab.UpdateMeasureData(m_oPoints);
                }
            }

            // Runs for every annotation, whether or not it is a measure.
            MeasureTab.PopulateMeasureData();

            return pView.PDFToScreen(pPointPdf);
        }


        /// <summary>
        /// Resizes the whole shape when a bounding-box ball is dragged. The ball opposite the
        /// dragged one stays fixed, and together with the snapped cursor, taken back through the
        /// matrix, it defines the new box in stored space. A fresh backup of the stored points is
        /// mapped from the old box into the new one, then written into the working copy through the
        /// matrix. Returns the ball's unchanged position.
        /// </summary>
        private PointF ProcessPointHandleBar(AnnotationPolyBase pAnn, ControlPoint pControlPoint,
            PointF pScreenPoint, bool pInvalidate)
        {
            DocumentView pView = ActiveDocumentView;

            Rectangle recBefore = pInvalidate ?
                InvalidateRect() : Rectangle.Empty;


            List<PolyPointItem> arrPoints = CreateBackUp(pAnn);

            PointF pPoint = pView.ScreenToPDF(pScreenPoint);
            pPoint = m_oRedline.DrawingHelper.GetSnapPointPDF(pView, pPoint);
            pPoint = pAnn.BackThroughTheAAMatrix(pPoint);

            ControlPoint pOppositeControlPoint = null;
            // The fixed corner is the ball the annotation reports as opposite to the dragged one.
            pOppositeControlPoint = pAnn.GetOppositeControlPoint(pControlPoint);

            PointF pBackOppositePoint = pAnn.BackThroughTheAAMatrix(pOppositeControlPoint.PointF);

            // When Shift is not held, GetShiftPointGroup adjusts the point relative to the fixed
            // corner.
            if (!SHIFTDown)
            {
                pPoint = GetShiftPointGroup(pPoint, pBackOppositePoint);
            }

            RectangleF rectBox = pAnn.BackThroughAAMatrixBox;
            RectangleF rectDest = BuildRectangleFromPoints(pPoint, pBackOppositePoint);

            // Offsets and scale factors take the old box to the new one. For example, a box
            // (0,0,100,50) going to (10,0,200,50) gives offsets of 10 and 0, a width factor of 2
            // and a height factor of 1.
            float pXRelative = rectDest.X - rectBox.X;
            float pYRelative = rectDest.Y - rectBox.Y;
            // A zero-width or zero-height box keeps its scale on that axis.
            float pWidthFactor = !PDFUtil.CompareFloat(rectBox.Width, 0) ? rectDest.Width / rectBox.Width : 1;
            float pHeightFactor = !PDFUtil.CompareFloat(rectBox.Height, 0) ? rectDest.Height / rectBox.Height : 1;

            AnnotationPolyBase.MoveToBoundingBox(rectBox, pXRelative, pYRelative, pWidthFactor, pHeightFactor, arrPoints);

            // The backup stays in stored space, and SetBackPoints maps it through the matrix for
            // the PDF-space copy.
            SetBackPoints(pAnn, arrPoints);

            if (pInvalidate)
            {
                Rectangle recAfter = InvalidateRect();

                if (recAfter.Contains(recBefore))
                    pView.Invalidate(recAfter);
                else
                {
                    using (Region rgn = new Region(recBefore))
                    {
                        rgn.Union(recAfter);

                        pView.Invalidate(rgn);
                    }
                }
            }

            return pControlPoint.PointF;
        }

        /// <summary>
        /// Commits a bounding-box resize. Group balls are handed to the base class. Otherwise a
        /// named undo is opened, the target corner is worked out as in ProcessPointHandleBar, and
        /// the annotation's MoveControlPoint applies it in PDF space. A target that
        /// GraphicUtil.CompareWidthOrHeight flags against the fixed corner is dropped without a
        /// move.
        /// </summary>
        protected override void MouseUpControlPointGroup(ControlPoint pControlPoint, PointF pScreenPoint)
        {
            DocumentView pView = ActiveDocumentView;
            bool bUndoBegun = false;

            try
            {
                if (pControlPoint.Group)
                {
                    base.MouseUpControlPointGroup(pControlPoint, pScreenPoint);
                    return;
                }

                PDFDocumentTab pTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
                PagePosition pPosition = pTab != null ? pTab.PageView.GetCurrentPagePosition() : null;
                // The undo begins before the poly check, so every later return still passes
                // through the finally block that ends it.
                m_oRedline.BeginNamedUndo(pControlPoint.Annotation.Doc, Resources.AnnEdit, pPosition);
                bUndoBegun = true;

                AnnotationPolyBase pAnnPoly = pControlPoint.Annotation as AnnotationPolyBase;
                if (pAnnPoly == null)
                    return;

                PointF pPoint = pView.ScreenToPDF(pScreenPoint);
                pPoint = m_oRedline.DrawingHelper.GetSnapPointPDF(pView, pPoint);
                pPoint = pAnnPoly.BackThroughTheAAMatrix(pPoint);

                ControlPoint pOppositeControlPoint = null;
                pOppositeControlPoint = pAnnPoly.GetOppositeControlPoint(pControlPoint);

                PointF pBackOppositePoint = pAnnPoly.BackThroughTheAAMatrix(pOppositeControlPoint.PointF);

                // The Shift state is read from the interaction control here, not from the
                // SHIFTDown member used by ProcessPointHandleBar.
                if (!m_oRedline.InteractionControl.SHIFTDown)
                {
                    pPoint = GetShiftPointGroup(pPoint, pBackOppositePoint);
                }

                if (GraphicUtil.CompareWidthOrHeight(pBackOppositePoint, pPoint))
                    return;

                // MoveControlPoint takes a PDF-space point, so the stored-space target is mapped
                // forward through the matrix again.
                pPoint = pAnnPoly.ThroughTheAAMatrix(pPoint);

                pAnnPoly.MoveControlPoint(pControlPoint, pPoint);
            }
            finally
            {
                // The finally block closes the named undo when it was opened above, including on
                // the early returns.
                m_rGroupRect = Rectangle.Empty;
                if (bUndoBegun)
                    m_oRedline.EndNamedUndo(pControlPoint.Annotation.Doc);

                // The whole view is repainted, not only the shape's rectangle.
                pView.Invalidate();
            }
        }

        /// <summary>
        /// For non-group balls, records the stored-space bounding box as the starting rectangle of
        /// a resize; group balls use the base behaviour. A non-poly annotation leaves
        /// m_rGroupInitRect unchanged.
        /// </summary>
        protected override void ControlPointGroupInit()
        {
            if (m_oControlPoint.Group)
            {
                base.ControlPointGroupInit();
                return;
            }

            AnnotationPolyBase pAnnPoly = m_oControlPoint.Annotation as AnnotationPolyBase;
            if (pAnnPoly != null)
                m_rGroupInitRect = pAnnPoly.BackThroughAAMatrixBox;
        }

        /// <summary>
        /// A click on the shape's body adds a vertex when Shift is held or the Add edit command is
        /// active, provided the base class has not already handled the click. Angle and count
        /// measures never get points this way, and with Shift the annotation must first pass
        /// ValidateForShiftMemberships. Returns whether a point was inserted.
        /// </summary>
        protected override bool SingleClick(Annotation pAnnotation, PointF pPoint)
        {
            if (base.SingleClick(pAnnotation, pPoint))
                return true;

            AnnotationPolyBase pAnn = pAnnotation as AnnotationPolyBase;
            if (pAnn == null)
                return false;

            bool bValidate = !(pAnnotation is AnnotationMeasureAngle);

            if (bValidate)
            {
                bValidate = !(pAnnotation is AnnotationMeasureCount);

                if (bValidate)
                {
                    if (SHIFTDown && !ValidateForShiftMemberships(ActiveDocumentView, pAnn))
                    {
                        return false;
                    }

                    // Shift alone is enough to insert a point; without Shift, the Add edit command
                    // must be active.
                    bValidate = SHIFTDown ||
                        (m_oRedline.InteractionControl.IsEditControlPoint &&
                        m_oRedline.InteractionControl.EditControlPointType == EditControlPoint.EditControlPointEnu.Add);

                    if (bValidate)
                    {
                        return AddControlPoint(pAnn, pPoint);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks that a Shift click targets the current selection. With nothing active it passes.
        /// With one active annotation, that annotation must be this one. With several, the
        /// selection must satisfy Annotation.IsGroupOnly, and this annotation must be the group it
        /// reports or one of its members.
        /// </summary>
        private static bool ValidateForShiftMemberships(DocumentView pView, AnnotationPolyBase pAnn)
        {
            PDFDocumentTab pTab = pView.DocumentTab as PDFDocumentTab;
            if (pTab == null)
                return false;

            PDFTabInfo pTabInfo = pTab.TabInfo;
            int iCount = pTabInfo.ActiveAnnotations.Count;
            if (iCount > 0)
            {
                if (iCount == 1)
                {
                    if (pTabInfo.ActiveAnnotation != pAnn)
                        return false;
                }
                else
                {
                    Annotation pGroupAnn;
                    List<AnnotationMarkup> arrGroupMembers;
                    if (Annotation.IsGroupOnly(pTabInfo.ActiveAnnotations, out pGroupAnn, out arrGroupMembers))
                    {
                        if (pAnn != pGroupAnn && !arrGroupMembers.Contains(pAnn))
                            return false;
                    }
                    else
                    {
                        // A multi-annotation selection that IsGroupOnly rejects always refuses the
                        // click.
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Handles a click on a control point. In converting mode it toggles the vertex between
        /// corner and curve; with Shift or the Subtract command it removes the vertex or flattens
        /// the handle. Angle and count measures are refused. The finally block refreshes command
        /// state on every exit.
        /// </summary>
        protected override bool SingleClickControlPoint(ControlPoint pControlPoint)
        {
            try
            {
                AnnotationPolyBase pAnn = pControlPoint.Annotation as AnnotationPolyBase;
                if (pAnn is AnnotationMeasureAngle || pAnn is AnnotationMeasureCount)
                    return false;

                if (m_bConvertingPoint)
                {
                    return ConvertControlPoint(pAnn, pControlPoint);
                }

                if (SHIFTDown || (m_oRedline.InteractionControl.IsEditControlPoint &&
                    m_oRedline.InteractionControl.EditControlPointType == EditControlPoint.EditControlPointEnu.Subtract))
                {
                    // The membership check applies only to Shift; the Subtract command skips it.
                    if (SHIFTDown && !ValidateForShiftMemberships(ActiveDocumentView, pAnn))
                    {
                        return false;
                    }

                    return RemoveControlPoint(pAnn, pControlPoint);
                }

                return false;
            }
            finally
            {
                m_oRedline.UpdateCommandState();
            }
        }

        /// <summary>
        /// Hit test that decides whether a segment can be curved. Each segment, plus the closing
        /// one on closed shapes, is tested with TryFindNearestPointOnBezier in stored space.
        /// Segments whose ends share an X or a Y value are skipped, so horizontal and vertical
        /// edges never match. Locked or read-only annotations, and documents that forbid comments,
        /// fail before any testing.
        /// </summary>
        internal static bool CanConvertSegment(Redline pRedline, DocumentView pView, AnnotationPolyBase pAnn, PointF pPoint)
        {
            if (pAnn.Locked || pAnn.ReadOnly)
                return false;

            if (!pAnn.Doc.DocSecurityFlags.CanComment)
                return false;

            PDFDocumentTab pTab = pView.DocumentTab as PDFDocumentTab;

            if (pTab == null)
                return false;

            // The combined zoom is passed to the hit test along with the value 10.
            float pScale = pTab.PageView.Scale * Redline.BaseScaleX;

            PointF pPointPdf = pView.ScreenToPDF(pPoint);
            float dist = 0;     // distance squared

            // The click is taken back through the matrix because Points are stored without it.
            PointF pPdfPoint = pAnn.BackThroughTheAAMatrix(pPointPdf);

            int cnt = pAnn.Points.Count;
            for (int i = 1; i < cnt; i++)
            {
                PolyPointItem pt1 = pAnn.Points[i - 1];
                PolyPointItem pt2 = pAnn.Points[i];
                if (!PDFUtil.CompareFloat(pt1.Point.X, pt2.Point.X))
                {
                    if (!PDFUtil.CompareFloat(pt1.Point.Y, pt2.Point.Y))
                    {
                        if (GraphicUtil.TryFindNearestPointOnBezier(pt1.Point, pt1.ControlPointNext, pt2.ControlPointPrev, pt2.Point, pPdfPoint, 10, pScale, out dist))
                        {
                            return true;
                        }
                    }
                }
            }

            //Closed polygons need one more round
            if (pAnn.IsClosed)
            {
                // Closing edge from last point to first
                PolyPointItem pt1 = pAnn.Points[cnt - 1];
                PolyPointItem pt2 = pAnn.Points[0];
                if (!PDFUtil.CompareFloat(pt1.Point.X, pt2.Point.X))
                {
                    if (!PDFUtil.CompareFloat(pt1.Point.Y, pt2.Point.Y))
                    {
                        if (GraphicUtil.TryFindNearestPointOnBezier(pt1.Point, pt1.ControlPointNext, pt2.ControlPointPrev, pt2.Point, pPdfPoint, 10, pScale, out dist))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Hit test for inserting a vertex. Angle and count measures, locked or read-only
        /// annotations and documents that forbid comments fail. With pValidateIfIsPartOfWorkingAnns
        /// the Shift membership check must also pass. The segment test runs only when one of the
        /// two flags is set, the current mode is AddControlPoint or the Add command is active.
        /// Unlike CanConvertSegment, it includes horizontal and vertical segments.
        /// </summary>
        internal static bool CanAddControlPoint(Redline pRedline, DocumentView pView, AnnotationPolyBase pAnn, PointF pPoint, bool pValidateIfIsPartOfWorkingAnns, bool pIsNearCurrentPoly)
        {
            if (pAnn as AnnotationMeasureAngle != null || pAnn as AnnotationMeasureCount != null)
            {
                return false;
            }

            if (pAnn.Locked || pAnn.ReadOnly)
                return false;

            if (!pAnn.Doc.DocSecurityFlags.CanComment)
                return false;

            if (pValidateIfIsPartOfWorkingAnns)
            {
                if (!ValidateForShiftMemberships(pView, pAnn))
                {
                    return false;
                }
            }

            if (pValidateIfIsPartOfWorkingAnns || pIsNearCurrentPoly ||
                pRedline.CurrentInteractionMode == InteractionModeEnu.AddControlPoint ||
                (pRedline.InteractionControl.IsEditControlPoint &&
                pRedline.InteractionControl.EditControlPointType == EditControlPoint.EditControlPointEnu.Add))
            {
                PDFDocumentTab pTab = pView.DocumentTab as PDFDocumentTab;

                if (pTab == null)
                    return false;

                float pScale = pTab.PageView.Scale * Redline.BaseScaleX;

                PointF pPointPdf = pView.ScreenToPDF(pPoint);
                float dist;   // distance squared

                PointF pPdfPoint = pAnn.BackThroughTheAAMatrix(pPointPdf);

                int cnt = pAnn.Points.Count;
                for (int i = 1; i < cnt; i++)
                {
                    PolyPointItem pt1 = pAnn.Points[i - 1];
                    PolyPointItem pt2 = pAnn.Points[i];
                    if (GraphicUtil.TryFindNearestPointOnBezier(pt1.Point, pt1.ControlPointNext, pt2.ControlPointPrev, pt2.Point, pPdfPoint, 10, pScale, out dist))
                    {
                        return true;
                    }
                }

                //Closed polygons need one more round
                if (pAnn.IsClosed)
                {
                    // Closing edge from last point to first
                    PolyPointItem pt1 = pAnn.Points[cnt - 1];
                    PolyPointItem pt2 = pAnn.Points[0];
                    if (GraphicUtil.TryFindNearestPointOnBezier(pt1.Point, pt1.ControlPointNext, pt2.ControlPointPrev, pt2.Point, pPdfPoint, 10, pScale, out dist))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether a control point can be removed. It applies the same exclusions as
        /// CanAddControlPoint, then, given one of the flags, the SubtractControlPoint mode or the
        /// Subtract command, returns true only for anchor-type balls, which can include handle
        /// bars. Hit position plays no part here.
        /// </summary>
        internal static bool CanRemoveControlPoint(Redline pRedline, DocumentView pView, ControlPoint pControlPoint,
            bool pValidateIfIsPartOfWorkingAnns, bool pIsNearCurrentPoly)
        {
            Annotation pAnn = pControlPoint.Annotation;
            if (pAnn as AnnotationMeasureAngle != null || pAnn as AnnotationMeasureCount != null)
            {
                return false;
            }

            if (pAnn.Locked || pAnn.ReadOnly)
                return false;

            if (!pAnn.Doc.DocSecurityFlags.CanComment)
                return false;

            if (pValidateIfIsPartOfWorkingAnns)
            {
                if (!ValidateForShiftMemberships(pView, pAnn as AnnotationPolyBase))
                {
                    return false;
                }
            }

            if (pValidateIfIsPartOfWorkingAnns || pIsNearCurrentPoly ||
                pRedline.CurrentInteractionMode == InteractionModeEnu.SubtractControlPoint ||
                (pRedline.InteractionControl.IsEditControlPoint &&
                pRedline.InteractionControl.EditControlPointType == EditControlPoint.EditControlPointEnu.Subtract))
            {
                if (pControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works like CanRemoveControlPoint for the Convert command, but without the membership
        /// check. When pIsNearCurrentPoly is set, handle bars are refused, so only vertices
        /// convert.
        /// </summary>
        internal static bool CanConvertControlPoint(Redline pRedline, ControlPoint pControlPoint,
            bool pValidateIfIsPartOfWorkingAnns, bool pIsNearCurrentPoly)
        {
            Annotation pAnn = pControlPoint.Annotation;
            if (pAnn as AnnotationMeasureAngle != null || pAnn as AnnotationMeasureCount != null)
            {
                return false;
            }

            if (pAnn.Locked || pAnn.ReadOnly)
                return false;

            if (!pAnn.Doc.DocSecurityFlags.CanComment)
                return false;

            if (pValidateIfIsPartOfWorkingAnns || pIsNearCurrentPoly || pRedline.CurrentInteractionMode == InteractionModeEnu.ConvertControlPoint ||
                (pRedline.InteractionControl.IsEditControlPoint && pRedline.InteractionControl.EditControlPointType == EditControlPoint.EditControlPointEnu.Convert))
            {
                if (pControlPoint.BallType == ControlPoint.TypeEnum.Anchor)
                {
                    if (pIsNearCurrentPoly && pControlPoint is ControlPointHandleBar)
                        return false;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Curves the first segment in point order that the click hits; on closed shapes the
        /// closing segment is tried last. The four-argument ProcessPoint does the hit test on the
        /// working copy and commits to the annotation itself. Returns false when nothing is hit or
        /// the annotation may not be edited.
        /// </summary>
        internal bool ConvertSegment(AnnotationPolyBase pAnn, PointF pPoint)
        {
            PointF pPointPdf = ActiveDocumentView.ScreenToPDF(pPoint);

            if (pAnn.Locked || pAnn.ReadOnly)
                return false;

            if (!pAnn.Doc.DocSecurityFlags.CanComment)
                return false;

            InitData(pAnn);
            int iCount = m_oPoints.Count;
            for (int i = 1; i < iCount; i++)
            {
                // Segment i-1 to i is passed with pIndex1 as its start and pIndex2 as its end.
                if (ProcessPoint(pAnn, i - 1, i, pPointPdf))
                {
                    return true;
                }
            }

            if (pAnn.IsClosed && ProcessPoint(pAnn, iCount - 1, 0, pPointPdf))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inserts a vertex on the first segment in point order that the click hits; on closed
        /// shapes the closing segment is tried last. InsertPoint edits the annotation directly, and
        /// the working copy only supplies segment geometry for the hit test.
        /// </summary>
        internal bool AddControlPoint(AnnotationPolyBase pAnn, PointF pPoint)
        {
            PointF pPointPdf = ActiveDocumentView.ScreenToPDF(pPoint);

            if (pAnn.Locked || pAnn.ReadOnly)
                return false;

            if (!pAnn.Doc.DocSecurityFlags.CanComment)
                return false;

            InitData(pAnn);
            int iCount = m_oPoints.Count;
            for (int i = 1; i < iCount; i++)
            {
                if (InsertPoint(pAnn, i - 1, i, pPointPdf))
                {
                    return true;
                }
            }

            if (pAnn.IsClosed && InsertPoint(pAnn, iCount - 1, 0, pPointPdf))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns one segment into a curve by giving its start a Next handle and its end a Prev
        /// handle. Segments whose ends share an X or a Y value are refused. The hit test uses
        /// working-copy points and the click in PDF space. The handles are built from the endpoints
        /// in stored space, each moved KAPPA times the horizontal or vertical span along one axis,
        /// with the axis chosen by direction and by bClockWise.
        /// </summary>
        private bool ProcessPoint(AnnotationPolyBase pAnn, int pIndex1, int pIndex2, PointF pPoint)
        {
            PDFDocumentTab pTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
            if (pTab == null)
                return false;

            float pScale = pTab.PageView.Scale * Redline.BaseScaleX;

            PolyPointItem pt1 = m_oPoints[pIndex1];
            PolyPointItem pt2 = m_oPoints[pIndex2];

            PointF pBackPt1 = pAnn.BackThroughTheAAMatrix(pt1.Point);
            PointF pBackPt2 = pAnn.BackThroughTheAAMatrix(pt2.Point);

            if (PDFUtil.CompareFloat(pBackPt1.X, pBackPt2.X) || PDFUtil.CompareFloat(pBackPt1.Y, pBackPt2.Y))
            {
                return false;
            }

            InitData(pAnn);
            float dist;   // distance squared
            if (GraphicUtil.TryFindNearestPointOnBezier(pt1.Point, pt1.ControlPointNext, pt2.ControlPointPrev, pt2.Point, pPoint, 10, pScale, out dist))
            {
                // add control points to endpoints
                float pDx = Math.Abs(pBackPt2.X - pBackPt1.X) * GraphicUtil.KAPPA;
                float pDy = Math.Abs(pBackPt2.Y - pBackPt1.Y) * GraphicUtil.KAPPA;

                // bClockWise is true when IsPolygonClockWise reports false for the working copy.
                // It decides which endpoint's handle leaves horizontally and which vertically.
                bool bClockWise = !GraphicUtil.IsPolygonClockWise(m_oPoints);

                // Example from (0,0) to (100,50): with bClockWise set, Next becomes (100*KAPPA, 0)
                // and Prev (100, 50-50*KAPPA); with it cleared, Next becomes (0, 50*KAPPA) and
                // Prev (100-100*KAPPA, 50).
                if (pBackPt1.X < pBackPt2.X)
                {
                    if (pBackPt1.Y < pBackPt2.Y)
                    {
                        if (bClockWise)
                        {
                            m_oPoints[pIndex1].ControlPointNext =
                                new PointF(pBackPt1.X + pDx, pBackPt1.Y);

                            m_oPoints[pIndex2].ControlPointPrev =
                                new PointF(pBackPt2.X, pBackPt2.Y - pDy);
                        }
                        else
                        {
                            m_oPoints[pIndex1].ControlPointNext =
                                new PointF(pBackPt1.X, pBackPt1.Y + pDy);

                            m_oPoints[pIndex2].ControlPointPrev =
                                new PointF(pBackPt2.X - pDx, pBackPt2.Y);
                        }
                    }
                    else
                    {
                        if (bClockWise)
                        {
                            m_oPoints[pIndex1].ControlPointNext =
                                new PointF(pBackPt1.X, pBackPt1.Y - pDy);

                            m_oPoints[pIndex2].ControlPointPrev =
                                new PointF(pBackPt2.X - pDx, pBackPt2.Y);
                        }
                        else
                        {
                            m_oPoints[pIndex1].ControlPointNext =
                                new PointF(pBackPt1.X + pDx, pBackPt1.Y);

                            m_oPoints[pIndex2].ControlPointPrev =
                                new PointF(pBackPt2.X, pBackPt2.Y + pDy);
                        }                        
                    }
                }
                else
                {
                    if (pBackPt1.Y < pBackPt2.Y)
                    {
                        if (bClockWise)
                        {
                            m_oPoints[pIndex1].ControlPointNext =
                                new PointF(pBackPt1.X, pBackPt1.Y + pDy);

                            m_oPoints[pIndex2].ControlPointPrev =
                                new PointF(pBackPt2.X + pDx, pBackPt2.Y);
                        }
                        else
                        {
                            m_oPoints[pIndex1].ControlPointNext =
                                new PointF(pBackPt1.X - pDx, pBackPt1.Y);

                            m_oPoints[pIndex2].ControlPointPrev =
                                new PointF(pBackPt2.X, pBackPt2.Y - pDy);
                        }
                    }
                    else
                    {
                        if (bClockWise)
                        {
                            m_oPoints[pIndex1].ControlPointNext =
                                new PointF(pBackPt1.X - pDx, pBackPt1.Y);

                            m_oPoints[pIndex2].ControlPointPrev =
                                new PointF(pBackPt2.X, pBackPt2.Y + pDy);
                        }
                        else
                        {
                            m_oPoints[pIndex1].ControlPointNext =
                                new PointF(pBackPt1.X, pBackPt1.Y - pDy);

                            m_oPoints[pIndex2].ControlPointPrev =
                                new PointF(pBackPt2.X + pDx, pBackPt2.Y);
                        }
                    }
                }

                // The handles are copied into the annotation only after ValidatePoints accepts the
                // copy; the copy keeps them either way.
                if (ValidatePoints(pAnn))
                {
                    pAnn.Edit();
                    pAnn.Points[pIndex1].ControlPointNext = m_oPoints[pIndex1].ControlPointNext;
                    pAnn.Points[pIndex2].ControlPointPrev = m_oPoints[pIndex2].ControlPointPrev;
                    pAnn.SetFirstControlPointAsAnchor();
                    pAnn.ReformatMeasure();
                    pAnn.Rebuild();

                    m_oRedline.UpdateCommandState();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Splits the hit segment at the hit position and inserts a new vertex there. The dist
        /// value from the hit test is passed to SplitBezier as where to split, and leftBezier[3]
        /// becomes the new vertex. Every coordinate is taken back through the matrix before it is
        /// stored.
        /// </summary>
        private bool InsertPoint(AnnotationPolyBase pAnn, int pIndex1, int pIndex2, PointF pPoint)
        {
            PDFDocumentTab pTab = ActiveDocumentView.DocumentTab as PDFDocumentTab;
            if (pTab == null)
                return false;

            float pScale = pTab.PageView.Scale * Redline.BaseScaleX;

            PolyPointItem pt1 = m_oPoints[pIndex1];
            PolyPointItem pt2 = m_oPoints[pIndex2];

            float dist;   // distance squared
            if (GraphicUtil.TryFindNearestPointOnBezier(pt1.Point, pt1.ControlPointNext, pt2.ControlPointPrev, pt2.Point, pPoint, 10, pScale, out dist))
            {
                // If either end already has a facing handle, the outer handles are replaced by the
                // outer handles of the two split curves, and the new vertex gets the inner ones.
                // On a straight segment the new vertex gets no handles.
                bool bToken = pt1.HasControlPointNext || pt2.HasControlPointPrev;

                PointF[] leftBezier;
                PointF[] rightBezier;

                GraphicUtil.SplitBezier(pt1.Point, pt1.ControlPointNext, pt2.ControlPointPrev,
                    pt2.Point, dist, out leftBezier, out rightBezier);

                pAnn.Edit();
                if (bToken)
                {
                    pAnn.Points[pIndex1].ControlPointNext = pAnn.BackThroughTheAAMatrix(leftBezier[1]);
                    pAnn.Points[pIndex2].ControlPointPrev = pAnn.BackThroughTheAAMatrix(rightBezier[2]);
                }

                PolyPointItem pNew = new PolyPointItem(pAnn.BackThroughTheAAMatrix(leftBezier[3]));
                if (bToken)
                {
                    pNew.ControlPointPrev = pAnn.BackThroughTheAAMatrix(leftBezier[2]);
                    pNew.ControlPointNext = pAnn.BackThroughTheAAMatrix(rightBezier[1]);
                }

                // For an inner segment the new point goes in at pIndex2; splitting segment 2 to 3
                // of 5 points puts it at index 3. For the closing segment pIndex2 is 0, so the
                // point is appended after the last one.
                if (pIndex2 > pIndex1)
                {
                    pAnn.Points.Insert(pIndex2, pNew);
                }
                else
                {
                    pAnn.Points.Add(pNew);
                }

                // The working copy is left untouched; its count now differs from the annotation's,
                // so the next InitData rebuilds it.
                pAnn.SetFirstControlPointAsAnchor();
                pAnn.ReformatMeasure();
                pAnn.Rebuild();

                m_oRedline.UpdateCommandState();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes a vertex, or for a handle bar flattens that handle onto its vertex. The change
        /// is made on the working copy first and checked with ValidatePoints, and only if accepted
        /// is the same change made on the annotation. Any anchor-type ball returns true even when
        /// validation refuses the edit; other ball types return false.
        /// </summary>
        internal bool RemoveControlPoint(AnnotationPolyBase pAnn, ControlPoint pControlPoint)
        {
            if (pAnn.Locked || pAnn.ReadOnly)
                return false;

            if (!pAnn.Doc.DocSecurityFlags.CanComment)
                return false;

            InitData(pAnn);

            switch(pControlPoint.BallType)
            {
                case ControlPoint.TypeEnum.Anchor:
                {
                    if (pControlPoint is ControlPointHandleBar)
                    {
                        ControlPointHandleBar pControlH = pControlPoint as ControlPointHandleBar;

                        // A handle bar is not itself in ControlPoints, so its vertex is found
                        // through Reference.
                        int iIndex = pAnn.ControlPoints.IndexOf(pControlH.Reference);
                        if (iIndex >= 0)
                        {
                            PolyPointItem pControlPointItem = m_oPoints[iIndex];

                            switch (pControlH.Direction)
                            {
                                case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                                    pControlPointItem.ControlPointPrev = pControlPointItem.Point;
                                    break;
                                case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                                    pControlPointItem.ControlPointNext = pControlPointItem.Point;
                                    break;
                            }

                            if (ValidatePoints(pAnn))
                            {
                                pAnn.Edit();
                                PolyPointItem pAnnPoint = pAnn.Points[iIndex];
                                switch (pControlH.Direction)
                                {
                                    case ControlPointHandleBar.HandlerBarDirectionEnu.Prev:
                                        pAnnPoint.ControlPointPrev = pAnnPoint.Point;
                                        break;
                                    case ControlPointHandleBar.HandlerBarDirectionEnu.Next:
                                        pAnnPoint.ControlPointNext = pAnnPoint.Point;
                                        break;
                                }

                                pAnn.SetFirstControlPointAsAnchor();
                                pAnn.ReformatMeasure();
                                pAnn.Rebuild();
                            }
                        }
                    }
                    else
                    {
                        // remove the point.
                        int iIndex = pAnn.ControlPoints.IndexOf(pControlPoint);

                        if (iIndex >= 0)
                        {
                            // The copy loses the point even if validation then fails; its shorter
                            // count makes the next InitData reload it. For example, removing a
                            // vertex from a closed 3-point straight polygon is refused, while
                            // doing so on an open 3-point polyline is accepted.
                            m_oPoints.RemoveAt(iIndex);
                            if (ValidatePoints(pAnn))
                            {
                                pAnn.Edit();
                                pAnn.Points.RemoveAt(iIndex);
                                pAnn.SetFirstControlPointAsAnchor();
                                pAnn.ReformatMeasure();
                                pAnn.Rebuild();
                            }
                        }
                    }

                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Toggles a vertex between curve and corner. If the vertex has any handle, both are
        /// collapsed onto it; otherwise GetTangentLineFromCorner builds handles from the point
        /// list, the index, whether the shape is closed and the value 36. The toggle runs on the
        /// working copy for validation, then again on the stored points, each computed from its own
        /// coordinates. Returns true only when the annotation changed.
        /// </summary>
        internal bool ConvertControlPoint(AnnotationPolyBase pAnn, ControlPoint pControlPoint)
        {
            if (pAnn.Locked || pAnn.ReadOnly)
                return false;

            if (!pAnn.Doc.DocSecurityFlags.CanComment)
                return false;

            InitData(pAnn);

            int iIndex = pAnn.ControlPoints.IndexOf(pControlPoint);
            if (iIndex >= 0)
            {
                PolyPointItem pControlPointItem = m_oPoints[iIndex];

                if (pControlPointItem.HasControlPointPrev || pControlPointItem.HasControlPointNext)
                {
                    pControlPointItem.ControlPointPrev = pControlPointItem.Point;
                    pControlPointItem.ControlPointNext = pControlPointItem.Point;
                }
                else
                {
                    PointF pPrev;
                    PointF pNext;
                    GraphicUtil.GetTangentLineFromCorner(m_oPoints, iIndex, pAnn.IsClosed, 36, out pPrev, out pNext);

                    pControlPointItem.ControlPointPrev = pPrev;
                    pControlPointItem.ControlPointNext = pNext;
                }

                if (ValidatePoints(pAnn))
                {
                    PolyPointItem pCurrAnnPoint = pAnn.Points[iIndex];

                    pAnn.Edit();
                    // The stored point is checked separately, so the toggle direction on the
                    // annotation follows its own handles.
                    if (pCurrAnnPoint.HasControlPointNext || pCurrAnnPoint.HasControlPointPrev)
                    {
                        pCurrAnnPoint.ControlPointPrev = pCurrAnnPoint.Point;
                        pCurrAnnPoint.ControlPointNext = pCurrAnnPoint.Point;
                    }
                    else
                    {
                        PointF pPrev;
                        PointF pNext;
                        GraphicUtil.GetTangentLineFromCorner(pAnn.Points, iIndex, pAnn.IsClosed, 36, out pPrev, out pNext);

                        pCurrAnnPoint.ControlPointPrev = pPrev;
                        pCurrAnnPoint.ControlPointNext = pNext;
                    }
                    pAnn.SetFirstControlPointAsAnchor();
                    pAnn.ReformatMeasure();
                    pAnn.Rebuild();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the measure dock tab on first use and caches it. A null lookup leaves the field
        /// null, so the search repeats on the next access.
        /// </summary>
        protected DockTabMeasure2 MeasureTab
        {
            get
            {
                if (m_oDockTabMeasure == null)
                {
                    m_oDockTabMeasure = (DockTabMeasure2)m_oRedline.DockContainer.FindDockTab(typeof(DockTabMeasure2));
                }

                return m_oDockTabMeasure;
            }
        }
        #endregion
    }
}
