/*
 * Reports drag-reordering of the issue grid's columns to its ExplorerViewModel, once before the
 * move with the starting display index and once after with the final one. When the data context
 * becomes null, the columns' local DisplayIndex values are cleared. A newly assigned view model
 * gets no column reset here.
 */
using Mirilix.Admin.Library;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Issues;
using Mirilix.Windows.Tabs.Studio;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio.Issues
{
    public partial class IssueDetailsView : UserControl
    {
        public IssueDetailsView()
        {
            InitializeComponent();
            dataGrid.ColumnReordered += DataGrid_ColumnReordered;
            dataGrid.ColumnReordering += DataGrid_ColumnReordering;
            dataGrid.DataContextChanged += DataGrid_DataContextChanged;
        }

        private void DataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // When the view model is replaced clear the local values which were cached
            // so that valid values for the DataGridColumn DisplayIndex don't get pushed back.
            if (e.NewValue == null)
            {
                var columns = dataGrid.Columns;
                foreach (var column in columns)
                {
                    column.ClearValue(DataGridColumn.DisplayIndexProperty);
                }
            }
        }

        private void DataGrid_ColumnReordering(object sender, DataGridColumnReorderingEventArgs e)
        {
            // A hard cast, so a DataContext of another type throws during the drag; true marks the
            // call made before the move.
            var dataContext = (ExplorerViewModel)DataContext;
            dataContext.ManageColumns(e.Column.DisplayIndex, true);
        }

        private void DataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            var dataContext = (ExplorerViewModel)DataContext;
            // Runs after the drop, so DisplayIndex is the column's new position.
            dataContext.ManageColumns(e.Column.DisplayIndex, false);
        }
    }
}
