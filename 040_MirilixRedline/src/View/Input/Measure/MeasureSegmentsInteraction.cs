using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.View.Input.Add;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Redline.Data.Tools;

namespace Mirilix.Redline.View.Input.Measure
{
    /// <summary>
    /// Base class for both Perimeter and HotSpot drawing, which work similarly
    /// </summary>
    internal abstract class MeasureSegmentsInteraction : AddPoly
    {
        private DockTabMeasure m_oMeasureTab;

        //These are used to signal that this point is to be the last of the poly. To do this, they wait until MouseUp to complete the operation, and set a flag to ignore the upcoming MouseUp
        protected bool m_bDoneDrawing;  //flag to signal that the poly has been completed, but no MouseUp has fired to reset some state flags
        protected bool m_bSkipUp;   //flag to signal we should skip the next MouseUp

        /// <summary>
        /// Fills the cached measure tab.
        /// </summary>
        protected MeasureSegmentsInteraction(Redline pRedline, PolyTypeEnum pPolyType) : base(pRedline, pPolyType)
        {
            m_oMeasureTab = MeasureTab;
            m_bDoneDrawing = false;
        }

        public override Pen CreatePen()
        {
            Pen oPen = new Pen(Color.Blue, 1);
            oPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
            return oPen;
        }

        public override void Reset()
        {
            m_bDoneDrawing = false;
            MeasureTab.Clear();
            base.Reset();
        }

        public override Cursor Cursor
        {
            get { return m_oMeasureCursor; }
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        public override void KeyDown(KeyEventArgs e)
        {
            // Return and C act only once a point exists. C closes the shape by repeating the first
            // point as the last.
            if (PointCount > 0)
            {
                if (e.KeyCode == Keys.Return)
                {
                    FinishDrawing();
                    return;
                }
                else if (e.KeyCode == Keys.C)
                {
                    MeasureTab.AddPoint(GetPDFPoint(0));
                    SetScreenPoint(PointCount, GetScreenPoint(0));
                    ActiveDocumentView.Invalidate();
                    FinishDrawing();
                    return;
                }
            }
            base.KeyDown(e);
        }

        public override void MouseMove(DocumentView pDocumentView, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentView, e, pAnnotation);
            // With two or more points the angle is at the last point, between the last segment and
            // the rubber band. With one point it is that of the single segment.
            if (!m_bDoneDrawing && m_bGettingLine && ScreenLastAddedPoint != PointF.Empty && MeasureTab != null)
            {
                if (PointCount >= 2)
                {
                    MeasureTab.SetAngle(GetPDFPoint(PointCount - 2), GetPDFPoint(PointCount - 1), PDFTempPoint);
                }
                else if (PointCount == 1)
                {
                    MeasureTab.SetAngle(PDFLastAddedPoint, PDFTempPoint);
                }
                MeasureTab.SetLength(PDFLastAddedPoint, PDFTempPoint);
                MeasureTab.RecalcPerimeter(PDFLastPoint);
            }
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Cleared on every press, so only the press that finishes a drawing suppresses its
            // MouseUp.
            m_bSkipUp = false;
            DocumentView oDocumentView = ActiveDocumentView;
            if (!m_bDoneDrawing)
            {
                MeasureTab.AddPoint(m_oRedline.SnapManager.GetSnapPointPDF(oDocumentView, oDocumentView.ScreenToPDF(new PointF(e.X, e.Y))));
                // A double-click finishes the drawing; its point is already on the tab, and the
                // base handler is skipped.
                if(e.Clicks == 2)
                {
                    m_bDoneDrawing = true;
                    m_bSkipUp = true;
                    FinishDrawing();
                    return;
                }
            }
            else if(!m_bGettingLine)
            {
                // After a finish, a new click starts over through Reset. The second click of a
                // double-click is ignored so the finished shape stays.
                if(e.Clicks == 2)
                {
                    return;
                }
                Reset();
            }
            base.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bSkipUp)
                return;
            base.MouseUpLeft(e, pAnnotation);
        }

        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            // Once finished, only the fixed segments are drawn, without the rubber band.
            if (!m_bDoneDrawing)
            {
                base.Paint(pDocumentView, pGraphics);
            }
            else
            {
                for (int nIndex = 0; nIndex < PointCount - 1; nIndex++)
                {
                    pGraphics.DrawLine(m_oSelectPen, GetScreenPoint(nIndex), GetScreenPoint(nIndex + 1));
                }
            }
        }

        /// <summary>
        /// Adding through the base class finishes the drawing here, and the following MouseUp is
        /// skipped.
        /// </summary>
        protected override void AddPolyAnnot()
        {
            m_bDoneDrawing = true;
            m_bSkipUp = true;
            FinishDrawing();
        }

        //Wrap up the current line drawing operations, and adjust the state flags to subsequent calls are generally returns
        protected void FinishDrawing()
        {
            // Flags are set before BeginFinishDrawing so overrides see the finished state. If it
            // returns false, neither Reset nor EndFinishDrawing runs.
            m_bGettingLine = false;
            m_bDoneDrawing = true;
            if (BeginFinishDrawing())
            {
                if (ResetState)
                {
                    //Reset to allow the next drawing to happen
                    Reset();
                }
                EndFinishDrawing();
            }
        }

        //Return true to continue to reset to a new drawing, false to not. Called before final refresh call to PDF
        protected virtual bool BeginFinishDrawing()
        {
            return true;
        }

        protected virtual void EndFinishDrawing()
        {
        }

        /// <summary>
        /// By default the finished shape stays on screen.
        /// </summary>
        protected virtual bool ResetState
        {
            get { return false; }
        }

        protected DockTabMeasure MeasureTab
        {
            get
            {
                if (m_oMeasureTab == null)
                {
                    m_oMeasureTab = (DockTabMeasure)m_oRedline.DockContainer.FindDockTab(typeof(DockTabMeasure));
                }
                return m_oMeasureTab;
            }
        }
    }
}
