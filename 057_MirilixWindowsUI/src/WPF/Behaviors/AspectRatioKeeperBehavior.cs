/*
 * Keeps a FrameworkElement's width and height in a fixed ratio through attached properties.
 * Setting MaintainAspectRatio to true hooks SizeChanged and applies the ratio at once, and setting
 * it to false only unhooks. Changing WidthRatio, HeightRatio or SizeToKeep reapplies the ratio
 * immediately. ApplyAspectRatio keeps one dimension from the element's actual size, derives the
 * other from the ratio, clamps it to the element's Min/Max limits and writes both back with
 * SetCurrentValue.
 */
using System.Windows;

namespace Mirilix.Windows.UI.WPF.Behaviors
{
    public static class AspectRatioKeeperBehavior
    {
        /// <summary>
        /// Defaults to false. Its change callback is where the SizeChanged hook is added or removed
        /// when the flag is toggled.
        /// </summary>
        public static readonly DependencyProperty MaintainAspectRatioProperty = DependencyProperty.RegisterAttached("MaintainAspectRatio", typeof(bool), typeof(AspectRatioKeeperBehavior), new FrameworkPropertyMetadata(false, MaintainAspectRatioChanged));
        public static bool GetMaintainAspectRatio(DependencyObject obj) { return (bool)obj.GetValue(MaintainAspectRatioProperty); }
        public static void SetMaintainAspectRatio(DependencyObject obj, bool val) { obj.SetValue(MaintainAspectRatioProperty, val); }
        private static void MaintainAspectRatioChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if(obj is FrameworkElement feObj)
            {
                // Removing before adding leaves at most one subscription per element when true is
                // set repeatedly. Removing a handler that was never added has no effect.
                feObj.SizeChanged -= OnSizeChanged;
                if ((bool)e.NewValue == true)
                {
                    feObj.SizeChanged += OnSizeChanged;
                    // Applies the ratio right away, because SizeChanged only fires on a later
                    // resize.
                    ApplyAspectRatio(feObj);
                }
            }
        }

        private static void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (sender is FrameworkElement element)
            {
                ApplyAspectRatio(element);
            }
        }

        /// <summary>
        /// Both ratios default to 1.0, which gives a square. Only their quotient matters, so 16 and
        /// 9 behave like 1.6 and 0.9. A change reapplies the ratio even when MaintainAspectRatio is
        /// false.
        /// </summary>
        public static readonly DependencyProperty WidthRatioProperty = DependencyProperty.RegisterAttached("WidthRatio", typeof(double), typeof(AspectRatioKeeperBehavior), new FrameworkPropertyMetadata(1.0, AspectRatioChanged));
        public static double GetWidthRatio(DependencyObject obj) { return (double)obj.GetValue(WidthRatioProperty); }
        public static void SetWidthRatio(DependencyObject obj, double val) { obj.SetValue(WidthRatioProperty, val); }

        public static readonly DependencyProperty HeightRatioProperty = DependencyProperty.RegisterAttached("HeightRatio", typeof(double), typeof(AspectRatioKeeperBehavior), new FrameworkPropertyMetadata(1.0, AspectRatioChanged));
        public static double GetHeightRatio(DependencyObject obj) { return (double)obj.GetValue(HeightRatioProperty); }
        public static void SetHeightRatio(DependencyObject obj, double val) { obj.SetValue(HeightRatioProperty, val); }

        private static void AspectRatioChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is FrameworkElement feObj)
            {
                ApplyAspectRatio(feObj);
            }
        }

        /// <summary>
        /// Width keeps the current width and computes the height; Height keeps the current height
        /// and computes the width.
        /// </summary>
        public enum SizeToKeep{Width, Height}
        public static readonly DependencyProperty SizeToKeepProperty = DependencyProperty.RegisterAttached("SizeToKeep", typeof(SizeToKeep), typeof(AspectRatioKeeperBehavior), new FrameworkPropertyMetadata(SizeToKeep.Width, SizeToKeepChanged));
        public static SizeToKeep GetSizeToKeep(DependencyObject obj) { return (SizeToKeep)obj.GetValue(SizeToKeepProperty); }
        public static void SetSizeToKeep(DependencyObject obj, SizeToKeep val) { obj.SetValue(SizeToKeepProperty, val); }

        private static void SizeToKeepChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is FrameworkElement feObj)
            {
                ApplyAspectRatio(feObj);
            }
        }

        private static void ApplyAspectRatio(FrameworkElement element)
        {
            // Skips elements that have not been laid out yet. If only one dimension is zero the
            // method still runs, and the kept dimension may be that zero one.
            if (element.ActualWidth <= 0 && element.ActualHeight <= 0) return;

            var wr = GetWidthRatio(element);
            var hr = GetHeightRatio(element);
            var sizeToKeep = GetSizeToKeep(element);
            double width = element.ActualWidth;
            double height = element.ActualHeight;
            switch (sizeToKeep)
            {
                case SizeToKeep.Width:
                    // Example: ActualWidth 200 with a 16:9 ratio gives height = 200 / 16 * 9 =
                    // 112.5. With a MaxHeight of 90, the height becomes 90 and the width shrinks
                    // to 90 / 9 * 16 = 160, so the ratio holds.
                    height = element.ActualWidth / wr * hr;
                    // MaxHeight defaults to infinity and MinHeight to 0 in WPF, so no clamping
                    // happens unless those limits are set.
                    if (height > element.MaxHeight)
                    {
                        height = element.MaxHeight;
                        width = height / hr * wr;
                    }
                    else if(height < element.MinHeight)
                    {
                        height = element.MinHeight;
                        width = height / hr * wr;
                    }
                    break;
                case SizeToKeep.Height:
                    // Mirror of the Width case: ActualHeight 90 with 16:9 gives width 160, which
                    // is then clamped against MaxWidth/MinWidth with the height recomputed.
                    width = element.ActualHeight / hr * wr;
                    if (width > element.MaxWidth)
                    {
                        width = element.MaxWidth;
                        height = width / wr * hr;
                    }
                    else if (width < element.MinWidth)
                    {
                        width = element.MinWidth;
                        height = width / wr * hr;
                    }
                    break;
            }

            element.SizeChanged -= OnSizeChanged;
            // SetCurrentValue changes Width and Height without replacing a binding or style setter
            // on them.
            element.SetCurrentValue(FrameworkElement.WidthProperty, width);
            element.SetCurrentValue(FrameworkElement.HeightProperty, height);
            // The handler is re-added only when MaintainAspectRatio is true. A call triggered by a
            // ratio or SizeToKeep change on an element that does not maintain its ratio therefore
            // leaves no subscription behind.
            if (GetMaintainAspectRatio(element)) element.SizeChanged += OnSizeChanged;
        }
    }
}
