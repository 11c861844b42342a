/*
 * Reuses the two-point length measurement to create a circular diameter measure. The drawn segment
 * becomes the diameter: its midpoint is the centre and its length is the diameter. CreateLine
 * builds the final annotation from the PDF points. Paint previews the circle in screen coordinates
 * and labels it with the PDF length. SetScreenEndPoint keeps the measure tab's readouts in step
 * while dragging, and OverridesMeasureTabUpdating reports that this class does that itself.
 */
namespace Mirilix.Redline.View.Input.Measurement
{
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics.Rendering;
    using Mirilix.Redline.View;
    using Mirilix.Redline.Support;
    using Mirilix.Redline.View.Input.Add;
    using System.Drawing;

    internal class MeasureDiameter : MeasureLength, IAddAnnotation
    {
        public MeasureDiameter(Redline pRedline) : base(pRedline)
        {
        }

        private void AddDiameter(PointF pPDFStart, PointF pPDFEnd)
        {
            AnnotationMeasureDiameter adiameter = (AnnotationMeasureDiameter) base.m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Diameter);
            // A temporary diameter annotation, if one exists, supplies the new annotation's
            // styling data.
            if (base.m_oRedline.AnnotationTemp is AnnotationMeasureDiameter)
            {
                adiameter.SetData(base.m_oRedline.AnnotationTemp.GetData(false), false);
            }
            // For start (0,0) and end (6,8), the centre is (3,4), the length is 10 and the bounds
            // are (-2,-1,10,10).
            float num = pPDFStart.X + ((pPDFEnd.X - pPDFStart.X) / 2f);
            float num2 = pPDFStart.Y + ((pPDFEnd.Y - pPDFStart.Y) / 2f);
            float length = DradeZa.Util.GraphicUtil.LineLength(pPDFEnd, pPDFStart);
            float num4 = length / 2f;
            adiameter.RectangleF = new RectangleF(num - num4, num2 - num4, length, length);
            adiameter.Measure = base.m_oSourceMeasure;
            if (base.MeasureTab.UseSubject)
            {
                adiameter.Subject = base.MeasureTab.Subject;
            }
            if (base.MeasureTab.UseLabel)
            {
                adiameter.Label = base.MeasureTab.Label;
            }
            // The text comes from the PDF-space length, formatted by the source measure set on the
            // line before.
            adiameter.Contents = adiameter.Measure.FormatDistance(length);
            adiameter.Rebuild();
            // The tool is reset only after the annotation is fully built; then its document is
            // marked modified.
            base.Reset();
            base.m_oRedline.SetDocumentModified(adiameter.Doc);
        }

        public override void BuildTempAnnotation()
        {
            if (!(base.m_oRedline.AnnotationTemp is AnnotationMeasureDiameter))
            {
                AnnotationMeasureDiameter adiameter = base.m_oRedline.ActiveDocument.AddAnnotation(AnnotationTypeEnu.Diameter) as AnnotationMeasureDiameter;
                base.m_oRedline.AnnotationTemp = adiameter;
                if (adiameter != null)
                {
                    // Only the temporary annotation created here gets Caption switched on.
                    adiameter.Caption = true;
                    base.m_oRedline.AnnotationTemp.Rebuild();
                }
            }
        }

        protected override void CreateLine(PointF pStart, PointF pEnd)
        {
            this.AddDiameter(pStart, pEnd);
        }

        protected override void OnGettingLineChanged()
        {
            if (!base.GettingLine)
            {
                // When line capture ends, all three readouts are cleared instead of the base
                // handling being run.
                base.MeasureTab.ResetLength();
                base.MeasureTab.ResetArea();
                base.MeasureTab.ResetPerimeter();
                base.MeasureTab.UpdateDisplay();
            }
            else
            {
                base.OnGettingLineChanged();
            }
        }

        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            base.m_oRedline.Zoom.DrawSnapContentWidget(pDocumentView, pGraphics);
            PointF startPoint = base.ScreenStartPoint;
            PointF endPoint = base.ScreenEndPoint;
            PointF pdfstartPoint = base.PDFStartPoint;
            PointF pdfendPoint = base.PDFEndPoint;
            // PointF.Empty is (0,0), so a point exactly at the PDF origin counts as unset and
            // nothing is drawn.
            if ((pdfstartPoint != PointF.Empty) && (pdfendPoint != PointF.Empty))
            {
                float x = startPoint.X + ((endPoint.X - startPoint.X) / 2f);
                float num2 = startPoint.Y + ((endPoint.Y - startPoint.Y) / 2f);
                float length = DradeZa.Util.GraphicUtil.LineLength(endPoint, startPoint);
                float num4 = length / 2f;
                pGraphics.DrawEllipse(base.m_oSelectPen, new RectangleF(x - num4, num2 - num4, length, length));
                // The diameter line is always drawn horizontally through the centre, whatever the
                // drag direction.
                PointF st = new PointF(x - num4, num2);
                PointF end = new PointF(x + num4, num2);
                pGraphics.DrawLine(base.m_oSelectPen, st, end);
                // The label uses the PDF-space length, so zooming changes the drawn circle but not
                // the measured value.
                float num6 = DradeZa.Util.GraphicUtil.LineLength(pdfstartPoint, pdfendPoint);
                base.MeasureTab.DrawMeasurement(pGraphics, st, end, this.m_oSourceMeasure, num6);
            }
        }

        protected override void SetScreenEndPoint(PointF endPoint)
        {
            base.SetScreenEndPoint(endPoint);
            base.MeasureTab.SetMousePoints(base.PDFStartPoint, base.PDFMousePoint);
            base.MeasureTab.SetLengthPoints(base.PDFStartPoint, base.PDFEndPoint);
            base.MeasureTab.UpdateDisplay();
        }

        protected override bool OverridesMeasureTabUpdating
        {
            get
            {
                return true;
            }
        }
    }
}
