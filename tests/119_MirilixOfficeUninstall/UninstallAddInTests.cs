using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Mirilix.Office.Uninstall;
using Xunit;

namespace Mirilix.Tests.OfficeUninstall
{
	// The host example: plays the office program that loads the uninstall add-in. Its objects
	// implement the office API stand-ins and expose CommandBars, Item and Version as real public
	// members, since the add-in reaches them by late binding.
	public class HostControl : CommandBarPopup
	{
		public HostBar Bar; public MsoControlType Type; public string Tag { get; set; } public object DeletedWith;
		public string Caption { get; set; } public bool Visible { get; set; }
		public void Delete(object Temporary) { DeletedWith = Temporary; Bar.Controls.Remove(this); }
		CommandBarControls CommandBarPopup.Controls => null; // the stand-in's popup also lists its controls; unused here
	}

	public class HostBar : CommandBar
	{
		public HostBars Bars; public string Name; public List<HostControl> Controls = new List<HostControl>();
		public HostBar Add(MsoControlType type, string tag)
		{
			Controls.Add(new HostControl { Bar = this, Type = type, Tag = tag });
			return this;
		}
		public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
			=> Controls.FirstOrDefault(c => (Type == System.Type.Missing || (MsoControlType)Type == c.Type)
				&& (Tag == System.Type.Missing || (string)Tag == c.Tag));
		public void Delete() => Bars.List.Remove(this);
		CommandBarControls CommandBar.Controls => null; // the stand-in's bar also lists its controls and shows; unused here
		public bool Visible { get; set; }
		public int Left { get; set; } public int Top { get; set; } public MsoBarPosition Position { get; set; } public int RowIndex { get; set; } // the stand-in's bar also has its place; unused here
	}

	public class HostBars : CommandBars
	{
		public List<HostBar> List = new List<HostBar>();
		public HostBar Add(string name) { var b = new HostBar { Bars = this, Name = name }; List.Add(b); return b; }
		// Like the office programs, an unknown bar name is an error.
		public CommandBar this[object Index] => List.FirstOrDefault(b => b.Name == (string)Index)
			?? throw new ArgumentException("No command bar named " + Index);
		public IEnumerable<string> Tags => List.SelectMany(b => b.Controls.Select(c => b.Name + "/" + c.Tag));
		CommandBar CommandBars.Add(object Name, object Position, object MenuBar, object Temporary) => Add((string)Name); // the stand-in's bars also add and find; FindControl unused here
		CommandBarControl CommandBars.FindControl(object Type, object Id, object Tag, object Visible) => null;
	}

	public class WordHost : Microsoft.Office.Interop.Word.Application
	{
		public CommandBars CommandBars { get; set; }
		public string Version { get; set; }
		// Word's documents, options and dialogs are not reached here.
		public Microsoft.Office.Interop.Word.Documents Documents => null; public Microsoft.Office.Interop.Word.Options Options => null; public Microsoft.Office.Interop.Word.Dialogs Dialogs => null;
		public string ActivePrinter { get; set; } public bool ScreenUpdating { get; set; } public Microsoft.Office.Interop.Word.WdAlertLevel DisplayAlerts { get; set; }
		public Microsoft.Office.Interop.Word.Window ActiveWindow => null;
		public Microsoft.Office.Interop.Word.Document ActiveDocument { get; set; }
		public Microsoft.Office.Interop.Word.Selection Selection => null; public Microsoft.Office.Interop.Word.RecentFiles RecentFiles => null;
		public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
	}

