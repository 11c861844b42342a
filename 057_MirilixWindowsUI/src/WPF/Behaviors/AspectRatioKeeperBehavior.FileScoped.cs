/*
 * Attached properties that, while MaintainAspectRatio is true on a FrameworkElement, keep its
 * Width and Height in the proportion WidthRatio:HeightRatio. Turning the switch on subscribes to
 * SizeChanged and applies the ratio at once. Later changes to either ratio or to SizeToKeep
 * reapply it. ApplyAspectRatio takes the dimension named by SizeToKeep as given and derives the
 * other from it, clamped to that dimension's MinWidth/MaxWidth or MinHeight/MaxHeight. When the
 * derived dimension is clamped, the given dimension is recomputed from the clamped value, and both
 * are written with SetCurrentValue so a binding or style on Width and Height is not replaced.
 */
using System.Windows;

namespace Mirilix.Windows.UI.WPF.Behaviors;

public static class AspectRatioKeeperBehavior
{
    /// <summary>
    /// Master switch. Its callback does the event wiring, and the other properties only resize the
    /// element while this is true.
    /// </summary>
    public static readonly DependencyProperty MaintainAspectRatioProperty =
        DependencyProperty.RegisterAttached("MaintainAspectRatio", typeof(bool), typeof(AspectRatioKeeperBehavior),
            new FrameworkPropertyMetadata(false, MaintainAspectRatioChanged));

    /// <summary>
    /// Only the proportion between WidthRatio and HeightRatio matters, so 16 and 9 give the same
    /// result as 32 and 18.
    /// </summary>
    public static readonly DependencyProperty WidthRatioProperty =
        DependencyProperty.RegisterAttached("WidthRatio", typeof(double), typeof(AspectRatioKeeperBehavior),
            new FrameworkPropertyMetadata(1d, AspectRatioChanged));

    public static readonly DependencyProperty HeightRatioProperty =
        DependencyProperty.RegisterAttached("HeightRatio", typeof(double), typeof(AspectRatioKeeperBehavior),
            new FrameworkPropertyMetadata(1d, AspectRatioChanged));

    /// <summary>
    /// Chooses which actual dimension is taken as given. The other dimension is computed from it.
    /// </summary>
    public static readonly DependencyProperty SizeToKeepProperty =
        DependencyProperty.RegisterAttached("SizeToKeep", typeof(SizeToKeep), typeof(AspectRatioKeeperBehavior),
            new FrameworkPropertyMetadata(SizeToKeep.Width, SizeToKeepChanged));

    #region Enums

    public enum SizeToKeep
    {
        Width,
        Height,
    }

    #endregion

    #region Properties

    public static bool GetMaintainAspectRatio(DependencyObject obj)
    {
        return (bool)obj.GetValue(MaintainAspectRatioProperty);
    }

    public static void SetMaintainAspectRatio(DependencyObject obj, bool val)
    {
        obj.SetValue(MaintainAspectRatioProperty, val);
    }

    private static void MaintainAspectRatioChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        FrameworkElement fe = obj as FrameworkElement;
        if (fe is null) return;
        
        // Removing the handler before the optional re-add keeps at most one handler attached
        // however often the value is set, and leaves none once it turns false.
        fe.SizeChanged -= OnSizeChanged;

        if (!((bool)e.NewValue)) return;

        fe.SizeChanged += OnSizeChanged;
        // Applied immediately, so the element doesn't wait for its next resize to take the ratio.
        ApplyAspectRatio(fe);
    }
    
    public static double GetWidthRatio(DependencyObject obj)
    {
        return (double)obj.GetValue(WidthRatioProperty);
    }

    public static void SetWidthRatio(DependencyObject obj, double val)
    {
        obj.SetValue(WidthRatioProperty, val);
    }

    public static double GetHeightRatio(DependencyObject obj)
    {
        return (double)obj.GetValue(HeightRatioProperty);
    }

    public static void SetHeightRatio(DependencyObject obj, double val)
    {
        obj.SetValue(HeightRatioProperty, val);
    }
    
    private static void AspectRatioChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        FrameworkElement fe = obj as FrameworkElement;
        if (fe is null) return;
        
        ApplyAspectRatio(fe);
    }

    public static SizeToKeep GetSizeToKeep(DependencyObject obj)
    {
        return (SizeToKeep)obj.GetValue(SizeToKeepProperty);
    }

    public static void SetSizeToKeep(DependencyObject obj, SizeToKeep val)
    {
        obj.SetValue(SizeToKeepProperty, val);
    }

    private static void SizeToKeepChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        FrameworkElement fe = obj as FrameworkElement;
        if (fe is null) return;
        
        ApplyAspectRatio(fe);
    }

    #endregion
    
    private static void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
    {
        FrameworkElement fe = sender as FrameworkElement;
        if (fe is null) return;
        
        ApplyAspectRatio(fe);
    }

    private static void ApplyAspectRatio(FrameworkElement element)
    {
        // Before the first layout pass both actual sizes are 0, so nothing is written. One
        // positive dimension is enough to continue.
        if (!(element.ActualWidth > 0) && !(element.ActualHeight > 0)) return;
        // Ratio and SizeToKeep callbacks reach this method even while the switch is off, and this
        // guard keeps them from resizing the element.
        if (!GetMaintainAspectRatio(element)) return;

        double widthRatio = GetWidthRatio(element);
        double heightRatio = GetHeightRatio(element);
        var sizeToKeep = GetSizeToKeep(element);
        
        double width = element.ActualWidth;
        double height = element.ActualHeight;
       
        switch (sizeToKeep)
        {
            case SizeToKeep.Width:
                // resize image to keep a specific ratio
                height = element.ActualWidth / widthRatio * heightRatio;
                // Example: ActualWidth 200 with ratio 16:9 gives height 112.5. If MaxHeight is 90,
                // height becomes 90 and width becomes 90 / 9 * 16 = 160, so the ratio holds and
                // the width gives way. With the default limits (MinHeight 0, MaxHeight infinity)
                // no clamp happens.
                if (height > element.MaxHeight)
                {
                    height = element.MaxHeight;
                    width = height / heightRatio * widthRatio;
                }
                else if (height < element.MinHeight)
                {
                    height = element.MinHeight;
                    width = height / heightRatio * widthRatio;
                }
                break;
            
            case SizeToKeep.Height:
                // Mirror of the Width case: width follows the actual height, and MinWidth/MaxWidth
                // clamps push the correction back onto height.
                width = element.ActualHeight / heightRatio * widthRatio;
                if (width > element.MaxWidth)
                {
                    width = element.MaxWidth;
                    height = width / widthRatio * heightRatio;
                }
                else if (width < element.MinWidth)
                {
                    width = element.MinWidth;
                    height = width / widthRatio * heightRatio;
                }
                break;
        }

        // The SizeChanged handler is taken off around the two writes and put back afterwards, so
        // later resizes of the element are still tracked.
        element.SizeChanged -= OnSizeChanged;
        element.SetCurrentValue(FrameworkElement.WidthProperty, width);
        element.SetCurrentValue(FrameworkElement.HeightProperty, height);
        element.SizeChanged += OnSizeChanged;
    }
}
