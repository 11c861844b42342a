namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Type of calibragted markup tool for Polygon/Cloud markup modes
    /// </summary>
    public enum AnnotationType
    {
        /// <summary>
        /// Type of markup tool for Polygon mode
        /// </summary>
        Polygon,

        /// <summary>
        /// Type of markup tool for Cloud mode
        /// </summary>
        Cloud,

        /// <summary>
        /// Type of markup tool for angle measurement mode
        /// </summary>
        Angle,

        /// <summary>
        /// Type of markup tool for count measurement mode
        /// </summary>
        Count
    }
}
