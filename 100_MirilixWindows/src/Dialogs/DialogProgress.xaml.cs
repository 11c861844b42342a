using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The window of DialogProgressViewModel and ProgressViewModel: the message, the progress bar,
    /// the secondary message and Cancel.
    /// </summary>
    public partial class DialogProgress : BBWindow
    {
        public DialogProgress()
        {
            InitializeComponent();
        }
    }
}
