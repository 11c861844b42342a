using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Enum that represents what kind of project this is.
    /// </summary>
    public enum ProjectType
    {
        /// <summary>
        /// Indicates how the user came to have the project.
        /// </summary>
        [LocalizableDescription("Created")]
        Created,
        [LocalizableDescription("Joined")]
        Joined,
        [LocalizableDescription("Invited")]
        Invited
    }
}
