using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Fonts;

namespace DradeZa.Fonts
{
    /// <summary>
    /// An interface for character encodings.
    /// </summary>
    internal abstract class AEncoding : IDisposable, IEncoding
    {
        /// <summary>
        /// A flag representing the String Standard Encoding.
        /// </summary>
        public const string ENCODING_STANDARD = "StandardEncoding";

        /// <summary>
        /// A flag representing the String WinAnsi Encoding.
        /// </summary>
        public const string ENCODING_WIN_ANSI = "WinAnsiEncoding";

        /// <summary>
        /// A flag representing the String MacRome Encoding.
        /// </summary>
        public const string ENCODING_MAC_ROMAN = "MacRomanEncoding";

        /// <summary>
        /// A flag representing the String PDFDoc Encoding.
        /// </summary>
        public const string ENCODING_PDF_DOC = "PDFDocEncoding";

        private const string ENCODING_STANDARD_LOWER = "standardencoding";
        private const string ENCODING_WIN_ANSI_LOWER = "winansiencoding";
        private const string ENCODING_MAC_ROMAN_LOWER = "macromanencoding";
        private const string ENCODING_PDF_DOC_LOWER = "pdfdocencoding";

        /// <summary>
        /// The document is kept so that indirect Differences arrays can be resolved when the table
        /// is built lazily.
        /// </summary>
        protected Document m_oDoc;
        protected PDFObject m_oPDFEncoding;
        protected Dictionary<Int32, String> m_oCodeToName;
        /// <summary>
        /// This is the reverse of m_oCodeToName. It is built on the first TryEncodeUnicode call and
        /// keeps the lowest code for each glyph name, because keys are only added when absent.
        /// </summary>
        protected Dictionary<string, int> m_oNameToCode;

        /// <summary>
        /// Normalizes the PDF Encodings into their canonical forms to make search and compare simpler.
        /// </summary>
        /// <param name="pEncoding"></param>
        /// <returns></returns>
        public static string NormalizeEncoding(string pEncoding)
        {
            // Matching ignores case, so "WinAnsiEncoding" and "winansiencoding" both map to the
            // same constant. The misspelled "winansiendcoding" is also accepted as WinAnsi. Any
            // other name comes back unchanged, and a null argument throws here.
            switch (pEncoding.ToLower())
            {
                case ENCODING_STANDARD_LOWER:
                    return ENCODING_STANDARD;
                case "winansiendcoding":
                case ENCODING_WIN_ANSI_LOWER:
                    return ENCODING_WIN_ANSI;
                case ENCODING_MAC_ROMAN_LOWER:
                    return ENCODING_MAC_ROMAN;
                case ENCODING_PDF_DOC_LOWER:
                    return ENCODING_PDF_DOC;
                default:
                    return pEncoding;
            }
        }

        /// <summary>
        /// Creates an instance of this class. Only subclasses should be instaantiated.
        /// </summary>
        /// <param name="pDoc">The document that wants to encode.</param>
        /// <param name="pEncoding">PDF Encoding from the font file.</param>
        internal AEncoding(Document pDoc, PDFObject pEncoding)
        {
            m_oDoc = pDoc;
            m_oPDFEncoding = pEncoding;

            // Both tables stay null until first use. GetUnicode and TryEncodeUnicode build them,
            // so creating an encoding costs nothing until a character is mapped.
            m_oCodeToName = null;
            m_oNameToCode = null;
        }

        /// <summary>
        /// Gets the writing mode for the current encoding
        /// </summary>
        public virtual WritingModeEnum WritingMode { get { return WritingModeEnum.Horizontal; } }

