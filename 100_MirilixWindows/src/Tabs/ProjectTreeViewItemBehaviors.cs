/*
 * Adds an attached command property for a TreeView and runs that command when a tree item is
 * clicked. Assigning a command hooks a MouseDown handler on the tree, and assigning a non-command
 * value unhooks it. On a left or right click, the handler finds the TreeViewItem under the
 * pointer, selects it for right clicks or for session items, and focuses the tree. Only a left
 * click then executes the command, passing the item's data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Windows.View.Studio;
using Mirilix.Windows.UI.WPF;

namespace Mirilix.Windows.Tabs
{
    public static class ProjectTreeViewItemBehaviors
    {
        /// <summary>
        /// The default is null. The callback runs on every change, and it is what adds or removes
        /// the mouse handler.
        /// </summary>
        public static readonly DependencyProperty ProjectClickCommandProperty =
            DependencyProperty.RegisterAttached("ProjectClickCommand", typeof(ICommand), typeof(ProjectTreeViewItemBehaviors),
            new PropertyMetadata(null, new PropertyChangedCallback(OnProjectClickCommandChanged)));

        public static ICommand GetProjectClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ProjectClickCommandProperty);
        }

        public static void SetProjectClickCommand(DependencyObject obj, ICommand val)
        {
            obj.SetValue(ProjectClickCommandProperty, val);
        }

        private static void OnProjectClickCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is TreeView treeView))
            {
                return;
            }
            // unhook first just in case we're hooked
            treeView.RemoveHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnProjectClickCommandChanged_MouseDown));
            // hook if applicable
            if (e.NewValue is ICommand)
            {
                // Passing true for handledEventsToo lets the handler run even after the
                // TreeViewItem has already marked the mouse event as handled.
                treeView.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnProjectClickCommandChanged_MouseDown), true);
            }
        }

        private static void OnProjectClickCommandChanged_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TreeView treeView))
            {
                return;
            }
            // Middle and extra mouse buttons are ignored.
            if(e.ChangedButton != MouseButton.Left && e.ChangedButton != MouseButton.Right)
            {
                return;
            }
            // The command is read again on each click, so replacing it takes effect without
            // rehooking.
            var cmd = GetProjectClickCommand(treeView);
            if (cmd == null)
            {
                return;
            }
            if (!(e.OriginalSource is DependencyObject original))
            {
                return;
            }
            // OriginalSource is usually an inner element of the item, so the code walks up to the
            // enclosing TreeViewItem.
            var treeViewItem = original as TreeViewItem ?? original.FindAncestor<TreeViewItem>();
            var item = treeViewItem?.DataContext;
            // A click on empty tree space, or on an item with no data context, does nothing.
            if (item == null)
            {
                return;
            }
            if (e.ChangedButton == MouseButton.Right || item is DockTabStudioItemSessionViewModel)
            {
                // Manually "snap" to selecting this item on right click - it stays on the context menu's 
                // command, it isn't selected by default
                treeViewItem.IsSelected = true;
            }
            // Also move the TreeView's focus to this item, otherwise selecting a 'Recent' item will give it gray highlight, while 'My Project' gives it blue
            treeView.Focus();

            // For example, a right click on a project selects and focuses it but does not execute
            // the command. A left click executes only when CanExecute agrees.
            if (e.ChangedButton == MouseButton.Left && cmd.CanExecute(item))
            {
                cmd.Execute(item);
            }
        }

    }
}
