using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Markup.Column
{
    /// <summary>
    /// The window of DialogManageColumnsV2ViewModel: the markup list columns shown and their order, and the custom columns.
    /// </summary>
    public partial class DialogManageColumnsV2 : BBWindow
    {
        public DialogManageColumnsV2()
        {
            InitializeComponent();
        }
    }
}
