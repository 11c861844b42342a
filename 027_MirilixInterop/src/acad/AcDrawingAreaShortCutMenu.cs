/*
 * Drawing-area shortcut menu: none (0) or the default menu (1).
 */
namespace Mirilix.Interop.acad
{
	public enum AcDrawingAreaShortCutMenu
	{
		acNoDrawingAreaShortCutMenu = 0,
		acUseDefaultDrawingAreaShortCutMenu = 1,
	}
}
