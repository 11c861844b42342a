using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Fonts
{
	/// <summary>
	/// Provides a collection of unicode code-points covered by a font
	/// </summary>
	public class UnicodeCoverage
	{
		/// <summary>
		/// Coverage is kept as sorted, non-overlapping ranges plus single included points outside
		/// them and single excluded points inside them.
		/// </summary>
		int? _count;
		bool? _isValid = null;
		bool? _isLatin = null;
		CodeRange[] _codeRangesIncluded;
		HashSet<int> _codePointsIncluded;
		HashSet<int> _codePointsExcluded;
		int[] _rangesCoverage = null;

		Dictionary<FontLanguageEnu, CMapCoverage> _cmapsCoverage;

		/// <summary>
		/// Initializes a new instance of the <see cref="UnicodeCoverage"/> class.
		/// </summary>
		public UnicodeCoverage()
		{
			_codeRangesIncluded = new CodeRange[0];
			_codePointsIncluded = new HashSet<int>();
			_codePointsExcluded = new HashSet<int>();
			_cmapsCoverage = new Dictionary<FontLanguageEnu, CMapCoverage>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UnicodeCoverage"/> class.
		/// </summary>
		/// <param name="pSortedCoverage">A sorted list of unicode code-points covered.</param>
		public UnicodeCoverage(List<int> pSortedCoverage) : this()
		{
			var ranges = new List<CodeRange>();
			_codePointsIncluded = new HashSet<int>();
			_codePointsExcluded = new HashSet<int>();
			// An empty list gives start 0 and last -1, so the loop is skipped and nothing is
			// stored.
			int start = pSortedCoverage.Count > 0 ? pSortedCoverage[0] : 0;
			int last = start - 1;

			foreach (int c in pSortedCoverage)
			{
				if (c != last + 1)
				{
					// A gap of exactly one point keeps the run going and records the missing point
					// as an exclusion; e.g. 10,11,13,14 becomes range 10-14 excluding 12.
					if (c == last + 2)
					{
						_codePointsExcluded.Add(last + 1);
					}
					else
					{
						// A run of one point is stored as a single include, because a range must
						// span at least two points to be valid.
						if (start == last)
						{
							_codePointsIncluded.Add(last);
						}
						else
						{
							ranges.Add(new CodeRange(start, last));
						}
						start = c;
					}
				}

				last = c;
			}
			// The final run is flushed here; a last point of 0 is never flushed.
			if (last > 0)
			{
				if (last > start)
				{
					ranges.Add(new CodeRange(start, last));
				}
				else
				{
					_codePointsIncluded.Add(last);
				}
			}

			_codeRangesIncluded = ranges.ToArray();
			
			// _rangesCoverage is still null here, so this computes the per-block counts from the
			// ranges just built.
			_rangesCoverage = UnicodeRangesCoverage;


			// Count rebuilt from ranges, includes and excludes must match the input length; a
			// mismatch only logs.
			if (Count != pSortedCoverage.Count)
			{
				FontUtil.DebugMessage("UnicodeCoverage", "Error parsing font unicode coverage");
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UnicodeCoverage"/> class.
		/// </summary>
		/// <param name="pMapRanges">A list of code point ranges</param>
		/// <param name="pMapIncludes">A list of single code points included</param>
		/// <param name="pMapExcludes">A list of single code points excluded from the ranges</param>
		/// <param name="pBlocksCoverage">The coverages for single unicode blocks</param>
		/// <param name="pCMapsCoverage">The coverage for single CMaps</param>
		public UnicodeCoverage(int[] pMapRanges, int[] pMapIncludes, int[] pMapExcludes, int[] pBlocksCoverage, Dictionary<FontLanguageEnu, int[]> pCMapsCoverage) : this()
		{
			// An odd-length array is ignored entirely, leaving no ranges, because values are
			// consumed as start/end pairs.
			if (pMapRanges != null && (pMapRanges.Length & 0x01) != 1)
			{
				_codeRangesIncluded = new CodeRange[pMapRanges.Length / 2];
				for (int i = 0; i < _codeRangesIncluded.Length; i++)
				{
					_codeRangesIncluded[i] = new CodeRange(pMapRanges[2 * i], pMapRanges[2 * i + 1]);
				}
			}

			if (pMapIncludes != null)
			{
				_codePointsIncluded = new HashSet<int>(pMapIncludes);
			}

			if (pMapExcludes != null)
			{
				_codePointsExcluded = new HashSet<int>(pMapExcludes);
			}

			if (pBlocksCoverage != null)
			{
				// A cached array of the expected length is used as is, without the size check
				// below.
				if (pBlocksCoverage.Length == CharCatalog.CountUnicodeRanges)
				{
					_rangesCoverage = pBlocksCoverage;
				}
				else
				{
					_rangesCoverage = new int[CharCatalog.CountUnicodeRanges];

					// A shorter or longer cache is copied up to the smaller length; missing blocks
					// stay at zero.
					int iCountRanges = (_rangesCoverage.Length < pBlocksCoverage.Length) ? _rangesCoverage.Length : pBlocksCoverage.Length;

					for (int i = 0; i < iCountRanges; i++)
					{
						var expectedRangeSize = CharCatalog.GetUnicodeRangeSize((UnicodeRangeEnu) i);
						var actualRangeSize = pBlocksCoverage[i];

						//Integrity check to ensure the coverage reported is not larger than the number of
						//code points in the range
						//Calculaing the coverage at this point is not practical as the coverage is a list
						//of ranges runtime, and trying to decompose reported coverage into the range it
						//was calculated from would require much more space and runtime to check
						if (actualRangeSize > expectedRangeSize)
						{
							FontUtil.DebugMessage("Unicode Coverage", "Inconsistent FontCache data, recalculating range coverages.");
							// One inconsistent entry discards the whole cached array so it is
							// recomputed below.
							_rangesCoverage = null;
							break;
						}
						_rangesCoverage[i] = pBlocksCoverage[i];
					}
				}
			}

			//If we couldn't import the coverage by ranges from the font cache,
			//compute it from the ranges, specified code ponints and excluded code
			//points
			if (_rangesCoverage == null)
			{
				_rangesCoverage = UnicodeRangesCoverage;
			}

			if (pCMapsCoverage != null)
			{
				foreach (var cMap in pCMapsCoverage)
				{
					// Each CMap entry must be exactly [covered, total]; other shapes are skipped.
					if (cMap.Value.Length == 2)
					{
						_cmapsCoverage[cMap.Key] = new CMapCoverage(cMap.Value[0], cMap.Value[1]);
					}
				}
			}

			if (!IsValid)
			{
				FontUtil.DebugMessage("UnicodeCoverage", "Error parsing unicode coverage from the font cache");
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </value>
		public bool IsValid
		{
			get
			{
				//Lazily compute the validity
				if (!_isValid.HasValue)
				{
					_isValid = IsValidCoverage();
				}
				return _isValid.Value;
			}
		}

		/// <summary>
		/// Gets the total count of unciode code-points covered.
		/// </summary>
		/// <value>
		/// The total count of unciode code-points covered.
		/// </value>
		public int Count
		{
			get
			{
				//Lazily compute the coverage count
				if (!_count.HasValue)
				{
					if (!IsValid)
					{
						// -1 marks invalid coverage, so callers must not treat Count as a size
						// without checking IsValid.
						_count = -1;
					}
					else
					{
						_count = 0;
						foreach (var codeRange in _codeRangesIncluded)
						{
							_count += (codeRange.End - codeRange.Start + 1);
						}
						_count += _codePointsIncluded.Count;
						// Excludes are always inside a range in valid data, so each removes
						// exactly one counted point.
						_count -= _codePointsExcluded.Count;
					}
				}
				return _count.Value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether all of the latin
		/// characters are covered by this instance.
		/// </summary>
		/// <value>
		///   <c>true</c> if latin characters are covered by this instance;otherwise, <c>false</c>.
		/// </value>
		public bool IsLatin
		{
			get
			{
				//Lazily compute the latin coverage
				if (!_isLatin.HasValue)
				{
					_isLatin = true;
					foreach (char c in CharCatalog.LatinCharSet)
					{
						if (!IsCovered(c))
						{
							// Stops at the first missing character and caches false.
							return (_isLatin = false).Value;
						}
					}
				}
				return _isLatin.Value;
			}
		}

		/// <summary>
		/// True when any CJK block is covered above its threshold; this is computed on every read.
		/// </summary>
		public bool IsCJK
		{
			get
			{
				foreach (UnicodeRangeEnu ur in CharCatalog.CJKRanges)
				{
					// Both values are fractions of the block size, from GetRangePercentCoverage.
					if (GetRangePercentCoverage(ur) > CharCatalog.MinCoveragePercent(ur))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Determines whether all unicode characters in a string are covered.
		/// </summary>
		/// <param name="pString">The code points to check coverage on.</param>
		/// <returns>true if the code point is convered; false otherwise</returns>
		public bool IsCovered(string pString)
		{
			for (int i = 0; i < pString.Length; i++)
			{
				int c = pString[i];
				if (char.IsSurrogatePair(pString, i))
				{
					c = char.ConvertToUtf32(pString, i);
					i++;
				}
				if (!IsCovered(c))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Determines whether the specified unicode code-point is conved.
		/// </summary>
		/// <param name="pChar">The character to check.</param>
		/// <returns>true if the code point is convered; false otherwise</returns>
		public bool IsCovered(char pChar)
		{
			return IsCovered((int)pChar);
		}

		/// <summary>
		/// Determines whether the specified unicode code-point is conved.
		/// </summary>
		/// <param name="pUnicode">The unicode code - point check.</param>
		/// <returns>true if the code point is convered; false otherwise</returns>
		public bool IsCovered(int pUnicode)
		{
			// Single includes are outside all ranges, so they are checked before the range search.
			if (_codePointsIncluded.Contains(pUnicode))
			{
				return true;
			}
			else
			{
				return IsInRanges(pUnicode) && !_codePointsExcluded.Contains(pUnicode);
			}
		}

		/// <summary>
		/// Gets the count of code points covered in a unicode range.
		/// </summary>
		/// <param name="pRange">The range to get coverage for.</param>
		/// <returns>Count of code points covered in a unicode range.</returns>
		public int GetRangeCoverage(UnicodeRangeEnu pRange)
		{
			// The enum value is the array index, so the enum and CharCatalog.CountUnicodeRanges
			// must stay aligned.
			return _rangesCoverage[(int)pRange];
		}

		
		/// <summary>
		/// Gets the percent coverage in a unicode range.
		/// </summary>
		/// <param name="pRange">The range to get coverage for.</param>
		/// <returns>The percent coverage in a unicode rage.</returns>
		public float GetRangePercentCoverage(UnicodeRangeEnu pRange)
		{
			// The result is a fraction from 0 to 1, not a percentage; e.g. 64 of 128 gives 0.5.
			return GetRangeCoverage(pRange) / (float)CharCatalog.GetUnicodeRangeSize(pRange);
		}

		/// <summary>
		/// Gets the CMap coverage for a specific language.
		/// </summary>
		/// <param name="pLang">The language.</param>
		public int GetCMapCoverage(FontLanguageEnu pLang)
		{
			if (!_cmapsCoverage.ContainsKey(pLang))
			{
				return 0;
			}
			else
			{
				return _cmapsCoverage[pLang].CMapCovered;
			}
		}

		public float GetCMapCoverageRatio(FontLanguageEnu pLang)
		{
			if (!_cmapsCoverage.ContainsKey(pLang))
			{
				// -1 tells "no data" apart from a real 0 ratio.
				return -1f;
			}
			else
			{
				// A CMapCount of 0 yields infinity or NaN from float division.
				return (float)_cmapsCoverage[pLang].CMapCovered / (float)_cmapsCoverage[pLang].CMapCount;
			}
		}

		/// <summary>
		/// Returns the list of uncode code-points covered by this instance
		/// </summary>
		public ICollection<int> GetCoveredCodes()
		{
			// SortedSet returns the codes in ascending order however they are stored.
			SortedSet<int> result = new SortedSet<int>();
			foreach (var code in _codePointsIncluded)
			{
				result.Add(code);
			}
			foreach (var range in _codeRangesIncluded)
			{
				for (int i = range.Start; i <= range.End; i++)
				{
					if (!_codePointsExcluded.Contains(i))
					{
						result.Add(i);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adds the coverage count for a specific CMap
		/// </summary>
		/// <param name="pLang">The CMap Language covered.</param>
		/// <param name="pCount">The count of code-points covered.</param>
		/// <param name="pTotal">The count of code-points in the CMap</param>
		public void AddCMapCoverage(FontLanguageEnu pLang, int pCount, int pTotal)
		{
			// Replaces any earlier figures for the same language.
			_cmapsCoverage[pLang] = new CMapCoverage(pCount, pTotal);
		}

		public FontLanguageEnu BestCMapCovered
		{
			get
			{
				FontLanguageEnu currentBest = FontLanguageEnu.Unknown;
				float currentBestScore = 0f;

				foreach (var cMap in _cmapsCoverage)
				{
					// A CMap must cover more than 40% of its own points before it can win; ties
					// keep the first one found.
					if (GetCMapCoverageScore(cMap.Key) > currentBestScore && GetCMapCoverageRatio(cMap.Key) > 0.4)
					{
						currentBestScore = GetCMapCoverageScore(cMap.Key);
						currentBest = cMap.Key;
					}
				}

				return currentBest;
			}
		}

		private float GetCMapCoverageScore(FontLanguageEnu pLang)
		{
			if (!_cmapsCoverage.ContainsKey(pLang) || Count == 0)
			{
				return 0f;
			}
			else
			{
				float covered = _cmapsCoverage[pLang].CMapCovered;
				int coverTotal = _cmapsCoverage[pLang].CMapCount;
				// Score is covered squared over (CMap total times font count), rewarding both full
				// CMap coverage and a font focused on it; e.g. 800 covered of 1000 in a 2000-point
				// font gives 640000 / 2000000 = 0.32.
				return (float)Math.Pow(covered, 2) / (coverTotal * Count);
			}
		}

		/// <summary>
		/// Gets the count of code-points included outside of the defined ranges.
		/// </summary>
		/// <value>
		/// A count of included code-points.
		/// </value>
		public int CountSingleIncludes
		{
			get { return _codePointsIncluded.Count; }
		}

		/// <summary>
		/// Gets the count of code-points excluded from the defined ranges.
		/// </summary>
		/// <value>
		/// A count of excluded code-points.
		/// </value>
		public int CountSingleExcludes
		{
			get { return _codePointsExcluded.Count; }
		}

		/// <summary>
		/// Gets the count of code ranges defined.
		/// </summary>
		/// <value>
		/// A count of code ranges.
		/// </value>
		public int CountCodeRanges
		{
			get { return _codeRangesIncluded.Length; }
		}

		/// <summary>
		/// Gets a list of code-points included outside of the defined ranges.
		/// </summary>
		/// <value>
		/// An array of code-points encoded as intergers.
		/// </value>
		public int[] ExportSingleIncludes
		{
			get { return _codePointsIncluded.ToArray(); }
		}

		/// <summary>
		/// Gets a list of code-points excluded from the defined ranges.
		/// </summary>
		/// <value>
		/// An array of code-points encoded as intergers.
		/// </value>
		public int[] ExportSingleExcludes
		{
			get { return _codePointsExcluded.ToArray(); }
		}

		/// <summary>
		/// Gets an array of encoded coderanges.
		/// </summary>
		/// <value>
		/// The an array with encoded code ranges.
		/// </value>
		public int[] ExportCodeRanges
		{
			get
			{
				int[] ranges = new int[_codeRangesIncluded.Length * 2];
				for (int i = 0; i < _codeRangesIncluded.Length; i++)
				{
					ranges[2 * i] = _codeRangesIncluded[i].Start;
					ranges[2 * i + 1] = _codeRangesIncluded[i].End;
				}
				return ranges;
			}
		}

		public Dictionary<FontLanguageEnu, int[]> CMapCoverages
		{
			get
			{
				var dict = new Dictionary<FontLanguageEnu, int[]>();
				foreach (var cm in _cmapsCoverage)
				{
					dict[cm.Key] = new int[2] { cm.Value.CMapCovered, cm.Value.CMapCount };
				}
				return dict;
			}
		}

		public int[] UnicodeRangesCoverage
		{
			get
			{
				// Returns the stored array itself, not a copy, once it has been set.
				if (_rangesCoverage != null && _rangesCoverage.Length > 0)
				{
					return _rangesCoverage;
				}
				else
				{
					var blocks = new int[CharCatalog.CountUnicodeRanges];
					foreach (var codeRange in _codeRangesIncluded)
					{
						for (int i = codeRange.Start; i <= codeRange.End; i++)
						{
							if (!_codePointsExcluded.Contains(i))
							{
								UnicodeRangeEnu ur = CharCatalog.LookupUnicodeRange(i);
								// Counts every covered point by looking up its block, so cost
								// grows with the total size of the ranges.
								blocks[(int)ur]++;
							}
						}
					}
					foreach (int i in _codePointsIncluded)
					{
						UnicodeRangeEnu ur = CharCatalog.LookupUnicodeRange(i);
						blocks[(int)ur]++;
					}

					return blocks;
				}
			}
		}

		private bool IsValidCoverage()
		{
			if (_codeRangesIncluded.Length > 0)
			{
				if (_codeRangesIncluded[0].Start < 0)
				{
					return false;
				}

				for (int i = 0; i < _codeRangesIncluded.Length; i++)
				{
					// A range must span at least two points; single points belong in the includes.
					if (_codeRangesIncluded[i].End - _codeRangesIncluded[i].Start <= 0)
					{
						return false;
					}
				}

				for (int i = 1; i < _codeRangesIncluded.Length; i++)
				{
					// Ranges must be strictly ascending and non-touching, which the binary search
					// in IsInRanges relies on.
					if (_codeRangesIncluded[i].Start <= _codeRangesIncluded[i - 1].End)
					{
						return false;
					}
				}
			}

			foreach (int c in _codePointsIncluded)
			{
				// Includes must lie outside every range, or they would be counted twice in Count.
				if (IsInRanges(c) || c < 0)
				{
					return false;
				}
			}

			foreach (int c in _codePointsExcluded)
			{
				// Excludes must fall inside a range, or Count would subtract points that were
				// never counted.
				if (!IsInRanges(c))
				{
					return false;
				}
			}

			return true;
		}

		private bool IsInRanges(int pUnicode)
		{
			if (_codeRangesIncluded.Length == 0)
			{
				return false;
			}
			else
			{
				int min = 0;
				int max = _codeRangesIncluded.Length - 1;
				int mid = (min + max) / 2;

				// Values outside the overall span are rejected early; this also covers the
				// one-range case, where the loop never runs.
				if (pUnicode < _codeRangesIncluded[min].Start || pUnicode > _codeRangesIncluded[max].End)
				{
					return false;
				}

				// Narrows to the last range whose Start is at or below the value, with mid
				// trailing max by one.
				while (mid > min)
				{
					if (pUnicode >= _codeRangesIncluded[mid].Start)
					{
						min = mid;
					}
					else
					{
						max = mid;
					}
					mid = (min + max) / 2;
				}

				//Snap to the nearest range the gap matches
				if (pUnicode >= _codeRangesIncluded[max].Start)
				{
					mid = max;
				}

				return pUnicode >= _codeRangesIncluded[mid].Start && pUnicode <= _codeRangesIncluded[mid].End;
			}
		}

		public override string ToString()
		{
			return IsValid
				? $"Coverage: total {Count}, ranges {_codeRangesIncluded?.Length}, includes {_codePointsIncluded?.Count}, excludes {_codePointsExcluded?.Count}"
				: $"Coverage: invalid";
		}

		private struct CMapCoverage
		{
			public CMapCoverage(int pCovered, int pTotal)
			{
				CMapCovered = pCovered;
				CMapCount = pTotal;
			}

			public int CMapCovered { get; }

			public int CMapCount { get; }
		}
	}
}
