/*
 * Holds copied rich text as an ordered list of groups, each pairing a text string with a map of
 * CSS-like style keys such as "font-size" or "text-decoration". A group list can be built from
 * layout chars, filled by parsing RTF through the nested RTFPasteHandler, or written back to RTF
 * by GetRTF. The handler keeps a stack of style maps that mirrors RTF group nesting, and it hands
 * a finished map to each text run it receives. The item and the handler both update one running
 * length counter, and the nested item class turns style strings into typed properties and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.RTF;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.RichText.Elements;
using System.IO;
using System.Globalization;
using DradeZa.Util;

namespace DradeZa.Fonts.RichText
{
    [Serializable]
    public class RichTextCopyItem
    {
        /// <summary>
        /// Makes one group per inner list, in list order, and sums their text lengths; for example,
        /// lists of 3 and 5 chars give a TextLength of 8.
        /// </summary>
        internal RichTextCopyItem(List<List<RTChar>> pCharGroups)
        {
            m_oCharGroups = new List<RichTextCopyItemItem>();
            m_iTextLength = 0;

            RichTextCopyItemItem lItem;
            foreach (List<RTChar> p in pCharGroups)
            {
                lItem = new RichTextCopyItemItem(p);
                m_oCharGroups.Add(lItem);
                m_iTextLength += lItem.Text.Length;
            }
        }

        /// <summary>
        /// Starts with no groups and a length of zero; groups then arrive through AddGroup or
        /// AddRTF.
        /// </summary>
        public RichTextCopyItem()
        {
            m_oCharGroups = new List<RichTextCopyItemItem>();
        }


        /// <summary>
        /// Kept in step by the constructor, AddGroup and NewParagraph; other text appended to a
        /// group's Text later is not added to this count.
        /// </summary>
        public int TextLength
        {
            get { return m_iTextLength; }
        }
        
        /// <summary>
        /// Returns the live list rather than a copy, so the paste handler can reach the last group
        /// and append paragraph breaks to it.
        /// </summary>
        internal List<RichTextCopyItemItem> Groups
        {
            get { return m_oCharGroups; }
        }

        /// <summary>
        /// Joins the group texts in list order with no separator; paragraph breaks appear only as
        /// the '\r' chars stored inside the group texts.
        /// </summary>
        public string GetText()
        {
            StringBuilder lText = new StringBuilder();
            foreach (RichTextCopyItemItem g in m_oCharGroups)
            {
                lText.Append(g.Text);
            }
            return lText.ToString();
        }

        /// <summary>
        /// Keeps the group by reference and counts only the length its text has at this moment.
        /// </summary>
        public void AddGroup(RichTextCopyItemItem pCharGroup)
        {
            m_oCharGroups.Add(pCharGroup);
            m_iTextLength += pCharGroup.Text.Length;
        }

        public bool IsSpaceChar
        {
            // True only when the counted total is one and the first group's first char is a space,
            // so a single space held in a later group after an empty first group doesn't qualify.
            get { return this.m_iTextLength == 1 && this.m_oCharGroups[0].Text[0] == ' '; }
        }

        public void AddRTF(string pRTF)
        {
            // Each char is cast to a byte, so only its low eight bits reach the stream, one byte
            // per char.
            MemoryStream lMemStream = new MemoryStream(pRTF.Length);
            foreach (char c in pRTF)
            {
                lMemStream.WriteByte((byte)c);
            }
            // The stream is rewound so that the reader starts at the first byte written rather
            // than at the end.
            lMemStream.Position = 0;

            RTFReader lReader = new RTFReader();
            // The reader drives the handler's callbacks, and these append groups after any that
            // this item already holds.
            lReader.Load(lMemStream, new RTFPasteHandler(this));
        }

        /// <summary>
        /// Works in two passes: the first pass collects the distinct font families and colors, and
        /// the second emits each group's styles followed by its text, finishing with End.
        /// </summary>
        public string GetRTF()
        {
            RTFWriter lWriter = new RTFWriter();
            lWriter.Begin();

            HashSet<string> lFontFamilies = new HashSet<string>();
            HashSet<string> lColors = new HashSet<string>();
            foreach (RichTextCopyItemItem lItem in m_oCharGroups)
            {
                string lFontFamily;
                if (lItem.Styles.TryGetValue("font-family", out lFontFamily) && !lFontFamilies.Contains(lFontFamily))
                {
                    lFontFamilies.Add(lFontFamily);
                }

                string lColor;
                if (lItem.Styles.TryGetValue("color", out lColor) && !lColors.Contains(lColor))
                {
                    lColors.Add(lColor);
                }
            }
            // The font and color sets are passed to the writer before any SetFont, SetColor or
            // Append call in the second loop.
            lWriter.AddFonts(lFontFamilies);
            lWriter.AddColors(lColors);

            // A group calls a setter only for the style keys it contains, so a group with no
            // "color" key makes no SetColor call.
            foreach (RichTextCopyItemItem lItem in m_oCharGroups)
            {
                string lFontFamily;
                if (lItem.Styles.TryGetValue("font-family", out lFontFamily))
                {
                    lWriter.SetFont(lFontFamily);
                }

                string lColor;
                if (lItem.Styles.TryGetValue("color", out lColor))
                {
                    lWriter.SetColor(lColor);
                }

                string lFontSize;
                // The last two chars are taken as the unit, and the length check leaves at least
                // one char for the number; for example, "pt" alone is skipped, and so is a size
                // that doesn't parse.
                if (lItem.Styles.TryGetValue("font-size", out lFontSize) && lFontSize.Length > 2)
                {
                    float lF;
                    if (float.TryParse(lFontSize.Substring(0, lFontSize.Length - 2), NumberStyles.Float, PDFUtil.NFI, out lF))
                    {
                        // The size is passed in half-points, so "12pt" becomes 24 and "10.5pt"
                        // becomes 21.
                        int lPtsOver2 = (int)Math.Round(lF * 2);
                        lWriter.SetFontSize(lPtsOver2);
                    }
                }

                string lFontWeight;
                if (lItem.Styles.TryGetValue("font-weight", out lFontWeight))
                {
                    // The comparison ignores case, and any other weight, such as "700", turns bold
                    // off.
                    lWriter.SetBold(lFontWeight.ToLower() == "bold");
                }

                string lFontStyle;
                if (lItem.Styles.TryGetValue("font-style", out lFontStyle))
                {
                    lWriter.SetItalic(lFontStyle.ToLower() == "italic");
                }

                string lTextDecoration;
                if (lItem.Styles.TryGetValue("text-decoration", out lTextDecoration))
                {
                    // Both flags come from substring tests, so "underline line-through" turns on
                    // both of them and "" turns both off.
                    lTextDecoration = lTextDecoration.ToLower();
                    lWriter.SetUnderline(lTextDecoration.Contains("underline"));
                    lWriter.SetStrikeThrough(lTextDecoration.Contains("line-through"));
                }

                string lTextAlign;
                if (lItem.Styles.TryGetValue("text-align", out lTextAlign))
                {
                    lWriter.SetTextAlignment(lTextAlign);
                }

                string lVertAlign;
                if (lItem.Styles.TryGetValue("vertical-align", out lVertAlign))
                {
                    lWriter.SetVerticalAlignment(lVertAlign);
                }

                lWriter.Append(lItem.Text);
            }
            return lWriter.End();
        }

        /// <summary>
        /// Center and Right have their own strings, while Left and any other enum value both give
        /// "left".
        /// </summary>
        public static string AlignmentToString(Mirilix.Types.Core.Enums.HorizontalAlignmentEnum pAlignment)
        {
            switch (pAlignment)
            {
                case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Center:
                    return "center";
                case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Right:
                    return "right";
                case Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Left:
                default:
                    return "left";
            }
        }

        /// <summary>
        /// The match is case-sensitive; when it fails the method returns false and leaves
        /// pAlignment set to Left, so "Center" fails.
        /// </summary>
        public static bool TryParseAlignment(string pValue, out Mirilix.Types.Core.Enums.HorizontalAlignmentEnum pAlignment)
        {
            pAlignment = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Left;
            switch (pValue)
            {
                case "left":
                    pAlignment = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Left;
                    break;
                case "right":
                    pAlignment = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Right;
                    break;
                case "center":
                    pAlignment = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Center;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Receives RTF parse events and turns each text run into a group on m_oCopyItem, using a
        /// snapshot of the style map that is current at that point.
        /// </summary>
        private class RTFPasteHandler : IRTFHandler
        {
            public RTFPasteHandler(RichTextCopyItem pCopyItem)
            {
                m_oCopyItem = pCopyItem;
                m_oStack = new Stack<Dictionary<string, string>>();
                m_oState = new Dictionary<string, string>();

                // The dictionary goes onto the stack before LoadDefault fills it, and because it
                // is the same reference, the bottom stack entry also holds the defaults.
                m_oStack.Push(m_oState);
                LoadDefault();
                m_iParagraphCount = 0;
            }

            /// <summary>
            /// Uses Add, which throws on a duplicate key, so it only works on the empty dictionary
            /// created in the constructor.
            /// </summary>
            private void LoadDefault()
            {
                m_oState.Add("text-align", "left");
                m_oState.Add("line-height", "13.8pt");
                m_oState.Add("vertical-align", "0pt");
                m_oState.Add("color", "#000000");
                m_oState.Add("text-decoration", "");
                m_oState.Add("font-stretch", "normal");
                m_oState.Add("font-family", "Helvetica");
                m_oState.Add("font-size", "12pt");
                m_oState.Add("font-style", "normal");
                m_oState.Add("font-weight", "normal");
            }

            #region IRTFHandler Members

            public void ProcessString(string pString)
            {
                // Make a copy of the current styles
                Dictionary<string, string> lStyles = this.m_oState;
                // The old map belongs to the new group and a copy becomes current, so later Set
                // calls don't change styles already attached to earlier text.
                this.m_oState = new Dictionary<string, string>();
                foreach (string s in lStyles.Keys)
                {
                    this.m_oState[s] = lStyles[s];
                }

                // Breaks received before any group existed are prepended here; for example, two
                // early NewParagraph calls turn "abc" into "\r\rabc", and AddGroup counts all 5
                // chars.
                if (this.m_iParagraphCount > 0)
                {
                    string lNewLines = new string('\r', this.m_iParagraphCount);
                    pString = lNewLines + pString;
                    this.m_iParagraphCount = 0;
                }

                RichTextCopyItemItem lItem = new RichTextCopyItemItem(lStyles, pString);
                this.m_oCopyItem.AddGroup(lItem);
            }

            public void NewParagraph()
            {
                // The break is appended to the most recent group's text, so GetText shows it at
                // the end of the previous run.
                RichTextCopyItemItem lLastProcessedChar = this.m_oCopyItem.Groups.LastOrDefault();
                if (lLastProcessedChar != null)
                {
                    lLastProcessedChar.Text += '\r';
                    // AddGroup counted the group's text before this char was appended, so the
                    // length is bumped by hand to keep TextLength equal to the total text length.
                    ++this.m_oCopyItem.m_iTextLength;
                }
                else
                {
                    // If this is the first thing that we process it's the same as pushing a new-line character onto
                    // the first string we find, so increment the new-line counter and push it onto the first string we find
                    ++m_iParagraphCount;
                }
            }

            public void Push()
            {
                // The current map is saved on the stack and a copy takes its place, so style
                // changes made inside an RTF group vanish at the matching Pop.
                m_oStack.Push(m_oState);
                Dictionary<string, string> lState = this.m_oState;
                this.m_oState = new Dictionary<string, string>();
                foreach (string s in lState.Keys)
                {
                    this.m_oState[s] = lState[s];
                }
            }

            public void Pop()
            {
                // The stack starts with one entry, so once Pops outnumber Pushes by more than one,
                // Stack.Pop throws InvalidOperationException.
                this.m_oState = m_oStack.Pop();
            }

            public void SetFont(string pFont)
            {
                m_oState["font-family"] = pFont;
            }

            public void SetFontSize(float pFontSize)
            {
                // The line height is 1.15 times the size, so a size of 12 stores "12pt" and
                // "13.8pt", which matches the defaults.
                m_oState["font-size"] = pFontSize.ToString(PDFUtil.NFI) + "pt";
                m_oState["line-height"] = (pFontSize * 1.15f).ToString(PDFUtil.NFI) + "pt";
            }

            public void SetColor(string pColor)
            {
                m_oState["color"] = pColor;
            }

            public void SetBold(bool pVal)
            {
                m_oState["font-weight"] = pVal ? "bold" : "normal";
            }

            public void SetItalic(bool pVal)
            {
                m_oState["font-style"] = pVal ? "italic" : "normal";
            }

            public void SetUnderline(bool pVal)
            {
                SetTextDecoration(pVal, "underline");
            }

            public void SetStrikeThrough(bool pVal)
            {
                SetTextDecoration(pVal, "line-through");
            }

            /// <summary>
            /// Keeps the decoration as space-separated tokens: it adds a key only if absent and
            /// removes it only if present, so a repeated call makes no change.
            /// </summary>
            private void SetTextDecoration(bool pVal, string pKey)
            {
                string lDecoration = m_oState["text-decoration"];
                if (pVal && !lDecoration.Contains(pKey))
                {
                    if (string.IsNullOrEmpty(lDecoration))
                    {
                        lDecoration = pKey;
                    }
                    else
                    {
                        lDecoration += " " + pKey;
                    }
                }
                else if (!pVal && lDecoration.Contains(pKey))
                {
                    // Removes the key and trims the ends, so removing "underline" from "underline
                    // line-through" leaves "line-through".
                    lDecoration = lDecoration.Replace(pKey, "").Trim();
                }
                m_oState["text-decoration"] = lDecoration;
            }

            public void SetTextAlign(string pAlignment)
            {
                // The raw string is stored as given; the Alignment property of the resulting group
                // maps any value it doesn't recognise to Left.
                m_oState["text-align"] = pAlignment;
            }

            public void SetVerticalAlign(string pAlignment)
            {
                m_oState["vertical-align"] = pAlignment;
            }

            #endregion

            private RichTextCopyItem m_oCopyItem;
            private Stack<Dictionary<string, string>> m_oStack;
            private Dictionary<string, string> m_oState;
            private int m_iParagraphCount;
        }

        /// <summary>
        /// One run of text with a single style map, and typed properties that read and write
        /// entries in that map.
        /// </summary>
        [Serializable]
        public class RichTextCopyItemItem
        {
            public RichTextCopyItemItem(List<RTChar> pCharGroup)
            {
                // The whole group takes its styles from the first char's run parent, so an empty
                // list throws, and chars with other styles take those of the first char.
                TextElement lRun = pCharGroup[0].Parent;
                m_oStyles = lRun.Parent.GetStylesForCopy();

                StringBuilder lChars = new StringBuilder();
                foreach (RTChar lChar in pCharGroup)
                {
                    lChars.Append(lChar.CharRaw);
                }
                m_sText = lChars.ToString();
            }

            public RichTextCopyItemItem(Dictionary<string, string> pStyles, string pText)
            {
                // Keeps the caller's dictionary by reference, so later changes made through Styles
                // or the typed setters also show up in pStyles.
                m_oStyles = pStyles;
                m_sText = pText;
            }

            public RichTextCopyItemItem(string pText)
            {
                // Starts with no style keys, so each getter returns its fallback value, for
                // example Left, "sans-serif", 12 and Black.
                m_oStyles = new Dictionary<string, string>();
                m_sText = pText;
            }

            public Dictionary<string, string> Styles
            {
                get { return m_oStyles; }
                set { m_oStyles = value; }
            }

            public string Text
            {
                get { return m_sText; }
                set { m_sText = value; }
            }

            public Mirilix.Types.Core.Enums.HorizontalAlignmentEnum Alignment
            {
                get
                {
                    string lAlignment;
                    if (m_oStyles.TryGetValue("text-align", out lAlignment))
                    {
                        Mirilix.Types.Core.Enums.HorizontalAlignmentEnum lRet;
                        // The parse result is ignored; a failed parse leaves lRet as Left, so an
                        // unknown string such as "justify" reads as Left.
                        RichTextCopyItem.TryParseAlignment(lAlignment, out lRet);
                        return lRet;
                    }
                    return Mirilix.Types.Core.Enums.HorizontalAlignmentEnum.Left;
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
                    // A missing key reads as "sans-serif", while the paste handler's defaults
                    // store "Helvetica".
                    return "sans-serif";
                }

                set { m_oStyles["font-family"] = value; }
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

                set { m_oStyles["font-stretch"] = value; }
            }

            /// <summary>
            /// Combines the two keys into flags; the tests are exact and case-sensitive, so "Bold"
            /// sets no flag here, even though GetRTF would treat it as bold.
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

                    Standard14.FontStyleEnu lFontStyleEnum = Standard14.FontStyleEnu.None;
                    if (lFontStyle == "italic")
                    {
                        lFontStyleEnum |= Standard14.FontStyleEnu.Italic;
                    }
                    if (lFontWeight == "bold")
                    {
                        lFontStyleEnum |= Standard14.FontStyleEnu.Bold;
                    }
                    return lFontStyleEnum;
                }

                set
                {
                    // Both keys are always written, so setting None stores "normal" for font-style
                    // and for font-weight.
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
                get { return TextDecorationContains("line-through"); }
                set
                {
                    // Rebuilds the decoration from scratch, keeping only the underline state, so
                    // other tokens are dropped; the order is always "line-through underline", and
                    // when nothing is left the key is removed.
                    string lDecoration = "";
                    if (value)
                    {
                        lDecoration = "line-through";
                    }

                    bool lUnderline = Underline;
                    if (lUnderline)
                    {
                        if (value)
                        {
                            lDecoration += " ";
                        }
                        lDecoration += "underline";
                    }

                    if (!string.IsNullOrEmpty(lDecoration))
                    {
                        m_oStyles["text-decoration"] = lDecoration;
                    }
                    else
                    {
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
                        // Strip off "pt"
                        string lVerticalAlign;
                        // "+0.0pt" and "-0.0pt" act as sign markers, because both parse to zero,
                        // which can't be told apart by a numeric test; plain "0pt" takes the
                        // numeric path and reads as neither subscript nor superscript.
                        switch (lVertAlign)
                        {
                            case "+0.0pt":
                                return false;
                            case "-0.0pt":
                                return true;
                            default:
                                // Other values must end in a two-char unit, so "-3pt" parses to -3
                                // and reads as subscript; text that doesn't parse makes
                                // float.Parse throw.
                                lVerticalAlign = lVertAlign.Substring(0, lVertAlign.Length - 2);
                                float lValue = float.Parse(lVerticalAlign, PDFUtil.NFI);
                                return lValue < 0;
                        }
                    }
                    return false;
                }

                set
                {
                    // Subscript and Superscript share the "vertical-align" key, so setting one of
                    // them overwrites the other, and setting either to false writes "0pt".
                    if (value)
                    {
                        m_oStyles["vertical-align"] = "-0.0pt";
                    }
                    else
                    {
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
                        // Strip off "pt"
                        string lVerticalAlign;
                        switch (lVertAlign)
                        {
                            case "+0.0pt":
                                return true;
                            case "-0.0pt":
                                return false;
                            default:
                                lVerticalAlign = lVertAlign.Substring(0, lVertAlign.Length - 2);
                                float lValue = float.Parse(lVerticalAlign, PDFUtil.NFI);
                                // Mirrors Subscript: "4pt" parses to 4 and reads as superscript,
                                // while "+0.0pt" is the marker written by the setter.
                                return lValue > 0;
                        }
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

            public BBColor TextColor
            {
                get
                {
                    string lColor;
                    if (m_oStyles.TryGetValue("color", out lColor))
                    {
                        return AElement.ParseColor(lColor);
                    }
                    return BBColor.Black;
                }

                set
                {
                    //Convert the BBColor to a hex value
                    string lR;
                    // BitConverter writes "RR-GG-BB" in upper-case hex; with the dashes removed,
                    // R=255, G=0, B=128 becomes "#FF0080", and alpha is not stored.
                    lR = BitConverter.ToString(new byte[] { value.R, value.G, value.B }).Replace("-", "");
                    string lColor = "#" + lR;
                    m_oStyles["color"] = lColor;
                }
            }

            public float TextSize
            {
                get
                {
                    string lFontSize;
                    if (m_oStyles.TryGetValue("font-size", out lFontSize))
                    {
                        // Strip off "pt"
                        string lSize = lFontSize.Substring(0, lFontSize.Length - 2);
                        return float.Parse(lSize, PDFUtil.NFI);
                    }
                    return 12;
                }

                set
                {
                    // Only "font-size" is written here; unlike the handler's SetFontSize,
                    // "line-height" is left unchanged.
                    string lFontSize = value.ToString(PDFUtil.NFI) + "pt";
                    m_oStyles["font-size"] = lFontSize;
                }
            }

            public bool Underline
            {
                get { return TextDecorationContains("underline"); }
                set
                {
                    // Follows the same rebuild as Strikethrough: only the line-through state
                    // survives, the order is "line-through underline", and an empty result removes
                    // the key.
                    string lDecoration = "";
                    bool lStrikethrough = Strikethrough;
                    if (lStrikethrough)
                    {
                        lDecoration = "line-through";
                    }

                    if (value)
                    {
                        if (lStrikethrough)
                        {
                            lDecoration += " ";
                        }
                        lDecoration += "underline";
                    }

                    if (!string.IsNullOrEmpty(lDecoration))
                    {
                        m_oStyles["text-decoration"] = lDecoration;
                    }
                    else
                    {
                        m_oStyles.Remove("text-decoration");
                    }
                }
            }

            private bool TextDecorationContains(string pKey)
            {
                string lDecoration;
                if (m_oStyles.TryGetValue("text-decoration", out lDecoration))
                {
                    // Splits on spaces and compares whole tokens, so "underline" matches
                    // "line-through underline" but not "underlined".
                    string[] lParts = lDecoration.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in lParts)
                    {
                        if (s == pKey)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            private Dictionary<string, string> m_oStyles;
            private string m_sText;
        }

        /// <summary>
        /// The groups are kept in text order; GetText and GetRTF both walk them from first to last.
        /// </summary>
        private List<RichTextCopyItemItem> m_oCharGroups;
        /// <summary>
        /// Sum of the group text lengths, as counted when each group was added, plus one for each
        /// '\r' added by NewParagraph.
        /// </summary>
        private int m_iTextLength;

        /// <summary>
        /// Equals the class's namespace-qualified name.
        /// </summary>
        public const string NAME = "DradeZa.Fonts.RichText.RichTextCopyItem";
    }
}
