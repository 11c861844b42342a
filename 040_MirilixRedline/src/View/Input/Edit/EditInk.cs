/*
 * Resizes an ink annotation by dragging a control point while keeping the strokes in the
 * proportions of their starting bounds. While the pointer moves, the strokes returned by
 * CalculateNewInk are drawn as a black screen-space preview path; PaintControlPoint paints it and
 * padded invalidation repaints it. On release the preview is discarded, the same snapped and
 * constrained point is applied with MoveControlPoint, and the change is committed as an undoable
 * batch. ControlPointInit runs first so the stored bounds supply the aspect ratio for the
 * constraint.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DradeZa.Annotations;
using DradeZa.PDFDocumentHandler;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;

using Mirilix.Redline.View.DocumentTab.PDFTab;

namespace Mirilix.Redline.View.Input.Edit
{
    public class EditInk : EditRectangle
    {
        #region Globals

        /// <summary>
        /// Preview outline in screen coordinates. Each move disposes it and builds a new one,
        /// release disposes and clears it, and it is null when no drag is shown.
        /// </summary>
        private GraphicsPath
            m_oGP;

        /// <summary>
        /// Unbordered bounds captured when the drag starts. Its height divided by its width is the
        /// slope the drag is held to.
        /// </summary>
        private RectangleF
            m_oBoundRect;

        #endregion Globals
        public EditInk(
            Redline pRedline)
            : base(pRedline)
        {
            m_oGP = null;
        }

        protected override bool SupportSnapToContent
        {
            get
            {
                return false;
            }
        }

        // Always snap angular.
        //
        protected override PointF GetShiftPoint(
            PointF pPoint,
            PointF pStartPoint)
        {
            // We only support rect-box anchors.
            //
            Annotation oAI = m_oActiveAnnotations[0];
            // A zero width would make the ratio divide by zero, so the point is returned without
            // any constraint.
            if (oAI == null || m_oBoundRect.Width == 0)
            {
                return pPoint;
            }

            // The projection is done in the annotation's own space and mapped back at the end.
            pPoint = oAI.BackThroughTheAAMatrix(pPoint);
            pStartPoint = oAI.BackThroughTheAAMatrix(pStartPoint);

            float fRatio = m_oBoundRect.Height / m_oBoundRect.Width;
            float fDeltaX = pPoint.X - pStartPoint.X;
            float fDeltaY = pPoint.Y - pStartPoint.Y;

            // The slope keeps its sign when both offsets are positive, or when X is zero or
            // negative and Y is zero or negative. It is negated otherwise, so the line leans into
            // the quadrant the pointer is in.
            if (fDeltaX > 0)
            {
                if (fDeltaY <= 0)
                    fRatio = -fRatio;
            }
            else // fDeltaX <= 0
            {
                if (fDeltaY > 0)
                    fRatio = -fRatio;
            }
            float fRatioSq = fRatio * fRatio;

            // The following formula is the projection of the point onto the 
            // reflection of the anchors line.
            //
            fDeltaX = (fRatioSq*pStartPoint.X + pPoint.X - fRatio*pStartPoint.Y + fRatio*pPoint.Y) / (1 + fRatioSq);
            // Orthogonal projection onto the line through the start point with slope fRatio. For
            // example, bounds of 100 by 50 give 0.5; with start (0,0) and pointer (10,8), x = (0 +
            // 10 - 0 + 4) / 1.25 = 11.2 and y = (0 + 5 + 0 + 2) / 1.25 = 5.6, which lies on y =
            // 0.5x.
            fDeltaY = (-fRatio*pStartPoint.X + fRatio*pPoint.X + pStartPoint.Y + fRatioSq*pPoint.Y) / (1 + fRatioSq);

            return oAI.ThroughTheAAMatrix(new PointF(fDeltaX, fDeltaY));
        }

        #region Code

        public override void ControlPointInit()
        {
            // We have to store this size since we use unclipped strokes for computing how much we can
            // shrink an ink annot.
            //
            AnnotationInk oInk = m_oControlPoint.Annotation as AnnotationInk;
            if (oInk != null)
            {
                // If the control point belongs to something other than an ink annotation, the
                // rectangle from the previous drag is kept.
                m_oBoundRect = oInk.RectBoxNoBorder;
            }

        }

        public override void MouseMoveControlPoint(
            ControlPoint pControlPoint,
            PointF pScreenPoint)
        {
            m_oCachedScreenPoint = pScreenPoint;

            Region oRect = null;
            // The region starts from the previous outline, so the area it covered is repainted and
            // the old preview is erased.
            if (m_oGP != null)
            {
                oRect = new System.Drawing.Region(InkBoundsPadding(m_oGP.GetBounds()));
            }

            DocumentView oDV = ActiveDocumentView;

            AnnotationInk oAI = pControlPoint.Annotation as AnnotationInk;
            PointF pt = oDV.ScreenToPDF(pScreenPoint);

            // The opposite control point stays fixed and serves as the start point of the
            // constraint line.
            ControlPoint oCP = oAI.GetOppositeControlPoint(pControlPoint);

            // Snap
            //
            pt = m_oRedline.GetSnapManager().GetSnapPointPDF(oDV, pt);
            // The proportion constraint applies while Shift is up; holding Shift frees the drag.
            if (false == SHIFTDown)
                pt = GetShiftPoint(pt, oCP.PointF);

            List<PointF[]> oVL = oAI.CalculateNewInk(pControlPoint, pt);

            // Dispose the old outline
            //
            if (m_oGP != null)
            {
                m_oGP.Dispose();
                m_oGP = null;
            }

            m_oGP = new GraphicsPath();

            // Grab our new outline points.
            //
            foreach (PointF[] v in oVL)
            {
                for (int i = 0; i < v.Length - 1; i++)
                {
                    PointF oT = oDV.PDFToScreen(oAI.ThroughTheAAMatrix(v[i]));
                    PointF oF = oDV.PDFToScreen(oAI.ThroughTheAAMatrix(v[i + 1]));
                    m_oGP.AddLine(oT, oF);
                }
                // Starting a new figure after each stroke keeps consecutive strokes from being
                // joined by a line. A stroke with a single point adds no line.
                m_oGP.StartFigure();
            }

            if (oRect != null)
            {
                oRect.Union(InkBoundsPadding(m_oGP.GetBounds()));
            }
            else
            {
                oRect = new Region(InkBoundsPadding(m_oGP.GetBounds()));
            }

            // Invalidating the union of the old and new bounds repaints both areas; the region is
            // disposed right after.
            oDV.Invalidate(oRect);
            oRect.Dispose();
        }

        private RectangleF InkBoundsPadding(RectangleF rect)
        {
            // Grows the rectangle by one pixel on every side, so (10, 10, 20, 5) becomes (9, 9,
            // 22, 7) and the edges of the stroked lines are included.
            return new RectangleF(rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);
        }

        public override void MouseUpControlPoint(
            ControlPoint pControlPoint,
            PointF pScreenPoint)
        {
            DocumentView oDV = ActiveDocumentView;
            PDFDocumentTab oDocumentTab = oDV.DocumentTab as PDFDocumentTab;
            if (oDocumentTab == null)
                return;

            if (m_oGP != null)
            {
                m_oGP.Dispose();
                m_oGP = null;
            }

            AnnotationInk oAI = pControlPoint.Annotation as AnnotationInk;
            PointF pt = oDV.ScreenToPDF(pScreenPoint);

            // The release point goes through the same snap and constraint as the last move, so the
            // result matches the preview.
            pt = m_oRedline.GetSnapManager().GetSnapPointPDF(oDV, pt);
            ControlPoint oCP = oAI.GetOppositeControlPoint(pControlPoint);

            if (false == SHIFTDown)
                pt = GetShiftPoint(pt, oCP.PointF);

            float width, height;
            bool ptNotAligned = false;

            RectangleF wh = oAI.RectBoxNoBorder;
            width = wh.Width;
            height = oAI.RectBoxNoBorder.Height;

            // A stroke whose width or height is zero counts as not aligned when the dropped point
            // leaves its line by more than 0.1 in the other axis. Such a drop is always applied.
            if((PDFUtil.CompareFloat(width, 0) && !PDFUtil.CompareFloat(pt.Y, oCP.PointF.Y, 0.1f)) || 
                PDFUtil.CompareFloat(height, 0) && !PDFUtil.CompareFloat(pt.X, oCP.PointF.X, 0.1f)){

                ptNotAligned = true;
            }

            // Otherwise, when CompareWidthOrHeight reports true for the dropped point and the
            // fixed opposite point, the drop is ignored: nothing moves and nothing is committed.
            if (ptNotAligned == false && GraphicUtil.CompareWidthOrHeight(pt, oCP.PointF))
            {
                return;
            }

            oAI.MoveControlPoint(pControlPoint, pt);

            // Commit
            //
            m_oRedline.AnnotationBatchCommitUndoable(oDocumentTab.Document);
        }

        public override void PaintControlPoint(
            APDFGraphics pGraphics,
            ControlPoint pControlPoint)
        {
            // The path exists only between the first move and the release, so nothing is drawn at
            // other times.
            if (m_oGP != null)
                pGraphics.DrawPath(Pens.Black, m_oGP);

        }
        #endregion Code

    } // End of class declaration
} // End of namespace declaration
