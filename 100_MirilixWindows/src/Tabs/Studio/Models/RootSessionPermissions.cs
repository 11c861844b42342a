/*
 * Holds the four root-level session permissions (saving a copy, printing, markup and adding
 * documents) as RootPermissionSetting values. Each is a plain property whose attributes let a
 * property grid show it with a localized name and description, and with enum text from
 * EnumDescriptionConverter. The class has no other behaviour or shared state.
 */
using Mirilix.Utilities.Collaboration;
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Class for managing the attributes of Root Session Permissions
    /// </summary>
    public class RootSessionPermissions
    {
        /// <summary>
        /// Backing field for SaveCopy. Nothing here assigns it, so a new instance holds the enum's
        /// zero value; the DefaultValue attribute does not set it.
        /// </summary>
        private RootPermissionSetting mSaveCopy;
        /// <summary>
        /// Setting for Save a Copy
        /// </summary>
        [DefaultValue(RootPermissionSetting.Deny)]
        [LocalizableDescription(SessionPermissionType.SessionSaveAs)]
        [Browsable(true)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(SessionPermissionType.SessionSaveAs)]
        public RootPermissionSetting SaveCopy
        {
            get { return mSaveCopy; }
            // Any enum value is stored as given, with no check and no change notification.
            set { mSaveCopy = value; }
        }

        /// <summary>
        /// Backing field for PrintCopy, used only through its property.
        /// </summary>
        private RootPermissionSetting mPrintCopy;
        /// <summary>
        /// Setting for Print a Copy
        /// </summary>
        [LocalizableDisplayName(SessionPermissionType.SessionPrint)]
        [LocalizableDescription(SessionPermissionType.SessionPrint)]
        [Browsable(true)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        public RootPermissionSetting PrintCopy
        {
            get { return mPrintCopy; }
            set { mPrintCopy = value; }
        }

        /// <summary>
        /// Backing field for Markup, used only through its property.
        /// </summary>
        private RootPermissionSetting mMarkup;
        /// <summary>
        /// Settings for Markup
        /// </summary>
        [DefaultValue(RootPermissionSetting.Deny)]
        [LocalizableDisplayName(SessionPermissionType.SessionMarkup)]
        [LocalizableDescription(SessionPermissionType.SessionMarkup)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [Browsable(true)]
        public RootPermissionSetting Markup
        {
            get { return mMarkup; }
            set { mMarkup = value; }
        }

        /// <summary>
        /// Backing field for AddDocuments, used only through its property.
        /// </summary>
        private RootPermissionSetting mAddDocuments;
        /// <summary>
        /// Settings for Add Documents
        /// </summary>
        [LocalizableDescription(SessionPermissionType.SessionAddDocuments)]
        [DefaultValue(RootPermissionSetting.Deny)]
        [LocalizableDisplayName(SessionPermissionType.SessionAddDocuments)]
        [Browsable(true)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        public RootPermissionSetting AddDocuments
        {
            get { return mAddDocuments; }
            set { mAddDocuments = value; }
        }
    }
}
