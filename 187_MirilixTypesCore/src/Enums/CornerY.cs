namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Corner Y
    /// </summary>
    public enum CornerY
    {
        /// <summary>
        /// Top
        /// </summary>
        Top,

        /// <summary>
        /// Bottom
        /// </summary>
        Bottom
    };
}
