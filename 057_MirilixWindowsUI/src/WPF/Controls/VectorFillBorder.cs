/*
 * Paints a DrawingBrush into the border's Background as a bitmap sized to the border's device
 * pixels. VectorFill, the border's size and the theme each trigger a fresh render. A render runs
 * when VectorFill changes and the border already has a size, on every SizeChanged, and on a theme
 * change while the border is loaded. Each render goes through BitmapSourceFromBrush and the DPI
 * factor from GetCurrentDpiScaling. The static theme event is hooked on Loaded and unhooked on
 * Unloaded, so only loaded borders react to it.
 */
using Mirilix.Windows.UI.Themes;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// A Border with a DrawingBrush VectorFill property
    /// Inspired from https://social.msdn.microsoft.com/Forums/en-US/ebbe8cc1-cb25-443a-a7c0-077e21758c66/dependency-property-of-drawingbrush-does-not-render?forum=wpf
    /// </summary>
    public class VectorFillBorder : Border
    {
        public VectorFillBorder()
        {
            SizeChanged += DrawingBrushBorder_SizeChanged;
            IsEnabledChanged += OnIsEnabledChanged;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;

            // The bitmap is rendered at the device's pixel size, so nearest-neighbour scaling
            // keeps it sharp where the drawn area and the truncated bitmap size differ by a
            // fraction of a pixel.
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Unhook our event so we don't leak things
            BBTheme.ThemeChanged -= BbThemeOnThemeChanged;
        }

        /// <summary>
        /// Removing first means repeated Loaded events leave exactly one subscription on the static
        /// event.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Unhook the event if already values, then rehook it
            BBTheme.ThemeChanged -= BbThemeOnThemeChanged;
            BBTheme.ThemeChanged += BbThemeOnThemeChanged;
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // This is re-evaluated only when IsEnabled changes, because DimOnDisable has no change
            // callback.
            Opacity = !IsEnabled && DimOnDisable
                ? 0.5
                : 1;
        }

        /// <summary>
        /// Skipped before the first layout, when the actual size is still zero; the SizeChanged
        /// handler does the first render instead.
        /// </summary>
        private void BbThemeOnThemeChanged(object o, EventArgs eventArgs)
        {
            // Update the vector with the new colors
            if (VectorFill != null && ActualHeight > 0 && ActualWidth > 0)
            {
                var size = new Size(ActualWidth, ActualHeight);
                double dpiScale = GetCurrentDpiScaling(this);

                Background = new ImageBrush
                {
                    ImageSource = BitmapSourceFromBrush(VectorFill, size, dpiScale)
                };
            }
        }

        public bool DimOnDisable
        {
            get => (bool)GetValue(DimOnDisableProperty);
            set => SetValue(DimOnDisableProperty, value);
        }

        public DrawingBrush VectorFill
        {
            get => (DrawingBrush)GetValue(VectorFillProperty);
            set => SetValue(VectorFillProperty, value);
        }

        public static readonly DependencyProperty DimOnDisableProperty =
            DependencyProperty.Register("DimOnDisable", typeof(bool), typeof(VectorFillBorder),
                new PropertyMetadata(true));

        public static readonly DependencyProperty VectorFillProperty =
            DependencyProperty.Register("VectorFill", typeof(DrawingBrush), typeof(VectorFillBorder),
                new PropertyMetadata(null, VectorFillChanged));

        /// <summary>
        /// A null value clears the Background. A value set before layout is not rendered here; the
        /// first SizeChanged renders it.
        /// </summary>
        private static void VectorFillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is VectorFillBorder pBorder)
            {
                // Only apply a background if we have a DrawingBrush to match
                if (e.NewValue == null)
                {
                    pBorder.Background = null;
                    return;
                }

                // Only update if we have a size
                if (!double.IsNaN(pBorder.ActualHeight) && pBorder.ActualHeight > 0 && pBorder.ActualWidth > 0)
                {
                    var size = new Size(pBorder.ActualWidth, pBorder.ActualHeight);
                    double dpiScale = GetCurrentDpiScaling(pBorder);

                    pBorder.Background = new ImageBrush
                    {
                        ImageSource = pBorder.BitmapSourceFromBrush(e.NewValue as DrawingBrush, size, dpiScale)
                    };
                }
            }
        }

        private static double GetCurrentDpiScaling(VectorFillBorder pBorder)
        {
            PresentationSource source = PresentationSource.FromVisual(pBorder);

            // M11 is the horizontal device scale, for example 1.5 at 144 DPI. It falls back to 1
            // while the border is not attached to a presentation source.
            return source?.CompositionTarget.TransformToDevice.M11 ?? 1;
        }

        private void DrawingBrushBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (VectorFill != null)
            {
                double dpiScale = GetCurrentDpiScaling(this);

                Background = new ImageBrush
                {
                    ImageSource = BitmapSourceFromBrush(VectorFill, e.NewSize, dpiScale)
                };
            }
        }

        /// <summary>
        /// At 96 DPI one device-independent unit is one pixel, so 96 times the scale gives the
        /// bitmap's DPI.
        /// </summary>
        private const int ONE_X_DPI = 96;

        /// <summary>
        /// Returns null when either scaled dimension truncates to zero, for example a width of 0.4
        /// at scale 1. Otherwise it renders into a Pbgra32 bitmap of width×scale by height×scale
        /// pixels. The bitmap is frozen, so it cannot change after it is handed to the ImageBrush.
        /// </summary>
        private BitmapSource BitmapSourceFromBrush(DrawingBrush drawingBrush, Size size, double scaling = 1.0)
        {
            if ((int) (size.Width * scaling) == 0 || (int) (size.Height * scaling) == 0)
            {
                return null;
            }

            PixelFormat pf = PixelFormats.Pbgra32;

            var rtb = new RenderTargetBitmap((int) (size.Width * scaling), (int) (size.Height * scaling), ONE_X_DPI * scaling, ONE_X_DPI * scaling, pf);

            var drawingVisual = new DrawingVisual();

            using (DrawingContext ctx = drawingVisual.RenderOpen())
            {
                // The rectangle is in device-independent units. Because the bitmap's DPI is
                // 96×scale, a 200×100 rectangle at scale 1.5 fills all 300×150 pixels.
                ctx.DrawRectangle(drawingBrush, null, new Rect(0, 0, (int) size.Width, (int) size.Height));
            }

            rtb.Render(drawingVisual);
            rtb.Freeze();

            return rtb;
        }
    }
}
