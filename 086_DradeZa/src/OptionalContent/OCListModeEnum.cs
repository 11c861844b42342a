namespace DradeZa.OptionalContent
{
    /// <summary>
    /// An enum for defining the scope of Optional Content
    /// </summary>
    public enum OCListModeEnum
    {
        /// <summary>
        /// Within the entire document
        /// </summary>
        AllPages,
        /// <summary>
        /// Within the given page or visible pages
        /// </summary>
        VisiblePages
    }
}
