/*
 * Creates and edits page viewports through scale dialogs. Create fills a fresh dialog view model
 * with the default preset scale and a viewport name, then runs a forced check. If that check is
 * confirmed, it creates the viewport on the page from the chosen name, scales and precision. Edit
 * loads the viewport's current scale and temporary-scale state into the dialog and runs a forced
 * viewport scale check. If confirmed, it copies the results back onto the viewport view model.
 */
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Measurements;
using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    public class CreateViewportViewModel : ViewModel
    {
        private readonly ICalibrationHelper _calibrationHelper;

        public CreateViewportViewModel(
            ICalibrationHelper calibrationHelper)
        {
            _calibrationHelper = calibrationHelper;
        }

        public async Task<bool> Create(
            BBRectangleF location,
            IPageModel page,
            IDocumentContextModel documentContext,
            IRevuContextModel revuModel
        )
        {
            var viewportInfo = new ScaleNotSetViewModel(null, DefaultPresetScales.DefaultScale, null, documentContext, null, revuModel, true)
            {
                Name = Mirilix.Core.Localization.CoreLoc.Translated.StrViewport,
            };
            // Preselects the precision whose PrecisionDecimalAlternate is 100. If no entry
            // matches, FirstOrDefault leaves Precision at its type's default value.
            viewportInfo.Precision = viewportInfo.PrecisionList.FirstOrDefault(p => p.PrecisionDecimalAlternate == 100);

            var newModalInteration = new SetViewportDialogInteraction(_calibrationHelper, viewportInfo);
            // The check is forced by passing true, and a false result ends creation without
            // touching the page.
            var shouldCreate = await newModalInteration.CheckScale(true);

            if (!shouldCreate)
            {
                return false;
            }

            // Area and volume units are the first entries of the MeasureUnitHelper lists, and
            // CreateViewport's result is returned unchanged.
            return page.Viewports.CreateViewport(viewportInfo.Name, location, viewportInfo.SelectedScale, viewportInfo.SelectedYScale, viewportInfo.Precision, MeasureUnitHelper.AreaMeasureUnits[0], MeasureUnitHelper.VolumeMeasureUnits[0]);
        }

        /// <summary>
        /// Used to edit an already existing viewport. If you are wanting to create a new viewport, use the Create function.
        /// </summary>
        /// <param name="viewport">
        /// Viewport to Edit
        /// </param>
        /// <returns>Task (bool)</returns>
        public async Task<bool> Edit(
            ViewportViewModel viewport,
            IDocumentContextModel documentContext,
            IRevuContextModel revuModel)
        {
            var viewportInfo = new ScaleNotSetViewModel(viewport.Name, revuModel.ActiveScaleModel.GetViewportScale(viewport.Model), revuModel.ActiveScaleModel.ViewportHasTempScale(viewport.Model), documentContext, revuModel);
            var checkScale = new CheckScaleOnViewportModel(
                documentContext,
                viewport.Model,
                revuModel.ActiveScaleModel,
                _calibrationHelper,
                viewportInfo);
            // Being forced, the check always opens the dialog. On OK, CheckScaleOnViewportModel
            // writes the scale through the active scale model before the task completes with true.
            var didChangeViewport = await checkScale.CheckScale(true);

            if (!didChangeViewport)
            {
                return false;
            }

            // The name, scales and precision are copied back to the view model only after a
            // confirmed check, so a cancel leaves the viewport view model unchanged.
            viewport.Name = viewportInfo.Name;
            viewport.XScale = viewportInfo.SelectedScale;
            viewport.YScale = viewportInfo.SelectedYScale;
            viewport.Precision = viewportInfo.Precision;

            return true;
        }
    }
}
