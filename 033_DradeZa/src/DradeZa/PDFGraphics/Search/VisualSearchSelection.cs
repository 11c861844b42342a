/*
 * Container grouping the rectangle, page, document and preview bitmap of a visual search
 * selection; it has no behavior of its own.
 */
using System.Drawing;

namespace DradeZa.PDFGraphics.Search
{
    public class VisualSearchSelection
    {
        public RectangleF VisualSearchRect { get; set; }
        public Page VisualSearchPage { get; set; }
        public Document VisualSearchDocument { get; set; }
        public Bitmap VisualSearchPreview { get; set; }

        public VisualSearchSelection() { }
    }
}
