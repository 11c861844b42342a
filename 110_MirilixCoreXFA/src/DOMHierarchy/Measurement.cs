using System;
namespace Mirilix.Core.XFA.DOMHierarchy
{
    /// <summary>
    /// A length with a unit. It keeps the source string so the value can be written back exactly,
    /// and compares values in inches with a tolerance.
    /// </summary>
    public class Measurement : IComparable
    {
        // ZERO: the layout (FieldLayoutContent) asks for a zero measurement (a new one each time, as Measurement is
        // mutable)
        public static Measurement ZERO => new Measurement(0f);

        #region consts

        private const float epsilon = 0.0001f;

        private const float epsilonMultiple = 10000;

        private const float InchTocmMultiplier = 2.54f;

        private const float InchTommMultiplier = 25.4f;

        private const float InchToPointMultiplier = 72;


        #endregion

        #region Storage

        private MeasurementUnits unit;

        private float value;

        private string stringValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a measurement by string. E.g. "2cm"
        /// This value gets stored for regeneration, units without a value will be default being inches
        /// The measurement class is mostly designed for supporting "From String" and "To String" as well as "+" operator
        /// For all other conversion "Value" in inch can be used
        /// </summary>
        /// <param name="stringValue"></param>
        public Measurement(string stringValue)
        {
            this.stringValue = stringValue;
            Parse(stringValue);
        }

        /// <summary>
        /// Create a new measurement
        /// </summary>
        /// <param name="value">value of the unit</param>
        /// <param name="unit">unit being used</param>
        public Measurement(float value, MeasurementUnits unit)
        {
            this.value = value;
            this.unit = unit;
        }

        /// <summary>
        /// Creates a measurement measured in inch
        /// </summary>
        /// <param name="valueInInch">value in inch</param>
        public Measurement(float valueInInch)
        {
            this.value = valueInInch;
            this.unit = MeasurementUnits.inch;
        }

        #endregion

        #region properties
        public override string ToString()
        {
            if (stringValue != null)
            {
                return stringValue;
            }
            // Used only for values built from numbers, for example 1.5 inch gives "1.5in", using
            // the suffixes that the parser accepts.
            return value.ToString(XFAUtil.NFI) + (unit == MeasurementUnits.inch ? "in" : unit == MeasurementUnits.percent ? "%" : unit.ToString());
        }

        public MeasurementUnits Unit
        {
            get
            {
                return unit;
            }
        }

        public float Value
        {
            get
            {
                return value;
            }
        }

        public string StringValue
        {
            get
            {
                return stringValue;
            }
        }

        #endregion

        #region methods
        private void Parse(string stringValue)
        {
            if (string.IsNullOrWhiteSpace(stringValue))
            {
                throw new ArgumentNullException();
            }

            //First Determine Unit
            string remainingString = string.Empty;
            unit = GetUnits(stringValue, out remainingString);
            // Removes a leading '=' that may come before the number.
            remainingString = remainingString.TrimStart('=');
            // Parsed with XFAUtil.NFI instead of the current culture, so the number format does
            // not depend on the machine's locale.
            value = Single.Parse(remainingString, XFAUtil.NFI);
        }

        private MeasurementUnits GetUnits(string stringValue, out string remaining)
        {
            if (string.IsNullOrWhiteSpace(stringValue))
            {
                throw new ArgumentNullException();
            }

            if (stringValue.EndsWith("%"))
            {
                remaining = stringValue.Substring(0, stringValue.Length - 1);
                return MeasurementUnits.percent;
            }

            // A trailing digit or '.' means a bare number, which is read as inches; for example
            // "3" and "3." are both 3 inches.
            char lastChar = stringValue[stringValue.Length - 1];
            //a plain number is measured in inch
            if (Char.IsDigit(lastChar) || lastChar == '.')
            {
                remaining = stringValue;
                return MeasurementUnits.inch;
            }else if(stringValue.Length < 2)
            {
                throw new ArgumentException();
            }

            // Any other unit is taken as exactly two trailing characters; a suffix such as "px"
            // throws.
            remaining = stringValue.Substring(0, stringValue.Length - 2);
            switch (stringValue.Substring(stringValue.Length - 2, 2))
            {
                case "in":
                    return MeasurementUnits.inch;
                case "cm":
                    return MeasurementUnits.cm;
                case "mm":
                    return MeasurementUnits.mm;
                case "pt":
                    return MeasurementUnits.pt;
                case "em":
                    return MeasurementUnits.em;
                default:
                    throw new ArgumentException();
            }
        }


        #endregion

        #region Converts

        public float Convert(MeasurementUnits newUnit)
        {
            // Only inch, cm, mm and pt convert; percent and em throw NotImplementedException both
            // here and in ConvertToInch.
            return ConvertInchToUnit(this.ConvertToInch(), newUnit); ;
        }

        public float ValueInInch
        {
            get { return ConvertToInch(); }
        }


        public float ValueInPoints
        {
            get { return ConvertToInch() * InchToPointMultiplier; }
        }

