using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// The view of ToolSetsManageViewModel: the tool sets with their shown state, title and
    /// location, and the view model's commands over the selected sets.
    /// </summary>
    public partial class DialogToolSetsManage : BBWindow
    {
        public DialogToolSetsManage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model takes the selection as an ObservableCollection of the selected sets.
        /// </summary>
        private void listViewToolSets_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is ToolSetsManageViewModel viewModel)
            {
                viewModel.SelectedItems = new ObservableCollection<object>(listViewToolSets.SelectedItems.Cast<object>());
            }
        }
    }
}
