/*
 * Stores a base unit and a target unit, each with a scale string, plus a precision, and groups two
 * such definitions into an X and Y pair.
 */
using Mirilix.Types.Core.Measurements;

namespace DradeZa.Measurement
{
	public class MeasureDefinition
	{
		/// <summary>
		/// Leaves every property at its default for callers to set afterwards.
		/// </summary>
		public MeasureDefinition() { }

		public MeasureDefinition(MeasureUnit pBaseUnit, MeasureUnit pTargetUnit, string pBaseScale, string pTargetScale, APrecision pPrecision)
		{
			BaseUnit = pBaseUnit;
			TargetUnit = pTargetUnit;
			BaseScale = pBaseScale;
			TargetScale = pTargetScale;
			Precision = pPrecision;
		}

		public MeasureUnit BaseUnit { get; set; }

		public MeasureUnit TargetUnit { get; set; }

		public string BaseScale {get; set; }

		public string TargetScale { get; set; }

		public APrecision Precision { get; set; }
	}

	public class MeasureDefinitionBundle
	{
		/// <summary>
		/// Keeps both references as given, without null checks; the pair is fixed, but each
		/// definition stays mutable.
		/// </summary>
		public MeasureDefinitionBundle(MeasureDefinition xDefinition, MeasureDefinition yDefinition)
		{
			XMeasureDefinition = xDefinition;
			YMeasureDefinition = yDefinition;
		}

		public MeasureDefinition XMeasureDefinition { get; }

		public MeasureDefinition YMeasureDefinition { get; }
	}
}
