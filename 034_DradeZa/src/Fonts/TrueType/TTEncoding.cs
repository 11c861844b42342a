using System.Collections.Generic;

using Mirilix.Fonts.TrueType;
using DradeZa.PDFTypes;

namespace DradeZa.Fonts.TrueType
{
    /// <summary>
	/// Encoding handling for a TrueType font.  The TrueType font that is associated with this encoding
	/// is needed to build up the mapping between code and index
	/// </summary>
    internal class TTEncoding : AEncoding, ITrueTypeEncoding
	{
        private Dictionary<int, int> m_oEncodeCodeToCode;
        private TTFont m_oTTFont;

        /// <summary>
        /// TrueType font encoding is useful for supporting an encoding that is dependent on
        /// the true type font.  Usually this happens for symbol fonts.
        /// </summary>
        /// <param name="pDoc">the Document to use</param>
        /// <param name="pPDFFont">the parent PDFFont</param>
        /// <param name="pTTFont">the true type font this is encoding for</param>
        internal TTEncoding(Document pDoc, PDFFont pPDFFont, TTFont pTTFont) : base(pDoc, pPDFFont.Encoding)
        {
            m_oEncodeCodeToCode = null;
            m_oTTFont = pTTFont;
            
            // The base constructor is expected to set m_oCodeToName; it is passed by ref so the
            // parse can fill it when it is null.
            m_oEncodeCodeToCode = ParseEncoding(pDoc, pPDFFont.Encoding, m_oTTFont, pPDFFont.Subset, pPDFFont.SymbolicFlag, ref m_oCodeToName);
        }
        
		/// <summary>
        /// TrueType fonts usually have special encodings.  This is a chance to parse a secondary 
        /// encoding that could be used when parsing out the CMap table (the 3,0 entry - MicroSoft
        /// Symbol)
        /// </summary>
        /// <param name="pDoc">the Document to use</param>
        /// <param name="pTTFont">the TrueType font to parse against</param>
        /// <param name="pEncoding">the encoding to parse</param>
        /// <param name="pSubset">is this truetype font subsetted?</param>
        /// <param name="pSymbolic">is this font symbolic</param>
        internal TTEncoding(Document pDoc, TTFont pTTFont, PDFName pEncoding, bool pSubset, bool pSymbolic)
            : base(pDoc, pEncoding)
        {
            m_oEncodeCodeToCode = null;
            m_oTTFont = pTTFont;
        
            m_oEncodeCodeToCode = ParseEncoding(pDoc, pEncoding, m_oTTFont, pSubset, pSymbolic, ref m_oCodeToName);
        }
		
		/// <summary>
        /// accessor for the dictionary of code to name for the encoding
        /// </summary>
        public Dictionary<int, string> CodeToName
		{ 
			get { return m_oCodeToName; }
		}		

        /// <summary>
        /// accessor for the encoding between code to code
        /// </summary>
        public Dictionary<int, int> EncodeCodeToCode 
        { 
            get { return m_oEncodeCodeToCode; } 
        }

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        public override void Dispose()
        {
            m_oEncodeCodeToCode = null;
        }

        /// <summary>
        /// parse an encoding to map code to code/name
        /// </summary>
        /// <param name="pDoc">the Document to use</param>
        /// <param name="pEncoding">the encoding to parse</param>
        /// <param name="pTTFont">the TrueType font to use</param>
        /// <param name="pSubset">is this font subseted?</param>
        /// <param name="pSymbolic">is this font symbolic</param>
        /// <returns>a dictionary of code to code</returns>
        public static Dictionary<int, int> ParseEncoding(Document pDoc, PDFObject pEncoding, TTFont pTTFont, bool pSubset, bool pSymbolic)
		{
			Dictionary<int, string> oCodeToName = null;
			return ParseEncoding(pDoc, pEncoding, pTTFont, pSubset, pSymbolic, ref oCodeToName);
		}

