using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input.Measurement;

namespace Mirilix.Windows.View.Input.SketchToScale
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Sketch-to-scale tool: an open polyline drawn point by point (or typed in the widget as
    /// length and rotation) becomes a perimeter measurement. The base refuses the first point
    /// where the page has no scale, so the line is always measured with the scale it was sketched in.
    /// </summary>
    public class AddPolylineSketchToScale : SelectPolySketchToScale, IAddAnnotation
    {
        private readonly MeasurePerimeter _measurePerimeterInteraction;

        public AddPolylineSketchToScale(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Perimeter creation is delegated to the registered Measure.Perimeter interaction.
            _measurePerimeterInteraction = InputManager.GetInteraction("Measure.Perimeter") as MeasurePerimeter;
            Reset();
            OnSelectPolygon += AddPolylineSketchToScale_OnSelectPolygon;
        }

        public override string Message => CoreLoc.Translated.StrSketchToScale;

        public override Cursor Cursor => CursorManager.PolylineSketchToScale;

        // A polyline ends without closing and may cross itself, as the perimeter measurement does.
        protected override bool AllowUnclosed => true;

        protected override bool AllowSelfIntersection => true;

        private void AddPolylineSketchToScale_OnSelectPolygon(List<PolyPointItem> pPoints)
        {
            Document curDoc = ActiveDocumentCanvas.DocumentContext.Document;
            BatchAnnotationManager.Begin(curDoc, CoreLoc.Translated.StrAddMarkup, ActiveDocumentCanvas.DocumentContext.GetPagePosition());

            AnnotationMeasurePerimeter anno = null;
            try
            {
                // The temp annotation's Measure is the scale the base set at the clicked points.
                anno = _measurePerimeterInteraction.CreatePerimeterMeasurement(pPoints, PolylineMeasureIntentEnum.PolylineSketchToScale, ((AnnotationMarkup)Redline.Core.TempAnnotation).Measure, false, true);
                if (anno != null)
                {
                    BatchAnnotationManager.End(curDoc, string.Format(CoreLoc.Translated.StrAddX, anno.DisplayText), AnnotationImages.GetImage(anno));
                }
                else
                {
                    BatchAnnotationManager.Cancel(curDoc);
                }
            }
            catch
            {
                BatchAnnotationManager.Cancel(curDoc);
            }
            Reset();

            ActiveDocumentCanvas.DocumentContext.ActiveAnnotation = anno;
            if (!InputManager.StickyInterractionMode)
            {
                InputManager.SetDefaultInteraction(false);
            }
            else
            {
                Redline.Core.DoViewRefresh(curDoc);
            }
        }

        /// <summary>
        /// The temp is built with the sketch-to-scale polyline intent used when the measurement is created.
        /// </summary>
        public void BuildTempAnnotation() => _measurePerimeterInteraction.BuildTempAnnotation(PolylineMeasureIntentEnum.PolylineSketchToScale);

        public bool ShowTempAnnotationInProperties => true;
    }
}
