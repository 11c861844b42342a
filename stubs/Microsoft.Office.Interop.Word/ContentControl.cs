// Stand-in for the office suite's Word API (Microsoft.Office.Interop.Word): a content control (a form
// field in a document) and its list entries. Only the members the project's add-ins read, with the API's
// enum values.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
	public interface ContentControl
	{
		WdContentControlType Type { get; }
		Range Range { get; }
		string Title { get; }
		bool Checked { get; }
		bool LockContents { get; }
		ContentControlListEntries DropdownListEntries { get; }
	}

	public interface ContentControlListEntries : IEnumerable
	{
		int Count { get; }
	}

	public interface ContentControlListEntry
	{
		string Text { get; }
	}

	public enum WdContentControlType
	{
		wdContentControlRichText = 0,
		wdContentControlText = 1,
		wdContentControlPicture = 2,
		wdContentControlComboBox = 3,
		wdContentControlDropdownList = 4,
		wdContentControlBuildingBlockGallery = 5,
		wdContentControlDate = 6,
		wdContentControlGroup = 7,
		wdContentControlCheckBox = 8,
		wdContentControlRepeatingSection = 9
	}
}
