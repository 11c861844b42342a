using System.Windows;
using System.Windows.Data;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;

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
    public class DialogExportBookmarks : BBWindow
    {
        public DialogExportBookmarks()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }
}
