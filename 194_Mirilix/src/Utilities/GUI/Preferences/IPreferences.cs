/*
 * Preferences dialog surface seen by pages: its title, the OK, Cancel and Apply buttons, and the
 * page list box.
 */
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.Preferences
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
