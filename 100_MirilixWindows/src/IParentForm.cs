using System.Drawing;
using Mirilix.Framework;

namespace Mirilix.Windows
{
	/// <summary>
	/// The main window's part that the views call back into: shows its context menus.
	/// </summary>
	public interface IParentForm
	{
		void ShowContextMenu(ContextMenuEnu pContextMenu, Point pPoint);
	}
}
