/*
 * Checks and edits the scale of a single viewport. It reuses the base dialog and calibration flow.
 * On OK it writes the dialog's choices to the viewport through the active scale model inside a
 * document transaction.
 */
using System;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    public class CheckScaleOnViewportModel : CheckScaleModel
    {
        private readonly IDocumentContextModel _documentContextModel;
        private readonly ActiveScaleModel _scaleSource;
        private readonly ScaleNotSetViewModel _scaleNotSetViewModel;
        private readonly IViewportModel _viewportModel;

        public CheckScaleOnViewportModel(IDocumentContextModel pDocumentContextModel,
             IViewportModel pViewportModel,
             ActiveScaleModel pActiveScaleModel,
             ICalibrationHelper pCalibrationHelper,
             ScaleNotSetViewModel pScaleNotSetViewModel,
             bool updateYScale = false) : base(pCalibrationHelper, pScaleNotSetViewModel)
        {
            _documentContextModel = pDocumentContextModel;
            _viewportModel = pViewportModel;
            _scaleSource = pActiveScaleModel;
            _scaleNotSetViewModel = pScaleNotSetViewModel;
            SetScale = pScaleNotSetViewModel;
            this._updateYScale = updateYScale;
            pScaleNotSetViewModel.CanPrecision = !_updateYScale;
            pScaleNotSetViewModel.CheckScale = this;
        }

        protected override void DoSetScale()
        {
            // Unlike the page variant, there is no CanSetScale gate, so confirming the dialog
            // always writes the viewport scale.
            UpdatePrecisionAndScale(_scaleNotSetViewModel.Precision, _scaleNotSetViewModel.SelectedScale, _scaleNotSetViewModel.SelectedYScale, _scaleNotSetViewModel.SaveScaleInPage, _scaleNotSetViewModel.CurrentPageRangeViewModel);
        }

        protected override void UpdatePrecisionAndScale(APrecision pPrecision, Scale pScale, Scale pYScale, bool pSaveScaleOnPage, IPageRangeViewModel pPageRangeViewModel)
        {
            // End runs only after the scale is set. Any exception cancels the transaction and is
            // rethrown.
            _documentContextModel.DocumentModel.TransactionManager.Begin(Mirilix.Core.Localization.CoreLoc.Translated.StrScale, TransactionType.Query);
            try
            {
                // Only the axis being checked comes from the dialog, and the other axis is kept
                // from the viewport. A Y check builds the snapshot from (viewport X scale,
                // pYScale, pPrecision), and an X check from (pScale, viewport Y scale,
                // pPrecision). Precision comes from the dialog in both cases.
                _scaleSource.SetViewportScale(_viewportModel, new PageScaleSnapshot(_updateYScale ? _viewportModel.XScale : pScale, _updateYScale ? pYScale : _viewportModel.YScale, pPrecision));
                _documentContextModel.DocumentModel.TransactionManager.End();
            }
            catch (Exception)
            {
                _documentContextModel.DocumentModel.TransactionManager.Cancel();
                throw;
            }
        }

        /// <summary>
        /// Applies the dialog's current choices without showing the dialog.
        /// </summary>
        public void UpdateScale()
        {
            DoSetScale();
        }
    }
}
