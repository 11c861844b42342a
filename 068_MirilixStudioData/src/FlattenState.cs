namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Where a share link's flattened copy stands (SharedItem.FlattenState).
    /// </summary>
    public enum FlattenState
    {
        /// <summary>
        /// The link hands out the file as it is.
        /// </summary>
        DoNotFlatten,
        /// <summary>
        /// A flattened copy is wanted; it waits for the file's metadata to be read.
        /// </summary>
        WaitingForMetadataExtraction
    }
}
