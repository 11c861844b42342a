using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.Measurements
{
    /// <summary>
    /// Shows a slope using its slope type and pitch run. Units and precision from the base class
    /// are not used in the text.
    /// </summary>
    public class SlopeMeasurementItem : MeasurementItem
    {

        #region Private Members

        private SlopeTypeEnum _slopeType;
        private float _pitchRun;

        #endregion

        #region Construction

        public SlopeMeasurementItem(MeasurementTypesEnu pKey, string pTitle, float pTotal, MeasureUnit pMeasureUnit
            ,SlopeTypeEnum pSlopeType, float pPitchRun, APrecision pPrecision)
            : base(pKey, pTitle, pTotal, pMeasureUnit, pPrecision)
        {                        
            // The base constructor runs before these fields are set, so while it runs they still
            // hold their default values.
            _slopeType = pSlopeType;
            _pitchRun = pPitchRun;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Generates the formatted string representation of provided float value
        /// </summary>
        /// <param name="pValue">pValue is only checked for NaN; member variable _totalValue is formatted instead</param>
        protected override string GetFormattedValue(float pValue)
        {
            if(float.IsNaN(pValue))
                 return NAN_VALUE_TEXT;
            // Repeating the NaN test keeps the dash shown for a missing total, the same as in the
            // base class.
            return MeasureUnitHelper.FormatSlope(_slopeType, _totalValue, _pitchRun);

        }

        #endregion
    }
}
