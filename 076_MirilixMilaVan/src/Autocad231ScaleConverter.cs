/*
 * Translates between page scale labels and numeric indexes in both directions. The constructor
 * fills a display list of 33 labels and two dictionaries holding the same label/index pairs, one
 * per direction. GetScaleIndex falls back to 0, the index of the localized custom label, and
 * GetScale falls back to an empty string.
 */
using Mirilix.Plugin.Localization;
using System.Collections.Generic;

namespace Mirilix.MilaVan
{
    internal class Autocad231ScaleConverter : SelviDex.IScaleConverter
    {
        /// <summary>
        /// A label's position in this list is not its index: "1-1/2" sits at position 13 but maps
        /// to 34, and "3" at position 14 maps to 13.
        /// </summary>
        private List<string> m_oPageScales;
        private Dictionary<string, int> m_oScaleToIndex;
        private Dictionary<int, string> m_oIndexToScale;

        public Autocad231ScaleConverter()
        {
            // Entry 0 is the translated custom text, so its exact string depends on the current
            // localization.
            m_oPageScales = new List<string>() {
                    CoreLoc.Translated.STR_CUSTOM,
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
                    "100:1" };

            // Add throws ArgumentException on a duplicate key, so the constructor fails if the
            // translated custom text equals one of the literal labels.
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
            // 1-1/2 takes index 34, out of sequence. The next labels take 13 to 18, one below
            // their list position. After the skipped 19, the index equals the position again, for
            // example 1:8 at position 20 maps to 20.
            m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 34);
            m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
            m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
            m_oScaleToIndex.Add("1'= 1'-0\"", 15);
            m_oScaleToIndex.Add("1:1", 16);
            m_oScaleToIndex.Add("1:2", 17);
            m_oScaleToIndex.Add("1:4", 18);
            // Scale 19 not valid for Acad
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

            // Holds the forward map's pairs reversed, so a label added or changed here also has to
            // change in the list and in m_oScaleToIndex.
            m_oIndexToScale = new Dictionary<int, string>();
            m_oIndexToScale.Add(0,CoreLoc.Translated.STR_CUSTOM);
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
            // Scale 19 not valid for Acad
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

        public List<string> AvailablePageScales
        {
            get
            {
                // Returns the field itself, so every call gives the same list instance and a
                // caller's changes affect this converter.
                return m_oPageScales;
            }
        }

        public int GetScaleIndex(string pScale)
        {
            int nIndex = 0;
            // Any label not in the map, such as "1:5", gives 0; a null label makes TryGetValue
            // throw ArgumentNullException.
            if (!m_oScaleToIndex.TryGetValue(pScale, out nIndex))
            {
                return 0;
            }
            return nIndex;
        }

        public string GetScale(int pIndex)
        {
            string sScale = string.Empty;
            // Indexes with no entry, such as 19, 33 or a negative value, return an empty string
            // rather than the custom label.
            if (!m_oIndexToScale.TryGetValue(pIndex, out sScale))
            {
                return string.Empty;
            }
            return sScale;
        }
    }
}
