/*
 * Maps AutoCAD page scale labels to numeric scale indices and back, using three hand-built tables
 * filled once in the constructor and only read afterwards. The list gives the labels in display
 * order, and the two dictionaries are mirror images of each other for lookups in each direction.
 * An unknown label falls back to index 0, the custom entry, and an unknown index falls back to an
 * empty string.
 */
using static Mirilix.Plugin.Localization.CoreLoc;
using SelviDex;
using System.Collections.Generic;

namespace Mirilix.MilaVan
{
    /// <summary>
    /// Converts between scale key and strings for AutoCAD
    /// 
    /// Version 23
    /// </summary>
    internal class Autocad23ScaleConverter : IScaleConverter
    {
        /// <summary>
        /// Labels in display order, with the localized custom label first, then 16 imperial scales,
        /// 11 reduction ratios and 5 enlargement ratios, 33 entries in all.
        /// </summary>
        private List<string> m_oPageScales;

        /// <summary>
        /// Must stay the exact inverse of m_oIndexToScale, so adding or renumbering a scale means
        /// editing both dictionaries and the list.
        /// </summary>
        private Dictionary<string, int> m_oScaleToIndex;
        private Dictionary<int, string> m_oIndexToScale;

        public Autocad23ScaleConverter()
        {
            // A label's position in this list is not its index: "1-1/2" sits at position 13 but
            // maps to 34, and "3" sits at position 14 but maps to 13.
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

            // Keys must match a label character for character, including spacing, so "\"1/8\" =
            // 1'-0\"" with its space before "=" differs from "\"1/8\"= 1'-0\"". Indices 19 and 33
            // are not used.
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

            // Because 19 and 33 are absent, GetScale(19) and GetScale(33) both return an empty
            // string.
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
            // Returns the field's own list rather than a copy, so a caller that changes it changes
            // what every later caller sees.
            get { return m_oPageScales; }
        }

        /// <summary>
        /// Looks the label up with the dictionary's default case-sensitive comparer; a null label
        /// makes TryGetValue throw ArgumentNullException instead of returning 0.
        /// </summary>
        public int GetScaleIndex(string pScale)
        {
            int index = 0;
            var found = m_oScaleToIndex.TryGetValue(pScale, out index);

            if (!found)
            {
                // An unmatched label gives 0, the same value as the custom entry, so a caller
                // cannot tell an unknown label from a custom one.
                return 0;
            }

            return index;
        }

        /// <summary>
        /// Reverse of GetScaleIndex; for example GetScale(34) returns "\"1-1/2\"=1'-0\"" and
        /// GetScale(99) returns an empty string.
        /// </summary>
        public string GetScale(int pIndex)
        {
            var scale = string.Empty;
            var found = m_oIndexToScale.TryGetValue(pIndex, out scale);

            if (!found)
            {
                return string.Empty;
            }

            return scale;
        }
    }
}
