/*
 * Presents measurement results as nine titled rows for a view, each row pairing the model's
 * current and total value for one kind with a formatting function. The constructor subscribes to
 * change notifications from the totals model and the selected-measurements context, then fills the
 * list. A model property change pushes fresh current and total values into the matching row, which
 * is found by its title. A formatter change asks the matching row to refresh, and a change event
 * with a null property name rebuilds the whole list. Four commands forward to the model's clear
 * methods, and Dispose removes both subscriptions.
 */
using System;
using System.Linq;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.Collections.ObjectModel;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    /// <summary>
    /// Dispose should be called when this view model is no longer needed, because the model and
    /// context each hold a reference to it through the handlers attached in the constructor until
    /// they are detached.
    /// </summary>
    public class MeasurementTotalsViewModel_OLD : Mirilix.Core.Utilities.Eventing.Weak.WeakPropertyChangedNotifier, IMeasurementTotalsViewModel_OLD, IDisposable
    {
        private readonly MeasurementTotalsModel _measurementTotalsModel;
        /// <summary>
        /// Both change handlers locate rows by comparing Title with a resource string, so each
        /// title must be unique and must match the string used at build time. If two rows shared a
        /// title, only the first would ever be updated.
        /// </summary>
        private ObservableCollection<IMeasurementItem_OLD> _measurementItemList;
        /// <summary>
        /// Supplies the per-kind formatters that are tried first, and raises the formatter-change
        /// events handled in HandleSelectedMeasurementsContextChanged.
        /// </summary>
        private readonly ISelectedMeasurementsContext _selectedMeasurementsContext;
        /// <summary>
        /// Supplies CurrentFormatter, the fallback used whenever the per-kind formatter is null.
        /// </summary>
        private readonly IMeasurementContext _measurementContext;
  
        public MeasurementTotalsViewModel_OLD(MeasurementTotalsModel pMeasurementTotalsModel, 
            ISelectedMeasurementsContext pSelectedMeasurementsContext, 
            IMeasurementContext pMeasurementContext)
        {
            _selectedMeasurementsContext = pSelectedMeasurementsContext;
            _measurementContext = pMeasurementContext;
            _measurementTotalsModel = pMeasurementTotalsModel;
            _measurementItemList = new ObservableCollection<IMeasurementItem_OLD>();
            _selectedMeasurementsContext.PropertyChanged += HandleSelectedMeasurementsContextChanged;
            _measurementTotalsModel.PropertyChanged += HandleMeasurementTotalsModelPropertyChanged;

            // Each command is built with an execute delegate only, and none of the handlers read
            // the command parameter.
            this.ClearCurrentsCommand = new RelayCommand<object>(ClearCurrentsCommandExecute);
            this.ClearTotalsCommand = new RelayCommand<object>(ClearTotalsCommandExecute);
            this.ResetCurrentsCommand = new RelayCommand<object>(ResetCurrentsCommandExecute);
            this.ResetTotalsCommand = new RelayCommand<object>(ResetTotalsCommandExecute);
            // Fills the rows from the model values as they stand at this point; later values
            // arrive only through HandleMeasurementTotalsModelPropertyChanged.
            BuildMeasurementItemList();
        }

        /// <summary>
        /// Detaches both handlers so later model or context changes no longer reach the rows; the
        /// rows themselves stay in the list with their last values.
        /// </summary>
        public void Dispose()
        {
            _measurementTotalsModel.PropertyChanged -= HandleMeasurementTotalsModelPropertyChanged;
            _selectedMeasurementsContext.PropertyChanged -= HandleSelectedMeasurementsContextChanged;
        }

        /// <summary>
        /// Adds nine rows in a fixed display order: length, area, polylength, perimeter, diameter,
        /// angle, radius, volume, count. Each row gets its resource title, the model's current and
        /// total values at this moment, and a formatter lambda.
        /// </summary>
        private void BuildMeasurementItemList()
        {
            // Clearing first keeps a rebuild from duplicating rows, so the list holds exactly nine
            // items after each call. ObservableCollection raises a Reset notification on Clear,
            // followed by one Add notification per row.
            _measurementItemList.Clear();
            _measurementItemList.Add(new MeasurementItem_OLD(Resources.StrLengthColon,
                _measurementTotalsModel.CurrentLength,
                _measurementTotalsModel.TotalLength,
                (value) =>
                {
                    // The lambda reads the formatter properties each time it runs, not once here,
                    // so a formatter swapped in later is used on the next call. The per-kind
                    // formatter wins; if it is null, ?? falls back to the context's
                    // CurrentFormatter, and if both are null the result is null.
                    return
                        this._selectedMeasurementsContext.LengthFormatter?.FormatDistanceScaled(value) ??
                        this._measurementContext.CurrentFormatter?.FormatDistanceScaled(value);
                }));
            _measurementItemList.Add(new MeasurementItem_OLD(Resources.StrAreaColon,
                _measurementTotalsModel.CurrentArea,
                _measurementTotalsModel.TotalArea,
                (value) =>
                {
                    // Area uses FormatAreaScaled on both formatters, following the same
                    // per-kind-then-fallback rule as the length row.
                    return
                        this._selectedMeasurementsContext.AreaFormatter?.FormatAreaScaled(value) ??
                        this._measurementContext.CurrentFormatter?.FormatAreaScaled(value);
                }));
            _measurementItemList.Add(new MeasurementItem_OLD(Resources.StrPolylengthColon,
                _measurementTotalsModel.CurrentPolyLength,
                _measurementTotalsModel.TotalPolylength,
                (value) =>
                {
                    return
                        this._selectedMeasurementsContext.PolylengthFormatter?.FormatDistanceScaled(value) ??
                        this._measurementContext.CurrentFormatter?.FormatDistanceScaled(value);
                }));
            _measurementItemList.Add(new MeasurementItem_OLD(Resources.StrPerimeterColon,
                _measurementTotalsModel.CurrentPerimeter,
                _measurementTotalsModel.TotalPerimeter,
                (value) =>
                {
                    return
                        this._selectedMeasurementsContext.PerimeterFormatter?.FormatDistanceScaled(value) ??
                        this._measurementContext.CurrentFormatter?.FormatDistanceScaled(value);
                }));
            _measurementItemList.Add(new MeasurementItem_OLD(Resources.StrDiameterColon,
                _measurementTotalsModel.CurrentDiameter,
                _measurementTotalsModel.TotalDiameter,
                (value) =>
                {
                    return
                        this._selectedMeasurementsContext.DiameterFormatter?.FormatDistanceScaled(value) ??
                        this._measurementContext.CurrentFormatter?.FormatDistanceScaled(value);
                }));
            _measurementItemList.Add(new MeasurementItem_OLD(Resources.StrAngleColon,
                _measurementTotalsModel.CurrentAngle,
                _measurementTotalsModel.TotalAngle,
                (value) =>
                {
                    // Angle is formatted with FormatAngleScaled, while length, polylength,
                    // perimeter, diameter and radius all share FormatDistanceScaled.
                    return
                        this._selectedMeasurementsContext.AngleFormatter?.FormatAngleScaled(value) ??
                        this._measurementContext.CurrentFormatter?.FormatAngleScaled(value);
                }));
            _measurementItemList.Add(new MeasurementItem_OLD(Resources.StrRadiusColon,
                _measurementTotalsModel.CurrentRadius,
                _measurementTotalsModel.TotalRadius,
                (value) =>
                {
                    return
                        this._selectedMeasurementsContext.RadiusFormatter?.FormatDistanceScaled(value) ??
                        this._measurementContext.CurrentFormatter?.FormatDistanceScaled(value);
                }));
            _measurementItemList.Add(new MeasurementItem_OLD(Resources.StrVolumeColon,
                _measurementTotalsModel.CurrentVolume,
                _measurementTotalsModel.TotalVolume,
                (value) =>
                {
                    return
                        this._selectedMeasurementsContext.VolumeFormatter?.FormatVolumeScaled(value) ??
                        this._measurementContext.CurrentFormatter?.FormatVolumeScaled(value);
                }));
            _measurementItemList.Add(new MeasurementItem_OLD(Resources.StrCountColon,
                _measurementTotalsModel.CurrentCount,
                _measurementTotalsModel.TotalCount,
                (value) =>
                {
                    // Count values go through an int cast before FormatCount. If the value is
                    // fractional, the cast truncates toward zero, so 4.8 is shown as 4.
                    return
                        this._selectedMeasurementsContext.CountFormatter?.FormatCount((int)value) ??
                        this._measurementContext.CurrentFormatter?.FormatCount((int)value);
                }));
        }
        

        public ObservableCollection<IMeasurementItem_OLD> MeasurementItemList
        {
            // Returns the one collection created in the constructor, which is only cleared and
            // refilled and never replaced, so a bound view sees rebuilds as Clear and Add
            // notifications, not as a new collection.
            get { return _measurementItemList; }
        }

        public System.Windows.Input.ICommand ClearCurrentsCommand { get; private set; }
        public System.Windows.Input.ICommand ClearTotalsCommand { get; private set; }
        public System.Windows.Input.ICommand ResetCurrentsCommand { get; private set; }
        public System.Windows.Input.ICommand ResetTotalsCommand { get; private set; }

        /// <summary>
        /// Re-formats a single row when its formatter changes. The property name is matched against
        /// literal strings, so these must equal the context's property names exactly; any other
        /// name, including null, falls to default and nothing is refreshed. If no row has the
        /// expected title, FirstOrDefault yields null and the call is skipped.
        /// </summary>
        private void HandleSelectedMeasurementsContextChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LengthFormatter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrLengthColon)?.RefreshCurrentAndTotalValues();
                    break;
                case "AreaFormatter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrAreaColon)?.RefreshCurrentAndTotalValues();
                    break;
                case "PolylengthFormatter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrPolylengthColon)?.RefreshCurrentAndTotalValues();
                    break;
                case "PerimeterFormatter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrPerimeterColon)?.RefreshCurrentAndTotalValues();
                    break;
                case "DiameterFormatter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrDiameterColon)?.RefreshCurrentAndTotalValues();
                    break;
                case "AngleFormatter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrAngleColon)?.RefreshCurrentAndTotalValues();
                    break;
                case "RadiusFormatter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrRadiusColon)?.RefreshCurrentAndTotalValues();
                    break;
                case "VolumeFormatter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrVolumeColon)?.RefreshCurrentAndTotalValues();
                    break;
                case "CountFormatter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrCountColon)?.RefreshCurrentAndTotalValues();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies model values into the matching row. A change to either the current or the total
        /// value of a kind resets both values on that row, so a TotalArea change also re-reads
        /// CurrentArea. The literal names must match the model's property names exactly, including
        /// casing such as CurrentPolyLength versus TotalPolylength.
        /// </summary>
        private void HandleMeasurementTotalsModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentLength":
                case "TotalLength":
                    // Each value triggers a separate title lookup; a row missing at either lookup
                    // causes only that call to be skipped.
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrLengthColon)?.SetCurrent(_measurementTotalsModel.CurrentLength);
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrLengthColon)?.SetTotal(_measurementTotalsModel.TotalLength);
                    break;
                case "CurrentArea":
                case "TotalArea":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrAreaColon)?.SetCurrent(_measurementTotalsModel.CurrentArea);
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrAreaColon)?.SetTotal(_measurementTotalsModel.TotalArea);
                    break;
                case "CurrentPolyLength":
                case "TotalPolylength":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrPolylengthColon)?.SetCurrent(_measurementTotalsModel.CurrentPolyLength);
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrPolylengthColon)?.SetTotal(_measurementTotalsModel.TotalPolylength);
                    break;
                // The temporary polylength total is shown in the current slot only. The row's
                // total is left as it was until a CurrentPolyLength or TotalPolylength event
                // overwrites both values.
                case "TempTotalPolylength":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrPolylengthColon)?.SetCurrent(_measurementTotalsModel.TempTotalPolylength);
                    break;
                case "CurrentPerimeter":
                case "TotalPerimeter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrPerimeterColon)?.SetCurrent(_measurementTotalsModel.CurrentPerimeter);
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrPerimeterColon)?.SetTotal(_measurementTotalsModel.TotalPerimeter);
                    break;
                // The temporary perimeter total likewise replaces only the current value of the
                // perimeter row.
                case "TempTotalPerimeter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrPerimeterColon)?.SetCurrent(_measurementTotalsModel.TempTotalPerimeter);
                    break;
                case "CurrentDiameter":
                case "TotalDiameter":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrDiameterColon)?.SetCurrent(_measurementTotalsModel.CurrentDiameter);
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrDiameterColon)?.SetTotal(_measurementTotalsModel.TotalDiameter);
                    break;
                case "CurrentAngle":
                case "TotalAngle":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrAngleColon)?.SetCurrent(_measurementTotalsModel.CurrentAngle);
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrAngleColon)?.SetTotal(_measurementTotalsModel.TotalAngle);
                    break;
                case "CurrentRadius":
                case "TotalRadius":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrRadiusColon)?.SetCurrent(_measurementTotalsModel.CurrentRadius);
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrRadiusColon)?.SetTotal(_measurementTotalsModel.TotalRadius);
                    break;
                case "CurrentVolume":
                case "TotalVolume":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrVolumeColon)?.SetCurrent(_measurementTotalsModel.CurrentVolume);
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrVolumeColon)?.SetTotal(_measurementTotalsModel.TotalVolume);
                    break;
                case "CurrentCount":
                case "TotalCount":
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrCountColon)?.SetCurrent(_measurementTotalsModel.CurrentCount);
                    _measurementItemList.FirstOrDefault(item => item.Title == Resources.StrCountColon)?.SetTotal(_measurementTotalsModel.TotalCount);
                    break;
                // A null property name is the usual INotifyPropertyChanged signal that all
                // properties changed, so every row is rebuilt from the model. An empty string is
                // not matched here and falls to default.
                case null:
                    BuildMeasurementItemList();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Command handlers act only on the model; the rows change afterwards only if the model
        /// raises property changes that the handler above maps to a row.
        /// </summary>
        private void ClearCurrentsCommandExecute(object pParam)
        {
            _measurementTotalsModel.ClearCurrents();
        }
        private void ClearTotalsCommandExecute(object pParam)
        {
            _measurementTotalsModel.ClearTotals();
        }
        /// <summary>
        /// Resetting the current values does the same as clearing them, by delegating to
        /// ClearCurrentsCommandExecute.
        /// </summary>
        private void ResetCurrentsCommandExecute(object pParam)
        {
            this.ClearCurrentsCommandExecute(pParam);
        }
        /// <summary>
        /// Resetting the totals delegates to ClearTotalsCommandExecute, so it behaves the same as
        /// the clear-totals command.
        /// </summary>
        private void ResetTotalsCommandExecute(object pParam)
        {
            this.ClearTotalsCommandExecute(pParam);
        }
    }
}
