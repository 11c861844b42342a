/*
 * Maps character codes to Unicode characters and back for a font, using a code-to-glyph-name table
 * that is built on first use from the font's Encoding entry. That entry is either a named encoding
 * or a dictionary with BaseEncoding and Differences. GetUnicode goes from code to glyph name to
 * character. Encode and EncodeUnicode go the other way through a name-to-code table derived from
 * the first table. Both tables are cached once built, so the font's Encoding should be settled
 * before the first lookup. Virtual members let subclasses change writing mode, byte style and
 * code-length checks; the defaults here describe one-byte horizontal text.
 */
using System;
using System.Collections.Generic;
using Mirilix.Fonts;
using DradeZa.PDFTypes;
using DradeZa.Util;
using System.Text;

namespace DradeZa.Fonts
{
    internal abstract class AEncoding : IDisposable, IEncoding
    {
        public const string ENCODING_STANDARD = "StandardEncoding";
        public const string ENCODING_WIN_ANSI = "WinAnsiEncoding";
        public const string ENCODING_MAC_ROMAN = "MacRomanEncoding";
        public const string ENCODING_PDF_DOC = "PDFDocEncoding";

        /// <summary>
        /// Matching ignores case because the name is lowercased first, and the result is always one
        /// of the constants above, so later switches can compare by exact string; two spellings
        /// both map to WinAnsi, and any other name comes back unchanged so callers can report or
        /// ignore it.
        /// </summary>
        public static string NormalizeEncoding(string pEncoding)
        {
            switch (pEncoding.ToLower())
            {
                case "standardencoding":
                    return AEncoding.ENCODING_STANDARD;
                case "winansiendcoding":
                case "winansiencoding":
                    return AEncoding.ENCODING_WIN_ANSI;
                case "macromanencoding":
                    return AEncoding.ENCODING_MAC_ROMAN;
                case "pdfdocencoding":
                    return AEncoding.ENCODING_PDF_DOC;
            }

            return pEncoding;
        }

        /// <summary>
        /// The document is used to resolve an indirect Differences array; the font supplies the
        /// Encoding object that is read on the first lookup.
        /// </summary>
        protected Document m_oDoc;
        protected PDFFont m_oPDFFont;

        /// <summary>
        /// The encoding table used to lookup the Glyph name using the Character code.
        /// </summary>
        protected Dictionary<int, string> m_oCodeToName;

        /// <summary>
        /// The encoding table used to lookup the Character code using the Glyph name.
        /// </summary>
        protected Dictionary<string, int> m_oNameToCode;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pDoc">The PDF document.</param>
        /// <param name="pPDFFont">The PDF font.</param>
        internal AEncoding(Document pDoc, PDFFont pPDFFont)
        {
            m_oDoc = pDoc;
            m_oPDFFont = pPDFFont;
            m_oCodeToName = null;
            m_oNameToCode = null;
        }

        /// <summary>
        /// Indicates which if horizontal or vertical.
        /// </summary>
        public virtual WritingModeEnum WritingMode
        {
            get { return WritingModeEnum.Horizontal; }
        }

        /// <summary>
        /// Gets the Unicode based on a character code.
        /// </summary>
        /// <param name="pCode">The character code.</param>
        /// <returns>The unicode character.</returns>
        internal virtual string GetUnicode(int pCode)
        {
            // The table is parsed only once per instance and then reused by both lookup
            // directions.
            if (m_oCodeToName == null)
            {
                m_oCodeToName = ParseCodeToNameEncodingTable(m_oDoc, m_oPDFFont.Encoding);
            }

            if (m_oCodeToName.ContainsKey(pCode))
            {
                return new string((char)CharCatalog.LookupGlyph(m_oCodeToName[pCode]), 1);
            }

            // A code missing from the table is returned as the character with the same numeric
            // value; when the encoding name was not recognised the table is empty, so every code
            // takes this path.
            return new string((char)pCode, 1);
        }

        /// <summary>
        /// Convert a string of unicode values to corrisponding ascii values
        /// </summary>
        /// <param name="pText">The unicode string.</param>
        /// <returns>The decoded string.</returns>
        public virtual string Encode(string pText)
        {
            StringBuilder oEncodedText = new StringBuilder();

            // Each UTF-16 char is encoded on its own and the resulting code is stored back as a
            // char, so a fallback code above 255 passes through unchanged.
            foreach (char oChar in pText)
            {
                oEncodedText.Append((char)EncodeUnicode(oChar));
            }

            return oEncodedText.ToString();
        }

