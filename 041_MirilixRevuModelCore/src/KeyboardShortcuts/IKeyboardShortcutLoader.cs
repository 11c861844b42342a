/*
 * Offers three sources of shortcut maps, each keyed by string to a list: current shortcuts, a
 * given file, or defaults.
 */
using System.Collections.Generic;

namespace Mirilix.Revu.Model.Core.KeyboardShortcuts
{
	public interface IKeyboardShortcutLoader
	{
		Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcuts();
		Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcutsFromFile(string pPath);
		Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcutDefaults();
	}
}
