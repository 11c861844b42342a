using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;

namespace DradeZa.Fonts.Type0.CMap
{
    /// <summary>
    /// A basic implementation for a Cmap file following the PostScript structure
    /// </summary>
    class CMapFile : ACMap
    {
        /// <summary>
        /// This struct is used to track a codespace range item
        /// </summary>
        private struct CodeSpaceRangeItem
        {
            /// <summary>
            /// the high value of the code space range
            /// </summary>
            public int High;

            /// <summary>
            /// the low value of the code space range
            /// </summary>
            public int Low;

            /// <summary>
            /// the length of the range
            /// </summary>
            public int Length;

            /// <summary>
            /// ctor. pass in the low, high, length into the struct values
            /// </summary>
            /// <param name="pLow">the low value of the range</param>
            /// <param name="pHigh">the high value of the range</param>
            /// <param name="pLength">the length of the range</param>
            public CodeSpaceRangeItem(int pLow, int pHigh, int pLength)
            {
                // Low, High and Length are filled from the parsed codespacerange entry, where
                // Length is the byte count of the low bound string, so a one-byte range and a
                // two-byte range covering the same numbers stay distinct.
                High = pHigh;
                Low = pLow;
                Length = pLength;
            }
        }

        /// <summary>
        /// This struct defines a CIDCodeRange, the lookup codes and the High value
        /// of the range
        /// </summary>
        public struct LookupCIDRangeItem
        {
            /// <summary>
            /// The high value of the lookup cid range
            /// </summary>
            public int High;

            /// <summary>
            /// The Low value of the lookup cid range
            /// </summary>
            public int Low;

            /// <summary>
            /// Ctor, will accept the low and high values.
            /// </summary>
            /// <param name="pLow">the low value of the lookup cid range</param>
            /// <param name="pHigh">the high value of the lookup cid range</param>
            public LookupCIDRangeItem(int pLow, int pHigh)
            {
                High = pHigh;
                Low = pLow;
            }
        }

        /// <summary>
        /// Starts as CMap and is only changed by Parse, which may set FToTTable for CMapType 2 or
        /// Identity for the identity-h and identity-v names.
        /// </summary>
        private CMAPTypeEnum m_eType;

        private List<CodeSpaceRangeItem> m_oCodeSpaceRange;
        /// <summary>
        /// Code to CID pairs from cidelookupchar; a later duplicate code overwrites the earlier
        /// one.
        /// </summary>
        private Dictionary<int, int> m_oLookupCid;
        private List<LookupCIDRangeItem> m_oLookupCIDRange;
        /// <summary>
        /// Reverse of m_oLookupCid, built lazily on the first LookupCharFromCID call; stays null
        /// until then.
        /// </summary>
        private Dictionary<int, int> m_oLookupChar;

        /// <summary>
        /// Code to Unicode text from bflookupchar; a value may hold more than one character.
        /// </summary>
        private Dictionary<int, string> m_oLookupBf;
        /// <summary>
        /// Built lazily from m_oLookupBf by TryLookupUnicode; it holds only strings that map to
        /// exactly one code, and colliding strings move to m_oLookupUnicodeCollisions.
        /// </summary>
        private Dictionary<string, int> m_oLookupUnicode;
        /// <summary>
        /// Codes in the order they were parsed, duplicates included, so the reverse map can decide
        /// which code wins a collision.
        /// </summary>
        private List<int> m_oLookupBfKeyOrder;

        /// <summary>
        /// Initialized here as well as in TryLookupUnicode so LookupUnicodeCollisions can run
        /// before any reverse lookup without a null check.
        /// </summary>
        private Dictionary<string, List<int>> m_oLookupUnicodeCollisions = new Dictionary<string, List<int>>();
        private HashSet<UnicodeRangeEnu> _unicodeRangeSet;

