using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The window of DialogDeletePagesViewModel: the pages deleted.
    /// </summary>
    public partial class DialogDeletePages : BBWindow
    {
        public DialogDeletePages()
        {
            InitializeComponent();
        }
    }
}
