using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// An angle stored as a float. Values built from a number are always in degrees.
    /// </summary>
    public class Angle : IComparable
    {
        #region Constants
        private const float epsilon = 0.0001f;
        private const float epsilonMultiple = 10000f;
        #endregion

        #region Backing Fields
        private AngleUnits unit;
        private float value;
        private string stringValue;
        #endregion

        #region Properties
        public AngleUnits Unit { get { return unit; } }
        public float Value { get { return value; } }
        public string StringValue { get { return stringValue; } }

        #endregion

        #region Constructors
        #region Create from values
        public Angle( string stringValue )
        {
            this.stringValue = stringValue;
            Parse( stringValue );
        }

        public Angle( float value )
        {
            this.value = value;
            this.unit = AngleUnits.degree;
        }

        #endregion
        #endregion

        #region Private Methods
        /// <summary>
        /// Only the number is parsed, with the library's culture-invariant format. The unit field
        /// stays at its default, and bad text makes float.Parse throw.
        /// </summary>
        private void Parse( string stringValue )
        {
            if( string.IsNullOrWhiteSpace( stringValue ) )
            {
                throw new ArgumentNullException();
            }

            this.value = float.Parse( stringValue, XFAUtil.NFI );
        }
        #endregion

        #region Operators
        #region Conversion
        public static implicit operator Angle( string stringValue )
        {
            return new Angle( stringValue );
        }

        public static implicit operator Angle( float value )
        {
            return new Angle( value );
        }

        public static implicit operator float( Angle angle )
        {
            return angle.Value;
        }
        #endregion

        #region Adding Measurements
        /// <summary>
        /// A null operand yields the other operand unchanged, not a copy. Two nulls give null.
        /// </summary>
        public static Angle operator +( Angle m1, Angle m2 )
        {
            if( m1 == null )
            {
                return m2;
            }
            if( m2 == null )
            {
                return m1;
            }

            return new Angle( m1.Value + m2.Value );
        }
        #endregion
        #endregion

        #region Interface Implementations

        #region IComparable
        /// <summary>
        /// Null or non-Angle objects sort before this one.
        /// </summary>
        public int CompareTo( object obj )
        {
            Angle other = obj as Angle;
            if( (object)other == null )
            {
                return 1;
            }

            return this.Value.CompareTo( other.Value );
        }
        #endregion
        #endregion

        #region Object Overrides
        public override bool Equals( object obj )
        {
            if( obj == null )
            {
                return false;
            }

            Angle m = obj as Angle;

            //m could still be null.
            //as operator returns null if the object is not valid

            if( m == null )
            {
                return false;
            }

            return Equals( m );
        }

        /// <summary>
        /// The tolerance is relative to the larger magnitude of the two values. For 90 and 90.005
        /// the difference 0.005 is less than 0.009, so they are equal. Identical values are always
        /// equal, including zero and negative ones.
        /// </summary>
        public bool Equals( Angle m )
        {
            if( m == null )
            {
                return false;
            }

            return this.Value == m.Value
                || Math.Abs( (float)this.Value - (float)m.Value ) < ( Math.Max( Math.Abs( this.Value ), Math.Abs( m.Value ) ) * epsilon );
        }

        /// <summary>
        /// Scales by 10000 and truncates, so 1.23456 hashes to 12345.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)( (float)this.Value * epsilonMultiple );
        }

        /// <summary>
        /// The tolerance is relative to the larger magnitude of a and b, so a == b and b == a agree.
        /// </summary>
        public static bool operator ==( Angle a, Angle b )
        {
            //check ref equality (and take a null shortcut)
            if( object.ReferenceEquals( a, b ) )
            {
                return true;
            }

            //if either measurement held is null, return false.
            if( (object)a == null || (object)b == null )
            {
                return false;
            }

            return a.Value == b.Value
                || Math.Abs( (float)a.Value - (float)b.Value ) < ( Math.Max( Math.Abs( a.Value ), Math.Abs( b.Value ) ) * epsilon );
        }

        public static bool operator !=( Angle a, Angle b )
        {
            return !( a == b );
        }
        #endregion
    }
}
