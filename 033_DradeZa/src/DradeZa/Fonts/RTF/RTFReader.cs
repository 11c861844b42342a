/*
 * Reads an RTF stream into a tree with RTFParser, then walks that tree and reports text and
 * formatting changes to an IRTFHandler. Load runs two steps in a fixed order. HandleHeader reads
 * the leading items of the root group (character set, code page, default font, font table, color
 * table, generator) and returns the index of the first body item. HandleData then walks the body
 * from that index. The body walk looks up the font and color tables filled by the header, through
 * SetFontName, SetColor and RTFState.GetCodePage, so the header must be read first. Nested groups
 * are walked recursively with a cloned RTFState between handler Push and Pop calls, so formatting
 * set inside braces does not reach the items after them.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

#endregion

namespace DradeZa.Fonts.RTF
{
    public class RTFReader
    {
        /// <summary>
        /// Records which of \ansi, \mac, \pc or \pca appeared in the header; text decoding goes by
        /// CodePage and the font charsets instead.
        /// </summary>
        public enum CharSetEnum
        {
            Ansi,
            Mac,
            PC,
            PCA
        }

        /// <summary>
        /// Root group returned by the parser; Load sets it before HandleHeader and HandleData read
        /// it.
        /// </summary>
        private RTFGroup m_Group;
        /// <summary>
        /// Keyed by the \f number of each font table entry; a repeated number keeps the last entry.
        /// </summary>
        private Dictionary<int, RTFFont> m_Fonts;
        /// <summary>
        /// List position equals the \cf index used in the body; entry 0 is whatever precedes the
        /// first ';' of the color table.
        /// </summary>
        private List<Color> m_Colors;
        private string m_Generator;
        private CharSetEnum m_CharSet;
        /// <summary>
        /// Stays 1252 unless the header carries \ansicpg.
        /// </summary>
        private int m_CodePage;
        /// <summary>
        /// Font number from \deff, applied to text that appears before any \f in its state.
        /// </summary>
        private int m_DefaultFont;

        public RTFReader()
        {
            m_Fonts = new Dictionary<int, RTFFont>();
            m_Colors = new List<Color>();
            m_Generator = null;
            m_CharSet = CharSetEnum.Ansi;
            m_CodePage = 1252;
            m_DefaultFont = 0;
        }

        /// <summary>
        /// No handler method runs until the header has been read; parser exceptions and the
        /// header's "Invalid RTF Header" or "Unexpected RTF Version" exceptions reach the caller.
        /// </summary>
        public void Load(Stream pStream, IRTFHandler pHandler)
        {
            RTFParser parser = new RTFParser(pStream);
            m_Group = parser.Parse();

            int dataIndex = HandleHeader();
            HandleData(dataIndex, pHandler);
        }

        /// <summary>
        /// Returns null for a number not in the font table, including -1 for entries that had no
        /// \f.
        /// </summary>
        public RTFFont GetFont(int pIndex)
        {
            RTFFont font;
            return m_Fonts.TryGetValue(pIndex, out font) ? font : null;
        }

        public string Generator
        {
            get { return m_Generator; }
        }

        public CharSetEnum CharSet
        {
            get { return m_CharSet; }
        }

        public int CodePage
        {
            get { return m_CodePage; }
        }

        public int DefaultFont
        {
            get { return m_DefaultFont; }
        }

        private int HandleHeader()
        {
            // {\rtfx<version>[\ansi|\mac|\pc|\pca][\ansicpgN][\deffN] data ... }
            if (m_Group.Count == 0)
            {
                // A document without even one item in its root group has no \rtf word to check.
                throw new Exception("Invalid RTF Header");
            }

            RTFControlWord rtfHeader = m_Group[0] as RTFControlWord;
            if (rtfHeader == null)
            {
                throw new Exception("Invalid RTF Header");
            }

            if (rtfHeader.Name != "rtf")
            {
                throw new Exception("Invalid RTF Header");
            }

            // A bare \rtf counts as version 1; any other number, such as \rtf2, is rejected.
            if (rtfHeader.Parameter.GetValueOrDefault(1) != 1)
            {
                throw new Exception("Unexpected RTF Version");
            }

            int dataIndex;
            bool reading;
            // dataIndex starts after \rtf. Each branch that ends the header steps it back once so
            // the loop's increment lands on the item that stopped reading. Example: for [rtf1,
            // ansi, deff0, {fonttbl}, text], the text at 4 sets dataIndex to 3, the increment
            // makes it 4, and 4 is returned.
            for (dataIndex = 1, reading = true; reading && dataIndex < m_Group.Count; dataIndex++)
            {
                ARTFItem item = m_Group[dataIndex];

                RTFControlWord controlWord = item as RTFControlWord;
                if (controlWord != null)
                {
                    switch (controlWord.Name)
                    {
                        // These header words are consumed without effect so that reading continues
                        // past them.
                        case "fbidis":
                        case "fromtext":
                        case "fromhtml":
                        case "adeff":
                        case "stshfdbch":
                        case "stshfloch":
                        case "stshfhich":
                        case "stshfbi":
                        case "deflang":
                        case "deflangfe":
                        case "adeflang":
                        case "themelang":
                        case "themelangfe":
                        case "themelangcs":
                        case "uc":
                        case "noqfpromote":
                            break;

                        case "ansi":
                            m_CharSet = CharSetEnum.Ansi;
                            break;
                        case "mac":
                            m_CharSet = CharSetEnum.Mac;
                            break;
                        case "pc":
                            m_CharSet = CharSetEnum.PC;
                            break;
                        case "pca":
                            m_CharSet = CharSetEnum.PCA;
                            break;
                        case "ansicpg":
                            // Needs a numeric parameter; Nullable.Value throws
                            // InvalidOperationException when \ansicpg has none.
                            m_CodePage = controlWord.Parameter.Value;
                            break;
                        case "deff":
                            m_DefaultFont = controlWord.Parameter.Value;
                            break;

                        // The first control word not listed here is taken as the start of the
                        // body.
                        default:
                            reading = false;
                            dataIndex--;
                            break;
                    }
                }

                // Any text item also ends the header.
                if (item is RTFText)
                {
                    reading = false;
                    dataIndex--;
                }

                RTFGroup group = item as RTFGroup;
                // Empty groups, and groups whose first item is not a control word, are passed over
                // and reading continues.
                if (group != null && group.Count > 0)
                {
                    controlWord = group[0] as RTFControlWord;
                    if (controlWord != null)
                    {
                        switch (controlWord.Name)
                        {
                            // Known header groups whose content is not used; they are consumed so
                            // reading continues.
                            case "filetbl":
                            case "stylesheet":
                            case "listtable":
                            case "listoverridetable":
                            case "info":
                                break;

                            case "fonttbl":
                                HandleFontTable(group);
                                break;
                            case "colortbl":
                                HandleColorTable(group);
                                break;
                            case "generator":
                                // Only a generator group of exactly two items, with text second,
                                // is read; its trailing semicolons are removed.
                                if (group.Count == 2)
                                {
                                    RTFText text = group[1] as RTFText;
                                    if (text != null)
                                    {
                                        m_Generator = text.Text.TrimEnd(';');
                                    }
                                }
                                break;

                            default:
                                // An unknown group ends the header unless its Ignorable flag is
                                // set, in which case it is passed over.
                                if (!group.Ignorable)
                                {
                                    reading = false;
                                    dataIndex--;
                                }
                                break;
                        }
                    }
                }
            }

            // Index of the first body item, or m_Group.Count when every item was consumed as
            // header.
            return dataIndex;
        }

        /// <summary>
        /// Each direct subgroup after the fonttbl word is one font entry. Items sitting directly in
        /// the table, outside any subgroup, are skipped.
        /// </summary>
        private void HandleFontTable(RTFGroup pGroup)
        {
            // {\fonttbl {\f<#>[\fbias<#>] [\fnil|\froman|\fswiss|\fmodern|\fscript|\fdecor|\ftech|\fbidi]\fcharset<#>\fprq<#>{\*\panose <data>} <nextfont> ;...}
            for (int i = 1; i < pGroup.Count; i++)
            {
                RTFGroup group = pGroup[i] as RTFGroup;
                if (group != null)
                {
                    // Stays -1 when the entry has no \f, so such entries share the key -1.
                    int fontNum = -1;
                    string fontName = null;
                    int? charSet = default(int?);

                    // Only the entry's direct items are examined; nested groups such as the panose
                    // block are neither control words nor text at this level and are passed over.
                    for (int j = 0; j < group.Count; j++)
                    {
                        ARTFItem item = group[j];

                        RTFControlWord controlWord = item as RTFControlWord;
                        if (controlWord != null)
                        {
                            switch (controlWord.Name)
                            {
                                case "f":
                                    fontNum = controlWord.Parameter.Value;
                                    break;
                                case "fcharset":
                                    charSet = controlWord.Parameter;
                                    break;
                            }
                            // Control words other than \f and \fcharset are ignored.
                            continue;
                        }

                        RTFText text = item as RTFText;
                        if (text != null)
                        {
                            // If an entry holds several text items, the last one gives the name.
                            fontName = text.Text.TrimEnd(';');
                        }
                    }

                    // Overwrites any earlier entry with the same number.
                    m_Fonts[fontNum] = new RTFFont(fontNum, fontName, charSet);
                }
            }
        }

        /// <summary>
        /// Components accumulate until a ';' text item closes an entry. Example:
        /// "\colortbl;\red255\green0\blue0;" adds entry 0 as (0,0,0) at the first ';' and entry 1
        /// as (255,0,0) at the second.
        /// </summary>
        private void HandleColorTable(RTFGroup pGroup)
        {
            // {\colortbl;<color>;...}
            int? red = default(int?);
            int? green = default(int?);
            int? blue = default(int?);

            for (int i = 1; i < pGroup.Count; i++)
            {
                ARTFItem item = pGroup[i];

                RTFControlWord controlWord = item as RTFControlWord;
                if (controlWord != null)
                {
                    switch (controlWord.Name)
                    {
                        case "red":
                            red = controlWord.Parameter;
                            break;
                        case "green":
                            green = controlWord.Parameter;
                            break;
                        case "blue":
                            blue = controlWord.Parameter;
                            break;
                    }
                    continue;
                }

                RTFText textItem = item as RTFText;
                // Only text that trims to exactly ";" completes an entry; other text adds nothing.
                if (textItem != null && textItem.Text.Trim() == ";")
                {
                    // Missing components count as 0; Color.FromArgb throws ArgumentException for a
                    // component outside 0 to 255.
                    Color color = Color.FromArgb(red ?? 0, green ?? 0, blue ?? 0);
                    m_Colors.Add(color);
                }
                // Reached after every item that is not a control word, so components never carry
                // over into the next entry.
                red = default(int?);
                green = default(int?);
                blue = default(int?);
            }
        }

        private void HandleData(int pIndex, IRTFHandler pHandler)
        {
            // A new state starts with Font and Color null and FontSize 24.
            RTFState state = new RTFState(this);
            HandleData(state, m_Group, pIndex, pHandler);
        }

        /// <summary>
        /// Walks one group from pStartIdx: subgroups recurse, control words update pState and call
        /// the matching handler method, and text is decoded and passed to ProcessString.
        /// </summary>
        private void HandleData(RTFState pState, RTFGroup pGroup, int pStartIdx, IRTFHandler pHandler)
        {
            // Checked on entry, so an ignorable root group produces no output either.
            if (pGroup.Ignorable)
            {
                return;
            }

            for (int i = pStartIdx; i < pGroup.Count; i++)
            {
                ARTFItem item = pGroup[i];

                RTFGroup subGroup = item as RTFGroup;
                if (subGroup != null)
                {
                    // Empty subgroups cause no Push or Pop.
                    if (subGroup.Count > 0)
                    {
                        RTFControlWord control = subGroup[0] as RTFControlWord;
                        if (control != null)
                        {
                            switch (control.Name)
                            {
                                // A pict group is skipped whole, with no Push or Pop.
                                case "pict":
                                    // skipped for now
                                    continue;
                            }
                        }

                        // process the subgroup in a pushed state
                        pHandler.Push();
                        // The child works on a copy, so its font, color and style changes end with
                        // the subgroup; each Push must be matched by this Pop.
                        HandleData(pState.Clone() as RTFState, subGroup, 0, pHandler);
                        pHandler.Pop();
                    }
                    continue;
                }

                RTFControlWord controlWord = item as RTFControlWord;
                if (controlWord != null)
                {
                    switch (controlWord.Name)
                    {
                        case "f":
                            pState.Font = controlWord.Parameter;

                            SetFontName(pState, pHandler);
                            break;
                        case "fs":
                            // The parameter is halved before the handler sees it, so \fs24 reports
                            // 12 and \fs21 reports 10.5.
                            pState.FontSize = controlWord.Parameter.Value;

                            pHandler.SetFontSize(pState.FontSize / 2f);
                            break;
                        case "cf":
                            pState.Color = controlWord.Parameter;

                            SetColor(pState, pHandler);
                            break;

                        case "b":
                            if (controlWord.Parameter.GetValueOrDefault(1) == 1)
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
                            if (controlWord.Parameter.GetValueOrDefault(1) == 1)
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
                            if (controlWord.Parameter.GetValueOrDefault(1) == 1)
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
                            if (controlWord.Parameter.GetValueOrDefault(1) == 1)
                            {
                                pState.StrikeThrough = true;
                            }
                            else
                            {
                                pState.StrikeThrough = false;
                            }
                            pHandler.SetStrikeThrough(pState.StrikeThrough);
                            break;

                        // Each \par calls NewParagraph once; no text is appended for it.
                        case "par":
                            // new line
                            pHandler.NewParagraph();
                            break;

                        // Alignment goes to the handler as the words "left", "center" or "right".
                        case "ql":
                            pHandler.SetTextAlign("left");
                            break;
                        case "qc":
                            pHandler.SetTextAlign("center");
                            break;
                        case "qr":
                            pHandler.SetTextAlign("right");
                            break;

                        case "super":
                            // These three strings are the ones RTFWriter.SetVerticalAlignment maps
                            // back to \super, \sub and \nosupersub.
                            pHandler.SetVerticalAlign("+0.0pt");
                            break;
                        case "sub":
                            pHandler.SetVerticalAlign("-0.0pt");
                            break;
                        case "nosupersub":
                            pHandler.SetVerticalAlign("0pt");
                            break;
                    }
                    continue;
                }

                RTFText text = item as RTFText;
                if (text != null)
                {
                    // Font and color defaults are applied lazily at the first text of a state, so
                    // the handler has a font and color before any text; clones inherit them, so
                    // this runs once per unset state.
                    if (pState.Font == null)
                    {
                        pState.Font = m_DefaultFont;

                        SetFontName(pState, pHandler);
                    }

                    if (pState.Color == null)
                    {
                        pState.Color = 0;

                        SetColor(pState, pHandler);
                    }

                    // Comes from the current font's charset when it maps to a code page, otherwise
                    // from the document code page.
                    int codePage = pState.GetCodePage();
                    Encoding codePageEncoding;
                    try
                    {
                        codePageEncoding = Encoding.GetEncoding(codePage);
                    }
                    catch
                    {
                        // Code pages that GetEncoding rejects fall back to Encoding.Default
                        // instead of stopping the load.
                        codePageEncoding = Encoding.Default;
                    }

                    // handle the unicode extensions to rtf
                    Encoding unicodeEncoding = Encoding.Unicode;

                    // handle UTF-8/Unicode differently, would need some more significant modifications to do the data here first
                    StringBuilder tempBuilder = new StringBuilder();
                    StringBuilder builder = new StringBuilder();

                    // With no Unicode positions, the whole text is converted in one piece.
                    if (text.UnicodeIndicies.Count == 0)
                    {
                        builder.Append(text.Text);
                    }
                    else
                    {
                        for (int j = 0; j < text.Text.Length; j++)
                        {
                            char c = text.Text[j];
                            // Runs of code-page characters are flushed through Convert before each
                            // Unicode character is appended as is, which keeps the order. Example:
                            // "ab" then a Unicode char at 2 then "c" gives Convert("ab"), the
                            // char, and later Convert("c").
                            if (text.UnicodeIndicies.Contains(j))
                            {
                                // unicode character, convert any existing bytes then append as is
                                if (builder.Length > 0)
                                {
                                    tempBuilder.Append(Convert(codePageEncoding, unicodeEncoding, builder.ToString()));
                                    builder.Length = 0;
                                }

                                tempBuilder.Append(c);
                            }
                            else
                            {
                                // normal text, continue on
                                builder.Append(c);
                            }
                        }
                    }

                    // Flushes the code-page run that follows the last Unicode character, or the
                    // whole text when there was none.
                    if (builder.Length > 0)
                    {
                        tempBuilder.Append(Convert(codePageEncoding, unicodeEncoding, builder.ToString()));
                    }

                    // Each text item produces a single ProcessString call.
                    pHandler.ProcessString(tempBuilder.ToString());
                }
            }
        }

        /// <summary>
        /// Requires pState.Font to be set; a number absent from the font table makes no handler
        /// call.
        /// </summary>
        private void SetFontName(RTFState pState, IRTFHandler pHandler)
        {
            RTFFont font = GetFont(pState.Font.Value);
            if (font != null)
            {
                pHandler.SetFont(font.Name);
            }
        }

        private void SetColor(RTFState pState, IRTFHandler pHandler)
        {
            int color = pState.Color.Value;
            // A \cf index outside the color table makes no handler call.
            if (color >= 0 && color < m_Colors.Count)
            {
                Color rtfColor = m_Colors[color];
                // BitConverter writes uppercase hex pairs joined by '-', which are removed: (255,
                // 0, 128) becomes "#FF0080".
                string strColor = "#" + BitConverter.ToString(new byte[] {rtfColor.R, rtfColor.G, rtfColor.B}).Replace("-", "");
                pHandler.SetColor(strColor);
            }
        }

        /// <summary>
        /// Each char is taken as one raw byte, since the (byte) cast keeps only its low 8 bits. The
        /// bytes are converted from pSrc to pDst and then decoded with pDst.
        /// </summary>
        private string Convert(Encoding pSrc, Encoding pDst, string pString)
        {
            byte[] chars = new byte[pString.Length];
            for (int i = 0; i < pString.Length; i++)
            {
                chars[i] = (byte)pString[i];
            }

            byte[] output = Encoding.Convert(pSrc, pDst, chars);
            return pDst.GetString(output);
        }
    }
}
