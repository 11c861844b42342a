extern alias SyneZa;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using SyneZa::Mirilix.SyneZa;
using Xunit;

namespace Mirilix.Tests.Part002
{
	/// <summary>
	/// The host example for the office add-ins: it plays the office program that loads an add-in. Its objects implement
	/// the office API stand-ins and expose CommandBars, Item, Version and Caption as public members, since the add-in
	/// reaches them by late binding.
	/// </summary>
	public class OfficeHost
	{
		public class Button : CommandBarButton, CommandBarPopup
		{
			public MsoControlType Type;
			public List<Button> Items = new List<Button>();
			public string Tag { get; set; }
			public string Caption { get; set; }
			public string TooltipText { get; set; }
			public bool Visible { get; set; }
			public bool BeginGroup { get; set; }
			public MsoButtonStyle Style { get; set; }
			public int FaceId { get; set; }
			public stdole.IPictureDisp Picture { get; set; }
			public stdole.IPictureDisp Mask { get; set; }
			public event _CommandBarButtonEvents_ClickEventHandler Click;
			public void PasteFace() { }
			public void Delete(object Temporary) { }
			public CommandBarControls Controls => new Controls(Items);
			public bool Press() { bool cancel = false; Click?.Invoke(this, ref cancel); return Click != null; }
		}

		public class Controls : CommandBarControls
		{
			readonly List<Button> _items;
			public Controls(List<Button> items) { _items = items; }
			public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
			{
				var b = new Button { Type = (MsoControlType)Type };
				_items.Add(b);
				return b;
			}
			public IEnumerator GetEnumerator() => _items.ToList().GetEnumerator();
		}

		public class Bar : CommandBar
		{
			public string Name;
			public List<Button> Items = new List<Button>();
			public CommandBarControls Controls => new Controls(Items);
			public bool Visible { get; set; }
			public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive) => null;
			public void Delete() { }
			public int Left { get; set; } public int Top { get; set; } public MsoBarPosition Position { get; set; } public int RowIndex { get; set; } // the stand-in's bar also has its place; unused here
		}

