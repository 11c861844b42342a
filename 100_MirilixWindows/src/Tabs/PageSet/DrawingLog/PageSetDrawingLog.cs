/*
 * Base of the drawing log exporters. CreateDrawingLog picks the PDF, CSV or Excel subclass from
 * the save type (Excel for XLSX and any other value) and, when overwriting is off, records a
 * unique instance number in the options. Subclasses override Save and Open, building on shared
 * helpers: GetCellValue renders one page's value for a column, CheckAccess deals with an existing
 * log before overwriting, GetHyperlinkColumns picks the linked columns, GetFilePath formats
 * document paths, and PushToDMS registers a written file in a DMS folder. Several of these read
 * and also change the shared options object.
 */
namespace Mirilix.Windows.Tabs.PageSet.DrawingLog
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using Mirilix.Core.Localization;
    using DradeZa;
    using DradeZa.Tags;
    using Mirilix.Windows.Dialogs;
    using Mirilix.Windows.DMS;
    using Mirilix.Framework.Tabs.PageSet;
    using Mirilix.Framework.DMS;
    using Redline = Mirilix.Framework.Redline;
    using DialogQuestion = Mirilix.Framework.Dialogs.DialogQuestion;

    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Dependencies;

    #endregion

    public class PageSetDrawingLog
    {
        /// <summary>
        /// Shared with the subclasses; FillColumnsSampleData, GetHyperlinkColumns and
        /// CreateDrawingLog write back into it (Columns, HyperlinkLogToSheets, UniqueInstance).
        /// </summary>
        protected PageSetDrawingLogOptions _options;
        private readonly IWinDMSManager _dmsManager;

        // Don't call this constructor. Use CreateDrawingLog instead
        public PageSetDrawingLog(PageSetDrawingLogOptions pOptions, IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            _options = pOptions;
        }

        public static PageSetDrawingLog CreateDrawingLog(PageSetDrawingLogOptions pOptions, IWinDMSManager dmsManager)
        {
            PageSetDrawingLog log = null;

            switch (pOptions.SaveAsType)
            {
                case DrawingLogExportType.PDF:
                    log = new PageSetDrawingLogPDF(pOptions, dmsManager);
                    break;
                case DrawingLogExportType.CSV:
                    log = new PageSetDrawingLogCSV(pOptions, dmsManager);
                    break;
                case DrawingLogExportType.XLSX:
                default:
                    log = new PageSetDrawingLogExcel(pOptions, dmsManager);
                    break;
            }
            // Probes names until one is free. For example, if Log.xlsx exists and FormattedTitle
            // is Log, Log_1.xlsx is tried, then Log_2.xlsx; if that is free the loop ends with
            // uniqueSuffix at 3 and UniqueInstance becomes 2. Only that number is kept in the
            // options.
            if (!pOptions.OverwriteExisting)
            {
                string fileName = Path.GetFileName(pOptions.FileName);
                string fileExtension = Path.GetExtension(pOptions.FileName);
                // The suffix is post-incremented, so after the loop it is one past the last name
                // tried, which is why one is subtracted when storing it.
                int uniqueSuffix = 1;
                bool append = false;
                if (pOptions.IsDMSLocation)
                {
                    // The first check uses the requested name itself; only later checks use the
                    // FormattedTitle_N form.
                    while (pOptions.DMSFolder.FileExists(fileName))
                    {
                        append = true;
                        fileName = pOptions.FormattedTitle + "_" + uniqueSuffix++ + fileExtension;
                    }
                }
                else
                {
                    // For a local target, candidates are checked in the folder of the requested
                    // file name.
                    while (File.Exists(Path.Combine(Path.GetDirectoryName(pOptions.FileName), fileName)))
                    {
                        append = true;
                        fileName = pOptions.FormattedTitle + "_" + uniqueSuffix++ + fileExtension;
                    }
                }
                // UniqueInstance is set only when a clash was found; otherwise it keeps its
                // previous value.
                if (append)
                    pOptions.UniqueInstance = uniqueSuffix - 1;
            }
            return log;
        }

        //By default will return blank. Let PageSetDrawingLogExcel determine what to do with dates, etc
        public String GetCellValue(PageSetItem pPageSetItem, ColumnInfo pColumn)
        {
            // Built-in columns are matched by comparing the key with translated strings, so a key
            // must equal the current localized text; a built-in key that matches none of them
            // falls through and yields an empty string.
            if (pColumn.Type == ColumnInfo.ColumnType.BuiltIn)
            {
                if (pColumn.Key == CoreLoc.Translated.StrSuperseded)
                {
                    return pPageSetItem.IsPreviousRevision ? CoreLoc.Translated.StrTrue : CoreLoc.Translated.StrFalse;
                }
                else if (pColumn.Key == CoreLoc.Translated.StrAutoCompleteCategoryLabel)
                {
                    return pPageSetItem.PageLabel;
                }
                else if (pColumn.Key == CoreLoc.Translated.StrFileName)
                {
                    return Path.GetFileNameWithoutExtension(pPageSetItem.DocumentFileName);
                }
                else if (pColumn.Key == CoreLoc.Translated.StrCategory)
                {
                    return pPageSetItem.Category;
                }
                else if (pColumn.Key == CoreLoc.Translated.StrSetNameColumnName)
                {
                    return Path.GetFileNameWithoutExtension(_options.PageSetDocument.FileName);
                }
                else if (pColumn.Key == CoreLoc.Translated.StrPageNumber)
                {
                    // PageIndex is zero-based, so the first page of a 12-page document is
                    // formatted with 1 and 12.
                    int thisPageNumber = pPageSetItem.PageIndex + 1;
                    int total = pPageSetItem.Page.Document.DocCatalog.Pages.Count;
                    return String.Format(CoreLoc.Translated.StrPageNumberColumnValue, thisPageNumber, total);
                }
                else if (pColumn.Key == CoreLoc.Translated.StrFilePathColumnName)
                {
                    return GetFilePath(pPageSetItem.DocumentFileName);
                }
            }

            else if (pColumn.Type == ColumnInfo.ColumnType.Tag)
            {
                string value = "";
                var page = pPageSetItem.Page;
                // Tag columns use the first tag on the page whose key matches; a page with no tags
                // or no match gives an empty string.
                if (page.Tags != null && page.Tags.Count > 0)
                {
                    Tag t = page.Tags.FirstOrDefault(tag => tag.Key == pColumn.Key);
                    if (t != null)
                        value = t.ToString();
                }
                return value;

            }

            else if (pColumn.Type == ColumnInfo.ColumnType.DocInfo)
            {
                string value = "";

                var page = pPageSetItem.Page;
                // Document info columns take the stored value, but when the same key yields a
                // non-empty formatted date, that date replaces it.
                Dictionary<string, string> allInfo = page.Document.DocumentInfo.GetBuiltAllInInfo();
                if (allInfo != null && allInfo.Count > 0 && allInfo.ContainsKey(pColumn.Key))
                {
                    value = allInfo[pColumn.Key];

                    string date = page.Document.DocumentInfo.GetFormattedDateFromKey(pColumn.Key);
                    if (!String.IsNullOrEmpty(date))
                        value = date;
                }
                return value;
            }

            // Reached for column types other than the three handled above and for unmatched
            // built-in keys.
            return "";
        }

        /// <summary>
        /// Returns true when overwriting is off or no existing log is loaded. An inactive, non-temp
        /// log is closed without asking. Otherwise the user is asked: Yes closes it, No leaves
        /// retVal true so saving goes ahead without closing, and Cancel returns false.
        /// </summary>
        protected bool CheckAccess()
        {
            bool retVal = true;

            if (_options.OverwriteExisting)
            {
                Document existingDrawingLog = Redline.Core.Documents.GetActiveAndInactiveDocument(_options.FileName);

                if (existingDrawingLog != null)
                {
                    if (!existingDrawingLog.IsTemp && Redline.Core.Documents.IsInactive(existingDrawingLog))
                    {
                        return CheckIsTempFile(existingDrawingLog);
                    }
                    else
                    {
                        using (var question = new DialogQuestion())
                        {
                            question.SetupQuestion(UtilitiesFactory.Worker.GetBrand().ProductNameShort,
                            CoreLoc.Translated.ErrStrCannotOverwriteOpenBatchMatchReport, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                            DialogResult result = question.ShowDialog();
                            if (result == DialogResult.Yes)
                            {
                                return CheckIsTempFile(existingDrawingLog);
                            }
                            else if (result == DialogResult.Cancel)
                            {
                                retVal = false;
                            }
                        }
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Closes the existing log and points the matching page set entry at a temp file under the
        /// page set's TempPath, then refreshes the view. Returns true only if looking up the file
        /// name again finds no document, that is, the close took effect.
        /// </summary>
        private bool CheckIsTempFile(Document pExistingDrawingLog)
        {
            Redline.Core.Documents.Close(pExistingDrawingLog, false, false, false);

            //Make sure that the temp file associated with the existing file is also listed
            PageSetDocument existingPageSetDoc = _options.PageSetDocument.GetPageSetDocument(_options.FileName);
            if (existingPageSetDoc != null)
            {
                String tempFile = PageSetUtilities.TempFileName(_options.FileName);
                existingPageSetDoc.TempFileName = Path.Combine(_options.PageSetDocument.TempPath, tempFile);
                _options.PageSetDocument.InvalidateView();
            }

            //Double check temp files
            pExistingDrawingLog = Redline.Core.Documents.GetActiveAndInactiveDocument(_options.FileName);
            if (pExistingDrawingLog == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The base cannot save; only the format subclasses write output.
        /// </summary>
        public virtual bool Save()
        {
            return false;
        }

        public virtual void Open()
        { }

        /// <summary>
        /// Does nothing for local targets. For a DMS folder it creates the document from the temp
        /// file name derived from FileName, overwriting according to the option; any exception
        /// becomes null, which callers treat as failure.
        /// </summary>
        public ADMSDocument PushToDMS()
        {
            ADMSDocument dmsDoc = null;
            if (_options.IsDMSLocation)
            {
                try
                {
                    string newFileName = _options.FileName;
                    if (_options.IsDMSLocation)
                        newFileName = _options.DMSFolder.GetTempFileName(_options.FileName);
                    dmsDoc = _options.DMSFolder.CreateNewDocument(newFileName, _options.OverwriteExisting, true, false);
                }
                catch
                {
                    dmsDoc = null;
                }
            }
            return dmsDoc;
        }

        /// <summary>
        /// Columns with no sample get one from the first non-category page that yields a non-empty
        /// value. Columns for which no page yields anything are removed afterwards, outside the
        /// loop, because removing from Columns while enumerating it would throw.
        /// </summary>
        public void FillColumnsSampleData()
        {
            List<ColumnInfo> colList = new List<ColumnInfo>();
            foreach (ColumnInfo column in _options.Columns)
            {
                bool hasValues = true;
                if (String.IsNullOrEmpty(column.Sample))
                {
                    hasValues = false;
                    foreach (PageSetItem pageSetItem in _options.PageSetDocument.PageSetItemList)
                    {
                        if (!pageSetItem.IsCategoryItem())
                        {
                            column.Sample = GetCellValue(pageSetItem, column);

                            if (!String.IsNullOrEmpty(column.Sample))
                            {
                                hasValues = true;
                                break;
                            }
                        }
                    }
                }
                if (!hasValues)
                    colList.Add(column);
            }
            foreach (ColumnInfo column in colList)
            {
                _options.Columns.Remove(column);
            }
        }

        /// <summary>
        /// Prefers the visible file name, file path, sheet number and sheet name columns, in that
        /// fixed order. If none is visible, it links the first visible column in collection order
        /// other than Superseded; if there is none, it turns HyperlinkLogToSheets off and returns
        /// an empty list.
        /// </summary>
        public List<String> GetHyperlinkColumns()
        {
            List<String> hyperlinkColKeys = new List<String>();

            ColumnInfo fileNameCol = _options.Columns.FirstOrDefault(c => c.Key == CoreLoc.Translated.StrFileName);
            if (fileNameCol != null && fileNameCol.IsVisible)
            {
                hyperlinkColKeys.Add(CoreLoc.Translated.StrFileName);
            }
            ColumnInfo filePathCol = _options.Columns.FirstOrDefault(c => c.Key == CoreLoc.Translated.StrFilePathColumnName);
            if (filePathCol != null && filePathCol.IsVisible)
            {
                hyperlinkColKeys.Add(CoreLoc.Translated.StrFilePathColumnName);
            }

            ColumnInfo sheetNumCol = _options.Columns.FirstOrDefault(c => c.Key == TagId.SheetNumber.ToString());
            if (sheetNumCol != null && sheetNumCol.IsVisible)
            {
                hyperlinkColKeys.Add(TagId.SheetNumber.ToString());
            }

            ColumnInfo sheetNameCol = _options.Columns.FirstOrDefault(c => c.Key ==  TagId.SheetName.ToString());
            if (sheetNameCol != null && sheetNameCol.IsVisible)
            {
                hyperlinkColKeys.Add(TagId.SheetName.ToString());
            }

            if(hyperlinkColKeys.Count == 0)
            {
                ColumnInfo columnToLink = null;
                foreach (var column in _options.Columns)
                {
                    if (column.Key == CoreLoc.Translated.StrSuperseded)
                        continue;
                    if (columnToLink == null && column.IsVisible)
                    {
                        columnToLink = column;
                        break;
                    } 
                }
                if (columnToLink == null)
                    _options.HyperlinkLogToSheets = false;
                else
                    hyperlinkColKeys.Add(columnToLink.Key);
            }            
            return hyperlinkColKeys;
        }
        /// <summary>
        /// A DMS path becomes its decoded URI. Otherwise, when the page set uses relative paths,
        /// the path is made relative to the log's folder, and if that throws the path is kept
        /// unchanged.
        /// </summary>
        public String GetFilePath(String pPath)
        {
            String path = pPath;
            if (_dmsManager.IsADMS(pPath))
            {
                path = pPath;
                path = WebUtil.BBUrlDecode(DMSManager.GetURI(path), true);
            }
            else if (_options.PageSetDocument.UseRelativePaths)
            {
                try
                {
                    path = Mirilix.Windows.Utilities.Win32Util.GetRelativePath(Path.GetDirectoryName(_options.FileName), path);
                }
                catch { }
            }
            return path;
        }
    }
}
