/*
 * A TreeView whose selection can be set as well as read through a bindable SelectedItem property,
 * and whose top-level items can all be expanded or collapsed together while Shift is held. The
 * base SelectedItemChanged event copies the selection into the property, and the property's change
 * callback selects the matching container by calling TreeViewItem's non-public Select method
 * through reflection; two flags stop each direction from re-entering the other. The bulk expand or
 * collapse runs after a left mouse button release or when a top-level item reports that it
 * expanded or collapsed, and a third flag stops the bulk change from triggering itself.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class BBTreeListView : TreeView
    {
        /// <summary>
        /// Gates the Shift-driven bulk expand and collapse in DoExpandOrCollapseAll; off by
        /// default.
        /// </summary>
        public static readonly DependencyProperty CanExpandAndCollapseAllProperty = DependencyProperty.Register(
            nameof(CanExpandAndCollapseAll),
            typeof(bool),
            typeof(BBTreeListView),
            new PropertyMetadata(defaultValue: false));

        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            nameof(IsExpanded),
            typeof(bool),
            typeof(BBTreeListView),
            new PropertyMetadata(defaultValue: false));

        /// <summary>
        /// Hides the read-only base SelectedItem with a writable one; its change callback is what
        /// turns setting the property, for example from a binding, into selecting a node.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem),
            typeof(object),
            typeof(BBTreeListView),
            new UIPropertyMetadata(null, SelectedItemPropertyChanged));

        /// <summary>
        /// True while the base selection is being copied into SelectedItemProperty, so
        /// UpdateSelectedItem does not go on to select the node that was just selected.
        /// </summary>
        private bool _inSelectedItemChanged;
        /// <summary>
        /// True while UpdateSelectedItem invokes Select, so the SelectedItemChanged event that
        /// results does not write back into the property during the update.
        /// </summary>
        private bool _inUpdateSelectedItem;
        /// <summary>
        /// True while a bulk change sets IsExpanded on items; each change calls back into
        /// TreeItemExpanded or TreeItemCollapsed, and this flag makes those nested calls return at
        /// once.
        /// </summary>
        private bool _ignoreExpandAndCollapseAll;
        private GridViewColumnCollection _columns;

        public BBTreeListView()
        {
            SelectedItemChanged += (sender, args) =>
            {
                if (_inUpdateSelectedItem) return;

                _inSelectedItemChanged = true;
                try
                {
                    // SetCurrentValue keeps any binding on the property in place, where SetValue
                    // would replace it with a local value.
                    SetCurrentValue(SelectedItemProperty, base.SelectedItem);
                }
                finally
                {
                    _inSelectedItemChanged = false;
                }
            };
        }

        /// <summary>
        /// Items get BBTreeListViewItem containers, which report expand and collapse back to this
        /// tree and know their Level.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new BBTreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is BBTreeListViewItem;
        }

        /// <summary>
        /// The collection is built on first access and the same instance is returned afterwards.
        /// </summary>
        public GridViewColumnCollection Columns => _columns ??= new GridViewColumnCollection();

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool CanExpandAndCollapseAll
        {
            get => (bool)GetValue(CanExpandAndCollapseAllProperty);
            set => SetValue(CanExpandAndCollapseAllProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        static void SelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = (BBTreeListView)d;
            target.UpdateSelectedItem(e.NewValue);
        }

        void UpdateSelectedItem(object selectedItem)
        {
            if (_inSelectedItemChanged) return;

            _inUpdateSelectedItem = true;
            try
            {
                // find the container
                var container = FindTreeItem(this, selectedItem);
                // If no container has been generated for the item, nothing is selected, while the
                // property still holds the new value.
                if (container == null) return;

                // get the "select" method
                var selectMethod = typeof(TreeViewItem).GetMethod(
                    "Select",
                    BindingFlags.NonPublic | BindingFlags.Instance);
                if (selectMethod == null) return;

                // call "select"
                selectMethod.Invoke(container, new object[] { true });
            }
            finally
            {
                _inUpdateSelectedItem = false;
            }
        }

        /// <summary>
        /// Depth-first search that checks this level first, then recurses into each child with a
        /// generated BBTreeListViewItem container, returning the first match or null; items inside
        /// branches whose containers were never generated are not found.
        /// </summary>
        BBTreeListViewItem FindTreeItem(ItemsControl tree, object findObject)
        {
            // See if we can find it at this level
            if (tree.ItemContainerGenerator.ContainerFromItem(findObject) is BBTreeListViewItem container)
                return container;

            // look in our sub items
            foreach (var item in tree.Items)
            {
                if (tree.ItemContainerGenerator.ContainerFromItem(item) is BBTreeListViewItem subItem)
                {
                    container = FindTreeItem(subItem, findObject);
                    if (container != null)
                        return container;
                }
            }

            // did not find it
            return null;
        }

        /// <summary>
        /// Only top-level containers change; nested items keep their own state, and items without a
        /// generated container are skipped.
        /// </summary>
        public void ExpandOrCollapseAll(bool pExpand)
        {
            foreach (var item in Items)
            {
                if (this.ItemContainerGenerator.ContainerFromItem(item) is BBTreeListViewItem treeItem)
                    treeItem.IsExpanded = pExpand;
            }
        }

        void DoExpandOrCollapseAll()
        {
            if (_ignoreExpandAndCollapseAll)
                return;

            if (!CanExpandAndCollapseAll)
                return;

            if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                return;

            // The previous value is restored afterwards rather than written as false.
            var oldIgnoreValue = _ignoreExpandAndCollapseAll;
            _ignoreExpandAndCollapseAll = true;
            try
            {
                var expandedItemCount = 0;
                var collapsedItemCount = 0;

                foreach (var item in Items)
                {
                    if (ItemContainerGenerator.ContainerFromItem(item) is BBTreeListViewItem treeItem)
                    {
                        if (treeItem.IsExpanded)
                            expandedItemCount++;
                        else
                            collapsedItemCount++;
                    }
                }

                // Majority rule with ties expanding: 2 expanded and 3 collapsed gives true, so all
                // expand; 3 and 2 gives false, so all collapse; 2 and 2 expands. The item whose
                // expansion triggered the call is already counted in its new state.
                var expanded = collapsedItemCount >= expandedItemCount;
                ExpandOrCollapseAll(expanded);
            }
            finally
            {
                _ignoreExpandAndCollapseAll = oldIgnoreValue;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            DoExpandOrCollapseAll();
        }

        /// <summary>
        /// Reached only from top-level items, since a nested item's owner is another
        /// BBTreeListViewItem.
        /// </summary>
        public void TreeItemExpanded()
        {
            DoExpandOrCollapseAll();
        }

        public void TreeItemCollapsed()
        {
            DoExpandOrCollapseAll();
        }
    }
}
