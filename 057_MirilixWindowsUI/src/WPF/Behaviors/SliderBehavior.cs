/*
 * Attached properties for sliders. IsFilled only stores a bool for whatever reads it, while
 * ScrollWheelSupport makes each mouse-wheel notch step the slider by LargeChange.
 */
using System.Windows;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
    public class SliderBehavior
    {
        public static readonly DependencyProperty IsFilledProperty = DependencyProperty.RegisterAttached("IsFilled", typeof(bool), typeof(SliderBehavior), new PropertyMetadata(false));

        public static bool GetIsFilled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFilledProperty);
        }

        public static void SetIsFilled(DependencyObject obj, bool val)
        {
            obj.SetValue(IsFilledProperty, val);
        }
    }

    public static class SliderMouseWheelBehavior
    {
        /// <summary>
        /// Defaults to false, so a slider gets no wheel handling until this is set to true.
        /// </summary>
        public static readonly DependencyProperty ScrollWheelSupportProperty = DependencyProperty.RegisterAttached("ScrollWheelSupport", typeof(bool), typeof(SliderMouseWheelBehavior), new PropertyMetadata(false, ScrollWheelSupportChanged));

        public static bool GetScrollWheelSupport(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollWheelSupportProperty);
        }

        public static void SetScrollWheelSupport(DependencyObject obj, bool val)
        {
            obj.SetValue(ScrollWheelSupportProperty, val);
        }

        private static void ScrollWheelSupportChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is System.Windows.Controls.Slider slider)
            {
                // Removing the handler first keeps at most one subscription per slider; setting
                // the value to false leaves it removed.
                slider.PreviewMouseWheel -= OnPreviewMouseWheel;

                if ((bool)e.NewValue)
                {
                    slider.PreviewMouseWheel += OnPreviewMouseWheel;
                }
            }
        }

        private static void OnPreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (sender is System.Windows.Controls.Slider slider)
            {
                // Only the sign of Delta matters. For example, a +120 notch and a +240 notch both
                // raise Value by one LargeChange, and a zero delta changes nothing. Slider coerces
                // Value into its Minimum to Maximum range.
                if (e.Delta < 0)
                {
                    slider.Value -= slider.LargeChange;
                }
                else if (e.Delta > 0)
                {
                    slider.Value += slider.LargeChange;
                }

                // Marking the preview event as handled stops the bubbling MouseWheel, so an
                // enclosing scroll viewer does not also scroll.
                e.Handled = true;
            }
        }
    }

}
