namespace Mirilix.Types.Core
{
    /// <summary>
    /// Fixed values shared by page and measurement code.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// PDF user space units (points) in one inch.
        /// </summary>
        public const float PointsPerInch = 72f;

        /// <summary>
        /// Millimeters in one inch.
        /// </summary>
        public const float MillimetersPerInch = 25.4f;
    }
}
