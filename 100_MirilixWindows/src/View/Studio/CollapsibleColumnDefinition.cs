/*
 * A grid column definition that can be collapsed. It changes no stored values; instead it coerces
 * the inherited Width and MinWidth. While IsCollapsed is true, coercion replaces them with
 * WidthCollapsed and MinWidthCollapsed. While it is false, coercion returns the base values set on
 * the column. Each change callback re-runs the coercion it affects, so the effective widths follow
 * the current state.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.View.Studio
{
    public class CollapsibleColumnDefinition : ColumnDefinition
    {
        public static readonly DependencyProperty IsCollapsedProperty;
        public static readonly DependencyProperty WidthCollapsedProperty;
        public static readonly DependencyProperty MinWidthCollapsedProperty;

        static CollapsibleColumnDefinition()
        {
            // Defaults to false, so a column behaves as a plain ColumnDefinition until IsCollapsed
            // is set.
            IsCollapsedProperty = DependencyProperty.Register( "IsCollapsed", typeof( bool ), typeof (CollapsibleColumnDefinition), new FrameworkPropertyMetadata( false, OnIsCollapsedPropertyChanged ) );

            // Defaults to Auto, so a collapsed column sizes to its content unless another length
            // is given.
            WidthCollapsedProperty = DependencyProperty.Register( "WidthCollapsed", typeof( GridLength ),typeof(CollapsibleColumnDefinition), new FrameworkPropertyMetadata(GridLength.Auto, OnWidthCollapsedPropertyChanged));

            MinWidthCollapsedProperty = DependencyProperty.Register("MinWidthCollapsed", typeof (double), typeof(CollapsibleColumnDefinition), new FrameworkPropertyMetadata(0.0, OnMinWidthCollapsedPropertyChanged));
        
            // Overrides the metadata for this type only, adding the coercion callbacks that let
            // the collapse state override Width and MinWidth.
            WidthProperty.OverrideMetadata(typeof(CollapsibleColumnDefinition), new FrameworkPropertyMetadata(null, CoerceWidthProperty));
            MinWidthProperty.OverrideMetadata(typeof(CollapsibleColumnDefinition), new FrameworkPropertyMetadata(null, CoerceMinWidthProperty));
        }


        public bool IsCollapsed {
            get { return (bool)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }


        public GridLength WidthCollapsed {
            get { return (GridLength)GetValue(WidthCollapsedProperty); }
            set { SetValue( WidthCollapsedProperty, value); }
        }


        public double MinWidthCollapsed
        {
            get { return (double)GetValue(MinWidthCollapsedProperty); }
            set { SetValue(MinWidthCollapsedProperty, value); }
        }

        private static void OnIsCollapsedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Both widths are re-coerced on every toggle; clearing IsCollapsed brings back the
            // base values. Example: with Width 200 and collapsing, Width reads Auto; after
            // un-collapsing it reads 200 again.
            d.CoerceValue(WidthProperty);
            d.CoerceValue(MinWidthProperty);
        }

        private static void OnWidthCollapsedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-coerces Width at once, so changing WidthCollapsed while the column is collapsed
            // takes effect immediately.
            d.CoerceValue(WidthProperty);
        }

        private static void OnMinWidthCollapsedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
             d.CoerceValue(MinWidthProperty);
        }

        private static object CoerceWidthProperty(DependencyObject d, object baseValue)
        {
            var collapsibleColumnDefinition = d as CollapsibleColumnDefinition;
            // The base value is only replaced while collapsed; for any other object it passes
            // through unchanged.
            if (collapsibleColumnDefinition != null && collapsibleColumnDefinition.IsCollapsed)
            {
               return collapsibleColumnDefinition.WidthCollapsed;
            }

            return baseValue;
        }

        private static object CoerceMinWidthProperty(DependencyObject d, object baseValue)
        {
            var collapsibleColumnDefinition = d as CollapsibleColumnDefinition;
            if (collapsibleColumnDefinition != null && collapsibleColumnDefinition.IsCollapsed)
            {
                return collapsibleColumnDefinition.MinWidthCollapsed;
            }
            return baseValue;
        }
    }
}
