/*
 * Holds a fixed set of AutoCAD page scale strings and converts between each string and a numeric
 * scale index. The constructor fills three tables that must stay in step: a list in display order,
 * a map from string to index, and its reverse. Index values are not always list positions, so
 * callers should go through GetScaleIndex and GetScale rather than index the list directly.
 * Unknown input maps to the custom entry, index 0, in one direction and to an empty string in the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelviDex;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Plugin.Localization;

namespace Mirilix.MilaVan
{
	/// <summary>
	/// Provide methods for interpreting page scales in AutoCAD documents.
	/// </summary>
	internal class Autocad251ScaleConverter : IScaleConverter
	{
		/// <summary>
		/// Page scale (AutoCAD text) on a sheet
		/// </summary>
		private List<String> m_oPageScales;

		/// <summary>
		/// Mapping from scales to indexes
		/// </summary>
		private Dictionary<String, int> m_oScaleToIndex;

		/// <summary>
		/// Mapping from indexes to scales
		/// </summary>
		private Dictionary<int, String> m_oIndexToScale;

		/// <summary>
		/// Initialize a new Autocad251ScaleConverter
		/// </summary>
		public Autocad251ScaleConverter()
		{
			// The list holds 33 entries in display order. Position equals index for positions 0–12
			// and 20–32. Positions 14–19 hold index position minus one, and position 13 holds
			// index 34.
			m_oPageScales = new List<String>();


			// The custom entry comes from the localization layer, so its text, and therefore its
			// dictionary key, follows the current translation. Every other entry is a fixed
			// string.
			m_oPageScales.Add(CoreLoc.Translated.STR_CUSTOM); // "Custom"
			m_oPageScales.Add("\"1/128\"= 1'-0\"");
			m_oPageScales.Add("\"1/64\"= 1'-0\"");
			m_oPageScales.Add("\"1/32\"= 1'-0\"");
			m_oPageScales.Add("\"1/16\"= 1'-0\"");
			m_oPageScales.Add("\"3/32\"= 1'-0\"");
			m_oPageScales.Add("\"1/8\" = 1'-0\"");
			m_oPageScales.Add("\"3/16\"= 1'-0\"");
			m_oPageScales.Add("\"1/4\" = 1'-0\"");
			m_oPageScales.Add("\"3/8\" = 1'-0\"");
			m_oPageScales.Add("\"1/2\" = 1'-0\"");
			m_oPageScales.Add("\"3/4\" = 1'-0\"");
			m_oPageScales.Add("\"1\"= 1'-0\"");
			m_oPageScales.Add("\"1-1/2\"=1'-0\"");
			m_oPageScales.Add("\"3\"= 1'-0\"");
			m_oPageScales.Add("\"6\"= 1'-0\"");
			m_oPageScales.Add("1'= 1'-0\"");
			m_oPageScales.Add("1:1");
			m_oPageScales.Add("1:2");
			m_oPageScales.Add("1:4");
			m_oPageScales.Add("1:8");
			m_oPageScales.Add("1:10");
			m_oPageScales.Add("1:16");
			m_oPageScales.Add("1:20");
			m_oPageScales.Add("1:30");
			m_oPageScales.Add("1:40");
			m_oPageScales.Add("1:50");
			m_oPageScales.Add("1:100");
			m_oPageScales.Add("2:1");
			m_oPageScales.Add("4:1");
			m_oPageScales.Add("8:1");
			m_oPageScales.Add("10:1");
			m_oPageScales.Add("100:1");


			// Dictionary.Add throws ArgumentException on a repeated key, so every scale string
			// here must be distinct, including the translated custom text.
			m_oScaleToIndex = new Dictionary<string,int>();
			m_oScaleToIndex.Add(CoreLoc.Translated.STR_CUSTOM, 0);
			m_oScaleToIndex.Add("\"1/128\"= 1'-0\"", 1);
			m_oScaleToIndex.Add("\"1/64\"= 1'-0\"", 2);
			m_oScaleToIndex.Add("\"1/32\"= 1'-0\"", 3);
			m_oScaleToIndex.Add("\"1/16\"= 1'-0\"", 4);
			m_oScaleToIndex.Add("\"3/32\"= 1'-0\"", 5);
			m_oScaleToIndex.Add("\"1/8\" = 1'-0\"", 6);
			m_oScaleToIndex.Add("\"3/16\"= 1'-0\"", 7);
			m_oScaleToIndex.Add("\"1/4\" = 1'-0\"", 8);
			m_oScaleToIndex.Add("\"3/8\" = 1'-0\"", 9);
			m_oScaleToIndex.Add("\"1/2\" = 1'-0\"", 10);
			m_oScaleToIndex.Add("\"3/4\" = 1'-0\"", 11);
			m_oScaleToIndex.Add("\"1\"= 1'-0\"", 12);
			// This scale is at list position 13 but has index 34, outside the 0–32 run. No entry
			// uses index 33.
			m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 34);
			m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
			m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
			m_oScaleToIndex.Add("1'= 1'-0\"", 15);
			m_oScaleToIndex.Add("1:1", 16);
			m_oScaleToIndex.Add("1:2", 17);
			m_oScaleToIndex.Add("1:4", 18);
			// Index 19 is skipped, since 1:4 is 18 and 1:8 is 20. From here to 100:1 at 32,
			// indexes match list positions again.
			m_oScaleToIndex.Add("1:8", 20);
			m_oScaleToIndex.Add("1:10", 21);
			m_oScaleToIndex.Add("1:16", 22);
			m_oScaleToIndex.Add("1:20", 23);
			m_oScaleToIndex.Add("1:30", 24);
			m_oScaleToIndex.Add("1:40", 25);
			m_oScaleToIndex.Add("1:50", 26);
			m_oScaleToIndex.Add("1:100", 27);
			m_oScaleToIndex.Add("2:1", 28);
			m_oScaleToIndex.Add("4:1", 29);
			m_oScaleToIndex.Add("8:1", 30);
			m_oScaleToIndex.Add("10:1", 31);
			m_oScaleToIndex.Add("100:1", 32);

			// This map must be the exact inverse of m_oScaleToIndex. When adding a scale, update
			// the list and both maps together, or a round trip through GetScaleIndex and GetScale
			// will lose it.
			m_oIndexToScale = new Dictionary<int, string>();
			m_oIndexToScale.Add(0, CoreLoc.Translated.STR_CUSTOM);
			m_oIndexToScale.Add(1, "\"1/128\"= 1'-0\"");
			m_oIndexToScale.Add(2, "\"1/64\"= 1'-0\"");
			m_oIndexToScale.Add(3, "\"1/32\"= 1'-0\"");
			m_oIndexToScale.Add(4, "\"1/16\"= 1'-0\"");
			m_oIndexToScale.Add(5, "\"3/32\"= 1'-0\"");
			m_oIndexToScale.Add(6, "\"1/8\" = 1'-0\"");
			m_oIndexToScale.Add(7, "\"3/16\"= 1'-0\"");
			m_oIndexToScale.Add(8, "\"1/4\" = 1'-0\"");
			m_oIndexToScale.Add(9, "\"3/8\" = 1'-0\"");
			m_oIndexToScale.Add(10, "\"1/2\" = 1'-0\"");
			m_oIndexToScale.Add(11, "\"3/4\" = 1'-0\"");
			m_oIndexToScale.Add(12, "\"1\"= 1'-0\"");
			m_oIndexToScale.Add(34, "\"1-1/2\"=1'-0\"");
			m_oIndexToScale.Add(13, "\"3\"= 1'-0\"");
			m_oIndexToScale.Add(14, "\"6\"= 1'-0\"");
			m_oIndexToScale.Add(15, "1'= 1'-0\"");
			m_oIndexToScale.Add(16, "1:1");
			m_oIndexToScale.Add(17, "1:2");
			m_oIndexToScale.Add(18, "1:4");
			m_oIndexToScale.Add(20, "1:8");
			m_oIndexToScale.Add(21, "1:10");
			m_oIndexToScale.Add(22, "1:16");
			m_oIndexToScale.Add(23, "1:20");
			m_oIndexToScale.Add(24, "1:30");
			m_oIndexToScale.Add(25, "1:40");
			m_oIndexToScale.Add(26, "1:50");
			m_oIndexToScale.Add(27, "1:100");
			m_oIndexToScale.Add(28, "2:1");
			m_oIndexToScale.Add(29, "4:1");
			m_oIndexToScale.Add(30, "8:1");
			m_oIndexToScale.Add(31, "10:1");
			m_oIndexToScale.Add(32, "100:1");
		}

		/// <summary>
		/// A list of available page scales
		/// </summary>
		public List<String> AvailablePageScales
		{
			// Returns the list itself, not a copy, so a caller that edits it changes the scales
			// that every later reader sees.
			get { return m_oPageScales; }
		}

        /// <summary>
        /// Convert a given scale to an index into page scale index
        /// </summary>
        /// <param name="pScale"></param>
        /// <returns></returns>
        public int GetScaleIndex(string pScale)
        {
            // Matching uses the default ordinal, case-sensitive comparer, so spacing must match
            // exactly: the 1/8 entry has a space before "=" but the 1/16 entry does not. A null
            // pScale makes TryGetValue throw ArgumentNullException. An unknown scale returns 0,
            // the same value as the custom entry.
            int nCorrespondingIndex = 0;// 0 is the index corresponding to a custom scale

            //correct this in case that scale cannot be found in the hasmap
            if (!m_oScaleToIndex.TryGetValue(pScale, out nCorrespondingIndex))
            {
                return 0;
            }
            return nCorrespondingIndex;
        }

		/// <summary>
		/// Return the scale for the given index number.
		/// </summary>
		/// <param name="pIndex"></param>
		/// <returns></returns>
        public string GetScale(int pIndex)
        {
            string sReadableScale = string.Empty;
            // For example, GetScale(8) returns the 1/4 inch scale, while GetScale(19),
            // GetScale(33) or any negative index returns an empty string instead of throwing.
            if (!m_oIndexToScale.TryGetValue(pIndex, out sReadableScale))
            {
                return string.Empty;
            }

            return sReadableScale;
        }
    }
}
