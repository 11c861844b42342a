using System.Collections.Generic;

namespace Mirilix.Fonts
{
	/// <summary>
	/// Provides a comparison for sorting font match items when picking the best match.
	/// </summary>
	public class FontComparer: IComparer<IFontMatchItem>
	{
		private List<UnicodeRangeEnu> _ranges;
		private FontLanguageEnu _cMapLang;

		/// <summary>
		/// Initializes a new instance of the <see cref="FontComparer"/> class.
		/// </summary>
		/// <param name="pRange">Range to sort the results by.</param>
		public FontComparer(UnicodeRangeEnu pRange)
		{
			// A single range becomes a one-item list so Compare has one code path for both
			// constructors.
			_ranges = new List<UnicodeRangeEnu> { pRange };
			_cMapLang = FontLanguageEnu.Unknown;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FontComparer"/> class.
		/// </summary>
		/// <param name="pRangeList">List of ranges to sort the results by.</param>
		public FontComparer(List<UnicodeRangeEnu> pRangeList)
		{
			_ranges = pRangeList;
			_cMapLang = FontLanguageEnu.Unknown;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FontComparer"/> class.
		/// </summary>
		/// <param name="pCMapLang">Language for sorting the results by CMap coverage.</param>
		public FontComparer(FontLanguageEnu pCMapLang)
		{
			// With a language set, _ranges stays empty, so Compare returns before using it.
			_cMapLang = pCMapLang;
			_ranges = new List<UnicodeRangeEnu>();
			
		}

		public int Compare(IFontMatchItem x, IFontMatchItem y)
		{
			//Sort based on range coverage to cover the uniocode characters
			int result = 0;

			// A CMap language takes precedence over the range list and ends the comparison with no
			// name tie-break.
			if (_cMapLang != FontLanguageEnu.Unknown)
			{
				// y minus x puts higher coverage first, giving a descending sort.
				return y.Coverage.GetCMapCoverage(_cMapLang) - x.Coverage.GetCMapCoverage(_cMapLang);
			}

			foreach (var range in _ranges)
			{
				// Differences are summed over all ranges, so a loss in one range can be offset by
				// a gain in another.
				result += y.Coverage.GetRangeCoverage(range) -
					  x.Coverage.GetRangeCoverage(range);
			}
			
			//Sort based on names just to have a strict ordering.
			//In case coverages are the same, results will be equal and the order will rely on list sorting implementation
			if (result != 0)
			{
				return result;
			}

			// Names are compared only when both sides have them; a null on either side skips that
			// key.
			if (x.PostscriptName != null && y.PostscriptName != null)
			{
				result = x.PostscriptName.CompareTo(y.PostscriptName);
				if (result != 0)
				{
					return result;
				}
			}

			if (x.FamilyName != null && y.FamilyName != null)
			{
				result = x.FamilyName.CompareTo(y.FamilyName);
				if (result != 0)
				{
					return result;
				}
			}

			if (x.SubFamilyName != null && y.SubFamilyName != null)
			{
				result = x.SubFamilyName.CompareTo(y.SubFamilyName);
				if (result != 0)
				{
					return result;
				}
			}
			return result;
		}
	}
}
