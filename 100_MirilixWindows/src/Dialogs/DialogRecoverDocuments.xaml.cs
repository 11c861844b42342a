using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The window of DialogRecoverDocumentsViewModel: the documents left over after a crash and what becomes of each.
    /// </summary>
    public partial class DialogRecoverDocuments : BBWindow
    {
        public DialogRecoverDocuments()
        {
            InitializeComponent();
        }
    }
}
