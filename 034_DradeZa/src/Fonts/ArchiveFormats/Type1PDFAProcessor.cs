/*
 * Checks simple font dictionaries whose embedded programs are Type 1, CFF or OpenType against
 * PDF/A rules, and repairs them where it can. ValidateFontForPDFA collects every problem as bit
 * flags. FormatFontForPDFA first tries a standard-14 embedding, then rewrites a wrong Widths
 * array, and stops at the first problem it cannot repair. Both clamp FirstChar and LastChar with
 * ClampCharRange and decode the program from FontFile or FontFile3 through LoadFontFile or
 * LoadFontFile3. They then call LoadInfo for per-code widths and the glyph names of tracked codes,
 * and compare these with the Widths array and the descriptor's CharSet.
 */
using System;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Mirilix.Types.Core.Enums;
using Mirilix.Fonts;
using Mirilix.Fonts.Type1;
using Mirilix.Fonts.TrueType;
using System.IO;
using DradeZa.Dependencies;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TrueType;
using DradeZa.Fonts.Type1;
using DradeZa.Fonts.Type1.Standard14;


namespace DradeZa.Fonts.ArchiveFormats
{
    internal class Type1PDFAProcessor
    {
        /// <summary>
        /// Flags, so one validation can report several problems together, e.g. Missing |
        /// WidthsMismatch is 3.
        /// </summary>
        [Flags]
        public enum PDFAFontValidateErrorType
        {
            None = 0,
            Missing = 1 << 0,
            WidthsMismatch = 1 << 1,
            CharSetMissingOrIncomplete = 1 << 2,
            MissingGlyphs = 1 << 3,
        }

        /// <summary>
        /// Plain values, since formatting reports a single problem and returns at the first one it
        /// cannot repair.
        /// </summary>
        public enum PDFAFontFormatErrorType
        {
            None = 0,
            Missing,
            CharSetMissingOrIncomplete,
            MissingGlyphs,
        }

