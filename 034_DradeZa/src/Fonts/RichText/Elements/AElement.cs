using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System.Text;
using DradeZa.Properties;

namespace DradeZa.Fonts.RichText.Elements
{
    /// <summary>
    /// Base class for all elements of rich text.
    /// </summary>
    public abstract class AElement
    {
        /// <summary>
        /// reference to the PDF Rich Text
        /// </summary>
        protected PDFRichText m_oPDFRichText;
        /// <summary>
        /// stores reference to parent if any
        /// </summary>
        protected AElement m_oParent;

        /// <summary>
        /// stores child objects
        /// </summary>
        protected List<AElement> m_oObjects;

        /// <summary>
        /// stores css styles
        /// </summary>
        protected Dictionary<string, string> m_oStyles;

        /// <summary>
        /// font item, analogous information to m_sFontFamily
        /// </summary>
        private AFontItem m_oFontItem;

        /// <summary>
        /// font item that gets saved before page rendering happens and restored after page rendering has happended (it is a cache without dictionary backing store length 1)
        /// </summary>
        private AFontItem m_oCachedFontForPageRender;

        /// <summary>
        /// font style
        /// </summary>
        private Standard14.FontStyleEnu m_eFontStyle;

        /// <summary>
        /// font family
        /// </summary>
        private string m_sFontFamily;

        /// <summary>
        /// stores justification for text elements as style
        /// </summary>
        /// <remarks>Using RTChar.HorizontalAlignment would be cheaper, but nobody can keep a secret :)</remarks>
        private HorizontalAlignmentEnum m_eJustification;

        /// <summary>
        /// stores the vertical justification for text elements as style
        /// </summary>
        private VerticalAlignmentEnum m_eVJustification;

        /// <summary>
        /// stores the margins, NOTE: you may be tempted to subsume this margin into the new two-component margins
        /// , but because of backwards copmatibility we must keep it BUT
        /// if a single-component margin is set then it must only override a two-component margin
        /// in the same direction
        ///  AND if only margin-left is changed then it may not override a margin all (same or opposite side)
        /// </summary>
        private float m_fMargin;
        /// <summary>
        /// determines, whether a margin is set or not
        /// </summary>
        private bool m_bMarginSet = false;

        private float _marginLeft;
        private float _marginRight;
        private float _marginTop;
        private float _marginBottom;

        private float _textIndent;

        /// <summary>
        /// font size
        /// </summary>
        private float m_fFontSize;

        /// <summary>
        /// line height in font size (1 if line height is 11pt, and the font size is 11pt,
        /// 1 is the default line height for the current font)
        /// </summary>
        private float m_fLineHeight;

        /// <summary>
        /// absolute line height
        /// </summary>
        private float m_fLineHeightAbsolute;

        private bool m_bManufactureStyle;

        private bool m_bManufactureWeight;

        /// <summary>
        /// stores color for font or pen
        /// </summary>
        private BBColor m_oColor;

        /// <summary>
        /// stores the horizontal tab interval
        /// </summary>
        protected float _tabInterval = DEFAULT_TAB_INTERVAL;
        /// <summary>
        /// stores the tab count, indicates that text following the tab should still be on the same line if possible
        /// </summary>
        protected int _tabCount;

        /// <summary>
        /// underline text element as style
        /// </summary>
        private bool m_bUnderline;

        /// <summary>
        /// line through text element as style
        /// </summary>
        private bool m_bLineThrough;

        /// <summary>
        /// textrise of rich text element as style
        /// </summary>
        private float m_fTextRise;

        private const float DEFAULT_TAB_INTERVAL = 60f;

        /// <summary>
        /// writes this element as XML
        /// </summary>
        /// <param name="pWriter">the writer to write to</param>
        internal abstract void SaveXML(XmlWriter pWriter);

        /// <summary>
        /// creates base element from an XElement
        /// </summary>
        /// <param name="pElement">the element to create this from</param>
        /// <param name="pRichText">the pdf rich text that owns this element.</param>
        /// <param name="pParent">the parent rich text element for a nested element, or null if this is a root object</param>
        public AElement(PDFRichText pRichText, AElement pParent, XElement pElement)
        {
            m_oPDFRichText = pRichText;
            m_oParent = pParent;
            m_oObjects = new List<AElement>();
            m_oStyles = new Dictionary<string, string>();

            if (pElement != null)
            {
                // Styles are read before the children are parsed, so that children can inherit
                // them. The values themselves are resolved later by ParseIndividualStyles.
                ParseStyles(pElement);
                Parse(pElement);
            }
        }

        public AElement(PDFRichText pRichText, AElement pParent)
        {
            m_oPDFRichText = pRichText;
            m_oParent = pParent;
            m_oObjects = new List<AElement>();
            m_oStyles = new Dictionary<string, string>();

            // This constructor parses the resolved styles at once. The XElement constructor defers
            // that step until its parent's Parse has finished.
            ParseIndividualStyles();
        }

        /// <summary>
        /// The Pdf Rich Text object owning this element.
        /// </summary>
        public PDFRichText RichText { get { return m_oPDFRichText; } }

        /// <summary>
        /// Clears child elements of this element
        /// </summary>
        public virtual void Clear()
        {
            m_oObjects.Clear();
        }

        /// <summary>
        /// Adds the new text element and returns it.
        /// 
        /// In contrast to the constructor of a text element, this function only
        /// adds the text element to the visible rich text, but doesn't set any styles
        /// on the text element itself (again, contrary to the constructor).
        /// </summary>
        /// <returns>The new text element.</returns>
        public TextElement AddTextElement()
        {
            TextElement textElement = new TextElement(m_oPDFRichText, this);
            m_oObjects.Add(textElement);
            return textElement;
        }

        /// <summary>
        /// inserts a new element after a specified target element.
        /// </summary>
        /// <param name="pTarget">the target element after which the new element is to be inserted.</param>
        /// <param name="pNewElement">the new element.</param>
        internal void InsertAfter(AElement pTarget, AElement pNewElement)
        {
            int index = m_oObjects.IndexOf(pTarget);
            // If the target is not a direct child, nothing is inserted.
            if (index < 0)
                return;
            m_oObjects.Insert(index + 1, pNewElement);
        }

        /// <summary>
        /// inserts a new element before a specified target element
        /// </summary>
        /// <param name="pTarget">the target element before which the new element is to be inserted.</param>
        /// <param name="pNewElement">the new element.</param>
        internal void InsertBefore(AElement pTarget, AElement pNewElement)
        {
            int index = m_oObjects.IndexOf(pTarget);
            if (index < 0)
                return;
            m_oObjects.Insert(index, pNewElement);
        }

        /// <summary>
        /// Add an element to the end of this element's object list
        /// Note: This is NOT append - a new paragraph or anything will not be put in.
        /// </summary>
        /// <param name="pElement">the element to add.</param>
        internal void Add(AElement pElement)
        {
            m_oObjects.Add(pElement);
        }

        /// <summary>
        /// Gets the parent of this element, or null if this is the root element.
        /// </summary>
        public AElement Parent
        {
            get { return m_oParent; }
            internal set { m_oParent = value; }
        }

        /// <summary>
        /// Gets the styles for this element.
        /// </summary>
        internal Dictionary<string, string> Styles { get { return m_oStyles; } }

        /// <summary>
        /// Gets the child elements for this element.
        /// 
        /// To modify the list, use the other functions for this class.
        /// </summary>
        public List<AElement> Children { get { return m_oObjects; } }

