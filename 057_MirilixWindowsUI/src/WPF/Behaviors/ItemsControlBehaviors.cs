/*
 * Lets a user drag items of a DataGrid, ListBox or ListView to new positions in its bound
 * collection, and runs a command on a double click of an already selected item. Turning
 * EnableDragReorderItems on hooks three preview mouse handlers. Mouse down records the item under
 * the pointer and, for an item that is already selected, holds back the control's own selection
 * until mouse up. Moving past the system drag distance starts a blocking DoDragDrop, with
 * drag-over, drop and auto-scroll feedback handlers attached only while it runs. Drop calls the
 * ItemsSource's Move method through reflection. All drag, adorner and scroll state is held in
 * static fields shared by every control that uses the behavior.
 */
using Mirilix.Core.Utilities.Dependencies;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
    public class ItemsControlBehaviors
    {
        #region attached properties

        /// <summary>
        /// Turning this on or off rewires the mouse handlers through OnDragReorderChanged. It has
        /// no effect on an element that is not an ItemsControl.
        /// </summary>
        public static readonly DependencyProperty EnableDragReorderItemsProperty =
            DependencyProperty.RegisterAttached("EnableDragReorderItems", typeof(bool), typeof(ItemsControlBehaviors),
                new PropertyMetadata(false, OnDragReorderChanged));

        public static bool GetEnableDragReorderItems(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableDragReorderItemsProperty);
        }
        public static void SetEnableDragReorderItems(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableDragReorderItemsProperty, value);
        }

        /// <summary>
        /// Executed with a null parameter when a second press lands on an already selected item
        /// within the system double-click time.
        /// </summary>
        public static readonly DependencyProperty MouseDoubleClickCommandProperty =
            DependencyProperty.RegisterAttached("MouseDoubleClickCommand", typeof(ICommand), typeof(ItemsControlBehaviors));

        /// <summary>
        /// When true, a double click on a selected DataGridRow is left unhandled so the grid still
        /// receives the press. Otherwise the press is marked handled.
        /// </summary>
        public static readonly DependencyProperty AllowDoubleClickEditProperty =
            DependencyProperty.RegisterAttached("AllowDoubleClickEdit", typeof(bool), typeof(ItemsControlBehaviors), new PropertyMetadata(false));

        public static bool GetAllowDoubleClickEdit(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDoubleClickEditProperty);
        }

        public static void SetAllowDoubleClickEdit(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDoubleClickEditProperty, value);
        }

        public static ICommand GetMouseDoubleClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MouseDoubleClickCommandProperty);
        }

        public static void SetMouseDoubleClickCommand(DependencyObject obj, ICommand cmd)
        {
            obj.SetValue(MouseDoubleClickCommandProperty, cmd);
        }
        #endregion

        #region Privates
        /// <summary>
        /// Holds the pressed container and the press position relative to the ItemsControl. A
        /// non-null value is what lets a mouse move start a drag. It is cleared on mouse up and as
        /// soon as a drag begins.
        /// </summary>
        static Tuple<Control, Point> _mouseDownItem = null;
        /// <summary>
        /// The container that currently carries the insertion-line adorner, so SetEdgeAdorner can
        /// reuse it or remove it.
        /// </summary>
        static Control _adornedItem = null;
        /// <summary>
        /// The floating visual of the dragged items. OnDragOver moves it to follow the pointer.
        /// </summary>
        static ItemsControlDragAdorner _dragAdorner = null;

        /// <summary>
        /// Set when mouse down was marked handled to keep a selection intact for dragging. Mouse up
        /// then applies the selection the control skipped.
        /// </summary>
        static bool _skippedSelection = false;
        /// <summary>
        /// Time of the last counted press, used for double-click detection. MinValue makes the very
        /// first press never count as a double click.
        /// </summary>
        static DateTime _lastMouseDown = DateTime.MinValue;

        enum ScrollDirection { Up, Down, Stop }
        /// <summary>
        /// Ticks every 100 ms while auto-scrolling. It exists only between SetScrollSpeed starting
        /// it and StopScroll.
        /// </summary>
        static Timer _scrollTimer = null;
        static ScrollDirection _scrollDirection = ScrollDirection.Stop;
        /// <summary>
        /// The scroll viewer being auto-scrolled. It is set only when a scroll direction other than
        /// Stop is chosen.
        /// </summary>
        static ScrollViewer _scrollViewer = null;
        #endregion

        #region DragReorder all ItemsControl like List Boxes

        private static void OnDragReorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement fe = d as ItemsControl;
            if (fe != null)
            {
                // The handlers are removed before they are added. Setting the property to true
                // more than once therefore leaves a single subscription, and removing a handler
                // that was never added does nothing.
                fe.PreviewMouseLeftButtonDown -=
                    new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
                fe.PreviewMouseLeftButtonUp -=
                    new MouseButtonEventHandler(OnPreviewMouseLeftButtonUp);
                fe.PreviewMouseMove -=
                    new MouseEventHandler(OnPreviewMouseMove);

                if ((bool)e.NewValue)
                {
                    fe.PreviewMouseLeftButtonDown +=
                      new MouseButtonEventHandler(OnPreviewMouseLeftButtonDown);
                    fe.PreviewMouseLeftButtonUp +=
                      new MouseButtonEventHandler(OnPreviewMouseLeftButtonUp);
                    fe.PreviewMouseMove +=
                      new MouseEventHandler(OnPreviewMouseMove);
                }
            }
        }

        /// <summary>
        /// Resets the deferred-selection flag, then records the item under the pointer as a drag
        /// candidate. Recording happens only when the click is not inside an excluded child control
        /// and the ItemsSource raises collection change notifications.
        /// </summary>
        static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _skippedSelection = false;
            var itemsControl = sender as ItemsControl;

            // If the ItemsSource does not implement INotifyCollectionChanged, nothing is recorded,
            // so no drag can start for that control.
            if (ShouldHandlePreviewMouseDown(e.OriginalSource) && itemsControl.ItemsSource != null && itemsControl.ItemsSource is INotifyCollectionChanged)
            {
                // Find an item under the mouse
                Control item = GetItemAtPoint(itemsControl, e.GetPosition(itemsControl));

                if (item != null)
                {
                    // The position is kept relative to the ItemsControl because OnPreviewMouseMove
                    // measures drag distance in the same coordinates.
                    _mouseDownItem = new Tuple<Control, Point>(item, e.GetPosition(itemsControl));

                    // Try and handle selection changed for mouse down so if we are dragging we have selection
                    if (item is DataGridRow && (item as DataGridRow).IsSelected)
                    {
                        bool doubleClick = false;
                        DateTime thisDoubleClick = DateTime.Now;

                        // Example: with a double-click time of 500 ms, presses at 0 and 300 ms
                        // count as a double click. On a double click _lastMouseDown is left
                        // unchanged, so timing stays measured from the first press of the pair.
                        if ((thisDoubleClick - _lastMouseDown).TotalMilliseconds < System.Windows.Forms.SystemInformation.DoubleClickTime)
                        {
                            doubleClick = true;
                            GetMouseDoubleClickCommand(itemsControl)?.Execute(null);
                        }
                        else
                            _lastMouseDown = thisDoubleClick;

                        // The press is marked handled unless edit is allowed and this is a double
                        // click. A handled press stops the grid from collapsing a multi-selection,
                        // so the whole selection can still be dragged.
                        if (!GetAllowDoubleClickEdit(itemsControl) || !doubleClick)
                            e.Handled = true;

                        _skippedSelection = true;
                    }
                    else if (!(item is ListBoxItem))
                        _lastMouseDown = DateTime.Now;

                    // This also covers ListViewItem, which derives from ListBoxItem. Unlike the
                    // grid case, the press is always marked handled here, so AllowDoubleClickEdit
                    // has no effect on list boxes.
                    if (item is ListBoxItem && (item as ListBoxItem).IsSelected)
                    {
                        DateTime thisDoubleClick = DateTime.Now;

                        if ((thisDoubleClick - _lastMouseDown).TotalMilliseconds < System.Windows.Forms.SystemInformation.DoubleClickTime)
                            GetMouseDoubleClickCommand(itemsControl)?.Execute(null);
                        else
                            _lastMouseDown = thisDoubleClick;

                        e.Handled = true;
                        _skippedSelection = true;
                    }
                    else if (!(item is DataGridRow))
                        _lastMouseDown = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// We don't want to handle inputs from some controls if they are in the ItemsControl
        /// </summary>
        /// <param name="originalSource">what was clicked.</param>
        /// <returns>bool if we should handle event</returns>
        private static bool ShouldHandlePreviewMouseDown(object originalSource)
        {
            // Clicks inside combo boxes, text boxes, the color picker, check boxes or buttons
            // return false, so those controls keep their normal mouse behavior and no drag is
            // recorded. A source that is not a DependencyObject is handled.
            DependencyObject element = originalSource as DependencyObject;

            if (element != null)
            {
                // we don't want to do anything with ComboBox elements.
                if (ExtensionMethods.FindAncestor<ComboBoxItem>((DependencyObject)element) != null)
                    return false;

                if (ExtensionMethods.FindAncestor<ComboBox>((DependencyObject)element) != null)
                    return false;

                if (ExtensionMethods.FindAncestor<TextBox>((DependencyObject)element) != null)
                    return false;

                if (ExtensionMethods.FindAncestor<Mirilix.Windows.UI.WPF.Controls.BBColorPicker>((DependencyObject)element) != null)
                    return false;

                if (ExtensionMethods.FindAncestor<CheckBox>((DependencyObject)element) != null)
                    return false;

                if (ExtensionMethods.FindAncestor<Button>((DependencyObject)element) != null)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the selection that mouse down held back, but only when _skippedSelection is set.
        /// It always clears the drag candidate, so a click that never moved far enough does not
        /// start a drag later.
        /// </summary>
        static void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_skippedSelection)
            {
                DataGrid data = sender as DataGrid;
                if (data != null)
                {
                    DataGridRow item = _mouseDownItem?.Item1 as DataGridRow;
                    if (item != null)
                    {
                        // Modifiers are compared exactly, so Ctrl+Shift matches neither single-key
                        // branch and acts like a plain click. Setting SelectedItem to null first
                        // clears the whole selection, so only the clicked row stays selected even
                        // if it was already SelectedItem.
                        if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Shift && System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control)
                        {
                            data.SelectedItem = null;
                            data.SelectedItem = item.DataContext;
                        }
                        else if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            // Ctrl toggles just the clicked row and leaves the rest of the
                            // selection as it is.
                            item.IsSelected = !item.IsSelected;
                        }
                        else if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift)
                        {
                            // Shift selects every row from SelectedIndex to the clicked row.
                            // Example: SelectedIndex 2 and a click on row 5 select rows 2 to 5.
                            // Rows without a generated container, such as virtualized ones, return
                            // null and are skipped.
                            int theIndex = item.GetIndex();
                            int minIndex = Math.Min(data.SelectedIndex, theIndex);
                            int maxIndex = Math.Max(data.SelectedIndex, theIndex);
                            for (int i = minIndex; i <= maxIndex; i++)
                            {
                                DataGridRow row = data.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                                if (row != null)
                                    row.IsSelected = true;
                            }
                        }
                    }
                }

                // The same rules as the grid branch, applied to ListBox and so also to ListView.
                ListBox listbox = sender as ListBox;
                if (listbox != null)
                {
                    ListBoxItem item = _mouseDownItem?.Item1 as ListBoxItem;
                    if (item != null)
                    {
                        if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Shift && System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control)
                        {
                            listbox.SelectedItem = null;
                            listbox.SelectedItem = item.DataContext;
                        }
                        else if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            item.IsSelected = !item.IsSelected;
                        }
                        else if (System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift)
                        {
                            // A ListBoxItem has no GetIndex, so the index comes from the container
                            // generator instead.
                            int theIndex = (listbox as ItemsControl).ItemContainerGenerator.IndexFromContainer(item);
                            int minIndex = Math.Min(listbox.SelectedIndex, theIndex);
                            int maxIndex = Math.Max(listbox.SelectedIndex, theIndex);
                            for (int i = minIndex; i <= maxIndex; i++)
                            {
                                ListBoxItem row = listbox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                                if (row != null)
                                    row.IsSelected = true;
                            }
                        }
                    }
                }
            }

            _skippedSelection = false;
            _mouseDownItem = null;
        }

        static void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (System.Windows.Input.Mouse.LeftButton == MouseButtonState.Pressed)
            {
                ItemsControl itemsControl = sender as ItemsControl;
                // Takes a local copy because _mouseDownItem is cleared below while the tuple is
                // still needed for the single-item drag.
                Tuple<Control, Point> mouseDownItem = _mouseDownItem;

                if (mouseDownItem != null)
                {
                    Point pt = e.GetPosition(itemsControl);
                    Point pt2 = mouseDownItem.Item2;
                    // A drag starts only once the pointer has moved past the system minimum on
                    // either axis. Example: with a minimum of 4, a 5-pixel horizontal move starts
                    // a drag and a 3-pixel one does not.
                    if (Math.Abs(pt2.X - pt.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(pt2.Y - pt.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        // Drag this item
                        _mouseDownItem = null;
                        // Drop support and the drag handlers exist only for the duration of this
                        // drag. DoDragDrop blocks until the drop ends, so everything after the
                        // branch below runs as cleanup once the drag is over.
                        e.Handled = true;

                        itemsControl.AllowDrop = true;

                        itemsControl.PreviewDragOver += OnDragOver;
                        itemsControl.Drop += OnDrop;

                        itemsControl.PreviewGiveFeedback += DataGrid_GiveFeedback;

                        DataGrid dataGrid = itemsControl as DataGrid;
                        ListBox listBox = itemsControl as ListBox;

                        // Cancels any open cell edit so a row is not moved while half edited.
                        dataGrid?.CancelEdit();

                        // With more than one row selected, the rows are dragged in list order
                        // using the "DraggedItemsControlItems" format, which carries data items. A
                        // single drag uses "DraggedItemsControlItem", which carries the pressed
                        // container instead.
                        if (dataGrid != null && dataGrid.SelectedItems.Count > 1)
                        {
                            var items = OrderSelectedItems(dataGrid);
                            List<Control> controls = new List<Control>();
                            foreach (var item in items)
                            {
                                controls.Add(dataGrid.ItemContainerGenerator.ContainerFromItem(item) as Control);
                            }
                            SetDraggedVisualAdorner(itemsControl, controls, pt);
                            DragDrop.DoDragDrop(itemsControl, new DataObject("DraggedItemsControlItems", items), DragDropEffects.Move);
                        }
                        else if (listBox != null && listBox.SelectedItems.Count > 1)
                        {
                            // A ListBox passes SelectedItems in the order the collection holds
                            // them; no list-order sorting is applied here, unlike the grid.
                            List<Control> controls = new List<Control>();
                            foreach (var item in listBox.SelectedItems)
                            {
                                controls.Add(listBox.ItemContainerGenerator.ContainerFromItem(item) as Control);
                            }
                            SetDraggedVisualAdorner(itemsControl, controls, pt);
                            DragDrop.DoDragDrop(itemsControl, new DataObject("DraggedItemsControlItems", listBox.SelectedItems.Cast<object>().ToList()), DragDropEffects.Move);
                        }
                        else
                        {
                            // With one or no selected item, only the pressed container is dragged,
                            // even if the selection is some other item.
                            SetDraggedVisualAdorner(itemsControl, mouseDownItem.Item1, pt);
                            DragDrop.DoDragDrop(itemsControl, new DataObject("DraggedItemsControlItem", mouseDownItem.Item1), DragDropEffects.Move);
                        }

                        // Stops auto-scrolling and removes both the floating visual and the
                        // insertion line before the handlers are detached.
                        StopScroll();
                        ClearDraggedVisualAdorner(itemsControl);
                        ClearEdgeAdorner();

                        itemsControl.PreviewDragOver -= OnDragOver;
                        itemsControl.Drop -= OnDrop;
                        itemsControl.PreviewGiveFeedback -= DataGrid_GiveFeedback;

                        itemsControl.AllowDrop = false;
                    }
                }
            }
        }

        /// <summary>
        /// Intersect keeps the order of the first sequence and drops duplicates. Example: Items
        /// [A,B,C,D] with D then B selected gives [B,D].
        /// </summary>
        private static List<object> OrderSelectedItems(DataGrid dataGrid)
        {
            return dataGrid.Items.OfType<object>().Intersect(dataGrid.SelectedItems.Cast<Object>()).ToList();
        }

        /// <summary>
        /// Handles both drag formats. Each one computes a destination index from the pointer
        /// position and reorders the ItemsSource in place. Any exception is logged and the drop is
        /// ignored.
        /// </summary>
        static void OnDrop(object sender, DragEventArgs e)
        {
            ItemsControl itemsControl = sender as ItemsControl;
            try
            {
                if (e.Data.GetData("DraggedItemsControlItems") is List<object> draggedItems)
                {
                    // A copy of the source, used only to look up indexes. The moves themselves act
                    // on the real ItemsSource.
                    var itemList = itemsControl?.ItemsSource.Cast<Object>().ToList();
                    if (itemList != null)
                    {
                        // Move is looked up by name. A source type without one leaves the drop
                        // with no effect, and an ambiguous match throws into the catch below.
                        MethodInfo move = itemsControl.ItemsSource.GetType().GetMethod("Move");
                        if (move != null)
                        {
                            // The height of the first row, or 30 when that row has no container.
                            // It is used to nudge the hit point and to detect a drop above the
                            // first row.
                            var height = 30.0;
                            if (itemsControl.ItemContainerGenerator.ContainerFromIndex(0) is FrameworkElement fe)
                            {
                                height = fe.ActualHeight;
                            }

                            Point pt = e.GetPosition(itemsControl);
                            Control item = GetItemAtPoint(itemsControl, pt);
                            if (item == null)
                            {
                                // A drop in a gap or just past an edge is retried a quarter row
                                // higher. Example: with 20-pixel rows the point moves up 5 pixels.
                                pt.Y -= height / 4.0;
                                item = GetItemAtPoint(itemsControl, pt);
                            }

                            // Over an item, the destination is that item's index, plus one on its
                            // lower half. With no item found, the destination is 0 when the
                            // pointer is within one row of the top, and the end of the list
                            // otherwise.
                            Int32 destinationIndex;
                            if (item != null)
                            {
                                Point pt2 = e.GetPosition(item);
                                destinationIndex = itemList.IndexOf(item.DataContext);
                                if (pt2.Y > item.ActualHeight / 2)
                                    destinationIndex++;

                                if (destinationIndex < 0)
                                    destinationIndex = 0;
                            }
                            else if (pt.Y<height)
                            {
                                destinationIndex = 0;
                            }
                            else
                            {
                                destinationIndex = itemList.Count;
                            }

                            //sorting from front
                            var currentItem = draggedItems[0];
                            // The first dragged item's index picks the direction. Moving toward
                            // the front inserts items one after another; moving toward the end
                            // inserts them backwards from the destination.
                            var sourceIndex = itemList.IndexOf(currentItem);
                            if (destinationIndex < sourceIndex)
                            {
                                for (int i = 0; i < draggedItems.Count; i++)
                                {
                                    currentItem = draggedItems[i];
                                    sourceIndex = itemList.IndexOf(currentItem);
                                    if (sourceIndex != destinationIndex)
                                    {
                                        // Example: [A,B,C,D,E] dragging [D,E] to 1 moves D from 3
                                        // to 1 and then E from 4 to 2, giving [A,D,E,B,C]. The
                                        // post-increment places each item after the one before it.
                                        move.Invoke(itemsControl.ItemsSource, new object[] { sourceIndex, destinationIndex++ });
                                    }
                                }
                            }
                            //coming from the end
                            else
                            {
                                // Example: [A,B,C,D,E] dragging [A,B] to 4. B from 1 lowers the
                                // destination to 3 and gives [A,C,D,B,E]; then A from 0 lowers it
                                // to 2 and gives [C,D,A,B,E]. Each decrement makes up for the slot
                                // freed by removing an item ahead of the destination.
                                for (int i = draggedItems.Count - 1; i >= 0; i--)
                                {
                                    currentItem = draggedItems[i];
                                    sourceIndex = itemList.IndexOf(currentItem);
                                    if (sourceIndex < destinationIndex)
                                        destinationIndex--;

                                    if (sourceIndex != destinationIndex)
                                    {
                                        move.Invoke(itemsControl.ItemsSource, new object[] { sourceIndex, destinationIndex });
                                    }
                                }
                            }
                        }
                    }
                }

                // Checked independently of the multi-item format; a single drag places only one of
                // the two formats on the data object.
                if (e.Data.GetData("DraggedItemsControlItem") is Control sourceItem)
                {
                    e.Handled = true;
                    // A ListBoxItem exposes its data as Content. Other containers, such as
                    // DataGridRow, expose it through DataContext.
                    var source = sourceItem is ContentControl ? (sourceItem as ContentControl).Content : sourceItem.DataContext;

                    var itemList = itemsControl?.ItemsSource?.Cast<Object>().ToList();
                    if (itemList != null)
                    {
                        MethodInfo move = itemsControl.ItemsSource.GetType().GetMethod("Move");
                        if (move != null)
                        {
                            // This is -1 when the data is not in the source, and the guard before
                            // Move then skips the move.
                            var sourceIndex = itemList.IndexOf(source);

                            Point pt = e.GetPosition(itemsControl);
                            Control item = GetItemAtPoint(itemsControl, pt);
                            if (item == null)
                            {
                                pt.Y -= sourceItem.ActualHeight / 4.0;
                                item = GetItemAtPoint(itemsControl, pt);
                            }

                            Int32 destinationIndex;
                            if (item != null)
                            {
                                Point pt2 = e.GetPosition(item);
                                destinationIndex = itemList.IndexOf(item.DataContext);
                                // The destination starts at the target's index, drops by one on
                                // the target's upper half, and rises by one when the target is
                                // ahead of the source. Example: in [A,B,C,D], D dropped on B's
                                // lower half gives 2, so the result is [A,B,D,C]; on B's upper
                                // half it gives 1, so the result is [A,D,B,C].
                                if (pt2.Y < item.ActualHeight / 2)
                                    destinationIndex--;

                                if (destinationIndex < sourceIndex)
                                    destinationIndex++;

                                // Keeps a drop on the upper half of the first row from giving -1.
                                if (destinationIndex < 0)
                                    destinationIndex = 0;
                            }
                            else if (pt.Y < sourceItem.ActualHeight)
                            {
                                destinationIndex = 0;
                            }
                            else
                            {
                                // With no item under the pointer and not near the top, the item
                                // moves to the last position.
                                destinationIndex = itemList.Count - 1;
                            }

                            if (sourceIndex >=0 && destinationIndex >=0)
                                move.Invoke(itemsControl.ItemsSource, new object[] { sourceIndex, destinationIndex });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from reflection or from Move are written to the log instead of
                // escaping the drag-and-drop call.
                UtilitiesFactory.Worker.GetLogger().Err("ListBoxDragReorderBehavior::OnDrop", "Exception when dropping item", ex);
            }
        }

        /// <summary>
        /// Always reports a Move effect. It places an insertion line on the nearer edge of the item
        /// under the pointer and keeps the floating visual under the pointer.
        /// </summary>
        static void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
            e.Handled = true;

            ItemsControl itemsControl = sender as ItemsControl;
            Control item = GetItemAtPoint(itemsControl, e.GetPosition(itemsControl));

            if (item == null)
            {
                //we might just be past the bottom of the list or out to the right
                IList items = itemsControl?.ItemsSource.Cast<Object>().ToList();
                // With no item under the pointer, the last item's container is checked. A bottom
                // line is drawn only when the pointer is below that item; otherwise the previous
                // line stays where it was.
                Control last = itemsControl?.ItemContainerGenerator.ContainerFromItem(items[items.Count - 1]) as Control;
                if (last != null)
                {
                    Point pt2 = e.GetPosition(last);
                    if (pt2.Y > last.ActualHeight)
                        SetEdgeAdorner(last, ItemsControlItemDragEdgeAdorner.DragAdornerEdge.Bottom);
                }
            }
            else
            {
                Point pt2 = e.GetPosition(item);
                // Example: for a row 24 pixels tall, a pointer at Y 15 is past the midpoint of 12,
                // so the line goes on the bottom edge.
                ItemsControlItemDragEdgeAdorner.DragAdornerEdge edgePosition = (pt2.Y > (item.ActualHeight / 2.0)) ? ItemsControlItemDragEdgeAdorner.DragAdornerEdge.Bottom : ItemsControlItemDragEdgeAdorner.DragAdornerEdge.Top;
                SetEdgeAdorner(item, edgePosition);
            }

            _dragAdorner?.SetDragPosition(e.GetPosition(itemsControl));
        }

        /// <summary>
        /// Raised on the drag source throughout the drag, whatever ItemsControl type it is. It
        /// scrolls up when the pointer is above the control, scrolls down when it is below, and
        /// stops otherwise. Either direction needs the pointer to be horizontally within the
        /// control and room left to scroll that way.
        /// </summary>
        static void DataGrid_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            ItemsControl itemsControl = sender as ItemsControl;

            //empty list box of height 0 wont have a scroll viewer
            ScrollViewer sc = itemsControl != null ? ExtensionMethods.FindChild<ScrollViewer>(itemsControl) : null;
            if (sc != null)
            {
                Point pt = MouseUtilities.GetMousePosition(itemsControl);
                ScrollDirection scroll = ScrollDirection.Stop;

                if (pt.Y < 0 && pt.X > 0 && pt.X < itemsControl.ActualWidth && sc.VerticalOffset > 0)
                    scroll = ScrollDirection.Up;
                else if (pt.Y > itemsControl.ActualHeight && pt.X > 0 && pt.X < itemsControl.ActualWidth && sc.ScrollableHeight > sc.VerticalOffset)
                    scroll = ScrollDirection.Down;

                // The viewer is stored only when scrolling is needed; Stop clears it through
                // StopScroll.
                if (scroll != ScrollDirection.Stop && _scrollViewer != sc)
                    _scrollViewer = sc;

                SetScrollSpeed(scroll);
            }
        }

        /// <summary>
        /// The direction is stored on every call, so a running timer picks up a change at its next
        /// tick. The timer is created only once per scroll run, with a 100 ms interval.
        /// </summary>
        static void SetScrollSpeed(ScrollDirection scroll)
        {
            _scrollDirection = scroll;
            if (_scrollDirection == ScrollDirection.Stop)
                StopScroll();
            else if (_scrollTimer == null)
            {
                _scrollTimer = new Timer();
                _scrollTimer.Interval = 100;
                _scrollTimer.Elapsed += ScrollTimer_Tick;
                _scrollTimer.Start();
            }
        }

        /// <summary>
        /// Also called when a drag ends and when a tick reaches either end, so the timer never
        /// outlives the scroll run that created it.
        /// </summary>
        static void StopScroll()
        {
            _scrollDirection = ScrollDirection.Stop;
            if (_scrollTimer != null)
            {
                _scrollTimer.Stop();
                _scrollTimer = null;
            }

            _scrollViewer = null;
        }

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread pool thread, so the scroll is queued to
        /// the viewer's dispatcher. _scrollViewer is checked again there because StopScroll may
        /// have cleared it before the queued work runs.
        /// </summary>
        static void ScrollTimer_Tick(object sender, EventArgs e)
        {
            _scrollViewer?.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (_scrollViewer != null)
                {
                    double newVertPos = _scrollViewer.VerticalOffset;
                    switch (_scrollDirection)
                    {
                        case ScrollDirection.Up:
                            // With logical scrolling the offset is counted in items, so the step
                            // is 2 items; otherwise the offset is in pixels and the step is 30.
                            if (_scrollViewer.CanContentScroll)
                                newVertPos = newVertPos - 2;
                            else
                                newVertPos = newVertPos - 30;
                            break;
                        case ScrollDirection.Down:
                            if (_scrollViewer.CanContentScroll)
                                newVertPos = newVertPos + 2;
                            else
                                newVertPos = newVertPos + 30;
                            break;
                    }

                    // Clamps at either end and stops the timer. Example: an offset of 1 scrolling
                    // up by 2 gives -1, so the viewer scrolls to the top and the timer stops.
                    if (newVertPos < 0)
                    {
                        _scrollViewer.ScrollToTop();
                        StopScroll();
                    }
                    else if (newVertPos > _scrollViewer.ScrollableHeight)
                    {
                        _scrollViewer.ScrollToBottom();
                        StopScroll();
                    }
                    else
                    {
                        _scrollViewer.ScrollToVerticalOffset(newVertPos);
                    }
                }
            }));
        }

        /// <summary>
        /// Removes every adorner on the last adorned item, not only insertion lines.
        /// </summary>
        static void ClearEdgeAdorner()
        {
            if (_adornedItem != null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_adornedItem);
                if (adornerLayer != null)
                {
                    Adorner[] adorners = adornerLayer.GetAdorners(_adornedItem);
                    if (adorners != null)
                    {
                        foreach (Adorner adorner in adorners)
                        {
                            adornerLayer.Remove(adorner);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the existing line when the same item is hovered again and redraws it only when
        /// the edge changes. For a different item, the old adorners are cleared and a new one is
        /// added.
        /// </summary>
        static void SetEdgeAdorner(Control itemToAdorn, ItemsControlItemDragEdgeAdorner.DragAdornerEdge edge)
        {
            if (_adornedItem != null && _adornedItem == itemToAdorn)
            {
                //if we are setting the edge of an item that you, we should just set the edge on that adorner.
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_adornedItem);

                ItemsControlItemDragEdgeAdorner Adorner = null;
                Adorner[] adorners = adornerLayer.GetAdorners(_adornedItem);
                if (adorners != null)
                {
                    foreach (Adorner adorner in adorners)
                    {
                        if (adorner is ItemsControlItemDragEdgeAdorner)
                        {
                            Adorner = adorner as ItemsControlItemDragEdgeAdorner;
                            break;
                        }
                    }
                }

                if (Adorner != null)
                {
                    if (Adorner.Edge != edge)
                    {
                        Adorner.Edge = edge;
                        // Edge is a plain property, so the adorner must be invalidated for
                        // OnRender to draw the new edge.
                        Adorner.InvalidateVisual();
                    }
                    return;
                }
            }

            ClearEdgeAdorner();

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(itemToAdorn);
            layer.Add(new ItemsControlItemDragEdgeAdorner(itemToAdorn, edge));
            _adornedItem = itemToAdorn;
        }

        /// <summary>
        /// The multi-item overload. _dragAdorner is set only when an adorner layer exists, so
        /// OnDragOver has nothing to move otherwise.
        /// </summary>
        static void SetDraggedVisualAdorner(ItemsControl itemsControl, List<Control> items, Point pt)
        {
            ItemsControlDragAdorner adorner = new ItemsControlDragAdorner(itemsControl, items);
            adorner.SetDragPosition(pt);

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(itemsControl);
            if (layer != null)
            {
                layer.Add(adorner);
                _dragAdorner = adorner;
            }
        }

        /// <summary>
        /// The single-item overload, otherwise identical to the one above.
        /// </summary>
        static void SetDraggedVisualAdorner(ItemsControl itemsControl, Control item, Point pt)
        {
            ItemsControlDragAdorner adorner = new ItemsControlDragAdorner(itemsControl, item);
            adorner.SetDragPosition(pt);

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(itemsControl);
            if (layer != null)
            {
                layer.Add(adorner);
                _dragAdorner = adorner;
            }
        }

        /// <summary>
        /// Removes only the floating drag visuals from the control's layer, leaving other adorners
        /// in place, then forgets the stored visual.
        /// </summary>
        static void ClearDraggedVisualAdorner(ItemsControl itemsControl)
        {
            //remove adorners
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(itemsControl);
            if (layer != null)
            {
                var adorners = layer.GetAdorners(itemsControl);
                foreach (Adorner adorner in adorners)
                {
                    if (adorner is ItemsControlDragAdorner)
                        layer.Remove(adorner);
                }
            }

            _dragAdorner = null;
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Hit-tests the point and walks up the visual parents to the nearest element whose exact
        /// type is the container type for this control kind. It returns null when nothing is hit or
        /// no such ancestor exists. The exact type match means subclasses of these containers are
        /// not found.
        /// </summary>
        internal static Control GetItemAtPoint(ItemsControl itemsControl, Point pt)
        {
            if (itemsControl != null)
            {
                Type itemType;
                if (itemsControl is DataGrid)
                    itemType = typeof(DataGridRow);
                else if (itemsControl is ListView)
                    itemType = typeof(ListViewItem);
                else
                    itemType = typeof(ListBoxItem);

                HitTestResult result = VisualTreeHelper.HitTest(itemsControl, pt);
                if (result != null)
                {
                    DependencyObject element = result.VisualHit;
                    // The loop stops at the visual root, so the check after it is needed to tell a
                    // found container from running out of parents.
                    while (element.GetType() != itemType && VisualTreeHelper.GetParent(element) != null)
                        element = VisualTreeHelper.GetParent(element);

                    if (element.GetType() == itemType)
                        return element as Control;
                }
            }
            return null;
        }
        #endregion
    }

    /// <summary>
    /// An adorner that draws a 2-pixel line across the top or bottom edge of an item, marking where
    /// a dropped item will be inserted.
    /// </summary>
    internal class ItemsControlItemDragEdgeAdorner : Adorner
    {
        #region ctor
        public ItemsControlItemDragEdgeAdorner(UIElement adornedElement, ItemsControlItemDragEdgeAdorner.DragAdornerEdge edge) : base(adornedElement)
        {
            this.Edge = edge;
        }
        #endregion

        #region props
        public ItemsControlItemDragEdgeAdorner.DragAdornerEdge Edge { get; set; }
        #endregion

        #region overrides
        /// <summary>
        /// Draws over the adorned element's full width in the theme's focused-item color. Elements
        /// that are not FrameworkElements draw nothing.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            var sz = this.AdornedElement as FrameworkElement;
            if (sz != null)
            {
                Rect adornedElementRect = new Rect(new Size(sz.ActualWidth, sz.ActualHeight));
                System.Windows.Media.Pen fadedPen = new System.Windows.Media.Pen(new SolidColorBrush(Mirilix.Windows.UI.Themes.BBTheme.Theme.ItemFocusedColor.ToWPF()), 2);
                if (Edge == DragAdornerEdge.Top)
                    drawingContext.DrawLine(fadedPen, adornedElementRect.TopLeft, adornedElementRect.TopRight);
                else
                    drawingContext.DrawLine(fadedPen, adornedElementRect.BottomLeft, adornedElementRect.BottomRight);
            }
        }
        #endregion

        #region enums
        /// <summary>
        /// Which edge of the adorned item gets the insertion line.
        /// </summary>
        internal enum DragAdornerEdge
        {
            Top,
            Bottom
        }
        #endregion
    }
}
