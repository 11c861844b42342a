namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// MeasureCountStyle
    /// </summary>
    public enum MeasureCountStyleEnum
    {
        /// <summary>
        /// Square
        /// </summary>
        Square,

        /// <summary>
        /// Circle
        /// </summary>
        Circle,

        /// <summary>
        /// Triangle
        /// </summary>
        Triangle,

        /// <summary>
        /// Diamond
        /// </summary>
        Diamond,

        /// <summary>
        /// Checkmark
        /// </summary>
        Checkmark,

        /// <summary>
        /// Custom
        /// </summary>
        Custom
    }
}
