using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The window of DialogTranslateMarkupsWpfViewModel: the pages whose markups are translated and the languages from and to.
    /// </summary>
    public partial class DialogTranslateMarkupsWpf : BBWindow
    {
        public DialogTranslateMarkupsWpf()
        {
            InitializeComponent();
        }
    }
}
