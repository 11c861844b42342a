/*
 * Wraps an Aspose.Slides presentation opened from a file and exports it to PDF using the
 * conversion settings held by the base class. WriteAsPdf can hide every slide except the selected
 * one, then saves with the JPEG quality taken from the settings. ApplyPageSizes rewrites the slide
 * size and orientation from the page-setup values. Both methods change the loaded presentation in
 * place, so ApplyPageSizes has to run before WriteAsPdf for its size to reach the PDF.
 * GenerateAsposePdf returns null, so this class never supplies an Aspose.Pdf document.
 */
using System.Linq;

using Mirilix.DistilleryMS;
using SelviDex;
using Aspose.Pdf;
using Aspose.Slides;
using Aspose.Slides.Export;

namespace Mirilix.Distillery.PowerPoint
{
    public class DistilleryPowerPointDoc : ADistilleryDoc
    {
        /// <summary>
        /// Presentation opened in the constructor; ApplyPageSizes changes its size and WriteAsPdf
        /// sets hidden flags on it.
        /// </summary>
        Presentation _doc;
        private readonly SlideSelection _selection;

        public DistilleryPowerPointDoc(string pathPdf, string pathPPTFile, ConversionSettings conversionSettings, SlideSelection slideSelection)
            : base(pathPdf, conversionSettings)
        {
            // The presentation file is read here at construction, not at save time.
            _doc = new Presentation(pathPPTFile);
            _selection = slideSelection;
        }

        public override bool WriteAsPdf(string pathPdf)
        {
            PdfOptions opt = new PdfOptions();
            // The cast to byte keeps only the low 8 bits, so the setting has to stay within 0–255
            // to arrive unchanged.
            opt.JpegQuality = (byte)_settings.JpegQuality;
            if (_selection.WhatToSave == WhatToSave.ActiveSlide)
            {
                foreach (var baseSlide in _doc.Slides.Cast<ISlide>())
                {
                    // Only concrete Slide instances are checked; any other ISlide is left as it
                    // is.
                    if (baseSlide is Slide slide)
                    {
                        // Names are compared exactly. If no slide has the active name, every slide
                        // is hidden. If several slides share it, all of them stay visible.
                        if (slide.Name != _selection.ActiveSlide)
                        {
                            // The flag is set on the loaded presentation and never cleared, so any
                            // later save of this object sees the same hidden slides.
                            slide.Hidden = true;
                        }
                    }
                }
            }
            _doc.Save(pathPdf, Aspose.Slides.Export.SaveFormat.Pdf, opt);
            // Always returns true; a failure can only come out of Save as an exception.
            return true;
        }

        public override Document GenerateAsposePdf()
        {
            return null; //No support to do this.
        }

        public void ApplyPageSizes()
        {
            double width = _doc.SlideSize.Size.Width;
            double height = _doc.SlideSize.Size.Height;
            var slideOrientation = _doc.SlideSize.Orientation == SlideOrientation.Landscape;

            // PlotSizeType decides where the new size comes from: a named paper size or explicit
            // paper dimensions.
            int plotSizeType = _settings.PageSetup.GetInt("PlotSizeType");
            //when user doesn't want any area modification or just want to shrink document when printing

            int fitToPage = _settings.PageSetup.GetInt("FitToPage");
            // Default document size and shrink-to-fit both leave slide size and orientation
            // untouched.
            if ((plotSizeType != (int)PlotType.DefaultDocumentSize) && (fitToPage != (int)FitToPageType.ShrinkToFit))
            {
                if (plotSizeType == (int)PlotType.PaperSizePrintOption)
                {
                    // use Aspose because CustomPaperWidth, CustomPaperHeight are not set correctly in case of Microsoft Print to PDF
                    string currentPaperSize = _settings.PageSetup.GetString("MediaName");
                    // The first paper entry whose media name matches is used. If none matches, the
                    // size stays as it is, but orientation is still applied below.
                    var mediaSize = OfficePageSettings.PowerPointPaperSizes.Where(x => x.MediaName == currentPaperSize).FirstOrDefault();
                    if (mediaSize != null)
                    {
                        // width = 11inch * 72 point/inch = 792 point wide to show everything
                        // height = 8.5 * 72 = 612
                        width = mediaSize.Width * 72; // mediaSize.Width = 11 in
                        height = mediaSize.Height * 72; // mediaSize.Height = 8.5 in
                        // mediaSize.ID is cast straight to SlideSizeType, so IDs in the paper
                        // table must match that enum's values. DoNotScale resizes the slide
                        // without scaling its content.
                        _doc.SlideSize.SetSize((SlideSizeType)mediaSize.ID, SlideSizeScaleType.DoNotScale);
                    }
                }
                else if (plotSizeType == (int)PlotType.UserDefinedInPrintDialog)
                {
                    // Get from Media
                    width = _settings.PageSetup.GetDouble("PaperWidth"); //point (1/72 inch)
                    height = _settings.PageSetup.GetDouble("PaperHeight");
                    // The print dialog gives the paper size in points, which is passed through as
                    // floats.
                    _doc.SlideSize.SetSize((float)width, (float)height, SlideSizeScaleType.DoNotScale);
                }
                // if PageOrientation is set 
                slideOrientation = _settings.PageSetup.GetInt("PageOrientation") == (int)PageOrientation.Landscape;
                // Runs after both branches, and also when no paper entry matched, so orientation
                // always follows the PageOrientation setting here.
                _doc.SlideSize.Orientation = slideOrientation ? SlideOrientation.Landscape : SlideOrientation.Portrait;
            }
        }
    }
}
