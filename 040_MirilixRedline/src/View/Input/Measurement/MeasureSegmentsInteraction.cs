/*
 * An abstract measuring tool built on the polygon-or-rectangle selection interaction that keeps
 * the Measurements dock tab in step with the vertices the user places. Starting a line clears the
 * tab, fetches the measure under the start point and registers this interaction with the tab,
 * which then reads the vertex list through the segments interface. Adding or undoing a vertex
 * makes the tab recompute segment perimeter, and dragging a curve handle on the last or first
 * vertex updates the open or closing curve length. The tab is looked up once and cached, and
 * subclasses can switch off the inverted Shift behaviour.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Redline.View.Input.Measurement
{
    using Redline = Mirilix.Framework.Redline;

    public abstract class MeasureSegmentsInteraction : SelectPolyOrRectangle, ISegmentsInteraction
    {
        /// <summary>
        /// Stays null until MeasureTab is first read, then holds the tab for the life of the
        /// interaction.
        /// </summary>
        private DockTabMeasure2 m_oMeasureTab;
        protected readonly IMeasurementCreationContextModel _measurementCreationContext;
        /// <summary>
        /// Replaced at the start of every new line with the measure the tab finds at that point.
        /// </summary>
        protected DradeZa.Measurement.Measure m_oSourceMeasure = null;

        protected MeasureSegmentsInteraction(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IMeasurementCreationContextModel pCreationContextModel)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Its SnapOrthogonal flag feeds the SHIFTDown override below.
            _measurementCreationContext = pCreationContextModel;
        }

        protected override IPDFPen CreatePen(APDFGraphics pGraphics)
        {
            // Blue dash-dot preview pen, one unit wide; DisposePen releases it.
            IPDFPen pPen = pGraphics.CreatePen(BBColor.Blue, 1f);
            pPen.SetDashPattern(PDFDashStyle.GDI_DashDot);
            return pPen;
        }

        protected override void DisposePen(IPDFPen pPen)
        {
            pPen.Dispose();
        }

        public override void Reset()
        {
            // The tab is cleared before the base reset so it shows no figures from the discarded
            // points.
            this.MeasureTab.ClearCurrentMeasurements();
            base.Reset();
        }

        public override Cursor Cursor
        {
            get
            {
                return CursorManager.Measure;
            }
        }

        public override bool AllowAnnotationSelection
        {
            get
            {
                // Clicks place measurement vertices instead of selecting existing markups.
                return false;
            }
        }

        public override bool SupportSnapToContent
        {
            get
            {
                return true;
            }
        }

        public override bool SupportSnapToGrid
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
                    // XOR flips Shift when orthogonal snapping is on: SnapOrthogonal true and
                    // Shift up gives true, and Shift down gives false, so Shift then releases the
                    // constraint.
                    return base.SHIFTDown ^ _measurementCreationContext.SnapOrthogonal;
                }
                else
                {
                    return base.SHIFTDown;
                }
            }
        }

        protected override bool UndoLastPoint()
        {
            bool bUndone = base.UndoLastPoint();
            // The perimeter is recomputed after the base class drops the point, then the mouse
            // update is replayed at the current pointer so the rubber-band segment starts from the
            // new last vertex.
            this.MeasureTab.UpdateSegmentsPerimeter(false);
            this.MousePointUpdated(PDFMousePoint);
            return bUndone;
        }

        protected override void VertAdded(PolyPointItem pPoint)
        {
            this.MeasureTab.UpdateSegmentsPerimeter(false);
            this.MeasureTab.RefreshMeasureTable();
        }
        protected override void HandleBarUpdated(PolyPointItem pPoint)
        {
            // With fewer than two vertices there is no segment whose curve could change.
            int iCnt = m_oPDFVerts.Count;
            if (iCnt > 1)
            {
                // Reference identity, not value equality, decides which vertex moved; the last
                // vertex's incoming handle shapes the open segment ending there.
                if ((object)pPoint == (object)m_oPDFVerts[iCnt-1])
                {
                    MeasureTab.UpdateOpenCurvePerimeter(pPoint.ControlPointPrev);
                    return;
                }
                if ((object)pPoint == (object)m_oPDFVerts[0])
                {
                    // On the first vertex both handles are passed, because the closing segment
                    // back to it depends on them.
                    MeasureTab.UpdateClosingCurvePerimeter(pPoint.ControlPointPrev, pPoint.ControlPointNext);
                }
            }
        }

        protected override bool BeginGettingLine(BBPointF pPointF)
        {
            // Clearing, lookup and registration run before any drawing, so the tab never pairs old
            // figures with the new line.
            MeasureTab.ClearCurrentMeasurements();
            m_oSourceMeasure = MeasureTab.GetMeasure(Redline.Core.ActivePage, ActiveDocumentCanvas.ScreenToPDF(pPointF));
            MeasureTab.AttachSegmentInteraction(this);

            // Vertices already in the list are repainted over their screen bounds, widened by 2 on
            // each side so the stroke edges are covered too.
            if (m_oPDFVerts.Count > 0)
            {
                DocumentCanvas pDocView = ActiveDocumentCanvas;
                BBRectangleF rBBox = GraphicUtil.FindBoundingBoxPoints(m_oPDFVerts);
                BBRectangleF rScreenBox = pDocView.PDFToScreen(rBBox);
                rScreenBox.Inflate(2, 2);
                pDocView.Invalidate(new Region(rScreenBox.ToGDI()));
            }
            // Returns true on every path.
            return true;
        }
        List<PolyPointItem> ISegmentsInteraction.Verts
        {
            // Hands out the live list itself, so the tab sees later vertex changes without being
            // told.
            get { return m_oPDFVerts; }
        }

        /// <summary>
        /// Rebuilds the temp annotation's measure from the scale at the first vertex (at the mouse
        /// before there is one), keeping the units the user picked. Returns null when there is no
        /// scale or this tool is no longer active; with no scale the format is cleared, so the
        /// values show unscaled.
        /// </summary>
        protected PageScaleSnapshot SetTempMeasure()
        {
            if (InputManager.CurrentInteraction != this || Redline.Core.TempAnnotation == null)
            {
                return null;
            }

            var revu = Redline.Core.RevuContextModel;
            // Using the first vertex keeps one scale for the whole shape even if later points fall
            // in another scale region.
            BBPointF oPoint = m_oPDFVerts.Count > 0 ? m_oPDFVerts[0].Point : PDFMousePoint;
            var activeScale = revu.ActiveScaleModel.FindScaleAt(revu.ActiveDocumentContextModel.ActivePageModel, oPoint);

            if (activeScale != null)
            {
                var sDef = MeasureParser.MeasureDefinitionFromScale(activeScale.XScale, activeScale.Precision);
                var yDef = MeasureParser.MeasureDefinitionFromScale(activeScale.YScale, activeScale.Precision);
                var clone = new Measure(Redline.Core.TempDocument);
                var cachedMeasure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
                // Each unit of the cached measure is matched against its own list of distance,
                // area or volume units, so the rebuilt measure keeps the units already chosen.
                Measure.PopulateMeasure(clone, sDef, yDef,
                    MeasureUnitHelper.FindMatchingUnit(cachedMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                    MeasureUnitHelper.FindMatchingUnit(cachedMeasure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                    MeasureUnitHelper.FindMatchingUnit(cachedMeasure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
                clone.Rebuild();
                (Redline.Core.TempAnnotation as AnnotationMarkup).Measure = clone;
            }
            else
            {
                (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure?.SetXFormat(0, "", false, 0);
                (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure?.ClearYFormat();
                (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure?.Rebuild();
            }

            // The caller gets the scale that was found, or null when the page has none at that
            // point.
            return activeScale;
        }

        protected DockTabMeasure2 MeasureTab
        {
            get
            {
                if (m_oMeasureTab == null)
                {
                    // The lookup is by key, and the cast throws if that entry is not this tab
                    // type.
                    m_oMeasureTab = (DockTabMeasure2)Redline.Core.DockTabs["Measurements"];
                }
                return m_oMeasureTab;
            }
        }

    }
}
