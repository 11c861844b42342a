using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.Properties;
using System;
using System.Collections.Generic;

namespace DradeZa.Fonts.RichText.Renderers
{
    /// <summary>
    /// This renderer creates the content of a stream so full-fidelity apps can draw the rich text that the PDF creator intended.
    /// </summary>
    public class PCBRTRenderer : ARTRenderer
    {
        /// <summary>The builder for the content of the form</summary>
        private PDFContentBuilder m_oPCB;

        /// <summary>A handler for rendering text inside of the content stream</summary>
        private PCBTextRenderer m_oPCBTextRenderer;

        /// <summary>
        /// Overrides the font's own resource name when the content builder registered the font
        /// under another name.
        /// </summary>
        private Dictionary<PDFFont, String> _fontResourceMap;

        /// <summary>
        /// The constructor for the PCBRTRenderer
        /// </summary>
        /// <param name="pPDFRichText">The PDFRichText to have its PDF code generated.</param>
        /// <param name="pTextArea">The rectangle giving the text-block boundary</param>
        /// <param name="pPCB">Buffer where the stream contents reside</param>
        /// <param name="pDisplayMode">Render text in edit mode or a display mode</param>
        public PCBRTRenderer(PDFRichText pPDFRichText, BBRectangleF pTextArea, PDFContentBuilder pPCB, DisplayModeEnu pDisplayMode)
            : base(pPDFRichText, pTextArea, pDisplayMode)
        {
            m_oPCB = pPCB;
            m_oPCBTextRenderer = new PCBTextRenderer(m_oPCB);
        }

        /// <summary>
        /// Map of <see cref="PDFFont" /> to associated PDF Resource Name --
        /// useful only if PDF Resources were added to a PCB ex : pcb.SetFont requires a resource name
        /// </summary>
        public Dictionary<PDFFont, string> FontResourceMap
        {
            get { return _fontResourceMap; }
            set { _fontResourceMap = value; }
        }

        /// <summary>
        /// This function starts a BT..ET section
        /// </summary>
        protected override void BeginText()
        {
            m_oPCB.BeginText();
        }


        /// <summary>
        /// This function ends a BT..ET section
        /// </summary>
        protected override void EndText()
        {
            m_oPCB.EndText();
        }

        /// <summary>
        /// Save away settings to handle directly executing text operators: text_font and text_show_positioned
        /// </summary>
        /// <param name="pFontItem">The font item to set</param>
        /// <param name="pFontSize">The font size to set</param>
        /// <param name="pForceBold">Force the text bold</param>
        /// <param name="pForceItalic">Force the text italic</param>
        internal override void SetFont(AFontItem pFontItem, float pFontSize, bool pForceBold, bool pForceItalic)
        {
            var pdfFontItem = pFontItem as PDFFontItem;
            if (pdfFontItem == null)
            {
                throw new ArgumentException(Resources.ErrMsgPCBRTRendererSupportOnlyPDFFontItem);
            }

            // Fonts not in the map, or every font when no map is set, fall back to the font's own
            // ResourceName.
            if(_fontResourceMap != null && _fontResourceMap.ContainsKey(pdfFontItem.PDFFont))
                m_oPCBTextRenderer.SetFont(pFontItem, _fontResourceMap[pdfFontItem.PDFFont], pFontSize, pForceBold, pForceItalic);
            else
                m_oPCBTextRenderer.SetFont(pFontItem, pdfFontItem.PDFFont.ResourceName, pFontSize, pForceBold, pForceItalic);
        }

        /// <summary>
        /// Positions the text &amp; specifies how to draw the text
        /// </summary>
        /// <param name="pText">The text to be communicated to content stream</param>
        /// <param name="pX">The horizontal position of pText</param>
        /// <param name="pY">The vertical position that pText is anchored</param>
        protected override void ShowText(String pText, float pX, float pY, bool pRightToLeft)
        {
            // The right-to-left flag is not passed on here; the string is written in the order
            // given.
            m_oPCBTextRenderer.ShowText(pText, pX, pY);
        }

        /// <summary>
        /// Specifies how to draw the text
        /// </summary>
        /// <param name="pRise">The amount to adjust the baseline position of the text.</param>
        protected override void SetTextRise(float pRise)
        {
            m_oPCB.SetTextRise(pRise);
        }

        /// <summary>
        /// Specifies a new fill Color
        /// </summary>
        /// <param name="pColor">The color to set</param>
        protected override void SetFillColor(BBColor pColor)
        {
            // Colours are written unchanged; this renderer applies no render mode or DrawParams
            // override.
            m_oPCB.SetFillRGB(pColor);
        }

        /// <summary>
        /// Specifies a new stroke Color
        /// </summary>
        /// <param name="pColor">The color to set</param>
        protected override void SetStrokeColor(BBColor pColor)
        {
            m_oPCB.SetStrokeRGB(pColor);
        }

        /// <summary>
        /// Draw a line
        /// </summary>
        /// <param name="p1">The first point of the line.</param>
        /// <param name="p2">The second point of the line.</param>
        protected override void DrawLine(BBPointF p1, BBPointF p2)
        {
            // Each line becomes a separate path that is stroked at once, using the current stroke
            // colour and line width.
            m_oPCB.MoveTo(p1);
            m_oPCB.LineTo(p2);
            m_oPCB.Stroke();
        }

        /// <summary>
        /// Specifies a new line width
        /// </summary>
        /// <param name="pLineWidth">The width to set</param>
        protected override void SetLineWidth(float pLineWidth)
        {
            // Line widths set here share the graphics state with fake bold, which also sets the
            // line width when the font is set.
            m_oPCB.SetLineWidth(pLineWidth);
        }
    }
}
