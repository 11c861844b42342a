namespace Mirilix.Studio.Client
{
    // This must stay in order to maintain serialization order of pending queue.
    public enum PendingItemType
    {
        /// <summary>
        /// BASE sits below every real item type; new types must be added after the last value so
        /// stored queues still read back as the same types.
        /// </summary>
        BASE = -1,
        Chat = 0,
        Document = 1,
        DocumentDeletion = 2,
        Markup = 3,
        Alert = 4,
        BatchMarkup = 5,
        View3D = 6,
        MarkupDeletion = 7,
        Sequence = 8,
        MarkupPopupUpdate = 9,
    }
}
