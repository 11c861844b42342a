/*
 * Writes a page set's drawing log as an Excel workbook with one worksheet, using the Open XML SDK,
 * and opens the saved file on request. Save drives a fixed sequence: it builds the stylesheet, the
 * column definitions, the header row and one row per eligible page set item, then resizes the
 * columns. The header and data writers share the _maxColWidths list, which holds the widest
 * measured text per visible column, and AutosizeColumns copies that list onto the sheet's columns.
 * When the target is a DMS location, the workbook is written to a temporary file first and then
 * pushed to the DMS.
 */
using Mirilix.Core.Localization;
using Mirilix.Studio.Client.SDK;
using Mirilix.Framework.Tabs.PageSet;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Font = System.Drawing.Font;

namespace Mirilix.Windows.Tabs.PageSet.DrawingLog
{
    /// <summary>
    /// Exporter that renders the drawing log as a spreadsheet; the options, the DMS folder and
    /// PushToDMS come from the base class.
    /// </summary>
    public class PageSetDrawingLogExcel : PageSetDrawingLog
    {
        #region Constants
        /// <summary>
        /// Positions of the cell formats that CreateStyles builds in the CellFormats list; a cell's
        /// StyleIndex must match one of these, so the two must change together.
        /// </summary>
        private const int HEADER_CELL_STYLE_INDEX = 1;
        private const int CELL_STYLE_INDEX = 2;
        private const int ALT_ROW_CELL_STYLE_INDEX = 3;
        private const int HYPERLINK_STYLE_INDEX = 4;
        private const int ALT_ROW_HYPERLINK_STYLE_INDEX = 5;
        private const int CHECKBOX_CELL_STYLE_INDEX = 6;
        private const int ALT_ROW_CHECKBOX_CELL_STYLE_INDEX = 7;
        /// <summary>
        /// Positions in the Fills list; 1 is taken by the Gray125 fill that CreateStyles adds
        /// second.
        /// </summary>
        private const int NO_FILL_INDEX = 0;
        private const int DARK_GRAY_FILL_INDEX = 2;
        private const int LIGHT_GRAY_FILL_INDEX = 3;
        private const int NO_CELL_BORDER = 0;
        private const int THIN_CELL_BORDER = 1;
        /// <summary>
        /// Positions in the Fonts list; CellFormat.FontId refers to these, and GetFont reads them
        /// back to measure text.
        /// </summary>
        private const int BLACK_TEXT_INDEX = 0;
        private const int WHITE_TEXT_INDEX = 1;
        private const int HYPERLINK_TEXT_INDEX = 2;
        private const int CHECKBOX_TEXT_INDEX = 3;
        /// <summary>
        /// Worksheet names longer than this are cut down by FormatExcelWorksheetName.
        /// </summary>
        private const int MAX_WORKSHEET_NAME_LENGTH = 31;
        // Checkbox in Wingdings font
        private const char EMPTY_CHECKBOX = '¨';
        /// <summary>
        /// Each one is written as a single-character cell value under a checkbox style, whose font
        /// is Wingdings.
        /// </summary>
        private const char CHECKED_CHECKBOX = 'þ';
        #endregion
        #region Private Member Variables
        /// <summary>
        /// One entry per visible column in display order: WriteHeaderRow adds each entry and
        /// WriteSetData only widens it, so the header must be written first.
        /// </summary>
        private List<double> _maxColWidths = new List<double>();
        /// <summary>
        /// When true, even-numbered data rows (the 2nd, 4th, and so on) use the light-gray ALT_ROW
        /// styles.
        /// </summary>
        private bool UseAltRowStyling;
        #endregion
        #region Constructors
        public PageSetDrawingLogExcel(PageSetDrawingLogOptions pOptions, Mirilix.Windows.DMS.IWinDMSManager dmsManager) : base(pOptions, dmsManager)
        {
        }
        #endregion
        #region Public Methods
        // ReSharper disable once UnusedMember.Global (Called from script)
        public override bool Save()
        {
            // Stays false on any failure, so callers get false both when writing fails and when
            // the DMS push returns null.
            var bSuccess = false;
            if (CheckAccess())
            {
                SpreadsheetDocument oDoc = null;
                try
                {
                    // For a DMS target the workbook is built in a temporary local file named by
                    // the DMS folder; PushToDMS uploads it later.
                    var path = _options.FileName;
                    if (_options.IsDMSLocation)
                        path = _options.DMSFolder.GetTempFileName(path);

                    oDoc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);

                    var workbookPart =  oDoc.AddWorkbookPart();
                    workbookPart.Workbook = new Workbook();
                    var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    worksheetPart.Worksheet = new Worksheet();

                    // The Sheet entry links the workbook to the worksheet part through the
                    // relationship id returned by GetIdOfPart.
                    var sheets = oDoc.WorkbookPart.Workbook.AppendChild(new Sheets());
                    var worksheetName = FormatExcelWorksheetName(_options.FormattedTitle);

                    // Append a new worksheet and associate it with the workbook.
                    var sheet = new Sheet()
                    {
                        Id = oDoc.WorkbookPart.GetIdOfPart(worksheetPart),
                        SheetId = 1,
                        Name = worksheetName
                    };

                    // Append worksheet to set 'Sheet1'
                    sheets.Append(sheet);
                    // Create stylesheet before adding spreadsheet data
                    CreateStyles(workbookPart);
                    // Create visible columns for set data
                    var numVisibleCols = _options.Columns.Count(c => c.IsVisible);
                    // Columns must be appended before SheetData. AutosizeColumns finds them as the
                    // worksheet's first child element, and the spreadsheet schema also puts cols
                    // before sheetData.
                    CreateColumns(workbookPart, numVisibleCols);
                    // Create the SheetData element in worksheet
                    worksheetPart.Worksheet.Append(new SheetData());
                    // Add set data to SheetData element in worksheet
                    // Map columns to set data. Only output visible columns
                    WriteHeaderRow(workbookPart);
                    // Needs the stylesheet, for its fonts, and the header widths already in
                    // _maxColWidths, which it indexes by column position.
                    WriteSetData(workbookPart);
                    // Runs last, once every row has been measured.
                    AutosizeColumns(workbookPart);
                    workbookPart.Workbook.Save();
                    bSuccess = true;
                }
                catch
                {
                    // Any exception while building the file ends up here, so bSuccess stays false
                    // and no DMS push follows.
                    MessageBox.Show(CoreLoc.Translated.StrTheFileCouldNotBeSaved);
                }
                finally
                {
                    // Disposing the package writes it out to the file, so this must come before
                    // PushToDMS reads the temporary file.
                    oDoc?.Dispose();
                }

                if (bSuccess && _options.IsDMSLocation)
                    bSuccess = PushToDMS() != null;
            }

