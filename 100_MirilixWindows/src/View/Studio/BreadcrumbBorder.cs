using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mirilix.Windows.View.Studio
{
    /// <summary>
    /// Border drawn as an arrow segment: a notch of TailWidth cut into the left edge and a point of
    /// HeadWidth on the right, so breadcrumbs can sit one after another.
    /// </summary>
    public class BreadcrumbBorder : Border
    {
        public double HeadWidth
        {
            get => (double)GetValue(HeadWidthProperty);
            set => SetValue(HeadWidthProperty, value);
        }

        public double TailWidth
        {
            get => (double)GetValue(TailWidthProperty);
            set => SetValue(TailWidthProperty, value);
        }

        /// <summary>
        /// Both widths change the measured size, hence AffectsMeasure; the default of 5 adds 10 to
        /// the width on top of the child.
        /// </summary>
        public static readonly DependencyProperty HeadWidthProperty =
            DependencyProperty.Register(nameof(HeadWidth), typeof(double), typeof(BreadcrumbBorder),
                new FrameworkPropertyMetadata(5d, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty TailWidthProperty =
            DependencyProperty.Register(nameof(TailWidth), typeof(double), typeof(BreadcrumbBorder),
                new FrameworkPropertyMetadata(5d, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Desired size is the child plus head, tail and borders. With a 40x20 child, default
        /// widths and 1px borders this gives 52x22.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var desiredWidth = 0d;
            var desiredHeight = 0d;

            var child = Child;
            if (child != null)
            {
                child.Measure(constraint);
                desiredWidth += child.DesiredSize.Width;
                desiredHeight += child.DesiredSize.Height;
            }

            var headWidth = HeadWidth;
            var tailWidth = TailWidth;
            var borderThickness = BorderThickness;

            desiredWidth += headWidth + tailWidth + borderThickness.Left + borderThickness.Right;
            desiredHeight += borderThickness.Top + borderThickness.Bottom;

            return new Size(desiredWidth, desiredHeight);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var child = Child;
            if (child != null)
            {
                var headWidth = HeadWidth;
                var tailWidth = TailWidth;
                var borderThickness = BorderThickness;

                // Account for space taken by the head and tail and the border
                var innerWidth = arrangeSize.Width - headWidth - tailWidth - borderThickness.Left - borderThickness.Right;
                var innerHeight = arrangeSize.Height - borderThickness.Top - borderThickness.Bottom;

                // Check for render problems later with really small sizes
                if (innerWidth > 0 && innerHeight > 0)
                {
                    // Offset the child by tail width, leaving space for the border to be drawn in OnRender()
                    child.Arrange(new Rect(new Point(tailWidth + borderThickness.Left, borderThickness.Top),
                        new Size(innerWidth, innerHeight)));
                }
            }


            return arrangeSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var geometry = CreateGeometry();

            if (geometry != null)
            {
                // This is me being lazy. You can clearly see that the border is drawn over the top of the content. 
                // This is fine, since you should not be near the edges of the content, but not a great decision. 
                drawingContext.DrawGeometry(Background, new Pen(BorderBrush, BorderThickness.Top), geometry);
            }
        }

        /// <summary>
        /// Builds the outline clockwise from the top of the head. Returns null when head and tail
        /// leave no room, and then nothing is drawn.
        /// </summary>
        private Geometry CreateGeometry()
        {
            var renderSize = RenderSize;
            var headWidth = HeadWidth;
            var tailWidth = TailWidth;
            var thickness = BorderThickness;
            var cornerRadius = CornerRadius;

            var innerWidth = renderSize.Width - headWidth - tailWidth - thickness.Left - thickness.Right;
            var innerHeight = renderSize.Height - thickness.Top - thickness.Bottom;

            // Make sure there is space between head and tail, otherwise stop rendering
            if (innerWidth < 0 || innerHeight < 0)
            {
                return null;
            }

            // Find out the Pen contains the Brush in the middle, this calculates which part goes outwards
            var thickLeft = thickness.Left / 2;
            var thickTop = thickness.Top / 2;
            var thickRight = renderSize.Width - thickness.Right / 2;
            var thickBottom = renderSize.Height - thickness.Bottom / 2;

            var geometry = new StreamGeometry();

            using (var context = geometry.Open())
            {
                // Now you build a path out. 
                context.BeginFigure(new Point(thickRight - headWidth, thickTop), true, true);
                // The tip is placed at thickBottom / 2, which is half the inset bottom rather than
                // the exact midpoint between top and bottom insets.
                context.LineTo(new Point(thickRight, thickBottom / 2), true, true);
                context.LineTo(new Point(thickRight - headWidth, thickBottom), true, true);
                if (cornerRadius.BottomLeft != 0)
                {
                    context.LineTo(new Point(thickLeft + cornerRadius.BottomLeft, thickBottom), true, true);
                    context.ArcTo(new Point(thickLeft, thickBottom - cornerRadius.BottomLeft),
                        new Size(cornerRadius.BottomLeft, cornerRadius.BottomLeft), 90, false, SweepDirection.Clockwise,
                        true, true);
                }
                else
                {
                    context.LineTo(new Point(thickLeft, thickBottom), true, true);
                }

                // A zero tail gives a straight left edge; otherwise the notch point sits at the
                // same height as the head tip.
                if (tailWidth != 0)
                {
                    context.LineTo(new Point(thickLeft + tailWidth, thickBottom / 2), true, true);
                }

                if (cornerRadius.TopLeft != 0)
                {
                    context.LineTo(new Point(thickLeft, thickTop + cornerRadius.TopLeft), true, true);
                    context.ArcTo(new Point(thickLeft + cornerRadius.TopLeft, thickTop),
                        new Size(cornerRadius.TopLeft, cornerRadius.TopLeft), 90, false, SweepDirection.Clockwise, true,
                        true);
                }
                else
                {
                    context.LineTo(new Point(thickLeft, thickTop), true, true);
                }
            }

            // Freezing saves memory and performance. Don't transform anymore
            geometry.Freeze();

            return geometry;
        }
    }
}
