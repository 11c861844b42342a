/*
 * Checks a PDF simple font dictionary backed by a Type 1, CFF or OpenType font program against
 * PDF/A font rules, and can repair part of what it finds. Both entry points resolve the font
 * descriptor and load the embedded program through ParseType1Font or ParseType1CFont. They then
 * call GetTTWidths to get per-code widths, the used glyph names and a missing-glyph flag for the
 * FirstChar..LastChar range. The validating path ORs every problem into a flags value, while the
 * fixing path rewrites a mismatching Widths array in place and reports a single remaining error.
 * Only character codes present in the track-item map count as used.
 */
using Mirilix.Fonts;
using Mirilix.Fonts.Type1;
using Mirilix.Fonts.TrueType;
using DradeZa.Fonts.TextData;
using DradeZa.PDFTypes;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using System;
using System.Collections.Generic;
using System.IO;

namespace DradeZa.Fonts.ArchiveFormats
{
  internal class Type1PDFAProcessor
  {
    /// <summary>
    /// Reports problems without changing the document. Each check adds its own bit to pError, so
    /// one font can yield, for example, WidthsMismatch together with CharSetMissingOrIncomplete.
    /// </summary>
    internal static void ProcessEmbeddedFont(IFontServiceProvider pProvider, Document pDoc,
      PDFDictionary pDict, Dictionary<int, PDFTextData.CharTrackItem> pTrackItems, bool pIsCIDFont,
      out PDFAFontValidateErrorType pError)
    {
      pError = PDFAFontValidateErrorType.None;
      bool embedded = false;
      PDFName baseFont = pDoc.ResolveObject(pDict["BaseFont"]) as PDFName;
      PDFDictionary fontDescriptor = pDoc.ResolveObject(pDict["FontDescriptor"]) as PDFDictionary;
      // A base font name with '+' at index 6, that is a six-character tag followed by '+', is
      // treated as a subset font, and a subset must list its glyphs in CharSet.
      bool isConstructed = baseFont.Value.IndexOf('+') == 6;

      if (fontDescriptor != null)
      {
        PDFNumber firstChar = pDoc.ResolveObject(pDict["FirstChar"]) as PDFNumber;
        int firstCharInt = firstChar != null ? firstChar.ValueInt : 0;
        PDFNumber lastChar = pDoc.ResolveObject(pDict["LastChar"]) as PDFNumber;
        int lastCharInt = lastChar != null ? lastChar.ValueInt : 255;
        PDFNumber fontDescriptorFlags = null;
        if (fontDescriptor != null)
        {
          fontDescriptorFlags = pDoc.ResolveObject(fontDescriptor["Flags"]) as PDFNumber;
        }
        int flags = fontDescriptorFlags != null ? fontDescriptorFlags.ValueInt : 0;
        float[] widths = null;

        HashSet<string> charSet = null;
        bool hasMissingGlyph = false;

        // Bit 0x4 of the descriptor Flags is the Symbolic flag and is passed on to encoding
        // parsing. A descriptor with neither FontFile nor FontFile3 leaves widths null and
        // embedded false.
        if (fontDescriptor.ContainsKey("FontFile"))
        {
          embedded = true;
          Type1Font font = ParseType1Font(pProvider, pDoc, pDict, fontDescriptor);
          GetTTWidths(pDoc, pDict, font, pTrackItems, firstCharInt, lastCharInt, (flags & 0x4) == 0x4, out widths, out charSet,
            out hasMissingGlyph);
        }
        else if (fontDescriptor.ContainsKey("FontFile3"))
        {
          embedded = true;
          AFont font = ParseType1CFont(pProvider, pDoc, pDict, fontDescriptor, baseFont.Value);
          GetTTWidths(pDoc, pDict, font, pTrackItems, firstCharInt, lastCharInt, (flags & 0x4) == 0x4, out widths, out charSet,
            out hasMissingGlyph);
        }

        if (hasMissingGlyph)
        {
          pError |= PDFAFontValidateErrorType.MissingGlyphs;
        }
        // Font widths are fractions of the em, so they are scaled by 1000 before being compared
        // with the Widths array. A glyph width of 0.5 becomes 500, and a stored 501 differs by 1,
        // which counts as a mismatch only if that code was used. A missing array or a different
        // length is a mismatch in every case.
        if (widths != null)
        {
          bool widthMisMatch = false;
          PDFArray origWidths = pDoc.ResolveObject(pDict["Widths"]) as PDFArray;
          if (origWidths == null)
          {
            widthMisMatch = true;
          }
          else if (origWidths.Length == widths.Length)
          {
            for (var i = 0; i < widths.Length; i++)
            {
              float origWidth = (pDoc.ResolveObject(origWidths[i]) as PDFNumber).ValueFloat;
              float gWidth = widths[i] * 1000;
              if (Math.Abs(origWidth - gWidth) >= 0.997f
                && pTrackItems != null && pTrackItems.ContainsKey(i + firstCharInt))
              {
                widthMisMatch = true;
                break;
              }
            }
          }
          else
          {
            widthMisMatch = true;
          }
          if (widthMisMatch)
          {
            pError |= PDFAFontValidateErrorType.WidthsMismatch;
          }
        }
        // CharSet is a string of names that each start with a slash, so "/A/B/C" splits into A, B
        // and C. The subset flag is cleared, then set again if any used glyph name is absent from
        // that list. A subset with no CharSet entry stays flagged.
        if (isConstructed && fontDescriptor != null && fontDescriptor.ContainsKey("CharSet"))
        {
          isConstructed = false;
          HashSet<string> fontCharSet = new HashSet<string>();
          PDFString csString = pDoc.ResolveObject(fontDescriptor["CharSet"]) as PDFString;
          string[] charInFont = csString.Value.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
          foreach (string i in charInFont)
          {
            fontCharSet.Add(i);
          }
          if (charSet != null)
          {
            foreach (string i in charSet)
            {
              if (!fontCharSet.Contains(i))
              {
                isConstructed = true;
                break;
              }
            }
          }
        }
      }
      // A CID font is not reported as missing here, even when it has no font file.
      if (!embedded && !pIsCIDFont)
      {
        pError |= PDFAFontValidateErrorType.Missing;
      }
      if (isConstructed)
      {
        pError |= PDFAFontValidateErrorType.CharSetMissingOrIncomplete;
      }
    }

