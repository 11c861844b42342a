/*
 * Attached property that, while true, makes PreviewMouseDown on the element release its mouse
 * capture. The exception is a ComboBox, whose capture is kept when the click lands strictly inside
 * its bounds or comes from a child element rather than the box itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Behaviors;

public static class ComboBoxPreviewCloseBehavior
{
    public static readonly DependencyProperty
        PreviewCloseProperty = DependencyProperty.RegisterAttached("PreviewClose", typeof(bool),
            typeof(ComboBoxPreviewCloseBehavior), new PropertyMetadata(false, PreviewCloseChanged));

    #region Properties

    public static bool GetPreviewClose(DependencyObject obj)
    {
        return (bool) obj.GetValue(PreviewCloseProperty);
    }

    public static void SetPreviewClose(DependencyObject obj, bool val)
    {
        obj.SetValue(PreviewCloseProperty, val);
    }

    #endregion

    private static void PreviewCloseChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        UIElement cb = obj as UIElement;
        if (cb is null) return;
        
        // The handler is removed before the optional re-add, so at most one stays attached and
        // none remains once the value is false.
        cb.PreviewMouseDown -= Cb_PreviewMouseDown;
        if ((bool)e.NewValue)
        {
            cb.PreviewMouseDown += Cb_PreviewMouseDown;
        }
    }

    static void Cb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        UIElement senderUiElement = sender as UIElement;
        if (senderUiElement is null)
            return;
        
        // do not release mouse capture if we are clicking on a combobox
        ComboBox comboBox = senderUiElement as ComboBox;
        if (comboBox is not null)
        {
            Point pt = e.GetPosition(comboBox);
            // The position is relative to the ComboBox, so both coordinates strictly between 0 and
            // the actual size means a click on the box itself. A point on the edge or outside,
            // such as on the open list, continues to the next check.
            if (pt.X > 0 && pt.X < comboBox.ActualWidth && pt.Y > 0 && pt.Y < comboBox.ActualHeight) return;

            // ignore clicks on the popped open arrows and other crevices
            if (e.OriginalSource != sender) return;
        }

        // Reached for any UIElement that is not a ComboBox, and for a ComboBox clicked outside its
        // bounds where the box itself is the original source.
        senderUiElement.ReleaseMouseCapture();
    }
}
