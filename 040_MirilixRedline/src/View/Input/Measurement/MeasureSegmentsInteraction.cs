using System.Drawing;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Util;
using Mirilix.Redline.View.Input.Select;
using Mirilix.Redline.DockTabs;

namespace Mirilix.Redline.View.Input.Measurement
{
    using Redline = Mirilix.Framework.Redline;

    public abstract class MeasureSegmentsInteraction : SelectPolyOrRectangle
    {
        private DockTabMeasure2 m_oMeasureTab;
        /// <summary>
        /// Set on each BeginGettingLine; null until the first line starts.
        /// </summary>
        protected DradeZa.Measurement.Measure m_oSourceMeasure = null;

        protected MeasureSegmentsInteraction(Redline pRedline)
            : base(pRedline)
        {
            m_oMeasureTab = MeasureTab;
        }

        protected override Pen CreatePen()
        {
            Pen pPen = new Pen(Color.Blue, 1f);
            pPen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
            return pPen;
        }

        protected override void DisposePen(Pen pPen)
        {
            pPen.Dispose();
        }

        public override void Reset()
        {
            this.MeasureTab.ᐆ();
            base.Reset();
        }

        public override Cursor Cursor
        {
            get
            {
                return DefaultInteraction.ᐈ;
            }
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                return false;
            }
        }

        protected override bool SupportSnapToContent
        {
            get
            {
                return true;
            }
        }

        protected override bool SupportSnapToGrid
        {
            get
            {
                return true;
            }
        }

        protected virtual bool InvertShift
        {
            get { return true; }
        }

        protected override bool SHIFTDown
        {
            get
            {
                if (InvertShift)
                {
                    // With InvertShift, the measure tab's orthogonal setting flips the meaning of
                    // Shift: when it is on, right-angle snapping applies unless Shift is held.
                    return base.SHIFTDown ^ MeasureTab.SnapOrthogonal;
                }
                else
                {
                    return base.SHIFTDown;
                }
            }
        }

        protected override void UndoLastPoint()
        {
            base.UndoLastPoint();
            this.MeasureTab.ᐁ(false);
            // Refreshing with the current mouse point redraws the rubber band from the new last
            // vertex.
            this.MousePointUpdated(PDFMousePoint);
        }

        protected override void VertAdded(PolyPointItem pPoint)
        {
            this.MeasureTab.ᐁ(false);
            this.MeasureTab.ᐈ();
        }
        protected override void HandleBarUpdated(PolyPointItem pPoint)
        {
            int iCnt = m_oPDFVerts.Count;
            // With a single vertex there is no segment yet, so handle changes are not reported.
            if (iCnt > 1)
            {
                // Reference comparison picks out the last vertex; only its incoming control point
                // is sent to the tab, and the first-vertex check is skipped.
                if ((object)pPoint == (object)m_oPDFVerts[iCnt-1])
                {
                    MeasureTab.ᐁ(pPoint.ControlPointPrev);
                    return;
                }
                if ((object)pPoint == (object)m_oPDFVerts[0])
                {
                    // The first vertex passes both control points to the tab.
                    MeasureTab.ᐄ(pPoint.ControlPointPrev, pPoint.ControlPointNext);
                }
            }
        }

        protected override void BeginGettingLine(PointF pPointF)
        {
            MeasureTab.ᐃ();
            // The source measure is looked up at the press point converted to PDF space, so it
            // depends on the active page and view at that moment.
            m_oSourceMeasure = MeasureTab.GetMeasure(m_oRedline.ActivePage, ActiveDocumentView.ScreenToPDF(pPointF));
            MeasureTab.AttachSegmentInteraction(this);

            // Only an existing set of vertices needs repainting; with none the bounding box has
            // nothing to cover.
            if (m_oPDFVerts.Count > 0)
            {
                DocumentView pDocView = ActiveDocumentView;
                RectangleF rBBox = GraphicUtil.FindBoundingBoxPoints(m_oPDFVerts);
                RectangleF rScreenBox = pDocView.PDFToScreen(rBBox);
                // Two screen units of padding keep the dashed pen's edge inside the repainted
                // area.
                rScreenBox.Inflate(2, 2);
                pDocView.Invalidate(new Region(rScreenBox));
            }
        }
        protected DockTabMeasure2 MeasureTab
        {
            get
            {
                // The tab is looked up lazily because the constructor may run before the dock tab
                // exists; a failed cast throws rather than yielding null.
                if (m_oMeasureTab == null)
                {
                    m_oMeasureTab = (DockTabMeasure2)m_oRedline.DockContainer.FindDockTab(typeof(DockTabMeasure2));
                }
                return m_oMeasureTab;
            }
        }

    }
}
