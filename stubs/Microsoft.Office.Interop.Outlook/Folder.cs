// Stand-in for the office suite's Outlook API (Microsoft.Office.Interop.Outlook): the session's folder
// tree. Only the members the project's add-ins read, with the API's enum values.
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType
	{
		olMailItem = 0,
		olAppointmentItem = 1
	}

	public interface NameSpace
	{
		Folders Folders { get; }
	}

	public interface MAPIFolder
	{
		string Name { get; }
		string FullFolderPath { get; }
		OlItemType DefaultItemType { get; }
		Folders Folders { get; }
		string FolderPath { get; }
		Items Items { get; }
	}

	public interface Folder : MAPIFolder
	{
	}

	public interface Folders : IEnumerable
	{
		int Count { get; }
		MAPIFolder GetFirst();
	}
}
