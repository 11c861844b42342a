/*
 * Saves a shortcut mapping under a given filename and reports success as a bool.
 */
namespace Mirilix.Revu.Model.Core.KeyboardShortcuts
{
	public interface IKeyboardShortcutTextWriter
	{
		bool SaveKeyboardShortcuts(string pFilename, KeyboardShortcutMapper pMapping);
	}
}