        /// <summary>
        /// Returns true if this element must be bold, but the font can neither generate a true-type bold
        /// font, nor map to an existing standard 14 bold font.
        /// </summary>
        public virtual bool ForceBold { get { return m_bManufactureWeight; } }

        /// <summary>
        /// Returns true if this element must be italic, but the font can neither generate a true-type italic
        /// font, nor map to an existing standard 14 italic font.
        /// </summary>
        public virtual bool ForceItalic { get { return m_bManufactureStyle; } }

        /// <summary>
        /// returns deep copy of all current styles and their values for this element and all parents in element chain
        /// </summary>
        /// <returns>the styles by name</returns>
        public Dictionary<string, string> GetAllStyles()
        {
            var result = new Dictionary<string, string>(m_oStyles);

            // Inherited values overwrite the local copy, so keys that no level defines map to null
            // rather than being absent.
            result["text-align"] = GetStyle("text-align");
            result["text-valign"] = GetStyle("text-valign");
            result["line-height"] = GetStyle("line-height");
            result["vertical-align"] = GetStyle("vertical-align");
            result["font-size"] = GetStyle("font-size");
            result["font-style"] = GetStyle("font-style");
            result["font-weight"] = GetStyle("font-weight");
            result["font-family"] = GetStyle("font-family");
            result["font"] = GetStyle("font");
            result["color"] = GetStyle("color");
            result["text-decoration"] = GetStyle("text-decoration");
            result["text-indent"] = GetStyle("text-indent");
            result["font-stretch"] = GetStyle("font-stretch");
            result["margin"] = GetStyle("margin");
            result["margin-left"] = GetStyle("margin-left");
            result["margin-right"] = GetStyle("margin-right");
            result["margin-top"] = GetStyle("margin-top");
            result["margin-bottom"] = GetStyle("margin-bottom");
            result["tab-interval"] = GetStyle("tab-interval");
            result["tab-stops"] = GetStyle("tab-stops");
            result["xfa-tab-count"] = GetStyle("xfa-tab-count");

            return result;
        }


        /// <summary>
        /// Returns font size
        /// </summary>
        virtual public float FontSize
        {
            get { return m_fFontSize; }
            set
            {
                m_fFontSize = value;

                // Changing the size rewrites line-height as absolute points from the current
                // ratio. For example, 12pt × 1 × 1.2 leading gives "14.4pt", so a later parse
                // yields the same ratio.
                m_fLineHeightAbsolute = m_fFontSize * m_fLineHeight * m_oPDFRichText.DefaultLeadingRatio;
                this.SetStyle("line-height", m_fLineHeightAbsolute.ToString(PDFUtil.NFI) + "pt");

                // Try to see if there's an old-style font-family specifier, if so, are we going to use the
                // newer "font" style specifier?  UpdateFontStyle will still use the fallback "font-size" or
                // "font-family" values if there's no "font" that we can muck with directly.
                if (CheckFontStyleExists())
                    this.UpdateFontStyle(this.Italic, this.Bold, m_fFontSize, m_sFontFamily);
                else
                {
                    this.SetStyle("font-size", m_fFontSize.ToString(PDFUtil.NFI) + "pt");
                }
            }
        }

        /// <summary>
        /// Returns the font size adjusted with respect to the amount the text is elevated by.
        /// </summary>
        public float AdjustedFontSize
        {
            get
            {
                float riseValue = this.TextRise;
                float fontSize = this.FontSize;
                if (riseValue == 0.0)
                    return fontSize;

                // The original superscript/subscript forms simply halved the font size, instead of the current implementation
                // using a value based on the current font size.  Simply replacing the /2 with a multiplication there should
                // conceptually work similarly, but makes no sense for compatibility since the above "FontSize" based math causes
                // it to go further than the expected 50%.
                return fontSize / 2;
            }
        }

        /// <summary>
        /// Returns font item, should only be called after a call to SetFontItem
        /// </summary>
        /// <remarks>This merely returns the variable.  (It used to merely return it, even the getter!)</remarks>
        virtual public AFontItem FontItem
        {
            get { return m_oFontItem; }
        }

        /// <summary>
        /// Changes the font, whilst keeping the size, as well as bold and italic applications.
        /// 
        /// For example, if the current text is Times New Roman, bold, italic, 12pt, then if Arial is applied,
        /// the output will be Arial, bold, italic, 12pt.  The reverse will switch back to Times New Roman, bold,
        /// italic, 12pt.
        /// </summary>
        /// <param name="pFontItem">The font item to set to.</param>
        virtual public void SetFontItem(AFontItem pFontItem)
        {
            this.SetFontItem(pFontItem, true);
        }

        /// <summary>
        /// Changes the font, whilst keeping the size, as well as bold and italic applications.
        /// 
        /// For example, if the current text is Times New Roman, bold, italic, 12pt, then if Arial is applied,
        /// the output will be Arial, bold, italic, 12pt.  The reverse will switch back to Times New Roman, bold,
        /// italic, 12pt.
        /// </summary>
        /// <param name="pFontItem">The font item to set to.</param>
        /// <param name="pUseStoredFontItems">Whether or not to search for matching locally installed fonts.</param>
        virtual public void SetFontItem(AFontItem pFontItem, bool pUseStoredFontItems)
        {
            // The PostScript name is used when there is no family name. A family containing spaces
            // is quoted so the "font" splitter keeps it as one part.
            string sFamily = pFontItem.FamilyName;
            if (sFamily == null)
                sFamily = pFontItem.PostscriptName;

            if (sFamily.Contains(" "))
            {
                var oCurChar = new StringBuilder();
                oCurChar.Append("'");
                oCurChar.Append(sFamily);
                oCurChar.Append("'");
                sFamily = oCurChar.ToString();
            }

            // Try to see if there's an old-style font-family specifier, if so, are we going to use the
            // newer "font" style specifier?  UpdateFontStyle will still use the fallback "font-size" or
            // "font-family" values if there's no "font" that we can muck with directly.
            if (CheckFontStyleExists())
                this.UpdateFontStyle(this.Italic, this.Bold, m_fFontSize, sFamily);
            else
            {
                this.SetStyle("font-family", sFamily);
            }

            bool bGoodMatch;
            // The match result is stored, but the good-match flag is ignored.
            m_oFontItem = this.ParseFont(pUseStoredFontItems, true, out bGoodMatch);
        }

        /// <summary>
        /// Attempts to set the new font, using the "internal" style elements "font", instead of "font-style"/"font-weight".
        /// 
        /// --New--
        /// Use this as new functions as props get wired to use it instead of "weight" or "style" so there's no translation needed there.
        /// 
        /// 
        /// --Old--
        /// 
        /// These can be converted into new calls once they are fully wired too.
        /// 
        /// 
        /// </summary>
        /// <param name="pItalic"></param>
        /// <param name="pBold"></param>
        /// <param name="pFontSize"></param>
        /// <param name="pFontFamily"></param>
        protected void UpdateFontStyle(bool pItalic, bool pBold, float pFontSize, string pFontFamily)
        {
            // A null part is simply left out of the shorthand. For example, bold 12pt Arial gives
            // "bold 12pt Arial", with no "normal" placeholders.
            string italic = pItalic ? "italic" : null;
            string bold = pBold ? "bold" : null;

            // We'll remove conflicting values as to keep the CSS correct.
            Dictionary<string, string> styles = m_oStyles;

            // The legacy keys are removed so they cannot conflict with "font" at the same level.
            // At equal distance, "font" would win anyway.
            styles.Remove("font-weight");
            styles.Remove("font-style");
            styles.Remove("font-family");
            styles.Remove("font-size");

            // New format:  font-style [font-weight] font-size [/line-height] font-family (must be in order)

            StringBuilder font = new StringBuilder();

            if (italic != null)
            {
                font.Append(italic);
                font.Append(" ");
            }

            if (bold != null)
            {
                font.Append(bold);
                font.Append(" ");
            }

            font.Append(pFontSize.ToString(PDFUtil.NFI));
            font.Append("pt ");

            // family names with spaces should be surrounded with single quotes
            if (pFontFamily.Contains(" ") && !pFontFamily.StartsWith("'") && !pFontFamily.EndsWith("'"))
                pFontFamily = "'" + pFontFamily + "'";

            font.Append(pFontFamily);

            m_sFontFamily = pFontFamily;
            m_eFontStyle = Standard14.FontStyleEnu.None;
            if (pBold)
                m_eFontStyle |= Standard14.FontStyleEnu.Bold;
            if (pItalic)
                m_eFontStyle |= Standard14.FontStyleEnu.Italic;

            SetStyle("font", font.ToString());
        }

