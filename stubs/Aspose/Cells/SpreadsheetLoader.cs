// Replacement for Aspose.Cells' .xlsx reader: the sheets' cells (shared strings, inline strings, numbers and
// booleans), row heights, column widths, hidden rows and columns, page setup, margins, headers, footers and
// manual page breaks, read with DocumentFormat.OpenXml.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace Aspose.Cells
{
    internal static class SpreadsheetLoader
    {
        private const double CmPerInch = 2.54;

        /// <summary>Points per unit of column width (one character of the default font, with padding).</summary>
        private const double PointsPerWidthUnit = 5.6;

        public static void Load(Workbook workbook, Stream stream)
        {
            using (var package = SpreadsheetDocument.Open(stream, false))
            {
                WorkbookPart part = package.WorkbookPart;
                var shared = part.SharedStringTablePart?.SharedStringTable?.Elements<S.SharedStringItem>().Select(i => i.InnerText).ToList();
                foreach (S.Sheet sheetEntry in part.Workbook.Sheets.Elements<S.Sheet>())
                {
                    var sheet = new Worksheet(workbook, sheetEntry.Name?.Value ?? "Sheet" + (workbook.Worksheets.Count + 1));
                    sheet.IsVisible = sheetEntry.State == null || sheetEntry.State.Value == S.SheetStateValues.Visible;
                    workbook.Worksheets.Add(sheet);
                    var sheetPart = (WorksheetPart)part.GetPartById(sheetEntry.Id);
                    ReadSheet(sheet, sheetPart.Worksheet, shared);
                    ReadHyperlinks(sheet, sheetPart);
                }
                foreach (var property in package.CustomFilePropertiesPart?.Properties?.Elements<DocumentFormat.OpenXml.CustomProperties.CustomDocumentProperty>()
                    ?? Enumerable.Empty<DocumentFormat.OpenXml.CustomProperties.CustomDocumentProperty>())
                    workbook.CustomDocumentProperties.Add(new DocumentProperty { Name = property.Name?.Value, Value = property.InnerText });
            }
        }

        /// <summary>A link's address is its relationship's target, or for a place in the workbook its location ("Sheet!A1").</summary>
        private static void ReadHyperlinks(Worksheet sheet, WorksheetPart part)
        {
            foreach (S.Hyperlink link in part.Worksheet.Descendants<S.Hyperlink>())
            {
                string address = link.Id?.Value != null
                    ? part.HyperlinkRelationships.FirstOrDefault(r => r.Id == link.Id.Value)?.Uri?.OriginalString
                    : link.Location?.Value;
                if (address == null)
                    continue;
                string text = link.Display?.Value;
                if (text == null && link.Reference?.Value != null)
                {
                    CellsHelperNames.CellNameToIndex(link.Reference.Value.Split(':')[0], out int row, out int column);
                    text = sheet.Cells[row, column].StringValue;
                }
                sheet.Hyperlinks.Add(new Hyperlink { Address = address, TextToDisplay = text ?? address });
            }
        }

        private static void ReadSheet(Worksheet sheet, S.Worksheet xml, System.Collections.Generic.List<string> shared)
        {
            Cells cells = sheet.Cells;
            foreach (S.Column column in xml.Elements<S.Columns>().SelectMany(c => c.Elements<S.Column>()))
            {
                for (uint i = column.Min.Value; i <= column.Max.Value; i++)
                {
                    Column target = cells.Columns[(int)i - 1];
                    if (column.Width != null)
                        target.Width = column.Width.Value * PointsPerWidthUnit;
                    target.IsHidden = column.Hidden?.Value == true;
                }
            }
            foreach (S.Row row in xml.Descendants<S.Row>())
            {
                int rowIndex = (int)(row.RowIndex?.Value ?? 1) - 1;
                if (row.Height != null && row.CustomHeight?.Value == true)
                    cells.Rows[rowIndex].Height = row.Height.Value;
                cells.Rows[rowIndex].IsHidden = row.Hidden?.Value == true;
                foreach (S.Cell cell in row.Elements<S.Cell>())
                {
                    if (cell.CellReference == null)
                        continue;
                    CellsHelperNames.CellNameToIndex(cell.CellReference.Value, out int r, out int c);
                    cells.PutValue(r, c, ReadValue(cell, shared));
                }
            }
            PageSetup setup = sheet.PageSetup;
            S.PageMargins margins = xml.GetFirstChild<S.PageMargins>();
            if (margins != null)
            {
                if (margins.Left != null) setup.LeftMargin = margins.Left.Value * CmPerInch;
                if (margins.Right != null) setup.RightMargin = margins.Right.Value * CmPerInch;
                if (margins.Top != null) setup.TopMargin = margins.Top.Value * CmPerInch;
                if (margins.Bottom != null) setup.BottomMargin = margins.Bottom.Value * CmPerInch;
            }
            S.PageSetup page = xml.GetFirstChild<S.PageSetup>();
            if (page?.PaperSize != null && Enum.IsDefined(typeof(PaperSizeType), (int)page.PaperSize.Value))
                setup.PaperSize = (PaperSizeType)(int)page.PaperSize.Value;
            if (page?.Orientation != null && page.Orientation.Value == S.OrientationValues.Landscape)
                setup.Orientation = PageOrientationType.Landscape;
            S.HeaderFooter headerFooter = xml.GetFirstChild<S.HeaderFooter>();
            if (headerFooter != null)
            {
                SplitSections(headerFooter.OddHeader?.Text, setup.SetHeader);
                SplitSections(headerFooter.OddFooter?.Text, setup.SetFooter);
            }
            foreach (S.Break br in xml.GetFirstChild<S.RowBreaks>()?.Elements<S.Break>() ?? Enumerable.Empty<S.Break>())
            {
                if (br.Id != null)
                    sheet.HorizontalPageBreaks.Add((int)br.Id.Value - 1);
            }
            foreach (S.Break br in xml.GetFirstChild<S.ColumnBreaks>()?.Elements<S.Break>() ?? Enumerable.Empty<S.Break>())
            {
                if (br.Id != null)
                    sheet.VerticalPageBreaks.Add((int)br.Id.Value - 1);
            }
        }

        private static object ReadValue(S.Cell cell, System.Collections.Generic.List<string> shared)
        {
            string raw = cell.CellValue?.Text;
            var type = cell.DataType?.Value;
            if (type == S.CellValues.InlineString)
                return cell.InlineString?.InnerText;
            if (raw == null)
                return null;
            if (type == S.CellValues.SharedString && shared != null && int.TryParse(raw, out int index) && index < shared.Count)
                return shared[index];
            if (type == S.CellValues.Boolean)
                return raw == "1";
            if (type == S.CellValues.String || type == S.CellValues.Error)
                return raw;
            if (double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                return number;
            return raw;
        }

        /// <summary>Splits a header or footer ("&amp;Lleft&amp;Ccentre&amp;Rright") into its three sections.</summary>
        private static void SplitSections(string script, Action<int, string> set)
        {
            if (string.IsNullOrEmpty(script))
                return;
            int section = 1;
            var text = new System.Text.StringBuilder();
            for (int i = 0; i < script.Length; i++)
            {
                if (script[i] == '&' && i + 1 < script.Length && "LCR".IndexOf(script[i + 1]) >= 0)
                {
                    if (text.Length > 0)
                        set(section, text.ToString());
                    text.Clear();
                    section = "LCR".IndexOf(script[i + 1]);
                    i++;
                    continue;
                }
                text.Append(script[i]);
            }
            if (text.Length > 0)
                set(section, text.ToString());
        }
    }
}
