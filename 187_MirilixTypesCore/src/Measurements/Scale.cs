using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.Types.Core.Measurements
{
    /// <summary>
    /// A measurement scale relating a base value and unit to a target value and unit.
    /// </summary>
    public class Scale
    {
        /// <summary>
        /// Empty item that indicates a line separator in a dropdown list.
        /// </summary>
        public static Scale SEPARATOR_ITEM;

        /// <summary>
        /// The predefined fractions
        /// </summary>
        private static readonly Dictionary<float, string> _predefinedFractions = new Dictionary<float, string>
        {
            { 0.03125F, "1/32\"" },
            { 0.0625F, "1/16\"" },
            { 0.125F, "1/8\"" },
            { 0.09375F, "3/32\"" },
            { 0.1875F, "3/16\"" },
            { 0.25F, "1/4\"" },
            { 0.375F, "3/8\"" },
            { 0.5F, "1/2\"" },
            { 0.75F, "3/4\"" },
            { 1F, "1\"" },
            { 1.5F, "1 1/2\"" },
        };

        /// <summary>
        /// The predefined architectural scales
        /// </summary>
        private static readonly List<float> _predefinedArchitecturalScales = new List<float>
        {
            10F,
            20F,
            30F,
            40F,
            50F,
            60F,
            70F,
            80F,
            90F,
            100F,
            200F,
            300F,
            400F
        };

        /// <summary>
        /// The predefined _metric scales
        /// </summary>
        private static readonly List<float> _predefinedMetricRatios = new List<float>
        {
            1F,
            10F,
            20F,
            50F,
            100F,
            200F,
            500F,
            1000F
        };
        static Scale()
        {
            // The separator sentinel is created in the static constructor so that every dropdown
            // shares one instance. Its units stay null, which ToString and GetHashCode must allow
            // for.
            SEPARATOR_ITEM = new Scale();
        }

        #region Constructor Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="Scale"/> class.
        /// </summary>
        private Scale()
        {
            // Only the separator takes this path. BaseUnit and TargetUnit stay null, so Conversion
            // throws if it is read on the separator.
            IsSeparator = true;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Scale"/> class.
        /// </summary>
        /// <param name="baseValue">The base value.</param>
        /// <param name="baseUnit">The base unit.</param>
        /// <param name="targetValue">The target value.</param>
        /// <param name="targetUnit">The target unit.</param>
        /// <param name="isDefault">if set to <c>true</c> [is default].</param>
        /// <exception cref="ArgumentNullException">
        /// baseUnit
        /// or
        /// targetUnit
        /// </exception>
        public Scale(float baseValue, MeasureUnit baseUnit, float targetValue, MeasureUnit targetUnit, bool isDefault = false)
        {
            if (baseUnit == null)
            {
                throw new ArgumentNullException("baseUnit");
            }
            if (targetUnit == null)
            {
                throw new ArgumentNullException("targetUnit");
            }
            IsDefault = isDefault;
            IsSeparator = false;
            BaseValue = baseValue;
            BaseUnit = baseUnit;
            TargetValue = targetValue;
            TargetUnit = targetUnit;
        }
        #endregion Constructor Methods

        /// <summary>
        /// Gets the base value. When the scale as displayed, it's beside the Base Unit.
        /// </summary>
        /// <value>The base value.</value>
        public float BaseValue { get; }

        /// <summary>
        /// Gets the base unit. When the scale as displayed, it's beside the Base Value.
        /// </summary>
        /// <value>The base unit.</value>
        public MeasureUnit BaseUnit { get; }

        /// <summary>
        /// Gets the target value. When the scale as displayed, it's beside the Target Unit.
        /// </summary>
        /// <value>The target value.</value>
        public float TargetValue { get; }

        /// <summary>
        /// Gets the target unit. When the scale as displayed, it's beside the Target Value.
        /// </summary>
        /// <value>The target unit.</value>
        public MeasureUnit TargetUnit { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is default.
        /// </summary>
        /// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
        public bool IsDefault { get; }

        /// <summary>
        /// <c>True</c> if this is a <see cref="SEPARATOR_ITEM">line separator entity</see>;
        /// <c>False</c> otherwie
        /// </summary>
        public bool IsSeparator { get; }

        /// <summary>
        /// Gets the conversion.
        /// </summary>
        /// <value>The conversion.</value>
        public float Conversion
        {
            get
            {
                // Dividing a value by its unit's per-point factor gives points. For example, a
                // base of 1 inch is 72 points and a target of 1 foot is 864 points, so 1" = 1'
                // yields 72/864, about 0.0833. Only the first unit of each compound unit is used.
                float conversionBase = BaseValue / BaseUnit.FirstMeasureUnit.Conversion;
                float conversionTarget = TargetValue / TargetUnit.FirstMeasureUnit.Conversion;
                return conversionBase / conversionTarget;
            }
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents this instance.</returns>
        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <param name="formatted">if set to <c>true</c> [formatted].</param>
        /// <returns>A <see cref="string" /> that represents this instance.</returns>
        public string ToString(bool formatted)
        {
            if (this.IsSeparator)
            {
                return "SEPARATOR_ITEM";
            }
            if (BaseUnit == null || TargetUnit == null)
            {
                return string.Empty;
            }
            if (formatted)
            {
                // Inch to foot-and-inch with a known fraction and target 1 is shown in
                // architectural form. For example, base 0.25 gives "1/4\" = 1'-0\"". The
                // dictionary lookup relies on exact float keys.
                if (BaseUnit.Count == 1 && BaseUnit.FirstMeasureUnit.CultureInvariantUnit == "in" &&
                    TargetUnit.Count == 2 && TargetUnit.FirstMeasureUnit.CultureInvariantUnit == "ft'" &&
                    TargetUnit.LastMeasureUnit.CultureInvariantUnit == "in\"" && _predefinedFractions.ContainsKey(BaseValue) && TargetValue == 1F)
                {
                    return _predefinedFractions[BaseValue] + " = 1'-0\"";
                }

                else if (BaseUnit.Count == 1 && BaseUnit.FirstMeasureUnit.CultureInvariantUnit == "in" &&
                         TargetUnit.Count == 1 && TargetUnit.FirstMeasureUnit.CultureInvariantUnit == "in" && BaseValue == 1F && TargetValue == 1F)
                {
                    // Because BaseValue and TargetValue are both 1, this always produces "1\" =
                    // 1\"".
                    return string.Format("1\" = {0}\"", TargetValue);
                }
                else if (BaseUnit.Count == 1 && BaseUnit.FirstMeasureUnit.CultureInvariantUnit == "in" &&
                     TargetUnit.Count == 2 && TargetUnit.FirstMeasureUnit.CultureInvariantUnit == "ft'" && TargetUnit.LastMeasureUnit.CultureInvariantUnit == "in\"")
                {
                    // The engineering form applies only for a base of exactly 1 and a target in
                    // the preset list, such as "1\" = 20'". When that test fails, there is no
                    // further else branch, and the code falls through to the generic format.
                    if (BaseValue == 1F && _predefinedArchitecturalScales.Contains(TargetValue))
                    {
                        return string.Format("1\" = {0}'", TargetValue);
                    }
                }
                else if (BaseUnit.Count == 1 && (BaseUnit.FirstMeasureUnit.CultureInvariantUnit == "mm" || BaseUnit.FirstMeasureUnit.CultureInvariantUnit == "cm") && TargetUnit.Count == 1 && TargetUnit.FirstMeasureUnit.CultureInvariantUnit == BaseUnit.FirstMeasureUnit.CultureInvariantUnit)
                {
                    // This branch covers same-unit millimetres or centimetres shown as a ratio.
                    // For example, 1 cm = 100 cm gives "1:100".
                    if (BaseValue == 1F && _predefinedMetricRatios.Contains(TargetValue))
                    {
                        return string.Format("{0}:{1}", BaseValue, TargetValue);
                    }
                }
                else if (BaseUnit.Count == 1 && BaseUnit.FirstMeasureUnit.CultureInvariantUnit == "cm" && TargetUnit.Count == 1 && TargetUnit.FirstMeasureUnit.CultureInvariantUnit == "m")
                {
                    // Metres per centimetre times 100 gives the ratio. For example, 1 cm = 2 m
                    // gives 200, shown as "1:200". The list lookup needs an exact float match, and
                    // a base of 0 produces infinity, which matches nothing.
                    float percentage = ((TargetValue / BaseValue) * 100F);
                    if (_predefinedMetricRatios.Contains(percentage))
                    {
                        return string.Format("1:{0}", percentage);
                    }
                }
            }

            // When no preset label fits, the last entry of each precision list is used.
            // Foot-and-inch units use the fraction list and other units use the decimal list.
            var defaultPrecisionDecimal = MeasureUnitHelper.PrecisionsDecimal[MeasureUnitHelper.PrecisionsDecimal.Count - 1];
            var defaultPrecisionFraction = MeasureUnitHelper.PrecisionsFraction[MeasureUnitHelper.PrecisionsFraction.Count - 1];
            var baseUnitPrecision = BaseUnit.IsFootAndInch ? defaultPrecisionFraction : defaultPrecisionDecimal;
            var targetUnitPrecision = TargetUnit.IsFootAndInch ? defaultPrecisionFraction : defaultPrecisionDecimal;
            return BaseUnit.Format(BaseValue, baseUnitPrecision.Precision, false) + " = " +
                   TargetUnit.Format(TargetValue, targetUnitPrecision.Precision, false);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns><c>true</c> if the specified object is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (obj is Scale)
            {
                Scale otherScale = (Scale)obj;
                return Equals(otherScale);
            }
            return false;
        }
        /// <summary>
        /// To determine whether two objects are equal.
        /// </summary>
        /// <param name="other">An object.</param>
        /// <returns></returns>
        public bool Equals(Scale other)
        {
            if (other == null)
            {
                return false;
            }
            // Separators compare equal only to separators, so the null units of the sentinel are
            // never compared.
            if (other.IsSeparator != this.IsSeparator)
            {
                return false;
            }
            if (other.IsSeparator && this.IsSeparator)
            {
                return true;
            }
            // Values are compared with BBMath.Equals rather than ==. GetHashCode still hashes the
            // raw floats, so two values that BBMath treats as equal may hash differently.
            return Equals(BaseUnit, other.BaseUnit) && Equals(TargetUnit, other.TargetUnit) &&
                BBMath.Equals(BaseValue, other.BaseValue) && BBMath.Equals(TargetValue, other.TargetValue);
        }
        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            if (this.IsSeparator)
            {
                // The separator has null units, so it uses the identity hash and avoids
                // dereferencing them.
                return base.GetHashCode();
            }
            unchecked
            {
                // The unchecked block lets the multiply-and-xor chain wrap around on overflow
                // instead of throwing.
                return ((((13 * 397) ^ BaseValue.GetHashCode()) * 397 ^ BaseUnit.GetHashCode()) * 397 ^ TargetValue.GetHashCode()) * 397 ^ TargetUnit.GetHashCode();
            }
        }
    }
}
