/*
 * Maintains an attached IsPressed flag on any UIElement that opts in through TrackIsPressed.
 * Setting TrackIsPressed to true subscribes shared static listeners to the element's preview
 * left-button down and up events and to MouseLeave, and setting it to false removes them. A press
 * sets the flag to true, and releasing the button or leaving the element sets it back to false.
 * IsPressed has only a public getter, so these handlers are what write it.
 */
using System.Windows;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
    public class UIElementIsPressedTrackingBehavior
    {
        public static readonly DependencyProperty TrackIsPressedProperty = 
            DependencyProperty.RegisterAttached("TrackIsPressed",
                typeof(bool),
                typeof(UIElementIsPressedTrackingBehavior),
                new PropertyMetadata(false, TrackIsPressedPropertyChanged));

        public static bool GetTrackIsPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(TrackIsPressedProperty);
        }

        public static void SetTrackIsPressed(DependencyObject obj, bool value)
        {
            obj.SetValue(TrackIsPressedProperty, value);
        }

        /// <summary>
        /// Defaults to false and stays false on elements that never opt in.
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty =
            DependencyProperty.RegisterAttached("IsPressed",
                typeof(bool),
                typeof(UIElementIsPressedTrackingBehavior),
                new PropertyMetadata(false));

        public static bool GetIsPressed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPressedProperty);
        }
        
        /// <summary>
        /// Each event has a single listener shared by every tracked element, and its HandleEvent
        /// delegate is added and removed per element.
        /// </summary>
        private static readonly WeakEventListener<MouseButtonEventArgs> _mouseDownHandler =
            new WeakEventListener<MouseButtonEventArgs>(UiElement_MouseDown);
        private static readonly WeakEventListener<MouseButtonEventArgs> _mouseUpHandler =
            new WeakEventListener<MouseButtonEventArgs>(UiElement_MouseUp);
        private static readonly WeakEventListener<MouseEventArgs> _mouseLeaveHandler =
            new WeakEventListener<MouseEventArgs>(UiElement_MouseLeave);

        private static void TrackIsPressedPropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            bool newValue = (bool)args.NewValue;

            // Any change to false unsubscribes; a sender that is not a UIElement is ignored in
            // both branches.
            if (newValue && sender is UIElement element)
            {
                element.PreviewMouseLeftButtonDown += _mouseDownHandler.HandleEvent;
                element.PreviewMouseLeftButtonUp += _mouseUpHandler.HandleEvent;
                element.MouseLeave += _mouseLeaveHandler.HandleEvent;
            }
            else
            {
                if (sender is UIElement oldElement)
                {
                    oldElement.PreviewMouseLeftButtonDown -= _mouseDownHandler.HandleEvent;
                    oldElement.PreviewMouseLeftButtonUp -= _mouseUpHandler.HandleEvent;
                    oldElement.MouseLeave -= _mouseLeaveHandler.HandleEvent;
                }
            }
        }

        /// <summary>
        /// Leaving clears the flag even while the button is still held, and re-entering does not
        /// restore it, because only a new press sets it.
        /// </summary>
        private static void UiElement_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as DependencyObject)?.SetValue(IsPressedProperty, false);
        }

        private static void UiElement_MouseUp(object sender, MouseButtonEventArgs e)
        {
            (sender as DependencyObject)?.SetValue(IsPressedProperty, false);
        }

        /// <summary>
        /// Preview events run before the element's own handlers, so the flag is set even when the
        /// element or a child handles the bubbling MouseLeftButtonDown.
        /// </summary>
        private static void UiElement_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as DependencyObject)?.SetValue(IsPressedProperty, true);
        }
    }
}
