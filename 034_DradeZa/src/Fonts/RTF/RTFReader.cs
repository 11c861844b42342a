using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.IO;
using Mirilix.Core.Graphics;

namespace DradeZa.Fonts.RTF
{
    public class RTFReader
    {
        /// <summary>
        /// Set from whichever of \ansi, \mac, \pc or \pca appears in the header; it stays Ansi when
        /// none does.
        /// </summary>
        public enum CharSetEnum
        {
            Ansi = 0,
            Mac = 1,
            PC = 2,
            PCA = 3,
        }

        /// <summary>
        /// Root group from the last Load. Both the header walk and the body walk index into it.
        /// </summary>
        RTFGroup m_oRoot;

        // Index to Font
        Dictionary<int, RTFFont> m_oFontTable;

        /// <summary>
        /// Colors in \colortbl order, so a \cf value is an index into this list.
        /// </summary>
        List<BBColor> m_oColorTable;

        string m_sGenerator;

        CharSetEnum m_eCharSet;

        /// <summary>
        /// Stays 1252 unless an \ansicpg word sets it. GetCodePage falls back to it when the
        /// current font gives no usable charset.
        /// </summary>
        int m_iCodePage;

        /// <summary>
        /// Font index from \deff, applied when text appears before any \f word.
        /// </summary>
        int m_iDefaultFont;

        public RTFReader()
        {
            m_oFontTable = new Dictionary<int, RTFFont>();
            m_oColorTable = new List<BBColor>();
            m_sGenerator = null;
            m_eCharSet = CharSetEnum.Ansi;
            m_iCodePage = 1252;
            m_iDefaultFont = 0;
        }

        /// <summary>
        /// Parser and header errors surface as exceptions from this call. No handler method is
        /// called until the header has been fully read.
        /// </summary>
        public void Load(Stream pStream, IRTFHandler pHandler)
        {
            var oParser = new RTFParser(pStream);
            m_oRoot = oParser.Parse();

            var iIndex = ParseHeader();

            ParseDocument(iIndex, pHandler);
        }

        /// <summary>
        /// Returns null for an index missing from the font table, for example \f5 when only fonts 0
        /// and 1 were declared.
        /// </summary>
        public RTFFont GetFont(int pIndex)
        {
            RTFFont pFont;
            if(m_oFontTable.TryGetValue(pIndex, out pFont))
            {
                return pFont;
            }
            return null;
        }

        public string Generator
        {
            get { return m_sGenerator; }
        }

        public CharSetEnum CharSet
        {
            get { return m_eCharSet; }
        }

        public int CodePage
        {
            get { return m_iCodePage; }
        }

        public int DefaultFont
        {
            get { return m_iDefaultFont; }
        }

