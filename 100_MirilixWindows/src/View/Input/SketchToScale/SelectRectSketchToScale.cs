using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Controls.MeasureInput;

namespace Mirilix.Windows.View.Input.SketchToScale
{
    /// <summary>
    /// Rectangle drawn to real-world scale: while it is dragged a widget beside the cursor shows
    /// its width, height and rotation in the page scale, and values typed there resize and turn
    /// the rectangle; a full commit finishes it as a selected rectangle.
    /// </summary>
    public abstract class SelectRectSketchToScale : SelectRectangle, IMeasureInputInteraction
    {
        protected const string WIDTH = "Width";
        protected const string HEIGHT = "Height";
        protected const string ROTATION = "Rotation";

        protected SketchToScaleWidget m_oWidget;
        protected MeasureUnit m_widthUnitOverride;
        protected MeasureUnit m_heightUnitOverride;
        protected double m_dLastMouseMoveTimeStamp;

        private Measure CurrentMeasurement => (TempAnnotation as AnnotationMarkup)?.Measure;

        protected SelectRectSketchToScale(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey, false, true)
        {
        }

        public override bool AllowAnnotationSelection => false;

        /// <summary>
        /// The widget shows width, height and rotation; a tool with another set of fields
        /// overrides this.
        /// </summary>
        protected virtual SketchToScaleWidget CreateSketchToScaleWidget(BBPointF pt)
        {
            return new SketchToScaleWidget(pt, ActiveDocumentCanvas, this,
                new List<SketchToScaleWidgetItem>
                {
                    new SketchToScaleWidgetItem(WIDTH, CoreLoc.Translated.StrWidth, ScaleValueType.Length, true),
                    new SketchToScaleWidgetItem(HEIGHT, CoreLoc.Translated.StrHeight, ScaleValueType.Length, false),
                    new SketchToScaleWidgetItem(ROTATION, CoreLoc.Translated.StrRotation, ScaleValueType.Angle),
                });
        }

        /// <summary>
        /// The width shown in the widget, in the document's target unit.
        /// </summary>
        protected float Width
        {
            get { return ConvertTargetUnit(m_oWidget.GetValue(WIDTH), m_widthUnitOverride, true, true); }
            set { m_oWidget.SetValue(WIDTH, ConvertTargetUnit(Math.Abs(value), m_widthUnitOverride, true, false)); }
        }

        /// <summary>
        /// The height shown in the widget, in the document's target unit.
        /// </summary>
        protected float Height
        {
            get { return ConvertTargetUnit(m_oWidget.GetValue(HEIGHT), m_heightUnitOverride, false, true); }
            set { m_oWidget.SetValue(HEIGHT, ConvertTargetUnit(Math.Abs(value), m_heightUnitOverride, false, false)); }
        }

        public bool IsUsingMouse
        {
            get
            {
                if (SHIFTDown)
                {
                    return true;
                }
                const double ELAPSED_TIME = 50;
                // A point checked within the last 50 ms means the mouse drives the shape;
                // otherwise the input comes from the widget.
                return (new TimeSpan(DateTime.UtcNow.Ticks).TotalMilliseconds - m_dLastMouseMoveTimeStamp) < ELAPSED_TIME;
            }
        }

        public bool IsComplete => !IsGettingRectangle;

        public List<MeasureUnit> AvailableUnits => MeasureUnitHelper.TargetMeasureUnits;

        public string GetDistanceUnit(bool horz)
        {
            if (InputManager.CurrentInteraction != this || CurrentMeasurement == null)
            {
                return "";
            }

            MeasureUnit unitOverride = horz ? m_widthUnitOverride : m_heightUnitOverride;
            if (unitOverride != null)
            {
                return unitOverride.ToString();
            }
            return CurrentMeasurement.GetCulturallyInvariantDistanceUnit();
        }

        /// <summary>
        /// The unit the user chose in a field is kept for that axis; the value is shown as typed.
        /// </summary>
        public float ChangeDistanceUnit(MeasureUnit unit, bool horz, float value)
        {
            if (horz)
            {
                m_widthUnitOverride = unit;
            }
            else
            {
                m_heightUnitOverride = unit;
            }
            return value;
        }

        /// <summary>
        /// Converts a length between the given unit and the document's target unit of the axis.
        /// With convertFromOverrideToTarget the value is read in the target unit and rescaled into
        /// the given one's conversion; false goes the other way.
        /// </summary>
        protected float ConvertTargetUnit(float length, MeasureUnit unit, bool horz, bool convertFromOverrideToTarget)
        {
            Measure measure = CurrentMeasurement;
            if (InputManager.CurrentInteraction != this || measure == null)
            {
                return length;
            }

            if (unit == null)
            {
                unit = MeasureUnitHelper.FindMatchingUnit(measure.GetCulturallyInvariantDistanceUnit(),
                    MeasureUnitHelper.TargetMeasureUnits);
            }

            if (unit == null || unit.ToString() == measure.GetTargetDisplayUnit(horz))
            {
                return length;
            }

            float fromConversion = convertFromOverrideToTarget
                ? measure.TargetUnitConversion
                : unit.FirstMeasureUnit.Conversion;
            float toConversion = convertFromOverrideToTarget
                ? unit.FirstMeasureUnit.Conversion
                : measure.TargetUnitConversion;
            return length * fromConversion / toConversion;
        }

