using System.Drawing.Drawing2D;

using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Fonts
{
  /// <summary>
  /// An object that follows the document object it was built from
  /// </summary>
  internal interface IDocObjectTrackable
  {
    /// <summary>
    /// Called when the document object this one was built from changes, so the object follows the
    /// new one instead of keeping a stale reference.
    /// </summary>
    void UpdateDocObject(DocObject pDocObject);
  }

  /// <summary>
  /// A source of a font encoding
  /// </summary>
  internal interface IFontEncoding
  {
    /// <summary>
    /// Builds the encoding for the given font in the given document, and needs both because the
    /// result depends on the font and on the document it lives in.
    /// </summary>
    AEncoding BuildEncoding(Document pDoc, PDFFont pFont);
  }

  /// <summary>
  /// A glyph that can draw itself onto PDF graphics
  /// </summary>
  internal interface IGlyphDrawable : Mirilix.Fonts.IGlyph
  {
    /// <summary>
    /// Draws this glyph at the text-matrix offset pTMOffset along the given text matrix; pMode and
    /// pDim are passed through unchanged from the caller's text drawing state.
    /// </summary>
    void Draw(APDFGraphics pGraphics, float pTMOffset, Matrix pTextMatrix, int pMode, bool pDim);
  }
}
