using System;
using System.Linq;
using Mirilix.Types.Core.Measurements;

namespace DradeZa.Measurement
{
	/// <summary>
	/// Checks on a measure read from a page's viewport (Page.ParseViewPorts).
	/// </summary>
	public static class MeasureParser
	{
		/// <summary>
		/// A scale is usable when every conversion factor of its X chain, and of its Y chain if it
		/// has one, is a finite number above zero: a missing or zero factor would scale every
		/// measurement on the page to nothing (or to infinity).
		/// </summary>
		public static bool ValidateMeasureScale(Measure pMeasure)
		{
			if (pMeasure == null || pMeasure.XFormat == null || pMeasure.XFormat.Count == 0)
				return false;

			if (!ValidChain(pMeasure.XFormat))
				return false;

			return pMeasure.YFormat == null || pMeasure.YFormat.Count == 0 || ValidChain(pMeasure.YFormat);
		}

		/// <summary>
		/// The length typed over a measurement's label (e.g. "12' 6\"" or "3.5 m"), in the measure's
		/// first distance unit: the unit labels, prefixes and suffixes of the measure's X chain are
		/// taken out, feet/inch marks are read by Measure.TryParseNumber. 0 when it can't be read
		/// (the callers then keep the old label).
		/// </summary>
		public static float RemeasureLength(Measure pMeasure, string pNewMeasurement)
		{
			if (pMeasure == null || string.IsNullOrWhiteSpace(pNewMeasurement))
				return 0f;

			string s = pNewMeasurement;
			if (pMeasure.XFormat != null)
			{
				foreach (NumberFormat oFormat in pMeasure.XFormat)
				{
					if (oFormat == null)
						continue;
					foreach (string sLabel in new[] { oFormat.UnitsPrefix, oFormat.UnitsSuffix, oFormat.Units })
					{
						// the feet/inch marks stay: TryParseNumber reads them
						if (!string.IsNullOrEmpty(sLabel) && sLabel != "'" && sLabel != "\"")
							s = s.Replace(sLabel, " ");
					}
				}
			}
			s = System.Text.RegularExpressions.Regex.Replace(s.Trim(), @"\s+", " ");

			float f;
			return Measure.TryParseNumber(s, out f, true) ? f : 0f;
		}

		/// <summary>
		/// The scale definitions a measure was built from (the inverse of Measure.PopulateMeasure):
		/// its ratio text "1 in = 4 ft" (or "in X 1 in = 4 ft, in Y 1 in = 8 ft") gives the values and
		/// units, matched in MeasureUnitHelper's base and target lists; the precision is the X/Y
		/// chain's own, found in the fraction or decimal list as the target unit is fractional or
		/// not. A side whose units are not in the lists gives a null definition.
		/// </summary>
		public static MeasureDefinitionBundle MeasureDefinitionsFromMeasure(this Measure pMeasure)
		{
			string sRatio = pMeasure?.DisplayRatio;
			if (string.IsNullOrEmpty(sRatio))
				return new MeasureDefinitionBundle(null, null);

			string sX = sRatio, sY = null;
			int iY = sRatio.IndexOf(", in Y ", StringComparison.Ordinal);
			if (sRatio.StartsWith("in X ", StringComparison.Ordinal) && iY > 0)
			{
				sX = sRatio.Substring(5, iY - 5);
				sY = sRatio.Substring(iY + 7);
			}

			return new MeasureDefinitionBundle(DefinitionFromRatio(sX, pMeasure.XFormat),
				sY == null || !pMeasure.HasSeparateVerticalScale ? null : DefinitionFromRatio(sY, pMeasure.YFormat));
		}

		/// <summary>
		/// A measure's scales as text and units (MeasureDefinitionsFromMeasure): the X and Y base
		/// and target units and values (the Y ones null without a separate vertical scale) and the
		/// X precision; and the units of its distance and volume labels, matched in MeasureUnitHelper's
		/// target and volume lists (null where none matches). No measure unit list holds angle
		/// units, so the angular unit is always null.
		/// </summary>
		public static void ParseMeasure(Measure pMeasure, out MeasureUnit pXBaseUnit, out MeasureUnit pXTargetUnit, out string pXBaseValue, out string pXTargetValue,
			out MeasureUnit pYBaseUnit, out MeasureUnit pYTargetUnit, out string pYBaseValue, out string pYTargetValue, out APrecision pPrecision,
			out MeasureUnit pDistanceUnit, out MeasureUnit pAngularUnit, out MeasureUnit pVolumeUnit)
		{
			MeasureDefinitionBundle oBundle = MeasureDefinitionsFromMeasure(pMeasure);
			MeasureDefinition oX = oBundle.XMeasureDefinition;
			MeasureDefinition oY = oBundle.YMeasureDefinition;

			pXBaseUnit = oX?.BaseUnit;
			pXTargetUnit = oX?.TargetUnit;
			pXBaseValue = oX?.BaseScale;
			pXTargetValue = oX?.TargetScale;
			pPrecision = oX?.Precision;

			pYBaseUnit = oY?.BaseUnit;
			pYTargetUnit = oY?.TargetUnit;
			pYBaseValue = oY?.BaseScale;
			pYTargetValue = oY?.TargetScale;

			pDistanceUnit = pMeasure == null ? null : MeasureUnitHelper.FindMatchingUnit(pMeasure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits);
			pVolumeUnit = (pMeasure?.VolumeFormat == null || pMeasure.VolumeFormat.Count == 0 || pMeasure.VolumeFormat[0] == null) ? null
				: MeasureUnitHelper.FindMatchingUnit(pMeasure.VolumeFormat[0].Units, MeasureUnitHelper.VolumeMeasureUnits);
			pAngularUnit = null;
		}

