/*
 * Model for a property grid that holds one RootPermissionSetting for each permission of the root
 * project container. Each property is browsable, is shown through EnumDescriptionConverter, and
 * takes its localized display name and description from a ProjectPermissionType key. The
 * DefaultValue attributes declare Deny for every property except ReviseFiles, which declares
 * Allow. DefaultValue only informs designers such as PropertyGrid (reset and non-bold display) and
 * does not initialise anything, so a new instance holds the enum's zero value in every property
 * until it is assigned.
 */
using System.ComponentModel;
using Mirilix.Utilities;
using Mirilix.Utilities.Collaboration;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Listing of permission types for the root project container
    /// </summary>
    public class RootProjectPermissions
    {
        /// <summary>
        /// The display name and the description use the same ProjectPermissionType member, so both
        /// resources are looked up under one key per property.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.AddItems)]
        [LocalizableDescription(ProjectPermissionType.AddItems)]
        public RootPermissionSetting AddItems { get; set; }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.DeleteItems)]
        [LocalizableDescription(ProjectPermissionType.DeleteItems)]
        public RootPermissionSetting DeleteItems { get; set; }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.RenameItems)]
        [LocalizableDescription(ProjectPermissionType.RenameItems)]
        public RootPermissionSetting RenameItems { get; set; }

        /// <summary>
        /// ReviseFiles is the only permission whose declared default is Allow, so resetting it in a
        /// designer grants file revision while every other reset denies.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Allow)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.ReviseFiles)]
        [LocalizableDescription(ProjectPermissionType.ReviseFiles)]
        public RootPermissionSetting ReviseFiles { get; set; }

        /// <summary>
        /// The property name is Invite, but its localization key is
        /// ProjectPermissionType.InviteParticipant. Renaming either one does not affect the other.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.InviteParticipant)]
        [LocalizableDescription(ProjectPermissionType.InviteParticipant)]
        public RootPermissionSetting Invite { get; set; }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.ManageParticipants)]
        [LocalizableDescription(ProjectPermissionType.ManageParticipants)]
        public RootPermissionSetting ManageParticipants { get; set; }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.ManagePermissions)]
        [LocalizableDescription(ProjectPermissionType.ManagePermissions)]
        public RootPermissionSetting ManagePermissions { get; set; }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.CreateSessions)]
        [LocalizableDescription(ProjectPermissionType.CreateSessions)]
        public RootPermissionSetting CreateSessions { get; set; }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.UndoCheckouts)]
        [LocalizableDescription(ProjectPermissionType.UndoCheckouts)]
        public RootPermissionSetting UndoCheckouts { get; set; }

        /// <summary>
        /// FullControl is a separate setting like the others. Nothing in this class ties it to the
        /// other properties or overrides them with it.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.FullControl)]
        [LocalizableDescription(ProjectPermissionType.FullControl)]
        public RootPermissionSetting FullControl { get; set; }
    }
}