        /// <summary>
        /// load a cmap from a .ps file on the resource decoder
        /// </summary>
        /// <param name="pFileName">the file.ps to load</param>
        public CMapFile(string pFileName)
        {
            m_eType = CMAPTypeEnum.CMap;
            m_oCodeSpaceRange = new List<CodeSpaceRangeItem>();
            m_oLookupCid = new Dictionary<int, int>();
            m_oLookupCIDRange = new List<LookupCIDRangeItem>();
            m_oLookupBf = new Dictionary<int, string>();
            m_oLookupBfKeyOrder = new List<int>();
            // This method loads both .ps and .cmap files.
            PSInterpreter oPSInterpreter = new PSInterpreter();
            // The interpreter is reset even when loading throws, but the exception is not caught
            // here, unlike the stream constructor.
            try
            {
                PSDictionary oCMapDict = oPSInterpreter.LoadCmap(PDFFactory.Worker.GetFontServiceProvider(), pFileName);
                // Forces the Unicode reverse map to be rebuilt from the newly parsed bf table on
                // first use.
                m_oLookupUnicode = null;
                if (oCMapDict != null)
                {
                    Parse(oCMapDict);
                }
                else
                {
                    // A missing file leaves every table empty, so lookups return 0 or null instead
                    // of failing.
                    PDFUtil.Report.Msg("Type0Font\\Cmap", "Could not find: " + pFileName);
                }
            }
            finally
            {
                oPSInterpreter.Reset();
            }
        }
        /// <summary>
        /// load a cmap file embedded in the PDF.  create a stream from the PDF resource
        /// </summary>
        /// <param name="pStream">the resource stream from the PDF file</param>
        /// <param name="pName">the name of the cmap from the PDF file</param>
        public CMapFile(Stream pStream, string pName)
        {
            m_eType = CMAPTypeEnum.CMap;
            m_oCodeSpaceRange = new List<CodeSpaceRangeItem>();
            m_oLookupCid = new Dictionary<int, int>();
            m_oLookupCIDRange = new List<LookupCIDRangeItem>();
            m_oLookupBf = new Dictionary<int, string>();
            m_oLookupBfKeyOrder = new List<int>();
            // Every failure, including a malformed embedded CMap, is reported and swallowed, which
            // leaves a usable but empty map.
            try
            {
                string sCMAPString = PDFUtil.StreamToString(pStream);
                // The cleanup rewrites the text line by line before the interpreter sees it, so
                // the interpreter only ever gets the cleaned form.
                sCMAPString = CleanseCMAP(sCMAPString);
                MemoryStream oStream = new MemoryStream(PDFUtil.StrToByte(sCMAPString));
                PSInterpreter oPSInterpreter = new PSInterpreter();
                try
                {
                    // Must be set before LoadCmap so the interpreter reads the stream as CMap
                    // content.
                    oPSInterpreter.CMap = true;
                    PSDictionary oCMapDict = oPSInterpreter.LoadCmap(PDFFactory.Worker.GetFontServiceProvider(), oStream, pName);
                    if (oCMapDict != null)
                    {
                        Parse(oCMapDict);
                    }
                    else
                    {
                        PDFUtil.Report.Msg("Type0Font\\Cmap", "Error embedded Cmap: " + pName);
                    }
                }
                finally
                {
                    oPSInterpreter.Reset();
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Radaee documents like SYXL1EA0.pdf have cmap definitions with slightly bad syntax.
        /// Remove them for a more compliant PS file.
        /// 
        /// Radaee does special-case parsing rather than using a straightforward PS parser.
        /// We could do the same, but it'd might be simpler to just cleanse the file like we reset our PS interpreter.
        /// </summary>
        /// <param name="pCMAPString"></param>
        private string CleanseCMAP(string pCMAPString)
        {
            // Radaee also checks for "CMapNam" and "CMapTyp".  Don't need ot do these because if inserting the '/' works for them, 'CMapName' will also work.
            List<string> oCMAPWords = new List<string>()
            {
                "CIDSystemInfo", "CMapName", "CMapType", "WMode"
            };

            // Each kept line is rebuilt ending in '\n', whatever the original line ending was.
            StringReader oReader = new StringReader(pCMAPString);
            StringBuilder oCMAPResultBuilder = new StringBuilder(pCMAPString.Length + 32);

            string sLine;
            // Counts '<<' lines minus '>>' lines; one line adds or removes at most 1, however many
            // markers it holds.
            int nParenLevel = 0;
            while ((sLine = oReader.ReadLine()) != null)
            {
                bool bRemoveLine = false;
                // Keep track of our '<<' depth so unbalanced '>>' lines can be dropped.
                if (sLine.Contains("<<"))
                {
                    // The opening is counted before the '>>' test, so a line that holds both "<<"
                    // and ">>" nets to zero.
                    ++nParenLevel;
                }

                // A line that is only ">>" with no open '<<' would unbalance the dictionary stack,
                // so it is dropped.
                if (sLine.Trim() == ">>" && nParenLevel == 0)
                {
                    continue;
                }
                else if (sLine.Contains(">>"))
                {
                    --nParenLevel;
                }

                // Fix (?) some invalid numbers.
                if (sLine.Contains("10. 001"))
                {
                    // Joins a number that was split by a space so that it parses as one real
                    // number.
                    sLine = sLine.Replace("10. 001", "10.001");
                }

                // Perform the main step of loooking for these cmap words and converting them,
                // enclosing in the process of converting these words from regular to literals if needed.
                foreach (string sCMAPWord in oCMAPWords)
                {
                    // Only the first keyword found on a line is handled, because every branch
                    // below ends the foreach loop.
                    int nFoundIndex = sLine.IndexOf(sCMAPWord);
                    if (nFoundIndex >= 0)
                    {
                        switch (sCMAPWord)
                        {
                            // remove huge array after '/CIDSystemInfo' token, it takes too long to parse and we don't need it anyway.
                            case "CIDSystemInfo":
                                int tokenIndex;
                                int tokenLength;
                                // For a line such as "/CIDSystemInfo 5 0 R def", splitting from
                                // the keyword on spaces gives 5 tokens: the name, two integers,
                                // "R" and "def".
                                string[] tokens = TokenizeCMapLine(sLine, sCMAPWord, nFoundIndex, sCMAPWord.Length, out tokenIndex, out tokenLength);
                                int dummy;
                                // The line is only removed when it is an indirect reference;
                                // inline dictionary forms stay and go through the literal
                                // conversion.
                                bool present = tokens != null &&
                                    tokens.Length == 5 &&
                                    Int32.TryParse(tokens[1], out dummy) && // Want to verify that the rest after them is an integer.
                                    Int32.TryParse(tokens[2], out dummy) &&
                                    tokens[3] == "R" &&
                                    tokens[4] == "def";
                                if (present)
                                {
                                    bRemoveLine = true;
                                }
                                break;
                            // insert slash after '/CMapName/X' because PSInterpreter writes our inserted name of 
                            // "Embedded Cmap (ID: 4563874)" without slashes, and then CMapFile has trouble parsing it.
                            // Not messing with the generated local CMapName because it might be relevant for character lookups.  Hopefully that's not the case.
                            case "CMapName":
                                tokens = TokenizeCMapLine(sLine, sCMAPWord, nFoundIndex, sCMAPWord.Length, out tokenIndex, out tokenLength);
                                if (tokens != null && tokens.Length == 3 && tokens[2] == "def" && !tokens[1].StartsWith("/"))
                                {
                                    // tokenIndex + tokenLength points at the separating space, so
                                    // +1 lands on the value. For "/CMapName Foo def" this gives 0
                                    // + 9 + 1 = 10, the 'F', and the result is "/CMapName /Foo
                                    // def".
                                    int nValueIndex = tokenIndex + tokenLength + 1;
                                    sLine = sLine.Insert(nValueIndex, "/");
                                }
                                break;
                        }
                        // These may be okay already as regular words, in which case they'll already be literals.
                        // We'll end up converting them to literals here anyway (normally basic.ps does the 
                        // conversion via regular to literal via the cvlit operator.)

                        // Don't need this literal conversion for CIDSystemInfo above because we remove the whole line.
                        if (bRemoveLine || (nFoundIndex > 0 && sLine[nFoundIndex - 1] == '/'))
                        {
                            break;
                        }
                        // The '/' goes at nFoundIndex, before the keyword, so the CMapName value
                        // index worked out above is still correct after this insert.
                        sLine = sLine.Insert(nFoundIndex, "/");
                        break;
                    }
                }

                if (!bRemoveLine)
                {
                    oCMAPResultBuilder.Append(sLine);
                    oCMAPResultBuilder.Append('\n');
                }
            }
            
            return oCMAPResultBuilder.ToString();
        }

        /// <summary>
        /// Splits the line from the keyword onward on single spaces; repeated spaces produce empty
        /// tokens, which make the token count checks fail.
        /// </summary>
        private string[] TokenizeCMapLine(string pCMapString, string pToken, int pIndex, int pLength, out int pTokenIndex, out int pTokenLength)
        {
            pTokenIndex = pIndex;
            pTokenLength = pLength;
            // If token was already in literal form, want our tokenized result to
            // include that slash.
            if (pIndex > 0 && pCMapString[pIndex - 1] == '/')
            {
                --pTokenIndex;
                ++pTokenLength;
            }
            // Discard here (after) token so we can check the remaining portion.
            return pCMapString.Substring(pTokenIndex).Split(' ');
        }

        /// <summary>
        /// Parse a ps cmap dictionary into the cmap mapping dictionary. 
        /// </summary>
        /// <param name="pCMapDict">the dictionary of cmap information</param>
        protected void Parse(PSDictionary pCMapDict)
        {
            // Horizontal is the default when WMode is missing or not a number; any nonzero WMode
            // means vertical.
            m_eWritingMode = WritingModeEnum.Horizontal;
            
            PSNumber oWMode = pCMapDict["WMode"] as PSNumber;
            if (oWMode != null)
            {
                m_eWritingMode = (oWMode.ValueInt == 0) ? (WritingModeEnum.Horizontal) : (WritingModeEnum.Vertical);
            }
            
            m_eType = CMAPTypeEnum.CMap;
            PSNumber oCMapType = pCMapDict["CMapType"] as PSNumber;
            if (oCMapType != null)
            {
                m_eType = ((oCMapType.ValueInt == 2) ? CMAPTypeEnum.ToUnicode : CMAPTypeEnum.CMap);
            }

            PSName oCMapName = pCMapDict["CMapName"] as PSName;
            if (oCMapName != null)
            {
                string sCMapName = oCMapName.Name.ToLower();
                // The name check runs after CMapType, so an identity name wins over a type 2
                // CMapType.
                if ((sCMapName == "identity-h") || (sCMapName == "identity-v"))
                {
                    m_eType = CMAPTypeEnum.Identity;
                }
            }

            // These keys are the arrays the interpreter builds; a missing key just skips that
            // table.
            PSArray oCodeSpaceRanges = pCMapDict["codespacerange"] as PSArray;
            PSArray oLookupCIDRanges = pCMapDict["cidlookuprange"] as PSArray;
            PSArray oLookupCIDs = pCMapDict["cidelookupchar"] as PSArray;
            PSArray oLookupBfs = pCMapDict["bflookupchar"] as PSArray;
            if (oCodeSpaceRanges != null)
            {
                for (int i = 0; i < oCodeSpaceRanges.Count; i++)
                {
                    // Each entry is expected to be a two-element array of strings; a different
                    // shape throws a NullReferenceException here.
                    PSString oLowString = (oCodeSpaceRanges[i] as PSArray)[0] as PSString;
                    PSString oHighString = (oCodeSpaceRanges[i] as PSArray)[1] as PSString;
                    int nLow = DecodeString(oLowString);
                    int nHigh = DecodeString(oHighString);
                    // The length is the byte count of the low bound, so a two-byte "<0000>" gives
                    // Length 2.
                    int nLength = oLowString.Length;
                    CodeSpaceRangeItem oItem = new CodeSpaceRangeItem(nLow, nHigh, nLength);
                    m_oCodeSpaceRange.Add(oItem);
                }
            }
            if (oLookupCIDRanges != null)
            {
                for (int i = 0; i < oLookupCIDRanges.Count; i++)
                {
                    PSString oLowString = (oLookupCIDRanges[i] as PSArray)[0] as PSString;
                    PSString oHighString = (oLookupCIDRanges[i] as PSArray)[1] as PSString;
                    int nLow = DecodeString(oLowString);
                    int nHigh = DecodeString(oHighString);
                    m_oLookupCIDRange.Add(new LookupCIDRangeItem(nLow, nHigh));
                }
            }
            if (oLookupCIDs != null)
            {
                for (int i = 0; i < oLookupCIDs.Count; i++)
                {
                    // Code and CID come in as numbers, not strings, so no byte decoding is needed.
                    PSNumber oCode = (oLookupCIDs[i] as PSArray)[0] as PSNumber;
                    PSNumber oCid = (oLookupCIDs[i] as PSArray)[1] as PSNumber;
                    m_oLookupCid[oCode.ValueInt] = oCid.ValueInt;
                }
            }

            if (oLookupBfs != null)
            {
                for (int i = 0; i < oLookupBfs.Count; i++)
                {
                    PSNumber oCode = (oLookupBfs[i] as PSArray)[0] as PSNumber;
                    PSString oCidString = (oLookupBfs[i] as PSArray)[1] as PSString;
                    int nCode = oCode.ValueInt;
                    // The Unicode text stays in decoded string form, which can be several
                    // characters for ligatures.
                    string sCidString = oCidString.Decoded;//pass the System.Text.string in
                    m_oLookupBf[nCode] = sCidString;
                    // Duplicates are recorded again here even though the dictionary keeps only the
                    // last value for each code.
                    m_oLookupBfKeyOrder.Add(nCode);
                }
            }
        }

        /// <summary>
        /// Internal method to simpify parsing a PSString directly to an int
        /// </summary>
        /// <param name="pString">the pString to pare</param>
        /// <returns>a single int</returns>
        private int DecodeString(PSString pString)
        {
            int nResult = 0;
            for (int i = 0; i < pString.Decoded.Length; i++)
            {
                nResult += (pString.Decoded[i] << (pString.Decoded.Length - i - 1) * 8);
            }
            return nResult;
        }

        /// <summary>
        /// Get the CID from a code
        /// </summary>
        /// <param name="pCode">code to look for</param>
        /// <returns>CID found, or 0 if not found</returns>
        public override int LookupCID(int pCode)
        {
            // A missing code gives 0, the same value as a real mapping to CID 0.
            int nCID;
            if (m_oLookupCid.TryGetValue(pCode, out nCID))
            {
                return nCID;
            }
            return 0;
        }

        /// <summary>
        /// Test if we have a CID mapping for a code
        /// </summary>
        /// <param name="pCode">code to test</param>
        /// <returns>true if there is a CID mapping for provided code</returns>
        public bool IsMapped(int pCode)
        {
            return m_oLookupCid.ContainsKey(pCode);
        }
        
        /// <summary>
        /// Query the number of entries loaded into the lookup from code to CID
        /// </summary>
        public int Count
        {
            get { return m_oLookupCid.Count; }
        }
        
        /// <summary>
        /// Enumerate the cidrange codespace ranges for test purposes
        /// </summary>
        public List<LookupCIDRangeItem> LookupCIDRanges
        {
            get { return m_oLookupCIDRange; }
        }

        /// <summary>
        /// Query the Type Enum
        /// </summary>
        public override CMAPTypeEnum CMAPType
        {
            get { return m_eType; }
        }

        /// <summary>
        /// Lookup a textual representation for a code
        /// </summary>
        /// <param name="pCode">code to lookup</param>
        /// <returns>textual representation of code</returns>
        public override int LookupCharFromCID(int pCode)
        {
            // Built once; with several codes mapping to one CID, the last code seen by the
            // dictionary enumeration wins.
            if (m_oLookupChar == null)
            {
                m_oLookupChar = new Dictionary<int, int>();
                foreach (int nCode in m_oLookupCid.Keys)
                {
                    m_oLookupChar[m_oLookupCid[nCode]] = nCode;            
                }
            }
            
            int nChar;
            if (m_oLookupChar.TryGetValue(pCode, out nChar))
            {
                return nChar;
            }

            return 0;
        }
        public override string LookupChar(int pCode)
        {
            // The identity shortcut applies only when there is no bf table; if a bf table exists
            // it is always used.
            if ((m_oLookupBf == null) || (m_oLookupBf.Count == 0))
            {
                if (m_eType == CMAPTypeEnum.Identity)
                {
                    return new string((char)pCode, 1);
                }
            }
            
            string sChar;
            // A non-identity map with no bf data falls through to here and returns null.
            if (m_oLookupBf.TryGetValue(pCode, out sChar))
            {
                return sChar;
            }

            return null;
        }
        /// <summary>
        /// Do a reverse lookup from Unicode Text to CIDs
        /// </summary>
        /// <param name="pUnicodeChar">the character to look for</param>
        /// <param name="pCode">the code to return</param>
        /// <returns>true if the looup succeeded</returns>
        public override bool TryLookupUnicode(char pUnicodeChar, out int pCode)
        {
            // Same rule as LookupChar: the identity shortcut is taken only when no bf table is
            // loaded.
            if ((m_oLookupBf == null) || (m_oLookupBf.Count == 0))
            {
                if (m_eType == CMAPTypeEnum.Identity)
                {
                    pCode = pUnicodeChar;
                    return true;
                }
            }

            string sString;

            // reverse building the Unicode character map so that we take the
            // first one as the correct one.
            if (m_oLookupUnicode == null)
            {
                //populate the lookup
                m_oLookupUnicode = new Dictionary<string, int>(m_oLookupBf.Keys.Count);
                m_oLookupUnicodeCollisions = new Dictionary<string, List<int>>();
                // The walk goes in reverse parse order over keys that still exist. The first code
                // seen is the last one parsed, which stays in m_oLookupUnicode unless a collision
                // happens.
                foreach (int nKey in m_oLookupBfKeyOrder.AsEnumerable().Reverse().Distinct().Where((int key) => m_oLookupBf.ContainsKey(key)))
                {
                    string sContent = m_oLookupBf[nKey];
                    List<int> oDupList;
                    // If we find a collision of the unicode character for a different code, first see if there were any collisions before, 
                    // so we can add to the existing list, and then see if we encounter a collision for the
                    if (m_oLookupUnicodeCollisions.TryGetValue(sContent, out oDupList))
                    {
                        oDupList.Add(nKey);
                    }
                    // collision, and create the initial collision list.
                    else if (m_oLookupUnicode.ContainsKey(sContent))
                    {
                        oDupList = new List<int>();
                        oDupList.Add(m_oLookupUnicode[sContent]);
                        oDupList.Add(nKey);
                        // A colliding string is taken out of the direct map entirely, so
                        // TryLookupUnicode never answers for it; callers must use
                        // LookupUnicodeCollisions.
                        m_oLookupUnicode.Remove(sContent);

                        m_oLookupUnicodeCollisions[sContent] = oDupList;
                    }
                    else
                    {
                        m_oLookupUnicode[sContent] = nKey;
                    }
                }
            }

            // Only single-character text can match directly; multi-character bf values are
            // reachable only through the glyph name fallbacks below.
            sString = new string(pUnicodeChar, 1);
            if (m_oLookupUnicode.TryGetValue(sString, out pCode))
            {
                return true;
            }
            else
            {
                string sGlyph;
                // The collision list is consulted only when there is no single glyph name for the
                // character.
                if (CharCatalog.TryLookupGlyph(pUnicodeChar, out sGlyph))
                {
                    if (m_oLookupUnicode.TryGetValue(sGlyph, out pCode))
                    {
                        return true;
                    }
                }
                else
                {
                    List<string> oGlyphCollisions = CharCatalog.LookupGlyphCollisions(pUnicodeChar);
                    if (oGlyphCollisions != null)
                    {
                        foreach (string sGlyphCollision in oGlyphCollisions)
                        {
                            if (m_oLookupUnicode.TryGetValue(sGlyphCollision, out pCode))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // The out value is set to 0 on failure because the failed TryGetValue calls above may
            // have changed it.
            pCode = 0;
            
            return false;
        }
        public override List<int> LookupUnicodeCollisions(char pChar)
        {
            List<int> oDupList;
            string sString = new string(pChar, 1);
            // Collisions are filled only once TryLookupUnicode has built the reverse map; before
            // that this returns null.
            if (m_oLookupUnicodeCollisions.TryGetValue(sString, out oDupList))
            {
                return oDupList;
            }

            return null;
        }

        /// <summary>
        /// Check if a Code and Length is in the encoding ranges as defined byt he
        /// cmaps codespacerange
        /// </summary>
        /// <param name="pCode">the current code</param>
        /// <param name="pLength">the current length</param>
        /// <returns>true if code and length is a valid mapping</returns>
        public override bool InRange(int pCode, int pLength)
        {
            foreach (CodeSpaceRangeItem oRangeItem in m_oCodeSpaceRange)
            {
                // The length must match exactly: code 0x41 passes as a one-byte code only if some
                // one-byte range covers it.
                if ((pCode >= oRangeItem.Low) && (pCode <= oRangeItem.High) && (pLength == oRangeItem.Length))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get the ByteStyle of the aCMAp file, this will be determined by the current
        /// cmap file.
        /// </summary>
        public override PDFFont.FontByteStyleEnu ByteStyle
        {
            get
            {
                return PDFFont.FontByteStyleEnu.Variable;
            }
        }

        /// <summary>
        /// format a tj array, mapping each character to a value to be written
        /// back to the content stream for a better location for a complex cmap and ttf
        /// </summary>
        /// <param name="pText">the orignal text to map</param>
        /// <returns>a string that has been mapped to a CMap table value</returns>
        public override string FormatForContentStream(string pText)
        {
            StringBuilder sbResult = new StringBuilder();
            string oText = pText;
            for (int i = 0; i < oText.Length; i++)
            {
                int cCurChar = oText[i];
                // Tries 3, 2 and then 1 byte lengths and takes the first that fits, so longer
                // encodings win. When none fits, nCode ends at 0 and the character writes no
                // bytes.
                int nCode = 3;
                for ( ; nCode > 0; nCode--)
                {
                    if (InRange(cCurChar, nCode))
                    {
                        break;
                    }
                }
                for (int j = nCode - 1; j >= 0; j--)
                {
                    // Writes the bytes high first. Code 0x1234 at length 2 becomes the chars 0x12
                    // and 0x34.
                    byte nCharByte = (byte)(cCurChar >> (j * 8) & 0xff);
                    sbResult.Append((char)nCharByte);
                }
            }
            return sbResult.ToString();
        }

        public HashSet<UnicodeRangeEnu> GetUnicodeRanges()
        {
            if (_unicodeRangeSet == null)
            {
                _unicodeRangeSet = new HashSet<UnicodeRangeEnu>();
                // Ranges are collected for every character of every bf value and cached on the
                // first call, so later changes to the bf table are not reflected.
                var glyphs = m_oLookupBf.Values;
                foreach (var charStrings in glyphs)
                {
                    for (int i = 0; i < charStrings.Length; i++)
                    {
                        var unicodeRange = CharCatalog.LookupUnicodeRange(charStrings[i]);
                        _unicodeRangeSet.Add(unicodeRange);
                    }
                }
            }
            return _unicodeRangeSet;
        }

        #region ICMAP Members

        /// <summary>
        /// Provide access to the lookup the map
        /// </summary>
        public Dictionary<int, string> ToUnicode
        {
            // Returns the live dictionary, so changes made by a caller affect lookups and the
            // cached reverse maps.
            get { return m_oLookupBf; }
        }
        #endregion
    }
}