        /// <summary>
        /// The page length along one axis in the document's target unit, always positive.
        /// </summary>
        protected float CalculateScaledLength(float pdfLength, bool horz)
        {
            Measure measure = CurrentMeasurement;
            if (measure == null)
            {
                return Math.Abs(pdfLength);
            }
            return horz
                ? GraphicUtil.LineLengthScaled(0, 0, pdfLength, 0, measure)
                : GraphicUtil.LineLengthScaled(0, 0, 0, pdfLength, measure);
        }

        /// <summary>
        /// On a page turned a quarter or three quarters, its width runs along the screen's height:
        /// the two sides swap.
        /// </summary>
        protected BBSizeF GetDimensionsNormalizedForPageRotation(BBSizeF pdfDimensions)
        {
            if (SketchToScaleUtil.GetPageRotationIndex(ActiveDocumentCanvas) % 2 != 0)
            {
                return new BBSizeF(pdfDimensions.Height, pdfDimensions.Width);
            }
            return pdfDimensions;
        }

        /// <summary>
        /// The page size of the rectangle the widget's width and height describe, each side keeping
        /// the direction the rectangle is drawn in.
        /// </summary>
        private BBSizeF GetPdfDimensionsFromValues(float width, float height)
        {
            BBSizeF pdfDim = new BBSizeF(Math.Abs(width), Math.Abs(height));
            CurrentMeasurement?.ConvertFromScaled(ref pdfDim.Width, ref pdfDim.Height);
            pdfDim = GetDimensionsNormalizedForPageRotation(new BBSizeF(Math.Abs(pdfDim.Width), Math.Abs(pdfDim.Height)));

            // A side not drawn yet takes the direction that opens the rectangle down and to the
            // right on screen.
            BBSizeF current = PdfDimensions;
            BBSizeF unitOnScreen = ConvertPdfDimensionsToScreen(new BBSizeF(1, 1));
            float signWidth = current.Width != 0 ? Math.Sign(current.Width) : Math.Sign(unitOnScreen.Width);
            float signHeight = current.Height != 0 ? Math.Sign(current.Height) : Math.Sign(unitOnScreen.Height);
            return new BBSizeF(signWidth * pdfDim.Width, signHeight * pdfDim.Height);
        }

        /// <summary>
        /// The screen bounds the rectangle would take with the given page size and rotation.
        /// </summary>
        private BBRectangleF GetNewRectBounds(BBSizeF pdfDimensions, float rotation)
        {
            var dim = ConvertPdfDimensionsToScreen(pdfDimensions);
            BBPointF scrTempPt = GetNewTempPointFromDimensions(dim, rotation, CenterMode);
            var rect = DeriveRectangleFromInteractionState(scrTempPt, rotation, CenterMode);
            return GetBoundsFromVerts(GetVerticesFromRotatedRect(rect, rotation));
        }

        private static float ToDegrees(float radians)
        {
            return radians * 180.0f / (float)Math.PI;
        }

        /// <summary>
        /// Only the value being edited comes from the argument; the others are read from the
        /// widget. The state is valid while the resulting rectangle stays near the page.
        /// </summary>
        public virtual bool IsValidState(string key, float value)
        {
            if (m_oWidget == null)
            {
                return false;
            }

            float width = key == WIDTH ? ConvertTargetUnit(value, m_widthUnitOverride, true, true) : Width;
            float height = key == HEIGHT ? ConvertTargetUnit(value, m_heightUnitOverride, false, true) : Height;
            float rotation = ToDegrees(key == ROTATION ? value : m_oWidget.GetValue(ROTATION));

            var newBounds = GetNewRectBounds(GetPdfDimensionsFromValues(width, height), rotation);
            return SketchToScaleUtil.IsRectInBounds(ActiveDocumentCanvas, newBounds, true);
        }