        /// <summary>
        /// Convert a Unicode to corrisponding ascii value
        /// </summary>
        /// <param name="pChar">The unicode character.</param>
        /// <returns>The decoded character.</returns>
        internal virtual int EncodeUnicode(char pChar)
        {
            if (m_oCodeToName == null)
            {
                m_oCodeToName = ParseCodeToNameEncodingTable(m_oDoc, m_oPDFFont.Encoding);
            }

            // The reverse table is derived from the forward one, so when several codes share a
            // glyph name the one enumerated last wins.
            if (m_oNameToCode == null)
            {
                m_oNameToCode = new Dictionary<string, int>();

                string sName;
                foreach (int iKey in m_oCodeToName.Keys)
                {
                    sName = m_oCodeToName[iKey];
                    switch (iKey)
                    {
                        // If code 160 is named "space", it is stored under "nbspace" instead, so
                        // it does not replace the entry of another code also named "space", and a
                        // no-break space char can find code 160 through its own glyph name.
                        case 160:
                            if (sName == "space")
                            {
                                //The is no nbspace glyph in the list, and we what to map it to its own unicode
                                sName = "nbspace";
                            }
                            break;
                    }
                    m_oNameToCode[sName] = iKey;
                }
            }

            string sGlyph;
            // When the char has a glyph name but that name is absent from this encoding, the
            // collision list is not tried and the raw char value is returned.
            if (!CharCatalog.TryLookupGlyph(pChar, out sGlyph))
            {
                //There is no glyph assigned to this character, try the back log
                List<string> ovalGlyphCollisions = CharCatalog.LookupGlyphCollisions(pChar);
                // Each alternative glyph name for the char is tried in list order, and the first
                // one present in the encoding decides the code.
                if (ovalGlyphCollisions != null)
                {
                    foreach (String ogGlyph in ovalGlyphCollisions)
                    {
                        sGlyph = ogGlyph;
                        switch (sGlyph)
                        {
                            // The lowercase "euro" name is turned into "Euro" so that it can match
                            // encoding tables that use the capitalised name.
                            case "euro":
                                sGlyph = "Euro";
                                break;
                        }
                        int iReturn;
                        if (m_oNameToCode.TryGetValue(sGlyph, out iReturn))
                        {
                            return iReturn;
                        }
                    }
                }
            }
            else
            {
                switch (sGlyph)
                {
                    case "euro":
                        //make sure that this isnt caused by any legacy code
                        sGlyph = "Euro";
                        break;
                }
                int iReturn;
                if (m_oNameToCode.TryGetValue(sGlyph, out iReturn))
                {
                    return iReturn;
                }
            }

            // Without a match the char's own value is used as the code, for example 'A' (65) stays
            // 65.
            return (int)pChar;
        }