		public class Bars : CommandBars
		{
			public readonly List<Bar> List = new List<Bar>();
			// Like the office programs, an unknown bar name is an error; Add makes a toolbar.
			public CommandBar this[object Index] => List.FirstOrDefault(b => b.Name == (string)Index)
				?? throw new ArgumentException("No command bar named " + Index);
			public CommandBar Add(object Name, object Position, [System.Runtime.InteropServices.Optional] object MenuBar, object Temporary)
			{
				var bar = new Bar { Name = (string)Name };
				List.Add(bar);
				return bar;
			}
			public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible) => null;
		}

		public class RibbonControl : IRibbonControl
		{
			public string Id { get; set; }
			public object Context => null;
			public string Tag => null;
		}
	}

	public class ExcelHost : Microsoft.Office.Interop.Excel.Application
	{
		public OfficeHost.Bars Bars = new OfficeHost.Bars();
		public CommandBars CommandBars => Bars;
		public string Version { get; set; } = "11.0";
		public string Caption { get; set; } = "Book1 - Excel";
		public int Hwnd => 0x1234;
		public string ActivePrinter { get; set; } = "Mirilix PDF on Ne00:";
		public event AppEvents_WorkbookBeforePrintEventHandler WorkbookBeforePrint;
		public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
		public bool Print(Workbook wb) { bool cancel = false; WorkbookBeforePrint?.Invoke(wb, ref cancel); return WorkbookBeforePrint != null; }
		public bool HasActivateHandler => WorkbookActivate != null;
		// Excel's workbooks and windows are not reached here.
		public bool Visible { get; set; } public Workbooks Workbooks => null; public Window ActiveWindow => null; public void Quit() { }
		public Workbook ActiveWorkbook { get; set; }
		public Range ActiveCell => null; public event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick { add { } remove { } }
		public object ActiveSheet => null; public bool ScreenUpdating { get; set; } public Microsoft.Office.Interop.Excel.Windows Windows => null; public DefaultWebOptions DefaultWebOptions { get; } = new WebOptions();
		public Range get_Range(object Cell1, object Cell2) => null; public object ExecuteExcel4Macro(string String) => null;
		public event AppEvents_WorkbookOpenEventHandler WorkbookOpen; public event AppEvents_NewWorkbookEventHandler NewWorkbook;
		public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
		public bool HasOpenHandler => WorkbookOpen != null && NewWorkbook != null && WorkbookBeforeSave != null;
	}

	public class WebOptions : DefaultWebOptions
	{
		public bool UpdateLinksOnSave { get; set; } = true;
	}

	public class HostWorkbook : Workbook, Sheets, Worksheet, PageSetup
	{
		public readonly Dictionary<object, object> Quality = new Dictionary<object, object> { { 1, 0.0 }, { 2, 600.0 } };
		public bool Saved { get; set; } = true;
		public Sheets Worksheets => this;
		public IEnumerator GetEnumerator() { yield return this; }
		public PageSetup PageSetup => this;
		public object get_PrintQuality(object Index) => Quality[Index];
		// Like Excel, a changed page setup marks the workbook unsaved.
		public void set_PrintQuality(object Index, object RHS) { Quality[Index] = RHS; Saved = false; }
		// The rest of the workbook, sheet and page setup is not reached here.
		public string FullName => File; public bool ProtectStructure => false; public bool ProtectWindows => false; public object CustomDocumentProperties => null;
		public void Unprotect(object Password) { } public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
		public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties, object IgnorePrintAreas,
			object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr) { }
		public int Count => 1; public string Name { get; set; } public XlSheetVisibility Visible { get; set; } = XlSheetVisibility.xlSheetVisible;
		public Shapes Shapes => null; public Hyperlinks Hyperlinks => null; public void Activate() { } public void Calculate() { }
		public Pages Pages => null; public XlPageOrientation Orientation { get; set; } public XlPaperSize PaperSize { get; set; } public string PrintArea { get; set; }
		public double BottomMargin { get; set; } public double TopMargin { get; set; } public double RightMargin { get; set; } public double LeftMargin { get; set; }
		public double FooterMargin { get; set; } public double HeaderMargin { get; set; } public bool BlackAndWhite { get; set; } public bool PrintGridlines { get; set; }
		public XlPrintLocation PrintComments { get; set; } public XlPrintErrors PrintErrors { get; set; }
		public object Zoom { get; set; } public object FitToPagesWide { get; set; } public object FitToPagesTall { get; set; }
		// Saving a copy copies the workbook's file, as Excel writes it.
		public string File;
		public void SaveCopyAs(object Filename) { System.IO.File.Copy(File, (string)Filename, true); }
		public Microsoft.Office.Interop.Excel.Application Application { get; set; }
		public Sheets Sheets => this; public Sheets Charts => null; public Sheets DialogSheets => null; public object ActiveSheet => this; public object ActiveChart => null;
		public string Path => System.IO.Path.GetDirectoryName(File); public Names Names => null; public Microsoft.Office.Interop.Excel.Windows Windows => null; public object BuiltinDocumentProperties => null;
		public bool ReadOnlyRecommended { get; set; } public bool UpdateRemoteReferences { get; set; }
		[System.Runtime.CompilerServices.IndexerName("_Default")] public object this[object Index] => this; public object get_Item(object Index) => this; public void Select(object Replace) { }
		public int Index => 1; public Range UsedRange => null; public HPageBreaks HPageBreaks => null; public VPageBreaks VPageBreaks => null; public bool DisplayPageBreaks { get; set; }
		public Range get_Range(object Cell1, object Cell2) => null; public void Copy(object Before, object After) { } public void Delete() { }
		public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile, object Collate, object PrToFileName) { }
		public bool Draft { get; set; } public bool CenterHorizontally { get; set; } public bool CenterVertically { get; set; } public XlOrder Order { get; set; } public XlObjectSize ChartSize { get; set; }
	}

	// The add-in hooks its assembly resolver on creation; 013's resolver test must not run beside it.
	[Collection("Assembly resolvers")]
	public class SyneZaAddinTests : System.IDisposable
	{
		public SyneZaAddinTests()
		{
			// The program's start sets the core's factories (brand, logger, registry) first.
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
		}

		public void Dispose()
		{
			SyneZa::AssemblyResolver.Disconnect();
		}

		// Excel 2003 loads the add-in: it makes its toolbar and a menu (Create PDF, Settings, Batch, ...) on both main bars,
		// and hooks the print event. Printing to the PDF printer raises a print quality below 72 dpi to 2400 and
		// leaves the workbook's saved state as it was. The Create PDF menu item asks for the Excel plug-in: none is
		// registered here (003's ExcelPlugin is left out), so the command stops there without throwing.
		[Fact]
		public void ConnectBuildsToolbarAndMenusAndPreparesPrintingToThePdfPrinter()
		{
			var app = new ExcelHost();
			app.Bars.List.Add(new OfficeHost.Bar { Name = "Worksheet Menu Bar" });
			app.Bars.List.Add(new OfficeHost.Bar { Name = "Chart Menu Bar" });
			var addin = new SyneZaAddin();
			Array custom = new object[0];
			addin.OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);

			// the toolbar's three buttons (their icons are not in the add-in's resources here, so they stay unnamed)
			Assert.Equal(3, app.Bars.List[2].Items.Count);
			foreach (var bar in app.Bars.List.Take(2))
			{
				var popup = Assert.Single(bar.Items);
				Assert.Equal(MsoControlType.msoControlPopup, popup.Type);
				Assert.Equal(new[] { "Convert", "Settings", "Batch", "Log", "Help", "About" }, popup.Items.Select(b => b.Tag.Replace("MIRILIX:", "")));
				Assert.All(popup.Items, b => Assert.False(string.IsNullOrEmpty(b.Caption)));
			}
			Assert.True(app.HasActivateHandler);

			var book = new HostWorkbook();
			Assert.True(app.Print(book));
			Assert.Equal(2400.0, book.Quality[1]);
			Assert.Equal(600.0, book.Quality[2]);
			Assert.True(book.Saved);

			Assert.True(app.Bars.List[0].Items[0].Items[0].Press());

			addin.OnBeginShutdown(ref custom);
			Assert.False(app.HasActivateHandler);
			Assert.False(app.Print(book));
		}

		// Another printer: the page setup is left alone.
		[Fact]
		public void PrintingToAnotherPrinterLeavesThePageSetup()
		{
			var app = new ExcelHost { Version = "16.0", ActivePrinter = "Office Printer" };
			var addin = new SyneZaAddin();
			Array custom = new object[0];
			addin.OnConnection(app, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);
			var book = new HostWorkbook();
			Assert.True(app.Print(book));
			Assert.Equal(0.0, book.Quality[1]);
			Assert.True(book.Saved);
		}
	}
}