        /// <summary>
        /// Checks the rtf version word, whose parameter must be absent or 1, then consumes leading
        /// header words and table groups. It returns the index of the first body item. An unknown
        /// word, a text item or a non-ignorable unknown group stops it, and the --iIndex/++iIndex
        /// pair leaves iIndex on that item. Empty groups and unknown ignorable groups are skipped.
        /// </summary>
        private int ParseHeader()
        {
            if(m_oRoot.Count == 0)
            {
                throw new Exception("Invalid RTF Header");
            }
            RTFControlWord oRTFHeader = m_oRoot[0] as RTFControlWord;
            if(oRTFHeader == null)
            {
                throw new Exception("Invalid RTF Header");
            }
            if(oRTFHeader.Name != "rtf")
            {
                throw new Exception("Invalid RTF Header");
            }
            if(oRTFHeader.Parameter != null && oRTFHeader.Parameter != 1)
            {
                throw new Exception("Unexpected RTF Version");
            }

            // Index 0 is the \rtf word just checked.
            int iIndex = 1;
            bool bContinue = true;
            while (bContinue && iIndex < m_oRoot.Count)
            {
                var oItem = m_oRoot[iIndex];

                // http://www.biblioscape.com/rtf15_spec.htm#Heading6
                var oControlWord = oItem as RTFControlWord;
                if(oControlWord != null)
                {
                    switch(oControlWord.Name)
                    {
                        // These words are accepted and stepped over, so the header walk continues.
                        case "uc":
                        case "fbidis":
                        case "stshfbi":
                        case "deflang":
                        case "fromtext":
                        case "fromhtml":
                        case "adeflang":
                        case "adeff":
                        case "stshfdbch":
                        case "stshfloch":
                        case "stshfhich":
                        case "deflangfe":
                        case "themelang":
                        case "themelangfe":
                        case "themelangcs":
                        case "noqfpromote":
                            // Ignored
                            break;
                        case "ansi":
                            m_eCharSet = CharSetEnum.Ansi;
                            break;
                        case "mac":
                            m_eCharSet = CharSetEnum.Mac;
                            break;
                        case "pc":
                            m_eCharSet = CharSetEnum.PC;
                            break;
                        case "pca":
                            m_eCharSet = CharSetEnum.PCA;
                            break;
                        // \ansicpg and \deff must carry a parameter; without one, Parameter.Value
                        // throws InvalidOperationException.
                        case "ansicpg":
                            m_iCodePage = oControlWord.Parameter.Value;
                            break;
                        case "deff":
                            m_iDefaultFont = oControlWord.Parameter.Value;
                            break;
                        // Example: for a root of [rtf1, ansi, deff0, {fonttbl...}, pard, ...] the
                        // walk stops at pard, and ParseHeader returns 4.
                        default:
                            bContinue = false;
                            --iIndex;
                            break;
                    }
                }
                else
                {
                    var oGroup = oItem as RTFGroup;
                    // Groups that are empty or do not start with a control word are passed over
                    // without ending the header walk.
                    if(oGroup != null && oGroup.Count > 0)
                    {
                        oControlWord = oGroup[0] as RTFControlWord;
                        if(oControlWord != null)
                        {
                            switch(oControlWord.Name)
                            {
                                case "filetbl":
                                case "listtable":
                                case "stylesheet":
                                case "listoverridetable":
                                case "info":
                                    // Ignore
                                    break;
                                case "fonttbl":
                                    ParseFontTable(oGroup);
                                    break;
                                case "colortbl":
                                    ParseColorTable(oGroup);
                                    break;
                                // Used only when the group holds exactly the word plus one text
                                // item: {\*\generator Gen 1.0;} sets Generator to "Gen 1.0".
                                case "generator":
                                    if(oGroup.Count == 2)
                                    {
                                        var oText = oGroup[1] as RTFText;
                                        if(oText != null)
                                        {
                                            // Text is a binary with a trailing ';' that we want to trim there
                                            m_sGenerator = oText.Text.TrimEnd(';');
                                        }
                                    }
                                    break;
                                default:
                                    // An unknown group opened with \* is stepped over, while an
                                    // unknown plain group starts the body.
                                    if(!oGroup.Ignorable)
                                    {
                                        bContinue = false;
                                        --iIndex;
                                    }
                                    break;
                            }
                        }
                    }
                    else if(oItem is RTFText)
                    {
                        // Body text ends the header, and iIndex stays on it.
                        bContinue = false;
                        --iIndex;
                    }
                }
                ++iIndex;
            }

            return iIndex;
        }

        /// <summary>
        /// Each direct child group of \fonttbl is one font entry, and items that are not groups are
        /// passed over. Within an entry only direct control words and text count, so groups nested
        /// inside it add nothing. Example: {\f1\fnil\fcharset204 Sans;} stores font 1 named "Sans"
        /// with charset 204.
        /// </summary>
        private void ParseFontTable(RTFGroup pGroup)
        {
            for(int i = 1; i < pGroup.Count; ++i)
            {
                var oGroup = pGroup[i] as RTFGroup;
                if(oGroup != null)
                {
                    // An entry with no \f word is stored under -1.
                    int iFont = -1;
                    string sName = null;
                    int? iCharset = null;

                    for(int j = 0; j < oGroup.Count; ++j)
                    {
                        var oItem = oGroup[j];
                        var oControlWord = oItem as RTFControlWord;
                        if(oControlWord != null)
                        {
                            switch(oControlWord.Name)
                            {
                                case "f":
                                    iFont = oControlWord.Parameter.Value;
                                    break;
                                case "fcharset":
                                    iCharset = oControlWord.Parameter;
                                    break;
                            }
                        }
                        else
                        {
                            var oText = oItem as RTFText;
                            if(oText != null)
                            {
                                // Ignore unicodeindicies??
                                sName = oText.Text.TrimEnd(';');
                            }
                        }
                    }
                    // Assigning by key means a later entry with the same index replaces the
                    // earlier one.
                    m_oFontTable[iFont] = new RTFFont(iFont, sName, iCharset);
                }
            }
        }

        /// <summary>
        /// Components accumulate from \red, \green and \blue until a ';' text item closes the
        /// entry. A missing component becomes 0, and any item that is not a control word resets all
        /// three. Example: {\colortbl;\red255\green0\blue0;} adds (0,0,0) at index 0 for the
        /// leading ';', then (255,0,0) at index 1.
        /// </summary>
        private void ParseColorTable(RTFGroup pGroup)
        {
            int? iRed = null;
            int? iGreen = null;
            int? iBlue = null;
            for(int i = 1; i < pGroup.Count; ++i)
            {
                var oItem = pGroup[i];
                var oControlWord = oItem as RTFControlWord;
                if(oControlWord != null)
                {
                    switch(oControlWord.Name)
                    {
                        case "red":
                            iRed = oControlWord.Parameter;
                            break;
                        case "green":
                            iGreen = oControlWord.Parameter;
                            break;
                        case "blue":
                            iBlue = oControlWord.Parameter;
                            break;
                    }
                }
                else
                {
                    var oText = oItem as RTFText;
                    if(oText != null)
                    {
                        // The trimmed text must be exactly ";". A run holding anything else adds
                        // no color but still resets the components below.
                        if(oText.Text.Trim() == ";")
                        {
                            var oColor = BBColor.FromArgb(iRed ?? 0, iGreen ?? 0, iBlue ?? 0);
                            m_oColorTable.Add(oColor);
                        }
                    }
                    iRed = null;
                    iGreen = null;
                    iBlue = null;
                }
            }
        }

