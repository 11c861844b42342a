using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// The file list of a FileSelectorViewModel (the data context): add and remove buttons and the
    /// files with their pages and folder. The list's selection is handed to SelectedDocItems, which
    /// the Remove command acts on.
    /// </summary>
    public partial class FileSelectorControl : UserControl
    {
        public FileSelectorControl()
        {
            InitializeComponent();
        }

        private void listViewFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((FrameworkElement)sender).Tag is IList selectedDocItems)
            {
                foreach (object item in e.RemovedItems)
                    selectedDocItems.Remove(item);
                foreach (object item in e.AddedItems)
                    selectedDocItems.Add(item);
            }
        }
    }
}
