using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type0.CMap;
using Mirilix.Fonts;
using Mirilix.Fonts.TrueType;
using Mirilix.Fonts.TrueType.Table;

namespace DradeZa.Fonts.Builders
{
   /// <summary>
   /// Builds the PDF font (font dictionary, descendant CIDFont, widths, descriptor and embedded font program)
   /// of a TrueType font. The building code is the older engine's TTFont.BuildFont / _GetWidths (033), moved
   /// here from the font. As an AFontBuilder it builds for one font; as an IBuilderFont (reports) it gathers
   /// the characters of a system font for a set of pages and builds one PDF font for them in Finalize.
   /// </summary>
   internal class TTFontBuilder : AFontBuilder, IBuilderFont
   {
      TTFont m_oTTFont;
      SystemFontItem m_oItem;
      Document m_oDoc;
      DocObject m_oDocObject;
      bool m_bEmbed;
      HashSet<char> m_oCharSet;
      bool? m_bCID;
      Dictionary<DocObject, String> m_oDependencies;
      PDFFont m_oPDFFont;

      internal TTFontBuilder(AFont pFont) : base(pFont)
      {
         m_oTTFont = pFont as TTFont;
      }

      internal TTFontBuilder(SystemFontItem pItem, DocObject pDocObject, bool pEmbed) : base(pItem.TTFont)
      {
         m_oItem = pItem;
         m_oTTFont = pItem.TTFont;
         m_oDoc = pDocObject.Document;
         m_oDocObject = pDocObject;
         m_bEmbed = pEmbed;
         m_oCharSet = new HashSet<char>();
         m_oDependencies = new Dictionary<DocObject, String>();
         AddDependency(pDocObject);
      }

      /// <summary>
      /// The PDF font of a system font, for the characters of pCharSet (PDFFont.CreateSystemFont).
      /// </summary>
      internal static PDFFont BuildFont(SystemFontItem pFontItem, Document pDoc, DocObject pDocObject, bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus)
      {
         return _BuildFont(pFontItem.TTFont, pDoc, pDocObject, pEmbed, pCharSet, out pStatus);
      }

      protected override PDFFont BuildFont(AFont pFont, Document pDoc, DocObject pDocObject, bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus)
      {
         return _BuildFont((TTFont)pFont, pDoc, pDocObject, pEmbed, pCharSet, out pStatus);
      }

      /// <summary>
      /// The font left open for any text: no character set, so the font is the WinAnsi TrueType font with
      /// its whole font program (no subset) rather than a CIDFont of the given characters.
      /// </summary>
      protected override PDFFont BuildOpenFont(AFont pFont, Document pDoc, DocObject pDocObject, bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus)
      {
         return _BuildFont((TTFont)pFont, pDoc, pDocObject, pEmbed, null, out pStatus);
      }

      #region IBuilderFont

      public float Ascent { get { return m_oItem.Ascent; } }
      public float Descent { get { return m_oItem.Descent; } }
      public string PostscriptName { get { return m_oItem.PostscriptName; } }
      public AFont Font { get { return m_oItem.Font; } }
      public AFontItem FontItem { get { return m_oItem; } }

      public string AddDependency(DocObject pDependency)
      {
         String lResourceName;
         if (!m_oDependencies.TryGetValue(pDependency, out lResourceName))
         {
            lResourceName = pDependency.GenerateUniqueResourceName("Font", m_oItem.PostscriptName);
            // the font is built in Finalize: until then the name is held back from the object's other resources
            pDependency.ReserveResource("Font", lResourceName);
            if (m_oPDFFont != null)
            {
               m_oPDFFont.UpdateDocObject(pDependency, lResourceName);
               pDependency.SetResourcePtr("Font", lResourceName, m_oPDFFont.PDFXRefPtr);
            }
            m_oDependencies[pDependency] = lResourceName;
         }
         return lResourceName;
      }

      public string GetResourceName(DocObject pDependency)
      {
         String lResourceName = null;
         if (pDependency != null)
            m_oDependencies.TryGetValue(pDependency, out lResourceName);
         return lResourceName;
      }

      public void AddToCharSet(HashSet<char> pChars)
      {
         if (m_bCID == null)
            m_bCID = _NeedsCID(pChars);
         m_oCharSet.UnionWith(pChars);
      }

