using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Preferences
{
    /// <summary>
    /// The window of DialogSharePointPreferencesViewModel: the SharePoint options of the file access panel.
    /// </summary>
    public partial class DialogSharePointPreferences : BBWindow
    {
        public DialogSharePointPreferences()
        {
            InitializeComponent();
        }
    }
}
