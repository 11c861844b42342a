namespace Mirilix.Windows.Tabs.PropertyPanels.Hatch
{
    /// <summary>
    /// Interface for reseting the control's hatch state
    /// </summary>
    public interface IHatchComboContainer
    {
        /// <summary>
        /// Resets the combo box's hatch state
        /// </summary>
        void ResetHatchState();
    }
}
