/*
 * How a session relates to the user: created, joined or archived, each with a
 * LocalizableDescription key.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum SessionType
    {
        [LocalizableDescription("Created")]
        Created,

        [LocalizableDescription("Joined")]
        Joined,

        [LocalizableDescription("Archived")]
        Archived
    }
}
