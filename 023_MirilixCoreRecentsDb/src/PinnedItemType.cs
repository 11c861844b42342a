namespace Mirilix.Core.RecentsDb
{
    /// <summary>
    /// The order sets each value's number, so inserting or reordering members changes what stored
    /// numbers mean.
    /// </summary>
    public enum PinnedItemType
    {
        Folder,
        Category,
        File,
        // None, which ClearPinnedItems reads. Last, so the stored numbers of the others stay.
        None
    }
}
