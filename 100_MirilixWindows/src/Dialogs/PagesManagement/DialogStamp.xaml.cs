using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The window of ApplyStampViewModel: the files, the stamp and where it goes on their pages.
    /// </summary>
    public partial class DialogStamp : BBWindow
    {
        public DialogStamp()
        {
            InitializeComponent();
        }
    }
}
