// Replacement for Aspose.Pdf's RgbToDeviceGrayConversionStrategy: the page's colours and images are mapped onto a
// black-to-white scale with the PDF engine DradeZa's colour process; saving the document keeps the change.
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.ColorSpace;
using Mirilix.Core.Graphics;

namespace Aspose.Pdf
{
    public class RgbToDeviceGrayConversionStrategy
    {
        public bool Convert(Page page)
        {
            PDFCleanseColorProcess oProcess = page.EnginePage.ProcessColorBegin(-1);
            var oScale = new ColorInterpolation(BBColor.Black, BBColor.White);
            foreach (CleanseColorItem oItem in oProcess.ColorDictionary.Values)
                oItem.SetColorScale(oScale);
            oProcess.SetColorScaleImage(oScale, false);
            return oProcess.RunProcess();
        }
    }
}
