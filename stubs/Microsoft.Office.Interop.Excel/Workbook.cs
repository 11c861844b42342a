// Stand-in for the office suite's Excel API (Microsoft.Office.Interop.Excel): a workbook, its worksheets and their
// page setup, and the application events an add-in subscribes to. Only the members the project's add-ins read.
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
	public delegate void AppEvents_WorkbookBeforePrintEventHandler(Workbook Wb, ref bool Cancel);

	public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);

	public interface Workbook
	{
		bool Saved { get; set; }
		Sheets Worksheets { get; }
	}

	public interface Sheets : IEnumerable
	{
	}

	public interface Worksheet
	{
		PageSetup PageSetup { get; }
	}

	public interface PageSetup
	{
		object get_PrintQuality(object Index);
		void set_PrintQuality(object Index, object RHS);
	}
}
