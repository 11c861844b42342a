/*
 * Lets a user sketch a polyline on a PDF page either by clicking or by typing a length and
 * rotation into a floating widget that follows the cursor. A left click first looks up the page
 * scale at the clicked point. If there is none, it runs a scale check and returns to the default
 * interaction. Otherwise it replaces the temporary annotation's Measure with one built from that
 * scale before the base adds the vertex. While the pointer moves, the widget shows length and
 * rotation from the last vertex; when widget values change, GetPointFromValues turns them back
 * into a PDF point and moves the mouse point and cursor there. The widget, captured canvas and
 * unit override are cleared by Reset, which also runs on page or document switches.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Core.Localization;
using Mirilix.Core.Graphics;
using System;
using Mirilix.Core.Entitlement;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.Controls.MeasureInput;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.View.Input.SketchToScale
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The widget is handed this instance and uses the IMeasureInputInteraction and
    /// ISegmentsInteraction members below. Annotation selection, vertex, content and grid snapping,
    /// and rectangle mode are all turned off.
    /// </summary>
    public abstract class SelectPolySketchToScale : SelectPolyOrRectangle, IMeasureInputInteraction, ISegmentsInteraction
    {
        /// <summary>
        /// Created when the first vertex is added and disposed in Reset or when a new one is
        /// created, so it is null before drawing begins; IsValidState, HandleStateChanged and
        /// FinishDrawing read it without a null check.
        /// </summary>
        private SketchToScaleWidget m_oWidget;
        /// <summary>
        /// Unit picked in the widget via ChangeDistanceUnit; null means the measure's own distance
        /// unit is used, and Reset clears it.
        /// </summary>
        private MeasureUnit m_unitOverride;
        /// <summary>
        /// Threshold in screen pixels used by HasMovedEnough.
        /// </summary>
        private const double EPSILON = 1;
        /// <summary>
        /// Keys that identify the two widget items for GetValue, SetValue and GetUnit.
        /// </summary>
        private const string LENGTH = "Length";
        private const string ROTATION = "Rotation";
        /// <summary>
        /// Captured in BeginDrawing; GetPageRotation and the switch handlers read it.
        /// </summary>
        private DocumentCanvas m_oCanvas;
        /// <summary>
        /// Milliseconds derived from UtcNow ticks, stamped in IsValidPoint and compared in
        /// IsUsingMouse; Init sets it to 0.
        /// </summary>
        protected double m_dLastMouseMoveTimeStamp;

        /// <summary>
        /// Null when the temporary annotation is not an AnnotationMarkup; callers dereference it
        /// after checking that this is the current interaction.
        /// </summary>
        private Measure CurrentMeasurement => (Redline.Core.TempAnnotation as AnnotationMarkup)?.Measure;

        public SelectPolySketchToScale(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oCanvas = null;
        }

        public override bool AllowAnnotationSelection => false;

        protected override bool AllowSnapVerts => false;

        public override bool SupportSnapToContent => false;

        public override bool SupportSnapToGrid => false;

        /// <summary>
        /// Auto-panning happens only while the pointer counts as in use, so the view does not pan
        /// while values are being typed into the widget.
        /// </summary>
        protected override bool AutoPanFilter(Point pScreenPoint)
        {
            return IsUsingMouse && base.AutoPanFilter(pScreenPoint);
        }

        /// <summary>
        /// True while Shift is down, or when IsValidPoint ran within the last 50 ms; for example, a
        /// stamp at 1000 ms gives true at 1030 ms and false at 1060 ms.
        /// </summary>
        public bool IsUsingMouse
        {
            get
            {
                if (SHIFTDown)
                {
                    return true;
                }
                const double ELAPSED_TIME = 50;
                return (new TimeSpan(DateTime.UtcNow.Ticks).TotalMilliseconds - m_dLastMouseMoveTimeStamp) < ELAPSED_TIME;
            }
        }

        /// <summary>
        /// Releases the Shift lock before closing, so the lock does not stay set once the
        /// interaction ends.
        /// </summary>
        public virtual void HandleComplete()
        {
            InputManager.SetSHIFTLock(false);
            DoCloseInteraction();
        }

        /// <summary>
        /// With two or more vertices, only the last one is removed and the widget is recomputed
        /// against the new last vertex; with one or none, the whole sketch is reset, which also
        /// disposes the widget, and the canvas is repainted.
        /// </summary>
        public void DoUndo()
        {
            if (Verts.Count > 1)
            {
                UndoLastPoint();
                RefreshWidget();
            }
            else
            {
                Reset();
                ActiveDocumentCanvas.Refresh();
            }
        }

        /// <summary>
        /// When true, widget rotation is measured from CurrentDirection instead of the page's axis;
        /// CreateWidget overwrites it from a preference.
        /// </summary>
        private bool m_bUseRelativeAngles = true;

        public override async void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            IRevuContextModel revuContext = Redline.Core.RevuContextModel;
            // The click is converted to PDF space so the scale found is the one under that exact
            // spot.
            PageScaleSnapshot pageScale = revuContext.ActiveScaleModel
                .FindScaleAt(revuContext.ActiveDocumentContextModel.ActivePageModel,
                    ActiveDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y)));
            // With no scale at the spot, the scale check is awaited, then the sketch is reset and
            // the default interaction restored, so no vertex is added.
            if (pageScale == null)
            {
                var model = (CheckScaleModel)ScaleCheckerFactory.CreateLimitedPagesWithoutViewportCheck(Redline.Core.RevuContextModel.ActiveDocumentContextModel, Redline.Core.RevuContextModel.ActiveScaleModel, allowUserToChangeDocument: true, InputManager);
                await model.CheckScale(false, false);

                Reset();
                InputManager.SetDefaultInteraction();
                return;
            }

            // The new measure takes the X and Y definitions and precision from the page scale,
            // while keeping the current measure's distance, area and volume units, each matched
            // against a known unit list.
            MeasureDefinition xMeasureDefinition = MeasureParser.MeasureDefinitionFromScale(pageScale.XScale, pageScale.Precision);
            MeasureDefinition yMeasureDefinition = MeasureParser.MeasureDefinitionFromScale(pageScale.YScale, pageScale.Precision);
            Measure measure = new Measure(Redline.Core.TempDocument);
            Measure currentMeasure = (Redline.Core.TempAnnotation as AnnotationMarkup).Measure;
            Measure.PopulateMeasure(measure,
                xMeasureDefinition,
                yMeasureDefinition,
                MeasureUnitHelper.FindMatchingUnit(currentMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits),
                MeasureUnitHelper.FindMatchingUnit(currentMeasure.AreaMeasureUnit, MeasureUnitHelper.AreaMeasureUnits),
                MeasureUnitHelper.FindMatchingUnit(currentMeasure.VolumeMeasureUnit, MeasureUnitHelper.VolumeMeasureUnits));
            // Rebuilt and assigned before the base call, so CurrentMeasurement uses the scale
            // under the click when the vertex is added.
            measure.Rebuild();
            (Redline.Core.TempAnnotation as AnnotationMarkup).Measure = measure;

            base.MouseDownLeft(e, pAnnotation);
        }

        public void HandleStateCommitted(bool pIsFullCommit)
        {
            // Partial commits are ignored; a full commit adds a vertex at the screen mouse point,
            // which HandleStateChanged may already have moved to the typed position.
            if (!pIsFullCommit)
            {
                return;
            }

            DoAddVertex(ScreenMousePoint.X, ScreenMousePoint.Y, 1, false);
            if (HasVertices)
            {
                BBPointF cursorLocation = ActiveDocumentCanvas.ScreenToPDF(ScreenMousePoint);
                // If the new point lies inside the displayed page area, only the cursor is moved
                // there.
                if (ActiveDocumentCanvas.PDFDisplayRectangle.Contains(cursorLocation))
                {
                    SketchToScaleUtil.MoveCursorToCanvasPt(ActiveDocumentCanvas, ScreenMousePoint);
                    return;
                }
                BBRectangleF boundingBox = GetBoundingBox();
                BBRectangleF boundingBoxScreen = ActiveDocumentCanvas.PDFToScreen(boundingBox);
                // Otherwise the view zooms to the sketch's bounds grown by a quarter of its size
                // on each side, e.g. a 200x100 px box becomes 300x150, and the cursor's PDF
                // location is mapped back to screen under the new zoom.
                boundingBoxScreen.Inflate(boundingBoxScreen.Width / 4, boundingBoxScreen.Height / 4);
                ActiveDocumentCanvas.DocumentContext.ZoomToRectangle(boundingBoxScreen);
                BBPointF newLocation = ActiveDocumentCanvas.PDFToScreen(cursorLocation);
                SketchToScaleUtil.MoveCursorToCanvasPt(ActiveDocumentCanvas, newLocation);
                ScreenMousePoint = newLocation;
            }
        }

        private BBRectangleF GetBoundingBox()
        {
            // Curves are flattened first so curved segments count toward the bounds, then the min
            // and max X and Y of the flattened points form the rectangle.
            List<BBPointF> flatPoints = GraphicUtil.FlattenCurve(m_oPDFVerts, CurveToleranceQuality.MPQ_Medium, false);
            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (BBPointF point in flatPoints)
            {
                minX = point.X < minX ? point.X : minX;
                minY = point.Y < minY ? point.Y : minY;
                maxX = point.X > maxX ? point.X : maxX;
                maxY = point.Y > maxY ? point.Y : maxY;
            }

            return new BBRectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        protected override bool IsValidPoint(DocumentCanvas canvas, BBPointF pt)
        {
            // Stamped on every call so IsUsingMouse can tell the pointer was active recently.
            m_dLastMouseMoveTimeStamp = new TimeSpan(DateTime.UtcNow.Ticks).TotalMilliseconds;

            if (m_oWidget != null)
            {
#pragma warning disable 0618
                m_oWidget.RefreshFocusState();
#pragma warning restore 0618
            }

            // A null canvas is accepted; only a different, non-null canvas is rejected before the
            // bounds check.
            if (canvas != null && canvas != ActiveDocumentCanvas)
            {
                return false;
            }

            return SketchToScaleUtil.IsPtInBounds(ActiveDocumentCanvas, pt, true);
        }

        /// <summary>
        /// Maps an angle into scaled space by passing its unit direction vector through the measure
        /// and taking atan2 of the result; returns 0 when this is not the current interaction.
        /// </summary>
        private float ConvertAngleToScaled(float angle)
        {
            if (InputManager.CurrentInteraction != this)
            {
                return 0;
            }
            BBPointF pt = new BBPointF((float)Math.Cos(angle), (float)Math.Sin(angle));
            pt = CurrentMeasurement.ConvertPointToScale(pt);
            return (float)Math.Atan2(pt.Y, pt.X);
        }

        /// <summary>
        /// Rescales by the ratio of two conversion factors. With the flag true the value goes from
        /// the given unit to the target unit (typed input); with false it goes from the target unit
        /// to the given unit (display). For example, factors 1 and 12 turn 24 into 2.
        /// </summary>
        private float ConvertTargetUnit(float length, MeasureUnit unit, bool convertFromOverrideToTarget = true)
        {
            if (InputManager.CurrentInteraction != this)
            {
                return length;
            }

            // Convert the values from the current stateArg to the Document's target unit
            if (unit == null)
            {
                // A null unit means the measure's own distance unit, matched against the target
                // unit list.
                unit = MeasureUnitHelper.FindMatchingUnit(CurrentMeasurement.GetCulturallyInvariantDistanceUnit(),
                    MeasureUnitHelper.TargetMeasureUnits);
            }

            if (unit.ToString() == CurrentMeasurement.GetTargetDisplayUnit(true))
            // Targets match, don't need to convert
            {
                return length;
            }

            float fromConversion = convertFromOverrideToTarget
                ? CurrentMeasurement.TargetUnitConversion
                : unit.FirstMeasureUnit.Conversion;
            float toConversion = convertFromOverrideToTarget
                ? unit.FirstMeasureUnit.Conversion
                : CurrentMeasurement.TargetUnitConversion;
            length *= fromConversion / toConversion;
            return length;
        }

        /// <summary>
        /// Turns typed values into a PDF point: converts the length to the target unit, adds
        /// CurrentDirection when angles are relative, adjusts the angle for a separate vertical
        /// scale, takes polar to x/y, converts from scaled to PDF offsets and adds them to the last
        /// vertex. For example, length 10, rotation 0 and direction pi/2 give an offset of about
        /// (0, 10) before scale conversion.
        /// </summary>
        public BBPointF GetPointFromValues(float length, float rotation, MeasureUnit unit = null)
        {
            if (InputManager.CurrentInteraction != this)
            {
                return BBPointF.Empty;
            }

            BBPointF lastVert = LastPDFVert;
            length = ConvertTargetUnit(length, unit);
            if (m_bUseRelativeAngles)
            {
                rotation += CurrentDirection;
            }

            if (CurrentMeasurement.HasSeparateVerticalScale)
            {
                rotation = ConvertAngleToScaled(rotation);
            }

            float x = length * (float)Math.Cos(rotation);
            float y = length * (float)Math.Sin(rotation);
            CurrentMeasurement.ConvertFromScaled(ref x, ref y);

            return new BBPointF(x + lastVert.X, y + lastVert.Y);
        }

        /// <summary>
        /// Checks a proposed value by combining it with the other field's current value and testing
        /// the resulting point against the canvas bounds, without moving anything.
        /// </summary>
        public bool IsValidState(string key, float value)
        {
            float length = key == LENGTH ? value : m_oWidget.GetValue(LENGTH);
            float rotation = key == ROTATION ? value : m_oWidget.GetValue(ROTATION);
            MeasureUnit unit = m_oWidget.GetUnit(LENGTH);

            BBPointF newPt = GetPointFromValues(length, rotation, unit);
            return SketchToScaleUtil.IsPtInBounds(ActiveDocumentCanvas, newPt, false);
        }

        public void HandleStateChanged()
        {
            // Out-of-bounds results are ignored, leaving the mouse point where it was.
            BBPointF newPt = GetPointFromValues(m_oWidget.GetValue(LENGTH), m_oWidget.GetValue(ROTATION),
                m_oWidget.GetUnit(LENGTH));
            if (SketchToScaleUtil.IsPtInBounds(ActiveDocumentCanvas, newPt, false))
            {
                PDFMousePoint = newPt;
                SetScreenMousePoint(ActiveDocumentCanvas.PDFToScreen(PDFMousePoint), false, false);
                ActiveDocumentCanvas.Invalidate();

                // Don't move cursor `OnMouseMove`
                // so it won't move to where it is currently rendered when re-entering
                if (ActiveDocumentCanvas.ClientRectangle.Contains(Point.Round(ScreenMousePoint.ToGDI())))
                {
                    SkipNextMouseMove();
                    SketchToScaleUtil.MoveCursorToCanvasPt(ActiveDocumentCanvas, ScreenMousePoint);
                }
            }
        }

        public override void Init()
        {
            // Clears the canvas and timestamp, so IsUsingMouse stays false until the next
            // validated point unless Shift is down.
            base.Init();
            m_oCanvas = null;
            m_dLastMouseMoveTimeStamp = 0;
        }

        public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            // On a page switch the captured canvas is repainted and the sketch is discarded.
            if (m_oCanvas != null)
            {
                m_oCanvas.Refresh();
            }

            Reset();
        }

        public override void OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            // Same handling as a page switch.
            if (m_oCanvas != null)
            {
                m_oCanvas.Refresh();
            }

            Reset();
        }

        protected override bool AllowRectangle => false;

        #region Vert Manipulation

        private void CreateWidget(BBPointF pt)
        {
            // Disposes any previous widget so only one exists at a time.
            if (m_oWidget != null)
            {
                m_oWidget.Dispose();
            }

            m_oWidget = new SketchToScaleWidget(pt, ActiveDocumentCanvas, this,
                new List<SketchToScaleWidgetItem>
                {
                    new SketchToScaleWidgetItem(LENGTH, CoreLoc.Translated.StrLength, ScaleValueType.Length, true),
                    new SketchToScaleWidgetItem(ROTATION, CoreLoc.Translated.StrRotation, ScaleValueType.Angle, true)
                });
            // Read each time a widget is created, so a changed preference applies from the next
            // sketch start.
            m_bUseRelativeAngles = DradeZa.APreferences.Keg.SketchToScaleRelativeRotationInput;
        }

        protected override void VertAdded(PolyPointItem pPoint)
        {
            // The first vertex starts drawing by capturing the canvas and creating the widget;
            // each later vertex re-initializes the existing widget.
            if (m_oPDFVerts.Count == 1)
            {
                Redline.Core.RefreshDisplay();
                BeginDrawing(pPoint.Point);
            }
            else
            {
                m_oWidget.Initialize(true);
            }
        }

        /// <summary>
        /// Compared in screen space, so the threshold is one pixel at any zoom: moves of 0.4 px in
        /// X and 0.6 px in Y give false, while 1 px in either gives true.
        /// </summary>
        public bool HasMovedEnough(BBPointF ptPdf1, BBPointF ptPdf2)
        {
            // If the difference between the mouse move and last vert < 1 pixel, do nothing
            DocumentCanvas canvas = ActiveDocumentCanvas;
            BBPointF ptScreen1 = canvas.PDFToScreen(ptPdf1);
            BBPointF ptScreen2 = canvas.PDFToScreen(ptPdf2);

            return Math.Abs(ptScreen1.X - ptScreen2.X) >= EPSILON || Math.Abs(ptScreen1.Y - ptScreen2.Y) >= EPSILON;
        }

        private static float CalculateLength(BBPointF pPt1, BBPointF pPt2, Measure pMeasure)
        {
            return GraphicUtil.LineLengthScaled(pPt1, pPt2, pMeasure);
        }

        /// <summary>
        /// Maps negative angles into the upper half-turn range; for example, -pi/2 becomes 3pi/2.
        /// </summary>
        private static float EnsurePositiveAngle(float radians)
        {
            if (radians < 0)
            {
                radians += (float)(2 * Math.PI);
            }
            return radians;
        }

        /// <summary>
        /// Returns 0 before drawing starts; otherwise returns the page rotation in degrees from the
        /// document context.
        /// </summary>
        private float GetPageRotation()
        {
            if (m_oCanvas == null)
            {
                return 0f;
            }

            return m_oCanvas.DocumentContext.ActivePageRotation;
        }

        /// <summary>
        /// Without relative mode this is the segment's absolute atan2 angle. With it, the direction
        /// is subtracted, the result is wrapped to [0, 2pi) and folded to [-pi, pi). For example,
        /// direction pi/2 and segment angle pi give pi/2, and direction pi/2 and segment angle
        /// -pi/2 give -pi.
        /// </summary>
        private float CalculateRotation(BBPointF pPt1, BBPointF pPt2, float pDirection, bool pUseRelative)
        {
            float result = (float)Math.Atan2(pPt2.Y - pPt1.Y, pPt2.X - pPt1.X);
            if (pUseRelative)
            {
                result = EnsurePositiveAngle(result - pDirection);
                result = result >= Math.PI ? (result - 2 * (float)Math.PI) : result;
            }
            return result;
        }

        protected void RefreshWidget()
        {
            RefreshWidget(PDFMousePoint);
        }
        protected void RefreshWidget(BBPointF pPDFMousePoint)
        {
            // Runs only with a vertex and while current. The length is converted from the target
            // unit into the override unit, so the widget shows it in the unit the user picked.
            if (HasVertices && InputManager.CurrentInteraction == this)
            {
                float length = CalculateLength(LastVertex, pPDFMousePoint, CurrentMeasurement);
                length = ConvertTargetUnit(length, m_unitOverride, false);
                m_oWidget.SetValue(LENGTH, length);

                m_oWidget.SetValue(ROTATION,
                    CalculateRotation(LastVertex, pPDFMousePoint, CurrentDirection, m_bUseRelativeAngles));
            }
        }

        protected override void MousePointUpdated(BBPointF pPDFMousePoint)
        {
            // Places the widget at the cursor's screen position when one is available, else at the
            // PDF point. Values are recomputed only after a move of at least one pixel from the
            // last vertex.
            if (m_oWidget != null)
            {
                BBPointF? pt = SketchToScaleUtil.GetCursorPoint(ActiveDocumentCanvas);
                // If pt has a value, it's a screen point
                if (pt.HasValue)
                {
                    m_oWidget.UpdateLocationScreen(pt.Value);
                }
                else
                {
                    m_oWidget.UpdateLocationPdf(pPDFMousePoint);
                }

                // If it has moved, update the width/height/rotation
                if (HasVertices && HasMovedEnough(LastVertex, pPDFMousePoint))
                {
                    RefreshWidget(pPDFMousePoint);
                }
            }
        }

        protected override bool BeginGettingLine(BBPointF pPointF)
        {
            DocumentCanvas canvas = ActiveDocumentCanvas;
            // If there is a vert, force a redraw of the widget
            // since the current line will change
            if (m_oPDFVerts.Count > 0)
            {
                // Repaints the vertices' bounding box grown by 2 px so the segment ends redraw
                // too; the method always returns true.
                BBRectangleF rectPDF = GraphicUtil.FindBoundingBoxPoints(m_oPDFVerts);
                BBRectangleF rectScreen = canvas.PDFToScreen(rectPDF);
                // Inflate a little to force redraw ends
                rectScreen.Inflate(2, 2);
                using (Region region = new Region(rectScreen.ToGDI()))
                {
                    canvas.Invalidate(region);
                }
            }
            return true;
        }

        public bool HasVertices => m_oPDFVerts.Count > 0;

        public BBPointF LastVertex
        {
            get
            {
                // Falls back to (0, 0) when no vertex exists.
                return HasVertices
                    ? LastPDFVert
                    : new BBPointF(0, 0);
            }
        }

        public string GetDistanceUnit(bool horz)
        {
            // The horz flag is not used; an empty string is returned when this is not the current
            // interaction.
            if (InputManager.CurrentInteraction != this)
            {
                return "";
            }

            if (m_unitOverride != null)
            {
                return m_unitOverride.ToString();
            }
            return CurrentMeasurement.GetCulturallyInvariantDistanceUnit();
        }

        // When the user changes the widget to a different unit, we need to remember that
        // value and use it when we draw on the screen
        public float ChangeDistanceUnit(MeasureUnit unit, bool horz, float value)
        {
            // The value is returned unchanged and horz is not used; the next RefreshWidget
            // converts lengths into this unit.
            m_unitOverride = unit;
            return value;
        }

        public List<MeasureUnit> AvailableUnits => MeasureUnitHelper.TargetMeasureUnits;

        protected void BeginDrawing(BBPointF pt)
        {
            // The canvas is captured before the widget is created, so GetPageRotation, and with it
            // CurrentDirection for the first segment, has a canvas to read.
            m_oCanvas = ActiveDocumentCanvas;
            CreateWidget(pt);
            m_oWidget.Initialize(true);
        }

        protected override void FinishDrawing()
        {
            // The screen point is saved before the base finishes and the cursor is put back there
            // afterwards; the widget is hidden first.
            BBPointF currentScreenPoint = ScreenMousePoint;
            if (m_oWidget.Visible)
            {
                m_oWidget.Visible = false;
            }

            base.FinishDrawing();
            SketchToScaleUtil.MoveCursorToCanvasPt(ActiveDocumentCanvas, currentScreenPoint);
        }


        public float CurrentDirection
        {
            get
            {
                // With two or more vertices, this is the last segment's angle; otherwise it is the
                // page rotation in radians, e.g. 90 degrees gives pi/2.
                int vertsCount = m_oPDFVerts.Count;
                if (vertsCount > 1)
                {
                    BBPointF prevPt = m_oPDFVerts[vertsCount - 2].Point;
                    BBPointF lastPt = m_oPDFVerts[vertsCount - 1].Point;
                    return (float)Math.Atan2(lastPt.Y - prevPt.Y, lastPt.X - prevPt.X);
                }
                return GetPageRotation() * (float)Math.PI / 180f;
            }
        }

        public override void Reset()
        {
            // The widget is disposed and the canvas and unit override are cleared before the base
            // reset.
            if (m_oWidget != null)
            {
                m_oWidget.Dispose();
                m_oWidget = null;
            }

            m_oCanvas = null;
            m_unitOverride = null;
            base.Reset();
        }

        #endregion

        #region Key Input Handling

        public void HandleSpecialKeyDown(Keys key)
        {
            //Create args since HandleSpecialKeyDown takes in native keys
            KeyEventArgs args = new KeyEventArgs(key == Keys.ShiftKey ? key | Keys.Shift : key);

            // Only Escape and Shift are forwarded; for Shift, the Shift modifier flag is added to
            // the key so it reads as a shift press.
            if (key == Keys.Escape || key == Keys.ShiftKey)
            {
                InputManager.KeyDown(args);
            }
        }
        public void HandleSpecialKeyUp(Keys key)
        {
            //Create args since HandleSpecialKeyUp takes in native keys
            KeyEventArgs args = new KeyEventArgs(key == Keys.ShiftKey ? key | Keys.Shift : key);

            if (key == Keys.Escape || key == Keys.ShiftKey)
            {
                // Each Shift release flips the Shift lock before the key-up is forwarded, so one
                // press and release turns the lock on and the next turns it off.
                if(key == Keys.ShiftKey)
                {
                    InputManager.SetSHIFTLock(!InputManager.GetSHIFTLock());
                }
                InputManager.KeyUp(args);
            }
        }
        #endregion
    }
}
