/*
 * Opens a PowerPoint presentation through Office interop and exports it to PDF. Optionally, it
 * first hides every slide except one named slide. ApplyPageSizes rewrites the slide width, height
 * and orientation from the page-setup settings. The constructor keeps the open presentation in
 * _doc, and both methods work on that same object. Any ApplyPageSizes call therefore has to come
 * before WriteAsPdf to change the exported file.
 */
using SelviDex;
using static SelviDex.ExtensionMethods;
using SelviDex.Interfaces;

using System.Linq;

namespace Mirilix.DistilleryMS.PowerPoint
{
    using Core = Microsoft.Office.Core;

    public class DistilleryPowerPointDoc : ADistilleryDoc
    {
        /// <summary>
        /// The presentation opened by the constructor. Slide hiding and page-size changes are made
        /// on it in place, so they show up in the next export.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Presentation _doc;

        private SlideSelection _selection;

        public DistilleryPowerPointDoc(string pathPdf, string pathPPTFile, ConversionSettings conversionSettings, SlideSelection slideSelection)
            : base(pathPdf, conversionSettings)
        {
            var app = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
            // PowerPoint's Open takes ReadOnly, Untitled and WithWindow. The presentation is
            // opened editable, under its own name, with a window, in a new application instance.
            _doc = app.Presentations.Open(pathPPTFile, Core.MsoTriState.msoFalse, Core.MsoTriState.msoFalse, Core.MsoTriState.msoTrue);

            _selection = slideSelection;
        }

        public override bool WriteAsPdf(string pathPdf)
        {
            // In ActiveSlide mode, each slide whose Name is not exactly the stored name is hidden.
            // If no slide matches, every slide ends up hidden.
            if(_selection.WhatToSave == WhatToSave.ActiveSlide)
            {
                foreach(Microsoft.Office.Interop.PowerPoint.Slide slide in _doc.Slides)
                {
                    if(slide.Name != _selection.ActiveSlide)
                    {
                        slide.SlideShowTransition.Hidden = Core.MsoTriState.msoTrue;
                    }
                }
            }
            // PrintHiddenSlides is passed as false, so slides hidden above are left out of the
            // PDF. The other arguments export all slides, one per page, for screen, without
            // frames, with structure tags and bitmapped missing fonts, and without document
            // properties or PDF/A.
            _doc.ExportAsFixedFormat(pathPdf,
                Microsoft.Office.Interop.PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF,
                Microsoft.Office.Interop.PowerPoint.PpFixedFormatIntent.ppFixedFormatIntentScreen,
                Core.MsoTriState.msoFalse,
                Microsoft.Office.Interop.PowerPoint.PpPrintHandoutOrder.ppPrintHandoutVerticalFirst,
                Microsoft.Office.Interop.PowerPoint.PpPrintOutputType.ppPrintOutputSlides,
                Core.MsoTriState.msoFalse,
                null,
                Microsoft.Office.Interop.PowerPoint.PpPrintRangeType.ppPrintAll,
                "", false, true, true, true, false, System.Type.Missing);

            // Reaching this line means the export call returned without throwing.
            return true;
        }

        /// <summary>
        /// Check Page Settings and apply them to the PowerPoint.
        /// </summary>
        public void ApplyPageSizes()
        {
            double width = _doc.PageSetup.SlideWidth;
            double height = _doc.PageSetup.SlideHeight;
            bool isLandscape = _doc.PageSetup.SlideOrientation == Core.MsoOrientation.msoOrientationVertical;

            // A PlotSizeType of 0, or a FitToPage of 1, leaves the presentation's own size and
            // orientation untouched.
            var plotType = _settings.PageSetup.GetInt("PlotSizeType");
            var fitToPage = _settings.PageSetup.GetInt("FitToPage");

            if ((plotType != 0) && (fitToPage != 1))
            {
                if (plotType == 1)
                {
                    string currentPaperSize = _settings.PageSetup.GetString("MediaName");

                    // Type 1 looks up a named paper size. If no entry matches the MediaName, the
                    // slide size stays as it was, but the orientation below is still set.
                    Media standardMedia = OfficePageSettings.PowerPointPaperSizes.Where(x => x.MediaName == currentPaperSize).FirstOrDefault();

                    if (standardMedia != null)
                    {
                        // Media sizes are converted to points. For millimetres each unit is
                        // 72/25.4 ≈ 2.835 points, so a 210-unit width becomes about 595.3. Any
                        // other unit is treated as inches, at 72 points each.
                        double scale = standardMedia.Units == MediaUnits.Millimeters ? 72 / 25.4 : 72;
                        width = standardMedia.Width * scale;
                        height = standardMedia.Height * scale;

                        _doc.PageSetup.SlideWidth = (float)width;
                        _doc.PageSetup.SlideHeight = (float)height;
                    }
                }
                else if (plotType == 2)
                {
                    // Type 2 writes PaperWidth and PaperHeight to the slide without scaling, so
                    // these values are taken as points.
                    width = _settings.PageSetup.GetDouble("PaperWidth");
                    height = _settings.PageSetup.GetDouble("PaperHeight");

                    _doc.PageSetup.SlideWidth = (float)width;
                    _doc.PageSetup.SlideHeight = (float)height;
                }

                // Reached for any non-zero plot type, even one that is neither 1 nor 2. A
                // PageOrientation of 1 means horizontal; anything else means vertical.
                isLandscape = _settings.PageSetup.GetInt("PageOrientation") == 1;

                _doc.PageSetup.SlideOrientation = isLandscape ? Core.MsoOrientation.msoOrientationHorizontal :
                                                                Core.MsoOrientation.msoOrientationVertical;
            }
        }
    }

    /// <summary>
    /// Carries the export mode and the slide name that WriteAsPdf compares against each slide's
    /// Name.
    /// </summary>
    public class SlideSelection
    {
        public WhatToSave WhatToSave { get; set; }

        public string ActiveSlide { get; set; }
        
        public SlideSelection(WhatToSave whatToSave, string activeSlide)
        {
            WhatToSave = whatToSave;
            ActiveSlide = activeSlide;
        }
    }
}
