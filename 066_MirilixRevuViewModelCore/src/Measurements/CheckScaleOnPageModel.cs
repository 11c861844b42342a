/*
 * Checks and applies measurement scales for the active page and document. Unless forced,
 * CheckScale completes with true at once when a measurement shows in a viewport on the active
 * page, or when the page or scale source already has an X scale. Otherwise it falls back to the
 * base dialog flow. Confirming the dialog calls DoSetScale, which writes the chosen scales and
 * precision inside one document transaction. The values go to the scale source or to each page in
 * the chosen range, with analytics events recorded per page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Measurements;
using Mirilix.Core.Localization;
using IPageRangeViewModel = Mirilix.Revu.ViewModel.Core.Interfaces.IPageRangeViewModel;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    public class CheckScaleOnPageModel : CheckScaleModel
    {
        private readonly IDocumentContextModel _documentContextModel;
        private readonly IScaleSource _scaleSource;
        private readonly ScaleNotSetViewModel _scaleNotSetViewModel;
        private readonly ICheckMeasurementInViewport _checkMeasurementInViewport;

        /// <summary>
        /// The analytics service is fetched from the utilities factory on each access rather than
        /// stored.
        /// </summary>
        private Mirilix.Core.Utilities.Interfaces.IAnalytics _analytics => UtilitiesFactory.Worker.GetAnalytics();

        public CheckScaleOnPageModel(
            IDocumentContextModel pDocumentContextModel,
            IScaleSource pActiveScaleModel,
            ICalibrationHelper pCalibrationHelper,
            ScaleNotSetViewModel pScaleNotSetViewModel,
            ICheckMeasurementInViewport pCheckMeasurementInViewport,
            bool updateYScale = false) : base(pCalibrationHelper, pScaleNotSetViewModel)
        {
            _documentContextModel = pDocumentContextModel;
            _scaleSource = pActiveScaleModel;
            _scaleNotSetViewModel = pScaleNotSetViewModel;
            SetScale = pScaleNotSetViewModel;
            _checkMeasurementInViewport = pCheckMeasurementInViewport;
            this._updateYScale = updateYScale;
            // The dialog allows precision editing only when the X scale is being checked.
            pScaleNotSetViewModel.CanPrecision = !_updateYScale;
            pScaleNotSetViewModel.CheckScale = this;
            // Enabled by default. Callers can clear CanSetScale so that confirming the dialog or
            // calling UpdateScale writes nothing.
            CanSetScale = true;
        }

        protected override void DoSetScale()
        {
            if (CanSetScale)
            {
                UpdatePrecisionAndScale(_scaleNotSetViewModel.Precision, _scaleNotSetViewModel.SelectedScale, _scaleNotSetViewModel.SelectedYScale, _scaleNotSetViewModel.SaveScaleInPage, _scaleNotSetViewModel.CurrentPageRangeViewModel);
            }
        }

        protected override void UpdatePrecisionAndScale(APrecision pPrecision, Scale pScale, Scale pYScale, bool pSaveScaleOnPage, IPageRangeViewModel pPageRangeViewModel)
        {
            bool succeeded = true;
            List<int> pageIndexList = null;

            // Saving on pages needs a valid page range. If TryGetPageIndexList fails, no
            // transaction begins, nothing is written and WasScaleUpdated stays false.
            if (pSaveScaleOnPage)
            {
                succeeded = pPageRangeViewModel.TryGetPageIndexList(out pageIndexList);
            }

            if (succeeded)
            {
                // All writes share one transaction: End commits after every write succeeds, and
                // any exception cancels it and is rethrown.
                _documentContextModel.DocumentModel.TransactionManager.Begin(CoreLoc.Translated.StrScale, TransactionType.Query);
                try
                {
                    // Only update scales if checkscale was not triggered by measurement creation for a Y axis.
                    if (!pSaveScaleOnPage && !_updateYScale)
                    {
                        _scaleSource.XScale = pScale;
                        _scaleSource.Precision = pPrecision;
                    }

                    // The scale source's YScale is set on every path that reaches the transaction,
                    // including page saves and X checks.
                    _scaleSource.YScale = pYScale;

                    if (pageIndexList != null)
                    {
                        foreach (var index in pageIndexList)
                        {
                            // Each page logs an initial-set or update event depending on whether
                            // it had a scale before this write, and the Y scale is handled the
                            // same way below. For example, a page with an X scale but no Y scale
                            // logs Scale.UpdateXScale and then Scale.SetInitialYScale.
                            var analyticsEventString = _documentContextModel.DocumentModel.Pages[index].XScale == null ? "Scale.SetInitialXScale" : "Scale.UpdateXScale";
                            _analytics.EventTrack(AnalyticsCategory.Settings, analyticsEventString);
                            _documentContextModel.DocumentModel.Pages[index].XScale = pScale;
                            _documentContextModel.DocumentModel.Pages[index].Precision = pPrecision;

                            analyticsEventString = _documentContextModel.DocumentModel.Pages[index].YScale == null ? "Scale.SetInitialYScale" : "Scale.UpdateYScale";
                            _analytics.EventTrack(AnalyticsCategory.Settings, analyticsEventString);
                            _documentContextModel.DocumentModel.Pages[index].YScale = pYScale;
                        }
                    }

                    _documentContextModel.DocumentModel.TransactionManager.End();
                    // Set only after the transaction ends without an exception.
                    WasScaleUpdated = true;
                }
                catch (Exception)
                {
                    _documentContextModel.DocumentModel.TransactionManager.Cancel();
                    throw;
                }
            }
        }

        public override Task<bool> CheckScale(bool pForceCheck = false, bool pCalibrate = false)
        {
            if (!pForceCheck)
            {
                // Any one of three conditions completes the check with true without a dialog: a
                // measurement in a viewport on the active page, an X scale on the active page, or
                // an X scale on the scale source. A null viewport checker skips only the first
                // test.
                if (
                    (_checkMeasurementInViewport != null && _checkMeasurementInViewport.IsMeasurementInViewportOnActivePage())
                    || (_documentContextModel.ActivePageModel.XScale != null || _scaleSource.XScale != null)
                )
                {
                    _taskCompletion.SetResult(true);
                    return _taskCompletion.Task;
                }
            }

            return base.CheckScale(pForceCheck, pCalibrate);
        }

        public bool CanSetScale { get; set; }

        public bool WasScaleUpdated { get; private set; }

        /// <summary>
        /// Applies the dialog's current selections directly, still gated by CanSetScale.
        /// </summary>
        public void UpdateScale()
        {
            DoSetScale();
        }
    }
}
