/*
 * Holds the four per-user session permissions (saving a copy, printing, markup and adding
 * documents) as PermissionSetting values, for display and editing in a property grid. The
 * attributes supply localized names and descriptions and show enum text through
 * EnumDescriptionConverter. The constructor sets every setting to PermissionSetting.Default, which
 * is the value each DefaultValue attribute names.
 */
using Mirilix.Utilities.Collaboration;
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Class for managing the attributes of Session Permissions for users in a session
    /// </summary>
    public class SessionPermissions
    {
        /// <summary>
        /// Backing field for SaveCopy, set by the constructor and then only through the property.
        /// </summary>
        private PermissionSetting mSaveCopy;
        /// <summary>
        /// Permissions for Save Copy
        /// </summary>
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(SessionPermissionType.SessionSaveAs)]
        [LocalizableDescription(SessionPermissionType.SessionSaveAs)]
        [Browsable(true)]
        [DefaultValue(PermissionSetting.Default)]
        public PermissionSetting SaveCopy
        {
            get { return mSaveCopy; }
            // Any enum value is stored as given, with no check and no change notification.
            set { mSaveCopy = value; }
        }

        /// <summary>
        /// Backing field for PrintCopy, used only through its property.
        /// </summary>
        private PermissionSetting mPrintCopy;
        /// <summary>
        /// Permissions for print a copy
        /// </summary>
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(SessionPermissionType.SessionPrint)]
        [LocalizableDescription(SessionPermissionType.SessionPrint)]
        [Browsable(true)]
        [DefaultValue(PermissionSetting.Default)]
        public PermissionSetting PrintCopy
        {
            get { return mPrintCopy; }
            set { mPrintCopy = value; }
        }

        /// <summary>
        /// Backing field for Markup, used only through its property.
        /// </summary>
        private PermissionSetting mMarkup;
        /// <summary>
        /// Permissions for Markup
        /// </summary>
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(SessionPermissionType.SessionMarkup)]
        [LocalizableDescription(SessionPermissionType.SessionMarkup)]
        [Browsable(true)]
        [DefaultValue(PermissionSetting.Default)]
        public PermissionSetting Markup
        {
            get { return mMarkup; }
            set { mMarkup = value; }
        }

        /// <summary>
        /// Backing field for AddDocuments, used only through its property.
        /// </summary>
        private PermissionSetting mAddDocuments;
        /// <summary>
        /// Permissions for Add Documents
        /// </summary>
        [Browsable(true)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [LocalizableDisplayName(SessionPermissionType.SessionAddDocuments)]
        [LocalizableDescription(SessionPermissionType.SessionAddDocuments)]
        [DefaultValue(PermissionSetting.Default)]
        public PermissionSetting AddDocuments
        {
            get { return mAddDocuments; }
            set { mAddDocuments = value; }
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        public SessionPermissions()
        {
            // The constructor assigns through the properties, so each setting starts at the same
            // value its DefaultValue attribute names. A property grid then treats a new instance
            // as unchanged, and Reset returns a setting to this starting state.
            SaveCopy = PermissionSetting.Default;
            PrintCopy = PermissionSetting.Default;
            Markup = PermissionSetting.Default;
            AddDocuments = PermissionSetting.Default;
        }

    }
}
