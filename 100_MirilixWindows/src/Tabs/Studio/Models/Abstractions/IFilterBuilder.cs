/*
 * Adds filter strings and named, typed categories on top of GetFilter.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
	public interface IFilterBuilder : IFilterFactory
	{
		void AddFilter(string filter);

		void AddCategory(string name, string type);
	}
}
