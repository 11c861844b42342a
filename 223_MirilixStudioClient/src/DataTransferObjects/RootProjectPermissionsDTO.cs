/*
 * Holds one Allow or Deny setting for each of eight project-level permissions. Each property
 * carries attributes that let a property browser show it with a translated name, a description and
 * converted enum text. The name and description come from LocalizableDisplayNameAttribute and
 * LocalizableDescriptionAttribute, built with the matching ProjectPermissionType. Update writes a
 * permission type and a boolean into the matching property.
 */
using Mirilix.Studio.Client.SDK.Data;
using System.ComponentModel;

namespace Mirilix.Studio.Client.DataTransferObjects
{
    /// <summary>
    /// Has no constructor, so every property starts at the zero value of RootPermissionSetting;
    /// DefaultValue only tells designers and serializers what the default is and does not assign
    /// it.
    /// </summary>
    public class RootProjectPermissionsDTO
    {
        /// <summary>
        /// Browsable(true) keeps the property visible in a property grid, and TypeConverter routes
        /// its value text through EnumDescriptionConverter. The two Localizable attributes supply
        /// its caption and help text from the Invite permission.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.Invite)]
        [LocalizableDescription(ProjectPermissionType.Invite)]
        public RootPermissionSetting Invite
        {
            get;
            set;
        }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.ManageParticipants)]
        [LocalizableDescription(ProjectPermissionType.ManageParticipants)]
        public RootPermissionSetting ManageParticipants
        {
            get;
            set;
        }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.ManagePermissions)]
        [LocalizableDescription(ProjectPermissionType.ManagePermissions)]
        public RootPermissionSetting ManagePermissions
        {
            get;
            set;
        }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.CreateSessions)]
        [LocalizableDescription(ProjectPermissionType.CreateSessions)]
        public RootPermissionSetting CreateSessions
        {
            get;
            set;
        }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.UndoCheckouts)]
        [LocalizableDescription(ProjectPermissionType.UndoCheckouts)]
        public RootPermissionSetting UndoCheckouts
        {
            get;
            set;
        }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.ShareItems)]
        [LocalizableDescription(ProjectPermissionType.ShareItems)]
        public RootPermissionSetting ShareItems
        {
            get;
            set;
        }

        /// <summary>
        /// Through the attribute classes, ManageDrawings shows the untranslated caption
        /// "ManageDrawings" and an empty description.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.ManageDrawings)]
        [LocalizableDescription(ProjectPermissionType.ManageDrawings)]
        public RootPermissionSetting ManageDrawings
        {
            get;
            set;
        }

        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(ProjectPermissionType.FullControl)]
        [LocalizableDescription(ProjectPermissionType.FullControl)]
        public RootPermissionSetting FullControl
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the property for the given permission to Allow when pAllow is true and to Deny
        /// otherwise; for example, Update(ProjectPermissionType.Invite, false) sets Invite to Deny.
        /// Permission types without a property here, such as AddItems, DeleteItems, RenameItems,
        /// ReviseFiles and SaveCopy, match no case and leave the object unchanged.
        /// </summary>
        public void Update(ProjectPermissionType pProjectPermissionType, bool pAllow)
        {
            // The switch has no default, so an unlisted value is ignored silently rather than
            // throwing.
            switch (pProjectPermissionType)
            {
                case ProjectPermissionType.CreateSessions:
                    CreateSessions = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case ProjectPermissionType.FullControl:
                    FullControl = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case ProjectPermissionType.Invite:
                    Invite = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case ProjectPermissionType.ManageParticipants:
                    ManageParticipants = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case ProjectPermissionType.ManagePermissions:
                    ManagePermissions = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case ProjectPermissionType.UndoCheckouts:
                    UndoCheckouts = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                    // Intentionally Skipping ProjectPermissionType.SaveCopy 
                case ProjectPermissionType.ShareItems:
                    ShareItems = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                // A property added to this class also needs a case here, or Update will never
                // change it.
                case ProjectPermissionType.ManageDrawings:
                    ManageDrawings = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
            }
        }

    }
}
