/*
 * Measures the length of a polyline, or of a rectangle dragged out in one stroke, and can turn the
 * result into a perimeter annotation. Clicks and keys are handled by MeasureSegmentsInteraction,
 * which calls BeginFinishDrawing, then Reset when ResetState is true, then EndFinishDrawing once a
 * shape is complete. A left press that does not continue a line arms box mode. Releasing it far
 * enough away adds the corners of a closed rectangle and finishes at once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Redline.View.Input.Add;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace Mirilix.Redline.View.Input.Measure
{
    /// <summary>
    /// Interaction for drawing Perimeter tools
    /// </summary>
    internal class MeasurePerimeter : MeasureSegmentsInteraction, IAddAnnotation
    {
        /// <summary>
        /// True from a left press that starts a new shape until the next release; while set, moves
        /// update the perimeter from the box and Paint draws the rectangle.
        /// </summary>
        private bool m_bDrawingBox;

        public MeasurePerimeter(Redline pRedline) : base(pRedline, PolyTypeEnum.Line)
        {
            m_bDrawingBox = false;
        }

        protected override bool BeginFinishDrawing()
        {
            // The zero-perimeter check and the all-same-points check below both return false,
            // which makes FinishDrawing skip the reset and EndFinishDrawing, and no annotation is
            // made.
            m_bDrawingBox = false;
            //calls for and saves the Perimeter value
            if (MeasureTab.AddPerimeter() == 0 && MeasureTab.PerimeterStr.StartsWith("0"))
                return false;
            // Each neighbouring pair is compared; a shape whose points all coincide measures
            // nothing.
            bool bAllSame = true;
            for (int c = 0; c < m_oPDFPoints.Count - 1; c++)
            {
                if (!GraphicUtil.ComparePoints(m_oPDFPoints[c], m_oPDFPoints[c + 1]))
                {
                    bAllSame = false;
                    break;
                }
            }
            if (bAllSame)
            {
                return false;
            }            //checking for whether the annotations should be created or if just the stats are wanted
            // The polyline copies the style of the temporary polyline, then takes the clicked
            // points and the perimeter text.
            if (MeasureTab.CreateAnnotations)
            {
                AnnotationPolyline oPoly = (AnnotationPolyline)m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.PolyLine);
                if (m_oRedline.TempAnnot is AnnotationPolyline)
                {
                    oPoly.SetData(m_oRedline.TempAnnot.GetData(false), false);
                }
                oPoly.Points = m_oPDFPoints;
                oPoly.Subject = AnnotationPolyline.MEASUREMENT_PERIMETER_SUBJECT;
                oPoly.LineMeasureIntent = LineMeasureIntentEnum.LengthMeasurement;
                oPoly.Contents = MeasureTab.PerimeterStr;
                oPoly.Rebuild();
            }
            return true;
        }

        public override string Message
        {
            get { return Properties.Resources.MeasurePerimeterInstruction(); }
        }

        protected override bool ResetState
        {
            get
            {
                return MeasureTab.CreateAnnotations;//if we create an annotation we need to reset 
            }
        }

        protected override void EndFinishDrawing()
        {
            if (MeasureTab.CreateAnnotations)
            {
                // Adds the whole active document to undo after the polyline has been placed.
                m_oRedline.AddAnnotToDocToUndo(m_oRedline.ActiveDocument);
            }
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (!m_bGettingLine)
            {
                m_bDrawingBox = true;
            }
            base.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            PointF pPoint = m_oRedline.SnapManager.GetSnapPointScreen(ActiveDocumentView, new PointF((float)e.X, (float)e.Y));
            PointF pOrigin = ScreenTempPoint;
            // A release at least 6 pixels from the press on either axis counts as a box. A press
            // at (10,10) released at (13,40) moves 30 in Y and makes a box, while a release at
            // (13,14) falls to normal click handling. The distance uses the snapped release point;
            // the corners use the raw mouse position.
            if (m_bDrawingBox && (Math.Abs(pOrigin.X - pPoint.X) >= 6 || Math.Abs(pOrigin.Y - pPoint.Y) >= 6))
            {
                // Five points go from the origin to (release X, origin Y), the release point,
                // (origin X, release Y) and back to the origin, closing the rectangle;
                // AddPolyAnnot then finishes the drawing.
                SetScreenPoint(PointCount, pOrigin);

                SetScreenPoint(PointCount, new PointF(e.X, pOrigin.Y));
                SetScreenPoint(PointCount, new PointF(e.X, e.Y));
                SetScreenPoint(PointCount, new PointF(pOrigin.X, e.Y));
                SetScreenPoint(PointCount, pOrigin);
                AddPolyAnnot();
            }
            else
            {
                base.MouseUpLeft(e, pAnnotation);
            }
            m_bDrawingBox = false;
        }

        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bDrawingBox)
            {
                MeasureTab.SetPerimeter(PDFLastPoint, PDFTempPoint);
            }
            base.MouseMoveLeft(e, pAnnotation);
        }

        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            if (m_bDrawingBox)
            {
                // Min and Abs keep width and height positive whichever way the box is dragged.
                pGraphics.DrawRectangle(m_oSelectPen, Math.Min(ScreenTempPoint.X, ScreenLastPoint.X), Math.Min(ScreenTempPoint.Y, ScreenLastPoint.Y), Math.Abs(ScreenTempPoint.X - ScreenLastPoint.X), Math.Abs(ScreenTempPoint.Y - ScreenLastPoint.Y));
            }
            else  base.Paint(pDocumentView, pGraphics);
        }
        void IAddAnnotation.BuildTempAnnotation()
        {
            // Keeps a temporary polyline whose data BeginFinishDrawing copies into each new
            // perimeter annotation.
            if (!(m_oRedline.TempAnnot is AnnotationPolyline))
            {
                AnnotationPolyline oAnnotation = m_oRedline.Doc.AddAnnotation(AnnotationTypeEnu.PolyLine) as AnnotationPolyline;
                m_oRedline.TempAnnot = ((Annotation)oAnnotation);
                if (oAnnotation != null)
                {
                    m_oRedline.TempAnnot.Rebuild();
                }
            }
        }
    }
}