        /// <summary>
        /// Gets the unicode value.
        /// </summary>
        /// <param name="pCode">16 bit unsigned int representing the character code.</param>
        /// <returns>String of the unicode value of the character code.</returns>
        internal virtual string GetUnicode(int pCode)
        {
            // The table is built on first use. After Dispose it is null again, so the next call
            // rebuilds it.
            if (m_oCodeToName == null)
            {
                m_oCodeToName = ParseCodeToNameEncodingTable(m_oDoc, m_oPDFEncoding);
            }
            if (m_oCodeToName.ContainsKey(pCode))
            {
                // A zero from LookupGlyph means the glyph name is unknown. The raw code is then
                // returned as the character, so code 65 comes back as "A" whether or not it maps.
                int lUnicode = CharCatalog.LookupGlyph(m_oCodeToName[pCode]);
                if (lUnicode != 0)
                {
                    return new string((char)lUnicode, 1);
                }
                return new string((char)pCode, 1);
            }
            return new string((char)pCode, 1);
        }

        /// <summary>
        /// Format the final string for the content stream.
        /// </summary>
        /// <param name="pText">string Text to Format.</param>
        /// <returns>string properly formatted.</returns>
        public virtual string FormatForContentStream(string pText)
        {
            return pText;
        }

        /// <summary>
        /// Convert Unicode char code to the encoded character code. If no encodable character can be found, then returns the unicode passed in.
        /// </summary>
        /// <param name="pUnicode">char Unicode char code.</param>
        /// <returns>int character code in this current encoding.</returns>
        internal int EncodeUnicode(char pUnicode)
        {
            // This method returns the input character if it can't encode it, but sometimes our callers want to know if
            // the mapping failed.  Seemed more elegant to implement the core as a TryEncode and have the real method
            // call the Try and then just return the input character if the try fails.
            int lOut;
            // On failure the Unicode value is returned as the code, so 'é' gives 233 even when
            // this encoding has no such glyph. Callers that need to detect this should use
            // TryEncodeUnicode or CanEncodeUnicode.
            if (!TryEncodeUnicode(pUnicode, out lOut))
            {
                lOut = pUnicode;
            }
            return lOut;
        }

        /// <summary>
        /// Test to see if the encoding can encode the given unicode char.
        /// </summary>
        /// <param name="pUnicode">The char to encode.</param>
        /// <returns>True if the char can be encoded.</returns>
        internal bool CanEncodeUnicode(char pUnicode)
        {
            int lIgnored;
            return TryEncodeUnicode(pUnicode, out lIgnored);
        }

        /// <summary>
        /// Convert Unicode char code to the encoded character code.
        /// </summary>
        /// <param name="pUnicode">char Unicode char code.</param>
        /// <param name="pEncoded">int Char code for the encoded character.</param>
        /// <returns>True if it can encode the unicode to a character code.</returns>
        internal virtual bool TryEncodeUnicode(char pUnicode, out int pEncoded)
        {
            if (m_oCodeToName == null)
            {
                m_oCodeToName = ParseCodeToNameEncodingTable(m_oDoc, m_oPDFEncoding);
            }

            string lCharName;

            if (m_oNameToCode == null)
            {
                m_oNameToCode = new Dictionary<string, int>();
                foreach (int lCode in m_oCodeToName.Keys)
                {
                    string lGlyphName = m_oCodeToName[lCode];

                    // Hack for새해복많이받으세요_2018.pdf
                    // Some versions of MsoWord map code 160 (nbspace) to the glyph 'space'
                    // We just treat those as the same thing below, but here we might find the 'space' glyph first,
                    // so we check for the proper nbspace glyph first and re-map the code to that before we put it in the reverse map.
                    if (lCode == 160 || lCode == 202)
                    {
                        if (lGlyphName == "space")
                        {
                            lGlyphName = "nbspace";
                        }
                    }

                    // The first code found for a name wins, so a later duplicate never overwrites
                    // it. With a Differences array naming "hyphen" at both 45 and 136, encoding
                    // '-' gives 45.
                    if (!m_oNameToCode.ContainsKey(lGlyphName)) // MsoDevFin1 has the char code 136 used but not defined during "hyphen", 136 means circumflex accent while cnmi.dll has 136's char name hyphen.
                    {
                        m_oNameToCode[lGlyphName] = lCode;
                    }
                }
            }

            if (CharCatalog.TryLookupGlyph(pUnicode, out lCharName))
            {
                // PDFSpec, Adobe Standard Latin 1, G.2 - Euro's glyph name has uppercase E.
                // The unicode->glyph map is mostly to LOWER case id.
                // For this specific glyph, the lower case does not work.
                if (lCharName == "euro")
                {
                    lCharName = "Euro";
                }

                if (m_oNameToCode.TryGetValue(lCharName, out pEncoded))
                {
                    return true;
                }
            }
            else
            {
                // This path is taken only when there is no single glyph name for the character.
                // Each candidate name is tried in order, and the first one present in this
                // encoding wins.
                List<string> lCollisions = CharCatalog.LookupGlyphCollisions(pUnicode);
                if (lCollisions != null)
                {
                    foreach (string lCollision in lCollisions)
                    {
                        lCharName = lCollision;

                        // Same as special hack above
                        if (lCharName == "euro")
                        {
                            lCharName = "Euro";
                        }

                        if (m_oNameToCode.TryGetValue(lCharName, out pEncoded))
                        {
                            return true;
                        }
                    }
                }
            }

            // Both lookups failed, so the out value is zeroed. Code 0 must not be treated as a
            // real mapping when the return is false.
            pEncoded = 0;
            return false;
        }

