/*
 * Abstract base for visual search implementations: it holds a RenderService, and subclasses must
 * render a page region as a template bitmap and report the rectangle used through the ref
 * templateRectangle argument.
 */
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Core.Application.Rendering.VisualSearch
{
    public abstract class VisualSearchBase
    {
        public RenderService RenderService { get; set; }

        public abstract PDFBitmap RenderTemplate(Document pDoc, int pPageNum, BBRectangleF pRect, int pDPI, bool pOffsetX, bool pOffsetY, bool pNoClipping, IAnnotationDimInfo pAnnotationDimInfo, ref BBRectangleF templateRectangle);
    }
}
