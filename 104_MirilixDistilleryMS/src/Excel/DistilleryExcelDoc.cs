/*
 * Converts an Excel workbook to PDF by driving Excel through COM interop. The constructor starts a
 * visible Excel instance, switches it to the printer named by OfficePageSettings.MirilixPrinter,
 * opens the workbook and lifts structure or window protection, falling back to a password prompt
 * when either step throws. WriteAsPdf applies the page settings, which may hide sheets, and
 * records each visible sheet's starting PDF page in _sheetPageNumber. It then gathers bookmark and
 * hyperlink entries as pseudo-links to those pages and exports the PDF.
 * TransformPseudoLinkToAction and the stamp, attachment and signature overrides read the same page
 * map, so they depend on WriteAsPdf having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.IO;
using Microsoft.Office.Interop.Excel;

namespace Mirilix.DistilleryMS.Excel
{
    public class DistilleryExcelDoc : ADistilleryDoc  
    {
        /// <summary>
        /// Open workbook. It is set by the constructor or a password callback, and Close sets it
        /// back to null.
        /// </summary>
        private Workbook _doc;
        private readonly SheetSelection _sheetSelection;
        private Application _excelApp;
        private readonly string _pathExcelFile;
        /// <summary>
        /// Password used for the first open and unprotect attempts. The callbacks replace it only
        /// after Excel accepts a prompted password.
        /// </summary>
        private string _password = "_";
        /// <summary>
        /// Maps a visible sheet name to its zero-based first page in the exported PDF. For example,
        /// sheet A with 2 pages and sheet B with 3 pages give A→0 and B→2.
        /// </summary>
        private readonly Dictionary<string, int> _sheetPageNumber = new Dictionary<string, int>(); 


        /// <summary>
        /// True only when settings and PageSetup exist and DrawingColor is exactly 1. A missing
        /// settings object yields false.
        /// </summary>
        protected override bool BlackAndWhite
        {
            get
            {
                return _settings != null && _settings.PageSetup != null && _settings.PageSetup.GetInt("DrawingColor") == 1;
            }
        }


        /// <summary>
        /// The printer is switched before the workbook opens. Any failure of Open, not only a wrong
        /// password, leads to the prompt, and fileName is only passed on to the prompts.
        /// </summary>
        public DistilleryExcelDoc(String pathPdf, String pathExcelFile, ConversionSettings conversionSettings, SheetSelection sheetSelection, string fileName = null) : base(pathPdf, conversionSettings)
        {
            _sheetSelection = sheetSelection;
            _pathExcelFile = pathExcelFile;
            _excelApp = new Application
            {
                Visible = true
            };
            ActivateMirilixPrinter();

            try
            {
                _doc = _excelApp.Workbooks.Open(pathExcelFile, Type.Missing, Type.Missing, Type.Missing, _password, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            catch
            {
                PromptForPassword(fileName, OpenWorkbook); 
            }
            try
            {
                // Unprotect is tried only if the structure or windows are protected. It first uses
                // the password that opened the file, so a shared password needs no second prompt.
                if (_doc.ProtectStructure || _doc.ProtectWindows)
                {
                    _doc.Unprotect(_password);
                }
            }
            catch
            {
                PromptForPassword(fileName, Authenticate);
            }
        }

        /// <summary>
        /// Password callback for opening. _password is stored only after Open returns, so a failed
        /// attempt leaves the previous value in place for later unprotecting.
        /// </summary>
        private void OpenWorkbook(string password)
        {
            _doc = _excelApp.Workbooks.Open(_pathExcelFile, Type.Missing, Type.Missing, Type.Missing, password, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            _password = password;
        }

        /// <summary>
        /// Password callback for unprotecting. It stores the password only once Unprotect has
        /// succeeded.
        /// </summary>
        private void Authenticate(string password)
        {
            _doc.Unprotect(password);
            _password = password;
        }

        /// <summary>
        /// The order matters. Page settings come first because hiding sheets and changing the setup
        /// alter page counts. Page numbers must exist before bookmarks and links look them up. The
        /// method returns true whenever it finishes; failures surface as exceptions.
        /// </summary>
        public override bool WriteAsPdf(string pathPdf) 
        {
            Log.Begin("DistilleryExcelDoc WriteAsPdf");
            
            Log.Log(null, "Settings:\r\n" + _settings.ToString().Replace("\r\n", "\r\n\t"));

            ApplyPageSettings();

            CalculateSheetPageNumbers();

            // Process Excel content to produce bookmarks and hyperlinks afterwards
            foreach (Worksheet sheet in _doc.Worksheets)
            {
                // Sheets that are hidden or very hidden are skipped, the same test used by
                // CalculateSheetPageNumbers, so the _sheetPageNumber lookups below find every
                // sheet processed here.
                if ((int)sheet.Visible == (int)XlSheetVisibility.xlSheetVisible)
                {
                	// The flag is ORed across sheets, so a single picture on any visible sheet
                	// keeps it true.
                	_hasImages |= sheet.Shapes.Cast<Shape>().Any(shape => shape.Type == Microsoft.Office.Core.MsoShapeType.msoPicture);
                    if (_settings.TransferBookmarks)
                    {
                        PrepareForBookmarkExport(sheet);
                    }
                    if (_settings.TransferHyperlinks)
                    {
                        PrepareForHyperlinkExport(sheet);
                    }
                    else
                    { // _settings.TransferHyperlinks is FALSE
                        // With link transfer off, each link is flattened to its display text.
                        RemoveHyperlinks(sheet);
                    } // end if(_settings.TransferHyperlinks)
                }
            }

            // LineQuality set to true selects Excel's minimum quality; otherwise standard quality
            // is used.
            XlFixedFormatQuality quality = _settings.LineQuality ? XlFixedFormatQuality.xlQualityMinimum : XlFixedFormatQuality.xlQualityStandard;
            _doc.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, pathPdf, quality, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            return true;
        }

        /// <summary>
        /// Walks the sheets in workbook order, accumulating page counts into start pages and
        /// appending one PageSize entry per visible sheet.
        /// </summary>
        private void CalculateSheetPageNumbers()
        {
            int currentPageNumber = 0;
            foreach (Worksheet excelSheet in _doc.Worksheets)
            {
                if ((int)excelSheet.Visible != (int)XlSheetVisibility.xlSheetVisible)
                    continue;

                // A sheet's start page is the total page count of the visible sheets before it.
                _sheetPageNumber[excelSheet.Name] = currentPageNumber;

                // .Freezepanes needs an active window.
                Window excelWindow = _excelApp.ActiveWindow;

                // Prior to saving, actually disable any window freeze panes that exist.
                if (excelWindow.FreezePanes) excelWindow.FreezePanes = false;
                //Get rid of split windows. Setting the .Split property to false by itself doesn't work.
                excelWindow.SplitColumn = 0;
                excelWindow.SplitRow = 0;
                excelWindow.Split = false;

                // The sheet is activated so the active window shows it. Calculate refreshes
                // formulas so the page count reflects current values.
                excelSheet.Activate();
                excelSheet.Calculate();  // Make sure any formula has updated and is ready

                // The view is switched from normal to page break preview, leaving the window in
                // page break preview before the page count is read.
                _excelApp.ActiveWindow.View = XlWindowView.xlNormalView;
                _excelApp.ActiveWindow.View = XlWindowView.xlPageBreakPreview;

                int numPages = excelSheet.PageSetup.Pages.Count;
                // Each entry records start page, page count, orientation mapped by
                // NativeToBBOrientation and Excel's paper size number. A sheet with 0 pages gives
                // the next sheet the same start page.
                _pageSizes.Add(new PageSize { StartPage = currentPageNumber, Count = numPages, Orientation = NativeToBBOrientation((int)(excelSheet.PageSetup.Orientation)), Id = (int)excelSheet.PageSetup.PaperSize });
                currentPageNumber += numPages;
            }
        }

        /// <summary>
        /// The workbook is closed without saving, so hiding and page setup changes never reach the
        /// file. The file at its path is then deleted and Excel quit. Exceptions are swallowed, and
        /// the finally block nulls both references, so a repeated call does nothing.
        /// </summary>
        public override void Close()
        {
            try
            {
                if (_doc != null)
                {
                    string path = _doc.FullName;
                    _doc.Close(false, Missing.Value, Missing.Value);
                    ReleaseObject(_doc, 1000);
                    Util.Delete(path);
                }

                if (_excelApp != null)
                {
                    _excelApp.Quit();
                    ReleaseObject(_excelApp, 1000);
                }
            }
            catch (Exception)
            {
                // Exception could be raised when closing an Excel file opened in another session
                // For example, user only has read permission and tries to convert the same file
            }
            finally
            {
                _doc = null;
                _excelApp = null;
            }
        }

        /// <summary>
        /// AllSheets applies the settings to every sheet. The two selection modes apply them to
        /// sheets whose names appear in SelectedSheets by exact match and hide all others. COM
        /// errors are logged and rethrown as UnknownConversionError; other exceptions pass through
        /// unchanged.
        /// </summary>
        public void ApplyPageSettings()
        {
            try
            {
                switch (_sheetSelection.WhatToSave)
                {
                    case WhatToSave.AllSheets:
                        {
                            foreach (Worksheet sheet in _doc.Worksheets)
                            {
                                ApplyPageSettingsToSheet(sheet);
                            }
                        }
                        break; //end case:

                    case WhatToSave.SelectedSheets:
                    case WhatToSave.SelectedRange:
                        //Apply the page settings to the selected sheets;
                        //any sheets NOT selected are marked as "Hidden".
                        foreach (Worksheet sheet in _doc.Worksheets)
                        {
                            if (_sheetSelection.SelectedSheets.Contains(sheet.Name))
                            {
                                ApplyPageSettingsToSheet(sheet);
                            }
                            else
                            {
                                // Hidden sheets are left out of page numbering and of bookmark and
                                // hyperlink processing in WriteAsPdf.
                                sheet.Visible = XlSheetVisibility.xlSheetHidden; // <<Hide worksheet
                            } // end if
                        } // end foreach sheet in Excel
                        break;

                    default:
                        break;
                } // end switch
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                SelviDex.PushbuttonPub.log.Err("ApplyPageSettings","Cannot apply custom page settings", e);
                throw new DistilleryException(DistilleryResult.UnknownConversionError);
            }
        }

        /// <summary>
        /// Copies the configured page setup onto one sheet. Range and picture changes happen before
        /// the settings checks, so they apply even without a page setup.
        /// </summary>
        private void ApplyPageSettingsToSheet(Worksheet sheet)
        {
            PageSetup ps = sheet.PageSetup;
            // Handle case where it was a worksheet with only graphs and no PageSetup
            if (ps == null)
                return;

            // If "Selected Range" was chosen then clear all the cell image borders.
            if (_sheetSelection.WhatToSave == WhatToSave.SelectedRange)
            {
                // The same range string becomes the print area of every selected sheet.
                ps.PrintArea = _sheetSelection.SelectedRange;

                // Each picture's crop width and height shrink by 6 on every call.
                var pictureShapes = sheet.Shapes.Cast<Shape>().Where((shape =>
                    shape.Type == Microsoft.Office.Core.MsoShapeType.msoPicture)).ToList();
                    pictureShapes.ForEach((shape => {
                        shape.PictureFormat.Crop.PictureWidth = shape.PictureFormat.Crop.PictureWidth - 6f;
                        shape.PictureFormat.Crop.PictureHeight = shape.PictureFormat.Crop.PictureHeight - 6f;
                        }));
            }

            // If no page settings data in ConversionSettings, use defaults. 
            if (_settings?.PageSetup == null)
                return;

            // Keep the document's own page setup when the page setup is not to be used
            if (_settings.PageSetup.GetInt("UsePageSetup") == 0)
                return;

            ps.BottomMargin = _settings.PageSetup.GetDouble("PaperMarginBottom");
            ps.TopMargin = _settings.PageSetup.GetDouble("PaperMarginTop");
            ps.RightMargin = _settings.PageSetup.GetDouble("PaperMarginRight");
            ps.LeftMargin = _settings.PageSetup.GetDouble("PaperMarginLeft");
            ps.FooterMargin = _settings.PageSetup.GetDouble("PaperMarginFooter");
            ps.HeaderMargin = _settings.PageSetup.GetDouble("PaperMarginHeader");
            ps.BlackAndWhite = _settings.PageSetup.GetBool("DrawingColor"); //Boolean that corresponds to 0==No 1==Yes
            // Integer settings are cast straight to Excel enums, so the stored numbers must match
            // Excel's enum values.
            ps.PrintComments = (XlPrintLocation)_settings.PageSetup.GetInt("PrintComments");
            ps.PrintErrors = (XlPrintErrors)_settings.PageSetup.GetInt("PrintCellErrors");
            ps.PrintGridlines = _settings.PageSetup.GetBool("PrintGridlines");

            // Paper size and orientation change only in this branch, and the media is found by
            // exact name. An unknown name throws a DistilleryException, which the COMException
            // handler in ApplyPageSettings does not catch.
            if (_settings.PageSetup.GetInt("PlotSizeType") == 1)
            { //PlotSizeType == Standard
                string currentPaperSize = _settings.PageSetup.GetString("MediaName");
                SelviDex.Media sizeQuery = OfficePageSettings.ExcelPaperSizes.Where(x => x.MediaName == currentPaperSize).FirstOrDefault();
                if (sizeQuery != null)
                {
                    ps.PaperSize = (XlPaperSize)(sizeQuery.ID);
                    int tnlOrientation = _settings.PageSetup.GetInt("PageOrientation");//Orientation value equates to and identifies in Excel as either, Portrait=1 or Landscape=2
                    ps.Orientation = (XlPageOrientation)tnlOrientation;//Orientation
                }
                else
                {
                    SelviDex.PushbuttonPub.log.Err("ApplyPageSettingsToSheet",
                                                      "Cannot find media for " + currentPaperSize, null);
                    throw new DistilleryException(DistilleryResult.UnknownConversionError);
                }
            }
            // Zoom set to false makes Excel scale by FitToPagesWide and FitToPagesTall instead of
            // a percentage.
            if (_settings.PageSetup.GetBool("UseZoom"))
            {
                int zoom = _settings.PageSetup.GetInt("Zoom");
                ps.Zoom = zoom;//Zoom percent to be used (10-500)
            }
            else { ps.Zoom = false; }
            // A setting of 0 becomes false, meaning no limit in that direction. For example, 1
            // wide and 0 tall fits the columns on one page with any number of pages down.
            int pagesWide = _settings.PageSetup.GetInt("FitToPagesWide");
            if (pagesWide == 0)
            {
                ps.FitToPagesWide = false;
            }
            else
            {
                ps.FitToPagesWide = pagesWide;
            }
            int pagesTall = _settings.PageSetup.GetInt("FitToPagesTall");
            if (pagesTall == 0)
            {
                ps.FitToPagesTall = false;
            }
            else
            {
                ps.FitToPagesTall = pagesTall;
            }
            //Reset the paper scale type to 0 (no scale)
            _settings.PageSetup.Set("PaperScaleType", 0);

        }
        

        /// <summary>
        /// Collects every custom document property as a name and its value's string form, read
        /// through dynamic COM access.
        /// </summary>
        protected override List<Tuple<string,string>> CustomProperties
        {
            get
            {
                var list = new List<Tuple<string, string>>();
                dynamic collection = _doc.CustomDocumentProperties;
                foreach (var c in collection)
                {
                    list.Add(new Tuple<string, string>(c.Name, c.Value.ToString()));
                }

                return list;
            }
        }

        /// <summary>
        /// The sheet and every chart on it are bookmarked to the sheet's first page, not to the
        /// page where each chart lands. The sheet must already be in _sheetPageNumber.
        /// </summary>
        private void PrepareForBookmarkExport(Worksheet sheet)
        {
            var pseudoLink = Util.GetPseudoLinkToPage(_sheetPageNumber[sheet.Name]);
            _worksheetsInBookmark.Add(new Tuple<string, string>(sheet.Name, pseudoLink));

            // Push all charts under this Excel sheet to the bookmark
            var shapes = sheet.Shapes.Cast<Shape>().Where(shape => shape.Type == Microsoft.Office.Core.MsoShapeType.msoChart);
            
            foreach (var shape in shapes)
            { 
                _chartsInBookmark.Add(new Tuple<string, string>(shape.Name, pseudoLink));
            }
        }

        private void PrepareForHyperlinkExport(Worksheet sheet)
        {
            Hyperlinks hyperlinks = sheet.Hyperlinks;
            // Only these URI schemes have their address or sub-address rewritten below.
            string[] allowedLinkProtocolls = {Uri.UriSchemeHttp, Uri.UriSchemeFile, Uri.UriSchemeMailto, Uri.UriSchemeHttps, Uri.UriSchemeFtp};
            foreach (Hyperlink hyperlink in hyperlinks)
            {
                var displayName = hyperlink.TextToDisplay;

                try
                {
                    Uri uri;
                    // An address is rewritten as the URL-encoded full path only when it parses as
                    // an absolute URI with an allowed scheme. Any exception is logged, and the
                    // link goes on with whatever values it holds.
                    if (!String.IsNullOrEmpty(hyperlink.Address) && Uri.TryCreate(hyperlink.Address, UriKind.Absolute, out uri) && allowedLinkProtocolls.Contains(uri.Scheme))
                    {
                        hyperlink.Address = HttpUtility.UrlPathEncode(Path.GetFullPath(hyperlink.Address));
                    }
                    if (!String.IsNullOrEmpty(hyperlink.SubAddress) && Uri.TryCreate(hyperlink.SubAddress, UriKind.Absolute, out uri) && allowedLinkProtocolls.Contains(uri.Scheme))
                    {
                        hyperlink.SubAddress = HttpUtility.UrlPathEncode(Path.GetFullPath(hyperlink.SubAddress));
                    }
                }
                catch (Exception ex)
                {
                    Log.Err(ex);
                }

                var address = hyperlink.Address;
                var subAddress = hyperlink.SubAddress;

                // A link with only a sub-address points inside the workbook. For example,
                // "Sheet2!A1" is cut to "Sheet2". If that sheet has a start page, the link becomes
                // a pseudo-link to that page; an unknown sheet name leaves the link unchanged and
                // unbookmarked.
                if (address == null && subAddress != null)
                {
                    // External link or link to uknown sheet, try to convert to internal page link
                    int ixExcl = subAddress.IndexOf('!');
                    if (ixExcl > 0)
                        subAddress = subAddress.Substring(0,ixExcl);

                    if (_sheetPageNumber.ContainsKey(subAddress))
                    {
                        hyperlink.SubAddress = null;
                        hyperlink.Address = Util.GetPseudoLinkToPage(_sheetPageNumber[subAddress]);

                        if(_settings.BookmarkHyperlinks)
                            _excelBookmarksToBookmark.Add(new Tuple<string, string>(displayName, hyperlink.Address)); // _excelBookmarksToBookmark
                    }
                }
                else if (_settings.BookmarkHyperlinks)
                {
                    // Real URL link
                    _hyperlinksToBookmark.Add(new Tuple<string, string>(displayName, address)); // _hyperlinksToBookmark
                } // end if
            } // end for each
        } // end function

        /// <summary>
        /// Iterates backwards from Count down to 1 because each delete shrinks the 1-based
        /// collection. The cell value is set to the display text first so the visible text survives
        /// the deletion.
        /// </summary>
        private static void RemoveHyperlinks(Worksheet sheet)
        {
            Hyperlinks hyperlinks = sheet.Hyperlinks;
            for (int i = hyperlinks.Count; i >= 1; i--)
            {
                Hyperlink hyperlink = hyperlinks[i];
                hyperlink.Range.Value2 = hyperlink.TextToDisplay;
                hyperlink.Delete();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(hyperlink);
            }
        }

        /// <summary>
        /// In each PDF page, link annotations whose tooltip resolves to a page through
        /// Util.GetPdfPageFromPseudoLink get a go-to action with an XYZ destination on that page.
        /// Links without a tooltip or without a resolved page keep their existing action.
        /// </summary>
        public override void TransformPseudoLinkToAction(DradeZa.Document doc)
        {
            foreach (DradeZa.Page page in doc.DocCatalog.Pages)
            {
                page.Annotations.Load(true, true);
                foreach (DradeZa.Annotations.Annotation annotation in page.Annotations.ToList().Where(a => a.TYPE == DradeZa.Annotations.AnnotationTypeEnu.Link))
                {
                    DradeZa.Annotations.AnnotationHyperlink link = annotation as DradeZa.Annotations.AnnotationHyperlink;
                    String url = link.ToolTipText;
                    if (url == null)
                        continue;

                    DradeZa.Page destPage = Util.GetPdfPageFromPseudoLink(url, doc);

                    if(destPage == null)
                        continue;

                    DradeZa.Actions.AAction action = DradeZa.Actions.AAction.CreateAction(doc, DradeZa.Actions.AAction.ActionTypeEnu.Goto);
                    ((DradeZa.Actions.ActionGoTo)action).EditXYZ(destPage);
                    link.ActionClick = action;

                }
            }
        }

        /// <summary>
        /// Excel names printers as "&lt;printer&gt; on &lt;port&gt;". When Excel is not already
        /// using the configured printer, the port comes from the printer's value under the user's
        /// Devices registry key, taking the text after the last comma. For example,
        /// "winspool,Ne01:" gives "&lt;printer&gt; on Ne01:". A missing value or any exception
        /// leaves the printer unchanged.
        /// </summary>
        private void ActivateMirilixPrinter()
        {
            try
            { 
                var activePrinter = _excelApp.ActivePrinter;
                var mirilixPrinter = OfficePageSettings.MirilixPrinter;
                var ON = " on ";

                if (activePrinter != null && activePrinter.StartsWith(mirilixPrinter + ON))
                {
                    //Excel is already using the correct virtual printer at start so just continue
                    return;
                }

                var settingsKey = SelviDex.BBRegistryFactory.GetRegistry().CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Devices");
                var printerPort = (String)settingsKey?.GetValue(mirilixPrinter, String.Empty);
                settingsKey?.Close();
                if (!String.IsNullOrEmpty(printerPort))
                {
                    var portNumber = printerPort.Substring(printerPort.LastIndexOf(',') + 1);
                    _excelApp.ActivePrinter = mirilixPrinter + ON + portNumber;
                }
            }
            catch
            {
                //Assume everything is fine if it fails. Leave ActivePrinter as it was when excel was opened.
            }
        }
        /// <summary>
        /// A sheet name resolves to its first PDF page. An unknown or hidden sheet returns false
        /// without calling the page-number overload.
        /// </summary>
        public override bool DoAddFileAttach(String pageName, double x, double y, String fileName, bool isHidden)
        {
            return _sheetPageNumber.ContainsKey(pageName) && DoAddFileAttach(_sheetPageNumber[pageName], x, y, fileName, isHidden);
        }

        public override bool DoAddStamp(string fileName, string pageName, float x, float y, float opacity, int blendMode, float rotation, float scale)
        {
            return _sheetPageNumber.ContainsKey(pageName) && DoAddStamp(fileName, _sheetPageNumber[pageName], x, y, opacity,blendMode, rotation, scale);
        }

        public override bool DoAddDigSig(String pageName, double x1, double y1, double x2, double y2, String name, String description)
        {
            return _sheetPageNumber.ContainsKey(pageName) && DoAddDigSig(_sheetPageNumber[pageName], x1, y1, x2, y2, name, description);
        }

        /// <summary>
        /// Counts all worksheets, hidden ones included, not PDF pages.
        /// </summary>
        public override int NumPages => _doc.Worksheets.Count;

        /// <summary>
        /// Lists every worksheet name, hidden ones included. Hidden names are absent from
        /// _sheetPageNumber, so the DoAdd overrides return false for them.
        /// </summary>
        public override List<string> Pages => _doc.Worksheets.Cast<Worksheet>().Select(sheet => sheet.Name).ToList();

        /// <summary>
        /// Portrait maps to portrait; every other Excel orientation maps to landscape.
        /// </summary>
        protected override int NativeToBBOrientation(int orientation)
        {
            return orientation == (int)XlPageOrientation.xlPortrait ? (int)DradeZa.PageSize.pvPORTRAIT : (int)DradeZa.PageSize.pvLANDSCAPE;
        }
    }
}
