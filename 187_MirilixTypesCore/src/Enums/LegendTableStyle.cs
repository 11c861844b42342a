namespace Mirilix.Types.Core.Enums
{
    /// <summary>
	/// LegendTableStyle
	/// </summary>
	public enum LegendTableStyle
    {
        /// <summary>
        /// Gridlines
        /// </summary>
        Gridlines,

        /// <summary>
        /// Outline
        /// </summary>
        Outline,

        /// <summary>
        /// Horizontal
        /// </summary>
        Horizontal,

        /// <summary>
        /// Vertical
        /// </summary>
        Vertical
    }
}
