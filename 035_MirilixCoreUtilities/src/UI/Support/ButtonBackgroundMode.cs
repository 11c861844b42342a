namespace Mirilix.Core.Utilities.UI.Support
{
    /// <summary>
    /// Indicates the current background theme.
    /// </summary>
    public enum ButtonBackgroundMode
    {
        /// <summary>
        /// None means no highlight. The Alternate members are a second theme for the same two
        /// states.
        /// </summary>
        None,
        Selected,
        Active,
        AlternateSelected,
        AlternateActive
    }
}
