/*
 * Code-behind for a WPF window of the batch sign dialogs; the constructor only loads its XAML
 * markup.
 */
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public partial class BatchSignFilesPage : BBWindow
    {
        public BatchSignFilesPage()
        {
            InitializeComponent();
        }
    }
}
