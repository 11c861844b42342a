/*
 * Declares one operation that measures rich text under a default style and returns a BBSizeF.
 */
namespace Mirilix.Core.XFA.PDFXFAFactory {
  using Mirilix.Core.Graphics;

  public interface IPDFXFAFactory {
    BBSizeF MeasureString(string pRichText, string pDefaultStyle);
  }
}
