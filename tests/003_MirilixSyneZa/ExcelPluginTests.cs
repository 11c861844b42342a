extern alias SyneZa;
extern alias SyneZa003;
using System;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.Win32;
using Mirilix.Tests.Part002;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using SelviDex;
using IBBRegistry = SelviDex.IBBRegistry;
using IBBRegistryKey = SelviDex.IBBRegistryKey;
using SyneZa::Mirilix.SyneZa;
using SyneZa003::Mirilix.SyneZa;
using Xunit;
using Documents = DradeZa.Documents;
using Mirilix.Core.Logger;
using Mirilix.Distillery;
using Mirilix.Distillery.Excel;
using DistilleryDocuments = Mirilix.Distillery.DistilleryDocuments;
using DistilleryResult = Mirilix.Distillery.DistilleryResult;
using SheetSelection = Mirilix.Distillery.Excel.SheetSelection;
using WhatToSave = Mirilix.Distillery.Excel.WhatToSave;
using Workbook = DocumentFormat.OpenXml.Spreadsheet.Workbook;

namespace Mirilix.Tests.Part003
{
	// The Excel add-in (002) as Excel loads it, with the Excel plug-in (003) registered as the installer registers it.
	[Collection("Assembly resolvers")]
	public class ExcelPluginTests : IDisposable
	{
		private sealed class InstalledRegistry : IBBRegistry
		{
			readonly IBBRegistry real = new BBRegistry();
			public readonly string Root = "Software\\MirilixTests\\" + Guid.NewGuid().ToString("N");
			public IBBRegistryKey ClassesRoot => real.ClassesRoot;
			public IBBRegistryKey CurrentConfig => real.CurrentConfig;
			public IBBRegistryKey CurrentUser => real.CurrentUser;
			public IBBRegistryKey LocalMachine => real.CurrentUser.CreateSubKey(Root);
			public IBBRegistryKey PerformanceData => real.PerformanceData;
			public IBBRegistryKey Users => real.Users;
			public object GetValue(string keyName, string valueName, object defaultValue) => real.GetValue(keyName, valueName, defaultValue);
			public void SetValue(string keyName, string valueName, object value) => real.SetValue(keyName, valueName, value);
			public void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind) => real.SetValue(keyName, valueName, value, valueKind);
		}

		private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17a-excel-" + Guid.NewGuid().ToString("N"));
		private readonly InstalledRegistry m_oRegistry = new InstalledRegistry();

		public ExcelPluginTests()
		{
			WinUtilitiesFactory.Create(true);
			DradeZa.Dependencies.WinPDFFactoryBase.Create(true);
			DradeZa.Dependencies.Factory.Create(new WinFactoryBase());
			Directory.CreateDirectory(m_sDir);
			string year = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear;
			using (IBBRegistryKey plugins = m_oRegistry.LocalMachine.CreateSubKey("Software\\Mirilix Software\\" + year + "\\Plugins\\Plugins"))
				plugins.SetValue("Excel", typeof(ExcelPlugin).Assembly.Location);
			BBRegistryFactory.SetRegistry(m_oRegistry);
		}

		public void Dispose()
		{
			SyneZa::AssemblyResolver.Disconnect();
			BBRegistryFactory.Reset();
			Registry.CurrentUser.DeleteSubKeyTree(m_oRegistry.Root, false);
			Directory.Delete(m_sDir, true);
		}

		// The workbook open in Excel: one sheet "Data" of 60 rows of numbers (two Letter pages).
		private string MakeXlsx()
		{
			string path = Path.Combine(m_sDir, "Budget.xlsx");
			var data = new SheetData();
			for (uint row = 1; row <= 60; row++)
				data.Append(new Row(new Cell { CellReference = "A" + row, CellValue = new CellValue(row.ToString()), DataType = CellValues.Number }) { RowIndex = row });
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

		// Excel loads the add-in with a saved workbook open, and Create PDF is pressed: the framework loads the
		// registered Excel plug-in, which takes the application and listens to its workbooks, and the plug-in's
		// ConvertToPDF stops at the converter library's licence check, with no PDF written. Past that check, the
		// plug-in's open workbook (a copy Excel saves of it) is converted into the publication sheet by sheet, and
		// saved as a PDF of its two pages.
		[Fact]
		public void CreatePdfLoadsTheExcelPluginWhichConvertsTheOpenWorkbook()
		{
			var app = new ExcelHost();
			var book = new HostWorkbook { File = MakeXlsx(), Name = "Budget.xlsx", Application = app };
			var pub = PressCreatePdf(app, book);
			var plugin = Assert.IsType<ExcelPlugin>(pub.Plugin);
			Assert.True(app.HasOpenHandler);
			Assert.Empty(Directory.GetFiles(m_sDir, "*.pdf"));
			Assert.True(book.Saved);

			string target = Path.Combine(m_sDir, "Budget.pdf");
			var jobOpts = new JobOpts(new Mirilix.Brewery.JobOptions());
			var pubDoc = new PubDoc { DistilleryDocs = new DistilleryDocuments(null, plugin.GetConversionSettings(jobOpts)) };
			var operation = new CreateExcelDocOperation(new DiskLogger(), pubDoc, plugin, jobOpts, plugin.GetActiveDoc(),
				new SheetSelection(WhatToSave.AllSheets, null, null));
			Assert.Equal(DistilleryResult.Success, operation.PerformOperation(null));
			Assert.Equal(0, pubDoc.DistilleryDocs.DoSaveAs(null, target, "Mirilix.Tests.Part003", false, true, false));

			var documents = new Documents();
			DradeZa.Document pdf = documents.Open(target, true, out Documents.DocumentOpenResultEnu result);
			Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
			try { Assert.Equal(2, pdf.Pages.Count); }
			finally { documents.Close(pdf); }
		}

		// Connects the add-in to the host with the workbook open and presses its Create PDF item, which loads the plug-in.
		private static PushbuttonPub PressCreatePdf(ExcelHost app, HostWorkbook book)
		{
			app.Bars.List.Add(new OfficeHost.Bar { Name = "Worksheet Menu Bar" });
			app.Bars.List.Add(new OfficeHost.Bar { Name = "Chart Menu Bar" });
			app.ActiveWorkbook = book;
			var addin = new SyneZaAddin();
			Array custom = new object[0];
			addin.OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);

			Assert.True(app.Bars.List[0].Items[0].Items[0].Press());

			return (PushbuttonPub)typeof(Mirilix.Office.Library.AddinShared)
				.GetField("m_oPushbuttonPub", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(addin);
		}

		// The page setup's paper is chosen from the list, where A4 is given in millimetres: the page is 210 x 297 mm in
		// points.
		[Fact]
		public void APaperSizeInMillimetresGivesThePageSizeInPoints()
		{
			var app = new ExcelHost();
			var pub = PressCreatePdf(app, new HostWorkbook { File = MakeXlsx(), Name = "Budget.xlsx", Application = app });
			var doc = (ExcelNativeDoc)pub.Plugin.GetActiveDoc();
			var setup = (ExcelPageSetup)doc.PageSetup;

			setup.Set("PlotSizeType", 1);
			setup.Set("PageOrientation", 1);
			setup.Set("MediaName", OfficePageSettings.ExcelPaperSizes.Find(m => m.ID == 9).MediaName);
			Assert.True(setup.GetPageSize(doc, out double width, out double height, out _));
			Assert.Equal(595.3, width, 1);
			Assert.Equal(841.9, height, 1);
		}
	}
}
