/*
 * Holds copied rich text as an ordered list of groups, each pairing a text run with a dictionary
 * of CSS-style properties such as "font-family", "font-size" and "color". Groups come either from
 * runs of RTChar, whose styles are taken from the owning element, or from RTF fed through
 * RTFReader into the nested RTFPasteHandler, which calls AddGroup on this item. GetRTF turns the
 * groups back into RTF. m_iTextLength holds the total character count; AddGroup keeps it current,
 * and the handler's NewParagraph edits it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Globalization;

using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RTF;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Types.Core.Enums;

namespace DradeZa.Util
{
    // Copies and pastes rich text objects.
    [Serializable]
    public partial class RichTextCopyItem : IRichTextCopyItem
    {
        public const string NAME = "DradeZa.Fonts.RichText.RichTextCopyItem";
        private List<IRichTextCopyItemItem> m_oCharGroups;
        /// <summary>
        /// Sum of Text.Length over all groups, updated only by the constructor, AddGroup and
        /// NewParagraph.
        /// </summary>
        private int m_iTextLength;

        /// <summary>
        /// One group is made per inner list. Each inner list must be non-empty, because
        /// RichTextCopyItemItem reads its first char.
        /// </summary>
        internal RichTextCopyItem(List<List<RTChar>> pCharGroups)
        {
            m_oCharGroups = new List<IRichTextCopyItemItem>();
            m_iTextLength = 0;
            
            foreach(List<RTChar> group in pCharGroups)
            {
                RichTextCopyItemItem item = new RichTextCopyItemItem(group);
                m_oCharGroups.Add(item);
                m_iTextLength += item.Text.Length;
            }
        }

        /// <summary>
        /// Used when groups are added later, for example by AddRTF; the length field starts at its
        /// default of 0.
        /// </summary>
        public RichTextCopyItem()
        {
            m_oCharGroups = new List<IRichTextCopyItemItem>();
        }

        public int TextLength
        {
            get { return m_iTextLength; }
        }

        /// <summary>
        /// Returns the live list, not a copy; adding to it directly does not update TextLength.
        /// </summary>
        public List<IRichTextCopyItemItem> Groups
        {
            get { return m_oCharGroups; }
        }

        public string GetText()
        {
            StringBuilder oText = new StringBuilder();

            foreach(IRichTextCopyItemItem group in m_oCharGroups)
            {
                oText.Append(group.Text);
            }

            return oText.ToString();
        }

        public void AddGroup(IRichTextCopyItemItem pCharGroup)
        {
            m_oCharGroups.Add(pCharGroup);
            // Counts the group's text as it is when added; later edits to that group's Text are
            // not counted.
            m_iTextLength += pCharGroup.Text.Length;
        }

        /// <summary>
        /// True only for a single space: the total length is 1 and the first group's first char is
        /// ' '.
        /// </summary>
        public bool IsSpaceChar
        {
            get { return m_iTextLength == 1 && m_oCharGroups[0].Text[0] == ' '; }
        }

        // Loads the given RTF into this copy item
        public void AddRTF(string pRTF)
        {
            // Each char becomes one byte by cast. The stream is rewound before loading so the
            // reader starts at the first byte.
            MemoryStream oInput = new MemoryStream(pRTF.Length);

			foreach (char ch in pRTF)
			{
				oInput.WriteByte((byte)ch);
			}
			
            oInput.Position = 0;
            RTFReader oReader = new RTFReader();
            // The handler appends groups to this item as text is reported, so any existing groups
            // stay in place and the new ones follow them.
            oReader.Load(oInput, new RTFPasteHandler(this));
        }

        // Returns the RTF representation of this copy item
        public string GetRTF()
        {
            RTFWriter oWriter = new RTFWriter();
            oWriter.Begin();

            // RTF declares its font and color tables in the header, so all distinct names are
            // gathered in a first pass and handed to the writer before any text.
            HashSet<string> oFonts = new HashSet<string>();
            HashSet<string> oColors = new HashSet<string>();

            foreach (IRichTextCopyItemItem oCharGroup in m_oCharGroups)
            {
                string sFont;

                if (oCharGroup.Styles.TryGetValue("font-family", out sFont) && !oFonts.Contains(sFont))
                {
                    oFonts.Add(sFont);
                }
                
                string sColor;
                
                if (oCharGroup.Styles.TryGetValue("color", out sColor) && !oColors.Contains(sColor))
                {
                    oColors.Add(sColor);
                }        
            }

            oWriter.AddFonts(oFonts);
            oWriter.AddColors(oColors);

            foreach (IRichTextCopyItemItem oCharGroup in m_oCharGroups)
            {
                string sFont;
                
                // A group makes setter calls only for the keys it has; a missing key makes no call
                // for that property.
                if (oCharGroup.Styles.TryGetValue("font-family", out sFont)) 
                {
                    oWriter.SetFont(sFont);
                }

                string sColor;
                
                if (oCharGroup.Styles.TryGetValue("color", out sColor)) 
                {
                    oWriter.SetColor(sColor);
                }
                
                string sFontSize;
                float iFontSize;
                
                // The last two chars are treated as the unit and stripped, and the size is written
                // in half points: "12pt" gives 24 and "10.5pt" gives 21. A value of two chars or
                // fewer, or one that is not numeric, sets no size.
                if (oCharGroup.Styles.TryGetValue("font-size", out sFontSize) && sFontSize.Length > 2 && float.TryParse(sFontSize.Substring(0, sFontSize.Length - 2), NumberStyles.Float, PDFUtil.NFI, out iFontSize))
                {
                    int iHalfSize = (int)Math.Round((iFontSize * 2.0f));
                    oWriter.SetFontSize(iHalfSize);
                }

                string sFontWeight;

                if (oCharGroup.Styles.TryGetValue("font-weight", out sFontWeight))
                {
                    // Only "bold", in any letter case, sets bold; any other value, such as
                    // "normal", clears it.
                    oWriter.SetBold(sFontWeight.ToLower() == "bold");
                }

                string sFontStyle;

                if (oCharGroup.Styles.TryGetValue("font-style", out sFontStyle))
                {
                    oWriter.SetItalic(sFontStyle.ToLower() == "italic");
                }

                string sTextDecoration;

                if (oCharGroup.Styles.TryGetValue("text-decoration", out sTextDecoration))
                {
                    // The value is lowered once and then checked for both decorations, so
                    // "underline line-through" turns both on.
                    sTextDecoration = sTextDecoration.ToLower();
                    oWriter.SetUnderline(sTextDecoration.Contains("underline"));
                    oWriter.SetStrikeThrough(sTextDecoration.Contains("line-through"));
                }

                string sTextAlignment;

                if (oCharGroup.Styles.TryGetValue("text-align", out sTextAlignment))
                {
                    oWriter.SetTextAlignment(sTextAlignment);
                }

                string sVerticalAlignment;

                if (oCharGroup.Styles.TryGetValue("vertical-align", out sVerticalAlignment))
                {
                    oWriter.SetVerticalAlignment(sVerticalAlignment);
                }

                oWriter.Append(oCharGroup.Text);
            }

            return oWriter.End();
        }

        // Sets the rich text values of the given object
        class RTFPasteHandler : IRTFHandler
        {
            private RichTextCopyItem m_oCopyItem;
            /// <summary>
            /// Saved parent states: Push stores the current state here and Pop restores it.
            /// </summary>
            private Stack<Dictionary<string, string>> m_oStack;
            /// <summary>
            /// The current style, with the keys from LoadDefault; each Set method writes into it.
            /// </summary>
            private Dictionary<string, string> m_oState;
            /// <summary>
            /// Counts paragraph breaks seen before any group exists; ProcessString prefixes that
            /// many "\r" to the next text.
            /// </summary>
            private int m_iParagraphCount;

            public RTFPasteHandler(RichTextCopyItem pCopyItem)
            {
                m_oCopyItem = pCopyItem;
                m_oStack = new Stack<Dictionary<string, string>>();
                m_oState = new Dictionary<string, string>();
                // The initial state is pushed before LoadDefault fills it. Because it is the same
                // dictionary, the bottom stack entry also holds the defaults.
                m_oStack.Push(m_oState);
                LoadDefault();
                m_iParagraphCount = 0;
            }

            private void LoadDefault()
            {
                m_oState.Add("text-align", "left");
                // The line height is 1.15 times the 12pt default size, the same ratio SetFontSize
                // uses.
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

            public void ProcessString(string pString)
            {
                // The new group keeps the current dictionary and the handler continues with a
                // fresh copy, so later Set calls cannot change the styles of text already added.
                Dictionary<string, string> oOldState = m_oState;
                m_oState = new Dictionary<string,string>();

                foreach (string sKey in oOldState.Keys)
                {
                    m_oState[sKey] = oOldState[sKey];
                }
                
                //add in the previous paragraph count
                if(m_iParagraphCount > 0){
                    // Example: two NewParagraph calls before any text, then "abc", give the group
                    // text "\r\rabc".
                    pString = new string('\r', m_iParagraphCount) + pString;
                    m_iParagraphCount = 0;
                }
                
                RichTextCopyItemItem oItem = new RichTextCopyItemItem(oOldState, pString);
                m_oCopyItem.AddGroup(oItem);
            }

            public void NewParagraph()
            {
                
                // A break is added as "\r" to the end of the last group, and the shared length is
                // raised by one to match.
                IRichTextCopyItemItem item = m_oCopyItem.Groups.LastOrDefault();
                if(item != null){
                    item.Text += "\r";
                    m_oCopyItem.m_iTextLength += 1;
                } else {
                    //if there are no elements, we still need to create the first paragraph
                    m_iParagraphCount += 1;
                }
            }

            /// <summary>
            /// The current state is pushed and a copy becomes current, so changes made after Push
            /// are discarded by the matching Pop.
            /// </summary>
            public void Push()
            {
                m_oStack.Push(m_oState);
                Dictionary<string, string> oNewState = m_oState;
                m_oState = new Dictionary<string, string>();

                foreach (string sKey in oNewState.Keys)
                {
                    m_oState[sKey] = oNewState[sKey];
                }
            }

            public void Pop()
            {
                // Restores the state saved by the matching Push and drops the one that was
                // current.
                m_oState = m_oStack.Pop();
            }

            public void SetFont(string pFont)
            {
                m_oState["font-family"] = pFont;
            }

            public void SetFontSize(float pFontSize)
            {
                // Example: 10 gives "10pt" and a line height of "11.5pt".
                m_oState["font-size"] = pFontSize.ToString(PDFUtil.NFI) + "pt";
                m_oState["line-height"] = (pFontSize * 1.15f).ToString(PDFUtil.NFI) + "pt";
            }

            public void SetColor(string pColor)
            {
                m_oState["color"] = pColor;
            }

            public void SetBold(Boolean pVal)
            {
                m_oState["font-weight"] = pVal ? "bold" : "normal";
            }

            public void SetItalic(Boolean pVal)
            {
                m_oState["font-style"] = pVal ? "italic" : "normal";
            }

            public void SetUnderline(Boolean pVal)
            {
                // Underline and strike-through share the "text-decoration" value, kept as a
                // space-separated list.
                SetTextDecoration(pVal, "underline");
            }

            public void SetStrikeThrough(Boolean pVal)
            {
                SetTextDecoration(pVal, "line-through");
            }

            private void SetTextDecoration(Boolean pVal, string pKey)
            {
                string sTextDecoration = m_oState["text-decoration"];
    
                // Adds the key only if it is absent and removes it only if it is present. Example:
                // clearing "underline" from "underline line-through" leaves "line-through" after
                // Trim.
                if (pVal && !sTextDecoration.Contains(pKey))
                {
                    if (String.IsNullOrEmpty(sTextDecoration))
                    {
                        sTextDecoration = pKey;
                    }
                    else
                    {
                        sTextDecoration += " " + pKey;
                    }
                }
                else if (!pVal && sTextDecoration.Contains(pKey))
                {
                    sTextDecoration = sTextDecoration.Replace(pKey, "").Trim();
                }

                m_oState["text-decoration"] = sTextDecoration;
            }

            public void SetTextAlign(string pAlignment)
            {
                m_oState["text-align"] = pAlignment;
            }

            public void SetVerticalAlign(string pAlignment)
            {
                m_oState["vertical-align"] = pAlignment;
            }
        }
        [Serializable]
        public partial class RichTextCopyItemItem : IRichTextCopyItemItem
        {
            /// <summary>
            /// CSS-style properties by name, with values such as "12pt", "#000000" or "bold". The
            /// getters below supply defaults for missing keys.
            /// </summary>
            private Dictionary<string, string> m_oStyles;
            private string m_sText;

            public RichTextCopyItemItem(List<RTChar> pCharGroup)
            {
                // Styles are read once, from the parent of the first char's parent, and apply to
                // every char in the group; an empty list throws.
                TextElement oParent = pCharGroup[0].Parent;

                m_oStyles = oParent.Parent.GetStylesForCopy();

                StringBuilder oText = new StringBuilder();
                foreach(RTChar ch in pCharGroup)
                {
                    oText.Append(ch.CharRaw);
                }

                m_sText = oText.ToString();
            }

            public RichTextCopyItemItem(Dictionary<string, string> pStyles, string pText)
            {
                // The dictionary is stored as given, not copied, so it is shared with the caller.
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
                get { return m_oStyles; }
                set { m_oStyles = value; }
            }

            public string Text
            {
                get { return m_sText; }
                set { m_sText = value; }
            }

            public HorizontalAlignmentEnum Alignment
            {
                get 
                {
                    string oVal;

                    // An unrecognized value reads as Left, because TryParseAlignment sets Left
                    // before it fails.
                    if(m_oStyles.TryGetValue("text-align", out oVal))
                    {
                        HorizontalAlignmentEnum oRet;
                        TryParseAlignment(oVal, out oRet);
                        return oRet;
                    }

                    return HorizontalAlignmentEnum.Left;
                }
                set 
                { 
                    m_oStyles["text-align"] = AlignmentToString(value);
                }
            }

            public string FontFamily
            {
                get 
                {
                    string sVal;
                    
                    if (m_oStyles.TryGetValue("font-family", out sVal))
                    {
                        return sVal;
                    }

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
                    string sVal;
                    
                    if (m_oStyles.TryGetValue("font-stretch", out sVal))
                    {
                        return sVal;
                    }

                    return "normal"; 
                }
                set 
                {
                    m_oStyles["font-stretch"] = value; 
                }
            }

            public Standard14.FontStyleEnu FontStyle
            {
                get 
                {
                    string sStyle;

                    if(!m_oStyles.TryGetValue("font-style", out sStyle))
                    {
                        sStyle = "normal";
                    }

                    string sWeight;

                    if(!m_oStyles.TryGetValue("font-weight", out sWeight))
                    {
                        sWeight = "normal";
                    }

                    Standard14.FontStyleEnu ret = Standard14.FontStyleEnu.None;

                    // Matching is exact and case-sensitive, so "Italic" or "700" add no flag.
                    if (sStyle == "italic")
                    {
                        ret |= Standard14.FontStyleEnu.Italic;
                    }

                    if (sWeight == "bold")
                    {
                        ret |= Standard14.FontStyleEnu.Bold;
                    }

                    return ret;
                }
                set 
                {
                    // Both keys are always written, so a cleared flag stores "normal" rather than
                    // removing the key.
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
                    return TextDecorationContains("line-through"); 
                }
                set 
                {
                    // Underline is read first and kept, so setting one decoration does not lose
                    // the other. The value is always written in the order "line-through
                    // underline", and the key is removed when neither decoration is set.
                    string sVal = "";

                    if (value)
                    {
                        sVal = "line-through";
                    }

                    if (Underline)
                    {
                        if (value)
                        {
                            sVal += " ";
                        }

                        sVal += "underline";
                    }

                    if (!string.IsNullOrEmpty(sVal))
                    {
                        m_oStyles["text-decoration"] = sVal;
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
                    string sVal;

                    if (m_oStyles.TryGetValue("vertical-align", out sVal))
                    {
                        // The signed-zero strings written by the setters mark subscript and
                        // superscript, because parsing them would give 0 and match neither. Other
                        // values are parsed after the unit is dropped: "-3pt" gives -3, so the
                        // text is subscript.
                        switch (sVal)
                        {
                            case "+0.0pt":
                                return false;
                            case "-0.0pt":
                                return true;
                            default:
                                // float.Parse throws on a value that is not a number followed by a
                                // two-char unit.
                                return (float.Parse(sVal.Substring(0, sVal.Length - 2), PDFUtil.NFI) < 0);
                        }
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
                        // Writes "0pt", which parses to 0 and reads as neither subscript nor
                        // superscript. Because both properties share this key, this also clears a
                        // superscript.
                        m_oStyles["vertical-align"] = "0pt";
                    }
                }
            }

            public bool Superscript
            {
                get 
                {
                    string sVal;

                    if (m_oStyles.TryGetValue("vertical-align", out sVal))
                    {
                        switch (sVal)
                        {
                            case "+0.0pt":
                                return true;
                            case "-0.0pt":
                                return false;
                            default:
                                return (float.Parse(sVal.Substring(0, sVal.Length - 2), PDFUtil.NFI) > 0);
                        }
                    }

                    return false;
                }
                set 
                {
                    if (value)
                    {
                        // Setting Superscript to false writes "0pt" as well, which also clears a
                        // subscript.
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
                    string sVal;

                    if(m_oStyles.TryGetValue("color", out sVal))
                    {
                        return AElement.ParseColor(sVal);
                    }

                    return BBColor.Black;
                }
                set 
                {
                    // BitConverter gives uppercase hex pairs joined by dashes, and the dashes are
                    // removed: R 255, G 0, B 128 give "#FF0080". Only the red, green and blue
                    // bytes are stored.
                    string sVal = "#" + BitConverter.ToString(new byte[] { value.R, value.G, value.B}).Replace("-", "");
                    m_oStyles["color"] = sVal;
                }
            }

            public float TextSize
            {
                get 
                {
                     string sVal;

                     if (m_oStyles.TryGetValue("font-size", out sVal))
                     {
                         // The last two chars are dropped as the unit: "10.5pt" reads as 10.5. A
                         // missing key gives 12.
                         return float.Parse(sVal.Substring(0, sVal.Length - 2), PDFUtil.NFI);
                     }

                     return 12.0f;
                }
                set 
                {
                    string sVal = value.ToString(PDFUtil.NFI) + "pt";
                    m_oStyles["font-size"] = sVal;
                }
            }

            public bool Underline
            {
                get 
                {
                    return TextDecorationContains("underline");
                }
                set 
                {
                    string sVal = "";

                    // Mirrors the Strikethrough setter: the existing strike-through is kept, and
                    // the order stays "line-through underline".
                    bool crossedOut = Strikethrough;

                    if (crossedOut)
                    {
                        sVal = "line-through";
                    }

                    if (value)
                    {
                        if (crossedOut)
                        {
                            sVal += " ";
                        }

                        sVal += "underline";
                    }

                    if (!string.IsNullOrEmpty(sVal))
                    {
                        m_oStyles["text-decoration"] = sVal;
                    }
                    else
                    {
                        m_oStyles.Remove("text-decoration");
                    }
                }
            }

            private bool TextDecorationContains(string pKey)
            {
                string sVal;

                if (m_oStyles.TryGetValue("text-decoration", out sVal))
                {
                    // Matches whole space-separated tokens, so extra spaces are ignored and only
                    // an exact token counts.
                    string[] sParts = sVal.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var sPart in sParts)
                    {
                        if (sPart == pKey)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            public string AlignmentToString(HorizontalAlignmentEnum pAlignment)
            {
                switch(pAlignment)
                {
                    // Any value other than Right or Center, including undefined enum values, gives
                    // "left".
                    default:
                    case HorizontalAlignmentEnum.Left:
                        return "left";
                    case HorizontalAlignmentEnum.Right:
                        return "right";
                    case HorizontalAlignmentEnum.Center:
                        return "center";
                }
            }

            /// <summary>
            /// The reverse of AlignmentToString: matches only "left", "right" and "center". On failure
            /// the out value is Left and false is returned.
            /// </summary>
            public bool TryParseAlignment(string pValue, out HorizontalAlignmentEnum pAlignment)
            {
                pAlignment = HorizontalAlignmentEnum.Left;
                // Matching is case-sensitive, so "Left" fails.
                switch (pValue)
                {
                    case "left":
                        pAlignment = HorizontalAlignmentEnum.Left;
                        break;
                    case "right":
                        pAlignment = HorizontalAlignmentEnum.Right;
                        break;
                    case "center":
                        pAlignment = HorizontalAlignmentEnum.Center;
                        break;
                    default:
                        return false;
                }
                return true;
            }
        }
    }
}
