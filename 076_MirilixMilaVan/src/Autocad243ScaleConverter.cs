/*
 * Converts between page scale names and numeric indices using three tables filled in the
 * constructor: an ordered display list, a name-to-index map and its inverse. List order is not
 * index order. "1-1/2"=1'-0" is fourteenth in the list but maps to index 34, and no entry uses
 * index 19, so a list position cannot stand in for an index. Unknown names map to 0, the custom
 * entry, and unknown indices map to an empty string. The entries are identical to those in
 * Autocad24ScaleConverter.
 */
using System.Collections.Generic;


using SelviDex;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Logger;

namespace Mirilix.MilaVan
{
    internal class Autocad243ScaleConverter : IScaleConverter
    {
        /// <summary>
        /// The display order offered through AvailablePageScales. Its first entry is the translated
        /// custom label.
        /// </summary>
        private List<string> m_oPageScales;
        /// <summary>
        /// Keys must be distinct, because Add throws on a duplicate during construction. This
        /// includes the translated custom label, which must differ from every literal scale string.
        /// </summary>
        private Dictionary<string, int> m_oScaleToIndex;
        /// <summary>
        /// The exact inverse of m_oScaleToIndex. Any entry added or changed in one map needs the
        /// same change in the other map and in m_oPageScales.
        /// </summary>
        private Dictionary<int, string> m_oIndexToScale;

        public Autocad243ScaleConverter()
        {
            m_oPageScales = new List<string>();
            // The custom label is read from the translations once, when the converter is
            // constructed.
            m_oPageScales.Add(CoreLoc.Translated.STR_CUSTOM);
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

            m_oScaleToIndex = new Dictionary<string, int>();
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
            // This scale takes index 34, while the three entries after it keep 13, 14 and 15.
            m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 34);
            m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
            m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
            m_oScaleToIndex.Add("1'= 1'-0\"", 15);
            m_oScaleToIndex.Add("1:1", 16);
            m_oScaleToIndex.Add("1:2", 17);
            m_oScaleToIndex.Add("1:4", 18);
            // 1:8 takes index 20 and nothing takes 19, so GetScaleIndex never returns 19 and
            // GetScale(19) returns an empty string.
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

        #region IScaleConverter Members

        /// <summary>
        /// Returns the internal list itself, so a caller that modifies it changes what every later
        /// caller sees.
        /// </summary>
        public List<string> AvailablePageScales
        {
            get { return m_oPageScales; }
        }

        /// <summary>
        /// Matching is exact, including case and spacing. "1/8" = 1'-0" gives 6, but "1/8"= 1'-0"
        /// without the space falls back to 0. A null name makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public int GetScaleIndex(string pScale)
        {
            int val = 0;
            if (!m_oScaleToIndex.TryGetValue(pScale, out val))
            {
                return 0; // Custom
            }
            return val;
        }

        /// <summary>
        /// A known index returns its stored name, so 34 gives "1-1/2"=1'-0". Any other index, such
        /// as 19 or 33, returns an empty string.
        /// </summary>
        public string GetScale(int pIndex)
        {
            string val = string.Empty;
            if (!m_oIndexToScale.TryGetValue(pIndex, out val))
            {
                return string.Empty; 
            }
            return val;
        }

        #endregion
    }
}
