/*
 * Describes one page as it is placed in the viewport: its render adapter, its top-left position on
 * screen and whether it is the active page. It converts points and rectangles between screen
 * pixels and page coordinates for document rotations of 0, 90, 180 and 270. Screen-to-PDF first
 * undoes the page offset, scale, rotation and Y flip, then passes the result to the adapter's
 * ConvertToPDF. PDF-to-screen calls ConvertFromPDF first, then applies the same steps in reverse.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Interface;
using Mirilix.Types.Core;

namespace Mirilix.Core.PDF.Adapter.PageRenderCaching
{
    public class CachePageView
    {
        public IPageRenderAdapter RenderAdapter { get; }

        /// <summary>
        /// Gets the page bounds with origin at screen top left
        /// </summary>
        public BBRectangle PageBoundsInScreen { get; }

        public bool IsActivePage { get; }

        public CachePageView(IPageRenderAdapter renderAdapter, bool isActivePage, BBRectangle pageBoundsInScreen)
        {
            RenderAdapter = renderAdapter;
            IsActivePage = isActivePage;
            PageBoundsInScreen = pageBoundsInScreen;
        }

        public BBPointF ScreenToPDF(BBPointF screenPoint, int docRotation, float currentScale)
        {
            float x, y;
            // Only exact remainders of 90, 180 and 270 pick a rotated case. Any other value,
            // including a negative remainder such as -90, falls to the unrotated default.
            switch (docRotation % 360)
            {
                case 90:
                    y = (screenPoint.X - PageBoundsInScreen.Location.X) / currentScale;
                    x = (screenPoint.Y - PageBoundsInScreen.Location.Y) / currentScale;
                    break;
                case 180:
                    x = RenderAdapter.Width - (screenPoint.X - PageBoundsInScreen.Location.X) / currentScale;
                    y = (screenPoint.Y - PageBoundsInScreen.Location.Y) / currentScale;
                    break;
                case 270:
                    y = RenderAdapter.Height - (screenPoint.X - PageBoundsInScreen.Location.X) / currentScale;
                    x = RenderAdapter.Width - (screenPoint.Y - PageBoundsInScreen.Location.Y) / currentScale;
                    break;
                // Screen Y grows downward and page Y grows upward, so Y is flipped against the
                // adapter height. Example: the page is at screen (100, 50), the scale is 2 and the
                // height is 792. Screen point (300, 250) gives x = 200 / 2 = 100 and y = 792 - 200
                // / 2 = 692.
                default: //case 0
                    x = (screenPoint.X - PageBoundsInScreen.Location.X) / currentScale;
                    y = RenderAdapter.Height - (screenPoint.Y - PageBoundsInScreen.Location.Y) / currentScale;
                    break;
            }
            return RenderAdapter.ConvertToPDF(x, y);
        }

        public BBPointF PDFToScreen(BBPointF pdfPoint, int docRotation, float currentScale)
        {
            // The point goes into adapter space first, so that the rotation cases below work on
            // the same coordinates that ScreenToPDF produces before its own adapter call.
            var adapterPDFPt = RenderAdapter.ConvertFromPDF(pdfPoint.X, pdfPoint.Y);
            float screenX, screenY;
            switch (docRotation % 360)
            {
                case 90:
                    screenX = (adapterPDFPt.Y * currentScale) + PageBoundsInScreen.X;
                    screenY = (adapterPDFPt.X * currentScale) + PageBoundsInScreen.Y;
                    break;
                case 180:
                    screenX = (-(adapterPDFPt.X - RenderAdapter.Width) * currentScale) + PageBoundsInScreen.X;
                    screenY = (adapterPDFPt.Y * currentScale) + PageBoundsInScreen.Y;
                    break;
                case 270:
                    screenX = (-(adapterPDFPt.Y) + RenderAdapter.Height) * currentScale + PageBoundsInScreen.X;
                    screenY = (-(adapterPDFPt.X) + RenderAdapter.Width) * currentScale + PageBoundsInScreen.Y;
                    break;
                default: //case 0
                    screenX = (adapterPDFPt.X * currentScale) + PageBoundsInScreen.X;
                    screenY = ((-adapterPDFPt.Y + RenderAdapter.Height) * currentScale) + PageBoundsInScreen.Y;
                    break;
            }
            return new BBPointF(screenX, screenY);
        }

        /// <summary>
        /// Only the top-left and bottom-right corners are mapped. This is enough because rotations
        /// in steps of 90 degrees keep rectangles axis-aligned. The Y flip and the rotation can
        /// swap which corner ends up smaller, so NormalizeRect rebuilds the rectangle from the
        /// minimum coordinates and the absolute differences.
        /// </summary>
        public BBRectangleF ScreenToPDF(BBRectangleF screenRect, int docRotation, float currentScale)
        {
            var pt1 = ScreenToPDF(screenRect.Location, docRotation, currentScale);
            var pt2 = ScreenToPDF(new BBPointF(screenRect.Right, screenRect.Bottom), docRotation, currentScale);
            return NormalizeRect(pt1, pt2);
        }

        public BBRectangleF PDFToScreen(BBRectangleF pdfRect, int docRotation, float currentScale)
        {
            var pt1 = PDFToScreen(pdfRect.Location, docRotation, currentScale);
            var pt2 = PDFToScreen(new BBPointF(pdfRect.Right, pdfRect.Bottom), docRotation, currentScale);
            return NormalizeRect(pt1, pt2);
        }

        /// <summary>
        /// Builds a rectangle with a non-negative width and height from two opposite corners given
        /// in either order. For example, (10, 80) and (50, 20) give left 10, top 20, width 40 and
        /// height 60.
        /// </summary>
        private static BBRectangleF NormalizeRect(BBPointF p1, BBPointF p2)
        {
            var left = Math.Min(p1.X, p2.X);
            var top = Math.Min(p1.Y, p2.Y);
            var width = Math.Abs(p1.X - p2.X);
            var height = Math.Abs(p1.Y - p2.Y);

            return new BBRectangleF(left, top, width, height);
        }

    }

}
