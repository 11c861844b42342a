/*
 * Converts an Excel workbook to PDF with Aspose.Cells, for the shared conversion logic in the base
 * document class. The constructor loads the workbook; if the load fails with a wrong-password
 * error, it shows a password dialog and reloads the workbook with each password entered.
 * ApplyPageSizes writes the stored page-setup settings onto the chosen sheets, hides the sheets
 * that were not chosen, and records the first PDF page of each visible sheet. WriteAsPdf builds an
 * optional bookmark tree of sheets, charts and in-workbook hyperlinks, can drop hyperlinks,
 * recalculates formulas and saves, retrying after file-format errors. The recorded page numbers
 * let the stamp, attachment and signature calls find a worksheet by name, so ApplyPageSizes has to
 * run before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Aspose.Cells.Charts;
using Aspose.Cells.Drawing;
using Aspose.Cells.Rendering;
using Aspose.Cells.Vba;

using Mirilix.Core.Utilities.UI.Framework;
using Mirilix.DistilleryMS;
using Mirilix.DistilleryMS.Excel;
using Mirilix.Plugin.Localization;
using SelviDex;

using Aspose.Cells;
using Aspose.Cells.Rendering.PdfSecurity;

namespace Mirilix.Distillery.Excel
{
    public class DistilleryExcelDoc : ADistilleryDoc
    {
        /// <summary>
        /// Image resolution for the last save attempt in SaveToPdf, after two file-format failures.
        /// </summary>
        private const int MINIMUM_DESIRED_PPI = 300;
        /// <summary>
        /// JPEG quality paired with MINIMUM_DESIRED_PPI on that last save attempt.
        /// </summary>
        private const int MINIMUM_JPEG_QUALITY = 70;
        /// <summary>
        /// Number of times the password dialog is shown before giving up.
        /// </summary>
        private const int PASSWORD_RETRY_COUNT = 3;

        /// <summary>
        /// Loaded workbook; on the password path it is assigned only by a successful Authenticate
        /// call.
        /// </summary>
        private Workbook _doc;
        /// <summary>
        /// Decides which sheets get page settings, which are hidden, and whether a print area is
        /// applied.
        /// </summary>
        private SheetSelection _sheetSelection;
        /// <summary>
        /// Shown in the password prompt and assigned to the workbook's FileName before the PDF is
        /// saved.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Maps each visible sheet name to the zero-based index of its first page in the PDF;
        /// filled by CalculateSheetPageNumbers and empty until ApplyPageSizes runs.
        /// </summary>
        private Dictionary<string, int> _sheetPageNumber = new Dictionary<string, int>();

        protected override bool BlackAndWhite
        {
            // False whenever settings or their page setup are missing; otherwise true only when
            // the stored DrawingColor equals BlackAndWhite.
            get { return _settings?.PageSetup == null ? false : _settings.PageSetup.GetInt(CPageSetup_ExtProps.DrawingColor) == (int)OfficePageSettings.DrawingColor.BlackAndWhite; }
        }

        public DistilleryExcelDoc(string pathPdf, string pathExcelFile, ConversionSettings conversionSettings, SheetSelection sheetSelection, string fileName = null) : base(pathPdf, conversionSettings)
        {
            LoadOptions lopts = new LoadOptions();
            bool passwordProtected = false;

            // Memory preference asks Aspose to favour lower memory use over speed while loading.
            lopts.MemorySetting = MemorySetting.MemoryPreference;

            try
            {
                _doc = new Workbook(pathExcelFile, lopts);
                // Runs only when the workbook opens without a password; the password path loads
                // through Authenticate and does not call it.
                AdjustFilePathHyperlinks();
            }
            catch (CellsException ex)
            {
                // Only a wrong-password error leads to the prompt; any other load error leaves the
                // constructor.
                if (ex.Code == ExceptionType.IncorrectPassword)
                {
                    passwordProtected = true;
                }
                else
                {
                    throw ex;
                }
            }

            if (passwordProtected)
            {
                // On success Authenticate assigns _doc; a cancel or three wrong passwords leave it
                // null, and the next check turns that into an exception.
                PromtForPassword(pathExcelFile, fileName);
                if (_doc == null)
                {
                    throw new CellsException(ExceptionType.IncorrectPassword, "The workbook could not be opened.");
                }
            }

            _sheetSelection = sheetSelection;
            _fileName = fileName;
        }

        /// <summary>
        /// Hyperlinks which point to local files are replaced with file:// protocol. Aspose has a problem with such links that this fixes
        /// </summary>
        private void AdjustFilePathHyperlinks()
        {
            // Schemes that mark an address as an absolute URI to be rewritten.
            string[] schemas = new string[] { Uri.UriSchemeHttp, Uri.UriSchemeHttp, Uri.UriSchemeFile, Uri.UriSchemeMailto, Uri.UriSchemeHttps, Uri.UriSchemeFtp, Uri.UriSchemeFile };
            foreach (Worksheet sheet in _doc.Worksheets)
            {
                foreach (Hyperlink hyp in sheet.Hyperlinks)
                {
                    if (hyp.LinkType == TargetModeType.FilePath)
                    {
                        try
                        {
                            Uri uri = null;

                            // An address is rewritten only if it parses as an absolute URI and its
                            // scheme is in the list; it is resolved with Path.GetFullPath and
                            // stored as the file URI's absolute form.
                            if (Uri.TryCreate(hyp.Address, UriKind.Absolute, out uri) && schemas.Contains(uri?.Scheme))
                            {
                                hyp.Address = new Uri(Path.GetFullPath(hyp.Address)).AbsoluteUri;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception while handling one link is logged, and the loop goes
                            // on to the next link.
                            Log.Err(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reuses one dialog for all attempts and disposes it in the finally block on every exit
        /// path.
        /// </summary>
        private void PromtForPassword(string pathExcelFile, string fileName)
        {
            DialogInputBoxWinForms pwDialog = new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword);
            pwDialog.Statement = Path.GetFileName(fileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword;
            pwDialog.Prompt = CoreLoc.Translated.StrPassword + ":";
            pwDialog.UseSystemPasswordChar = true;
            pwDialog.Image = Mirilix.Core.Utilities.UI.Framework.DialogWinForms.DialogBoxImageEnu.Secured;
            pwDialog.StartPosition = FormStartPosition.CenterScreen;

            try
            {
                for (int attempts = 0; attempts < PASSWORD_RETRY_COUNT; attempts++)
                {
                    // Cancelling or closing the dialog on any attempt ends the prompt at once.
                    if (pwDialog.ShowDialog() == DialogResult.OK)
                    {
                        // Authenticate reloads the whole workbook with this password, so a success
                        // already leaves _doc set.
                        if (Authenticate(pathExcelFile, pwDialog.Value))
                        {
                            break;
                        }
                        else
                        {
                            MessageBox.Show(pwDialog, CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
                            // After the last wrong password the method returns; _doc stays null,
                            // and the constructor throws.
                            if (attempts == PASSWORD_RETRY_COUNT - 1)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            finally
            {
                pwDialog.Dispose();
            }
        }

        /// <summary>
        /// Loads the workbook with the password. A wrong password returns false and leaves _doc as
        /// it was; any other load error propagates out of the constructor.
        /// </summary>
        private bool Authenticate(string pathExcelFile, string password)
        {
            try
            {
                LoadOptions lopts = new LoadOptions();
                lopts.MemorySetting = MemorySetting.MemoryPreference;
                lopts.Password = password;
                _doc = new Workbook(pathExcelFile, lopts);
            }
            catch (CellsException ex)
            {
                if (ex.Code == ExceptionType.IncorrectPassword)
                {
                    return false;
                }
                else
                {
                    throw ex;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the PDF in memory. Only image resampling is applied here: no bookmarks,
        /// hyperlink removal or security options. Formulas are recalculated here in every case.
        /// </summary>
        public override Aspose.Pdf.Document GenerateAsposePdf()
        {
            Log.Begin("DistilleryExcelDoc GenerateAsposePdf");

            Log.Log(null, "Settings:\r\n" + _settings.ToString().Replace("\r\n", "\r\n\t"));

            var opts = new PdfSaveOptions();
            opts.SetImageResample(_settings.ImageResolution, _settings.JpegQuality);

            _doc.CalculateFormula();

            var str = new MemoryStream();
            // The workbook is saved into the memory stream, and that stream is handed to
            // Aspose.Pdf to open as a PDF document.
            _doc.Save(str, opts);

            return new Aspose.Pdf.Document(str);
        }        

        public override bool WriteAsPdf(string pathPdf)
        {
            Log.Begin("DistilleryExcelDoc WriteAsPdf");

            Log.Log(null, "Settings:\r\n" + _settings.ToString().Replace("\r\n", "\r\n\t"));

            var opts = new PdfSaveOptions();

            // LineQuality selects Aspose's minimum-size optimisation; otherwise the default
            // optimisation is kept.
            if (_settings.LineQuality)
            {
                opts.OptimizationType = PdfOptimizationType.MinimumSize;
            }

            opts.SetImageResample(_settings.ImageResolution, _settings.JpegQuality);            

            // The root bookmark exists only to hold the groups; its own text and destination are
            // not shown.
            if (_settings.TransferBookmarks || _settings.BookmarkHyperlinks)
            {
                PdfBookmarkEntry rootBookmark = new PdfBookmarkEntry();
                rootBookmark.SubEntry = new ArrayList();
                rootBookmark.Destination = _doc.Worksheets[0].Cells.FirstCell;
                //rootBookmark.Destination may be null if first sheet is empty
                if (rootBookmark.Destination == null)
                {
                    rootBookmark.Destination = _doc.Worksheets[0].Cells[0, 0]; //A1 cell doesn't depends on stucture of the sheet
                }
                rootBookmark.Text = "";  //this is the root bookmark - its content does not matter

                if (_settings.TransferBookmarks)
                {
                    CreateBookmarksForContent(rootBookmark);
                }

                if (_settings.BookmarkHyperlinks)
                {
                    CreateBookmarksForHyperlinks(rootBookmark);
                }

                // The root is attached only when at least one group was added, so the PDF gets no
                // empty outline.
                if (rootBookmark.SubEntry.Count > 0)
                {
                    opts.Bookmark = rootBookmark;
                }
            }

            if (!_settings.TransferHyperlinks)
            {
                // Runs after the hyperlink bookmarks are built, so internal links can still become
                // bookmarks even when the links themselves are removed.
                RemoveHyperlinks();
            }

            //Check for images
            foreach (Worksheet sheet in _doc.Worksheets)
            {
                // Hidden sheets are ignored, so sheets hidden by ApplyPageSizes do not count. The
                // base-class flag is only ever set to true here.
                if (sheet.IsVisible && sheet.Pictures != null && sheet.Pictures.Count > 0)
                {
                    _hasImages = true;
                    break;
                }
            }

            _doc.FileName = _fileName;

            // Formulas are recalculated only when the VBA project has no references; otherwise the
            // saved PDF shows the values already stored in the cells.
            if (_doc.VbaProject.References.Count == 0)
            {
                _doc.CalculateFormula();
            }

            try
            {
                _doc.Save(pathPdf, opts);
            }
            catch (CellsException ex)
            {
                // A file-format error leads to SaveToPdf, which retries twice; any other error is
                // rethrown unchanged.
                if (ex.Code == ExceptionType.FileFormat)
                {
                    SaveToPdf(pathPdf, opts);
                }
                else
                {
                    throw;
                }
            }

            // Returns true whenever no exception escapes; failures are reported only by
            // exceptions.
            return true;
        }

        /// <summary>
        /// Saves again with the same options first. Only if that also fails with a file-format
        /// error does it resample at 300 PPI and JPEG quality 70 and save a third time, and any
        /// error from that third save propagates.
        /// </summary>
        private void SaveToPdf(string pathPdf, PdfSaveOptions opts)
        {
            try
            {
                _doc.Save(pathPdf, opts);
            }
            catch (CellsException ex)
            {
                if (ex.Code == ExceptionType.FileFormat)
                {
                    opts.SetImageResample(MINIMUM_DESIRED_PPI, MINIMUM_JPEG_QUALITY);
                    _doc.Save(pathPdf, opts);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// The sheet count passed in decides whether per-sheet settings keys are used, so AllSheets
        /// passes the workbook's count and the selection modes pass the number of selected names.
        /// </summary>
        public void ApplyPageSizes()
        {
            switch (_sheetSelection.WhatToSave)
            {
                case WhatToSave.AllSheets:
                    foreach (Worksheet pSheet in _doc.Worksheets)
                    {
                        ApplyPageSettingsToSheet(pSheet, _doc.Worksheets.Count);
                    }
                    break;
                case WhatToSave.SelectedRange:
                case WhatToSave.SelectedSheets:
                    foreach (Worksheet pSheet in _doc.Worksheets)
                    {
                        if (_sheetSelection.SelectedSheets.Contains(pSheet.Name))
                        {
                            ApplyPageSettingsToSheet(pSheet, _sheetSelection.SelectedSheets.Count);
                        }
                        else
                        {
                            // Hiding unselected sheets leaves them out of the PDF, the bookmarks,
                            // hyperlink removal, the image check and page numbering. Values of
                            // WhatToSave other than the three handled here change no sheet, but
                            // page numbers are still calculated.
                            pSheet.SetVisible(false, true);
                        }
                    }
                    break;
            }

            //For bookmarks and hyperlinks on a per-sheet basis we have to know the page number in the converted PDF
            CalculateSheetPageNumbers();
        }

        /// <summary>
        /// Adds two flat groups to the root. "Worksheets" gets one entry per visible sheet, and
        /// "Charts" gets one entry per chart across all visible sheets. Each group is created when
        /// its first item appears and points at that sheet's first visible cell.
        /// </summary>
        private void CreateBookmarksForContent(PdfBookmarkEntry rootBookmark)
        {
            PdfBookmarkEntry worksheetBookmark = null, chartsBookmark = null;

            foreach (Worksheet sheet in _doc.Worksheets)
            {
                if (sheet.IsVisible)
                {
                    Cell firstCell = FindFirstVisibleCell(sheet);

                    PdfBookmarkEntry entryWorksheet = new PdfBookmarkEntry();
                    entryWorksheet.Text = sheet.Name;
                    entryWorksheet.Destination = firstCell;

                    if (worksheetBookmark == null)
                    {
                        worksheetBookmark = new PdfBookmarkEntry();
                        worksheetBookmark.Text = "Worksheets";
                        worksheetBookmark.Destination = firstCell;
                        worksheetBookmark.SubEntry = new ArrayList();
                        rootBookmark.SubEntry.Add(worksheetBookmark);
                    }

                    worksheetBookmark.SubEntry.Add(entryWorksheet);

                    foreach (Chart chart in sheet.Charts)
                    {
                        PdfBookmarkEntry entryChart = new PdfBookmarkEntry();
                        entryChart.Text = chart.Name;
                        // A chart entry points at the cell under the chart's upper-left corner.
                        entryChart.Destination = sheet.Cells[chart.ChartObject.UpperLeftRow, chart.ChartObject.UpperLeftColumn];

                        if (entryWorksheet.SubEntry == null)
                        {
                            entryWorksheet.SubEntry = new ArrayList();
                        }

                        if (chartsBookmark == null)
                        {
                            chartsBookmark = new PdfBookmarkEntry();
                            chartsBookmark.Text = "Charts";
                            chartsBookmark.Destination = firstCell;
                            chartsBookmark.SubEntry = new ArrayList();
                            rootBookmark.SubEntry.Add(chartsBookmark);
                        }

                        chartsBookmark.SubEntry.Add(entryChart);
                    }
                }
            }
        }

        /// <summary>
        /// Only addresses that resolve to a cell inside the workbook, such as Sheet2!B4, become
        /// entries under a "Hyperlinks" group, which is created when the first one appears.
        /// </summary>
        private void CreateBookmarksForHyperlinks(PdfBookmarkEntry rootBookmark)
        {
            PdfBookmarkEntry hyperlinksBookmark = null;

            foreach (Worksheet sheet in _doc.Worksheets)
            {
                if (sheet.IsVisible)
                {
                    Cell firstCell = FindFirstVisibleCell(sheet);

                    foreach (Hyperlink hyperlink in sheet.Hyperlinks)
                    {
                        Cell hyperlinkCell = CellFromAddress(hyperlink.Address);
                        if (hyperlinkCell != null)
                        {
                            if (hyperlinksBookmark == null)
                            {
                                hyperlinksBookmark = new PdfBookmarkEntry();
                                hyperlinksBookmark.Text = "Hyperlinks";
                                hyperlinksBookmark.Destination = firstCell;
                                hyperlinksBookmark.SubEntry = new ArrayList();
                                rootBookmark.SubEntry.Add(hyperlinksBookmark);
                            }

                            PdfBookmarkEntry entryHyperlink = new PdfBookmarkEntry();
                            entryHyperlink.Text = hyperlink.TextToDisplay;
                            entryHyperlink.Destination = hyperlinkCell;

                            hyperlinksBookmark.SubEntry.Add(entryHyperlink);
                        }
                        else
                        {
                            // External or unresolvable links, for example a web address with no
                            // '!', go to the inherited list as (display text, address) pairs.
                            _hyperlinksToBookmark.Add(new Tuple<string, string>(hyperlink.TextToDisplay, hyperlink.Address));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first cell of the first sheet may be hidden so this function tries to find the first visible cell
        /// </summary>
        /// <param name="sheet"></param>
        private Cell FindFirstVisibleCell(Worksheet sheet)
        {
            // FirstCell is null on an empty sheet, and then A1 is used.
            Cell first = sheet.Cells.FirstCell;
            if (first == null)
            {
                return sheet.Cells[0, 0];
            }

            // Moves right at most six times while the column is hidden, then down at most six
            // times while the row is hidden. For example, first cell B2 with columns B and C
            // hidden gives D2, and D3 if row 2 is also hidden. With more hidden columns or rows
            // than that, the returned cell can still be hidden.
            int maxCol = 6;
            for (; sheet.Cells.Columns[first.Column].IsHidden && (maxCol--) > 0; first = sheet.Cells[first.Row, first.Column + 1])
                ;
            int maxRow = 6;
            for (; sheet.Cells.Rows[first.Row].IsHidden && (maxRow--) > 0; first = sheet.Cells[first.Row + 1, first.Column])
                ;

            return first;
        }

        private Cell CellFromAddress(string address)
        {
            // Needs exactly one '!' in the address; "'My Sheet'!C5" gives sheet My Sheet (quotes
            // trimmed) and cell C5, while addresses with no '!' or more than one return null.
            string[] pieces = address.Split('!');
            if (pieces.Length != 2)
            {
                return null;
            }

            var sheet = _doc.Worksheets[pieces[0].Trim('\'')];
            if (sheet == null)
            {
                return null;
            }

            // The second piece is used as a cell name, for example C5.
            return sheet.Cells[pieces[1]];
        }

        private void RemoveHyperlinks()
        {
            // Only visible sheets are cleared; hidden sheets keep their hyperlinks, but they are
            // not rendered anyway.
            foreach (Worksheet pSheet in _doc.Worksheets)
            {
                if (pSheet.IsVisible)
                {
                    pSheet.Hyperlinks.Clear();
                }
            }
        }

        /// <summary>
        /// Adds no security unless permissions or an owner password is enabled. With permissions
        /// enabled, each right comes from settings; otherwise every right is granted.
        /// </summary>
        private void SetSecurityOptions(PdfSaveOptions opts)
        {
            if (_settings.HasPermissionsEnable || _settings.HasOwnerEnable)
            {
                opts.SecurityOptions = new PdfSecurityOptions();
                opts.SecurityOptions.OwnerPassword = _settings.PermissionsPassword;
                opts.SecurityOptions.UserPassword = _settings.OwnerPassword;
                if (_settings.HasPermissionsEnable)
                {
                    opts.SecurityOptions.AnnotationsPermission = _settings.HasAnnotationsPermission;
                    opts.SecurityOptions.ExtractContentPermission = _settings.HasCopyPermission;
                    opts.SecurityOptions.PrintPermission = _settings.HasEnablePrintingPermission;
                    opts.SecurityOptions.FullQualityPrintPermission = _settings.HasPrintQualityPermission;
                    opts.SecurityOptions.ModifyDocumentPermission = _settings.HasModifyPermission;
                    opts.SecurityOptions.AssembleDocumentPermission = _settings.HasInsertPermission;
                    opts.SecurityOptions.FillFormsPermission = _settings.HasSignPermission;
                }
                else
                {
                    opts.SecurityOptions.AnnotationsPermission = true;
                    opts.SecurityOptions.ExtractContentPermission = true;
                    opts.SecurityOptions.PrintPermission = true;
                    opts.SecurityOptions.FullQualityPrintPermission = true;
                    opts.SecurityOptions.ModifyDocumentPermission = true;
                    opts.SecurityOptions.AssembleDocumentPermission = true;
                    opts.SecurityOptions.FillFormsPermission = true;
                }
            }
        }

        private Aspose.Cells.PrintErrorsType OfficeToAsposePrintErrorType(int officePrintErrorType)
        {
            // Any value not listed maps to blank, the same as the Blank case.
            var result = Aspose.Cells.PrintErrorsType.PrintErrorsBlank;

            switch (officePrintErrorType)
            {
                case (int)OfficePageSettings.PrintErrorType.AsDisplayed:
                    result = Aspose.Cells.PrintErrorsType.PrintErrorsDisplayed;
                    break;
                case (int)OfficePageSettings.PrintErrorType.Blank:
                    result = Aspose.Cells.PrintErrorsType.PrintErrorsBlank;
                    break;
                case (int)OfficePageSettings.PrintErrorType.Dash:
                    result = Aspose.Cells.PrintErrorsType.PrintErrorsDash;
                    break;
                case (int)OfficePageSettings.PrintErrorType.NotAvailable:
                    result = Aspose.Cells.PrintErrorsType.PrintErrorsNA;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Writes the stored settings onto one sheet's Aspose page setup. With one sheet both
        /// suffixes stay empty, so the plain settings keys are read. With several sheets, a sheet
        /// named Data reads keys suffixed " (Data)" when UsePageSetup is 0, and the plain shared
        /// keys otherwise; page-break keys always use the per-sheet suffix.
        /// </summary>
        private void ApplyPageSettingsToSheet(Worksheet sheet, int sheetsCount)
        {
            string addend = string.Empty;
            string sheetAddend = string.Empty;

            // We don't apply ext props to worksheets if:
            // 1. more than one worksheet or
            // 2. setting to not apply the page settings to all worksheets
            if (sheetsCount > 1)
            {
                sheetAddend = $" ({sheet.Name})";

                // != 0 means to apply page settings to all worksheets
                if (_settings?.PageSetup != null && _settings.PageSetup.GetInt(CPageSetup_ExtProps.UsePageSetup) == 0)
                {
                    addend = sheetAddend;
                }
            }

            //Get this sheet PageSetup Object.
            sheet.UnFreezePanes();
            sheet.RemoveSplit();
            PageSetup ps = sheet.PageSetup;

            if (ps == null || _settings == null || _settings.PageSetup == null)
            {
                return;
            }

            //if we have a saved PaperSize value, apply it as long as it's not negative
            int paperSize = _settings.PageSetup.GetInt(CPageSetup_ExtProps.UndefinedPaperSize + addend);
            // A negative stored paper size leaves the sheet's own paper size unchanged.
            if (paperSize >= 0)
            {
                ps.PaperSize = (Aspose.Cells.PaperSizeType)paperSize;
            }

            //Set the margins.
            ps.BottomMarginInch = _settings.PageSetup.GetDouble(CPageSetup_ExtProps.PaperMarginBottom + addend) / 72.0;
            ps.TopMarginInch = _settings.PageSetup.GetDouble(CPageSetup_ExtProps.PaperMarginTop + addend) / 72.0;
            ps.RightMarginInch = _settings.PageSetup.GetDouble(CPageSetup_ExtProps.PaperMarginRight + addend) / 72.0;
            ps.LeftMarginInch = _settings.PageSetup.GetDouble(CPageSetup_ExtProps.PaperMarginLeft + addend) / 72.0;
            ps.FooterMarginInch = _settings.PageSetup.GetDouble(CPageSetup_ExtProps.PaperMarginFooter + addend) / 72.0;
            ps.HeaderMarginInch = _settings.PageSetup.GetDouble(CPageSetup_ExtProps.PaperMarginHeader + addend) / 72.0;

            //apply printcomments
            switch (_settings.PageSetup.GetInt(CPageSetup_ExtProps.PrintComments + addend))
            {
                case (int)OfficePageSettings.PrintCommentsType.DoNotPrint:
                    ps.PrintComments = PrintCommentsType.PrintNoComments;

                    CommentCollection comments = sheet.Comments;
                    if (comments != null)
                    {
                        // There is a bug in aspose, if you set PrintComments to PrintNoComments, but there are comments on the worksheet,
                        // Aspose will write a blank page for each comment in at the top of the PDF and insert one empty page per worksheet after the workbook
                        comments.Clear();
                    }
                    break;
                case (int)OfficePageSettings.PrintCommentsType.AtEndOfSheet:
                    ps.PrintComments = PrintCommentsType.PrintSheetEnd;
                    break;
                case (int)OfficePageSettings.PrintCommentsType.AsDisplayed:
                    ps.PrintComments = Aspose.Cells.PrintCommentsType.PrintInPlace;
                    break;
                default:
                    break;
            }
            //Translate the print errors type.
            ps.PrintErrors = OfficeToAsposePrintErrorType(_settings.PageSetup.GetInt(CPageSetup_ExtProps.PrintCellErrors + addend));


            ps.PrintGridlines = _settings.PageSetup.GetBool(CPageSetup_ExtProps.PrintGridlines + addend);

            //apply print area
            if (_sheetSelection.WhatToSave == WhatToSave.SelectedRange)
            {
                // The selected range is applied as the print area of every sheet that receives
                // settings.
                ps.PrintArea = _sheetSelection.SelectedRange;
            }

            //paper size, like if you select paper size before to print.
            if (_settings.PageSetup.GetInt(CPageSetup_ExtProps.PlotSizeType) == 1)
            {
                int currentPaperOrientation = _settings.PageSetup.GetInt(CPageSetup_ExtProps.PageOrientation);
                string currentPaperSize = _settings.PageSetup.GetString(CPageSetup_ExtProps.MediaName);
                Media currentMedia = OfficePageSettings.ExcelPaperSizes.Where(x => x.MediaName == currentPaperSize).FirstOrDefault();
                if (currentMedia != null)
                {
                    ps.PaperSize = (Aspose.Cells.PaperSizeType)currentMedia.ID;
                    switch (currentPaperOrientation)
                    {
                        case 1:
                            ps.Orientation = Aspose.Cells.PageOrientationType.Portrait;
                            break;
                        case 2:
                            ps.Orientation = Aspose.Cells.PageOrientationType.Landscape;
                            break;
                        default:
                            break;
                    }
                }
            }


            if (_settings.PageSetup.GetBool(CPageSetup_ExtProps.UseZoom + addend))
            {
                // In zoom mode, fit-to-pages is set to 0 so the percentage scale applies. In fit
                // mode, zoom is reset to 100 and percent scaling is turned off.
                ps.FitToPagesWide = 0;
                ps.FitToPagesTall = 0;
                ps.Zoom = _settings.PageSetup.GetInt(CPageSetup_ExtProps.Zoom + addend);
                ps.IsPercentScale = true;
            }
            else
            {
                ps.FitToPagesWide = _settings.PageSetup.GetInt(CPageSetup_ExtProps.FitToPagesWide + addend);
                ps.FitToPagesTall = _settings.PageSetup.GetInt(CPageSetup_ExtProps.FitToPagesTall + addend);
                ps.Zoom = 100;
                ps.IsPercentScale = false;
            }

            var horzBreaks = _settings.PageSetup.Get(CPageSetup_ExtProps.HorizonatalBreaks + sheetAddend);
            var vertBreaks = _settings.PageSetup.Get(CPageSetup_ExtProps.VerticalBreaks + sheetAddend);

            var zoomManager = new ZoomManager(horzBreaks, vertBreaks);
            // Runs after zoom and fit are set and receives the stored break lists for this sheet.
            zoomManager.FitAsposeSheetToExcelPages(sheet);

            #region Header/Footer
            // Apply header/footer
            try
            {
                HeaderFooterManager headerFooterManager = new HeaderFooterManager();
                headerFooterManager.AdjustHeaderFooter(sheet);
            }
            catch (Exception ex)
            {
                // Header and footer errors are logged at debug level and swallowed, so the rest of
                // the conversion continues.
                SelviDex.PushbuttonPub.log.Debug("HeaderFooterManager.AdjustHeaderFooter", $"Error: {ex.Message}");
            }
            #endregion Header/Footer
        }

        protected override List<Tuple<string, string>> CustomProperties
        {
            get
            {
                // Converts each custom document property's value to text with ToString.
                var result = new List<Tuple<string, string>>();

                foreach (var property in _doc.CustomDocumentProperties)
                {
                    result.Add(new Tuple<string, string>(property.Name, property.Value.ToString()));
                }

                return result;
            }
        }

        /// <summary>
        /// Worksheet-level scripting
        /// </summary>
        /// <param name="pageName">the name of the worksheet</param>
        public override bool DoAddFileAttach(string pageName, double x, double y, string fileName, bool isHidden)
        {
            // Returns false without acting when the name is not in the page map, such as a hidden
            // or unselected sheet, or when ApplyPageSizes has not run. Otherwise it delegates to
            // the page-number overload with the sheet's first page.
            return _sheetPageNumber.ContainsKey(pageName) && DoAddFileAttach(_sheetPageNumber[pageName], x, y, fileName, isHidden);
        }
        /// <summary>
        /// Worksheet-level scripting
        /// </summary>
        /// <param name="pageName">the name of the worksheet</param>
        public override bool DoAddStamp(string fileName, string pageName, float x, float y, float opacity, int blendMode, float rotation, float scale)
        {
            // Same lookup as DoAddFileAttach: the stamp goes on the first PDF page of the named
            // sheet.
            return _sheetPageNumber.ContainsKey(pageName) && DoAddStamp(fileName, _sheetPageNumber[pageName], x, y, opacity, blendMode, rotation, scale);
        }
        /// <summary>
        /// Worksheet-level scripting
        /// </summary>
        /// <param name="pageName">the name of the worksheet</param>
        public override bool DoAddDigSig(string pageName, double x1, double y1, double x2, double y2, string name, string description)
        {
            // Same lookup as DoAddFileAttach: the signature goes on the first PDF page of the
            // named sheet.
            return _sheetPageNumber.ContainsKey(pageName) && DoAddDigSig(_sheetPageNumber[pageName], x1, y1, x2, y2, name, description);
        }

        /// <summary>
        /// Keeps a running total in which each visible sheet starts after the pages of the earlier
        /// visible sheets. With sheets A (3 pages), hidden B, and C, A gets 0 and C gets 3.
        /// </summary>
        private void CalculateSheetPageNumbers()
        {
            int pageNumber = 0;
            foreach (var sheet in _doc.Worksheets)
            {
                if (sheet.IsVisible)
                {
                    _sheetPageNumber[sheet.Name] = pageNumber;

                    ImageOrPrintOptions opts = new ImageOrPrintOptions() { };
                    // Each returned area is one printed page, computed with default options after
                    // this sheet's page settings have been applied.
                    CellArea[] pageBreaks = sheet.GetPrintingPageBreaks(opts);

                    pageNumber += pageBreaks.Count();
                }
            }
        }

        public override int NumPages
        {
            get
            {
                // Counts every worksheet, hidden ones included, not the pages of the PDF.
                return _doc.Worksheets.Count();
            }
        }

        public override List<string> Pages 
        {
            get
            {
                // Names of all worksheets in workbook order, hidden ones included.
                return _doc.Worksheets.Select(ws => ws.Name).ToList();
            }
        }

        protected override int NativeToBBOrientation(int orientation)
        {
            // Only Aspose's Portrait maps to portrait; every other value maps to landscape.
            return (orientation == (int)PageOrientationType.Portrait) ? (int)OfficePageSettings.Orientation.Portrait : (int)OfficePageSettings.Orientation.Landscape;
        }
    }
}
