/*
 * Menu item kind: item, separator or submenu, numbered 0–2.
 */
namespace Mirilix.Interop.acad
{
	public enum AcMenuItemType
	{
		acMenuItem = 0,
		acMenuSeparator = 1,
		acMenuSubMenu = 2,
	}
}
