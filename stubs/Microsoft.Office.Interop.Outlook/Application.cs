// Stand-in for the office suite's Outlook API (Microsoft.Office.Interop.Outlook): the host
// application object, its quit event and its explorer window. Only the members the project's add-ins call.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
	public delegate void ApplicationEvents_11_QuitEventHandler();

	public interface ApplicationEvents_11_Event
	{
		event ApplicationEvents_11_QuitEventHandler Quit;
	}

	public interface Application : ApplicationEvents_11_Event
	{
		Explorer ActiveExplorer();
	}

	public interface Explorer
	{
		CommandBars CommandBars { get; }
		NameSpace Session { get; }
	}
}
