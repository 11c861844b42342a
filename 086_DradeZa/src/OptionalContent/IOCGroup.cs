namespace DradeZa.OptionalContent
{
    /// <summary>
    /// An interface representing an PDFGraphics Optional Content Group.
    /// </summary>
    public interface IOCGroup
    {
        /// <summary>
        /// Gets a value indicating whether this instance is on.
        /// </summary>
        bool On { get; }
    }
}
