using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;

using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Fonts.TrueType.Table;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.Type0.CMap;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type1;
using ICSharpCode.SharpZipLib;
// z3: the names this file read from its old namespace DradeZa.Fonts.TrueType (and the old Type1 font)
using DradeZa.Fonts;
using DradeZa.Fonts.TrueType;
using DradeZa.Dependencies;
using Mirilix.Fonts.Type1;

namespace Mirilix.Fonts.TrueType
{
   internal sealed class TTFont : AFont
   {
      public const string CMAP = "cmap";
      public const string GLYF = "glyf";
      public const string HEAD = "head";
      public const string HHEA = "hhea";
      public const string HMTX = "hmtx";
      public const string LOCA = "loca";
      public const string MAXP = "maxp";
      public const string NAME = "name";
      public const string POST = "post";
      public const string OS_2 = "OS/2";

      public const string CVT = "cvt ";
      public const string EBDT = "EBDT";
      public const string EBLC = "EBLC";
      public const string EBSC = "EBSC";
      public const string FPGM = "fpgm";
      public const string GASP = "gasp";
      public const string HDMX = "hdmx";
      public const string KERN = "kern";
      public const string LTSH = "LTSH";
      public const string PREP = "prep";
      public const string PCLT = "PCLT";
      public const string VDMX = "VDMX";
      public const string VHEA = "vhea";
      public const string VMTX = "vmtx";

      public const string CFF = "CFF ";

      private static float s_ScreenDPI;

      private float m_Version;
      private ushort m_NumTables;
      private ushort m_SearchRange;
      private ushort m_EntrySelector;
      private ushort m_RangeShift;
      private float m_ReferenceUnits;
      private float m_UnitsPerInchOnScreen;
      private int m_UnitsPerEm_1Inch;
      private TDE[] m_TableDirectoryEntries;
      private TTName m_NameTable;
      private TTOS_2 m_OS2;
      private TTCmap m_CmapTable;
      private TTGlyf m_GlyfTable;
      private TTPost m_PostTable;
      private TTCvt m_CvtTable;
      private TTFpgm m_FpgmTable;

      private TTReadStream m_TTReadStream;

      private ushort m_NumGlyphs;
      private ushort m_MaxZones;
      private ushort m_MaxTwilightPoints;
      private short m_IndexToLocFormat;
      private int[] m_Loca;

      private uint m_CheckSumAdjustment;
      private int m_UnitsPerEm;
      private ushort m_NumberOfHorMetrics;

      private LongHorMetric[] m_LongHorMedtric;

      private string m_FullName;
      private string m_PostScriptName;
      private string m_FamilyName;
      private string m_SubFamilyName;
      private string m_UniqueIdentifier;

      private short m_XMin;
      private short m_YMin;
      private short m_XMax;
      private short m_YMax;

      static Dictionary<int, int> s_WinCharCodeToGlyphCode;

      private int m_CurrentPlatformID;
      private int m_CurrentPlatformSpecificID;
      private bool m_Subset;

      private Table.Instructions.Interpreter m_IntrInterpreter;
      private byte[] m_IntrPrep;
      private int m_IntrPrepLength;

      private Type1Font m_CFF;

      Dictionary<int, TTFunction> m_Functions;

      public static TTFont FromFile(IFontServiceProvider pServiceProvider, string pFileName, bool pSubset)
      {
         TTFont ttFont = new TTFont(pServiceProvider, pSubset);

         ttFont._BuildFont(pFileName);
         ttFont._ReadFont(false);
         
         return ttFont;
      }
      public static TTFont FromStream(IFontServiceProvider pServiceProvider, Stream pStream, bool pSubset = false, bool pCID = false)
      {
         TTFont ttFont = new TTFont(pServiceProvider, pSubset);

         ttFont._BuildFont(pStream);
         ttFont._ReadFont(pCID);
         
         return ttFont;
      }
      // a font program embedded in a PDF (FontFile2 / OpenType FontFile3). ISO 32000-1, 9.6.6.4: a symbolic
      // TrueType font without an Encoding entry maps its codes through the (3,0) cmap subtable when it has one
      public static TTFont FromPDFStream(IFontServiceProvider pServiceProvider, Stream pStream, bool pSubset, bool pCID, bool pEncodingDict, bool pSymbolic)
      {
         TTFont ttFont = FromStream(pServiceProvider, pStream, pSubset, pCID);
         if (pSymbolic && !pEncodingDict && ttFont.m_CmapTable != null && ttFont.m_CmapTable.HasEncoding(3, 0))
         {
            ttFont.m_CurrentPlatformID = 3;
            ttFont.m_CurrentPlatformSpecificID = 0;
         }
         return ttFont;
      }
      internal static TTFont FromReadStream(IFontServiceProvider pServiceProvider, TTReadStream pTTReadStream)
      {
         TTFont ttFont = new TTFont(pServiceProvider, false);
         ttFont._BuildFont(pTTReadStream);
         ttFont._ReadFont(false);

         return ttFont;
      }

      static TTFont()
      {
         Size lSize = FormsUtil.ScreenDPI;
         s_ScreenDPI = lSize.Width;
         
         s_WinCharCodeToGlyphCode = new Dictionary<int, int>();
         for (int i = 0; i < 256; i++)
         {
            s_WinCharCodeToGlyphCode.Add(i, i);
         }
      }

      private object syncRoot = new object();

      internal TTFont(IFontServiceProvider pServiceProvider, bool pSubset) : base(pServiceProvider)
      {
         m_Subset = pSubset;
         m_TTReadStream = null;

         m_NameTable = null;
         m_OS2 = null;
         m_CmapTable = null;
         m_CvtTable = null;
         m_FpgmTable = null;
         m_NumGlyphs = 0;
         m_UnitsPerEm = 0;
         m_IndexToLocFormat = 0;
         m_Loca = null;
         m_CheckSumAdjustment = 0;
         m_NumberOfHorMetrics = 0;
         m_LongHorMedtric = null;

         m_IntrInterpreter = null;
         m_IntrPrep = null;

         m_CFF = null;

         m_CurrentPlatformID = 3;
         m_CurrentPlatformSpecificID = 1;
      }
      void _BuildFont(String pFileName)
      {
         m_TTReadStream = new TTReadStream(pFileName);
      }
      void _BuildFont(Stream pStream)
      {
         m_TTReadStream = new TTReadStream(pStream);
      }
      void _BuildFont(TTReadStream pTTReadStream)
      {
         m_TTReadStream = pTTReadStream;
      }

      void _ReadFont(bool pCID)
      {
         m_FullName = null;
         m_PostScriptName = null;
         m_FamilyName = null;
         m_SubFamilyName = null;
         m_UniqueIdentifier = null;
         m_Version = m_TTReadStream.ReadFixed();
         m_NumTables = m_TTReadStream.ReadUShort();
         m_SearchRange = m_TTReadStream.ReadUShort();
         m_EntrySelector = m_TTReadStream.ReadUShort();
         m_RangeShift = m_TTReadStream.ReadUShort();

         m_TableDirectoryEntries = new TDE[m_NumTables];
         
         for (int i = 0; i < m_NumTables; i++)
         {
            String lTag = m_TTReadStream.ReadString(4);
            if (String.IsNullOrEmpty(lTag))
            {
               m_NumTables = (ushort)i;
               TDE[] lTempTableDirectoryEntries = new TDE[m_NumTables];
               Array.Copy(m_TableDirectoryEntries, lTempTableDirectoryEntries, m_NumTables);
               m_TableDirectoryEntries = lTempTableDirectoryEntries;
               break;
            }

            uint lCheckSum = m_TTReadStream.ReadULong();
            uint lOffset = m_TTReadStream.ReadULong();
            uint lLength = m_TTReadStream.ReadULong();

            m_TableDirectoryEntries[i] = new TDE(lTag, lCheckSum, lOffset, lLength);
         }
         Array.Sort(m_TableDirectoryEntries);

         for (int i = 0; i < m_NumTables; i++)
         {
            TDE lTDE = m_TableDirectoryEntries[i];
            if (lTDE.Offset > m_TTReadStream.Length)
               continue;

            m_TTReadStream.Position = lTDE.Offset;

            switch (lTDE.Tag)
            {
               case CFF:
                  PDFUtil.Report.MsgSilent("TrueType", "CFF Tag");

                  MemoryStream lMemoryStream = new MemoryStream(lTDE.GetBuffer(m_TTReadStream));

                  PostScript.PSInterpreter lInterpreter = new PostScript.PSInterpreter();
                  try
                  {
                     Type1CFF l1CFF = new Type1CFF(m_oServiceProvider, lInterpreter, lMemoryStream, pCID);
                     l1CFF.Parse();

                     m_CFF = l1CFF[0];
                  }
                  finally
                  {
                     lInterpreter.Reset();
                  }

                  break;
               case CMAP:
                  m_CmapTable = new TTCmap(m_TTReadStream, lTDE);

                  bool lWin3PSymbol = false;
                  if (m_OS2 != null)
                     lWin3PSymbol = (m_OS2.UlCodePageRange1 & 0x80000000) == 0x80000000;

                  if (m_CmapTable.HasEncoding(3, 1))
                  {
                     m_CurrentPlatformID = 3;
                     m_CurrentPlatformSpecificID = 1;
                  }
                  else if (m_CmapTable.HasEncoding(3, 0) && (lWin3PSymbol || m_Subset))
                  {
                     m_CurrentPlatformID = 3;
                     m_CurrentPlatformSpecificID = 0;
                  }
                  else if (m_CmapTable.HasEncoding(1, 0))
                  {
                     m_CurrentPlatformID = 1;
                     m_CurrentPlatformSpecificID = 0;
                  }
                  else
                  {
                     m_CurrentPlatformID = m_CmapTable.PlatformID;
                     m_CurrentPlatformSpecificID = m_CmapTable.PlatformSpecificID;
                  }
                  break;
               case GLYF:
                  m_GlyfTable = new TTGlyf(this, m_TTReadStream, lTDE, m_UnitsPerEm);
                  break;
               case NAME:
                  m_NameTable = new TTName(m_TTReadStream, lTDE);
                  m_FamilyName = m_NameTable.LookupEnglishString(1);
                  m_SubFamilyName = m_NameTable.LookupEnglishString(2);
                  m_UniqueIdentifier = m_NameTable.LookupEnglishString(3);
                  m_FullName = m_NameTable.LookupEnglishString(4);
                  m_PostScriptName = m_NameTable.LookupEnglishString(6);
                  break;
               case OS_2:
                  m_OS2 = new TTOS_2(m_TTReadStream, lTDE);
                  break;
               case HEAD:
                  _ReadHead(ref lTDE);
                  break;
               case MAXP:
                  _ReadMaxp(ref lTDE);
                  break;
               case LOCA:
                  _ReadLoca(ref lTDE);
                  break;
               case HHEA:
                  _ReadHhea(ref lTDE);
                  break;
               case HMTX:
                  _ReadHmtx(ref lTDE);
                  break;
               case POST:
                  m_PostTable = new TTPost(m_TTReadStream, lTDE);
                  break;
               case PREP:
                  m_IntrPrep = lTDE.GetBuffer(m_TTReadStream);
                  m_IntrPrepLength = (int)lTDE.Length;
                  break;
               case CVT:
                  m_CvtTable = new TTCvt(this, m_TTReadStream, lTDE);
                  m_CvtTable.Load();
                  break;
               case FPGM:
                  m_FpgmTable = new TTFpgm(this, m_TTReadStream, lTDE);
                  break;
            }
         }
      }

#if REPEATED_DECLARATION
      // z3: ValidateFontForPDFA, FormatFontForPDFA, _EmbedTTFont, ConvertToCID, FindFontMatch and LoadFontFile2 are
      // repeated by the newer generation's DradeZa.Fonts.ArchiveFormats.TrueTypePDFAProcessor (034, with the font
      // service provider; FormatterPDFA1b calls that copy), so this older copy is not compiled.
      public static void ValidateFontForPDFA(Document pDoc, PDFDictionary pFontDict, Dictionary<int, PDFTextData.CharTrackItem> pCharTracker, bool pAllowNotEmbedded, out PDFAFontValidateErrorType pError)
      {
         bool lEmbedded = false;
         pError = PDFAFontValidateErrorType.None;

         PDFName lbaseFont = pDoc.ParseObject(pFontDict["BaseFont"]) as PDFName;
         PDFDictionary lFontDescriptor = pDoc.ParseObject(pFontDict["FontDescriptor"]) as PDFDictionary;

         TTFont lTTFont = LoadFontFile2(pDoc, pFontDict, lFontDescriptor, lbaseFont.Value);
         if (lTTFont != null)
         {
            lEmbedded = true;
         }
         else
         {
            lTTFont = FindFontMatch(pDoc, pFontDict, lFontDescriptor, lbaseFont.Value);
            if (!pAllowNotEmbedded)
               pError |= PDFAFontValidateErrorType.Missing;
         }

         if (lTTFont != null)
         {
            if (lEmbedded || pAllowNotEmbedded || lTTFont.CanEditableEmbed)
            {
               PDFNumber lFirstCharNumber = pDoc.ParseObject(pFontDict["FirstChar"]) as PDFNumber;
               int lFirstChar = lFirstCharNumber != null ? lFirstCharNumber.ValueInt : 0;
               PDFNumber lLastCharNumber = pDoc.ParseObject(pFontDict["LastChar"]) as PDFNumber;
               int lLastChar = lLastCharNumber != null ? lLastCharNumber.ValueInt : 255;
               if (lFirstChar < 0 || lLastChar > 255 || lLastChar < lFirstChar)
               {
                  lFirstChar = 0;
                  lLastChar = 255;
               }

               PDFNumber lFlags = null;
               if (lFontDescriptor != null)
                  lFlags = pDoc.ParseObject(lFontDescriptor["Flags"]) as PDFNumber;
               int lFlagsValue = lFlags != null ? lFlags.ValueInt : 0;
               bool lSymbolic = (lFlagsValue & (1 << 2)) == (1 << 2);

               PDFObject lEncoding = pDoc.ParseObject(pFontDict["Encoding"]);
               if (lSymbolic)
               {
                  if (lEncoding != null)
                     pError |= PDFAFontValidateErrorType.EncodingIncorrect;

                  if (lTTFont.m_CmapTable != null && lTTFont.m_CmapTable.CidFontCmaps.Length > 1)
                  {
                     pError |= PDFAFontValidateErrorType.MultipleSymbolCMAPs;
                  }
               }
               else
               {
                  PDFName lEncodingName = lEncoding as PDFName;
                  if (lEncodingName == null)
                  {
                     pError |= PDFAFontValidateErrorType.EncodingIncorrect;
                  }
                  else
                  {
                     switch (lEncodingName.Value)
                     {
                        case "WinAnsiEncoding":
                        case "MacRomanEncoding":
                           break;
                        default:
                           pError |= PDFAFontValidateErrorType.EncodingIncorrect;
                           break;
                     }
                  }
               }

               float[] lWidths = new float[lLastChar - lFirstChar + 1];
               bool lIsSubset = (lbaseFont != null) && (lbaseFont.Value.IndexOf('+') >= 0);
               Dictionary<int, int> lWinCharCodeToGlyphCode = TTEncoding.ParseEncoding(pDoc, lEncoding, lTTFont, lIsSubset, lSymbolic);
               for (int i = lFirstChar; i <= lLastChar; i++)
               {
                  float lWidth = 0;
                  int lGlyphId;
                  if (lWinCharCodeToGlyphCode.TryGetValue(i, out lGlyphId))
                     lWidth = lTTFont.GetWidthFromWindows(lGlyphId);
                  lWidths[i - lFirstChar] = lWidth;
               }

               foreach (int lChar in pCharTracker.Keys)
               {
                  if (!lWinCharCodeToGlyphCode.TryGetValue(lChar, out int lGlyphId))
                     lGlyphId = 0;

                  if (lGlyphId == 0)
                  {
                     pError |= PDFAFontValidateErrorType.GlyphsMissing;
                     break;
                  }
               }

               PDFArray lWidthArray = pDoc.ParseObject(pFontDict["Widths"]) as PDFArray;
               if (lWidthArray == null)
               {
                  pError |= PDFAFontValidateErrorType.WidthsMismatch;
               }
               else if (lWidthArray.Length == lWidths.Length)
               {
                  for (int i = 0; i < lWidths.Length; i++)
                  {
                     float lRealFloat = (pDoc.ParseObject(lWidthArray[i]) as PDFNumber).ValueFloat;
                     float lWidth = lWidths[i];
                     float lCompareWidth = lWidth * 1000f;
                     if (Math.Abs(lRealFloat - lCompareWidth) > 0.997f)
                     {
                        if (pCharTracker != null && pCharTracker.ContainsKey(i + lFirstChar))
                        {
                           pError |= PDFAFontValidateErrorType.WidthsMismatch;
                           break;
                        }
                     }
                  }
               }
               else
               {
                  pError |= PDFAFontValidateErrorType.WidthsMismatch;
               }
            }
            else
            {
               pError |= PDFAFontValidateErrorType.Licensing;
            }
            lTTFont.Close();
         }
         else
         {
            pError |= PDFAFontValidateErrorType.NoMatch;
         }
      }

