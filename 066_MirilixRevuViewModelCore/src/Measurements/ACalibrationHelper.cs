/*
 * Base helper for a two-point calibration. Calibrate may show an information dialog, then switches
 * the interaction manager to the subclass's calibrate interaction and hands that interaction a
 * CalibrateViewModel and this helper. CompletedCalibration pops the calibrate interaction, builds
 * a Scale from the view model's base distance in points and measured distance, and passes it to
 * CheckScale, which must be set by then. The CalibrateViewModel is created in the constructor when
 * a unit is given, otherwise later in Calibrate, and it is dropped after each completion.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using System.Threading.Tasks;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    public abstract class ACalibrationHelper : ICalibrationHelper
    {
        #region Members
        /// <summary>
        /// Shared with the active calibrate interaction. It is null when the constructor received
        /// no unit and again after each CompletedCalibration.
        /// </summary>
        private CalibrateViewModel _calibrateViewModel;
        protected readonly bool _returnToPreviousInteractionOnEnd;

        #region Properties

        public ICheckScale CheckScale { get;  set; }

        public abstract bool CanShowCalibrationWarning { get; set; }

        protected abstract string StrCalibrateInteraction { get; }

        private IInteractionManager InteractionManager { get; }
        
        public Scale SelectedScale { get; set; }

        #endregion
        #endregion

        /// <summary>
        /// A non-null unit creates the view model with the document context, so its page range and
        /// page-saving default come from the document. With a null unit, Calibrate builds it later
        /// without a document context.
        /// </summary>
        protected ACalibrationHelper(IInteractionManager pInteractionManager, bool pReturnToPreviousInteractionOnEnd, IDocumentContextModel pDocumentContextModel, MeasureUnit pMeasureUnit)
        {
            _returnToPreviousInteractionOnEnd = pReturnToPreviousInteractionOnEnd;
            InteractionManager = pInteractionManager;
            
            if (pMeasureUnit != null)
            {
                _calibrateViewModel = new CalibrateViewModel(MeasureUnitHelper.TargetMeasureUnits, pMeasureUnit,pDocumentContextModel: pDocumentContextModel);      
            }
        }

        /// <summary>
        /// Hook that runs after the warning dialog and before the interaction switch.
        /// </summary>
        protected virtual void BeforeCalibrate() {}

        public void Calibrate()
        {
            if (CanShowCalibrationWarning)
            {
                MessageBoxViewModel message = new MessageBoxViewModel(CoreLoc.Translated.StrCalibrate,CoreLoc.Translated.StrSelectTwoPointsToCalibrateMeasureTool, AlertButtons.Ok, AlertIcons.Information, true, "CalibrateMsgBoxImage");
                // The do-not-show-again choice is stored only when the dialog closes with OK.
                if (message.DialogService.ShowModal(message) == BBDialogResult.OK)
                {
                    CanShowCalibrationWarning = !message.IsDoNotShowAgainChecked;
                }
            }

            BeforeCalibrate();
            // The interaction must be switched first, because the view model and helper are
            // attached to whatever InteractionManager reports as current.
            InteractionManager.SetCurrentInteraction(StrCalibrateInteraction, _returnToPreviousInteractionOnEnd);
            // Reached after a completion or when the constructor had no unit. SelectedScale's
            // target unit and value seed the new view model, and the default preset scale is used
            // when none is selected.
            if (_calibrateViewModel == null)
            {
                if (SelectedScale == null)
                {
                    SelectedScale = DefaultPresetScales.DefaultScale;
                }
                _calibrateViewModel = new CalibrateViewModel(MeasureUnitHelper.TargetMeasureUnits, SelectedScale.TargetUnit);
                _calibrateViewModel.MeasuredDistance = SelectedScale.TargetValue;
            }
            if (InteractionManager.CurrentInteraction is ICalibrateInteraction calibrateInteraction)
            {
                calibrateInteraction.CalibrateVM = _calibrateViewModel;
                calibrateInteraction.CalibrationHelper = this;
            }
        }

        /// <summary>
        /// Ends the interaction first, then reports to CheckScale. A forced cancel passes no scale;
        /// otherwise a scale is built even when success is false.
        /// </summary>
        public void CompletedCalibration(bool success, bool shouldForceCancel = false)
        {
            EndCalibration();

            //If cancelling cancel
            if (shouldForceCancel)
            {
                CheckScale.CompletedCalibration(success, null, _calibrateViewModel, shouldForceCancel);
            }
            else
            {
                UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.ESCAnnotationProperties, "CalibrateEnd");
               
                MeasureUnit firstUnit;

                // The base unit comes from the selected scale, or else from whether the current
                // region uses the metric system.
                if (SelectedScale != null)
                {
                    firstUnit = SelectedScale.BaseUnit;
                }
                else
                {
                    firstUnit = System.Globalization.RegionInfo.CurrentRegion.IsMetric
                        ? MeasureUnitHelper.DefaultBaseMeasureUnitMetric
                        : MeasureUnitHelper.DefaultBaseMeasureUnit;
                }

                // The base value is the picked distance in points times the base unit's
                // conversion. For example, 144 points with a conversion of 0.5 gives 72, which is
                // paired with the typed distance and the chosen unit.
                var customScale = new Scale(
                    _calibrateViewModel.BaseDistanceInPoints * firstUnit.FirstMeasureUnit.Conversion,
                    baseUnit: firstUnit,
                    targetValue: _calibrateViewModel.MeasuredDistance,
                    targetUnit: _calibrateViewModel.SelectedUnits);
                    
                CheckScale.CompletedCalibration(success, customScale, _calibrateViewModel, shouldForceCancel);
            }

            // Clearing makes the next Calibrate build a fresh view model from SelectedScale
            // instead of reusing this one.
            _calibrateViewModel = null;
        }

        /// <summary>
        /// Pops only when the top interaction is a calibrate interaction, so any other current
        /// interaction stays in place. Input flags are cleared in every case.
        /// </summary>
        virtual protected void EndCalibration()
        {
            if (InteractionManager.CurrentInteraction is ICalibrateInteraction)
            {
                InteractionManager.PopInteraction();
            }

            InteractionManager.ClearInputFlags();
        }

        #region CheckScale shortcuts
        /// <summary>
        /// Fills a scale-not-set dialog from the scale source, where the embedded-scale flag
        /// enables page ranges and page saving. It then awaits the page scale check, which receives
        /// this helper.
        /// </summary>
        public async Task<bool> CalibratePageX(IScaleSource pScaleSource, IDocumentContextModel pDocumentContextModel, IRevuContextModel pRevuContextModel, bool pUseEmbeddedScale, bool pSeparateYScale)
        {
            ScaleNotSetViewModel scaleNotSetViewModel = new ScaleNotSetViewModel(pScaleSource.Precision, pScaleSource.XScale, pScaleSource.YScale, pDocumentContextModel, true, pScaleSource, pRevuContextModel);
            scaleNotSetViewModel.CanPageRange = pUseEmbeddedScale;
            scaleNotSetViewModel.SaveScaleInPage = pUseEmbeddedScale;
            scaleNotSetViewModel.PageSeparateScale = pSeparateYScale;
            return await new CheckScaleOnPageModel(pDocumentContextModel, pScaleSource, this, scaleNotSetViewModel, null).CheckScale();
        }
        #endregion
    }
}
