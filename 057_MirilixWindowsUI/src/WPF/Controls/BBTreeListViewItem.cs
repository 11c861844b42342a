/*
 * A TreeViewItem that generates children of its own type, works out its depth in the tree on first
 * request, and tells an owning BBTreeListView when it expands or collapses.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class BBTreeListViewItem : TreeViewItem
    {
        /// <summary>
        /// -1 means not yet computed; the first read of Level caches the depth for good.
        /// </summary>
        int _level = -1;

        public int Level
        {
            get
            {
                if (_level == -1)
                {
                    var parent = ItemsControlFromItemContainer(this) as BBTreeListViewItem;
                    // A top-level item's owner is the tree itself, so it gets 0, its children 1,
                    // their children 2.
                    _level = parent != null ? parent.Level + 1 : 0;
                }

                return _level;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new BBTreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is BBTreeListViewItem;
        }

        protected override void OnCollapsed(RoutedEventArgs e)
        {
            base.OnCollapsed(e);
            (ItemsControlFromItemContainer(this) as BBTreeListView)?.TreeItemCollapsed();
        }

        protected override void OnExpanded(RoutedEventArgs e)
        {
            base.OnExpanded(e);
            (ItemsControlFromItemContainer(this) as BBTreeListView)?.TreeItemExpanded();
        }
    }
}