      /// <summary>
      /// The width of a Unicode character, in text space units of a 1 point font.
      /// </summary>
      public float GetWidth(int pCode)
      {
         return m_oTTFont.GetWidthFromWindows(pCode);
      }

      /// <summary>
      /// A CIDFont (BuildFont's Type0 font with Identity-H or a UTF-16 CMap) is shown with the Unicode values
      /// as two-byte codes; the simple TrueType font with WinAnsi codes (symbolic fonts with their raw codes).
      /// </summary>
      public string EncodeStringForContentStream(string pContent)
      {
         if (_Symbolic)
            return CharCatalog.EncodeSymbolicText(pContent);
         if (m_bCID == true)
            return pContent;
         StringBuilder lSB = new StringBuilder(pContent.Length);
         foreach (char lChar in pContent)
            lSB.Append((char)CharCatalog.GetWinCode(lChar));
         return lSB.ToString();
      }

      /// <summary>
      /// A WinAnsi font can take no character outside WinAnsi; a CIDFont takes any text.
      /// </summary>
      public bool CanReuseForText(string pText)
      {
         if (m_oPDFFont != null)
            return false;
         if (m_bCID != false)
            return true;
         return !_NeedsCID(new HashSet<char>(pText));
      }

      public PDFFont Finalize()
      {
         if (m_oPDFFont == null)
         {
            PDFFont.FontEmbedStatusEnu lStatus;
            m_oPDFFont = _BuildFont(m_oTTFont, m_oDoc, m_oDocObject, m_bEmbed, m_oCharSet, out lStatus);
            foreach (KeyValuePair<DocObject, String> lDependency in m_oDependencies.ToList())
            {
               m_oPDFFont.UpdateDocObject(lDependency.Key, lDependency.Value);
               lDependency.Key.SetResourcePtr("Font", lDependency.Value, m_oPDFFont.PDFXRefPtr);
            }
         }
         return m_oPDFFont;
      }

      bool _Symbolic { get { return m_oTTFont.IsSymbol; } }

      // BuildFont's test: a character without a WinAnsi code makes the font a CIDFont
      bool _NeedsCID(HashSet<char> pChars)
      {
         if (_Symbolic)
            return false;
         foreach (char lChar in pChars)
         {
            if (lChar != '\r' && CharCatalog.GetWinCodeNoFallback(lChar) == 0)
               return true;
         }
         return false;
      }

      #endregion