        /// <summary>
        /// pCharTracker's keys are the character codes in use; a width difference on a code not in
        /// it is ignored. With pAllowNotEmbedded true, a font with neither FontFile nor FontFile3
        /// is not reported as Missing.
        /// </summary>
        internal static void ValidateFontForPDFA(
            IFontServiceProvider pServiceProvider,
            Document pDocument,
            PDFDictionary pFontDict,
            Dictionary<int, PDFTextData.CharTrackItem> pCharTracker,
            bool pAllowNotEmbedded,
            out PDFAFontValidateErrorType pError)
        {
            pError = PDFAFontValidateErrorType.None;

            // Only FontFile and FontFile3 set this; any other descriptor entry leaves the font
            // counted as not embedded.
            bool isEmbedded = false;
            var basefont = pDocument.GetXRefItem(pFontDict["BaseFont"]) as PDFName;
            var fontDescriptor = pDocument.GetXRefItem(pFontDict["FontDescriptor"]) as PDFDictionary;
            
            // A subset name such as ABCDEF+Helvetica has '+' at index 6; the flag starts as this
            // tag check and is narrowed later by the CharSet test.
            bool isSubset = basefont.Value.IndexOf('+') == 6;

            if (fontDescriptor != null)
            {
                //Validate embedded font
                var fvNumber = pDocument.GetXRefItem(pFontDict["FirstChar"]) as PDFNumber;
                // A missing FirstChar defaults to 0 and a missing LastChar to 255, so the full
                // single-byte range is checked.
                int firstChar = fvNumber != null ? fvNumber.ValueInt : 0;
                var lcNumber = pDocument.GetXRefItem(pFontDict["LastChar"]) as PDFNumber;
                int lastChar = lcNumber != null ? lcNumber.ValueInt : 255;
                ClampCharRange(ref firstChar, ref lastChar);
                PDFNumber flagsNum = null;
                if(fontDescriptor != null)
                {
                    flagsNum = pDocument.GetXRefItem(fontDescriptor["Flags"]) as PDFNumber;
                }
                int flags = flagsNum != null ? flagsNum.ValueInt : 0;
                // Value 4 in the descriptor's Flags is the Symbolic flag, which LoadInfo passes on
                // to encoding parsing.
                bool symbolicFont = (flags & 0x04) == 0x04;
                float[] widths = null;
                HashSet<string> charSet = null;
                bool missingGlyphs = false;
                if (fontDescriptor.ContainsKey("FontFile"))
                {
                    isEmbedded = true;
                    Type1Font t1Font = LoadFontFile(pServiceProvider, pDocument, pFontDict, fontDescriptor);

                    LoadInfo(pDocument, pFontDict, t1Font, pCharTracker, firstChar, lastChar, symbolicFont, out widths, out charSet, out missingGlyphs);
                    // The Type 1 program is disposed once LoadInfo has taken its widths and names.
                    t1Font.Dispose();
                }
                else if (fontDescriptor.ContainsKey("FontFile3"))
                {
                    isEmbedded = true;
                    AFont fontFile3 = LoadFontFile3(pServiceProvider, pDocument, pFontDict, fontDescriptor, basefont.Value);

                    LoadInfo(pDocument, pFontDict, fontFile3, pCharTracker, firstChar, lastChar, symbolicFont, out widths, out charSet, out missingGlyphs);
                }

                if (missingGlyphs)
                {
                    pError |= PDFAFontValidateErrorType.MissingGlyphs;
                }
                //Verify Widths
                if (widths != null)
                {
                    // Widths mismatch when the array is missing, differs in length from the
                    // clamped FirstChar..LastChar range, or has an entry that differs by 0.997 or
                    // more from the program width times 1000 for a tracked code. E.g. with
                    // FirstChar 32, an entry of 600 at i = 1 against 0.556 × 1000 = 556 counts
                    // only if code 33 is tracked.
                    bool error = false;
                    var pWidths = pDocument.GetXRefItem(pFontDict["Widths"]) as PDFArray;

                    if (pWidths == null)
                    {
                        error = true;
                    }
                    else if (pWidths.Length == widths.Length)
                    {
                        for (int i = 0; i < widths.Length; i++)
                        {
                            float val1 = ((pDocument.GetXRefItem(pWidths[i])) as PDFNumber).ValueFloat;
                            float val2 = widths[i] * 1000;
                            if ((Math.Abs(val1 - val2) >= 0.997f) && pCharTracker != null && pCharTracker.ContainsKey(i + firstChar))
                            {
                                //_charWidths are different and char is used, invalid!
                                error = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        error = true;
                    }
                    if (error)
                    {
                        pError |= PDFAFontValidateErrorType.WidthsMismatch;
                    }
                }

                //Verify CharSet
                if (isSubset && fontDescriptor != null && fontDescriptor.ContainsKey("CharSet"))
                {
                    // With a CharSet present, the tag alone is not an error: the flag is cleared
                    // and set again only if a glyph name of a tracked code is absent from the
                    // CharSet. A subset-tagged font without a CharSet keeps the flag.
                    isSubset = false;

                    var pCharSetStr = pDocument.GetXRefItem(fontDescriptor["CharSet"]) as PDFString;
                    // CharSet is a string of slash-prefixed names, e.g. /A/B/space splits into A,
                    // B and space; RemoveEmptyEntries drops the empty piece before the first
                    // slash.
                    string[] charSetArray = pCharSetStr.Value.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    //Upload all the CharSet's char's to a array
                    //as we check every CharSet char against every char in the charSet
                    var pCharSet = new HashSet<string>();
                    foreach (string str in charSetArray)
                    {
                        pCharSet.Add(str);
                    }

                    // LoadInfo adds names only on its Type 1 path, so for an OpenType program no
                    // used name is found missing here.
                    if (charSet != null)
                    {
                        foreach (string charName in charSet)
                        {
                            if (!pCharSet.Contains(charName))
                            {
                                isSubset = true;
                                break;
                            }
                        }
                    }
                }
            }
            // Missing is added independently of the other flags.
            if (!isEmbedded && !pAllowNotEmbedded)
            {
                pError |= PDFAFontValidateErrorType.Missing;
            }

            // A subset-tagged font with no descriptor never reaches the CharSet test, so the tag
            // alone adds CharSetMissingOrIncomplete.
            if (isSubset)
            {
                pError |= PDFAFontValidateErrorType.CharSetMissingOrIncomplete;
            }
        }

        /// <summary>
        /// Unlike validation, this may change the document by embedding a standard font or
        /// replacing Widths. pDidEmbedFonts is true only when the standard-14 embedding succeeds;
        /// pError names the problem that ended the work, or None.
        /// </summary>
        internal static void FormatFontForPDFA(
            IFontServiceProvider pServiceProvider,
            Document pDocument,
            PDFDictionary pFontDict,
            Dictionary<int, PDFTextData.CharTrackItem> pCharTracker,
            bool pAllowNotEmbedded,
            out bool pDidEmbedFonts,
            out PDFAFontFormatErrorType pError)
        {
            pDidEmbedFonts = false;
            pError = PDFAFontFormatErrorType.None;

            var basefont = pDocument.GetXRefItem(pFontDict["BaseFont"]) as PDFName;

            //Attempt to map font to a standard font if it's allowed not to embed
            if (!pAllowNotEmbedded)
            {
                bool isSubset;
                string mappedFont;
                // Standard-14 replacement is tried only when embedding is required. On success
                // nothing else is checked, and an isSubset result from TryEmbedFont becomes
                // MissingGlyphs; if embedding fails, work continues with the font's own
                // descriptor.
                if (Standard14.IsStandardFont(basefont.Value, out isSubset, out mappedFont))
                {
                    pDidEmbedFonts = Standard14.TryEmbedFont(pDocument, pFontDict, basefont.Value, pCharTracker, out isSubset);
                    if (pDidEmbedFonts)
                    {
                        if (isSubset)
                        {
                            pError = PDFAFontFormatErrorType.MissingGlyphs;
                        }
                        return;
                    }
                }
            }

            bool isSubSet = basefont.Value.IndexOf('+') == 6;
            var fontDescriptor = pDocument.GetXRefItem(pFontDict["FontDescriptor"]) as PDFDictionary;

            // When embedding is required, a font without a descriptor, or without both FontFile
            // and FontFile3, cannot be repaired here and is reported as Missing.
            if (!pAllowNotEmbedded)
            {
                if (fontDescriptor == null || ((!fontDescriptor.ContainsKey("FontFile")) && (!fontDescriptor.ContainsKey("FontFile3"))))
                {
                    pError = PDFAFontFormatErrorType.Missing;
                    return;
                }
            }

            // When not embedding is allowed, a font without a descriptor needs no further work.
            if (fontDescriptor == null)
            {
                return;
            }

            var fvNumber = pDocument.GetXRefItem(pFontDict["FirstChar"]) as PDFNumber;
            int firstChar = fvNumber != null ? fvNumber.ValueInt : 0;
            var lcNumber = pDocument.GetXRefItem(pFontDict["LastChar"]) as PDFNumber;
            int lastChar = lcNumber != null ? lcNumber.ValueInt : 255;
            ClampCharRange(ref firstChar, ref lastChar);
            PDFNumber flagsNum = null;
            if (fontDescriptor != null)
            {
                flagsNum = pDocument.GetXRefItem(fontDescriptor["Flags"]) as PDFNumber;
            }
            int flags = flagsNum != null ? flagsNum.ValueInt : 0;
            bool symbolicFont = (flags & 0x04) == 0x04;
            float[] widths = null;
            HashSet<string> charSet = null;
            bool missingGlyphs = false;            
            if (fontDescriptor.ContainsKey("FontFile"))
            {
                Type1Font t1Font = LoadFontFile(pServiceProvider, pDocument, pFontDict, fontDescriptor);
                LoadInfo(pDocument, pFontDict, t1Font, pCharTracker, firstChar, lastChar, symbolicFont, out widths, out charSet, out missingGlyphs);
                t1Font.Dispose();
            }
            else if (fontDescriptor.ContainsKey("FontFile3"))
            {
                AFont fontFile3 = LoadFontFile3(pServiceProvider, pDocument, pFontDict, fontDescriptor, basefont.Value);
                LoadInfo(pDocument, pFontDict, fontFile3, pCharTracker, firstChar, lastChar, symbolicFont, out widths, out charSet, out missingGlyphs);
            }

            // Missing glyphs end the work before the widths are checked, so Widths stays unchanged
            // in that case.
            if (missingGlyphs)
            {
                //Can't fix this in format
                pError = PDFAFontFormatErrorType.MissingGlyphs;
                return;
            }

            //Verify Widths
            if (widths != null)
            {
                bool error = false;
                var pWidths = pDocument.GetXRefItem(pFontDict["Widths"]) as PDFArray;

                // A missing or wrong-length array is always rewritten; single entries are compared
                // with a strictly greater-than 0.997 test, so a difference of exactly 0.997 passes
                // here while validation counts it.
                if (pWidths == null || pWidths.Length != widths.Length)
                {
                    error = true;
                }
                else
                {
                    for (int i = 0; i < widths.Length; i++)
                    {
                        float val1 = ((pDocument.GetXRefItem(pWidths[i])) as PDFNumber).ValueFloat;
                        float val2 = widths[i] * 1000;
                        if ((Math.Abs(val1 - val2) > 0.997f) && pCharTracker != null && pCharTracker.ContainsKey(i + firstChar))
                        { 
                            //We can fix this, but we'll only do it if the glyph is being used
                            error = true;
                            break;
                        }
                    }
                }
                // The whole array is replaced, not only the wrong entries, with program widths
                // times 1000 rounded to integers, e.g. 0.5556 gives 556. Its length is the clamped
                // LastChar - FirstChar + 1, and FirstChar and LastChar are not rewritten.
                if (error)
                {
                    // The font dictionary is marked as edited before its Widths entry changes.
                    pDocument.Edit(pFontDict);
                    pWidths = new PDFArray();
                    foreach (float width in widths)
                    {
                        pWidths.Add((int)Math.Round((width*1000)));
                    }
                    pFontDict["Widths"] = pWidths;
                }
            }

            //Verify CharSet
            //NOTE: We aren't going to try to "fix" this, if we determined there are missing
            //glyphs, we would already need to "not" embed the font.
            if (isSubSet && fontDescriptor != null && fontDescriptor.ContainsKey("CharSet"))
            {
                // Same CharSet test as in validation; a tracked glyph name absent from the
                // CharSet, or a subset-tagged font with no CharSet, ends with
                // CharSetMissingOrIncomplete.
                isSubSet = false;

                var pCharSetStr = pDocument.GetXRefItem(fontDescriptor["CharSet"]) as PDFString;
                string[] charSetArray = pCharSetStr.Value.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                //Upload all the CharSet's char's to a array
                //as we check every CharSet char against every char in the charSet
                var pCharSet = new HashSet<string>(); 
                foreach (string str in charSetArray)
                {
                    pCharSet.Add(str);
                }

                if (charSet != null)
                {
                    foreach (string charName in charSet)
                    {
                        if (!pCharSet.Contains(charName))
                        {
                            isSubSet = true;
                            break;
                        }
                    }
                }
            }

            if (isSubSet)
            {
                pError = PDFAFontFormatErrorType.CharSetMissingOrIncomplete;
                return;
            }            
        }

        /// <summary>
        /// Keeps both codes within 0..255, and LastChar is at least FirstChar - 1, so an inverted
        /// range gives zero entries instead of a negative array length. E.g. 300..400 becomes
        /// 255..255, and 20..10 becomes 20..19.
        /// </summary>
        private static void ClampCharRange(ref int pFirstChar, ref int pLastChar)
        {
            //Simple font character codes are single bytes
            pFirstChar = Math.Max(0, Math.Min(pFirstChar, 255));
            pLastChar = Math.Max(pFirstChar - 1, Math.Min(pLastChar, 255));
        }

        /// <summary>
        /// Decompresses the FontFile stream into memory in 4096-byte chunks and parses it as a Type
        /// 1 program; the caller owns and disposes the returned font.
        /// </summary>
        private static Type1Font LoadFontFile(
            IFontServiceProvider pServiceProvider,
            Document pDocument,
            PDFDictionary pFontDict,
            PDFDictionary pFontDescriptor)
        {
            var fontFile = pDocument.GetXRefItem(pFontDescriptor["FontFile"]) as PDFStream;

            //Decompress the stream
            fontFile.TrimToLength(pDocument, false);
            MemoryStream decompressedFontStream = new MemoryStream();

            using (Stream cmp = fontFile.DeCompress(pDocument))
            {
                byte[] chunkToRead = new byte[4096];
                int bytesRead = -1;
                while (bytesRead != 0)
                {
                    bytesRead = cmp.Read(chunkToRead, 0, 4096);
                    if (bytesRead != 0)
                    {
                        decompressedFontStream.Write(chunkToRead, 0, bytesRead);
                    }
                }
            }
            // Rewound so the parser reads from the start.
            decompressedFontStream.Position = 0;
            // The stream's object is released only after it has been fully read into memory.
            pDocument.ReleaseXRefItem(fontFile);
            PSInterpreter psi = new PSInterpreter();
            //Parse fontFile
            Type1Font t1Font = new Type1Font(pServiceProvider, psi, decompressedFontStream);
            psi.Reset();
            return t1Font;
        }

        /// <summary>
        /// The parser is chosen from the data: a stream Subtype of OpenType gives a TTFont;
        /// otherwise a stream that passes the CFF check yields a CFF font; anything else is parsed
        /// as a Type 1 program.
        /// </summary>
        private static AFont LoadFontFile3(
            IFontServiceProvider pServiceProvider,
            Document pDocument,
            PDFDictionary pFontDict,
            PDFDictionary pFontDescriptor,
            string pBaseFont)
        {
            var fontFile = pDocument.GetXRefItem(pFontDescriptor["FontFile3"]) as PDFStream;
            fontFile.TrimToLength(pDocument, false);
            MemoryStream decompressedFontStream = new MemoryStream();
            byte[] chunkToRead = new byte[4096];
            int bytesRead = -1;
            using (Stream cmp = ((PDFStream)fontFile).DeCompress(pDocument))
            {
                while (bytesRead != 0)
                {
                    bytesRead = cmp.Read(chunkToRead, 0, 4096);
                    if (bytesRead != 0)
                    {
                        decompressedFontStream.Write(chunkToRead, 0, bytesRead);
                    }
                }
            }
            decompressedFontStream.Position = 0;
            pDocument.ReleaseXRefItem(fontFile);
            var foSubtype = pDocument.GetXRefItem(fontFile["Subtype"]) as PDFName;
            if (foSubtype != null && foSubtype.Value == "OpenType")
            {
                //Open type subset
                bool isSubset = pBaseFont.IndexOf('+') == 6;
                PDFNumber flagsNum = pFontDescriptor["Flags"] as PDFNumber;
                bool symbolicFont = flagsNum != null ? (flagsNum.ValueInt & 0x04) == 0x04 : false;
                bool hasEncoding = pFontDict["Encoding"] != null;
                PDFName subType = pFontDict["Subtype"] as PDFName;
                bool isType0 = subType != null ? subType.Value == "Type0" : false;

                return TTFont.FromPDFStream(
                      pServiceProvider, //The IServiceProvider can't be null
                      decompressedFontStream,   //The stream should be decompressed.
                      isSubset,        //Subset: true if font file subset, false otherwise.
                      isType0,         //Type0: true if PDF is Type0, false otherwise
                      hasEncoding,     //HasEncoding: true if "Encoding" is specified, false otherwise
                      symbolicFont); //IsSymbolic: true if font is symbolic, false otherwise
            }

            if (Type1CFF.ValidateCFF(decompressedFontStream))
            {
                //CFF
                PSInterpreter psi = new PSInterpreter();
                Type1CFF t1CFF = new Type1CFF(pServiceProvider, psi, decompressedFontStream, false);
                t1CFF.Parse();
                // Only the first font of the CFF set is used.
                var result = t1CFF[0];
                psi.Reset();
                return result;
            }
            else
            {
                //Type1
                PSInterpreter psi = new PSInterpreter();
                var t1Font = new Type1Font(pServiceProvider, psi, decompressedFontStream);
                psi.Reset();
                return t1Font;
            }
        }

        /// <summary>
        /// Fills one width per code from pFirstChar to pLastChar, with 0 where no width is found.
        /// The Type 1 path also records the glyph names of codes in pCharTracker and reports
        /// .notdef among them as missing. The other path only fills widths, leaving the name set
        /// empty and pMissingGlyphs false.
        /// </summary>
        private static void LoadInfo(
            Document pDocument,
            PDFDictionary pFontDict,
            AFont pFont,
            Dictionary<int, PDFTextData.CharTrackItem> pCharTracker,
            int pFirstChar,
            int pLastChar,
            bool pSymbol,
            out float[] pWidths,
            out HashSet<string> pCharSet,
            out bool pMissingGlyphs)
        {
            pMissingGlyphs = false;
            Type1Font t1Font = pFont as Type1Font;
            pCharSet = new HashSet<string>();
            if (t1Font != null)
            {
                //Type1Encoding
                var encoding = Type1Encoding.ParseEncoding(pDocument, pDocument.GetXRefItem(pFontDict["Encoding"]), t1Font.Encodings, true, pSymbol);
                var glyphs = new Dictionary<int, IGlyph>();
                var widths = new Dictionary<int, float>();
                pWidths = new float[pLastChar - pFirstChar + 1];

                for (int c = pFirstChar; c <= pLastChar; c++)
                {
                    float width = 0;
                    string name = ((PSName)encoding[c]).Name;
                    // Only tracked codes add names or missing-glyph results; untracked codes still
                    // get a width.
                    if (pCharTracker.ContainsKey(c))
                    {
                        //Char is used
                        if (name == ".notdef")
                        {
                            pMissingGlyphs = true;
                        }
                        else
                        {
                            pCharSet.Add(name);
                        }
                    }
                    var builder = PDFFactory.Worker.GetFontServiceProvider().GetGlyphBuilder();
                    // Fills glyphs and widths keyed by code; the glyphs are kept until the loop
                    // ends and disposed below.
                    t1Font.GetGlyfHelper(builder, encoding, glyphs, widths, c, 0);

                    float w;
                    if (widths.TryGetValue(c, out w))
                    {
                        width = w;
                    }
                    pWidths[c - pFirstChar] = width;
                }

                foreach (IGlyph glyph in glyphs.Values)
                {
                    glyph.Dispose();
                }
            }
            else
            {
                //TTF
                TTFont ttfont = pFont as TTFont;
                pWidths = new float[pLastChar - pFirstChar + 1];

                var basefont = pDocument.GetXRefItem(pFontDict["BaseFont"]) as PDFName;
                // Here a '+' anywhere in the name marks a subset, not only one at index 6.
                bool isSubset = basefont != null ? basefont.Value.IndexOf('+') >= 0 : false;
                var encoding = TTEncoding.ParseEncoding(pDocument, pDocument.GetXRefItem(pFontDict["Encoding"]), ttfont, isSubset, pSymbol);

                for (int c = pFirstChar; c <= pLastChar; c++)
                {
                    float width = 0;
                    int index;
                    // Codes the encoding does not map keep width 0; mapped codes take the glyph's
                    // width from the font, which the callers multiply by 1000.
                    if (encoding.TryGetValue(c, out index))
                    {
                        width = ttfont.GetWidthFromWindows(index);
                    }
                    pWidths[c - pFirstChar] = width;
                }
            }
        }
    }
}
