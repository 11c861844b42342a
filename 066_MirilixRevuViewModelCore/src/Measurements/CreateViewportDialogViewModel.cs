/*
 * Backs a dialog that applies an X and Y scale and a display precision to a viewport, or lets the
 * user leave it to recalibrate instead. When a chosen scale's target unit switches between
 * fractional and decimal, the shared precision list is swapped and Precision is reset to the list
 * entry whose PrecisionDecimalAlternate is 100. The calibrate command records a request and closes
 * the dialog with Cancel; the caller reads PerformCalibrateRequested afterwards and clears it with
 * ResetCalibrationRequest. OK is refused with an error alert while ScaleValid is false.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Measurements;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    public class CreateViewportDialogViewModel : WindowViewModel, ISetScale, ISuccessfulCalibration
    {
        /// <summary>
        /// Set only by the calibrate command and cleared only by ResetCalibrationRequest, so a
        /// Cancel result can be told apart from a calibration request.
        /// </summary>
        private bool _performCalibrateRequested;
        private APrecision _precision;
        private Scale _selectedScaleX;
        private Scale _selectedScaleY;
        private string _name;
        private bool _usePreset;
        private ICheckScale _checkScale;
        private List<APrecision> _precisionList;

        /// <summary>
        /// Writes the backing fields directly, so no change notifications fire and the precision
        /// list is picked here rather than by the SelectedScale setter. With x null, PrecisionList
        /// stays null. Precision is taken as given, and no calibrate command is created, so
        /// PerformCalibrate is null for dialogs built this way.
        /// </summary>
        public CreateViewportDialogViewModel(string name, Scale x, Scale y, APrecision precision)
        {
            _name = name;
            _selectedScaleX = x;
            _selectedScaleY = y;
            PerformCalibrate = null;
            ScaleValid = SelectedScale != null;
            if (x != null)
                PrecisionList = x.TargetUnit.LastMeasureUnit.Fraction ? MeasureUnitHelper.PrecisionsFraction : MeasureUnitHelper.PrecisionsDecimal;
            Precision = precision;
        }        

        public CreateViewportDialogViewModel(APrecision pCurrentPrecision, Mirilix.Types.Core.Measurements.Scale currentScale)
        {
            // This is assigned through the property before Precision below, so PrecisionList is
            // already filled when the fallback lookup runs, unless no current scale is given.
            SelectedScale = currentScale;
            _name = CoreLoc.Translated.StrViewport;
            SuccessfulXCalibration = false;
            // The flag is set before RequestClose so it is already true when the Cancel result
            // reaches the caller.
            PerformCalibrate = new RelayCommand<object>((x) =>
            {
                _performCalibrateRequested = true;
                RequestClose(Mirilix.Core.Utilities.GUI.BBDialogResult.Cancel);
            });
            // Computed here from whether an X scale exists; the SelectedScale setter does not
            // update it afterwards.
            ScaleValid = SelectedScale != null;
            // With no current precision, the first entry whose PrecisionDecimalAlternate is 100 is
            // used. If the list is missing or has no such entry, Precision stays null.
            Precision = pCurrentPrecision ?? PrecisionList?.FirstOrDefault(p => p.PrecisionDecimalAlternate == 100);
        }

        public override string Title
        {
            get { return CoreLoc.Translated.StrApplyScaleToViewport; }
        }

        public ICommand PerformCalibrate { get; }
        public bool SuccessfulXCalibration { get; set; }
        public bool SuccessfulYCalibration { get; set; }
        public bool ScaleValid { get; set; }
        /// <summary>
        /// UsePreset raises a change for this derived value when it flips; SuccessfulYCalibration
        /// plays no part in it.
        /// </summary>
        public bool CanRecalibrate => SuccessfulXCalibration && !UsePreset;

        /// <summary>
        /// Returning early skips base.OnOkExecute, so the base class's OK handling runs only with a
        /// valid scale.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            // If the scale is not valid do not allow user to continue
            if (ScaleValid == false)
            {
                DialogService.ShowAlert(Title, CoreLoc.Translated.StrNegativeScaleError, AlertButtons.Ok, AlertIcons.Error);
                return;
            }

            base.OnOkExecute(arg);
        }

        public void ResetCalibrationRequest()
        {
            _performCalibrateRequested = false;
        }
              
        public string Name
        {
            get { return _name; }
            set
            {
                if (!Equals(value, _name))
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }       

        public Scale SelectedScale
        {
            get
            {
                return _selectedScaleX;
            }
            set
            {
                if (!Equals(value, _selectedScaleX))
                {
                    // Always update flag if we don't yet have a scale.
                    var updatePrecision = false;

                    // Example: moving from a decimal-unit scale to a fractional one replaces
                    // PrecisionList with PrecisionsFraction and, after SelectedScale is raised,
                    // resets Precision; moving between two decimal scales keeps both the list and
                    // the chosen precision. value is dereferenced here whenever it differs from
                    // the current scale, so it must be non-null once a scale has been set.
                    if (_selectedScaleX == null || _selectedScaleX.TargetUnit.LastMeasureUnit.Fraction != value.TargetUnit.LastMeasureUnit.Fraction)
                    {
                        // Only update flag if the unit has changed from fraction to not fraction and vice versa.
                        updatePrecision = true;

                        // Update precision list
                        var newList = value.TargetUnit.LastMeasureUnit.Fraction ? MeasureUnitHelper.PrecisionsFraction : MeasureUnitHelper.PrecisionsDecimal;
                        PrecisionList = newList;
                    }

                    // Set property
                    _selectedScaleX = value;
                    RaisePropertyChanged("SelectedScale");

                    // Update precision to closest value
                    if (updatePrecision)
                    {
                        // Becomes null if the new list has no entry with PrecisionDecimalAlternate
                        // 100, and the previous precision is dropped even when the new list
                        // contains it.
                        Precision = PrecisionList.FirstOrDefault(p => p.PrecisionDecimalAlternate == 100);
                    }
                }
            }
        }

        public Scale SelectedScaleY
        {
            get
            {
                return _selectedScaleY;
            }
            set
            {
                if (!Equals(value, _selectedScaleY))
                {
                    // Always update flag if we don't yet have a scale.
                    var updatePrecision = false;

                    // Shares PrecisionList and Precision with the X scale, so a change in the Y
                    // scale's fraction kind also replaces the list and precision shown for X.
                    if (_selectedScaleY == null || _selectedScaleY.TargetUnit.LastMeasureUnit.Fraction != value.TargetUnit.LastMeasureUnit.Fraction)
                    {
                        // Only update flag if the unit has changed from fraction to not fraction and vice versa.
                        updatePrecision = true;

                        // Update precision list
                        var newList = value.TargetUnit.LastMeasureUnit.Fraction ? MeasureUnitHelper.PrecisionsFraction : MeasureUnitHelper.PrecisionsDecimal;
                        PrecisionList = newList;
                    }

                    // Set property
                    _selectedScaleY = value;
                    RaisePropertyChanged("SelectedScaleY");

                    // Update precision to closest value
                    if (updatePrecision)
                    {
                        Precision = PrecisionList.FirstOrDefault(p => p.PrecisionDecimalAlternate == 100);
                    }
                }
            }
        }

        public Scale SelectedYScale { get; set; }

        public APrecision Precision
        {
            get { return _precision; }
            set
            {
                // Raises a notification only on a real change, so reassigning the current
                // precision from a scale setter stays silent.
                if (!Equals(value, _precision))
                {
                    _precision = value;
                    RaisePropertyChanged("Precision");
                }
            }
        }

        public IEnumerable<MeasureUnit> BaseUnits
        {
            get
            {
                // ToArray builds a new array on every read, so each binding gets its own copy of
                // the helper's units.
                return MeasureUnitHelper.BaseMeasureUnits.ToArray();
            }
        }

        public IEnumerable<MeasureUnit> TargetUnits
        {
            get
            {
                return MeasureUnitHelper.TargetMeasureUnits.ToArray();
            }
        }

        public bool PerformCalibrateRequested => _performCalibrateRequested;

        /// <summary>
        /// Raises a change on every assignment, even of the same list; it is assigned only by the
        /// first constructor and the two scale setters.
        /// </summary>
        public List<APrecision> PrecisionList{
            get => _precisionList;
            private set
            {
                _precisionList = value;
                RaisePropertyChanged("PrecisionList");
            }
        }

        public bool UsePreset
        {
            get => _usePreset;
            set
            {
                if (_usePreset != value)
                {
                    _usePreset = value;
                    RaisePropertyChanged("UsePreset");
                    // CanRecalibrate depends on this value, so its notification is raised here as
                    // well.
                    RaisePropertyChanged("CanRecalibrate");
                }
            }
        }

        public ICheckScale CheckScale
        {
            get => _checkScale;
            // Stored without a change notification, unlike the other settable properties.
            set => _checkScale = value;
        }
    }
}
