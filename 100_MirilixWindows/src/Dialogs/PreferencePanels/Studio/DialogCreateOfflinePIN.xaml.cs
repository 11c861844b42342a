using System.Windows;
using System.Windows.Controls;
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

        // A PasswordBox cannot be bound, so each box hands what is typed to the view model through its Tag binding.
        private void OnPinDigitChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            box.Tag = box.Password;
        }
    }
}
