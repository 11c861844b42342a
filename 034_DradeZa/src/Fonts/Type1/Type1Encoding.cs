/*
 * Builds the table that maps each byte code of a Type 1 font in a PDF to a glyph name. It starts
 * from the font program's built-in encoding and replaces it according to the PDF font's Encoding
 * entry. The constructor reads the built-in table from the Type1Font and then immediately
 * overwrites it with the result of ParseEncoding. A named encoding yields a fresh 256-entry
 * Standard, WinAnsi, MacRoman or PDFDoc table, while a dictionary picks a base table and then
 * applies its Differences array. The width and glyph dictionaries start empty for callers to fill,
 * and Dispose sets both to null.
 */
namespace DradeZa.Fonts.Type1
{
    using System.Collections.Generic;

    using Mirilix.Fonts;
    using Mirilix.Fonts.Type1;
    using DradeZa.PDFTypes;
    using DradeZa.Util;
    using Mirilix.PostScript.PSTypes;
    using Mirilix.PostScript.Support;

    internal class Type1Encoding : AEncoding, IType1Encoding
    {
        private Type1Font m_oType1Font;

        private PSArray m_oEncodings;

        /// <summary>
        /// Keyed by character code; nothing in this class writes to these caches, and after Dispose
        /// both properties return null.
        /// </summary>
        protected Dictionary<int, float> m_oWidthHash; // cache
        protected Dictionary<int, IGlyph> m_oGlyphHash; // cache

        public Type1Encoding(Document pDoc, PDFFont pPDFFont, Type1Font pType1Font) : base(pDoc, pPDFFont.Encoding)
        {
            m_oType1Font = pType1Font;
            // The built-in encoding stored here is only the fallback handed to ParseEncoding,
            // which replaces the field a few lines below.
            m_oEncodings = m_oType1Font.Encodings;

            m_oWidthHash = new Dictionary<int, float>();
            m_oGlyphHash = new Dictionary<int, IGlyph>();

            m_oEncodings = ParseEncoding(m_oDoc, pPDFFont.Encoding, m_oEncodings, pPDFFont.Embedded, pPDFFont.SymbolicFlag);
        }

        public PSArray Encodings
        {
            get { return m_oEncodings; }
        }

        public Dictionary<int, float> WidthHash
        {
            get { return m_oWidthHash; }
        }

        public Dictionary<int, IGlyph> GlyphHash
        {
            get { return m_oGlyphHash; }
        }

        public override void Dispose()
        {
            m_oWidthHash = null;
            m_oGlyphHash = null;
        }