            return bSuccess;
        }
        #endregion
        #region Private Methods
        // Excel has forbidden characters for worksheet names
        private string FormatExcelWorksheetName(string pWorksheetName)
        {
            // Each character Excel forbids in sheet names becomes '_', then the name is cut to 31
            // characters, e.g. "Log: A/B" becomes "Log_ A_B".
            var formattedName = pWorksheetName.Replace(':', '_').Replace('\\', '_').Replace('/', '_').Replace('?', '_').Replace('*', '_').Replace('[', '_').Replace(']', '_');
            if (formattedName.Length > MAX_WORKSHEET_NAME_LENGTH)
                formattedName = formattedName.Substring(0, MAX_WORKSHEET_NAME_LENGTH);
            return formattedName;
        }

        // Article: https://stackoverflow.com/questions/18310405/how-to-specify-column-widths-in-an-openxml-spreadsheet
        private static Column CreateColumnData(UInt32 StartColumnIndex, UInt32 EndColumnIndex, double ColumnWidth)
        {
            // Min and Max are 1-based, inclusive column numbers, so one Column element can give a
            // single width to a range such as columns 2 to 5.
            var columns = new Column
            {
                Min = StartColumnIndex,
                Max = EndColumnIndex,
                Width = ColumnWidth,
                CustomWidth = true
            };

            return columns;
        }

