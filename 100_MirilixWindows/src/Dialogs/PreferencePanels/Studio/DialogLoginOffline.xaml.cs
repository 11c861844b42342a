using System.Windows;
using System.Windows.Controls;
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

        // A PasswordBox cannot be bound, so each box hands what is typed to the view model through its Tag binding.
        private void OnPinDigitChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            box.Tag = box.Password;
        }
    }
}
