/*
 * Attached Command property for a ContextMenu that fills the menu's items on demand. Setting a
 * non-null command hooks Opened and Closed, and setting null unhooks them. On opening, the command
 * receives a fresh MenuOpenedEventArgs, is expected to put items in it, and the menu shows those
 * items. If no items come back, the menu closes. On closing, ItemsSource is cleared.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Windows.View.Studio
{
    public static class ContextMenuBehaviors
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(ContextMenuBehaviors),
                new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static void OnCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is ContextMenu menu))
            {
                return;
            }

            // Remove the handler if it exists to avoid memory leaks
            menu.Opened -= OnOpened;
            // Both handlers are removed first, so setting the property again never attaches them
            // twice.
            menu.Closed -= OnClosed;

            // Add the handler if the new value is true
            if (e.NewValue != null)
            {
                // Any non-null value attaches the handlers; the command itself is looked up again
                // each time the menu opens.
                menu.Opened += OnOpened;
                menu.Closed += OnClosed;
            }
        }

        /// <summary>
        /// Clearing ItemsSource on close means items are rebuilt by the command on every open.
        /// </summary>
        private static void OnClosed(object sender, RoutedEventArgs e)
        {
            if (!(sender is ContextMenu menu))
            {
                return;
            }

            // Unattach the itemsource to release the menu items in memory
            menu.ItemsSource = null;
        }

        private static void OnOpened(object sender, RoutedEventArgs e)
        {
            if (!(sender is ContextMenu menu))
            {
                return;
            }

            var command = GetCommand(menu);

            if (command == null)
            {
                return;
            }

            var args = new MenuOpenedEventArgs();

            // If CanExecute is false, args.Items stays as constructed, and the check below then
            // decides whether the menu stays open.
            if (command.CanExecute(args))
            {
                command.Execute(args);
            }

            if (args.Items != null && args.Items.Any())
            {
                menu.ItemsSource = args.Items;
            }
            else
            {
                // A null or empty result closes the menu straight away instead of showing an empty
                // popup.
                menu.IsOpen = false;
            }
        }
    }
}
