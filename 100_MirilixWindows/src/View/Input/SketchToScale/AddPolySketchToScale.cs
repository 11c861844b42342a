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
    /// Sketch-to-scale tool: a polygon drawn point by point (or typed in the widget as length and
    /// rotation) becomes an area measurement. The base refuses the first point where the page
    /// has no scale, so the shape is always measured with the scale it was sketched in.
    /// </summary>
    public class AddPolySketchToScale : SelectPolySketchToScale, IAddAnnotation
    {
        private readonly MeasureArea _measureAreaInteraction;

        public AddPolySketchToScale(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            // Area creation is delegated to the registered Measure.Area interaction.
            _measureAreaInteraction = InputManager.GetInteraction("Measure.Area") as MeasureArea;
            Reset();
            OnSelectPolygon += AddPolySketchToScale_OnSelectPolygon;
        }

        public override string Message => CoreLoc.Translated.StrSketchToScale;

        public override Cursor Cursor => CursorManager.PolygonSketchToScale;

        private void AddPolySketchToScale_OnSelectPolygon(List<PolyPointItem> pPoints)
        {
            Document curDoc = ActiveDocumentCanvas.DocumentContext.Document;
            BatchAnnotationManager.Begin(curDoc, CoreLoc.Translated.StrAddMarkup, ActiveDocumentCanvas.DocumentContext.GetPagePosition());

            AnnotationMeasureArea anno = null;
            try
            {
                // The temp annotation's Measure is the scale the base set at the clicked points.
                anno = _measureAreaInteraction.CreateAreaMeasurement(pPoints, PolygonMeasureIntentEnum.SketchToScalePolygon, 0f, ((AnnotationMarkup)Redline.Core.TempAnnotation).Measure, false, true);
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
        /// The temp is built with the sketch-to-scale polygon intent used when the measurement is created.
        /// </summary>
        public void BuildTempAnnotation() => _measureAreaInteraction.BuildTempAnnotation(PolygonMeasureIntentEnum.SketchToScalePolygon);

        public bool ShowTempAnnotationInProperties => true;
    }
}
