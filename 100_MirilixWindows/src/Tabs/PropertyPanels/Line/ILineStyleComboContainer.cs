namespace Mirilix.Windows.Tabs.PropertyPanels.Line
{
    /// <summary>
    /// Interface for reseting the control's line state
    /// </summary>
    public interface ILineStyleComboContainer
    {
        /// <summary>
        /// Resets the combo box's line state
        /// </summary>
        void ResetLineState();
    }
}
