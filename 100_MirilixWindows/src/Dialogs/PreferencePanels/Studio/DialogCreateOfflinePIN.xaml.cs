using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PreferencePanels.Studio
{
    /// <summary>
    /// The window of OfflineAccessViewModel: sets the PIN that signs in without the server.
    /// </summary>
    public partial class DialogCreateOfflinePIN : BBWindow
    {
        public DialogCreateOfflinePIN()
        {
            InitializeComponent();
        }
    }
}
