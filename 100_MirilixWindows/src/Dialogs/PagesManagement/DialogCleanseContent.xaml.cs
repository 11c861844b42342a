using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The window of CleanseContentViewModel: the files and the cleanse steps to run on them.
    /// </summary>
    public partial class DialogCleanseContent : BBWindow
    {
        public DialogCleanseContent()
        {
            InitializeComponent();
        }
    }
}
