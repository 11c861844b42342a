/*
 * Holds an immutable drawing scale, a base value and unit set against a target value and unit, and
 * renders it as a label. ToString(true) first tries two shortcuts filled in the static
 * constructor: a fraction table for inch against feet-and-inches, and a ratio list for scales that
 * use millimeters or centimeters on both sides. Otherwise it formats both sides with
 * MeasureUnit.Format. Equality and hashing compare that label, so scales that print alike are
 * equal.
 */
using System;
using System.Collections.Generic;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.Structs
{
    public class Scale
	{
		private static Dictionary<float, string> _predefinedFractions;
		private static List<float> _predefinedMetricRatios;

		public Scale(float baseValue, MeasureUnit baseUnit, float targetValue, MeasureUnit targetUnit)
		{
			BaseValue = baseValue;
			BaseUnit = baseUnit;
			TargetValue = targetValue;
			TargetUnit = targetUnit;
		}

		public float BaseValue { get; }

		public MeasureUnit BaseUnit { get; }

		public float TargetValue { get; }

		public MeasureUnit TargetUnit { get; }

		#region Overrides
		public override string ToString()
		{
			return ToString(true);
		}

		public string ToString(bool formatted)
		{
			// A scale missing either unit prints as empty, so any two such scales compare equal.
			if (BaseUnit == null || TargetUnit == null)
				return string.Empty;

			if (formatted)
			{
				//1 inch = 1'-0" predefined scale
				if (BaseUnit.Count == 1 &&
					BaseUnit.FirstMeasureUnit.CultureInvariantUnit == "in" &&
					TargetUnit.Count == 2 &&
					TargetUnit.FirstMeasureUnit.CultureInvariantUnit == "ft'" &&
					TargetUnit.LastMeasureUnit.CultureInvariantUnit == "in\"")
				{
					//_predefinedFractions key = decimal representation of BaseValue & TargetValue == 1  these will handle the 3/32" = 1' 0" exception
					if (_predefinedFractions.ContainsKey(BaseValue) && TargetValue == 1)
						return $"{_predefinedFractions[BaseValue]} = 1'-0\"";

				}
				//x mm = 1 mm predefined ratios
				else if (BaseUnit.Count == 1 &&
					(BaseUnit.FirstMeasureUnit.CultureInvariantUnit == "mm" || BaseUnit.FirstMeasureUnit.CultureInvariantUnit == "cm") &&
					TargetUnit.Count == 1 &&
					TargetUnit.FirstMeasureUnit.CultureInvariantUnit == BaseUnit.FirstMeasureUnit.CultureInvariantUnit)
				{
					//we are using a common ratio ex. BaseValue = 1, Target Value = 100
					if	(BaseValue == 1 && _predefinedMetricRatios.Contains(TargetValue))
						return $"{BaseValue}:{TargetValue}";

				}

			}

			// Reached when formatting is off or no shortcut matches. Float keys match only exact
			// values, so a BaseValue of 0.25f hits the table and 0.3f does not.
			return $"{BaseUnit.Format(BaseValue, 100000, false)} = {TargetUnit.Format(TargetValue, 100000, false)}";
		}

		public override bool Equals(object obj)
		{
			var other = obj as Scale;
			return other != null && Equals(other);
		}

		public bool Equals(Scale other)
		{
			// A null other gives false, since ToString here never returns null.
			return ToString() == other?.ToString();
		}

		/// <summary>
		/// The hash uses the formatted label, as Equals does, so equal scales hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = 13;
				hashCode = (hashCode*397) ^ ToString().GetHashCode();
				return hashCode;
			}
		}
		#endregion Overrides

		static Scale()
		{
			// Filled before any instance exists. For example, BaseValue 0.25 with TargetValue 1
			// gives 1/4" = 1'-0", and mm against mm with values 1 and 100 gives 1:100.
			_predefinedFractions = new Dictionary<float, string>
			{
				{0.03125f, "1/32\""},
				{0.0625f, "1/16\""},
				{0.125f, "1/8\""},
				{0.09375f, "3/32\""},
				{0.1875f, "3/16\""},
				{0.25f, "1/4\""},
				{0.375f, "3/8\""},
				{0.5f, "1/2\""},
				{0.75f, "3/4\""},
				{1, "1\""},
				{1.5f, "1 1/2\""},
			};

			_predefinedMetricRatios = new List<float>
			{
				10, 20, 100, 200, 500, 1000
			};
		}
	}
}
