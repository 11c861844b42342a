/*
 * Lets the user sketch an ellipse to scale and turns the finished sketch into an area measurement.
 * While a rectangle is dragged, its scaled size goes into a widget that shows either width, height
 * and rotation or a single radius. Typed widget values come back through IsValidState and
 * HandleStateChanged, which resize the sketch only when the result fits the canvas. When the
 * selection ends, the rectangle becomes Bezier points, is handed to the Measure.Area interaction
 * and checked against the page scale, and is then committed or cancelled as one batch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Controls.MeasureInput;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Measurement;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.View.Input.SketchToScale;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    using System.Windows.Forms;

    /// <summary>
    /// Center mode and RadiusMode are the same flag. In that mode the sketch is forced to a circle
    /// and the widget edits only its radius.
    /// </summary>
    public class AddEllipseSketchToScale : SelectRectSketchToScale, IAddAnnotation
    {
        /// <summary>
        /// Area-measurement interaction that builds the temp annotation and creates the final
        /// measurement.
        /// </summary>
        private MeasureArea m_oMeasureAreaInteraction;
        private const string RADIUS = "Radius";

        public AddEllipseSketchToScale(InputManager pInputManager, UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager,
            pBatchAnnotationManager, pKey)
        {
            // There's a lot of core assumptions that Rectangle and EllipseToScale have, and this class
            // is meaningfully different from ones that extend SelectRect because it uses
            // the temp annotation for drawing, so we just have to augment as necessary here.
            m_oMeasureAreaInteraction = InputManager.GetInteraction("Measure.Area") as MeasureArea;
            var curInteraction = InputManager.CurrentInteraction;
            Reset();
            OnSelectRectangle += AddRectSketchToScale_OnSelectRectangle;
        }

        protected override SketchToScaleWidget CreateSketchToScaleWidget(BBPointF pt)
        {
            var radiusMode = APreferences.Keg.SketchToScaleDefaultEllipseMode;
            var normalModeWidgetItems = new List<SketchToScaleWidgetItem>
            {
                new SketchToScaleWidgetItem(WIDTH, CoreLoc.Translated.StrWidth, ScaleValueType.Length),
                new SketchToScaleWidgetItem(HEIGHT, CoreLoc.Translated.StrHeight, ScaleValueType.Length),
                new SketchToScaleWidgetItem(ROTATION, CoreLoc.Translated.StrRotation, ScaleValueType.Angle),
            };

            var centerModeWidgetItems = new List<SketchToScaleWidgetItem>
            {
                new SketchToScaleWidgetItem(RADIUS, CoreLoc.Translated.StrRadius, ScaleValueType.Length),
            };

            // When the preference is false, center mode is switched on and the two lists trade
            // places, so the radius list goes in the first slot.
            if (!radiusMode)
            {
                CenterMode = true;
                var temp = normalModeWidgetItems;
                normalModeWidgetItems = centerModeWidgetItems;
                centerModeWidgetItems = temp;
            }

            return new SketchToScaleWidget(pt, ActiveDocumentCanvas, this, normalModeWidgetItems, centerModeWidgetItems);
        }

        public override string Message => CoreLoc.Translated.StrSketchToScale;

        public override System.Windows.Forms.Cursor Cursor
        {
            get { return CursorManager.EllipseSketchToScale; }
        }

        public override bool SupportSnapToGrid
        {
            get { return true; }
        }

        public override bool SupportSnapToContent
        {
            get { return true; }
        }

        /// <summary>
        /// Radius as shown in the widget, converted through the width unit override. The setter
        /// stores the absolute value, so a leftward drag still shows a positive radius.
        /// </summary>
        protected float Radius
        {
            get
            {
                return ConvertTargetUnit(m_oWidget.GetValue(RADIUS), m_widthUnitOverride, true, true);
            }
            set
            {
                m_oWidget.SetValue(RADIUS,
                    ConvertTargetUnit(Math.Abs(value), m_widthUnitOverride, true, false));
            }
        }

        protected override void MousePointUpdated(BBPointF pPDFMousePoint)
        {
            if (!RadiusMode)
            {
                base.MousePointUpdated(pPDFMousePoint);
                return;
            }

            if (m_oWidget != null && IsGettingRectangle)
            {
                // Calculate radius
                var dim = PdfDimensions;
                // The drag's sign is applied to the scaled width, but the Radius setter drops it
                // again: a drag scaled to -8 units shows radius 4.
                var signWidth = Math.Sign(Dimensions.Width);
                var trueWidth = signWidth * CalculateScaledLength(dim.Width, true);
                Radius = trueWidth / 2;
                
                ((SketchToScaleWidget)m_oWidget).UpdateLocationPdf(pPDFMousePoint);
            }
        }

        /// <summary>
        /// Commits a completed selection inside one annotation batch; any exception in the body
        /// cancels that batch.
        /// </summary>
        private async void AddRectSketchToScale_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            // Only a rectangle that is empty in both directions is ignored; a zero width with a
            // nonzero height still creates a measurement.
            if (pRectangle.Width == 0 && pRectangle.Height == 0)
            {
                return;
            }

            var curDoc = ActiveDocumentCanvas.DocumentContext.Document;
            BatchAnnotationManager.Begin(curDoc, CoreLoc.Translated.StrAddMarkup, ActiveDocumentCanvas.DocumentContext.GetPagePosition());
            try
            {
                pRectangle = ActiveDocumentCanvas.ScreenToPDF(pRectangle);
                var pts = GraphicUtil.ConvertEllipseToBezierPolyPoints(pRectangle);
                // Rotation and the temp annotation's measure carry the widget state into the new
                // annotation.
                AnnotationMeasureArea anno = m_oMeasureAreaInteraction.CreateAreaMeasurement(pts, PolygonMeasureIntentEnum.SketchToScaleEllipse, Rotation, ((AnnotationMarkup)Redline.Core.TempAnnotation).Measure);
                // Reset runs before the scale check is awaited, so the sketch state is already
                // cleared while the check is pending.
                Reset();

                var scaleWasUpdated = false;
                var scaleChecker = ScaleCheckerFactory.CreateLimitedPages(Redline.Core.ActivePage, pts[0].Point, true, InputManager);
                var shouldContinue = await scaleChecker.CheckScale(false, false);
                scaleWasUpdated = scaleChecker.WasScaleUpdated;

                if (!shouldContinue || scaleWasUpdated)
                {
                    UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.MeasuringTools, "SetScale.FromMeasuring");
                }

                if (!shouldContinue)
                {
                    // Cancel
                    BatchAnnotationManager.Cancel(curDoc);
                    InputManager.SetDefaultInteraction();
                    return;
                }

                // A scale change alone still commits the batch, labelled as setting the page scale
                // instead of adding a markup.
                if (anno != null || scaleWasUpdated)
                {
                    // Finish
                    BatchAnnotationManager.End(
                        curDoc,
                        anno != null ? string.Format(CoreLoc.Translated.StrAddX, anno.DisplayText) : CoreLoc.Translated.StrSetPageScale,
                        AnnotationImages.GetImage(anno));
                }
                else
                {
                    // Cancel
                    BatchAnnotationManager.Cancel(curDoc);
                }

                // Outside sticky mode control returns to the default interaction; in sticky mode
                // the tool stays and only refreshes the view. Both select the new annotation,
                // which may be null.
                if (!InputManager.StickyInterractionMode)
                {
                    ActiveDocumentCanvas.DocumentContext.ActiveAnnotation = anno;
                    InputManager.SetDefaultInteraction(false);
                }
                else
                {
                    ActiveDocumentCanvas.DocumentContext.ActiveAnnotation = anno;
                    ((IRefreshView)Redline.Core).DoViewRefresh(curDoc, GraphicsUtil.RefreshFlags.All);
                }
            }
            catch
            {
                BatchAnnotationManager.Cancel(curDoc);
            }
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            if (SupportSnapToContent || SupportSnapToMarkup)
            {
                UnitsManager.DrawSnapContentWidget(pDocumentCanvas, pGraphics);
            }

            var rect = GetRectangle();
            var oldTransform = pGraphics.Transform;
            // The transform is replaced by a rotation about the rectangle center for the ellipse
            // only, then restored, so the snap widget above stays unrotated.
            if (Rotation != 0)
            {
                var rotMatrix = BBMatrix.Identity;
                rotMatrix.RotateAt(Rotation, rect.CenterPoint);
                pGraphics.Transform = rotMatrix;
            }

            pGraphics.DrawEllipse(GetSelectPen(pGraphics), rect);
            if (Rotation != 0)
            {
                pGraphics.Transform = oldTransform;
            }
        }

        /// <summary>
        /// Uses the same ellipse intent as the final measurement, whose temp annotation Measure the
        /// handler and radius conversions read.
        /// </summary>
        public void BuildTempAnnotation()
        {
            m_oMeasureAreaInteraction.BuildTempAnnotation(PolygonMeasureIntentEnum.SketchToScaleEllipse);
        }

        /// <summary>
        /// In radius mode the height follows the width, so a 30 by 12 drag becomes 30 by 30.
        /// </summary>
        protected override void ConstrainDimensions(ref float width, ref float height)
        {
            if (RadiusMode)
            {
                height = width; // Keep circular
            }
        }

        public bool RadiusMode => CenterMode;

        /// <summary>
        /// Converts the widget radius from scaled units back to PDF units through the temp
        /// annotation's measure, skipped when there is none, then corrects for page rotation.
        /// </summary>
        private float GetPdfRadiusInWidget()
        {
            BBSizeF pdfDiameter = new BBSizeF(Radius, Radius);

            ((AnnotationMarkup)Redline.Core.TempAnnotation)?.Measure.ConvertFromScaled(ref pdfDiameter.Width, ref pdfDiameter.Height);
            pdfDiameter = GetDimensionsNormalizedForPageRotation(pdfDiameter);
            return pdfDiameter.Width;
        }

        /// <summary>
        /// Predicts the bounds of a circle with the given scaled radius without changing state.
        /// Diameter 2r goes to PDF units, is corrected for page rotation and turned into screen
        /// size. It is then placed from the current origin and rotation, and its rotated corners
        /// are boxed.
        /// </summary>
        public BBRectangleF GetNewRectBounds(float radius)
        {
            BBSizeF pdfDim = new BBSizeF(2*radius, 2*radius);
            ((AnnotationMarkup)Redline.Core.TempAnnotation)?.Measure.ConvertFromScaled(ref pdfDim.Width, ref pdfDim.Height);

            pdfDim = GetDimensionsNormalizedForPageRotation(pdfDim);
            var dim = ConvertPdfDimensionsToScreen(pdfDim);

            BBPointF scrCenterPt = GetNewTempPointFromDimensions(dim, Rotation, true); // Relative to UL origin
            var newRectInteractionSpace =
                DeriveRectangleFromInteractionState(scrCenterPt, Rotation, true);
            return SelectRectangle.GetBoundsFromVerts(GetVerticesFromRotatedRect(newRectInteractionSpace, Rotation));
        }

        /// <summary>
        /// In radius mode a typed value, converted from the widget's display unit, is accepted only
        /// if the resulting circle stays inside the canvas.
        /// </summary>
        public override bool IsValidState(string key, float value)
        {
            if (!RadiusMode)
            {
                return base.IsValidState(key, value);
            }

            var newBounds = GetNewRectBounds(ConvertTargetUnit(value, m_widthUnitOverride, true, true));
            return SketchToScaleUtil.IsRectInBounds(ActiveDocumentCanvas, newBounds, true);
        }

        public override void HandleStateChanged()
        {
            if (!RadiusMode)
            {
                base.HandleStateChanged();
                return;
            }

            // A radius that would push the circle off the canvas is left unapplied.
            var newBounds = GetNewRectBounds(Radius);
            if (SketchToScaleUtil.IsRectInBounds(ActiveDocumentCanvas, newBounds, true))
            {
                // The old bounds are captured before PdfDimensions changes, so the union repaints
                // both where the ellipse was and where it is now.
                var oldBounds = InvalidRectangle;
                var pdfDiameter = GetPdfRadiusInWidget();
                PdfDimensions = new BBSizeF(2*pdfDiameter, 2*pdfDiameter);

                var invalidUnion = BBRectangle.Union(oldBounds, InvalidRectangle); 
                ActiveDocumentCanvas.Invalidate(invalidUnion.ToGDI());
                // The cursor jumps to the new lower-right corner. The next mouse move is skipped
                // so that jump does not overwrite the typed radius through MousePointUpdated.
                SketchToScaleUtil.MoveCursorToCanvasPt(ActiveDocumentCanvas, this.LowerRightPoint);
                SkipNextMouseMove();
            }
        }

        /// <summary>
        /// Carries the size across modes when CanToggleModes allows it: a width scaled to 10
        /// becomes radius 5 on entry, and radius 5 becomes a 10 by 10 box on exit.
        /// </summary>
        private void ToggleEllipseMode()
        {
            if (CanToggleModes)
            {
                m_oWidget.ToggleHidden();
                CenterMode = !CenterMode;

                if (CenterMode)
                {
                    var dim = PdfDimensions;
                    Radius = CalculateScaledLength(dim.Width, true)/2;
                }
                else
                {
                    var curRadius = Radius;
                    Width = 2 * curRadius;
                    Height = 2 * curRadius;
                }
                HandleStateChanged();
            }
        }

        /// <summary>
        /// Ctrl key-up toggles the ellipse mode; every other key goes to the base handling.
        /// </summary>
        public override void HandleSpecialKeyUp(Keys key)
        {
            // We intercept control automatically for SnapToContent, so we can't easily just set InterceptCTRL = true.
            // For now, just handle control specially.
            if (key != Keys.ControlKey)
            {
                base.HandleSpecialKeyUp(key);
                return;
            }

            ToggleEllipseMode();
        }

        /// <summary>
        /// Leaving center mode is always allowed. Entering it requires that a circle with half the
        /// current scaled width fits the canvas.
        /// </summary>
        public bool CanToggleModes
        {
            get
            {
                if (CenterMode)
                {
                    return true; // Always possible
                }

                // Check if circle will be valid after toggle
                var dim = PdfDimensions;
                var newRadius = (float) CalculateScaledLength(dim.Width, true)/2;
                var newBounds = GetNewRectBounds(newRadius);
                return SketchToScaleUtil.IsRectInBounds(ActiveDocumentCanvas, newBounds, true);
            }
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
