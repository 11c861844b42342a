namespace Mirilix.Stamp
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// Background converter class.
    /// </summary>
    public class BackgroundConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// Convert method.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Return object.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Brushes are matched by their string form, so any brush printing the same as the
            // shared transparent brush counts as transparent. A null value throws here.
            if (value.ToString() == Brushes.Transparent.ToString())
            {
                // A transparent background is swapped for the brush passed as the converter
                // parameter.
                return parameter;
            }

            return value;
        }

        /// <summary>
        /// Convert back.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Returns object.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This compares references, so only the very object passed as the parameter maps back
            // to transparent.
            if (value == parameter)
            {
                return Brushes.Transparent;
            }

            return value;
        }

        /// <summary>
        /// Convert.
        /// </summary>
        /// <param name="values">Values.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Return object.</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value 1
            Brush brush = values[1] as Brush;

            // Create new Grp from zoom as DP
            TransformGroup group = values[0] as TransformGroup;
            // An identity scale is the fallback, so with no zoom group the inverse is identity and
            // the grid keeps its own size.
            Transform grpTrn = new ScaleTransform();

            // gets scale from zoom factor
            if (group != null)
            {
                // If the group holds several scale transforms, the last one wins.
                foreach (Transform trans in group.Children)
                {
                    if (trans is ScaleTransform)
                    {
                        grpTrn = trans;
                    }
                }
            }

            // Here the brush comes from the second binding value and the zoom group from the
            // first, so binding order matters. A missing brush throws.
            if (brush.ToString() == Brushes.Transparent.ToString())
            {
                DrawingBrush dGrid = parameter as DrawingBrush;
                // Applying the inverse of the zoom scale keeps grid cells the same size on screen.
                // For example, a 2x zoom gives a 0.5 scale here. The shared parameter brush is
                // changed in place, so every binding using it gets the latest zoom.
                dGrid.Transform = grpTrn.Inverse as Transform;
                return dGrid;
            }

            return brush;
        }

        /// <summary>
        /// Convert Back.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetTypes">Target types.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Returns Object.</returns>
        /// <exception cref="NotSupportedException">Always thrown.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way multi-bindings are supported.
            throw new NotSupportedException();
        }
    }
}
