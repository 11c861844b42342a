namespace Mirilix.Windows.UI.WPF.Behaviors
{
    /// <summary>
    /// The way the combo box will grow to fit the contents of the items.
    /// </summary>
    public enum ComboBoxAutoSizeMode
    {
        /// <summary>
        /// ComboBox will size itself to the width of the largest item.
        /// This is the default and cannot be used with the other modes.
        /// </summary>
        Width,

        /// <summary>
        /// ComboBox will size itself to the minimum width to contain the largest item (includes dropdown, padding and margin).
        /// </summary>
        MinWidth
    }
}