        /// <summary>
        /// Builds a mapping Dictionary that maps character codes to the font's character names.
        /// </summary>
        /// <param name="pDoc">Document for looking up dereferenced objects.</param>
        /// <param name="pEncoding">PDF Encoding from the font file.</param>
        /// <returns>Dictionary mapping character codes to character names.</returns>
        protected static Dictionary<Int32, String> ParseCodeToNameEncodingTable(Document pDoc, PDFObject pEncoding)
        {
            Dictionary<Int32, String> lOut = new Dictionary<int, String>();

            if (pEncoding is PDFName)
            {
                PDFName lName = pEncoding as PDFName;
                string lEncoding = NormalizeEncoding(lName.Value);

                switch (lEncoding)
                {
                    case ENCODING_STANDARD:
                        // Each table fills all 256 codes. An unknown name falls through with an
                        // empty table, so every lookup later takes the raw-code fallback.
                        for (int i = 0; i < 256; i++) // PDFSpec, Standard Encoding, Table D.2, includes .notdef, so not broken
                        {
                            lOut[i] = CharCatalog.GetStdCharName((byte)i);
                        }
                        break;
                    case ENCODING_WIN_ANSI:
                        for (int i = 0; i < 256; i++) // Broken(not match its opentype): djvulibre.ttf
                        {
                            lOut[i] = CharCatalog.GetWinCharName((byte)i);
                        }
                        break;
                    case ENCODING_MAC_ROMAN:
                        for (int i = 0; i < 256; i++) // Broken: adobe-1.pdf, PdfFilter_Test_377.3.pdf, PdfFilter_Test_378.2.pdf, PdfFilter_Test_378.4.pdf, PdfFilter_Test_396.pdf.sig.pdf, PdfFilter_Test_434.3.pdf, PdfFilter_Test_434.pdf, PdfFilter_Test_577.pdf, PdfFilter_Test_580_nothamburgefont.pdf
                        {
                            lOut[i] = CharCatalog.GetMacCharName((byte)i);
                        }
                        break;
                    case ENCODING_PDF_DOC:
                        for (int i = 0; i < 256; i++) // Broken: PdfFilter_Test_386_640.pdf
                        {
                            lOut[i] = CharCatalog.GetPdfCharName((byte)i);
                        }
                        break;
                    default:
                        PDFUtil.Report.Msg("GetCodeToNameEncodingTable Unexpected Encoding", lName.Value);
                        break;
                }
                return lOut;
            }
            else if (pEncoding is PDFDictionary)
            {
                PDFDictionary lDict = pEncoding as PDFDictionary;

                PDFName lBaseEncoding = lDict["BaseEncoding"] as PDFName;
                PDFArray lDifferences = pDoc.GetXRefItem(lDict["Differences"]) as PDFArray;

                // Standard names are the starting point. A BaseEncoding replaces them only where
                // its own name is not .notdef, so a standard glyph survives in slots the base
                // encoding leaves undefined.
                for (int i = 0; i < 256; i++)
                {
                    // initialized to the font's built-in encoding
                    lOut[i] = CharCatalog.GetStdCharName((byte)i);
                }

                if (lBaseEncoding != null)
                {
                    String lEncoding = NormalizeEncoding(lBaseEncoding.Value);
                    switch (lEncoding)
                    {
                        case ENCODING_STANDARD:
                            for (int i = 0; i < 256; i++)
                            {
                                string lCharName = CharCatalog.GetStdCharName((byte)i);
                                if (lCharName != ".notdef")
                                {
                                    lOut[i] = lCharName;
                                }
                            }
                            break;
                        case ENCODING_WIN_ANSI:
                            for (int i = 0; i < 256; i++)
                            {
                                string lCharName = CharCatalog.GetWinCharName((byte)i);
                                if (lCharName != ".notdef")
                                {
                                    lOut[i] = lCharName;
                                }
                            }
                            break;
                        case ENCODING_MAC_ROMAN:
                            for (int i = 0; i < 256; i++)
                            {
                                string lCharName = CharCatalog.GetMacCharName((byte)i);
                                if (lCharName != ".notdef")
                                {
                                    lOut[i] = lCharName;
                                }
                            }
                            break;
                        case ENCODING_PDF_DOC:
                            for (int i = 0; i < 256; i++)
                            {
                                string lCharName = CharCatalog.GetPdfCharName((byte)i);
                                if (lCharName != ".notdef")
                                {
                                    lOut[i] = lCharName;
                                }
                            }
                            break;
                    }
                }
                // Differences is a flat array in the form [n name name m name ...]. Each number
                // resets the current code, and each name goes to the current code, which then
                // advances. For example, [39 /quotesingle /parenleft 96 /grave] sets 39, 40 and
                // 96. Entries of any other type are skipped.
                if (lDifferences != null)
                {
                    Int32 lCurrent = 0;

                    for (int i = 0; i < lDifferences.Length; i++)
                    {
                        PDFObject lObj = lDifferences[i];
                        if (lObj is PDFNumber)
                        {
                            lCurrent = (lObj as PDFNumber).ValueInt;
                        }
                        else if (lObj is PDFName)
                        {
                            // Codes are not range-checked. A Differences run that goes past 255
                            // adds keys above the single-byte range.
                            lOut[lCurrent++] = (lObj as PDFName).Value;
                        }
                    }
                }
            }
            // this might be a stream object, or something else.  No way of knowing.
            return lOut;
        }

        /// <summary>
        /// Gets the ByteStyle
        /// </summary>
        /// <returns></returns>
        public virtual PDFFont.FontByteStyleEnu GetByteStyle()
        {
            return PDFFont.FontByteStyleEnu.One;
        }

        /// <summary>
        /// Test that the character code can be multibyte
        /// </summary>
        /// <param name="pCode">Byte array Character codes to test.</param>
        /// <param name="pLength">int Length of valid characters from the array to Test.</param>
        /// <returns>True if it passes the test, false otherwise.</returns>
        public virtual bool TestVariableByteCode(int pCode, int pLength)
        {
            return true;
        }

        /// <summary>
        /// Clean up as best as possible.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the forward table is dropped. m_oNameToCode is still built from the old table,
            // so it is not rebuilt after a later lazy reload.
            m_oCodeToName = null;
        }
    }
}
