using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The window of InsertFromScannerViewModel: where in the document the scanned pages go.
    /// </summary>
    public partial class DialogInsertFromScanner : BBWindow
    {
        public DialogInsertFromScanner()
        {
            InitializeComponent();
        }
    }
}
