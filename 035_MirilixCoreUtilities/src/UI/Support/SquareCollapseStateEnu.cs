namespace Mirilix.Core.Utilities.UI.Support
{
    /// <summary>
    /// Enumeration that describes the Collapse state of a CollapseSquareButton
    /// </summary>
    public enum SquareCollapseStateEnu
    {
        /// <summary>
        /// The value that indicates a square collapse button is associated with a panel that is opened/expanded
        /// </summary>
        Opened,

        /// <summary>
        /// The value that indicates a square collapse button is associated with a panel that is closed
        /// </summary>
        Closed
    };
}
