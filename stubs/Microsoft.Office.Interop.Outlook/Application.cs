// Stand-in for the office suite's Outlook API (Microsoft.Office.Interop.Outlook): the host
// application object and its explorer window. Only the members the project's add-ins call.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
	public interface Application
	{
		Explorer ActiveExplorer();
	}

	public interface Explorer
	{
		CommandBars CommandBars { get; }
	}
}
