/*
 * Loads a CMap program through the PostScript interpreter, from a named file or from an embedded
 * stream, and turns the resulting dictionary into lookup tables. Parse reads the writing mode, the
 * CMap type and the code space ranges. It then fills a code-to-CID table from cidrange and cidchar
 * entries and a code-to-Unicode-string table from bfrange and bfchar entries. Reverse tables from
 * CID to code and from Unicode to code are built lazily on first use. Encode uses the code space
 * ranges to decide how many bytes each character code is written with.
 */
using DradeZa;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Fonts;
using Mirilix.PostScript.PSEnums;
using System.IO;

namespace DradeZa.Fonts.Type0.CMap
{
    /// <summary>
    /// A normal CMap that uses an enbedded or localized .cmap file
    /// </summary>
    internal class CMapFile : ACMap
    {
        /// <summary>
        /// One code space range: codes from Low to High inclusive that are Length bytes long.
        /// </summary>
        struct CodeSpaceRangeItem
        {
            public int High;
            public int Low;
            public int Length;

            public CodeSpaceRangeItem(int pLow, int pHigh, int pLength)
            {
                this.High = pHigh;
                this.Low = pLow;
                this.Length = pLength;
            }
        }
        /// <summary>
        /// A source code range taken from a cidrange entry, kept so callers can enumerate the codes
        /// that map to CIDs.
        /// </summary>
        public struct LookupCIDRangeItem
        {
            public int High;
            public int Low;

            public LookupCIDRangeItem(int pLow, int pHigh)
            {
                this.High = pHigh;
                this.Low = pLow;
            }
        }

        private CMAPTypeEnum m_eCMAPType;
        private List<CodeSpaceRangeItem> m_CodeSpaceRanges;
        /// <summary>
        /// Maps character code to CID. It is filled from cidrange entries first and then from
        /// cidchar entries, so a single mapping overrides a range for the same code.
        /// </summary>
        private Dictionary<int, int> m_LookupCID;
        private List<LookupCIDRangeItem> m_LookupCIDRanges;
        /// <summary>
        /// Lazily built inverse of m_LookupCID, created on the first LookupCharFromCID call.
        /// </summary>
        private Dictionary<int, int> m_LookupCharFromCID;
        private Dictionary<int, string> m_LookupChar;
        /// <summary>
        /// Lazily built inverse of m_LookupChar, created on the first LookupUnicode call on a
        /// non-identity CMap.
        /// </summary>
        private Dictionary<string, int> m_LookupUnicode;

        /// <summary>
        /// Constructor based on file
        /// </summary>
        public CMapFile(string pFileName)
        {
            this.m_eCMAPType = CMAPTypeEnum.CMap;
            this.m_CodeSpaceRanges = new List<CodeSpaceRangeItem>();
            this.m_LookupCID = new Dictionary<int, int>();
            this.m_LookupCIDRanges = new List<LookupCIDRangeItem>();
            this.m_LookupChar = new Dictionary<int, string>();

            // The interpreter is reset in the finally block whether loading succeeds or throws. A
            // file that yields no dictionary is reported silently and leaves every table empty.
            PSInterpreter interp = new PSInterpreter();
            try
            {
                PSDictionary cmapDict = interp.LoadCmap(new FontServiceProvider(), pFileName);
                this.m_LookupUnicode = null;
                if (cmapDict != null)
                    this.Parse(cmapDict);
                else
                    PDFUtil.Report.MsgSilent(@"Type0Font\Cmap", "Could not find: " + pFileName);
            }
            finally
            {
                interp.Reset();
            }
        }

