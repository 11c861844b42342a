namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Stamp Tempate
    /// </summary>
    public enum StampTemplateEnum
    {
        /// <summary>
        /// Stamp with no pattern
        /// </summary>
        blank,

        /// <summary>
        /// Stamp with only text pattern
        /// </summary>
        text,

        /// <summary>
        /// Stamp with text and border pattern
        /// </summary>
        textWithBorder,

        /// <summary>
        /// Stamp with text, date and border pattern
        /// </summary>
        textWithDateAndBorder,

        /// <summary>
        /// Stamp with text and round border pattern
        /// </summary>
        textWithRoundedBorder
    }
}
