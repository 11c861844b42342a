using Mirilix.Revu.ViewModel.Core;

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
    public class DialogMachineLicense : ViewModelWindow
    {
    }
}
