using System.Windows;
using System.Windows.Controls;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    /// <summary>
    /// Interaction logic for DialogBatchSummary.xaml
    /// </summary>
    public partial class DialogBatchSummary : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogBatchSummary()
        {
            InitializeComponent();
        }

        private void comboBoxFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is BatchSummaryFilterItem filterItem)
            {
                bool? cachedTempDialogValue = null;
                filterItem.UpdateSelectedFilters(e.AddedItems, e.RemovedItems, sender, ref cachedTempDialogValue);
            }
        }
    }
}