        /// <summary>
        /// parse an encoding to map code to code/name
        /// </summary>
        /// <param name="pDoc">the Document to use</param>
        /// <param name="pEncoding">the encoding to parse</param>
        /// <param name="pTTFont">the TrueType font to use</param>
        /// <param name="pSubset">is this font subseted?</param>
        /// <param name="pSymbolic">is this font symbolic</param>
        /// <param name="pCodeToName">the code to name dictionary</param>
        /// <returns>a dictionary of code to code</returns>
        public static Dictionary<int, int> ParseEncoding(Document pDoc, PDFObject pEncoding, TTFont pTTFont, bool pSubset, bool pSymbolic, ref Dictionary<int, string> pCodeToName)
        {
            Dictionary<int, int> oEncodeCodeToCode = null;

            // Non-symbolic fonts with an encoding map through glyph names; symbolic fonts or fonts
            // with no encoding use the cmap subtable rules in the else branch.
            if ( (pEncoding != null) && (!pSymbolic))
            {
                if (pCodeToName == null)
                {
                    //generate the encoding code to name table
                    pCodeToName = AEncoding.ParseCodeToNameEncodingTable(pDoc, pEncoding);
                }

                // With no cmap table, names go straight to glyph indices through the post table.
                if (pTTFont.CmapTable == null)
                {
                    //create the encoding code to code table
                    oEncodeCodeToCode = new Dictionary<int, int>();
                    // Both loops assume pCodeToName is not null after the call above.
                    foreach (int nCode in pCodeToName.Keys)
                    {
                        string sName = pCodeToName[nCode];
                        int nIndex = pTTFont.PostTable.LookupName(sName);
                        oEncodeCodeToCode.Add(nCode, nIndex);
                    }
                }
                else if (pTTFont.CurrentPlatformID == 3 && pTTFont.CurrentPlatformSpecificID == 1)
                {
                    oEncodeCodeToCode = new Dictionary<int, int>();
                    foreach (int nCode in pCodeToName.Keys)
                    {
                        string sName = pCodeToName[nCode];
                        int nIndex = Mirilix.Fonts.CharCatalog.LookupGlyph(sName);
                        oEncodeCodeToCode.Add(nCode, nIndex);
                    }
                }
                else if (pTTFont.CurrentPlatformID == 1 && pTTFont.CurrentPlatformSpecificID == 0)
                {
                    oEncodeCodeToCode = new Dictionary<int, int>();

                    foreach (int nCode in pCodeToName.Keys)
                    {
                        string sName = pCodeToName[nCode];
                        int nIndex = 0;
                        switch (sName)
                        {
                            case "notequal": nIndex = 0xad; break;
                            case "infinity": nIndex = 0xb0; break;
                            case "lessequal": nIndex = 0xb2; break;
                            case "greaterequal": nIndex = 0xb3; break;
                            case "partialdiff": nIndex = 0xb6; break;
                            case "summation": nIndex = 0xb7; break;
                            case "product": nIndex = 0xb8; break;
                            case "pi": nIndex = 0xb9; break;
                            case "integral": nIndex = 0xba; break;
                            case "Omega": nIndex = 0xbd; break;
                            case "radical": nIndex = 0xc3; break;
                            case "approxequal": nIndex = 0xc5; break;
                            case "Delta": nIndex = 0xc6; break;
                            case "lozenge": nIndex = 0xd7; break;
                            case "Euro": nIndex = 0xdb; break;
                            case "apple": nIndex = 0xf0; break;
                            default:
                                nIndex = Mirilix.Fonts.CharCatalog.GetMacCode(sName);
                                break;
                        }
                        oEncodeCodeToCode.Add(nCode, nIndex);
                    }
                }
            }
            else
            {
                // CmapTable is used without a null check on this path.
                bool bHasM30Table = (pTTFont.CurrentPlatformID == 3 && pTTFont.CurrentPlatformSpecificID == 0);
                bool bHasM31Table = (pTTFont.CurrentPlatformID == 3 && pTTFont.CurrentPlatformSpecificID == 1);

                if (bHasM30Table)
                {
                    // For a (3,0) symbol table, the 256 single-byte codes move into the font's
                    // high-byte page. With a high byte of 0xF0, code 0x41 becomes 0xF041.
                    int nHighByte = pTTFont.CmapTable.HighByte(3, 0);
                    oEncodeCodeToCode = new Dictionary<int,int>();
                    for (int i = 0; i < 256; i++)
                    {
                        oEncodeCodeToCode.Add(i, (nHighByte << 8) + i);
                    }
                }
                //check that we are a symbolic table and that there is no font defined and no subset
                else if (pSymbolic && bHasM31Table && (pEncoding != null) && (pEncoding is PDFName) && (!pSubset))
                {
                    // A symbolic, non-subset font with a (3,1) table and a named encoding is
                    // parsed again as non-symbolic. That call cannot come back here, because
                    // pSymbolic is false.
                    return ParseEncoding(pDoc, pEncoding, pTTFont, pSubset, false /*pSymbolic*/, ref pCodeToName);
                }       
            }

            // Any path that builds no table falls back to identity for codes 0 to 255, so callers
            // always get a table with entries.
            if (oEncodeCodeToCode == null)
            {
                //create the encoding code to code table
                oEncodeCodeToCode = new Dictionary<int, int>();
                for (int i = 0; i < 256; i++)
                {
                    oEncodeCodeToCode.Add(i, i);
                }				
            }

            return oEncodeCodeToCode;
        }
    }
}
