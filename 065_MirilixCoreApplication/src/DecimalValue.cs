/*
 * Holds one float measurement with an optional unit and a precision, and turns it into text.
 * Precision may be a digit count or a power-of-ten scale; CheckPrecison reduces a scale to a digit
 * count. Formatting prefers the FormatNumber delegate, then the unit's formatter, then fixed-point
 * text. Equality and hashing look only at value and unit.
 */
#region Using Directives

using System;
using System.Text;
using Mirilix.Types.Core.Measurements;

#endregion

namespace Mirilix.Core.Application
{
    public class DecimalValue : IMeasurementValue
    {
        public static readonly DecimalValue Zero = new DecimalValue(0.0f, 0);
        private float _value;
        public MeasureUnit Unit { get; set; }
        public Func<float, string> FormatNumber;
        public int DecimalPrecision { get; set; }


        public DecimalValue(float value, MeasureUnit unit, int decimalPrecision)
        {
            _value = value;
            Unit = unit;

            DecimalPrecision = CheckPrecison(decimalPrecision);
        }

        public DecimalValue(float value, int decimalPrecision)
        {
            _value = value;
            DecimalPrecision = CheckPrecison(decimalPrecision);
        }

        /// <summary>
        /// The value 10, or any value of 100 or more, is read as a scale and becomes the count of
        /// divisions by ten: 1000 gives 3, 10 gives 1, and 150 gives 2 via 15 then 1. Values 11 to
        /// 99 and single digits are returned unchanged.
        /// </summary>
        private static int CheckPrecison(int decimalPrecision)
        {
            if (decimalPrecision == 10 || decimalPrecision >= 100)
            {
                int numDigits = 0;
                while (decimalPrecision >= 10)
                {
                    decimalPrecision = decimalPrecision / 10;
                    numDigits++;
                }

                return numDigits;
            }

            return decimalPrecision;
        }

        public string Text
        {
            get
            {
                // Functor will override measurement units
                if (FormatNumber != null)
                {
                    return FormatNumber(_value);
                }
                return FormatWithZeros(_value, (int)DecimalPrecision);
            }
        }

        public float NumericValue
        {
            get { return _value; }
            set { _value = value; }
        }

        public string ToUnitsString()
        {
            // Functor will override measurement units
            if (FormatNumber != null)
            {
                return FormatNumber(_value);
            }

            if (Unit != null)
            {
                // The unit formatter receives precision converted back into scale form by
                // GetBaseDecimalPrecision, not the digit count held here.
                return Unit.Format(NumericValue, GetBaseDecimalPrecision(), true);
            }

            return FormatWithZeros(NumericValue, (int)DecimalPrecision);
        }

        /// <summary>
        /// Digit count 3 gives 1000. For foot-and-inch units the result is 2 to the power of
        /// precision minus 2, so 6 gives 16; precision below 2 makes a fraction that the int cast
        /// turns into 0.
        /// </summary>
        private int GetBaseDecimalPrecision()
        {
            if (Unit != null && Unit.IsFootAndInch)
            {
                return (int)Math.Pow(2, (int)DecimalPrecision - 2);
            }

            return (int)Math.Pow(10, (int)DecimalPrecision);
        }

        /// <summary>
        /// Equal zero values match whatever their units. Nonzero values also need equal units, with
        /// two null units counting as equal. A boxed decimal matches when its float conversion
        /// equals the value and this instance has no unit.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DecimalValue other)
            {
                if (other._value == _value)
                {
                    if (_value != 0)
                    {
                        return other.Unit?.Equals(Unit) ?? Unit == null;
                    }
                    return true;
                }
                return false;
            }

            if (obj is decimal value)
            {
                return (float)value == _value && Unit == null;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Returning 0 for zero keeps hashes consistent with Equals, which ignores the unit at
            // zero.
            if (_value == 0)
            {
                return 0;
            }
            return _value.GetHashCode() ^ (Unit?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Utility function to make sure that rounded numbers continue to display
        /// trailing zeroes.  "0.0000" will display as "0.0000", as will
        /// "100.0000" (to 4 decimal places)
        /// </summary>
        private static string FormatWithZeros(float pValue, int pRawPrecision)
        {
                var dec = "F" + pRawPrecision;
                return pValue.ToString(dec);
        }

        /// <summary>
        /// Builds a custom format such as 0.### for 3 digits, which drops trailing zeros: 2.5
        /// prints as 2.5. Precision 0 gives the format 0, which rounds to a whole number.
        /// </summary>
        public static string Format(float val, int precision)
        {
            precision = CheckPrecison(precision);

            var sbBuilder = new StringBuilder();
            sbBuilder.Append("0");
            if (precision > 0)
            {
                sbBuilder.Append(".");
                sbBuilder.Append('#', precision);
            }
            return val.ToString(sbBuilder.ToString());
        }

        public static string FormatWithSeparators(float val, int precision)
        {
            // Uses the N format, which adds group separators; precision is taken as a digit count
            // without going through CheckPrecison.
            return val.ToString(string.Format("N{0}", precision));
        }
    }
}
