/*
 * Scale converter that AcadPlugin24 creates. It maps page scale names to numeric indices and back
 * using a display list and two dictionaries filled in the constructor. List positions differ from
 * indices: "1-1/2"=1'-0" is fourteenth in the list but has index 34, and 19 is unused. An
 * unmatched name yields 0, the custom entry, and an unmatched index yields an empty string. The
 * entries are the same as in Autocad243ScaleConverter.
 */
using System.Collections.Generic;


using SelviDex;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Logger;

namespace Mirilix.MilaVan
{
    internal class Autocad24ScaleConverter : IScaleConverter
    {
        /// <summary>
        /// Ordered names returned by AvailablePageScales, beginning with the translated custom
        /// label.
        /// </summary>
        private List<string> m_oPageScales;
        /// <summary>
        /// Built with Add, so a repeated key throws during construction. The translated custom
        /// label must not equal any literal scale string.
        /// </summary>
        private Dictionary<string, int> m_oScaleToIndex;
        /// <summary>
        /// Mirrors m_oScaleToIndex entry for entry. Both maps and the list need matching edits.
        /// </summary>
        private Dictionary<int, string> m_oIndexToScale;

        public Autocad24ScaleConverter()
        {
            m_oPageScales = new List<string>();
            // The custom label is taken from the translations when this object is built and is not
            // refreshed afterwards.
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
            // Index 34 sits outside the run, while the entries after it keep 13 to 15.
            m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 34);
            m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
            m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
            m_oScaleToIndex.Add("1'= 1'-0\"", 15);
            m_oScaleToIndex.Add("1:1", 16);
            m_oScaleToIndex.Add("1:2", 17);
            m_oScaleToIndex.Add("1:4", 18);
            // Index 20, with 19 skipped, so no name converts to 19.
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
        /// Hands out the internal list, not a copy, so changes made by a caller persist.
        /// </summary>
        public List<string> AvailablePageScales
        {
            get { return m_oPageScales; }
        }
        
        /// <summary>
        /// Lookup needs an exact string, spacing included. "1:8" gives 20, and "1 : 8" gives 0. A
        /// null argument makes TryGetValue throw.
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
        /// For example, 20 returns "1:8", while 19 or any value outside the table returns an empty
        /// string.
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
