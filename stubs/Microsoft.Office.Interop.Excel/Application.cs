// Stand-in for the office suite's Excel API (Microsoft.Office.Interop.Excel): the host
// application object handed to an add-in. Only the members the project's add-ins read.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
	public interface Application
	{
		CommandBars CommandBars { get; }
		string Version { get; }
		int Hwnd { get; }
		string ActivePrinter { get; }
		event AppEvents_WorkbookBeforePrintEventHandler WorkbookBeforePrint;
		event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
	}
}
