/*
 * Holds a column, its filter data and whether it is filtered.
 */
namespace Mirilix.Core.Application.MarkupList
{
	public class FilterSelection
	{
		public MarkupListColumnDefinition Column { get; set; }

		public object Data { get; set; }

		public bool IsFiltered { get; set; }
	}
}
