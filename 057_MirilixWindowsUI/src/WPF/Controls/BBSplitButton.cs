using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// Adds only properties to ComboBox. The split layout and the button command wiring must come
    /// from the style that binds them.
    /// </summary>
    public class BBSplitButton : ComboBox
    {

        /// <summary>
        /// Unlike the search combo box, the default style key is not overridden. An implicit
        /// ComboBox style still applies unless a style is set explicitly.
        /// </summary>
        public BBSplitButton()
        {
        }

        /// <summary>
        /// Defaults to 3.0 device-independent units.
        /// </summary>
        public static readonly DependencyProperty ArrowMarginProperty = DependencyProperty.Register("ArrowMargin",
            typeof(double),
            typeof(BBSplitButton),
            new PropertyMetadata(3.0));

        /// <summary>
        /// If provided a value, split button will use this instead of matching the arrowWidth
        /// </summary>
        /// <value>Arrow Margin</value>
        public double ArrowMargin
        {
            get => (double)GetValue(ArrowMarginProperty);
            set => SetValue(ArrowMarginProperty, value);
        }

        /// <summary>
        /// Shown by default.
        /// </summary>
        public static readonly DependencyProperty ShowSeparatorProperty = DependencyProperty.Register("ShowSeparator",
            typeof(bool),
            typeof(BBSplitButton),
            new PropertyMetadata(true));

        /// <summary>
        /// If true, will show separator, false, will never show separator
        /// </summary>
        /// <value>show separator</value>
        public bool ShowSeparator
        {
            get => (bool)GetValue(ShowSeparatorProperty);
            set => SetValue(ShowSeparatorProperty, value);
        }

        /// <summary>
        /// No default, so the button part has no command until one is assigned.
        /// </summary>
        public static readonly DependencyProperty ButtonCommandProperty = DependencyProperty.Register(
            "ButtonCommand",
            typeof(ICommand),
            typeof(BBSplitButton));

        /// <summary>
        /// The command that gets executed when the button is pressed
        /// </summary>
        /// <value>ICommand assigned</value>
        public ICommand ButtonCommand
        {
            get => (ICommand)GetValue(ButtonCommandProperty);
            set => SetValue(ButtonCommandProperty, value);
        }

        /// <summary>
        /// Null by default. The shown code does not fall back to the selected item.
        /// </summary>
        public static readonly DependencyProperty ButtonContentProperty = DependencyProperty.Register("ButtonContent",
            typeof(object),
            typeof(BBSplitButton));

        /// <summary>
        /// This content will override the currently selected item
        /// </summary>
        /// <value>Content to override with</value>
        public object ButtonContent
        {
            get => GetValue(ButtonContentProperty);
            set => SetValue(ButtonContentProperty, value);
        }

        public static readonly DependencyProperty ButtonTemplateProperty = DependencyProperty.Register(
            "ButtonTemplate",
            typeof(DataTemplate),
            typeof(BBSplitButton));

        /// <summary>
        /// The button content's DataTemplate used for setting the currently selected item
        /// </summary>
        /// <value>The DataTemplate for Button</value>
        public DataTemplate ButtonTemplate
        {
            get => (DataTemplate)GetValue(ButtonTemplateProperty);
            set => SetValue(ButtonTemplateProperty, value);
        }

        public static readonly DependencyProperty SplitTemplateProperty = DependencyProperty.Register("SplitTemplate",
            typeof(DataTemplate),
            typeof(BBSplitButton));

        /// <summary>
        /// The button content's DataTemplate used for the dropdown selection items
        /// </summary>
        /// <value>The DataTemplate for Split</value>
        public DataTemplate SplitTemplate
        {
            get => (DataTemplate)GetValue(SplitTemplateProperty);
            set => SetValue(SplitTemplateProperty, value);
        }
    }

    /// <summary>
    /// Provides a thickness as the arrow margin if we have an arrowwidth not
    /// matching the primary control width
    /// </summary>
    internal class ArrowMarginConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // A double becomes the right margin, e.g. 12.0 gives Thickness(3, 1, 12, 1). Any other
            // value, including null or an int, gives a right margin of 3.
            return value is double width
                ? new Thickness(3, 1, width, 1)
                : new Thickness(3, 1, 3, 1);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // One-way only. Using the converter in a two-way binding throws on write-back.
            throw new InvalidOperationException();
        }

        #endregion
    }
}
