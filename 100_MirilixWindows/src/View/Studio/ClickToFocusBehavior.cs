using System.Windows;
using System.Windows.Input;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Windows.View.Studio
{
    /// <summary>
    /// When enabled, a mouse down on the element gives it keyboard focus.
    /// </summary>
    public static class ClickToFocusBehavior
    {
        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        public static void OnIsEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is UIElement element))
            {
                return;
            }

            // Remove the handler if it exists to avoid memory leaks
            element.MouseDown -= OnUIElementMouseDown;

            // Add the handler if the new value is true
            if ((bool?)e.NewValue == true)
            {
                element.MouseDown += OnUIElementMouseDown;
            }
        }

        /// <summary>
        /// The event is left unhandled, so other MouseDown handlers still run.
        /// </summary>
        private static void OnUIElementMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).Focus();
        }

        // Using a DependencyProperty as the backing store for IsEnabled.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(ClickToFocusBehavior),
                new PropertyMetadata(false, OnIsEnabledChanged));
    }
}
