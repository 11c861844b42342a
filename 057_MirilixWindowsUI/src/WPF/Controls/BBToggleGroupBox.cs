using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// A BBToggleGroupBox is a GroupBox that can be enabled or disabled, which by extension
    /// will enable or disable all of the items within the GroupBox.
    /// </summary>
    public class BBToggleGroupBox
        : GroupBox
    {
        /// <summary>
        /// Defaults to true and binds two-way without an explicit Mode. This class never sets
        /// IsEnabled itself; any effect on children comes from its style.
        /// </summary>
        public static readonly DependencyProperty IsGroupBoxEnabledProperty = DependencyProperty.Register(
            nameof(IsGroupBoxEnabled),
            typeof(bool),
            typeof(BBToggleGroupBox),
            new FrameworkPropertyMetadata(true) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Whether or not the group box is enabled. If true, the children
        /// of the group box will be enabled, in their current state, else the
        /// group box will be grayed out.
        /// </summary>
        public bool IsGroupBoxEnabled
        {
            get => (bool)GetValue(IsGroupBoxEnabledProperty);
            set => SetValue(IsGroupBoxEnabledProperty, value);
        }
    }
}
