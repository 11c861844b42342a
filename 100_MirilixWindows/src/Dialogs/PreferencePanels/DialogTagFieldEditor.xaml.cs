using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    /// <summary>
    /// The window of DialogTagFieldEditorViewModel: the known or custom tag field added to the page set tag preferences.
    /// </summary>
    public partial class DialogTagFieldEditor : BBWindow
    {
        public DialogTagFieldEditor()
        {
            InitializeComponent();
        }
    }
}
