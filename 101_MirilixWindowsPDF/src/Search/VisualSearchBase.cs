using System.Drawing;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa;
using Size = System.Drawing.Size;

namespace Mirilix.Windows.PDF.Search
{
    /// <summary>
    ///  This class provides the basic settings for performing a VisualSearch.
    ///  The class cannot be instantiated directly, 
    ///  use the constructor from one of the derived classes.
    /// </summary>  
    public abstract class VisualSearchBase
    {
        /// <summary>
        /// Rasterizes the source portion of the PDF using the same rendering engine
        /// as the graphics kernel.
        /// </summary>        
        /// <param name="pDoc">the document to render from.</param>
        /// <param name="pPageNum">the page number to render form.</param>
        /// <param name="pRect">the source rectangle to render from, it should be a rectangle in PDF user space coordinates.</param>
        /// <param name="pDPI">the target rasterization resolution.</param>
        /// <param name="pOffsetX">if true, return a template that is offset horizontally - when comparing two templates, this prevents a difference of up to 1 pixel due to rotation of the window.</param>
        /// <param name="pOffsetY">if true, return a template that is offset vertically - when comparing two templates, this prevents a difference of up to 1 pixel due to rotation of the window.</param>
        /// <param name="pNoClipping">exclude clipping when rendering.</param>
        /// <param name="templateRectangle">returns the estimated rectangle size and position.</param>
        public abstract System.Drawing.Bitmap RenderTemplate(DradeZa.Document pDoc,
            int pPageNum, BBRectangleF pRect, int pDPI, bool pOffsetX, bool pOffsetY,
            bool pNoClipping, ref BBRectangleF templateRectangle);
    }
}