        private void CreateStyles(WorkbookPart pWorkbookPart)
        {
            // Adds the styles part. The order of insertion matters, because each InsertAt index
            // must equal the position that the named constant promises.
            var stylesManager = pWorkbookPart.AddNewPart<WorkbookStylesPart>();
            stylesManager.Stylesheet = new Stylesheet();
            stylesManager.Stylesheet.Fonts = new DocumentFormat.OpenXml.Spreadsheet.Fonts();

            // Add fonts
            var regularFont = new DocumentFormat.OpenXml.Spreadsheet.Font
            {
                FontName = new FontName() {Val = "Calibri"},
                FontSize = new FontSize() {Val = 11}
            };
            // Fonts end up as 0 black Calibri 11, 1 white Calibri 11, 2 blue underlined Calibri 10
            // and 3 Wingdings 12, matching the *_TEXT_INDEX constants.
            stylesManager.Stylesheet.Fonts.InsertAt<DocumentFormat.OpenXml.Spreadsheet.Font>(regularFont, BLACK_TEXT_INDEX);

            var whiteFont = new DocumentFormat.OpenXml.Spreadsheet.Font
            {
                FontName = new FontName() { Val = "Calibri" },
                FontSize = new FontSize() { Val = 11 },
                Color = new Color() { Rgb = HexBinaryValue.FromString("ffffff") }
            };
            stylesManager.Stylesheet.Fonts.InsertAt<DocumentFormat.OpenXml.Spreadsheet.Font>(whiteFont, WHITE_TEXT_INDEX);

            var hyperlinkFont = new DocumentFormat.OpenXml.Spreadsheet.Font
            {
                FontName = new FontName() { Val = "Calibri" },
                FontSize = new FontSize() { Val = 10 },
                Underline = new Underline() {Val = (EnumValue<UnderlineValues>)UnderlineValues.Single},
                Color = new Color() { Rgb = HexBinaryValue.FromString("0000ff") },
            };
            stylesManager.Stylesheet.Fonts.InsertAt<DocumentFormat.OpenXml.Spreadsheet.Font>(hyperlinkFont, HYPERLINK_TEXT_INDEX);

            var wingdingsFont = new DocumentFormat.OpenXml.Spreadsheet.Font
            {
                FontName = new FontName() { Val = "Wingdings" },
                FontSize = new FontSize() { Val = 12 }
            };
            stylesManager.Stylesheet.Fonts.InsertAt<DocumentFormat.OpenXml.Spreadsheet.Font>(wingdingsFont, CHECKBOX_TEXT_INDEX);
            // Counts are set by hand to match the number of children inserted; adding a font means
            // updating this number too.
            stylesManager.Stylesheet.Fonts.Count = 4;

            // Background colors of fonts
            stylesManager.Stylesheet.Fills = new Fills();
            // Fill 0 (none) and fill 1 (Gray125) occupy the first two slots, which is why the
            // solid fills start at index 2.
            stylesManager.Stylesheet.Fills.AppendChild(new Fill { PatternFill = new PatternFill { PatternType = PatternValues.None } }); // Required for no background
            stylesManager.Stylesheet.Fills.AppendChild(new Fill { PatternFill = new PatternFill { PatternType = PatternValues.Gray125 } }); // Required for no background
            var darkGrayFill = new PatternFill
            {
                PatternType = PatternValues.Solid,
                ForegroundColor = new ForegroundColor { Rgb = HexBinaryValue.FromString("595959") }
            };
            // Dark gray is the header background; the light gray below is the alternate-row
            // background.
            stylesManager.Stylesheet.Fills.InsertAt<Fill>(new Fill { PatternFill = darkGrayFill }, DARK_GRAY_FILL_INDEX);
            
            var lightGreyFill = new PatternFill
            {
                PatternType = PatternValues.Solid,
                ForegroundColor = new ForegroundColor { Rgb = HexBinaryValue.FromString("dadada") }
            };
            stylesManager.Stylesheet.Fills.InsertAt<Fill>(new Fill { PatternFill = lightGreyFill }, LIGHT_GRAY_FILL_INDEX);
            stylesManager.Stylesheet.Fills.Count = 4;

            // Borders
            stylesManager.Stylesheet.Borders = new Borders();
            // An empty Border at index 0 stands for no border, and the thin four-sided border
            // follows at index 1.
            stylesManager.Stylesheet.Borders.AppendChild(new Border()); // No border at index 0
            var thinBorderStyle = new Border
            {
                LeftBorder = new LeftBorder { Style = BorderStyleValues.Thin },
                RightBorder = new RightBorder { Style = BorderStyleValues.Thin },
                TopBorder = new TopBorder { Style = BorderStyleValues.Thin },
                BottomBorder = new BottomBorder { Style = BorderStyleValues.Thin }
            };
            stylesManager.Stylesheet.Borders.InsertAt<Border>(thinBorderStyle, THIN_CELL_BORDER);
            stylesManager.Stylesheet.Borders.Count = 2;

            // Cell formats for table
            stylesManager.Stylesheet.CellStyleFormats = new CellStyleFormats();
            // A single empty master format; every CellFormat below points to it through FormatId
            // 0.
            stylesManager.Stylesheet.CellStyleFormats.Count = 1;
            stylesManager.Stylesheet.CellStyleFormats.AppendChild(new CellFormat());

            stylesManager.Stylesheet.CellFormats = new CellFormats();
            // Required index 0 style
            stylesManager.Stylesheet.CellFormats.AppendChild(new CellFormat());

            // Header format: white text on dark gray with thin borders. InsertAt returns the
            // inserted element, so the centered alignment can be attached to it afterwards.
            var headerCellStyle = stylesManager.Stylesheet.CellFormats.InsertAt<CellFormat>(new CellFormat()
            {
                FormatId = 0, // Cell Format 1
                FontId = (uint)WHITE_TEXT_INDEX,
                BorderId = (uint)THIN_CELL_BORDER,
                FillId = (uint)DARK_GRAY_FILL_INDEX,
                ApplyFill = true,
                ApplyFont = true
            }, HEADER_CELL_STYLE_INDEX);
            headerCellStyle.AppendChild(new Alignment { Horizontal = HorizontalAlignmentValues.Center });
            
            // Cell format 2
            stylesManager.Stylesheet.CellFormats.InsertAt<CellFormat>(new CellFormat()
            {
                FormatId = 0, // Cell Format 2
                FontId = (uint)BLACK_TEXT_INDEX,
                BorderId = (uint)THIN_CELL_BORDER,
                FillId = (uint)NO_FILL_INDEX,
                ApplyFill = true
            }, CELL_STYLE_INDEX);

            // Cell Format 3
            // Alt row background color cells
            stylesManager.Stylesheet.CellFormats.InsertAt<CellFormat>(new CellFormat()
            {
                FormatId = 0, // Cell Format 3
                FontId = (uint)BLACK_TEXT_INDEX,
                BorderId = (uint)THIN_CELL_BORDER,
                FillId = (uint)LIGHT_GRAY_FILL_INDEX,
                ApplyFill = true
            }, ALT_ROW_CELL_STYLE_INDEX);

            // Hyperlink formats use the blue underlined font, with a plain fill at index 4 and a
            // light-gray fill at index 5.
            stylesManager.Stylesheet.CellFormats.InsertAt<CellFormat>(new CellFormat()
            {
                FormatId = 0, // Cell Format 4
                FontId = (uint)HYPERLINK_TEXT_INDEX,
                BorderId = (uint)THIN_CELL_BORDER,
                FillId = (uint)NO_FILL_INDEX,
                ApplyFill = true
            }, HYPERLINK_STYLE_INDEX);

            stylesManager.Stylesheet.CellFormats.InsertAt<CellFormat>(new CellFormat()
            {
                FormatId = 0, // Cell Format 5
                FontId = (uint)HYPERLINK_TEXT_INDEX,
                BorderId = (uint)THIN_CELL_BORDER,
                FillId = (uint)LIGHT_GRAY_FILL_INDEX,
                ApplyFill = true
            }, ALT_ROW_HYPERLINK_STYLE_INDEX);

            // Checkbox formats use the Wingdings font and center the glyph, with a plain fill at
            // index 6 and a light-gray fill at index 7.
            stylesManager.Stylesheet.CellFormats.InsertAt<CellFormat>(new CellFormat()
            {
                FormatId = 0, // Cell Format 6
                FontId = (uint)CHECKBOX_TEXT_INDEX,
                BorderId = (uint)THIN_CELL_BORDER,
                FillId = (uint)NO_FILL_INDEX,
                ApplyFill = true,
                Alignment = new Alignment() { Horizontal = HorizontalAlignmentValues.Center }
            }, CHECKBOX_CELL_STYLE_INDEX);

            stylesManager.Stylesheet.CellFormats.InsertAt<CellFormat>(new CellFormat()
            {
                FormatId = 0, // Cell Format 7
                FontId = (uint)CHECKBOX_TEXT_INDEX,
                BorderId = (uint)THIN_CELL_BORDER,
                FillId = (uint)LIGHT_GRAY_FILL_INDEX,
                ApplyFill = true,
                Alignment = new Alignment() { Horizontal = HorizontalAlignmentValues.Center }
            }, ALT_ROW_CHECKBOX_CELL_STYLE_INDEX);

            // Eight formats: the default at 0 plus the seven styles at indexes 1 to 7.
            stylesManager.Stylesheet.CellFormats.Count = 8;

            stylesManager.Stylesheet.Save();
        }

