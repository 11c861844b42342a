/*
 * Represents a length parsed from XFA text such as "2.5cm", "10%" or a bare number, and stores the
 * numeric value, its unit and the original string. Conversions between units go through inches:
 * ConvertToInch turns the stored value into inches and ConvertInchToUnit turns inches into the
 * target unit, using 2.54, 25.4 and 72 per inch. Equality uses an absolute tolerance on the inch
 * value, while the ordering operators use a tolerance relative to the right-hand operand. Implicit
 * conversions let a string or a float (taken as inches) stand in for a Measurement, and let a
 * Measurement be read as a float in inches.
 */
using System;
using System.Linq;
using Mirilix.XFA.Common;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.XFA.DOMTemplate
{
    public class Measurement : IComparable
    {
        // We need this close of an epsilon to handle some rounding issues when we test == measurements that 
        // came from different sources
        private const float epsilon = 0.0001f;

        // We use this multplier when we want to use epsilon to compare values but there values can be significantly
        // different to begin with
        private const float epsilonMultiple = 10000f;

        // Multipliers to convert inches to others.
        private const float InchTocmMultiplier = 2.54f; 
        private const float InchTommMultiplier = 25.4f;        
        private const float InchToPointMultiplier = 72f;

        /// <summary>
        /// Set by Parse or by the constructors; a bare number and the float-only constructor both
        /// give inch.
        /// </summary>
        private MeasurementUnits unit;
        public MeasurementUnits Unit
        {
            get { return unit; }
        }

        private float value;
        public float Value
        {
            get { return value; }
        }

        /// <summary>
        /// Only the string constructor sets this; the numeric constructors leave it null.
        /// </summary>
        private string stringValue;
        public string StringValue
        {
            get { return stringValue; }
        }

        /// <summary>
        /// Null, empty or whitespace text throws ArgumentNullException, and text that is not a
        /// number with a known suffix throws from GetUnits or float.Parse.
        /// </summary>
        public Measurement( string stringValue )
        {
            this.stringValue = stringValue;
            Parse( stringValue );
        }
        public Measurement( float value, MeasurementUnits unit )
        {
            this.value = value;
            this.unit = unit;
        }

        /// <summary>
        /// The implicit float conversion uses this, so 1.5f becomes 1.5 in.
        /// </summary>
        public Measurement( float valueInInch )
        {
            this.value = valueInInch;
            this.unit = MeasurementUnits.inch;
        }

        /// <summary>
        /// Example: "2.5cm" gives unit cm and remaining "2.5", which parses to 2.5 with XFAUtil.NFI
        /// as the number format.
        /// </summary>
        private void Parse( string stringValue )
        {
            if( string.IsNullOrWhiteSpace( stringValue ) )
            {
                throw new ArgumentNullException();
            }

            string remaining = string.Empty;
            unit = GetUnits( stringValue, out remaining );
            // Strips any leading '=' characters from the numeric part before parsing, so "=3in"
            // parses as 3 inches.
            remaining = remaining.TrimStart('=');
            value = float.Parse( remaining, XFAUtil.NFI );
        }

        private MeasurementUnits GetUnits( string stringValue, out string remaining )
        {
            if( string.IsNullOrWhiteSpace( stringValue ) )
            {
                throw new ArgumentNullException();
            }

            // Handle % first.  If there is a %, we know that it is last.
            if( stringValue.EndsWith( "%" ) )
            {
                remaining = stringValue.Substring( 0, stringValue.Length - 1 );
                return MeasurementUnits.percent;
            }

            // If the last character is a digit or a decimal point, the string has no suffix, so
            // "3" or "3." is taken as inches.
            char last = stringValue.Last();
            if( last.ToString().IsAllDigitsOrDecimalPoint() )
            {
                // We have no units
                remaining = stringValue;
                return MeasurementUnits.inch;
            }

            // Error checking
            if( stringValue.Length < 2 )
            {
                // A single non-digit character such as "x" is too short to hold a two-letter
                // suffix.
                throw new ArgumentException();
            }

            // The unit found
            remaining = stringValue.Substring( 0, stringValue.Length - 2 );
            // The unit is the last two characters and the number is everything before them, so
            // "12pt" splits into "12" and "pt". The switch is case-sensitive, so "12PT" reaches
            // the ArgumentException below.
            string unit = stringValue.Substring( stringValue.Length -2, 2 );
            switch( unit )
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
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Goes through inches: 2.54 cm becomes 1 in, which becomes 72 when newUnit is pt.
        /// </summary>
        public float Convert( MeasurementUnits newUnit )
        {
            return ConvertInchToUnit( this.ConvertToInch(), newUnit );
        }

        public float ValueInInch
        {
            get
            {
                return ConvertToInch();
            }
        }

        /// <summary>
        /// Example: 36pt is 0.5 in, which gives 36 points back.
        /// </summary>
        public float ValueInPoints
        {
            get
            {
                return ConvertToInch() * InchToPointMultiplier;
            }
        }

        /// <summary>
        /// Multiplies the inch value by the per-inch factor of the target unit.
        /// </summary>
        private float ConvertInchToUnit( float valueInInch, MeasurementUnits newUnit )
        {
            switch( newUnit )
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

        /// <summary>
        /// Divides the stored value by the per-inch factor of its unit, so 25.4 mm gives 1.
        /// </summary>
        private float ConvertToInch()
        {
            switch( unit )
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

        public static implicit operator Measurement( string stringValue )
        {
            return new Measurement( stringValue );
        }
        public static implicit operator Measurement( float valueInInch )
        {
            return new Measurement( valueInInch );
        }

        /// <summary>
        /// A null measurement throws NullReferenceException here, because ConvertToInch is called
        /// on it directly.
        /// </summary>
        public static implicit operator float( Measurement measurement )
        {
            return measurement.ConvertToInch();
        }
        public int CompareTo( object obj )
        {
            throw new NotImplementedException();
        }

        public override bool Equals( object obj )
        {
            if( obj == null )
            {
                return false;
            }

            // Casting to object keeps the null check from calling the overloaded == operator.
            Measurement m = obj as Measurement;
            if( (object)m == null )
            {
                return false;
            }

            return Equals( m );
        }

        /// <summary>
        /// Uses the same absolute 0.0001 in tolerance as ==, so Equals(m) agrees with ==.
        /// </summary>
        public bool Equals( Measurement m )
        {
            // If parameter is null, return false. 
            if( (object)m == null ) 
            {
                return false;
            }

            // Return true if the fields match:
            return ( Math.Abs( this.ValueInInch - m.ValueInInch ) < epsilon );
        }

        /// <summary>
        /// Scales the inch value by 10000 and truncates it to an int, so 1.23456 in hashes to
        /// 12345.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)(this.ValueInInch * epsilonMultiple);
        }

        /// <summary>
        /// A null operand yields the other operand itself, not a copy, and two nulls give null.
        /// </summary>
        public static Measurement operator +( Measurement m1, Measurement m2 )
        {
            if( m1 == null )
            {
                return m2;
            }

            if( m2 == null )
            {
                return m1;
            }

            // With the same unit, raw values are added and the unit is kept, so 2cm + 3cm gives
            // 5cm. With mixed units the result is in inches, so 2.54cm + 1in gives 2 in.
            if( m2.Unit == m1.Unit )
            {
                // short cut if we are adding the same unit being added
                return new Measurement( m1.Value + m2.Value, m2.Unit );
            }

            return new Measurement( m1.ValueInInch + m2.ValueInInch, MeasurementUnits.inch );
        }

        /// <summary>
        /// Null handling comes from ==: two nulls give true, while a single null falls through to
        /// &gt;, which throws ArgumentNullException.
        /// </summary>
        public static bool operator >=( Measurement m1, Measurement m2 )
        {
            if (m1 == m2)
            {
                return true;
            }
            return ( m1 > m2 );
        }

        public static bool operator <=( Measurement m1, Measurement m2 )
        {
            if( m1 == m2 )
            {
                return true;
            }

            return ( m1 < m2 );
        }

        public static bool operator >( Measurement m1, Measurement m2 )
        {
            if( m1 == null || m2 == null )
            {
                throw new ArgumentNullException();
            }

            if( m2.Unit == m1.Unit )
            {
                // m1 must exceed m2 by more than m2 times epsilon. With m2 = 1in, m1 must be above
                // 1.0001, so 1.00005in is not greater, although == counts it as equal.
                return m1.Value > m2.Value + ( m2.Value * epsilon );
            }

            return m1.ValueInInch > m2.ValueInInch + ( m2.ValueInInch * epsilon );
        }

        public static bool operator <( Measurement m1, Measurement m2 )
        {
            if( m1 == null || m2 == null )
            {
                throw new ArgumentNullException();
            }

            if( m2.Unit == m1.Unit )
            {
                // Mirrors >: with m2 = 1in, m1 must be below 0.9999.
                return m1.Value < m2.Value - ( m2.Value * epsilon );
            }

            return m1.ValueInInch < m2.ValueInInch - ( m2.ValueInInch * epsilon );
        }

        /// <summary>
        /// Compares inch values with an absolute tolerance, so 2.54cm == 1in is true.
        /// </summary>
        public static bool operator ==( Measurement a, Measurement b )
        {
            // If both are null, or both are same instance, return true.
            if( object.ReferenceEquals( a, b ) )
            {
                return true;
            }

            // If one is null, but not both, return false.
            if( ( (object)a == null ) || ( (object)b == null ) )
            {
                return false;
            }

            return Math.Abs( a.ValueInInch - b.ValueInInch ) < epsilon;
        }

        public static bool operator !=( Measurement a, Measurement b )
        {
            return !( a == b );
        }
    }// end class Measurement
}// end namespace
