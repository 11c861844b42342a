using System.ComponentModel;
using Mirilix.Core.Application;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Enum that represents the allow, deny or not set state of a permission.
    /// </summary>
    public enum PermissionSetting
    {
        /// <summary>
        /// Default means the permission is not set. Its empty description means nothing is shown
        /// for it.
        /// </summary>
        [Description("")]
        Default = -1,
        [LocalizableDescription("Allow")]
        Allow = 1,
        [LocalizableDescription("Deny")]
        Deny = 0,
        /// <summary>
        /// Every right of the permission's level, as a new central project grants its creator.
        /// </summary>
        Full = 2
    }
}
