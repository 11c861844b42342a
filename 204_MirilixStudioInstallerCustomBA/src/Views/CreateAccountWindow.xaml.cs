using System.Windows;
using Mirilix.Studio.Installer.CustomBA.ViewModels;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Dialog that MainWindowView.TryGetAdminCredentials shows with a CreateAdminViewModel as its
    /// DataContext; DialogResult true means accepted.
    /// </summary>
    public partial class CreateAccountWindow : Window, ICreateAccountWindow
    {
        public CreateAccountWindow()
        {
            InitializeComponent();
        }

        // A PasswordBox cannot be bound, so both boxes are copied into the view model as typed.
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var viewmodel = this.DataContext as CreateAdminViewModel;
            if (viewmodel != null)
            {
                viewmodel.AdminPassword = this.PasswordBox.Password;
                viewmodel.AdminPasswordConfirmation = this.ConfirmationBox.Password;
            }
        }

        public void ShowError(string message)
        {
            MessageBox.Show(this, message, this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public void Accept()
        {
            this.DialogResult = true;
        }

        public void Cancel()
        {
            this.DialogResult = false;
        }
    }
}
