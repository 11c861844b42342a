/*
 * Declares drawing of a page onto an APDFGraphics target within a rectangle at a scale and base
 * scale, under a progress ID. The four overloads add rotation, popup and text-selection flags, a
 * separate flag for the page content, and DrawParams. Each returns a bool.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Dependencies
{
    public interface IPageRenderer
    {
        bool DrawPage(APDFGraphics g, Page pPage, BBRectangleF pRect, int pProgressID, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage);
        bool DrawPage(APDFGraphics g, Page pPage, BBRectangleF pRect, int pProgressID, int pRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pDimPage);
        bool DrawPage(APDFGraphics g, Page pPage, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection);
        /// <summary>
        /// Only this overload separates pDrawPage from pDrawAnnotations and takes a DrawParams.
        /// </summary>
        bool DrawPage(APDFGraphics g, Page pPage, BBRectangleF pRectangle, int pProgressID, int pDocRotation, float pScale, float pBaseScale, bool pDrawPage, bool pDrawAnnotations, bool pOverrideDrawPopups, bool pDrawTextSelection, DrawParams pDrawParams);
    }
}
