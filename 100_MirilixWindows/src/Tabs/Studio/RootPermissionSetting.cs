/*
 * Root-level permission with only Allow and Deny, unlike PermissionSetting, which also has
 * Default.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum RootPermissionSetting
    {
        [LocalizableDescription("Allow")]
        Allow = 1,

        [LocalizableDescription("Deny")]
        Deny = 0
    }
}
