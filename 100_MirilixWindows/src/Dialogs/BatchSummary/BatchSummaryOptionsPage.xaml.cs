using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// Interaction logic for BatchSummaryOptionsPage.xaml
    /// </summary>
    public partial class BatchSummaryOptionsPage : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public BatchSummaryOptionsPage()
        {
            InitializeComponent();
        }
    }
}
