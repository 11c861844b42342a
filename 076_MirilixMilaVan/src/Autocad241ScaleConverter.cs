/*
 * Converts between AutoCAD page scale labels and numeric scale indices for AcadPlugin241, which
 * creates one instance and exposes its list and lookups. A display list and two mirrored
 * dictionaries are built once in the constructor and only read afterwards. Unknown labels map to
 * 0, the custom entry, and unknown indices map to an empty string.
 */
using static Mirilix.Plugin.Localization.CoreLoc;
using SelviDex;
using System.Collections.Generic;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Converts between scale key and strings for AutoCAD
    /// 
    /// Version 24.1
    /// </summary>
    internal class Autocad241ScaleConverter : IScaleConverter
    {
        /// <summary>
        /// Display order: the localized custom label first, then the imperial scales, then the
        /// metric ratios, 33 labels in all.
        /// </summary>
        private List<string> m_oPageScales;

        /// <summary>
        /// Kept by hand as the exact inverse of m_oIndexToScale, so any change must be made in both
        /// dictionaries and in the list.
        /// </summary>
        private Dictionary<string, int> m_oScaleToIndex;
        private Dictionary<int, string> m_oIndexToScale;

        public Autocad241ScaleConverter()
        {
            // List position and scale index differ after "1\"", because "1-1/2" at position 13 is
            // given index 34.
            m_oPageScales = new List<string>{
				Translated.STR_CUSTOM,
				
                "\"1/128\"= 1'-0\"",
				"\"1/64\"= 1'-0\"",
				"\"1/32\"= 1'-0\"",
				"\"1/16\"= 1'-0\"",
				"\"3/32\"= 1'-0\"",
				"\"1/8\" = 1'-0\"",
				"\"3/16\"= 1'-0\"",
				"\"1/4\" = 1'-0\"",
				"\"3/8\" = 1'-0\"",
				"\"1/2\" = 1'-0\"",
				"\"3/4\" = 1'-0\"",
				"\"1\"= 1'-0\"",
				"\"1-1/2\"=1'-0\"",
				"\"3\"= 1'-0\"",
				"\"6\"= 1'-0\"",
				"1'= 1'-0\"",

                "1:1",
                "1:2",
                "1:4",
                "1:8",
				"1:10",
                "1:16",
                "1:20",
                "1:30",
                "1:40",
				"1:50",
				"1:100",

				"2:1",
				"4:1",
				"8:1",
				"10:1",
				"100:1"
            };

            // Keys are matched exactly, including the placement of spaces around "=", so labels
            // from elsewhere must use this same spelling.
            m_oScaleToIndex = new Dictionary<string, int>{
                { Translated.STR_CUSTOM, 0 },
                { "\"1/128\"= 1'-0\"", 1 },
				{ "\"1/64\"= 1'-0\"", 2 },
				{ "\"1/32\"= 1'-0\"", 3 },
				{ "\"1/16\"= 1'-0\"", 4 },
				{ "\"3/32\"= 1'-0\"", 5 },
				{ "\"1/8\" = 1'-0\"", 6 },
				{ "\"3/16\"= 1'-0\"", 7 },
				{ "\"1/4\" = 1'-0\"", 8 },
				{ "\"3/8\" = 1'-0\"", 9 },
				{ "\"1/2\" = 1'-0\"", 10 },	
				{ "\"3/4\" = 1'-0\"", 11 },
				{ "\"1\"= 1'-0\"", 12 },
				{ "\"1-1/2\"=1'-0\"", 34 },
				{ "\"3\"= 1'-0\"", 13 },
				{ "\"6\"= 1'-0\"", 14 },
				{ "1'= 1'-0\"", 15 },
                { "1:1", 16 },
                { "1:2", 17 },
                { "1:4", 18 },
                { "1:8", 20 },
				{ "1:10", 21 },
				{ "1:16", 22 },
				{ "1:20", 23 },
                { "1:30", 24 },
                { "1:40", 25 },
                { "1:50", 26 },
                { "1:100", 27 },
                { "2:1", 28 },
				{ "4:1", 29 },
				{ "8:1", 30 },
				{ "10:1", 31 },
				{ "100:1", 32 },
            };

            // Indices 19 and 33 have no entry, so looking them up yields an empty string.
            m_oIndexToScale = new Dictionary<int, string>{
                { 0, Translated.STR_CUSTOM },
                { 1, "\"1/128\"= 1'-0\"" },
				{ 2, "\"1/64\"= 1'-0\"" },
				{ 3, "\"1/32\"= 1'-0\"" },
				{ 4, "\"1/16\"= 1'-0\"" },
				{ 5, "\"3/32\"= 1'-0\"" },
				{ 6, "\"1/8\" = 1'-0\"" },
				{ 7, "\"3/16\"= 1'-0\"" },
				{ 8, "\"1/4\" = 1'-0\"" },
				{ 9, "\"3/8\" = 1'-0\"" },
				{ 10, "\"1/2\" = 1'-0\"" },	
				{ 11, "\"3/4\" = 1'-0\"" },
				{ 12, "\"1\"= 1'-0\"" },
				{ 34, "\"1-1/2\"=1'-0\"" },
				{ 13, "\"3\"= 1'-0\"" },
				{ 14, "\"6\"= 1'-0\"" },
				{ 15, "1'= 1'-0\"" },
                { 16, "1:1" },
                { 17, "1:2" },
                { 18, "1:4" },
                { 20, "1:8" },
				{ 21, "1:10" },
				{ 22, "1:16" },
				{ 23, "1:20" },
                { 24, "1:30" },
                { 25, "1:40" },
                { 26, "1:50" },
                { 27, "1:100" },
                { 28, "2:1" },
				{ 29, "4:1" },
				{ 30, "8:1" },
				{ 31, "10:1" },
				{ 32, "100:1" },
            };
        }

        public List<string> AvailablePageScales
        {
            // Hands out the field's own list instance, not a copy.
            get { return m_oPageScales; }
        }

        public int GetScaleIndex(string pScale)
        {
            int index = 0;
            // A null label throws ArgumentNullException from TryGetValue rather than returning 0.
            var found = m_oScaleToIndex.TryGetValue(pScale, out index);

            if (!found)
            {
                // Same result as the custom label, so unknown input reads as custom.
                return 0;
            }

            return index;
        }

        public string GetScale(int pIndex)
        {
            var scale = string.Empty;
            // For example, 20 gives "1:8", while 19 is not found and gives an empty string.
            var found = m_oIndexToScale.TryGetValue(pIndex, out scale);

            if (!found)
            {
                return string.Empty;
            }

            return scale;
        }
    }
}