        /// <summary>
        /// Returns true if a "font" style was ever specified, otherwise "font-family" style was also not specified.
        /// 
        /// --New--
        /// Use this to determine if the new "font" style exists yet (legacy has "font-style", "font-weight", "font-size", and "font-family")
        /// </summary>
        /// <returns></returns>
        protected bool CheckFontStyleExists()
        {
            int distance;
            // A distance of 1 means the "font" style is set on this element's own dictionary. A
            // "font" inherited from a parent does not count, so setters then write the separate
            // legacy keys instead.
            return (GetStyle("font", out distance) != null && distance == 1);
        }

        internal void CascadeReloadFontForPageRender()
        {
            // Only one saved font is kept. Calling this twice before a reset would overwrite the
            // saved font with the render font.
            m_oCachedFontForPageRender = m_oFontItem;

            bool bGoodMatch;
            // The font is matched without stored font items and without saving the result. The
            // previous item is restored by ResetFontAfterPageRender.
            m_oFontItem = this.ParseFont(false, false, out bGoodMatch);

            foreach (AElement oChild in this.m_oObjects)
                oChild.CascadeReloadFontForPageRender();
        }

        /// <summary>
        /// After page rendering this gets called by PDFRichText.Dispose() to reset the fonts back to what they were
        /// before the full layout, which lets us garbage collect the fonts before we do the other elements.
        /// </summary>
        internal void ResetFontAfterPageRender()
        {
            // This restores the font saved by CascadeReloadFontForPageRender. If no reload
            // happened, that saved value is null.
            m_oFontItem = m_oCachedFontForPageRender;

            foreach (AElement oChild in this.m_oObjects)
                oChild.ResetFontAfterPageRender();
        }
        
        internal virtual void CascadeFontEmbedUpdate(Dictionary<AFontItem, AFontItem> pFontHash, List<AFontItem> pUsedFonts)
        {
            AFontItem oNewRef;
            // Elements whose font is in the map are moved to the replacement item. Every element's
            // font, including a null one, is recorded once in the list of used fonts.
            if ((m_oFontItem != null) && (pFontHash.TryGetValue(m_oFontItem, out oNewRef)))
                m_oFontItem = oNewRef;

            if (!pUsedFonts.Contains(this.m_oFontItem))
                pUsedFonts.Add(this.m_oFontItem);

            foreach (AElement oChild in m_oObjects)
                oChild.CascadeFontEmbedUpdate(pFontHash, pUsedFonts);
        }

