/*
 * Maps page scale labels to numeric indices and back for AcadPlugin19, using three tables built
 * once in the constructor: a display list, a label-to-index dictionary and an index-to-label
 * dictionary. The list gives the order offered to callers, and the dictionaries give the stored
 * index, which is not the list position for every entry. The tables match those of
 * Autocad18ScaleConverter entry for entry, and failed lookups fall back to 0 (Custom) or an empty
 * string.
 */
using System.Collections.Generic;

namespace Mirilix.MilaVan
{
  class Autocad19ScaleConverter : SelviDex.IScaleConverter
  {
    #region member fields
    /// <summary>
    /// Returned as is by AvailablePageScales, so changes a caller makes to that list change this
    /// converter's list.
    /// </summary>
    private List<string> m_oPageScales;
    private Dictionary<string, int> m_oScaleToIndex;
    private Dictionary<int, string> m_oIndexToScale;
    #endregion member fields

    /// <summary>
    /// Builds all three tables with 34 labels each; a new scale must be added to each table with a
    /// matching label and index. The first label comes from resources, and if that text equals one
    /// of the literal labels, Dictionary.Add throws on the duplicate key.
    /// </summary>
    public Autocad19ScaleConverter()
    {
      // Ordered by value (in inches) 
      m_oPageScales = new List<string>
    {
      MilaVan.Properties.Resources.StrCustom,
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
      "1:5",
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
      "100:1",
    };

      // Indices follow list position only up to 12. "1-1/2" sits at position 13 in the list but
      // maps to 34, and each later label maps to its position minus one. For example, "3" at
      // position 14 gets 13 and "100:1" at position 33 gets 32. No label uses index 33.
      m_oScaleToIndex = new Dictionary<string, int>();
      m_oScaleToIndex.Add(MilaVan.Properties.Resources.StrCustom, 0);
      m_oScaleToIndex.Add("\"1/128\"= 1'-0\"", 1);
      m_oScaleToIndex.Add("\"1/64\"= 1'-0\"", 2);
      m_oScaleToIndex.Add("\"1/32\"= 1'-0\"", 3);
      m_oScaleToIndex.Add("\"1/16\"= 1'-0\"", 4);
      m_oScaleToIndex.Add("\"3/32\"= 1'-0\"", 5);
      // Labels must match exactly, spaces included: "1/8", "1/4", "3/8", "1/2" and "3/4" have a
      // space before the equals sign, while the others do not.
      m_oScaleToIndex.Add("\"1/8\" = 1'-0\"", 6);
      m_oScaleToIndex.Add("\"3/16\"= 1'-0\"", 7);
      m_oScaleToIndex.Add("\"1/4\" = 1'-0\"", 8);
      m_oScaleToIndex.Add("\"3/8\" = 1'-0\"", 9);
      m_oScaleToIndex.Add("\"1/2\" = 1'-0\"", 10);
      m_oScaleToIndex.Add("\"3/4\" = 1'-0\"", 11);
      m_oScaleToIndex.Add("\"1\"= 1'-0\"", 12);
      m_oScaleToIndex.Add("\"1-1/2\"=1'-0\"", 34);
      m_oScaleToIndex.Add("\"3\"= 1'-0\"", 13);
      m_oScaleToIndex.Add("\"6\"= 1'-0\"", 14);
      m_oScaleToIndex.Add("1'= 1'-0\"", 15);
      m_oScaleToIndex.Add("1:1", 16);
      m_oScaleToIndex.Add("1:2", 17);
      m_oScaleToIndex.Add("1:4", 18);
      m_oScaleToIndex.Add("1:5", 19);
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

      // Holds the same pairs as m_oScaleToIndex reversed, so GetScale(GetScaleIndex(label))
      // returns the label for each of the 34 labels.
      m_oIndexToScale = new Dictionary<int, string>();
      m_oIndexToScale.Add(0, MilaVan.Properties.Resources.StrCustom);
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
      m_oIndexToScale.Add(19, "1:5");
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

    #region ScaleConverter members

    public List<string> AvailablePageScales
    {
      get { return m_oPageScales; }
    }

    /// <summary>
    /// An unknown label returns 0, the same as Custom, so callers cannot tell the two apart; a null
    /// label makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public int GetScaleIndex(string pScale)
    {
      int nRet = 0;
      if (!m_oScaleToIndex.TryGetValue(pScale, out nRet))
        return 0; // Custom

      return nRet;
    }

    /// <summary>
    /// Any index without an entry, such as 33 or a negative number, returns an empty string rather
    /// than throwing.
    /// </summary>
    public string GetScale(int pIndex)
    {
      string strRet = string.Empty;
      if (!m_oIndexToScale.TryGetValue(pIndex, out strRet))
        return string.Empty; // NONE

      return strRet;
    }

    #endregion ScaleConverter members
  }
}
