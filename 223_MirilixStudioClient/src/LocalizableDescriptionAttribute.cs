/*
 * Turns project permission values, session permission values and fixed status or role keys into
 * display descriptions taken from the localized string table that
 * `StudioContainer.Instance.Strings` exposes. Each of the three constructors switches on its
 * argument and stores the matching string in the inherited `DescriptionValue`, which the base
 * `DescriptionAttribute` returns through `Description`. The string is read when the attribute
 * instance is constructed, and reflection constructs attribute instances when they are queried, so
 * readers get whatever the string table holds at query time. `StudioContainer.Instance` must
 * therefore be set up before any code reads these attributes.
 */
using System.ComponentModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Applied to enum members or other targets so that description-based display code shows text
    /// from the string table rather than a hard-coded literal; attribute arguments must be
    /// compile-time constants, which enum values and string literals satisfy.
    /// </summary>
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Maps each of the twelve listed project permission values to its own string. A value
        /// without a case falls through the switch, so `DescriptionValue` keeps whatever the base
        /// constructor assigned.
        /// </summary>
        public LocalizableDescriptionAttribute(ProjectPermissionType pType)
        {
            switch (pType)
            {
                // Each case reads `StudioContainer.Instance.Strings` on its own, so the container
                // instance is looked up once per constructed attribute.
                case ProjectPermissionType.CanAddFilesOutToThisProject:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanAddFilesOrFoldersToThisProject;
                    break;
                case ProjectPermissionType.CanDeleteFilesOutOfThisProject:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanDeleteFilesOrFoldersInThisProject;
                    break;
                case ProjectPermissionType.CanRenameFilesInTheProject:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanRenameFilesOrFoldersInThisProject;
                    break;
                case ProjectPermissionType.CanCheckOutRevisionOfTheFile:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn;
                    break;
                case ProjectPermissionType.CanInviteOthersToThisProject:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanInviteOthersToThisProject;
                    break;
                case ProjectPermissionType.CanModifyUserAccessToTheProject:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanControlWhichUsersCanAccessThisProject;
                    break;
                case ProjectPermissionType.CanModifyTheAccessPermissionOfOtherUsersOnTheProject:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanModifyThePermissionsOfOthers;
                    break;
                case ProjectPermissionType.CanSendProjectFileToNewOrExistingSession:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanSendProjectFilesToNewOrExistingSessions;
                    break;
                case ProjectPermissionType.CanUndoCheckoutFilesCheckedOutByOtherUsers:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves;
                    break;
                case ProjectPermissionType.CanAdministerAllRightInThisProject:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersHaveFullAdministrativeRights;
                    break;
                case ProjectPermissionType.CanDownloadCopyOfTheProjectFilesOutTotheirLocalFileSystem:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem;
                    break;
                case ProjectPermissionType.CanShareProjectFilesViaLink:
                    DescriptionValue = StudioContainer.Instance.Strings.StrUsersCanCreateLinkstoShareProjectFiles;
                    break;
            }
        }

        /// <summary>
        /// Same pattern for session permissions: six listed values, each with its own string. Any
        /// other value leaves the description as the base class set it.
        /// </summary>
        public LocalizableDescriptionAttribute(SessionPermissionType pType)
        {
            switch (pType)
            {
                case SessionPermissionType.ReadAllDocumentInSession:
                    DescriptionValue = StudioContainer.Instance.Strings.StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments;
                    break;
                case SessionPermissionType.PrintAllDocumentInSession:
                    DescriptionValue = StudioContainer.Instance.Strings.StrAttendeesCanPrintAllSessionDocuments;
                    break;
                case SessionPermissionType.MarkupAllDocumentInSession:
                    DescriptionValue = StudioContainer.Instance.Strings.StrAttendeesCanMarkupAllSessionDocuments;
                    break;
                case SessionPermissionType.ReceiveMarkupAlert:
                    DescriptionValue = StudioContainer.Instance.Strings.StrAttendeesCanSendMarkupAlerts;
                    break;
                case SessionPermissionType.CanUploadDocumentToTheSession:
                    DescriptionValue = StudioContainer.Instance.Strings.StrAttendeesCanUploadDocumentsToASession;
                    break;
                // The session admin value has a separate string from the project admin value in
                // the first constructor, so the two tables stay independent.
                case SessionPermissionType.IsAdmin:
                    DescriptionValue = StudioContainer.Instance.Strings.StrAttendeesHaveFullAdministrativeRights;
                    break;
            }
        }

        /// <summary>
        /// Maps fixed text keys, such as user roles, membership and file states, or copy and move
        /// actions, to strings. C# string switches compare ordinally and are case-sensitive, so
        /// "pending" or "Pending " match no case and leave the description unchanged. A null key
        /// also matches no case.
        /// </summary>
        public LocalizableDescriptionAttribute(string pKey)
        {
            switch (pKey)
            {
                case "Pending":
                    DescriptionValue = StudioContainer.Instance.Strings.StrPending;
                    break;
                case "User":
                    DescriptionValue = StudioContainer.Instance.Strings.StrUser;
                    break;
                case "RestrictedUser":
                    DescriptionValue = StudioContainer.Instance.Strings.StrRestrictedUser;
                    break;
                case "Group":
                    DescriptionValue = StudioContainer.Instance.Strings.StrGroup;
                    break;
                // "Group", "SessionGroup" and "ProjectGroup" all resolve to the same `StrGroup`
                // text, so all three kinds of group show the same label.
                case "SessionGroup":
                    DescriptionValue = StudioContainer.Instance.Strings.StrGroup;
                    break;
                case "ProjectGroup":
                    DescriptionValue = StudioContainer.Instance.Strings.StrGroup;
                    break;
                case "Allow":
                    DescriptionValue = StudioContainer.Instance.Strings.StrAllow;
                    break;
                case "Deny":
                    DescriptionValue = StudioContainer.Instance.Strings.StrDeny;
                    break;
                case "Created":
                    DescriptionValue = StudioContainer.Instance.Strings.StrCreated;
                    break;
                case "Joined":
                    DescriptionValue = StudioContainer.Instance.Strings.StrJoined;
                    break;
                case "Archived":
                    DescriptionValue = StudioContainer.Instance.Strings.StrArchived;
                    break;
                case "Invited":
                    DescriptionValue = StudioContainer.Instance.Strings.StrInvited;
                    break;
                case "Available":
                    DescriptionValue = StudioContainer.Instance.Strings.StrAvailable;
                    break;
                // The key and the string name differ here: "CheckedOut" shows the
                // locked-by-other-user text, while "CheckedOutByMe" below shows the plain
                // checked-out text. Code that picks the key must tell the two cases apart.
                case "CheckedOut":
                    DescriptionValue = StudioContainer.Instance.Strings.StrLockedByOtherUser;
                    break;
                case "CheckedOutByMe":
                    DescriptionValue = StudioContainer.Instance.Strings.StrCheckedOut;
                    break;
                // "InSession" shows the locked-by-session text, a third lock label distinct from
                // the two checkout cases above.
                case "InSession":
                    DescriptionValue = StudioContainer.Instance.Strings.StrLockedBySession;
                    break;
                case "Added":
                    DescriptionValue = StudioContainer.Instance.Strings.StrAdded;
                    break;
                case "CheckedIn":
                    DescriptionValue = StudioContainer.Instance.Strings.StrCheckedIn;
                    break;
                case "Copy":
                    DescriptionValue = StudioContainer.Instance.Strings.StrCopy;
                    break;
                case "Move":
                    DescriptionValue = StudioContainer.Instance.Strings.StrMove;
                    break;
                // "Unknown" only matches that exact key. An unlisted key does not fall back to
                // this text; it leaves the base description in place.
                case "Unknown":
                    DescriptionValue = StudioContainer.Instance.Strings.StrUnknown;
                    break;
            }
        }
    }
}