        /// <summary>
        /// Returns and sets font style
        /// </summary>
        virtual public Standard14.FontStyleEnu FontStyle
        {
            get { return m_eFontStyle; }
            set
            {
                bool bItalic = ((value & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic);
                bool bBold = ((value & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold);

                bool fontStyleExists = CheckFontStyleExists();
                // When this element has its own "font" shorthand, the whole shorthand is
                // rewritten. Otherwise only the keys that change are written, so inherited values
                // are not copied locally.
                if (fontStyleExists)
                {
                    this.UpdateFontStyle(bItalic, bBold, m_fFontSize, m_sFontFamily);
                }
                else
                {
                    // Leave this out to prevent redundant styles clogging up the dictionary
                    // and making us think there are property overrides where there are none,
                    // which specificially leads to mysterious color and size changes when
                    // copying and pasting.
                    if (bItalic != this.Italic)
                        this.SetStyle("font-style", bItalic ? "italic" : "normal");

                    if (bBold != this.Bold)
                        this.SetStyle("font-weight", bBold ? "bold" : "normal");
                }

                bool bGoodMatch;
                m_oFontItem = this.ParseFont(true, true, out bGoodMatch);
            }
        }

        /// <summary>
        /// Returns font family
        /// </summary>
        virtual public string FontFamily
        {
            get { return m_sFontFamily; }
        }


        internal void ParseFontStyle(out string pFamily, out string pStyle, out string pWeight, out float pSize)
        {
            // parse the 'font' for the new single style version, 
            // new: 
            //      font-style font-weight font-size font-family
            //      italic bold 13pt Arial
            int distanceFont;
            string sFont = this.GetStyle("font", out distanceFont);

            int distanceStyle;
            pStyle = this.GetStyle("font-style", out distanceStyle);

            int distanceWeight;
            pWeight = this.GetStyle("font-weight", out distanceWeight);

            int distanceSize;
            string sFontSize = this.GetStyle("font-size", out distanceSize);

            int distanceFamily;
            string sFontFamily = this.GetStyle("font-family", out distanceFamily);

            // We have the option to replace Arial with Helvetica.
            if ((m_oPDFRichText.ForceHelvetica) && (distanceFont == 1))
            {
                if (sFont.Contains("Arial"))
                    sFont = sFont.Replace("Arial", "Helvetica");
                this.SetStyle("font", sFont);
            }

            // parts of the 'font' style override the separate styles unless those are found closer in the hierarchy

            string sLocalStyleForFontKey = null;
            string sLocalWeightForFontKey = null;

            string sLocalFontSize = null;
            string sLocalFontFamily = null;

            if (sFont != null)
            {
                // Split the 'font' style into its parts at spaces, keeping quoted family names together.
                List<string> oPartList = new List<string>();
                StringBuilder oCurPart = new StringBuilder();
                bool bInsideQuotedSpacing = false;
                foreach (char c in sFont)
                {
                    switch (c)
                    {
                        case ' ':
                            // This is a space, unless we're inside quotes, in which case we should throw it back in to buffer...
                            if (bInsideQuotedSpacing)
                            {
                                oCurPart.Append(c);
                                continue;
                            }

                            if (oCurPart.Length > 0)
                            {
                                oPartList.Add(oCurPart.ToString());
                                oCurPart.Length = 0;
                            }

                            // Otherwise, it's basically useless, so throw it away.

                            continue;

                        // The quote stays in the part, so a quoted family keeps its quotes here.
                        // They are stripped later by the split on quote and comma.
                        case '\'':
                            // A quote - single only apparently - is a toggle to sense when we're inside quotes...
                            if (bInsideQuotedSpacing is true)
                                bInsideQuotedSpacing = false;
                            else
                                bInsideQuotedSpacing = true;
                            oCurPart.Append(c);
                            continue;

                        default:
                            // Its just part of the name, so add it in.

                            oCurPart.Append(c);
                            break;
                    }
                }

                // Add the remaining chars as a part.
                if (oCurPart.Length > 0)
                    oPartList.Add(oCurPart.ToString());

                // Now we should have the legit parts, but we still need to discern what order they appear in.
                // The CSS part allows someone provides the parts in any other location, so this isn't quite like it.  I imagine this shouldn't be a big deal though.

                if (oPartList.Count > 0)
                {
                    foreach (string sPartKey in oPartList)
                    {
                        switch (sPartKey)
                        {
                            // The first "normal" in the list is taken as the style and a second as
                            // the weight. This follows the order "font-style font-weight size
                            // family" that UpdateFontStyle writes.
                            case "normal":
                                if (sLocalStyleForFontKey == null)
                                    sLocalStyleForFontKey = sPartKey;
                                else
                                    sLocalWeightForFontKey = sPartKey;
                                break;

                            case "italic":
                                sLocalStyleForFontKey = sPartKey;
                                break;

                            case "bold":
                            case "100":
                            case "200":
                            case "300":
                            case "400":
                            case "500":
                            case "600":
                            case "700":
                            case "800":
                            case "900":
                                // Our quick font weight class isn't numeric, but we should allow aliases to 100, 200, 300, ..., 800, 900.
                                sLocalWeightForFontKey = sPartKey;
                                break;

                            default:

                                // A part is a size only when it starts with a digit and ends in
                                // "pt". Any other unknown part is taken as the family, and a later
                                // such part replaces an earlier one.
                                if (sPartKey.EndsWith("pt") && char.IsDigit(sPartKey[0]))
                                    sLocalFontSize = sPartKey;
                                else
                                    sLocalFontFamily = sPartKey;
                                break;
                        }
                    }
                }
            }

            // The parts of "font" win only when "font" was found at the same or a closer level
            // than the separate key. For example, "font" on this element (distance 1) beats
            // "font-weight" on the parent (distance 2), but a local "font-weight" beats an
            // inherited "font".
            if (distanceFont <= distanceStyle && sLocalStyleForFontKey != null)
                pStyle = sLocalStyleForFontKey;

            if (distanceFont <= distanceWeight && sLocalWeightForFontKey != null)
                pWeight = sLocalWeightForFontKey;

            if (distanceFont <= distanceSize && sLocalFontSize != null)
                sFontSize = sLocalFontSize;

            if (distanceFont <= distanceFamily && sLocalFontFamily != null)
                sFontFamily = sLocalFontFamily;

            // Elements that imply bold or italic override the parsed values.
            if (ImplicitBold)
                pWeight = "bold";

            // Same as above.
            if (ImplicitItalic)
                pStyle = "italic";

            // The last two characters are cut off without checking that they are "pt". A size with
            // no unit, such as "12", becomes "1", and a null size from no level throws.
            sFontSize = sFontSize.Substring(0, sFontSize.Length - 2);
            // Math.Abs turns a negative size into a positive one. A value ParseFloat cannot read
            // gives 0.
            pSize = Math.Abs(ParseFloat(sFontSize));

            // Only the first family in a quoted or comma-separated list is kept, and the quotes
            // are stripped. For example, "'Times New Roman',serif" gives "Times New Roman".
            var oSplitFamily = sFontFamily.Split(new char[] { '\'', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (oSplitFamily.Length > 0)
                pFamily = oSplitFamily[0];
            else
                pFamily = "Helvetica";
        }
        
        internal AFontItem ParseFont(bool pUseStoredFontItems, bool pSaveResult, out bool pGoodMatch)
        {
            // Compute the font style
            string sFamily, sStyle, sWeight;
            float fSize;
            ParseFontStyle(out sFamily, out sStyle, out sWeight, out fSize);
            m_eFontStyle = Standard14.FontStyleEnu.None;
            switch (sWeight)
            {
                // Let the presentation tell us that we're bold.
                case "bold":
                    m_eFontStyle |= Standard14.FontStyleEnu.Bold;
                    break;

                default:
                    {
                        int nFontWeight;
                        // A numeric weight counts as bold only above 400. For example, "500" and
                        // "700" are bold and "400" is not. Other text, including null, stays
                        // non-bold.
                        if (int.TryParse(sWeight, out nFontWeight) == true)
                        {
                            //parse the font weight to determine if it is bold; bold is usually 700
                            if (nFontWeight > 400)
                                m_eFontStyle |= Standard14.FontStyleEnu.Bold;
                        }
                    }
                    break;

                // Default to normal... (weird legacy value)
                case "normal":
                    break;
            }

            // Let the presentation tell us that we're italic.
            if (sStyle == "italic")
                m_eFontStyle |= Standard14.FontStyleEnu.Italic;

            // Compute the font size
            m_fFontSize = fSize;

            // Compute the font family
            m_sFontFamily = sFamily;

            HashSet<char> oUsedCharSet = new HashSet<char>();
            // Only characters of descendants that resolve to the same family, style and weight are
            // collected for matching.
            foreach (AElement oElem in m_oObjects)
                oElem.BuildUsedCharactersByFont(oUsedCharSet, sFamily, sStyle, sWeight);

            // MatchFont also sets m_bManufactureStyle and m_bManufactureWeight, which ForceItalic
            // and ForceBold return.
            return m_oPDFRichText.MatchFont(pUseStoredFontItems, oUsedCharSet, sStyle, sWeight, this.m_sFontFamily, pSaveResult, out m_bManufactureStyle, out m_bManufactureWeight, out pGoodMatch);
        }

        internal virtual void BuildUsedCharactersByFont(HashSet<char> pCharSet, string pFamily, string pStyle, string pWeight)
        {
            // Compute the font style
            string sFamily, sStyle, sWeight;
            float fSize;
            ParseFontStyle(out sFamily, out sStyle, out sWeight, out fSize);
            // This compares the raw parsed strings. A child that differs only in how the same
            // weight is written, such as "bold" against "700", is treated as another font and its
            // subtree is skipped.
            if (pFamily != sFamily || pStyle != sStyle || pWeight != sWeight)
                return;

            foreach (AElement oElem in m_oObjects)
                oElem.BuildUsedCharactersByFont(pCharSet, pFamily, pStyle, pWeight);
        }

        /// <summary>
        /// Returns true if this element has italics
        /// </summary>
        public bool Italic
        {
            get { return ((m_eFontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic); }
        }

        /// <summary>
        /// Returns true if this element is bold
        /// </summary>
        public bool Bold
        {
            get { return ((m_eFontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold); }
        }

        /// <summary>
        /// Gets whether this element implictly caused the bold style to be applied instead of explicitly by the user.
        /// </summary>
        public virtual bool ImplicitBold
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether this element implictly caused the italic style to be applied instead of explicitly by the user.
        /// </summary>
        public virtual bool ImplicitItalic
        {
            get { return false; }
        }

        /// <summary>
        /// Returns text rise amount
        /// </summary>
        public virtual float TextRise
        {
            get { return m_fTextRise; }
        }

        /// <summary>
        /// Returns and sets if subscript is to be applied
        /// </summary>
        public virtual bool Subscript
        {
            get { return m_fTextRise < 0; }
            set
            {
                if (value)
                {
                    m_fTextRise = -m_fFontSize * 0.125f;
                    // The marker string, not the computed rise, is what gets stored. Re-parsing
                    // therefore recomputes the rise from the font size at that time.
                    SetStyle("vertical-align", "-0.0pt");
                }
                else
                {
                    m_fTextRise = 0;
                    SetStyle("vertical-align", "0pt");
                }
            }
        }

        /// <summary>
        /// Returns and sets if superscript is to be applied
        /// </summary>
        public virtual bool Superscript
        {
            get { return m_fTextRise > 0; }
            set
            {
                if (value)
                {
                    m_fTextRise = m_fFontSize * .40f;
                    SetStyle("vertical-align", "+0.0pt");
                }
                else
                {
                    m_fTextRise = 0;
                    SetStyle("vertical-align", "0pt");
                }
            }
        }

        /// <summary>
        /// Returns and sets horizontal alignment
        /// </summary>
        public virtual HorizontalAlignmentEnum Justification
        {
            get
            {
                return m_eJustification;
            }

            set
            {
                m_eJustification = value;

                string oJustify = null;
                switch (m_eJustification)
                {
                    case HorizontalAlignmentEnum.Left: oJustify = "left"; break;
                    case HorizontalAlignmentEnum.Right: oJustify = "right"; break;
                    case HorizontalAlignmentEnum.Center: oJustify = "center"; break;
                }
                // Any other alignment value, such as justified, stores a null "text-align"
                // locally. That null then stops the lookup from reaching a parent value.
                SetStyle("text-align", oJustify);
            }
        }

        /// <summary>
        /// Returns and sets vertical alignment
        /// </summary>
        public virtual VerticalAlignmentEnum VJustification
        {
            get
            {
                return m_eVJustification;
            }
            set
            {
                m_eVJustification = value;

                string oJustify = null;
                switch (m_eVJustification)
                {
                    case VerticalAlignmentEnum.Top: oJustify = "top"; break;
                    case VerticalAlignmentEnum.Bottom: oJustify = "bottom"; break;
                    case VerticalAlignmentEnum.Middle: oJustify = "middle"; break;
                }
                // Any other value stores a null "text-valign" locally, which likewise shadows a
                // parent value.
                SetStyle("text-valign", oJustify);
            }
        }

        /// <summary>
        /// Returns the set margin
        /// </summary>
        public virtual float Margin
        {
            get { return m_fMargin; }
            set
            {
                m_fMargin = value;
                m_bMarginSet = true;
                SetStyle("margin", m_fMargin.ToString(PDFUtil.NFI) + "pt");
            }
        }

        /// <summary>
        /// determines, whether a margin is set or not
        /// </summary>
        public virtual bool MarginSet { get { return m_bMarginSet; } }

        /// <summary>
        /// left margin
        /// </summary>
        public virtual float MarginLeft {
            get { return _marginLeft; }
            set
            {
                _marginLeft = value;
                SetStyle("margin-left", _marginLeft.ToString(PDFUtil.NFI) + "pt");
            }
        }

        /// <summary>
        /// right margin
        /// </summary>
        public virtual float MarginRight
        {
            get { return _marginRight; }
            set
            {
                _marginRight = value;
                SetStyle("margin-right", _marginRight.ToString(PDFUtil.NFI) + "pt");
            }
        }

        /// <summary>
        /// top margin
        /// </summary>
        public virtual float MarginTop
        {
            get { return _marginTop; }
            set
            {
                _marginTop = value;
                SetStyle("margin-top", _marginTop.ToString(PDFUtil.NFI) + "pt");
            }
        }

        /// <summary>
        /// bottom margin
        /// </summary>
        public virtual float MarginBottom
        {
            get { return _marginBottom; }
            set
            {
                _marginBottom = value;
                SetStyle("margin-bottom", _marginBottom.ToString(PDFUtil.NFI) + "pt");
            }
        }

        /// <summary>
        /// parses the margin
        /// </summary>
        private void ParseMargin()
        {
            this.m_fMargin = 0;
            this.m_bMarginSet = false;

            string sStyle = this.GetStyle("margin");
            if (!String.IsNullOrEmpty(sStyle))
            {
                // The "pt" unit is optional here. Unreadable text gives 0 through ParseFloat, but
                // the margin still counts as set.
                if (sStyle.EndsWith("pt"))
                    sStyle = sStyle.Substring(0, sStyle.Length - 2);

                m_fMargin = ParseFloat(sStyle);
                m_bMarginSet = true;
            }

            this._marginLeft = 0;
            sStyle = this.GetStyle("margin-left");
            if (!String.IsNullOrEmpty(sStyle))
            {
                if (sStyle.EndsWith("pt"))
                    sStyle = sStyle.Substring(0, sStyle.Length - 2);

                _marginLeft = ParseFloat(sStyle);
            }

            this._marginRight = 0;
            sStyle = this.GetStyle("margin-right");
            if (!String.IsNullOrEmpty(sStyle))
            {
                if (sStyle.EndsWith("pt"))
                    sStyle = sStyle.Substring(0, sStyle.Length - 2);

                _marginRight = ParseFloat(sStyle);
            }

            this._marginTop = 0;
            sStyle = this.GetStyle("margin-top");
            if (!String.IsNullOrEmpty(sStyle))
            {
                if (sStyle.EndsWith("pt"))
                    sStyle = sStyle.Substring(0, sStyle.Length - 2);

                _marginTop = ParseFloat(sStyle);
            }

            this._marginBottom = 0;
            sStyle = this.GetStyle("margin-bottom");
            if (!String.IsNullOrEmpty(sStyle))
            {
                if (sStyle.EndsWith("pt"))
                    sStyle = sStyle.Substring(0, sStyle.Length - 2);

                _marginBottom = ParseFloat(sStyle);
            }
        }

        /// <summary>
        /// Returns text indent for this element
        /// </summary>
        public virtual float TabIndent { get { return 0; } }

        /// <summary>
        /// Returns interval (in points) for tabs
        /// </summary>
        public virtual float TabInterval
        {
            get { return _tabInterval; }
            set
            {
                _tabInterval = value;
                SetStyle("tab-interval", _tabInterval.ToString(PDFUtil.NFI) + "pt");
            }
        }

        /// <summary>
        /// Returns the amount of tabs that can cause an element to go screwy if there is no line break.
        /// </summary>
        public virtual int TabCount
        {
            get { return _tabCount; }
            set
            {
                _tabCount = value;
                SetStyle("xfa-tab-count", _tabCount.ToString(PDFUtil.NFI));
            }
        }

        /// <summary>
        /// Parses the tab interval and tab count
        /// </summary>
        protected virtual void ParseTab()
        {
            string sVal = this.GetStyle("tab-interval");
            try
            {
                if (!String.IsNullOrEmpty(sVal))
                {
                    //tab-interval for XFA could also be set in inch (see XFA documentation)
                    if (sVal.EndsWith("pt"))
                    {
                        string sValue = sVal.Substring(0, sVal.Length - 2);
                        _tabInterval = ParseFloat(sValue);
                    }
                    else if (sVal.EndsWith("in"))
                    {
                        // Inch values are converted at 72 points per inch. For example, "0.5in"
                        // gives 36pt. Other units leave the interval as it was.
                        _tabInterval = ParseFloat(sVal.Substring(0, sVal.Length - 2)) * 72.0f; // 72 points == 1 inch
                    }
                }
            }
            catch (Exception)
            {
                _tabInterval = DEFAULT_TAB_INTERVAL;
            }

            string sCount = this.GetStyle("xfa-tab-count");
            try
            {
                if (!String.IsNullOrEmpty(sCount))
                {
                    // A count style that is present still yields 0, and an absent one leaves the
                    // earlier value unchanged.
                    _tabCount = 0;
                }
            }
            catch (Exception)
            {
                _tabCount = 0;
            }
        }

        /// <summary>
        /// returns and sets the LineHeight for this element
        /// </summary>
        virtual public float LineHeight
        {
            get { return m_fLineHeight; }
            set
            {
                m_fLineHeight = value;
                m_fLineHeightAbsolute = m_fFontSize * m_fLineHeight * m_oPDFRichText.DefaultLeadingRatio;
                SetStyle("line-height", m_fLineHeightAbsolute.ToString(PDFUtil.NFI) + "pt");
            }
        }

        /// <summary>
        /// Line height if specified absolutely.
        /// </summary>
        virtual internal float LineHeightAbsolute
        {
            get { return m_fLineHeightAbsolute; }
        }


        /// <summary>
        /// This must run after ParseFont, because m_fFontSize is used to convert between the ratio
        /// and the absolute height.
        /// </summary>
        private void ParseLineHeight()
        {
            //local line height
            m_fLineHeight = 1;

            string sVal = GetStyle("line-height");
            // When no level has a line height, the ratio resets to 1 but m_fLineHeightAbsolute
            // keeps its previous value.
            if (String.IsNullOrEmpty(sVal))
                return;

            // normal is not specified but is a valid value.

            if (sVal.ToLower() == "normal")
            {
                m_fLineHeight = 1;
                m_fLineHeightAbsolute = m_fFontSize * m_oPDFRichText.DefaultLeadingRatio;
                return;
            }

            if (sVal.EndsWith("pt"))
            {
                string sValue = sVal.Substring(0, sVal.Length - 2);
                m_fLineHeightAbsolute = ParseFloat(sValue);
                // This converts an absolute "pt" height back to a ratio. For example, 13.2pt with
                // an 11pt font and a leading ratio of 1.2 gives 13.2 / 11 / 1.2 = 1. A font size
                // of 0 gives an infinite or NaN ratio.
                m_fLineHeight = m_fLineHeightAbsolute / m_fFontSize / m_oPDFRichText.DefaultLeadingRatio;
                return;
            }

            m_fLineHeight = ParseFloat(sVal);
            m_fLineHeightAbsolute = m_fLineHeight * m_fFontSize * m_oPDFRichText.DefaultLeadingRatio;
        }

        /// <summary>
        /// Returns and sets the color for this element
        /// </summary>
        virtual public BBColor Color
        {
            get { return m_oColor; }
            set
            {
                m_oColor = value;
                // This writes six hex digits for RGB, which is the form ParseColor reads back.
                // Alpha is dropped.
                string sColor = "#" + BitConverter.ToString(new byte[] { m_oColor.R, m_oColor.G, m_oColor.B }).Replace("-", "");
                SetStyle("color", sColor);
            }
        }

        private void ParseColor()
        {
            string sColor = this.GetStyle("color");
            m_oColor = ParseColor(sColor);
        }

        internal static BBColor ParseColor(string pColor)
        {
            try
            {
                // Spaces in a seven-character hex color are read as zeros. For example, "# F 0 A"
                // becomes "#0F000A".
                if (pColor.StartsWith("#") && pColor.Length == 7)
                {
                    pColor = pColor.Replace(' ', '0');

                    string sR = pColor.Substring(1, 2);
                    string sG = pColor.Substring(3, 2);
                    string sB = pColor.Substring(5, 2);

                    byte bR = byte.Parse(sR, System.Globalization.NumberStyles.HexNumber);
                    byte bG = byte.Parse(sG, System.Globalization.NumberStyles.HexNumber);
                    byte bB = byte.Parse(sB, System.Globalization.NumberStyles.HexNumber);

                    return BBColor.FromArgb(bR, bG, bB);
                }

                if (pColor.StartsWith("rgb"))
                {
                    int iPos = pColor.IndexOf('(') + 1;
                    // The rgb() form expects each channel from 0 to 1, which is scaled by 255. For
                    // example, "rgb(1,0.5,0)" gives 255, 127, 0. Values above 1 wrap when cast to
                    // byte.
                    string oVal = pColor.Substring(iPos, pColor.Length - 4).TrimEnd(')');
                    string[] oValues = oVal.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    float fR = ParseFloat(oValues[0]);
                    float fG = ParseFloat(oValues[1]);
                    float fB = ParseFloat(oValues[2]);

                    return BBColor.FromArgb((byte)(fR * 255.0f), (byte)(fG * 255.0f), (byte)(fB * 255.0f));
                }
                throw new InvalidOperationException(Resources.ErrMsgRichTextColorFormatInvalid + pColor);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            // Any unreadable color, including a null one, is reported and falls back to black.
            return BBColor.Black;
        }

        /// <summary>
        /// Returns and sets if underline is to be applied
        /// </summary>
        virtual public bool Underline
        {
            get { return m_bUnderline; }
            set
            {
                m_bUnderline = value;
                UpdateTextDectoration();
            }
        }

        /// <summary>
        /// Returns and sets if line-through is to be applied
        /// </summary>
        virtual public bool LineThrough
        {
            get { return m_bLineThrough; }
            set
            {
                m_bLineThrough = value;
                UpdateTextDectoration();
            }
        }

        private void UpdateTextDectoration()
        {
            StringBuilder sStyle = new StringBuilder();

            if (m_bUnderline)
            {
                sStyle.Append("underline");
                if (m_bLineThrough)
                    sStyle.Append(" line-through");
            }
            else if (m_bLineThrough)
                sStyle.Append("line-through");
            else
                sStyle.Append("none");

            SetStyle("text-decoration", sStyle.ToString());
        }

        private void ParseTextDecoration()
        {
            m_bLineThrough = false;
            m_bUnderline = false;

            string sDec = this.GetStyle("text-decoration");

            if (sDec == null || sDec == "")
                return;

            string[] oDecs = sDec.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string sSplitDec in oDecs)
            {
                switch (sSplitDec)
                {
                    case "underline":
                        m_bUnderline = true;
                        break;

                    case "line-through":
                        m_bLineThrough = true;
                        break;

                    // "none" clears only the flags set by parts before it. In "none underline",
                    // the underline still applies.
                    case "none":
                        m_bLineThrough = m_bUnderline = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns and sets the textindent
        /// </summary>
        virtual public float TextIndent {
            get { return _textIndent; }
            set
            {
                _textIndent = value;
                SetStyle("text-indent", _textIndent.ToString(PDFUtil.NFI) + "pt");
            }
        }


        /// <summary>
        /// Parses the textindent
        /// </summary>
        private void ParseTextIndent()
        {
            string sVal = this.GetStyle("text-indent");
            if (String.IsNullOrEmpty(sVal))
                return;

            switch (sVal.ToLower())
            {
                // all of the following are valid css/xfa VALUES for the text-indent attribute
                case "initial":
                    _textIndent = 0;
                    return;
                case "inherit":
                    // "inherit" copies the parent's already-parsed indent. On a root element the
                    // parent is null and this throws.
                    _textIndent = this.Parent.TextIndent;
                    return;
                default:
                    if (sVal.EndsWith("pt"))
                    {
                        string sValue = sVal.Substring(0, sVal.Length - 2);
                        _textIndent = ParseFloat(sValue);
                        return;
                    }
                    break;
            }

            // none of the above
            try
            {
                _textIndent = ParseFloat(sVal);
            }
            catch (Exception)
            {
                _textIndent = 0;
            }
        }

        /// <summary>
        /// Parses the vertical align
        /// </summary>
        private void ParseVerticalAlign()
        {
            m_fTextRise = 0.0f;
            string sVal = GetStyle("vertical-align");

            if (sVal == null || sVal == "")
                return;

            switch (sVal)
            {
                // Allow for old property format where we used to only support superscript/subscript
                case "+0.0pt":
                    // The legacy markers "+0.0pt" and "-0.0pt" mean 40% of the font size up and
                    // 12.5% down. For example, 10pt text gives +4 or -1.25. The same factors are
                    // used in the Superscript and Subscript setters.
                    m_fTextRise = m_fFontSize * .40f;
                    break;
                case "-0.0pt":
                    m_fTextRise = -m_fFontSize * 0.125f;
                    break;

                // Modern
                default:
                    // This assumes a two-letter unit such as "pt" and cuts it without checking. A
                    // value shorter than two characters throws ArgumentOutOfRangeException.
                    string sValue = sVal.Substring(0, sVal.Length - 2);
                    m_fTextRise = ParseFloat(sValue);
                    break;
            }
        }

        /// <summary>
        /// Parses the Justification
        /// </summary>
        private void ParseTextAlign()
        {
            // Left is the default, and unknown values also leave it as left.
            m_eJustification = HorizontalAlignmentEnum.Left;

            string sVal = GetStyle("text-align");

            if (sVal == null || sVal == "")
                return;

            switch (sVal)
            {
                case "left": m_eJustification = HorizontalAlignmentEnum.Left; break;
                case "center": m_eJustification = HorizontalAlignmentEnum.Center; break;
                case "right": m_eJustification = HorizontalAlignmentEnum.Right; break;
            }
        }

        /// <summary>
        /// Parses the vertical Justification
        /// </summary>
        private void ParseTextVAlign()
        {
            // Top is the default, and unknown values also leave it as top.
            m_eVJustification = VerticalAlignmentEnum.Top;

            string sVal = GetStyle("text-valign");

            if (sVal == null || sVal == "")
                return;

            switch (sVal)
            {
                case "top": m_eVJustification = VerticalAlignmentEnum.Top; break;
                case "middle": m_eVJustification = VerticalAlignmentEnum.Middle; break;
                case "bottom": m_eVJustification = VerticalAlignmentEnum.Bottom; break;
            }
        }

        internal virtual void GetFlatText(StringBuilder pStringBuilder)
        {
            foreach (AElement oObject in m_oObjects)
                oObject.GetFlatText(pStringBuilder);
        }

        /// <summary>
        /// Adds character data to the rich text.
        /// </summary>
        /// <param name="pText"></param>
        internal virtual void BuildText(List<RTChar> pText)
        {
            foreach (AElement oObject in m_oObjects)
                oObject.BuildText(pText);
        }

        /// <summary>
        /// used by constructor to parse styles
        /// </summary>
        /// <param name="pElement">parent element</param>
        protected virtual void ParseStyles(XElement pElement)
        {
            if (pElement != null)
            {
                XAttribute oAttribute = pElement.Attribute("style");
                if (oAttribute != null)
                {
                    m_oPDFRichText.ParseStyles(m_oStyles, oAttribute.Value);
                }
            }
        }

        /// <summary>
        /// Parses and creates this element's own backing style dictionary lookup for this class type
        /// </summary>
        protected virtual void ParseIndividualStyles()
        {
            // The order matters. ParseFont sets m_fFontSize, which ParseVerticalAlign and
            // ParseLineHeight then use to compute the text rise and the line height.
            this.ParseColor();

            bool bGoodMatch;
            // This matches and caches a font and fills the manufacture flags through MatchFont. It
            // is run again for each element on every style transfer.
            m_oFontItem = this.ParseFont(true, true, out bGoodMatch);
            this.ParseTextDecoration();
            this.ParseTextIndent();
            this.ParseVerticalAlign();
            this.ParseTextAlign();
            this.ParseTextVAlign();
            this.ParseMargin();
            this.ParseLineHeight();
            this.ParseTab();
        }

        /// <summary>
        /// Sets a style dictionary to this element only adding dictionary options if they are not the same as that in the heirarchy.
        /// </summary>
        internal void TransferStyles(Dictionary<string, string> pStyles)
        {
            // Clearing first means GetStyle below reads only parent values, since the local
            // dictionary is empty.
            m_oStyles.Clear();

            foreach (var sKey in pStyles.Keys)
            {
                // A key is stored only when its value differs from what the hierarchy already
                // resolves, before this element's own styles are cleared. Keys equal to an
                // inherited value stay inherited.
                if (GetStyle(sKey) != pStyles[sKey])
                    m_oStyles.Add(sKey, pStyles[sKey]);
            }

            ParseIndividualStyles();
        }

        /// <summary>
        /// Sets a style dictionary to this element.  If a given style only exists as an inherited style, then we bypass because it just clutters up the dictionary
        /// and causes us to think there are property overrides where there are none, often leading to mysterious color and size changes when copying and pasting.
        /// </summary>
        internal void TransferStylesWithoutInheritance(Dictionary<string, string> pStyles)
        {
            m_oStyles.Clear();

            foreach (var sKey in pStyles.Keys)
            {
                int nDistance;
                var value = GetStyle(sKey, out nDistance);
                // A key is stored when no level defines it, or when it only matches an inherited
                // value (distance > 1). A key that resolves to a different inherited value is
                // dropped. This is the reverse of what TransferStyles does.
                if (value == null || (value == pStyles[sKey] && nDistance > 1))
                    m_oStyles[sKey] = pStyles[sKey];
            }

            ParseIndividualStyles();
        }

        /// <summary>
        /// Gets a dictionary of styles for "merger" when copying, but only for those specific to this element type.  This is important
        /// for copy/paste operations to ensure the copied text takes on the new presentation values.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetStylesForCopy()
        {
            Dictionary<string, string> oResult = new Dictionary<string, string>
            {
                { "text-align", this.GetStyle("text-align") },
                { "line-height", this.GetStyle("line-height") },
                { "vertical-align", this.GetStyle("vertical-align") },
                { "color", this.GetStyle("color") },
                { "text-decoration", this.GetStyle("text-decoration") },
                { "font-stretch", this.GetStyle("font-stretch") },
                { "font-family", m_sFontFamily },
            };

            // Font values come from the parsed fields rather than the style strings. The "font"
            // shorthand is therefore flattened into the separate legacy keys for pasting.
            string oCurFontSize = m_fFontSize.ToString(PDFUtil.NFI) + "pt";
            oResult.Add("font-size", oCurFontSize);

            string oCurFontStyle = ((m_eFontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic) ? "italic" : "normal";
            oResult.Add("font-style", oCurFontStyle);

            string oCurFontWeight = ((m_eFontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold) ? "bold" : "normal";
            oResult.Add("font-weight", oCurFontWeight);

            return oResult;
        }

        /// <summary>
        /// used by constructor to parse the children elements of an element
        /// </summary>
        /// <param name="pElement">element to parse</param>
        virtual protected void Parse(XElement pElement)
        {
            XNode oChild = pElement.FirstNode;
            if (oChild == null)
                return;

            do
            {
                switch (oChild.NodeType)
                {
                    case XmlNodeType.Element:

                        XElement oSubElement = (XElement)oChild;

                        switch (oSubElement.Name.LocalName.ToLower())
                        {
                            //paragraph
                            case ("p"):
                                ParagraphElement oP = new ParagraphElement(m_oPDFRichText, this, oSubElement);
                                // Every paragraph after the first child starts with a '\r', so
                                // consecutive paragraphs break lines without a trailing newline.
                                if (m_oObjects.Count > 0)
                                    oP.PrependNewlineChar();
                                m_oObjects.Add(oP);
                                break;
                            
                            //italic
                            case ("i"):
                                m_oObjects.Add(new ItalicElement(m_oPDFRichText, this, oSubElement));
                                break;

                            //span
                            case ("span"):
                                m_oObjects.Add(new SpanElement(m_oPDFRichText, this, oSubElement));
                                break;

                            //bold
                            case ("b"):
                                m_oObjects.Add(new BoldElement(m_oPDFRichText, this, oSubElement));
                                break;
                        }
                        break;

                    // U+0009 Character Tab '\t' joint tab, nested xfa spans/divs can have it now
                    case (XmlNodeType.Text):
                    // Whitespace nodes become text elements too, so tabs and spaces between nested
                    // spans are kept as characters.
                    case (XmlNodeType.Whitespace):
                        m_oObjects.Add(new TextElement(m_oPDFRichText, this, ((XText)oChild).Value)); 
                        break;

                    default:
                        PDFUtil.Report.Msg("RichText", "Found Unknown Xml Type: " + oChild.NodeType.ToString());
                        break;
                }
                
                //goto next node
                oChild = oChild.NextNode;
            } while (oChild != null);

            // After all the children (typically only for the root element) has been parsed,
            // we can then begin parsing for font, color, etc. for all of them.

            // Note that it would probably be best to then transition over to having the individual
            // elements themselves store each attribute to themselves implicitly instead of always having
            // to reparse them up the heirarchy.  The constant checking derps a lot of performance, and
            // will explain the glass slow-down painting when using plain text but with inline font tags.
            foreach (AElement oElem in m_oObjects)
                oElem.ParseIndividualStyles();
        }

        /// <summary>
        /// sets a style
        /// </summary>
        /// <param name="pKey">css style name</param>
        /// <param name="pValue">style value</param>
        internal void SetStyle(string pKey, string pValue)
        {
            m_oStyles[pKey] = pValue;
        }

        /// <summary>
        /// gets a style for this element and all parent elements
        /// </summary>
        /// <param name="pKey"></param>
        /// <returns></returns>
        internal string GetStyle(string pKey)
        {
            int distance;
            return GetStyle(pKey, out distance);
        }

        /// <summary>
        /// gets a style for this element and all parent elements using the given distance for style fetching
        /// </summary>
        /// <param name="pKey"></param>
        /// <param name="pDistance"></param>
        /// <returns></returns>
        internal string GetStyle(string pKey, out int pDistance)
        {
            pDistance = 0;
            return GetStyleHelper(pKey, ref pDistance);
        }

        /// <summary>
        /// gets a style for this element and all parent elements
        /// </summary>
        /// <param name="pKey"></param>
        /// <param name="pDistance">this method will set style distance as the amount of parents that had to be visited before finding a style</param>
        /// <returns></returns>
        protected virtual string GetStyleHelper(string pKey, ref int pDistance)
        {
            pDistance++;

            string value = null;
            if (m_oStyles.TryGetValue(pKey, out value))
                return value;

            // The root element has no parent, so a root that overrides nothing reaches a null
            // parent here. Each step up adds one to the distance, which makes 1 mean "set on this
            // element itself".
            return m_oParent.GetStyleHelper(pKey, ref pDistance);
        }

        /// <summary>
        /// Checks, whether this element has no text element objects, no textelements are contained in this element and all child elements.
        /// </summary>
        internal virtual bool IsEmpty
        {
            get
            {
                // A childless element counts as empty.
                foreach (AElement oObj in m_oObjects)
                    if (oObj.IsEmpty == false)
                        return false;

                return true;
            }
        }

        /// <summary>
        /// Returns true if there is any non-empty text anywhere in the hierarchy of the text.
        /// </summary>
        internal virtual bool HasText
        {
            get
            {
                foreach (AElement oObj in m_oObjects)
                    if (oObj.HasText == true)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// parses a float from a string assuming the string may have a comma as a separator symbol as well as a dot
        /// </summary>
        /// <param name="pVal"></param>
        /// <returns></returns>
        static private float ParseFloat(string pVal)
        {
            float f = 0;

            // Commas become dots before parsing, so "1,5" reads as 1.5. A value that cannot be
            // parsed gives 0 rather than an error.
            if (float.TryParse(pVal.Replace(',', '.'), System.Globalization.NumberStyles.Float, PDFUtil.NFI, out f))
                return f;

            return 0;
        }

        /// <summary>
        /// sets the new fonts size
        /// </summary>
        /// <param name="pScaleFactor"></param>
        internal void ApplyScaleFactor(float pScaleFactor)
        {
            // Every margin is clamped to 0 to 12pt after scaling. For example, 8pt × 2 gives 12,
            // and a negative factor gives 0. Setting the values also writes the margin styles
            // locally, even when they were inherited.
            if (MarginSet)
                Margin = Math.Max(0.0f, Math.Min(12.0f, this.Margin * pScaleFactor));

            // The side margins are always written, even when never set, which adds local "0pt"
            // styles.
            MarginLeft = Math.Max(0.0f, Math.Min(12.0f, this.MarginLeft * pScaleFactor));
            MarginRight = Math.Max(0.0f, Math.Min(12.0f, this.MarginRight * pScaleFactor));
            MarginTop = Math.Max(0.0f, Math.Min(12.0f, this.MarginTop * pScaleFactor));
            MarginBottom = Math.Max(0.0f, Math.Min(12.0f, this.MarginBottom * pScaleFactor));

            // Each child scales its own FontSize from its parsed value. Because every element
            // writes local styles, the scale is not compounded through inheritance.
            FontSize = this.FontSize * pScaleFactor;

            // Toggling off and on recomputes the rise from the newly scaled font size. FontSize
            // must be set before this.
            if (Superscript)
            {
                Superscript = false;
                Superscript = true;
            }

            // This runs after the superscript block. Since the rise is either positive or
            // negative, at most one of the two blocks fires.
            if (Subscript)
            {
                Subscript = false;
                Subscript = true;
            }

            foreach (AElement oElem in m_oObjects)
            {
                oElem.ApplyScaleFactor(pScaleFactor);
            }
        }

        /// <summary>
        /// Prepends a newline character at the beginning of this element.
        /// </summary>
        /// <returns>the RTChar.</returns>
        internal RTChar PrependNewlineChar()
        {
            TextElement te;
            // With no children there is nothing to insert before, so the new text element is
            // appended.
            if (Children.Any() == false)
            {
                te = this.AddTextElement();
            }
            else
            {
                te = new TextElement(RichText, this);
                InsertBefore(Children.First(), te);
            }

            return te.Add('\r');
        }

        /// <summary>
        /// Appends a newline character at the end of this element.
        /// </summary>
        internal RTChar AppendNewlineChar(bool pUnlessItAlreadyExists = false)
        {
            AElement endElem = PDFRichText.FindLastElementHelper(this);

            TextElement te = null;

            // The last element may be a container, so a text element is added to it to receive the
            // '\r'.
            if (!(endElem is TextElement))
            {
                te = endElem.AddTextElement();
            }
            else
            {
                te = endElem as TextElement;
            }

            // When the flag is set, no second '\r' is added if the text already ends with one, and
            // null is returned.
            if (pUnlessItAlreadyExists && te.GetLastChar() == '\r')
                return null;

            return te.Add('\r');
        }

        /// <summary>
        /// Gets the first character that's still alive in this element tree, or null if none.
        /// </summary>
        public virtual RTChar FirstRTChar
        {
            get
            {
                // An empty child at the start makes its own getter return null. The walk does not
                // go on to later siblings.
                if (this.Children.Count == 0)
                    return null;

                // Gets the first child, and walks it's descendants until we get a text element to grab the first RTChar from.
                return this.Children[0].FirstRTChar;
            }
        }
        
        /// <summary>
        /// Gets the last character that's still alive in this element tree, or null if none.
        /// </summary>
        public virtual RTChar LastRTChar
        {
            get
            {
                if (this.Children.Count == 0)
                    return null;

                // Gets the last child, and walks it's descendants until we get a text element to grab the last RTChar from.
                return this.Children.Last().LastRTChar;
            }
        }
    }
}
