/*
 * Answers, for a given shortcut, whether it is fixed and whether it is forbidden.
 */
namespace Mirilix.Revu.Model.Core.KeyboardShortcuts
{
	public interface IShortcutPermissions
	{
		bool IsShortcutFixed(IKeyboardShortCut pShortcut);
		bool IsShortcutForbidden(IKeyboardShortCut pShortcut);
	}
}
