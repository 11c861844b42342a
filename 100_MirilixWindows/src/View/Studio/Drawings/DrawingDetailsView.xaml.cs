/*
 * Keeps a data grid's column order in step with an ExplorerViewModel. Each column drag calls
 * ManageColumns twice: once before the move with the starting display index, and once after with
 * the final index. When the data context is cleared, the columns' local DisplayIndex values are
 * wiped, and a newly assigned ExplorerViewModel has its column preferences reset.
 */
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Drawings;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio.Drawings
{
    /// <summary>
    /// Interaction logic for DrawingDetailsView.xaml
    /// </summary>
    public partial class DrawingDetailsView : UserControl
    {
        public DrawingDetailsView()
        {
            InitializeComponent();
            dataGrid.ColumnReordered += DataGrid_ColumnReordered;
            dataGrid.ColumnReordering += DataGrid_ColumnReordering;
            dataGrid.DataContextChanged += DataGrid_DataContextChanged;
        }

        private void DataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                // When the view model is replaced clear the local values which were cached
                // so that valid values for the DataGridColumn DisplayIndex don't get pushed back.
                var columns = dataGrid.Columns;
                foreach (var column in columns)
                {
                    column.ClearValue(DataGridColumn.DisplayIndexProperty);
                }
            }
            else if (e.NewValue is ExplorerViewModel vm)
            {
                // Only an ExplorerViewModel triggers the reset; other non-null contexts do
                // nothing.
                vm.ResetColumnPreferences();
            }

        }

        private void DataGrid_ColumnReordering(object sender, DataGridColumnReorderingEventArgs e)
        {
            // A hard cast, so a DataContext of another type throws during the drag; it runs before
            // the move, so DisplayIndex is still the starting position.
            var dataContext = (ExplorerViewModel)DataContext;
            dataContext.ManageColumns(e.Column.DisplayIndex, true);
        }

        private void DataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            var dataContext = (ExplorerViewModel)DataContext;
            // Runs after the drop, so DisplayIndex is now the column's new position; the false
            // flag marks this second call of the pair.
            dataContext.ManageColumns(e.Column.DisplayIndex, false);
        }
    }
}
