/*
 * Extends the menu factory so builders can add separators between items.
 */
namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
	public interface IContextMenuBuilder : IContextMenuFactory
	{
		void AddSeparator();
	}
}
