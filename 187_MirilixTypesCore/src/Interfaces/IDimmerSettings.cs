namespace Mirilix.Types.Core.Interfaces
{
    /// <summary>
    /// IDimmerSettings
    /// </summary>
    public interface IDimmerSettings
    {
        /// <summary>
        /// Gets or sets the page dim percentage.
        /// </summary>
        /// <value>The page dim percentage.</value>
        int PageDimPercent { get; set; }
    }
}
