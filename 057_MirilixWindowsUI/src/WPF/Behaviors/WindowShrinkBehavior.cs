/*
 * An attached CanShrink property that, when a window loads, shrinks it to fit the working-area
 * height of the monitor it is on. The window's vertical centre is kept where it was.
 */
using System.Windows;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
    public class WindowShrinkBehavior
    {
        public static readonly DependencyProperty CanShrinkProperty =
            DependencyProperty.RegisterAttached("CanShrink", typeof(bool), typeof(WindowShrinkBehavior),
                new PropertyMetadata(false, CanShrinkPropertyChanged));

        public static bool CanShrink(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanShrinkProperty);
        }

        public static void SetCanShrink(DependencyObject obj, bool value)
        {
            obj.SetValue(CanShrinkProperty, value);
        }

        /// <summary>
        /// Converts the working-area height from device pixels to WPF units by dividing by the
        /// horizontal DPI scale. For example, 1040 px at 150% gives about 693.3. A null window
        /// gives 0, and with no presentation source the identity matrix leaves the value unscaled.
        /// </summary>
        public static double GetAvailableScreenHeightWPF(Window window)
        {
            if(window is null)
            {
                return 0;
            }

            var windowHandle = new System.Windows.Interop.WindowInteropHelper(window).Handle;
            var screen = System.Windows.Forms.Screen.FromHandle(windowHandle);
            var workingArea = screen.WorkingArea;

            Matrix transformToDevice = PresentationSource.FromVisual(window)
                                        ?.CompositionTarget?.TransformToDevice ?? Matrix.Identity;

            return workingArea.Height / transformToDevice.M11;
        }

        private static void CanShrinkPropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is Window window)
            {
                // Removing the handler first keeps at most one Loaded subscription per window.
                window.Loaded -= ShrinkWindow;

                if ((bool)args.NewValue)
                { 
                    window.Loaded += ShrinkWindow;
                }
            }
        }

        private static void ShrinkWindow(object sender, RoutedEventArgs e)
        {
            if(!(sender is Window window))
            {
                return;
            }

            var availableWorkspace = GetAvailableScreenHeightWPF(window);
            // The window is resized only when it is taller than the available height; shorter
            // windows are left untouched.
            if (availableWorkspace < window.Height)
            {
                // Lowering MinHeight first matters because a larger existing MinHeight would
                // otherwise coerce the new Height back up.
                window.MinHeight = availableWorkspace;

                var oldHeight = window.Height;
                window.Height = availableWorkspace;
                // Moves the top down by half the removed height. For example, going from 1200 to
                // 900 adds 150 to Top, so the centre stays in place.
                window.Top += (oldHeight - availableWorkspace) / 2.0;
            }
        }
    }
}
