namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Action style enum settings
    /// </summary>
    public enum ActionStyle
    {
        /// <summary>
        /// Values are explicit, so stored integers stay the same if members are reordered.
        /// </summary>
        Normal = 0,
        Positive = 1,
        Destructive = 2,
    }
}
