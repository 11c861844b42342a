using Mirilix.Studio.Client.Projects.PendingChanges;

namespace Mirilix.Studio.Client.Cache.Metadata
{
    /// <summary>
    /// Classifies a locally edited cache item by whether the user held a checkout and whether the
    /// server copy changed.
    /// </summary>
    public enum PendingChangeState
    {
        /// <summary>
        /// Occurs when an cache item has been edited without first to the cheched out to the user.
        /// </summary>
        RogueEdit,

        /// <summary>
        /// Occurs when an cache item has been edited while being checked out by the user.
        /// </summary>
        CompliantEdit,

        /// <summary>
        /// Occurs when an cache item has edited locally while the item has been edited, overwritten, or deleted on the server.
        /// </summary>
        Conflict,

        /// <summary>
        /// The item has no local change.
        /// </summary>
        None,

        /// <summary>
        /// The item is checked out to the user.
        /// </summary>
        CheckedOut,

        /// <summary>
        /// The item was made locally and is not yet on the server.
        /// </summary>
        LocalNew,

        /// <summary>
        /// The item was edited locally while offline.
        /// </summary>
        Modified,

        /// <summary>
        /// The local copy matches the server copy.
        /// </summary>
        UpToDate,

        /// <summary>
        /// The pending change has been sent and is done.
        /// </summary>
        FINISHED,
    }
}
