/*
 * Holds one PermissionSetting for each of ten project permissions, shaped for editing in a
 * designer such as a property grid through System.ComponentModel attributes. Each property carries
 * the same five attributes in varying order: Browsable, a DefaultValue of
 * PermissionSetting.Default, EnumDescriptionConverter as its type converter, and a localizable
 * display name and description keyed by the matching ProjectPermissionType value. The constructor
 * gives every property that same default.
 */
using System.ComponentModel;
using Mirilix.ComponentModel;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.Converters;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class ProjectPermissions
    {
        /// <summary>
        /// DefaultValue only tells designers which value counts as the default, for resetting and
        /// for marking a value as changed; it assigns nothing, which is why the constructor sets
        /// each property itself.
        /// </summary>
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [DefaultValue(PermissionSetting.Default)]
        [LocalizableDescription(ProjectPermissionType.AddItems)]
        [LocalizableDisplayName(ProjectPermissionType.AddItems)]
        public PermissionSetting AddItems { get; set; }

        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [DefaultValue(PermissionSetting.Default)]
        [LocalizableDescription(ProjectPermissionType.DeleteItems)]
        [LocalizableDisplayName(ProjectPermissionType.DeleteItems)]
        public PermissionSetting DeleteItems { get; set; }

        /// <summary>
        /// Attribute order has no effect, so this property is treated the same as the two above.
        /// </summary>
        [LocalizableDisplayName(ProjectPermissionType.RenameItems)]
        [LocalizableDescription(ProjectPermissionType.RenameItems)]
        [DefaultValue(PermissionSetting.Default)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        public PermissionSetting RenameItems { get; set; }

        [LocalizableDisplayName(ProjectPermissionType.ReviseFiles)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDescription(ProjectPermissionType.ReviseFiles)]
        [Browsable(true)]
        [DefaultValue(PermissionSetting.Default)]
        public PermissionSetting ReviseFiles { get; set; }

        [LocalizableDisplayName(ProjectPermissionType.Invite)]
        [LocalizableDescription(ProjectPermissionType.Invite)]
        [DefaultValue(PermissionSetting.Default)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        public PermissionSetting Invite { get; set; }

        [LocalizableDisplayName(ProjectPermissionType.ManageParticipants)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [LocalizableDescription(ProjectPermissionType.ManageParticipants)]
        [DefaultValue(PermissionSetting.Default)]
        public PermissionSetting ManageParticipants { get; set; }

        [Browsable(true)]
        [LocalizableDescription(ProjectPermissionType.ManagePermissions)]
        [DefaultValue(PermissionSetting.Default)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.ManagePermissions)]
        public PermissionSetting ManagePermissions { get; set; }

        [LocalizableDescription(ProjectPermissionType.CreateSessions)]
        [Browsable(true)]
        [DefaultValue(PermissionSetting.Default)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.CreateSessions)]
        public PermissionSetting CreateSessions { get; set; }

        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [DefaultValue(PermissionSetting.Default)]
        [LocalizableDisplayName(ProjectPermissionType.UndoCheckouts)]
        [LocalizableDescription(ProjectPermissionType.UndoCheckouts)]
        public PermissionSetting UndoCheckouts { get; set; }

        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [LocalizableDescription(ProjectPermissionType.FullControl)]
        [DefaultValue(PermissionSetting.Default)]
        [LocalizableDisplayName(ProjectPermissionType.FullControl)]
        public PermissionSetting FullControl { get; set; }

        /// <summary>
        /// Setting all ten properties to Default keeps a new instance in step with the DefaultValue
        /// attributes, so a designer shows none of them as changed; a new property needs its own
        /// line here to get the same start.
        /// </summary>
        public ProjectPermissions()
        {
            AddItems = PermissionSetting.Default;
            CreateSessions = PermissionSetting.Default;
            DeleteItems = PermissionSetting.Default;
            FullControl = PermissionSetting.Default;
            Invite = PermissionSetting.Default;
            ManageParticipants = PermissionSetting.Default;
            ManagePermissions = PermissionSetting.Default;
            RenameItems = PermissionSetting.Default;
            ReviseFiles = PermissionSetting.Default;
            UndoCheckouts = PermissionSetting.Default;
        }
    }
}
