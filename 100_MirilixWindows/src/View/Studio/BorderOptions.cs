/*
 * Registers an attached CornerRadius property that any DependencyObject can carry, with the static
 * Get and Set methods acting as the accessors XAML needs.
 */
using System.Windows;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Windows.View.Studio
{
    public static class BorderOptions
    {
        public static CornerRadius GetCornerRadius(DependencyObject obj)
        {
            return (CornerRadius)obj.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(DependencyObject obj, CornerRadius val)
        {
            obj.SetValue(CornerRadiusProperty, val);
        }

        /// <summary>
        /// Registered without a change callback, so setting it only stores the value, and something
        /// else, such as a style or template binding, has to read it.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached(
                "CornerRadius",
                typeof(CornerRadius),
                typeof(BorderOptions),
                new PropertyMetadata(default(CornerRadius)));
    }
}
