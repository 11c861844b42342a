using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Windows.View.Studio
{
    /// <summary>
    /// Like ContextMenuBehaviors, but for submenus. Children are requested from SubmenuCommand each
    /// time the submenu opens.
    /// </summary>
    public static class MenuItemBehaviors
    {
        public static readonly DependencyProperty SubmenuCommandProperty =
            DependencyProperty.RegisterAttached("SubmenuCommand", typeof(ICommand), typeof(MenuItemBehaviors),
                new PropertyMetadata(null, OnSubmenuCommandChanged));

        /// <summary>
        /// A single null item. MenuItemContainerTemplateSelector maps null to a Separator.
        /// </summary>
        private static readonly IEnumerable<object> Placeholder = new object[1];

        public static ICommand GetSubmenuCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SubmenuCommandProperty);
        }

        public static void SetSubmenuCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SubmenuCommandProperty, value);
        }

        public static void OnSubmenuCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is MenuItem menuItem))
            {
                return;
            }

            // Remove the handler if it exists to avoid memory leaks
            menuItem.SubmenuOpened -= OnSubmenuOpened;
            menuItem.SubmenuClosed -= OnSubmenuClosed;

            // Add the handler if the new value is true
            if (e.NewValue != null)
            {
                // This sets the itemsource to an array containing a single null object
                // This is required to show the expand arrow when the menu item has no children
                menuItem.ItemsSource = Placeholder;
                menuItem.SubmenuOpened += OnSubmenuOpened;
                menuItem.SubmenuClosed += OnSubmenuClosed;
            }
        }

        private static void OnSubmenuClosed(object sender, RoutedEventArgs e)
        {
            // Submenu events bubble up, so events from nested submenus are ignored here.
            if (sender != e.Source)
            {
                return;
            }

            if (!(sender is MenuItem menuItem))
            {
                return;
            }

            // Remove the itemsource so that the submenu items are no longer in memory (potentially large memory implications when os 200,000 menu items are loaded)
            menuItem.ItemsSource = Placeholder;
        }

        private static void OnSubmenuOpened(object sender, RoutedEventArgs e)
        {
            if (sender != e.Source)
            {
                return;
            }

            if (!(sender is MenuItem menuItem))
            {
                return;
            }

            var command = GetSubmenuCommand(menuItem);

            if (command == null)
            {
                return;
            }

            var args = new MenuOpenedEventArgs();

            if (command.CanExecute(args))
            {
                command.Execute(args);
            }

            // If the command supplies no items, the submenu closes again straight away.
            if (args.Items != null && args.Items.Any())
            {
                menuItem.ItemsSource = args.Items;
            }
            else
            {
                menuItem.IsSubmenuOpen = false;
            }
        }
    }
}
