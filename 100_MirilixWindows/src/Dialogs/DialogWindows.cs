using System.Windows;
using System.Windows.Data;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The licence agreement dialog's view model; the dialog service shows it in <see cref="DialogEULA"/>.
    /// </summary>
    public class DialogEULAViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="DialogEULAViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogEULA : BBWindow
    {
        public DialogEULA()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The share-file dialog's view model; the dialog service shows it in <see cref="DialogShareFile"/>.
    /// </summary>
    public class DialogShareFileViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="DialogShareFileViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogShareFile : BBWindow
    {
        public DialogShareFile()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The favourites editor's view model; the dialog service shows it in <see cref="DialogEditFavorites"/>.
    /// </summary>
    public class DialogEditFavoritesViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of the simple reduce-file-size dialog: a dialog window showing its view model.
    /// </summary>
    public class DialogReduceFileSizeSimple : BBWindow
    {
        public DialogReduceFileSizeSimple()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }
}
