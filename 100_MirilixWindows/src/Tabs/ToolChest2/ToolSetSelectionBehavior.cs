/*
 * Lets item elements select their tool set items from preview mouse events. A mouse down on an
 * unselected item selects it at once through its tool set model. Otherwise a static flag defers
 * the decision to the following mouse up, where Ctrl toggles the item and a plain click selects
 * it. The flag is one static field shared by all hooked elements and is cleared after each mouse
 * up.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// http://stackoverflow.com/a/5522472
    /// </summary>
    public static class ToolSetSelectionBehavior
    {
        /// <summary>
        /// When true, clicking an element selects its item through preview mouse events, even if
        /// the element cannot take focus. NorraReletTile elements are never hooked.
        /// </summary>
        public static readonly DependencyProperty SetSelectedItemOnNonFocusableItemProperty =
            DependencyProperty.RegisterAttached("SetSelectedItemOnNonFocusableItem",
                typeof(bool),
                typeof(ToolSetSelectionBehavior),
                new FrameworkPropertyMetadata((bool)false, SetSelectedItemOnNonFocusableItemChanged));

        public static bool GetSetSelectedItemOnNonFocusableItem(DependencyObject obj)
        {
            return (bool) obj.GetValue(SetSelectedItemOnNonFocusableItemProperty);
        }

        public static void SetSetSelectedItemOnNonFocusableItem(DependencyObject obj, bool val)
        {
            obj.SetValue(SetSelectedItemOnNonFocusableItemProperty, val);
        }

        private static void SetSelectedItemOnNonFocusableItemChanged(
            DependencyObject obj, 
            DependencyPropertyChangedEventArgs e)
        {
            var uiElement = obj as UIElement;

            // Handlers are removed before being re-added, so setting true twice leaves one
            // subscription and setting false leaves none.
            if (uiElement != null && !(obj is NorraReletTile))
            {
                uiElement.PreviewMouseDown -= Lbi_MouseDown;
                uiElement.PreviewMouseUp -= Lbi_MouseUp;

                if ((bool)e.NewValue)
                {
                    uiElement.PreviewMouseDown += Lbi_MouseDown;
                    uiElement.PreviewMouseUp += Lbi_MouseUp;
                }
            }
        }

        private static void Lbi_MouseDown(object sender, MouseButtonEventArgs e)
        {
            skippedSelection = false;
            var dc = GetDataContextFrom(sender);
            if (dc != null && dc.IsSelected == false)
            {
                dc.ToolSetModel.SelectItem(dc, e.ChangedButton == MouseButton.Right);
            }
            else
            {
                // Reached for an already selected item or when the sender has no item model; in
                // the latter case the mouse up finds no item and does nothing.
                skippedSelection = true;
            }
        }

        private static AToolSetItemModel GetDataContextFrom(object pSender)
        {
            var obj = pSender as FrameworkElement;
            return obj?.DataContext as AToolSetItemModel;
        }

        /// <summary>
        /// Set by each mouse down and read by the next mouse up, across all hooked elements.
        /// </summary>
        private static bool skippedSelection;

        private static void Lbi_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (skippedSelection)
            {
                var dc = GetDataContextFrom(sender);
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // With Ctrl held, a left click toggles the item, while a right click only
                    // selects an unselected item, so right-clicking a selected item keeps it
                    // selected.
                    if (dc != null && (e.ChangedButton != MouseButton.Right || dc.IsSelected == false))
                    {
                        dc.IsSelected = !dc.IsSelected;                        
                    }
                }
                else
                {
                    dc?.ToolSetModel.SelectItem(dc, e.ChangedButton == MouseButton.Right);                    
                }

            }
            // Reset for the next click event.
            skippedSelection = false;
        }
    }
}
