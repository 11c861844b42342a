/*
 * Drives the diameter measurement tool, where two picked points are the ends of a circle's
 * diameter. While the user drags, Paint draws the circle, a horizontal diameter line and its
 * scaled length label, then refreshes a readout of diameter, circumference and area. When the base
 * class finishes a line, CreateLine instead adds a MeasureDiameter annotation to the active page.
 * That annotation is sized to the circle and given a measure built from the page scale, after
 * which analytics are logged. BuildTempAnnotation prepares the template annotation that holds the
 * units, subject and label new circles start from.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Measurement
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Inherits the two-point tracking of the length tool and reads the points back as
    /// PDFStartPoint/PDFEndPoint and ScreenStartPoint/ScreenEndPoint.
    /// </summary>
    internal class MeasureDiameter : MeasureLength, IAddAnnotation
    {
        /// <summary>
        /// Passes MeasurementDisplayType.Diameter to the base along with the other arguments
        /// unchanged.
        /// </summary>
        public MeasureDiameter(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IMeasurementCreationContextModel pCreationContextModel) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, pCreationContextModel, MeasurementDisplayType.Diameter)
        {
        }

        /// <summary>
        /// Chooses the readout source in order: the points being dragged, then the selected
        /// diameter annotation, then blanks.
        /// </summary>
        protected override void UpdateInteractionData()
        {
            if (!PDFStartPoint.IsEmpty)
            {
                var commentForMeasure = (AnnotationMarkup)Redline.Core.TempAnnotation;
                var measure = commentForMeasure.Measure;

                var startPoint = PDFStartPoint;
                // Before the second point exists the end point equals the start, so the readout
                // shows a zero diameter instead of staying empty.
                var endPoint = !PDFEndPoint.IsEmpty ? PDFEndPoint : PDFStartPoint;
                // The scale is looked up on the active page at the start point. With no scale
                // there, all three strings stay empty.
                var scale = Redline.Core.RevuContextModel.ActiveScaleModel.FindScaleAt(Redline.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel, startPoint);

                var length = "";
                var circumference = "";
                var area = "";

                if (scale != null)
                {
                    // Example: a scaled diameter of 10 gives a circumference of 10·π ≈ 31.42 and
                    // an area of 5·5·π ≈ 78.54. The float casts are needed because Math.PI is a
                    // double.
                    var diameter = GraphicUtil.LineLengthScaled(startPoint, endPoint, measure);
                    length = measure.FormatDistanceScaled(diameter);
                    circumference = measure.FormatDistanceScaled((float)(diameter * Math.PI));
                    area = measure.FormatAreaScaled((float)((diameter / 2f) * (diameter / 2f) * Math.PI));
                }

                _dataDisplay.UpdateData(length, circumference, area);
            }
            else
            {
                // With no point placed, the values come from the active annotation's stored scaled
                // diameter, so selecting an existing circle fills the readout.
                if (ActiveDocumentCanvas.DocumentContext.ActiveAnnotation is AnnotationMeasureDiameter annot)
                {
                    var measure = annot.Measure;
                    var diameter = annot.GetDiameterScaled();
                    var length = measure.FormatDistanceScaled(diameter);
                    var circumference = measure.FormatDistanceScaled((float)(diameter * Math.PI));
                    var area = measure.FormatAreaScaled((float)((diameter / 2f) * (diameter / 2f) * Math.PI));

                    _dataDisplay.UpdateData(new[] {length, circumference, area});
                }
                else
                {
                    // Three empty strings clear every field of the three-value readout.
                    _dataDisplay.UpdateData(new[] {"", "", ""});
                }
            }
        }

        /// <summary>
        /// Draws nothing unless this tool is the current interaction. The circle is drawn only once
        /// both points exist, but the readout is refreshed on every paint.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (InputManager.CurrentInteraction != this)
            {
                return;
            }

            Redline.Core.UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            if (!PDFStartPoint.IsEmpty)
            {
                if (!PDFEndPoint.IsEmpty)
                {

                    var start = ScreenStartPoint;
                    var end = ScreenEndPoint;

                    // The centre is the midpoint of the dragged segment. Example: start (100,50)
                    // and end (140,80) give centre (120,65), diameter 50 and radius 25.
                    var headX = start.X + (end.X - start.X) / 2f;
                    var headY = start.Y + (end.Y - start.Y) / 2f;
                    var diameter = GraphicUtil.LineLength(end, start);
                    var radius = diameter / 2;

                    using (var pen = GetSelectPen(pGraphics))
                    {
                        pGraphics.DrawEllipse(pen, new BBRectangleF(headX - radius, headY - radius, diameter, diameter));

                        // The diameter line is always horizontal through the centre, whatever the
                        // drag direction. Its length still equals the dragged distance, so the
                        // label matches the circle.
                        var endPointScreen = new BBPointF(((headX - radius)), headY);
                        var endPoint2Screen = new BBPointF(((headX + radius)), headY);
                        pGraphics.DrawLine(pen, endPointScreen, endPoint2Screen);
                        // SetTempMeasure yields the page scale. The length label is drawn only
                        // when both that scale and the temp annotation's measure exist.
                        var pageScale = SetTempMeasure();
                        var commentForMeasure = Redline.Core.TempAnnotation as AnnotationMarkup;
                        var measure = commentForMeasure?.Measure;
                        if (measure != null && pageScale != null)
                        {
                            // The horizontal line's screen ends are converted back to PDF space,
                            // so the scaled length is measured in page units rather than zoomed
                            // pixels.
                            var startPDF = pDocumentCanvas.ScreenToPDF(endPointScreen);
                            var endPDF = pDocumentCanvas.ScreenToPDF(endPoint2Screen);

                            var lineLength = GraphicUtil.LineLengthScaled(startPDF, endPDF, measure);

                            MeasurementInteractionTextRenderHelper.DrawDistanceText(pGraphics, endPointScreen, endPoint2Screen, measure, lineLength, 0f);
                        }
                    }
                }
            }

            UpdateInteractionData();
        }

        /// <summary>
        /// Turns the base tool's finished line into a circle annotation.
        /// </summary>
        protected override void CreateLine(BBPointF a, BBPointF b)
        {
            CreateCircle(a, b);
        }

        /// <summary>
        /// Returns without adding anything when the canvas has no document context.
        /// </summary>
        private void CreateCircle(BBPointF a, BBPointF b)
        {
            var docCtx = ActiveDocumentCanvas.DocumentContext;
            if (docCtx == null)
            {
                return;
            }            

            // The new page annotation is created with the temp annotation as its source, so it
            // starts from the prepared units, subject and label.
            var annotation = Redline.Core.ActivePage.Annotations.Add(AnnotationTypeEnu.MeasureDiameter,
                Redline.Core.TempAnnotation as AnnotationMeasureDiameter) as AnnotationMeasureDiameter;
            var headX = a.X + (b.X - a.X) / 2f;
            var headY = a.Y + (b.Y - a.Y) / 2f;
            var measurementWidth = GraphicUtil.LineLength(b, a);
            var raduis = measurementWidth / 2f;
            // The bounding rectangle is a square whose side is the distance between the points,
            // centred on their midpoint.
            annotation.RectangleF = new BBRectangleF(headX - raduis, headY - raduis, measurementWidth, measurementWidth);            

            // With a scale, builds a fresh measure from the scale's X and Y definitions and
            // precision. Its distance, area and volume units come from the temp measure, each
            // matched against the allowed unit lists.
            var scale = SetTempMeasure();
            if (scale != null)
            {
                var measure = new Measure(Redline.Core.ActiveDocument);
                var commentForMeasure = (AnnotationMarkup) Redline.Core.TempAnnotation;
                var xFormat = MeasureParser.MeasureDefinitionFromScale(scale.XScale, scale.Precision);
                var yFormat = MeasureParser.MeasureDefinitionFromScale(scale.YScale, scale.Precision);              

                Measure.PopulateMeasure(
                    measure,
                    xFormat,
                    yFormat,
                    MeasureUnitHelper.FindMatchingUnit(commentForMeasure.Measure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                    MeasureUnitHelper.FindMatchingUnit(commentForMeasure.Measure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                    MeasureUnitHelper.FindMatchingUnit(commentForMeasure.Measure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
                measure.Rebuild();

                // The annotation receives a new Measure built from the populated one and the
                // active document.
                annotation.Measure = new Measure(Redline.Core.ActiveDocument, measure);
            }
            else
            {
                // Without a scale, the existing measure gets a zero X factor and no Y format.
                var measure = annotation.Measure;
                measure?.SetXFormat(0f, "", false, 0);
                measure?.ClearYFormat();
                measure?.Rebuild();
            }
            // The measure is reformatted before the annotation rebuild, so the rebuilt annotation
            // uses the new values.
            annotation.ReformatMeasure(false, false);

            annotation.Rebuild();
            // Reset clears the tool's points before the new annotation becomes the active one and
            // the page content is redrawn.
            Reset();
            docCtx.ActiveAnnotation = annotation;
            ((IRefreshView)Redline.Core).DoViewRefresh(annotation.Document, GraphicsUtil.RefreshFlags.PageContent);

            this.CreateMeasureRadiusLogAnalytics(annotation);
        }

        /// <summary>
        /// Records a MeasurementAdded event and the line style used. It adds a SpansOutsideViewport
        /// event when the circle is not inside a single viewport.
        /// </summary>
        private void CreateMeasureRadiusLogAnalytics(AnnotationMeasureDiameter annotation)
        {
            Analytics.EventTrack(AnalyticsCategory.Measurements, "MeasurementAdded");
            AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(annotation), annotation, "AddMarkupWithLineStyle");

            if (!IsWithinSingleViewport(annotation))
            {
                _analytics.EventTrack(AnalyticsCategory.Measurements, "SpansOutsideViewport");
            }
        }

        /// <summary>
        /// Samples the centre and the four extreme points at half the rectangle's width. It returns
        /// false as soon as a second distinct viewport turns up, so at most five lookups are made.
        /// </summary>
        private bool IsWithinSingleViewport(
            AnnotationMeasureDiameter annotation)
        {
            var centerPoint = Annotation.FindCenterPoint(annotation);
            var extent = annotation.RectangleF.Width / 2;
            var pointTop = new BBPointF(centerPoint.X, centerPoint.Y + extent);
            var pointBottom = new BBPointF(centerPoint.X, centerPoint.Y - extent);
            var pointLeft = new BBPointF(centerPoint.X - extent, centerPoint.Y);
            var pointRight = new BBPointF(centerPoint.X + extent, centerPoint.Y);

            var cartesianPoints = new List<BBPointF> { centerPoint, pointTop, pointLeft, pointBottom, pointRight };
            var viewPorts = new HashSet<ViewPort>();
            foreach (var point in cartesianPoints)
            {
                var viewPort = Redline.Core.ActivePage.ViewPortAtPoint(point);
                if (!viewPorts.Contains(viewPort))
                {
                    viewPorts.Add(viewPort);
                }

                if (viewPorts.Count > 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Resolved through the utilities factory on every access.
        /// </summary>
        private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

        protected override bool OverridesMeasureTabUpdating { get { return true; } }
        /// <summary>
        /// Runs the template setup only when CheckCleanTempAnnotation returns true. The subject and
        /// label step below runs on every call.
        /// </summary>
        public override void BuildTempAnnotation()
        {
            bool ApplyAnnotationValuesChanged = false;
            if (CheckCleanTempAnnotation<AnnotationMeasureDiameter>())
            {
                var creationAnnot = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureDiameter,
                    (Annotation)null) as AnnotationMeasureDiameter;

                if (creationAnnot != null)
                {
                    creationAnnot.Caption = true;
                    creationAnnot.ShowLabel = true;

                    // The default definition uses base and target units with the factors "0" and
                    // "0" and the default precision. The area and volume units are defaults, and
                    // there is no Y format.
                    var xFormat = new MeasureDefinition(MeasureUnitHelper.DefaultBaseUnit, MeasureUnitHelper.DefaultTargetUnit, "0", "0", MeasureUnitHelper.DefaultPrecision);
                    var measure = new Measure(Redline.Core.TempDocument);
                    Measure.PopulateMeasure(measure, xFormat, null, null, MeasureUnitHelper.DefaultAreaUnit, MeasureUnitHelper.DefaultVolumeUnit);
                    measure.Rebuild();
                    creationAnnot.Measure = measure;

                    // The depth unit follows the active scale's X target unit, or the default
                    // target unit when any link in that chain is null.
                    var scaleUnit = Redline.Core.RevuContextModel?.ActiveScaleModel?.XScale?.TargetUnit?.FirstMeasureUnit;
                    if (scaleUnit == null)
                    {
                        scaleUnit = MeasureUnitHelper.DefaultTargetUnit.FirstMeasureUnit;
                    }

                    creationAnnot.DepthUnit = creationAnnot.Measure
                        .CreateNumberFormatChain(scaleUnit.Conversion, scaleUnit.Unit, MeasureUnitHelper.DefaultPrecision.PrecisionDecimalAlternate);

                    creationAnnot.Rebuild();
                }
                
                // The annotation returned by this Add becomes TempAnnotation. creationAnnot served
                // only as its source and is deleted from the temp page right after.
                Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureDiameter, creationAnnot);
                ApplyAnnotationValuesChanged = true;

                Redline.Core.TempPage.Annotations.Delete(creationAnnot, false);
            }

            // Subject and label from the creation context apply only when nothing is selected in
            // the Tool Chest tab. Null or whitespace-only values are skipped.
            if ((Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).SelectedItem == null)
            {
                var commentForMeasure = Redline.Core.TempAnnotation as AnnotationMarkup;
                if (_measurementCreationContext.UseSubject)
                {
                    if (!String.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()))
                    {
                        commentForMeasure.Subject = _measurementCreationContext.Subject;
                    }
                }

                if (_measurementCreationContext.UseLabel)
                {
                    if (!String.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
                    {
                        commentForMeasure.Label = _measurementCreationContext.Label;
                    }
                }

                // A rebuild is flagged when either option is on and either value has non-blank
                // text.
                if (_measurementCreationContext.UseSubject || _measurementCreationContext.UseLabel)
                {
                    if (!String.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()) ||
                        (!String.IsNullOrEmpty(_measurementCreationContext.Label?.Trim())))
                    {
                        ApplyAnnotationValuesChanged = true;
                    }
                }
            }
            

            // The temp annotation is rebuilt once, covering both the new template and any subject
            // or label change.
            if (ApplyAnnotationValuesChanged)
            {
                Redline.Core.TempAnnotation.Rebuild();
            }
        }
        /// <summary>
        /// Lets the properties view show the temp annotation while this tool is active.
        /// </summary>
        bool IAddAnnotation.ShowTempAnnotationInProperties => true;
    }
}
