/*
 * Holds six session permission settings as Allow or Deny properties that a property grid can show
 * and edit. Each property gets a localized name and description, looked up from its
 * SessionPermissionType, and an enum-description converter for display. Update sets one of these
 * properties from the boolean form in which a permission is stored.
 */
using Mirilix.Core.Utilities.Collaboration;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.Studio.DataTransferObjects
{
    /// <summary>
    /// Session Permissions Data Transfer Object:  Build a standard List of permissions for display in grid
    /// </summary>
    public class RootSessionPermissionsDTO
    {
        /// <summary>
        /// Backing field. Like the other five, it starts at the enum's zero value, because
        /// DefaultValue does not assign anything.
        /// </summary>
        private RootPermissionSetting _SaveCopy;

        /// <summary>
        /// The name and description are keyed by the permission type, and the converter shows the
        /// enum's descriptions in the grid. DefaultValue Deny only tells the grid which value
        /// counts as the default when it resets a property or shows changed values.
        /// </summary>
        [LocalizableDisplayName(SessionPermissionType.SaveOrDownloadDocument)]
        [LocalizableDescription(SessionPermissionType.SaveOrDownloadDocument)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        public RootPermissionSetting SaveCopy
        {
            get { return _SaveCopy; }
            set { _SaveCopy = value; }
        }

        private RootPermissionSetting _PrintCopy;

        /// <summary>
        /// Follows the same attribute pattern as SaveCopy, keyed by PrintOrCopyFromSession. Each
        /// property is paired with exactly one permission type in Update.
        /// </summary>
        [LocalizableDisplayName(SessionPermissionType.PrintOrCopyFromSession)]
        [LocalizableDescription(SessionPermissionType.PrintOrCopyFromSession)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        public RootPermissionSetting PrintCopy
        {
            get { return _PrintCopy; }
            set { _PrintCopy = value; }
        }

        private RootPermissionSetting _Markup;

        [LocalizableDisplayName(SessionPermissionType.MarkUpOnSession)]
        [LocalizableDescription(SessionPermissionType.MarkUpOnSession)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        public RootPermissionSetting Markup
        {
            get { return _Markup; }
            set { _Markup = value; }
        }

        private RootPermissionSetting _MarkupAlert;
        /// <summary>
        /// Follows the same pattern, keyed by ReceiveMarkupNotification. It is set apart from
        /// Markup, so allowing markup does not allow notifications.
        /// </summary>
        [LocalizableDisplayName(SessionPermissionType.ReceiveMarkupNotification)]
        [LocalizableDescription(SessionPermissionType.ReceiveMarkupNotification)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        public RootPermissionSetting MarkupAlert
        {
            get { return _MarkupAlert; }
            set { _MarkupAlert = value; }
        }

        private RootPermissionSetting _AddDocuments;

        [LocalizableDisplayName(SessionPermissionType.AddDocuments)]
        [LocalizableDescription(SessionPermissionType.AddDocuments)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        public RootPermissionSetting AddDocuments
        {
            get { return _AddDocuments; }
            set { _AddDocuments = value; }
        }


        private RootPermissionSetting _FullControl;

        /// <summary>
        /// FullControl is its own setting. Setting it does not change any of the other five
        /// properties.
        /// </summary>
        [LocalizableDisplayName(SessionPermissionType.FullControl)]
        [LocalizableDescription(SessionPermissionType.FullControl)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        public RootPermissionSetting FullControl
        {
            get { return _FullControl; }
            set { _FullControl = value; }
        }

        /// <summary>
        /// Update a permission by a bool value in alignment to the DB represenation
        /// </summary>
        public void Update(SessionPermissionType pSessionPermissionType, bool pAllow)
        {
            // Maps the stored bool to Allow when true and Deny when false, for the property that
            // matches the type. For example, Update(AddDocuments, true) sets AddDocuments to
            // Allow.
            switch (pSessionPermissionType)
            {
                case SessionPermissionType.MarkUpOnSession:
                    Markup = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case SessionPermissionType.ReceiveMarkupNotification:
                    MarkupAlert = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case SessionPermissionType.PrintOrCopyFromSession:
                    PrintCopy = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case SessionPermissionType.SaveOrDownloadDocument:
                    SaveCopy = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case SessionPermissionType.AddDocuments:
                    AddDocuments = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                case SessionPermissionType.FullControl:
                    FullControl = pAllow ? RootPermissionSetting.Allow : RootPermissionSetting.Deny;
                    break;
                // Any other permission type is ignored, and no property changes.
                default:
                    break;
            }
        }
    }
}
