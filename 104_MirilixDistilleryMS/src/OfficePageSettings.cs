/*
 * Defines string keys for page and print settings shared by Word, Excel and PowerPoint, and builds
 * per-application lists of paper sizes from what the printer reports. Each list property builds
 * its list through GetPaperSizes on first read and keeps it for later reads, so later changes to
 * the printer or its sizes are not seen. GetPaperSizes looks up the printer name, reads that
 * printer's paper sizes, keeps those its predicate accepts and turns each into a Media in
 * millimetres or inches.
 */
using Mirilix.Brewery;
using SelviDex;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Mirilix.DistilleryMS
{
    public class OfficePageSettings
    {
        /// <summary>
        /// Setting keys; each value spells the constant's name in camel case, except
        /// NATIVE_PAGE_ORIENTATION, whose value is just PageOrientation.
        /// </summary>
        public const string PAPER_MARGIN_TOP = "PaperMarginTop";
        public const string PAPER_MARGIN_BOTTOM = "PaperMarginBottom";
        public const string PAPER_MARGIN_LEFT = "PaperMarginLeft";
        public const string PAPER_MARGIN_RIGHT = "PaperMarginRight";
        public const string PAPER_MARGIN_HEADER = "PaperMarginHeader";
        public const string PAPER_MARGIN_FOOTER = "PaperMarginFooter";
        public const string USE_STANDARD_MARGINS = "UseStandardMargins";

        //Word
        public const string PAPER_GUTTER = "PaperGutter";
        public const string PAPER_GUTTER_POSITION = "PaperGutterPosition";
        public const string DRAFT_QUALITY = "DraftQuality";
        public const string PRINT_COMMENTS = "PrintComments";
        public const string PRINT_CELL_ERRORS = "PrintCellErrors";
        public const string PRINT_GRIDLINES = "PrintGridlines";

        // Excel epecific settings
        public const string CHART_SIZE = "ChartSize";             //Print size for charts.
        public const string PLOT_SIZE_TYPE = "PlotSizeType";       //Print size for sheet.(for Excel like type of electronic form).

        // Paper size 
        public const string MEDIA_NAME = "MediaName";
        public const string MEDIAS = "Medias";
        public const string UNDEFINED_PAPER_SIZE = "UndefinedPaperSize";
        public const string PAPER_WIDTH = "PaperWidth";
        public const string PAPER_HEIGHT = "PaperHeight";

        // PowerPoint specific settings
        public const string NATIVE_PAGE_ORIENTATION = "PageOrientation";
        public const string PAPER_SCALE_TYPE = "PaperScaleType";

        public const string DRAWING_COLOR = "DrawingColor";

        // Units
        public const string UNITS = "Units";
        public const string NATIVE_UNIT = "NativeUnit";

        // Scaling
        public const string USE_ZOOM = "UseZoom";
        public const string ZOOM = "Zoom"; // Used for Word and PowerPoint.
        public const string FIT_TO_PAGES_TALL = "FitToPagesTall"; // Doesnt's used in Word, but can be used in Excel and PowerPoint
        public const string FIT_TO_PAGES_WIDE = "FitToPagesWide"; // Doesnt's used in Word, but can be used in Excel and PowerPoint

        public const string REG_CURRENT_VERSION_DEVICES = @"Software\Microsoft\Windows NT\CurrentVersion\Devices";
        public static string MirilixPrinter;

        private static List<Media> _wordPaperSizes;
        public static List<Media> WordPaperSizes
        {
            get
            {
                // The null test makes the build run once; an empty result is also cached and not
                // rebuilt.
                if (_wordPaperSizes == null)
                {
                    // Word accepts only sizes up to 2200 on both sides; PaperSize reports
                    // hundredths of an inch, so the limit is 22 inches.
                    _wordPaperSizes = GetPaperSizes("Word", (PaperSize s) => { return s.Width <= 2200 && s.Height <= 2200; });
                }
                return _wordPaperSizes;
            }
        }

        private static List<Media> _excelPaperSizes;
        public static List<Media> ExcelPaperSizes
        {
            get
            {
                if (_excelPaperSizes == null)
                {
                    // Excel and PowerPoint accept every size the printer reports.
                    _excelPaperSizes = GetPaperSizes("Excel", (PaperSize s) => { return true; });
                }
                return _excelPaperSizes;
            }
        }

        private static List<Media> _pptPaperSizes;
        public static List<Media> PowerPointPaperSizes
        {
            get
            {
                if (_pptPaperSizes == null)
                {
                    _pptPaperSizes = GetPaperSizes("PowerPoint", (PaperSize s) => { return true; });
                }
                return _pptPaperSizes;
            }
        }

        /// <summary>
        /// appName tags each Media, and applicable filters the printer's sizes, so only accepted
        /// sizes appear, in the order the printer lists them.
        /// </summary>
        private static List<Media> GetPaperSizes(string appName, Predicate<PaperSize> applicable)
        {
            List<Media> medias = new List<Media>();
            // Each build also overwrites the static MirilixPrinter, so it holds a name only after
            // the first paper-size list is requested.
            MirilixPrinter = new Mirilix.Admin.Library.Brewery.BrewUtilities().Printer.GetPrinterName(); // the Brewery printer wrapper preset with the Mirilix printer, built in the core as BrewUtilities (099 also names it Utilities)
            PrinterSettings pSettings = new PrinterSettings();
            pSettings.PrinterName = MirilixPrinter;

            foreach (PaperSize paperSize in pSettings.PaperSizes)
            {
                if (applicable(paperSize))
                {
                    // Metric is decided by the paper name alone: only an uppercase MM anywhere in
                    // it counts, so a name with lowercase mm goes to the inch branch.
                    bool isMM = paperSize.PaperName.IndexOf("MM") > -1;
                    double width, height;
                    string name = paperSize.PaperName;
                    if (isMM)
                    {
                        // Only the MM is lowercased for display; the rest of the name keeps its
                        // case.
                        name = name.Replace("MM", "mm");
                        // Hundredths of an inch times 0.254 gives millimetres, rounded to whole
                        // units: a Width of 827 becomes 210.058, then 210.
                        width = Math.Round(paperSize.Width * 0.254, 0, MidpointRounding.AwayFromZero);
                        height = Math.Round(paperSize.Height * 0.254, 0, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // Dividing by 100 gives inches to two places: a Width of 850 becomes 8.50
                        // and 1169 becomes 11.69.
                        width = Math.Round(paperSize.Width / 100.0, 2, MidpointRounding.AwayFromZero);
                        height = Math.Round(paperSize.Height / 100.0, 2, MidpointRounding.AwayFromZero);
                    }

                    // The unit follows the same MM test, and RawKind carries the printer's paper
                    // kind number into the Media.
                    medias.Add(new Media(appName, name, width, height, true, isMM ? MediaUnits.Millimeters : MediaUnits.Inches, paperSize.RawKind));
                }
            }

            return medias;
        }
    }
}