      public static void FormatFontForPDFA(Document pDoc, PDFDictionary pFontDict, Dictionary<int, PDFTextData.CharTrackItem> pCharTracker, bool pAllowNotEmbedded, out bool pDidEmbed, out PDFAFontFormatErrorType pError)
      {
         pDidEmbed = false;
         pError = PDFAFontFormatErrorType.None;

         bool lEmbedded = false;

         PDFName lbaseFont = pDoc.ParseObject(pFontDict["BaseFont"]) as PDFName;
         PDFDictionary lFontDescriptor = pDoc.ParseObject(pFontDict["FontDescriptor"]) as PDFDictionary;

         TTFont lTTFont = null;
         try
         {
            lTTFont = LoadFontFile2(pDoc, pFontDict, lFontDescriptor, lbaseFont.Value);
            if (lTTFont != null)
            {
               lEmbedded = true;
            }
            else
            {
               lTTFont = FindFontMatch(pDoc, pFontDict, lFontDescriptor, lbaseFont.Value);
            }

            PDFNumber lFirstCharNumber = pDoc.ParseObject(pFontDict["FirstChar"]) as PDFNumber;
            int lFirstChar = lFirstCharNumber != null ? lFirstCharNumber.ValueInt : 0;
            PDFNumber lLastCharNumber = pDoc.ParseObject(pFontDict["LastChar"]) as PDFNumber;
            int lLastChar = lLastCharNumber != null ? lLastCharNumber.ValueInt : 255;
            if (lFirstChar < 0 || lLastChar > 255 || lLastChar < lFirstChar)
            {
               lFirstChar = 0;
               lLastChar = 255;
            }

            PDFNumber lFlags = null;
            int lFlagsValue = 0;
            bool lSymbolic = false;
            if (lFontDescriptor != null)
            {
               lFlags = pDoc.ParseObject(lFontDescriptor["Flags"]) as PDFNumber;
               lFlagsValue = lFlags != null ? lFlags.ValueInt : 0;
               lSymbolic = (lFlagsValue & (1 << 2)) == (1 << 2);
            }
            else if (lTTFont != null)
            {
               if (lTTFont.m_OS2 != null)
               {
                  lSymbolic = (lTTFont.m_OS2.UlCodePageRange1 & 0x80000000) == 0x80000000;
               }
               else
               {
                  lSymbolic = lTTFont.m_CurrentPlatformID == 3 && lTTFont.m_CurrentPlatformSpecificID == 0;
               }
            }

            PDFObject lEncoding = pDoc.ParseObject(pFontDict["Encoding"]);
            if (lSymbolic)
            {
               if (lEncoding != null)
               {
                  pError = PDFAFontFormatErrorType.EncodingIncorrect;
                  return;
               }
            }
            else
            {
               PDFName lEncodingName = lEncoding as PDFName;
               if (lEncodingName == null)
               {
                  pError = PDFAFontFormatErrorType.EncodingIncorrect;
                  return;
               }
               else
               {
                  switch (lEncodingName.Value)
                  {
                     case "WinAnsiEncoding":
                     case "MacRomanEncoding":
                        break;
                     default:
                        pError = PDFAFontFormatErrorType.EncodingIncorrect;
                        return;
                  }
               }
            }

            if (lTTFont != null)
            {
               float[] lWidths = new float[lLastChar - lFirstChar + 1];
               MemoryStream lMemoryStream = null;

               bool lIsSubset = (lbaseFont != null) && (lbaseFont.Value.IndexOf('+') >= 0);

               // Figure out what the widths should be based on the winansi mapping
               bool lAutoFixStandardFonts = true;
               Dictionary<int, int> lWinCharCodeToGlyphCode = TTEncoding.ParseEncoding(pDoc, lEncoding, lTTFont, lIsSubset, lSymbolic);
               float lLastWidth = -1;
               for (int i = lFirstChar; i <= lLastChar; i++)
               {
                  float lWidth = 0;
                  int lGlyphId;
                  if (lWinCharCodeToGlyphCode.TryGetValue(i, out lGlyphId))
                     lWidth = lTTFont.GetWidthFromWindows(lGlyphId);
                  if (lAutoFixStandardFonts && lLastWidth > 0 && lWidth > 0 && !PDFUtil.CompareFloat(lWidth, lLastWidth))
                     lAutoFixStandardFonts = false;
                  lLastWidth = lWidth;
                  lWidths[i - lFirstChar] = lWidth;
               }

               foreach (int lChar in pCharTracker.Keys)
               {
                  if (!lWinCharCodeToGlyphCode.TryGetValue(lChar, out int lGlyphId))
                     lGlyphId = 0;

                  if (lGlyphId == 0)
                  {
                     pError = PDFAFontFormatErrorType.GlyphsMissing;
                     return;
                  }
               }

               bool lWidthsToBeReplaced = false;
               PDFArray lWidthArray = pDoc.ParseObject(pFontDict["Widths"]) as PDFArray;
               if (lWidthArray == null || lWidthArray.Length != lWidths.Length)
                  lWidthsToBeReplaced = true;
               else if (lWidthArray.Length == lWidths.Length)
               {
                  for (int i = 0; i < lWidths.Length; i++)
                  {
                     float lRealFloat = (pDoc.ParseObject(lWidthArray[i]) as PDFNumber).ValueFloat;
                     float lWidth = lWidths[i];
                     float lCompareWidth = lWidth * 1000f;
                     if (Math.Abs(lRealFloat - lCompareWidth) > 0.997f)
                     {
                        if (pCharTracker != null && pCharTracker.ContainsKey(i + lFirstChar))
                        {
                           lWidthsToBeReplaced = true;
                           break;
                        }
                     }
                  }
               }

               if (lWidthsToBeReplaced)
               {
                  pDoc.SoftDirtyObject(pFontDict);
                  lWidthArray = new PDFArray();
                  foreach (float lWidth in lWidths)
                  {
                     float lCalcWidth = (float)lWidth;
                     lWidthArray.Add((int)Math.Round(lCalcWidth * 1000));
                  }
                  pFontDict["Widths"] = lWidthArray;
                  pFontDict["FirstChar"] = new PDFNumber(lFirstChar);
                  pFontDict["LastChar"] = new PDFNumber(lLastChar);
               }

               if (lSymbolic)
               {
                  if (!lEmbedded && !pAllowNotEmbedded && !lTTFont.CanEditableEmbed)
                  {
                     pError = PDFAFontFormatErrorType.Licensing;
                     return;
                  }

                  if (lEmbedded || !pAllowNotEmbedded)
                  {
                     lMemoryStream = new MemoryStream();
                     lTTFont.Save(lMemoryStream, null, true);

                     pDidEmbed = true;
                     _EmbedTTFont(pDoc, pFontDict, ref lFontDescriptor, lTTFont, lMemoryStream, lbaseFont, lAutoFixStandardFonts, lFirstChar, lLastChar);

                     ConvertToCID(pDoc, pFontDict, lFontDescriptor, lTTFont, lbaseFont.Value);
                     return;
                  }
               }

               if (!lEmbedded && !pAllowNotEmbedded)
               {
                  if (!lTTFont.CanEditableEmbed)
                  {
                     pError = PDFAFontFormatErrorType.Licensing;
                     return;
                  }

                  lMemoryStream = new MemoryStream();
                  lTTFont.Save(lMemoryStream, null, lSymbolic);

                  pDidEmbed = true;
                  _EmbedTTFont(pDoc, pFontDict, ref lFontDescriptor, lTTFont, lMemoryStream, lbaseFont, lAutoFixStandardFonts, lFirstChar, lLastChar);
               }
            }
            else if (!pAllowNotEmbedded)
            {
               pError = PDFAFontFormatErrorType.NoMatch;
            }
         }
         finally
         {
            if (lTTFont != null)
               lTTFont.Close();
         }
      }

