/*
 * Explorer view preferences: a details toggle, the visible columns and their order as ColumnKeys
 * lists, and one sorted column with its SortDirections value.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.Client.SDK.Projects
{
	public interface IExplorerPreferences
	{
		bool ShowDetails { get; set; }
		List<ColumnKeys> VisibleColumns { get; set; }
		ColumnKeys SortedColumn { get; set; }
		SortDirections SortDirection { get; set; }
		List<ColumnKeys> ColumnOrder { get; set; }
	}
}
