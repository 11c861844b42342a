// Draws a page of an Aspose.Pdf stand-in document into a System.Drawing bitmap with the PDF engine DradeZa's own
// rendering (Factory.Worker, which the program sets up with its graphics factory).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;

namespace Aspose.Pdf
{
    internal static class PageRenderer
    {
        /// <summary>Page number (from 1) at dpi dots per inch, in 24-bit colour.</summary>
        internal static Bitmap Render(Document document, int number, int dpi)
        {
            if (Factory.Worker == null)
                throw new InvalidOperationException("No graphics factory: pages cannot be rendered.");

            DradeZa.Page oPage = document.EngineDocument.Pages[number - 1];
            oPage.LoadPage(-1);
            float fScale = dpi / 72f;
            using (var oContent = new PDFContent(default(IImageCache)))
            {
                if (!new PDFContentParse(oPage.PageContentStream).ParsePage(oContent, null, oPage.CropBox, CancellationToken.None))
                    throw new InvalidOperationException("Page " + number + " could not be read.");
                DradeZa.PageDrawInfo oInfo = oPage.GetPageDrawInfo(oContent);
                int nWidth = Math.Max(1, (int)Math.Round(oInfo.Width * fScale));
                int nHeight = Math.Max(1, (int)Math.Round(oInfo.Height * fScale));
                using (IPDFBitmap oBitmap = Factory.Worker.CreatePDFBitmap(nWidth, nHeight, PDFPixelFormat.Format24bppRgb, 1f))
                {
                    oBitmap.Clear(BBColor.White);
                    using (APDFGraphics g = Factory.Worker.CreatePDFGraphics(oBitmap, APDFGraphicsType.Normal))
                    {
                        if (!oInfo.Draw(g, BBRectangleF.Empty, CancellationToken.None, -1, fScale, fScale, new DrawParams { DrawAnnotations = false }))
                            throw new InvalidOperationException("Page " + number + " could not be drawn.");
                    }
                    var oPng = new MemoryStream();
                    oBitmap.Save(oPng, PDFImageFormat.Png);
                    oPng.Position = 0;
                    using (var oImage = Image.FromStream(oPng))
                    {
                        var oResult = new Bitmap(oImage.Width, oImage.Height, PixelFormat.Format24bppRgb);
                        oResult.SetResolution(dpi, dpi);
                        using (Graphics oGraphics = Graphics.FromImage(oResult))
                            oGraphics.DrawImage(oImage, 0, 0, oImage.Width, oImage.Height);
                        return oResult;
                    }
                }
            }
        }
    }
}
