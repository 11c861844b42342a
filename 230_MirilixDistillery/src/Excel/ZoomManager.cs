/*
 * Adjusts an Aspose worksheet so that its printed page count in each direction matches the page
 * breaks reported by Excel. The constructor keeps the Excel break lists.
 * FitAsposeSheetToExcelPages adds those breaks to the sheet and renders page breaks to count
 * Aspose's pages. While the counts differ, it rescales row heights or column widths from a backup
 * in 0.01 steps between 0.7 and 1.3. The backup and restore helpers index by position within the
 * print area, so each backup must be restored over the same range. Rows are handled fully before
 * columns.
 */
using Aspose.Cells;
using Aspose.Cells.Rendering;
using SelviDex;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Distillery.Excel
{
    /// <summary>
    /// Fits the Aspose worksheets to the number of horizontal and vertical page breaks calculated by Excel
    /// </summary>
    internal class ZoomManager
    {
        /// <summary>
        /// Break positions reported by Excel for rows (this list) and columns (the next); a list
        /// left null skips that direction in FitAsposeSheetToExcelPages.
        /// </summary>
        private List<int> _excelHPageBreaks;
        private List<int> _excelVPageBreaks;

        /// <summary>
        /// Arguments are cast with as, so an argument of any type other than List&lt;int&gt; is
        /// stored as null rather than throwing.
        /// </summary>
        public ZoomManager(object excelHPageBreaks, object excelVPageBreaks)
        {
            _excelHPageBreaks = excelHPageBreaks as List<int>;
            _excelVPageBreaks = excelVPageBreaks as List<int>;
        }

        /// <summary>
        /// Reduces the number of page breaks in Aspose by cutting off the height of the row at the horizontal page break.
        /// Note: this is a trial and error approach.
        /// Aspose and Excel page break calculation are inconsistent in some cases. This function tries to find edge cases 
        /// where the page break in Aspose are not the same as the ones in Excel.
        /// </summary>
        /// <param name="pSheet">Aspose worksheet</param>
        internal void FitAsposeSheetToExcelPages(Worksheet pSheet)
        {
            if ((_excelHPageBreaks == null && _excelVPageBreaks == null) || !pSheet.IsVisible)
            {
                return;
            }
            try
            {
                Cells lCells = pSheet.Cells;
                // An empty sheet has a negative MaxDataRow or MaxDataColumn and has nothing to
                // fit.
                if (lCells.MaxDataRow < 0 || lCells.MaxDataColumn < 0)
                {
                    return;
                }

                Range lPrintArea;
                if (pSheet.PageSetup.PrintArea == null)
                {
                    // Without a print area, the range spans from cell (0,0) to the last data cell;
                    // for example, MaxDataRow 9 and MaxDataColumn 3 give 10 rows by 4 columns.
                    lPrintArea = lCells.CreateRange(0, 0, lCells.MaxDataRow + 1, lCells.MaxDataColumn + 1);
                }
                else
                {
                    lPrintArea = lCells.CreateRange(pSheet.PageSetup.PrintArea);
                }

                if (lPrintArea == null)
                {
                    return;
                }
                // These options are passed to GetPrintingPageBreaks on every measurement, so all
                // counts use the same PDF layout at CellsHelper.DPI.
                var lPrintOptions = new ImageOrPrintOptions()
                {
                    SaveFormat = SaveFormat.Pdf,
                    HorizontalResolution = (int)CellsHelper.DPI,
                    VerticalResolution = (int)CellsHelper.DPI
                };

                if (_excelHPageBreaks != null)
                {
                    HorizontalPageBreakCollection lAsposeBreaks = pSheet.HorizontalPageBreaks;

                    // Iterates backwards so RemoveAt does not shift entries not yet checked.
                    // Breaks at or below the print area's end are removed; with FirstRow 0 and
                    // RowCount 50, a break at row 50 goes.
                    for (int i = lAsposeBreaks.Count - 1; i >= 0; i--)
                    {
                        if (lAsposeBreaks[i].Row >= lPrintArea.FirstRow + lPrintArea.RowCount)
                        {
                            lAsposeBreaks.RemoveAt(i);
                        }
                    }
                    foreach (int lExcelBreak in _excelHPageBreaks)
                    {
                        // Each Excel value is reduced by one before being added as an Aspose row
                        // break.
                        lAsposeBreaks.Add(lExcelBreak - 1);
                    }

                    // The expected page count is one more than the breaks now in the collection,
                    // including any Aspose breaks kept inside the print area.
                    int lExcelPageCount = lAsposeBreaks.Count + 1;
                    int lAsposePageCount = GetActualVericalPageCount(pSheet, lPrintOptions);

                    if (lAsposePageCount != lExcelPageCount)
                    {
                        // The backup is taken before any change, and the finally block relies on
                        // it to undo every step.
                        double[] lBackupRowHeights = BackupRowHeights(lCells, lPrintArea);
                        try
                        {
                            // Steps of 0.01 between 0.7 and 1.3. Each step scales the backed-up
                            // heights, so two steps up give 1.02 times the start height.
                            double lScaleFactor = 1.0;
                            // Grows rows while Aspose shows fewer pages than Excel. If a step
                            // overshoots, the next loop walks the factor back down from there.
                            // Example: Excel 4 pages and Aspose 3 tries 1.01, 1.02 and so on until
                            // 4 pages appear or 1.3 is reached.
                            while (lAsposePageCount < lExcelPageCount && lScaleFactor < 1.3)
                            {
                                lScaleFactor += 0.01;
                                RestoreRowHeights(lCells, lPrintArea, lBackupRowHeights);
                                SetRowHeights(lCells, lPrintArea, lScaleFactor);

                                lAsposePageCount = GetActualVericalPageCount(pSheet, lPrintOptions);
                            }

                            // Shrinking touches only blank rows (see SetRowHeights), so it can
                            // stop at 0.7 without reaching the target.
                            while (lAsposePageCount > lExcelPageCount && lScaleFactor > 0.7)
                            {
                                lScaleFactor -= 0.01;
                                RestoreRowHeights(lCells, lPrintArea, lBackupRowHeights);
                                SetRowHeights(lCells, lPrintArea, lScaleFactor);

                                lAsposePageCount = GetActualVericalPageCount(pSheet, lPrintOptions);
                            }
                        } finally
                        {
                            // If no solution found, rollback height changes
                            if (lAsposePageCount != lExcelPageCount)
                            {
                                // Runs also when a measurement throws; then the counts still
                                // differ, so the backup is written back. On a match the scaled
                                // heights are kept.
                                RestoreRowHeights (lCells, lPrintArea, lBackupRowHeights);
                            }
                        }
                    }
                }

                if (_excelVPageBreaks != null)
                {

                    VerticalPageBreakCollection lAsposeBreaks = pSheet.VerticalPageBreaks;
                    // Same trimming for columns: breaks at or to the right of the print area's end
                    // column are removed.
                    for (int i = lAsposeBreaks.Count - 1; i >= 0; i--)
                    {
                        if (lAsposeBreaks[i].Column >= lPrintArea.FirstColumn + lPrintArea.ColumnCount)
                        {
                            lAsposeBreaks.RemoveAt(i);
                        }
                    }

                    foreach (int lExcelBreak in _excelVPageBreaks)
                    {
                        lAsposeBreaks.Add(lExcelBreak - 1);
                    }

                    // Here the page count runs across the sheet and is measured by
                    // GetActualHorizontalPageCount.
                    int lExcelPageCount = lAsposeBreaks.Count + 1;
                    int lAsposePageCount = GetActualHorizontalPageCount(pSheet, lPrintOptions);

                    if (lAsposePageCount != lExcelPageCount)
                    {
                        double[] lBackupColWidths = BackupColumnWidths(lCells, lPrintArea);
                        try
                        {
                            double lScaleFactor = 1.0;
                            // Columns use the same 0.01 steps and 0.7 to 1.3 bounds as rows, but
                            // shrinking applies to every visible column.
                            while (lAsposePageCount < lExcelPageCount && lScaleFactor < 1.3)
                            {
                                lScaleFactor += 0.01;
                                RestoreColumnWidths(lCells, lPrintArea, lBackupColWidths);
                                SetColumnWidths(lCells, lPrintArea, lScaleFactor);

                                lAsposePageCount = GetActualHorizontalPageCount(pSheet, lPrintOptions);
                            }

                            while (lAsposePageCount > lExcelPageCount && lScaleFactor > 0.7)
                            {
                                lScaleFactor -= 0.01;
                                RestoreColumnWidths(lCells, lPrintArea, lBackupColWidths);
                                SetColumnWidths(lCells, lPrintArea, lScaleFactor);

                                lAsposePageCount = GetActualHorizontalPageCount(pSheet, lPrintOptions);
                            }
                        } finally
                        {
                            // If no solution found, rollback width changes
                            if (lAsposePageCount != lExcelPageCount)
                            {
                                RestoreColumnWidths (lCells, lPrintArea, lBackupColWidths);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged at debug level and not rethrown; break changes made before
                // the failure stay on the sheet.
                PushbuttonPub.log.Debug("ZoomManager.FitAsposeSheetToExcelPages", "Error: " + ex.Message);
            }
        }

        /// <summary>
        /// GetPrintingPageBreaks returns one cell area per printed page. Pages sharing the first
        /// page's StartColumn form one column of pages, so their count is the number of pages down.
        /// Single-cell areas are not counted, and the result is at least 1. Example: 3 pages down
        /// by 2 across give 6 areas, 3 of which share the first StartColumn, so the result is 3.
        /// </summary>
        private int GetActualVericalPageCount(Worksheet pSheet, ImageOrPrintOptions pOptions)
        {
            CellArea[] lPageBreaks = pSheet.GetPrintingPageBreaks(pOptions);
            if (lPageBreaks.Length == 0)
            {
                return 1;
            }
            else
            {
                return System.Math.Max(lPageBreaks.Count(p => (p.StartColumn == lPageBreaks[0].StartColumn &&
                (p.StartRow != p.EndRow || p.StartColumn != p.EndColumn))), 1);
            }
        }

        /// <summary>
        /// Mirrors the vertical count by counting pages that share the first page's StartRow, which
        /// gives the number of pages across.
        /// </summary>
        private int GetActualHorizontalPageCount(Worksheet pSheet, ImageOrPrintOptions pOptions)
        {
            CellArea[] lPageBreaks = pSheet.GetPrintingPageBreaks(pOptions);
            if (lPageBreaks.Length == 0)
            {
                return 1;
            }
            else
            {
                return System.Math.Max(lPageBreaks.Count(p => (p.StartRow == lPageBreaks[0].StartRow &&
                (p.StartRow != p.EndRow || p.StartColumn != p.EndColumn))), 1);
            }
        }

        /// <summary>
        /// Returns one height in inches per print-area row, in range order, so index i matches
        /// pPrintAreaRange[i, 0]. Hidden rows store 0, which RestoreRowHeights does not write back.
        /// </summary>
        private double[] BackupRowHeights (Cells pCells, Range pPrintAreaRange)
        {
            List<double> rowHeights = new List<double> ();
            for (int i = 0; i < pPrintAreaRange.RowCount; i++) {
                int row = pPrintAreaRange [i, 0].Row;
                if (!pCells.Rows [row].IsHidden) {
                    rowHeights.Add (pCells.GetRowHeightInch (row));
                } else {
                    rowHeights.Add (0);
                }
            }
            return rowHeights.ToArray ();
        }

        private void SetRowHeights(Cells pCells, Range pPrintAreaRange, double pScaleFactor)
        {
            // A factor of exactly 1.0 leaves the heights unchanged, so the loop is skipped.
            if (pScaleFactor == 1.0)
            {
                return;
            }

            for (int i = 0; i < pPrintAreaRange.RowCount; i++)
            {
                int row = pPrintAreaRange[i, 0].Row;
                // If is hidden, do not change
                if (pCells.Rows[row].IsHidden)
                {
                    continue;
                }

                // If row height is decreasing, only change blank rows
                if (pScaleFactor < 1 && !pCells.Rows[row].IsBlank)
                {
                    continue;
                }

                // Reads the current height, so callers restore from the backup first. Example:
                // 0.25 inch at factor 1.05 becomes 0.2625 inch.
                pCells.SetRowHeightInch(row, pCells.GetRowHeightInch(row) * pScaleFactor);
            }
        }

        /// <summary>
        /// pRowHeights must come from BackupRowHeights over this same range, since entries are read
        /// by position.
        /// </summary>
        private void RestoreRowHeights(Cells pCells, Range pPrintAreaRange, double[] pRowHeights)
        {
            for (int i = 0; i < pPrintAreaRange.RowCount; i++)
            {
                int row = pPrintAreaRange[i, 0].Row;
                // Only restore non-hidden row heights
                if (!pCells.Rows[row].IsHidden)
                {
                    pCells.SetRowHeightInch(row, pRowHeights[i]);
                }
            }
        }

        /// <summary>
        /// Same layout as BackupRowHeights, one width in inches per column, with 0 for hidden
        /// columns.
        /// </summary>
        private double[] BackupColumnWidths (Cells pCells, Range pPrintAreaRange)
        {
            List<double> columnWidths = new List<double> ();
            for (int i = 0; i < pPrintAreaRange.ColumnCount; i++) {
                int col = pPrintAreaRange [0, i].Column;
                if (!pCells.Columns [col].IsHidden) {
                    columnWidths.Add (pCells.GetColumnWidthInch (col));
                } else {
                    columnWidths.Add (0);
                }
            }
            return columnWidths.ToArray ();
        }
        private void SetColumnWidths(Cells pCells, Range pPrintAreaRange, double pScaleFactor)
        {
            if (pScaleFactor == 1.0)
            {
                return;
            }

            for (int i = 0; i < pPrintAreaRange.ColumnCount; i++)
            {
                int column = pPrintAreaRange[0, i].Column;
                // If is hidden, do not change
                if (pCells.Columns[column].IsHidden)
                {
                    continue;
                }

                // Unlike rows, visible columns are scaled in both directions, including non-blank
                // ones.
                pCells.SetColumnWidthInch(column, pCells.GetColumnWidthInch(column) * pScaleFactor);
            }
        }
        /// <summary>
        /// Writes widths back by position from BackupColumnWidths over the same range; hidden
        /// columns are skipped.
        /// </summary>
        private void RestoreColumnWidths(Cells pCells, Range pPrintAreaRange, double[] pColumnWidths)
        {
            for (int i = 0; i < pPrintAreaRange.ColumnCount; i++)
            {
                int column = pPrintAreaRange[0, i].Column;
                // Only restore non-hidden column widths
                if (!pCells.Columns[column].IsHidden)
                {
                    pCells.SetColumnWidthInch(column, pColumnWidths[i]);
                }
            }
        }
    }
}
