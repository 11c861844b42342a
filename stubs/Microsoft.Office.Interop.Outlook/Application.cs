// Stand-in for the office suite's Outlook API (Microsoft.Office.Interop.Outlook): the host
// application object, its quit event, its explorer window with its selection and an item's window. Only the members the project's add-ins call.
using System.Collections;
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
		object ActiveWindow();
	}

	public interface Explorer
	{
		CommandBars CommandBars { get; }
		NameSpace Session { get; }
		Selection Selection { get; }
		MAPIFolder CurrentFolder { get; }
	}

	/// <summary>The window of one item.</summary>
	public interface Inspector
	{
		object CurrentItem { get; }
	}

	/// <summary>The items selected in an explorer.</summary>
	public interface Selection : IEnumerable
	{
		int Count { get; }
	}
}
