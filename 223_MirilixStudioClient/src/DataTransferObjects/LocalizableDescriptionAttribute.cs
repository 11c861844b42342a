/*
 * Supplies the localized text that a DescriptionAttribute reports, choosing it from a project
 * permission, a session permission or a fixed string key. Each constructor switches on its
 * argument and stores a string from CoreLoc.Translated in the base class's DescriptionValue, which
 * the inherited Description property returns. Attribute constructors run when reflection builds
 * the attribute instance, so the text is looked up at that moment rather than fixed at compile
 * time. An argument that matches no case leaves the base description unchanged.
 */
using System.ComponentModel;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Core.Localization;

namespace Mirilix.Studio.Client.DataTransferObjects
{
    /// <summary>
    /// Derives from DescriptionAttribute so that code reading Description through reflection or
    /// TypeDescriptor gets the translated text without knowing about this class.
    /// </summary>
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Maps each project permission to a sentence about what it grants; for example,
        /// ProjectPermissionType.Invite yields StrUsersCanInviteOthersToThisProject, the
        /// description attached to the Invite property of RootProjectPermissionsDTO.
        /// </summary>
        public LocalizableDescriptionAttribute(ProjectPermissionType pType)
        {
            switch (pType)
            {
                case ProjectPermissionType.AddItems:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanAddFilesOrFoldersToThisProject;
                    break;
                case ProjectPermissionType.DeleteItems:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanDeleteFilesOrFoldersInThisProject;
                    break;
                case ProjectPermissionType.RenameItems:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanRenameFilesOrFoldersInThisProject;
                    break;
                case ProjectPermissionType.ReviseFiles:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn;
                    break;
                case ProjectPermissionType.Invite:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanInviteOthersToThisProject;
                    break;
                case ProjectPermissionType.ManageParticipants:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanControlWhichUsersCanAccessThisProject;
                    break;
                case ProjectPermissionType.ManagePermissions:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanModifyThePermissionsOfOthers;
                    break;
                case ProjectPermissionType.CreateSessions:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanSendProjectFilesToNewOrExistingSessions;
                    break;
                case ProjectPermissionType.UndoCheckouts:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves;
                    break;
                case ProjectPermissionType.FullControl:
                    DescriptionValue = CoreLoc.Translated.StrUsersHaveFullAdministrativeRights;
                    break;
                case ProjectPermissionType.SaveCopy:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem;
                    break;
                case ProjectPermissionType.ShareItems:
                    DescriptionValue = CoreLoc.Translated.StrUsersCanCreateLinkstoShareProjectFiles;
                    break;
                case ProjectPermissionType.ManageDrawings:
                    // ManageDrawings is given an explicit empty description rather than a
                    // translated string, so it shows no explanatory text.
                    DescriptionValue = string.Empty;
                    break;
                // Any other project permission keeps the empty description set by the implicit
                // parameterless base constructor, so a new enum member needs its own case here to
                // get text.
                default:
                    break;
            }
        }

        /// <summary>
        /// Follows the same pattern for session permissions, worded for attendees; FullControl here
        /// gives StrAttendeesHaveFullAdministrativeRights rather than the project-level sentence.
        /// </summary>
        public LocalizableDescriptionAttribute(SessionPermissionType pType)
        {
            switch (pType)
            {
                case SessionPermissionType.SaveCopy:
                    DescriptionValue = CoreLoc.Translated.StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments;
                    break;
                case SessionPermissionType.PrintCopy:
                    DescriptionValue = CoreLoc.Translated.StrAttendeesCanPrintAllSessionDocuments;
                    break;
                case SessionPermissionType.Markup:
                    DescriptionValue = CoreLoc.Translated.StrAttendeesCanMarkupAllSessionDocuments;
                    break;
                case SessionPermissionType.MarkupAlert:
                    DescriptionValue = CoreLoc.Translated.StrAttendeesCanSendMarkupAlerts;
                    break;
                case SessionPermissionType.AddDocuments:
                    DescriptionValue = CoreLoc.Translated.StrAttendeesCanUploadDocumentsToASession;
                    break;
                case SessionPermissionType.FullControl:
                    DescriptionValue = CoreLoc.Translated.StrAttendeesHaveFullAdministrativeRights;
                    break;
                // Session permissions without a case keep the empty base description.
                default:
                    break;
            }
        }

        /// <summary>
        /// Matches the key by exact, case-sensitive string comparison; a null key or any unlisted
        /// spelling falls through to default and leaves the description unchanged.
        /// </summary>
        public LocalizableDescriptionAttribute(string pKey)
        {
            switch (pKey)
            {
                case "Pending":
                    DescriptionValue = CoreLoc.Translated.StrPending;
                    break;
                case "User":
                    DescriptionValue = CoreLoc.Translated.StrUser;
                    break;
                case "RestrictedUser":
                    DescriptionValue = CoreLoc.Translated.StrRestrictedUser;
                    break;
                // Group, SessionGroup and ProjectGroup all resolve to the same StrGroup text, so
                // these three keys cannot be told apart by their description.
                case "Group":
                    DescriptionValue = CoreLoc.Translated.StrGroup;
                    break;
                case "SessionGroup":
                    DescriptionValue = CoreLoc.Translated.StrGroup;
                    break;
                case "ProjectGroup":
                    DescriptionValue = CoreLoc.Translated.StrGroup;
                    break;
                // Allow and Deny match the names of the RootPermissionSetting members that
                // RootProjectPermissionsDTO assigns.
                case "Allow":
                    DescriptionValue = CoreLoc.Translated.StrAllow;
                    break;
                case "Deny":
                    DescriptionValue = CoreLoc.Translated.StrDeny;
                    break;
                case "Created":
                    DescriptionValue = CoreLoc.Translated.StrCreated;
                    break;
                case "Joined":
                    DescriptionValue = CoreLoc.Translated.StrJoined;
                    break;
                case "Archived":
                    DescriptionValue = CoreLoc.Translated.StrArchived;
                    break;
                case "Invited":
                    DescriptionValue = CoreLoc.Translated.StrInvited;
                    break;
                case "Available":
                    DescriptionValue = CoreLoc.Translated.StrAvailable;
                    break;
                // Here the key and the text differ: CheckedOut shows StrLockedByOtherUser while
                // CheckedOutByMe shows StrCheckedOut, so the two checkout keys produce distinct
                // wording.
                case "CheckedOut":
                    DescriptionValue = CoreLoc.Translated.StrLockedByOtherUser;
                    break;
                case "CheckedOutByMe":
                    DescriptionValue = CoreLoc.Translated.StrCheckedOut;
                    break;
                // InSession is likewise shown with StrLockedBySession rather than a string named
                // after the key.
                case "InSession":
                    DescriptionValue = CoreLoc.Translated.StrLockedBySession;
                    break;
                case "Added":
                    DescriptionValue = CoreLoc.Translated.StrAdded;
                    break;
                case "CheckedIn":
                    DescriptionValue = CoreLoc.Translated.StrCheckedIn;
                    break;
                case "Copy":
                    DescriptionValue = CoreLoc.Translated.StrCopy;
                    break;
                case "Move":
                    DescriptionValue = CoreLoc.Translated.StrMove;
                    break;
                case "Unknown":
                    DescriptionValue = CoreLoc.Translated.StrUnknown;
                    break;
                default:
                    break;
            }
        }
    }
}
