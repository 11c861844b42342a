/*
 * A tree node with a title and an observable list of child nodes of its own type, used for the
 * root, the error groups and the file leaves.
 */
using System.Collections.ObjectModel;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public class BatchSignSummaryList
    {
        ObservableCollection<BatchSignSummaryList> _signErrors;
        public BatchSignSummaryList(string errorTitle)
        {
            ErrorTitle = errorTitle;
            _signErrors = new ObservableCollection<BatchSignSummaryList>();
        }

        public string ErrorTitle { get; private set; }
        public ObservableCollection<BatchSignSummaryList> SignErrors { get => _signErrors; set => _signErrors = value; }
    }
}
