using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary> Creates a tree list view </summary>
    public class BBTreeListView : TreeView
    {
        /// <summary>
        /// Set while this control pushes the tree's own selection into SelectedItemProperty, so the
        /// property-changed callback does not try to reselect the same item.
        /// </summary>
        private bool _inSelectedItemChanged = false;
        /// <summary>
        /// Set while an outside value is being selected in the tree, so the resulting
        /// SelectedItemChanged does not write back into SelectedItemProperty.
        /// </summary>
        private bool _inUpdateSelectedItem = false;

        /// <summary>
        /// Guards against re-entry: setting IsExpanded on each top-level item raises OnExpanded or
        /// OnCollapsed, which calls back into DoExpandOrCollapseAll.
        /// </summary>
        private bool _ignoreExpandAndCollapseAll = false;
        private GridViewColumnCollection _columns;

        /// <summary> Constructor </summary>
        public BBTreeListView()
        {
            //So bindings work
            SelectedItemChanged += delegate (object sender, RoutedPropertyChangedEventArgs<object> args)
            {
                // Skipped when the change came from UpdateSelectedItem, which would otherwise form
                // a loop between the two directions.
                if (!_inUpdateSelectedItem)
                {
                    _inSelectedItemChanged = true;
                    try
                    {
                        // base.SelectedItem is read-only on TreeView, so this property shadows it
                        // with a settable dependency property that bindings can use in both
                        // directions.
                        SetCurrentValue(BBTreeListView.SelectedItemProperty, base.SelectedItem);
                    }
                    finally
                    {
                        _inSelectedItemChanged = false;
                    }
                }
            };
        } // public BBTreeListView()

        /// <summary> Creates an item </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new BBTreeListViewItem();
        }

        /// <summary> Determines if an item is its own container </summary>
        protected override bool IsItemItsOwnContainerOverride(Object item)
        {
            return (item is BBTreeListViewItem);
        }

        /// <summary> Gets the column collection for the tree </summary>
        public GridViewColumnCollection Columns
        {
            get
            {
                if (_columns == null)
                {
                    // Created on first read; the same collection is returned on every later read.
                    _columns = new GridViewColumnCollection();
                } // if (_columns == null)
                return _columns;
            } // get
        } // public GridViewColumnCollection Columns

        /// <summary> Gets/sets the selected item </summary>
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        } // public object SelectedItem

        public static readonly DependencyProperty CanExpandAndCollapseAllProperty =
            DependencyProperty.Register("CanExpandAndCollapseAll", typeof(bool), typeof(BBTreeListView), new PropertyMetadata(false));

        /// <summary> Gets/sets whether we can expand and collapse all </summary>
        public bool CanExpandAndCollapseAll
        {
            get { return (bool)GetValue(CanExpandAndCollapseAllProperty); }
            set
            {
                SetValue(CanExpandAndCollapseAllProperty, value);
            }
        } // public bool CanExpandAndCollapseAll

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(BBTreeListView), new PropertyMetadata(false));

        /// <summary> Gets/sets whether we are expanded </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set
            {
                SetValue(IsExpandedProperty, value);
            }
        } // public bool IsExpanded

        public static readonly DependencyProperty SelectedItemProperty =
              DependencyProperty.Register("SelectedItem", typeof(object), typeof(BBTreeListView), new UIPropertyMetadata(null, SelectedItemPropertyChanged));

        /// <summary> Handles the SelectedItemPropertyChanged </summary>
        private static void SelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BBTreeListView tree = (d as BBTreeListView);
            tree.UpdateSelectedItem(e.NewValue);
        }

        /// <summary> Updates the selected item </summary>
        private void UpdateSelectedItem(object selectedItem)
        {
            // Only values that come from outside, such as a binding or the setter, are pushed into
            // the tree.
            if (!_inSelectedItemChanged)
            {
                _inUpdateSelectedItem = true;
                try
                {
                    // Only realized containers can be found, so an item under a node that has
                    // never been expanded gives null and the tree selection stays as it was.
                    BBTreeListViewItem tlvi = FindTreeItem(this, selectedItem);
                    if (tlvi != null)
                    {
                        // TreeViewItem.Select is not public, so it is reached through reflection.
                        // If it cannot be found, nothing is selected, and the finally block still
                        // clears the flag.
                        System.Reflection.MethodInfo select = typeof(TreeViewItem).GetMethod("Select", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        if (select == null)
                        {
                            return;
                        } // if (select == null)
                        select.Invoke(tlvi, new object[] { true });
                    }
                }
                finally
                {
                    _inUpdateSelectedItem = false;
                }
            } // if (!_inSelectedItemChanged)
        } // private void UpdateSelectedItem(object selectedItem)

        /// <summary> Gets the tree item </summary>
        private BBTreeListViewItem FindTreeItem(ItemsControl tree, object findObject)
        {
            // Tries the direct children first, then descends depth first through each child
            // container that exists.
            BBTreeListViewItem result = tree.ItemContainerGenerator.ContainerFromItem(findObject) as BBTreeListViewItem;
            if (result != null)
            {
                return result;
            } // if (result != null)

            IEnumerable items = tree.Items;
            foreach (object o in items)
            {
                BBTreeListViewItem item = tree.ItemContainerGenerator.ContainerFromItem(o) as BBTreeListViewItem;
                if (item != null)
                {
                    result = FindTreeItem(item, findObject);
                    if (result != null)
                    {
                        return result;
                    } // if (result != null)
                } // if (item != null)
            } // foreach (object o in items)
            return null;
        } // private BBTreeListViewItem FindTreeItem(ItemsControl tree, object findObject)

        /// <summary> Expand or collapses all </summary>
        /// <param name="pExpand">Whether we're expanding (otherwise collapse)</param>
        public void ExpandOrCollapseAll(bool pExpand)
        {
            foreach (object o in Items)
            {
                // Only top-level items with a generated container are changed. Nested nodes keep
                // their own state.
                BBTreeListViewItem item = ItemContainerGenerator.ContainerFromItem(o) as BBTreeListViewItem;
                if (item != null)
                {
                    item.IsExpanded = pExpand;
                } // if (item != null)
            } // foreach (object o in Items)
        } // public void ExpandOrCollapseAll(bool pExpand)

        /// <summary> Expands or collapses all based on shift is down </summary>
        private void DoExpandOrCollapseAll()
        {
            // Acts only when the feature is on and either Shift key is held.
            if (_ignoreExpandAndCollapseAll || !CanExpandAndCollapseAll || !(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)))
            {
                return;
            } // if (_ignoreExpandAndCollapseAll ...
            // The earlier flag value is restored rather than set to false, so an outer call's
            // guard is never cleared early.
            bool oldValue = _ignoreExpandAndCollapseAll;
            _ignoreExpandAndCollapseAll = true;
            try
            {
                int expandedCount = 0;
                int collapsedCount = 0;

                // This runs after the clicked node has changed, so the counts include its new
                // state. For example, with three top-level nodes, expanding one of three collapsed
                // nodes gives 1 expanded and 2 collapsed, so all are expanded.
                foreach (object o in Items)
                {
                    BBTreeListViewItem item = ItemContainerGenerator.ContainerFromItem(o) as BBTreeListViewItem;
                    if (item != null)
                    {
                        if (item.IsExpanded)
                        {
                            expandedCount++;
                        }
                        else
                        {
                            collapsedCount++;
                        } // Not Expanded...
                    } // if (item != null)
                } // foreach (object o in Items)
                  //Something to handle the tie case
                bool expand = (collapsedCount >= expandedCount);
                //Expand or collapse all
                ExpandOrCollapseAll(expand);
            }
            finally
            {
                _ignoreExpandAndCollapseAll = oldValue;
            }
        } // private void DoExpandOrCollapseAll()

        /// <summary> Handles the mouse left button up event </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Also reached on a Shift-click that does not toggle a node, so the same majority rule
            // is applied then.
            DoExpandOrCollapseAll();
        } // protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)

        /// <summary> Called when an item is expanded </summary>
        public void TreeItemExpanded()
        {
            DoExpandOrCollapseAll();
        } // public void TreeItemExpanded()

        /// <summary> Called when an item is collapsed </summary>
        public void TreeItemCollapsed()
        {
            DoExpandOrCollapseAll();
        } // public void TreeItemCollapsed()
    } // public class BBTreeListView : TreeView

    /// <summary> A TreeViewItem class that we can tool </summary>
    public class BBTreeListViewItem : TreeViewItem
    {
        /// <summary>
        /// -1 means not yet computed. The value is cached after the first read and is not
        /// recalculated if the item moves.
        /// </summary>
        private int _level = -1;

        /// <summary> Gets how deep this item appears in a TreeView </summary>
        public int Level
        {
            get
            {
                if (_level == -1)
                {
                    BBTreeListViewItem parent = ItemsControl.ItemsControlFromItemContainer(this) as BBTreeListViewItem;
                    // A top-level item's owner is the tree, not a BBTreeListViewItem, so it gets
                    // level 0 and each nesting step adds 1.
                    _level = (parent != null) ? parent.Level + 1 : 0;
                }
                return _level;
            } // get
        } // public int Level

        /// <summary> Creates an item container </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new BBTreeListViewItem();
        }

        /// <summary> Determines if an item is its own container </summary>
        protected override bool IsItemItsOwnContainerOverride(Object item)
        {
            return (item is BBTreeListViewItem);
        }

        /// <summary> Raises the collapsed event </summary>
        protected override void OnCollapsed(RoutedEventArgs e)
        {
            base.OnCollapsed(e);
            //Notifies parent BBListTreeView container
            (ItemsControl.ItemsControlFromItemContainer(this) as BBTreeListView)?.TreeItemCollapsed();
        } // protected override void OnCollapsed(RoutedEventArgs e)

        /// <summary> Raises the expanded event </summary>
        protected override void OnExpanded(RoutedEventArgs e)
        {
            base.OnExpanded(e);
            //Notifies parent BBListTreeView container
            (ItemsControl.ItemsControlFromItemContainer(this) as BBTreeListView)?.TreeItemExpanded();
        } // protected override void OnExpanded(RoutedEventArgs e)
    } // public class BBTreeListViewItem : TreeViewItem
    } // namespace Mirilix.Windows.UI.WPF.Controls
