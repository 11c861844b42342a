using System.Windows;
using System.Windows.Data;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.MachineLicense
{
    /// <summary>
    /// The machine licence dialog's view model, opened from the help menu and the admin preferences;
    /// the dialog service shows it in <see cref="DialogMachineLicense"/>.
    /// </summary>
    public class DialogMachineLicenseViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="DialogMachineLicenseViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogMachineLicense : BBWindow
    {
        public DialogMachineLicense()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }
}
