/*
 * Attached properties for a DataGrid. RowDoubleClickCommand holds the name of a property on each
 * row's data item. On the first assignment, a DataGridBehaviors instance is created only to hook
 * row loading. Double-clicking a selected row then looks that property up by reflection and
 * executes it as an ICommand with a null parameter. DeselectOnEmptySpaceClick clears the selection
 * when a mouse-up on the grid originates from its ScrollViewer rather than from a row or cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
    public sealed class DataGridBehaviors
    {
        /// <summary>
        /// Private marker that makes the constructor run at most once per grid, even when the
        /// command name is changed later.
        /// </summary>
        private static readonly DependencyProperty IsRowDoubleClickHookedProperty =
            DependencyProperty.RegisterAttached("IsRowDoubleClickHooked",
                typeof(bool), typeof(DataGridBehaviors), new PropertyMetadata(false));

        /// <summary>
        /// Holds a property name, not a command. The default is null, and while it is null a
        /// double-click does nothing.
        /// </summary>
        public static readonly DependencyProperty RowDoubleClickCommandProperty = 
            DependencyProperty.RegisterAttached("RowDoubleClickCommand", 
                typeof(string), typeof(DataGridBehaviors), new PropertyMetadata(
                    new PropertyChangedCallback(delegate (DependencyObject o, DependencyPropertyChangedEventArgs e) {
                        // Row events are hooked only once per grid; the handler reads the current
                        // command name on each double-click.
                        if (o is DataGrid dataGrid && !(bool)dataGrid.GetValue(IsRowDoubleClickHookedProperty)) {
                            dataGrid.SetValue(IsRowDoubleClickHookedProperty, true);
                            // The instance isn't stored. Its constructor's lambdas capture the
                            // grid, and the grid's row events keep them referenced.
                            new DataGridBehaviors(dataGrid);
                        }
                    })));

        public static readonly DependencyProperty DeselectOnEmptySpaceClickProperty = 
            DependencyProperty.RegisterAttached("DeselectOnEmptySpaceClick",
                typeof(bool), typeof(DataGridBehaviors), new FrameworkPropertyMetadata(
                    false, new PropertyChangedCallback(DeselectOnEmptySpaceClickChanged )));

        public DataGridBehaviors(DataGrid dataGrid)
        {
            MouseButtonEventHandler handler = (sender, args) => {
                if (sender is DataGridRow row && row.IsSelected) {
                    string commandName = GetRowDoubleClickCommand(dataGrid);
                    var itemType = row.DataContext?.GetType();
                    // Example: with the name "OpenCommand" and an item whose public OpenCommand
                    // property holds an ICommand, that command runs if CanExecute allows it. A
                    // missing property, a value that isn't an ICommand, or a null DataContext
                    // leaves commandObj null.
                    var commandObj = commandName == null ? null : itemType?.GetProperty(commandName)?.GetValue(row.DataContext) as ICommand;
                    if (commandObj != null && commandObj.CanExecute(null)){
                        commandObj.Execute(null);
                    }
                }
            };

            // Handlers follow rows as the grid loads and unloads them, so recycled or virtualized
            // rows don't gather extra handlers.
            dataGrid.LoadingRow += (s, e) => {
                e.Row.MouseDoubleClick += handler;
            };

            dataGrid.UnloadingRow += delegate (object s, DataGridRowEventArgs e) {
                e.Row.MouseDoubleClick -= handler;
            };
        }

        #region Properties

        public static string GetRowDoubleClickCommand(DataGrid dataGrid)
        {
            return (string) dataGrid.GetValue(RowDoubleClickCommandProperty);
        }

        public static void SetRowDoubleClickCommand(DataGridRow dataGrid, string value)
        {
            dataGrid.SetValue(RowDoubleClickCommandProperty, value);
        }

        public static bool GetDeselectOnEmptySpaceClick(DependencyObject obj)
        {
            return (bool) obj.GetValue(DeselectOnEmptySpaceClickProperty);
        }

        public static void SetDeselectOnEmptySpaceClick(DependencyObject obj, bool val)
        {
            obj.SetValue(DeselectOnEmptySpaceClickProperty, val);
        }

        #endregion

        private static void DeselectOnEmptySpaceClickChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is not DataGrid dataGrid)
                return;
            
            // The handler is removed before the optional re-add, keeping at most one attached per
            // grid.
            dataGrid.MouseUp -= MouseUp;
            if ((bool)e.NewValue)
                dataGrid.MouseUp += MouseUp;
        }

        private static void MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is not DataGrid senderDataGrid)
                return;

            // A click in the empty area below the rows hits the grid's ScrollViewer directly.
            // Clicks on rows or cells have other original sources and keep the selection.
            if (e.OriginalSource is ScrollViewer)
                senderDataGrid.UnselectAll();
        }
    }
}
