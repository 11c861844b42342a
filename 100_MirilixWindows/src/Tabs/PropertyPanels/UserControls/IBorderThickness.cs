namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    /// <summary>
    /// Exposes a value of a single control
    /// </summary>
    public interface IBorderThickness
    {
        /// <summary>
        /// The current thickness value of the control.
        /// </summary>
        decimal Value { get; }

        /// <summary>
        /// Sets the value without raising change events, so a programmatic update does not write
        /// back to the annotation.
        /// </summary>
        void SetValueNoEvents(decimal value);
    }
}
