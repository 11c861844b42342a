/*
 * Gives permission enum values a localized display name. Each constructor picks a string from
 * StudioContainer.Instance.Strings by the permission value and stores it in DisplayNameValue,
 * which the inherited DisplayName returns. The lookup runs each time the attribute is
 * instantiated, which for attributes happens when they are read through reflection, so
 * StudioContainer.Instance and its strings must be available by then.
 */
namespace Mirilix.Studio.Client
{
    using System.ComponentModel;
    using Mirilix.Core.Utilities.Collaboration;

    /// <summary>
    /// Marks the attribute class itself as not localizable. The localized text is supplied at run
    /// time by the constructors instead.
    /// </summary>
    [Localizable( false )]
    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Handles twelve project permissions. A value with no matching case leaves
        /// DisplayNameValue at the base class default, so that value gets no localized name.
        /// </summary>
        public LocalizableDisplayNameAttribute( ProjectPermissionType pType )
        {
            switch( pType )
            {
                case ProjectPermissionType.CanAddFilesAndFolders:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrAddFilesAndFolders;
                    break;

                case ProjectPermissionType.CanDeleteFilesAndFolders:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrDeleteFilesAndFolders;
                    break;

                case ProjectPermissionType.CanRenameFilesAndFolders:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrRenameFilesAndFolders;
                    break;

                case ProjectPermissionType.CanEditFiles:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrEditFiles;
                    break;

                case ProjectPermissionType.CanSendInvitations:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrSendInvitations;
                    break;

                case ProjectPermissionType.CanManageUserAccess:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrManageUserAccess;
                    break;

                // The collaboration-permissions value uses the shorter StrManagePermissions
                // string.
                case ProjectPermissionType.CanManageProjectCollaborationPermissions:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrManagePermissions;
                    break;

                // Creating or starting a session is labelled with the string for sending files to
                // sessions.
                case ProjectPermissionType.CanCreateStartSession:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrSendFilesToSessions;
                    break;

                case ProjectPermissionType.CanRevokeSessionCheckOut:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrRevokeCheckOut;
                    break;

                case ProjectPermissionType.FullControl:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrFullControl;
                    break;

                // This shares StrSaveAs with SessionPermissionType.CanAllowSaveAs. FullControl in
                // both enums likewise shares StrFullControl, so the two lists can show identical
                // labels.
                case ProjectPermissionType.CanSaveAsFiles:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrSaveAs;
                    break;

                case ProjectPermissionType.CanShareItems:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrShareItems;
                    break;
            }
        }

        /// <summary>
        /// Handles six session permissions under the same rule: an unmatched value keeps the base
        /// class default name.
        /// </summary>
        public LocalizableDisplayNameAttribute( SessionPermissionType pType )
        {
            switch( pType )
            {
                case SessionPermissionType.CanAllowSaveAs:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrSaveAs;
                    break;

                case SessionPermissionType.CanAllowPrint:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrPrint;
                    break;

                case SessionPermissionType.CanMarkupPages:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrMarkup;
                    break;

                case SessionPermissionType.CanReceiveMarkupAlerts:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrMarkupAlert;
                    break;

                case SessionPermissionType.CanAddDocuments:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrAddDocuments;
                    break;

                case SessionPermissionType.FullControl:
                    this.DisplayNameValue = StudioContainer.Instance.Strings.StrFullControl;
                    break;
            }
        }
    }
}
