/*
 * Mutable holder grouping a selected rectangle with its page, document and preview bitmap; it does
 * not check that the page belongs to the document.
 */
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa;

namespace Mirilix.Core.Application.Rendering.VisualSearch
{
    public class VisualSearchSelection
    {
        public BBRectangleF VisualSearchRect { get; set; }
        public Page VisualSearchPage { get; set; }
        public Document VisualSearchDocument { get; set; }
        public Bitmap VisualSearchPreview { get; set; }
    }
}
