using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Preferences
{
    /// <summary>
    /// Application level interface for the preferences panel
    /// </summary>
    public interface IPreferences
    {
        /// <summary>
        /// Title of the whole preferences panel. Each page has its own separate title.
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// These buttons are exposed so pages can react to them or change their state.
        /// </summary>
        Button PreferencesOKButton { get; }
        Button PreferencesCancelButton { get; }
        Button PreferencesApplyButton { get; }
        /// <summary>
        /// The list the user picks pages from.
        /// </summary>
        ListBox PreferencesPageListBox { get; }
    }
}
