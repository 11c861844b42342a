/*
 * Turns a dragged rectangle into an area measurement with the sketch-to-scale rectangle intent.
 * Creation, painting and the temporary annotation are all handled by the "Measure.Area"
 * interaction looked up in the constructor. The handler converts the rectangle to PDF space,
 * builds its four corners, opens a batch on the document and creates the measurement. It then
 * awaits a scale check that involves the UI. Depending on the result, the batch is ended or
 * cancelled, and unless the check fails, the result becomes the active annotation.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.View.Input.SketchToScale;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI.Utilities;
using System;
using Mirilix.Windows.View.Input.Measurement;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;
    public class AddRectSketchToScale : SelectRectSketchToScale, IAddAnnotation
    {
        /// <summary>
        /// Found by key in the constructor through an as-cast; measurement creation, the temporary
        /// annotation and painting all go through it.
        /// </summary>
        private MeasureArea _measureAreaInteraction;


        public AddRectSketchToScale(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _measureAreaInteraction = InputManager.GetInteraction("Measure.Area") as MeasureArea;
            AInteraction curInteraction = InputManager.CurrentInteraction;
            Reset();
            // Completed drags reach AddRectSketchToScale_OnSelectRectangle through this
            // subscription.
            OnSelectRectangle += new SelectRectangle.SelectRectangleHandler(AddRectSketchToScale_OnSelectRectangle);
        }

        public override String Message
        {
            get { return CoreLoc.Translated.StrSketchToScale; }
        }

        public override Cursor Cursor
        {
            get { return CursorManager.RectangleSketchToScale; }
        }

        public override bool SupportSnapToGrid => true;
        public override bool SupportSnapToContent => true;

        private async void AddRectSketchToScale_OnSelectRectangle(BBRectangleF pRectangle, bool pRightToLeft)
        {
            // Only a zero-by-zero rectangle, such as a plain click, is ignored; a rectangle with
            // just one side of zero still goes on.
            if (pRectangle.Width == 0 && pRectangle.Height == 0)
                return;

            pRectangle = ActiveDocumentCanvas.ScreenToPDF(pRectangle);

            // Corners are listed from the rectangle's location. For example, location (10,20) with
            // size 30×40 gives (10,20), (40,20), (40,60), (10,60).
            List<PolyPointItem> points = new List<PolyPointItem>();
            BBPointF pt = pRectangle.Location;
            points.Add(new PolyPointItem(pt));
            points.Add(new PolyPointItem(pt.X + pRectangle.Width, pt.Y));
            points.Add(new PolyPointItem(pt.X + pRectangle.Width, pt.Y + pRectangle.Height));
            points.Add(new PolyPointItem(pt.X, pt.Y + pRectangle.Height));

            Document curDoc = ActiveDocumentCanvas.DocumentContext.Document;
            // The measurement and any scale change are grouped in one batch, which every path
            // below either ends or cancels.
            BatchAnnotationManager.Begin(curDoc, CoreLoc.Translated.StrAddMarkup, ActiveDocumentCanvas.DocumentContext.GetPagePosition());

            AnnotationMeasureArea anno = null;
            try
            {
                //Use Real Estate measurement intent so that it will not be translated into a Polygon markup unless changed in Properties
                anno = _measureAreaInteraction.CreateAreaMeasurement(points, PolygonMeasureIntentEnum.SketchToScaleRectangle, Rotation, ((AnnotationMarkup)TempAnnotation).Measure, false, true);

                bool scaleEdited = false;
                // The scale check is anchored at the first corner, in PDF coordinates, on the
                // active page.
                CheckScaleOnPageModel scaleChecker = ScaleCheckerFactory.CreateLimitedPages(Redline.Core.ActivePage, points[0].Point, true, InputManager);

                //Async with UI
                bool result = await scaleChecker.CheckScale(false, false);
                scaleEdited = scaleChecker.WasScaleUpdated;
                // The event is tracked both when the check fails and when it changed the page
                // scale.
                if (!result || scaleChecker.WasScaleUpdated)
                {
                    Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.Measurements, "SetScale.FromMeasuring");
                }

                // A failed check cancels the batch and restores the default interaction, then
                // returns without Reset and without activating anything.
                if (!result)
                {
                    BatchAnnotationManager.Cancel(curDoc);
                    InputManager.SetDefaultInteraction();
                    return;
                }
                else if (anno != null || scaleEdited)
                {
                    // The batch label uses the measurement's display text when one was created;
                    // otherwise it names the scale change.
                    BatchAnnotationManager.End(curDoc, (anno != null) ? string.Format(CoreLoc.Translated.StrAddX, anno.DisplayText) : CoreLoc.Translated.StrSetPageScale,
                        AnnotationImages.GetImage(anno));
                }
                else
                {
                    // Neither a measurement nor a scale change was produced, so the empty batch is
                    // dropped.
                    BatchAnnotationManager.Cancel(curDoc);
                }
                Reset();
            }
            catch
            {
                // Any exception cancels the batch and clears anno, so a null annotation is made
                // active below.
                BatchAnnotationManager.Cancel(curDoc);
                anno = null;
                Reset();
            }

            // Both branches set the active annotation, which may be null. They differ only in
            // whether input returns to the default interaction or stays here with a view refresh.
            if (!InputManager.StickyInterractionMode)
            {
                ActiveDocumentCanvas.DocumentContext.ActiveAnnotation = anno;
                InputManager.SetDefaultInteraction(false);
            }
            else
            {
                ActiveDocumentCanvas.DocumentContext.ActiveAnnotation = anno;
                Redline.Core.DoViewRefresh(curDoc);
            }
        }

        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            base.Paint(pDocumentCanvas, pGraphics);
            // The measure interaction paints after the base, so its drawing is layered over the
            // base drawing.
            _measureAreaInteraction.Paint(pDocumentCanvas, pGraphics);
        }


        /// <summary>
        /// The temporary annotation is built with the same intent that creation uses.
        /// </summary>
        public void BuildTempAnnotation() => _measureAreaInteraction.BuildTempAnnotation(PolygonMeasureIntentEnum.SketchToScaleRectangle);

        public bool ShowTempAnnotationInProperties => true;
    }
}
