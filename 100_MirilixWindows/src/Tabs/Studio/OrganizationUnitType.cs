/*
 * Lists the kinds of organization unit, namely users, restricted users and three group scopes,
 * each tagged with a LocalizableDescription key equal to its member name.
 */
using Mirilix.Studio.Client.StudioServiceReference;

namespace Mirilix.Windows.Tabs.Studio
{
    public enum OrganizationUnitType
    {
        [LocalizableDescription("User")]
        User,

        [LocalizableDescription("RestrictedUser")]
        RestrictedUser,

        [LocalizableDescription("Group")]
        Group,

        [LocalizableDescription("SessionGroup")]
        SessionGroup,

        [LocalizableDescription("ProjectGroup")]
        ProjectGroup
    }
}
