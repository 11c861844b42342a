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
	}
}
