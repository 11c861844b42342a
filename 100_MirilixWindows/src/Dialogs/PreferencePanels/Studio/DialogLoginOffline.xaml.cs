using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PreferencePanels.Studio
{
    /// <summary>
    /// The window of DialogOfflineLoginViewModel: signs in without the server with the PIN set for offline access.
    /// </summary>
    public partial class DialogLoginOffline : BBWindow
    {
        public DialogLoginOffline()
        {
            InitializeComponent();
        }
    }
}
