namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Free text shapes
    /// </summary>
    public enum FreeTextShapeEnu
    {
        /// <summary>
        /// Rectangle shape markup
        /// </summary>
        Rectangle,

        /// <summary>
        /// Circle shape markup
        /// </summary>
        Circle,

        /// <summary>
        /// Triangle shape markup
        /// </summary>
        Triangle,

        /// <summary>
        /// Hexagon shape markup
        /// </summary>
        Hexagon
    }
}
