namespace DradeZa.OptionalContent
{
    /// <summary>
    /// Identifies different types of Optional Content viewing intents
    /// </summary>
    public enum OCEventTypeEnum
    {
        /// <summary>
        /// Viewing the content
        /// </summary>
        View,
        /// <summary>
        /// Printing the content
        /// </summary>
        Print,
        /// <summary>
        /// Exporting the content
        /// </summary>
        /// <remarks>
        /// This involves batch processing commands
        /// </remarks>
        Export
    }
}