    /// <summary>
    /// Repairs what it can and reports at most one error, checked in this order: Standard 14
    /// handling, missing font file, missing glyphs, then an incomplete CharSet. A wrong Widths
    /// array is rewritten rather than reported. pChanged is set only by the Standard 14 step.
    /// </summary>
    internal static void ProcessEmbeddedFontFix(IFontServiceProvider pProvider, Document pDoc,
      PDFDictionary pDict, Dictionary<int, PDFTextData.CharTrackItem> pTrackItems, bool pIsCIDFont,
      out bool pChanged, out PDFAFontFormatErrorType pError)
    {
      pChanged = false;
      pError = PDFAFontFormatErrorType.None;
      PDFName baseFont = pDoc.ResolveObject(pDict["BaseFont"]) as PDFName;

      // For a non-CID font whose name matches one of the standard 14 fonts, the dedicated fix runs
      // first. If it changed the dictionary, its result stands and nothing below runs. If it made
      // no change, checking continues as for any other font.
      if (!pIsCIDFont && Type1.Standard14.Standard14.IsStandardFont(baseFont.Value, out bool obliqueness, out string standardName))
      {
        pChanged = Type1.Standard14.Standard14.ProcessStandard14FontFix(pDoc, pDict, baseFont.Value, pTrackItems, out bool standardMissingGlyph);
        if (pChanged)
        {
          if (standardMissingGlyph)
          {
            pError = PDFAFontFormatErrorType.MissingGlyphs;
          }
          return;
        }
      }

      bool isConstructed = baseFont.Value.IndexOf('+') == 6;
      PDFDictionary fontDescriptor = pDoc.ResolveObject(pDict["FontDescriptor"]) as PDFDictionary;
      // A non-CID font must embed its program in FontFile or FontFile3. Otherwise it is reported
      // as missing and no further check runs.
      if (!pIsCIDFont)
      {
        if (fontDescriptor == null || (!fontDescriptor.ContainsKey("FontFile") && !fontDescriptor.ContainsKey("FontFile3")))
        {
          pError = PDFAFontFormatErrorType.Missing;
          return;
        }
      }
      // A CID font without a descriptor has nothing further to check and returns with no error.
      if (fontDescriptor == null)
      {
        return;
      }

      PDFNumber firstChar = pDoc.ResolveObject(pDict["FirstChar"]) as PDFNumber;
      int firstCharInt = firstChar != null ? firstChar.ValueInt : 0;
      PDFNumber lastChar = pDoc.ResolveObject(pDict["LastChar"]) as PDFNumber;
      int lastCharInt = lastChar != null ? lastChar.ValueInt : 255;

      PDFNumber fontDescriptorFlags = null;
      if (fontDescriptor != null)
      {
        fontDescriptorFlags = pDoc.ResolveObject(fontDescriptor["Flags"]) as PDFNumber;
      }
      int flags = fontDescriptorFlags != null ? fontDescriptorFlags.ValueInt : 0;
      float[] widths = null;
      HashSet<string> charSet = null;
      bool hasMissingGlyph = false;

      if (fontDescriptor.ContainsKey("FontFile"))
      {
        Type1Font font = ParseType1Font(pProvider, pDoc, pDict, fontDescriptor);
        GetTTWidths(pDoc, pDict, font, pTrackItems, firstCharInt, lastCharInt, (flags & 0x4) == 0x4, out widths, out charSet, out hasMissingGlyph);
      }
      else if (fontDescriptor.ContainsKey("FontFile3"))
      {
        AFont font = ParseType1CFont(pProvider, pDoc, pDict, fontDescriptor, baseFont.Value);
        GetTTWidths(pDoc, pDict, font, pTrackItems, firstCharInt, lastCharInt, (flags & 0x4) == 0x4, out widths, out charSet, out hasMissingGlyph);
      }
      // Missing glyphs end the repair before any widths are rewritten or the CharSet is checked.
      if (hasMissingGlyph)
      {
        pError = PDFAFontFormatErrorType.MissingGlyphs;
        return;
      }

      if (widths != null)
      {
        bool widthMisMatch = false;
        PDFArray origWidths = pDoc.ResolveObject(pDict["Widths"]) as PDFArray;
        if (origWidths == null || origWidths.Length != widths.Length)
        {
          widthMisMatch = true;
        }
        else
        {
          for (var i = 0; i < widths.Length; i++)
          {
            float origWidth = (pDoc.ResolveObject(origWidths[i]) as PDFNumber).ValueFloat;
            float gWidth = widths[i] * 1000;
            // Only codes in the track-item map can trigger a rewrite, and the difference must
            // exceed 0.997 units.
            if (Math.Abs(origWidth - gWidth) > 0.997f
              && pTrackItems != null && pTrackItems.ContainsKey(i + firstCharInt))
            {
              widthMisMatch = true;
              break;
            }
          }
        }
        // The dictionary is marked modified before its Widths entry is replaced. The new array
        // covering FirstChar..LastChar is then built from the font's own widths.
        if (widthMisMatch)
        {
          pDoc.MarkModified(pDict);
          origWidths = new PDFArray();
          foreach (float i in widths)
          {
            float width = i;
            // Each width is scaled to thousandths and rounded to an integer, so 0.6004 becomes
            // 600.
            origWidths.Add((int)Math.Round(width * 1000));
          }
          pDict["Widths"] = origWidths;
        }
      }
      if (isConstructed && fontDescriptor != null && fontDescriptor.ContainsKey("CharSet"))
      {
        isConstructed = false;
        HashSet<string> fontCharSet = new HashSet<string>();
        PDFString csString = pDoc.ResolveObject(fontDescriptor["CharSet"]) as PDFString;
        string[] charInFont = csString.Value.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string i in charInFont)
        {
          fontCharSet.Add(i);
        }
        if (charSet != null)
        {
          foreach (string i in charSet)
          {
            if (!fontCharSet.Contains(i))
            {
              isConstructed = true;
              break;
            }
          }
        }
      }

