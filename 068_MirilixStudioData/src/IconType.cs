namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Icon types stored with a chat history item.
    /// </summary>
    public static class IconType
    {
        /// <summary>
        /// The icon of a chat entry that names no markup, or whose markups could not be read.
        /// </summary>
        public const string GenericComment = "GenericComment";
    }
}
