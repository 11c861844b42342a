using System.Collections;
using System.Windows.Controls;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// The matched and unmatched pages of a MatchPagesViewModel (the data context), with Remove and
    /// Match. The selection of each matched list is handed to the view model's selection of that
    /// side, which Remove acts on; as in the view model, one side is selected at a time.
    /// </summary>
    public partial class MatchPagesControl : UserControl
    {
        public MatchPagesControl()
        {
            InitializeComponent();
        }

        private void listBoxMatched_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox.Tag is IList selectedItems)
            {
                foreach (object item in e.RemovedItems)
                    selectedItems.Remove(item);
                foreach (object item in e.AddedItems)
                    selectedItems.Add(item);
            }

            if (e.AddedItems.Count > 0)
                (listBox == listBoxCurrentMatched ? listBoxRevisedMatched : listBoxCurrentMatched).UnselectAll();
        }
    }
}
