using System.Windows;
using System.Windows.Data;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;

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
    public class DialogDateFormat : BBWindow
    {
        public DialogDateFormat()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }
}
