/*
 * Holds copied rich text as an ordered list of groups, each pairing a run of text with a CSS-like
 * style dictionary keyed by names such as "font-family", "font-size" and "color", and converts
 * between that form and RTF. Groups come from lists of RTChar, from AddGroup, or from AddRTF,
 * which runs an RTF reader whose callbacks go to a private handler that tracks a stack of style
 * dictionaries and emits one group per string. GetRTF goes the other way in two passes: it first
 * collects distinct fonts and colors for the writer, then sets each group's styles and appends its
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DradeZa.Annotations;
using DradeZa.Fonts.RTF;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText.Managers;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Util;


namespace DradeZa.Fonts.RichText
{
    /// <summary>
    /// A copy item for rich text
    /// </summary>
    [Serializable]
    public class RichTextCopyItem
    {
        public const string NAME = "DradeZa.Fonts.RichText.RichTextCopyItem";
        /// <summary>
        /// Group order is text order; GetText and GetRTF both walk this list front to back.
        /// </summary>
        List<RichTextCopyItemItem> m_oCharGroups;
        /// <summary>
        /// Sum of Text.Length over groups added by the list constructor or AddGroup; editing a
        /// group's Text afterwards, or adding straight to the list from CharGroups, does not change
        /// it.
        /// </summary>
        int m_iTextLength;

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextCopyItem"/> class.
        /// </summary>
        /// <param name="pCharGroups">The characters to put into the clipboard item.</param>
        internal RichTextCopyItem(List<List<RTChar>> pCharGroups)
        {
            m_oCharGroups = new List<RichTextCopyItemItem>();
            m_iTextLength = 0;
            foreach (var lCharGroup in pCharGroups)
            {
                // Each inner list becomes exactly one group, so the group count equals the number
                // of inner lists.
                RichTextCopyItemItem lCopyItem = new RichTextCopyItemItem(lCharGroup);
                m_oCharGroups.Add(lCopyItem);
                m_iTextLength += lCopyItem.Text.Length;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextCopyItem"/> class.
        /// </summary>
        public RichTextCopyItem()
        {
            // The length stays 0 until groups arrive through AddGroup or AddRTF.
            m_oCharGroups = new List<RichTextCopyItemItem>();
        }

        /// <summary>
        /// Gets the length of the text.
        /// </summary>
        /// <value>
        /// The length of the text.
        /// </value>
        public int TextLength
        {
            get
            {
                return m_iTextLength;
            }
        }

        internal List<RichTextCopyItemItem> CharGroups()
        {
            // Returns the live list, so callers can change this item's groups directly.
            return m_oCharGroups;
        }

        /// <summary>
        /// Gets the full text of the RichTextCopyItem without the formatting.
        /// </summary>
        /// <returns>The text without formatting.</returns>
        public string GetText()
        {
            // Plain text is the groups' texts joined with no separator; paragraph breaks read from
            // RTF show up here as leading '\r' characters.
            StringBuilder lSBdr = new StringBuilder();
            foreach (RichTextCopyItemItem lCharGroup in m_oCharGroups)
            {
                lSBdr.Append(lCharGroup.Text);
            }
            return lSBdr.ToString();
        }

        /// <summary>
        /// Adds the group.
        /// </summary>
        /// <param name="pCharGroup">The character group to add.</param>
        public void AddGroup(RichTextCopyItemItem pCharGroup)
        {
            // AddRTF reaches this method through the paste handler, so pasted text is counted in
            // the length as well.
            m_oCharGroups.Add(pCharGroup);
            m_iTextLength += pCharGroup.Text.Length;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a space charater.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is space char; otherwise, <c>false</c>.
        /// </value>
        public bool IsSpaceChar
        {
            get
            {
                // With a total length other than 1 the check stops before indexing, so an empty
                // item returns false; with length 1 the single character is read from the first
                // group.
                return (m_iTextLength == 1 && m_oCharGroups[0].Text[0] == ' ');
            }
        }

        /// <summary>
        /// Adds the RTF.
        /// </summary>
        /// <param name="pRTF">The RTF.</param>
        public void AddRTF(string pRTF)
        {
            // Each char is cast to a byte, keeping only its low 8 bits; for example 'A' (0x41) is
            // written as 0x41, while any char above 0xFF loses its high byte.
            MemoryStream lStream = new MemoryStream(pRTF.Length);
            foreach (char lChar in pRTF)
            {
                lStream.WriteByte((byte)lChar);
            }

            // Rewinds after writing; the stream sits at its end at this point, and reading from
            // there would yield nothing.
            lStream.Position = 0;
            RTFReader lReader = new RTFReader();
            // The reader drives the handler, which appends groups to this item; groups already
            // present are kept, so pasted content follows them.
            lReader.Load(lStream, new RTFPasteHandler(this));

        }


        /// <summary>
        /// Gets the RTF text for the clipboard.
        /// </summary>
        /// <returns>The RTF string for the clipboard.</returns>
        public string GetRTF()
        {

            RTFWriter lWriter = new RTFWriter();
            lWriter.Begin();

            // First pass gathers each distinct font family and color so both sets can be given to
            // the writer before any text is written.
            HashSet<string> lFonts = new HashSet<string>();
            HashSet<string> lColors = new HashSet<string>();
            foreach (RichTextCopyItemItem lCharGroup in m_oCharGroups)
            {
                string lFont;
                if (lCharGroup.Styles.TryGetValue("font-family", out lFont) && !lFonts.Contains(lFont))
                {
                    lFonts.Add(lFont);
                }

                string lColor;
                if (lCharGroup.Styles.TryGetValue("color", out lColor) && !lColors.Contains(lColor))
                {
                    lColors.Add(lColor);
                }
            }

            // Both sets are handed over before the second pass issues any SetFont or SetColor
            // call.
            lWriter.AddFonts(lFonts);
            lWriter.AddColors(lColors);

            // Second pass: a style is passed to the writer only when the group has that key; a
            // missing key produces no call for it.
            foreach (RichTextCopyItemItem lCharGroup in m_oCharGroups)
            {
                string lFont;
                if (lCharGroup.Styles.TryGetValue("font-family", out lFont))
                {
                    lWriter.SetFont(lFont);
                }

                string lColor;
                if (lCharGroup.Styles.TryGetValue("color", out lColor))
                {
                    lWriter.SetColor(lColor);
                }

                string lSize;
                float lFontSize;
                // The size must carry a two-character unit and parse after stripping it: "10.5pt"
                // gives 10.5, doubled to 21 half-points, and "12pt" gives 24; a value of two
                // characters or fewer, or one that does not parse, is skipped.
                if (lCharGroup.Styles.TryGetValue("font-size", out lSize)
                    && lSize.Length > 2
                    && float.TryParse(lSize.Substring(0, lSize.Length - 2),
                                      System.Globalization.NumberStyles.Float,
                                      PDFUtil.NFI, out lFontSize))
                {
                    // Math.Round uses banker's rounding here, so 10.25pt doubles to 20.5 and
                    // rounds to 20.
                    int lFontSizeHalfPt = (int)Math.Round(lFontSize * 2.0f);
                    lWriter.SetFontSize(lFontSizeHalfPt);
                }

                string lWeight;
                if (lCharGroup.Styles.TryGetValue("font-weight", out lWeight))
                {
                    // The comparison ignores case, and any other value, such as "normal", turns
                    // bold off.
                    lWriter.SetBold(lWeight.ToLower() == "bold");
                }

                string lStyle;
                if (lCharGroup.Styles.TryGetValue("font-style", out lStyle))
                {
                    // Likewise, only "italic" in any case turns italic on; every other value turns
                    // it off.
                    lWriter.SetItalic(lStyle.ToLower() == "italic");
                }

                string lDecoration;
                if (lCharGroup.Styles.TryGetValue("text-decoration", out lDecoration))
                {
                    // Both flags come from one string: "underline line-through" sets both, and a
                    // word that is absent switches its flag off.
                    lDecoration = lDecoration.ToLower();
                    lWriter.SetUnderline(lDecoration.Contains("underline"));
                    lWriter.SetStrikeThrough(lDecoration.Contains("line-through"));
                }

                string lAlignment;
                if (lCharGroup.Styles.TryGetValue("text-align", out lAlignment))
                {
                    // Alignment strings go to the writer exactly as stored, with no parsing.
                    lWriter.SetTextAlignment(lAlignment);
                }

                string lVertAlignment;
                if (lCharGroup.Styles.TryGetValue("vertical-align", out lVertAlignment))
                {
                    lWriter.SetVerticalAlignment(lVertAlignment);
                }

                lWriter.Append(lCharGroup.Text);
            }
            // End returns the finished RTF string after all groups have been appended.
            return lWriter.End();
        }

        /// <summary>
        /// Maps justification to its lowercase CSS word; Left and any value not listed give "left".
        /// </summary>
        public static string AlignmentToString(Annotation.JustificationEnu pAlignment)
        {
            switch (pAlignment)
            {
                case Annotation.JustificationEnu.Right:
                    return "right";

                case Annotation.JustificationEnu.Center:
                    return "center";

                case Annotation.JustificationEnu.Left:
                default:
                    return "left";
            }
        }

        /// <summary>
        /// Matches exact lowercase words only: "Center" returns false and leaves pAlignment at
        /// Left, while "center" returns true with Center.
        /// </summary>
        public static bool TryParseAlignment(string pValue, out Annotation.JustificationEnu pAlignment)
        {
            pAlignment = Annotation.JustificationEnu.Left;

            switch (pValue)
            {
                case "left":
                    pAlignment = Annotation.JustificationEnu.Left;
                    break;
                case "right":
                    pAlignment = Annotation.JustificationEnu.Right;
                    break;
                case "center":
                    pAlignment = Annotation.JustificationEnu.Center;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Receives callbacks from the RTF reader, keeps the current style dictionary and a stack
        /// of saved ones, and turns each string into a group on the copy item.
        /// </summary>
        private class RTFPasteHandler : IRTFHandler
        {
            private RichTextCopyItem m_oCopyItem;
            private Stack<Dictionary<string, string>> m_oStyleStack;
            private Dictionary<string, string> m_oCurrentStyle;
            /// <summary>
            /// Paragraph breaks seen since the last string; they are flushed as '\r' characters in
            /// front of the next string only.
            /// </summary>
            private int m_iStartLines;

            public RTFPasteHandler(RichTextCopyItem pCopyItem)
            {
                m_oCopyItem = pCopyItem;
                m_oStyleStack = new Stack<Dictionary<string, string>>();
                m_oCurrentStyle = new Dictionary<string, string>();
                // The initial dictionary is pushed before defaults are filled in, but it is the
                // same object, so the saved bottom entry carries the defaults too.
                m_oStyleStack.Push(m_oCurrentStyle);

                InitializeCurrentToDefault();

                m_iStartLines = 0;
            }

            private void InitializeCurrentToDefault()
            {
                // Defaults for pasted text; the 13.8pt line height equals the 12pt size times the
                // 1.15 factor that SetFontSize uses.
                m_oCurrentStyle.Add("text-align", "left");
                m_oCurrentStyle.Add("line-height", "13.8pt");
                m_oCurrentStyle.Add("vertical-align", "0pt");
                m_oCurrentStyle.Add("color", "#000000");
                m_oCurrentStyle.Add("text-decoration", "");
                m_oCurrentStyle.Add("font-stretch", "normal");
                m_oCurrentStyle.Add("font-family", "Helvetica");
                m_oCurrentStyle.Add("font-size", "12pt");
                m_oCurrentStyle.Add("font-style", "normal");
                m_oCurrentStyle.Add("font-weight", "normal");
            }


            #region IRTFHandler Members

            public void ProcessString(string pString)
            {
                // The current dictionary is handed to the new group and replaced by a copy, so
                // later setter calls change the copy and not the styles of groups already emitted.
                Dictionary<string, string> lCurrent = m_oCurrentStyle;
                m_oCurrentStyle = new Dictionary<string, string>();
                foreach (string sKey in lCurrent.Keys)
                {
                    m_oCurrentStyle[sKey] = lCurrent[sKey];
                }

                if (m_iStartLines > 0)
                {
                    // For example, two NewParagraph calls followed by "abc" produce the text
                    // "\r\rabc"; breaks that come after the last string are never emitted.
                    string sLines = new string('\r', m_iStartLines);
                    pString = sLines + pString;
                    m_iStartLines = 0;
                }

                RichTextCopyItemItem lCharGroup = new RichTextCopyItemItem(lCurrent, pString);
                m_oCopyItem.AddGroup(lCharGroup);
            }

            public void NewParagraph()
            {
                m_iStartLines++;
            }

            public void Push()
            {
                // Saves the current dictionary and continues on a copy, so changes made inside the
                // group are discarded by the matching Pop.
                m_oStyleStack.Push(m_oCurrentStyle);
                Dictionary<string, string> lCurrent = m_oCurrentStyle;
                m_oCurrentStyle = new Dictionary<string, string>();
                foreach (string sKey in lCurrent.Keys)
                {
                    m_oCurrentStyle[sKey] = lCurrent[sKey];
                }
            }

            public void Pop()
            {
                // Restores the dictionary saved by the matching Push; the constructor's entry
                // allows one unmatched Pop, and a second unmatched Pop throws because the stack is
                // empty.
                m_oCurrentStyle = m_oStyleStack.Pop();
            }

            public void SetFont(string pFont)
            {
                m_oCurrentStyle["font-family"] = pFont;
            }

            public void SetFontSize(float pFontSize)
            {
                // Size and line height are kept in step: 10 gives "10pt" and "11.5pt".
                m_oCurrentStyle["font-size"] = pFontSize.ToString(PDFUtil.NFI) + "pt";
                m_oCurrentStyle["line-height"] = (pFontSize * 1.15f).ToString(PDFUtil.NFI) + "pt";
            }

            public void SetColor(string pColor)
            {
                m_oCurrentStyle["color"] = pColor;
            }

            public void SetBold(bool pVal)
            {
                m_oCurrentStyle["font-weight"] = pVal ? "bold" : "normal";
            }

            public void SetItalic(bool pVal)
            {
                m_oCurrentStyle["font-style"] = pVal ? "italic" : "normal";
            }

            public void SetUnderline(bool pVal)
            {
                ToggleDecoration(pVal, "underline");
            }

            public void SetStrikeThrough(bool pVal)
            {
                ToggleDecoration(pVal, "line-through");
            }

            /// <summary>
            /// Keeps text-decoration as space-separated words: adding underline to "" gives
            /// "underline", then adding line-through gives "underline line-through", and removing
            /// underline gives " line-through", trimmed to "line-through".
            /// </summary>
            private void ToggleDecoration(bool pVal, string pStyle)
            {
                // The key is present because the defaults add it and every copy carries all keys;
                // the presence checks here are substring tests.
                string lStyle = m_oCurrentStyle["text-decoration"];
                if (pVal && !lStyle.Contains(pStyle))
                {
                    if (String.IsNullOrEmpty(lStyle))
                    {
                        lStyle = pStyle;
                    }
                    else
                    {
                        lStyle += " " + pStyle;
                    }
                }
                else if (!pVal && lStyle.Contains(pStyle))
                {
                    lStyle = lStyle.Replace(pStyle, "").Trim();
                }
                m_oCurrentStyle["text-decoration"] = lStyle;
            }

            public void SetTextAlign(string pAlignment)
            {
                m_oCurrentStyle["text-align"] = pAlignment;
            }

            public void SetVerticalAlign(string pAlignment)
            {
                m_oCurrentStyle["vertical-align"] = pAlignment;
            }

            #endregion
        }

        /// <summary>
        /// One run of text with one style dictionary; its typed properties read and write the
        /// dictionary's string values and fall back to defaults when a key is missing.
        /// </summary>
        [Serializable]
        public class RichTextCopyItemItem
        {
            Dictionary<string, string> m_oStyles;
            string m_sText;

            /// <summary>
            /// Every character in the group takes the styles of the first character's parent's
            /// parent, so an empty list throws when index 0 is read.
            /// </summary>
            public RichTextCopyItemItem(List<RTChar> pCharGroup)
            {
                //use the values for the first character for the whole group
                TextElement lParent = pCharGroup[0].Parent;
                m_oStyles = lParent.Parent.GetStylesForCopy();

                StringBuilder lSBdr = new StringBuilder();
                foreach (RTChar lChar in pCharGroup)
                {
                    lSBdr.Append(lChar.Char());
                }
                m_sText = lSBdr.ToString();
            }

            public RichTextCopyItemItem(Dictionary<string, string> pStyles, string pText)
            {
                // The dictionary is stored by reference, not copied, so outside changes to it show
                // in this group.
                m_oStyles = pStyles;
                m_sText = pText;
            }

            public RichTextCopyItemItem(string pText)
            {
                m_oStyles = new Dictionary<string, string>();
                m_sText = pText;
            }

            public Dictionary<string, string> Styles
            {
                get
                {
                    return m_oStyles;
                }
                set
                {
                    m_oStyles = value;
                }
            }

            public string Text
            {
                get
                {
                    return m_sText;
                }
                set
                {
                    m_sText = value;
                }
            }

            public Annotation.JustificationEnu Alignment
            {
                get
                {
                    string lAlignment;
                    if (m_oStyles.TryGetValue("text-align", out lAlignment))
                    {
                        Annotation.JustificationEnu lAlignmentEnu;
                        // TryParseAlignment leaves the output at Left for unrecognised words, so
                        // values such as "justify" read as Left.
                        RichTextCopyItem.TryParseAlignment(lAlignment, out lAlignmentEnu);
                        return lAlignmentEnu;
                    }
                    return Annotation.JustificationEnu.Left;
                }
                set
                {
                    m_oStyles["text-align"] = RichTextCopyItem.AlignmentToString(value);
                }
            }

            public string FontFamily
            {
                get
                {
                    string lFontFamily;
                    if (m_oStyles.TryGetValue("font-family", out lFontFamily))
                    {
                        return lFontFamily;
                    }
                    // Defaults to "sans-serif" when the key is missing, unlike the "Helvetica"
                    // default that pasted RTF receives.
                    return "sans-serif";
                }
                set
                {
                    m_oStyles["font-family"] = value;
                }
            }

            public string FontStretch
            {
                get
                {
                    string lFontStretch;
                    if (m_oStyles.TryGetValue("font-stretch", out lFontStretch))
                    {
                        return lFontStretch;
                    }
                    return "normal";
                }
                set
                {
                    m_oStyles["font-stretch"] = value;
                }
            }

            /// <summary>
            /// Combines italic and bold into flags with exact, case-sensitive matches, so "Bold"
            /// sets no flag here although GetRTF lowercases it and writes bold.
            /// </summary>
            public Standard14.FontStyleEnu FontStyle
            {
                get
                {
                    string lFontStyle;
                    if (!m_oStyles.TryGetValue("font-style", out lFontStyle))
                    {
                        lFontStyle = "normal";
                    }
                    string lFontWeight;
                    if (!m_oStyles.TryGetValue("font-weight", out lFontWeight))
                    {
                        lFontWeight = "normal";
                    }

                    Standard14.FontStyleEnu lStyle = Standard14.FontStyleEnu.None;
                    if (lFontStyle == "italic")
                    {
                        lStyle |= Standard14.FontStyleEnu.Italic;
                    }
                    if (lFontWeight == "bold")
                    {
                        lStyle |= Standard14.FontStyleEnu.Bold;
                    }
                    return lStyle;
                }
                set
                {
                    if ((value & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic)
                    {
                        m_oStyles["font-style"] = "italic";
                    }
                    else
                    {
                        m_oStyles["font-style"] = "normal";
                    }
                    if ((value & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold)
                    {
                        m_oStyles["font-weight"] = "bold";
                    }
                    else
                    {
                        m_oStyles["font-weight"] = "normal";
                    }
                }
            }

            public bool Strikethrough
            {
                get
                {
                    return GetDecoration("line-through");
                }
                set
                {
                    // Rebuilds the decoration from scratch and keeps only underline; other words
                    // are dropped, and true together with underline gives "line-through
                    // underline".
                    string lDecoration = "";
                    if (value)
                    {
                        lDecoration = "line-through";
                    }
                    if (Underline)
                    {
                        if (value)
                        {
                            lDecoration += " ";
                        }
                        lDecoration += "underline";
                    }

                    if (!String.IsNullOrEmpty(lDecoration))
                    {
                        m_oStyles["text-decoration"] = lDecoration;
                    }
                    else
                    {
                        // With neither decoration the key is removed rather than left empty.
                        m_oStyles.Remove("text-decoration");
                    }
                }
            }

            public bool Subscript
            {
                get
                {
                    string lVertAlign;
                    if (m_oStyles.TryGetValue("vertical-align", out lVertAlign))
                    {
                        // "-0.0pt" and "+0.0pt" mark subscript and superscript with a zero offset;
                        // any other value is read by its sign after the last two characters are
                        // stripped, so "-3pt" is subscript and "0pt" is neither.
                        switch (lVertAlign)
                        {
                            case "+0.0pt":
                                return false;
                            case "-0.0pt":
                                return true;
                        }
                        string lVertAlignValue = lVertAlign.Substring(0, lVertAlign.Length - 2);
                        // float.Parse throws when the stripped value is not a number.
                        float lVert = float.Parse(lVertAlignValue, PDFUtil.NFI);
                        return lVert < 0;
                    }
                    return false;
                }
                set
                {
                    if (value)
                    {
                        m_oStyles["vertical-align"] = "-0.0pt";
                    }
                    else
                    {
                        // Writing false stores "0pt", which clears superscript as well.
                        m_oStyles["vertical-align"] = "0pt";
                    }
                }
            }

            public bool Superscript
            {
                get
                {
                    string lVertAlign;
                    if (m_oStyles.TryGetValue("vertical-align", out lVertAlign))
                    {
                        switch (lVertAlign)
                        {
                            case "+0.0pt":
                                return true;
                            case "-0.0pt":
                                return false;
                        }
                        string lVertAlignValue = lVertAlign.Substring(0, lVertAlign.Length - 2);

                        float lVert = float.Parse(lVertAlignValue, PDFUtil.NFI);
                        return lVert > 0;
                    }
                    return false;
                }
                set
                {
                    if (value)
                    {
                        m_oStyles["vertical-align"] = "+0.0pt";
                    }
                    else
                    {
                        m_oStyles["vertical-align"] = "0pt";
                    }
                }
            }

            public System.Drawing.Color TextColor
            {
                get
                {
                    string lColor;
                    if (m_oStyles.TryGetValue("color", out lColor))
                    {
                        return AElement.ParseHTMLColor(lColor);
                    }
                    return System.Drawing.Color.Black;
                }
                set
                {
                    // Writes uppercase "#RRGGBB" and drops alpha: R=255, G=128, B=0 gives
                    // "FF-80-00", then "#FF8000".
                    string lValue = "#" + BitConverter.ToString(new[] { value.R, value.G, value.B }).Replace("-", "");
                    m_oStyles["color"] = lValue;
                }
            }

            public float TextSize
            {
                get
                {
                    string lSize;
                    if (m_oStyles.TryGetValue("font-size", out lSize))
                    {
                        // Strips the last two characters as a unit, so "10.5pt" reads as 10.5; 12
                        // is returned when the key is missing.
                        string lSizeValue = lSize.Substring(0, lSize.Length - 2);
                        return float.Parse(lSizeValue, PDFUtil.NFI);
                    }
                    return 12;
                }
                set
                {
                    string lValue = value.ToString(PDFUtil.NFI) + "pt";
                    m_oStyles["font-size"] = lValue;
                }
            }

            public bool Underline
            {
                get
                {
                    return GetDecoration("underline");
                }
                set
                {
                    string lDecoration = "";
                    // Mirrors Strikethrough: the decoration is rebuilt keeping only line-through,
                    // and the key is removed when both are off.
                    bool lIsStrike = Strikethrough;
                    if (lIsStrike)
                    {
                        lDecoration = "line-through";
                    }
                    if (value)
                    {
                        if (lIsStrike)
                        {
                            lDecoration += " ";
                        }
                        lDecoration += "underline";
                    }

                    if (!String.IsNullOrEmpty(lDecoration))
                    {
                        m_oStyles["text-decoration"] = lDecoration;
                    }
                    else
                    {
                        m_oStyles.Remove("text-decoration");
                    }
                }
            }

            private bool GetDecoration(string pDecoration)
            {
                string lDecoration;
                if (m_oStyles.TryGetValue("text-decoration", out lDecoration))
                {
                    // Matches whole words, unlike the paste handler's substring checks.
                    string[] lSep = lDecoration.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string lStr in lSep)
                    {
                        if (lStr == pDecoration)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
