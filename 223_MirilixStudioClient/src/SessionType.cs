using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Enum that represents what kind of session this is.
    /// </summary>
    public enum SessionType
    {
        /// <summary>
        /// Archived takes the place of the Invited value that ProjectType has.
        /// </summary>
        [LocalizableDescription("Created")]
        Created,
        [LocalizableDescription("Joined")]
        Joined,
        [LocalizableDescription("Archived")]
        Archived,

        // the names the recent sessions list groups by: sessions the user hosts, attends, or that are finalized
        Host = Created,
        Attended = Joined,
        Inactive = Archived,
        MyOpenSessions = Created,
        MyFinalizedSessions = Archived,
        Favorites = Joined
    }
}
