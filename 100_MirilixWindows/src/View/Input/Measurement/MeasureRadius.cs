/*
 * Drives the interactive tool that measures a radius or diameter on a page. Mouse events go to an
 * arc tracker that collects points. While points are picked, Paint rebuilds the temp annotation's
 * measure from the page scale at the relevant point, draws a live distance label and refreshes a
 * floating readout. When the tracker reports a finished arc, the selection handler opens a batch,
 * may add a real radius annotation based on the temp annotation, awaits a scale check, and then
 * ends or cancels the batch. Init must run first: it fixes the radius type that the tracker,
 * measure lookup and readout all branch on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Windows.Helpers;

namespace Mirilix.Windows.View.Input.Measurement
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Implements the add-annotation contract, so the same class also builds the shared temp
    /// annotation (BuildTempAnnotation) that serves as the template and live preview for every
    /// radius it creates.
    /// </summary>
    public class MeasureRadius : AInteraction, IAddAnnotation
    {
        /// <summary>
        /// Chooses what the floating readout shows. DetermineMeasureDataInteractionState picks the
        /// value from the tracker status, the active annotation and whether a scale exists. That
        /// method never returns Unrecognized, which would fall to the blanking default branch.
        /// </summary>
        private enum MeasureDataDisplayCase
        {
            DefaultNull,
            SelectWithScale,
            SelectWithoutScale,
            LingeringGhostAnnotation,
            PostAnnotationCreation,
            Unrecognized
        }

        /// <summary>
        /// Collects the clicked points and raises OnSelectArc when an arc is finished. It is
        /// reinitialised with the current radius type in Init and again after each created
        /// annotation.
        /// </summary>
        private ArcTracker                        m_oArcTracker;
        /// <summary>
        /// Center derives a circle center from the tracked points. Any other value measures the
        /// straight span from Point1 to Point2 and, for Diameter, looks up the scale at Point1.
        /// </summary>
        private RadiusTypeEnum                    _radiusType = RadiusTypeEnum.Center;
        /// <summary>
        /// Copied onto each new annotation's Angle when the annotation is created.
        /// </summary>
        private float _angle;
        /// <summary>
        /// When set, this overrides the creation context's radius type in Init and is also written
        /// back into the context. When null, the context's value is used.
        /// </summary>
        private RadiusTypeEnum?                   _forcedRadiusType;
        /// <summary>
        /// Shared creation settings read by this mode: radius type, whether to make an annotation,
        /// viewport highlighting, and default subject and label.
        /// </summary>
        private readonly IMeasurementCreationContextModel _measurementsCreationContext;

        /// <summary>
        /// Floating readout of the current measured value. It is bound to the active canvas in Init
        /// and Restore and reset when another mode takes over.
        /// </summary>
        private MeasureInteractionDisplay _dataDisplay;

        /// <summary>
        /// Annotation made by the last finished arc, read only by the PostAnnotationCreation
        /// readout. It is cleared on Init and on view switch so the readout never reports an
        /// annotation from an earlier session or view.
        /// </summary>
        private AnnotationMeasureRadius _lastCreatedAnnotation;

        /// <summary>
        /// The arc handler is subscribed here, once per instance, so repeated Init calls do not add
        /// duplicate handlers. The readout is created for radius display but is not bound to a
        /// canvas until Init.
        /// </summary>
        public MeasureRadius(InputManager pInputManager, UnitsManager pUnitsManager,
                               BatchAnnotationManager pBatchAnnotationManager, string pKey, IMeasurementCreationContextModel pCreationContextModel, RadiusTypeEnum? forcedRadiusType = null) :
            base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _forcedRadiusType = forcedRadiusType;
            _measurementsCreationContext = pCreationContextModel;
            m_oArcTracker = new ArcTracker(this, false, InputManager);

            m_oArcTracker.OnSelectArc += m_oArcTracker_OnSelectArc;

            _dataDisplay = new MeasureInteractionDisplay(MeasurementDisplayType.Radius);
        }

        /// <summary>
        /// Resolves the radius type before calling the tracker's Init, because the tracker is
        /// initialised with that type.
        /// </summary>
        public override void Init()
        {
            if (_forcedRadiusType.HasValue)
            {
                _radiusType = _forcedRadiusType.Value;
                _measurementsCreationContext.RadiusType = _forcedRadiusType.Value;
            }
            else
            {
                _radiusType = _measurementsCreationContext.RadiusType;
            }

            m_oArcTracker.Init(_radiusType);

            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);

            _lastCreatedAnnotation = null;
        }

        public override Cursor Cursor => CursorManager.Measure;

        public override string Message => CoreLoc.Translated.StrMeasureRadiusMsg;

        public override bool SupportSnapToGrid => true;

        public override bool SupportSnapToContent => true;

        public override bool AllowAnnotationSelection => false;

        /// <summary>
        /// Viewport outlines go into the draw buffer only when the creation context asks for
        /// viewport highlighting.
        /// </summary>
        public override bool DrawViewportsInDrawBuffer => _measurementsCreationContext.HighlightViewports;

        /// <summary>
        /// Rebinds the readout to the current canvas and input manager, which may have changed
        /// since Init.
        /// </summary>
        public override void Restore()
        {
            base.Restore();

            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);
        }

        /// <summary>
        /// Refreshes the given view after the base handling and before the switch completes.
        /// OnViewSwitch refreshes again afterwards.
        /// </summary>
        public override void OnBeforeViewSwitch(DocumentView pDocumentView)
        {
            base.OnBeforeViewSwitch(pDocumentView);

            ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentView);
        }

        /// <summary>
        /// Moves the readout to the new view and drops the last created annotation, so the
        /// PostAnnotationCreation case cannot show a value from the previous view.
        /// </summary>
        public override void OnViewSwitch(DocumentView pDocumentView)
        {
            base.OnViewSwitch(pDocumentView);

            _dataDisplay.OnViewSwitch(pDocumentView);
                        
            _lastCreatedAnnotation = null;

            ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentView);
        }

        /// <summary>
        /// The readout is reset only when the incoming mode is a different object. Re-pushing this
        /// same interaction keeps its current readout.
        /// </summary>
        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            base.OnBeforeInteractionModeSwitch(pNewMode, pPush);

            // Ensure display exits gracefully when right clicking in the middle of an interaction.
            if (!ReferenceEquals(pNewMode, this))
            {
                _dataDisplay.Reset();
            }
        }

        /// <summary>
        /// Returns true for every flag combination, so this mode never refuses to start because of
        /// document security settings.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags) => true;

        /// <summary>
        /// Runs when the tracker finishes an arc. All changes sit inside one batch opened for the
        /// active document. The batch is ended when an annotation was made or the scale changed. It
        /// is cancelled when neither happened, when the user declines the scale check, or when any
        /// exception occurs. Because the method is async void, control returns to the tracker at
        /// the first await, before the batch is closed.
        /// </summary>
        private async void m_oArcTracker_OnSelectArc(BBPointF pCenter, float pRadius, float pAngle1, float pAngle2)
        {
            var document = ActiveDocumentCanvas.DocumentContext.Document;

            BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrAddMarkup,
                ActiveDocumentCanvas.DocumentContext.GetPagePosition());

            try
            {
                // When no annotation is made, this stays the temp annotation itself, and the later
                // scale-update and batch-end steps operate on it.
                var newAnnotation = Redline.Core.TempAnnotation as AnnotationMeasureRadius;
                // Captured at the start so that its measure can supply the distance, area and
                // volume units if the scale is updated after the check.
                var annotationMarkup = (Redline.Core.TempAnnotation as AnnotationMarkup);
                var makeAnnotation = _measurementsCreationContext.MakeAnnotation;

                if (makeAnnotation)
                {
                    var documentContext = ActiveDocumentCanvas.DocumentContext;
                    if (documentContext is null)
                    {
                        return;
                    }

                    // Read before the tracker is reinitialised on the next line, so the flag
                    // describes the arc just finished.
                    var fullCircle = m_oArcTracker.FullCircle;

                    m_oArcTracker.Init(_radiusType);

                    // Adds a real radius annotation to the active page, passing the temp
                    // annotation as its source.
                    newAnnotation = Redline.Core.ActivePage.Annotations.Add(AnnotationTypeEnu.MeasureRadius, (Redline.Core.TempAnnotation as AnnotationMeasureRadius)) as AnnotationMeasureRadius;
                    newAnnotation.Angle = _angle;

                    // Center mode takes the center, radius and angles the tracker reported. Other
                    // modes rebuild the circle from the three tracked points.
                    if (_radiusType == RadiusTypeEnum.Center)
                    {
                        newAnnotation.SetRadius(pCenter, pRadius, pAngle1, pAngle2);
                    }
                    else
                    {
                        // Point order 1, 3, 2 is tried first. The angles it produces decide
                        // whether the points are reapplied in order 1, 2, 3.
                        newAnnotation.SetRadius(m_oArcTracker.Point1, m_oArcTracker.Point3, m_oArcTracker.Point2);

                        var angle2 = newAnnotation.Angle2;
                        var angle1 = newAnnotation.Angle1;
                        if (!fullCircle)
                        {
                            // Example: angle1 30 and angle2 250 span 220, which is over 180.
                            // Because angle2 is not below 180, the points are reapplied. Example:
                            // angle1 300 and angle2 40 have angle2 below angle1, but the arc wraps
                            // through zero (angle2 < 180, angle1 > 180), so the first order is
                            // kept. Full circles skip this test entirely.
                            if (angle2 < angle1 || angle2 - angle1 > 180)
                            {
                                // There are some cases where these arcs go the wrong way 
                                // around.
                                if (!(angle2 < 180 && angle1 > 180))
                                {
                                    newAnnotation.SetRadius(m_oArcTracker.Point1, m_oArcTracker.Point2, m_oArcTracker.Point3);
                                }
                            }
                        }
                    }

                    var revuContext = Redline.Core.RevuContextModel;
                    PageScaleSnapshot scale = null;

                    // Diameter looks up the scale at Point1 and other types at the reported
                    // center. SetTempMeasure uses the same lookup points for the Diameter and
                    // Center types.
                    if (_radiusType == RadiusTypeEnum.Diameter)
                    {
                        scale = revuContext.ActiveScaleModel.FindScaleAt(revuContext.ActiveDocumentContextModel.ActivePageModel, m_oArcTracker.Point1);
                    }
                    else
                    {
                        scale = revuContext.ActiveScaleModel.FindScaleAt(revuContext.ActiveDocumentContextModel.ActivePageModel, pCenter);
                    }

                    // With a scale here, the measure is built from the scale's X and Y
                    // calibrations and precision. The distance, area and volume units are taken
                    // from the temp annotation's measure and matched against the supported unit
                    // lists.
                    if (scale != null)
                    {
                        var newMeasure = new Measure(Redline.Core.ActiveDocument);
                        var measure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;

                        var newMeasureX = MeasureParser.MeasureDefinitionFromScale(scale.XScale, scale.Precision);
                        var newMeasureY = MeasureParser.MeasureDefinitionFromScale(scale.YScale, scale.Precision);

                        Measure.PopulateMeasure(newMeasure, newMeasureX, newMeasureY,
                            MeasureUnitHelper.FindMatchingUnit(measure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                            MeasureUnitHelper.FindMatchingUnit(measure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                            MeasureUnitHelper.FindMatchingUnit(measure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));

                        newMeasure.Rebuild();

                        newAnnotation.Measure = new Measure(Redline.Core.ActiveDocument, newMeasure);
                    }
                    else
                    {
                        // Since populate measure will copy the values from the tempannot, we have to clear them initially.
                        Measure measure = newAnnotation.Measure;

                        measure?.SetXFormat(0, "", false, 0);
                        measure?.ClearYFormat();
                        measure?.Rebuild();
                    }

                    // An angle format is added only when none exists. Its second argument is 10
                    // raised to the raw distance precision; for example, precision 2 gives 100.
                    if (!newAnnotation.Measure.HasAngleFormat)
                    {
                        newAnnotation.Measure.SetAngleFormat(1f, (int)Math.Pow(10, newAnnotation.Measure.RawDistancePrecision));
                    }

                    // sets label appropriately according to radius/diameter.
                    newAnnotation.ReformatMeasure();

                    newAnnotation.Rebuild();

                    // Stored before Reset so the readout can show this annotation's scaled radius
                    // once the tracker is back at its first point.
                    _lastCreatedAnnotation = newAnnotation;

                    Reset();

                    // Making it the active annotation is what makes
                    // DetermineMeasureDataInteractionState return PostAnnotationCreation at
                    // SelectingPoint1.
                    documentContext.ActiveAnnotation = newAnnotation;
                    ((IRefreshView)Redline.Core).DoViewRefresh(newAnnotation.Document, GraphicsUtil.RefreshFlags.Annotations);

                    CreateMeasureRadiusLogAnalytics(newAnnotation);
                }

                
                // Finally, now that the annotation has been created, check the scale and prompt the user
                // if it's invalid.
                var model = ScaleCheckerFactory.CreateLimitedPages(Redline.Core.ActivePage, pCenter, true, InputManager);

                var scaleSelected = await model.CheckScale(false);
                var scaleUpdated = model.WasScaleUpdated;

                // Both a declined check and a changed scale are tracked as a scale set from
                // measuring.
                if (!scaleSelected || scaleUpdated)
                {
                    UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.SetScale, "SetScale.FromMeasuring");
                }

                if (!scaleSelected)
                {
                    // Cancel/rollback the current batch operation
                    BatchAnnotationManager.Cancel(document);
                    // After the rollback the user is sent to the default interaction instead of
                    // continuing to measure.
                    InputManager.SetDefaultInteraction();
                    return;
                }

                // Update annotation measures if scale was updated
                if (scaleUpdated && newAnnotation != null)
                {
                    // Edit is called before the measure is replaced. The new measure comes from
                    // the active scale model rather than the point lookup used earlier, with units
                    // copied from the markup captured at the start.
                    newAnnotation.Edit();

                    var scaleModel = Redline.Core.RevuContextModel.ActiveScaleModel;
                    var newMeasureX = MeasureParser.MeasureDefinitionFromScale(scaleModel.XScale, scaleModel.Precision);
                    var newMeasureY = MeasureParser.MeasureDefinitionFromScale(scaleModel.YScale, scaleModel.Precision);
                    var oldMeasure = annotationMarkup.Measure;
                    var newMeasure = new Measure(newAnnotation.Document);

                    Measure.PopulateMeasure(newMeasure, newMeasureX, newMeasureY,
                        MeasureUnitHelper.FindMatchingUnit(oldMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                        MeasureUnitHelper.FindMatchingUnit(oldMeasure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                        MeasureUnitHelper.FindMatchingUnit(oldMeasure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));

                    newMeasure.Rebuild();

                    newAnnotation.Measure = newMeasure;

                    // Changing the measure immediately may have changed the label if the labels are set to the measure.
                    newAnnotation.ReformatMeasure();
                    newAnnotation.Rebuild();
                    ((IRefreshView)Redline.Core).DoViewRefresh(newAnnotation.Document, GraphicsUtil.RefreshFlags.Annotations);
                }

                // Once the batch is kept, an annotation whose label references columns gets one
                // more edit, reformat and rebuild pass.
                if (makeAnnotation || scaleUpdated)
                {
                    if (newAnnotation.LabelReferencesColumns)
                    {
                        newAnnotation.EditReformatMeasureRebuild();
                    }
                    
                    // The batch description names the added annotation, or falls back to the
                    // set-page-scale text when there is none.
                    BatchAnnotationManager.End(document,
                        newAnnotation != null
                            ? string.Format(CoreLoc.Translated.StrAddX, newAnnotation.DisplayText)
                            : CoreLoc.Translated.StrSetPageScale,
                        AnnotationImages.GetImage(newAnnotation));
                }
                else
                {
                    BatchAnnotationManager.Cancel(document);
                }

                // No annotation refresh ran when nothing was made, so the canvas is invalidated
                // directly to redraw it.
                if (!makeAnnotation)
                {
                    ActiveDocumentCanvas.Invalidate();
                }
            }
            catch
            {
                // Any exception in the body, including one from the awaited check, cancels the
                // batch and is swallowed here.
                BatchAnnotationManager.Cancel(document);
            }
        }

        /// <summary>
        /// Complete is checked first. At SelectingPoint1, the active annotation decides between a
        /// blank readout and the just-created annotation. Every other status depends on whether a
        /// scale exists at Point1, in Center mode as well.
        /// </summary>
        private MeasureDataDisplayCase DetermineMeasureDataInteractionState()
        {
            if (m_oArcTracker.Status == ArcTracker.ArcCreateStatus.Complete)
            {
                return MeasureDataDisplayCase.LingeringGhostAnnotation;
            }

            if (m_oArcTracker.Status == ArcTracker.ArcCreateStatus.SelectingPoint1)
            {
                if (ActiveDocumentCanvas.DocumentContext.ActiveAnnotation == null)
                {
                    return MeasureDataDisplayCase.DefaultNull;
                }
                else
                {
                    return MeasureDataDisplayCase.PostAnnotationCreation;
                }
            }
            else
            {
                var pScreen = m_oArcTracker.Point1;

                var scale = Redline.Core.RevuContextModel.ActiveScaleModel.FindScaleAt(Redline.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel, pScreen);
                if (scale == null)
                {
                    return MeasureDataDisplayCase.SelectWithoutScale;
                }
                else
                {
                    return MeasureDataDisplayCase.SelectWithScale;
                }
            }
        }

        /// <summary>
        /// Without a temp annotation measure, the state stays DefaultNull and the readout is
        /// blanked. In SelectWithScale, a value is written only for the listed statuses, and a
        /// status not listed leaves the readout text unchanged.
        /// </summary>
        private void UpdateInteractionData()
        {
            var measure     = (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure;

            var measureState = MeasureDataDisplayCase.DefaultNull;
            if (measure != null)
            {
                measureState = DetermineMeasureDataInteractionState();
            }

            switch (measureState)
            {
                case MeasureDataDisplayCase.DefaultNull:
                case MeasureDataDisplayCase.SelectWithoutScale:
                    _dataDisplay.UpdateData(new[] { "" });
                    break;
                case MeasureDataDisplayCase.SelectWithScale:
                    {
                        if (_radiusType == RadiusTypeEnum.Center)
                        {
                            switch (m_oArcTracker.Status)
                            {
                                case ArcTracker.ArcCreateStatus.SelectingPoint2:
                                case ArcTracker.ArcCreateStatus.SelectingPoint3:
                                case ArcTracker.ArcCreateStatus.SelectingPoint4:
                                case ArcTracker.ArcCreateStatus.SelectingAngle:
                                    {
                                        var pStart = m_oArcTracker.Point1;
                                        var pEnd = m_oArcTracker.Point2;
                                        var pThird = m_oArcTracker.Point3;

                                        // When ArcCenter finds no center for the three points,
                                        // this branch writes nothing and the previous readout
                                        // stays.
                                        if (GraphicUtil.ArcCenter(pStart, pEnd, pThird, out var pCenter))
                                        {
                                            measure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
                                            if (measure != null)
                                            {
                                                ActiveDocumentCanvas.PDFToScreen(pCenter);
                                                ActiveDocumentCanvas.PDFToScreen(pStart);
                                                ActiveDocumentCanvas.PDFToScreen(pThird);

                                                // The radius is the scaled distance from Point1 to
                                                // the derived center.
                                                var len = GraphicUtil.LineLengthScaled(pStart, pCenter, measure);

                                                _dataDisplay.UpdateData(new[] { measure.FormatDistanceScaled(len) });
                                            }
                                        }
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            switch (m_oArcTracker.Status)
                            {
                                case ArcTracker.ArcCreateStatus.SelectingPoint2:
                                case ArcTracker.ArcCreateStatus.SelectingPoint3:
                                case ArcTracker.ArcCreateStatus.SelectingPoint4:
                                case ArcTracker.ArcCreateStatus.SelectingAngle:
                                    {
                                        measure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
                                        if (measure != null)
                                        {
                                            // Non-center types show the scaled length from Point1
                                            // to Point2 directly.
                                            var len = GraphicUtil.LineLengthScaled(m_oArcTracker.Point1, m_oArcTracker.Point2, measure);
                                            _dataDisplay.UpdateData(new[] { measure.FormatDistanceScaled(len) });
                                        }

                                        break;
                                    }
                            }
                        }
                        break;
                    }
                case MeasureDataDisplayCase.LingeringGhostAnnotation:
                {
                    // This case exists so there is no gap in shown values on mode switch
                    // mode switch will refresh the screen and reset the m_oArcTracker before 
                    // a new Paint() update can occur
                    if (_radiusType == RadiusTypeEnum.Center)
                    {

                        var pStart = m_oArcTracker.Point1;
                        var pEnd = m_oArcTracker.Point2;
                        var pThird = m_oArcTracker.Point3;

                        var r = 0f;
                        if (GraphicUtil.ArcCenter(pStart, pEnd, pThird, out var pCenter))
                        {
                            // If no center can be found, the radius shows as zero rather than
                            // keeping the last value.
                            r = GraphicUtil.LineLengthScaled(pStart, pCenter, measure);
                        }

                        _dataDisplay.UpdateData(new[] { measure.FormatDistanceScaled(r) });
                    }
                    else
                    {
                        var r = GraphicUtil.LineLengthScaled(m_oArcTracker.Point1, m_oArcTracker.Point2, measure);
                        _dataDisplay.UpdateData(new[] { measure.FormatDistanceScaled(r) });
                    }

                    break;
                }
                case MeasureDataDisplayCase.PostAnnotationCreation:
                {
                    // Returns without touching the readout when nothing was stored, for example
                    // after a view switch or Init.
                    var annotation = _lastCreatedAnnotation;
                    if (annotation == null)
                    {
                        return;
                    }

                    measure = annotation.Measure;
                    _dataDisplay.UpdateData(new[] { measure.FormatDistanceScaled(annotation.RadiusScaled) });
                    break;
                }
                default:
                    _dataDisplay.UpdateData(new[] { "" });
                    break;
            }
        }

        /// <summary>
        /// Logs a measurement-added event and the matched line style. A further event is logged
        /// only when the circle's sample points fall in more than one viewport.
        /// </summary>
        private void CreateMeasureRadiusLogAnalytics(AnnotationMeasureRadius annotation)
        {
            _analytics.EventTrack(AnalyticsCategory.MeasureTool, "MeasurementAdded");
            AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(annotation), annotation, "AddMarkupWithLineStyle");

            if (!IsWithinSingleViewport(annotation))
            {
                _analytics.EventTrack(AnalyticsCategory.MeasureTool, "SpansOutsideViewport");
            }
        }

        /// <summary>
        /// Samples the center and the four points one radius away up, left, down and right. For
        /// example, center (100,100) with radius 20 samples (100,120), (80,100), (100,80) and
        /// (120,100). The method returns false as soon as a second distinct viewport value appears;
        /// a null result is stored like any other value, since HashSet accepts null.
        /// </summary>
        private bool IsWithinSingleViewport(AnnotationMeasureRadius annotation)
        {
            var center = annotation.Center;
            var topCenter = new BBPointF(center.X, center.Y + annotation.Radius);
            var bottomCenter = new BBPointF(center.X, center.Y - annotation.Radius);
            var leftCenter = new BBPointF(center.X - annotation.Radius, center.Y);
            var rightCenter = new BBPointF(center.X + annotation.Radius, center.Y);
            var points = new List<BBPointF>(new[] { center, topCenter, leftCenter, bottomCenter, rightCenter });

            var viewPortsCollection = new HashSet<ViewPort>();

            foreach (var point in points)
            {
                var viewPortAtPoint = Redline.Core.ActivePage.ViewPortAtPoint(point);
                if (!viewPortsCollection.Contains(viewPortAtPoint))
                {
                    viewPortsCollection.Add(viewPortAtPoint);
                }

                if (viewPortsCollection.Count > 1)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The click goes to the tracker first, so the readout update that follows sees the
        /// tracker's new status.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            m_oArcTracker.MouseDownLeft(ActiveDocumentCanvas, e, pAnnotation);

            // The canvas is invalidated on click only when no annotation will be made.
            if (!_measurementsCreationContext.MakeAnnotation)
            {
                ActiveDocumentCanvas.Invalidate();
            }

            UpdateInteractionData();
        }

        /// <summary>
        /// Snapping is searched only when the tracker did not handle the move.
        /// </summary>
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            if (!m_oArcTracker.MouseMove(pDocumentCanvas, e, pAnnotation))
            {
                UnitsManager.GetSnapPointScreen(pDocumentCanvas, e, SupportSnapToContent, SupportSnapToMarkup, true);
            }
        }

        /// <summary>
        /// Same as MouseMove, but the move is taken on the active canvas while the left button is
        /// held.
        /// </summary>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (!m_oArcTracker.MouseMove(ActiveDocumentCanvas, e, pAnnotation))
            {
                UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, e, SupportSnapToContent, SupportSnapToMarkup, true);
            }
        }

        /// <summary>
        /// Returns null and changes nothing unless this is the current interaction and a temp
        /// annotation exists. Otherwise it replaces the temp annotation's measure with one built
        /// from the scale at the lookup point, or blanks its formats when no scale is found. Any
        /// radius type other than Diameter or Center never looks up a scale and always takes the
        /// blanking path.
        /// </summary>
        private PageScaleSnapshot SetTempMeasure()
        {
            if (!ReferenceEquals(InputManager.CurrentInteraction, this) || Redline.Core.TempAnnotation == null)
            {
                return null;
            }

            var revuContext = Redline.Core.RevuContextModel;
            PageScaleSnapshot scale = null;

            switch (_radiusType)
            {
                case RadiusTypeEnum.Diameter:
                    scale = revuContext.ActiveScaleModel.FindScaleAt(revuContext.ActiveDocumentContextModel.ActivePageModel, m_oArcTracker.Point1);
                    break;
                case RadiusTypeEnum.Center:
                    // If the tracker cannot yet supply metrics, no scale is looked up and the
                    // measure is blanked.
                    if (m_oArcTracker.TryGetMetrics(out var pCenter, out _, out _, out _))
                    {
                        scale = revuContext.ActiveScaleModel.FindScaleAt(revuContext.ActiveDocumentContextModel.ActivePageModel, pCenter);
                    }
                    break;
            }


            if (scale != null)
            {

                var newMeasureX = MeasureParser.MeasureDefinitionFromScale(scale.XScale, scale.Precision);
                var newMeasureY = MeasureParser.MeasureDefinitionFromScale(scale.YScale, scale.Precision);
                // Built on the temp document, because it belongs to the temp annotation rather
                // than the active document.
                var newMeasure = new Measure(Redline.Core.TempDocument);
                var measure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;

                Measure.PopulateMeasure(newMeasure, newMeasureX, newMeasureY,
                        MeasureUnitHelper.FindMatchingUnit(measure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                        MeasureUnitHelper.FindMatchingUnit(measure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                            MeasureUnitHelper.FindMatchingUnit(measure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));

                newMeasure.Rebuild();

                (Redline.Core.TempAnnotation as AnnotationMarkup).Measure = newMeasure;
            }
            else
            {
                // Since populate measure will copy the values from the tempannot, we have to clear them first.
                (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure?.SetXFormat(0, "", false, 0);
                (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure?.ClearYFormat();
                (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure?.Rebuild();
            }

            return scale;
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            m_oArcTracker.MouseUpLeft(ActiveDocumentCanvas, e, pAnnotation);
        }

        /// <summary>
        /// Only the current interaction paints. Until the first point is picked, only the snap
        /// widget is drawn. After that the tracker is drawn, SetTempMeasure refreshes the temp
        /// measure, and a distance label is drawn only when a scale was found and the length is
        /// positive. In Center mode the label statuses do not include SelectingAngle.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (!ReferenceEquals(InputManager.CurrentInteraction, this))
            {
                return;
            }

            UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            if (m_oArcTracker.Status != ArcTracker.ArcCreateStatus.SelectingPoint1)
            {
                // The pen is created per paint and disposed right after the tracker has drawn with
                // it.
                var pen = GetSelectPen(pGraphics);
                m_oArcTracker.Paint(pDocumentCanvas, pGraphics, pen);
                pen.Dispose();

                var scale = SetTempMeasure();

                // It's vital we swap over to the TempAnnotation's measure after it's created and before we
                // re-render the snap annotation as the measurement needs drawn with the page scale.
                if (_radiusType == RadiusTypeEnum.Center)
                {
                    switch (m_oArcTracker.Status)
                    {
                        case ArcTracker.ArcCreateStatus.SelectingPoint2:
                        case ArcTracker.ArcCreateStatus.SelectingPoint3:
                        case ArcTracker.ArcCreateStatus.SelectingPoint4:
                            {
                                var pStart = m_oArcTracker.Point1;
                                var pEnd = m_oArcTracker.Point2;
                                var pThird = m_oArcTracker.Point3;

                                if (GraphicUtil.ArcCenter(pStart, pEnd, pThird, out var pCenter))
                                {
                                    var measure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
                                    if (measure != null)
                                    {
                                        var centerScreen = pDocumentCanvas.PDFToScreen(pCenter);
                                        var startScreen = pDocumentCanvas.PDFToScreen(pStart);
                                        var thirdScreen = pDocumentCanvas.PDFToScreen(pThird);

                                        var len = GraphicUtil.LineLengthScaled(pStart,
                                                                               pCenter,
                                                                               measure);


                                        if (scale != null && len > 0)
                                        {
                                            // The label is placed along the segment from Point1 to
                                            // the derived center, in screen coordinates.
                                            MeasurementInteractionTextRenderHelper.DrawDistanceText(pGraphics, startScreen, centerScreen, measure, len, 0f);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                else
                {
                    switch (m_oArcTracker.Status)
                    {
                        case ArcTracker.ArcCreateStatus.SelectingPoint2:
                        case ArcTracker.ArcCreateStatus.SelectingPoint3:
                        case ArcTracker.ArcCreateStatus.SelectingPoint4:
                        case ArcTracker.ArcCreateStatus.SelectingAngle:
                            {
                                var measure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
                                if (measure != null)
                                {
                                    var r = GraphicUtil.LineLengthScaled(m_oArcTracker.Point1, m_oArcTracker.Point2, measure);

                                    if (scale != null && r > 0)
                                    {
                                        var point1 = pDocumentCanvas.PDFToScreen(m_oArcTracker.Point1);
                                        var point2 = pDocumentCanvas.PDFToScreen(m_oArcTracker.Point2);

                                        // Here the segment is passed as Point2 then Point1, both
                                        // converted to screen coordinates.
                                        MeasurementInteractionTextRenderHelper.DrawDistanceText(pGraphics, point2, point1, measure, r, 0f);
                                    }
                                }

                                break;
                            }
                    }
                }
            }

            // Runs on every paint by this interaction, including at SelectingPoint1, so the blank
            // and post-creation readouts are refreshed too.
            UpdateInteractionData();
        }

        /// <summary>
        /// When CheckCleanTempAnnotation returns true, this builds a template radius annotation
        /// with a default measure, adds a copy of it as the shared temp annotation, and then
        /// deletes the template. The temp annotation is rebuilt when it was recreated, or when a
        /// use flag is set and either the subject or the label is non-blank.
        /// </summary>
        public void BuildTempAnnotation()
        {
            var updateAnnotation = false;

            if (CheckCleanTempAnnotation<AnnotationMeasureRadius>())
            {
                var tempAnnot = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureRadius, null) as AnnotationMeasureRadius;
                if (tempAnnot != null)
                {
                    // Create a check annotation containing the default values for this type
                    // of annotation. Copy the default measure into the newly-created temp annotation.
                    tempAnnot.Caption = true;
                    var measure = new Measure(Redline.Core.TempDocument);
                    // The default measure uses the default base and target units and the default
                    // precision, with no second definition and the default area unit.
                    Measure.PopulateMeasure(measure,
                        new MeasureDefinition(MeasureUnitHelper.DefaultBaseUnit, MeasureUnitHelper.DefaultTargetUnit, "0", "0", MeasureUnitHelper.DefaultPrecision),
                        null, null, MeasureUnitHelper.DefaultAreaUnit, null);
                    measure.Rebuild();

                    tempAnnot.Measure = measure;

                    tempAnnot.Rebuild();
                }

                // The added copy, not the template, becomes the shared temp annotation. The
                // template is deleted in either case.
                Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.MeasureRadius, tempAnnot);
                updateAnnotation = true;

                //Whether we saved or not we have to delete temp annotations.
                Redline.Core.TempPage.Annotations.Delete(tempAnnot, false);
            }

            // Context subject and label are applied only when the docked tab under that key has no
            // selected item.
            if ((Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).SelectedItem == null)
            {
                var annotation = (Redline.Core.TempAnnotation as AnnotationMarkup);
                if (_measurementsCreationContext.UseSubject)
                {
                    // Whitespace-only values count as empty and are not copied. Non-blank values
                    // are copied untrimmed.
                    if (!string.IsNullOrEmpty(_measurementsCreationContext.Subject?.Trim()))
                    {
                        annotation.Subject = _measurementsCreationContext.Subject;
                    }
                }

                if (_measurementsCreationContext.UseLabel)
                {
                    if (!string.IsNullOrEmpty(_measurementsCreationContext.Label?.Trim()))
                    {
                        annotation.Label = _measurementsCreationContext.Label;
                    }
                }

                // The rebuild is requested when either flag is set and either string is non-blank.
                // For example, UseSubject with only a label set still triggers it.
                if (_measurementsCreationContext.UseSubject ||
                    _measurementsCreationContext.UseLabel)
                {
                    if (!string.IsNullOrEmpty(_measurementsCreationContext.Subject?.Trim()) ||
                        !string.IsNullOrEmpty(_measurementsCreationContext.Label?.Trim()))
                    {
                        updateAnnotation = true;
                    }
                }
            }

            if (updateAnnotation)
            {
                Redline.Core.TempAnnotation.Rebuild();
            }
        }

        /// <summary>
        /// Returns true on every call.
        /// </summary>
        public bool ShowTempAnnotationInProperties => true;
    }
}
