extern alias SyneZa;
extern alias SyneZa003;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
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
using Excel = Microsoft.Office.Interop.Excel;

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

		// A workbook with a chart sheet, opened from a folder where Excel cannot save a copy beside it: the links are
		// recolored on a new workbook that the selected chart sheet is copied into, and plotting goes on from there.
		[Fact]
		public void AChartSheetIsCopiedIntoANewWorkbookWhenNoCopyCanBeSavedBesideTheWorkbook()
		{
			var app = new BooksHost();
			var book = new ChartedWorkbook { File = MakeXlsx(), Name = "Budget.xlsx", Application = app };
			var pub = PressCreatePdf(app, book);
			var doc = (ExcelNativeDoc)pub.Plugin.GetActiveDoc();

			pub.Plugin.GlobalConversionSettings.SetString("TransferHyperlinks", "1");   // the option to transfer hyperlinks is on
			doc.DoColorHyperlinks(new PubDoc(), new[] { "Chart1" }, false);

			var added = Assert.Single(app.Added);
			Assert.Same(added, doc.ExcelDoc);
			var copy = Assert.IsType<ChartSheet>(Assert.Single(added.List));
			Assert.Equal("Chart1", copy.Name);
			Assert.NotSame(book.Chart, copy);
		}

		// Excel's sheet collections: 1-based, by number or by name; anything else is Excel's "invalid index".
		private sealed class SheetList : Microsoft.Office.Interop.Excel.Sheets
		{
			readonly List<object> m_oAll;
			readonly Func<object, bool> m_fKind;
			public SheetList(List<object> all, Func<object, bool> kind) { m_oAll = all; m_fKind = kind; }
			List<object> Items => m_oAll.Where(m_fKind).ToList();
			public int Count => Items.Count;
			[System.Runtime.CompilerServices.IndexerName("_Default")] public object this[object Index] => get_Item(Index);
			public object get_Item(object Index)
			{
				object sheet = Index is int i ? (i >= 1 && i <= Count ? Items[i - 1] : null)
					: Items.FirstOrDefault(s => (s is Excel.Worksheet w ? w.Name : ((Excel.Chart)s).Name) == (string)Index);
				return sheet ?? throw new COMException("Invalid index.", unchecked((int)0x8002000B));
			}
			public void Select(object Replace) { }
			public IEnumerator GetEnumerator() => Items.GetEnumerator();
		}

		// A chart sheet: a copy is put after the sheet given, in that sheet's workbook.
		private sealed class ChartSheet : Excel.Chart
		{
			public string Name { get; set; }
			public Excel.PageSetup PageSetup => null; public Excel.Hyperlinks Hyperlinks => null; public void Activate() { }
			public void Copy(object Before, object After)
			{
				var after = (BlankSheet)After;
				after.Owner.Insert(after.Owner.IndexOf(after) + 1, new ChartSheet { Name = Name });
			}
			public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile, object Collate, object PrToFileName) { }
		}

		// The blank worksheet a new workbook starts with.
		private sealed class BlankSheet : HostWorkbook, Excel.Worksheet
		{
			public List<object> Owner;
			public new void Delete() { Owner.Remove(this); }
		}

		// A workbook made by Workbooks.Add: one blank worksheet, one window.
		private sealed class NewWorkbook : HostWorkbook, Excel.Workbook
		{
			public readonly List<object> List = new List<object>();
			public NewWorkbook() { List.Add(new BlankSheet { Name = "Sheet1", Owner = List }); }
			public new Excel.Sheets Sheets => new SheetList(List, s => true);
			public new Excel.Sheets Worksheets => new SheetList(List, s => s is Excel.Worksheet);
			public new Excel.Sheets Charts => new SheetList(List, s => s is Excel.Chart);
			public new Excel.Sheets DialogSheets => new SheetList(List, s => s is Excel.DialogSheet);
			public new Excel.Windows Windows { get; } = new BookWindows();
		}

		private sealed class BookWindows : Excel.Windows, Excel.Window
		{
			public int Count => 1; public Excel.Window this[object Index] => this; public IEnumerator GetEnumerator() { yield return this; }
			public bool Visible { get; set; } = true; public string Caption { get; set; } = "Book2";
			public bool FreezePanes { get; set; } public int SplitColumn { get; set; } public int SplitRow { get; set; } public bool Split { get; set; }
			public Excel.XlWindowView View { get; set; } public Excel.Sheets SelectedSheets => null; public Excel.Range RangeSelection => null;
		}

		// The open workbook: its data worksheet and a chart sheet; its folder takes no copy.
		private sealed class ChartedWorkbook : HostWorkbook, Excel.Workbook
		{
			public readonly ChartSheet Chart = new ChartSheet { Name = "Chart1" };
			public new Excel.Sheets Sheets => new SheetList(new List<object> { this, Chart }, s => true);
			public new void SaveCopyAs(object Filename) { throw new COMException("Microsoft Excel cannot access the file.", unchecked((int)0x800A03EC)); }
		}

		// The Excel that adds new workbooks.
		private sealed class BooksHost : ExcelHost, Excel.Application, Excel.Workbooks
		{
			public readonly List<NewWorkbook> Added = new List<NewWorkbook>();
			public new Excel.Workbooks Workbooks => this;
			public Excel.Workbook Add(object Template) { var book = new NewWorkbook { Application = this }; Added.Add(book); return book; }
			public Excel.Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
				object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru,
				object Local, object CorruptLoad) => throw new COMException("Not found.");
			public IEnumerator GetEnumerator() => Added.GetEnumerator();
		}
	}
}
