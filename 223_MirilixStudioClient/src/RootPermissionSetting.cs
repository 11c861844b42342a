/*
 * Allow or deny only, lacking PermissionSetting's Default and Full values.
 */
using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
    public enum RootPermissionSetting
    {
        [LocalizableDescription("Allow")]
        Allow = 1,
        [LocalizableDescription("Deny")]
        Deny = 0
    }
}