      if (isConstructed)
      {
        pError = PDFAFontFormatErrorType.CharSetMissingOrIncomplete;
      }
    }

    /// <summary>
    /// Copies the decompressed FontFile stream into memory in 4096-byte chunks until Read returns
    /// 0, then parses the bytes as a Type 1 font.
    /// </summary>
    private static Type1Font ParseType1Font(IFontServiceProvider pProvider, Document pDoc,
      PDFDictionary pDict, PDFDictionary pFontDescriptor)
    {
      PDFStream pdfStream = pDoc.ResolveObject(pFontDescriptor["FontFile"]) as PDFStream;
      pdfStream.TrimToLength(pDoc, false);
      Stream decompressedStream = pdfStream.DeCompress(pDoc);
      MemoryStream memoryStream = new MemoryStream();

      var buf = new byte[4096];
      var bufReadBytes = -1;
      try
      {
        while (bufReadBytes != 0)
        {
          bufReadBytes = decompressedStream.Read(buf, 0, 4096);
          if (bufReadBytes != 0)
          {
            memoryStream.Write(buf, 0, bufReadBytes);
          }
        }
      }
      finally
      {
        decompressedStream.Close();
        // Runs even if reading throws, so the decompression stream is closed and the PDF stream
        // object is released either way.
        pDoc.ReleasePDFObjectSilently(pdfStream);
      }
      // Rewound so that the parser starts reading from the first byte.
      memoryStream.Position = 0;

      PSInterpreter interpreter = new PSInterpreter();
      Type1Font font = new Type1Font(pProvider, interpreter, memoryStream);
      // The interpreter is needed only while the constructor parses, so it is reset once the font
      // is built.
      interpreter.Reset();
      return font;
    }

