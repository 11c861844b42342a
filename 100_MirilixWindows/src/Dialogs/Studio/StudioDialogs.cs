using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.Studio
{
    /// <summary>
    /// The window the dialog service shows a project item selection in: a dialog window showing its view model.
    /// </summary>
    public class SelectProjectItemsWindow : ViewModelWindow
    {
    }

    /// <summary>
    /// The window of a project document's properties: a dialog window showing its view model.
    /// </summary>
    public class DialogProjectDocumentProperties : ViewModelWindow
    {
    }

    /// <summary>
    /// The window of a session document's properties: a dialog window showing its view model.
    /// </summary>
    public class DialogSessionDocumentProperties : ViewModelWindow
    {
    }
}