      private static void _EmbedTTFont(Document pDoc, PDFDictionary pFontDict, ref PDFDictionary pFontDescriptor, TTFont pTTFont, MemoryStream pMemoryStream, PDFName lbaseFont, bool lAutoFixStandardFonts, int lFirstChar, int lLastChar)
      {
         if (!pFontDict.ContainsKey("FirstChar") || !pFontDict.ContainsKey("LastChar"))
         {
            pDoc.SoftDirtyObject(pFontDict);
            pFontDict["FirstChar"] = new PDFNumber(lFirstChar);
            pFontDict["LastChar"] = new PDFNumber(lLastChar);
         }

         if (pFontDescriptor == null)
         {
            pDoc.SoftDirtyObject(pFontDict);
            pFontDescriptor = new PDFDictionary();
            pFontDict["FontDescriptor"] = pDoc.AddObject(pFontDescriptor).GetXRefPtr();

            pFontDescriptor["Type"] = new PDFName("FontDescriptor");
            pFontDescriptor["FontName"] = lbaseFont;

            TTGPGlyph lCharI = pTTFont.GetGlyf('I') as TTGPGlyph;
            TTGPGlyph lCharColon = pTTFont.GetGlyf(':') as TTGPGlyph;
            bool lIsFixed = false;
            if (lCharI != null && lCharColon != null)
               lIsFixed = (lCharI.TTWidth > lCharColon.TTWidth * 2.5);

            bool lSymbolic = false;
            if (pTTFont.m_OS2 != null)
            {
               lSymbolic = (pTTFont.m_OS2.UlCodePageRange1 & 0x80000000) == 0x80000000;
            }
            else
            {
               lSymbolic = pTTFont.m_CurrentPlatformID == 3 && pTTFont.m_CurrentPlatformSpecificID == 0;
            }

            int lFlags = 0;
            if (lAutoFixStandardFonts)
               lFlags |= 1;
            if (lIsFixed)
               lFlags |= 1 << 1;
            if (lSymbolic)
               lFlags |= 1 << 2;
            else
               lFlags |= 1 << 5;
            if (pTTFont.Italic)
               lFlags |= 1 << 6;
            pFontDescriptor["Flags"] = new PDFNumber(lFlags);

            PDFArray lBBox = new PDFArray();
            lBBox.Add(new PDFNumber((int)(((float)pTTFont.m_XMin / pTTFont.m_UnitsPerEm) * 1000)));
            lBBox.Add(new PDFNumber((int)(((float)pTTFont.m_YMin / pTTFont.m_UnitsPerEm) * 1000)));
            lBBox.Add(new PDFNumber((int)(((float)pTTFont.m_XMax / pTTFont.m_UnitsPerEm) * 1000)));
            lBBox.Add(new PDFNumber((int)(((float)pTTFont.m_YMax / pTTFont.m_UnitsPerEm) * 1000)));
            pFontDescriptor["FontBBox"] = lBBox;
            pFontDescriptor["ItalicAngle"] = new PDFNumber(pTTFont.m_PostTable.ItalicAngle);
            pFontDescriptor["Ascent"] = new PDFNumber(pTTFont.Ascent);
            pFontDescriptor["Descent"] = new PDFNumber(pTTFont.Descent);

            TTGPGlyph lCharH = pTTFont.GetGlyf('H') as TTGPGlyph;
            pFontDescriptor["CapHeight"] = new PDFNumber(lCharH != null ? lCharH.Ymax - lCharH.Ymin : 0);
            pFontDescriptor["StemV"] = new PDFNumber(pTTFont.StemV);
         }

         pDoc.SoftDirtyObject(pFontDescriptor);
         pFontDescriptor.Remove("FontFile");
         pFontDescriptor.Remove("FontFile3");
         PDFStream lFontFileStream = new PDFStream();
         lFontFileStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
         lFontFileStream.Compress(pDoc, pMemoryStream);
         lFontFileStream["Length1"] = new PDFNumber((int)pMemoryStream.Length);
         pFontDescriptor["FontFile2"] = pDoc.AddObject(lFontFileStream).GetXRefPtr();
      }

      public static void ConvertToCID(Document pDoc, PDFDictionary pFontDict, PDFDictionary pFontDescriptor, TTFont pTTFont, String pBaseFont)
      {
         pDoc.UpdateVersion(1.3f);

         pDoc.SoftDirtyObject(pFontDict);
         PDFDictionary lCIDFont = pFontDict.Clone() as PDFDictionary;
         lCIDFont.Remove("FirstChar");
         lCIDFont.Remove("LastChar");
         lCIDFont["Subtype"] = new PDFName("CIDFontType2");

         PDFDictionary lCIDSystemInfo = new PDFDictionary();
         lCIDSystemInfo["Registry"] = new PDFString("Adobe", PDFStringEncodeEnum.ASCII);
         lCIDSystemInfo["Ordering"] = new PDFString("Identity", PDFStringEncodeEnum.ASCII);
         lCIDSystemInfo["Supplement"] = new PDFNumber(0);
         lCIDFont["CIDSystemInfo"] = lCIDSystemInfo;

         List<int> lUnicode = new List<int>();
         HashSet<char> lChars = new HashSet<char>();
         MemoryStream lMemoryStream = new MemoryStream();
         for (int i = 0; i < 256; i++)
         {
            int lGlyphIndex2 = pTTFont.m_CmapTable.GetIndex(i, pTTFont.m_CurrentPlatformID, pTTFont.m_CurrentPlatformSpecificID);
            if (lGlyphIndex2 > 0)
            {
               lChars.Add((char)i);
               lUnicode.Add(i);
            }

            byte lByte1 = (byte)(lGlyphIndex2 >> 8);
            byte lByte2 = (byte)lGlyphIndex2;
            lMemoryStream.WriteByte(lByte1);
            lMemoryStream.WriteByte(lByte2);
         }
         lMemoryStream.Position = 0;
         PDFStream lGlyphThing = new PDFStream();
         lGlyphThing.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
         lGlyphThing.Compress(pDoc, lMemoryStream);
         lCIDFont["CIDToGIDMap"] = pDoc.AddObject(lGlyphThing).GetXRefPtr();

         bool lNotAllChars;
         lCIDFont["W"] = pTTFont._GetWidths(pDoc, lChars, null, true, out lNotAllChars);
         lCIDFont["DW"] = new PDFNumber(1000);
         lCIDFont.Remove("Widths");

         pDoc.SoftDirtyObject(pFontDescriptor);
         pFontDescriptor["CIDSet"] = CIDSet.Encode(pDoc, lUnicode);

         pFontDict.Clear();
         pFontDict["Type"] = new PDFName("Font");
         pFontDict["Subtype"] = new PDFName("Type0");
         String lBaseFont;
         if (pBaseFont.IndexOf('+') == 6)
         {
            String lSubsetFormat = pDoc.FontCatalog.GenerateSubsetPrefix();
            lBaseFont = lSubsetFormat + pBaseFont.Substring(6) + "-CID";
         }
         else
            lBaseFont = pBaseFont + "-CID";
         pFontDict["BaseFont"] = new PDFName(lBaseFont);

         if (lCIDFont.ContainsKey("ToUnicode"))
         {
            pFontDict["ToUnicode"] = lCIDFont["ToUnicode"];
            lCIDFont.Remove("ToUnicode");
         }

         if (lCIDFont.ContainsKey("Name"))
         {
            pFontDict["Name"] = lCIDFont["Name"];
            lCIDFont.Remove("Name");
         }

         StringBuilder lCIDMap = new StringBuilder();
         lCIDMap.AppendLine("/CIDInit /ProcSet findresource begin");
         lCIDMap.AppendLine("12 dict begin");
         lCIDMap.AppendLine("begincmap");
         lCIDMap.AppendLine("/CIDSystemInfo 3 dict dup begin");
         lCIDMap.AppendLine("/Registry (Adobe) def");
         lCIDMap.AppendLine("/Ordering (Identity) def");
         lCIDMap.AppendLine("/Supplement 0 def");
         lCIDMap.AppendLine("end def");
         lCIDMap.AppendLine("/CMapName /OneByteIdentityH def");
         lCIDMap.AppendLine("/CMapVersion 1.000 def");
         lCIDMap.AppendLine("/CMapType 1 def");
         lCIDMap.AppendLine("/UIDOffset 0 def");
         lCIDMap.AppendLine("/XUID [1 10 25404 9999] def");
         lCIDMap.AppendLine("/WMode 0 def");
         lCIDMap.AppendLine("1 begincodespacerange");
         lCIDMap.AppendLine("<00> <FF>");
         lCIDMap.AppendLine("endcodespacerange");
         lCIDMap.AppendLine("1 begincidrange");
         lCIDMap.AppendLine("<00> <FF> 0");
         lCIDMap.AppendLine("endcidrange");
         lCIDMap.AppendLine("endcmap");
         lCIDMap.AppendLine("CMapName currentdict /CMap defineresource pop");
         lCIDMap.AppendLine("end");
         lCIDMap.AppendLine("end");

         byte[] lBytes = PDFUtil.StrToByte(lCIDMap.ToString());
         lMemoryStream = new MemoryStream(lBytes);
         PDFStream lCMapStream = new PDFStream();
         lCMapStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
         lCMapStream.Compress(pDoc, lMemoryStream);
         lCMapStream["Type"] = new PDFName("CMap");
         lCMapStream["CMapName"] = new PDFName("OneByteIdentityH");
         lCMapStream["CIDSystemInfo"] = lCIDSystemInfo;

         pFontDict["Encoding"] = pDoc.AddObject(lCMapStream).GetXRefPtr();

         PDFArray lDescendents = new PDFArray();
         lDescendents.Add(pDoc.AddObject(lCIDFont).GetXRefPtr());
         pFontDict["DescendantFonts"] = lDescendents;
      }

