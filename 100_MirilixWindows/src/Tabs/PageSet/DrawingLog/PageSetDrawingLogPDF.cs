/*
 * Produces a PDF drawing log for a page set, with one table row per sheet and one column per
 * visible configured column. The file is saved locally or to a DMS folder and can be added back to
 * the set. Save opens an optional template and creates a document, then has WriteSetData size the
 * page and lay the table over as many pages as needed, optionally with link annotations to each
 * sheet. It then tags every page with a sheet name, a sheet number and a revision one above the
 * highest found on existing log sheets, and saves. Page size comes from the template's first page,
 * from the measured text, or from a preset. WriteSetData may overwrite the margin fields, and
 * _template stays open between LoadTemplate and CloseTemplate.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Tags;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Windows.DMS;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.DMS;
using DradeZa.Util.Report;
using DradeZa.Actions;
using DradeZa.Fonts;
using DradeZa.Dependencies;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa.Util;
using Mirilix.Core.Localization;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Windows.Tabs.PageSet.DrawingLog
{
    using Redline = Mirilix.Framework.Redline;

    public class PageSetDrawingLogPDF : PageSetDrawingLog
    {
        /// <summary>
        /// Defaults in PDF points (1/72 inch): 792 by 612 is an 11 by 8.5 inch page.
        /// </summary>
        private const float DEFAULT_PAGE_WIDTH = 792F;
        private const float DEFAULT_PAGE_HEIGHT = 612F;
        private const float DEFAULT_MARGIN_LEFT = 36F;
        private const float DEFAULT_MARGIN_RIGHT = 36F;
        private const float DEFAULT_MARGIN_TOP = 48F;
        private const float DEFAULT_MARGIN_BOTTOM = 36F;

        /// <summary>
        /// Padding is added to every row height, and leading multiplies the font size for each text
        /// line; GetRowHeight uses both.
        /// </summary>
        public const float TABLE_PADDING = 4F;
        public const float TABLE_LEADING = 1.15F;
        public const float TABLE_LINE_WIDTH = 0.5F;
        /// <summary>
        /// When set, the first page's size and art box decide the layout, and it is used as the
        /// report builder's template.
        /// </summary>
        protected Document _template;

        /// <summary>
        /// These start at the defaults, but WriteSetData overwrites them for a template or for
        /// size-to-text layout.
        /// </summary>
        protected float _pageWidth = DEFAULT_PAGE_WIDTH;
        protected float _pageHeight = DEFAULT_PAGE_HEIGHT;
        protected float _marginLeft = DEFAULT_MARGIN_LEFT;
        protected float _marginRight = DEFAULT_MARGIN_RIGHT;
        protected float _marginTop = DEFAULT_MARGIN_TOP;
        protected float _marginBottom = DEFAULT_MARGIN_BOTTOM;

        public PageSetDrawingLogPDF(PageSetDrawingLogOptions pOptions, Mirilix.Windows.DMS.IWinDMSManager dmsManager) : base(pOptions, dmsManager) { }

        /// <summary>
        /// Returns true only when saving succeeds and, where requested, both the DMS push and
        /// adding to the set succeed; any failure or exception shows the error message and returns
        /// false.
        /// </summary>
        public override bool Save()
        {
            if (CheckAccess())
            {
                Document dDoc = null;
                // If LoadTemplate fails, _template stays null and the report is laid out as if no
                // template had been given.
                if (!string.IsNullOrEmpty(_options.Template)) { LoadTemplate(); }
                try
                {
                    dDoc = Redline.Core.Documents.CreateNewDocument(_options.FileName, !_options.OverwriteExisting);

                    ReportBuilder builder = new ReportBuilder(dDoc, _template, new BBRectangleF(), false);
                    ReportBuilder.ReportTableOptions t = new ReportBuilder.ReportTableOptions();
                    t.FontSize = 11;
                    t.WordWrapHeaders = false;
                    t.GrayLines = true;
                    t.DrawHorzLines = true;
                    t.HeaderForeColor = BBColor.White;
                    t.HeaderBackColor = BBColor.FromArgb(89, 89, 89);

                    // The table is written in its own transaction, which is ended before the
                    // tagging transaction starts.
                    dDoc.TransactionStart("drawing log report builder");

                    WriteSetData(builder, t);
                    builder.PostProcess();
                    builder.EndReport();

                    dDoc.TransactionEnd();

                    string sSavePath = _options.FileName;

                    if (_options.IsDMSLocation)
                    {
                        // For DMS destinations the file is written to a temporary name from the
                        // DMS folder; after PushToDMS the path becomes the remote display path
                        // used for the set check.
                        sSavePath = _options.DMSFolder.GetTempFileName(sSavePath);
                    }

                    // The template is no longer needed once the report pages exist.
                    CloseTemplate();

                    // Read from the set's existing items before this document's own tags are
                    // added.
                    int nextRev = FindNextDrawingLogRevisionNumber();

                    dDoc.TransactionStart("Add Tags");
                    foreach (Page p in dDoc.Pages)
                    {
                        if (p == null)
                        {
                            continue;
                        }

                        // Every page gets the same three tags, so each page of a multi-page log is
                        // recognised as a log sheet by FindNextDrawingLogRevisionNumber.
                        DradeZa.Tags.Tag t1 = new TextTag(TagId.SheetName, _options.FormattedTitle);
                        p.AddTag(t1, false);
                        Tag t2 = new TextTag(TagId.SheetNumber, CoreLoc.Regional.StrDefaultDrawingLogSheetNumber);
                        p.AddTag(t2, false);
                        Tag t3 = new NumberTag(TagId.RevisionNumber, nextRev);
                        p.AddTag(t3, false);
                    }
                    dDoc.TransactionEnd();

                    // When overwriting a file that will be added to the set, any document open at
                    // that path is closed before SaveAs writes it.
                    if (_options.AddToSet && _options.OverwriteExisting)
                    {
                        Document d = Redline.Core.Documents.GetActiveAndInactiveDocument(_options.FileName);
                        if (d != null)
                        {
                            Redline.Core.Documents.Close(d);
                        }
                    }

                    // The new document is closed whether or not the save worked, and dDoc is
                    // cleared so the catch block does not close it again.
                    bool bSuccess = dDoc.SaveAs(sSavePath, Document.SaveTypeEnum.PublishCompressed_1_5, -1);
                    Redline.Core.Documents.Close(dDoc);
                    dDoc = null;

                    if (bSuccess)
                    {

                        ADMSDocument dms_file = null;
                        if (_options.IsDMSLocation)
                        {
                            dms_file = PushToDMS();
                            bSuccess = dms_file != null;
                            if (bSuccess)
                            {
                                dms_file.UpdateLocalFile(sSavePath, dms_file.GetCheckoutState(false));
                                sSavePath = dms_file.RemoteFilePathDisplay;
                            }
                        }

                        // Skips adding when the set already holds this path, so regenerating a log
                        // does not create a duplicate entry.
                        if (bSuccess && _options.AddToSet && !IsInSet(_options.PageSetDocument.PageSetItemList, sSavePath))
                        {
                            if (_options.IsDMSLocation)
                            {
                                bSuccess = _options.PageSetDocument.AddFiles(new System.Collections.Generic.List<ADMSDocument>() { dms_file });
                            }
                            else
                            {
                                bSuccess = _options.PageSetDocument.AddFiles(new string[] { sSavePath });
                            }
                        }
                    }
                    if (bSuccess) { return true; }
                    else { MessageBox.Show(CoreLoc.Translated.ErrorSavingDrawingLog); }
                }
                catch (Exception)
                {
                    // Cleans up the template and the new document from any failed step before
                    // showing the error; the method then returns false.
                    CloseTemplate();
                    if (dDoc != null)
                    {
                        Redline.Core.Documents.Close(dDoc);
                        dDoc = null;
                    }
                    MessageBox.Show(CoreLoc.Translated.ErrorSavingDrawingLog);
                }
            }
            return false;
        }
        /// <summary>
        /// Items that DMSManager identifies as ProjectWise match when their name starts with
        /// FilePath; all others need exact, case-sensitive equality.
        /// </summary>
        private bool IsInSet(List<PageSetItem> SetItems, string FilePath)
        {
            foreach (PageSetItem psi in SetItems)
            {

                if (DMSManager.IsProjectWise(psi.DocumentFileName))
                {
                    if (psi.DocumentFileName.StartsWith(FilePath))
                    {
                        return true;
                    }
                    continue;
                }

                if (psi.DocumentFileName == FilePath)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects every cell's text, measures column widths and wrapped line counts, fixes the
        /// page size and margins, draws the title, then draws the table page by page. The three
        /// fonts created here are disposed at the end.
        /// </summary>
        private void WriteSetData(ReportBuilder pReportBuilder, ReportBuilder.ReportTableOptions pReportTableOptions)
        {
            int startIndex = 0;
            System.Drawing.Font cellFont = new System.Drawing.Font(pReportTableOptions.CellFamily,
                                                                   pReportTableOptions.FontSize,
                                                                   GetFontStyle(pReportTableOptions.CellWeight));
            System.Drawing.Font headerFont = new System.Drawing.Font(pReportTableOptions.HeaderFamily,
                                                                     pReportTableOptions.FontSize,
                                                                     GetFontStyle(pReportTableOptions.HeaderWeight));
            System.Drawing.Font docTitleFont = new System.Drawing.Font(pReportTableOptions.CellFamily, 16, FontStyle.Bold);

            // Both queries are lazy, so each loop below runs them again; they must give the same
            // order every time for data, widths and link rectangles to line up.
            IEnumerable<ColumnInfo> columns = _options.Columns.Where(c => c.IsVisible).OrderBy(c => c.Index);
            int numCols = columns.Count();

            List<string> hyperlinkColumns = new List<string>();
            if (_options.HyperlinkLogToSheets)
            {
                hyperlinkColumns = GetHyperlinkColumns();
            }

            IEnumerable<PageSetItem> targetDocs = null;
            if (_options.OnlyLatestRevisions)
            {
                // Category items never become rows; previous revisions are dropped only when
                // OnlyLatestRevisions is set.
                targetDocs = _options.PageSetDocument.PageSetItemList.Where(p => !p.IsPreviousRevision && !p.IsCategoryItem());
            }
            else
            {
                targetDocs = _options.PageSetDocument.PageSetItemList.Where(p => !p.IsCategoryItem());
            }
            int numDocs = targetDocs.Count();

            bool bHasTemplate = (_template != null);
            // Page size index 0 without a template means the page is sized to fit the text; other
            // indices select a preset.
            bool bSizeToText = (_options.PageSizeIndex == 0 && !bHasTemplate);

            string[,] data = new string[numDocs, numCols];
            string[] headers = new string[numCols];
            List<float> colWidths = new List<float>();
            List<int> rowNumTextRows = Enumerable.Repeat(1, numDocs).ToList();
            int headerIndex = 0;
            int rowIndex = 0;
            float totalWidth = 0;
            float availHeight = 0;

            float headerRowHeight = GetRowHeight(headerFont);
            // With the 16 pt title font: 16 × 1.15 + 4 − 8 = 14.8.
            float titleHeight = GetRowHeight(docTitleFont) - 8F;
            bool[] shouldDrawRowNum;

            // calculate row heights and column widths
            if (bHasTemplate)
            {
                // page width/height determined by template dims
                _pageWidth = _template.DocCatalog.Pages[0].Width;
                _pageHeight = _template.DocCatalog.Pages[0].Height;

                // The table area is the art box of the template's first page: its height becomes
                // the available height, and the margins are taken from its edges relative to the
                // page size.
                var artBox = _template.DocCatalog.Pages[0].ArtBox;
                availHeight = artBox.Height;
                _marginLeft = artBox.Left;
                _marginRight = _pageWidth - artBox.Right;
                _marginTop = _pageHeight - artBox.Bottom;
                _marginBottom = artBox.Top;
            }
            else if (bSizeToText)
            {
                float dataRowHeight = GetRowHeight(cellFont);
                // Fits the title, the header row and every data row, each followed by a 0.5 rule,
                // plus a final 0.5. At 11 pt with 10 sheets: 14.8 + 16.65 + 0.5 + 10 × 17.15 + 0.5
                // = 203.95, giving a page height of 48 + 203.95 + 36 = 287.95.
                availHeight = titleHeight + headerRowHeight + 0.5F + (numDocs * (dataRowHeight + 0.5F)) + 0.5F;
                _pageHeight = _marginTop + availHeight + _marginBottom;
            }
            else
            {
                // Index 0 is taken by size-to-text, so preset 0 corresponds to PageSizeIndex 1.
                APreferences.Keg.GetReportPageDimensions(_options.PageSizeIndex - 1, _options.Landscape, out _pageWidth, out _pageHeight);
                availHeight = _pageHeight - _marginTop - _marginBottom;
            }

            foreach (var d in targetDocs)
            {
                int colIndex = 0;
                foreach (var c in columns)
                {
                    // Headers and their widths are filled only while the first sheet is processed,
                    // because headerIndex reaches numCols after it; with no sheets, colWidths
                    // stays empty.
                    if (headerIndex < numCols)
                    {
                        float colWidth = GetWidth(c.Title, headerFont, bSizeToText);
                        colWidths.Add(colWidth);
                        headers[colIndex] = c.Title;
                        headerIndex++;
                    }

                    string cVal = GetCellValue(d, c);
                    data[rowIndex, colIndex] = cVal;
                    float cellWidth = GetWidth(cVal, cellFont, bSizeToText);
                    // In size-to-text mode a column ends as wide as its widest header or cell;
                    // otherwise GetWidth returns the same equal share for any text, so all columns
                    // are equal.
                    colWidths[colIndex] = Math.Max(colWidths[colIndex], cellWidth);

                    // Wrapping is measured only for fixed-width columns, since size-to-text
                    // columns already fit their text on one line.
                    if (!bSizeToText)
                    {
                        List<FontMappedString> wrapped = new List<FontMappedString>();
                        List<bool> breaks = new List<bool>();
                        IFontCache fontCache = PDFFactory.Worker.GetFontCache();
                        FontMappedString str = new FontMappedString(cVal, 
                                                                                    fontCache, 
                                                                                    null, 
                                                                                    cellFont.Bold, 
                                                                                    cellFont.Italic, 
                                                                                    cellFont.FontFamily.Name);
                        pReportBuilder.WordWrap(str,
                                                cellFont.SizeInPoints,
                                                cellWidth - 8,
                                                0,
                                                out wrapped,
                                                out breaks);

                        // A row's line count is the largest wrapped count among its cells; the
                        // link rectangles use it later.
                        rowNumTextRows[rowIndex] = Math.Max(rowNumTextRows[rowIndex], wrapped.Count);
                    }

                    colIndex++;
                }
                rowIndex++;
            }

            // need to at least make the headers fit
            foreach (float w in colWidths) { totalWidth += w; }
            // The size-to-text page is wide enough for all columns, or for the title if that is
            // wider, plus both margins.
            if (bSizeToText)
            {
                totalWidth = Math.Max(totalWidth, GetWidth(_options.FormattedTitle, docTitleFont, bSizeToText));
                _pageWidth = _marginLeft + totalWidth + _marginRight;
            }

            // The first page must exist before the title is drawn, with its baseline 4 points
            // above the top margin line.
            pReportBuilder.NewPage(_pageWidth, _pageHeight); // required for drawing
            pReportBuilder.PCB.BeginText();
            pReportBuilder.PCB.TextStartLine(_marginLeft, _pageHeight - _marginTop + 4);
            pReportBuilder.TextShow(docTitleFont.FontFamily.Name,
                                    docTitleFont.Style.ToString(),
                                    docTitleFont.Style.ToString(),
                                    docTitleFont.Size,
                                    _options.FormattedTitle);
            pReportBuilder.PCB.EndText();

            // draw
            shouldDrawRowNum = Enumerable.Repeat(false, numCols).ToArray();
            float lastTableTop = _pageHeight - _marginTop;
            while (startIndex < numDocs)
            {
                int tableStartIndex = startIndex;
                // The return value is treated as the index of the first row not yet drawn. The
                // loop adds pages until every row is placed, and each page's table starts at the
                // same top with height availHeight − titleHeight.
                startIndex = pReportBuilder.DrawTableInternationalized(pReportTableOptions,
                                                                       _marginLeft,
                                                                       lastTableTop,
                                                                       availHeight - titleHeight,
                                                                       colWidths.ToArray(),
                                                                       headers,
                                                                       data,
                                                                       shouldDrawRowNum,
                                                                       startIndex,
                                                                       null);
                
                if (_options.HyperlinkLogToSheets)
                {
                    float currentY = _pageHeight - _marginTop - headerRowHeight - 0.5F;
                    int index = 0;
                    foreach (var d in targetDocs)
                    {
                        if (index >= tableStartIndex && index < startIndex)
                        {
                            float h = GetRowHeight(cellFont, rowNumTextRows[index]);
                            float hyperlinkRectHeight = h - 1F;

                            if (index == tableStartIndex)
                            {
                                currentY -= (h + 0.5F);
                            }
                            else
                            {
                                currentY -= (hyperlinkRectHeight + 1);
                            }

                            float totalX = _marginLeft + 0.5F;
                            int c = 0;
                            foreach (var col in columns)
                            {
                                float colWidth = colWidths[c];
                                // Only columns whose key GetHyperlinkColumns returned get a link,
                                // covering the cell less 1 point of width.
                                if (hyperlinkColumns.Contains(col.Key))
                                {
                                    BBRectangleF hyperlinkRect = new BBRectangleF(totalX, currentY, colWidth - 1, hyperlinkRectHeight);
                                    CreateHyperlink(d, pReportBuilder.Page, hyperlinkRect);
                                }

                                c++;
                                totalX += colWidth;
                            }
                        }

                        index++;
                        // Stops scanning once past the rows drawn on this page.
                        if (index > startIndex)
                        {
                            break;
                        }
                    }
                }

                if (startIndex < numDocs)
                {
                    pReportBuilder.NewPage(_pageWidth, _pageHeight);
                }
            }// end while loop

            cellFont.Dispose();
            headerFont.Dispose();
            docTitleFont.Dispose();
        }

        /// <summary>
        /// Names other than the three listed, including null, give Regular.
        /// </summary>
        private FontStyle GetFontStyle(string pStyleName)
        {
            FontStyle style = FontStyle.Regular;
            switch (pStyleName)
            {
                case ("Bold"):
                    {
                        style = FontStyle.Bold;
                        break;
                    }
                case ("Italic"):
                    {
                        style = FontStyle.Italic;
                        break;
                    }
                case ("Normal"):
                    {
                        style = FontStyle.Regular;
                        break;
                    }
            }

            return style;
        }

        /// <summary>
        /// Size-to-text width is the measured width times the point size plus 9; a measure of 3.2
        /// at 11 pt gives 44.2.
        /// </summary>
        private float GetWidth(string pText, System.Drawing.Font pFont, bool pAutoSize)
        {
            float width = 0;
            if (pAutoSize)
            {
                IFontCache fontCache = PDFFactory.Worker.GetFontCache();
                width = new FontMappedString(pText, fontCache, null, pFont.Bold, pFont.Italic, pFont.FontFamily.Name).MeasureWidth() * pFont.SizeInPoints;
                width += 9F;
            }
            else
            {
                int colCount = _options.Columns.Where(c => c.IsVisible).OrderBy(c => c.Index).Count();
                // Fixed layout splits the width between margins equally over the visible columns;
                // a 792-wide page with default margins and 6 columns gives 120 each.
                width = (_pageWidth - _marginLeft - _marginRight) / colCount;
            }
            return width;
        }

        private float GetRowHeight(System.Drawing.Font pFont)
        {
            return GetRowHeight(pFont, 1);
        }

        /// <summary>
        /// Lines × font size × 1.15 + 4, with 9 more for multi-line rows; at 11 pt one line gives
        /// 16.65 and three lines give 50.95.
        /// </summary>
        private float GetRowHeight(System.Drawing.Font pFont, int pNumTextRows)
        {
            float h = ((float)pNumTextRows * pFont.Size * PageSetDrawingLogPDF.TABLE_LEADING) + PageSetDrawingLogPDF.TABLE_PADDING;
            if (pNumTextRows > 1)
            {
                h += 9F;
            }
            return h;
        }

        /// <summary>
        /// Adds a link annotation over the rectangle whose click action opens the sheet's file at
        /// its page, fitted to the window. Paths are relative when the set uses relative paths, and
        /// Rebuild runs after the action is attached.
        /// </summary>
        public void CreateHyperlink(PageSetItem pTarget, Page pPage, BBRectangleF pRect)
        {
            var annot = pPage.Annotations.Add(AnnotationTypeEnu.Link) as AnnotationHyperlink;
            annot.RectangleF = pRect;

            var act = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
            string file = pTarget.DocumentFileName;
            if (DMSManager.IsProjectWise(pTarget.DocumentFileName))
            {
                // ProjectWise items are linked through their decoded URI rather than the stored
                // file name.
                file = WebUtil.BBUrlDecode(DMSManager.GetURI(file));
            }

            act.EditRaw(pTarget.PageIndex, file, _options.PageSetDocument.UseRelativePaths, Destination.DestinationTypeEnu.Fit, null);
            annot.ActionClick = act;
            annot.Rebuild();
        }

        #region Template methods
        /// <summary>
        /// Opens the template shared under the key "ReportTemplate" and returns false, leaving
        /// _template unchanged, if it cannot be opened or has no pages; a page-less document is
        /// closed first. The first page's annotations are loaded before it is stored.
        /// </summary>
        private bool LoadTemplate()
        {
            Documents.DocumentOpenResultEnu result = Documents.DocumentOpenResultEnu.Success;
            Document doc = Redline.Core.Documents.OpenShared("ReportTemplate", _options.Template, true, out result);
            if (doc == null || result != Documents.DocumentOpenResultEnu.Success)
                return false;

            if (doc.DocCatalog.Pages.Count == 0)
            {
                Redline.Core.Documents.Close(doc);
                return false;
            }

            doc.DocCatalog.Pages[0].Annotations.Load(false, true);

            _template = doc;

            return true;
        }

        /// <summary>
        /// Does nothing when no template is held, so both the success and failure paths of Save can
        /// call it.
        /// </summary>
        public void CloseTemplate()
        {
            if (_template != null)
            {
                Redline.Core.Documents.Close(_template);
                _template = null;
            }
        }
        #endregion
        /// <summary>
        /// Opens the generated log, either through the DMS from the folder path combined with the
        /// file name or from the local path; open results are not examined.
        /// </summary>
        public override void Open()
        {
            if (!String.IsNullOrEmpty(_options.FileName))
            {
                if (_options.IsDMSLocation)
                {
                    Documents.DocumentOpenResultEnu result = Documents.DocumentOpenResultEnu.Success;
                    _options.DMSFolder.DMS.OpenFile(_options.DMSFolder.Combine(_options.DMSFolder.Path, Path.GetFileName(_options.FileName)),
                                                    false, out result, null, true);
                }
                else
                {
                    Documents.DocumentOpenResultEnu res = Documents.DocumentOpenResultEnu.Success;
                    Redline.Core.Documents.Open(_options.FileName, out res);
                }
            }
        }

        /// <summary>
        /// The result is one above the highest RevisionNumber tag on items recognised as drawing
        /// log sheets, so it is 0 when none is found.
        /// </summary>
        private int FindNextDrawingLogRevisionNumber()
        {
            int revNum = -1;
            foreach (PageSetItem psi in _options.PageSetDocument.PageSetItemList)
            {
                if (!psi.IsCategoryItem())
                {
                    bool drwLogPage = false;
                    Tag t1 = psi.Tags.FirstOrDefault(t => t.ID == TagId.SheetNumber);
                    Tag t2 = psi.Tags.FirstOrDefault(t => t.ID == TagId.SheetName);
                    // A sheet counts as a log when its sheet number equals the default log sheet
                    // number, or when its sheet name contains the translated drawing-log text,
                    // ignoring case and spaces.
                    if (t1 != null && t1.ToString() == CoreLoc.Regional.StrDefaultDrawingLogSheetNumber)
                    {
                        drwLogPage = true;
                    }
                    else if (t2 != null && t2.ToString().ToLower().Replace(" ", "").Contains(CoreLoc.Translated.StrDrawingLog.ToLower().Replace(" ", "")))
                    {
                        drwLogPage = true;
                    }

                    if (drwLogPage)
                    {
                        NumberTag t3 = psi.Tags.FirstOrDefault(t => t.ID == TagId.RevisionNumber) as NumberTag;
                        if (t3 != null)
                        {
                            revNum = Math.Max(revNum, t3.Value);
                        }
                    }
                }
            }
            return revNum + 1;
        }
    }
}
