/*
 * Abstract base whose only member, RenderTemplate, turns a page area of a Document into a Bitmap
 * and also sets a rectangle by ref.
 */
namespace DradeZa.PDFGraphics.Search
{
    public abstract class VisualSearchBase
    {
        public abstract System.Drawing.Bitmap RenderTemplate(Document pDoc, int pPageNum, System.Drawing.RectangleF pRect, int pDPI, bool pOffsetX, bool pOffsetY, bool pNoClipping, ref System.Drawing.RectangleF templateRectangle);

        protected VisualSearchBase()
        {
        }
    }
}
