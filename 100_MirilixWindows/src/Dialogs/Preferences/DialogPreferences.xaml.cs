using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Preferences
{
    /// <summary>
    /// The window of DialogPreferencesViewModel: the preference groups and the panels of the group picked.
    /// </summary>
    public partial class DialogPreferences : BBWindow
    {
        public DialogPreferences()
        {
            InitializeComponent();
        }
    }
}
