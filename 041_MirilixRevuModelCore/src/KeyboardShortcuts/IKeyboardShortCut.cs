/*
 * Describes one shortcut by a method-built shortcut string and a display string.
 */
namespace Mirilix.Revu.Model.Core.KeyboardShortcuts
{
	public interface IKeyboardShortCut
	{
		string GetShortcutString();
		string DisplayString { get; }
	}
}
