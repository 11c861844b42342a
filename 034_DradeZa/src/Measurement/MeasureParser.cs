using System;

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
