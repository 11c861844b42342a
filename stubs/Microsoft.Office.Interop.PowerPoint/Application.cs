// Stand-in for the office suite's PowerPoint API (Microsoft.Office.Interop.PowerPoint): the host
// application object handed to an add-in. Only the members the project's add-ins read.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
	public interface Application
	{
		CommandBars CommandBars { get; }
		string Version { get; }
		int HWND { get; }
		Presentations Presentations { get; }
		Presentation ActivePresentation { get; }
		DocumentWindow ActiveWindow { get; }
		DocumentWindows Windows { get; }
		void Quit();
	}

	public interface DocumentWindows : System.Collections.IEnumerable
	{
		int Count { get; }
	}

	/// <summary>The application's events, as PowerPoint raises them to a sink advised on its connection point.</summary>
	[System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("914934C2-5A91-11CF-8700-00AA0060263B"),
	 System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	public interface EApplication
	{
	}
}
