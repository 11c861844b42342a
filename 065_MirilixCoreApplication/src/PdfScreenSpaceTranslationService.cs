/*
 * Converts markup rectangles between screen space and PDF space on a page, and builds link
 * MarkupDtos. Each conversion makes a temporary PageView over the page and calls its ScreenToPDF
 * or PDFToScreen. The three link creators differ only in destination type and destination DTO.
 * Each passes its MarkupLinkDto to CreateMarkupDtoFromPdfSpace, which converts the PDF-space
 * rectangle through PDFToScreen and wraps it in a rectangle MarkupDto.
 */
using System.Collections.Generic;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using DradeZa;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.Markups.DtoModels;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The places of a markup's edges in the bounding box that GetPdfSpaceBoundingBox gives (X1, Y1, X2, Y2 in
    /// PDF space, where Y grows upwards).
    /// </summary>
    public enum PdfBoundingBoxOrder
    {
        Left = 0,
        Bottom = 1,
        Right = 2,
        Top = 3
    }

    public static class PdfScreenSpaceTranslationService
    {
        /// <summary>
        /// Gets the bounding box of a markup in pdf space
        /// </summary>
        /// <param name="pPage">The page that the markup is located on</param>
        /// <param name="markup">The markup that you need the PDF coordinates for</param>
        /// <returns>List of 4 floats in the following order; X1, Y1, X2, Y2</returns>
        public static List<float> GetPdfSpaceBoundingBox(Page pPage, IMarkup markup)
        {
            // Throwaway view over the page, used only for its ScreenToPDF conversion.
            PageView tempView = new PageView(pPage, BBPointF.Empty, 1f, 0, false);
            // The markup's double-valued bounding box is cast to float and passed as X, Y, width,
            // height.
            BBRectangleF rectPdfSpace = tempView.ScreenToPDF(new BBRectangleF((float)markup.BoundingBox.X, (float)markup.BoundingBox.Y, (float)markup.BoundingBox.Width, (float)markup.BoundingBox.Height));
            // Width and height are added back to give the opposite corner, so the list holds two
            // corners, not a size.
            return new List<float>
            {
                rectPdfSpace.X,
                rectPdfSpace.Y,
                rectPdfSpace.X + rectPdfSpace.Width,
                rectPdfSpace.Y + rectPdfSpace.Height,
            };
        }
        public static MarkupDto CreateWebLinkMarkupDto(IList<float> pLinkRect, Page pPage, DrawingSheetVersionInfo pInfo, string pUrl)
        {
            // destinationType must match the destination DTO: url with WeblinkDto, sheet with
            // SheetLinkDto, projectDocument with DocumentLinkDto; markupId starts empty.
            MarkupLinkDto newDto = new MarkupLinkDto
            {
                status = "active",
                destinationType = "url",
                destination = new WeblinkDto() { url = pUrl },
                markupId = ""
            };
            // The last argument becomes the MarkupDto type string.
            return CreateMarkupDtoFromPdfSpace(pLinkRect, pPage, pInfo, newDto, "WebLink");
        }
        public static MarkupDto CreateSheetLinkMarkupDto(IList<float> pLinkRect, Page pPage, DrawingSheetVersionInfo pInfo, string pDrawingNumber)
        {
            MarkupLinkDto newDto = new MarkupLinkDto
            {
                status = "active",
                destinationType = "sheet",
                destination = new SheetLinkDto() { sheetNumber = pDrawingNumber },
                markupId = "",
            };
            return CreateMarkupDtoFromPdfSpace(pLinkRect, pPage, pInfo, newDto, "SheetLink");
        }
        public static MarkupDto CreateDocumentLinkMarkupDto(IList<float> pLinkRect, Page pPage, DrawingSheetVersionInfo pInfo, string pDrawingNumber)
        {
            // The string passed as pDrawingNumber is stored as the document path.
            MarkupLinkDto newDto = new MarkupLinkDto
            {
                status = "active",
                destinationType = "projectDocument",
                destination = new DocumentLinkDto() { path = pDrawingNumber },
                markupId = "",
            };
            return CreateMarkupDtoFromPdfSpace(pLinkRect, pPage, pInfo, newDto, "DocumentLink");
        }
        public static List<double> PDFToScreen(Page pPage, IList<float> pLinkRect)
        {
            PageView tempView = new PageView(pPage, BBPointF.Empty, 1f, 0, false);
            // The four entries are read as X, Y, width, height. For {10, 20, 30, 40} the rectangle
            // starts at (10, 20) and is 30 wide and 40 high.
            BBRectangleF bbRect = tempView.PDFToScreen(new BBRectangleF(pLinkRect[0], pLinkRect[1], pLinkRect[2], pLinkRect[3]));
            // Converted back to corner form: X1, Y1, X2, Y2.
            List<double> bbDoubleRect = new List<double> { bbRect.X, bbRect.Y, bbRect.X + bbRect.Width, bbRect.Y + bbRect.Height };
            return bbDoubleRect;
        }
        public static MarkupDto CreateMarkupDtoFromPdfSpace(IList<float> pLinkRect, Page pPage, DrawingSheetVersionInfo pInfo, MarkupLinkDto pLinkDto, string pType)
        {
            List<double> bbDoubleRect = PDFToScreen(pPage, pLinkRect);
            // Size comes from the corner list: for bBox {5, 7, 25, 47}, width is 25 - 5 = 20 and
            // height is 47 - 7 = 40.
            GeometryDto geometry = new GeometryDto()
            {
                type = "Rectangle",
                height = bbDoubleRect[3] - bbDoubleRect[1],
                width = bbDoubleRect[2] - bbDoubleRect[0],
            };

            // Sheet version and project ids come from pInfo, the fill styling is fixed, and the
            // markup carries exactly the one link passed in.
            return new MarkupDto
            {
                type = pType,
                bBox = bbDoubleRect,
                sheetVersionId = pInfo.Id,
                projectId = pInfo.FilingCabinetId,
                @private = false,
                status = "active",
                display = true,

                fillColor = "#0083DB",
                fillOpacity = 0.2,

                fontSize = null,
                fontType = null,

                geometry = geometry,
                links = new List<MarkupLinkDto> { pLinkDto },
            };
        }
    }
}
