using System.Windows;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// Attached properties for handling Window variables within the standard WPF model
    /// </summary>
    public class WindowAttachedProperties
    {
        /// <summary>
        /// The desired WindowStartupLocation of a window; this property will call the native property WindowStartupLocation of the Window
        /// </summary>
        public static readonly DependencyProperty WindowStartupLocationProperty = DependencyProperty.RegisterAttached("WindowStartupLocation", typeof(WindowStartupLocation), typeof(WindowAttachedProperties), new UIPropertyMetadata(WindowStartupLocation.Manual, WindowStartupLocationChanged));
        /// <summary>
        /// Makes the startup location settable from styles and bindings; the change callback copies
        /// it onto the window. The default is Manual, so explicitly setting Manual raises no change
        /// and nothing is copied.
        /// </summary>
        public static WindowStartupLocation GetWindowStartupLocation(Window window) { return (WindowStartupLocation)window.GetValue(WindowStartupLocationProperty); }
        public static void SetWindowStartupLocation(Window window, WindowStartupLocation value) { window.SetValue(WindowStartupLocationProperty, value); }
        /// <summary>
        /// The target must be a Window; any other type fails at this cast.
        /// </summary>
        private static void WindowStartupLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Window)d).WindowStartupLocation = (WindowStartupLocation)e.NewValue;
        }
    }
}
