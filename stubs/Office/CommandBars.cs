// Stand-in for the office suite's API (office.dll, Microsoft.Office.Core): the command bar
// collection, its bars and controls. Only the members the project's add-ins call; the host
// (or a test playing the host) supplies the objects that implement them.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	public enum MsoControlType
	{
		msoControlButton = 1,
		msoControlPopup = 10
	}

	public interface CommandBars
	{
		// Read by the add-ins through late binding as the "Item" property.
		CommandBar this[object Index] { get; }
		CommandBar Add([Optional] object Name, [Optional] object Position, [Optional] object MenuBar, [Optional] object Temporary);
		CommandBarControl FindControl([Optional] object Type, [Optional] object Id, [Optional] object Tag, [Optional] object Visible);
	}

	public interface CommandBar
	{
		CommandBarControl FindControl([Optional] object Type, [Optional] object Id, [Optional] object Tag,
			[Optional] object Visible, [Optional] object Recursive);
		void Delete();
		CommandBarControls Controls { get; }
		bool Visible { get; set; }
		int Left { get; set; }
		int Top { get; set; }
		MsoBarPosition Position { get; set; }
		int RowIndex { get; set; }
	}

	public interface CommandBarControl
	{
		void Delete([Optional] object Temporary);
	}

	public interface CommandBarPopup : CommandBarControl
	{
		CommandBarControls Controls { get; }
		string Tag { get; set; }
		string Caption { get; set; }
		bool Visible { get; set; }
	}
}
