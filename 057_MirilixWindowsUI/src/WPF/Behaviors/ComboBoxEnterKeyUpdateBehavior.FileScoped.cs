/*
 * A Behavior that, on Enter in the attached ComboBox, moves keyboard focus from the element that
 * raised the key to the next element in tab order, then marks the key handled. The handler is
 * added in OnAttached and removed in OnDetaching.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Xaml.Behaviors;

namespace Mirilix.Windows.UI.WPF.Behaviors;

/// <summary>
/// Manages focus changes when enter key is pressed.
/// </summary>
public class ComboBoxEnterKeyUpdateBehavior : Behavior<ComboBox>
{
    protected override void OnAttached()
    {
        if (AssociatedObject is null) return;
        
        base.OnAttached();
        AssociatedObject.KeyDown += this.OnAssociatedObjectKeyDown;
    }

    protected override void OnDetaching()
    {
        if (AssociatedObject is null) return;
        
        AssociatedObject.KeyDown -= this.OnAssociatedObjectKeyDown;
        base.OnDetaching();
    }

    private void OnAssociatedObjectKeyDown(object sender, KeyEventArgs e)
    {
        if (sender is not ComboBox || 
            !e.Key.IsOneOf(Key.Return, Key.Return)) return;
            
        var ev = e.OriginalSource as UIElement;
        if (ev is null) return;
            
        // Focus moves from OriginalSource, the inner element that had focus, not from the ComboBox
        // itself.
        ev.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        e.Handled = true;
    }
}
