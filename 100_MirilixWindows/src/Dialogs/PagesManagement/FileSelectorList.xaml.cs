using System.Windows.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The file list of the batch dialogs, shown over a FileSelectorViewModel: Add files, Remove and the files with their folders.
    /// </summary>
    public partial class FileSelectorList : UserControl
    {
        public FileSelectorList()
        {
            InitializeComponent();
        }
    }
}
