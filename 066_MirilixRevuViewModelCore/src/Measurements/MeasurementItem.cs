using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    /// <summary>
    /// Base class for measurement items
    /// </summary>
    public class MeasurementItem : WeakPropertyChangedNotifier, IMeasurementItem
    {
        #region Constant & Static Members

        /// <summary>
        /// Value string representation when measured value is NaN
        /// </summary>
        protected const string NAN_VALUE_TEXT = "-";
        #endregion

        #region Private Members
        private MeasureUnit _units;
        private string _title;
        #endregion

        #region Protected Members
        /// <summary>
        /// Total value measured
        /// </summary>
        /// <remarks> Measured value does not represent line unit</remarks>
        protected float _totalValue;

        /// <summary>
        /// Precision class for line unit
        /// </summary>
        protected APrecision _precision;
        #endregion

        #region Construction


        /// <summary>
        /// Constructor for <see cref="MeasurementItem"/>
        /// </summary>
        /// <param name="pKey">Measurement type</param>
        /// <param name="pTitle">Title to identify measurement</param>
        /// <param name="pTotal">Total measured value <remarks>Measured value does not represent line unit</remarks></param>
        /// <param name="pMeasureUnit">Preferred measurement system</param>
        /// <param name="pPrecision">Precision class for line unit</param>
        public MeasurementItem(MeasurementTypesEnu pKey, string pTitle, float pTotal, MeasureUnit pMeasureUnit, 
            APrecision pPrecision)
        {
            // Units and precision are stored before SetTotal because it raises a Total change, and
            // reading Total formats with both. A starting total of 0 raises nothing, since the
            // field already defaults to 0.
            _units = pMeasureUnit;
            _precision = pPrecision;
            Title = pTitle;
            Key = pKey;
            SetTotal(pTotal);
        }

        #endregion

        #region Public Members

        /// <summary>
        ///     Measurement type
        /// </summary>
        public MeasurementTypesEnu Key { get; }

        /// <summary>
        ///  Title to identify measurement
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                // Ordinal string comparison; raises nothing when the title is unchanged.
                if (_title == value) return;
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Total <remarks>Measured value does not represent line unit</remarks>
        /// </summary>
        public string Total => GetFormattedValue(_totalValue);

        /// <summary>
        /// Method to set total value measured
        /// </summary>
        /// <remarks>Measured value does not represent line unit</remarks>
        /// <param name="pValue"> value </param>
        public void SetTotal(float pValue)
        {
            // float.Equals treats NaN as equal to NaN, unlike ==, so setting NaN again does not
            // raise another change.
            if (_totalValue.Equals(pValue)) return;
            _totalValue = pValue;
            RaisePropertyChanged(nameof(Total));
        }
        
        /// <summary>
        /// Measurement unit returning the formatted value of measurement
        /// </summary>
        public MeasureUnit Units
        {
            get { return _units; }
            set
            {
                // Setting the same units object again raises nothing.
                if (Equals(_units, value)) return;
                _units = value; 
                // The shown Total text depends on the units, so a units change is reported as a
                // Total change.
                RaisePropertyChanged(nameof(Total));
            }
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// Generates the formatted string representation of provided float value
        /// </summary>
        /// <param name="pValue">Value to format</param>
        protected virtual string GetFormattedValue(float pValue)
        {
            if (float.IsNaN(pValue)) return NAN_VALUE_TEXT;
            // With no units the value shows as a rounded whole number with group separators in the
            // current culture, so 1234.6 gives "1,235" in an English culture.
            if (_units == null)
                return pValue.ToString("N0");

            // With units but no precision, nothing can be formatted, so the dash is shown as for
            // NaN.
            if (_precision == null)
                return NAN_VALUE_TEXT;

            // Only these types convert precision between fractional and decimal form. Any other
            // type goes straight to the final format.
            if (Key == MeasurementTypesEnu.Angle
                || Key == MeasurementTypesEnu.Centroid
                || Key == MeasurementTypesEnu.Count
                || Key == MeasurementTypesEnu.Distance
                || Key == MeasurementTypesEnu.Perimeter
                || Key == MeasurementTypesEnu.Area)
            {
                // The last unit shows fractions but the precision is decimal, so the precision is
                // converted to its fractional form before formatting.
                if (_units.LastMeasureUnit.Fraction && !_precision.IsFractional)
                {
                    return _units.Format(pValue,
                        MeasureUnitHelper.ConvertPrecisionToFractional(_precision.Precision), false);
                }

                // The reverse case: the unit is decimal and the precision is fractional, so it is
                // converted to decimal form.
                if (!_units.LastMeasureUnit.Fraction && _precision.IsFractional)
                {
                    return _units.Format(pValue,
                        MeasureUnitHelper.ConvertPrecisionToDecimal(_precision.Precision, false), false);
                }
            }

            // Reached when the unit's fraction style already matches the precision, or when Key is
            // outside the listed types. Fractional units use Precision and decimal units use
            // PrecisionDecimalAlternate.
            return _units.Format(pValue, _units.LastMeasureUnit.Fraction
                ? _precision.Precision
                : _precision.PrecisionDecimalAlternate, false);
        }
        #endregion
    }
}
