using System;

namespace Mirilix.Revu.Model.Core.KeyboardShortcuts
{
	public interface IKeyboardShortcutWriter
	{
		/// <summary>
		/// Raised so listeners can reload after the saved shortcuts change.
		/// </summary>
		event Action ShortcutsChanged;

		void SaveKeyboardShortcuts(KeyboardShortcutMapper pMapping);

		/// <summary>
		/// Saves the keyboard shortcuts at a specified location.
		/// </summary>
		/// <returns>Returns true on success.</returns>
		bool SaveKeyboardShortcutsAs(string pFilename, KeyboardShortcutMapper pMapping);
	}
}
