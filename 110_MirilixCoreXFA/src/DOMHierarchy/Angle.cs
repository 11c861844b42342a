/*
 * Angle stores a numeric angle and converts implicitly from a string or a float and back to a
 * float. The string constructor keeps the original text for ToString and parses the number with
 * XFAUtil.NFI. The float constructor sets the unit to degree and leaves the text null. Equals and
 * the == operator use the same relative tolerance, while CompareTo compares the exact float
 * values.
 */
using System;

namespace Mirilix.Core.XFA.DOMHierarchy
{
	public class Angle : IComparable
	{
		public static implicit operator Angle(string stringValue)
		{
			return new Angle(stringValue);
		}

		public static implicit operator Angle(float value)
		{
			return new Angle(value);
		}

		/// <summary>
		/// A null angle throws NullReferenceException here, because the conversion reads the field
		/// directly.
		/// </summary>
		public static implicit operator float(Angle angle)
		{
			return angle.value;
		}
		/// <summary>
		/// An angle built from text round-trips that exact text; any other angle prints its value
		/// followed by the unit name.
		/// </summary>
		public override string ToString()
		{
			if (stringValue != null)
				return stringValue;
			return value.ToString() + unit.ToString();
		}

		/// <summary>
		/// If one operand is null, the other instance is returned unchanged. Otherwise the sum is a
		/// new degree angle with no StringValue, so its ToString prints the value and the unit.
		/// </summary>
		public static Angle operator +(Angle m1, Angle m2)
		{
			if (m1 == null)
				return m2;
			if (m2 == null)
				return m1;
			return new Angle((m1.Value + m2.value));
		}

		private AngleUnits unit;
		private float value;
		private string stringValue;

		public AngleUnits Unit
        {
			get { return unit; }
        }

		public float Value
		{
			get { return value; }
	}

		public string StringValue
        {
			get { return stringValue; }
        }

		public Angle(string stringValue)
		{
			this.stringValue = stringValue;
			Parse(stringValue);
		}
		public Angle(float value)
		{
			this.value = value;
			this.unit = AngleUnits.degree;
		}
		/// <summary>
		/// Null or blank text throws ArgumentNullException. The whole string must parse as a float,
		/// and unit is left at the field's default because no unit is read from the text.
		/// </summary>
		private void Parse(string stringValue)
		{
			if (String.IsNullOrWhiteSpace(stringValue))
				throw new ArgumentNullException();

			float fl = float.Parse(stringValue, XFAUtil.NFI);

			value = fl;
		}
		
        public int CompareTo(Object obj )
        {
			Angle other = obj as Angle;
			// A null argument or one that is not an Angle sorts before this angle.
			if ((Object)other == null)
				return 1;
			return this.Value.CompareTo(other.Value);
        }
		
	private const float epsilon = 0.0001f;
	private const float epsilonMultiple = 10000f;

	public override bool Equals(Object obj)
	{
		if (obj == null)
			return false;

		Angle P = obj as Angle;
		if ((Object)P == null)
			return false;

		return Equals(P);
	}
	/// <summary>
	/// The tolerance is relative to this angle's value. For 100 it is 0.01, so 100.005 is equal to
	/// 100. An angle of 0 is equal only to exactly 0.
	/// </summary>
	public bool Equals(Angle m)
	{
		if ((Object)m == null)
			return false;

		return (Math.Abs(this.Value - m.Value) <= Math.Abs(this.Value * epsilon));
	}
	/// <summary>
	/// The value is scaled and truncated, so 1.5 hashes to 15000.
	/// </summary>
	public override int GetHashCode()
	{
		return (int)(this.Value * epsilonMultiple);
	}

	public static bool operator ==(Angle a, Angle b)
	{
		// If both are null, or both are same instance, return true.
		if (System.Object.ReferenceEquals(a,b))
			return true;

		// If one is null, but not both, return false.
		if (((object)a == null) || ((object)b == null))
			return false;

		// Return true if the fields match:
		return (Math.Abs(a.Value - b.Value) <= Math.Abs(a.Value * epsilon));
	}

	public static bool operator !=(Angle a, Angle b)
	{
		return !(a == b);
	}
}
}
