/*
 * Lets a view model react to clicks on the items of an ItemsControl through two attached ICommand
 * properties, one for double-click and one for left-button release. Setting a command subscribes
 * the matching mouse event on the control. On each event, the handler asks
 * ItemsControlBehaviors.GetItemAtPoint for the control under the mouse position, then runs the
 * command with that control's DataContext if CanExecute allows it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Windows.UI.WPF.Behaviors;

namespace Mirilix.Windows.UI.WPF.Controls {
    public class ItemsControlAttachedProperties {

        public static readonly DependencyProperty ItemDoubleClickedCommandProperty =
            DependencyProperty.RegisterAttached("ItemDoubleClickedCommand", typeof(ICommand), typeof(ItemsControlAttachedProperties), new PropertyMetadata(null, ItemDoubleClickedCommandPropertyChanged));
        public static readonly DependencyProperty ItemMouseLeftButtonUpCommandProperty =
            DependencyProperty.RegisterAttached("ItemMouseLeftButtonUpCommand", typeof(ICommand), typeof(ItemsControlAttachedProperties), new PropertyMetadata(null, ItemMouseLeftButtonUpCommandPropertyChanged));

        public static ICommand GetItemDoubleClickedCommand(DependencyObject obj) {
            return (ICommand)obj.GetValue(ItemDoubleClickedCommandProperty);
        }

        public static void SetItemDoubleClickedCommand(DependencyObject obj, ICommand value) {
            obj.SetValue(ItemDoubleClickedCommandProperty, value);
        }

        /// <summary>
        /// Unsubscribing first means a new command never stacks handlers, and setting null leaves
        /// the event detached.
        /// </summary>
        private static void ItemDoubleClickedCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is ItemsControl itemsControl) {
                itemsControl.MouseDoubleClick -= OnMouseDoubleClick;
                if (e.NewValue != null) {
                    itemsControl.MouseDoubleClick += OnMouseDoubleClick;
                }
            }
        }

        /// <summary>
        /// The mouse position is taken relative to the ItemsControl itself, which is the coordinate
        /// space GetItemAtPoint receives.
        /// </summary>
        private static void OnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
           Control itemAtPoint =  ItemsControlBehaviors.GetItemAtPoint(sender as ItemsControl, mouseButtonEventArgs.GetPosition(sender as IInputElement));
           ICommand doubleClickCommand = GetItemDoubleClickedCommand((DependencyObject)sender);

            // Marks the event handled only when the command runs; clicks on empty space, or clicks
            // refused by CanExecute, keep routing.
            if (itemAtPoint != null && doubleClickCommand != null && doubleClickCommand.CanExecute(itemAtPoint.DataContext)) {
                mouseButtonEventArgs.Handled = true;
                doubleClickCommand.Execute(itemAtPoint.DataContext);
            }
        }
        
        public static ICommand GetItemMouseLeftButtonUpCommand(DependencyObject obj) {
            return (ICommand)obj.GetValue(ItemMouseLeftButtonUpCommandProperty);
        }

        public static void SetItemMouseLeftButtonUpCommand(DependencyObject obj, ICommand value) {
            obj.SetValue(ItemMouseLeftButtonUpCommandProperty, value);
        }

        /// <summary>
        /// Uses the same remove-then-add wiring as the double-click command, applied to
        /// MouseLeftButtonUp.
        /// </summary>
        private static void ItemMouseLeftButtonUpCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is ItemsControl itemsControl) {
                itemsControl.MouseLeftButtonUp -= MouseLeftButtonUp;
                if (e.NewValue != null) {
                    itemsControl.MouseLeftButtonUp += MouseLeftButtonUp;
                }
            }
        }

        /// <summary>
        /// Mirrors OnMouseDoubleClick but reads the left-button-up command. The command parameter
        /// is the item's DataContext, not the item control itself.
        /// </summary>
        private static void MouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            Control itemAtPoint = ItemsControlBehaviors.GetItemAtPoint(sender as ItemsControl, mouseButtonEventArgs.GetPosition(sender as IInputElement));
            ICommand doubleClickCommand = GetItemMouseLeftButtonUpCommand((DependencyObject)sender);

            if (itemAtPoint != null && doubleClickCommand != null && doubleClickCommand.CanExecute(itemAtPoint.DataContext)) {
                mouseButtonEventArgs.Handled = true;
                doubleClickCommand.Execute(itemAtPoint.DataContext);
            }
        }
    }
}