      public static TTFont FindFontMatch(Document pDoc, PDFDictionary pFontDict, PDFDictionary pFontDescriptor, String pBaseFont)
      {
         float lAvgWidth = 0;
         float lFBBoxLowerLeftX = 0;
         float lFBBoxLowerLeftY = 0;
         float lFBBoxUpperRightX = 0;
         float lFBBoxUpperRightY = 0;

         if (pFontDescriptor != null)
         {
            PDFNumber lAvgWidthO = pDoc.ParseObject(pFontDescriptor["AvgWidth"]) as PDFNumber;
            lAvgWidth = lAvgWidthO != null ? lAvgWidthO.ValueFloat : 0;
            PDFObject lFBBoxO = pDoc.ParseObject(pFontDescriptor["FontBBox"]);
            if (lFBBoxO != null && lFBBoxO is PDFArray)
            {
               PDFArray lFBBox = lFBBoxO as PDFArray;
               lFBBoxLowerLeftX = (lFBBox[0] as PDFNumber).ValueFloat;
               lFBBoxLowerLeftY = (lFBBox[1] as PDFNumber).ValueFloat;
               lFBBoxUpperRightX = (lFBBox[2] as PDFNumber).ValueFloat;
               lFBBoxUpperRightY = (lFBBox[3] as PDFNumber).ValueFloat;
            }
         }

         SystemFontItem lMatch = pDoc.Documents.FontCache.MatchFont(pBaseFont, lAvgWidth, lFBBoxLowerLeftX, lFBBoxLowerLeftY, lFBBoxUpperRightX, lFBBoxUpperRightY, false) as SystemFontItem;
         if (lMatch != null)
         {
            String lMatchFileName = lMatch.FileName.ToLower();

            if (File.Exists(lMatchFileName))
            {
               switch (Path.GetExtension(lMatchFileName))
               {
                  case ".ttf":
                     {
                        FileStream lFileStream = new FileStream(lMatchFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                        return TTFont.FromStream(new FontServiceProvider(), lFileStream, false, false);
                     }
                  case ".ttc":
                     {
                        FileStream lFileStream = new FileStream(lMatchFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                        TTCollection lTTCollection = TTCollection.FromStream(new FontServiceProvider(), lFileStream);
                        return lTTCollection[lMatch.CollectionIndex];
                     }
               }
            }
         }
         return null;
      }

      public static TTFont LoadFontFile2(Document pDoc, PDFDictionary pFontDict, PDFDictionary pFontDescriptor, String pBaseFont)
      {
         if (pFontDescriptor == null)
         {
            return null;
         }

         TTFont lTTFont = null;
         if (pFontDescriptor.ContainsKey("FontFile2"))
         {
            PDFStream lFontFile2 = pDoc.ParseObject(pFontDescriptor["FontFile2"]) as PDFStream;
            if (lFontFile2 != null)
            {
               PDFNumber lLengthNumber = pDoc.ParseObject(lFontFile2["Length"]) as PDFNumber;
               int lLength = lLengthNumber != null ? lLengthNumber.ValueInt : -1;
               PDFNumber lLength1Number = pDoc.ParseObject(lFontFile2["Length1"]) as PDFNumber;
               int lLength1 = lLength1Number != null ? lLength1Number.ValueInt : -1;
               if (lLength1 == lLength)
                  lLength1 = -1;

               if (lLength > 0)
                  lFontFile2.TrimToLength(pDoc, false);
               Stream lFontFile2Stream = lFontFile2.DeCompress(pDoc);
               MemoryStream lMemoryStream = null;
               if (lLength1 > 0)
                  lMemoryStream = new MemoryStream(lLength1);
               else
                  lMemoryStream = new MemoryStream();

               byte[] lBytes = new byte[4096];
               int lBytesRead = -1;
               int lBytesReadSoFar = 0;
               while (lBytesRead != 0)
               {
                  try
                  {
                     Array.Clear(lBytes, 0, lBytes.Length);
                     lBytesRead = lFontFile2Stream.Read(lBytes, 0, 4096);
                  }
                  catch (ICSharpCode.SharpZipLib.SharpZipBaseException)
                  {
                     // The inflater can fail on the final uneven block; the buffer was cleared
                     // before reading, so trim the trailing zero bytes to find what was read.
                     lBytesRead = 4096;
                     while (lBytesRead > 0 && lBytes[--lBytesRead] == 0)
                     {
                     }
                  }

                  if (lBytesRead != 0)
                     lMemoryStream.Write(lBytes, 0, lBytesRead);

                  lBytesReadSoFar += lBytesRead;
                  if (lLength1 > 0 && lBytesReadSoFar >= lLength1)
                  {
                     lMemoryStream.SetLength(lLength1);
                     break;
                  }
               }
               lFontFile2Stream.Close();
               lMemoryStream.Position = 0;

               bool lSubset = pBaseFont != null && pBaseFont.IndexOf('+') == 6;
               lTTFont = TTFont.FromStream(new FontServiceProvider(), lMemoryStream, lSubset, false);
            }
         }

         return lTTFont;
      }

#endif

      public static void GenerateOCRFont(Stream pStream, String pFontName, Dictionary<Char, float> pCharWidthSet)
      {
         TTWriteStream lTTWriteStream = new TTWriteStream(pStream);

         List<int> lUnicode = new List<int>();

         foreach (Char lChar in pCharWidthSet.Keys)
         {
            lUnicode.Add(lChar);
         }
         lUnicode.Sort();

         ushort lMaxW = 0;
         int lTotalW = 0;

         for (int i = 0; i < lUnicode.Count; i++)
         {
            int lW = (int)(pCharWidthSet[(Char)lUnicode[i]] * 2048);
            if (lW > lMaxW)
               lMaxW = (ushort)lW;

            lTotalW += lW;
         }
         lTotalW /= lUnicode.Count;

         bool lFixed = lTotalW == lMaxW;

         // Offset Table ---------------------------------
         ushort lNumberOfTables = 10;

         // ---------------------------------- Scaler Type
         lTTWriteStream.WriteFixed(1f);

         // -------------------------------- numTables ush.
         lTTWriteStream.WriteUShort(lNumberOfTables);

         // ------------------------------ searchRange ush.
         lTTWriteStream.WriteUShort(128);

         // ------------------------------ entrySelector ush.
         lTTWriteStream.WriteUShort(3);

         // ------------------------------ rangeShift ush.
         lTTWriteStream.WriteUShort(160);

         // Tables
         // --------- First Table Offset
         long TABLE_START = lTTWriteStream.Position;

         int lEachReserveSize = lNumberOfTables * 16;

         for (int i = 0, n = lEachReserveSize; i < n; i++)
         {
            lTTWriteStream.WriteByte(0);
         }

         uint lChecksum = 0;

         // Tag head --------------------------------------
         long lCurPos = lTTWriteStream.Position;
         lTTWriteStream.WriteFixed(1f); // Version
         lTTWriteStream.WriteFixed(1f); // fontRevision
         long lHead_CheckSumAdjustmentPOS = lTTWriteStream.Position;
         lTTWriteStream.WriteULong(0);
         lTTWriteStream.WriteULong(0x5F0F3CF5); // magicNumber
         lTTWriteStream.WriteUShort(0); // flags
         lTTWriteStream.WriteUShort(2048); // unitsPerEm

         DateTime lNow = System.DateTime.Now;
         lTTWriteStream.WriteDateTime(lNow); // created
         lTTWriteStream.WriteDateTime(lNow); // modified

         lTTWriteStream.WriteShort(0); // xMin
         lTTWriteStream.WriteShort(0); // yMin
         lTTWriteStream.WriteShort((short)lMaxW); // xMax
         lTTWriteStream.WriteShort(2048); // yMax

         // macStyle
         lTTWriteStream.WriteUShort(0);

         // lowestRecPPEM
         lTTWriteStream.WriteUShort(8);

         // fontDirectionHint
         lTTWriteStream.WriteShort(0);

         // indexToLocFormat
         lTTWriteStream.WriteShort(0);

         // glyphDataFormat
         lTTWriteStream.WriteShort(0);

         lChecksum += WriteFontTable(lTTWriteStream, HEAD, lCurPos, TABLE_START, 0);
         // -----------------------------------------------
         // Tag maxp --------------------------------------
         lCurPos = lTTWriteStream.Position;
         lTTWriteStream.WriteFixed(1f);

         // numGlyphs
         lTTWriteStream.WriteUShort((ushort)(pCharWidthSet.Count + 1));

         // maxPoints
         lTTWriteStream.WriteUShort(0);

         // maxContours
         lTTWriteStream.WriteUShort(0);

         // maxCompositePoints
         lTTWriteStream.WriteUShort(0);

         // maxCompositeContours
         lTTWriteStream.WriteUShort(0);

         // maxZones
         lTTWriteStream.WriteUShort(1);

         // maxTwilightPoints
         lTTWriteStream.WriteUShort(0);

         // maxStorage
         lTTWriteStream.WriteUShort(0);

         // maxFunctionDefs
         lTTWriteStream.WriteUShort(0);

         // maxInstructionDefs
         lTTWriteStream.WriteUShort(0);

         // maxStackElements
         lTTWriteStream.WriteUShort(0);

         // maxSizeOfInstructions
         lTTWriteStream.WriteUShort(0);

         // maxComponentElements
         lTTWriteStream.WriteUShort(0);

         // maxComponentDepth
         lTTWriteStream.WriteUShort(1);

         lChecksum += WriteFontTable(lTTWriteStream, MAXP, lCurPos, TABLE_START, 1);
         // -----------------------------------------------

         // Tag glyf --------------------------------------
         lCurPos = lTTWriteStream.Position;

         lChecksum += WriteFontTable(lTTWriteStream, GLYF, lCurPos, TABLE_START, 2);
         // -----------------------------------------------

         // Tag loca --------------------------------------
         lCurPos = lTTWriteStream.Position;
         for (int i = 0; i < pCharWidthSet.Count + 2; i++)
         {
            lTTWriteStream.WriteUShort(0);
         }

         lChecksum += WriteFontTable(lTTWriteStream, LOCA, lCurPos, TABLE_START, 3);
         // -----------------------------------------------
         // Tag cmap --------------------------------------
         lCurPos = lTTWriteStream.Position;
         // version, numberSubtables
         lTTWriteStream.WriteUShort(0);
         lTTWriteStream.WriteUShort(1);

         // platform, specific, offset
         lTTWriteStream.WriteUShort(3);
         lTTWriteStream.WriteUShort(1);
         lTTWriteStream.WriteULong((uint)(lTTWriteStream.Position - lCurPos + 4));

         // format, length, language, segCountX2, searchRange, entrySelector, rangeShift, 
         // endCount[segCount], reservedPad, startCount[segCount], idDelta[segCount],
         // idRangeOffset[segCount]

         lTTWriteStream.WriteUShort(4);

         List<int> lStartRanges = new List<int>();
         List<int> lEndRanges = new List<int>();
         int lRangeEnd = -1;
         int lRangeStart = -1;

         foreach (int i in lUnicode)
         {
            if (lRangeEnd < 0)
            {
               lRangeEnd = i;
               lRangeStart = i;
               continue;
            }

            if (i != lRangeEnd + 1)
            {
               lStartRanges.Add(lRangeStart);
               lEndRanges.Add(lRangeEnd);
               lRangeStart = i;
            }
            lRangeEnd = i;
         }

         lStartRanges.Add(lRangeStart);
         lEndRanges.Add(lRangeEnd);
         lStartRanges.Add(65535);
         lEndRanges.Add(65535);

         ushort lSegCount = (ushort)lStartRanges.Count;
         ushort lSubtableLength = (ushort)(16 + 8 * lSegCount);
         lTTWriteStream.WriteUShort(lSubtableLength);

         lTTWriteStream.WriteUShort(0);
         lTTWriteStream.WriteUShort((ushort)(lSegCount * 2));

         ushort lPowerOn2 = (ushort)(2 * Math.Pow(2, Math.Floor(Math.Log((double)lSegCount, 2))));
         lTTWriteStream.WriteUShort(lPowerOn2);
         lTTWriteStream.WriteUShort((ushort)(Math.Log((double)(lPowerOn2 / 2), 2)));
         lTTWriteStream.WriteUShort((ushort)(2 * lSegCount - lPowerOn2));

         // endCountArray
         for (int j = 0; j < lSegCount; j++)
         {
            lTTWriteStream.WriteUShort((ushort)lEndRanges[j]);
         }

         // reservedPad
         lTTWriteStream.WriteUShort(0);

         // startCountArray
         for (int j = 0; j < lSegCount; j++)
         {
            lTTWriteStream.WriteUShort((ushort)lStartRanges[j]);
         }

         // idDeltaArray
         for (int j = 0; j < lSegCount; j++)
         {
            ushort lStart = (ushort)lStartRanges[j];
            if (lStart == 65535)
            {
               lTTWriteStream.WriteUShort((ushort)0);
               continue;
            }
            int lCharId = lUnicode.IndexOf(lStart);
            lTTWriteStream.WriteUShort((ushort)(lCharId - lStart + 1));
         }

         // idRangeOffset
         for (int j = 0; j < lSegCount; j++)
         {
            lTTWriteStream.WriteUShort(0);
         }

         lChecksum += WriteFontTable(lTTWriteStream, CMAP, lCurPos, TABLE_START, 4);
         // -----------------------------------------------

         // Tag hmtx --------------------------------------
         lCurPos = lTTWriteStream.Position;

         // .notdef
         lTTWriteStream.WriteUShort(0);
         lTTWriteStream.WriteUShort(0);

         for (int i = 0; i < lUnicode.Count; i++)
         {
            ushort lAdvance = (ushort)(pCharWidthSet[(Char)lUnicode[i]] * 2048);
            lTTWriteStream.WriteUShort(lAdvance);
            lTTWriteStream.WriteUShort(0); // lsb
         }

         lChecksum += WriteFontTable(lTTWriteStream, HMTX, lCurPos, TABLE_START, 5);
         // -----------------------------------------------

         // Tag hhea --------------------------------------
         lCurPos = lTTWriteStream.Position;

         // Version
         lTTWriteStream.WriteFixed(1.0f);

         // Ascender
         lTTWriteStream.WriteShort(2048);

         // Descender
         lTTWriteStream.WriteShort(0);

         // lineGap
         lTTWriteStream.WriteShort(0);

         // advanceWidthMax
         lTTWriteStream.WriteUShort(lMaxW);

         // minLeftSideBearing
         lTTWriteStream.WriteShort(0);

         // minRightSideBearing
         lTTWriteStream.WriteShort(0);

         // xMaxExtent
         lTTWriteStream.WriteShort((short)lMaxW);

         // caretSlopeRise
         lTTWriteStream.WriteShort(1);

         // caretSlopeRun
         lTTWriteStream.WriteShort(0);

         // caretOffset and reserved
         for (int i = 0; i < 5; i++)
            lTTWriteStream.WriteShort(0);

         // metricDataFormat
         lTTWriteStream.WriteShort(0);

         // numberOfHMetrics
         lTTWriteStream.WriteUShort((ushort)(pCharWidthSet.Count + 1));

         lChecksum += WriteFontTable(lTTWriteStream, HHEA, lCurPos, TABLE_START, 6);
         // -----------------------------------------------

         // Tag post --------------------------------------
         lCurPos = lTTWriteStream.Position;

         lTTWriteStream.WriteFixed(2.0f);

         lTTWriteStream.WriteFixed(0.0f);

         lTTWriteStream.WriteShort(0);

         lTTWriteStream.WriteShort(0);

         lTTWriteStream.WriteULong((uint)(lFixed ? 1 : 0));

         lTTWriteStream.WriteULong(0);

         lTTWriteStream.WriteULong(0);

         lTTWriteStream.WriteULong(0);

         lTTWriteStream.WriteULong(0);

         lTTWriteStream.WriteUShort((ushort)(pCharWidthSet.Count + 1));

         lTTWriteStream.WriteUShort(0);

         List<String> lGlyphNamesNotInStandardMac = new List<string>();
         // glyphNameIndex
         for (int i = 0; i < lUnicode.Count; i++)
         {
            CharCatalog.TryLookupGlyph(lUnicode[i], out String lGlyphName);
            if (lGlyphName == null)
               lGlyphName = "";

            int lIndex = Array.IndexOf(TTPost.s_StandardGlyphNames, lGlyphName);
            if (lIndex >= 0)
               lTTWriteStream.WriteUShort((ushort)lIndex);
            else
            {
               lTTWriteStream.WriteUShort((ushort)(lGlyphNamesNotInStandardMac.Count + 258));
               lGlyphNamesNotInStandardMac.Add(lGlyphName);
            }
         }
         foreach (String lGlyphName in lGlyphNamesNotInStandardMac)
         {
            lTTWriteStream.WriteUByte((byte)lGlyphName.Length);
            lTTWriteStream.WriteString(lGlyphName);
         }

         lChecksum += WriteFontTable(lTTWriteStream, POST, lCurPos, TABLE_START, 7);
         // -----------------------------------------------
         // Tag name --------------------------------------
         lCurPos = lTTWriteStream.Position;

         // format, count, stringOffset
         lTTWriteStream.WriteUShort(0);
         lTTWriteStream.WriteUShort(8);
         lTTWriteStream.WriteUShort(102);

         List<String> lNameStrings = new List<String>();
         int lNextStart = 0;
         lNextStart += _WriteNameStrOnOFS2(lTTWriteStream, lNextStart, "", 0, lNameStrings);
         lNextStart += _WriteNameStrOnOFS2(lTTWriteStream, lNextStart, pFontName, 1, lNameStrings);
         lNextStart += _WriteNameStrOnOFS2(lTTWriteStream, lNextStart, "Regular", 2, lNameStrings);
         lNextStart += _WriteNameStrOnOFS2(lTTWriteStream, lNextStart, pFontName + " 1.00", 3, lNameStrings);
         lNextStart += _WriteNameStrOnOFS2(lTTWriteStream, lNextStart, pFontName, 4, lNameStrings);
         lNextStart += _WriteNameStrOnOFS2(lTTWriteStream, lNextStart, "1.00", 5, lNameStrings);
         lNextStart += _WriteNameStrOnOFS2(lTTWriteStream, lNextStart, pFontName, 6, lNameStrings);
         lNextStart += _WriteNameStrOnOFS2(lTTWriteStream, lNextStart, "", 7, lNameStrings);

         foreach (String lNameString in lNameStrings)
         {
            foreach (Char lChar in lNameString)
            {
               ushort lCode = lChar;
               lTTWriteStream.WriteUByte((byte)(lCode >> 8));
               lTTWriteStream.WriteUByte((byte)lCode);
            }
         }

         lChecksum += WriteFontTable(lTTWriteStream, NAME, lCurPos, TABLE_START, 8);

         // -----------------------------------------------
         // Tag os/2 --------------------------------------
         lCurPos = lTTWriteStream.Position;

         lTTWriteStream.WriteUShort(1);

         lTTWriteStream.WriteShort((short)lTotalW);
         lTTWriteStream.WriteShort(400);
         lTTWriteStream.WriteShort(5);
         lTTWriteStream.WriteShort(8);
         lTTWriteStream.WriteShort(205);
         lTTWriteStream.WriteShort(205);
         lTTWriteStream.WriteShort(0);
         lTTWriteStream.WriteShort(0);
         lTTWriteStream.WriteShort(205);
         lTTWriteStream.WriteShort(205);
         lTTWriteStream.WriteShort(0);
         lTTWriteStream.WriteShort(0);
         lTTWriteStream.WriteShort(102);
         lTTWriteStream.WriteShort(530);
         lTTWriteStream.WriteShort(0);

         // panose
         for (int i = 0; i < 10; i++)
            lTTWriteStream.WriteUByte(0);

         lTTWriteStream.WriteULong(1);

         lTTWriteStream.WriteULong(0);
         lTTWriteStream.WriteULong(0);
         lTTWriteStream.WriteULong(0);
         for (int i = 0; i < 4; i++)
            lTTWriteStream.WriteByte(0x20);

         lTTWriteStream.WriteUShort(0);
         lTTWriteStream.WriteUShort((ushort)(32));
         lTTWriteStream.WriteUShort((ushort)(lUnicode[(lUnicode.Count - 1)]));
         lTTWriteStream.WriteShort(2048);
         lTTWriteStream.WriteShort(0);
         lTTWriteStream.WriteShort(0);
         lTTWriteStream.WriteShort(2048);
         lTTWriteStream.WriteShort(0);
         lTTWriteStream.WriteULong(1);
         lTTWriteStream.WriteULong(0);

         lChecksum += WriteFontTable(lTTWriteStream, OS_2, lCurPos, TABLE_START, 9);
         // ------------------------------------------------

         lChecksum = 0xB1B0AFBA - lChecksum;
         lTTWriteStream.Position = lHead_CheckSumAdjustmentPOS;
         lTTWriteStream.WriteULong(lChecksum);
      }

      static int _WriteNameStrOnOFS2(TTWriteStream pTTWriteStream, int pNextStart, string pString, int pNameID, List<String> pWrittenStrings)
      {
         pTTWriteStream.WriteUShort(3);
         pTTWriteStream.WriteUShort(1);
         pTTWriteStream.WriteUShort(0);
         pTTWriteStream.WriteUShort((ushort)pNameID);
         pTTWriteStream.WriteUShort((ushort)(pString.Length * 2));
         pTTWriteStream.WriteUShort((ushort)pNextStart);

         pWrittenStrings.Add(pString);

         return pString.Length * 2;
      }

      static uint WriteFontTable(TTWriteStream pTTWriteStream, string pTag, long pStartFile, long pTableStart, int pTableIndex)
      {
         long lEndFile = pTTWriteStream.Position;
         uint lLength = (uint)(lEndFile - pStartFile);

         // 4byte align
         uint m = (uint)((lLength + 3) & ~3) / 4u;

         // Checksum
         uint lSum = 0;
         PadForPDF(pTTWriteStream);

         lEndFile = pTTWriteStream.Position;
         pTTWriteStream.Position = pStartFile;
         for (int i = 0; i < m; i++)
         {
            byte lz = (byte)pTTWriteStream.ReadByte();
            byte ly = (byte)pTTWriteStream.ReadByte();
            byte lx = (byte)pTTWriteStream.ReadByte();
            byte lw = (byte)pTTWriteStream.ReadByte();
            uint g = (uint)(lw + (lx << 8) + (ly << 16) + (lz << 24));
            lSum += g;
         }
         pTTWriteStream.Position = pTableStart + pTableIndex * 16;

         pTTWriteStream.WriteString(pTag);

         pTTWriteStream.WriteULong(lSum);
         pTTWriteStream.WriteULong((uint)pStartFile);
         pTTWriteStream.WriteULong(lLength);

         pTTWriteStream.Position = lEndFile;

         return lSum;
      }

      static void PadForPDF(TTWriteStream lTTWriteStream)
      {
         int lPad = 4 - (int)(lTTWriteStream.Position % 4);
         if (lPad < 4)
         {
            // Pad to the next multiple of 4, but never add a full 4 bytes when already aligned.
            for (int i = 0; i < lPad; i++)
            {
               lTTWriteStream.WriteByte(0);
            }
         }
      }

      public void Save(Stream pStream, HashSet<Char> pCharSet, bool pReduceCmap)
      {
         TTWriteStream lTTWriteStream = new TTWriteStream(pStream);
         List<TDE> lTableEntries = new List<TDE>();

         for (int i = 0; i < m_TableDirectoryEntries.Length; i++)
         {
            TDE lTDE = m_TableDirectoryEntries[i];
            switch (lTDE.Tag)
            {
               case TTFont.OS_2:
               case TTFont.CMAP:
               case TTFont.CVT:
               case TTFont.FPGM:
               case TTFont.GLYF:
               case TTFont.HEAD:
               case TTFont.HHEA:
               case TTFont.HMTX:
               case TTFont.LOCA:
               case TTFont.MAXP:
               case TTFont.NAME:
               case TTFont.POST:
               case TTFont.PREP:
                  lTableEntries.Add(lTDE);
                  break;
            }
         }

         ushort lNumberOfTables = (ushort)lTableEntries.Count;

         // Offset Table ---------------------------------
         // ---------------------------------- Scaler Type
         lTTWriteStream.WriteFixed(m_Version);

         // -------------------------------- numTables ush.
         lTTWriteStream.WriteUShort(lNumberOfTables);

         // ------------------------------ searchRange ush.
         lTTWriteStream.WriteUShort(m_SearchRange);

         // ------------------------------ entrySelector ush.
         lTTWriteStream.WriteUShort(m_EntrySelector);

         // ------------------------------ rangeShift ush.
         lTTWriteStream.WriteUShort(m_RangeShift);
         // -----------------------------------------------
         // Tables 
         // --------- First Table Offset
         long TABLE_START = lTTWriteStream.Position;

         int lEachReserveSize = lNumberOfTables * 16;

         for (int i = 0, n = lEachReserveSize; i < n; i++)
         {
            lTTWriteStream.WriteUByte(0);
         }

         PadForPDF(lTTWriteStream);

         long TABLE_INFORMATION_START = lTTWriteStream.Position;

         Dictionary<TDE, uint> lTagLength = new Dictionary<TDE, uint>();

         int[] lLocaArray = null;
         uint lLengthOfTable = 0;
         foreach (TDE lTDE in lTableEntries)
         {
            switch (lTDE.Tag)
            {
               case TTFont.GLYF:
                  if (pCharSet != null)
                  {
                     // Cannot cache since our reduction will change based on document (pCharSet)
                     HashSet<int> lUniqueGlyphNumbers = new HashSet<int>();
                     foreach (Char lChar in pCharSet)
                     {
                        int lCode = lChar;
                        int lGlyphNumIndex = m_CmapTable.GetIndex(lCode, m_CurrentPlatformID, m_CurrentPlatformSpecificID);
                        int lOffs, lOffsEnd;
                        if (!GetGlyphOffsets(lGlyphNumIndex, out lOffs, out lOffsEnd))
                           continue;
                        lUniqueGlyphNumbers.Add(lGlyphNumIndex);
                        if (lOffs != lOffsEnd)
                        {
                           HashSet<int> lSubglyphs = new HashSet<int>();
                           m_GlyfTable.ProcessFindCompositeGlyphs(lOffs, lOffsEnd, lSubglyphs);
                           foreach (int i in lSubglyphs)
                           {
                              if (i >= 0 && i < m_Loca.Length - 1 && !lUniqueGlyphNumbers.Contains(i))
                                 lUniqueGlyphNumbers.Add(i);
                           }
                        }
                     }
                     List<int> lUniqueGlyphList = new List<int>(lUniqueGlyphNumbers);
                     lUniqueGlyphList.Sort();
                     lLocaArray = new int[m_Loca.Length];
                     int lLastLoca = 0;
                     uint lGlyphTableLen = 0;
                     foreach (int i in lUniqueGlyphList)
                     {
                        int lOffs = m_Loca[i];
                        int lOffsEnd = m_Loca[i + 1];
                        if (lOffs != lOffsEnd)
                        {
                           CacheGlyphTable(lLastLoca, i, lTTWriteStream, lLocaArray, ref lGlyphTableLen);
                           lLastLoca = i;
                        }
                     }
                     int lLastLocaReal = lLocaArray[lLastLoca + 1];
                     for (int i = lLastLoca + 2; i < lLocaArray.Length; i++)
                     {
                        lLocaArray[i] = lLastLocaReal;
                     }
                     lTagLength.Add(lTDE, lGlyphTableLen);
                     PadForPDF(lTTWriteStream);
                  }
                  else
                  {
                     goto default;
                  }
                  break;
               case TTFont.LOCA:
                  if (pCharSet != null)
                  {
                     lLengthOfTable = 0;
                     for (int i = 0; i < lLocaArray.Length; i++)
                     {
                        switch (m_IndexToLocFormat)
                        {
                           case 0:
                              {
                                 ushort lUShort = (ushort)(lLocaArray[i] / 2);
                                 lTTWriteStream.WriteUShort(lUShort);
                                 lLengthOfTable += 2;
                                 break;
                              }
                           default:
                           case 1:
                              lTTWriteStream.WriteLong(lLocaArray[i]);
                              lLengthOfTable += 4;
                              break;
                        }
                     }
                     lTagLength.Add(lTDE, lLengthOfTable);
                     PadForPDF(lTTWriteStream);
                  }
                  else
                  {
                     goto default;
                  }
                  break;
               case TTFont.NAME:
                  m_NameTable.RemakeTable(lTTWriteStream, m_CurrentPlatformID, m_CurrentPlatformSpecificID, out lLengthOfTable);
                  lTagLength.Add(lTDE, lLengthOfTable);
                  PadForPDF(lTTWriteStream);
                  break;
               case TTFont.CMAP:
                  if (pReduceCmap)
                  {
                     m_CmapTable.Reduce(lTTWriteStream, m_CurrentPlatformID, m_CurrentPlatformSpecificID, out lLengthOfTable);
                     lTagLength.Add(lTDE, lLengthOfTable);
                     PadForPDF(lTTWriteStream);
                  }
                  else
                  {
                     goto default;
                  }
                  break;
               default:
                  byte[] lBuffer = lTDE.GetBuffer(m_TTReadStream);
                  lTagLength.Add(lTDE, lTDE.Length);
                  lTTWriteStream.WriteBytes(lBuffer, lBuffer.Length);
                  PadForPDF(lTTWriteStream);
                  break;
            }
         }

         uint lChecksumHead = 0;
         long lHead_CheckSumAdjustmentPOS = 0;
         uint lRealOffset = (uint)TABLE_INFORMATION_START;
         lTTWriteStream.Position = TABLE_START;
         for (int i = 0; i < lTableEntries.Count; i++)
         {
            TDE lTDE = lTableEntries[i];

            String lTag = lTDE.Tag;
            uint lLength = lTagLength[lTDE];
            uint lTagCheckSum = 0;

            long lEntryPos = lTTWriteStream.Position;
            lTTWriteStream.Position = lRealOffset;

            if (lTag == TTFont.HEAD)
            {
               // The checksum adjustment is zeroed before the checksums are calculated
               lHead_CheckSumAdjustmentPOS = lRealOffset;
               lTTWriteStream.Position += 8;
               for (int k = 0; k < 4; k++)
                  lTTWriteStream.WriteByte(0);
               lTTWriteStream.Position = lRealOffset;
            }

            uint lFixedLength = (uint)((lLength + 3) & ~3) / 4u;

            for (int k = 0; k < lFixedLength; k++)
            {
               byte lz = (byte)lTTWriteStream.ReadByte();
               byte ly = (byte)lTTWriteStream.ReadByte();
               byte lx = (byte)lTTWriteStream.ReadByte();
               byte lw = (byte)lTTWriteStream.ReadByte();
               uint g = (uint)(lw + (lx << 8) + (ly << 16) + (lz << 24));
               lTagCheckSum += g;
            }
            lChecksumHead += lTagCheckSum;

            lTTWriteStream.Position = lEntryPos;
            lTTWriteStream.WriteString(lTag);
            lTTWriteStream.WriteULong(lTagCheckSum);
            lTTWriteStream.WriteULong(lRealOffset);
            lTTWriteStream.WriteULong(lLength);

            lRealOffset += lLength;
            uint lPad = 4 - lRealOffset % 4;
            if (lPad == 4)
               lPad = 0;
            lRealOffset += lPad;
         }

         if (lHead_CheckSumAdjustmentPOS > 0)
         {
            lChecksumHead = 0xB1B0AFBA - lChecksumHead;
            lTTWriteStream.Position = lHead_CheckSumAdjustmentPOS + 8;
            lTTWriteStream.WriteULong(lChecksumHead);
         }
      }

      void CacheGlyphTable(int pLoca, int pTargetLoca, TTWriteStream pStreamRecipient, int[] pLocaArray, ref uint pGlyphTableLen)
      {
         int pBegLoca = m_Loca[pTargetLoca];
         int pEndLoca = m_Loca[pTargetLoca + 1];

         if (pBegLoca != pEndLoca)
         {
            m_TTReadStream.Position = m_GlyfTable.TDE.Offset + pBegLoca;
            byte[] lBuffer = new byte[pEndLoca - pBegLoca];
            m_TTReadStream.Read(lBuffer, 0, lBuffer.Length);

            pLocaArray[pTargetLoca] = (int)pGlyphTableLen;
            pStreamRecipient.WriteBytes(lBuffer, lBuffer.Length);
            pGlyphTableLen += (uint)lBuffer.Length;
            pLocaArray[pTargetLoca + 1] = (int)pGlyphTableLen;
         }

         if (pLoca + 1 < pTargetLoca)
         {
            int lStartValue = pLocaArray[pLoca + 1];
            for (int j = pLoca + 2; j < pTargetLoca; j++)
            {
               pLocaArray[j] = lStartValue;
            }
         }
      }

      internal int UnitsPerEm { get { return m_UnitsPerEm; } }
      internal ushort MaxZones { get { return m_MaxZones; } }
      internal ushort MaxTwilightPoints { get { return m_MaxTwilightPoints; } }
      internal float ReferenceUnits { get { return m_ReferenceUnits; } }
      internal float UnitsPerInchOnScreen { get { return m_UnitsPerInchOnScreen; } }
      internal int UnitsPerEm_OnScreen { get { return m_UnitsPerEm_1Inch; } }
      // the hinting size (_ReadHead): the glyphs are hinted at ReferenceUnits points on the screen's DPI, i.e. at
      // UnitsPerEm_OnScreen pixels per em; one font unit is then UnitsPerInchOnScreen (= ppem / unitsPerEm) pixels
      internal float PointSize { get { return m_ReferenceUnits; } }
      internal int PixelsPerEm { get { return m_UnitsPerEm_1Inch; } }
      internal float PixelFactor { get { return m_UnitsPerInchOnScreen; } }
      internal float GetScale() { return m_UnitsPerInchOnScreen; }

      float _GetWidth(int pCode)
      {
         int lCharCode = pCode;

         if (m_CmapTable != null)
         {
            lCharCode = m_CmapTable.GetIndex(pCode, m_CurrentPlatformID, m_CurrentPlatformSpecificID);
         }

         if (lCharCode >= m_LongHorMedtric.Length)
            return 0;

         return ((float)m_LongHorMedtric[lCharCode].AdvanceWidth / m_UnitsPerEm);
      }

      internal int LongHorMetricCount { get { return m_LongHorMedtric.Length; } }

      internal LongHorMetric GetLongHorMetric(int index)
      {
         return m_LongHorMedtric[index];
      }

      public override float GetWidth(IEncoding pEncoding, int pCode)
      {
         TTEncoding lTTEncoding;
         bool lLockTaken = false;
         float lWidth;
         try
         {
            System.Threading.Monitor.Enter(syncRoot, ref lLockTaken);
            lTTEncoding = pEncoding as TTEncoding;

            int lCharCode = 0;
            if (lTTEncoding.EncodeCodeToCode.ContainsKey(pCode))
               lCharCode = lTTEncoding.EncodeCodeToCode[pCode];
            lWidth = _GetWidth(lCharCode);
         }
         finally
         {
            if (lLockTaken)
               System.Threading.Monitor.Exit(syncRoot);
         }

         return lWidth;
      }

      public override float GetWidth(int pCode)
      {
         int lCharCode;
         bool lLockTaken = false;
         float lWidth;
         try
         {
            System.Threading.Monitor.Enter(syncRoot, ref lLockTaken);
            lCharCode = 0;
            if (s_WinCharCodeToGlyphCode.ContainsKey(pCode))
               lCharCode = s_WinCharCodeToGlyphCode[pCode];

            lWidth = _GetWidth(lCharCode);
         }
         finally
         {
            if (lLockTaken)
               System.Threading.Monitor.Exit(syncRoot);
         }

         return lWidth;
      }
      public override float GetWidthFromWindows(int pCode)
      {
         bool lLockTaken = false;
         float lWidth;
         try
         {
            System.Threading.Monitor.Enter(syncRoot, ref lLockTaken);
            lWidth = _GetWidth(pCode);
         }
         finally
         {
            if (lLockTaken)
               System.Threading.Monitor.Exit(syncRoot);
         }

         return lWidth;
      }

      public override float AdjustWidth(float pWidth)
      {
         return pWidth / 1000;
      }

      public bool Italic
      {
         get
         {
            if (m_OS2 == null)
            {
               if (m_PostScriptName != null)
                  return _HasOneOf(m_PostScriptName, "italic", "oblique");
               return false;
            }
            ushort lfsSelection = m_OS2.FsSelection;
            return (lfsSelection & 0x0001) == 0x0001;
         }
      }
      public bool Bold
      {
         get
         {
            if (m_OS2 == null)
            {
               if (m_PostScriptName != null)
                  return _HasOneOf(m_PostScriptName, "bold");
               return false;
            }

            ushort lfsSelection = m_OS2.FsSelection;
            return (lfsSelection & 0x0020) == 0x0020;
         }
      }
      public int StemV
      {
         get
         {
            GlyphMetrics lCharPeriod;
            if (TryGetGlyfMetrics('.', out lCharPeriod))
               return lCharPeriod.Width;
            else
               return 0;
         }
      }
      public int Ascent { get { return (int)(((float)m_YMax / m_UnitsPerEm) * 1000); } }
      // the font's bounding box ('head' table), in font units
      public short XMin { get { return m_XMin; } }
      public short YMin { get { return m_YMin; } }
      public short XMax { get { return m_XMax; } }
      public short YMax { get { return m_YMax; } }
      // symbolic as BuildFont decides it: the OS/2 symbol code page bit, else a (3,0) symbol cmap
      public bool IsSymbol { get { return m_OS2 != null ? (m_OS2.UlCodePageRange1 & 0x80000000) == 0x80000000 : m_CurrentPlatformID == 3 && m_CurrentPlatformSpecificID == 0; } }
      // an OpenType font whose outlines are a 'CFF ' table rather than 'glyf'
      public bool ContainsCFF { get { return Array.Exists(m_TableDirectoryEntries, t => t != null && t.Tag == CFF); } }
      public int Descent { get { return (int)(((float)m_YMin / m_UnitsPerEm) * 1000); } }

      public override bool CanEditableEmbed
      {
         get
         {
            if (m_OS2 == null)
               return true;

            short lfsType = m_OS2.FsType;
            return lfsType == 0 || (lfsType & 1 << 3) == 1 << 3;
         }
      }

      bool _HasOneOf(String pString, params String[] pSearch)
      {
         String lSearch = pString.ToLower();
         foreach (String lString in pSearch)
         {
            String lSearch2 = lString.ToLower();
            if (lSearch.Contains(lSearch2))
               return true;
         }
         return false;
      }

      public override bool SupportsCIDToGID { get { return true; } }

      // whether the cmap the font is read with maps the character to a glyph (as _GetWidth looks it up)
      public override bool HasGlyf(char unicode)
      {
         return m_CmapTable != null && m_CmapTable.GetIndex(unicode, m_CurrentPlatformID, m_CurrentPlatformSpecificID) != 0;
      }

      // a CID of a TrueType CIDFont (after any CIDToGIDMap) is a glyph index, as GetGlyf(pCode, pCID: true) reads it
      public override bool CIDMapsToGlyf(int pCID)
      {
         return pCID >= 0 && pCID < m_NumGlyphs;
      }

      // the glyph outline is built by an IGlyphBuilder (the renderer's from the font service provider, or the
      // caller's, e.g. a triangulating builder for 3D text), as the newer Type1Font does
      public IGlyph GetGlyf(IGlyphBuilder pBuilder, int pCode, bool pCID = false, float pDesiredWidth = 0, bool pIsVertical = false)
      {
         if (m_CFF != null)
            return m_CFF.GetGlyf(pBuilder, pCode, pCID, pDesiredWidth, pIsVertical);

         return GetGlyf(pBuilder, TTFont.s_WinCharCodeToGlyphCode, null, true, pCode, pCID);
      }
      public override IGlyph GetGlyf(int pCode, bool pCID = false, float pDesiredWidth = 0, bool pIsVertical = false)
      {
         if (m_CFF != null)
            return m_CFF.GetGlyf(pCode, pCID, pDesiredWidth, pIsVertical);

         return GetGlyf(m_oServiceProvider.GetGlyphBuilder(), TTFont.s_WinCharCodeToGlyphCode, null, true, pCode, pCID);
      }
      public override IGlyph GetGlyf(IEncoding pEncoding, int pCode, bool pCID = false, float pDesiredWidth = 0)
      {
         if (m_CFF != null)
            return m_CFF.GetGlyf(pEncoding, pCode, pCID, pDesiredWidth);

         ITrueTypeEncoding lTTEncoding = pEncoding as ITrueTypeEncoding;

         return GetGlyf(m_oServiceProvider.GetGlyphBuilder(), lTTEncoding.EncodeCodeToCode, lTTEncoding.CodeToName, true, pCode, pCID);
      }

      public override IGlyph GetGlyfFromWindows(int pCode, bool pIsVertical = false)
      {
         if (m_CFF != null)
            return m_CFF.GetGlyfFromWindows(pCode, pIsVertical);

         return GetGlyf(m_oServiceProvider.GetGlyphBuilder(), s_WinCharCodeToGlyphCode, null, false, pCode, false);
      }
      IGlyph GetGlyf(IGlyphBuilder pBuilder, Dictionary<int, int> pWinCharCodeToGlyphCode, Dictionary<int, String> pCodeToName, bool pFromWin, int pCode, bool pCID)
      {
         IGlyph lIGlyph;
         bool lLockTaken = false;

         try
         {
            System.Threading.Monitor.Enter(syncRoot, ref lLockTaken);
            int lCharCode = pCode;

            int lGlyphIndex = 0;
            bool lFallback = true;
            if (!pCID)
            {
               if (pFromWin)
               {
                  if (pWinCharCodeToGlyphCode.ContainsKey(pCode))
                     lGlyphIndex = pWinCharCodeToGlyphCode[pCode];
                  if (lGlyphIndex == 0 && pCodeToName != null && pCodeToName.TryGetValue(pCode, out String lName) && lName != ".notdef")
                  {
                     PDFUtil.Report.MsgSilent("TrueType: Character lookup in post table: " + lName);
                     lCharCode = m_PostTable.LookupName(lName);
                     lFallback = false;
                  }
               }
               else
                  lGlyphIndex = pCode;


               if (lFallback)
               {
                  if (m_CmapTable != null)
                     lCharCode = m_CmapTable.GetIndex(lGlyphIndex, m_CurrentPlatformID, m_CurrentPlatformSpecificID);
                  else
                     lCharCode = lGlyphIndex;
               }


               if (lCharCode == 0)
               {
                  switch (pCode)
                  {
                     case 0:
                     case 9:
                     case 10:
                     case 13:
                        PDFUtil.Report.MsgSilent("TrueType: Ignoring .notdef");
                        return pBuilder.EmptyGlyph;
                  }
               }
            }

            int lBeg, lEnd;
            if (!GetGlyphOffsets(lCharCode, out lBeg, out lEnd))
               return pBuilder.EmptyGlyph;
            lIGlyph = m_GlyfTable.GetGlyf(pBuilder, lCharCode, lBeg, lEnd);
         }
         finally
         {
            if (lLockTaken)
               System.Threading.Monitor.Exit(syncRoot);
         }

         return lIGlyph;
      }

      IGlyph _Missingglyph(int pCode)
      {
         return GPGlyph.EMPTY_GLYPH;
      }

      // the newer PDFFont builds the encoding of its font's EncodingFont (TTEncoding for a TTFont, Type1Encoding
      // for a Type1Font): an OpenType font with CFF outlines is encoded by its CFF font
      public override AFont EncodingFont
      {
         get { return m_CFF != null ? m_CFF : this; }
      }

      // fills the font cache's match item (the caller makes it for the font file) from this font's tables
      public IFontMatchItem GetFontMatchItem(IFontMatchItem lMofi)
      {
         if (m_PostScriptName == null || m_FamilyName == null || m_SubFamilyName == null)
         {
            lMofi.IsSymbol = true;
            return lMofi;
         }

         lMofi.PostscriptName = this.PostScriptName;
         lMofi.FamilyName = this.FamilyName;
         lMofi.SubFamilyName = this.SubFamilyName;

         if (m_OS2 != null)
            lMofi.AverageWidth = (float)Math.Round(m_OS2.XAvgCharWidth * (1000f / m_UnitsPerEm));
         lMofi.BBoxLowerLeftX = (float)Math.Round(m_XMin * (1000f / m_UnitsPerEm));
         lMofi.BBoxLowerLeftY = (float)Math.Round(m_YMin * (1000f / m_UnitsPerEm));
         lMofi.BBoxUpperRightX = (float)Math.Round(m_XMax * (1000f / m_UnitsPerEm));
         lMofi.BBoxUpperRightY = (float)Math.Round(m_YMax * (1000f / m_UnitsPerEm));
         lMofi.Ascent = Ascent;
         lMofi.Descent = Descent;
         lMofi.StemV = StemV;
         lMofi.Italic = Italic;
         lMofi.Bold = Bold;

         bool lLatin = false;
         if (m_OS2 != null)
         {
            lMofi.IsSymbol = (m_OS2.UlCodePageRange1 & 0x80000000) == 0x80000000;

            if (m_OS2.UlCodePageRange1 != 0 || m_OS2.UlCodePageRange2 >= 131072 || m_OS2.UlUnicodeRange1 != 0 || m_OS2.UlUnicodeRange2 != 0 || m_OS2.UlUnicodeRange3 != 0 || m_OS2.UlUnicodeRange4 != 0)
            {
               if ((m_OS2.UlCodePageRange1 & 1) == 1 || (m_OS2.UlUnicodeRange1 & 1) == 1)
                  lLatin = true;
            }
            else
            {
               lLatin = true;
            }
         }
         else
         {
            lMofi.IsSymbol = (m_CurrentPlatformID == 3 && m_CurrentPlatformSpecificID == 0);
            lLatin = true;
         }

         lMofi.IsLatin = lLatin;
         lMofi.BuildKeywords();

         return lMofi;
      }

      internal bool GetGlyphOffsets(int i, out int lOffs, out int lOffsEnd)
      {
         lOffs = -1;
         lOffsEnd = -1;

         if (i < 0 || i >= m_Loca.Length - 1)
            return false;

         lOffs = m_Loca[i];
         lOffsEnd = m_Loca[i + 1];

         return true;
      }

      // the box of the glyph of a character (looked up as GetGlyf(pCode) looks it up), read from the glyph's
      // 'glyf' header and scaled to 1/1000 em; false for a missing or empty glyph and for CFF outlines
      internal bool TryGetGlyfMetrics(int pCode, out GlyphMetrics pMetrics)
      {
         pMetrics = null;
         if (m_GlyfTable == null)
            return false;

         lock (syncRoot)
         {
            int lGlyphIndex;
            s_WinCharCodeToGlyphCode.TryGetValue(pCode, out lGlyphIndex);
            int lCharCode = m_CmapTable != null ? m_CmapTable.GetIndex(lGlyphIndex, m_CurrentPlatformID, m_CurrentPlatformSpecificID) : lGlyphIndex;

            int lBeg, lEnd;
            if (lCharCode == 0 || !GetGlyphOffsets(lCharCode, out lBeg, out lEnd) || lBeg == lEnd)
               return false;

            m_TTReadStream.Position = m_GlyfTable.TDE.Offset + lBeg;
            m_TTReadStream.ReadShort(); // numberOfContours
            short lXMin = m_TTReadStream.ReadShort();
            short lYMin = m_TTReadStream.ReadShort();
            short lXMax = m_TTReadStream.ReadShort();
            short lYMax = m_TTReadStream.ReadShort();

            float lScale = 1000f / m_UnitsPerEm;
            pMetrics = new GlyphMetrics((int)(lXMin * lScale), (int)(lYMin * lScale), (int)(lXMax * lScale), (int)(lYMax * lScale));
            return true;
         }
      }

      public string FullName { get { return m_FullName; } }
      public string PostScriptName { get { return m_PostScriptName; } }
      public string FamilyName { get { return m_FamilyName; } }
      public string SubFamilyName { get { return m_SubFamilyName; } }
      public string UniqueIdentifier { get { return m_UniqueIdentifier; } }

      public int CurrentPlatformID { get { return m_CurrentPlatformID; } }
      public int CurrentPlatformSpecificID { get { return m_CurrentPlatformSpecificID; } }

      internal Table.Instructions.Interpreter GetInterpreter()
      {
         {
            if (m_IntrInterpreter == null)
            {
               m_IntrInterpreter = new Table.Instructions.Interpreter(this);
               if (m_FpgmTable != null)
                  m_FpgmTable.Run(m_IntrInterpreter);
               if (m_CvtTable != null)
                  m_CvtTable.Run(m_IntrInterpreter);
            }
            return m_IntrInterpreter;
         }
      }
      public byte[] Prep { get { return m_IntrPrep; } }
      public int PrepLength { get { return m_IntrPrepLength; } }

      public override void Close()
      {
         m_TTReadStream.Close();
      }

      public TTName NameTable { get { return m_NameTable; } }
      public TTOS_2 OS_2Table { get { return m_OS2; } }
      public TTCmap CmapTable { get { return m_CmapTable; } }
      public TTPost PostTable { get { return m_PostTable; } }
      public TTCvt CvtTable { get { return m_CvtTable; } }
      public TTFpgm FpgmTable { get { return m_FpgmTable; } }

      void _ReadLoca(ref TDE pTDE)
      {
         m_TTReadStream.Position = pTDE.Offset;

         m_Loca = new int[m_NumGlyphs + 1];
         for (int i = 0; i < m_Loca.Length; i++)
         {
            switch (m_IndexToLocFormat)
            {
               case 0:
                  ushort lUShort = m_TTReadStream.ReadUShort();
                  m_Loca[i] = lUShort * 2;
                  break;
               default:
               case 1:
                  m_Loca[i] = m_TTReadStream.ReadLong();
                  break;
            }
         }
      }

      void _ReadMaxp(ref TDE pTDE)
      {
         m_TTReadStream.Position = pTDE.Offset;

         float lVersion = m_TTReadStream.ReadFixed();
         m_NumGlyphs = m_TTReadStream.ReadUShort();
         ushort lMaxPoints = m_TTReadStream.ReadUShort();
         ushort lMaxContours = m_TTReadStream.ReadUShort();
         ushort lMaxCompositeOnPoints = m_TTReadStream.ReadUShort();
         ushort lMaxCompositeOnContours = m_TTReadStream.ReadUShort();
         m_MaxZones = m_TTReadStream.ReadUShort();
         m_MaxTwilightPoints = m_TTReadStream.ReadUShort();
         ushort lMaxStorage = m_TTReadStream.ReadUShort();
         ushort lMaxFunctionDefs = m_TTReadStream.ReadUShort();
         ushort lMaxInstructionDefs = m_TTReadStream.ReadUShort();
         ushort lMaxStackElements = m_TTReadStream.ReadUShort();
         ushort lMaxSizeOfInstructions = m_TTReadStream.ReadUShort();
         ushort lMaxComponentElements = m_TTReadStream.ReadUShort();
         ushort lMaxComponentDepth = m_TTReadStream.ReadUShort();
      }

      void _ReadHead(ref TDE pTDE)
      {
         m_TTReadStream.Position = pTDE.Offset;

         float lTableVersionNumber = m_TTReadStream.ReadFixed();
         float lFontRevision = m_TTReadStream.ReadFixed();
         m_CheckSumAdjustment = m_TTReadStream.ReadULong();
         uint lMagicNumber = m_TTReadStream.ReadULong();
         ushort lFlags = m_TTReadStream.ReadUShort();

         m_UnitsPerEm = m_TTReadStream.ReadUShort();

         byte[] lCreated = m_TTReadStream.ReadBytes(8);
         byte[] lModified = m_TTReadStream.ReadBytes(8);
         m_XMin = m_TTReadStream.ReadShort();
         m_YMin = m_TTReadStream.ReadShort();
         m_XMax = m_TTReadStream.ReadShort();
         m_YMax = m_TTReadStream.ReadShort();

         ushort lMacStyle = m_TTReadStream.ReadUShort();
         ushort lLowestRecPPEM = m_TTReadStream.ReadUShort();
         short lFontDirectionHint = m_TTReadStream.ReadShort();
         m_IndexToLocFormat = m_TTReadStream.ReadShort();

         short lGlyphDataFormat = m_TTReadStream.ReadShort();

         m_ReferenceUnits = 2048f;
         m_UnitsPerInchOnScreen = m_ReferenceUnits * s_ScreenDPI / (72f * m_UnitsPerEm);
         m_UnitsPerEm_1Inch = (int)(m_ReferenceUnits * s_ScreenDPI / 72f);
      }
      void _ReadHhea(ref TDE pTDE)
      {
         m_TTReadStream.Position = pTDE.Offset;

         float lVersionNumber = (float)m_TTReadStream.ReadFixed();
         short lAscent = m_TTReadStream.ReadShort();
         short lDescent = m_TTReadStream.ReadShort();
         short lLineGap = m_TTReadStream.ReadShort();
         ushort lAdvanceWidthMax = m_TTReadStream.ReadUShort();
         short lMinLeftSideBearing = m_TTReadStream.ReadShort();
         short lMinRightSideBearing = m_TTReadStream.ReadShort();
         short lXMaxExtent = m_TTReadStream.ReadShort();
         short lCaretSlopeRise = m_TTReadStream.ReadShort();
         short lCaretSlopeRun = m_TTReadStream.ReadShort();

         short lCaretOffset = m_TTReadStream.ReadShort();
         short lReserved0 = m_TTReadStream.ReadShort();
         short lReserved1 = m_TTReadStream.ReadShort();
         short lReserved2 = m_TTReadStream.ReadShort();
         short lReserved3 = m_TTReadStream.ReadShort();

         short lMetricDataFormat = m_TTReadStream.ReadShort();
         m_NumberOfHorMetrics = m_TTReadStream.ReadUShort();
      }

      void _ReadHmtx(ref TDE pTDE)
      {
         try
         {
            m_TTReadStream.Position = pTDE.Offset;

            m_LongHorMedtric = new LongHorMetric[m_NumGlyphs];

            int lLastIntrHmtx = Math.Min(m_NumberOfHorMetrics, m_NumGlyphs);
            if (lLastIntrHmtx == 0)
               lLastIntrHmtx = 1;

            for (int i = 0; i < lLastIntrHmtx; i++)
            {
               ushort lAdvanceWidth = m_TTReadStream.ReadUShort();
               short lLeftSideBearing = m_TTReadStream.ReadShort();
               m_LongHorMedtric[i] = new LongHorMetric(lAdvanceWidth, lLeftSideBearing);
            }

            for (int i = lLastIntrHmtx; i < m_NumGlyphs && !m_TTReadStream.EOF; i++)
            {
               short lLeftSideBearing = m_TTReadStream.ReadShort();
               m_LongHorMedtric[i] = new LongHorMetric(m_LongHorMedtric[lLastIntrHmtx - 1].AdvanceWidth, lLeftSideBearing);
            }
         }
         catch (Exception x)
         {
            PDFUtil.Report.Err(x);
         }
      }

      public override void Dispose()
      {
         if (m_TTReadStream != null)
            m_TTReadStream.Close();

         if (m_GlyfTable != null)
            m_GlyfTable.Dispose();
      }

      internal void DefineFunction(int key, TTReadStream rs, int start, int end)
      {
         if (m_Functions == null)
            m_Functions = new Dictionary<int, TTFunction>();

         m_Functions[key] = new TTFunction(rs, start, end);
      }

      internal TTFunction FindFunction(int key)
      {
         TTFunction lTTFunction;
         if (m_Functions.TryGetValue(key, out lTTFunction))
            return lTTFunction;

         return null;
      }

      internal class TTFunction
      {
         TTReadStream m_RS;
         int m_Start;
         int m_End;

         public TTFunction(TTReadStream pStream, int pStart, int pEnd)
         {
            this.m_RS = pStream;
            this.m_Start = pStart;
            this.m_End = pEnd;
         }

         public TTReadStream Stream { get { return this.m_RS; } }
         public int Start { get { return this.m_Start; } }
         public int End { get { return this.m_End; } }
      }
      internal class LongHorMetric
      {
         private ushort m_AdvanceWidth;
         private short m_LeftSideBearing;

         public LongHorMetric(ushort pAdvanceWidth, short pLeftSideBearing)
         {
            m_AdvanceWidth = pAdvanceWidth;
            m_LeftSideBearing = pLeftSideBearing;
         }
         public ushort AdvanceWidth { get { return m_AdvanceWidth; } }
         public short LeftSideBearing { get { return m_LeftSideBearing; } }
      }

      internal class TDE : IComparable
      {
         private String m_Tag;
         private uint m_CheckSum;
         private uint m_Offset;
         private uint m_Length;
         private int m_Index;

         public TDE(String pTag, uint pCheckSum, uint pOffset, uint pLength)
         {
            m_Tag = pTag;
            m_CheckSum = pCheckSum;
            m_Offset = pOffset;
            m_Length = pLength;

            switch (m_Tag)
            {
               case TTFont.HEAD: m_Index = 0; break;
               case TTFont.MAXP: m_Index = 1; break;
               case TTFont.GLYF: m_Index = 2; break;
               case TTFont.LOCA: m_Index = 3; break;
               case TTFont.HHEA: m_Index = 4; break;
               case TTFont.HMTX: m_Index = 5; break;
               case TTFont.HDMX: m_Index = 6; break;
               case TTFont.POST: m_Index = 7; break;
               case TTFont.NAME: m_Index = 8; break;
               case TTFont.OS_2: m_Index = 9; break;
               case TTFont.CMAP: m_Index = 10; break;
               case TTFont.FPGM: m_Index = 11; break;
               case TTFont.PREP: m_Index = 12; break;
               case TTFont.CVT: m_Index = 13; break;
               default: m_Index = 15; break;
            }
         }

         public String Tag { get { return m_Tag; } }
         public uint CheckSum { get { return m_CheckSum; } set { m_CheckSum = value; } }
         public uint Offset { get { return m_Offset; } set { m_Offset = value; } }
         public uint Length { get { return m_Length; } set { m_Length = value; } }

         public byte[] GetBuffer(TTReadStream pStream)
         {
            long lCurrentPos = pStream.Position;
            pStream.Position = m_Offset;
            byte[] lBuffer = pStream.ReadBytes(m_Length);
            pStream.Position = lCurrentPos;
            return lBuffer;
         }
         #region IComparable Members

         public int CompareTo(object obj)
         {
            return m_Index.CompareTo(((TDE)obj).m_Index);
         }

         #endregion
      }

      internal class MatchFontItem
      {
         String m_FileName;
         System.Collections.ArrayList m_Search;

         public MatchFontItem(String pFileName, String pFamilyName, String pSubFamilyName)
         {
            this.m_FileName = pFileName;

            m_Search = new System.Collections.ArrayList(10);
            m_Search.AddRange(pFamilyName.ToLower().Split(PDFObject.WHITE_SPACE_DELIMITER_CHAR));
            m_Search.AddRange(pSubFamilyName.ToLower().Split(PDFObject.WHITE_SPACE_DELIMITER_CHAR));
            m_Search.Remove("regular");
         }

         public int Match(String pFontName)
         {
            int lScore = 0;
            foreach (String lS in m_Search)
            {
               if (pFontName.IndexOf(lS) > -1)
                  lScore += lS.Length;
               else
                  return 0;
            }

            return lScore;
         }

         public String FileName { get { return m_FileName; } }
      }

      public enum PDFAFontFormatErrorType
      {
         None,
         NoMatch,
         Licensing,
         EncodingIncorrect,
         GlyphsMissing
      }

      [Flags]
      public enum PDFAFontValidateErrorType
      {
         None = 0,
         Missing = 0x0001,
         NoMatch = 0x0002,
         Licensing = 0x0004,
         WidthsMismatch = 0x0008,
         EncodingIncorrect = 0x0010,
         GlyphsMissing = 0x0020,
         MultipleSymbolCMAPs = 0x0040
      }
   }
}
