/*
 * Measures a diameter: the user drags a line, and the tool shows and records the circle that has
 * this line as its diameter. It reuses the line-drawing flow of MeasureLength, redirecting
 * CreateLine to build a circle annotation on the active page. It also feeds the Measure tab with
 * the circle given by the start and end points. The circle annotation takes its style from the
 * temporary circle built by BuildTempAnnotation when one exists.
 */
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.View.Input.Add;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace Mirilix.Redline.View.Input.Measure
{
    /// <summary>
    /// Interaction for drawing diameter lines
    /// </summary>
    internal class MeasureDiameter : MeasureLength, IAddAnnotation
    {
        public MeasureDiameter(Redline pRedline) : base(pRedline)
        {
        }

        protected override bool AllowSnapLock
        {
            get
            {
                //No snap locking
                return false;
            }
        }

        protected override void OnGettingLineChanged()
        {
            if (!GettingLine)
            {
                // When the line is finished, the tab records area and perimeter in place of the
                // base handling; the base runs only when line drawing starts.
                MeasureTab.AddArea();
                MeasureTab.AddPerimeter();
            }
            else
            {
                base.OnGettingLineChanged();
            }
        }

        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            PointF pCurStart = ScreenStartPoint;
            PointF pCurEnd = ScreenMousePoint;
            PointF pFinalEnd = ScreenEndPoint;

            if (GettingLine || PDFEndPoint != PointF.Empty)
            {
                if (!GettingLine)
                {
                    // Once drawing has ended, the stored end point is used rather than the live
                    // mouse position.
                    pCurEnd = pFinalEnd;
                }
                else if (SHIFTDown)
                {
                    pCurEnd = GetShiftPoint(pCurEnd, pCurStart);
                }
                // The circle is centred on the midpoint of the line, with the line length as its
                // width; a line from (0,0) to (10,0) gives centre (5,0), radius 5 and the
                // rectangle (0,-5,10,10).
                float fx = pCurStart.X + ((pCurEnd.X - pCurStart.X) / 2);
                float fy = pCurStart.Y + ((pCurEnd.Y - pCurStart.Y) / 2);
                float fw = GraphicUtil.LineLength(pCurEnd, pCurStart);
                float fr = fw / 2;
                pGraphics.DrawEllipse(m_oSelectPen, new RectangleF(fx - fr, fy - fr, fw, fw));
            }
        }

        protected override void CreateLine(PointF pStart, PointF pEnd)
        {
            CreateCircle(pStart, pEnd);
        }

        private void CreateCircle(PointF pStart, PointF pEnd)
        {
            AnnotationCircle oCircle = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Circle) as AnnotationCircle;
            if (m_oRedline.TempAnnot is AnnotationCircle)
            {
                oCircle.SetData(m_oRedline.TempAnnot.GetData(false), false);
            }
            float fx = pStart.X + ((pEnd.X - pStart.X) / 2);
            float fy = pStart.Y + ((pEnd.Y - pStart.Y) / 2);
            float fw = GraphicUtil.LineLength(pEnd, pStart);
            float fr = fw / 2;
            // Same midpoint and length formula as Paint, applied to the points passed in.
            oCircle.RectangleF = new RectangleF(fx - fr, fy - fr, fw, fw);
            oCircle.Subject = AnnotationCircle.MEASUREMENT_DIAMETER;
            oCircle.Contents = MeasureTab.DiameterStr;
            oCircle.Rebuild();
            m_oRedline.AddAnnotToDocToUndo(oCircle.Doc);

            // Reset comes after the circle has been added to undo.
            Reset();
        }

        protected override void SetScreenEndPoint(PointF endPoint)
        {
            base.SetScreenEndPoint(endPoint);
            // Runs after the base has stored the end point, so PDFEndPoint already holds the new
            // value.
            MeasureTab.SetCircle(PDFStartPoint, PDFEndPoint);
        }

        void IAddAnnotation.BuildTempAnnotation()
        {
            if (!(m_oRedline.TempAnnot is AnnotationCircle))
            {
                AnnotationCircle oAnnotation = m_oRedline.Doc.AddAnnotation(AnnotationTypeEnu.Circle) as AnnotationCircle;
                m_oRedline.TempAnnot = ((Annotation)oAnnotation);
                if (oAnnotation != null)
                {
                    m_oRedline.TempAnnot.Rebuild();
                }
            }
        }
    }
}