    private static AFont ParseType1CFont(IFontServiceProvider pProvider, Document pDoc,
      PDFDictionary pDict, PDFDictionary pFontDescriptor, string pFontName)
    {
      AFont font = null;
      PDFStream pdfStream = pDoc.ResolveObject(pFontDescriptor["FontFile3"]) as PDFStream;
      pdfStream.TrimToLength(pDoc, false);
      Stream decompressedStream = pdfStream.DeCompress(pDoc);
      MemoryStream memoryStream = new MemoryStream();

      var buf = new byte[4096];
      var bufReadBytes = -1;
      try
      {
        while (bufReadBytes != 0)
        {
          bufReadBytes = decompressedStream.Read(buf, 0, 4096);
          if (bufReadBytes != 0)
          {
            memoryStream.Write(buf, 0, bufReadBytes);
          }
        }
      }
      finally
      {
        decompressedStream.Close();
        pDoc.ReleasePDFObjectSilently(pdfStream);
      }
      memoryStream.Position = 0;

      // The FontFile3 Subtype chooses the parser. OpenType goes to TTFont, data that passes CFF
      // validation goes to Type1CFF and yields its first font, and anything else is tried as a
      // Type 1 program.
      PDFName subtype = pDoc.ResolveObject(pdfStream["Subtype"]) as PDFName;
      bool isOpenType = subtype != null && subtype.Value == "OpenType";

      if (isOpenType)
      {
        bool isConstructed = pFontName.IndexOf('+') == 6;
        font = TTFont.FromStream(pProvider, memoryStream, isConstructed, false);
      }
      else if (Type1CFF.ValidateCFF(memoryStream))
      {
        PSInterpreter interpreter = new PSInterpreter();
        Type1CFF cff = new Type1CFF(pProvider, interpreter, memoryStream, false);
        cff.Parse();
        font = cff[0];
        interpreter.Reset();
      }
      else
      {
        PSInterpreter interpreter = new PSInterpreter();
        font = new Type1Font(pProvider, interpreter, memoryStream);
        interpreter.Reset();
      }
      return font;
    }