	public class ExcelHost : Microsoft.Office.Interop.Excel.Application
	{
		public CommandBars CommandBars { get; set; }
		public string Version { get; set; }
		public int Hwnd => 0; public string ActivePrinter { get => ""; set { } } // the stand-in's application also has these; unused here
		public bool Visible { get; set; } public Microsoft.Office.Interop.Excel.Workbooks Workbooks => null; public Microsoft.Office.Interop.Excel.Window ActiveWindow => null; public void Quit() { }
		public event Microsoft.Office.Interop.Excel.AppEvents_WorkbookBeforePrintEventHandler WorkbookBeforePrint { add { } remove { } }
		public event Microsoft.Office.Interop.Excel.AppEvents_WorkbookActivateEventHandler WorkbookActivate { add { } remove { } }
		public Microsoft.Office.Interop.Excel.Range ActiveCell => null;
		public event Microsoft.Office.Interop.Excel.AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick { add { } remove { } }
		public Microsoft.Office.Interop.Excel.Workbook ActiveWorkbook => null; public object ActiveSheet => null; public bool ScreenUpdating { get; set; }
		public Microsoft.Office.Interop.Excel.Windows Windows => null; public Microsoft.Office.Interop.Excel.DefaultWebOptions DefaultWebOptions => null;
		public Microsoft.Office.Interop.Excel.Range get_Range(object Cell1, object Cell2) => null; public object ExecuteExcel4Macro(string String) => null;
		public event Microsoft.Office.Interop.Excel.AppEvents_WorkbookOpenEventHandler WorkbookOpen { add { } remove { } }
		public event Microsoft.Office.Interop.Excel.AppEvents_NewWorkbookEventHandler NewWorkbook { add { } remove { } }
		public event Microsoft.Office.Interop.Excel.AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave { add { } remove { } }
	}

	public class OutlookHost : Microsoft.Office.Interop.Outlook.Application, Microsoft.Office.Interop.Outlook.Explorer
	{
		public CommandBars CommandBars { get; set; }
		public string Version { get; set; }
		public Microsoft.Office.Interop.Outlook.Explorer ActiveExplorer() => this;
		public Microsoft.Office.Interop.Outlook.NameSpace Session => null; // the stand-in's explorer also has its session and quit event; unused here
		public object ActiveWindow() => this; public Microsoft.Office.Interop.Outlook.Selection Selection => null; public Microsoft.Office.Interop.Outlook.MAPIFolder CurrentFolder => null;
		public event Microsoft.Office.Interop.Outlook.ApplicationEvents_11_QuitEventHandler Quit { add { } remove { } }
	}

	[Collection("Assembly resolvers")]
	public class UninstallAddInTests
	{
		const string AddinKey = @"SOFTWARE\Microsoft\Office\{0}\Addins\Mirilix.Office.Uninstall";
		const string InstallRoot = @"Software\Microsoft\Office\{0}\Common\InstallRoot";

		static void Connect(object host)
		{
			Array custom = new object[0];
			new UninstallClass().OnConnection(host, Extensibility.ext_ConnectMode.ext_cm_Startup, null, ref custom);
		}

		static bool KeyExists(string app)
		{
			using (var k = Registry.LocalMachine.OpenSubKey(string.Format(AddinKey, app))) return k != null;
		}

		// Registers the add-in key of each app and an Office install folder for the version,
		// holding a config file of each app; runs the test; removes all of it again.
		static void WithOffice(string version, Action<string> test)
		{
			string[] apps = { "Word", "Excel", "PowerPoint", "Outlook" };
			string folder = Path.Combine(Path.GetTempPath(), "office-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				foreach (var app in apps) Registry.LocalMachine.CreateSubKey(string.Format(AddinKey, app)).Close();
				using (var k = Registry.LocalMachine.CreateSubKey(string.Format(InstallRoot, version)))
					k.SetValue("Path", folder);
				foreach (var exe in new[] { "WINWORD", "EXCEL", "POWERPNT", "OUTLOOK" })
					File.WriteAllText(Path.Combine(folder, exe + ".EXE.CONFIG"), "<configuration/>");
				test(folder);
			}
			finally
			{
				foreach (var app in apps) DeleteWithEmptyParents(string.Format(AddinKey, app));
				DeleteWithEmptyParents(string.Format(InstallRoot, version));
				Directory.Delete(folder, true);
			}
		}