        private float ConvertInchToUnit(float valueInInch,MeasurementUnits newUnit)
        {
            switch (newUnit)
            {
                case MeasurementUnits.inch:
                    return valueInInch;
                case MeasurementUnits.cm:
                    return valueInInch * InchTocmMultiplier;
                case MeasurementUnits.pt:
                    return valueInInch * InchToPointMultiplier;
                case MeasurementUnits.mm:
                    return valueInInch * InchTommMultiplier;
                default:
                    throw new NotImplementedException();
            }
        }

        private float ConvertToInch()
        {
            switch (Unit)
            {
                case MeasurementUnits.inch:
                    return value;
                case MeasurementUnits.cm:
                    return value / InchTocmMultiplier;
                case MeasurementUnits.pt:
                    return value / InchToPointMultiplier;
                case MeasurementUnits.mm:
                    return value / InchTommMultiplier;
                default:
                    throw new NotImplementedException();
            }
        }

        #region Measurement_Conversions
        public static implicit operator Measurement(String stringValue)
        {
            return new Measurement(stringValue);
        }

        public static implicit operator Measurement(float valueInInch)
        {
            return new Measurement(valueInInch);

        }
        public static implicit operator Single(Measurement measurement)
        {
            // Converts to inches, so a percent or em value throws when it is used as a float.
            return measurement.ConvertToInch();
        }
        #endregion
        #endregion

        #region interfaces

        public int CompareTo(object obj)
        {
            throw new NotImplementedException();
        }

        public override bool Equals(Object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }
            // If parameter cannot be cast to Measurement return false.
            Measurement p = obj as Measurement;
            if ((object)p == null)
            {
                return false;
            }

            return Equals(p);
        }

        public bool Equals(Measurement m)
        {
            //If parameter is null return false.
            if ((object)m == null)
            {
                return false;
            }
            // Relative tolerance of 0.01%: 1in equals 1.00005in. When one value is zero, only
            // exact equality holds, whereas == uses an absolute tolerance of 0.0001in.
            return this.ValueInInch == m.ValueInInch || (Math.Abs(this.ValueInInch - m.ValueInInch) < Math.Abs(this.ValueInInch) * epsilon);
        }

        public override int GetHashCode()
        {
            // Equals uses a tolerance, so no bucketing of the value can keep equal values together;
            // all instances share one hash code.
            return 0;
        }

        public static Measurement operator +(Measurement m1, Measurement m2)
        {
            if (m1 == null)
            {
                return m2;
            }
            if (m2 == null)
            {
                return m1;
            }

            // Units are only kept when they match; for example 1cm + 1in gives 1.3937in, and any
            // source string is dropped.
            if (m2.Unit == m1.Unit)
            {
                return new Measurement(m1.Value + m2.Value, m2.Unit);
            }
            else
            {
                return new Measurement(m1.ValueInInch + m2.ValueInInch, MeasurementUnits.inch);
            }
        }

        /// <summary>
        /// True for greater or equal
        /// </summary>
        /// <param name="m1"></param>
        /// <param name="m2"></param>
        /// <returns></returns>
        public static bool operator >=(Measurement m1, Measurement m2)
        {
            // The == here is the tolerance-based operator, not a reference check.
            return m1 == m2 || m1 > m2;
        }

        /// <summary>
        /// True for less or equal
        /// </summary>
        /// <param name="m1"></param>
        /// <param name="m2"></param>
        /// <returns></returns>
        public static bool operator <=(Measurement m1, Measurement m2)
        {
            return (m1 == m2 || m1 < m2);
        }

        /// <summary>
        /// Greater
        /// </summary>
        /// <param name="m1"></param>
        /// <param name="m2"></param>
        /// <returns></returns>
        public static bool operator >(Measurement m1, Measurement m2)
        {
            if (m1 == null || m2 == null)
            {
                return false;
            }
            if (m2.Unit == m1.Unit)
            {
                // The tolerance scales with m2; for a negative m2 it shrinks the threshold instead
                // of widening it.
                return m1.Value > m2.Value + (m2.Value * epsilon);
            }
            else
            {
                return m1.ValueInInch > m2.ValueInInch + (m2.ValueInInch * epsilon);
            }
        }

        /// <summary>
        /// Less
        /// </summary>
        /// <param name="m1"></param>
        /// <param name="m2"></param>
        /// <returns></returns>
        public static bool operator <(Measurement m1, Measurement m2)
        {
            if (m1 == null || m2 == null)
            {
                return false;
            }
            if (m2.Unit == m1.Unit)
            {
                return m1.Value < m2.Value - (m2.Value * epsilon);
            }
            else
            {
                return m1.ValueInInch < m2.ValueInInch - (m2.ValueInInch * epsilon);
            }
        }

        public static bool operator ==(Measurement a, Measurement b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Absolute tolerance of 0.0001 inch, about 0.0072pt.
            return Math.Abs(a.ValueInInch - b.ValueInInch) < epsilon;
        }

        public static bool operator !=(Measurement a, Measurement b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Accuracy only to whole points
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>        
        /// <returns></returns>
        public static bool LTE_BasedOnPoints(Measurement a, Measurement b)
        {
            // The casts truncate toward zero, so 10.9pt and 10.1pt both count as 10.
            int aInt = (int)a.ValueInPoints;
            int bInt = (int)b.ValueInPoints;
            return aInt <= bInt;
        }
        #endregion
    }
}
