using System.Windows;
using System.Windows.Data;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Studio
{
    /// <summary>
    /// The window the dialog service shows a project item selection in: a dialog window showing its view model.
    /// </summary>
    public class SelectProjectItemsWindow : BBWindow
    {
        public SelectProjectItemsWindow()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The window of a project document's properties: a dialog window showing its view model.
    /// </summary>
    public class DialogProjectDocumentProperties : BBWindow
    {
        public DialogProjectDocumentProperties()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The window of a session document's properties: a dialog window showing its view model.
    /// </summary>
    public class DialogSessionDocumentProperties : BBWindow
    {
        public DialogSessionDocumentProperties()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }
}
