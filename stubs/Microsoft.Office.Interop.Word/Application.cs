// Stand-in for the office suite's Word API (Microsoft.Office.Interop.Word): the host
// application object handed to an add-in, and the options, dialogs and alert levels of Word. Only the members the project's add-ins read,
// with the API's enum values.
using Microsoft.Office.Core;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
	[ComImport, Guid("00020970-0000-0000-C000-000000000046")]
	public interface _Application
	{
		CommandBars CommandBars { get; }
		string Version { get; }
		Documents Documents { get; }
		Options Options { get; }
		Dialogs Dialogs { get; }
		string ActivePrinter { get; set; }
		bool ScreenUpdating { get; set; }
		WdAlertLevel DisplayAlerts { get; set; }
		Window ActiveWindow { get; }
		Document ActiveDocument { get; }
		Selection Selection { get; }
		RecentFiles RecentFiles { get; }
		void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
	}

	[ComImport, Guid("00020970-0000-0000-C000-000000000046")]
	public interface Application : _Application
	{
	}

	public interface Options
	{
		WdMeasurementUnits MeasurementUnit { get; }
		bool MapPaperSize { get; set; }
		bool PrintBackground { get; set; }
	}

	public interface RecentFiles : System.Collections.IEnumerable
	{
		int Count { get; }
		RecentFile this[int Index] { get; }
	}

	public interface RecentFile
	{
		string Name { get; }
		string Path { get; }
		void Delete();
	}

	public interface Dialogs
	{
		Dialog this[WdWordDialog Index] { get; }
	}

	public interface Dialog
	{
	}

	public enum WdMeasurementUnits
	{
		wdInches = 0,
		wdCentimeters = 1,
		wdMillimeters = 2,
		wdPoints = 3,
		wdPicas = 4
	}

	public enum WdWordDialog
	{
		wdDialogFilePrintSetup = 97
	}

	public enum WdAlertLevel
	{
		wdAlertsNone = 0,
		wdAlertsAll = -1,
		wdAlertsMessageBox = -2
	}
}

namespace Microsoft.Office.Interop.Word
{
	/// <summary>Starts Word: Word is not installed here, so creating it fails as COM does for a class that is not
	/// registered, and no member is ever reached.</summary>
	public class ApplicationClass : Application
	{
		public ApplicationClass()
		{
			throw new System.Runtime.InteropServices.COMException("Word is not installed.", unchecked((int)0x80040154));
		}

		public CommandBars CommandBars => null;
		public string Version => null;
		public Documents Documents => null;
		public Options Options => null;
		public Dialogs Dialogs => null;
		public string ActivePrinter { get; set; }
		public bool ScreenUpdating { get; set; }
		public WdAlertLevel DisplayAlerts { get; set; }
		public Window ActiveWindow => null;
		public Document ActiveDocument => null;
		public Selection Selection => null;
		public RecentFiles RecentFiles => null;
		public bool Visible { get; set; }
		public MsoAutomationSecurity AutomationSecurity { get; set; }
		public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
	}
}
