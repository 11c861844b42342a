/*
 * Produces a single filter string through GetFilter.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
	public interface IFilterFactory
	{
		string GetFilter();
	}
}
