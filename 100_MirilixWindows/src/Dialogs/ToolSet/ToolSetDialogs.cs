using System.Windows;
using System.Windows.Data;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// The help shown before a punch tool set is imported from a CSV file; OK goes on to the import.
    /// </summary>
    public class PunchToolSetImportHelpViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="PunchToolSetImportHelpViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogPunchToolSetImportHelp : BBWindow
    {
        public DialogPunchToolSetImportHelp()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The window of <see cref="ToolSetAddPunchItemViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogToolSetAddPunchItem : BBWindow
    {
        public DialogToolSetAddPunchItem()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The view model of the tool chest settings dialog.
    /// </summary>
    public class ToolChestSettingsViewModel : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="ToolChestSettingsViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogToolChestSettings : BBWindow
    {
        public DialogToolChestSettings()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The window of the add tool set dialog: a dialog window showing its view model.
    /// </summary>
    public class DialogToolSetsAdd : BBWindow
    {
        public DialogToolSetsAdd()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }

    /// <summary>
    /// The view model of the dialog that adds an existing cloud tool set.
    /// </summary>
    public class AddExistingBTAVM : WindowViewModel
    {
    }

    /// <summary>
    /// The window of <see cref="AddExistingBTAVM"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogAddExistingBTA : BBWindow
    {
        public DialogAddExistingBTA()
        {
            Style = System.Windows.Application.Current?.TryFindResource("DialogWindow") as Style;
            SetBinding(ContentProperty, new Binding());
        }
    }
}
