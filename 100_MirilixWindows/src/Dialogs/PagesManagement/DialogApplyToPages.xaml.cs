using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The window of DialogApplyToPagesViewModel: the pages a change applies to.
    /// </summary>
    public partial class DialogApplyToPages : BBWindow
    {
        public DialogApplyToPages()
        {
            InitializeComponent();
        }
    }
}
