using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Behaviors;

/// <summary>
/// Collection of behaviors for arbitrary controls.
/// </summary>
public class ControlBehaviors
{
    public static readonly DependencyProperty FocusOnLoadProperty = DependencyProperty.RegisterAttached(
        "FocusOnLoad",typeof(bool), typeof(ControlBehaviors), new PropertyMetadata(false, SetOnLoaded));
    
    /// <summary>
    /// FocusOnLoad focuses once on the first Loaded; FocusOnceVisible focuses every time the
    /// control becomes visible.
    /// </summary>
    public static readonly DependencyProperty FocusOnceVisibleProperty = DependencyProperty.RegisterAttached(
        "FocusOnceVisible", typeof(bool), typeof(ControlBehaviors), new FrameworkPropertyMetadata(false, SetOnIsVisibleChanged));
    
    public static bool GetFocusOnLoad(DependencyObject obj)
    {
        return (bool) obj.GetValue(FocusOnLoadProperty);
    }

    public static void SetFocusOnLoad(DependencyObject obj, bool val)
    {
        obj.SetValue(FocusOnLoadProperty, val);
    }

    /// <summary>
    /// Hooks or unhooks the Loaded handler when FocusOnLoad changes.
    /// </summary>
    /// <param name="obj">DependencyObject OBJ</param>
    /// <param name="e">DependencyPropertyChangedEventArgs</param>
    private static void SetOnLoaded(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        Control control = obj as Control;
        if (control is null) return;
        
        // Unhooked first so repeated true settings never add a second Loaded handler.
        control.Loaded -= OnLoaded;
        if ((bool) e.NewValue)
        {
            control.Loaded += OnLoaded;
        }
    }

    /// <summary>
    /// Focus control on Loaded event if IsVisible is truthy.
    /// </summary>
    /// <param name="sender">The object where the event handler is attached.</param>
    /// <param name="e">The event data.</param>
    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        Control control = sender as Control;
        if (control is null) return;
        
        // The handler removes itself, so focus is taken on the first Loaded only, even if the
        // control is unloaded and loaded again.
        control.Loaded -= OnLoaded;
        // Focus() would fail on a control that is loaded but hidden.
        if (control.IsVisible)
        {
            control.Focus();
        }
    }

    public static bool GetFocusOnceVisible(DependencyObject obj)
    {
        return (bool)obj.GetValue(FocusOnceVisibleProperty);
    }

    public static void SetFocusOnceVisible(DependencyObject obj, bool val)
    {
        obj.SetValue(FocusOnceVisibleProperty, val);
    }

    private static void SetOnIsVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        Control control = obj as Control;
        if (control is null) return;
        
        control.IsVisibleChanged -= OnIsVisibleChanged;
        if ((bool)e.NewValue)
        {
            control.IsVisibleChanged += OnIsVisibleChanged;
        }
    }

    /// <summary>
    /// Focus control on IsVisible changed to truthy.
    /// </summary>
    /// <param name="sender">The object where the event handler is attached.</param>
    /// <param name="e">The event data.</param>
    private static void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        Control control = sender as Control;
        if (control is null) return;

        // Only a change to visible focuses; hiding the control leaves focus as it is.
        if ((bool)e.NewValue)
        {
            control.Focus();
        }
    }
}
