using System;

using DradeZa.Fonts;

namespace DradeZa.Fonts.RichText
{
    using Mirilix.Core.Graphics;
    using DradeZa.Fonts.Cache.FontItem;
    using DradeZa.Fonts.RichText.Elements;
    using DradeZa.Fonts.RichText.Renderers;

    /// <summary>
    /// A Class that represents a Blueprint RichText Object to be added to a PDF with the ability to support Rich Text formatting
    /// </summary>
    public class PDFXFARichText : PDFRichText
    {
        /// <summary>
        /// Constructor for when a dynamic text width is used.
        /// </summary>
        /// <param name="pHost">The PDFDocument that this item belongs to.</param>
        /// <param name="pXmlString">The string containing valid XHTML/XML to be rendered in Rich Text.</param>
        /// <param name="pDefaultStyle">The ccs style string to apply to the small annotation if one is not encapsulated in the XML.</param>
        /// <param name="pEmbedFonts">Whether or not to embed the accessed fonts into the document.</param>
        public PDFXFARichText(IPDFRichTextHost pHost, String pXmlString, String pDefaultStyle, Boolean pEmbedFonts)
            : base(pHost, pXmlString, pDefaultStyle, pEmbedFonts)
        { }

        /// <summary>
        /// Constructor for when the Rich Text string is not yet available.
        /// </summary>
        /// <param name="pHost">The PDFDocument that this item belongs to.</param>
        /// <param name="pDefaultStyle">The ccs style string to apply to the small annotation if one is not encapsulated in the XML.</param>
        /// <param name="pEmbedFonts">Whether or not to embed the accessed fonts into the document.</param>
        /// <param name="pSupportRichText">Does the string support Rich Text formatting or should it display is as plain text.</param>
        public PDFXFARichText(IPDFRichTextHost pHost, String pDefaultStyle, Boolean pEmbedFonts, Boolean pSupportRichText = true)
            : base(pHost, pDefaultStyle, pEmbedFonts, pSupportRichText)
        { }
    
    }
}
