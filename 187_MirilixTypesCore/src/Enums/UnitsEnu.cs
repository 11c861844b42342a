namespace Mirilix.Types.Core.Enums
{
    /// <summary>
	/// Units Enum
	/// </summary>
	public enum UnitsEnu
    {
        /// <summary>
        /// Inches
        /// </summary>
        Inches,

        /// <summary>
        /// Centimeters
        /// </summary>
        Centimeters,

        /// <summary>
        /// Millimeters
        /// </summary>
        Millimeters,

        /// <summary>
        /// Points
        /// </summary>
        Points,

        /// <summary>
        /// Picas
        /// </summary>
        Picas,

        /// <summary>
        /// Metric (appended: the engine's preferences default to it in metric regions)
        /// </summary>
        Metric,

        /// <summary>
        /// English (appended: the engine's preferences default to it elsewhere)
        /// </summary>
        English
    }
}
