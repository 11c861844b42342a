using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.Bookmarks
{
    /// <summary>
    /// The bookmark export dialog's view model; the dialog service shows it in <see cref="DialogExportBookmarks"/>.
    /// </summary>
    public class DialogExportBookmarksViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="DialogExportBookmarksViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogExportBookmarks : ViewModelWindow
    {
    }
}