      static PDFFont _BuildFont(TTFont pFont, Document pDoc, DocObject pDocObject, bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus)
      {
         pStatus = PDFFont.FontEmbedStatusEnu.Success;

         String lFontResourceName = pDocObject.GenerateUniqueResourceName("Font", pFont.PostScriptName);
         bool lSymbolic;
         if (pFont.OS_2Table != null)
            lSymbolic = ((pFont.OS_2Table.UlCodePageRange1 & 0x80000000) == 0x80000000);
         else
            lSymbolic = ((pFont.CurrentPlatformID == 3) && (pFont.CurrentPlatformSpecificID == 0));

         bool lNeedsCID = false;
         bool lCJKBased = false;
         bool? lIsJapan = null;
         bool? lIsChina = null;
         bool? lIsKorea = null;
         CMapFile lCMapKangxi = null;
         CMapFile lCMapGB = null;
         CMapFile lCMapKorean = null;

         if (!lSymbolic && pCharSet != null)
         {
            foreach (Char lChar in pCharSet)
            {
               if (lChar == '\r')
                  continue;

               if (CharCatalog.GetWinCodeNoFallback(lChar) == 0)
               {
                  lNeedsCID = pEmbed;
                  lCJKBased = true;
                  break;
               }
            }

            if (lCJKBased)
            {
               foreach (Char lChar in pCharSet)
               {
                  UnicodeRangeEnu lRange = CharCatalog.LookupUnicodeRange(lChar);
                  switch (lRange)
                  {
                     case UnicodeRangeEnu.BasicLatin:
                     case UnicodeRangeEnu.Latin1Supplement:
                     case UnicodeRangeEnu.LatinExtendedA:
                     case UnicodeRangeEnu.LatinExtendedB:
                        continue;
                     case UnicodeRangeEnu.CJKSymbolsAndPunctuation:
                     case UnicodeRangeEnu.Hiragana:
                     case UnicodeRangeEnu.Katakana:
                     case UnicodeRangeEnu.CJKUnifiedIdeographs:
                     case UnicodeRangeEnu.HangulSyllables:
                     case UnicodeRangeEnu.HalfwidthAndFullwidthForms:
                        if ((lIsJapan == null) || ((bool)lIsJapan))
                        {
                           if (lCMapKangxi == null)
                              lCMapKangxi = FontCache.CMapJapan;
                           int lCID = lCMapKangxi.LookupCID(lChar);
                           lIsJapan = lCID > 0;
                        }
                        if ((lIsChina == null) || ((bool)lIsChina))
                        {
                           if (lCMapGB == null)
                              lCMapGB = FontCache.CMapChina;
                           int lCID = lCMapGB.LookupCID(lChar);
                           lIsChina = lCID > 0;
                        }
                        if ((lIsKorea == null) || ((bool)lIsKorea))
                        {
                           if (lCMapKorean == null)
                              lCMapKorean = FontCache.CMapKorea;
                           int lCID = lCMapKorean.LookupCID(lChar);
                           lIsKorea = lCID > 0;
                        }
                        continue;
                     default:
                        lIsJapan = false;
                        lIsChina = false;
                        lIsKorea = false;
                        break;
                  }
               }
            }
         }

         bool lUseJapanCMap = lIsJapan.GetValueOrDefault(false);
         bool lUseChinaCMap = lIsChina.GetValueOrDefault(false);
         bool lUseKoreaCMap = lIsKorea.GetValueOrDefault(false);

         CMapFile lCMapUsed = null;
         if (lUseJapanCMap || lUseChinaCMap || lUseKoreaCMap)
         {
            pEmbed = false;
            lNeedsCID = false;

            if (lUseJapanCMap)
               lCMapUsed = lCMapKangxi;
            else if (lUseChinaCMap)
               lCMapUsed = lCMapGB;
            else if (lUseKoreaCMap)
               lCMapUsed = lCMapKorean;
         }

         String lBaseFont = _GenerateUniqueName(pFont, pDoc, lNeedsCID);

         PDFDictionary lFontDict = new PDFDictionary();
         PDFDictionary lCIDFont;
         PDFDictionary lFontDesc;
         bool lNotAllChars;
         if (lCJKBased)
         {
            lFontDict["Type"] = new PDFName("Font");
            lFontDict["Subtype"] = new PDFName("Type0");

            if (lUseJapanCMap)
               lFontDict["Encoding"] = new PDFName("UniJIS-UTF16-H");
            else if (lUseChinaCMap)
               lFontDict["Encoding"] = new PDFName("UniGB-UTF16-H");
            else if (lUseKoreaCMap)
               lFontDict["Encoding"] = new PDFName("UniKS-UTF16-H");
            else
               lFontDict["Encoding"] = new PDFName("Identity-H");

            lFontDict["BaseFont"] = new PDFName(lBaseFont);

            if (lNeedsCID)
            {
               StringBuilder lToUnicode = new StringBuilder();
               lToUnicode.AppendLine("/CIDInit /ProcSet findresource begin");
               lToUnicode.AppendLine("12 dict begin");
               lToUnicode.AppendLine("begincmap");
               lToUnicode.AppendLine("/CIDSystemInfo");
               lToUnicode.AppendLine("<< /Registry (Adobe)");
               lToUnicode.AppendLine("/Ordering (UCS) /Supplement 0 >> def");
               lToUnicode.AppendLine("/CMapName /Adobe-Identity-UCS def");
               lToUnicode.AppendLine("/CMapType 2 def");
               lToUnicode.AppendLine("1 begincodespacerange");
               lToUnicode.AppendLine("<0000> <FFFF>");
               lToUnicode.AppendLine("endcodespacerange");

               List<int> lUnicodeList = new List<int>();
               foreach (Char lChar in pCharSet)
               {
                  lUnicodeList.Add(Convert.ToInt32(lChar));
               }
               lUnicodeList.Sort();

               lToUnicode.AppendLine(String.Format("{0} beginbfchar", lUnicodeList.Count.ToString()));

               foreach (int lUnicode in lUnicodeList)
               {
                  String lUnicodeValue = String.Format("{0:X}", lUnicode);
                  while (lUnicodeValue.Length < 4)
                  {
                     lUnicodeValue = "0" + lUnicodeValue;
                  }
                  lToUnicode.AppendLine(String.Format("<{0}> <{0}>", lUnicodeValue));
               }

               lToUnicode.AppendLine("endbfchar");
               lToUnicode.Append("endcmap CMapName currentdict /CMap defineresource pop end end");

               byte[] lBytes = PDFUtil.StrToByte(lToUnicode.ToString());
               MemoryStream lMemoryStream = new MemoryStream(lBytes);
               lMemoryStream.Position = 0;

               PDFStream lBuildToUnicodeStream = new PDFStream();
               lBuildToUnicodeStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
               lBuildToUnicodeStream.Compress(pDoc, lMemoryStream);
               lFontDict["ToUnicode"] = pDoc.Add(lBuildToUnicodeStream).GetXRefPtr();
            }

            PDFArray lKidsArray = new PDFArray();
            lCIDFont = new PDFDictionary();
            PDFXRefPtr lKidsXRef = pDoc.Add(lCIDFont).GetXRefPtr();
            lKidsArray.Add(lKidsXRef);
            lFontDict["DescendantFonts"] = lKidsArray;

            lCIDFont["Type"] = new PDFName("Font");
            lCIDFont["Subtype"] = new PDFName("CIDFontType2");
            lCIDFont["BaseFont"] = new PDFName(lBaseFont);

            PDFDictionary lCIDSystemInfo = new PDFDictionary();
            if (lUseJapanCMap)
            {
               lCIDSystemInfo["Ordering"] = new PDFString("Japan1", PDFStringEncodeEnum.ASCII);
               lCIDSystemInfo["Registry"] = new PDFString("Adobe", PDFStringEncodeEnum.ASCII);
               lCIDSystemInfo["Supplement"] = new PDFNumberInt(5);
            }
            else if (lUseChinaCMap)
            {
               lCIDSystemInfo["Ordering"] = new PDFString("GB1", PDFStringEncodeEnum.ASCII);
               lCIDSystemInfo["Registry"] = new PDFString("Adobe", PDFStringEncodeEnum.ASCII);
               lCIDSystemInfo["Supplement"] = new PDFNumberInt(4);
            }
            else if (lUseKoreaCMap)
            {
               lCIDSystemInfo["Ordering"] = new PDFString("Korea1", PDFStringEncodeEnum.ASCII);
               lCIDSystemInfo["Registry"] = new PDFString("Adobe", PDFStringEncodeEnum.ASCII);
               lCIDSystemInfo["Supplement"] = new PDFNumberInt(1);
            }
            else
            {
               lCIDSystemInfo["Ordering"] = new PDFString("Identity", PDFStringEncodeEnum.ASCII);
               lCIDSystemInfo["Registry"] = new PDFString("Adobe", PDFStringEncodeEnum.ASCII);
               lCIDSystemInfo["Supplement"] = new PDFNumberInt(0);
            }
            lCIDFont["CIDSystemInfo"] = lCIDSystemInfo;
            lCIDFont["DW"] = new PDFNumberInt(1000);

            HashSet<Char> lUseCharSet = pCharSet;
            if (lCMapUsed != null)
            {
               lUseCharSet = new HashSet<Char>();
               foreach (CMapFile.LookupCIDRangeItem lItem in lCMapUsed.LookupCIDRanges)
               {
                  for (int i = lItem.Low; i <= lItem.High; i++)
                  {
                     Char lChar = (Char)i;
                     if (!lUseCharSet.Contains(lChar))
                        lUseCharSet.Add(lChar);
                  }
               }
            }

            PDFArray lChidrenWidths = BuildUnicodeWidthArray(pDoc, pFont, lUseCharSet, lCMapUsed, lNeedsCID, lSymbolic, out lNotAllChars);
            lCIDFont["W"] = lChidrenWidths;

            if (lNeedsCID)
            {
               int lMaxCharCode = 0;
               foreach (Char lC in pCharSet)
               {
                  int lID = (int)lC;
                  if (lID > lMaxCharCode)
                     lMaxCharCode = lID;
               }

               MemoryStream lMemoryStream = new MemoryStream();

               for (int lID = 0; lID <= lMaxCharCode; lID++)
               {
                  int lGlyph = 0;
                  if (pCharSet.Contains((Char)lID))
                     lGlyph = pFont.CmapTable.GetIndex((int)lID, pFont.CurrentPlatformID, pFont.CurrentPlatformSpecificID);
                  byte lByte1 = (byte)(lGlyph >> 8);
                  byte lByte2 = (byte)lGlyph;
                  lMemoryStream.WriteByte(lByte1);
                  lMemoryStream.WriteByte(lByte2);
               }
               lMemoryStream.Position = 0;
               PDFStream lGlyphArrayStream = new PDFStream();
               lGlyphArrayStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
               lGlyphArrayStream.Compress(pDoc, lMemoryStream);
               lCIDFont["CIDToGIDMap"] = pDoc.Add(lGlyphArrayStream).GetXRefPtr();
            }
         }
         else
         {
            lCIDFont = lFontDict;
            lCIDFont["Subtype"] = new PDFName("TrueType");
            int lMinCharCode = 0;
            int lMaxCharCode = 255;
            if (lNeedsCID && pCharSet != null && pCharSet.Count > 0)
            {
               int lMinChar = Int32.MaxValue;
               int lMaxChar = Int32.MinValue;
               foreach (Char lChar in pCharSet)
               {
                  int lTempChar;
                  if (lSymbolic)
                     lTempChar = lChar;
                  else
                     lTempChar = CharCatalog.GetWinCode(lChar);
                  if (lTempChar < lMinChar)
                     lMinChar = lTempChar;
                  if (lTempChar > lMaxChar)
                     lMaxChar = lTempChar;
               }
               lMinCharCode = lMinChar;
               lMaxCharCode = lMaxChar;
            }
            lCIDFont["FirstChar"] = new PDFNumberInt(lMinCharCode);
            lCIDFont["LastChar"] = new PDFNumberInt(lMaxCharCode);

            if (!lSymbolic)
               lCIDFont["Encoding"] = new PDFName("WinAnsiEncoding");

            PDFArray lWidthsArray = _GetWidths(pFont, pDoc, lSymbolic, lNeedsCID ? pCharSet : null, lMinCharCode, lMaxCharCode, out lNotAllChars);
            lCIDFont["Widths"] = pDoc.Add(lWidthsArray).GetXRefPtr();
         }

         lCIDFont["Type"] = new PDFName("Font");
         lCIDFont["Name"] = new PDFName(lFontResourceName);
         lCIDFont["BaseFont"] = new PDFName(lBaseFont);

         lFontDesc = new PDFDictionary();
         lFontDesc["Type"] = new PDFName("FontDescriptor");
         lFontDesc["FontName"] = new PDFName(lBaseFont);
         lFontDesc["FontFamily"] = new PDFString(pFont.FamilyName, PDFStringEncodeEnum.ASCII);
         String lFontStretch = null;
         switch (pFont.OS_2Table.UsWidthClass)
         {
            case 1:
               lFontStretch = "UltraCondensed";
               break;
            case 2:
               lFontStretch = "ExtraCondensed";
               break;
            case 3:
               lFontStretch = "Condensed";
               break;
            case 4:
               lFontStretch = "SemiCondensed";
               break;
            default:
            case 5:
               lFontStretch = "Normal";
               break;
            case 6:
               lFontStretch = "SemiExpanded";
               break;
            case 7:
               lFontStretch = "Expanded";
               break;
            case 8:
               lFontStretch = "ExtraExpanded";
               break;
            case 9:
               lFontStretch = "UltraExpanded";
               break;
         }
         lFontDesc["FontStretch"] = new PDFName(lFontStretch);

         if (pFont.OS_2Table.UsWeightClass >= 100)
            lFontDesc["FontWeight"] = new PDFNumberInt(pFont.OS_2Table.UsWeightClass);

         GlyphMetrics lCharI, lCharColon;
         bool lIsFixed = false;
         if (pFont.TryGetGlyfMetrics('I', out lCharI) && pFont.TryGetGlyfMetrics(':', out lCharColon))
         {
            lIsFixed = (lCharI.Width > lCharColon.Width * 2.5);
         }
         float lItalicAngle = pFont.PostTable.ItalicAngle;
         bool lIsItalic = pFont.Italic;
         int lFlags = 0;
         if (lNotAllChars)
            lFlags |= 1;
         if (lIsFixed)
            lFlags |= 2;
         if (lSymbolic)
            lFlags |= 4;
         else
            lFlags |= 0x20;
         if (lIsItalic)
            lFlags |= 0x40;
         lFontDesc["Flags"] = new PDFNumberInt(lFlags);

         PDFArray lBBox = new PDFArray();
         lBBox.Add(new PDFNumberInt((int)(((float)pFont.XMin / pFont.UnitsPerEm) * 1000)));
         lBBox.Add(new PDFNumberInt((int)(((float)pFont.YMin / pFont.UnitsPerEm) * 1000)));
         lBBox.Add(new PDFNumberInt((int)(((float)pFont.XMax / pFont.UnitsPerEm) * 1000)));
         lBBox.Add(new PDFNumberInt((int)(((float)pFont.YMax / pFont.UnitsPerEm) * 1000)));
         lFontDesc["FontBBox"] = lBBox;
         lFontDesc["ItalicAngle"] = new PDFNumberFloat(lItalicAngle);
         lFontDesc["Ascent"] = new PDFNumberInt(pFont.Ascent);
         lFontDesc["Descent"] = new PDFNumberInt(pFont.Descent);

         GlyphMetrics lCharH;
         lFontDesc["CapHeight"] = new PDFNumberInt(pFont.TryGetGlyfMetrics('H', out lCharH) ? lCharH.YMax - lCharH.YMin : 0);
         lFontDesc["StemV"] = new PDFNumberInt(pFont.StemV);

         if (lCJKBased)
         {
            if (lNeedsCID)
            {
               List<int> lUnicodeList = new List<int>();
               foreach (Char lC in pCharSet)
               {
                  lUnicodeList.Add(Convert.ToInt32(lC));
               }
               lUnicodeList.Sort();

               lFontDesc["CIDSet"] = CIDSet.Encode(pDoc, lUnicodeList);
            }
         }

         if (pFont.CanEditableEmbed)
         {
            if (APreferences.Keg.MarkupEmbedFonts)
            {
               if (pEmbed)
               {
                  PDFStream lFontFile2 = new PDFStream();
                  lFontFile2.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
                  MemoryStream lMemoryStream = new MemoryStream();
                  pFont.Save(lMemoryStream, lNeedsCID ? pCharSet : null, false);
                  lFontFile2.Compress(pDoc, lMemoryStream);
                  lFontFile2["Length1"] = new PDFNumberInt((int)lMemoryStream.Length);
                  lFontDesc["FontFile2"] = pDoc.Add(lFontFile2).GetXRefPtr();
               }
            }
         }
         else
         {
            pStatus = PDFFont.FontEmbedStatusEnu.SuccessNoEmbedLicense;
         }

         lCIDFont["FontDescriptor"] = pDoc.Add(lFontDesc).GetXRefPtr();

         pDocObject.AddResource("Font", lFontResourceName, lFontDict);

         return new PDFFont(pDoc.FontCatalog, pDoc, pDocObject, lFontDict, lFontResourceName, false);
      }

