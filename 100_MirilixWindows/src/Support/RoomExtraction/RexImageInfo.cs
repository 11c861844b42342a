using System;
using System.Drawing;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;

namespace Mirilix.Windows.Support.RoomExtraction
{
    /// <summary>
    /// The page image handed to the room extractor: the page it shows, its size in pixels and the
    /// DPI it was rendered at. It maps the extractor's pixels to page, PDF and screen space. The
    /// image shows the page top down, one page point being DPI / 72 pixels.
    /// </summary>
    public class RexImageInfo
    {
        private readonly Page _page;
        private readonly float _pixelsPerPoint;

        public RexImageInfo(Page pPage, int pWidth, int pHeight, float pDpi)
        {
            _page = pPage;
            Width = pWidth;
            Height = pHeight;
            Dpi = pDpi;
            _pixelsPerPoint = pDpi / 72f;
        }

        public Page Page
        {
            get { return _page; }
        }

        public int Width { get; }

        public int Height { get; }

        public float Dpi { get; }

        //=================================
        public BBPointF RexPointToPdfPoint(PointF pRexPoint, DocumentContext pDocumentContext)
        {
            // Page space counts y up from the bottom of the page; the image counts it down from the top.
            return _page.ConvertToPDF(pRexPoint.X / _pixelsPerPoint, _page.Height - pRexPoint.Y / _pixelsPerPoint);
        }

        //=================================
        public PointF PdfPointToRexPoint(BBPointF pPdfPoint)
        {
            BBPointF pagePoint = _page.ConvertFromPDF(pPdfPoint.X, pPdfPoint.Y);
            return new PointF(pagePoint.X * _pixelsPerPoint, (_page.Height - pagePoint.Y) * _pixelsPerPoint);
        }

        //=================================
        public PointF RexPointToScreenPoint(PointF pRexPoint, DocumentContext pDocumentContext)
        {
            BBPointF screen = pDocumentContext.DocumentCanvas.PDFToScreen(RexPointToPdfPoint(pRexPoint, pDocumentContext), pDocumentContext);
            return new PointF(screen.X, screen.Y);
        }

        //=================================
        public PointF ScreenPointToRexPoint(PointF pScreenPoint, DocumentContext pDocumentContext)
        {
            BBPointF pdf = pDocumentContext.DocumentCanvas.ScreenToPDF(new BBPointF(pScreenPoint.X, pScreenPoint.Y));
            return PdfPointToRexPoint(pdf);
        }

        /// <summary>
        /// The image pixel under a screen point.
        /// </summary>
        public Point ScreenPointToRexPoint(Point pScreenPoint, DocumentContext pDocumentContext)
        {
            PointF rex = ScreenPointToRexPoint((PointF)pScreenPoint, pDocumentContext);
            return new Point((int)Math.Floor(rex.X), (int)Math.Floor(rex.Y));
        }

        /// <summary>
        /// The image point under a screen point, or null when the point lies off the image.
        /// </summary>
        public PointF? ScreenPointToClippedRexPoint(PointF pScreenPoint, DocumentContext pDocumentContext)
        {
            PointF rex = ScreenPointToRexPoint(pScreenPoint, pDocumentContext);

            if (rex.X < 0 || rex.Y < 0 || rex.X >= Width || rex.Y >= Height)
            {
                return null;
            }

            return rex;
        }

        /// <summary>
        /// The image pixel under a screen point, or null when the point lies off the image.
        /// </summary>
        public Point? ScreenPointToClippedRexPoint(Point pScreenPoint, DocumentContext pDocumentContext)
        {
            PointF? rex = ScreenPointToClippedRexPoint((PointF)pScreenPoint, pDocumentContext);
            return rex.HasValue ? new Point((int)Math.Floor(rex.Value.X), (int)Math.Floor(rex.Value.Y)) : (Point?)null;
        }

        //=================================
        public BBRectangleF RexRectToScreenRect(Rectangle pRexRect, DocumentContext pDocumentContext)
        {
            PointF p1 = RexPointToScreenPoint(new PointF(pRexRect.Left, pRexRect.Top), pDocumentContext);
            PointF p2 = RexPointToScreenPoint(new PointF(pRexRect.Right, pRexRect.Bottom), pDocumentContext);

            return new BBRectangleF(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p1.X - p2.X), Math.Abs(p1.Y - p2.Y));
        }

        /// <summary>
        /// A length in image pixels as a length on screen at the view's zoom.
        /// </summary>
        public float RexValueToScreenValue(float pRexValue, DocumentContext pDocumentContext)
        {
            PointF p1 = RexPointToScreenPoint(PointF.Empty, pDocumentContext);
            PointF p2 = RexPointToScreenPoint(new PointF(pRexValue, 0), pDocumentContext);

            return (float)Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
        }
    }
}