        /// <summary>
        /// The body walk starts at the root item where ParseHeader stopped, with a fresh state: no
        /// font, no color, size 24 and all styles off.
        /// </summary>
        private void ParseDocument(int pIndex, IRTFHandler pHandler)
        {
            RTFState oState = new RTFState(this);
            ParseGroup(oState, m_oRoot, pIndex, pHandler);
        }

        /// <summary>
        /// Handles one group's items from pBeginIndex on. Nested groups recurse, control words
        /// update pState and call the handler, and text runs are decoded and passed to
        /// ProcessString. A group marked ignorable is skipped together with everything inside it.
        /// </summary>
        private void ParseGroup(RTFState pState, RTFGroup pGroup, int pBeginIndex, IRTFHandler pHandler)
        {
            // Deep nesting throws InsufficientExecutionStackException instead of overflowing the
            // stack.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            if(pGroup.Ignorable)
            {
                return;
            }
            for(int i = pBeginIndex; i < pGroup.Count; ++i)
            {
                var oItem = pGroup[i];
                var oGroup = oItem as RTFGroup;
                if(oGroup != null)
                {
                    // Empty groups have no effect and get no Push or Pop.
                    if(oGroup.Count > 0)
                    {
                        var oControlWord = oGroup[0] as RTFControlWord;
                        if(oControlWord != null && oControlWord.Name == "pict")
                        {
                            // Ignore pictures for now, don't really have a good way of supporting it.
                        }
                        else
                        {
                            // clone state so that it doesn't leak out of the function
                            pHandler.Push();
                            // The Push before and the Pop after let the handler restore its own
                            // formatting when the group ends, in step with the cloned state, which
                            // is discarded here.
                            ParseGroup(pState.Clone(), oGroup, 0, pHandler);
                            pHandler.Pop();
                        }
                    }
                }
                else
                {
                    var oControlWord = oItem as RTFControlWord;
                    if(oControlWord != null)
                    {
                        switch(oControlWord.Name)
                        {
                            // Font
                            case "f":
                                // A font index not in the table changes pState but sends no
                                // SetFont.
                                pState.Font = oControlWord.Parameter;
                                SetFontHandler(pState, pHandler);
                                break;
                            // Font size
                            case "fs":
                                // \fs counts half-points, so \fs24 sends 12.
                                pState.FontSize = oControlWord.Parameter.Value;
                                pHandler.SetFontSize(pState.FontSize / 2f);
                                break;
                            // Color
                            case "cf":
                                pState.Color = oControlWord.Parameter;
                                SetColorHandler(pState, pHandler);
                                break;
                            // Bold
                            case "b":
                                if((oControlWord.Parameter ?? 1) == 1)
                                {
                                    pState.Bold = true;
                                }
                                else
                                {
                                    pState.Bold = false;
                                }
                                pHandler.SetBold(pState.Bold);
                                break;
                            case "i":
                                if((oControlWord.Parameter ?? 1) == 1)
                                {
                                    pState.Italic = true;
                                }
                                else
                                {
                                    pState.Italic = false;
                                }
                                pHandler.SetItalic(pState.Italic);
                                break;
                            case "ul":
                                if((oControlWord.Parameter ?? 1) == 1)
                                {
                                    pState.Underline = true;
                                }
                                else
                                {
                                    pState.Underline = false;
                                }
                                pHandler.SetUnderline(pState.Underline);
                                break;
                            case "ulnone":
                                pState.Underline = false;
                                pHandler.SetUnderline(pState.Underline);
                                break;
                            case "strike":
                                if((oControlWord.Parameter ?? 1) == 1)
                                {
                                    pState.StrikeThrough = true;
                                }
                                else
                                {
                                    pState.StrikeThrough = false;
                                }
                                pHandler.SetStrikeThrough(pState.StrikeThrough);
                                break;
                            case "par":
                                pHandler.NewParagraph();
                                break;
                            case "ql":
                                pHandler.SetTextAlign("left");
                                break;
                            case "qc":
                                pHandler.SetTextAlign("center");
                                break;
                            case "qr":
                                pHandler.SetTextAlign("right");
                                break;
                            // Superscript and subscript are sent as offset strings, and
                            // \nosupersub returns to "0pt".
                            case "super":
                                pHandler.SetVerticalAlign("+0.0pt");
                                break;
                            case "sub":
                                pHandler.SetVerticalAlign("-0.0pt");
                                break;
                            case "nosupersub":
                                pHandler.SetVerticalAlign("0pt");
                                break;
                            default:
                                // Unknown control word - ignore
                                break;
                        }
                    }
                    else
                    {
                        var oText = oItem as RTFText;
                        if(oText != null)
                        {
                            // Make sure font and color are set
                            if(!pState.Font.HasValue)
                            {
                                // Really, it is the default font, or empty?
                                pState.Font = m_iDefaultFont;
                                // Text before any \f uses the \deff font. Because pState is cloned
                                // per group, a nested group sets this on its own copy, and the
                                // outer group sets it again at its next text.
                                SetFontHandler(pState, pHandler);
                            }
                            if(!pState.Color.HasValue)
                            {
                                pState.Color = 0; // or empty?
                                // Color index 0 is the first \colortbl entry; with an empty color
                                // table, no SetColor is sent.
                                SetColorHandler(pState, pHandler);
                            }

                            // Uses the current font's \fcharset mapping if there is one, and the
                            // document's \ansicpg value otherwise.
                            int iSourceCodePage = pState.GetCodePage();
                            Encoding oSourceEncoding;
                            try
                            {
                                oSourceEncoding = Encoding.GetEncoding(iSourceCodePage);
                            }
                            catch
                            {
                                // A code page that GetEncoding cannot resolve throws, and
                                // Encoding.Default is used instead.
                                oSourceEncoding = Encoding.Default;
                            }
                            var oTargetEncoding = Encoding.Unicode;

                            var oValue = new StringBuilder();
                            var oText2 = new StringBuilder();
                            // Example: for Text "x" + U+4E2D + (char)0xE9 with index {1} under
                            // code page 1252, "x" is converted, U+4E2D is copied unchanged, and
                            // the final byte 0xE9 converts to 'é'. Converting whole runs, not
                            // single chars, keeps multibyte code-page sequences together within a
                            // run.
                            if(oText.UnicodeIndicies.Count == 0)
                            {
                                oText2.Append(oText.Text);
                            }
                            else
                            {
                                for(int j = 0; j < oText.Text.Length; j++)
                                {
                                    char pChar = oText.Text[j];
                                    if(oText.UnicodeIndicies.Contains(j))
                                    {
                                        if(oText2.Length > 0)
                                        {
                                            oValue.Append(ConvertText(oSourceEncoding, oTargetEncoding, oText2.ToString()));
                                            oText2.Length = 0;
                                        }
                                        oValue.Append(pChar);
                                    }
                                    else
                                    {
                                        oText2.Append(pChar);
                                    }
                                }
                            }

                            if(oText2.Length > 0)
                            {
                                oValue.Append(ConvertText(oSourceEncoding, oTargetEncoding, oText2.ToString()));
                            }

                            pHandler.ProcessString(oValue.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends only the font name. An index not in the font table sends nothing, so the handler
        /// keeps its previous font.
        /// </summary>
        private void SetFontHandler(RTFState pState, IRTFHandler pHandler)
        {
            var oFont = GetFont(pState.Font.Value);
            if(oFont != null)
            {
                pHandler.SetFont(oFont.Name);
            }
        }

        /// <summary>
        /// An index outside the color table sends nothing.
        /// </summary>
        private void SetColorHandler(RTFState pState, IRTFHandler pHandler)
        {   
            var iColor = pState.Color.Value;
            if(iColor >= 0 && iColor < m_oColorTable.Count)
            {
                var oColor = m_oColorTable[iColor];
                // Each component becomes two upper-case hex digits, so (255, 128, 0) gives
                // "#FF8000".
                var sColor = "#" + BitConverter.ToString(new byte[] { oColor.R, oColor.G, oColor.B }).Replace("-", "");
                pHandler.SetColor(sColor);
            }
        }

        /// <summary>
        /// Each char of pText holds one raw byte from the parser, so the (byte) cast recovers that
        /// byte. Encoding.Convert then decodes the bytes with pFrom and re-encodes them as UTF-16
        /// for pTo.GetString.
        /// </summary>
        private string ConvertText(Encoding pFrom, Encoding pTo, string pText)
        {
            var foreignBytes = new byte[pText.Length];
            for(int i = 0; i < pText.Length; ++i)
            {
                foreignBytes[i] = (byte)pText[i];
            }

            var convertedBytes = Encoding.Convert(pFrom, pTo, foreignBytes);
            return pTo.GetString(convertedBytes);
        }
    }
}
