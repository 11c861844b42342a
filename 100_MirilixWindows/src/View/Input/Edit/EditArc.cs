using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Support.Annotations;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Util;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Edit
{
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// This class provides the editing functionality for
    /// an Arc annotation.
    /// </summary>
    public class EditArc : EditMarkup
    {
        #region Private Members

        //Rectangle for translating the Arc during an edit.
        private BBRectangleF m_oRect;

        #endregion // Private Members

        #region Constructor

        public EditArc(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Must be started to be empty
            m_oRect = BBRectangleF.Empty;
        }

        #endregion // Constructor

        #region Overrides

        /// <summary>
        /// Arc editing is refused when no security flags are available and otherwise follows the
        /// document's comment permission.
        /// </summary>
        public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
            {
                return false;
            }
            return pDocSecurityFlags.CanComment;
        }

        /// <summary>
        /// This function clears any variables in use while editing,
        /// allowing them to be reused on another edit operation.
        /// </summary>
        public override void Reset()
        {
            // We have to empty this one, important that it be done before calling base
            m_oRect = BBRectangleF.Empty;
            // Cleared before base.Reset so that nothing the base does while resetting can paint a
            // stale preview rectangle.
            base.Reset();
        }

        /// <summary>
        /// GetShiftPoint
        /// 
        /// The snap angle last used by the points
        /// </summary>
        /// <returns></returns>
        public override BBPointF GetShiftPoint(BBPointF pPoint, BBPointF pStartPoint, out DradeZa.Measurement.Vector.PDFVectorDataSnapAngle pSnapAngle)
        {

            // Degree45 is returned unchanged when there is no active annotation; every other path
            // overwrites it with Degree45 or DegreeMinus45.
            pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree45;

            // Only the first active annotation sets the rotation used for snapping, so at least
            // one entry must be present.
            Annotation oAnnotation = m_oActiveAnnotations[0];

            if (oAnnotation == null)
            {
                return pPoint;
            }

            // Ok, we want to take the point and basically 
            // "back through" the annotations rotation
            // so we can figure out the snaps
            // in what would be "annotation space"

            pPoint = oAnnotation.BackThroughTheAAMatrix(pPoint);
            // Both points go into annotation space so the diagonal lines up with the arc's own
            // axes, not with the page.
            pStartPoint = oAnnotation.BackThroughTheAAMatrix(pStartPoint);

            // Ok, now we want to do some "45" degree snap 
            // stuff
            float fX = pPoint.X - pStartPoint.X;
            // The drag vector is measured from the fixed opposite point, not from the point where
            // the drag began.
            float fY = pPoint.Y - pStartPoint.Y;

            //Shifts X and Y so that they equal one another. This line creates a 45 degree angle
            //effect.

            float fMin = Math.Min(Math.Abs(fX), Math.Abs(fY));

            // Force the points to match either 
            //exactly in Y or exactly in X
            // We want the abs value, but the direction
            if (fX < 0)
            {
                // Each axis keeps its sign but takes the shorter length, so the result lies on a
                // diagonal. For example, (-30, 10) becomes (-10, 10).
                fX = -fMin;

                // X is more negative
                if (fY < 0)
                {
                    // and Y is more negative
                    fY = -fMin;
                    // Equal signs on X and Y report Degree45 and opposite signs report DegreeMinus45, so
                    // the angle shows which diagonal was taken, not its direction.
                    pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree45;
                }
                else
                {
                    // and Y is more positive
                    fY = fMin;
                    pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.DegreeMinus45;
                }
            }
            else
            {
                // More positive X
                fX = fMin;

                if (fY < 0)
                {
                    // and Y is more negative
                    fY = -fMin;
                    pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.DegreeMinus45;
                }
                else
                {
                    // and Y is more positive
                    fY = fMin;
                    pSnapAngle = DradeZa.Measurement.Vector.PDFVectorDataSnapAngle.Degree45;
                }
            }

            // All points are annotation space at this point

            BBPointF oSnapPoint = new BBPointF(pStartPoint.X + fX, pStartPoint.Y + fY);

            // now "through" the annotations rotation, back into 
            // document space.

            return oAnnotation.ThroughTheAAMatrix(oSnapPoint);
        }

        /// <summary>
        /// This method handles editing logic when the class is
        /// editing a ControlPoint of an annotation from ConrolPointManager.
        /// This is called in MouseMoveLeft and AddedControlPoint.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pControlPoint"></param>
        public override void MouseMoveControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            // Save the screen point for drawing later on in OnPaint
            m_oCachedScreenPoint = pScreenPoint;

            // The handle position is only cached here; the start and end angle handles compute the
            // new angle later, in PaintControlPoint.
            DocumentCanvas pActiveDocumentCanvas = ActiveDocumentCanvas;

            AnnotationArc pAnnArc = pControlPoint.Annotation as AnnotationArc;

            // Angle handles do not resize the arc. They only repaint its bounds, widened by 8
            // units, so the preview sweep drawn by PaintControlPoint is refreshed.
            if (pControlPoint == pAnnArc.ControlPointStart || pControlPoint == pAnnArc.ControlPointEnd)
            {
                BBRectangleF rect = pAnnArc.Rect;
                rect.Inflate(8, 8);
                rect = pActiveDocumentCanvas.PDFToScreen(rect);

                pActiveDocumentCanvas.Invalidate(
                    System.Drawing.Rectangle.Round(rect.ToGDI()));

                return;
            }

            // The old preview area is captured before m_oRect changes, so the union of old and new
            // areas clears the previous outline.
            Region pRegion = new Region(CreateInvalidRect().ToGDI());

            AnnotationCircle pAnnCircle = pControlPoint.Annotation as AnnotationCircle;

            BBPointF pPointF;
            // Shift does not snap radius handles to 45 degrees; they fall through to ordinary
            // snapping.
            if (SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Radius)
            {
                pPointF = pActiveDocumentCanvas.ScreenToPDF(pScreenPoint);

                //Want to snap to only snap 45 degree intervals. Uses the control points opposite to it to create correct
                //angle
                BBPointF oPt = pControlPoint.Annotation.GetOppositeControlPoint(pControlPoint).PointF;

                //get the new snap point
                DradeZa.Measurement.Vector.PDFVectorDataSnapAngle oOutedSnap;
                BBPointF oSnapPt = GetShiftPoint(pPointF, oPt, out oOutedSnap);

                // The snap angle from GetShiftPoint is passed on, so grid or content snapping
                // stays on the chosen diagonal.
                pPointF = UnitsManager.GetSnapPointPDF(pActiveDocumentCanvas, oSnapPt, oOutedSnap, true, true, true);
            }
            else
            {
                pPointF = UnitsManager.GetSnapPointPDF(pActiveDocumentCanvas, pActiveDocumentCanvas.ScreenToPDF(pScreenPoint), true, true, true);
            }

            // m_oRect is kept in screen space, and CreateInvalidRect converts it back to PDF space
            // before rotating it.
            m_oRect = pActiveDocumentCanvas.PDFToScreen(
                pAnnCircle.CalculateNewRectangle(pControlPoint, pPointF));
            pRegion.Union(CreateInvalidRect().ToGDI());
            pActiveDocumentCanvas.Invalidate(pRegion);
            pRegion.Dispose();
        }

        /// <summary>
        /// Creates a rectangle to invalidate the area of the annotation being edited.
        /// </summary>
        /// <returns>The rectangle to invalidate, in screen space</returns>
        private BBRectangleF CreateInvalidRect()
        {
            // If no control point is being dragged, an empty rectangle is returned and no preview
            // is invalidated.
            if (m_oControlPoint == null)
            {
                return BBRectangleF.Empty;
            }

            DocumentCanvas pView = ActiveDocumentCanvas;

            BBRectangleF convertRect = pView.ScreenToPDF(m_oRect);
            // The bounding box of the rotated rectangle is used, so a rotated arc's preview is
            // fully covered.
            BBRectangleF invalidRect =
                m_oControlPoint.Annotation.ThroughTheAAMatrixBounding(convertRect);

            invalidRect = pView.PDFToScreen(invalidRect);
            // The 2-pixel margin keeps the preview outline's antialiased edge from being left
            // behind on the screen.
            invalidRect.Inflate(2, 2);

            return invalidRect;
        }

        /// <summary>
        /// This method sets the properties of the edited annotation once the
        /// mouse button is released.  Called in MouseUp.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pControlPoint"></param>
        public override void MouseUpControlPoint(ControlPoint pControlPoint, BBPointF pScreenPoint)
        {
            DocumentCanvas pView = ActiveDocumentCanvas;

            DocumentContext pDocumentContext = pView.DocumentContext;

            if (pDocumentContext == null)
            {
                return;
            }

            AnnotationArc pArc = pControlPoint.Annotation as AnnotationArc;

            if (pControlPoint == pArc.ControlPointStart || pControlPoint == pArc.ControlPointEnd)
            {
                // The cursor is moved back into annotation space so the angle is measured against
                // the arc's own axes.
                BBPointF pPointF = pArc.BackThroughTheAAMatrix(pView.ScreenToPDF(pScreenPoint));

                BBRectangleF oRect = pArc.RectangleF;
                // The rectangle is shrunk by half the border width so that angles are measured on
                // the stroke's centerline.
                oRect.Inflate(
                    -(pArc.BorderWidth / 2f),
                    -(pArc.BorderWidth / 2f));

                // The 0-degree reference is the midpoint of the right edge, so angles are measured
                // around the center from that point.
                BBPointF oPtEdge = new BBPointF(oRect.Right, oRect.Y
                    + oRect.Height / 2f);
                BBPointF oCenter = oRect.FindCenter();
                float f = oPtEdge.LineLength(oCenter);
                // The ray from the center toward the cursor is cut to the horizontal radius, so
                // the cursor's distance does not change the angle.
                BBPointF oLineEnd = oCenter.GetLineIndent(pPointF, (-f));
                float fAngle = DradeZa.Util.GraphicUtil.AngleCircle(oPtEdge, oCenter, oLineEnd);

                if (SHIFTDown)
                {
                    // Shift rounds to the nearest 15 degrees, so 52 becomes 45 and 53 becomes 60.
                    // The cast truncates toward zero, so this holds only for angles that are not
                    // negative.
                    fAngle = (int)(fAngle / 15 + 0.5f) * 15;
                }

                // A new angle that equals either existing angle is ignored, so the arc never
                // collapses to zero sweep and no empty edit is recorded.
                if (BBMath.Equals(fAngle, pArc.Angle1) || BBMath.Equals(fAngle, pArc.Angle2))
                {
                    return;
                }

                // Edit is called before the angle setters and Rebuild after them, so the change is
                // wrapped as one edit and the appearance matches the new angles.
                pArc.Edit();
                if (pControlPoint == pArc.ControlPointStart)
                {
                    pArc.Angle1 = fAngle;
                }
                else
                {
                    pArc.Angle2 = fAngle;
                }

                pArc.Rebuild();
            }
            else
            {
                ControlPoint pOppositeControlPoint = pArc.GetOppositeControlPoint(pControlPoint);

                BBPointF pPointF;
                if (SHIFTDown && pControlPoint.BallType != ControlPoint.TypeEnum.Radius)
                {
                    pPointF = pView.ScreenToPDF(pScreenPoint);

                    //Want to snap to only snap 45 degree intervals. Uses the control points opposite to it to create correct
                    //angle
                    BBPointF oPt = pOppositeControlPoint.PointF;

                    //get the new snap point
                    DradeZa.Measurement.Vector.PDFVectorDataSnapAngle oOutedSnap;
                    BBPointF oSnapPt = GetShiftPoint(pPointF, oPt, out oOutedSnap);

                    // Unlike the drag preview, the last snap flag here is false.
                    pPointF = UnitsManager.GetSnapPointPDF(pView, oSnapPt, oOutedSnap, true, true, false);
                }
                else
                {
                    pPointF = UnitsManager.GetSnapPointPDF(pView, pView.ScreenToPDF(pScreenPoint), true, true, false);
                }

                // A point that matches the opposite handle in width or height, measured in
                // annotation space, would give a degenerate rectangle, so the release is ignored.
                if (pArc.BackThroughTheAAMatrix(pPointF).CompareWidthOrHeight(
                    pArc.BackThroughTheAAMatrix(pOppositeControlPoint.PointF)))
                {
                    return;
                }

                pArc.MoveControlPoint(pControlPoint, pPointF);
            }

            // The cached state is cleared before the refresh so the next paint does not draw a
            // stale preview.
            m_oCachedScreenPoint = BBPointF.Empty;
            m_oRect = BBRectangleF.Empty;

            ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentContext.Document,
                GraphicsUtil.RefreshFlags.UI);
        }

        /// <summary>
        /// This method is called after an annotation has been edited.
        /// Draws the edited annotation.
        /// </summary>
        /// <param name="pDeviceContext"></param>
        public override void PaintControlPoint(PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, ControlPoint pControlPoint)
        {
            AnnotationArc annArc = pControlPoint.Annotation as AnnotationArc;

            DocumentCanvas pActiveView = ActiveDocumentCanvas;

            if (pControlPoint == annArc.ControlPointStart || pControlPoint == annArc.ControlPointEnd)
            {
                // The sweep preview is drawn only after a move has cached a cursor position.
                if (!m_oCachedScreenPoint.IsEmpty)
                {
                    DocumentContext pDocumentContext = pActiveView.DocumentContext;

                    BBPointF pPointF = annArc.BackThroughTheAAMatrix(pActiveView.ScreenToPDF(m_oCachedScreenPoint));

                    BBRectangleF oRect = annArc.RectangleF;
                    oRect.Inflate(
                        -(annArc.BorderWidth / 2f),
                        -(annArc.BorderWidth / 2f));

                    BBPointF oPtEdge = new BBPointF(oRect.Right, oRect.Y
                        + oRect.Height / 2f);

                    BBPointF oCenter = oRect.FindCenter();
                    float f = oPtEdge.LineLength(oCenter);
                    BBPointF oLineEnd = oCenter.GetLineIndent(pPointF, -f);
                    float fAngle = DradeZa.Util.GraphicUtil.AngleCircle(oPtEdge, oCenter, oLineEnd);

                    if (SHIFTDown)
                    {
                        // This must use the same rounding as MouseUpControlPoint, so the preview
                        // shows exactly the angle that will be committed.
                        fAngle = (int)(fAngle / 15 + 0.5f) * 15;
                    }

                    oRect = annArc.RectangleF;
                    oRect.Inflate(
                        -(annArc.BorderWidth / 2f),
                        -(annArc.BorderWidth / 2f));

                    // Only the dragged end uses the new angle; the other end keeps its committed
                    // value.
                    DradeZa.Util.ArcBuilder arcBuilder = new DradeZa.Util.ArcBuilder(oCenter,
                        oRect.Width / 2f, oRect.Height / 2f,
                        (pControlPoint == annArc.ControlPointStart) ? fAngle : annArc.Angle1,
                        (pControlPoint == annArc.ControlPointEnd) ? fAngle : annArc.Angle2);

                    BBPointF last = BBPointF.Empty;
                    arcBuilder.BuildPath(
                        new DradeZa.Util.ArcBuilder.MoveHandler(p1 =>
                        {
                            // The Bezier points are built in annotation space and pass through
                            // rotation and then screen mapping.
                            last = pActiveView.PDFToScreen(annArc.ThroughTheAAMatrix(p1));
                        }),
                        new DradeZa.Util.ArcBuilder.CurveHandler((p2, p3, p4) =>
                        {
                            BBPointF pPointFC1 = pActiveView.PDFToScreen(annArc.ThroughTheAAMatrix(p2));
                            BBPointF pPointFC2 = pActiveView.PDFToScreen(annArc.ThroughTheAAMatrix(p3));
                            BBPointF pPointFE = pActiveView.PDFToScreen(annArc.ThroughTheAAMatrix(p4));

                            pGraphics.DrawBezier(pGraphics.CreatePen(PDF.PDFGraphics.Rendering.PDFColors.DarkGray),
                                last.X, last.Y, pPointFC1.X, pPointFC1.Y, pPointFC2.X, pPointFC2.Y, pPointFE.X, pPointFE.Y);

                            last = pPointFE;
                        })
                    );

                    // Filled or hatched arcs are previewed as a pie, with lines from the center to
                    // both ends.
                    if (!Annotation.IsColorTransparent(annArc.InteriorColor) ||
                        annArc.HasHatchPattern)
                    {
                        // center
                        oCenter = pActiveView.PDFToScreen(annArc.ThroughTheAAMatrix(oCenter));

                        BBPointF oStart = pActiveView.PDFToScreen(annArc.ThroughTheAAMatrix(arcBuilder.Start));
                        BBPointF oEnd = pActiveView.PDFToScreen(annArc.ThroughTheAAMatrix(arcBuilder.End));

                        var linePen = pGraphics.CreatePen(PDF.PDFGraphics.Rendering.PDFColors.DarkGray);
                        pGraphics.DrawLine(linePen, oCenter, oStart);
                        pGraphics.DrawLine(linePen, oCenter, oEnd);
                    }
                }
            }
            else
            {
                UnitsManager.DrawSnapContentWidget(ActiveDocumentCanvas, pGraphics);

                if (!m_oRect.IsEmpty && m_oControlPoint != null)
                {
                    ControlPoint pControlPointTransform = annArc.GetOppositeControlPoint(m_oControlPoint);
                    // The graphics are rotated about the fixed opposite handle, which is why
                    // m_oRect can be drawn unrotated.
                    ActiveDocumentCanvas.SetupGraphicsForAnnotationRotation(
                        pGraphics, annArc, pControlPointTransform, 1, 1, false);

                    BBPointF pPointC = m_oRect.FindCenter();
                    float fXRadius = m_oRect.Width / 2;
                    float fYRadius = m_oRect.Height / 2;

                    pGraphics.TranslateTransform(pPointC.X, pPointC.Y);
                    // The Y axis is flipped about the rectangle's center, so the arc's angles,
                    // which run upward as in PDF space, draw correctly in screen space.
                    pGraphics.ScaleTransform(1, -1);
                    pGraphics.TranslateTransform(-pPointC.X, -pPointC.Y);

                    // The page rotation is subtracted from both angles because the canvas
                    // transform already applies it.
                    float fAlterAngle = -annArc.Page.Rotate;
                    DradeZa.Util.ArcBuilder arcBuilder = new DradeZa.Util.ArcBuilder(pPointC,
                        fXRadius, fYRadius,
                        annArc.Angle1 + fAlterAngle,
                        annArc.Angle2 + fAlterAngle);

                    BBPointF last = BBPointF.Empty;
                    arcBuilder.BuildPath(
                        p1 => { last = p1; },
                        (p2, p3, p4) =>
                        {
                            pGraphics.DrawBezier(pGraphics.CreatePen(PDF.PDFGraphics.Rendering.PDFColors.DarkGray),
                                last.X, last.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y);
                            last = p4;
                        }
                    );

                    if (!Annotation.IsColorTransparent(annArc.InteriorColor) ||
                        annArc.HasHatchPattern)
                    {
                        // center
                        pGraphics.DrawLine(pGraphics.CreatePen(PDF.PDFGraphics.Rendering.PDFColors.DarkGray), pPointC, arcBuilder.Start);
                        pGraphics.DrawLine(pGraphics.CreatePen(PDF.PDFGraphics.Rendering.PDFColors.DarkGray), pPointC, arcBuilder.End);
                    }
                }
            }
        }
        #endregion // Overrides
    }
}
