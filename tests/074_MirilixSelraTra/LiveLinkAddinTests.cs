extern alias selratra;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa.Dependencies;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Office;
using Mirilix.Windows.Utilities.Dependencies;
using selratra::Mirilix.SelraTra;
using Xunit;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace Mirilix.Tests.SelraTra
{
	/// <summary>
	/// The host example for the Excel live-link add-in: Excel with one workbook of one sheet, its defined names and
	/// its custom document properties, implementing the Excel stand-in.
	/// </summary>
	public class LinkHost : Application
	{
		public class Property : DocumentProperty
		{
			public Book Owner;
			public string Name { get; set; }
			public object Value { get; set; }
			public void Delete() { Owner.Properties.Remove(this); }
		}

		public class Properties : List<Property>, DocumentProperties
		{
			public Book Owner;
			public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value, object LinkSource)
			{
				var property = new Property { Owner = Owner, Name = Name, Value = Value };
				Add(property);
				return property;
			}
		}

		public class DefinedName : Microsoft.Office.Interop.Excel.Name
		{
			public Book Owner;
			public string Name { get; set; }
			public object RefersTo { get; set; }
			public Range RefersToRange { get; set; }
			public void Delete() { Owner.DefinedNames.Remove(this); }
		}

		public class DefinedNames : List<DefinedName>, Names
		{
			// Names are looked up and added through the cells here.
			public Microsoft.Office.Interop.Excel.Name Item(object Index, object IndexLocal, object RefersTo) => null;
			public Microsoft.Office.Interop.Excel.Name Add(object Name, object RefersTo, object Visible, object MacroType, object ShortcutKey, object Category,
				object NameLocal, object RefersToLocal, object CategoryLocal, object RefersToR1C1, object RefersToR1C1Local) => null;
		}

		public class Fill : Interior
		{
			public object Color { get; set; }
			public object ColorIndex { get; set; }
		}

		public class Cell : Range
		{
			public Sheet Sheet;
			public string Address;
			public object Value2 { get; set; }
			public object NumberFormat { get; set; } = "General";
			public Range Columns => this;
			public Range Rows => this;
			public int Count => 1;
			public Worksheet Worksheet => Sheet;
			public Interior Interior { get; } = new Fill();
			public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo) => Address;
			public object Select() { Sheet.Book.Host.Selected = this; return true; }
			// The cell's layout, font and neighbours are not reached here.
			public object this[object RowIndex, object ColumnIndex] => null; public Range Cells => this; public int Row => 2; public int Column => 2;
			public object Left => 0; public object Top => 0; public object Width => 0; public object Height => 0; public object ColumnWidth { get; set; }
			public object Text => Value2?.ToString(); public object FormulaLocal { get; set; } public object HorizontalAlignment { get; set; }
			public object VerticalAlignment { get; set; } public object IndentLevel { get; set; } public Font Font => null;
			public IEnumerator GetEnumerator() { yield return this; }
			// Like Excel, a name takes letters, digits and underscores and must not start with a digit.
			public object Name
			{
				get { return Sheet.Book.DefinedNames.FirstOrDefault(n => n.RefersToRange == this); }
				set
				{
					string name = (string)value;
					if (name.Length == 0 || char.IsDigit(name[0]) || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
						throw new System.Runtime.InteropServices.COMException("That name is not valid.");
					Sheet.Book.DefinedNames.Add(new DefinedName { Owner = Sheet.Book, Name = name, RefersTo = "=" + Sheet.Name + "!" + Address, RefersToRange = this });
				}
			}
		}

		public class Sheet : Worksheet
		{
			public Book Book;
			public string Name { get; set; } = "Sheet1";
			public XlSheetVisibility Visible { get; set; } = XlSheetVisibility.xlSheetVisible;
			public void Activate() { }
			// The sheet's print settings, pictures and hyperlinks are not reached here.
			public PageSetup PageSetup => null; public Shapes Shapes => null; public Hyperlinks Hyperlinks => null; public void Calculate() { }
			public Application Application => Book.Host; public int Index => 1; public Names Names => null; public Range UsedRange => null;
			public HPageBreaks HPageBreaks => null; public VPageBreaks VPageBreaks => null; public bool DisplayPageBreaks { get; set; }
			public Range get_Range(object Cell1, object Cell2) => null; public void Copy(object Before, object After) { } public void Delete() { }
			public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile, object Collate,
				object PrToFileName) { }
		}

		public class Book : Workbook, Sheets
		{
			public LinkHost Host;
			public readonly Properties Properties = new Properties();
			public readonly DefinedNames DefinedNames = new DefinedNames();
			public readonly List<Sheet> SheetList = new List<Sheet>();
			public Book() { Properties.Owner = this; }
			public string FullName { get; set; }
			public object CustomDocumentProperties => Properties;
			public Names Names => DefinedNames;
			public Sheets Sheets => this;
			public Sheets Worksheets => this;
			public int Count => SheetList.Count;
			public IEnumerator GetEnumerator() => SheetList.GetEnumerator();
			public bool Saved { get; set; }
			// Protection, export and closing are not reached here.
			public bool ProtectStructure => false; public bool ProtectWindows => false; public void Unprotect(object Password) { }
			public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties, object IgnorePrintAreas,
				object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr) { }
			public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
			// The workbook's other sheets, windows and document properties are not reached here.
			public Application Application => Host; public Sheets Charts => null; public Sheets DialogSheets => null; public object ActiveSheet => SheetList[0];
			public object ActiveChart => null; public string Name => System.IO.Path.GetFileName(FullName); public string Path => System.IO.Path.GetDirectoryName(FullName);
			public Microsoft.Office.Interop.Excel.Windows Windows => null; public object BuiltinDocumentProperties => null; public bool ReadOnlyRecommended { get; set; }
			public bool UpdateRemoteReferences { get; set; } public void SaveCopyAs(object Filename) { }
			object Sheets.this[object Index] => SheetList[(int)Index - 1]; public object get_Item(object Index) => SheetList[(int)Index - 1]; public void Select(object Replace) { }
		}

		public Book Workbook;
		public Cell Selected;

		public LinkHost(string pFullName)
		{
			Workbook = new Book { Host = this, FullName = pFullName };
			var sheet = new Sheet { Book = Workbook };
			Workbook.SheetList.Add(sheet);
			Selected = new Cell { Sheet = sheet, Address = "B2" };
		}

		public string Version => "16.0";
		public Workbook ActiveWorkbook => Workbook;
		public Range ActiveCell => Selected;
		public event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick;
		public event AppEvents_WorkbookBeforePrintEventHandler WorkbookBeforePrint { add { } remove { } }
		public event AppEvents_WorkbookActivateEventHandler WorkbookActivate { add { } remove { } }
		public event AppEvents_WorkbookOpenEventHandler WorkbookOpen { add { } remove { } }
		public event AppEvents_NewWorkbookEventHandler NewWorkbook { add { } remove { } }
		public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave { add { } remove { } }
		public object ActiveSheet => Selected.Sheet; public bool ScreenUpdating { get; set; } public Microsoft.Office.Interop.Excel.Windows Windows => null;
		public DefaultWebOptions DefaultWebOptions => null; public Range get_Range(object Cell1, object Cell2) => null; public object ExecuteExcel4Macro(string String) => null;
		public void RightClick() { bool cancel = false; SheetBeforeRightClick?.Invoke(Selected.Sheet, Selected, ref cancel); }
		// Excel's bars, windows and printing are not reached here.
		public CommandBars CommandBars => null; public int Hwnd => 0; public string ActivePrinter { get; set; } public bool Visible { get; set; }
		public Workbooks Workbooks => null; public Window ActiveWindow => null; public void Quit() { }
	}

	// The add-in hooks its assembly resolver on creation; 013's resolver test must not run beside it.
	[Collection("Assembly resolvers")]
	public class LiveLinkAddinTests : IDisposable
	{
		private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "selratra-" + Guid.NewGuid().ToString("N"));

		public LiveLinkAddinTests()
		{
			WinUtilitiesFactory.Create(true);
			WinPDFFactoryBase.Create(true);
			Directory.CreateDirectory(m_sDir);
		}

		public void Dispose()
		{
			selratra::AssemblyResolver.Disconnect();
			Directory.Delete(m_sDir, true);
		}

		private class RibbonControl : IRibbonControl
		{
			public string Id { get; set; }
			public object Context => null;
			public string Tag => null;
		}

		/// <summary>Runs a command of the add-in; pDriver works the dialog it opens, as the user would.</summary>
		private static void Press(CalriTia pAddin, string pId, Action<Form> pDriver = null)
		{
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal);
				if (dialog != null && pDriver != null)
				{
					timer.Stop();
					pDriver(dialog);
				}
			};
			timer.Start();
			pAddin.DoExcelLiveLinkAction(new RibbonControl { Id = pId });
			timer.Dispose();
		}

		private static T Find<T>(Form pForm, string pName) where T : System.Windows.Forms.Control
		{
			return (T)pForm.Controls.Find(pName, true).Single();
		}

		// Excel opens a workbook that keeps a file set of one PDF and loads the add-in. The user right-clicks B2 and
		// creates a link there: the link dialog names the cell after the total chosen ("Area" and the resources'
		// "Field total", spaces dropped); the workbook keeps the link's GUID, the cell name and the links XML that
		// Revu reads. The link list shows it on its sheet and cell; Delete removes it from the workbook and the XML.
		[Fact]
		public void CreateListAndRemoveALinkInTheHostsWorkbook()
		{
			string pdf = SamplePdf.Write(Path.Combine(m_sDir, "plan.pdf"), new[]
			{
				"<< /Type /Catalog /Pages 2 0 R >>",
				"<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
				"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
			});
			string bookName = "g17b-" + Guid.NewGuid().ToString("N");
			string linksFile = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBUserData), "Excel",
				ExcelUtil.LINKS_IDENTIFIER + "_" + bookName + ".xml");
			var host = new LinkHost(Path.Combine(m_sDir, bookName + ".xlsx"));
			var properties = host.Workbook.Properties;
			properties.Add("BbFileSetGUID", false, MsoDocProperties.msoPropertyTypeString, "fs-1", null);
			properties.Add("BbLiveLinksXml|0", false, MsoDocProperties.msoPropertyTypeString,
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><QuantityLinks Version=\"3\"><Links /><Filesets><Fileset FilesetGuid=\"fs-1\">" +
				"<File PdfPath=\"" + pdf + "\" PageRange=\"1|\" /></Fileset></Filesets><Guids><Guid PdfPath=\"" + pdf + "\" PdfGUID=\"pdf-1\" /></Guids></QuantityLinks>", null);
			try
			{
				// Excel is the running Excel the add-in finds, and loads the add-in.
				NorveRelAPIManager.ExcelApplication = host;
				var addin = new CalriTia();
				Array custom = new object[0];
				addin.OnConnection(host, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);
				Assert.True(File.Exists(linksFile));
				Assert.Equal(pdf, Assert.Single(NorveRelAPIManager.WorkbookPdfFiles).UNCFilename);

				host.RightClick();
				Assert.True(addin.GetVisible(new RibbonControl { Id = "BbLinkSubMenu" }));
				Assert.True(addin.GetVisible(new RibbonControl { Id = "BbCreateLink" }));

				Press(addin, "BbCreateLink", dialog =>
				{
					var measure = Find<ComboBox>(dialog, "comboBoxMeasureType");
					measure.SelectedIndex = measure.Items.IndexOf("Area");
					Find<Button>(dialog, "buttonOK").PerformClick();
				});

				BbLiveLinkItem link = Assert.Single(NorveRelAPIManager.LiveLinks);
				Assert.Equal("AreaFieldtotal1", link.CellName);
				Assert.Equal("Area", link.MeasureType);
				Assert.Equal("fs-1", link.FileSetGUID);
				Assert.Equal("AreaFieldtotal1", ((LinkHost.DefinedName)host.Selected.Name).Name);
				Assert.Equal(link.LinkGUID, properties.Single(p => p.Name == "BbLiveLink|AreaFieldtotal1").Value);
				string keptXml = string.Concat(properties.Where(p => p.Name.StartsWith("BbLiveLinksXml|")).Select(p => p.Value));
				Assert.Contains("LinkGUID=\"" + link.LinkGUID + "\"", keptXml);
				Assert.Contains("CellName=\"AreaFieldtotal1\"", File.ReadAllText(linksFile));

				// Revu measures the link in the PDF and writes its data; resuming the links reads it into the cell
				// (the units, which the links preferences show by default, in its number format).
				Assert.Contains(ExcelUtil.GetLinkItemsToUpdate(pdf, "fs-1"), l => l.LinkGUID == link.LinkGUID);
				Assert.Equal(string.Empty, ExcelUtil.UpdateLinkData(pdf, new Dictionary<string, ExcelUtil.DataItem>
					{ { link.LinkGUID, new ExcelUtil.DataItem("12.5", "sf", 2) } }));
				host.RightClick();
				Assert.True(addin.GetVisible(new RibbonControl { Id = "BbDisconnected" }));
				Press(addin, "BbDisconnected");
				Assert.Equal(12.5, host.Selected.Value2);
				Assert.Equal("General\" sf\"", host.Selected.NumberFormat);
				Assert.Equal("True", properties.Single(p => p.Name == "BbLiveRefresh").Value);

				Assert.True(addin.GetVisible(new RibbonControl { Id = "BbRemoveLink" }));
				Assert.False(addin.GetVisible(new RibbonControl { Id = "BbCreateLink" }));

				string[] listed = null;
				Press(addin, "BbManageLinks", dialog =>
				{
					ListViewItem row = Find<ListView>(dialog, "listViewLiveLinks").Items.Cast<ListViewItem>().Single();
					listed = row.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(c => c.Text).ToArray();
					Find<Button>(dialog, "buttonOK").PerformClick();
				});
				Assert.Equal(new[] { "AreaFieldtotal1", "B2", "Sheet1", "Area" }, listed);

				Press(addin, "BbRemoveLink");
				Assert.Empty(NorveRelAPIManager.LiveLinks);
				Assert.Null(host.Selected.Name);
				Assert.DoesNotContain(properties, p => p.Name.StartsWith("BbLiveLink|"));
				Assert.DoesNotContain(link.LinkGUID, string.Concat(properties.Where(p => p.Name.StartsWith("BbLiveLinksXml|")).Select(p => p.Value)));
				Assert.DoesNotContain(link.LinkGUID, File.ReadAllText(linksFile));

				addin.OnBeginShutdown(ref custom);
				addin.OnDisconnection(Extensibility.ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
			}
			finally
			{
				foreach (PageRangeLiteDocItem item in NorveRelAPIManager.WorkbookPdfFiles.ToList())
				{
					NorveRelAPIManager.CloseWorkbookDocument(item, false);
				}
				NorveRelAPIManager.ExcelApplication = null;
				File.Delete(linksFile);
			}
		}
	}
}
