/*
 * Shows one column's value for a tool-set row item as a grid cell and lets the user edit it in
 * place. Setting ToolSetColumn hands the cell a column model, which reads the text from the row
 * item in DataContext. The cell also listens to both the column and the item, refreshing its text
 * or visibility when they change. A double-click swaps the cached TextBlock for a TextBox, and
 * Enter, Tab, Escape or losing focus write back through the column model and swap back. Keyboard
 * navigation searches the visual tree of the enclosing GridViewRowPresenter and
 * VirtualizingStackPanel to start editing a neighbouring cell or row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WPF;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    public class NorraReletColumnItem : UserControl
    {
        public static readonly DependencyProperty ToolSetColumnProperty =
            DependencyProperty.Register(nameof(ToolSetColumn), typeof(ToolSetColumnModel),
                typeof(NorraReletColumnItem), new PropertyMetadata(null, OnToolSetColumnChanged));

        /// <summary>
        /// Kept alongside the dependency property so the previous model can be unsubscribed when a
        /// different one arrives.
        /// </summary>
        private ToolSetColumnModel _toolSetColumn;
        /// <summary>
        /// Built once by BuildTextBlock and reused as the display content.
        /// </summary>
        private TextBlock _textBlock;
        /// <summary>
        /// Built on the first StartEdit and reused for later edits.
        /// </summary>
        private TextBox _textBox;

        /// <summary>
        /// Resolved on first use, not at type initialisation, and shared by every cell, as are the
        /// brush and menu below.
        /// </summary>
        private static readonly System.Lazy<FontFamily> TextFontFamily = new System.Lazy<FontFamily>(
            () => WPFUtil.GetFontFamilyResource("RevuFont"));

        private static readonly System.Lazy<Brush> TextBrush = new System.Lazy<Brush>(
            () => WPFUtil.GetBrushFromResource("LightThemePrimaryTextColorBrush"));

        /// <summary>
        /// One menu instance serves all cells; OnContextMenuOpening repoints its PlacementTarget at
        /// the cell that raised the event.
        /// </summary>
        private static readonly System.Lazy<ContextMenu> ToolSetItemContextMenu =
            new System.Lazy<ContextMenu>(() => WPFUtil.GetContextMenuFromResource("ToolSetItemContextMenu"));

        /// <summary>
        /// Content and column subscriptions are set up on each Loaded and released on Unloaded, so
        /// they follow the control in and out of the tree.
        /// </summary>
        public NorraReletColumnItem()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public ToolSetColumnModel ToolSetColumn
        {
            get { return (ToolSetColumnModel)GetValue(ToolSetColumnProperty); }
            set { SetValue(ToolSetColumnProperty, value); }
        }

        /// <summary>
        /// Only non-null ToolSetColumnModel values are forwarded; clearing the property does not
        /// reach UpdateToolSetColumn.
        /// </summary>
        private static void OnToolSetColumnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NorraReletColumnItem toolSetItem)
            {
                if (e.NewValue is ToolSetColumnModel value)
                {
                    toolSetItem.UpdateToolSetColumn(value);
                }
            }
        }

        /// <summary>
        /// Null when DataContext is unset or of another type; the dock-tab lookups guard this with
        /// null-conditional access.
        /// </summary>
        public AToolSetItemModel GetDataContext()
        {
            return DataContext as AToolSetItemModel;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;

            // BuildTextBlock returns the cached TextBlock after its first call, so a reload reuses
            // it, but assigning Content here replaces a TextBox that was showing.
            this.Content = BuildTextBlock();

            _textBlock.ContextMenuOpening += OnContextMenuOpening;

            if (_toolSetColumn != null)
            {
                // Removing before adding keeps one subscription when UpdateToolSetColumn already
                // attached the handler before the control loaded.
                _toolSetColumn.PropertyChanged -= _toolSetColumn_PropertyChanged;
                _toolSetColumn.PropertyChanged += _toolSetColumn_PropertyChanged;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_textBlock != null)
            {
                // The TextBlock and column handlers are removed; the grid handlers stay attached.
                _textBlock.ContextMenuOpening -= OnContextMenuOpening;
            }

            if (_toolSetColumn != null)
            {
                _toolSetColumn.PropertyChanged -= _toolSetColumn_PropertyChanged;
            }
        }

        /// <summary>
        /// When the control has no menu yet, this assigns the shared menu, anchors it to this cell,
        /// opens it manually and marks the event handled. On later openings the menu is already
        /// assigned, so only PlacementTarget is repointed and WPF opens it.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (sender is FrameworkElement control && control.ContextMenu == null)
            {
                var menu = ToolSetItemContextMenu.Value;

                if (menu != null)
                {
                    control.ContextMenu = menu;
                    menu.PlacementTarget = this;
                    menu.IsOpen = true;
                    e.Handled = true;
                }
            }
            else if (sender is FrameworkElement assigned && assigned.ContextMenu == ToolSetItemContextMenu.Value)
            {
                assigned.ContextMenu.PlacementTarget = this;
            }
        }

        /// <summary>
        /// Subscriptions change only when a different column instance is passed, while the text is
        /// recomputed on every call; FinishEdit passes the same column, so it only refreshes the
        /// text.
        /// </summary>
        private void UpdateToolSetColumn(ToolSetColumnModel pToolsetColumn)
        {
            AToolSetItemModel item = GetDataContext();

            if (_toolSetColumn != pToolsetColumn)
            {
                if (_toolSetColumn != null)
                {
                    _toolSetColumn.PropertyChanged -= _toolSetColumn_PropertyChanged;
                }

                _toolSetColumn = pToolsetColumn;
                _toolSetColumn.PropertyChanged += _toolSetColumn_PropertyChanged;

                // Removing first stops the item handler being attached twice when the column is
                // replaced on the same row item.
                item.PropertyChanged -= ToolsetItem_PropertyChanged;
                item.PropertyChanged += ToolsetItem_PropertyChanged;
            }

            // While a TextBox is showing, the edit in progress stays on screen; the hidden
            // TextBlock's text is still updated below.
            if (this.Content is TextBox == false)
            {
                this.Content = BuildTextBlock();
            }

            _textBlock.Text = (_toolSetColumn != null) ? pToolsetColumn.GetFieldData(item) : string.Empty;
        }

        /// <summary>
        /// The item reports cell changes as "ColumnCell" plus an index; a cell whose column index
        /// is 2 reacts to "ColumnCell2" and ignores "ColumnCell3".
        /// </summary>
        private void ToolsetItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            int index = _toolSetColumn.GetIndex();
            if (e.PropertyName == $"ColumnCell{index}")
            {
                UpdateToolSetColumn(_toolSetColumn);
            }
        }

        private void _toolSetColumn_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ToolSetColumnModel.IsVisible))
            {
                // Collapsed removes the cell from layout, so its ActualWidth becomes 0 and the
                // navigation methods skip it.
                Visibility = _toolSetColumn.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Grid handlers are attached only on the first build, because later calls return the
        /// cached TextBlock at once.
        /// </summary>
        private FrameworkElement BuildTextBlock()
        {
            if (_textBlock != null)
            {
                return _textBlock;
            }

            _textBlock = new TextBlock()
            {
                Focusable = false,
                VerticalAlignment = VerticalAlignment.Center,
                TextWrapping = TextWrapping.WrapWithOverflow,
                Margin = new Thickness(0, 0, 0, 0),
                Foreground = TextBrush.Value,
                FontFamily = TextFontFamily.Value,
            };

            // Binds to ToolSetModel.ImageSize on the inherited DataContext, so the text height is
            // capped at the item's image size.
            _textBlock.SetBinding(FrameworkElement.MaxHeightProperty, new Binding($"ToolSetModel.ImageSize"));

            _textBlock.MouseLeftButtonDown += TextBlock_MouseLeftButtonDown;

            // FindAncestor walks up the visual tree; if the first build happens before the cell is
            // in a Grid, no grid handlers are attached.
            Grid grid = this.FindAncestor<Grid>();
            if (grid != null)
            {
                grid.ContextMenuOpening += OnContextMenuOpening;
                grid.MouseRightButtonDown += delegate (object s, MouseButtonEventArgs e) { e.Handled = true; };
                // Left clicks on the surrounding grid also go through the double-click test, which
                // limits them to this cell's width.
                grid.MouseLeftButtonDown += TextBlock_MouseLeftButtonDown;
            }

            return _textBlock;
        }

        /// <summary>
        /// Only a double-click whose x position, relative to this cell, lies strictly between 0 and
        /// ActualWidth starts editing; with a width of 80, a grid click at x=95 is ignored.
        /// </summary>
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var pt = e.GetPosition(this);
            if (e.ClickCount == 2 && pt.X > 0 && pt.X < this.ActualWidth)
            {
                StartEdit();
            }
        }

        /// <summary>
        /// The negative left and right margins let the box extend past the cell edges; new theme
        /// brushes are created for each TextBox built.
        /// </summary>
        private TextBox BuildTextBox()
        {
            var textBox = new TextBox()
            {
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(-6, 0, -4, 0),
                Foreground = TextBrush.Value,
                BorderBrush = new SolidColorBrush(BBTheme.LightTheme.PrimaryTextColor.ToWPF()),
                Background = new SolidColorBrush(BBTheme.LightTheme.UIBackgroundColor.ToWPF()),
                CaretBrush = new SolidColorBrush(BBTheme.LightTheme.SecondaryTextColor.ToWPF()),
                FontFamily = TextFontFamily.Value,
                VerticalAlignment = VerticalAlignment.Stretch,
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Focusable = true,
            };

            textBox.SetBinding(FrameworkElement.MaxHeightProperty, new Binding($"ToolSetModel.ImageSize"));

            textBox.LostFocus += TextBox_LostFocus;
            textBox.PreviewKeyDown += TextBox_PreviewKeyDown;

            return textBox;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The Content check skips a second commit when FinishEdit has already put the
            // TextBlock back, for example after Enter.
            if (Content == _textBox)
            {
                FinishEdit(sender, true);
                Content = BuildTextBlock();
            }

            // Queued at Input priority instead of running inside the focus event, so Reselect
            // happens after the focus change is processed.
            Dispatcher.BeginInvoke(new System.Action(delegate ()
            {
                var item = GetDataContext();
                item?.ToolSetModel?.Reselect();
            }),
            DispatcherPriority.Input);
        }

        /// <summary>
        /// Replaces the selection or inserts at the caret, then places the caret after the new
        /// character. With "12" and caret 1 the result is "1-2" with caret 2; with both characters
        /// selected it is "-" with caret 1.
        /// </summary>
        private void InsertCharAtCaret(TextBox textBox, char character)
        {
            int caretIndex = textBox.CaretIndex;
            int selectStart = textBox.SelectionStart;
            int selectLength = textBox.SelectionLength;

            if (selectLength > 0)
            {
                textBox.Text = textBox.Text.Remove(selectStart, selectLength)
                    .Insert(selectStart, character.ToString());
                textBox.CaretIndex = selectStart + 1;
            }
            else
            {
                textBox.Text = textBox.Text.Insert(caretIndex, character.ToString());
                textBox.CaretIndex = caretIndex + 1;
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Numeric-keypad minus and the OemPlus key are written into the text here and
                // marked handled, so the TextBox does not process them; OemPlus gives '+' whether
                // or not Shift is down.
                case Key.Subtract:
                    InsertCharAtCaret(_textBox, '-');
                    e.Handled = true;
                    return;

                case Key.OemPlus:
                    InsertCharAtCaret(_textBox, '+');
                    e.Handled = true;
                    return;

                case Key.Return:
                {
                    // Plain Enter commits; Ctrl+Enter falls through unhandled and reaches the
                    // TextBox.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) == false)
                    {
                        FinishEdit(sender, true);
                        return;
                    }
                }
                break;

                case Key.Escape:
                    // Cancelling still runs UpdateToolSetColumn, so the TextBlock shows the
                    // model's unchanged value.
                    FinishEdit(sender, false);
                    return;

                case Key.Tab:
                    FinishEdit(sender, true);
                    // The key is marked handled after moving, so WPF's own Tab traversal does not
                    // also shift focus.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        FocusPreviousColumn();
                    }
                    else
                    {
                        FocusNextColumn();
                    }
                    e.Handled = true;
                    return;

                case Key.Up:
                {
                    // Ctrl+Up and Ctrl+Down keep the same column position in the neighbouring row,
                    // while Ctrl+Left and Ctrl+Right move within the row; arrows without Ctrl go
                    // to the TextBox caret.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        FinishEdit(sender, true);
                        FocusPreviousRow(GetColumnIndex());
                        e.Handled = true;
                        return;
                    }
                }
                break;

                case Key.Down:
                {
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        FinishEdit(sender, true);
                        FocusNextRow(GetColumnIndex());
                        e.Handled = true;
                        return;
                    }
                }
                break;

                case Key.Right:
                {
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        FinishEdit(sender, true);
                        FocusNextColumn();
                        e.Handled = true;
                        return;
                    }
                }
                break;

                case Key.Left:
                {
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        FinishEdit(sender, true);
                        FocusPreviousColumn();
                        e.Handled = true;
                        return;
                    }
                }
                break;
            }
        }

        private bool CanEdit()
        {
            // False when no column is set; otherwise the column decides for the current row item.
            return _toolSetColumn?.CanEdit(GetDataContext()) ?? false;
        }

        /// <summary>
        /// Returns whether editing started, which lets the navigation methods stop at the first
        /// cell that accepts.
        /// </summary>
        private bool StartEdit()
        {
            if (CanEdit() == false)
            {
                return false;
            }

            if (_textBox == null)
            {
                _textBox = BuildTextBox();
            }

            // Starts from the displayed text, not a fresh read from the model.
            _textBox.Text = _textBlock.Text;
            Content = _textBox;

            // Focus and SelectAll are deferred because the TextBox has only just been assigned as
            // Content.
            Dispatcher.BeginInvoke(new System.Action(delegate ()
            {
                _textBox.Focus();
                _textBox.SelectAll();
            }),
            DispatcherPriority.Input);

            var dockTab = GetDataContext()?.ToolSetModel?.ToolSetManager?.DockTabToolChestViewModel;
            if (dockTab != null)
            {
                // Raised while a cell edits and lowered again in FinishEdit.
                dockTab.EditDatailEnabled = true;
            }

            return true;
        }

        /// <summary>
        /// Acts only when the sender is a TextBox, and committing, refreshing and swapping back all
        /// depend on reaching the dock tab view model; without it the TextBox stays shown.
        /// </summary>
        private void FinishEdit(object sender, bool pCommitEdit)
        {
            if (sender is TextBox)
            {
                var item = GetDataContext();
                var dockTab = item?.ToolSetModel?.ToolSetManager?.DockTabToolChestViewModel;
                if (dockTab != null)
                {
                    dockTab.EditDatailEnabled = false;

                    if (pCommitEdit)
                    {
                        _toolSetColumn.SetFieldData(item, _textBox.Text);
                    }

                    // Reading back through the model shows what SetFieldData actually stored, not
                    // just the typed text.
                    UpdateToolSetColumn(_toolSetColumn);

                    Content = BuildTextBlock();
                }
            }
        }

        /// <summary>
        /// Position among all NorraReletColumnItem cells in the row, collapsed ones included; the
        /// third cell returns 2, and -1 means no row or no match.
        /// </summary>
        private int GetColumnIndex()
        {
            GridViewRowPresenter gridViewRow = this.FindAncestor<GridViewRowPresenter>();
            if (gridViewRow == null)
            {
                return -1;
            }

            IEnumerable<NorraReletColumnItem> columns = gridViewRow.FindChildren<NorraReletColumnItem>();
            if (columns == null)
            {
                return -1;
            }

            int index = 0;
            foreach (var column in columns)
            {
                if (column == this)
                {
                    return index;
                }
                index++;
            }

            return -1;
        }

        /// <summary>
        /// Tries each visible cell after this one in row order until one accepts StartEdit; if none
        /// does, it moves to the next row's first editable cell.
        /// </summary>
        private void FocusNextColumn()
        {
            GridViewRowPresenter gridViewRow = this.FindAncestor<GridViewRowPresenter>();
            if (gridViewRow == null)
            {
                return;
            }

            IEnumerable<NorraReletColumnItem> columns = gridViewRow.FindChildren<NorraReletColumnItem>();
            if (columns == null)
            {
                return;
            }

            bool foundColumn = false;
            foreach (var column in columns)
            {
                if (foundColumn)
                {
                    if (column.ActualWidth > 0 &&
                        column != this &&
                        column.StartEdit())
                    {
                        return;
                    }
                }
                else
                {
                    foundColumn = column == this;
                }
            }

            FocusNextRow();
        }

        /// <summary>
        /// Rows are matched by DataContext, and only rows the VirtualizingStackPanel has realized
        /// are searched.
        /// </summary>
        private void FocusNextRow(int pColumnIndex = -1)
        {
            GridViewRowPresenter gridViewRow = this.FindAncestor<GridViewRowPresenter>();
            if (gridViewRow == null)
            {
                return;
            }

            VirtualizingStackPanel stackPanel = gridViewRow.FindAncestor<VirtualizingStackPanel>();
            if (stackPanel == null)
            {
                return;
            }

            bool foundRow = false;
            IEnumerable<GridViewRowPresenter> gridViewRows = stackPanel.FindChildren<GridViewRowPresenter>();

            foreach (var rowPresenter in gridViewRows)
            {
                if (rowPresenter.DataContext == gridViewRow.DataContext)
                {
                    foundRow = true;
                }
                else if (foundRow)
                {
                    // Without a column index only the row directly after the current one is tried,
                    // whether or not it holds an editable cell.
                    if (pColumnIndex <= -1)
                    {
                        var firstColumn = rowPresenter.FindChildren<NorraReletColumnItem>().
                            FirstOrDefault(c => c.ActualWidth > 0 && c.CanEdit());
                        firstColumn?.StartEdit();
                        return;
                    }
                    else
                    {
                        int index = pColumnIndex;
                        // The counter drops once per cell, so the first visible cell at or after
                        // position pColumnIndex is picked: with 2, the counter reads 1, 0, -1,
                        // skipping two cells; if the third is collapsed, the fourth is used.
                        var column = rowPresenter.FindChildren<NorraReletColumnItem>().FirstOrDefault(c => (--index) < 0 && c.ActualWidth > 0);
                        // With a column index, rows whose cell at that position cannot be edited
                        // are passed over and the search goes on down the list.
                        if (column != null && column.CanEdit())
                        {
                            column.StartEdit();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the last visible, editable cell before this one, which is the nearest one to
        /// its left; if none exists, the previous row's last editable cell is used.
        /// </summary>
        private void FocusPreviousColumn()
        {
            GridViewRowPresenter gridViewRow = this.FindAncestor<GridViewRowPresenter>();
            if (gridViewRow == null)
            {
                return;
            }

            IEnumerable<NorraReletColumnItem> columns = gridViewRow.FindChildren<NorraReletColumnItem>();
            if (columns == null)
            {
                return;
            }

            NorraReletColumnItem prevColumn = null;
            foreach (var column in columns)
            {
                if (column == this)
                {
                    break;
                }
                else if (column.ActualWidth > 0 && column.CanEdit())
                {
                    prevColumn = column;
                }
            }

            if (prevColumn != null)
            {
                prevColumn.StartEdit();
            }
            else
            {
                FocusPreviousRow();
            }
        }

        private void FocusPreviousRow(int pColumnIndex = -1)
        {
            GridViewRowPresenter gridViewRow = this.FindAncestor<GridViewRowPresenter>();
            if (gridViewRow == null)
            {
                return;
            }

            VirtualizingStackPanel stackPanel = gridViewRow.FindAncestor<VirtualizingStackPanel>();
            if (stackPanel == null)
            {
                return;
            }

            // After the loop, prevRow is the row just above the current one and nextIndex is its
            // position in gridViewRows; from the fourth row these are the third row and 2.
            var gridViewRows = stackPanel.FindChildren<GridViewRowPresenter>();

            GridViewRowPresenter prevRow = null;
            int nextIndex = -1;

            foreach (var row in gridViewRows)
            {
                if (row.DataContext == gridViewRow.DataContext)
                {
                    break;
                }

                prevRow = row;
                ++nextIndex;
            }

            if (prevRow != null)
            {
                if (pColumnIndex <= -1)
                {
                    var lastColumn = prevRow.FindChildren<NorraReletColumnItem>().LastOrDefault(c => c.ActualWidth > 0 && c.CanEdit());
                    lastColumn?.StartEdit();
                    return;
                }

                // Steps back one row at a time through ElementAt until a row has an editable cell
                // at the column position, stopping after the first row.
                while (nextIndex >= 0)
                {
                    int index = pColumnIndex;
                    var column = prevRow.FindChildren<NorraReletColumnItem>().FirstOrDefault(c => (--index) < 0 && c.ActualWidth > 0);
                    if (column != null && column.CanEdit())
                    {
                        column.StartEdit();
                        return;
                    }

                    --nextIndex;
                    if (nextIndex >= 0)
                    {
                        prevRow = gridViewRows.ElementAt(nextIndex);
                    }
                }
            }
        }
    }
}
