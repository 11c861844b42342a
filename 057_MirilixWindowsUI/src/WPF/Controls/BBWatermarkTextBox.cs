/*
 * A TextBox that only adds a WatermarkText string property, empty by default, for a style or
 * template to bind to; the class does not read the value itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Controls
{
    public class BBWatermarkTextBox
        : TextBox
    {
        public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register(
            nameof(WatermarkText),
            typeof(string),
            typeof(BBWatermarkTextBox),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gets/sets the <see cref="WatermarkTextProperty"/>
        /// </summary>
        public string WatermarkText
        {
            get => (string)GetValue(WatermarkTextProperty);
            set => SetValue(WatermarkTextProperty, value);
        }
    }
}
