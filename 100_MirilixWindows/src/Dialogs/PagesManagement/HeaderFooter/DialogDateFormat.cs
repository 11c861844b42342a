using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PagesManagement.HeaderFooter
{
    /// <summary>
    /// The date format dialog's view model; the dialog service shows it in <see cref="DialogDateFormat"/>.
    /// </summary>
    public class DialogDateFormatViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="DialogDateFormatViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogDateFormat : ViewModelWindow
    {
    }
}
