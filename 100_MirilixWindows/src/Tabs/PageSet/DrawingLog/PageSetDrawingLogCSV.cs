/*
 * Writes the drawing log as comma-separated text: a header row of visible column titles ordered by
 * Index, then one row per page item, skipping category items and, when only latest revisions are
 * wanted, superseded ones. Cells in hyperlink columns become spreadsheet HYPERLINK formulas
 * pointing at the page's document path, and every cell is quoted as CSV requires. The text is
 * written to the file name or to a DMS temp file that PushToDMS then registers, and Open shows the
 * result from disk or from the DMS.
 */
namespace Mirilix.Windows.Tabs.PageSet.DrawingLog
{
    #region Using

    using System;
    using System.Text;
    using System.IO;
    using System.Diagnostics;
    using System.Linq;
    using System.Collections.Generic;
    using Mirilix.Windows.DMS;
    using Mirilix.Framework.Tabs.PageSet;
    #endregion



    public class PageSetDrawingLogCSV : PageSetDrawingLog
    {
        public PageSetDrawingLogCSV(PageSetDrawingLogOptions pOptions, IWinDMSManager dmsManager) : base(pOptions, dmsManager)
        { }

        public override bool Save()
        {
            bool retVal = false;

            // When CheckAccess refuses, nothing is written and Save returns false.
            if (CheckAccess())
            {
                StringBuilder csv = new StringBuilder();

                StringBuilder headerRow = new StringBuilder();
                foreach (ColumnInfo c in _options.Columns.OrderBy(c => c.Index))
                {
                    if (c.IsVisible)
                    {
                        headerRow.Append(c.Title);
                        headerRow.Append(",");
                    }
                }

                //remove last ","
                if (headerRow.Length > 0)
                {
                    // Drops the trailing comma; with no visible columns there is no header line at
                    // all.
                    headerRow = headerRow.Remove(headerRow.Length - 1, 1);
                    csv.AppendLine(headerRow.ToString());
                }

                List<String> hyperlinkColumnKeys = new List<String>();
                if (_options.HyperlinkLogToSheets)
                    hyperlinkColumnKeys = GetHyperlinkColumns();

                StringBuilder row = new StringBuilder();

                //Loop through pages
                foreach (PageSetItem pageSetItem in _options.PageSetDocument.PageSetItemList)
                {
                    row.Clear();

                    if (pageSetItem.IsCategoryItem())
                        continue;

                    if (pageSetItem.IsPreviousRevision && _options.OnlyLatestRevisions)
                        continue;

                    foreach (ColumnInfo c in _options.Columns.OrderBy(c => c.Index))
                    {
                        if (c.IsVisible)
                        {
                            String value = GetCellValue(pageSetItem, c);

                            // For example, the value Sheet1 with path C:\d\x.pdf becomes
                            // =HYPERLINK("C:\d\x.pdf","Sheet1"), which FormatForCSV then wraps and
                            // quotes as "=HYPERLINK(""C:\d\x.pdf"",""Sheet1"")".
                            if (!String.IsNullOrEmpty(value) && _options.HyperlinkLogToSheets && hyperlinkColumnKeys.Contains(c.Key))
                                value = "=HYPERLINK(\"" + GetFilePath(pageSetItem.DocumentFileName) + "\",\"" + value.Replace("\"", "\"\"") + "\")";

                            value = FormatForCSV(value);
                            row.Append(value);
                            row.Append(",");
                        }
                    }

                    // A row is empty only when no column is visible; such rows produce no line.
                    if (row.Length > 0)
                    {
                        //remove last "," within row
                        row = row.Remove(row.Length - 1, 1);
                        csv.AppendLine(row.ToString());
                    }
                }

                string newFileName = _options.FileName;
                if (_options.IsDMSLocation)
                    newFileName = _options.DMSFolder.GetTempFileName(newFileName);
                try
                {
                    // Any write failure makes Save return false and skips the DMS push.
                    File.WriteAllText(newFileName, csv.ToString());
                    retVal = true;
                }
                catch
                {
                    retVal = false;
                }

                if (retVal && _options.IsDMSLocation)
                {
                    retVal = PushToDMS() != null;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Doubles embedded quotes and wraps the value in quotes when it contains a comma, quote or
        /// line feed: a,b becomes "a,b", and say "hi" becomes "say ""hi""".
        /// </summary>
        private String FormatForCSV(string pValueToFormat)
        {
            string s = pValueToFormat.Replace("\"", "\"\"");
            var needsQuotes = s.IndexOfAny(new[] { ',', '"', '\n' }) > -1;
            if (needsQuotes)
            {
                s = "\"" + s + "\"";
            }
            return s;
        }

        /// <summary>
        /// With no file name nothing happens. A DMS log is opened by its file name inside the DMS
        /// folder path; a local log is started as a process with its file name.
        /// </summary>
        public override void Open()
        {
            if (!String.IsNullOrEmpty(_options.FileName))
            {
                if (_options.IsDMSLocation)
                {
                    _options.DMSFolder.DMS.OpenNonPDFFile(_options.DMSFolder.Combine(_options.DMSFolder.Path, Path.GetFileName(_options.FileName)), false);
                    return;
                }
                else
                {
                    Process process = new Process();
                    process.StartInfo.FileName = _options.FileName;
                    process.Start();
                }
            }
        }
    }
}
