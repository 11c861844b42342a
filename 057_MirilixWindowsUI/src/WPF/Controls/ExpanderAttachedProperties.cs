/*
 * Adds a CollapseOnceInvisible flag to Expander: while it is true, an expanded Expander is
 * collapsed as soon as it stops being visible, so it is collapsed when shown again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Controls {
    public class ExpanderAttachedProperties {

        public static bool GetCollapseOnceInvisible(Expander obj) {
            return (bool)obj.GetValue(CollapseOnceInvisibleProperty);
        }

        public static void SetCollapseOnceInvisible(Expander obj, bool value) {
            obj.SetValue(CollapseOnceInvisibleProperty, value);
        }
        
        public static readonly DependencyProperty CollapseOnceInvisibleProperty =
            DependencyProperty.RegisterAttached("CollapseOnceInvisible", typeof(bool), typeof(ExpanderAttachedProperties), new PropertyMetadata(false, OnCollapseOnceInvisibleChanged));

        private static void OnCollapseOnceInvisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (!(d is Expander expander)) {
                return;
            }

            // Detaching first keeps a single handler when the flag is set true repeatedly, and
            // removes it when the flag is set false.
            expander.IsVisibleChanged -= Expander_IsVisibleChanged;
            if (e.NewValue is bool enabled && enabled) {
                expander.IsVisibleChanged += Expander_IsVisibleChanged;
            }
        }

        private static void Expander_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (!(sender is Expander expander))
                return;

            // Becoming visible again changes nothing; only the transition to invisible collapses
            // the Expander.
            if (expander.IsExpanded && !expander.IsVisible) {
                expander.IsExpanded = false;
            }
        }
    }
}
