/*
 * How a project relates to the user: created, joined or invited, each with a
 * LocalizableDescription key.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum ProjectType
    {
        [LocalizableDescription("Created")]
        Created,

        [LocalizableDescription("Joined")]
        Joined,

        [LocalizableDescription("Invited")]
        Invited
    }
}