		// Deletes the key, then each parent up to SOFTWARE\Microsoft\Office that is left empty.
		static void DeleteWithEmptyParents(string key)
		{
			Registry.LocalMachine.DeleteSubKey(key, false);
			for (key = Path.GetDirectoryName(key.Replace('\\', '/')); key.Split('/').Length > 3; key = Path.GetDirectoryName(key))
				using (var k = Registry.LocalMachine.OpenSubKey(key.Replace('/', '\\')))
					if (k == null || k.SubKeyCount > 0 || k.ValueCount > 0) break;
					else Registry.LocalMachine.DeleteSubKey(key.Replace('/', '\\'), false);
		}

		[Fact]
		public void WordLoadingTheAddInRemovesMenuToolbarsRegistrationAndConfig()
		{
			WithOffice("11.0", folder =>
			{
				var bars = new HostBars();
				bars.Add("Menu Bar").Add(MsoControlType.msoControlPopup, "Mirilix Menu0").Add(MsoControlType.msoControlPopup, "Other Menu");
				bars.Add("Mirilix"); bars.Add("Mirilix"); bars.Add("Standard");
				var menu = ((HostBar)bars["Menu Bar"]).Controls[0];

				Connect(new WordHost { CommandBars = bars, Version = "11.0" });

				Assert.Equal(new[] { "Menu Bar", "Standard" }, bars.List.Select(b => b.Name));
				Assert.Equal(new[] { "Menu Bar/Other Menu" }, bars.Tags);
				Assert.Equal(false, menu.DeletedWith);
				Assert.False(KeyExists("Word"));
				Assert.True(KeyExists("Excel") && KeyExists("PowerPoint") && KeyExists("Outlook"));
				Assert.False(File.Exists(Path.Combine(folder, "WINWORD.EXE.CONFIG")));
				Assert.True(File.Exists(Path.Combine(folder, "EXCEL.EXE.CONFIG")));
			});
		}

		[Fact]
		public void ExcelClearsBothMenuBarsButKeepsConfigOfUnknownOfficeVersion()
		{
			WithOffice("11.0", folder =>
			{
				var bars = new HostBars();
				bars.Add("Worksheet Menu Bar").Add(MsoControlType.msoControlPopup, "Mirilix Menu0").Add(MsoControlType.msoControlPopup, "Mirilix Menu1");
				bars.Add("Chart Menu Bar").Add(MsoControlType.msoControlPopup, "Mirilix Menu1");

				// Office 2007 ("12.0") is no version whose install folder the add-in knows.
				Connect(new ExcelHost { CommandBars = bars, Version = "12.0" });

				Assert.Equal(new[] { "Worksheet Menu Bar/Mirilix Menu1" }, bars.Tags);
				Assert.False(KeyExists("Excel"));
				Assert.True(KeyExists("Word"));
				Assert.True(File.Exists(Path.Combine(folder, "EXCEL.EXE.CONFIG")));
			});
		}

		[Fact]
		public void OutlookUsesTheExplorersBarsAndItsOwnKeyAndConfig()
		{
			WithOffice("9.0", folder =>
			{
				var bars = new HostBars();
				bars.Add("Menu Bar").Add(MsoControlType.msoControlPopup, "Mirilix Menu0");
				bars.Add("Mirilix");

				Connect(new OutlookHost { CommandBars = bars, Version = "9.0" });

				Assert.Equal(new[] { "Menu Bar" }, bars.List.Select(b => b.Name));
				Assert.Empty(bars.Tags);
				Assert.False(KeyExists("Outlook"));
				Assert.True(KeyExists("Word"));
				Assert.False(File.Exists(Path.Combine(folder, "OUTLOOK.EXE.CONFIG")));
				Assert.True(File.Exists(Path.Combine(folder, "WINWORD.EXE.CONFIG")));
			});
		}
	}
}
