using System.Collections;
using System.Windows.Controls;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// Interaction logic for DialogBatchMatchSummaryExtract.xaml: the list's selection is handed to
    /// the view model's SelectedExtractionPageItems, which OK extracts.
    /// </summary>
    public partial class DialogBatchMatchSummaryExtract : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogBatchMatchSummaryExtract()
        {
            InitializeComponent();
        }

        private void listBoxPages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox.Tag is IList selectedPages)
            {
                selectedPages.Clear();
                foreach (object item in listBox.SelectedItems)
                    selectedPages.Add(item);
            }
        }
    }
}
