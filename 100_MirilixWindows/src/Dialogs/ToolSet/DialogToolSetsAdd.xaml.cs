using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// The window of ToolSetsAddViewModel: the new set's title, the tool set file with its browse
    /// button, and whether the set is shown in the tool chest.
    /// </summary>
    public partial class DialogToolSetsAdd : BBWindow
    {
        public DialogToolSetsAdd()
        {
            InitializeComponent();
        }
    }
}
