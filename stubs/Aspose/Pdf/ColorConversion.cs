// Replacement for Aspose.Pdf's RgbToDeviceGrayConversionStrategy: the page is marked gray in its document, and the
// stand-in's devices (TiffDevice, PdfViewer) render it in gray. The page's content in the file is not rewritten.
namespace Aspose.Pdf
{
    public class RgbToDeviceGrayConversionStrategy
    {
        public void Convert(Page page)
        {
            page.Owner.GrayPages.Add(page.Number);
        }
    }
}
