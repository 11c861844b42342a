namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// OutlineItemFlagEnu
    /// </summary>
    public enum OutlineItemFlagEnu
    {
        /// <summary>
        /// Regular;
        /// </summary>
        Regular = 0,

        /// <summary>
        /// Italic
        /// </summary>
        Italic = 1,

        /// <summary>
        /// Bold
        /// </summary>
        Bold = 2,

        /// <summary>
        /// Italic and bold
        /// </summary>
        ItalicBold = 3
    }
}
