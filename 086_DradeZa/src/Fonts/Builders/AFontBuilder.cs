/*
 * Wraps one font in a builder whose public methods pass that font to a subclass's abstract
 * overload, which turns it into a PDF font for a document.
 */
using Mirilix.Fonts;
using System.Collections.Generic;

namespace DradeZa.Fonts.Builders
{
    abstract class AFontBuilder
    {
        /// <summary>
        /// Set at construction and passed to every build call.
        /// </summary>
        AFont m_oFont;

        protected AFontBuilder(AFont pFont)
        {
            m_oFont = pFont;
        }

        public PDFFont BuildOpenFont(Document pDoc, DocObject pDocObject, bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus)
        {
            return BuildOpenFont(m_oFont, pDoc, pDocObject, pEmbed, pCharSet, out pStatus);
        }

        public PDFFont BuildFont(Document pDoc, DocObject pDocObject, bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus)
        {
            return BuildFont(m_oFont, pDoc, pDocObject, pEmbed, pCharSet, out pStatus);
        }

        protected abstract PDFFont BuildFont(AFont pFont, Document pDoc, DocObject pDocObject, bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus);
        
        protected abstract PDFFont BuildOpenFont(AFont pFont, Document pDoc, DocObject pDocObject, bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus);

        internal static AFontBuilder CreateBuilder(AFont pFont)
        {
            // Only TrueType fonts get a builder. Any other font type returns null, so callers must
            // check the result.
            return pFont is Mirilix.Fonts.TrueType.TTFont ? new TTFontBuilder(pFont) : (AFontBuilder) null;
        }
    }
}