		/// <summary>
		/// One side of a scale's ratio text, "value unit" (e.g. "1 in" or "4 ft"), as a scale's ratio
		/// is written: the value before the first space, read by Measure.TryParseNumber, and the unit
		/// after it, matched in the units given. False when either can't be read.
		/// </summary>
		public static bool TryParseMeasureText(System.Collections.Generic.IEnumerable<MeasureUnit> pUnits, string pMeasureText, out float pValue, out MeasureUnit pUnit)
		{
			pValue = 0f;
			pUnit = null;
			if (pUnits == null || string.IsNullOrWhiteSpace(pMeasureText))
				return false;

			string sText = pMeasureText.Trim();
			int iSpace = sText.IndexOf(' ');
			if (iSpace <= 0)
				return false;

			pUnit = MeasureUnitHelper.FindMatchingUnit(sText.Substring(iSpace + 1).Trim(), pUnits);
			if (pUnit == null)
				return false;

			return Measure.TryParseNumber(sText.Substring(0, iSpace), out pValue, true);
		}

		/// <summary>
		/// The scale definition of one axis: the scale's values and units, with the precision given.
		/// A null scale gives a null definition.
		/// </summary>
		public static MeasureDefinition MeasureDefinitionFromScale(Scale pScale, APrecision pPrecision)
		{
			if (pScale == null)
				return null;
			return new MeasureDefinition(pScale.BaseUnit, pScale.TargetUnit,
				pScale.BaseValue.ToString(System.Globalization.CultureInfo.InvariantCulture),
				pScale.TargetValue.ToString(System.Globalization.CultureInfo.InvariantCulture), pPrecision);
		}

		/// <summary>
		/// The X and Y scales of a measure, from its scale definitions (MeasureDefinitionsFromMeasure);
		/// a side that can't be read is null. With pYFromX a missing Y scale is the X scale.
		/// </summary>
		public static Tuple<Scale, Scale> GetScaleFromMeasure(this Measure pMeasure, bool pYFromX = false)
		{
			MeasureDefinitionBundle oBundle = MeasureDefinitionsFromMeasure(pMeasure);
			Scale oX = ScaleFromDefinition(oBundle.XMeasureDefinition);
			Scale oY = ScaleFromDefinition(oBundle.YMeasureDefinition);
			return Tuple.Create(oX, oY ?? (pYFromX ? oX : null));
		}

		private static Scale ScaleFromDefinition(MeasureDefinition pDefinition)
		{
			float fBase, fTarget;
			if (pDefinition == null
				|| !Measure.TryParseNumber(pDefinition.BaseScale, out fBase, true)
				|| !Measure.TryParseNumber(pDefinition.TargetScale, out fTarget, true))
				return null;
			return new Scale(fBase, pDefinition.BaseUnit, fTarget, pDefinition.TargetUnit);
		}

		private static MeasureDefinition DefinitionFromRatio(string pRatio, NumberFormatChain pFormat)
		{
			if (!MeasureUnitHelper.ParseRatioDescription(pRatio, pRatio.IndexOf('='), out string sBase, out string sTarget))
				return null;

			int iBase = sBase.IndexOf(' '), iTarget = sTarget.IndexOf(' ');
			if (iBase <= 0 || iTarget <= 0)
				return null;

			MeasureUnit oBaseUnit = MeasureUnitHelper.FindMatchingUnit(sBase.Substring(iBase + 1).Trim(), MeasureUnitHelper.BaseMeasureUnits);
			MeasureUnit oTargetUnit = MeasureUnitHelper.FindMatchingUnit(sTarget.Substring(iTarget + 1).Trim(), MeasureUnitHelper.TargetMeasureUnits);
			if (oBaseUnit == null || oTargetUnit == null)
				return null;

			int? iPrecision = (pFormat != null && pFormat.Count > 0) ? pFormat[pFormat.Count - 1]?.Precision : null;
			APrecision oPrecision = oTargetUnit.LastMeasureUnit.Fraction
				? MeasureUnitHelper.PrecisionsFraction.FirstOrDefault(p => p.Precision == iPrecision) ?? MeasureUnitHelper.DefaultPrecisionFraction
				: MeasureUnitHelper.PrecisionsDecimal.FirstOrDefault(p => p.Precision == iPrecision) ?? MeasureUnitHelper.DefaultPrecisionDecimal;

			return new MeasureDefinition(oBaseUnit, oTargetUnit, sBase.Substring(0, iBase), sTarget.Substring(0, iTarget), oPrecision);
		}

		private static bool ValidChain(NumberFormatChain pChain)
		{
			foreach (NumberFormat oFormat in pChain)
			{
				if (oFormat == null)
					return false;
				float f = oFormat.Conversion;
				if (float.IsNaN(f) || float.IsInfinity(f) || f <= 0f)
					return false;
			}
			return true;
		}
	}
}
