using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// Interaction logic for DialogBatchMatchSummaryExtract.xaml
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
    }
}