      static String _GenerateUniqueName(TTFont pFont, Document pDoc, bool pSubset)
      {
         bool lAddStyle = false;
         string lNameToUse = null;
         if (!String.IsNullOrEmpty(pFont.SubFamilyName) && pFont.PostScriptName.Contains(pFont.SubFamilyName))
         {
            lNameToUse = pFont.PostScriptName;
         }
         else
         {
            lNameToUse = pFont.FamilyName;
            if (String.IsNullOrEmpty(lNameToUse))
            {
               lNameToUse = pFont.PostScriptName;
            }
            lAddStyle = !String.IsNullOrEmpty(pFont.SubFamilyName) && pFont.SubFamilyName != "Regular";
         }

         for (int i = lNameToUse.Length - 1; i >= 0; i--)
         {
            char lChar = lNameToUse[i];
            switch (lChar)
            {
               case '-':
                  continue;
               default:
                  if (!Char.IsLetterOrDigit(lChar))
                     lNameToUse = lNameToUse.Remove(i, 1);
                  break;
            }
         }
         if (lAddStyle)
         {
            lNameToUse = lNameToUse + "," + pFont.SubFamilyName;
         }

         if (pSubset)
         {
            pDoc.FontCatalog.GenerateSubsetPrefix();

            System.Random lR = new System.Random();
            StringBuilder lSB = new StringBuilder();
            for (int i = 0; i < 6; i++)
            {
               lSB.Append((char)lR.Next(65, 90));
            }
            lSB.Append('+');

            lNameToUse = lSB.ToString() + lNameToUse;
         }

         return lNameToUse;
      }
      internal static PDFArray BuildUnicodeWidthArray(Document pDoc, TTFont pFont, HashSet<Char> pCharSet, ACMap pCMap, bool pEmbed, bool pSymbolic, out bool pNotAllChars)
      {
         // a symbolic font's codes are looked up in its (3,0) cmap subtable when it has one
         bool lSymbolCmap = pSymbolic && pFont.CmapTable.HasEncoding(3, 0);
         int lPlatformID = lSymbolCmap ? 3 : pFont.CurrentPlatformID;
         int lPlatformSpecificID = lSymbolCmap ? 0 : pFont.CurrentPlatformSpecificID;
         pNotAllChars = !pEmbed;
         List<int> lCharset = new List<int>();
         Dictionary<int, int> lWidths = new Dictionary<int, int>();
         int lLastWidth = -1;
         foreach (Char lChar in pCharSet)
         {
            int lMapped = Convert.ToInt32(lChar);
            int lGlyphIndex = pFont.CmapTable.GetIndex(lMapped, lPlatformID, lPlatformSpecificID);
            int lCID = lMapped;
            if (pCMap != null)
               lCID = pCMap.LookupCID(lCID);
            int lWidth = 0;
            if (lGlyphIndex < pFont.LongHorMetricCount)
            {
               ushort lAdvanceWidth = pFont.GetLongHorMetric(lGlyphIndex).AdvanceWidth;
               lWidth = (int)(((float)lAdvanceWidth / pFont.UnitsPerEm) * 1000);
            }

            if (!pEmbed)
            {
               if (lLastWidth < 0)
                  lLastWidth = lWidth;
               else
               {
                  if (lLastWidth != lWidth)
                     pNotAllChars = false;
               }
            }

            if (lWidth == 1000)
               continue;

            lCharset.Add(lCID);
            lWidths[lCID] = lWidth;
         }
         lCharset.Sort();

         PDFArray lWidthArray = new PDFArray();
         int lLastCharWidth = -1;
         int lLatestCharacterCode = -1;
         UnicodeWidthBuilderEnu lState = UnicodeWidthBuilderEnu.Init;
         int lRun = 0;
         for (int i = 0; i < lCharset.Count; i++)
         {
            int lChar = lCharset[i];
            int lCurWidth = lWidths[lChar];

            switch (lState)
            {
               case UnicodeWidthBuilderEnu.Init:
                  lRun = 1;
                  lState = UnicodeWidthBuilderEnu.Begin;
                  break;
               default:
                  if (lChar - lLatestCharacterCode != 1)
                  {
                     switch (lState)
                     {
                        case UnicodeWidthBuilderEnu.Begin:
                        case UnicodeWidthBuilderEnu.Different:
                           _AddWidths(lWidthArray, lCharset, lWidths, i, lRun, false);
                           break;
                        case UnicodeWidthBuilderEnu.Same:
                           _AddWidths(lWidthArray, lCharset, lWidths, i, lRun, true);
                           break;
                     }
                     lRun = 1;
                     lState = UnicodeWidthBuilderEnu.Begin;
                  }
                  else
                  {
                     if (lCurWidth != lLastCharWidth)
                     {
                        switch (lState)
                        {
                           case UnicodeWidthBuilderEnu.Begin:
                              lState = UnicodeWidthBuilderEnu.Different;
                              lRun++;
                              break;
                           case UnicodeWidthBuilderEnu.Same:
                              _AddWidths(lWidthArray, lCharset, lWidths, i, lRun, true);
                              lRun = 1;
                              lState = UnicodeWidthBuilderEnu.Begin;
                              break;
                           default:
                              lRun++;
                              break;
                        }
                     }
                     else
                     {
                        switch (lState)
                        {
                           case UnicodeWidthBuilderEnu.Begin:
                              lState = UnicodeWidthBuilderEnu.Same;
                              lRun++;
                              break;
                           case UnicodeWidthBuilderEnu.Same:
                              lRun++;
                              break;
                           case UnicodeWidthBuilderEnu.Different:
                              _AddWidths(lWidthArray, lCharset, lWidths, i, lRun, false);
                              lRun = 1;
                              lState = UnicodeWidthBuilderEnu.Begin;
                              break;
                           default:
                              break;
                        }
                     }// END if - else
                  }// END if - else
                  break;
            }// END switch

            lLastCharWidth = lCurWidth;
            lLatestCharacterCode = lChar;
         }

         int lCount = lCharset.Count;
         switch (lState)
         {
            case UnicodeWidthBuilderEnu.Begin:
            case UnicodeWidthBuilderEnu.Different:
               _AddWidths(lWidthArray, lCharset, lWidths, lCount, lRun, false);
               break;
            case UnicodeWidthBuilderEnu.Same:
               _AddWidths(lWidthArray, lCharset, lWidths, lCount, lRun, true);
               break;
         }


         return lWidthArray;
      }

