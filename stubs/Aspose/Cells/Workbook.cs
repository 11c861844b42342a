// Replacement for Aspose.Cells' workbook model (only the members the callers use): the sheets of an .xlsx read
// with DocumentFormat.OpenXml (cell text, row heights, column widths, hidden rows and columns, page setup,
// headers and footers, manual page breaks); pages are laid out plainly (SheetLayout) and saved as PDF
// (PlainPageWriter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Aspose.Cells
{
    public static class CellsHelper
    {
        /// <summary>The screen resolution the sizes in pixels refer to.</summary>
        public static double DPI => 96;

        public static string GetVersion()
        {
            return typeof(CellsHelper).Assembly.GetName().Version.ToString();
        }
    }

    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new WorksheetCollection(this);
            Worksheets.Add(new Worksheet(this, "Sheet1"));
        }

        public Workbook(string fileName) : this(fileName, null)
        {
        }

        /// <summary>An encrypted workbook (a compound file) is refused as a wrong password; none is decrypted here.</summary>
        public Workbook(string fileName, LoadOptions loadOptions)
        {
            Worksheets = new WorksheetCollection(this);
            var signature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
            using (var stream = File.OpenRead(fileName))
            {
                var head = new byte[signature.Length];
                int read = stream.Read(head, 0, head.Length);
                if (read == head.Length && head.SequenceEqual(signature))
                    throw new CellsException(ExceptionType.IncorrectPassword, "The workbook is encrypted; it is not decrypted here.");
                stream.Position = 0;
                SpreadsheetLoader.Load(this, stream);
            }
            FileName = fileName;
        }

        public string FileName { get; set; }

        public Vba.VbaProject VbaProject { get; } = new Vba.VbaProject();

        public CustomDocumentPropertyCollection CustomDocumentProperties { get; } = new CustomDocumentPropertyCollection();

        /// <summary>Formulas keep the results the file stores with them (the plain reader evaluates none).</summary>
        public void CalculateFormula()
        {
        }

        public void Save(string fileName, PdfSaveOptions options)
        {
            using (var stream = File.Create(fileName))
                Save(stream, options);
        }

        /// <summary>Saves the visible sheets as PDF, with the outline of options.Bookmark's sub-entries.</summary>
        public void Save(Stream stream, PdfSaveOptions options)
        {
            var sizes = new List<PageSize>();
            var lines = new List<PlainLine>();
            var firstPages = new Dictionary<Worksheet, int>();
            var layouts = new Dictionary<Worksheet, Rendering.SheetLayout>();
            foreach (Worksheet sheet in Worksheets.Where(s => s.IsVisible))
            {
                firstPages[sheet] = sizes.Count;
                layouts[sheet] = new Rendering.SheetLayout(sheet);
                layouts[sheet].AddPages(sizes, lines);
            }
            var outline = new List<OutlineEntry>();
            if (options?.Bookmark?.SubEntry != null)
                AddOutline(outline, options.Bookmark.SubEntry, 1, firstPages, layouts);
            PlainPageWriter.Write(stream, sizes, lines, 0, int.MaxValue, outline);
        }

        /// <summary>Each entry goes to the page whose cell area holds its destination cell.</summary>
        private void AddOutline(List<OutlineEntry> outline, ArrayList entries, int level, Dictionary<Worksheet, int> firstPages, Dictionary<Worksheet, Rendering.SheetLayout> layouts)
        {
            foreach (Rendering.PdfBookmarkEntry entry in entries.OfType<Rendering.PdfBookmarkEntry>())
            {
                Worksheet sheet = Worksheets.FirstOrDefault(w => entry.Destination != null && w.Cells.Contains(entry.Destination));
                if (sheet != null && layouts.TryGetValue(sheet, out var layout))
                {
                    int page = layout.Pages.FindIndex(a => a.StartRow <= entry.Destination.Row && entry.Destination.Row <= a.EndRow
                        && a.StartColumn <= entry.Destination.Column && entry.Destination.Column <= a.EndColumn);
                    outline.Add(new OutlineEntry { Title = entry.Text ?? string.Empty, Level = level, Page = firstPages[sheet] + Math.Max(0, page), Top = 0, Open = true });
                }
                if (entry.SubEntry != null)
                    AddOutline(outline, entry.SubEntry, level + 1, firstPages, layouts);
            }
        }

        public WorksheetCollection Worksheets { get; }

        /// <summary>Saves the visible sheets as PDF, page after page.</summary>
        public void Save(string fileName, SaveFormat format)
        {
            if (format != SaveFormat.Pdf)
                throw new NotSupportedException("Only PDF output is written.");
            using (var stream = File.Create(fileName))
                Save(stream, format);
        }

        public void Save(Stream stream, SaveFormat format)
        {
            if (format != SaveFormat.Pdf)
                throw new NotSupportedException("Only PDF output is written.");
            var sizes = new List<PageSize>();
            var lines = new List<PlainLine>();
            foreach (Worksheet sheet in Worksheets.Where(s => s.IsVisible))
                new Rendering.SheetLayout(sheet).AddPages(sizes, lines);
            PlainPageWriter.Write(stream, sizes, lines, 0, int.MaxValue);
        }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal WorksheetCollection(Workbook workbook)
        {
        }

        public int Count => _sheets.Count;

        public Worksheet this[int index] => _sheets[index];

        public Worksheet this[string name] => _sheets.FirstOrDefault(s => s.Name == name);

        internal void Add(Worksheet sheet)
        {
            _sheets.Add(sheet);
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return _sheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Worksheet
    {
        internal Worksheet(Workbook workbook, string name)
        {
            Workbook = workbook;
            Name = name;
        }

        public Workbook Workbook { get; }

        public string Name { get; set; }

        public bool IsVisible { get; set; } = true;

        public int Index => Workbook.Worksheets.ToList().IndexOf(this);

        public Cells Cells { get; } = new Cells();

        public PageSetup PageSetup { get; } = new PageSetup();

        public HorizontalPageBreakCollection HorizontalPageBreaks { get; } = new HorizontalPageBreakCollection();

        public VerticalPageBreakCollection VerticalPageBreaks { get; } = new VerticalPageBreakCollection();

        public HyperlinkCollection Hyperlinks { get; } = new HyperlinkCollection();

        public CommentCollection Comments { get; } = new CommentCollection();

        public Charts.ChartCollection Charts { get; } = new Charts.ChartCollection();

        public Drawing.PictureCollection Pictures { get; } = new Drawing.PictureCollection();

        /// <summary>Shows or hides the sheet (a hidden sheet is not printed).</summary>
        public void SetVisible(bool isVisible, bool ignoreError)
        {
            IsVisible = isVisible;
        }

        /// <summary>Frozen panes and splits are view settings, which the plain reader keeps none of.</summary>
        public void UnFreezePanes()
        {
        }

        public void RemoveSplit()
        {
        }

        /// <summary>The cell areas of the printed pages, in page order (down, then over).</summary>
        public CellArea[] GetPrintingPageBreaks(Rendering.ImageOrPrintOptions options)
        {
            return new Rendering.SheetLayout(this).Pages.ToArray();
        }
    }

    public struct CellArea
    {
        public int StartRow;
        public int EndRow;
        public int StartColumn;
        public int EndColumn;

        public static CellArea CreateCellArea(int startRow, int startColumn, int endRow, int endColumn)
        {
            return new CellArea { StartRow = startRow, StartColumn = startColumn, EndRow = endRow, EndColumn = endColumn };
        }
    }

    public class Cell
    {
        internal Cell(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }

        public object Value { get; set; }

        public string StringValue => Value == null ? string.Empty : Convert.ToString(Value, System.Globalization.CultureInfo.CurrentCulture);

        public string Name => CellsHelperNames.CellIndexToName(Row, Column);
    }

    internal static class CellsHelperNames
    {
        public static string ColumnIndexToName(int column)
        {
            string name = string.Empty;
            for (int c = column + 1; c > 0; c = (c - 1) / 26)
                name = (char)('A' + (c - 1) % 26) + name;
            return name;
        }

        public static string CellIndexToName(int row, int column)
        {
            return ColumnIndexToName(column) + (row + 1);
        }

        /// <summary>"B3" to row 2, column 1 (zero-based); a "$" is ignored.</summary>
        public static void CellNameToIndex(string name, out int row, out int column)
        {
            name = name.Replace("$", string.Empty).Trim().ToUpperInvariant();
            int i = 0;
            column = 0;
            while (i < name.Length && char.IsLetter(name[i]))
                column = column * 26 + (name[i++] - 'A' + 1);
            column--;
            row = int.Parse(name.Substring(i)) - 1;
        }
    }

    public class Row
    {
        public bool IsHidden { get; set; }

        /// <summary>True when the row has no cell with a value.</summary>
        public bool IsBlank { get; internal set; } = true;

        /// <summary>Height in points.</summary>
        public double Height { get; set; } = 15;
    }

    public class Column
    {
        public bool IsHidden { get; set; }

        /// <summary>Width in points.</summary>
        public double Width { get; set; } = 48;
    }

    public class RowCollection
    {
        private readonly Dictionary<int, Row> _rows = new Dictionary<int, Row>();

        public Row this[int index]
        {
            get
            {
                if (!_rows.TryGetValue(index, out Row row))
                    _rows[index] = row = new Row();
                return row;
            }
        }
    }

    public class ColumnCollection
    {
        private readonly Dictionary<int, Column> _columns = new Dictionary<int, Column>();

        public Column this[int index]
        {
            get
            {
                if (!_columns.TryGetValue(index, out Column column))
                    _columns[index] = column = new Column();
                return column;
            }
        }
    }

    public class Cells
    {
        private readonly Dictionary<long, Cell> _cells = new Dictionary<long, Cell>();

        public RowCollection Rows { get; } = new RowCollection();

        public ColumnCollection Columns { get; } = new ColumnCollection();

        /// <summary>The last row and column (zero-based) holding a value; -1 when there is none.</summary>
        public int MaxDataRow => _cells.Values.Where(c => c.Value != null).Select(c => c.Row).DefaultIfEmpty(-1).Max();

        public int MaxDataColumn => _cells.Values.Where(c => c.Value != null).Select(c => c.Column).DefaultIfEmpty(-1).Max();

        /// <summary>The first cell with a value, row by row; null on an empty sheet.</summary>
        public Cell FirstCell => _cells.Values.Where(c => c.Value != null).OrderBy(c => c.Row).ThenBy(c => c.Column).FirstOrDefault();

        internal bool Contains(Cell cell)
        {
            return _cells.TryGetValue((long)cell.Row << 16 | (uint)cell.Column, out Cell own) && own == cell;
        }

        public Cell this[int row, int column]
        {
            get
            {
                long key = (long)row << 16 | (uint)column;
                if (!_cells.TryGetValue(key, out Cell cell))
                    _cells[key] = cell = new Cell(row, column);
                return cell;
            }
        }

        public Cell this[string name]
        {
            get
            {
                CellsHelperNames.CellNameToIndex(name, out int row, out int column);
                return this[row, column];
            }
        }

        internal void PutValue(int row, int column, object value)
        {
            this[row, column].Value = value;
            if (value != null)
                Rows[row].IsBlank = false;
        }

        public Range CreateRange(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            return new Range(this, firstRow, firstColumn, totalRows, totalColumns);
        }

        /// <summary>A range from an address such as "A1:C9" (or one cell, "B2").</summary>
        public Range CreateRange(string address)
        {
            string[] ends = address.Split(':');
            CellsHelperNames.CellNameToIndex(ends[0], out int r1, out int c1);
            int r2 = r1, c2 = c1;
            if (ends.Length > 1)
                CellsHelperNames.CellNameToIndex(ends[1], out r2, out c2);
            return CreateRange(Math.Min(r1, r2), Math.Min(c1, c2), Math.Abs(r2 - r1) + 1, Math.Abs(c2 - c1) + 1);
        }

        public double GetRowHeightInch(int row)
        {
            return Rows[row].Height / 72.0;
        }

        public void SetRowHeightInch(int row, double inches)
        {
            Rows[row].Height = inches * 72.0;
        }

        public double GetColumnWidthInch(int column)
        {
            return Columns[column].Width / 72.0;
        }

        public void SetColumnWidthInch(int column, double inches)
        {
            Columns[column].Width = inches * 72.0;
        }
    }

    public class Range
    {
        private readonly Cells _cells;

        internal Range(Cells cells, int firstRow, int firstColumn, int rowCount, int columnCount)
        {
            _cells = cells;
            FirstRow = firstRow;
            FirstColumn = firstColumn;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int FirstRow { get; }

        public int FirstColumn { get; }

        public int RowCount { get; }

        public int ColumnCount { get; }

        /// <summary>The cell at the offsets from the range's first cell.</summary>
        public Cell this[int rowOffset, int columnOffset] => _cells[FirstRow + rowOffset, FirstColumn + columnOffset];
    }

    public class HorizontalPageBreak
    {
        internal HorizontalPageBreak(int row)
        {
            Row = row;
        }

        /// <summary>The break comes after this row (zero-based).</summary>
        public int Row { get; }
    }

    public class VerticalPageBreak
    {
        internal VerticalPageBreak(int column)
        {
            Column = column;
        }

        public int Column { get; }
    }

    public class HorizontalPageBreakCollection
    {
        internal readonly List<HorizontalPageBreak> Breaks = new List<HorizontalPageBreak>();

        public int Count => Breaks.Count;

        public HorizontalPageBreak this[int index] => Breaks[index];

        public int Add(int row)
        {
            Breaks.Add(new HorizontalPageBreak(row));
            return Breaks.Count - 1;
        }

        public void RemoveAt(int index)
        {
            Breaks.RemoveAt(index);
        }
    }

    public class VerticalPageBreakCollection
    {
        internal readonly List<VerticalPageBreak> Breaks = new List<VerticalPageBreak>();

        public int Count => Breaks.Count;

        public VerticalPageBreak this[int index] => Breaks[index];

        public int Add(int column)
        {
            Breaks.Add(new VerticalPageBreak(column));
            return Breaks.Count - 1;
        }

        public void RemoveAt(int index)
        {
            Breaks.RemoveAt(index);
        }
    }

    public class PageSetup
    {
        private readonly string[] _headers = new string[3];
        private readonly string[] _footers = new string[3];
        private readonly Drawing.Picture[] _headerPictures = new Drawing.Picture[3];
        private readonly Drawing.Picture[] _footerPictures = new Drawing.Picture[3];

        /// <summary>The printed range's address ("A1:D20"); null prints the used cells.</summary>
        public string PrintArea { get; set; }

        public PaperSizeType PaperSize { get; set; } = PaperSizeType.PaperLetter;

        public PageOrientationType Orientation { get; set; } = PageOrientationType.Portrait;

        /// <summary>Margins in centimetres.</summary>
        public double LeftMargin { get; set; } = 1.778;

        public double RightMargin { get; set; } = 1.778;

        public double TopMargin { get; set; } = 1.905;

        public double BottomMargin { get; set; } = 1.905;

        public double HeaderMargin { get; set; } = 0.762;

        public double FooterMargin { get; set; } = 0.762;

        private const double CmPerInch = 2.54;

        public double LeftMarginInch { get => LeftMargin / CmPerInch; set => LeftMargin = value * CmPerInch; }

        public double RightMarginInch { get => RightMargin / CmPerInch; set => RightMargin = value * CmPerInch; }

        public double TopMarginInch { get => TopMargin / CmPerInch; set => TopMargin = value * CmPerInch; }

        public double BottomMarginInch { get => BottomMargin / CmPerInch; set => BottomMargin = value * CmPerInch; }

        public double HeaderMarginInch { get => HeaderMargin / CmPerInch; set => HeaderMargin = value * CmPerInch; }

        public double FooterMarginInch { get => FooterMargin / CmPerInch; set => FooterMargin = value * CmPerInch; }

        public PrintCommentsType PrintComments { get; set; }

        public PrintErrorsType PrintErrors { get; set; }

        public bool PrintGridlines { get; set; }

        /// <summary>Scaling: a zoom in percent when IsPercentScale, else the pages wide and tall to fit (the plain layout prints at 100%).</summary>
        public int Zoom { get; set; } = 100;

        public bool IsPercentScale { get; set; } = true;

        public int FitToPagesWide { get; set; } = 1;

        public int FitToPagesTall { get; set; } = 1;

        /// <summary>The header section's script: 0 left, 1 centre, 2 right.</summary>
        public string GetHeader(int section)
        {
            return _headers[section];
        }

        public void SetHeader(int section, string headerScript)
        {
            _headers[section] = headerScript;
        }

        public string GetFooter(int section)
        {
            return _footers[section];
        }

        public void SetFooter(int section, string footerScript)
        {
            _footers[section] = footerScript;
        }

        /// <summary>The picture in a header (isHeader) or footer section, or null.</summary>
        public Drawing.Picture GetPicture(bool isHeader, int section)
        {
            return isHeader ? _headerPictures[section] : _footerPictures[section];
        }

        /// <summary>Width and height of the paper in points, before the orientation turns it.</summary>
        internal static void PaperSizeInPoints(PaperSizeType paper, out double width, out double height)
        {
            switch (paper)
            {
                case PaperSizeType.PaperA3: width = 841.9; height = 1190.6; break;
                case PaperSizeType.PaperA4:
                case PaperSizeType.PaperA4Small: width = 595.3; height = 841.9; break;
                case PaperSizeType.PaperA5: width = 419.5; height = 595.3; break;
                case PaperSizeType.PaperLegal: width = 612; height = 1008; break;
                case PaperSizeType.PaperTabloid:
                case PaperSizeType.Paper11x17: width = 792; height = 1224; break;
                case PaperSizeType.PaperLedger: width = 1224; height = 792; break;
                default: width = 612; height = 792; break;
            }
        }
    }
}

namespace Aspose.Cells.Drawing
{
    /// <summary>A picture, here the one of a header or footer section.</summary>
    public class Picture
    {
        public double WidthPt { get; set; }

        public double HeightPt { get; set; }
    }
}
