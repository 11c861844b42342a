/*
 * Exposes a preferences form's title, its OK, Cancel and Apply buttons, and its page list.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI.Preferences
{
	public interface IPreferences
	{
		string Title { get; set; }
		Button PreferencesOKButton { get; }
		Button PreferencesCancelButton { get; }
		Button PreferencesApplyButton { get; }
		ListBox PreferencesPageListBox { get; }
	}
}