        /// <summary>
        /// Retrieves an encoding table from a PDF Dict / Name
        /// </summary>
        /// <param name="pDoc">The PDF document.</param>
        /// <param name="pEncoding">The encoding to be parsed.</param>
        /// <returns>The encoding table parsed.</returns>
        protected static Dictionary<int, string> ParseCodeToNameEncodingTable(Document pDoc, PDFObject pEncoding)
        {
            Dictionary<int, string> oEncoding = new Dictionary<int, string>();

            // A named encoding fills codes 0 to 255 from the matching catalog; an unrecognised
            // name is reported silently and leaves the table empty.
            if (pEncoding is PDFName)
            {
                PDFName oName = pEncoding as PDFName;
                string sName;
                switch (sName = NormalizeEncoding(oName.Value))
                {
                    case ENCODING_STANDARD:
                        for (int i = 0; i < 256; i++)
                        {
                            oEncoding[i] = CharCatalog.GetStdCharName((byte)i);
                        }
                        break;
                    case ENCODING_WIN_ANSI:
                        for (int i = 0; i < 256; i++)
                        {
                            oEncoding[i] = CharCatalog.GetWinCharName((byte)i);
                        }
                        break;
                    case ENCODING_MAC_ROMAN:
                        for (int i = 0; i < 256; i++)
                        {
                            oEncoding[i] = CharCatalog.GetMacCharName((byte)i);
                        }
                        break;
                    case ENCODING_PDF_DOC:
                        for (int i = 0; i < 256; i++)
                        {
                            oEncoding[i] = CharCatalog.GetPdfCharName((byte)i);
                        }
                        break;
                    default:
                        PDFUtil.Report.MsgSilent("GetCodeToNameEncodingTable Unexpected Encoding", oName.Value);
                        break;
                }
            }
            else if (pEncoding is PDFDictionary)
            {
                PDFDictionary oEncodingDict = pEncoding as PDFDictionary;
                PDFName oBaseEncoding = oEncodingDict["BaseEncoding"] as PDFName;
                PDFArray oDifferences = pDoc.GetObject(oEncodingDict["Differences"]) as PDFArray;

                // Standard names are the starting point even when a base encoding is given, so
                // codes the base leaves as ".notdef" keep their Standard names.
                for (int i = 0; i < 256; i++)
                {
                    oEncoding[i] = CharCatalog.GetStdCharName((byte)i);
                }

                // An unrecognised base encoding name falls through the switch with no overlay and
                // no report, so the Standard names remain.
                if (oBaseEncoding != null)
                {
                    string sBaseEncoding;
                    switch (sBaseEncoding = NormalizeEncoding(oBaseEncoding.Value))
                    {
                        case ENCODING_STANDARD:
                            {
                                for (int i = 0; i < 256; i++)
                                {
                                    string sEncodingValue = CharCatalog.GetStdCharName((byte)i);
                                    if (sEncodingValue != ".notdef")
                                    {
                                        oEncoding[i] = sEncodingValue;
                                    }
                                }
                            }
                            break;
                        case ENCODING_WIN_ANSI:
                            {
                                for (int i = 0; i < 256; i++)
                                {
                                    string sEncodingValue = CharCatalog.GetWinCharName((byte)i);
                                    if (sEncodingValue != ".notdef")
                                    {
                                        oEncoding[i] = sEncodingValue;
                                    }
                                }
                            }
                            break;
                        case ENCODING_MAC_ROMAN:
                            {
                                for (int i = 0; i < 256; i++)
                                {
                                    string sEncodingValue = CharCatalog.GetMacCharName((byte)i);
                                    if (sEncodingValue != ".notdef")
                                    {
                                        oEncoding[i] = sEncodingValue;
                                    }
                                }
                            }
                            break;
                        case ENCODING_PDF_DOC:
                            {
                                for (int i = 0; i < 256; i++)
                                {
                                    string sEncodingValue = CharCatalog.GetPdfCharName((byte)i);
                                    if (sEncodingValue != ".notdef")
                                    {
                                        oEncoding[i] = sEncodingValue;
                                    }
                                }
                            }
                            break;
                    }
                }
                // Differences are applied last and override both earlier layers: a number sets the
                // next code and each following name takes that code and then increments it, so [32
                // /a /b 40 /c] yields 32=a, 33=b and 40=c.
                if (oDifferences != null)
                {
                    // Because the index starts at 0, any names that come before the first number
                    // are assigned from code 0 upward.
                    int iIndex = 0;
                    for (int i = 0; i < oDifferences.Length; i++)
                    {
                        PDFObject oObject = oDifferences[i];

                        if (oObject is PDFNumber)
                            iIndex = (oObject as PDFNumber).ValueInt;
                        else if (oObject is PDFName)
                            oEncoding[iIndex++] = (oObject as PDFName).Value;
                    }
                }
            }

            // For a null encoding or any other object type the empty table is returned, which
            // makes both lookup directions fall back to raw values.
            return oEncoding;
        }

        /// <summary>
        /// Gets the Byte style of this encoding.
        /// </summary>
        /// <returns></returns>
        public virtual PDFFont.FontByteStyleEnu GetByteStyle()
        {
            // The base encoding treats every code as one byte; multi-byte encodings override this.
            return DradeZa.PDFFont.FontByteStyleEnu.One;
        }

        public virtual bool TestVariableByteCode(int pCode, int pLength)
        {
            // With one-byte codes there is nothing to check, so any code and length pass.
            return true;
        }

        /// <summary>
        /// Dispose of the items we hold.
        /// </summary>
        public virtual void Dispose()
        {
            // Only the code-to-name table is released, and a later lookup rebuilds it from the
            // font.
            m_oCodeToName = null;
        }
    }
}
