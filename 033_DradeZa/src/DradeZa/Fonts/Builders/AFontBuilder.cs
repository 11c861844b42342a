/*
 * Wraps one font and builds a PDF font from it. A factory chooses the concrete builder by font
 * type.
 */
using System.Collections.Generic;
using Mirilix.Fonts;
using Mirilix.Fonts.TrueType;

namespace DradeZa.Fonts.Builders
{
  internal abstract class AFontBuilder
  {
    private AFont mFont;

    /// <summary>
    /// Only TrueType fonts get a builder, and any other font type yields null.
    /// </summary>
    internal static AFontBuilder FromFont(AFont pFont)
    {
      if(pFont is TTFont)
      {
        return new TTFontBuilder(pFont);
      }
      return null;
    }

    protected abstract PDFFont BuildFont(AFont pFont, Document pDoc, DocObject pDocObject,
      bool pEmbed, HashSet<char> pCharSet, out PDFFont.FontEmbedStatusEnu pStatus);

    protected AFontBuilder(AFont pFont)
    {
      this.mFont = pFont;
    }

    /// <summary>
    /// Passes the stored font to the subclass's build method.
    /// </summary>
    public PDFFont BuildFont(Document pDoc, DocObject pDocObject, bool pEmbed, HashSet<char> pCharSet,
      out PDFFont.FontEmbedStatusEnu pStatus)
    {
      return BuildFont(this.mFont, pDoc, pDocObject, pEmbed, pCharSet, out pStatus);
    }

  }
}