      static void _AddWidths(PDFArray lWidthArray, List<int> pCharset, Dictionary<int, int> pWidths, int pIndex, int pRun, bool pSame)
      {
         int lLastCharCode;
         if (pSame)
         {
            lLastCharCode = pWidths[pCharset[pIndex - 1]];
            lWidthArray.Add(pCharset[pIndex - pRun]);
            lWidthArray.Add(pCharset[pIndex - 1]);
            lWidthArray.Add(lLastCharCode);
         }
         else
         {
            int lOffs = pIndex - pRun;
            lWidthArray.Add(pCharset[lOffs]);
            PDFArray lWidth = new PDFArray();
            for (int i = lOffs; i < pIndex; i++)
            {
               lWidth.Add(pWidths[pCharset[i]]);
            }
            lWidthArray.Add(lWidth);
         }
      }

      static PDFArray _GetWidths(TTFont pFont, Document pDoc, bool pSymbolic, HashSet<Char> pCharSet, int pFirst, int pLast, out bool pNotAllChars)
      {
         PDFArray lWidthArray = new PDFArray();
         pNotAllChars = true;
         int lLastCharWidth = -1;
         for (int i = pFirst; i <= pLast; i++)
         {
            int lCharCode;
            if (pSymbolic)
               lCharCode = i;
            else
            {
               String lCharName = CharCatalog.GetWinCharName((byte)i);
               lCharCode = CharCatalog.LookupGlyph(lCharName);
            }

            if (pCharSet != null && !pCharSet.Contains((char)lCharCode))
            {
               lWidthArray.Add(new PDFNumberInt(0));
            }
            else
            {
               int lGlyphIndex = pFont.CmapTable.GetIndex(lCharCode, pFont.CurrentPlatformID, pFont.CurrentPlatformSpecificID);

               if (lGlyphIndex >= pFont.LongHorMetricCount)
               {
                  lWidthArray.Add(new PDFNumberInt(0));
               }
               else
               {
                  int lWidth = pFont.GetLongHorMetric(lGlyphIndex).AdvanceWidth;
                  if (pNotAllChars)
                  {
                     if (lLastCharWidth != -1 && lWidth != lLastCharWidth)
                        pNotAllChars = false;
                  }
                  lWidthArray.Add(new PDFNumberInt((int)(((float)lWidth / pFont.UnitsPerEm) * 1000)));
                  lLastCharWidth = lWidth;
               }
            }
         }
         return lWidthArray;
      }

      enum UnicodeWidthBuilderEnu
      {
         Init,
         Begin,
         Same,
         Different
      }
   }
}
