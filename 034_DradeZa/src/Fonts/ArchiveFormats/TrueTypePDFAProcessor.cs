/*
 * Checks and repairs simple TrueType font dictionaries in a PDF so they meet PDF/A font rules.
 * ValidateFontForPDFA only reports problems, combined as flags. FormatFontForPDFA stops at the
 * first problem it finds; otherwise it rewrites the dictionary by regenerating Widths, embedding
 * the font program as a FontFile2 stream and, for symbolic fonts, turning it into a Type0 font
 * with a CIDFontType2 descendant. Both get the font the same way: LoadFontFile2 decompresses an
 * embedded FontFile2 if there is one, and otherwise FindFontMatch picks a system font from the
 * font cache by name, average width and bounding box. Both then build a code-to-glyph map with
 * TTEncoding.ParseEncoding and compare the font's widths with the Widths array, counting only the
 * character codes in the tracker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Fonts;
using Mirilix.Fonts.TrueType;
using DradeZa.Dependencies;
using DradeZa.Fonts.Builders;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TrueType;
using DradeZa.Fonts.Type0;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.Fonts.ArchiveFormats
{
    /// <summary>
    /// Stateless helper: every member is static and works only on the document, font dictionary and
    /// TTFont passed in. Each TTFont it opens is closed before the public entry points return.
    /// </summary>
    internal class TrueTypePDFAProcessor
    {
        /// <summary>
        /// Each member is a distinct bit, so ValidateFontForPDFA can report several problems at
        /// once in one value. None (zero) means the font passed every check.
        /// </summary>
        [Flags]
        public enum PDFAFontValidateErrorType
        {
            None = 0,
            Missing = 1,   //Embedded font file not found
            NoMatch = 1 << 1,      //No match could be found when considering matching font
            Licensing = 1 << 2,    //The match was found to have editing or embedding restricted
            WidthsMismatch = 1 << 3,  //The Widths in the Font dictionary or CID-keyed font dictionary do not match with the glyphs width
            EncodingIncorrect = 1 << 4, //Encoding was not windows or mac roman, or for symbol fonts, had encoding
            GlyphsMissing = 1 << 5,     //A glyph was missing in the font
            MultipleSymbolCMAPs = 1 << 6, //Symbol fonts can only contain a single CMAP table
        }

        /// <summary>
        /// Members are sequential values, not bits, because FormatFontForPDFA returns on the first
        /// problem and reports only that one.
        /// </summary>
        public enum PDFAFontFormatErrorType
        {
            None = 0,
            NoMatch = 1,      //No match could be found when considering matching font
            Licensing = 2,    //The match was found to have editing or embedding restricted
            EncodingIncorrect = 3, //Encoding was not windows or mac roman, or for symbol fonts, had encoding
            GlyphsMissing = 4,     //A glyph was missing in the font
        }

        /// <summary>
        /// Reports problems without changing the document; the errors are OR-ed into pError as each
        /// check runs. The keys of pCharTracker are the character codes used in text; only those
        /// codes count for the missing-glyph and width checks. pAllowNotEmbedded lets a matching
        /// system font stand in for an embedded one.
        /// </summary>
        internal static void ValidateFontForPDFA(IFontServiceProvider pServiceProvider, Document pDoc,
            PDFDictionary pFontDict, Dictionary<int, PDFTextData.CharTrackItem> pCharTracker, bool pAllowNotEmbedded,
            out PDFAFontValidateErrorType pError)
        {
            var embedded = false;
            pError = PDFAFontValidateErrorType.None;

            //Try loading font file and getting matching font file
            var baseFont = pDoc.GetXRefItem(pFontDict["BaseFont"]) as PDFName;
            var fontDescriptor = pDoc.GetXRefItem(pFontDict["FontDescriptor"]) as PDFDictionary;
            // An embedded FontFile2 takes priority. The system font match is only a fallback used
            // to run the remaining checks.
            var ttfont = LoadFontFile2(pServiceProvider, pDoc, pFontDict, fontDescriptor, baseFont.Value);
            if (ttfont != null)
            {
                embedded = true;
            }
            else
            {
                // The match is still attempted when embedding is required. That way the Missing
                // error is reported together with any encoding, glyph or width problems found
                // against the matched font.
                ttfont = FindFontMatch(pServiceProvider, pDoc, pFontDict, fontDescriptor, baseFont.Value);
                if (!pAllowNotEmbedded)
                {
                    //If we are required to have font embedded, check no embedding fail reason
                    pError |= PDFAFontValidateErrorType.Missing;
                }
            }

            if (ttfont != null)
            {
                // A font that is neither embedded nor allowed to be missing can only be used if
                // its licence allows editable embedding; otherwise only Licensing is reported and
                // the other checks are skipped.
                if (embedded || pAllowNotEmbedded || ttfont.CanEditableEmbed)
                {
                    //Get the first and last char
                    var firstCharObj = pDoc.GetXRefItem(pFontDict["FirstChar"]) as PDFNumber;
                    // A missing FirstChar defaults to 0 and a missing LastChar to 255, which gives
                    // a 256-entry width table.
                    var firstChar = firstCharObj != null ? firstCharObj.ValueInt : 0;
                    var lastCharObj = pDoc.GetXRefItem(pFontDict["LastChar"]) as PDFNumber;
                    var lastChar = lastCharObj != null ? lastCharObj.ValueInt : 255;

                    //Check the flags
                    PDFNumber flagsBOXObj = null;
                    if (fontDescriptor != null)
                    {
                        flagsBOXObj = pDoc.GetXRefItem(fontDescriptor["Flags"]) as PDFNumber;
                    }

                    // The Symbolic bit is read only from the descriptor's Flags. A missing
                    // descriptor or missing Flags counts as non-symbolic here, unlike
                    // FormatFontForPDFA, which falls back to the font's own IsSymbol.
                    var symbolicFlagSet =
                        ((flagsBOXObj != null ? flagsBOXObj.ValueInt : 0) & BBFontFlags.Symbolic) == BBFontFlags.Symbolic;
                    var encodingObj = pDoc.GetXRefItem(pFontDict["Encoding"]);

                    //Check the fonts encoding
                    if (symbolicFlagSet)
                    {
                        if (encodingObj != null)
                        {
                            //Symbolic font must not have end user specified encoding
                            pError |= PDFAFontValidateErrorType.EncodingIncorrect;
                        }
                        // A symbolic font whose cmap holds more than one encoding subtable is
                        // flagged, even when the Encoding entry itself is absent.
                        if (ttfont.CmapTable != null && ttfont.CmapTable.EncodingTables.Length > 1)
                        {
                            //Symbolic font must not have any extra cmap tables
                            pError |= PDFAFontValidateErrorType.MultipleSymbolCMAPs;
                        }
                    }
                    else
                    {
                        // For a non-symbolic font the Encoding must be a plain name. An encoding
                        // dictionary is not a PDFName, so it fails here even if its base encoding
                        // is one of the two accepted names.
                        var encodingNameObj = encodingObj as PDFName;
                        if (encodingNameObj == null)
                        {
                            pError |= PDFAFontValidateErrorType.EncodingIncorrect;
                        }
                        else
                        {
                            var encodingName = encodingNameObj.Value;
                            if (encodingName != "WinAnsiEncoding" && encodingName != "MacRomanEncoding")
                            {
                                pError |= PDFAFontValidateErrorType.EncodingIncorrect;
                            }
                        }
                    }


                    // There is one slot per code from FirstChar to LastChar, indexed by code minus
                    // FirstChar. For example, FirstChar 32 and LastChar 126 give 95 slots, and
                    // code 65 goes to slot 33.
                    var widths = new float[lastChar - firstChar + 1];
                    // Here a '+' anywhere in the name marks the font as a subset; LoadFontFile2
                    // requires the '+' to be at index 6.
                    var isSubsetted = baseFont != null && baseFont.Value.IndexOf('+') >= 0;
                    var encodingDict = TTEncoding.ParseEncoding(pDoc, encodingObj, ttfont, isSubsetted, symbolicFlagSet);

                    for (var i = firstChar; i <= lastChar; i++)
                    {
                        var width = 0.0f;
                        // Codes with no entry in the encoding map keep a width of 0.
                        if (encodingDict.TryGetValue(i, out var lookup))
                        {
                            width = ttfont.GetWidthFromWindows(lookup);
                        }

                        widths[i - firstChar] = width;
                    }

                    // A used code counts as missing both when the encoding map has no entry for it
                    // and when it maps to glyph 0.
                    foreach (var ch in pCharTracker.Keys)
                    {
                        if (!encodingDict.TryGetValue(ch, out var gid))
                        {
                            gid = 0;
                        }

                        if (gid == 0)
                        {
                            pError |= PDFAFontValidateErrorType.GlyphsMissing;
                        }
                    }

                    // The Widths array must exist and have exactly LastChar - FirstChar + 1
                    // entries; any other length is a mismatch without comparing values.
                    var widthObj = pDoc.GetXRefItem(pFontDict["Widths"]) as PDFArray;
                    if (widthObj == null)
                    {
                        pError |= PDFAFontValidateErrorType.WidthsMismatch;
                    }
                    else if (widthObj.Length == widths.Length)
                    {
                        for (var i = 0; i < widths.Length; i++)
                        {
                            var widthPDFObj = (float) (pDoc.GetXRefItem(widthObj[i]) as PDFNumber).ValueFloat;
                            // Font widths are multiplied by 1000, so they are treated as fractions
                            // of the em. For example, 0.556 becomes 556: a stored 556.5 differs by
                            // 0.5 and passes, while a stored 558 differs by 2 and is flagged.
                            var widthActual = (float) widths[i] * 1000.0f;
                            // Differences count only for codes the tracker marks as used, and the
                            // loop stops at the first one, because a single mismatch is enough to
                            // set the flag.
                            if (Math.Abs(widthPDFObj - widthActual) > 0.997f && pCharTracker != null &&
                                pCharTracker.ContainsKey(i + firstChar))
                            {
                                //there is difference in width values
                                pError |= PDFAFontValidateErrorType.WidthsMismatch;
                                break;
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

                // Closes the font whether it was embedded or matched, once all checks on it are
                // done.
                ttfont.Close();
            }
            else
            {
                pError |= PDFAFontValidateErrorType.NoMatch;
            }
        }

        /// <summary>
        /// Validates in the same order as ValidateFontForPDFA but returns at the first failure,
        /// then repairs the font dictionary in place. The encoding and glyph checks run before
        /// anything is edited. A Licensing error comes after Widths may already have been replaced.
        /// pDidEmbed is true only when a FontFile2 stream was written.
        /// </summary>
        internal static void FormatFontForPDFA(IFontServiceProvider pServiceProvider, Document pDoc,
            PDFDictionary pFontDict, Dictionary<int, PDFTextData.CharTrackItem> pCharTracker, bool pAllowNotEmbedded,
            out bool pDidEmbed, out PDFAFontFormatErrorType pError)
        {
            pDidEmbed = false;
            pError = PDFAFontFormatErrorType.None;
            var embedded = false;

            //Try loading font file and getting matching font file
            var baseFont = pDoc.GetXRefItem(pFontDict["BaseFont"]) as PDFName;
            var fontDescriptor = pDoc.GetXRefItem(pFontDict["FontDescriptor"]) as PDFDictionary;
            TTFont ttfont = null;

            // The finally block closes whichever TTFont was loaded on every return path, including
            // the early returns below.
            try
            {
                ttfont = LoadFontFile2(pServiceProvider, pDoc, pFontDict, fontDescriptor, baseFont.Value);
                if (ttfont != null)
                {
                    embedded = true;
                }
                else
                {
                    // Unlike validation, a failed embedded load is not an error here; whether to
                    // embed the matched font is decided further down.
                    ttfont = FindFontMatch(pServiceProvider, pDoc, pFontDict, fontDescriptor, baseFont.Value);
                }

                //Get the first and last char
                var firstCharObj = pDoc.GetXRefItem(pFontDict["FirstChar"]) as PDFNumber;
                var firstChar = firstCharObj != null ? firstCharObj.ValueInt : 0;
                var lastCharObj = pDoc.GetXRefItem(pFontDict["LastChar"]) as PDFNumber;
                var lastChar = lastCharObj != null ? lastCharObj.ValueInt : 255;

                //Check the flags
                PDFNumber flagsBOXObj = null;
                // Without a descriptor, the symbolic state comes from the loaded font itself, and
                // stays false if no font was found.
                var symbolicFlagSet = false;
                if (fontDescriptor != null)
                {
                    flagsBOXObj = pDoc.GetXRefItem(fontDescriptor["Flags"]) as PDFNumber;
                    symbolicFlagSet = ((flagsBOXObj != null ? flagsBOXObj.ValueInt : 0) & BBFontFlags.Symbolic) ==
                                      BBFontFlags.Symbolic;
                }
                else if (ttfont != null)
                {
                    symbolicFlagSet = ttfont.IsSymbol;
                }

                var encodingObj = pDoc.GetXRefItem(pFontDict["Encoding"]);

                //Check the fonts encoding
                if (symbolicFlagSet)
                {
                    // All encoding failures return before any change is made to the document.
                    if (encodingObj != null)
                    {
                        //Symbolic font must not have end user specified encoding
                        pError = PDFAFontFormatErrorType.EncodingIncorrect;
                        return;
                    }
                }
                else
                {
                    var encodingNameObj = encodingObj as PDFName;
                    if (encodingNameObj == null)
                    {
                        pError = PDFAFontFormatErrorType.EncodingIncorrect;
                        return;
                    }

                    var encodingName = encodingNameObj.Value;
                    if (encodingName != "WinAnsiEncoding" && encodingName != "MacRomanEncoding")
                    {
                        pError = PDFAFontFormatErrorType.EncodingIncorrect;
                        return;
                    }
                }

                if (ttfont != null)
                {
                    var widths = new float[lastChar - firstChar + 1];
                    MemoryStream ms = null;
                    var isSubsetted = baseFont != null && baseFont.Value.IndexOf('+') >= 0;
                    // fixedWidth starts true and turns false as soon as two nonzero widths in a
                    // row differ; zero widths are skipped. For example, 0.6, 0, 0.6 stays fixed,
                    // while 0.6, 0.5 does not. The result only sets the FixedWidth flag when
                    // EmbedStream has to build a new descriptor.
                    var fixedWidth = true;
                    var encodingDict =
                        TTEncoding.ParseEncoding(pDoc, encodingObj, ttfont, isSubsetted, symbolicFlagSet);
                    var lastWidth = -1.0f;

                    for (var i = firstChar; i <= lastChar; i++)
                    {
                        var width = 0.0f;
                        if (encodingDict.TryGetValue(i, out var lookup))
                        {
                            width = ttfont.GetWidthFromWindows(lookup);
                        }

                        if (fixedWidth && lastWidth > 0 && width > 0 && !BBMath.Equals(width, lastWidth))
                        {
                            // not fixed width
                            fixedWidth = false;
                        }

                        lastWidth = width;
                        widths[i - firstChar] = width;
                    }

                    // A used code with no glyph aborts the whole repair before Widths or any font
                    // data is touched.
                    foreach (var ch in pCharTracker.Keys)
                    {
                        if (!encodingDict.TryGetValue(ch, out var gid))
                        {
                            gid = 0;
                        }

                        if (gid == 0)
                        {
                            pError = PDFAFontFormatErrorType.GlyphsMissing;
                            return;
                        }
                    }

                    var needsUpdatingOfFontMetrics = false;
                    var widthObj = pDoc.GetXRefItem(pFontDict["Widths"]) as PDFArray;
                    // Widths is rebuilt when it is absent, has the wrong length, or a used code
                    // differs by more than the tolerance. The comparison is the same as in
                    // ValidateFontForPDFA.
                    if (widthObj == null || widthObj.Length != widths.Length)
                    {
                        needsUpdatingOfFontMetrics = true;
                    }
                    else if (widthObj.Length == widths.Length)
                    {
                        for (var i = 0; i < widths.Length; i++)
                        {
                            var widthPDFObj = (float) (pDoc.GetXRefItem(widthObj[i]) as PDFNumber).ValueFloat;
                            var widthActual = (float) widths[i] * 1000.0f;
                            if (Math.Abs(widthPDFObj - widthActual) > 0.997f && pCharTracker != null &&
                                pCharTracker.ContainsKey(i + firstChar))
                            {
                                needsUpdatingOfFontMetrics = true;
                                break;
                            }
                        }
                    }

                    if (needsUpdatingOfFontMetrics)
                    {
                        // pDoc.Edit is called on each dictionary before it is changed, here and in
                        // the helpers below.
                        pDoc.Edit(pFontDict);
                        widthObj = new PDFArray();
                        foreach (var width in widths)
                        {
                            // Stored widths are whole numbers in thousandths of the em; for
                            // example, 0.5556 becomes 555.6 and is stored as 556. The new array
                            // replaces the old one and always has one entry per code from
                            // FirstChar to LastChar.
                            widthObj.Add((int) Math.Round(width * 1000.0f));
                        }

                        pFontDict["Widths"] = widthObj;
                    }

                    if (symbolicFlagSet)
                    {
                        //Need embedded font because it has symbolic flag set, but they can't be exactly predicted (even if started from real text string)
                        if (!embedded && !pAllowNotEmbedded && !ttfont.CanEditableEmbed)
                        {
                            pError = PDFAFontFormatErrorType.Licensing;
                            return;
                        }

                        // An already embedded symbolic font is saved again, re-embedded and
                        // converted as well. A matched symbolic font that may stay unembedded is
                        // left without font data.
                        if (embedded || !pAllowNotEmbedded)
                        {
                            //Font can be embedded, compress it for embedding in the stream
                            ms = new MemoryStream();
                            // Save receives true as its third argument here. The non-symbolic
                            // branch passes symbolicFlagSet, which is false there.
                            ttfont.Save(ms, null, true);
                            pDidEmbed = true;
                            EmbedStream(pDoc, pFontDict, ref fontDescriptor, ttfont, ms, baseFont, fixedWidth, firstChar,
                                lastChar);
                            // Must run after EmbedStream: the descriptor it adds CIDSet to then
                            // exists and holds FontFile2, and the descendant it clones from
                            // pFontDict carries the descriptor reference.
                            ConvertToCID(pDoc, pFontDict, fontDescriptor, ttfont, baseFont.Value);
                        }
                    }
                    else
                    {
                        // A non-symbolic font that is already embedded keeps its existing font
                        // file; only its Widths may have been rewritten. A matched font is
                        // embedded only when embedding is required and its licence allows it.
                        if (!embedded && !pAllowNotEmbedded)
                        {
                            if (!ttfont.CanEditableEmbed)
                            {
                                pError = PDFAFontFormatErrorType.Licensing;
                                return;
                            }

                            ms = new MemoryStream();
                            ttfont.Save(ms, null, symbolicFlagSet);
                            pDidEmbed = true;
                            EmbedStream(pDoc, pFontDict, ref fontDescriptor, ttfont, ms, baseFont, fixedWidth, firstChar,
                                lastChar);
                        }
                    }
                }
                else if(!pAllowNotEmbedded)
                {
                    pError = PDFAFontFormatErrorType.NoMatch;
                }
            }
            finally
            {
                if (ttfont != null)
                {
                    ttfont.Close();
                    ttfont = null;
                }
            }
        }

        /// <summary>
        /// Builds matching criteria from the descriptor's AvgWidth and FontBBox, with each value
        /// defaulting to 0, and asks the shared font cache for the closest font. Returns null when
        /// there is no match, the match is not a system font item, the file is missing, or its
        /// extension is not .otf, .ttf or .ttc.
        /// </summary>
        internal static TTFont FindFontMatch(IFontServiceProvider pServiceProvider, Document pDoc,
            PDFDictionary pFontDict, PDFDictionary pFontDescriptor, string pBaseFont)
        {
            var avgWidth = 0.0f;
            var bboxXMin = 0.0f;
            var bboxXMax = 0.0f;
            var bboxYMin = 0.0f;
            var bboxYMax = 0.0f;

            if (pFontDescriptor != null)
            {
                var avgWidthObj = pDoc.GetXRefItem(pFontDescriptor["AvgWidth"]) as PDFNumber;
                avgWidth = avgWidthObj != null ? avgWidthObj.ValueFloat : 0.0f;

                var fontBBoxObj = pDoc.GetXRefItem(pFontDescriptor["FontBBox"]);
                // FontBBox is used only when it is an array; its four entries are read in the
                // order x-min, y-min, x-max, y-max.
                if (fontBBoxObj != null && (fontBBoxObj as PDFArray) != null)
                {
                    var fontBoxArray = fontBBoxObj as PDFArray;
                    bboxXMin = ((float) (fontBoxArray[0] as PDFNumber).ValueFloat);
                    bboxYMin = ((float) (fontBoxArray[1] as PDFNumber).ValueFloat);
                    bboxXMax = ((float) (fontBoxArray[2] as PDFNumber).ValueFloat);
                    bboxYMax = ((float) (fontBoxArray[3] as PDFNumber).ValueFloat);
                }
            }

            // The as-cast gives null for any cache result that is not a SystemFontItem, so such
            // matches are treated as no match.
            var match = PDFFactory.Worker.GetFontCache()
                    .MatchFont(pBaseFont, avgWidth, bboxXMin, bboxYMin, bboxXMax, bboxYMax, false) as
                Cache.FontItem.SystemFontItem;
            if (match != null)
            {
                // The file name is lower-cased before the file source is created, so the extension
                // checked below is in lower case.
                var sysFont = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(match.FileName.ToLower(),
                    false);
                if (sysFont.FileExists())
                {
                    var ext = sysFont.GetFileExtension();
                    switch (ext)
                    {
                        case ".otf":
                        case ".ttf":
                            var fontStream = sysFont.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read);
                            return TTFont.FromStream(pServiceProvider, fontStream);
                        case ".ttc":
                            var ttcStream = sysFont.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read);
                            var ttc = TTCollection.FromStream(pServiceProvider, ttcStream);
                            // For a collection file, the face at the match's CollectionIndex is
                            // returned.
                            return ttc[match.CollectionIndex];

                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Writes the font program into the descriptor as a Flate-compressed FontFile2 stream. If
        /// FirstChar or LastChar is missing, both are set from the range used for the widths. If
        /// there is no descriptor, one is built from the font's own metrics and linked from the
        /// font dictionary. The descriptor is passed by ref so the caller sees a newly created one.
        /// </summary>
        private static void EmbedStream(Document pDoc, PDFDictionary pFontDict, ref PDFDictionary pFontDescriptor,
            TTFont pTTFont, MemoryStream pMemoryStream, PDFName pBaseFont, bool pFixedWidth, int pFirstChar,
            int pLastChar)
        {
            if (!pFontDict.ContainsKey("FirstChar") || !pFontDict.ContainsKey("LastChar"))
            {
                pDoc.Edit(pFontDict);
                pFontDict["FirstChar"] = new PDFNumberInt(pFirstChar);
                pFontDict["LastChar"] = new PDFNumberInt(pLastChar);
            }

            if (pFontDescriptor == null)
            {
                pDoc.Edit(pFontDict);
                pFontDescriptor = new PDFDictionary();
                // The new descriptor is added to the document as an indirect object, and the font
                // dictionary stores a reference to it.
                pFontDict["FontDescriptor"] = pDoc.Add(pFontDescriptor).GetXRefPtr();
                pFontDescriptor["Type"] = new PDFName("FontDescriptor");
                pFontDescriptor["FontName"] = pBaseFont;

                var italic = false;
                GlyphMetrics iMetrics = null;
                GlyphMetrics hMetrics = null;
                // Compares the width of the glyph for 'I' with that of the glyph fetched with 58.
                // If 'I' is more than 2.5 times as wide, the result sets BBFontFlags.Serif below.
                // If either glyph is missing, the flag stays off.
                if (pTTFont.TryGetGlyfMetrics('I', out iMetrics) && pTTFont.TryGetGlyfMetrics(58, out hMetrics))
                {
                    italic = iMetrics.Width > (hMetrics.Width * 2.5);
                }

                var symbolic = pTTFont.IsSymbol;

                var flags = 0;
                if (pFixedWidth)
                {
                    flags = flags | BBFontFlags.FixedWidth;
                }

                if (italic)
                {
                    flags = flags | BBFontFlags.Serif;
                }

                // Exactly one of Symbolic or NonSymbolic is always set.
                if (symbolic)
                {
                    flags = flags | BBFontFlags.Symbolic;
                }
                else
                {
                    flags = flags | BBFontFlags.NonSymbolic;
                }

                if (pTTFont.Italic)
                {
                    flags = flags | BBFontFlags.Italic;
                }

                pFontDescriptor["Flags"] = new PDFNumberInt(flags);

                var fontBoxArray = new PDFArray();
                // Font units are scaled to 1000 per em, and the int cast truncates toward zero.
                // For example, XMin -1024 with UnitsPerEm 2048 gives -500.
                fontBoxArray.Add(new PDFNumberInt((int) (((float) pTTFont.XMin / pTTFont.UnitsPerEm) * 1000)));
                fontBoxArray.Add(new PDFNumberInt((int) (((float) pTTFont.YMin / pTTFont.UnitsPerEm) * 1000)));
                fontBoxArray.Add(new PDFNumberInt((int) (((float) pTTFont.XMax / pTTFont.UnitsPerEm) * 1000)));
                fontBoxArray.Add(new PDFNumberInt((int) (((float) pTTFont.YMax / pTTFont.UnitsPerEm) * 1000)));
                pFontDescriptor["FontBBox"] = fontBoxArray;

                pFontDescriptor["ItalicAngle"] = new PDFNumberFloat(pTTFont.PostTable.ItalicAngle);
                pFontDescriptor["Ascent"] = new PDFNumberInt(pTTFont.Ascent);
                pFontDescriptor["Descent"] = new PDFNumberInt(pTTFont.Descent);
                GlyphMetrics capMetrics;
                // CapHeight is the height of the 'H' glyph's box in font units, or 0 when the font
                // has no such glyph.
                pFontDescriptor["CapHeight"] = new PDFNumberInt(pTTFont.TryGetGlyfMetrics('H', out capMetrics)
                    ? capMetrics.YMax - capMetrics.YMin
                    : 0);
                pFontDescriptor["StemV"] = new PDFNumberInt(pTTFont.StemV);
            }

            // The descriptor is edited whether it is new or existing. FontFile and FontFile3 are
            // removed, so FontFile2 is the only font program it refers to.
            pDoc.Edit(pFontDescriptor);
            pFontDescriptor.Remove("FontFile");
            pFontDescriptor.Remove("FontFile3");
            var embedTable = new PDFStream();
            embedTable.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            embedTable.Compress(pDoc, pMemoryStream);
            // Length1 records the size of the uncompressed font data held in the memory stream.
            embedTable["Length1"] = new PDFNumberInt((int) pMemoryStream.Length);
            pFontDescriptor["FontFile2"] = pDoc.Add(embedTable).GetXRefPtr();
        }

        /// <summary>
        /// Rewrites a simple font dictionary in place into a Type0 font with one CIDFontType2
        /// descendant. Each one-byte code maps to the same CID through an identity CMap, and each
        /// CID maps to a glyph through a CIDToGIDMap stream built from the font's current cmap
        /// subtable. The document version is set to 1.3 first.
        /// </summary>
        private static void ConvertToCID(Document pDoc, PDFDictionary pFontDict, PDFDictionary pFontDescriptor,
            TTFont pTTFont, string pBaseFont)
        {
            pDoc.SetVersion(1.3f);
            pDoc.Edit(pFontDict);

            //Setup cid fonts dict
            var cidFontDict = pFontDict.Clone() as PDFDictionary;
            cidFontDict.Remove("FirstChar");
            cidFontDict.Remove("LastChar");
            cidFontDict["Subtype"] = new PDFName("CIDFontType2");

            //CID system info
            var cidSystemInfo = new PDFDictionary();
            cidSystemInfo["Registry"] = new PDFString("Adobe");
            cidSystemInfo["Ordering"] = new PDFString("Identity");
            cidSystemInfo["Supplement"] = new PDFNumberInt(0);
            cidFontDict["CIDSystemInfo"] = cidSystemInfo;

            //find all the glyphids in the font
            var includedCIDs = new List<int>();
            var usedString = new HashSet<char>();

            //Figure out which glyphids are present in the font, by see if they are present in cmap table for windows
            var gidStream = new MemoryStream();
            // Each of the 256 codes is looked up in the font's current cmap subtable, and its
            // glyph id is written as two bytes, high byte first. For example, glyph 300 (0x012C)
            // is written as 01 2C, and codes with no glyph are written as 00 00. The result is 512
            // bytes indexed by CID.
            for (var i = 0; i < 0x100; i++)
            {
                var glypID = pTTFont.CmapTable.GetIndex(i, pTTFont.CurrentPlatformID, pTTFont.CurrentPlatformSpecificID);
                if (glypID > 0)
                {
                    // Only codes that have a glyph go into the width set and the CIDSet list.
                    usedString.Add((char) i);
                    includedCIDs.Add(i);
                }

                var high = (byte) (glypID >> 8);
                var low = (byte) (glypID);
                gidStream.WriteByte(high);
                gidStream.WriteByte(low);
            }

            //Set CID -> GID mapping
            gidStream.Position = 0;
            var cidMapTable = new PDFStream();
            cidMapTable.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            cidMapTable.Compress(pDoc, gidStream);
            cidFontDict["CIDToGIDMap"] = pDoc.Add(cidMapTable).GetXRefPtr();

            var fixedWidth = false;
            // W is built from the codes that have glyphs. DW of 1000 covers any CID that W does
            // not list, and Widths is dropped because CID fonts use W instead.
            cidFontDict["W"] = TTFontBuilder.BuildUnicodeWidthArray(pDoc, pTTFont, usedString, null, true,
                pTTFont.IsSymbol, out fixedWidth);
            cidFontDict["DW"] = new PDFNumberInt(1000);
            cidFontDict.Remove("Widths");

            pDoc.Edit(pFontDescriptor);
            // CIDSet lists the CIDs that have a glyph, in ascending order from the loop above.
            pFontDescriptor["CIDSet"] = CIDSet.Encode(pDoc, includedCIDs);

            //Convert the font dictionary
            pFontDict.Clear();
            pFontDict["Type"] = new PDFName("Font");
            pFontDict["Subtype"] = new PDFName("Type0");
            string baseFont;
            // A name with '+' at index 6 gets a fresh prefix from the font catalog; Substring(6)
            // keeps the '+' and the rest of the name. For example, "ABCDEF+Foo" becomes the new
            // prefix plus "+Foo-CID". Other names just get "-CID" appended.
            if (pBaseFont.IndexOf('+') == 6)
            {
                baseFont = pDoc.FontCatalog.GenerateSubsetPrefix() + pBaseFont.Substring(6) + "-CID";
            }
            else
            {
                baseFont = pBaseFont + "-CID";
            }

            pFontDict["BaseFont"] = new PDFName(baseFont);
            // ToUnicode and Name belong on the Type0 dictionary, so they are moved out of the
            // cloned descendant.
            if (cidFontDict.ContainsKey("ToUnicode"))
            {
                pFontDict["ToUnicode"] = cidFontDict["ToUnicode"];
                cidFontDict.Remove("ToUnicode");
            }

            if (cidFontDict.ContainsKey("Name"))
            {
                pFontDict["Name"] = cidFontDict["Name"];
                cidFontDict.Remove("Name");
            }

            // CMap program with a one-byte codespace from <00> to <FF> and a single range that
            // maps each code to the CID with the same value. Together with CIDToGIDMap, this sends
            // each byte to the glyph the cmap gave for that code.
            var cmapData = new System.Text.StringBuilder();
            cmapData.AppendLine("/CIDInit /ProcSet findresource begin");
            cmapData.AppendLine("12 dict begin");
            cmapData.AppendLine("begincmap");
            cmapData.AppendLine("/CIDSystemInfo 3 dict dup begin");
            cmapData.AppendLine("/Registry (Adobe) def");
            cmapData.AppendLine("/Ordering (Identity) def");
            cmapData.AppendLine("/Supplement 0 def");
            cmapData.AppendLine("end def");
            cmapData.AppendLine("/CMapName /OneByteIdentityH def");
            cmapData.AppendLine("/CMapVersion 1.000 def");
            cmapData.AppendLine("/CMapType 1 def");
            cmapData.AppendLine("/UIDOffset 0 def");
            cmapData.AppendLine("/XUID [1 10 25404 9999] def");
            cmapData.AppendLine("/WMode 0 def");
            cmapData.AppendLine("1 begincodespacerange");
            cmapData.AppendLine("<00> <FF>");
            cmapData.AppendLine("endcodespacerange");
            cmapData.AppendLine("1 begincidrange");
            cmapData.AppendLine("<00> <FF> 0");
            cmapData.AppendLine("endcidrange");
            cmapData.AppendLine("endcmap");
            cmapData.AppendLine("CMapName currentdict /CMap defineresource pop");
            cmapData.AppendLine("end");
            cmapData.AppendLine("end");

            gidStream = new MemoryStream(PDFUtil.StrToByte(cmapData.ToString()));
            cidMapTable = new PDFStream();
            cidMapTable.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            cidMapTable.Compress(pDoc, gidStream);

            // The same CIDSystemInfo dictionary object is used both here and in the descendant
            // font.
            cidMapTable["Type"] = new PDFName("CMap");
            cidMapTable["CMapName"] = new PDFName("OneByteIdentityH");
            cidMapTable["CIDSystemInfo"] = cidSystemInfo;
            pFontDict["Encoding"] = pDoc.Add(cidMapTable).GetXRefPtr();

            var cidFontsArray = new PDFArray();
            // DescendantFonts holds one reference, to the cloned dictionary added as a new
            // indirect object.
            cidFontsArray.Add(pDoc.Add(cidFontDict).GetXRefPtr());
            pFontDict["DescendantFonts"] = cidFontsArray;
        }

        /// <summary>
        /// Returns null when there is no descriptor, no FontFile2 entry, or the entry is not a
        /// stream. Otherwise it decompresses the stream, keeping no more than Length1 bytes when
        /// that is given, and parses the result as a TrueType font.
        /// </summary>
        private static TTFont LoadFontFile2(IFontServiceProvider pServiceProvider, Document pDoc,
            PDFDictionary pFontDict, PDFDictionary pFontDescriptor, string pBaseFont)
        {
            if (pFontDescriptor == null)
            {
                return null;
            }

            TTFont ttfont = null;

            //first check for font file
            if (pFontDescriptor.ContainsKey("FontFile2"))
            {
                var fileObj = pDoc.GetXRefItem(pFontDescriptor["FontFile2"]) as PDFStream;
                if (fileObj != null)
                {
                    var lengthObj = pDoc.GetXRefItem(fileObj["Length"]) as PDFNumber;
                    var lengthInt = lengthObj != null ? lengthObj.ValueInt : -1;
                    var length1Obj = pDoc.GetXRefItem(fileObj["Length1"]) as PDFNumber;
                    var length1Int = length1Obj != null ? length1Obj.ValueInt : -1;
                    // -1 means no limit. Length1 is also ignored when it equals Length, so the
                    // decompressed data is then not cut to the compressed size.
                    if (length1Int == lengthInt)
                    {
                        //Length1 is the same as Length, which sometimes happens, ignore it for this case
                        length1Int = -1;
                    }

                    if (lengthInt > 0)
                    {
                        //We have a specific length, the stream has some delta at the end, get rid of it
                        fileObj.TrimToLength(pDoc);
                    }

                    //decompress the file
                    //The stream grows with the data actually read; Length1 only limits how much of it is kept
                    var decompFile = new MemoryStream();

                    using (var instream = fileObj.DeCompress(pDoc))
                    {
                        var buffer = new byte[4096];
                        var bytesRead = -1;
                        var totalBytesRead = 0;
                        // Reads 4096-byte chunks until a read returns 0.
                        while (bytesRead != 0)
                        {
                            try
                            {
                                // The buffer is zeroed before each read so that, if decompression
                                // fails partway, unfilled bytes are zero.
                                Array.Clear(buffer, 0, buffer.Length);
                                bytesRead = instream.Read(buffer, 0, 0x1000);
                            }
                            catch (ICSharpCode.SharpZipLib.SharpZipBaseException)
                            {
                                //Decompression failed, keep the buffer up to its trailing zero padding
                                bytesRead = 0x1000;
                                // After a decompression failure, the scan moves back over trailing
                                // zeros and stops at the index of the last nonzero byte, which is
                                // used as the count to write. An all-zero buffer gives 0, which
                                // ends the loop.
                                while (bytesRead > 0 && buffer[--bytesRead] == 0)
                                {
                                }
                            }

                            if (bytesRead != 0)
                            {
                                decompFile.Write(buffer, 0, bytesRead);
                            }

                            totalBytesRead += bytesRead;

                            // Once the running total reaches Length1, the output is cut to exactly
                            // Length1. For example, with Length1 10000, three reads total 12288
                            // bytes and the stream is trimmed to 10000.
                            if (length1Int > 0 && totalBytesRead >= length1Int)
                            {
                                //ignore any data beyond the declared length
                                decompFile.SetLength(length1Int);
                                break;
                            }
                        }
                    }

                    decompFile.Position = 0;

                    //Load the font file
                    var isSubsetted = pBaseFont != null && pBaseFont.IndexOf('+') == 6;
                    var flagsObj = pFontDescriptor["Flags"] as PDFNumber;
                    var isSymbolic = flagsObj != null ? (flagsObj.ValueInt & BBFontFlags.Symbolic) == BBFontFlags.Symbolic : false;
                    var hasEncoding = pFontDict["Encoding"] != null;
                    var subtypeObj = pFontDict["Subtype"] as PDFName;
                    var isType0Font = subtypeObj != null ? subtypeObj.Value == "Type0" : false;
                    ttfont = TTFont.FromPDFStream(pServiceProvider, decompFile, isSubsetted, isType0Font, hasEncoding,
                        isSymbolic);
                }
            }

            return ttfont;
        }
    }
}
