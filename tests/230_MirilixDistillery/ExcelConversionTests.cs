using System;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DradeZa.Dependencies;
using Mirilix.Brewery;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Distillery;
using Mirilix.Distillery.Excel;
using Mirilix.DistilleryMS;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using SelviDex;
using Xunit;
using Documents = DradeZa.Documents;
using DistilleryResult = Mirilix.Distillery.DistilleryResult;
using SheetSelection = Mirilix.Distillery.Excel.SheetSelection;
using WhatToSave = Mirilix.Distillery.Excel.WhatToSave;

namespace Mirilix.Tests.Part230
{
    // An Excel workbook converted to PDF without Excel: DistilleryExcelDoc reads it (through the
    // Aspose replacement's plain layout), and the PDF it writes is read back with the PDF engine.
    public class ExcelConversionTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17d-excel-" + Guid.NewGuid().ToString("N"));

        public ExcelConversionTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // One sheet "Data" of 60 rows of numbers: two Letter pages at the default row height and margins.
        private string MakeXlsx()
        {
            string path = Path.Combine(m_sDir, "data.xlsx");
            var data = new SheetData();
            for (uint row = 1; row <= 60; row++)
            {
                data.Append(new Row(
                    new Cell { CellReference = "A" + row, CellValue = new CellValue(row.ToString()), DataType = CellValues.Number },
                    new Cell { CellReference = "B" + row, CellValue = new CellValue((row * 10).ToString()), DataType = CellValues.Number }) { RowIndex = row });
            }
            using (var doc = SpreadsheetDocument.Create(path, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbook = doc.AddWorkbookPart();
                workbook.Workbook = new Workbook();
                WorksheetPart sheet = workbook.AddNewPart<WorksheetPart>();
                sheet.Worksheet = new Worksheet(data);
                workbook.Workbook.AppendChild(new Sheets(new Sheet { Id = workbook.GetIdOfPart(sheet), SheetId = 1, Name = "Data" }));
            }
            return path;
        }

        private static ConversionSettings Settings(bool transferBookmarks, APageSetup pageSetup = null)
        {
            var jobOptions = new JobOpts(new JobOptions()) { PDFVersion = (int)Mirilix.DistilleryMS.PDFVersion.v1_7 };
            return new ConversionSettings("Mirilix.Tests.Part230", jobOptions, pageSetup, false, false, false,
                transferBookmarks, false, false, false, 0);
        }

        // The add-in's page setup for one sheet: half-inch margins (in points), zoom 100%.
        private static APageSetup PageSetup()
        {
            var setup = new SettingsPageSetup();
            foreach (string margin in new[] { "PaperMarginTop", "PaperMarginBottom", "PaperMarginLeft", "PaperMarginRight" })
                setup.Set(margin, 36.0);
            setup.Set("UndefinedPaperSize", -1);
            setup.Set("UseZoom", true);
            setup.Set("Zoom", 100);
            return setup;
        }

        private static void Read(string path, Action<DradeZa.Document> check)
        {
            var documents = new Documents();
            DradeZa.Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            try { check(doc); }
            finally { documents.Close(doc); }
        }

        // The conversion job as the Excel add-in runs it: CreateExcelDocOperation builds the
        // document, adds one page stub a sheet, and the publication's save writes the PDF.
        [Fact]
        public void WorkbookIsConvertedSheetBySheet()
        {
            var host = SettingsHost.Make("Excel");
            var sheets = new List<string>();
            host.OnAddPage += (pubDoc, sheet, silent, prefix) => sheets.Add(sheet);
            var pub = new PubDoc();
            var operation = new CreateExcelDocOperation(new DiskLogger(), pub, host, new JobOpts(new JobOptions()), MakeXlsx(),
                new SheetSelection(WhatToSave.AllSheets, null, null));

            Assert.Equal(DistilleryResult.Success, operation.PerformOperation(null));

            Assert.Equal(new[] { "Data" }, sheets);
            string target = Path.Combine(m_sDir, "data.pdf");
            Assert.Equal((int)DistilleryResult.Success, pub.DistilleryDocs.DoSaveAs(null, target, "Mirilix.Tests.Part230", false, true, false));
            Read(target, doc => Assert.Equal(2, doc.Pages.Count));
        }

        // With a page setup, a selected range prints only itself: ten rows fit on one page.
        [Fact]
        public void SelectedRangePrintsOnlyTheRange()
        {
            string pdf = Path.Combine(m_sDir, "range.pdf");
            var excel = new DistilleryExcelDoc(pdf, MakeXlsx(), Settings(false, PageSetup()),
                new SheetSelection(WhatToSave.SelectedRange, new List<string> { "Data" }, "A1:B10"));
            excel.ApplyPageSizes();

            Assert.True(excel.WriteAsPdf(pdf));
            Read(pdf, doc => Assert.Equal(1, doc.Pages.Count));
        }

        // With bookmarks transferred, the outline has a "Worksheets" entry listing each sheet.
        [Fact]
        public void BookmarksListTheWorksheets()
        {
            string pdf = Path.Combine(m_sDir, "outline.pdf");
            var excel = new DistilleryExcelDoc(pdf, MakeXlsx(), Settings(true), new SheetSelection(WhatToSave.AllSheets, null, null));
            excel.ApplyPageSizes();

            Assert.True(excel.WriteAsPdf(pdf));
            Read(pdf, doc =>
            {
                var group = doc.DocCatalog.Outline.First;
                Assert.Equal("Worksheets", group.Title);
                Assert.Null(group.Next);
                Assert.Equal("Data", group.First.Title);
                Assert.Equal(0, group.First.TargetPage.Index);
            });
        }
    }
}
