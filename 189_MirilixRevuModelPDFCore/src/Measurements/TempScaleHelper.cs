/*
 * Supplies temporary scales to the document library when asked. The constructor subscribes two
 * handlers to events on _documents.Documents, one for pages and one for viewports. Each handler
 * maps the library object back to its model through the document, page and viewport keys. It then
 * looks up the snapshot stored for that model in ActiveScaleModel and builds a Measure in
 * _tempDocument from the snapshot's X and Y scales and precision. Null is returned when the
 * document, the model or the snapshot cannot be found.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;

namespace Mirilix.Revu.Model.PDF.Core.Measurements
{
    public class TempScaleHelper
    {
        private PDFDocumentsCollection _documents;
        private ActiveScaleModel _activeScaleModel;
        /// <summary>
        /// Document that owns every Measure built by the handlers.
        /// </summary>
        private DradeZa.Document _tempDocument;

        public TempScaleHelper(PDFDocumentsCollection documents, ActiveScaleModel activeScaleModel, DradeZa.Document tempDocument)
        {
            _documents = documents;
            _activeScaleModel = activeScaleModel;
            _tempDocument = tempDocument;

            _documents.Documents.OnGetTempPageScale +=
                new DradeZa.HandlerGetTempPageScale(GetPageTempScale);
            _documents.Documents.OnGetTempViewportScale +=
                new DradeZa.HandlerGetTempViewportScale(GetViewportTempScale);
        }

        private DradeZa.Measurement.Measure GetViewportTempScale(DradeZa.Measurement.ViewPort viewport)
        {
            var doc = _documents.Find(viewport.Document);

            if (doc != null)
            {
                IViewportModel viewPortModel
                   = doc.Pages.Find(viewport.Page.Key)?.Viewports.Find(viewport.Key);
                if (viewPortModel != null)
                {
                    // Snapshots are keyed by the model, so the lookup relies on the model found
                    // through the keys matching the stored key. A stored null snapshot is treated
                    // like no entry.
                    if (_activeScaleModel.TempViewportScales.ContainsKey(viewPortModel))
                    {
                        var snapShot = _activeScaleModel.TempViewportScales[viewPortModel];
                        if (snapShot != null)
                        {
                            var measure = new DradeZa.Measurement.Measure(_tempDocument);
                            DradeZa.Measurement.MeasureDefinition xScale =
                                DradeZa.Measurement.MeasureParser.MeasureDefinitionFromScale(snapShot.XScale, snapShot.Precision);

                            DradeZa.Measurement.MeasureDefinition yScale =
                                DradeZa.Measurement.MeasureParser.MeasureDefinitionFromScale(snapShot.YScale, snapShot.Precision);

                            // Only the X and Y definitions are supplied and the remaining three
                            // arguments are null. Rebuild runs after populating and before the
                            // measure is returned.
                            DradeZa.Measurement.Measure.PopulateMeasure(measure, xScale,
                             yScale, null, null, null);
                            measure.Rebuild();
                            return measure;
                        }
                    }
                }
            }
            return null;
        }

        private DradeZa.Measurement.Measure GetPageTempScale(DradeZa.Page page)
        {
            var doc = _documents.Find(page.Document);

            if (doc != null)
            {
                // Same lookup as the viewport handler, but it stops at the page and reads
                // TempPageScales.
                IPageModel viewpageModel = doc.Pages.Find(page.Key);
                if (viewpageModel != null)
                {
                    if (_activeScaleModel.TempPageScales.ContainsKey(viewpageModel))
                    {
                        var snapShot = _activeScaleModel.TempPageScales[viewpageModel];
                        if (snapShot != null)
                        {
                            var measure = new DradeZa.Measurement.Measure(_tempDocument);
                            DradeZa.Measurement.MeasureDefinition xScale =
                                DradeZa.Measurement.MeasureParser.MeasureDefinitionFromScale(snapShot.XScale, snapShot.Precision);

                            DradeZa.Measurement.MeasureDefinition yScale =
                                DradeZa.Measurement.MeasureParser.MeasureDefinitionFromScale(snapShot.YScale, snapShot.Precision);

                            DradeZa.Measurement.Measure.PopulateMeasure(measure, xScale,
                             yScale, null, null, null);
                            measure.Rebuild();
                            return measure;
                        }
                    }
                }
            }
            return null;
        }
    }
}
