namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// PrintAlignmentTypes
    /// </summary>
    public enum PrintAlignmentTypes
    {
        /// <summary>
        /// Centered
        /// </summary>
        Centered,

        /// <summary>
        /// Positioned
        /// </summary>
        Positioned
    }
}
