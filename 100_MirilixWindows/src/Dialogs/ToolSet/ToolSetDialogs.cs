using Mirilix.Revu.ViewModel.Core;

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
    public class DialogPunchToolSetImportHelp : ViewModelWindow
    {
    }

    /// <summary>
    /// The window of <see cref="ToolSetAddPunchItemViewModel"/>: a dialog window showing its view model.
    /// </summary>
    public class DialogToolSetAddPunchItem : ViewModelWindow
    {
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
    public class DialogToolChestSettings : ViewModelWindow
    {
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
    public class DialogAddExistingBTA : ViewModelWindow
    {
    }
}
