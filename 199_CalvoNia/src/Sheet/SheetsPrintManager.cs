using Autodesk.Revit.DB;
using CalvoNia.Printing;
using CalvoNia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CalvoNia.Sheet
{
    /// <summary>
    /// This class handles printing sheets to PDF
    /// </summary>
    public class SheetsPrintManager
    {
        /// <summary>
        /// Exact name of the Windows printer that SetupXPSPrinter selects and whose custom paper
        /// sizes DeleteSheetPaperSizes removes.
        /// </summary>
        private const string XpsPrinterName = "Microsoft XPS Document Writer";
        /// <summary>
        /// Create, find and delete of the custom print setting all go through this one name, so
        /// they always refer to the same setting.
        /// </summary>
        private const string PrinterSetupName = "Sheet Export";

        public SheetsPrintManager()
        {

        }

        /// <summary>
        /// Print a list of sheets.
        /// </summary>
        /// <param name="document">Revit document</param>
        /// <param name="sheets">List of selected sheets</param>
        /// <param name="outDirPath">Output directory</param>
        public void PrintSheets(Document document, List<SheetMetadata> sheets, string outDirPath)
        {
            // Lets Windows Forms handle pending messages before the long export starts, so the
            // dialog can repaint.
            Application.DoEvents();

            PrintSheetsToPDF(
                document,
                sheets,
                outDirPath);
        }

        /// <summary>
        /// Uses Revit's export to PDF.
        /// </summary>
        /// <param name="document">Revit document</param>
        /// <param name="sheets">List of selected sheets</param>
        /// <param name="outDirPath">Output directory</param>
        private void PrintSheetsToPDF(Document document, List<SheetMetadata> sheets, string outDirPath)
        {
            // With an empty list nothing is exported and no file is written.
            if (sheets.Count > 0)
            {
                // One options object serves every sheet. Only FileName changes inside the loop, so
                // the other settings are the same for all exports.
                PDFExportOptions options = new PDFExportOptions();

                // Combine into single document
                options.Combine = true;

                // Paper format
                options.PaperFormat = ExportPaperFormat.Default; // get paper format from sheet

                // Raster
                options.AlwaysUseRaster = false;

                // Hiding elements/visibility
                options.HideCropBoundaries = true;
                options.HideReferencePlane = true;
                options.HideScopeBoxes = true;
                options.HideUnreferencedViewTags = true;
                options.MaskCoincidentLines = true;

                // Setup scaling
                options.ZoomType = ZoomType.Zoom;
                options.ZoomPercentage = 100;

                options.ExportQuality = PDFExportQualityType.DPI300;

                // One-based counter used only for the progress log, e.g. "Sheet 2 of 5".
                int i = 0;
                foreach (SheetMetadata currItem in sheets)
                {
                    Application.DoEvents();

                    i++;
                    string prefix = string.Format("Printing sheet {0}", currItem.SheetNumber);
                    string suffix = string.Format("Sheet {0} of {1}", i, sheets.Count);
                    Logger.Instance.write("INFO", prefix + suffix);

                    // The escaped title becomes the PDF file name. Sheets whose titles escape to
                    // the same text get the same FileName in the same folder.
                    string asciiSheetTitle = EscapeCharsUtil.GetFilenameEscaped(currItem.SheetTitle);

                    // Each Export call gets a single sheet, so Combine yields one PDF per sheet
                    // rather than one PDF for the whole set.
                    List<ElementId> sheetElements = new List<ElementId>();
                    sheetElements.Add(currItem.ViewSheet.Id);

                    options.FileName = asciiSheetTitle;

                    // An exception from one sheet ends the loop, and the remaining sheets are not
                    // exported.
                    document.Export(outDirPath, sheetElements, options);
                }

                Application.DoEvents();
            }
        }

        /// <summary>
        /// This function is used only when Revit's PDF does not work
        /// </summary>
        /// <param name="printManager"></param>
        private void CreateCustomPrintSetup(Document document, PrintManager printManager)
        {
            // PrintSetup.SaveAs changes the document, so it must run inside an open transaction.
            using (Transaction t = new Transaction(document))
            {
                t.Start("Create custom print setup");
                Logger.Instance.write("INFO", "Create custom print setup");

                try
                {
                    // useCustomPrinterSettings
                    printManager.PrintSetup.CurrentPrintSetting = printManager.PrintSetup.InSession;
                    printManager.PrintSetup.SaveAs(PrinterSetupName);
                }
                catch (Exception)
                {
                    Logger.Instance.write("WARN", "Failed to create custom print setup.");
                    // Rolling back before rethrowing discards any partial change while still
                    // reporting the failure to the caller.
                    t.RollBack();
                    throw;
                }

                t.Commit();
            }
        }

        /// <summary>
        /// This function is used only when Revit's PDF does not work, because when there was no need
        /// to call either of the functions, the printing to PDF caused a crash returning COM object errors
        /// and experience extreme memory consumption.
        /// </summary>
        /// <param name="printManager"></param>
        private void DeleteCustomPrintSetup(Document document, PrintManager printManager)
        {
            using (Transaction t = new Transaction(document))
            {
                t.Start("Delete custom print setup");
                Logger.Instance.write("INFO", "Delete custom print setup");

                try
                {
                    PrintSetting printSetting = FindPrintSetting(document, PrinterSetupName);
                    // Delete acts on the current print setting, so the named setting is made
                    // current and applied first.
                    printManager.PrintSetup.CurrentPrintSetting = printSetting;
                    printManager.Apply();

                    printManager.PrintSetup.Delete();
                }
                catch (Exception)
                {
                    Logger.Instance.write("WARN", "Failed to delete custom print setup.");
                    t.RollBack();
                    throw;
                }

                t.Commit();
            }
        }

        /// <summary>
        /// Deletes the sheet paper size of the given name for the xps printer.
        /// </summary>
        /// <param name="sheetPaperSizeNames"></param>
        public static void DeleteSheetPaperSizes(List<string> sheetPaperSizeNames)
        {
            // An empty list does nothing. Each name is removed from the XPS printer only.
            foreach (string paperSizeName in sheetPaperSizeNames)
            {
                PrintingUtils.DeleteCustomPaperSize(XpsPrinterName, paperSizeName);
            }
        }

        /// <summary>
        /// Sets up the custom XPS printer and PDF parameters for printing a sheet.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="printManager"></param>
        /// <param name="paperSizeName"></param>
        /// <param name="baseXpsName"></param>
        private void SetupXPSPrinter(Document document, PrintManager printManager, string paperSizeName, string baseXpsName)
        {
            Logger.Instance.write("INFO", "Set up custom printer");

            // The driver is chosen and applied before the named setting is looked up. The setting
            // is expected to have been created by CreateCustomPrintSetup.
            printManager.SelectNewPrintDriver(XpsPrinterName);
            printManager.Apply();

            PrintSetting printSetting = FindPrintSetting(document, PrinterSetupName);
            printManager.PrintSetup.CurrentPrintSetting = printSetting;
            printManager.Apply();

            // Prints only the current view or sheet, not a selected set.
            printManager.PrintRange = PrintRange.Current;
            printManager.CombinedFile = true; // single pdf of entire set of sheets
            printManager.PrintToFile = true;

            printManager.PrintSetup.CurrentPrintSetting.PrintParameters.ZoomType = ZoomType.Zoom;
            printManager.PrintSetup.CurrentPrintSetting.PrintParameters.Zoom = 100;
            printManager.PrintSetup.CurrentPrintSetting.PrintParameters.PageOrientation = PageOrientationType.Landscape;
            printManager.Apply();

            PaperSize sheetPaperSize = null;
            foreach (var size in printManager.PaperSizes)
            {
                var paperSize = (PaperSize)size;
                if (paperSize.Name == paperSizeName)
                {
                    sheetPaperSize = paperSize;
                    break;
                }
            }

            // When no paper size has the given name, the setting keeps whatever paper size it
            // already had.
            if (sheetPaperSize != null)
            {
                printManager.PrintSetup.CurrentPrintSetting.PrintParameters.PaperSize = sheetPaperSize;
                printManager.Apply();
            }

            printManager.PrintToFileName = baseXpsName;
            printManager.Apply();

            // Writes all the changes applied above into the current print setting.
            printManager.PrintSetup.Save();
        }

        /// <summary>
        /// FindPrintSetting finds a PrintSetting object associated with the provided Document and name.
        /// </summary>
        /// <param name="document">The Document object to search for the PrintSetting.</param>
        /// <param name="name">The name of the PrintSetting to find.</param>
        /// <returns>The PrintSetting object that matches the provided name, or null if none is found.</returns>
        /// <exception cref="ArgumentNullException">Thrown when either the document or name parameter is null.</exception>
        private PrintSetting FindPrintSetting(Document document, string name)
        {
            // Returns null when no setting has the name. If several share the name, the first one
            // collected wins.
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            using (var collector = new FilteredElementCollector(document))
            {
                return collector.OfClass(typeof(PrintSetting))
                                .Cast<PrintSetting>()
                                .FirstOrDefault(ps => ps.Name == name);
            }
        }

    } // end of SheetsPrintManager
}
