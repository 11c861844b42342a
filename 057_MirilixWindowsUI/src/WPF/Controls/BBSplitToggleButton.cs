using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// Same property set as BBSplitButton, plus IsChecked and IsDropDownEnabled. Visual behaviour
    /// comes from its style.
    /// </summary>
    public class BBSplitToggleButton : ComboBox
    {

        /// <summary>
        /// The default style key is not overridden here either, so the style must be set or keyed
        /// explicitly.
        /// </summary>
        public BBSplitToggleButton()
        {
        }

        /// <summary>
        /// Defaults to 3.0 device-independent units.
        /// </summary>
        public static readonly DependencyProperty ArrowMarginProperty = DependencyProperty.Register(nameof(ArrowMargin),
            typeof(double),
            typeof(BBSplitToggleButton),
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
        public static readonly DependencyProperty ShowSeparatorProperty = DependencyProperty.Register(
            nameof(ShowSeparator),
            typeof(bool),
            typeof(BBSplitToggleButton),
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
        /// Plain PropertyMetadata, so bindings are one-way unless Mode=TwoWay is given. Without it,
        /// a toggled value does not flow back to the source.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(nameof(IsChecked),
            typeof(bool),
            typeof(BBSplitToggleButton),
            new PropertyMetadata(false));

        /// <summary>
        /// Is the button checked
        /// </summary>
        /// <value>whether or not the button is checked</value>
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        /// <summary>
        /// Enabled by default. Nothing in this class reads it; only the style acts on it.
        /// </summary>
        public static readonly DependencyProperty IsDropDownEnabledProperty = DependencyProperty.Register(
            nameof(IsDropDownEnabled),
            typeof(bool),
            typeof(BBSplitToggleButton),
            new PropertyMetadata(true));

        /// <summary>
        /// Is the drop down button enabled. This effectively makes the dropdown a button too, 
        /// if false.
        /// </summary>
        /// <value>whether or not the dropdown arrow is enabled</value>
        public bool IsDropDownEnabled
        {
            get => (bool)GetValue(IsDropDownEnabledProperty);
            set => SetValue(IsDropDownEnabledProperty, value);
        }

        /// <summary>
        /// No default, so the button part has no command until one is assigned.
        /// </summary>
        public static readonly DependencyProperty ButtonCommandProperty = DependencyProperty.Register(
            nameof(ButtonCommand),
            typeof(ICommand),
            typeof(BBSplitToggleButton));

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
        public static readonly DependencyProperty ButtonContentProperty = DependencyProperty.Register(
            nameof(ButtonContent),
            typeof(object),
            typeof(BBSplitToggleButton));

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
            nameof(ButtonTemplate),
            typeof(DataTemplate),
            typeof(BBSplitToggleButton));

        /// <summary>
        /// The button content's DataTemplate used for setting the currently selected item
        /// </summary>
        /// <value>The DataTemplate for Button</value>
        public DataTemplate ButtonTemplate
        {
            get => (DataTemplate)GetValue(ButtonTemplateProperty);
            set => SetValue(ButtonTemplateProperty, value);
        }

        public static readonly DependencyProperty SplitTemplateProperty = DependencyProperty.Register(
            nameof(SplitTemplate),
            typeof(DataTemplate),
            typeof(BBSplitToggleButton));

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
}
