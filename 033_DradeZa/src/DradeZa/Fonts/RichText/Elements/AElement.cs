/*
 * Builds a tree of rich-text elements from XML nodes, where each element keeps its parent, its
 * children and its own dictionary of CSS-like style strings. A style is looked up by climbing from
 * the element toward the root, counting the levels climbed, so a missing key is inherited.
 * Construction reads the node's style attribute, derives typed values (color, font item,
 * decoration, rise, alignment, margin, line height) from the resolved styles, and then builds
 * children from the child XML nodes. Property setters update the typed field and write the
 * matching style string back, so later lookups and re-parses agree with it. Font resolution merges
 * the "font" shorthand with the separate font-* keys by distance and asks the owning PDFRichText
 * for the font item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using DradeZa.Util;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Fonts;
using System.Drawing;
using System.Xml.Linq;
using Mirilix.Properties;
using DradeZa.Annotations;
using DradeZa.Fonts.Type1.Standard14;

namespace DradeZa.Fonts.RichText.Elements
{
    public abstract class AElement
    {
        protected PDFRichText m_oPDFRichText;
        protected AElement m_oParent;
        /// <summary>
        /// Children in document order; every recursive walk below (flat text, text building, font
        /// updates, saving) visits them in this order.
        /// </summary>
        protected List<AElement> m_oObjects;
        /// <summary>
        /// Only the styles set on this element itself; keys absent here are resolved from ancestors
        /// by GetStyleHelper.
        /// </summary>
        protected Dictionary<string, string> m_oStyles;

        public AElement(PDFRichText pRichText, AElement pParent, XmlNode pNode)
        {
            m_oPDFRichText = pRichText;
            m_oParent = pParent;
            m_oObjects = new List<AElement>();
            m_oStyles = new Dictionary<string, string>();
            // Styles are parsed before children so that each child's constructor, which resolves
            // inherited styles through this element, already sees this element's values.
            ParseStyles(pNode);
            Parse(pNode);
        }

        public AElement(PDFRichText pRichText, AElement pParent)
        {
            m_oPDFRichText = pRichText;
            m_oParent = pParent;
            m_oObjects = new List<AElement>();
            m_oStyles = new Dictionary<string, string>();
            // With no node, no style attribute is read, but typed values are still derived from
            // styles inherited through pParent; no children are created.
            ParseStyles(null);
        }

        public PDFRichText RichText
        {
            get { return m_oPDFRichText; }
        }

        public void Clear()
        {
            // Removes children only; this element's styles and derived values are kept.
            m_oObjects.Clear();
        }

        public TextElement AddTextElement()
        {
            // The new element is given this element as parent while it is built, so it inherits
            // the current styles, and it is appended last.
            TextElement oTextElement = new TextElement(m_oPDFRichText, this);
            m_oObjects.Add(oTextElement);
            return oTextElement;
        }

        internal void Add(AElement pAfter, AElement pNewElement)
        {
            // pNewElement goes directly after pAfter; if pAfter is not a child, the call does
            // nothing. The parent of pNewElement is not changed here.
            int index = m_oObjects.IndexOf(pAfter);
            if (index < 0)
            {
                return;
            }

            m_oObjects.Insert(index + 1, pNewElement);
        }

        internal void InsertBefore(AElement pBefore, AElement pNewElement)
        {
            // Same lookup as Add(after, new), but the new element takes pBefore's position and
            // pushes it one place later; an unknown pBefore is ignored.
            int index = m_oObjects.IndexOf(pBefore);
            if (index < 0)
            {
                return;
            }

            m_oObjects.Insert(index, pNewElement);
        }

        internal void Add(AElement pNewElement)
        {
            m_oObjects.Add(pNewElement);
        }

        /// <summary>
        /// The Paraent Element of this element
        /// </summary>
        public AElement Parent
        {
            get { return m_oParent; }
            internal set { m_oParent = value; }
        }

        internal Dictionary<string, string> Style
        {
            get { return m_oStyles; }
        }
        
        /// <summary>
        /// List of child elements.
        /// </summary>
        public List<AElement> Children
        {
            get { return m_oObjects; }
        }

        #region Fonts Related Properties

        /// <summary>
        /// Set, together with m_bForceItalic, as an out result of PDFRichText.GetFontItemHelper
        /// each time the font item is resolved.
        /// </summary>
        bool m_bForceBold;
        /// <summary>
        /// Whether the element is forced to be bold by the font its using.
        /// </summary>
        public virtual bool ForceBold
        {
            get { return m_bForceBold; }
        }

        bool m_bForceItalic;
        /// <summary>
        /// Whether the element is forced to be italic by the font its using.
        /// </summary>
        public virtual bool ForceItalic
        {
            get { return m_bForceItalic; }
        }
        
        float m_fFontSize;
        /// <summary>
        /// Font Size in points
        /// </summary>
        public virtual float FontSize
        {
            get { return m_fFontSize; }
            set
            {
                m_fFontSize = value;
                // The absolute line height is the size times the multiplier times 1.15, e.g. 10pt
                // with multiplier 1 gives 11.5pt, stored in points in "line-height".
                m_fLineHeightAbsolute = m_fFontSize * m_fLineHeight * 1.15f;
                UpdateStyleHelper("line-height", m_fLineHeightAbsolute.ToString(PDFUtil.NFI) + "pt");
                // When this element has its own "font" shorthand, the shorthand is rewritten,
                // because during font resolution it would win over a separate "font-size" at the
                // same level.
                if (CheckFontStyleExists())
                    UpdateFontStyle(Italic, Bold, m_fFontSize, m_strFontFamily);
                else
                    UpdateStyleHelper("font-size", m_fFontSize.ToString(PDFUtil.NFI) + "pt");
            }
        }

        /// <summary>
        /// Font Size ajusted for Sub and SuperScript: half the font size when the text has a rise, otherwise the font size.
        /// </summary>
        public float AdjustedFontSize
        {
            get
            {
                float rise = TextRise;
                float fontSize = FontSize;

                // Any rise halves the size, e.g. a 12pt superscript or subscript reports 6pt.
                if (rise == 0)
                    return fontSize;

                return fontSize / 2f;
            }
        }

        AFontItem m_oFontItem;
        /// <summary>
        /// Information about the font that will be used to write this element.
        /// </summary>
        public virtual AFontItem FontItem
        {
            get { return m_oFontItem; }
        }

		public virtual void SetFontItem(AFontItem pFontItem)
		{
			SetFontItem(pFontItem, true);
		}

        public virtual void SetFontItem(AFontItem pFontItem, bool pUseStoredFontItems)
        {
            // The family falls back to the PostScript name; a name containing spaces is wrapped in
            // single quotes so the shorthand tokenizer in GetFontItemHelper keeps it as one
            // argument.
            string strFamily = pFontItem.FamilyName;
            if (strFamily == null) strFamily = pFontItem.PostscriptName;
            if (strFamily.Contains(" "))
            {
                StringBuilder oBldr = new StringBuilder();
                oBldr.Append("'");
                oBldr.Append(strFamily);
                oBldr.Append("'");
                strFamily = oBldr.ToString();
            }
            if (CheckFontStyleExists())
                UpdateFontStyle(Italic, Bold, m_fFontSize, strFamily);
            else
                UpdateStyleHelper("font-family", strFamily);
            // Only system fonts are checked, and only when the rich text embeds fonts; a font that
            // cannot be embedded for editing raises a warning the user can suppress with the
            // "FontLicenseWarning" key.
            if (pFontItem is SystemFontItem && m_oPDFRichText.EmbedFonts)
            {
                AFont font = pFontItem.Font;
                if (!font.CanEditableEmbed)
                {
                    string warnStr = string.Format(Resources.ErrMsgFontNotEmbeddedDueToLicLimit, pFontItem.PostscriptName);
                    m_oPDFRichText.Annotation.Document.Documents.DoWarningDoNotShowAgain("FontLicenseWarning", warnStr);
                }
            }
			bool bUsed;
			// The stored item is re-resolved from the updated styles through PDFRichText, not
			// taken from pFontItem, which also refreshes the cached size, family, style and force
			// flags.
			m_oFontItem = GetFontItemHelper(pUseStoredFontItems, true, out bUsed);
        }

        protected void UpdateFontStyle(bool pItalic, bool pBold, float pFontSize, string pFontFamily)
        {
            string strItalic = pItalic ? "italic" : null;
            string strBold = pBold ? "bold" : null;
            // The separate font keys are removed from this level so the shorthand is the only font
            // description here and cannot be contradicted at the same distance.
            m_oStyles.Remove("font-weight");
            m_oStyles.Remove("font-style");
            m_oStyles.Remove("font-family");
            m_oStyles.Remove("font-size");
            // Builds "[italic ][bold ]<size>pt <family>", e.g. italic, bold, 12 and Times New
            // Roman give "italic bold 12pt 'Times New Roman'".
            StringBuilder oBldr = new StringBuilder();
            if (strItalic != null)
            {
                oBldr.Append(strItalic);
                oBldr.Append(" ");
            }
            if (strBold != null)
            {
                oBldr.Append(strBold);
                oBldr.Append(" ");
            }
            oBldr.Append(pFontSize.ToString(PDFUtil.NFI));
            oBldr.Append("pt ");
            // Quotes are added only when the name has a space and neither starts nor ends with a
            // quote, so a name quoted by SetFontItem is not quoted twice.
            if (pFontFamily.Contains(" ") && !pFontFamily.StartsWith("'") && !pFontFamily.EndsWith("'"))
                pFontFamily = "'" + pFontFamily + "'";
            oBldr.Append(pFontFamily);
            m_strFontFamily = pFontFamily;
            // The cached family and style flags are set here directly instead of waiting for the
            // next font resolution.
            m_oFontStyle = Standard14.FontStyleEnu.None;
            if (pBold) m_oFontStyle |= Standard14.FontStyleEnu.Bold;
            if (pItalic) m_oFontStyle |= Standard14.FontStyleEnu.Italic;
            UpdateStyleHelper("font", oBldr.ToString());
        }

        protected bool CheckFontStyleExists()
        {
            int iDistance;
            string style = GetStyleWithDistance("font", out iDistance);
            // True only for a shorthand set on this element itself (distance 1); an inherited
            // shorthand does not count, and separate keys written here would then override it.
            return (style != null && iDistance == 1);
        }

        /// <summary>
        /// Specifies that this fontitem already exists in the document so we don't embed the font for ease of spec compliance.
        /// </summary>
        internal void PreExistDoc()
        {
            //First we will save what the FontItem is while we don't embed.
            m_oTemporaryFontItem = m_oFontItem;
            bool bUsed;
            // Resolves with neither stored nor new font lookup enabled, and the whole subtree is
            // switched the same way.
            m_oFontItem = GetFontItemHelper(false, false, out bUsed);
            foreach (AElement oChild in m_oObjects)
            {
                oChild.PreExistDoc();
            }
        }

        internal void RestoreFontItem()
        {
            // Puts back the item saved by PreExistDoc for this element and every descendant.
            m_oFontItem = m_oTemporaryFontItem;
            foreach (AElement oChild in m_oObjects)
            {
                oChild.RestoreFontItem();
            }
        }

        /// <summary>
        /// Swaps the font item for its replacement when pFontHash maps it, records it in pUsedFonts
        /// once, and repeats for the whole subtree, so pUsedFonts ends with the distinct items of
        /// the tree.
        /// </summary>
        internal virtual void CascadeFontEmbedUpdate(Dictionary<AFontItem, AFontItem> pFontHash, List<AFontItem> pUsedFonts)
        {
            AFontItem updatedItem;
            if(m_oFontItem != null && pFontHash.TryGetValue(m_oFontItem, out updatedItem))
            {
                m_oFontItem = updatedItem;
            }
            if (!pUsedFonts.Contains(m_oFontItem))
            {
                pUsedFonts.Add(m_oFontItem);
            }

            foreach (AElement oElememnt in m_oObjects)
            {
                oElememnt.CascadeFontEmbedUpdate(pFontHash, pUsedFonts);
            }

            return;
        }

        Standard14.FontStyleEnu m_oFontStyle;
        /// <summary>
        /// Font Style of the element.
        /// </summary>
        public virtual Standard14.FontStyleEnu FontStyle
        {
            get { return m_oFontStyle; }
            set
            {
                // Only the Bold and Italic flags of the value are used; other flags are dropped.
                bool bItalic = (value & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
                bool bBold = (value & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
                if (CheckFontStyleExists())
                    UpdateFontStyle(bItalic, bBold, m_fFontSize, m_strFontFamily);
                else
                {
                    // Without an own shorthand, a key is written only when the flag changes, so an
                    // unchanged inherited weight or style is not copied to this level.
                    if (bItalic != Italic) UpdateStyleHelper("font-style", bItalic ? "italic" : "normal");
                    if (bBold != Bold) UpdateStyleHelper("font-weight", bBold ? "bold" : "normal");
                }
                bool bUsed;
                // Resolving again recomputes m_oFontStyle from the styles just written, with
                // implicit bold or italic added.
                m_oFontItem = GetFontItemHelper(true, true, out bUsed);
            }
        }

        string m_strFontFamily;
        /// <summary>
        /// Font Family of the element.
        /// </summary>
        public virtual string FontFamily
        {
            get { return m_strFontFamily; }
        }

        /// <summary>
        /// Whether the text is italicized or not.
        /// </summary>
        public bool Italic
        {
            get { return (this.m_oFontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic; }
        }

        /// <summary>
        /// Whether the text is bolded or not.
        /// </summary>
        public bool Bold
        {
            get { return (this.m_oFontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold; }
        }

        Color m_oColor;
        /// <summary>
        /// The font color of the element.
        /// </summary>
        public virtual Color Color
        {
            get
            {
                return m_oColor;
            }
            set
            {
                m_oColor = value;
                // Only red, green and blue are written, as "#RRGGBB", e.g. (255,128,0) gives
                // "#FF8000"; alpha is not stored in the style.
                string ColorHexCode = "#" + BitConverter.ToString(new byte[] { m_oColor.R,m_oColor.G,m_oColor.B }).Replace("-","");
                UpdateStyleHelper("color", ColorHexCode); 
            }
        }

        /// <summary>
        /// Whether the element should be forced to bold due to style constraints.
        /// </summary>
        public virtual bool ImplicitBold
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the element should be forced to italics due to style constraints.
        /// </summary>
        public virtual bool ImplicitItalic
        {
            get { return false; }
        }

        bool m_bUnderline;

        public virtual bool Underline
        {
            get
            {
                return m_bUnderline;
            }
            set
            {
                m_bUnderline = value;
                UpdateTextDecoration();
            }
        }

        bool m_bLineThrough;

        public virtual bool LineThrough
        {
            get
            {
                return m_bLineThrough;
            }
            set
            {
                m_bLineThrough = value;
                UpdateTextDecoration();
            }
        }

        void UpdateTextDecoration()
        {
            // Produces "underline", "line-through", "underline line-through" or "none"; "none" is
            // written explicitly so an inherited decoration is cancelled at this level.
            StringBuilder oTextDecorationValue = new StringBuilder();

            if (m_bUnderline)
            {
                oTextDecorationValue.Append("underline");
                if (m_bLineThrough)
                    oTextDecorationValue.Append(" line-through");
            }
            else if (m_bLineThrough)
            {
                oTextDecorationValue.Append("line-through");
            }
            else
            {
                oTextDecorationValue.Append("none");
            }
            
            UpdateStyleHelper("text-decoration", oTextDecorationValue.ToString());
        }

        private float m_fTextRise;

        /// <summary>
        /// Amount of rise (In points. Negitive for subscript) to apply to the text.
        /// </summary>
        public virtual float TextRise
        {
            get
            {
                return m_fTextRise;
            }
        }

        /// <summary>
        /// Both Subscript and Superscript read the one rise value, so setting one replaces the
        /// other, and setting either to false clears the rise and writes "0pt".
        /// </summary>
        public virtual bool Subscript
        {
            get
            {
                return m_fTextRise < 0;
            }
            set
            {
                if (value)
                {
                    // The rise is one eighth of the size below the baseline, e.g. -1.5pt at 12pt;
                    // the style gets the "-0.0pt" marker, which ParseVerticalAlign turns back into
                    // this factor of the parsed size.
                    m_fTextRise = -m_fFontSize * .125f;
                    UpdateStyleHelper("vertical-align", "-0.0pt");
                }
                else
                {
                    m_fTextRise = 0.0f;
                    UpdateStyleHelper("vertical-align", "0pt");
                }
            }
        }

        public virtual bool Superscript
        {
            get
            {
                return m_fTextRise > 0;
            }
            set
            {
                if (value)
                {
                    // The rise is 0.4 of the size, e.g. 4.8pt at 12pt, recorded as the "+0.0pt"
                    // marker.
                    m_fTextRise = m_fFontSize * .4f;
                    UpdateStyleHelper("vertical-align", "+0.0pt");
                }
                else
                {
                    m_fTextRise = 0.0f;
                    UpdateStyleHelper("vertical-align", "0pt");
                }
            }
        }

        Annotation.JustificationEnu m_eJustification;
        /// <summary>
        /// Horizontal Justification of the text.
        /// </summary>
        public virtual Annotation.JustificationEnu Justification
        {
            get
            {
                return m_eJustification;
            }
            set
            {
                m_eJustification = value;
                string cssValue = null;
                // Values other than Left, Right and Center write a null "text-align" at this
                // level; that null stops the ancestor lookup and ParseTextAlign reads it as Left.
                switch (m_eJustification)
                {
                    case Annotation.JustificationEnu.Left:
                        cssValue = "left";
                        break;
                    case Annotation.JustificationEnu.Right:
                        cssValue = "right";
                        break;
                    case Annotation.JustificationEnu.Center:
                        cssValue = "center";
                        break;
                    default:
                        break;
                }
                UpdateStyleHelper("text-align", cssValue);
            }
        }

        PDFRichText.VJustificationEnu m_eVJustification;
        /// <summary>
        /// Vertical Justification of the text.
        /// </summary>
        public virtual PDFRichText.VJustificationEnu VJustification
        {
            get
            {
                return m_eVJustification;
            }
            set
            {
                m_eVJustification = value;
                string cssValue = null;
                // As with Justification, an unmapped value stores a null "text-valign", which
                // ParseVTextAlign reads as Top.
                switch (m_eVJustification)
                {
                    case PDFRichText.VJustificationEnu.Top:
                        cssValue = "top";
                        break;
                    case PDFRichText.VJustificationEnu.Middle:
                        cssValue = "middle";
                        break;
                    case PDFRichText.VJustificationEnu.Bottom:
                        cssValue = "bottom";
                        break;
                    default:
                        break;
                }
                UpdateStyleHelper("text-valign", cssValue);
            }
        }

        float m_fMargin;

        /// <summary>
        /// The Margin amount in points.
        /// </summary>
        public virtual float Margin
        {
            get { return m_fMargin; }
            set
            {
                m_fMargin = value;
                // Setting any value, including 0, marks the margin as set; only a later re-parse
                // with no margin style clears the flag.
                m_bHasMargin = true;
                UpdateStyleHelper("margin", m_fMargin.ToString(PDFUtil.NFI) + "pt");
            }
        }

        bool m_bHasMargin;

        /// <summary>
        /// Whether a margin is set in file and will be used for layout.
        /// </summary>
        public virtual bool MarginSet
        {
            get { return m_bHasMargin; }
        }
        
        float m_fLineHeight;
        /// <summary>
        /// The Line Height multiplier.
        /// </summary>
        public virtual float LineHeight
        {
            get { return m_fLineHeight; }
            set
            {
                m_fLineHeight = value;
                // The multiplier is converted to points using the current size, e.g. 1.5 at 10pt
                // gives 17.25pt, and ParseLineHeight divides it back to the multiplier.
                m_fLineHeightAbsolute = m_fFontSize * m_fLineHeight * 1.15f;
                UpdateStyleHelper("line-height", m_fLineHeightAbsolute.ToString(PDFUtil.NFI) + "pt");
            }
        }

        float m_fLineHeightAbsolute;
        /// <summary>
        /// The Line Height in points.
        /// </summary>
        internal virtual float LineHeightAbsolute
        {
            get { return m_fLineHeightAbsolute; }
        }

        #endregion
        #region Dict Functions

        void ParseColor()
        {
            string sColor = GetStyle("color");
            m_oColor = ParseColorStatic(sColor);
        }

        internal static Color ParseColorStatic(string sColor)
        {
            // A null or unsupported string ends in the catch block, is reported and gives Black.
            try
            {
                // The hex form must have exactly seven characters; spaces become '0' before each
                // two-digit pair is parsed, e.g. "#FF8000" gives (255,128,0).
                if (sColor.StartsWith("#") && sColor.Length == 7)
                {
                    sColor = sColor.Replace(' ', '0');
                    byte r = byte.Parse(sColor.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                    byte g = byte.Parse(sColor.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte b = byte.Parse(sColor.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                    return Color.FromArgb(r, g, b);
                }
                else if (sColor.StartsWith("rgb"))
                {
                    // In the "rgb(...)" form, components are 0..1 fractions that are scaled to
                    // 0..255. The blue value is read from the third comma-separated entry. Any
                    // parse failure is reported and Black is returned.
                    string[] oParams = sColor.Substring(4, sColor.Length - 5).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    float r = ParseFLOAT(oParams[0]);
                    float g = ParseFLOAT(oParams[1]);
                    float b = ParseFLOAT(oParams[2]);
                    // Scaled components are truncated, e.g. "rgb(1,0.5,0)" gives (255,127,0).
                    return Color.FromArgb((byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
                }
                throw new InvalidOperationException(Properties.Resources.ErrMsgRichTextColorFormatInvalid + sColor);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return Color.Black;
            }
        }

        void ParseTextDecoration()
        {
            m_bLineThrough = false; m_bUnderline = false;
            string strTextDecoration = GetStyle("text-decoration");
            if (strTextDecoration == null || strTextDecoration == "") return;
            // Tokens may come in any order; "none" clears the flags set by earlier tokens, so
            // "underline none" gives neither, and unknown tokens are ignored.
            string[] arrTextDecorations = strTextDecoration.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strTextDecoration2 in arrTextDecorations)
            {
                switch (strTextDecoration2)
                {
                    case "underline":
                        m_bUnderline = true;
                        break;
                    case "line-through":
                        m_bLineThrough = true;
                        break;
                    case "none":
                        m_bLineThrough = false;
                        m_bUnderline = false;
                        break;
                }
            }
        }

        void ParseVerticalAlign()
        {
            // Must run after the font size is parsed, because both markers derive the rise from
            // m_fFontSize.
            m_fTextRise = 0.0f;
            string strVerticalAlign = GetStyle("vertical-align");
            if (strVerticalAlign == null || strVerticalAlign == "") return;
            switch (strVerticalAlign) //Special keywords used when flattening element
            {
                case "+0.0pt":
                    m_fTextRise = m_fFontSize * .4f;
                    return;
                case "-0.0pt":
                    m_fTextRise = -m_fFontSize * .125f;
                    return;
                default:
                    // Any other value is read as a number followed by a two-character unit, e.g.
                    // "3pt" gives a rise of 3 and "-2pt" a rise of -2.
                    string strPoints = strVerticalAlign.Substring(0, strVerticalAlign.Length - 2);
                    m_fTextRise = ParseFLOAT(strPoints);
                    return;
            }
        }

        void ParseTextAlign()
        {
            // Missing, empty and unrecognized values all leave the default Left.
            m_eJustification = Annotation.JustificationEnu.Left;
            string strTextAlign = GetStyle("text-align");
            if (strTextAlign == null || strTextAlign == "") return;
            switch (strTextAlign)
            {
                case "left":
                    m_eJustification = Annotation.JustificationEnu.Left;
                    break;
                case "center":
                    m_eJustification = Annotation.JustificationEnu.Center;
                    break;
                case "right":
                    m_eJustification = Annotation.JustificationEnu.Right;
                    break;
            }
        }

        void ParseVTextAlign()
        {
            // Missing, empty and unrecognized values all leave the default Top.
            m_eVJustification = PDFRichText.VJustificationEnu.Top;
            string strvTextAlign = GetStyle("text-valign");
            if (strvTextAlign == null || strvTextAlign == "") return;
            switch (strvTextAlign)
            {
                case "top":
                    m_eVJustification = PDFRichText.VJustificationEnu.Top;
                    break;
                case "middle":
                    m_eVJustification = PDFRichText.VJustificationEnu.Middle;
                    break;
                case "bottom":
                    m_eVJustification = PDFRichText.VJustificationEnu.Bottom;
                    break;
            }
        }

        void ParseMargin()
        {
            m_fMargin = 0;
            m_bHasMargin = false;
            string strMargin = GetStyle("margin");
            if (!string.IsNullOrEmpty(strMargin))
            {
                // The "pt" suffix is optional, so "4pt" and "4" both give a margin of 4.
                if (strMargin.EndsWith("pt")) strMargin = strMargin.Substring(0, strMargin.Length - 2);
                m_fMargin = ParseFLOAT(strMargin);
                m_bHasMargin = true;
            }
        }

        void ParseLineHeight()
        {
            // The multiplier defaults to 1; the keyword is matched case-insensitively.
            m_fLineHeight = 1;
            string strLineHeight = GetStyle("line-height");
            if (string.IsNullOrEmpty(strLineHeight)) return;
            switch (strLineHeight.ToLower())
            {
                case "normal":
                    m_fLineHeight = 1;
                    m_fLineHeightAbsolute = m_fFontSize * 1.15f;
                    break;
                default:
                    if (strLineHeight.EndsWith("pt")) //Special Keyword used internally while flattening for replication.
                    {
                        string strPoints = strLineHeight.Substring(0, strLineHeight.Length - 2);
                        // A value in points is stored as is and turned back into a multiplier with
                        // the current size, e.g. "17.25pt" at 10pt gives 1.5; this requires the
                        // font size to be parsed first.
                        m_fLineHeightAbsolute = ParseFLOAT(strPoints);
                        m_fLineHeight = m_fLineHeightAbsolute / m_fFontSize / 1.15f;
                    }
                    else
                    {
                        // A bare number is the multiplier, e.g. "2" at 12pt gives 27.6pt.
                        m_fLineHeight = ParseFLOAT(strLineHeight);
                        m_fLineHeightAbsolute = m_fLineHeight * m_fFontSize * 1.15f;
                    }
                    break;
            }
        }

        /// <summary>
        /// Resolves the effective font from the shorthand and the separate keys, caches the size,
        /// family and style flags on this element as side effects, and returns the item chosen by
        /// PDFRichText; pFindStored and pFindNew are passed through unchanged.
        /// </summary>
        internal AFontItem GetFontItemHelper(bool pFindStored, bool pFindNew, out bool pbExising)
        {
            int nFontDistance;
            string strFont = GetStyleWithDistance("font", out nFontDistance);
            int nFontStyleDistance;
            string strFontStyle = GetStyleWithDistance("font-style", out nFontStyleDistance);
            int nFontWeightDistance;
            string strFontWeight = GetStyleWithDistance("font-weight", out nFontWeightDistance);
            int nFontSizeDistance;
            string strFontSize = GetStyleWithDistance("font-size", out nFontSizeDistance);
            int nFontFamilyDistance;
            string strFontFamily = GetStyleWithDistance("font-family", out nFontFamilyDistance);
            // For V0 rich text, a shorthand on this element has Arial replaced by Helvetica, and
            // the change is written back to this element's styles.
            if (m_oPDFRichText.IsV0 && nFontDistance == 1) //Editable Embedding based text handling to work with V0.
            {
                if (strFont.Contains("Arial")) strFont = strFont.Replace("Arial", "Helvetica");
                UpdateStyleHelper("font", strFont);
            }

            string strDefaultFontStyle = null;
            string strDefaultFontWeight = null;
            string strDefaultFontSize = null;
            string strDefaultFontFamily = null;

            if (strFont != null) //for 14 Standard Fonts
            {
                List<string> arrFontArguments = new List<string>();
                StringBuilder oFontStyleBldr = new StringBuilder();
                bool bInParentheses = false;
                // Splits the shorthand on spaces outside single quotes, with the quotes kept in
                // the token, e.g. "italic bold 12pt 'Times New Roman'" gives italic, bold, 12pt
                // and 'Times New Roman'.
                foreach (char cFont in strFont)
                {
                    switch (cFont)
                    {
                        case ' ':
                            if (bInParentheses)
                            {
                                oFontStyleBldr.Append(cFont);
                                break;
                            }
                            else if (oFontStyleBldr.Length > 0)
                            {
                                arrFontArguments.Add(oFontStyleBldr.ToString());
                                oFontStyleBldr.Length = 0;
                            }
                            break;
                        case '\'':
                            if (bInParentheses) bInParentheses = false;
                            else bInParentheses = true;
                            oFontStyleBldr.Append(cFont);
                            break;
                        default:
                            {
                                oFontStyleBldr.Append(cFont);
                                break;
                            }
                    }
                }
                if (oFontStyleBldr.Length > 0) arrFontArguments.Add(oFontStyleBldr.ToString());
                if (arrFontArguments.Count > 0)
                {
                    foreach (string strFontArgument in arrFontArguments)
                    {
                        switch (strFontArgument)
                        {
                            // A first "normal" is taken as the style and a second as the weight,
                            // so "normal normal" sets both.
                            case "normal":
                                if (strDefaultFontStyle == null) strDefaultFontStyle = strFontArgument;
                                else strDefaultFontWeight = strFontArgument;
                                break;
                            case "italic":
                                strDefaultFontStyle = strFontArgument;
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
                                strDefaultFontWeight = strFontArgument;
                                break;
                            default:
                                // A token starting with a digit and ending in "pt" is the size;
                                // any other token becomes the family, with the last one winning.
                                if (strFontArgument.EndsWith("pt") && char.IsDigit(strFontArgument[0]))
                                    strDefaultFontSize = strFontArgument;
                                else
                                    strDefaultFontFamily = strFontArgument;
                                break;
                        }
                    }
                }
            }

            //Verify Property Hierarchy
            if (nFontDistance <= nFontStyleDistance && strDefaultFontStyle != null)
                strFontStyle = strDefaultFontStyle;
            if (nFontDistance <= nFontWeightDistance && strDefaultFontWeight != null)
                strFontWeight = strDefaultFontWeight;
            if (nFontDistance <= nFontSizeDistance && strDefaultFontSize != null)
                strFontSize = strDefaultFontSize;
            if (nFontDistance <= nFontFamilyDistance && strDefaultFontFamily != null)
                strFontFamily = strDefaultFontFamily;

            // Element types that imply bold or italic override whatever the styles say.
            if (ImplicitBold)
                strFontWeight = "bold";

            if (ImplicitItalic)
                strFontStyle = "italic";

            // Weight "bold" or a number above 400 sets Bold, e.g. "600" is bold and "400" is not;
            // text that is not a number is ignored by the empty catch.
            m_oFontStyle = Standard14.FontStyleEnu.None;
            switch (strFontWeight)
            {
                case "normal":
                    break;
                case "bold":
                    m_oFontStyle |= Standard14.FontStyleEnu.Bold;
                    break;
                default:
                    try
                    {
                        int nFontWeight = int.Parse(strFontWeight);
                        if (nFontWeight > 400) m_oFontStyle |= Standard14.FontStyleEnu.Bold;
                    }
                    catch { }
                    break;
            }
            switch (strFontStyle)
            {
                case "italic":
                    m_oFontStyle |= Standard14.FontStyleEnu.Italic;
                    break;
            }

            // The size is taken as a number followed by a two-character unit, e.g. "12pt" gives
            // 12, so a size must resolve from this element or an ancestor.
            strFontSize = strFontSize.Substring(0, strFontSize.Length - 2);
            m_fFontSize = ParseFLOAT(strFontSize);

            // Quotes and commas split the family list and the first entry is used, e.g. "'Times
            // New Roman',serif" gives Times New Roman; an empty list falls back to Helvetica.
            string[] arrPossibleFonts = strFontFamily.Split(new char[] { '\'', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (arrPossibleFonts.Length > 0)
                m_strFontFamily = arrPossibleFonts[0];
            else
                m_strFontFamily = "Helvetica";

			AFontItem oReturn = m_oPDFRichText.GetFontItemHelper(pFindStored, strFontStyle, strFontWeight, m_strFontFamily, pFindNew, out m_bForceItalic, out m_bForceBold, out pbExising);
            return oReturn;
        }


        internal virtual void GetFlatText(StringBuilder pStringBuilder)
        {
            // The base element adds no text of its own and only passes the builder to its children
            // in order.
            foreach (AElement pChildElement in m_oObjects)
            {
                pChildElement.GetFlatText(pStringBuilder);
            }
        }

        internal virtual void BuildText(List<RTChar> pText)
        {
            // As with GetFlatText, the base element only forwards the list to its children in
            // order.
            foreach (AElement pChildElement in this.m_oObjects)
            {
                pChildElement.BuildText(pText);
            }
        }

        /// <summary>
        /// Save the XML of this node only
        /// </summary>
        internal abstract void SaveXML(XmlWriter pWriter);

        protected virtual void ParseStyles(XmlNode pNode)
        {
            if (pNode != null)
            {
                // The style attribute's text is merged into this element's own dictionary by
                // PDFRichText.AppendStyles before typed values are derived.
                XmlNode pStyleAttribute = pNode.Attributes.GetNamedItem("style");
                if (pStyleAttribute != null)
                {
                    m_oPDFRichText.AppendStyles(m_oStyles, pStyleAttribute.Value);
                }
            }
            ParseIndividualStyles();
        }

        protected virtual void ParseIndividualStyles()
        {
            // Order matters: the font item is resolved before vertical-align and line-height
            // because it sets m_fFontSize, which both use.
            ParseColor();
			bool bUsed;
			m_oFontItem = GetFontItemHelper(true, true, out bUsed);
            ParseTextDecoration();
            ParseVerticalAlign();
            ParseTextAlign();
            ParseVTextAlign();
            ParseMargin();
            ParseLineHeight();
        }

        internal void SetStylesForCopy(Dictionary<string, string> pDict)
        {
            // After clearing, GetStyle returns the inherited value, so only entries that differ
            // from it are stored here, e.g. a 14pt size under an inherited 12pt is kept and an
            // identical color is dropped.
            m_oStyles.Clear();
            foreach (string strKey in pDict.Keys)
            {
                string value = GetStyle(strKey);
                if (value != pDict[strKey])
                    m_oStyles.Add(strKey, pDict[strKey]);
            }
            ParseIndividualStyles();
        }

        internal void MergeStylesForCopy(Dictionary<string, string> pDict)
        {
            // With own styles cleared, a found value comes from an ancestor (distance above 1), so
            // a key is stored when no ancestor defines it or an ancestor already has the same
            // value, and keys whose inherited value differs are left to inheritance.
            m_oStyles.Clear();
            foreach (string strKey in pDict.Keys)
            {
                int nDistance;
                string value = GetStyleWithDistance(strKey, out nDistance);
                if (value == null || (value == pDict[strKey] && nDistance > 1))
                {
                    this.m_oStyles[strKey] = pDict[strKey];
                }
            }
            ParseIndividualStyles();
        }

        public Dictionary<string, string> GetStylesForCopy()
        {
            // Other entries hold resolved values, inherited ones included, and may be null; the
            // font entries come from the cached fields, so implicit bold or italic is reflected
            // and numeric weights appear only as "bold" or "normal".
            Dictionary<string, string> pDict = new Dictionary<string, string>();

            pDict.Add("text-align", GetStyle("text-align"));
            pDict.Add("line-height", GetStyle("line-height"));
            pDict.Add("vertical-align", GetStyle("vertical-align"));
            pDict.Add("color", GetStyle("color"));
            pDict.Add("text-decoration", GetStyle("text-decoration"));
            pDict.Add("font-stretch", GetStyle("font-stretch"));
            pDict.Add("font-family", m_strFontFamily);
            string strFontSize = m_fFontSize.ToString(PDFUtil.NFI) + "pt";
            pDict.Add("font-size", strFontSize);
            string strFontStyle = (m_oFontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic ? "italic" : "normal";
            pDict.Add("font-style", strFontStyle);
            string strFontWeight = (m_oFontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold ? "bold" : "normal";
            pDict.Add("font-weight", strFontWeight);

            return pDict;
        }

        protected virtual void Parse(XmlNode pNode)
        {
            foreach (XmlNode pNodeChild in pNode.ChildNodes)
            {
                switch (pNodeChild.NodeType)
                {
                    case XmlNodeType.Element:
                        // Tag names are matched case-insensitively; an element with any other tag
                        // is dropped together with its whole subtree.
                        switch (pNodeChild.Name.ToLower())
                        {
                            case "p":
                                m_oObjects.Add(new ParagraphElement(m_oPDFRichText,this, pNodeChild));
                                break;
                            case "i":
                                m_oObjects.Add(new ItalicElement(m_oPDFRichText, this, pNodeChild));
                                break;
                            case "b":
                                m_oObjects.Add(new BoldElement(m_oPDFRichText, this, pNodeChild));
                                break;
                            case "span":
                                m_oObjects.Add(new SpanElement(m_oPDFRichText, this, pNodeChild));
                                break;
                            default:
                                break;
                        }
                        break;
                    case XmlNodeType.Text:
                    case XmlNodeType.Whitespace:
                        // Text and whitespace nodes both become text elements, so whitespace
                        // between tags is kept.
                        m_oObjects.Add(new TextElement(m_oPDFRichText, this, pNodeChild));
                        break;
                    default:
                        // Comments, CDATA and other node types are reported silently and skipped.
                        PDFUtil.Report.MsgSilent("RichText", "Found Unknown Xml Type: " + pNodeChild.NodeType);
                        break;
                }
            }
        }

        internal void UpdateStyleHelper(string pKey, string pValue)
        {
            // Writes only at this level and overwrites an existing value; a null value is stored
            // as well and blocks inheritance for that key.
            m_oStyles[pKey] = pValue;
        }

        internal string GetStyle(string pKey)
        {
            int nDistance;
            return GetStyleWithDistance(pKey, out nDistance);
        }

        internal string GetStyleWithDistance(string pKey, out int pDistance)
        {
            // The distance starts at 0 and is incremented on entry at each level, so a hit on this
            // element gives 1, on the parent 2, and so on.
            pDistance = 0;
            return GetStyleHelper(pKey, ref pDistance);
        }

        /// <summary>
        /// From element to document root.
        /// </summary>
        protected virtual string GetStyleHelper(string pKey, ref int pDistance)
        {
            pDistance = pDistance + 1;
            string pValue=null;
            // A key that is present stops the climb even when its value is null.
            if (m_oStyles.TryGetValue(pKey, out pValue))
            {
                return pValue;
            }
            // The same counter is passed up the parent chain so the final distance is the number
            // of levels visited.
            return m_oParent.GetStyleHelper(pKey, ref pDistance);      
        }

        /// <summary>
        /// Does this element contain any text.
        /// </summary>
        protected virtual bool HasText
        {
            get
            {
                // True as soon as any descendant reports text; an element with no children reports
                // false.
                foreach (AElement oElem in m_oObjects)
                {
                    if (oElem.HasText) return true;
                }
                return false;
            }
        }


        static float ParseFLOAT(string pStrFloat)
        {
            // Commas are read as decimal points, so "1,5" and "1.5" both give 1.5.
            return float.Parse(pStrFloat.Replace(',', '.'), PDFUtil.NFI);
        }

        #endregion
        /// <summary>
        /// Holds the font item saved by PreExistDoc until RestoreFontItem puts it back.
        /// </summary>
        private AFontItem m_oTemporaryFontItem;
     
    }
}
