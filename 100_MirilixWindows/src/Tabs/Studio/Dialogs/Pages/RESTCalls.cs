/*
 * Declares folder permission levels and allow or deny settings as enums whose explicit numbers
 * agree across types, so the same integer names the same level in each. Every member carries a
 * description attribute.
 */
using System.ComponentModel;
using Mirilix.Core.Application;

namespace Mirilix.Windows.Tabs.Studio.Dialogs.Pages
{
    public enum RESTDefaultProjectFolderPermissionLevel
    {
        [LocalizableDescription("UnSet")]  
        Unset = 0,
        [LocalizableDescription("Hidden")]  
        Hidden = 1,
        [LocalizableDescription("Read")]  
        Read = 2,
        [LocalizableDescription("ReadWrite")]  
        ReadWrite = 3,
        [LocalizableDescription("ReadWriteDelete")]  
        ReadWriteDelete = 4
    }

    /// <summary>
    /// Has no member with value 0, so default(RESTDefaultRootProjectFolderPermissionLevel) is an
    /// unnamed value rather than a level.
    /// </summary>
    public enum RESTDefaultRootProjectFolderPermissionLevel
    {
        [LocalizableDescription("Read")]
        Read = 2,
        [LocalizableDescription("ReadWrite")]
        ReadWrite = 3,
        [LocalizableDescription("ReadWriteDelete")]
        ReadWriteDelete = 4
    }

    public enum RESTProjectFolderPermissionLevel
    {
        [LocalizableDescription("UnSet")]
        Unset = 0,
        [LocalizableDescription("Hidden")]
        Hidden = 1,
        [LocalizableDescription("Read")]
        Read = 2,
        [LocalizableDescription("ReadWrite")]
        ReadWrite = 3,
        [LocalizableDescription("ReadWriteDelete")]
        ReadWriteDelete = 4
    }

    /// <summary>
    /// Skips 1, so Hidden has no counterpart here, and a 1 cast from another permission enum gives
    /// an unnamed value.
    /// </summary>
    public enum RESTRootProjectFolderPermissionLevel
    {
        [LocalizableDescription("UnSet")]
        Unset = 0,
        [LocalizableDescription("Read")]
        Read = 2,
        [LocalizableDescription("ReadWrite")]
        ReadWrite = 3,
        [LocalizableDescription("ReadWriteDelete")]
        ReadWriteDelete = 4
    }

    /// <summary>
    /// Deny is 0, so an unassigned field of this type reads as Deny, not Default, which is -1.
    /// </summary>
    public enum RESTPermissionSetting
    {
        [Description("")]
        Default = -1,
        [LocalizableDescription("Allow")]
        Allow = 1,
        [LocalizableDescription("Deny")]
        Deny = 0
    }

    /// <summary>
    /// Same Allow and Deny numbers as RESTPermissionSetting, without the Default member.
    /// </summary>
    public enum RESTDefaultPermissionSetting
    {
        [LocalizableDescription("Allow")]
        Allow = 1,
        [LocalizableDescription("Deny")]
        Deny = 0
    }
}
