/*
 * Builds, and later reads back, an XML description of header and footer settings. An instance made
 * with no arguments does the writing: GetDocSettingsXML emits Font, Color, Margin, PageRange, Page
 * and Date elements, then Header and Footer, each holding Left, Center and Right sections whose
 * templates are split into literal text and page-number or date elements. An instance made from an
 * XML string does the reading: the Get methods query that document and turn stored values back
 * into dialog terms. GetHeaderFooterTemplates rebuilds the << >> template strings from the
 * Template attribute when one is present, or otherwise from the child elements. The static
 * FileDataKeys list is shared by all instances and names template tokens that are left out of the
 * written elements.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DradeZa
{
  /// <summary>
  /// Utility class to populate an xml doc based on settings from the Header/Footer dialog.   The resulting xml string can be passed
  /// to Pdf2To3.dll to have all settings applied to all pages.
  /// </summary>
  public class HeaderFooterXml
  {
    #region Constructors

    /// <summary>
    /// Writer setup: fills the letter-to-element table used by the date writer and loads no
    /// document, so the reading methods need the other constructor.
    /// </summary>
    public HeaderFooterXml()
    {
      mShortFormat = new Dictionary<char, string>();
      mHeaderFooterDoc = null;
      InitShortFormat();
    }

    /// <summary>
    /// Reader setup: loads the given XML for the Get methods, and with a null or empty string
    /// nothing is loaded and the document has no root element. mShortFormat stays unset here, and
    /// none of the reading paths use it.
    /// </summary>
    public HeaderFooterXml(string pHeaderFooterXml)
    {
      mHeaderFooterDoc = new System.Xml.XmlDocument();
      if (!string.IsNullOrEmpty(pHeaderFooterXml))
        mHeaderFooterDoc.LoadXml(pHeaderFooterXml);
    }

    /// <summary>
    /// In effect this can be set only once: a value is taken only while the stored list is empty,
    /// so the first non-empty list assigned stays for all instances. AddEntry drops any template
    /// token whose name, without &lt;&lt; &gt;&gt;, is in this list.
    /// </summary>
    public static List<string> FileDataKeys
    {
      set
      {
        if (mFileDataKeys.Count == 0)
          mFileDataKeys = value;
      }
    }

    /// <summary>
    /// Maps each date-format letter to the element name that AddElement writes for it, e.g. 'M' to
    /// Month; lowercase h and uppercase H get separate elements.
    /// </summary>
    private void InitShortFormat()
    {
      mShortFormat.Add('M', "Month");
      mShortFormat.Add('d', "Day");
      mShortFormat.Add('y', "Year");
      mShortFormat.Add('h', "Hour");
      mShortFormat.Add('H', "HOUR");
      mShortFormat.Add('m', "Minute");
      mShortFormat.Add('t', "AMPM");
    }


    #endregion

    #region Properties

    #endregion

    #region Public methods

    /// <summary>
    /// Pass in various objects to populate the Header/Footer Settings xml doc
    /// </summary>
    /// <param name="pFontItem"></param>
    /// <param name="pFontSize"></param>
    /// <param name="pMargins"></param>
    /// <param name="pFontColor"></param>
    /// <param name="pUnderline"></param>
    /// <param name="pHeaderFooterDocItem"></param>
    /// <param name="pPageHeadFoot"></param>
    /// <param name="pHeaderFooterDefaults"></param>
    /// <param name="pPages">Zero-based page numbers</param>
    /// <param name="pTotalPagesInDoc">If user selects odd, even, or selected page options, the dialog needs the total page
    /// count of the doc</param>
    /// <returns></returns>
    public string GetDocSettingsXML(PDF.Fonts.Cache.FontItem.AFontItem pFontItem, float pFontSize, Margins pMargins, System.Drawing.Color pFontColor, bool pUnderline, Framework.Dialogs.PagesManagement.PageRangeDocItem pHeaderFooterDocItem, List<PageHeaderFooter> pPageHeadFoot, HeaderFooterDefaults pHeaderFooterDefaults, List<int> pPages, int pTotalPagesInDoc)
    {
      // Builds the document in a memory stream with a UTF-8 text writer and returns it as a
      // string. The child order is fixed: Font, Color, Margin, PageRange, the default Page and
      // Date formats, then Header and Footer.
      System.IO.Stream s = new MemoryStream();
      System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(s, System.Text.Encoding.UTF8);
      writer.WriteStartDocument();
      writer.WriteStartElement("HeaderFooterSettings"); //root
      writer.WriteAttributeString("version", "8.0");

      AddFont(writer, pFontItem, pFontSize, pUnderline);
      AddColor(writer, pFontColor);
      AddMargins(writer, pMargins);
      AddPageRange(writer, pHeaderFooterDocItem, pPages, pTotalPagesInDoc);
      // These are the dialog's default page-number and date formats, written once at the top
      // level; each section token writes its own Page or Date element.
      AddPageFormat(writer, pHeaderFooterDefaults.PageNumFormat);
      AddDateFormat(writer, pHeaderFooterDefaults.DateFormat);
      // pPageHeadFoot is indexed 0-2 for the header and 3-5 for the footer, so it needs at least
      // six entries; a null entry yields an empty section.
      AddHeaders(writer, pPageHeadFoot);
      AddFooters(writer, pPageHeadFoot);

      writer.WriteEndElement();
      writer.WriteEndDocument();
      // Flush pushes the writer's buffered output into the memory stream before the stream is
      // rewound and read back as text.
      writer.Flush();
      s.Position = 0;
      var sr = new System.IO.StreamReader(s); 
      var result = sr.ReadToEnd();
      sr.Close();
      s.Close();
      writer.Close();
      return result;
    }

    /// <summary>
    /// Read xml doc into memory
    /// </summary>
    /// <param name="pFontName"></param>
    /// <param name="pFontSize"></param>
    /// <param name="pUnderline"></param>
    public void GetFontInfo(out string pFontName, out float pFontSize, out bool pUnderline)
    {
      // Takes the first Font element in the document. A size attribute that is present but empty
      // falls back to 8. Underline is true only when the attribute is exactly "true", and AddFont
      // writes that attribute only when underline is set.
      var root = mHeaderFooterDoc.DocumentElement;
      var fontNode = root.SelectSingleNode("//Font");
      pFontName = fontNode.Attributes["name"].Value;

      pFontSize = 8;
      string fontSizeStr = fontNode.Attributes["size"].Value;
      if (!string.IsNullOrEmpty(fontSizeStr))
        pFontSize = (float)Convert.ToDouble(fontSizeStr);

      string underline = "false";
      var att = fontNode.Attributes["underline"];
      if (att != null)
        underline = att.Value;

      pUnderline = underline == "true";
    }

    /// <summary>
    /// Read xml doc into memory.
    /// </summary>
    /// <returns></returns>
    public System.Drawing.Color GetFontColor()
    {
      // AddColor stores each channel as a fraction of 255 rounded to one decimal, so the round
      // trip loses precision: a red of 128 is written as 0.5 and read back as (int)127.5 = 127,
      // while 255 survives as 1.0.
      var root = mHeaderFooterDoc.DocumentElement;
      var fontNode = root.SelectSingleNode("//Color");
      int red = (int)(255 * Convert.ToDouble(fontNode.Attributes["r"].Value)); ;
      int green = (int)(255 * Convert.ToDouble(fontNode.Attributes["g"].Value));
      int blue = (int)(255 * Convert.ToDouble(fontNode.Attributes["b"].Value));
      return System.Drawing.Color.FromArgb(red, green, blue);
    }

    public void GetMargins(out double pLeft, out double pTop, out double pRight, out double pBottom)
    {
      var root = mHeaderFooterDoc.DocumentElement;
      var margins = root.SelectSingleNode("//Margin");
      // AddMargins writes these with one decimal place, so finer margins come back rounded.
      pLeft = Convert.ToDouble(margins.Attributes["left"].Value);
      pTop = Convert.ToDouble(margins.Attributes["top"].Value);
      pRight = Convert.ToDouble(margins.Attributes["right"].Value);
      pBottom = Convert.ToDouble(margins.Attributes["bottom"].Value);
    }

    public void GetPageRangeInfo(out bool pEven, out bool pOdd, out int pPageRangeFilterSize, out int pPageRangeType, out string pSelectedPagesText)
    {
      var root = mHeaderFooterDoc.DocumentElement;
      var pgRange = root.SelectSingleNode("//PageRange");
      
      // AddPageRange writes "0" only for the excluded parity, so each flag is true unless the
      // range was filtered to the other parity.
      pEven = pgRange.Attributes["even"].Value == "1" ? true : false;
      pOdd = pgRange.Attributes["odd"].Value == "1" ? true : false;

      // When absent, size defaults to 0 and type defaults to 1.
      pPageRangeFilterSize = 0;
      var att = pgRange.Attributes["size"];
      if (att != null)
        pPageRangeFilterSize = Convert.ToInt32(att.Value);

      pPageRangeType = 1;
      att = pgRange.Attributes["type"];
      if (att != null)
        pPageRangeType = Convert.ToInt32(att.Value);

      // A selectedPages attribute wins when present. Without it, AppendPageRange rebuilds the text
      // from start and end and may also change the type.
      pSelectedPagesText = string.Empty;
      att = pgRange.Attributes["selectedPages"];
      if (att != null)
        pSelectedPagesText = att.Value;
      else
        AppendPageRange(pgRange, ref pPageRangeType, ref pSelectedPagesText);
    }

    /// <summary>
    /// In the order of 
    /// Header - Left, Center, Right
    /// Footer - Left, Center, Right
    /// </summary>
    /// <returns></returns>
    public List<string> GetHeaderFooterTemplates()
    {
      // Queried in this order so the list lines up with the pPageHeadFoot indexes used by
      // AddHeaders and AddFooters.
      string[] xpath = new string[] { "//Header/Left", "//Header/Center", "//Header/Right",
                                                "//Footer/Left", "//Footer/Center", "//Footer/Right" };

      List<string> templates = new List<string>();
      System.Xml.XmlNode node;
      System.Xml.XmlAttribute att;
      foreach(string xp in xpath)
      {
        node = mHeaderFooterDoc.DocumentElement.SelectSingleNode(xp);
        att = node.Attributes["Template"];
        if (att != null)    //old version of doc doesn't support
        {
          string templateStr = att.Value;
          // Reverses AddSection's swap of << >> for (( )).
          templateStr = templateStr.Replace("((", "<<");
          templateStr = templateStr.Replace("))", ">>");
          templates.Add(templateStr);
        }
        else
        {
          // Sections without a Template attribute are rebuilt from their children. Plain-text
          // templates, which AddSection writes as bare element text, come back unchanged, and
          // empty sections yield an empty string. Only the accumulated full string is kept;
          // templateStr only holds a pending page offset.
          string templateStr = string.Empty;
          string xmlStr = string.Empty;
          AppendTemplates(node.ChildNodes, ref templateStr, ref xmlStr);
          templates.Add(xmlStr);
        }
      }
      return templates;
    }

    #endregion

    #region Private methods

    private void AddPageFormat(System.Xml.XmlTextWriter pWriter, string pPageNumFormat)
    {
      // Writes a Page element for a page-number token. For "<<Page 1 of n>>" it writes offset 0,
      // the text "Page", a PageIndex element, the text "of" and a PageTotalNum element; "<<1/n>>"
      // gives PageIndex, "/" and PageTotalNum. The literal words are written without spaces, and
      // AppendTemplates puts the spaces back on reading.
      pWriter.WriteStartElement("Page");
      WritePageOffsetAttribute(pWriter, pPageNumFormat);
      if (pPageNumFormat.Contains("Page"))
        pWriter.WriteString("Page");

      pWriter.WriteStartElement("PageIndex", "0");
      pWriter.WriteAttributeString("format", "1");
      pWriter.WriteEndElement();

      if (pPageNumFormat.Contains("1 of n"))
        pWriter.WriteString("of");

      if (pPageNumFormat.Contains("1/n"))
        pWriter.WriteString("/");

      if (pPageNumFormat.Contains("1 of n") || pPageNumFormat.Contains("1/n"))
      {
        pWriter.WriteStartElement("PageTotalNum");
        pWriter.WriteAttributeString("format", "n");
        pWriter.WriteEndElement();
      }

      pWriter.WriteEndElement();
    }

    private void WritePageOffsetAttribute(System.Xml.XmlTextWriter pWriter, string pPageNumFormat)
    {
      // The starting page number follows '#' and runs to the next '>', and it is stored
      // zero-based. For "<<1#5>>" the text between is "5", so the offset written is 4, which
      // AppendTemplate turns back into "#5". With no '#', index is 0 and the offset stays "0".
      string offset = "0";
      int index = pPageNumFormat.IndexOf('#') + 1;
      if (pPageNumFormat.Contains("1#") || pPageNumFormat.Contains("1 of n") || pPageNumFormat.Contains("1/n") || pPageNumFormat.Contains("Page"))
      {
        if (index > 0)
        {
          int closeBracket = pPageNumFormat.IndexOf('>', index);
          if (closeBracket > -1)
          {
            offset = pPageNumFormat.Substring(index, closeBracket - index);
            offset = (Convert.ToInt32(offset) - 1).ToString();
          }
        }
      }
      pWriter.WriteAttributeString("offset", offset);
    }

    private void AddHeaders(System.Xml.XmlTextWriter pWriter, List<PageHeaderFooter> pPageHeadFoot)
    {
      pWriter.WriteStartElement("Header");
      AddSection(pWriter, pPageHeadFoot[0], "Left");
      AddSection(pWriter, pPageHeadFoot[1], "Center");
      AddSection(pWriter, pPageHeadFoot[2], "Right");
      pWriter.WriteEndElement();
    }

    private void AddFooters(System.Xml.XmlTextWriter pWriter, List<PageHeaderFooter> pPageHeadFoot)
    {
      pWriter.WriteStartElement("Footer");
      AddSection(pWriter, pPageHeadFoot[3], "Left");
      AddSection(pWriter, pPageHeadFoot[4], "Center");
      AddSection(pWriter, pPageHeadFoot[5], "Right");
      pWriter.WriteEndElement();
    }

    private void AddSection(System.Xml.XmlTextWriter pWriter, PageHeaderFooter pPageHeader, string pSection)
    {
      // A null entry still produces an empty element, so each of the three section paths resolves
      // when the document is read back.
      if (pPageHeader == null)
      {
        pWriter.WriteElementString(pSection, string.Empty);
        return;
      }

      // The Template attribute keeps the whole template with << >> written as (( ));
      // GetHeaderFooterTemplates swaps them back.
      string templateStr = pPageHeader.Template.Replace("<<", "((");
      templateStr = templateStr.Replace(">>", "))");
      // A template with no << token is written as plain element text with no Template attribute.
      if (!pPageHeader.Template.Contains("<<"))
      {
        pWriter.WriteElementString(pSection, pPageHeader.Template);
        return;
      }
      
      List<string> splitSource = new List<string>();
      if (pPageHeader.Template.Contains("<<"))
      {
        // Splits the template into literal runs and whole <<...>> tokens. Existing '|' characters
        // are parked as '\x0001', a '|' is inserted before each << and after each >>, and empty
        // pieces are dropped. "Page <<1>> of n" becomes "Page ", "<<1>>" and " of n", and the
        // parked characters are restored before each piece is written.
        string source = pPageHeader.Template.Replace('|', '\x0001');
        source = source.Replace("<<", "|<<");
        source = source.Replace(">>", ">>|");
        string[] items = source.Split(new char[] { '|', }, System.StringSplitOptions.RemoveEmptyEntries);
        splitSource = new List<string>(items);
      }
      
      pWriter.WriteStartElement(pSection);
      pWriter.WriteAttributeString("Template", templateStr);

      foreach (var entry in splitSource)
      {
        AddEntry(pWriter, entry.Replace('\x0001', '|'), pSection);
      }

      pWriter.WriteEndElement();
    }

    private void AddEntry(System.Xml.XmlTextWriter pWriter, string pEntry, string pSection)
    {
      // Bates-number tokens and FileDataKeys names write nothing here and survive only in the
      // Template attribute. The name check strips << >> and applies to literal text as well.
      string entryName = pEntry.Replace("<<", "");
      entryName = entryName.Replace(">>", "");
      if (entryName.Contains("Bates Number") || mFileDataKeys.Contains(entryName))
        return;

      // Literal text is written as-is. Among tokens, any containing "1" is a page number, any
      // other containing "M" is a date, and all remaining tokens write nothing.
      if (!pEntry.Contains("<<"))
      {
        pWriter.WriteString(pEntry);
        return;
      }

      if (pEntry.Contains("1"))
      {
        AddPageFormat(pWriter, pEntry);
        return;
      }

      if (pEntry.Contains("M"))
        AddDateFormat(pWriter, pEntry);
    }

    private void AddFont(System.Xml.XmlTextWriter pWriter, PDF.Fonts.Cache.FontItem.AFontItem pFontItem, float pFontSize, bool pUnderline)
    {
      pWriter.WriteStartElement("Font");
      string fontType = string.Empty;
      // Type is "TrueType" only when the runtime type name of the font object contains "truetype"
      // in any letter case; otherwise it is empty.
      if (pFontItem.Font.GetType().ToString().ToLower().Contains("truetype"))
        fontType = "TrueType";

      pWriter.WriteAttributeString("type", fontType);
      pWriter.WriteAttributeString("size", pFontSize.ToString("0.0"));
      // Style is appended after a comma: family F becomes "F,Bold", "F,Italic" or "F,BoldItalic",
      // and a plain font stays "F".
      string fontName = pFontItem.FamilyName;
      if (pFontItem.Bold || pFontItem.Italic)
        fontName += ",";
      if (pFontItem.Bold)
        fontName += "Bold";
      if (pFontItem.Italic)
        fontName += "Italic";

      pWriter.WriteAttributeString("name", fontName);
      // Underline is written only when true; GetFontInfo reads a missing attribute as false.
      if (pUnderline)
        pWriter.WriteAttributeString("underline", "true");

      pWriter.WriteEndElement();
    }

    private void AddColor(System.Xml.XmlTextWriter pWriter, System.Drawing.Color pColor)
    {
      pWriter.WriteStartElement("Color");
      // Each channel becomes a 0-1 fraction with one decimal, formatted in the current culture;
      // GetFontColor multiplies it back by 255.
      const float scale = 255f;
      var r = (float)pColor.R / scale;
      var b = (float)pColor.B / scale;
      var g = (float)pColor.G / scale;

      string red = r.ToString("0.0");
      pWriter.WriteAttributeString("r", red);
      string blue = b.ToString("0.0");
      pWriter.WriteAttributeString("b", blue);
      string green = g.ToString("0.0");
      pWriter.WriteAttributeString("g", green);
      pWriter.WriteEndElement();
    }

    private void AddMargins(System.Xml.XmlTextWriter pWriter, Margins pMargin)
    {
      pWriter.WriteStartElement("Margin");
      pWriter.WriteAttributeString("top", pMargin.Top.ToString("0.0"));
      pWriter.WriteAttributeString("left", pMargin.Left.ToString("0.0"));
      pWriter.WriteAttributeString("right", pMargin.Right.ToString("0.0"));
      pWriter.WriteAttributeString("bottom", pMargin.Bottom.ToString("0.0"));
      pWriter.WriteEndElement();
    }

    private void AddPageRange(System.Xml.XmlTextWriter pWriter, Framework.Dialogs.PagesManagement.PageRangeDocItem pHeaderFooterDocItem, List<int> pPages, int pTotalPagesInDoc)
    {
      pWriter.WriteStartElement("PageRange");
      // Start and end stay -1, meaning no contiguous run, for AllPages and whenever GetStartEnd
      // finds no evenly stepped page list.
      string start = "-1";
      string end = "-1";

      if (pHeaderFooterDocItem.PageRangeType != Mirilix.Framework.Dialogs.PagesManagement.PageRangeEnum.AllPages)
        GetStartEnd(pPages, pTotalPagesInDoc, pHeaderFooterDocItem.PageRangeFilter, out start, out end);

      pWriter.WriteAttributeString("start", start);
      pWriter.WriteAttributeString("end", end);

      // The Odd filter turns off even pages and the Even filter turns off odd pages; every other
      // filter leaves both at "1".
      string even = pHeaderFooterDocItem.PageRangeFilter == Mirilix.Framework.Dialogs.PagesManagement.PageRangeDocItem.PageRangeFilterEnum.Odd ? "0" : "1";
      pWriter.WriteAttributeString("even", even);

      string odd = pHeaderFooterDocItem.PageRangeFilter == Mirilix.Framework.Dialogs.PagesManagement.PageRangeDocItem.PageRangeFilterEnum.Even ? "0" : "1";
      pWriter.WriteAttributeString("odd", odd);

      int size = (int)pHeaderFooterDocItem.PageRangeFilterSize;
      pWriter.WriteAttributeString("size", size.ToString());

      int pageRange = (int)pHeaderFooterDocItem.PageRangeType;
      pWriter.WriteAttributeString("type", pageRange.ToString());

      // selectedPages is always written, so GetPageRangeInfo falls back to start and end only for
      // documents that lack it.
      pWriter.WriteAttributeString("selectedPages", pHeaderFooterDocItem.SelectedPagesText);
      pWriter.WriteEndElement();
    }

    private void GetStartEnd(List<int> pPages, int pTotalPagesInDoc, Mirilix.Framework.Dialogs.PagesManagement.PageRangeDocItem.PageRangeFilterEnum pPageRange, out  string pStart, out string pEnd)
    {
      pStart = "-1";
      pEnd = "-1";
      // The step is 1 for the All filter and 2 for any other filter.
      int increment = (int)pPageRange == (int)Mirilix.Framework.Dialogs.PagesManagement.PageRangeDocItem.PageRangeFilterEnum.All ? 1 : 2;
      // Fewer than two pages, or every page of the document, leaves both values at -1.
      if (pPages.Count < 2 || pPages.Count == pTotalPagesInDoc)
        return;

      bool foundIncrement = true;
      // The pages must rise by exactly the step, in order. With a step of 2, [1, 3, 5] gives start
      // 1 and end 5 (zero-based), while [1, 3, 7] breaks the run and both stay -1.
      for (int i = 1; i < pPages.Count; i++)
      {
        if (pPages[i] != (pPages[i-1] + increment))
        {
          foundIncrement = false;
          break;
        }
      }

      if (foundIncrement)
      {
        pStart = pPages[0].ToString();
        pEnd = pPages[pPages.Count - 1].ToString();
      }
    }

    private void AddDateFormat(System.Xml.XmlTextWriter pWriter, string pDateFormat)
    {
      // Walks a date pattern one component at a time. Tracing "MM/dd/yyyy" gives Month with format
      // 2, the text "/", Day with format 2, "/", then Year with format 4: each format is the
      // length of the letter run up to the next delimiter, or to the end for the last run.
      // sourceLookup holds the M, d and y not yet written, and once the source runs out the
      // missing ones are written with format 0, so "MM/dd" ends with a Year element of format 0.
      string toSplit = ("/ ,:");
      string sourceStr = pDateFormat.Replace("<<", "");
      sourceStr = sourceStr.Replace(">>", "");
      pWriter.WriteStartElement("Date");
      string sourceLookup = "Mdy";
      int idx = 0;
      bool lastSlash = false;
      do
      {
        int indexDelimiter = sourceStr.IndexOfAny(toSplit.ToCharArray());

        // '*' marks that no delimiter is left: AddElement then counts the rest of the source as
        // the run, and IndexOf('*') returns -1 to end the current source.
        char nextChar = indexDelimiter > -1 ? sourceStr[indexDelimiter] : '*';
        AddElement(pWriter, sourceStr, nextChar, lastSlash, ref sourceLookup);
        idx = sourceStr.IndexOf(nextChar);
        // The source is used up, so the loop switches to the components still missing from
        // sourceLookup, and lastSlash makes their format 0.
        if (idx == -1)
        {
          sourceStr = sourceLookup;
          lastSlash = true;
        }
        else if (idx == 0)
        {
          // A leading delimiter has just been written as text, so it is dropped.
          sourceStr = sourceStr.Remove(0, 1);
        }
        else if (idx > 0)
        {
          // Skips past the run just written, keeping the delimiter for the next pass.
          sourceStr = sourceStr.Substring(idx);
        }

      } while (sourceLookup.Length > 0 || sourceStr.Length > 0);

      pWriter.WriteEndElement();
    }

    private void AddElement(System.Xml.XmlTextWriter pWriter, string pSource, char pStartChar, bool pLastSlash, ref string pLookup)
    {
      // A source that starts with the delimiter is written as literal text. Otherwise the first
      // letter picks the element name from mShortFormat and is struck from pLookup so it is not
      // added again at the end.
      char firstChar = string.IsNullOrEmpty(pSource) ? '*' : pSource[0];
      string foundChar;
      if (firstChar == pStartChar)
      {
        foundChar = Convert.ToString(firstChar);
        pWriter.WriteString(foundChar);
        return;
      }

      int lookupIdx = pLookup.IndexOf(firstChar);
      if (lookupIdx > -1)
        pLookup = pLookup.Remove(lookupIdx, 1);
      string format = mShortFormat.ContainsKey(firstChar) ? mShortFormat[firstChar] : string.Empty;
      pWriter.WriteStartElement(format);
      AddDateFormatAttribute(pWriter, pSource, pStartChar, pLastSlash);
      pWriter.WriteEndElement();
    }

    private static void AddDateFormatAttribute(System.Xml.XmlTextWriter pWriter, string pSource, char pStartChar, bool pLastSlash)
    {
      // format is the count of characters before pStartChar, or the whole length when pStartChar
      // is absent; components appended after the source ran out get 0.
      int format = 0;
      int endDelim = pSource.IndexOf(pStartChar);
      if (!pLastSlash)
        format = endDelim > -1 ? endDelim : pSource.Length;

      pWriter.WriteAttributeString("format", format.ToString());
    }

    /// <summary>
    /// Appends the short name character repeated as many times as the given format count to the existing templates
    /// </summary>
    private bool AppendTemplateShortNames(char pSearch, string pF, ref string pTemplates)
    {
      // Rebuilds the short form by repeating the letter: 'y' with "4" gives "yyyy", and a format
      // of 0 adds nothing.
      int dateFormat = 0;
      dateFormat = Convert.ToInt32(pF);
      pTemplates += (new string(pSearch, dateFormat));
      return true;
    }

    /// <summary>
    /// Need to read the existing xml doc and parse out the templates including shortcut names so the See UI can display them to the user.  When
    /// writing out the doc the templates get written in 'full format' such as << d f=1 >> which will cause UI issues when having to compare old templates vs new.
    /// This will convert the existing template to the same structure the user is presented in the UI for ease of comparison
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pTemplates"></param>
    /// <returns></returns>
    private bool AppendTemplateShortNames(System.Xml.XmlNode pNode, string pTemplates, ref string pTemplateShortNames)
    {
      // Only Month, Day and Year map back to letters. Other elements return false, so the caller
      // writes their format value after a space instead.
      bool templateAppended = false;
      var shortNameStr = pTemplates;
      if (pNode.Name == "Month")
        templateAppended = AppendTemplateShortNames('M', shortNameStr, ref pTemplateShortNames);
      else if (pNode.Name == "Day")
        templateAppended = AppendTemplateShortNames('d', shortNameStr, ref pTemplateShortNames);
      else if (pNode.Name == "Year")
        templateAppended = AppendTemplateShortNames('y', shortNameStr, ref pTemplateShortNames);
      
      return templateAppended;
    }

    private void AppendTemplate(System.Xml.XmlNode pNode, System.Xml.XmlAttribute pFormat, int pCurrNodeNum, ref string pTemplate)
    {
      // A formatted child opens the token with << only when it is first among its siblings; the
      // caller adds the closing >> once the last child is reached.
      if (pFormat != null)
      {
        if (pCurrNodeNum == 0)
          pTemplate = pTemplate + "<<";
        bool templateAppended = AppendTemplateShortNames(pNode, pFormat.Value, ref pTemplate);
        if (!templateAppended)
          pTemplate = pTemplate + " " + pFormat.Value;

      }
      else if (pNode.Value != null)
      {
        // Text nodes are copied. A "Page" text node starts a page-number token, so it also gets
        // the opening <<.
        string start = pNode.Value == "Page" ? "<<" : string.Empty;
        pTemplate = pTemplate + start + pNode.Value;
      }
    }

    private void AppendTemplate(System.Xml.XmlNode pNode, int pCount, ref int pCurrNodeNum, ref string pSplitTemplate, ref string pAllTemplates)
    {
      System.Xml.XmlAttribute format = null, offset = null;
      if (pNode.Attributes != null)
      {
        format = pNode.Attributes["format"];
        offset = pNode.Attributes["offset"];
      }

      // An offset other than 0 becomes a pending one-based "#N", so offset 4 gives "#5". It is
      // held in pSplitTemplate and added just before the closing >>.
      if (offset != null)
      {
        int offsetFormatted = Convert.ToInt32(offset.Value) + 1;
        if (offsetFormatted != 1)
          pSplitTemplate = "#" + offsetFormatted.ToString();
      }

      AppendTemplate(pNode, format, pCurrNodeNum, ref pAllTemplates);

      // Children of a Page or Date element are walked recursively, with their own count and
      // numbering.
      if (pNode.ChildNodes.Count != 0)
        AppendTemplates(pNode.ChildNodes, ref pSplitTemplate, ref pAllTemplates);

      if (format != null)
      {
        // The token closes only on the last formatted child of a list: the four children of a Page
        // element give "<<Page", " 1", "of" and " n", then ">>".
        if (pCurrNodeNum == (pCount - 1))
        {
          pAllTemplates = pAllTemplates + pSplitTemplate + ">>";
          pSplitTemplate = string.Empty;
        }
      }
      pCurrNodeNum++;
    }

    private void AppendTemplates(System.Xml.XmlNodeList pNodes, ref string pSplitTemplate, ref string pAllTemplates)
    {
      int currentNum = 0;
      foreach (System.Xml.XmlNode node in pNodes)
      {
        AppendTemplate(node, pNodes.Count, ref currentNum, ref pSplitTemplate, ref pAllTemplates);
      }
      //Spaces are there to ensure template parse out properly, ie << d f=1 >>.  Before we were not forcing the spaces.  This would cause the UI issues 
      // when the dialog is reopened back up. Comparing templates from xml doc to what is in UI.
      pAllTemplates = pAllTemplates.Replace("<< ", "<<");
      // Together with the line above, these undo the spacing AppendTemplate adds, over the whole
      // accumulated string after each level: "<< 1/ n>>" becomes "<<1/n>>" and "<<Page 1of n>>"
      // becomes "<<Page 1 of n>>".
      pAllTemplates = pAllTemplates.Replace("/ ", "/");
      pAllTemplates = pAllTemplates.Replace("1of", "1 of");
    }

    private void AppendPageRange(System.Xml.XmlNode pPageRange, ref int pPageRangeType, ref string pPages)
    {
      // A contiguous zero-based start-end pair becomes 1-based range text with type 8, so start 2
      // and end 6 give "3-7". A -1 in either value leaves both outputs unchanged.
      string start = pPageRange.Attributes["start"].Value;
      string end = pPageRange.Attributes["end"].Value;

      if (start != "-1" && end != "-1")
      {
        //Our UI is 1 based, all other code 0 based, need to increment by 1 now that we converted back to UI terms
        int startInt = Convert.ToInt32(start) + 1;
        int endInt = Convert.ToInt32(end) + 1;

        pPages = startInt.ToString() + "-" + endInt.ToString();
        pPageRangeType = 8;
      }
    }
    #endregion

    #region Fields
    /// <summary>
    /// Table from date letter to element name; only the parameterless constructor sets it.
    /// </summary>
    private Dictionary<char, string> mShortFormat;
    /// <summary>
    /// Loaded settings read by the Get methods; only the string constructor sets it.
    /// </summary>
    private System.Xml.XmlDocument mHeaderFooterDoc;
    /// <summary>
    /// Static, so FileDataKeys applies to every instance.
    /// </summary>
    private static List<string> mFileDataKeys = new List<string>();
    #endregion
  }
}
