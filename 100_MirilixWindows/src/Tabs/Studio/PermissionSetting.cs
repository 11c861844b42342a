/*
 * A per-entry permission choice. Default is -1 with an empty description, which keeps it apart
 * from Allow at 1 and Deny at 0.
 */
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.Studio
{
    public enum PermissionSetting
    {
        [Description("")]
        Default = -1,

        [LocalizableDescription("Allow")]
        Allow = 1,

        [LocalizableDescription("Deny")]
        Deny = 0
    }
}