        private void WriteHeaderRow(WorkbookPart pWorkbookPart)
        {
            var headerRow = new Row();
            // Becomes row 1 of the sheet; data rows are appended after it in WriteSetData.
            pWorkbookPart.WorksheetParts.First().Worksheet.GetFirstChild<SheetData>().Append(headerRow);
            // Determine max col widths of header row
            var headerFont = GetFont(HEADER_CELL_STYLE_INDEX, pWorkbookPart);
            var cellIndex = 0;
            // Columns are sorted by their Index property, and hidden columns are skipped, so cell
            // positions are dense (0, 1, 2, ...) over the visible columns only. WriteSetData walks
            // them in the same order.
            foreach (var column in _options.Columns.OrderBy(c => c.Index))
            {
                if (column.IsVisible)
                {
                    // No cell references are set; each cell's position comes from its order inside
                    // the row.
                    headerRow.InsertAt<Cell>(new Cell()
                    {
                        DataType = CellValues.String,
                        CellValue = new CellValue(column.Title),
                        StyleIndex = HEADER_CELL_STYLE_INDEX
                    }, cellIndex);
                    // Seeds the width entry for this column position with the measured width of
                    // the title.
                    _maxColWidths.Add(GetWidth(column.Title, headerFont));
                    cellIndex++;
                }
            }
        }

        
        /// Populates worksheet 1 with set data
        /// Related: https://github.com/OfficeDev/Open-XML-SDK/issues/128
        private void WriteSetData(WorkbookPart pWorkbookPart)
        {
            var psDocuments = _options.PageSetDocument.GetPageSetDocuments();
            // Counts the written data rows from 1, so the first data row is odd and takes the
            // normal style.
            var rowIndex = 1;
            var valueFont = GetFont(CELL_STYLE_INDEX, pWorkbookPart);
            var hyperlinkColumns = new List<string>();
            // Only these column keys become HYPERLINK formulas, and only when the option is on.
            if (_options.HyperlinkLogToSheets)
                hyperlinkColumns = GetHyperlinkColumns();

            foreach (var item in _options.PageSetDocument.PageSetItemList)
            {
                // Category items are skipped. Previous revisions are written only when
                // OnlyLatestRevisions is off, while current items are always written.
                if (!item.IsCategoryItem() && (!item.IsPreviousRevision || (item.IsPreviousRevision && !(_options.OnlyLatestRevisions))))
                {
                    var setDataRow = new Row();
                    pWorkbookPart.WorksheetParts.First().Worksheet.GetFirstChild<SheetData>().Append(setDataRow);
                    var colIndex = 0;
                    foreach (var column in _options.Columns.OrderBy(c => c.Index))
                    {
                        if (column.IsVisible)
                        {
                            var setVal = GetCellValue(item, column);
                            var newCell = new Cell();
                            // The style is chosen in order: the plain or alternate style first,
                            // then the checkbox style for the Superseded column, then the
                            // hyperlink style for a non-empty hyperlink column. The last match
                            // wins.
                            UInt32 cellStyle = CELL_STYLE_INDEX;
                            if (UseAltRowStyling && rowIndex % 2 == 0)
                                cellStyle = ALT_ROW_CELL_STYLE_INDEX;

                            // Make superseded column wingdings checkbox
                            if (column.Key == CoreLoc.Translated.StrSuperseded)
                            {
                                cellStyle = CHECKBOX_CELL_STYLE_INDEX;
                                if (UseAltRowStyling && rowIndex % 2 == 0)
                                    cellStyle = ALT_ROW_CHECKBOX_CELL_STYLE_INDEX;

                                // Only "false", compared case-insensitively, gives the empty box;
                                // any other value, including an empty one, gives the checked box.
                                if (setVal.ToLower() == "false")
                                    setVal = $"{EMPTY_CHECKBOX}";
                                else
                                    setVal = $"{CHECKED_CHECKBOX}";
                            }

                            // An empty value still produces a cell that carries only its style, so
                            // borders and fill stay continuous across the row.
                            if (!string.IsNullOrEmpty(setVal))
                            {
                                if (_options.HyperlinkLogToSheets && hyperlinkColumns.Contains(column.Key))
                                {
                                    // The cell holds only a formula; Excel computes the shown text
                                    // from the HYPERLINK's second argument.
                                    newCell.DataType = CellValues.InlineString;
                                    cellStyle = HYPERLINK_STYLE_INDEX;
                                    if (UseAltRowStyling && rowIndex % 2 == 0)
                                        cellStyle = ALT_ROW_HYPERLINK_STYLE_INDEX;
                                    var clean = CleanHyperlinkText(setVal);
                                    // The link target comes from GetFilePath for the item's
                                    // document file name, and the shown text has its quotes
                                    // doubled, e.g. "HYPERLINK(\"path\", \"A\"\"B\")" shows A"B.
                                    var hyperlink = $"=HYPERLINK(\"{GetFilePath(item.DocumentFileName)}\", \"{clean}\")";
                                    var cellFormula = new CellFormula
                                    {
                                        Space = SpaceProcessingModeValues.Preserve,
                                        Text = hyperlink
                                    };
                                    newCell.Append(cellFormula);
                                }
                                else
                                {
                                    newCell.DataType = CellValues.String;
                                    newCell.CellValue = new CellValue(setVal);
                                }
                            }
                            newCell.StyleIndex = cellStyle;
                            setDataRow.InsertAt<Cell>(newCell, colIndex);
                            // Width is measured on the raw value with the regular font, so a
                            // hyperlink is measured by its text and a checkbox as one character.
                            _maxColWidths[colIndex] = Math.Max(_maxColWidths[colIndex], GetWidth(setVal, valueFont));
                            colIndex++;
                        }
                    }
                    rowIndex++;
                }
            }
        }

