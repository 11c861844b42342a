/*
 * Ellipse tool that cuts an elliptical hole into an existing area measurement. On each mouse move,
 * AreaCutout.FindArea sets m_oAnnArea to the area under the cursor, working with m_oPointCache,
 * and the cursor and painting follow that choice. A drag that FilterRectangleF rejects is not
 * drawn and is dropped on mouse up. When the base circle tool finishes a rectangle, CreateCircle
 * snaps it, and EllipseCutout_OnSelectPolygon checks the page scale, maps the rectangle into the
 * area's space and adds a Bezier ellipse to its Cutouts inside an annotation batch. A side panel,
 * _dataDisplay, shows dimensions, area or volume for the current hover or drag state.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Measurement;
using System.Collections.Generic;
using System.Windows.Forms;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;

    public class EllipseCutout : AddCircle
    {
        /// <summary>
        /// Area measurement under the cursor and target of the next cutout; while it is null,
        /// CreateCircle does nothing and every drag is filtered.
        /// </summary>
        private AnnotationMeasureArea m_oAnnArea;
        /// <summary>
        /// Per-area point lists, keyed by area, that are passed to AreaCutout's lookup and paint
        /// helpers and read by AlternateCrossTestShapes; Reset empties it.
        /// </summary>
        private readonly Dictionary<AnnotationMeasureArea, List<List<PolyPointItem>>> m_oPointCache;
        private readonly MeasureInteractionDisplay _dataDisplay;
        /// <summary>
        /// Area under the cursor at the last left press; when it equals m_oAnnArea, the panel
        /// treats the state as a drag in progress rather than a hover.
        /// </summary>
        private AnnotationMeasureArea _lastSelectedAnnotation;

        public EllipseCutout(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oAnnArea = null;
            m_oPointCache = new Dictionary<AnnotationMeasureArea, List<List<PolyPointItem>>>();
            // The panel is created once per tool and reattached to the canvas in Init and Restore.
            _dataDisplay = new MeasureInteractionDisplay(MeasurementDisplayType.EllipseCutout);

            // Reset runs after both fields are assigned because it clears the cache, which must
            // already exist.
            Reset();
        }

        public override void Reset()
        {
            m_oAnnArea = null;
            m_oPointCache.Clear();

            base.Reset();
        }

        public override void Init()
        {
            base.Init();
            //This interaction is always the same
            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);
            // Forgetting the press area means a fresh start reads as hover, not mid-drag.
            _lastSelectedAnnotation = null;
        }

        public override void Restore()
        {
            base.Restore();
            // Restore reattaches the panel but, unlike Init, keeps _lastSelectedAnnotation.
            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);
        }

        public override void OnViewSwitch(DocumentView pDocumentView)
        {
            base.OnViewSwitch(pDocumentView);
            _dataDisplay.OnViewSwitch(pDocumentView);
            // The previous press area is dropped, so the panel reads as hover in the new view.
            _lastSelectedAnnotation = null;
        }

        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            base.OnBeforeInteractionModeSwitch(pNewMode, pPush);
            // The panel is cleared only when switching to another mode, not when this one is
            // chosen again.
            if (pNewMode != this)
            {
                //Basically just reset already
                _dataDisplay.Reset();
            }
        }

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Returns true whatever the flags, including null.
            return true;
        }

        protected override void CreateCircle(BBRectangleF pRect)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            DocumentContext context = canvas.DocumentContext;
            
            // With no area under the cursor, the finished rectangle creates no cutout.
            if (context == null || m_oAnnArea == null)
            {
                return;
            }

            BBRectangleF rectPdf = canvas.ScreenToPDF(pRect);
            // Snapping is applied after conversion to PDF space, so the cutout is built from the
            // snapped corners.
            BBRectangleF rect = UnitsManager.GetSnapRectanglePDF(canvas, rectPdf);

            //If there's an area there, we want a dialog, but we don't really care about the returned area
            EllipseCutout_OnSelectPolygon(m_oAnnArea, rect);
            ((IRefreshView)Redline.Core).DoViewRefresh(context.Document, GraphicsUtil.RefreshFlags.Invalidate);
        }

        /// <summary>
        /// Runs until the scale check awaits and then returns to CreateCircle, so that method's
        /// refresh happens before the cutout exists; the refresh at the end of this method shows
        /// the result.
        /// </summary>
        private async void EllipseCutout_OnSelectPolygon(AnnotationMeasureArea pAnnotationMeasureArea, BBRectangleF pSnapRectanglePDF)
        {
            if (pAnnotationMeasureArea == null) { return; }
            try
            {
                // The batch opens before the scale check, and each path out of the try either ends
                // it or cancels it.
                BatchAnnotationManager.Begin(pAnnotationMeasureArea.Document, CoreLoc.Translated.StrCutout, Redline.Core.ActiveDocumentContext.GetPagePosition());

                CheckScaleOnPageModel scaleChecker = ScaleCheckerFactory.CreateLimitedPages(Redline.Core.ActivePage, pSnapRectanglePDF.TopLeft, true, this.InputManager);
                bool wasSetup = await scaleChecker.CheckScale(false, false);

                // Analytics are logged when no scale was set up or when the check updated the
                // scale.
                if (!wasSetup || scaleChecker.WasScaleUpdated)
                {
                    UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.SetScale, "SetScale.FromMeasuring");
                }

                // Without a scale, no cutout is made and the tool falls back to the default
                // interaction; this return also skips the Reset and refresh at the end of the
                // method.
                if (!wasSetup)
                {
                    BatchAnnotationManager.Cancel(pAnnotationMeasureArea.Document);
                    InputManager.SetDefaultInteraction();
                    return;
                }

                //Convert these rectangle points to AA space so they match the area
                BBPointF[] apdfRect = PDFRectangle.RectangleFToPointFArray(pSnapRectanglePDF);
                // The four corners are moved back through the area's AA matrix so they share the
                // area's coordinate space; they may then not form an axis-aligned box, which is
                // why a bounding box is taken next.
                pAnnotationMeasureArea.BackThroughTheAAMatrix(apdfRect);
                
                //Find the min and max from those rectangles
                BBRectangleF ellipseBoundingBox = GraphicUtil.FindBoundingBoxPoints(apdfRect);

                pAnnotationMeasureArea.Edit();  // PDF305-60885: hold an edit flag so it doesn't remeasure until later

                //Construct all the points and add it to the list
                List<PolyPointItem> pointItemList = GraphicUtil.ConvertEllipseToBezierPolyPoints(ellipseBoundingBox);
                // Cutouts is prepared first, then the ellipse is appended as one more point list
                // next to any existing cutouts.
                pAnnotationMeasureArea.CreateCutouts();
                pAnnotationMeasureArea.Cutouts.Add(pointItemList);

                //Finish everything off, like Measure and recalculate area
                pAnnotationMeasureArea.ReformatMeasure();
                pAnnotationMeasureArea.Rebuild();

                _analytics.EventTrack(AnalyticsCategory.DrawMarkup, "EllipseCutoutAdded");

                // Labels whose formula custom columns use Area, Volume or Measurement depend on
                // the new values, so they get one more edit, remeasure and rebuild pass.
                if (pAnnotationMeasureArea.LabelReferencesFormulaCustomColumnWithVariable("Area") ||
                    pAnnotationMeasureArea.LabelReferencesFormulaCustomColumnWithVariable("Volume") ||
                    pAnnotationMeasureArea.LabelReferencesFormulaCustomColumnWithVariable("Measurement"))
                {
                    pAnnotationMeasureArea.EditReformatMeasureRebuild();
                }

                BatchAnnotationManager.End(pAnnotationMeasureArea.Document);
            } 
            catch (System.Exception pException)
            {
                PDFUtil.Report.Err(pException);
                BatchAnnotationManager.Cancel(pAnnotationMeasureArea.Document);
            }
            // Reached after success and after an exception; it clears the target area and cache,
            // so the next cutout needs a fresh hover.
            Reset();
            ((IRefreshView)Redline.Core).DoViewRefresh(pAnnotationMeasureArea.Document, GraphicsUtil.RefreshFlags.Invalidate);
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseDownLeft(e, pAnnotation);
            // Records the area the press started on, so that later paints can tell a drag on this
            // area from a hover.
            _lastSelectedAnnotation = m_oAnnArea;
            UpdateDataDisplay();
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            base.MouseMove(pDocumentCanvas, e, pAnnotation);
            BBPointF point = pDocumentCanvas.ScreenToPDF(e.Location.ToBB());
            Cursor cur = CursorManager.Denied;

            AnnotationMeasureArea tmpArea = m_oAnnArea;
            // The area is looked up on every move; where none is found, the cursor stays at
            // Denied.
            m_oAnnArea = AreaCutout.FindArea(pDocumentCanvas, point, m_oPointCache);
            if (m_oAnnArea != null)
            {
                cur = CursorManager.Ellipse;
            }
            InputManager.SetDocumentViewCursor(cur);

            // Repaint only when the target area changed, not on every move.
            if (tmpArea != m_oAnnArea)
            {
                pDocumentCanvas.Invalidate();
            }
        }

        private bool DoFilterRectangleF()
        {
            // Both Paint and MouseUpLeft judge the drag through this method, so they see the same
            // filtered or unfiltered result for the current rectangle.
            BBPointF p1 = new BBPointF(m_oPDFRectangle.Left, m_oPDFRectangle.Top);
            BBPointF p2 = new BBPointF(m_oPDFRectangle.Right, m_oPDFRectangle.Bottom);

            return FilterRectangleF(p1.X, p1.Y, p2.X, p2.Y);
        }

        protected override bool FilterRectangleF(float x1, float y1, float x2, float y2)
        {
            // A missing target area, or a rejection by the base filter, filters the drag;
            // otherwise the dragged shape must be a valid cutout of that area.
            if (m_oAnnArea == null || base.FilterRectangleF(x1, y1, x2, y2))
            { 
                return true; 
            }
            
            List<BBPointF> ptList = GetDraggedPoints(x1, y1, x2, y2);
            return !m_oAnnArea.IsValidCutout(false, ptList, out _);
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            // A filtered drag shows only the snap widget and skips the base ellipse drawing.
            bool bFilter = DoFilterRectangleF();

            if (bFilter)
            {
                UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
            }

            AreaCutout.DoPaint(m_oAnnArea, pDocumentCanvas, pGraphics, m_oPointCache);
            // The panel is updated on every paint as well as on press.
            UpdateDataDisplay();

            //Don't draw if the rect's being filtered
            if (!bFilter)
            {
                base.Paint(pDocumentCanvas, pGraphics);
            }
        }

        /// <summary>
        /// Hover states show the area's current cutout totals, and mid-selection states show the
        /// ellipse being drawn; Unrecognized is never returned by
        /// DetermineMeasureDataInteractionState and ends in the default branch.
        /// </summary>
        private enum MeasureDataDisplayCase
        {
            DefaultNull,
            PotentialAreaHover,
            PotentialVolumeHover,
            MidAreaSelection,
            MidVolumeSelection,
            Unrecognized
        }

        private MeasureDataDisplayCase DetermineMeasureDataInteractionState()
        {
            //This just figures out which case we're in because there are some strange corner cases in different 
            //interaction modes that I'd rather keep them here clearly.
            if (m_oAnnArea == null) { return MeasureDataDisplayCase.DefaultNull; }

            // Mid-drag means the press started on the area that is still hovered and a temporary
            // point exists; dragging onto a different area counts as hover.
            bool isMid = m_oAnnArea == _lastSelectedAnnotation && PDFTempPoint != BBPointF.Empty;

            if (!isMid && m_oAnnArea.MeasureIntent == PolygonMeasureIntentEnum.MeasureVolume)
            {
                return MeasureDataDisplayCase.PotentialVolumeHover;
            }
            else if (!isMid)
            {
                return MeasureDataDisplayCase.PotentialAreaHover;
            }
            else if (m_oAnnArea.MeasureIntent == PolygonMeasureIntentEnum.MeasureVolume)
            {
                return MeasureDataDisplayCase.MidVolumeSelection;
            }
            else
            {
                return MeasureDataDisplayCase.MidAreaSelection;
            }
        }

        private void UpdateDataDisplay()
        {
            //This  super compact but I rather do the whole thing here with
            //two switch statements than any other options.
            var measure = m_oAnnArea?.Measure;
            //Get our measurement case
            MeasureDataDisplayCase interactionType = MeasureDataDisplayCase.DefaultNull;
            // The case stays DefaultNull whenever the area or its Measure is missing, so the other
            // cases always have a measure to format with.
            if (measure != null)
            {
                interactionType = DetermineMeasureDataInteractionState();
            }

            // The flat areas below are divided by this slope factor, and 1.0 leaves them
            // unchanged; for example, a plan area of 10 with a factor of 0.8 shows as 12.5.
            double slopePitch = 1.0;
            if (m_oAnnArea != null)
            {
                slopePitch = MeasurementHelpers.GetSlopePitchFactor(m_oAnnArea.SlopeType, m_oAnnArea.Slope, m_oAnnArea.PitchRun);
            }

            switch (interactionType)
            {
                case MeasureDataDisplayCase.DefaultNull:
                    _dataDisplay.UpdateLabels(MeasurementViewLabels.AreaOnly);
                    _dataDisplay.UpdateData("", "", "");
                    break;
                case MeasureDataDisplayCase.PotentialAreaHover:
                    //We're calculating the real area based off how the measurement for cutouts goes

                    float area = 0;
                    // Hover sums the existing cutouts, not the area itself; for example, cutouts
                    // of 4 and 6 with a factor of 1 show 10.
                    if (m_oAnnArea?.Cutouts != null)
                    {
                        foreach (List<PolyPointItem> cutoutPoints in m_oAnnArea.Cutouts)
                        {
                            area += GraphicUtil.GetArea(cutoutPoints);
                        }
                    }
                    area = (float)(area / slopePitch);

                    _dataDisplay.UpdateLabels(MeasurementViewLabels.AreaOnly);
                    _dataDisplay.UpdateData("", "", measure.FormatArea(area));
                    break;
                case MeasureDataDisplayCase.PotentialVolumeHover:
                    float volume = 0;
                    float area2 = 0;
                    //We're calculating the real area based off how the measurement for cutouts goes
                    if (m_oAnnArea != null)
                    {
                        if (m_oAnnArea.Cutouts != null)
                        {
                            foreach (List<PolyPointItem> cutoutPoints in m_oAnnArea.Cutouts)
                            {
                                area2 += GraphicUtil.GetArea(cutoutPoints);
                            }
                        }
                        area2 = (float)(area2 / slopePitch);

                        float depth = m_oAnnArea.Depth;
                        // The default unit is replaced at once by the unit matched to the area's
                        // depth unit.
                        MeasureUnit targetUnit = MeasureUnitHelper.DefaultTargetUnit;

                        {
                            float conversionToTargetUnit = 0;

                            targetUnit = MeasureUnitHelper.FindMatchingUnit(m_oAnnArea.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits);
                            conversionToTargetUnit = m_oAnnArea.Measure.TargetUnitConversion;
                            // Depth is scaled by the measure's target conversion and divided by
                            // the matched unit's conversion; for example, depth 2,
                            // TargetUnitConversion 12 and unit conversion 1 give 24.
                            volume = (depth * conversionToTargetUnit) / (targetUnit.FirstMeasureUnit.Conversion);
                        }
                    }

                    _dataDisplay.UpdateLabels(MeasurementViewLabels.AreaAndVolume);
                    _dataDisplay.UpdateData("", "", measure.FormatVolume(area2, volume));
                    break;
                case MeasureDataDisplayCase.MidAreaSelection:
                    //Circle geometry
                    float radiusX = System.Math.Abs(m_oPDFRectangle.Width / 2);
                    float radiusY = System.Math.Abs(m_oPDFRectangle.Height / 2);

                    double fullArea = System.Math.PI * radiusX * radiusY;
                    fullArea = fullArea / slopePitch;
                    _dataDisplay.UpdateLabels(MeasurementViewLabels.AreaOnly);
                    _dataDisplay.UpdateData(measure.FormatDistance(radiusX * 2), measure.FormatDistance(radiusY * 2), measure.FormatArea((float)fullArea));
                    break;
                case MeasureDataDisplayCase.MidVolumeSelection:
                    //Circle geometry
                    float radiusX2 = System.Math.Abs(m_oPDFRectangle.Width / 2);
                    float radiusY2 = System.Math.Abs(m_oPDFRectangle.Height / 2);

                    double fullArea2 = System.Math.PI * radiusX2 * radiusY2;
                    fullArea2 = fullArea2 / slopePitch;
                    float depth2 = m_oAnnArea.Depth;
                    MeasureUnit targetUnit2 = MeasureUnitHelper.DefaultTargetUnit;
                    float conversionToTargetUnit2 = 0;

                    targetUnit2 = MeasureUnitHelper.FindMatchingUnit(m_oAnnArea.GetCulturallyInvariantDepthUnit(), MeasureUnitHelper.TargetMeasureUnits);
                    conversionToTargetUnit2 = m_oAnnArea.Measure.TargetUnitConversion;
                    // Same volume derivation as the hover case, paired with the area of the
                    // ellipse being drawn.
                    float volume2 = (depth2 * conversionToTargetUnit2) / (targetUnit2.FirstMeasureUnit.Conversion);

                    _dataDisplay.UpdateLabels(MeasurementViewLabels.AreaAndVolume);
                    _dataDisplay.UpdateData(measure.FormatDistance(radiusX2 * 2), measure.FormatDistance(radiusY2 * 2), measure.FormatVolume((float)fullArea2, volume2));
                    break;

                default:
                    _dataDisplay.UpdateLabels(MeasurementViewLabels.AreaOnly);
                    _dataDisplay.UpdateData("", "", "");
                    break;
            }

        }


        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // A rejected drag is discarded and the base mouse-up handling is skipped.
            if (DoFilterRectangleF())
            {
                Reset();
                ActiveDocumentCanvas.Invalidate();
                return;
            }

            base.MouseUpLeft(e, pAnnotation);
        }

        protected override List<List<PolyPointItem>> AlternateCrossTestShapes
        {
            // Expects the cache to hold an entry for the current area, since the dictionary
            // indexer throws for a missing key.
            get { return m_oAnnArea != null ? m_oPointCache[m_oAnnArea] : null; }
        }

        public override bool SupportSnapToContent => true;
    }
}