    /// <summary>
    /// Builds one width per character code from pFirstChar to pLastChar, stored at index i -
    /// pFirstChar, with 0 for codes that resolve to no glyph. Only the Type 1 path fills pCharSet
    /// and can flag missing glyphs, so the TrueType path returns an empty set.
    /// </summary>
    private static void GetTTWidths(Document pDoc, PDFDictionary pDict,
      AFont pFont, Dictionary<int, PDFTextData.CharTrackItem> pTrackItems, int pFirstChar, int pLastChar, bool pIsSymbolic,
      out float[] pWidths, out HashSet<string> pCharSet, out bool pHasMissingGlyph)
    {
      pHasMissingGlyph = false;

      Type1Font type1Font = pFont as Type1Font;
      pCharSet = new HashSet<string>();
      // Simple font codes run from 0 to 255. An out-of-range or reversed range returns null
      // widths, and callers then skip the width check.
      if (pFirstChar < 0 || pLastChar > 255 || pLastChar < pFirstChar)
      {
        pWidths = null;
        return;
      }
      if (type1Font != null)
      {
        PSArray encoding = Type1.Type1Encoding.ParseEncoding(pDoc, pDoc.ResolveObject(pDict["Encoding"]),
          type1Font.Encodings, true, pIsSymbolic);
        var charStrings = new Dictionary<int, IGlyph>();
        var charWidths = new Dictionary<int, float>();
        pWidths = new float[pLastChar - pFirstChar + 1];

        for (int i = pFirstChar; i <= pLastChar; i++)
        {
          float w = 0;
          // A used code that maps to .notdef marks a missing glyph. Every other used code adds its
          // glyph name to the set that is later compared with CharSet.
          string glyphName = (encoding[i] as PSName).Name;
          if (pTrackItems != null && pTrackItems.ContainsKey(i))
          {
            if (glyphName == ".notdef")
            {
              pHasMissingGlyph = true;
            }
            else
            {
              pCharSet.Add(glyphName);
            }
          }
          // Looks up glyph i through the encoding and records its width in charWidths when it is
          // found. Codes with no entry keep a width of 0.
          type1Font.GetGlyfHelper(encoding, charStrings, charWidths, i, 0);
          if (charWidths.TryGetValue(i, out float gWidth))
          {
            w = gWidth;
          }
          pWidths[i - pFirstChar] = w;
        }
        return;
      }

      TTFont ttf = pFont as TTFont;
      pWidths = new float[pLastChar - pFirstChar + 1];
      PDFName basefont = pDoc.ResolveObject(pDict["BaseFont"]) as PDFName;
      // Here any '+' in the base font name marks the font as a subset, not only a '+' at index 6.
      bool isConstructed = basefont != null && basefont.Value.IndexOf('+') >= 0;
      Dictionary<int, int> codes = TrueType.TTEncoding.ParseEncoding(pDoc,
        pDoc.ResolveObject(pDict["Encoding"]), ttf, isConstructed, pIsSymbolic);

      for (int i = pFirstChar; i <= pLastChar; i++)
      {
        float w = 0;
        int code;
        if (codes.TryGetValue(i, out code))
        {
          w = ttf.GetWidthFromWindows(code);
        }
        pWidths[i - pFirstChar] = w;
      }
    }

    /// <summary>
    /// Result of the fixing path. Its values are assigned one at a time and never combined.
    /// </summary>
    public enum PDFAFontFormatErrorType
    {
      None = 0x00,
      Missing = 0x01,
      CharSetMissingOrIncomplete = 0x02,
      MissingGlyphs = 0x03
    }

    /// <summary>
    /// Each value is a distinct bit, so the validating path can report several problems at once.
    /// </summary>
    [Flags]
    public enum PDFAFontValidateErrorType
    {
      None = 0x00,
      Missing = 0x01,
      WidthsMismatch = 0x02,
      CharSetMissingOrIncomplete = 0x04,
      MissingGlyphs = 0x08
    }
  }
}