        private string CleanHyperlinkText(string pValue)
        {
            // Doubles each double quote so the text can sit inside a quoted formula string, e.g.
            // 12" pipe becomes 12"" pipe.
            var res = pValue.Replace("\"", "\"\"");
            return res;
        }

        private Font GetFont(int pStyleIndex, WorkbookPart pWorkbookPart)
        {
            Font font = null;
            DocumentFormat.OpenXml.Spreadsheet.Font excelFont = null;
            // Looks up the cell format at the given style index, then the font its FontId points
            // to; if either lookup fails the method returns null.
            if (pWorkbookPart.WorkbookStylesPart.Stylesheet.CellFormats.ElementAt(pStyleIndex) is CellFormat excelCellFormat)
                excelFont = pWorkbookPart.WorkbookStylesPart.Stylesheet.Fonts.ElementAt((int)excelCellFormat.FontId.Value) as DocumentFormat.OpenXml.Spreadsheet.Font;

            if (excelFont != null)
                font = new Font((string)excelFont.FontName.Val, (float)excelFont.FontSize.Val);

            return font;
        }

        // Article: https://stackoverflow.com/questions/3367706/autofitting-columns-in-excel-tables
        private double GetWidth(string pText, Font pFont)
        {
            const double padding = 9;

            // The two strings differ by one '0', so the difference in their rendered widths is the
            // pixel width of a digit, which Excel uses as its width unit.
            var temp1 = TextRenderer.MeasureText("__", pFont).Width;
            var temp2 = TextRenderer.MeasureText("_0_", pFont).Width;
            var pixel = temp2 - temp1;
            // Character count times digit width plus 9 pixels of padding, converted to digit units
            // and truncated to 1/256 steps. Example: 10 characters at 7 px gives (70+9)/7 =
            // 11.2857, then ×256 = 2889.14, truncated to 2889, then /256 ≈ 11.285.
            return Math.Truncate(((pText.ToCharArray().Count() * pixel) + padding) / pixel * 256) / 256;
        }

