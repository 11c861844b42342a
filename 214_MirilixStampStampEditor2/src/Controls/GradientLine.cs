/*
 * Draws a draggable line for editing a gradient. Its endpoints and brushes are dependency
 * properties for the control template to bind, and dragging a thumb in the template moves that
 * thumb on its canvas. The static constructor sets up the properties before any instance exists.
 * OnApplyTemplate then hooks each thumb placed directly in the template's root panel, and the drag
 * handler shifts that thumb by the pointer's movement.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class GradientLine : Control
    {
        static GradientLine()
        {
            // Borrowing Line's X1 to Y2 keeps their double type and metadata, so each starts at 0.
            X1Property = Line.X1Property.AddOwner(typeof(GradientLine));
            Y1Property = Line.Y1Property.AddOwner(typeof(GradientLine));
            X2Property = Line.X2Property.AddOwner(typeof(GradientLine));
            Y2Property = Line.Y2Property.AddOwner(typeof(GradientLine));
            // The three brush properties are registered with default metadata, so they start as
            // null.
            GradientBrushProperty = DependencyProperty.Register("GradientBrush", typeof(LinearGradientBrush), typeof(GradientLine));
            StartColorProperty = DependencyProperty.Register("StartColor", typeof(SolidColorBrush), typeof(GradientLine));
            EndColorProperty = DependencyProperty.Register("EndColor", typeof(SolidColorBrush), typeof(GradientLine));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GradientLine), new FrameworkPropertyMetadata(typeof(GradientLine)));
        }

        public static readonly DependencyProperty X1Property;
        public static readonly DependencyProperty Y1Property;
        public static readonly DependencyProperty X2Property;
        public static readonly DependencyProperty Y2Property;
        public static readonly DependencyProperty GradientBrushProperty;
        public static readonly DependencyProperty StartColorProperty;
        public static readonly DependencyProperty EndColorProperty;

        public double X1
        {
            get { return (double)GetValue(X1Property); }
            set { SetValue(X1Property, value); }
        }

        public double Y1
        {
            get { return (double)GetValue(Y1Property); }
            set { SetValue(Y1Property, value); }
        }

        public double X2
        {
            get { return (double)GetValue(X2Property); }
            set { SetValue(X2Property, value); }
        }

        public double Y2
        {
            get { return (double)GetValue(Y2Property); }
            set { SetValue(Y2Property, value); }
        }

        public LinearGradientBrush GradientBrush
        {
            get { return (LinearGradientBrush)GetValue(GradientBrushProperty); }
            set { SetValue(GradientBrushProperty, value); }
        }

        public SolidColorBrush StartColor
        {
            get { return (SolidColorBrush)GetValue(StartColorProperty); }
            set { SetValue(StartColorProperty, value); }
        }

        public SolidColorBrush EndColor
        {
            get { return (SolidColorBrush)GetValue(EndColorProperty); }
            set { SetValue(EndColorProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Attach drag handlers to the thumbs of the template
            Panel oRoot = this.Template.FindName("PART_Root", this) as Panel;
            // The template must contain a Panel named PART_Root, and each of its direct children
            // must be a FrameworkElement; otherwise this loop throws. Thumbs nested deeper than
            // the root's direct children are not hooked.
            foreach (FrameworkElement eChild in oRoot.Children)
            {
                if (eChild is Thumb)
                {
                    eChild.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta));
                }
            }
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb oThumb = sender as Thumb;
            if (oThumb == null) { return; }
            // The thumb moves by the drag delta: Canvas.Left 40 with HorizontalChange 5 gives 45.
            // A thumb without an explicit Canvas.Left or Canvas.Top reads NaN, and NaN plus any
            // delta stays NaN.
            Canvas.SetLeft(oThumb, Canvas.GetLeft(oThumb) + e.HorizontalChange);
            Canvas.SetTop(oThumb, Canvas.GetTop(oThumb) + e.VerticalChange);
            // Marking the event handled stops DragDelta from bubbling up to ancestor elements.
            e.Handled = true;
        }
    }
}
