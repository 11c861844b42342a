/*
 * Lays out the text of an XFA field, draw or caption so its height and split point can be
 * measured; it never paints. Each constructor loads every form font resource, then Rebuild parses
 * the source into a PDFXFARichText styled by a CSS string built from the XFA font and paragraph
 * settings. GetSplitHeight and GetPreferredSize apply any split range first and then measure
 * through a DeviceRTRenderer. That renderer is cached across calls and discarded by every Rebuild.
 * The class also acts as the rich text's host, supplying fonts, border width and line-leading
 * ratio.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;

using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using BBGraphics = Mirilix.Core.Graphics;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;

namespace DradeZa.Forms.XFA.Primitives
{
    /// <summary>
    /// Exactly one of _xfaTextInfo and _xfaCaption is set, depending on which constructor ran, and
    /// that choice selects the parse path in Rebuild.
    /// </summary>
    public class PDFXFATextFieldRichTextSizer : PDFXFAPrimitive, IPDFRichTextHost
    {
        private IXFAFieldDraw _xfaTextInfo = null;
        private ICaption _xfaCaption = null;
        /// <summary>
        /// Rebuild replaces this object on each call, so a reference kept from before a rebuild no
        /// longer matches the measured text.
        /// </summary>
        public PDFXFARichText richText;
        private List<PDFFont> fonts;
        private bool deprecatedForceHelvectica;
        private PDFXFAForm xfaForm;
        private IReadOnlyDictionary<string, PDFObject> fontResourceList;
        /// <summary>
        /// Records whether the most recent parse treated the source as rich text XML.
        /// </summary>
        private bool isRichText;
        private IFont _Font;
        private IPara _Para;
        /// <summary>
        /// Every Rebuild sets this to null, and the measuring methods recreate it lazily with the
        /// current rich text and rectangle.
        /// </summary>
        DeviceRTRenderer gdiRenderer = null;

        /// <summary>
        /// CSS property names used when building the default style string.
        /// </summary>
        public const string STYLE_TEXT_ALIGN = "text-align";
        public const string STYLE_TEXT_VALIGN = "text-valign";
        public const string STYLE_LINE_HEIGHT = "line-height";
        public const string STYLE_VERTICAL_ALIGN = "vertical-align";
        public const string STYLE_FONT_SIZE = "font-size";
        public const string STYLE_FONT_STYLE = "font-style";
        public const string STYLE_FONT_WEIGHT = "font-weight";
        public const string STYLE_FONT_FAMILY = "font-family";
        public const string STYLE_FONT_FONT = "font";
        public const string STYLE_COLOR = "color";
        public const string STYLE_TEXT_DECORATION = "text-decoration";
        public const string STYLE_FONT_STRETCH = "font-stretch";
        public const string STYLE_MARGIN = "margin";
        public const string STYLE_MARGIN_LEFT = "margin-left";

        /// <summary>
        /// Draw or field variant: the font list is filled before Rebuild, and the renderer is
        /// created after it, because Rebuild clears the renderer.
        /// </summary>
        internal PDFXFATextFieldRichTextSizer(Document pDoc, Page pPage, PDFXFAForm pXFAForm, IXFAFieldDraw pXfaInfo)
            : base(pDoc, pPage)
        {
            this.xfaForm = pXFAForm;
            this.isRichText = false;
            this._xfaTextInfo = pXfaInfo;
            this.fontResourceList = xfaForm.GetAllFontResources();
            this.fonts = new List<PDFFont>();
            // Every font resource of the form is loaded, with the dictionary key passed as the
            // font name, so the rich text can resolve any font the form declares.
            foreach (KeyValuePair<string, PDFObject> kvp in (IReadOnlyDictionary<string, PDFObject>)this.fontResourceList)
            {
                PDFFont newFont = this.Document.FontCatalog.Load(doc.DocCatalog, null, kvp.Value.PDFXRefPtr, kvp.Key, false, false);
                this.fonts.Add(newFont);
            }
            deprecatedForceHelvectica = false;

            this.Rebuild();
            this.gdiRenderer = new DeviceRTRenderer(this.richText, ARTRenderer.DisplayModeEnu.XFAField);
        }

        /// <summary>
        /// Caption variant: the rectangle is stored through Rebuild(pRect) before parsing, and
        /// _xfaTextInfo stays null.
        /// </summary>
        internal PDFXFATextFieldRichTextSizer(Document pDoc, Page pPage, BBGraphics.BBRectangleF pRect, PDFXFAForm pXFAForm, ICaption pCaption)
            : base(pDoc, pPage)
        {
            this._xfaCaption = pCaption;
            this.xfaForm = pXFAForm;
            this.isRichText = false;
            this.fontResourceList = xfaForm.GetAllFontResources();
            this.fonts = new List<PDFFont>();
            foreach (KeyValuePair<string, PDFObject> kvp in (IReadOnlyDictionary<string, PDFObject>)this.fontResourceList)
            {
                PDFFont newFont = this.Document.FontCatalog.Load(doc.DocCatalog, null, kvp.Value.PDFXRefPtr, kvp.Key, false, false);
                this.fonts.Add(newFont);
            }
            deprecatedForceHelvectica = false;

            this.Rebuild(pRect);
            this.gdiRenderer = new DeviceRTRenderer(this.richText, ARTRenderer.DisplayModeEnu.XFAField);
        }

        /// <summary>
        /// Returns null for caption sizers, because only the draw or field constructor sets
        /// _xfaTextInfo.
        /// </summary>
        public override IXFAContent XFAContent
        {
            get
            {
                return this._xfaTextInfo;
            }
        }

        /// <summary>
        /// Stores the rectangle before parsing so the new layout uses it.
        /// </summary>
        public void Rebuild(BBGraphics.BBRectangleF pRect)
        {
            this.rect = pRect;
            this.Rebuild();
        }

        /// <summary>
        /// The draw or field source takes precedence over the caption. When neither is set, the old
        /// rich text is kept, but the renderer is still dropped.
        /// </summary>
        public override void Rebuild()
        {
            if (this._xfaTextInfo != null)
            {
                ParseDraw(this._xfaTextInfo);
            }
            else if (this._xfaCaption != null)
            {
                ParseCaption(this._xfaCaption);
            }
            // Dropping the renderer here is required because it was built around the previous rich
            // text object.
            this.gdiRenderer = null;
        }

        /// <summary>
        /// Parsing function for the XFA draw data
        /// </summary>
        /// <param name="pXfaInfo"></param>
        private void ParseDraw(IXFAFieldDraw pXfaInfo)
        {
            this._Font = pXfaInfo.Font;
            this._Para = pXfaInfo.Para;
            // The default style must be built after _Font and _Para are set, because
            // BuildFieldDefaultStyle reads both.
            String styles = BuildFieldDefaultStyle();
            this.richText = new PDFXFARichText(this, styles, true, true);
            // parse value and create rich text object
            String text = "";
            text = pXfaInfo.DefaultValueFlatText ?? "";
            isRichText = pXfaInfo.IsRichText;

            // Normalises line breaks to a single "\r". For example, "a\r\nb\nc" becomes "a\rb\rc":
            // the CRLF is matched as one unit, so it yields one break, not two.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(\r\n)|[\n\v\f\u0085\u2028\u2029]");
            text = regex.Replace(text, "\r");

            // In rich text mode, the flat text computed above is not used; the raw XML is loaded
            // instead, or empty text when that XML is null or empty.
            if (isRichText)
            {
                // check to see if rich text xml is empty (defaultValue type="unicode" is not rich text)
                if (string.IsNullOrEmpty(pXfaInfo.DefaultValueRawRichText))
                {
                    this.richText.LoadFlatText(string.Empty);
                }
                else
                {
                    this.richText.LoadXML(pXfaInfo.DefaultValueRawRichText);
                }
            }
            else
            {
                this.richText.LoadFlatText(text);
            }

            //S2812:line height
            if (pXfaInfo.Para != null && pXfaInfo.Para.LineHeight > 0 && this._Font != null)
            {
                //Use 1 as default when line height not in XFA property
                this.richText.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, pXfaInfo.Para.LineHeight / this._Font.SizePts);
            }
            // Only the draw path applies a split range; ParseCaption has no such step.
            this.UpdateSplit();
        }

        /// <summary>
        /// A partial render range is set only when the draw info is an IXFATextEditDraw. Any other
        /// source leaves the rich text's range as it is.
        /// </summary>
        private void UpdateSplit()
        {
            IXFATextEditDraw richTextDraw = this._xfaTextInfo as IXFATextEditDraw;
            if (this._xfaTextInfo is IXFATextEditDraw)
            {
                richText.SetPartialRender(richTextDraw.SplitCharStart, richTextDraw.SplitCharStop);
            }
        }

        /// <summary>
        /// Parsing function for the XFA caption data
        /// </summary>
        /// <param name="pCaption"></param>
        private void ParseCaption(ICaption pCaption)
        {
            // Mirrors ParseDraw step for step, but reads from the caption and applies no split
            // range.
            this._Font = pCaption.Font;
            this._Para = pCaption.Para;
            String styles = BuildFieldDefaultStyle();
            this.richText = new PDFXFARichText(this, styles, true, true);
            // parse value and create rich text object
            String text = "";
            // A null flat value is treated as empty text.
            text = pCaption.DefaultValueFlatText ?? "";
            isRichText = pCaption.IsRichText;

            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(\r\n)|[\n\v\f\u0085\u2028\u2029]");
            text = regex.Replace(text, "\r");

            // As in ParseDraw, an empty rich-text body loads as empty text.
            if (isRichText)
            {
                if (string.IsNullOrEmpty(pCaption.DefaultValueRawRichText))
                {
                    this.richText.LoadFlatText(string.Empty);
                }
                else
                {
                    this.richText.LoadXML(pCaption.DefaultValueRawRichText);
                }
            }
            else
            {
                this.richText.LoadFlatText(text);
            }

            //S2812:line height
            if (pCaption.Para != null && pCaption.Para.LineHeight > 0 && this._Font != null)
            {
                //Use 1 as default when line height not in XFA property
                this.richText.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, pCaption.Para.LineHeight /  this._Font.SizePts);
            }
        }

        /// <summary>
        /// Returns false and draws nothing, because this class only measures.
        /// </summary>
        public override bool Draw(APDFGraphics g, BBGraphics.BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
        {
            return false;
        }

        /// <summary>
        /// Builds the default css style from XFA primitive data
        /// </summary>
        /// <returns></returns>
        private String BuildFieldDefaultStyle()
        {
            // Result example: a bold 10 pt face "A B", centred, black and with no decoration
            // becomes "font: bold 'A B' 10pt; text-align:center; margin-left:0pt;
            // margin-right:0pt; margin-top:0pt; margin-bottom:0pt; line-height:normal;
            // color:#000000".
            StringBuilder s = new StringBuilder();

            String fontFace = null;
            // Defaults used when the XFA font is null: 10 pt, upright, regular weight, no
            // decoration or baseline shift, and black.
            float fontSizePts = 10;
            bool fontItalic = false;
            bool fontBold = false;
            bool fontUnderline = false;
            bool fontLineThrough = false;
            float baselineShiftPts = 0;
            HorizontalAlignmentEnum hAlign = HorizontalAlignmentEnum.Left;
            VerticalAlignmentEnum vAlign = VerticalAlignmentEnum.Top;
            BBColor color = BBColor.Black;

            if (this._Font != null)
            {
                fontFace = this._Font.Typeface;
                fontSizePts = this._Font.SizePts;
                if (this._Font.Posture == Posture.italic)
                    fontItalic = true;
                if (this._Font.Weight == Weight.bold)
                    fontBold = true;
                // Either LineThrough value, _1 or _2, turns the decoration on; the CSS output does
                // not tell them apart.
                if (this._Font.Underline == LineThrough._1)
                {
                    fontUnderline = true;
                }
                else if (this._Font.Underline == LineThrough._2)
                {
                    fontUnderline = true;
                }
                if (this._Font.LineThrough == LineThrough._1)
                {
                    fontLineThrough = true;
                }
                else if (this._Font.LineThrough == LineThrough._2)
                {
                    fontLineThrough = true;
                }
                baselineShiftPts = this._Font.BaselineShiftPts;
                // A colour is taken only from a fill with exactly three components, read as R, G
                // and B. Any other count keeps black.
                if (this._Font.Fill != null && this._Font.Fill.Count == 3)
                {
                    // has color list
                    color = BBColor.FromArgb(this._Font.Fill[0], this._Font.Fill[1], this._Font.Fill[2]); ;
                }
            }
            if (this._Para != null)
            {
                // Only centre and right alignment survive; justify, justifyAll, left and any
                // unknown value all map to left.
                switch (_Para.HAlign)
                {
                    case HAlign.center:
                        hAlign = HorizontalAlignmentEnum.Center;
                        break;
                    case HAlign.right:
                        hAlign = HorizontalAlignmentEnum.Right;
                        break;
                    case HAlign.justify:
                        //justify is not supported in gdi+ stringformat
                    case HAlign.justifyAll:
                    case HAlign.left:
                    default:
                        hAlign = HorizontalAlignmentEnum.Left;
                        break;
                }
                // Any value other than middle or bottom maps to top.
                switch (this._Para.VAlign)
                {
                    case VAlign.top:
                    default:
                        vAlign = VerticalAlignmentEnum.Top;
                        break;
                    case VAlign.middle:
                        vAlign = VerticalAlignmentEnum.Middle;
                        break;
                    case VAlign.bottom:
                        vAlign = VerticalAlignmentEnum.Bottom;
                        break;
                }
            }
            // build style
            if (fontFace != null)
            {
                // When the typeface is null, the whole style string is empty, so alignment, colour
                // and decoration are dropped along with the font.
                s.Append(STYLE_FONT_FONT);
                s.Append(": ");
                if (fontItalic)
                {
                    s.Append("italic ");
                }
                if (fontBold)
                {
                    s.Append("bold ");
                }
                // A face containing a space is wrapped in single quotes, unless it already starts
                // or ends with one. For example, A B becomes 'A B'.
                bool hasSpaceInFontFace = fontFace.Contains(" ") && !fontFace.StartsWith("'") && !fontFace.EndsWith("'");
                if (hasSpaceInFontFace)
                {
                    s.Append('\'');
                }
                s.Append(fontFace);
                if (hasSpaceInFontFace)
                {
                    s.Append('\'');
                }
                s.Append(" ");
                s.Append(fontSizePts.ToString(PDFUtil.NFI));
                s.Append("pt; ");

                s.Append(STYLE_TEXT_ALIGN);
                s.Append(":");
                switch (hAlign)
                {
                    default:
                        s.Append("left");
                        break;
                    case HorizontalAlignmentEnum.Center:
                        s.Append("center");
                        break;
                    case HorizontalAlignmentEnum.Right:
                        s.Append("right");
                        break;
                }
                s.Append("; ");

                // text-valign is written only when the alignment is not top.
                if (vAlign != VerticalAlignmentEnum.Top)
                {
                    s.Append(STYLE_TEXT_VALIGN);
                    s.Append(":");
                    switch (vAlign)
                    {
                        default:
                            s.Append("top");
                            break;
                        case VerticalAlignmentEnum.Middle:
                            s.Append("middle");
                            break;
                        case VerticalAlignmentEnum.Bottom:
                            s.Append("bottom");
                            break;
                    }
                    s.Append("; ");
                }

                //Always set this to 0!!! 
                s.Append(STYLE_MARGIN_LEFT);
                // All four margins are always written as 0pt, overriding any margins the rich text
                // would otherwise apply.
                s.Append(":");
                s.Append("0pt");
                s.Append("; ");

                s.Append("margin-right");
                s.Append(":");
                s.Append("0pt");
                s.Append("; ");

                s.Append("margin-top");
                s.Append(":");
                s.Append("0pt");
                s.Append("; ");

                s.Append("margin-bottom");
                s.Append(":");
                s.Append("0pt");
                s.Append("; ");

                s.Append(STYLE_LINE_HEIGHT);
                s.Append(":");
                s.Append("normal");
                s.Append("; ");

                s.Append(STYLE_COLOR);
                s.Append(":#");
                // Builds the hex colour from three bytes. For example, R=255, G=0, B=0 gives
                // "FF-00-00", which becomes "FF0000" after the dashes are removed.
                s.Append(BitConverter.ToString(new Byte[] { color.R, color.G, color.B }).Replace("-", ""));
                // When both decorations are set, underline is written first, as "underline
                // line-through".
                if (fontUnderline || fontLineThrough)
                {
                    s.Append("; ");
                    s.Append(STYLE_TEXT_DECORATION);
                    s.Append(":");
                    if (fontUnderline)
                    {
                        s.Append("underline");
                        if (fontLineThrough)
                        {
                            s.Append(" line-through");
                        }
                    }
                    else
                    {
                        s.Append("line-through");
                    }
                }
                // Only the sign of the baseline shift reaches the style; its size is not written.
                if (baselineShiftPts != 0.0f)
                {
                    s.Append("; ");
                    s.Append(STYLE_VERTICAL_ALIGN);
                    s.Append(":");
                    if (baselineShiftPts < 0.0f)
                        s.Append("-0.0pt");
                    else
                        s.Append("+0.0pt");
                }
            }
            return s.ToString();
        }

        #region Members
        public Boolean DeprecatedForceHelvetica
        {
            get { return this.deprecatedForceHelvectica; }
            set { this.deprecatedForceHelvectica = value; }
        }

        /// <summary>
        /// Always false, so the rich text host never forces centre justification.
        /// </summary>
        public Boolean RichTextForceCenterJustify
        {
            get { return false; }
        }

        public List<PDFFont> Fonts
        {
            get { return fonts; }
        }

        public Document Document
        {
            get { return this.doc; }
        }

        /// <summary>
        /// Nonzero only for a field whose widget border has at least one edge, and it reports that
        /// first edge's thickness. Captions and draws without an IXFAField return 0.
        /// </summary>
        public float BorderWidth
        {
            get
            {
                IXFAField xfaField = this._xfaTextInfo as IXFAField;
                // The null-conditional chain covers a source that is not a field, a missing widget
                // border, and a missing edge list.
                if (xfaField?.WidgetBorder?.Edges != null)
                {
                    if (xfaField.WidgetBorder.Edges.Count > 0)
                    {
                        return xfaField.WidgetBorder.Edges[0].ThicknessPts;
                    }
                }
                return 0.0f;
            }
        }

        public bool CheckForMarginMigration => false;

        // An XFA text field is never a redaction flag annotation.
        public bool IsFlag => false;

        /// <summary>
        /// A ratio of 1 is used when the caption or draw paragraph sets a line height, because
        /// ParseDraw and ParseCaption already applied that height as a style.
        /// </summary>
        public float LineLeadingRatio
        {
            get
            {
                if (_xfaCaption != null)
                {
                    if (_xfaCaption.Para != null)
                    {
                        if (_xfaCaption.Para.LineHeight > 0)
                        {
                            return 1;
                        }
                    }

                }
                if (_xfaTextInfo != null)
                {
                    if (_xfaTextInfo.Para != null)
                    {
                        if (_xfaTextInfo.Para.LineHeight > 0)
                        {
                            return 1;
                        }
                    }
                }
                // With no explicit line height, lines are spaced at 1.15 times their size.
                return 1.15f;//common pdfs (got 95/115)
            }
        }

        #endregion


        /// <summary>
        /// Measures the height at which the rich text splits inside the given rectangle.
        /// </summary>
        /// <param name="pRect"></param>
        /// <param name="pStartHeight"></param>
        /// <param name="pSplitChar"></param>
        /// <returns></returns>
        public float GetSplitHeight(BBRectangleF pRect,float pStartHeight, out int pSplitChar)
        {
            // Applies the split range again in case the source's SplitCharStart or SplitCharStop
            // changed since the last parse.
            this.UpdateSplit();

            // The renderer is reused, with only its rectangle changed for each measurement. Rebuild
            // drops it, so after a rebuild one is made here for the new rich text.
            if (this.gdiRenderer != null)
            {
                gdiRenderer.RectangleF = pRect;
            }
            else
            {
                gdiRenderer = new DeviceRTRenderer(richText,pRect,
                    ARTRenderer.DisplayModeEnu.XFAField, ARTRenderer.WordWrapModeEnu.Normal);
            }

            // pSplitChar receives the character index at which the text splits, as reported by the
            // renderer.
            return gdiRenderer.GetSplitHeight(pStartHeight, ARTRenderer.WordWrapModeEnu.Normal, out pSplitChar);
        }

        public BBSizeF GetPreferredSize(BBRectangleF pRect)
        {
            // As in GetSplitHeight, the split range is applied first and the cached renderer is
            // reused with the new rectangle.
            this.UpdateSplit();

            if (this.gdiRenderer != null)
            {
                gdiRenderer.RectangleF = pRect;
            }
            else
            {
                // Reached after any Rebuild, which always clears the renderer.
                gdiRenderer = new DeviceRTRenderer(richText,pRect,
                    ARTRenderer.DisplayModeEnu.XFAField, ARTRenderer.WordWrapModeEnu.Normal);
            }

            //S-22015, Issue2
            return gdiRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal,true);
        }
    }
}
