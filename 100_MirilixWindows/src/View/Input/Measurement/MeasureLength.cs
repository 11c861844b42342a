/*
 * Runs the interactive tool that draws a two-point length measurement on the active page and then
 * commits it as a line annotation. A left press sets the start point, mouse moves and key presses
 * move a snapped end point, and a left release more than 6 pixels from the press commits the line.
 * Start and end are stored in PDF coordinates and the mouse point in screen coordinates, and the
 * property setters snap every value they are given. On commit, the annotation is created from a
 * shared temp annotation inside an annotation batch, the page scale is checked asynchronously, and
 * the batch is either ended or cancelled. Paint draws the rubber-band line and distance text, and
 * it also pushes the angle and length text to the measurement display on every paint.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Brand;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Enums;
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
    public class MeasureLength : AInteraction, IAddAnnotation
    {
        /// <summary>
        /// Start and end points in PDF coordinates, already snapped when written through the
        /// properties; BBPointF.Empty means "not set", which Paint and UpdateInteractionData test
        /// with IsEmpty.
        /// </summary>
        private BBPointF _pdfStartPoint;
        private BBPointF _pdfEndPoint;

        /// <summary>
        /// Last mouse position in screen coordinates, snapped; KeyUp and KeyDown reuse it to
        /// recompute the end point without a mouse move.
        /// </summary>
        private BBPointF _screenMousePoint;
        /// <summary>
        /// Raw screen point of the press and then of the last release; MouseUpLeft measures the
        /// release distance from it to tell a click from a drag.
        /// </summary>
        private BBPointF _tmpPoint;
        private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();
        
        /// <summary>If <c>true</c>, in the middle of dragging.</summary>
        protected bool _isGettingLine;
        
        /// <summary>
        /// Screen positions of the line most recently committed by CreateLine; after commit the
        /// start point is cleared, so UpdateInteractionData takes the angle from these. They are
        /// cleared whenever the canvas or view may change, because screen positions go stale.
        /// </summary>
        private BBPointF _lastStartScreenPoint = BBPointF.Empty;
        private BBPointF _lastEndScreenPoint = BBPointF.Empty;
        
        /// <summary>Handles drawing display text for the current line being drawn.</summary>
        protected MeasureInteractionDisplay _dataDisplay;
        
        /// <summary>Container for the settings that are configured from the RibbonTabMeasurement</summary>
        protected readonly IMeasurementCreationContextModel _measurementCreationContext;

        /// <summary>
        /// The display type is handed to the measurement display and decides what it shows; it
        /// defaults to length.
        /// </summary>
        public MeasureLength(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, 
            string pKey, IMeasurementCreationContextModel pMeasurementModel, MeasurementDisplayType displayType = MeasurementDisplayType.Length)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _measurementCreationContext = pMeasurementModel;
            _dataDisplay = new MeasureInteractionDisplay(displayType);
        }
        /// <summary>
        /// Accepts every set of document security flags, so this check never blocks the tool.
        /// </summary>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return true;
        }
        /// <summary>
        /// The display is bound to the current canvas and input manager before use, and the cached
        /// screen points are cleared so the angle of a line from an earlier session is not shown.
        /// </summary>
        public override void Init()
        {
            base.Init();

            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);

            _lastStartScreenPoint = BBPointF.Empty;
            _lastEndScreenPoint = BBPointF.Empty;
        }
        /// <summary>
        /// Restoring rebinds the display and clears the cached screen points in the same way as
        /// Init.
        /// </summary>
        public override void Restore()
        {
            base.Restore();

            _dataDisplay.Init(ActiveDocumentCanvas, InputManager);

            _lastStartScreenPoint = BBPointF.Empty;
            _lastEndScreenPoint = BBPointF.Empty;
        }
        /// <summary>
        /// Refreshes the given view before the switch takes place.
        /// </summary>
        public override void OnBeforeViewSwitch(DocumentView pDocumentView)
        {
            base.OnBeforeViewSwitch(pDocumentView);

            ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentView);
        }
        /// <summary>
        /// A view switch abandons any line in progress: the fields are written directly so Empty is
        /// stored without snapping, and GettingLine is cleared so a drag cannot continue in the new
        /// view.
        /// </summary>
        public override void OnViewSwitch(DocumentView pDocumentView)
        {
            base.OnViewSwitch(pDocumentView);

            _dataDisplay.OnViewSwitch(pDocumentView);
            
            _lastStartScreenPoint = BBPointF.Empty;
            _lastEndScreenPoint = BBPointF.Empty;

            _pdfEndPoint = BBPointF.Empty;
            _pdfStartPoint = BBPointF.Empty;
            _tmpPoint = BBPointF.Empty;
            GettingLine = false;

            ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentView);
        }
        /// <summary>
        /// The display is reset only when a different interaction takes over; switching to this
        /// same interaction keeps its text.
        /// </summary>
        public override void OnBeforeInteractionModeSwitch(AInteraction pNewMode, bool pPush)
        {
            base.OnBeforeInteractionModeSwitch(pNewMode, pPush);

            if (pNewMode != this)
            {
                _dataDisplay.Reset();
            }
        }
        public override string Message => CoreLoc.Translated.StrMeasureLengthMsg;


        /// <summary>Is the interaction active. This indicates if we are in the middle of a draw operation</summary>
        protected bool GettingLine
        {
            get => this._isGettingLine;
            set => this._isGettingLine = value;
        }
        /// <summary>Gets / sets the snap point in PDF co-ordinates</summary>
        protected BBPointF PDFStartPoint
        {
            get => this._pdfStartPoint;
            // The value is snapped before being stored, so reading it back can return a different
            // point than the one assigned.
            set => this._pdfStartPoint = UnitsManager.GetSnapPointPDF(ActiveDocumentCanvas, value);
        }
        /// <summary>Gets / sets the snap point in PDF co-ordinates</summary>
        protected BBPointF ScreenStartPoint
        {
            // The screen getter converts the stored PDF point on every read, so it follows zoom
            // and scroll; the setter converts to PDF first and then snaps in PDF space.
            get => this.ActiveDocumentCanvas.PDFToScreen(this._pdfStartPoint);
            set
            {
                var c = this.ActiveDocumentCanvas;
                this._pdfStartPoint = this.UnitsManager.GetSnapPointPDF(c, c.ScreenToPDF(value));
            }
        }
        /// <summary>Gets / sets the snap point in PDF co-ordinates</summary>
        protected BBPointF PDFEndPoint
        {
            get => this._pdfEndPoint;
            set => this._pdfEndPoint = UnitsManager.GetSnapPointPDF(ActiveDocumentCanvas, value);
        }
        /// <summary>Gets / sets the snap point in PDF co-ordinates</summary>
        protected BBPointF ScreenEndPoint
        {
            // Same conversion as the start point: stored in PDF space, snapped after converting
            // from screen.
            get => this.ActiveDocumentCanvas.PDFToScreen(this._pdfEndPoint);
            set
            {
                var c = this.ActiveDocumentCanvas;
                this._pdfEndPoint = this.UnitsManager.GetSnapPointPDF(c, c.ScreenToPDF(value));
            }
        }
        /// <summary>Gets / sets the snap point in PDF co-ordinates</summary>
        protected BBPointF PDFMousePoint
        {
            // The inverse of the start and end properties: the value is stored in screen space, so
            // the setter snaps in PDF space and converts the result back to screen.
            get => this.ActiveDocumentCanvas.ScreenToPDF(this._screenMousePoint);
            set
            {
                var c = this.ActiveDocumentCanvas;
                this._screenMousePoint = c.PDFToScreen(this.UnitsManager.GetSnapPointPDF(c, value));
            }
        }
        /// <summary>Gets / sets the snap point in screen co-ordinates.</summary>
        protected BBPointF ScreenMousePoint
        {
            get => this._screenMousePoint;
            // Snaps in screen space, unlike the PDF-based setters above.
            set => this._screenMousePoint = UnitsManager.GetSnapPointScreen(ActiveDocumentCanvas, value);
        }

        public override Cursor Cursor => CursorManager.Measure;

        /// <summary>
        /// Writes the fields directly so Empty is stored without snapping, and ends any drag;
        /// CreateLine calls this so the next measurement starts fresh.
        /// </summary>
        public override void Reset()
        {
            _pdfStartPoint = BBPointF.Empty;
            _pdfEndPoint = BBPointF.Empty;
            _screenMousePoint = BBPointF.Empty;
            GettingLine = false;
            _tmpPoint = BBPoint.Empty;
            base.Reset();
        }

        /// <summary>
        /// Auto-panning follows the mouse only while a line is being dragged.
        /// </summary>
        protected override AutoPanTypeEnu AutoPan => _isGettingLine ? AutoPanTypeEnu.MouseMove : base.AutoPan;
        
        /// <summary>
        /// If this interaction supports the selecting annotations by clicking.
        /// </summary>
        public override bool AllowAnnotationSelection => false;

        /// <summary>
        /// If true, viewports should be drawn in the Draw Buffer.  If set to false the viewports will be drawn on this interactions temp context. 
        /// </summary>
        public override bool DrawViewportsInDrawBuffer => _measurementCreationContext.HighlightViewports;

        /// <summary>
        /// Starts a line only when none is in progress, so a second press during a click-move-click
        /// sequence is ignored. Start, mouse and end all get the press point, giving a zero-length
        /// line. SetTempMeasure runs before UpdateInteractionData so the length is formatted with
        /// the scale found at the new start point.
        /// </summary>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (!GettingLine)
            {
                _tmpPoint = new BBPointF(e.X, e.Y);
                ScreenMousePoint = _tmpPoint;
                ScreenStartPoint = _tmpPoint;
                SetScreenEndPoint(_tmpPoint);
                GettingLine = true;
                
                SetTempMeasure();
                UpdateInteractionData();
            }
        }

        /// <summary>
        /// Finds the scale region at the start point on the active page. If one is found, a fresh
        /// Measure is built from its X and Y scales and precision and placed on the temp
        /// annotation. Otherwise the temp measure's X format is reset and its Y format cleared.
        /// Returns the found scale or null, and Paint uses null to skip the distance text.
        /// </summary>
        protected PageScaleSnapshot SetTempMeasure()
        {
            //when we are no longer the active interaction do not attempt to set temp annotation measure
            //needed because of ReplacesEntireAreaBeforeKeyboardEntry for MeasureArea
            if (InputManager.CurrentInteraction != this)
            {
                // Returning null here also makes Paint treat the line as unscaled.
                return null;
            }

            var revu = Redline.Core.RevuContextModel;
            var activeScale = revu.ActiveScaleModel.FindScaleAt(revu.ActiveDocumentContextModel.ActivePageModel,
                PDFStartPoint);

            if (activeScale != null)
            {
                // Separate definitions are built because a scale region can have different X and Y
                // scales.
                var sDef = MeasureParser.MeasureDefinitionFromScale(activeScale.XScale, activeScale.Precision);
                var yDef = MeasureParser.MeasureDefinitionFromScale(activeScale.YScale, activeScale.Precision);
                var clone = new Measure(Redline.Core.TempDocument);

                var cachedMarkup = (Redline.Core.TempAnnotation as AnnotationMarkup);
                var cachedMeasure = cachedMarkup.Measure;
                // The distance, area and volume units of the current temp measure are matched
                // against the supported unit lists, so the new measure keeps the user's chosen
                // units under the new scale.
                Measure.PopulateMeasure(clone, sDef, yDef,
                    MeasureUnitHelper.FindMatchingUnit(cachedMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                    MeasureUnitHelper.FindMatchingUnit(cachedMeasure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                    MeasureUnitHelper.FindMatchingUnit(cachedMeasure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
                // The measure is rebuilt before it replaces the temp annotation's measure, so it
                // is complete when it is assigned.
                clone.Rebuild();
                (Redline.Core.TempAnnotation as AnnotationMarkup).Measure = clone;
            }
            else
            {
                (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure?.SetXFormat(0, "", false, 0);
                (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure?.ClearYFormat();
                (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure?.Rebuild();
            }

            return activeScale;
        }
        /// <summary>
        /// Commits the line on release. The method is async void, so the scale check runs after
        /// this handler has returned to the input loop, and exceptions before the catch cannot
        /// reach the caller. Every path that opens the batch ends or cancels it.
        /// </summary>
        public override async void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (_isGettingLine)
            {
                // A release within 6 pixels of the press on both axes is treated as a click and
                // ignored; for example, press at (100,100) and release at (104,97). The line stays
                // in progress and follows the mouse until the next release, which gives
                // click-move-click drawing.
                if (Math.Abs(e.X - _tmpPoint.X) < 6 && Math.Abs(e.Y - _tmpPoint.Y) < 6)
                {
                    return;
                }
                _tmpPoint = e.Location.ToBB();

                var sp = new BBPointF(e.X, e.Y);

                ScreenMousePoint = sp;
                SetScreenEndPoint(sp);

                // The snapped PDF points are compared; if both snap to the same point, nothing is
                // committed and the line stays in progress.
                if (PDFStartPoint != PDFEndPoint)	// Ensure that points are actually different
                {
                    // The drag is ended before the await, so mouse moves during the scale check do
                    // not move the end point.
                    GettingLine = false;

                    var curDoc = ActiveDocumentCanvas.DocumentContext.Document;

                    // Groups the new annotation and any scale change into one batch on the current
                    // document, labelled as adding markup.
                    BatchAnnotationManager.Begin(curDoc, CoreLoc.Translated.StrAddMarkup,
                        (ActiveDocumentCanvas.DocumentContext).GetPagePosition());

                    try
                    {
                        AnnotationMarkup annotation = Redline.Core.TempAnnotation as AnnotationMarkup;
                        // A reference to the temp annotation is kept because annotation is
                        // replaced by the newly created one when annotations are made, and its
                        // measure is still needed for units later.
                        var cachedTempAnnotation = Redline.Core.TempAnnotation as AnnotationMarkup;

                        // The start point is captured now because CreateLine calls Reset, after
                        // which PDFStartPoint is Empty.
                        var cachedStart = PDFStartPoint;

                        if (_measurementCreationContext.MakeAnnotation)
                        {
                            CreateLine(PDFStartPoint, PDFEndPoint);
                            annotation = Redline.Core.ActiveDocumentContext.ActiveAnnotation as AnnotationMarkup;
                        }

                        var leaderLengthChanged = false;

                        // The scale check is built for the active page at the captured start
                        // point; WasScaleUpdated reports whether it changed the scale.
                        var scaleChecker = ScaleCheckerFactory.CreateLimitedPages(Redline.Core.ActivePage, cachedStart,
                            true, InputManager);

                        var success = await scaleChecker.CheckScale();
                        leaderLengthChanged = scaleChecker.WasScaleUpdated;

                        // An analytics event is sent when the check fails or changes the scale.
                        if (!success || leaderLengthChanged)
                        { UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.Measure, "SetScale.FromMeasuring"); }

                        // A failed check cancels the batch and hands control back to the default
                        // interaction.
                        if (!success)
                        {
                            BatchAnnotationManager.Cancel(curDoc);
                            InputManager.SetDefaultInteraction();
                            return;
                        }
                        
                        // After a scale change, the annotation's measure is rebuilt from the
                        // active scale model, with the units of the temp measure matched into the
                        // supported lists. The sequence is Edit, then the new measure, then
                        // ReformatMeasure and Rebuild, and finally a PDF refresh so the label
                        // shows values under the new scale.
                        if (leaderLengthChanged && annotation != null)
                        {
                            annotation.Edit();

                            var scale = Redline.Core.RevuContextModel.ActiveScaleModel;
                            
                            var sDef = MeasureParser.MeasureDefinitionFromScale(scale.XScale, scale.Precision);
                            var yDef = MeasureParser.MeasureDefinitionFromScale(scale.YScale, scale.Precision);
                            var clone = new Measure(annotation.Document);

                            var cachedMeasure = cachedTempAnnotation.Measure;
                            Measure.PopulateMeasure(clone, sDef, yDef,
                                MeasureUnitHelper.FindMatchingUnit(cachedMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                                MeasureUnitHelper.FindMatchingUnit(cachedMeasure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                                MeasureUnitHelper.FindMatchingUnit(cachedMeasure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
                            clone.Rebuild();
                            annotation.Measure = clone;
                            annotation.ReformatMeasure();
                            annotation.Rebuild();
                            ((IRefreshView)Redline.Core).DoViewRefresh(annotation.Document, GraphicsUtil.RefreshFlags.PDF);
                        }

                        var hasAnnotation = _measurementCreationContext.MakeAnnotation;

                        // The batch is kept only if something was recorded: a new annotation or a
                        // scale change. Its label is "add X" for an annotation and "set page
                        // scale" otherwise, and in every other case the batch is cancelled.
                        if (hasAnnotation || leaderLengthChanged)
                        {
                            // Annotations whose label references columns get an extra edit,
                            // reformat and rebuild before the batch ends.
                            if (annotation.LabelReferencesColumns)
                            {
                                annotation.EditReformatMeasureRebuild();
                            }
                            
                            BatchAnnotationManager.End(curDoc,
                                annotation != null ? string.Format(CoreLoc.Translated.StrAddX, annotation.DisplayText) : CoreLoc.Translated.StrSetPageScale,
                                AnnotationImages.GetImage(annotation));
                        }
                        else
                        {
                            BatchAnnotationManager.Cancel(curDoc);
                        }

                        // Without a new annotation nothing else redraws the page, so the canvas is
                        // invalidated to erase the rubber-band line.
                        if (!hasAnnotation)
                        {
                            ActiveDocumentCanvas.Invalidate();
                        }
                    }
                    catch
                    {
                        // Any exception cancels the batch and is not rethrown.
                        BatchAnnotationManager.Cancel(curDoc);
                    }
                }
            }
        }
        /// <summary>
        /// The snap query runs on every move, even when no line is in progress, and its result is
        /// discarded. While a line is in progress, the mouse point and end point follow the cursor.
        /// </summary>
        public override void MouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
        {
            UnitsManager.GetSnapPointScreen(pDocumentCanvas, new BBPoint(e.X, e.Y), true, true, true);

            if (_isGettingLine)
            {
                var sp = new BBPointF(e.X, e.Y);

                ScreenMousePoint = sp;
                SetScreenEndPoint(sp);
            }
        }

        /// <summary>
        /// Left-button drags use the same path as plain moves on the active canvas.
        /// </summary>
        public override void MouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            this.MouseMove(this.ActiveDocumentCanvas, e, pAnnotation);
        }

        /// <summary>
        /// A released key can change SHIFT, which toggles orthogonal snapping, so the end point is
        /// recomputed at the last mouse position.
        /// </summary>
        public override void KeyUp(KeyEventArgs e)
        {
            if (_isGettingLine)
            {
                SetScreenEndPoint(ScreenMousePoint);
            }
            base.KeyUp(e);
        }

        /// <summary>
        /// A pressed key is handled the same way as KeyUp before the base class handles it, and the
        /// base result is returned unchanged.
        /// </summary>
        public override bool KeyDown(KeyEventArgs e)
        {
            if (_isGettingLine)
            {
                SetScreenEndPoint(ScreenMousePoint);
            }
            var pressed = base.KeyDown(e);

            return pressed;
        }

        /// <summary>Updates the interaction data with measure information of the current line.</summary>
        protected virtual void UpdateInteractionData()
        {
            // Two cases. While a start point exists, the text is taken from the line being drawn
            // and the temp annotation's measure. After commit, Reset has cleared the start point,
            // so the text comes from the active line annotation instead.
            var cachedStart = PDFStartPoint;
            if (!cachedStart.IsEmpty)
            {
                var newAnnot = Redline.Core.TempAnnotation as AnnotationLine;
                var newMeasure = newAnnot?.Measure;
                if (newAnnot == null || newMeasure == null)
                {
                    _dataDisplay.UpdateData("", "");
                }
                else
                {
                    // The scaled length is divided by a factor derived from the annotation's slope
                    // type, slope and pitch run.
                    var pitchFactor = MeasurementHelpers.GetSlopePitchFactor(newAnnot.SlopeType, newAnnot.Slope, newAnnot.PitchRun);

                    var start = ScreenStartPoint;
                    var cachedEnd = PDFEndPoint;
                    // With no end point yet, end equals start, so the vector and the angle are
                    // taken from a zero-length line.
                    var end = cachedEnd.IsEmpty ? ScreenStartPoint : ScreenEndPoint;
                    // The angle is measured between the vector (0,1) and the screen vector from
                    // start to end.
                    var angle = GraphicUtil.VectorAngle(new BBPointF(0, 1), end - start);
                    
                    var angleString = newMeasure?.FormatAngleScaled(angle);
                    
                    var cachedScreenStart = PDFStartPoint;
                    var cachedScreenEnd = PDFEndPoint;
                    cachedEnd = cachedScreenEnd;
                    // Falling back to the start point gives a length of 0 when no end point
                    // exists.
                    var pdfEnd = cachedEnd.IsEmpty ? cachedScreenStart : cachedScreenEnd; // Returns length of 0 if end is empty
                    var scale = Redline.Core.RevuContextModel.ActiveScaleModel.FindScaleAt(Redline.Core.RevuContextModel.ActiveDocumentContextModel.ActivePageModel,
                        cachedScreenStart);
                    var length = GraphicUtil.LineLengthScaled(cachedScreenStart, pdfEnd, newMeasure);
                    
                    length = (float)(length / pitchFactor);
                    // The length text is left empty when no scale region covers the start point,
                    // while the angle text is still shown.
                    var iLength = scale == null ? "" : newMeasure.FormatDistanceScaled(length);

                    _dataDisplay.UpdateData(angleString ?? "", iLength);
                }
            }
            else
            {
                // After a commit, the length comes from the active line annotation's own PDF
                // points and the angle from the screen points cached in CreateLine.
                if (ActiveDocumentCanvas.DocumentContext.ActiveAnnotation is AnnotationLine annot)
                {
                    var measurement = annot.Measure;
                    if (measurement == null)
                    {
                        _dataDisplay.UpdateData("", "");
                    }
                    else
                    {
                        var pitchFactor = MeasurementHelpers.GetSlopePitchFactor(annot.SlopeType, annot.Slope, annot.PitchRun);

                        var start = _lastStartScreenPoint;
                        var end = _lastEndScreenPoint;

                        var pStart = annot.StartPoint;
                        var pEnd = annot.EndPoint;
                        var length = GraphicUtil.LineLengthScaled(pStart, pEnd, measurement);
                        length = (float)(length / pitchFactor);
                        var iLength = measurement.FormatDistanceScaled(length);

                        var angle = GraphicUtil.VectorAngle(new BBPointF(0, 1), end - start);
                        var angleString = measurement?.FormatAngleScaled(angle);

                        _dataDisplay.UpdateData(angleString, iLength);
                    }
                }
                else
                {
                    _dataDisplay.UpdateData("", "");
                }
            }
        }

        /// <summary>
        /// Draws nothing when another interaction is current. Otherwise it draws the snap widget,
        /// then the rubber-band line and its distance text when both points exist, and it refreshes
        /// the display text on every paint.
        /// </summary>
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
	        //If we are no longer the active interaction do not paint
	        //Needed because of ReplacesEntireAreaBeforeKeyboardEntry for MeasureArea
	        if (InputManager.CurrentInteraction != this)
	        {
		        return;
	        }

            UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);

            var startPoint = PDFStartPoint;
            var endPoint = PDFEndPoint;

            // The line is drawn only when both start and end are set, in screen coordinates, with
            // a solid selection pen that is disposed straight after.
            if (!startPoint.IsEmpty)
            {
                if (!endPoint.IsEmpty)
                {
                    var start = ScreenStartPoint;
                    var end = ScreenEndPoint;

                    //Draw annotation in screen Co-ords
                    var pen = GetSelectPen(pGraphics);
                    pen.SetDashPattern(PDFDashStyle.Solid);
                    pGraphics.DrawLine(pen, start, end);
                    pen.Dispose();

                    //Draw Text on line using PDF settings so that it matches the text when it's inputted
                    var pdfStartPoint = PDFStartPoint;
                    var pdfEndPoint = PDFEndPoint;
                    // The temp measure is rebuilt on each paint so the text follows the scale
                    // region at the current start point. Distance text is drawn only when a scale
                    // was found and the measure exists.
                    PageScaleSnapshot activeScale = SetTempMeasure();
                    var cachedMarkup = (Redline.Core.TempAnnotation as AnnotationMarkup);
                    var cachedMeasure = cachedMarkup.Measure;
                    if (cachedMeasure != null && activeScale != null)
                    {
                        var length = GraphicUtil.LineLengthScaled(pdfStartPoint, pdfEndPoint, cachedMeasure);
                        MeasurementInteractionTextRenderHelper.DrawDistanceText(pGraphics, start, end, cachedMeasure, length);
                    }
                }
            }

            // Runs even when no line is being drawn, so the display keeps showing the last
            // committed line.
            UpdateInteractionData();
        }

        /// <summary>
        /// Sets the end point and invalidates only the screen area the line covered before and
        /// after the change.
        /// </summary>
        protected virtual void SetScreenEndPoint(BBPointF pEndPoint)
        {
            var canvas = ActiveDocumentCanvas;

            // SHIFT inverts the orthogonal-snap setting: with the setting off, holding SHIFT
            // snaps; with it on, holding SHIFT draws freely.
            var shift = this.InputManager.SHIFTDown ^ _measurementCreationContext.SnapOrthogonal;
            PDFVectorDataSnapAngle snapType = default(PDFVectorDataSnapAngle);   
            BBPointF newPoint = BBPointF.Empty; 
            
            if (shift)
            {
                // The angle-snapped point is computed in PDF space relative to the start and
                // returns the snap type, then it is converted back to screen.
                BBPointF shiftPointScreen = canvas.ScreenToPDF(pEndPoint);
                var start = PDFStartPoint;
                newPoint = GetShiftPoint(shiftPointScreen, start, out snapType);
                pEndPoint = canvas.PDFToScreen(newPoint);
            }
            
            //Invalidation code
            Region r = new Region();
            // The old line's bounds are added before the end point changes, so the invalidation
            // also erases the previous line.
            if (!this.PDFEndPoint.IsEmpty)
            {
                r.Union(canvas.PDFToScreen(new BBRectangleF(this.PDFStartPoint.X, this.PDFStartPoint.Y, this.PDFEndPoint.X - this.PDFStartPoint.X, this.PDFEndPoint.Y - this.PDFStartPoint.Y)).ToGDI());
            }

            if (shift)
            {
                // The snapped point is written straight to the field with its snap type, so the
                // ScreenEndPoint setter does not snap it again without the angle.
                _pdfEndPoint = base.UnitsManager.GetSnapPointPDF(canvas, newPoint, snapType, false, false, false);
            }
            else
            {
                // Without SHIFT, the setter converts from screen and applies normal snapping.
                ScreenEndPoint = pEndPoint;
            }

            // The new line's bounds are added after the change; the region is then invalidated and
            // disposed.
            r.Union(canvas.PDFToScreen(new BBRectangleF(this.PDFStartPoint.X, this.PDFStartPoint.Y, this.PDFEndPoint.X - this.PDFStartPoint.X, this.PDFEndPoint.Y - this.PDFStartPoint.Y)).ToGDI());
            canvas.Invalidate(r);
            r.Dispose();
        }
        
        /// <summary>
        /// Subclasses return true to make CreateLine call OverrideMeasurementFromContext on each
        /// new annotation.
        /// </summary>
        protected virtual bool OverridesMeasureTabUpdating => false;
        
        /// <summary>
        /// Adds a line annotation to the active page using the temp annotation as template, sets
        /// its points, and gives it a measure from the scale at the start point. It then resets the
        /// tool, makes the line active, refreshes, and logs analytics. Returns without adding
        /// anything when the canvas has no document context.
        /// </summary>
        protected virtual void CreateLine(BBPointF a, BBPointF b)
        {
            var docContext = ActiveDocumentCanvas.DocumentContext;
            if (docContext == null) { return; }

            var tempAnnotation = Redline.Core.ActivePage.Annotations.Add(AnnotationTypeEnu.Line, Redline.Core.TempAnnotation as AnnotationLine) as AnnotationLine;

            // A negative leader length copied from the template is made positive.
            tempAnnotation.LeaderLength = Math.Abs(tempAnnotation.LeaderLength);
            
            tempAnnotation.SetLinePoints(a, b, false);
            // The screen positions are cached for UpdateInteractionData, which needs them after
            // Reset clears the points.
            _lastStartScreenPoint = ActiveDocumentCanvas.PDFToScreen(a);
            _lastEndScreenPoint = ActiveDocumentCanvas.PDFToScreen(b);

            var revu = Redline.Core.RevuContextModel;
            // PDFStartPoint is still valid here only because Reset runs later in this method.
            var activeScale = revu.ActiveScaleModel.FindScaleAt(revu.ActiveDocumentContextModel.ActivePageModel,
                PDFStartPoint);

            if (activeScale != null)
            {
                var clone = new Measure(Redline.Core.ActiveDocument);
                var cachedMeasure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
                
                var sDef = MeasureParser.MeasureDefinitionFromScale(activeScale.XScale, activeScale.Precision);
                var yDef = MeasureParser.MeasureDefinitionFromScale(activeScale.YScale, activeScale.Precision);
                Measure.PopulateMeasure(clone, sDef, yDef, 
                    MeasureUnitHelper.FindMatchingUnit(cachedMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                    MeasureUnitHelper.FindMatchingUnit(cachedMeasure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                    MeasureUnitHelper.FindMatchingUnit(cachedMeasure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
                
                clone.Rebuild();
                // The finished clone is wrapped in a new Measure bound to the active document
                // before it is assigned.
                tempAnnotation.Measure = new Measure(Redline.Core.ActiveDocument, clone);
            }
            else
            {
                // Without a scale region, the copied measure's X format is reset and its Y format
                // cleared.
                var cachedMeasure = tempAnnotation.Measure;
                cachedMeasure?.SetXFormat(0, "", false, 0);
                cachedMeasure?.ClearYFormat(); //Leave Y because it defaults
                cachedMeasure?.Rebuild();
            }

            // Cover the case when that default setting for adding a label to a measurement is on.
            tempAnnotation.UpdateMeasurementTypes(false);

            if (OverridesMeasureTabUpdating)
            { tempAnnotation.OverrideMeasurementFromContext(); }

            tempAnnotation.MoveToBoundingBox(tempAnnotation.Rect, 0, 0, 1, 1, false);

            // Must follow every use of the start and end points above, because it clears them and
            // ends the drag.
            Reset();

            // MouseUpLeft reads the new line back through the active annotation right after this
            // call.
            docContext.ActiveAnnotation = tempAnnotation;
            
            ((IRefreshView)Redline.Core).DoViewRefresh(tempAnnotation.Document, GraphicsUtil.RefreshFlags.PDF);

            CreateMeasureLengthLogAnalytics(tempAnnotation);
        }

        /// <summary>
        /// Records that a measurement was added and its line style, plus an extra event when its
        /// endpoints fall in different viewports.
        /// </summary>
        private void CreateMeasureLengthLogAnalytics(AnnotationLine annotation)
        {
            Analytics.EventTrack(AnalyticsCategory.Measurements, "MeasurementAdded");
            AnalyticsHelpers.TrackLineStyle(Revu.Application.LineSetManager.MatchStyleItem2(annotation), 
                (AnnotationMarkup) annotation, "AddMarkupWithLineStyle");
            if (!IsWithinSingleViewport(annotation))
            {
                Analytics.EventTrack(AnalyticsCategory.Measurements, "SpansOutsideViewport");
            }
        }
        
        private bool IsWithinSingleViewport(AnnotationLine annotation)
        {
            // The endpoints count as being in one viewport when both lookups return the same
            // object, which in C# includes both being null.
            var startViewport = Redline.Core.ActivePage.ViewPortAtPoint(annotation.StartPoint);
            var endViewPort = Redline.Core.ActivePage.ViewPortAtPoint(annotation.EndPoint);

            return startViewport == endViewPort;
        }

        /// <summary>Called when user starts a new measurement, to setup the temp annotation.</summary>
        public virtual void BuildTempAnnotation()
        {
            // Builds the temp line annotation only when CheckCleanTempAnnotation reports that one
            // is needed, and then reapplies subject and label settings when no tool chest item is
            // selected. The temp annotation is rebuilt once at the end if anything changed.
            var rebuild = false;

            if (CheckCleanTempAnnotation<AnnotationLine>())
            {
                // The configured annotation acts only as a template: it is added again as the
                // source of the real temp annotation and then deleted.
                var newAnnot = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Line, null) as AnnotationLine;

                // use the decimal point when running in a decimal-point locale. Use plain value when in fractional locale.            
                newAnnot.SlopeType = Application.CurrentCulture.Name == "en-US"
                    ? SlopeTypeEnum.Pitch : SlopeTypeEnum.Grade;

                //Sets Measurement Text Alignment and Default Color(Red) For All New Measurement Annots
                newAnnot.RichText.SetStyle(DradeZa.Fonts.RichText.PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center);
                newAnnot.RichText.SetStyle(DradeZa.Fonts.RichText.PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.Red);
                newAnnot.Caption = true;
                newAnnot.BorderWidth = 1;
                newAnnot.Color = BBColor.Red;
                newAnnot.Subject = AnnotationLine.MEASURE_LENGTH;

                // The initial measure uses the default units, precision and "0" strings;
                // SetTempMeasure replaces it with one based on the scale at the start point.
                var measure = new Measure(Redline.Core.TempDocument);

                Measure.PopulateMeasure(measure, new MeasureDefinition(MeasureUnitHelper.DefaultBaseUnit, MeasureUnitHelper.DefaultTargetUnit, "0", "0", MeasureUnitHelper.DefaultPrecision),
                                                      null, null, MeasureUnitHelper.DefaultAreaUnit, null);

                measure.Rebuild();

                newAnnot.Measure = measure;

                // The depth number format follows the active X scale's first target unit, falling
                // back to the default target unit when any part of that chain is null.
                var curUnitItem = Redline.Core.RevuContextModel?.ActiveScaleModel?.XScale?.TargetUnit?.FirstMeasureUnit;

                if (curUnitItem == null)
                {
                    curUnitItem = MeasureUnitHelper.DefaultTargetUnit.FirstMeasureUnit;
                }
                //create number format chain
                newAnnot.DepthUnit = newAnnot.Measure.CreateNumberFormatChain(curUnitItem.Conversion, curUnitItem.Unit,
                    MeasureUnitHelper.DefaultPrecision.PrecisionDecimalAlternate);
                // Sets the correct measurement types
                newAnnot.UpdateMeasurementTypes(false);
                // A subject or label is applied only when its option is on and the text is not
                // blank; whitespace-only text is ignored.
                if (_measurementCreationContext.UseSubject)
                {
                    if (!string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()))
                        newAnnot.Subject = _measurementCreationContext.Subject;
                }
                if (_measurementCreationContext.UseLabel)
                {
                    if (!string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
                        newAnnot.Label = _measurementCreationContext.Label;
                }
                newAnnot.Rebuild();

                // The copy made from the template becomes the shared temp annotation used by the
                // interaction.
                Redline.Core.TempAnnotation =
                    Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.Line, newAnnot) as AnnotationLine;
                rebuild = true;

                // Don't keep around in temp page after we're done
                Redline.Core.TempPage.Annotations.Delete(newAnnot, false);
            }

            // Gets set on annotation creation to fix labels referencing bug. At this point, we likely do not know the 
            // context of the annot to have the context available when making the annot.
            //  1) When using a custom tool, a subject/label should not be applied until annot creation based on user input because the
            //     label/subject state can be changed by the tool.
            //  2) When using the measurement tool, the context should be our settings the user has configured from the Measurements tab.
            //  So in this case, 1), use following code. In 2), skip this following code.
            if ((Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest).SelectedItem == null)
            {
                // Runs whether or not the template was just rebuilt, so the current subject and
                // label settings reach an existing temp annotation too.
                var annotationMarkup = Redline.Core.TempAnnotation as AnnotationMarkup;
                if (_measurementCreationContext.UseSubject)
                {
                    if (!string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()))
                        annotationMarkup.Subject = _measurementCreationContext.Subject;
                }
                if (_measurementCreationContext.UseLabel)
                {
                    if (!string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
                        annotationMarkup.Label = _measurementCreationContext.Label;
                }

                // Because the custom tool may have non-default settings, we need to rebuild the temp annotation to show the new labels/subject as a user would see them when making this kind of annot
                if (_measurementCreationContext.UseSubject || _measurementCreationContext.UseLabel)
                {
                    // A rebuild is requested when either option is on and either text is
                    // non-blank.
                    if (!string.IsNullOrEmpty(_measurementCreationContext.Subject?.Trim()) ||
                        !string.IsNullOrEmpty(_measurementCreationContext.Label?.Trim()))
                    {
                        rebuild = true;
                    }
                }
            }


            if (rebuild) Redline.Core.TempAnnotation.Rebuild();
        }

        /// <summary>
        /// Reports that the temp annotation should be shown in the properties panel.
        /// </summary>
        bool IAddAnnotation.ShowTempAnnotationInProperties => true;
    }
}
