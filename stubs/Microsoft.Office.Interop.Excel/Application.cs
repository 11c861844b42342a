// Stand-in for the office suite's Excel API (Microsoft.Office.Interop.Excel): the host
// application object handed to an add-in, and starting Excel itself. Only the members the project's code calls.
// Excel is not installed here: creating the application (new Application(), as COM's coclass) fails as COM does for a
// class that is not registered, so no workbook is ever reached.
using Microsoft.Office.Core;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	[ComImport, Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
	public interface Application
	{
		CommandBars CommandBars { get; }
		string Version { get; }
		int Hwnd { get; }
		string ActivePrinter { get; set; }
		bool Visible { get; set; }
		Workbooks Workbooks { get; }
		Window ActiveWindow { get; }
		void Quit();
		Workbook ActiveWorkbook { get; }
		object ActiveSheet { get; }
		bool ScreenUpdating { get; set; }
		Windows Windows { get; }
		DefaultWebOptions DefaultWebOptions { get; }
		Range get_Range(object Cell1, object Cell2);
		object ExecuteExcel4Macro(string String);
		event AppEvents_WorkbookBeforePrintEventHandler WorkbookBeforePrint;
		event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
		Range ActiveCell { get; }
		event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick;
		event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
		event AppEvents_NewWorkbookEventHandler NewWorkbook;
		event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
	}

	public class ApplicationClass : Application
	{
		public ApplicationClass()
		{
			throw new COMException("Excel is not installed.", unchecked((int)0x80040154));
		}

		public CommandBars CommandBars => null;
		public string Version => null;
		public int Hwnd => 0;
		public string ActivePrinter { get; set; }
		public bool Visible { get; set; }
		public Workbooks Workbooks => null;
		public Window ActiveWindow => null;
		public void Quit() { }
		public Workbook ActiveWorkbook => null;
		public object ActiveSheet => null;
		public bool ScreenUpdating { get; set; }
		public Windows Windows => null;
		public DefaultWebOptions DefaultWebOptions => null;
		public Range get_Range(object Cell1, object Cell2) => null;
		public object ExecuteExcel4Macro(string String) => null;
		public event AppEvents_WorkbookBeforePrintEventHandler WorkbookBeforePrint { add { } remove { } }
		public event AppEvents_WorkbookActivateEventHandler WorkbookActivate { add { } remove { } }
		public Range ActiveCell => null;
		public event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick { add { } remove { } }
		public event AppEvents_WorkbookOpenEventHandler WorkbookOpen { add { } remove { } }
		public event AppEvents_NewWorkbookEventHandler NewWorkbook { add { } remove { } }
		public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave { add { } remove { } }
	}

	public interface Window
	{
		bool FreezePanes { get; set; }
		int SplitColumn { get; set; }
		int SplitRow { get; set; }
		bool Split { get; set; }
		XlWindowView View { get; set; }
		Sheets SelectedSheets { get; }
		Range RangeSelection { get; }
		bool Visible { get; set; }
		string Caption { get; set; }
	}

	public interface Windows : IEnumerable
	{
		int Count { get; }
		Window this[object Index] { get; }
	}

	public interface DefaultWebOptions
	{
		bool UpdateLinksOnSave { get; set; }
	}

	public enum XlWindowView
	{
		xlNormalView = 1,
		xlNormal = 1,
		xlPageBreakPreview = 2
	}
}