        /// <summary>
        /// The typed width, height and rotation are applied when the rectangle they give stays
        /// near the page; the old and new outlines are repainted and the cursor follows the far
        /// corner.
        /// </summary>
        public virtual void HandleStateChanged()
        {
            if (m_oWidget == null || !IsGettingRectangle)
            {
                return;
            }

            float rotation = ToDegrees(m_oWidget.GetValue(ROTATION));
            BBSizeF pdfDimensions = GetPdfDimensionsFromValues(Width, Height);
            var newBounds = GetNewRectBounds(pdfDimensions, rotation);
            if (SketchToScaleUtil.IsRectInBounds(ActiveDocumentCanvas, newBounds, true))
            {
                var oldBounds = InvalidRectangle;
                Rotation = rotation;
                PdfDimensions = pdfDimensions;

                var invalidUnion = BBRectangle.Union(oldBounds, InvalidRectangle);
                ActiveDocumentCanvas.Invalidate(invalidUnion.ToGDI());
                SketchToScaleUtil.MoveCursorToCanvasPt(ActiveDocumentCanvas, LowerRightPoint);
                SkipNextMouseMove();
            }
        }

        /// <summary>
        /// A full commit finishes the rectangle as it stands.
        /// </summary>
        public void HandleStateCommitted(bool pIsFullCommit)
        {
            if (!pIsFullCommit || !IsGettingRectangle)
            {
                return;
            }

            m_bGettingRectangle = false;
            m_bSingleClick = false;
            DoSelectRectangle();
            ActiveDocumentCanvas.Refresh();
        }

        public virtual void HandleComplete()
        {
            // The SHIFT lock is released before the tool finishes, so it does not carry over.
            InputManager.SetSHIFTLock(false);
            HandleStateCommitted(true);
        }

        public void DoUndo()
        {
            Reset();
            ActiveDocumentCanvas.Refresh();
        }

        public void HandleSpecialKeyDown(Keys key)
        {
            KeyEventArgs args = new KeyEventArgs(key == Keys.ShiftKey ? key | Keys.Shift : key);

            if (key == Keys.Escape || key == Keys.ShiftKey)
            {
                InputManager.KeyDown(args);
            }
        }

        public virtual void HandleSpecialKeyUp(Keys key)
        {
            KeyEventArgs args = new KeyEventArgs(key == Keys.ShiftKey ? key | Keys.Shift : key);

            if (key == Keys.Escape || key == Keys.ShiftKey)
            {
                if (key == Keys.ShiftKey)
                {
                    InputManager.SetSHIFTLock(!InputManager.GetSHIFTLock());
                }
                InputManager.KeyUp(args);
            }
        }

        protected override bool IsValidPoint(DocumentCanvas canvas, BBPointF pt)
        {
            m_dLastMouseMoveTimeStamp = new TimeSpan(DateTime.UtcNow.Ticks).TotalMilliseconds;

            // Points from another canvas than the active one are refused, so the shape stays on
            // one canvas.
            if (canvas != null && canvas != ActiveDocumentCanvas)
            {
                return false;
            }

            return SketchToScaleUtil.IsPtInBounds(ActiveDocumentCanvas, pt, true);
        }

        protected override bool AutoPanFilter(Point pScreenPoint)
        {
            return IsUsingMouse && base.AutoPanFilter(pScreenPoint);
        }

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            bool wasGettingRectangle = IsGettingRectangle;
            base.MouseDownLeft(e, pAnnotation);

            // The widget comes with the rectangle's first corner.
            if (!wasGettingRectangle && IsGettingRectangle)
            {
                BeginDrawing(ActiveDocumentCanvas.ScreenToPDF(new BBPointF(e.X, e.Y)));
            }
        }

        protected void BeginDrawing(BBPointF pt)
        {
            if (m_oWidget != null)
            {
                m_oWidget.Dispose();
            }

            m_oWidget = CreateSketchToScaleWidget(pt);
            m_oWidget.Initialize(true);
        }

        /// <summary>
        /// The widget follows the cursor, and while the rectangle is dragged it shows its scaled
        /// width and height.
        /// </summary>
        protected override void MousePointUpdated(BBPointF pPDFMousePoint)
        {
            base.MousePointUpdated(pPDFMousePoint);
            if (m_oWidget == null)
            {
                return;
            }

            BBPointF? pt = SketchToScaleUtil.GetCursorPoint(ActiveDocumentCanvas);
            if (pt.HasValue)
            {
                m_oWidget.UpdateLocationScreen(pt.Value);
            }
            else
            {
                m_oWidget.UpdateLocationPdf(pPDFMousePoint);
            }

            if (IsGettingRectangle)
            {
                BBSizeF dim = GetDimensionsNormalizedForPageRotation(PdfDimensions);
                Width = CalculateScaledLength(dim.Width, true);
                Height = CalculateScaledLength(dim.Height, false);
            }
        }

        public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            Reset();
        }

        public override void OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            Reset();
        }

        public override void Reset()
        {
            if (m_oWidget != null)
            {
                m_oWidget.Dispose();
                m_oWidget = null;
            }

            // The unit overrides belong to one shape and go with its widget.
            m_widthUnitOverride = null;
            m_heightUnitOverride = null;
            base.Reset();
        }
    }
}
