namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// Page Layout
    /// </summary>
    public enum PageLayoutEnum
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// SinglePage
        /// </summary>
        SinglePage,

        /// <summary>
        /// OneColumn
        /// </summary>
        OneColumn,

        /// <summary>
        /// TwoColumnLeft
        /// </summary>
        TwoColumnLeft,

        /// <summary>
        /// TwoColumnRight
        /// </summary>
        TwoColumnRight,

        /// <summary>
        /// TwoPageLeft
        /// </summary>
        TwoPageLeft,

        /// <summary>
        /// TwoPageRight
        /// </summary>
        TwoPageRight
    }
}
