/*
 * Declares an attached bool IsFullScreen with a default of false, set and read through the static
 * Get/Set pair. Nothing in this class reads it.
 */
using System.Windows;

namespace Mirilix.Windows.UI.Controls.CustomFrame
{
    public class WindowAttachedProps
    {
        public static readonly DependencyProperty IsFullScreenProperty = DependencyProperty.RegisterAttached("IsFullScreen", typeof(bool), typeof(Window), new PropertyMetadata(false));
        public static bool GetIsFullScreen(DependencyObject obj) { return (bool)obj.GetValue(IsFullScreenProperty); }
        public static void SetIsFullScreen(DependencyObject obj, bool value) { obj.SetValue(IsFullScreenProperty, value); }

        
    }
}
