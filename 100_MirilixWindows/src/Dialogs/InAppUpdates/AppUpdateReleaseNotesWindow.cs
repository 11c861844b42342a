using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.InAppUpdates
{
    /// <summary>
    /// The release notes view model of an update; the dialog service shows it in <see cref="AppUpdateReleaseNotesWindow"/>.
    /// </summary>
    public class AppUpdateReleaseNotesViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="AppUpdateReleaseNotesViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class AppUpdateReleaseNotesWindow : ViewModelWindow
    {
    }
}
