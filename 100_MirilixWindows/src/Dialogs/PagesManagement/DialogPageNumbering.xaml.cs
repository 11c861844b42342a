using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The window of DialogPageNumberingViewModel: the numbering style, prefix and first number of the page labels of a range.
    /// </summary>
    public partial class DialogPageNumbering : BBWindow
    {
        public DialogPageNumbering()
        {
            InitializeComponent();
        }
    }
}
