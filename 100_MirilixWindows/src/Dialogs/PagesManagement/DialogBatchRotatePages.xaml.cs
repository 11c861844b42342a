using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The window of DialogBatchRotatePagesViewModel: the files and the rotation to apply to their pages.
    /// </summary>
    public partial class DialogBatchRotatePages : BBWindow
    {
        public DialogBatchRotatePages()
        {
            InitializeComponent();
        }
    }
}
