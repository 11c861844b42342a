using System.Windows;
using System.Windows.Controls;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The window of DialogChangeSecurityViewModel: the files and the security (passwords, permissions, encryption) set on them.
    /// </summary>
    public partial class DialogChangeSecurity : BBWindow
    {
        public DialogChangeSecurity()
        {
            InitializeComponent();
        }

        // A PasswordBox cannot be bound, so each box hands what is typed to the view model through its Tag binding.
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            box.Tag = box.Password;
        }
    }
}