        /// <summary>
        /// Constructor based on stream and Name (name is used to differentiate between CMaps with same name debugging - Name is not used to bring in additional resources, all resources must be embedded in the stream)
        /// </summary>
        public CMapFile(Stream pStream, string pName)
        {
            this.m_eCMAPType = CMAPTypeEnum.CMap;
            this.m_CodeSpaceRanges = new List<CodeSpaceRangeItem>();
            this.m_LookupCID = new Dictionary<int, int>();
            this.m_LookupCIDRanges = new List<LookupCIDRangeItem>();
            this.m_LookupChar = new Dictionary<int, string>();

            // Any exception while rewriting or interpreting the stream is reported and swallowed,
            // which leaves a CMap with empty tables instead of propagating the error.
            try
            {
                // The text is rewritten before it is interpreted: indirect CIDSystemInfo
                // definitions are dropped and the named keys get a leading slash so they read as
                // name literals. The result is then wrapped in a new stream.
                string strData = PDFUtil.StreamToString(pStream);
                // Replace /CIDSystemInfo with CIDSystemInfo to try to avoid referring to non-existent resources - this fix is for AB42753
                strData = this.replaceName(strData, "CIDSystemInfo");

                // Add slashes to these names in case the embedded font streams doesn't have a name - Fix for AB44545
                strData = this.replaceName(strData, "CMapName");
                strData = this.replaceName(strData, "CMapType");
                strData = this.replaceName(strData, "WMode");
                pStream = new MemoryStream(PDFUtil.StrToByte(strData));

                PSInterpreter interp = new PSInterpreter();
                try
                {
                    interp.CMap = true;
                    PSDictionary cmapDict = interp.LoadCmap(new FontServiceProvider(), pStream, pName);
                    if (cmapDict != null)
                        this.Parse(cmapDict);
                    else
                        PDFUtil.Report.MsgSilent(@"Type0Font\Cmap", "Error embedded Cmap: " + pName);
                }
                finally
                {
                    interp.Reset();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Scans pStr for every occurrence of pName and returns the rewritten text. For
        /// CIDSystemInfo, a line shorter than 64 characters that splits on spaces into exactly five
        /// parts, ending in two integers, R and def, is removed with its line ending, and the scan
        /// resumes at the same position. Any other occurrence not already preceded by a slash gets
        /// one inserted, and the scan continues after it. An occurrence at position 0 ends the
        /// scan, the same as no occurrence.
        /// </summary>
        private string replaceName(string pStr, string pName)
        {
            int iFrom = 0;
            int iPatternLength = pName.Length;
            while (iFrom < pStr.Length)
            {
                int iIndex = pStr.IndexOf(pName, iFrom);
                if (iIndex <= 0)
                    break;

                bool bReplaced = false;
                if (pName == "CIDSystemInfo")
                { // Remove lines like: /CIDSystemInfo 3 0 R def
                    int iTemp = iIndex; // Backup 1 if it is preceded by a forward slash, this is not always the case
                    int iTempPatternLength = iPatternLength;

                    // The start is moved back onto the slash so that removing the line removes the
                    // slash too.
                    if (iIndex > 0 && pStr[iIndex - 1] == '/')
                    {
                        iTemp--;
                        iTempPatternLength++;
                    }

                    int iEndLine = pStr.IndexOfAny(new char[] { '\r', '\n' }, iTemp + iTempPatternLength);
                    if (iEndLine > 0 && (iEndLine - iTemp) < 64)
                    {
                        string strLine = pStr.Substring(iTemp, iEndLine - iTemp);
                        string[] parts = strLine.Split(' ');
                        int iResult;
                        if (parts.Length == 5 && int.TryParse(parts[1], out iResult) && int.TryParse(parts[2], out iResult) && parts[3] == "R" && parts[4] == "def")
                        {
                            int iEndLineOffset = 1;
                            // A CR followed by LF counts as one line ending and both are removed;
                            // a lone CR or LF removes one character.
                            if (iEndLine + iEndLineOffset < pStr.Length && pStr[iEndLine + iEndLineOffset] == '\n')
                                iEndLineOffset++;

                            pStr = pStr.Remove(iTemp, iEndLine - iTemp + iEndLineOffset);
                            bReplaced = true;
                        }
                    }
                }

                if (!bReplaced)
                {
                    iFrom = iIndex + iPatternLength;
                    if (pStr[iIndex - 1] != '/')
                    {
                        pStr = pStr.Insert(iIndex, "/");
                        // The inserted slash shifts the text right by one, so the resume position
                        // moves with it.
                        iFrom++;
                    }
                }
            }

            return pStr;
        }

        #region parsing
        /// <summary>
        /// Each table entry arrives as a PSArray whose strings hold raw code bytes; intFromCode
        /// turns those bytes into integers.
        /// </summary>
        protected void Parse(PSDictionary pCMapDict)
        {
            // WMode 0 gives horizontal writing and any other number gives vertical; a missing
            // entry keeps horizontal.
            this.m_eWritingMode = WritingModeEnum.Horizontal;
            PSNumber writeMode = pCMapDict["WMode"] as PSNumber;
            if (writeMode != null)
                this.m_eWritingMode = (writeMode.ValueInt == 0 ? WritingModeEnum.Horizontal : WritingModeEnum.Vertical);
            // CMapType 2 marks a ToUnicode CMap; other values and a missing entry leave a plain
            // CMap. The identity name check below overrides both.
            this.m_eCMAPType = CMAPTypeEnum.CMap;
            PSNumber cmapType = pCMapDict["CMapType"] as PSNumber;
            if (cmapType != null)
                this.m_eCMAPType = (cmapType.ValueInt == 2 ? CMAPTypeEnum.ToUnicode : CMAPTypeEnum.CMap);

            PSObject cmapName = pCMapDict["CMapName"];
            PSName cmapNameName = cmapName as PSName;
            if (cmapNameName != null)
            {
                // Lower-casing lets Identity-H or IDENTITY-V match as well. An Identity type makes
                // LookupChar and LookupUnicode return the code itself.
                string cmapNameLowerCase = cmapNameName.Name.ToLower();
                if (cmapNameLowerCase == "identity-h" || cmapNameLowerCase == "identity-v")
                    this.m_eCMAPType = CMAPTypeEnum.Identity; // Identity CMaps should be handled by the CMapIdentityH class, even if they are embedded
            }

            PSObject oRawData = pCMapDict["codespacerange"];
            PSArray oCodeSpaceRange = oRawData as PSArray;

            oRawData = pCMapDict["notdefrange"];

            oRawData = pCMapDict["cidlookuprange"];
            PSArray oCidLookupRange = oRawData as PSArray;

            oRawData = pCMapDict["cidelookupchar"];
            PSArray oCidLookupCid = oRawData as PSArray;

            oRawData = pCMapDict["bflookuprange"];
            PSArray oBFLookupRange = oRawData as PSArray;

            oRawData = pCMapDict["bflookupchar"];
            PSArray oBFLookupChar = oRawData as PSArray;

            //parse codespacerange
            if (oCodeSpaceRange != null)
            {
                for (int i = 0; i < oCodeSpaceRange.Count; i++)
                {
                    PSString cmapLowValue = (oCodeSpaceRange[i] as PSArray)[0] as PSString;
                    PSString cmapHighValue = (oCodeSpaceRange[i] as PSArray)[1] as PSString;
                    int iLow = intFromCode(cmapLowValue);
                    int iHigh = intFromCode(cmapHighValue);
                    // The byte length of a range is taken from its low bound, so <00> <80> is one
                    // byte long and <8140> <9FFC> is two.
                    int iLength = cmapLowValue.Length;

                    CodeSpaceRangeItem item = new CodeSpaceRangeItem(iLow, iHigh, iLength);
                    this.m_CodeSpaceRanges.Add(item);
                }
            }

            if (oCidLookupRange != null)
            {
                for (int j = 0; j < oCidLookupRange.Count; j++)
                {
                    PSString cmapLowValue = (oCidLookupRange[j] as PSArray)[0] as PSString;
                    PSString cmapHighValue = (oCidLookupRange[j] as PSArray)[1] as PSString;
                    PSNumber cmapCIDvalue = (oCidLookupRange[j] as PSArray)[2] as PSNumber;

                    int iRangeLow = intFromCode(cmapLowValue);
                    int iRangeHigh = intFromCode(cmapHighValue);
                    int iStartCID = cmapCIDvalue.ValueInt;

                    // Each code in the range gets the next consecutive CID: <0020> <0022> 100 maps
                    // 0x20 to 100, 0x21 to 101 and 0x22 to 102. Every code is stored separately,
                    // so a wide range produces one dictionary entry per code.
                    for (int jj = iRangeLow; jj <= iRangeHigh; jj++)
                    {
                        this.m_LookupCID[jj] = iStartCID;
                        iStartCID++;
                    }

                    this.m_LookupCIDRanges.Add(new LookupCIDRangeItem(iRangeLow, iRangeHigh));
                }
            }

            if (oCidLookupCid != null)
            {
                for (int k = 0; k < oCidLookupCid.Count; k++)
                {
                    PSString cmapValue = (oCidLookupCid[k] as PSArray)[0] as PSString;
                    PSNumber cmapCIDvalue = (oCidLookupCid[k] as PSArray)[1] as PSNumber;

                    int iValue = intFromCode(cmapValue);

                    this.m_LookupCID[iValue] = cmapCIDvalue.ValueInt;
                }
            }

            if (oBFLookupRange != null)
            {
                for (int i = 0; i < oBFLookupRange.Count; i++)
                {
                    PSString oCharLow = (oBFLookupRange[i] as PSArray)[0] as PSString;
                    PSString oCharHigh = (oBFLookupRange[i] as PSArray)[1] as PSString;

                    int iCharLow = intFromCode(oCharLow);
                    int iCharHigh = intFromCode(oCharHigh);

                    if ((oBFLookupRange[i] as PSArray)[2] is PSString)
                    {
                        PSString oValue = (oBFLookupRange[i] as PSArray)[2] as PSString;

                        // The destination bytes are reversed into little-endian order so
                        // increaseBytes can add one at index 0 and carry upward.
                        string strValue = oValue.Decoded;
                        int iLength = strValue.Length;

                        byte[] bytes = new byte[iLength];

                        for (int j = 0; j < iLength; j++)
                            bytes[j] = (byte)strValue[iLength - j - 1];

                        // Each code takes the current destination, and then the destination is
                        // advanced by one: <0041> <0043> <0061> maps 0x41, 0x42 and 0x43 to a, b
                        // and c.
                        for (int ii = iCharLow; ii <= iCharHigh; ii++)
                        {
                            this.m_LookupChar[ii] = charFromBE(bytes);
                            increaseBytes(bytes);
                        }
                    }
                    else if ((oBFLookupRange[i] as PSArray)[2] is PSArray)
                    {
                        PSArray oValues = (oBFLookupRange[i] as PSArray)[2] as PSArray;

                        int k = 0;
                        // With an array destination, the codes take the array's strings one by one
                        // in order, the low code taking the first element.
                        for (int ii = iCharLow; ii <= iCharHigh; ii++)
                        {
                            this.m_LookupChar[ii] = charFromBE(oValues[k] as PSString);
                            k++;
                        }
                    }
                }
            }

            if (oBFLookupChar != null)
            {
                for (int k = 0; k < oBFLookupChar.Count; k++)
                {
                    PSString value = (oBFLookupChar[k] as PSArray)[0] as PSString;
                    PSObject unicode = (oBFLookupChar[k] as PSArray)[1];

                    int iValue = intFromCode(value);

                    // A name destination becomes a single character through
                    // CharCatalog.LookupGlyph; any other destination type stores null for that
                    // code.
                    string strUnicode = null;
                    if (unicode is PSString)
                        strUnicode = charFromBE(unicode as PSString);
                    else if (unicode is PSName)
                        strUnicode = new string((char)CharCatalog.LookupGlyph((unicode as PSName).Name), 1);

                    this.m_LookupChar[iValue] = strUnicode;
                }
            }
        }

        /// <summary>
        /// Reverses the string's bytes and decodes them with the byte-array overload.
        /// </summary>
        private string charFromBE(PSString pStr)
        {
            string strValue = pStr.Decoded;
            int iLength = strValue.Length;

            byte[] bytes = new byte[iLength];
            for (int j = 0; j < iLength; j++)
                bytes[j] = (byte)strValue[iLength - j - 1];

            return charFromBE(bytes);
        }

        /// <summary>
        /// Expects bytes in reversed order and rebuilds UTF-16 code units from each pair, starting
        /// at the end so the output keeps the source order. Source bytes 0x00 0x41 arrive as [0x41,
        /// 0x00] and give A. Bytes 0xD8 0x3D 0xDE 0x00 arrive as [0x00, 0xDE, 0x3D, 0xD8] and give
        /// the units 0xD83D then 0xDE00. A single byte is taken directly as one character.
        /// </summary>
        private string charFromBE(byte[] data)
        {
            int iLength = data.Length;
            if (iLength == 1)
                return new string((char)data[0], 1);

            StringBuilder sb = new StringBuilder();
            for (int j = iLength - 2; j >= 0; j = j - 2)
                sb.Append((char)(data[j] + (data[j + 1] << 8)));

            return sb.ToString();
        }

        private void increaseBytes(byte[] data)
        {
            // Adds one to the little-endian value in place: [0xFF, 0x00] becomes [0x00, 0x01], so
            // big-endian 0x00FF becomes 0x0100. When every byte is 0xFF, all of them wrap to zero.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] < 0xFF)
                {
                    data[i] = (byte)(data[i] + 1);
                    break;
                }
                else
                    data[i] = 0x00;
            }
        }

        private int intFromCode(PSString pString)
        {
            int iValue = 0;
            // Reads the decoded characters as big-endian bytes: a two-character string 0x01 0x02
            // gives 0x0102, which is 258.
            for (int i = 0; i < pString.Decoded.Length; i++)
                iValue = iValue + (pString.Decoded[i] * (1 << ((pString.Decoded.Length - i - 1) * 8)));

            return iValue;
        }

        /// <summary>
        /// Lookup of character's CID value
        /// </summary>
        public override int LookupCID(int pCode)
        {
            // Codes with no cidrange or cidchar mapping return CID 0.
            int iCID;
            if (this.m_LookupCID.TryGetValue(pCode, out iCID))
                return iCID;

            return 0;
        }

        /// <summary>
        /// Gets Table of CID ranges used in the cmap - not used for identity CMaps
        /// </summary>
        public List<LookupCIDRangeItem> LookupCIDRanges
        {
            get { return m_LookupCIDRanges; }
        }

        /// <summary>
        /// The CMAP Type of the CMap (CMap or ToUnicode)
        /// </summary>
        public override ACMap.CMAPTypeEnum CMAPType
        {
            get { return this.m_eCMAPType; }
        }

        /// <summary>
        /// Reverse lookup of CID to character code
        /// </summary>
        public override int LookupCharFromCID(int pCode)
        {
            if (this.m_LookupCharFromCID == null)
            {
                this.m_LookupCharFromCID = new Dictionary<int, int>();
                // When several codes share one CID, the inverse keeps whichever code the
                // enumeration reaches last. Unmapped CIDs return 0.
                foreach (int charCode in this.m_LookupCID.Keys)
                    this.m_LookupCharFromCID[this.m_LookupCID[charCode]] = charCode;
            }

            int iChar;
            if (this.m_LookupCharFromCID.TryGetValue(pCode, out iChar))
                return iChar;

            return 0;
        }

        /// <summary>
        /// Reverse lookup of character code to string
        /// </summary>
        public override string LookupChar(int pCode)
        {
            // Identity CMaps return the code as one character; otherwise a code without a bf
            // mapping returns null.
            if (this.m_eCMAPType == CMAPTypeEnum.Identity)
                return new string((char)pCode, 1);

            string str;
            if (this.m_LookupChar.TryGetValue(pCode, out str))
                return str;

            return null;
        }

        /// <summary>
        /// Reverse lookup for a string to a unicode character
        /// </summary>
        public override int LookupUnicode(char pChar)
        {
            if (this.m_eCMAPType == CMAPTypeEnum.Identity)
                return pChar;

            if (this.m_LookupUnicode == null)
            {
                // Built from the code-to-string table, so a string reachable from several codes
                // keeps the code the enumeration reaches last.
                this.m_LookupUnicode = new Dictionary<string, int>();
                foreach (int charCode in this.m_LookupChar.Keys)
                    this.m_LookupUnicode[this.m_LookupChar[charCode]] = charCode;
            }

            string str;
            // The character is first turned into a string by CharCatalog.TryLookupGlyph, and that
            // string is looked up. Only when that conversion fails are the strings from
            // LookupGlyphCollisions tried, in order, returning the first hit. A miss on either
            // path returns 0.
            if (CharCatalog.TryLookupGlyph((int)pChar, out str))
            {
                int iChar;
                if (this.m_LookupUnicode.TryGetValue(str, out iChar))
                    return iChar;
            }
            else
            {
                List<string> strs = CharCatalog.LookupGlyphCollisions((int)pChar);
                if (strs != null)
                {
                    foreach (string x in strs)
                    {
                        int iChar;
                        if (this.m_LookupUnicode.TryGetValue(x, out iChar))
                            return iChar;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Test if character code is in range in CMap
        /// </summary>
        public override bool InRange(int pCode, int pLength)
        {
            // A code matches only a range of the same byte length, so 0x41 tested with length 2
            // does not match the one-byte range <00> <FF>.
            foreach (CodeSpaceRangeItem r in this.m_CodeSpaceRanges)
            {
                if (pCode >= (uint)r.Low && pCode <= (uint)r.High && pLength == r.Length)
                    return true;
            }
            return false;
        }
        #endregion

        public override PDFFont.FontByteStyleEnu ByteStyle
        {
            // Code lengths are decided per code by the code space ranges, so the byte style is
            // reported as variable.
            get { return PDFFont.FontByteStyleEnu.Variable; }
        }

        public override string Encode(string pText)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in pText)
            {
                int iUniChar = c;
                // Lengths are tried from 3 down to 1, and the first that places the code in a code
                // space range wins. The code is then written as that many big-endian bytes, one
                // per output character. With a range <0000> <FFFF>, A (0x41) fails at length 3,
                // fits at length 2 and is written as 0x00 0x41. A character that fits no range at
                // any length contributes nothing.
                int iLength = 3;
                while (iLength > 0)
                {
                    if (InRange(iUniChar, iLength))
                        break;

                    iLength--;
                }

                for (int i = iLength - 1; i >= 0; i--)
                {
                    byte x = (byte)((iUniChar >> (i * 8)) & 0xFF);
                    sb.Append((char)x);
                }
            }

            return sb.ToString();
        }
    }
}