        internal static PSArray ParseEncoding(Document pDoc, PDFObject pObject, PSArray pBuiltInEncoding, bool pEmbedded, bool pSymbol)
        {
            // With no Encoding entry the built-in array is returned as the same reference, not a
            // clone as in the branches below.
            if (pObject == null)
                return pBuiltInEncoding;

            if (pObject is PDFName)
            {
                var name = pObject as PDFName;

                // The name is normalised before it is compared with the encoding constants.
                string v = NormalizeEncoding(name.Value);

                switch (v)
                {
                    case ENCODING_STANDARD:
                        return Mirilix.PostScript.Support.Encodings.StandardEncoding.Clone() as PSArray;

                    case ENCODING_WIN_ANSI:
                        // Each named table is rebuilt on every call, one PSName for each byte code
                        // from 0 to 255, taken from CharCatalog.
                        PSArray winAnsiEncoding = new PSArray(256);

                        for (int i = 0; i < 256; i++)
                            winAnsiEncoding.Add(new PSName(CharCatalog.GetWinCharName((byte)i)));

                        return winAnsiEncoding;

                    case ENCODING_MAC_ROMAN:
                        PSArray macRomanEncoding = new PSArray(256);

                        for (int i = 0; i < 256; i++)
                            macRomanEncoding.Add(new PSName(CharCatalog.GetMacCharName((byte)i)));

                        return macRomanEncoding;

                    case ENCODING_PDF_DOC:
                        PSArray pdfDocEncoding = new PSArray(256);

                        for (int i = 0; i < 256; i++)
                            pdfDocEncoding.Add(new PSName(CharCatalog.GetPdfCharName((byte)i)));

                        return pdfDocEncoding;

                    default:
                        // An unrecognised name is only reported; control falls through to the
                        // final return, so the built-in encoding is used.
                        PDFUtil.Report.Msg("Type1Font", "Unexpected Encoding: " + name.Value);
                        break;
                }
            }
            else if (pObject is PDFDictionary)
            {
                var encDict = pObject as PDFDictionary;

                var base_encoding = encDict["BaseEncoding"] as PDFName;
                // Differences may be an indirect reference and is resolved through the document's
                // cross-reference table, while BaseEncoding is read directly as a name.
                var diffs = pDoc.GetXRefItem(encDict["Differences"]) as PDFArray;

                // per specifications, if the font has an explicit encoding and a Differences array, 
                // the base encoding entry may not be specified
                PSArray base_enc = null;

                // The ZapfDingbats font implements a different character set with 224 character codes (decimal 33 through 126). Unlike 
                // most fonts are built on the character claim of ISO 8859-1 (ANSI), ZapfDingbats has NO built-in encoding, i.e., 
                // no mapping from character code (such as 161, 162) to character glyph (such as ✁, ✂). You need to explicitly 
                // specify the character code in your document, which is usually in the form of 86 (TAB), 168 (SPACE), 33 (!), etc.
                if (pSymbol)
                {
                    // Symbolic fonts always start from a clone of the built-in encoding, whatever
                    // BaseEncoding says; the message is only logged for non-embedded fonts.
                    base_enc = (PSArray)pBuiltInEncoding.Clone();

                    if (base_encoding != null && pEmbedded == false)
                        PDFUtil.Report.Msg("Ignoring BaseEncoding for Symbolic Font");
                }
                else if (base_encoding == null)
                {
                    // Without a BaseEncoding, embedded fonts start from their own built-in table
                    // and non-embedded fonts start from Standard.
                    if (pEmbedded)
                        base_enc = (PSArray)pBuiltInEncoding.Clone();
                    else
                        base_enc = Mirilix.PostScript.Support.Encodings.StandardEncoding.Clone() as PSArray;
                }
                else
                {
                    string v = NormalizeEncoding(base_encoding.Value);

                    // A BaseEncoding name matching no case leaves base_enc null, so the
                    // Differences are skipped and the built-in encoding is returned unchanged.
                    switch (v)
                    {
                        case ENCODING_STANDARD:

                            base_enc = Mirilix.PostScript.Support.Encodings.StandardEncoding.Clone() as PSArray;

                            break;

                        case ENCODING_WIN_ANSI:

                            base_enc = new PSArray(256);

                            for (int i = 0; i < 256; i++)
                                base_enc.Add(new PSName(CharCatalog.GetWinCharName((byte)i)));

                            break;

                        case ENCODING_MAC_ROMAN:

                            base_enc = new PSArray(256);

                            for (int i = 0; i < 256; i++)
                                base_enc.Add(new PSName(CharCatalog.GetMacCharName((byte)i)));

                            break;

                        case ENCODING_PDF_DOC:

                            base_enc = new PSArray(256);

                            for (int i = 0; i < 256; i++)
                                base_enc.Add(new PSName(CharCatalog.GetPdfCharName((byte)i)));

                            break;
                    }
                }

                if (diffs != null && base_enc != null)
                {
                    // A number sets the code for the next name, and each name fills that code and
                    // advances it. For example, [32 /space /exclam 65 /A] sets codes 32, 33 and
                    // 65.
                    int idx = 0;

                    // cut off extra data
                    for (int i = 0; i < diffs.Length; i++)
                    {
                        PDFObject item = diffs[i];

                        if (item is PDFNumber)
                            idx = (item as PDFNumber).ValueInt;
                        else if (item is PDFName)
                        {
                            // The loop stops at the first name that would land beyond code 255. A
                            // negative code drops its name but still advances, so [-1 /a /b] sets
                            // only code 0, to /b.
                            if (idx >= 256)
                                break;

                            if (idx >= 0)
                                base_enc[idx] = new PSName((item as PDFName).Value, false);

                            idx++;
                        }
                    }
                }

                if (base_enc != null)
                    return base_enc;
            }

            // Reached for unrecognised names and for Encoding objects that are neither a name nor
            // a dictionary.
            return pBuiltInEncoding;
        }
    }
}
