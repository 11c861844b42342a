namespace Mirilix.Studio.Client.Cache
{

    /// <summary>
    /// How an item is treated when its parent folder is synced.
    /// </summary>
    public enum SyncState
    {
        /// <summary>
        /// Element is in an undecided state, when sync with parent or child the state will be changed to either include or exclude
        /// </summary>
        Passive,

        /// <summary>
        /// Element will be included when parent folder is sync'd and so will any child element
        /// </summary>
        Include, 

        /// <summary>
        /// Element will NOT be included when parent folder is sync'd or individually 
        /// </summary>
        Exclude
    }
}
