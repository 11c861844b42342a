/*
 * Makes Return inside a ComboBox move keyboard focus to the next focusable element, as an
 * attachable behavior. Attaching subscribes to the ComboBox's KeyDown and detaching unsubscribes.
 * Both do nothing when no object is associated.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Xaml.Behaviors;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
    /// <summary>
    /// Behavior for handling enter key updates of combo boxes
    /// </summary>
    public class ComboBoxEnterKeyUpdateBehavior : Behavior<ComboBox>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();
                AssociatedObject.KeyDown += OnAssociatedObjectKeyDown;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.KeyDown -= OnAssociatedObjectKeyDown;
                base.OnDetaching();
            }
        }

        private void OnAssociatedObjectKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is ComboBox &&
                e.Key.IsOneOf(Key.Return, Key.Return) &&
                e.OriginalSource is UIElement element)
            {
                // Focus moves onward from the element that raised the key, which in an editable
                // box is its inner text box. Marking the key handled stops the ComboBox from also
                // processing it.
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }
    }
}