        private void CreateColumns(WorkbookPart pWorkbookPart, int pNumColumns)
        {
            var columns = new Columns();
            // Creates columns 1 to pNumColumns, each a single column (Min equals Max) with a
            // placeholder width of 30 that AutosizeColumns replaces.
            for (var i = 1; i < pNumColumns + 1; i++)
            {
                var column = new Column()
                {
                    Min = (uint)i,
                    Max = (uint)i,
                    Width = 30,
                    CustomWidth = true
                };

                columns.Append(column);
            }

            // Appended to an empty worksheet, so this Columns element becomes its first child.
            pWorkbookPart.WorksheetParts.First().Worksheet.Append(columns);
        }

        /// Takes the computed column widths (with padding) and sets column widths
        private void AutosizeColumns(WorkbookPart pWorkbookPart)
        {
            try
            {
                int i = 0;
                // Walks the Column elements in order and gives the i-th one the i-th measured
                // width. Any exception is swallowed; columns already updated keep their new widths
                // and the rest stay at 30.
                foreach (var column in pWorkbookPart.WorksheetParts.First().Worksheet.ChildElements.First() as Columns)
                {
                    (column as Column).Width = _maxColWidths[i];
                    i++;
                }
            }
            catch // Don't care, just move on by not letting this crash the program.
            {
            }
        }

        // ReSharper disable once UnusedMember.Global (Called from script)
        public override void Open()
        {
            // Does nothing when no file name is set.
            if (!string.IsNullOrEmpty(_options.FileName))
            {
                if (_options.IsDMSLocation)
                {
                    // For a DMS target it opens the DMS copy, found by joining the DMS folder path
                    // with the file's name, rather than the local temporary path.
                    _options.DMSFolder.DMS.OpenNonPDFFile(_options.DMSFolder.Combine(_options.DMSFolder.Path, Path.GetFileName(_options.FileName)), false);
                }
                else
                {
                    // For a local target it starts a process whose target is the saved file's
                    // path.
                    var process = new Process { StartInfo = { FileName = _options.FileName } };
                    process.Start();
                }
            }
        }
        #endregion
    }
}
