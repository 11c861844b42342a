using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// The view of ToolSetManageColumnsViewModel: the tool chest's details columns, each shown or
    /// not, moved up and down.
    /// </summary>
    public partial class DialogToolSetColumnManagement : BBWindow
    {
        public DialogToolSetColumnManagement()
        {
            InitializeComponent();
        }
    }
}
