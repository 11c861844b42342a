// Replacement for Aspose.Cells' page layout of a sheet: the printed range cut into pages by the paper's printable
// size and the manual page breaks, down then over, each page's cells written as plain lines of text.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Cells.Rendering
{
    public class ImageOrPrintOptions
    {
        public SaveFormat SaveFormat { get; set; } = SaveFormat.Pdf;

        public int HorizontalResolution { get; set; } = 96;

        public int VerticalResolution { get; set; } = 96;

        public bool OnePagePerSheet { get; set; }
    }

    internal class SheetLayout
    {
        private const double PointsPerCm = 72 / 2.54;
        private const double FontSize = 10;

        private readonly Worksheet _sheet;
        private readonly double _pageWidth;
        private readonly double _pageHeight;

        public readonly List<CellArea> Pages = new List<CellArea>();

        public SheetLayout(Worksheet sheet)
        {
            _sheet = sheet;
            PageSetup setup = sheet.PageSetup;
            PageSetup.PaperSizeInPoints(setup.PaperSize, out double width, out double height);
            if (setup.Orientation == PageOrientationType.Landscape)
            {
                double swap = width;
                width = height;
                height = swap;
            }
            _pageWidth = width;
            _pageHeight = height;
            Cells cells = sheet.Cells;
            int maxDataRow = cells.MaxDataRow;
            if (maxDataRow < 0)
                return;
            Range area = setup.PrintArea == null
                ? cells.CreateRange(0, 0, maxDataRow + 1, cells.MaxDataColumn + 1)
                : cells.CreateRange(setup.PrintArea);
            double printableWidth = width - (setup.LeftMargin + setup.RightMargin) * PointsPerCm;
            double printableHeight = height - (setup.TopMargin + setup.BottomMargin) * PointsPerCm;
            List<Tuple<int, int>> rowBands = Bands(area.FirstRow, area.RowCount, printableHeight,
                i => cells.Rows[i].IsHidden ? 0 : cells.Rows[i].Height,
                new HashSet<int>(sheet.HorizontalPageBreaks.Breaks.Select(b => b.Row)));
            List<Tuple<int, int>> columnBands = Bands(area.FirstColumn, area.ColumnCount, printableWidth,
                i => cells.Columns[i].IsHidden ? 0 : cells.Columns[i].Width,
                new HashSet<int>(sheet.VerticalPageBreaks.Breaks.Select(b => b.Column)));
            foreach (var columns in columnBands)
            {
                foreach (var rows in rowBands)
                    Pages.Add(CellArea.CreateCellArea(rows.Item1, columns.Item1, rows.Item2, columns.Item2));
            }
        }

        /// <summary>Cuts first..first+count-1 into runs that fit the length, also after each break.</summary>
        private static List<Tuple<int, int>> Bands(int first, int count, double length, Func<int, double> size, HashSet<int> breaks)
        {
            var bands = new List<Tuple<int, int>>();
            int start = first;
            double used = 0;
            for (int i = first; i < first + count; i++)
            {
                double s = size(i);
                if (used + s > length && i > start)
                {
                    bands.Add(Tuple.Create(start, i - 1));
                    start = i;
                    used = 0;
                }
                used += s;
                if (breaks.Contains(i) && i < first + count - 1)
                {
                    bands.Add(Tuple.Create(start, i));
                    start = i + 1;
                    used = 0;
                }
            }
            bands.Add(Tuple.Create(start, first + count - 1));
            return bands;
        }

        /// <summary>Adds this sheet's pages (one blank page for an empty sheet) and their lines of text.</summary>
        public void AddPages(List<PageSize> sizes, List<PlainLine> lines)
        {
            PageSetup setup = _sheet.PageSetup;
            double left = setup.LeftMargin * PointsPerCm;
            double top = setup.TopMargin * PointsPerCm;
            if (Pages.Count == 0)
            {
                sizes.Add(new PageSize(_pageWidth, _pageHeight));
                return;
            }
            Cells cells = _sheet.Cells;
            foreach (CellArea page in Pages)
            {
                int pageIndex = sizes.Count;
                sizes.Add(new PageSize(_pageWidth, _pageHeight));
                double y = top;
                for (int row = page.StartRow; row <= page.EndRow; row++)
                {
                    if (cells.Rows[row].IsHidden)
                        continue;
                    double x = left;
                    for (int column = page.StartColumn; column <= page.EndColumn; column++)
                    {
                        if (cells.Columns[column].IsHidden)
                            continue;
                        string text = cells[row, column].StringValue;
                        double width = cells.Columns[column].Width;
                        int fit = PlainPageWriter.CharsPerLine(width, FontSize);
                        if (text.Length > 0)
                        {
                            lines.Add(new PlainLine
                            {
                                Page = pageIndex,
                                Top = y,
                                Left = x,
                                FontSize = FontSize,
                                Text = text.Length > fit ? text.Substring(0, fit) : text
                            });
                        }
                        x += width;
                    }
                    y += cells.Rows[row].Height;
                }
            }
        }
    }
}
