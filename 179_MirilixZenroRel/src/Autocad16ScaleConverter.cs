/*
 * Translates page scale labels to integer scale codes and back, for the SelviDex.IScaleConverter
 * contract. The constructor fills three tables once: an ordered list of labels, a label-to-code
 * dictionary and its code-to-label inverse. These tables must be kept in step by hand. A label's
 * position in the list is not always its code: "1-1/2\"=1'-0\"" sits at position 13 but has code
 * 33, so each later label's position is one above its code. Lookups of a missing non-null key do
 * not throw; they fall back to code 0 or an empty label.
 */
using System.Collections.Generic;

namespace Mirilix.ZenroRel
{
    class Autocad16ScaleConverter: SelviDex.IScaleConverter
    {
        public Autocad16ScaleConverter()
        {
            // The order of these additions is the order callers see in AvailablePageScales.
            m_oPageScales = new List<string>();

            m_oPageScales.Add("Custom");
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
            
            // Dictionary.Add throws ArgumentException on a repeated key, so a label entered twice
            // here makes the constructor fail. Codes run 0 to 31, plus 33; 32 is not assigned.
            m_oScaleToIndex = new Dictionary<string, int>();

            m_oScaleToIndex.Add("Custom", 0);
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
            // Code 33 breaks the sequence, so "\"3\"= 1'-0\"" keeps code 13 even though it is the
            // 15th label in the list.
            m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 33);
            m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
            m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
            m_oScaleToIndex.Add("1'= 1'-0\"", 15);
            m_oScaleToIndex.Add("1:1", 16);
            m_oScaleToIndex.Add("1:2", 17);
            m_oScaleToIndex.Add("1:4", 18);
            m_oScaleToIndex.Add("1:8", 19);
            m_oScaleToIndex.Add("1:10", 20);
            m_oScaleToIndex.Add("1:16", 21);
            m_oScaleToIndex.Add("1:20", 22);
            m_oScaleToIndex.Add("1:30", 23);
            m_oScaleToIndex.Add("1:40", 24);
            m_oScaleToIndex.Add("1:50", 25);
            m_oScaleToIndex.Add("1:100", 26);
            m_oScaleToIndex.Add("2:1", 27);
            m_oScaleToIndex.Add("4:1", 28);
            m_oScaleToIndex.Add("8:1", 29);
            m_oScaleToIndex.Add("10:1", 30);
            m_oScaleToIndex.Add("100:1", 31);

            // Holds the same pairs as m_oScaleToIndex with key and value swapped; a label or code
            // changed in one table must be changed in the other, or round trips break.
            m_oIndexToScale = new Dictionary<int, string>();

            m_oIndexToScale.Add(0, "Custom");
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
            m_oIndexToScale.Add(33, "\"1-1/2\"=1'-0\"");
            m_oIndexToScale.Add(13, "\"3\"= 1'-0\"");
            m_oIndexToScale.Add(14, "\"6\"= 1'-0\"");
            m_oIndexToScale.Add(15, "1'= 1'-0\"");
            m_oIndexToScale.Add(16, "1:1");
            m_oIndexToScale.Add(17, "1:2");
            m_oIndexToScale.Add(18, "1:4");
            m_oIndexToScale.Add(19, "1:8");
            m_oIndexToScale.Add(20, "1:10");
            m_oIndexToScale.Add(21, "1:16");
            m_oIndexToScale.Add(22, "1:20");
            m_oIndexToScale.Add(23, "1:30");
            m_oIndexToScale.Add(24, "1:40");
            m_oIndexToScale.Add(25, "1:50");
            m_oIndexToScale.Add(26, "1:100");
            m_oIndexToScale.Add(27, "2:1");
            m_oIndexToScale.Add(28, "4:1");
            m_oIndexToScale.Add(29, "8:1");
            m_oIndexToScale.Add(30, "10:1");
            m_oIndexToScale.Add(31, "100:1");
        }

        /// <summary>
        /// Returns the stored list instance, not a copy, so a caller that adds or removes items
        /// changes what later reads return.
        /// </summary>
        public List<string> AvailablePageScales
        {
            get 
            {
                return this.m_oPageScales;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, spacing included: "\"1/8\"= 1'-0\"" without the
        /// space before "=" is not found and yields 0, the same code as "Custom". A null label
        /// makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public int GetScaleIndex(string pScale)
        {
            int oValue = 0;
            bool bSuccessResult = this.m_oScaleToIndex.TryGetValue(pScale, out oValue);

            if (bSuccessResult == false)
                return 0;

            return oValue;
        }


        /// <summary>
        /// An unassigned code such as 32 or -1 yields string.Empty, while code 0 yields "Custom".
        /// </summary>
        public string GetScale(int pIndex)
        {
            string oValue = string.Empty;
            bool bSuccessResult = this.m_oIndexToScale.TryGetValue(pIndex, out oValue);

            if (bSuccessResult == false)
                return string.Empty;

            return oValue;
        }

        /// <summary>
        /// Display order of the labels, exposed through AvailablePageScales.
        /// </summary>
        private List<string> m_oPageScales;
        private Dictionary<string, int> m_oScaleToIndex;
        private Dictionary<int, string> m_oIndexToScale;
    }
}
