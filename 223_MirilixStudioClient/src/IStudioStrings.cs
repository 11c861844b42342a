/*
 * Supplies text as read-only string properties, one per message, label or status word, plus
 * GetProductName, which takes a bool. The interface fixes only the names; each implementation
 * chooses the values. Properties are grouped by subject: project and attendee permission labels
 * with their descriptions, item states, connection and server notices, transfer states, prompts
 * and access levels.
 */
using System.Net.Sockets;

namespace Mirilix.Studio.Client
{
    public interface IStudioStrings
    {
        string StrYourSystemClockIsNotSetToTheCorrectTime { get; }

        /// <summary>
        /// Fifteen short labels; the last five, StrSaveAs through StrAddDocuments, share their
        /// subjects with the StrAttendees descriptions further down.
        /// </summary>
        string StrAddFilesAndFolders { get; }
        string StrDeleteFilesAndFolders { get; }
        string StrRenameFilesAndFolders { get; }
        string StrEditFiles { get; }
        string StrSendInvitations { get; }
        string StrManageUserAccess { get; }
        string StrManagePermissions { get; }
        string StrSendFilesToSessions { get; }
        string StrRevokeCheckOut { get; }
        string StrFullControl { get; }
        string StrSaveAs { get; }
        string StrPrint { get; }
        string StrMarkup { get; }
        string StrMarkupAlert { get; }
        string StrAddDocuments { get; }

        /// <summary>
        /// Eleven descriptions; the first ten follow the order of the labels StrAddFilesAndFolders
        /// through StrFullControl, and the download description comes last.
        /// </summary>
        string StrUsersCanAddFilesOrFoldersToThisProject { get; }
        string StrUsersCanDeleteFilesOrFoldersInThisProject { get; }
        string StrUsersCanRenameFilesOrFoldersInThisProject { get; }
        string StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn { get; }
        string StrUsersCanInviteOthersToThisProject { get; }
        string StrUsersCanControlWhichUsersCanAccessThisProject { get; }
        string StrUsersCanModifyThePermissionsOfOthers { get; }
        string StrUsersCanSendProjectFilesToNewOrExistingSessions { get; }
        string StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves { get; }
        string StrUsersHaveFullAdministrativeRights { get; }
        string StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem { get; }

        /// <summary>
        /// Six attendee descriptions, in the order of StrSaveAs, StrPrint, StrMarkup,
        /// StrMarkupAlert and StrAddDocuments, with full administrative rights last.
        /// </summary>
        string StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments { get; }
        string StrAttendeesCanPrintAllSessionDocuments { get; }
        string StrAttendeesCanMarkupAllSessionDocuments { get; }
        string StrAttendeesCanSendMarkupAlerts { get; }
        string StrAttendeesCanUploadDocumentsToASession { get; }
        string StrAttendeesHaveFullAdministrativeRights { get; }

        string StrPending { get; }
        string StrUser { get; }
        string StrRestrictedUser { get; }
        string StrGroup { get; }

        string StrAllow { get; }
        string StrDeny { get; }
        string StrCreated { get; }
        string StrJoined { get; }
        string StrArchived { get; }
        string StrInvited { get; }
        string StrAvailable { get; }
        string StrLockedByOtherUser { get; }
        string StrCheckedOut { get; }
        string StrLockedBySession { get; }
        string StrAdded { get; }
        string StrCheckedIn { get; }
        string StrCopy { get; }
        string StrMove { get; }
        string StrUnknown { get; }

        string StrUploadMarkup { get; }
        string StrAdd { get; }
        string StrUploadPendingView { get; }

        string ErrStrUserDoesNotExistInSession { get; }

        string StrAlert { get; }
        string StrChat { get; }

        string StrDelete { get; }
        string StrCouldNotDeleteDocumentPermissionDenied { get; }
        /// <summary>
        /// Singular and plural forms are separate properties, so a caller picks by count: one
        /// markup uses StrBatchMarkupUpload1Markup, five markups use the X form.
        /// </summary>
        string StrBatchMarkupUploadXMarkups { get; }
        string StrBatchMarkupUpload1Markup { get; }
        string StrFollowRequestQuestion { get; }
        string StrFollowUser { get; }
        string StrStudioRecordAddedDocument { get; }
        string ErrMissingFile { get; }
        string StrPermissionDenied { get; }
        string StrMarkupUploadPermissionDenied { get; }

        string StrFilterPDF { get; }
        string StrMarkupUploadPermissionDeniedNoSave { get; }
        string StrMarkupAlertPermissionDenied { get; }

        string StrAttendees { get; }
        string StrStudioProgressConnecting { get; }

        string ErrStrCouldNotConnectToStudio { get; }
        string ErrStrYourConnectionToMirilixStudioHasBeenLost { get; }
        string StrStudioFollowRequestMessage { get; }
        string StrSessionHostHasFinalized { get; }
        string StrStudioDuplicateLoginMessage { get; }
        string StrStudioShutdownForMaintenance { get; }
        string StrStudioSessionInviteMessage { get; }

        // File Transfer related.
        string StrFollowing { get; }
        string StrPage { get; }
        string StrDenied { get; }
        string StrOffline { get; }
        string StrFinished { get; }
        string StrWaiting { get; }
        string StrReviewing { get; }
        string StrCustomize { get; }
        string StrOpen { get; }
        string StrClosed { get; }
        string StrPasswordFailed { get; }
        /// <summary>
        /// Download and upload each get four parallel states, canceled, failed, waiting and in
        /// progress, declared in the same order for both directions.
        /// </summary>
        string StrDownloadCanceled { get; }
        string StrDownloadFailed { get; }
        string StrWaitingDownload { get; }
        string StrDownloading { get; }
        string StrUpdating3DViewsDot3X { get; }
        string StrUpdatingSequencesDot3X { get; }
        string StrUpdatingMarkupInformationDot3X { get; }
        string StrDownloadingMarkups { get; }
        string StrUploadCanceled { get; }
        string StrUploadFailed { get; }
        string StrWaitingUpload { get; }
        string StrUploading { get; }
        string StrReady { get; }
        string StrOf { get; } // x of y
        /// <summary>
        /// Prompts and error text for removing, saving, checking out and moving files; the two Err
        /// names with an X take the file or path in that place, as their names show.
        /// </summary>
        string StrAreYouSureRemoveFileFromSession { get; }
        string StrConfirmProjectPermissionUpgrade { get; }
        string StrRemoveFileFromSession { get; }
        string StrConfirmPermissionUpgrade { get; }
        string StrWouldYouLikeToSaveALocalCopy { get; }
        string StrStudiolRecordDeletedDocument { get; }
        string StrMarkupsWillBeLost { get; }
        string StrCancelingSaveWillLoseSessionMarkups { get; }
        string StrCouldNotSaveFile { get; }
        string StrCheckoutConflict { get; }
        string StrFileAlreadyExistsCanNotAdd { get; }
        string StrOpeningDocumentDot3X { get; }
        string ErrStrFileXHasBeenMovedByAnotherUser { get; }
        string ErrDestinationPathIsTooLongForX { get; }

        /// <summary>
        /// gets the product name from the studio configuration. Returns "Studio" if not found.
        /// </summary>
        /// <param name="pReader"></param>
        /// <returns></returns>
        string GetProductName(bool pReader);

        // for generic "of thing 1 of thing total" message such as Projects that are archvied page 1 of 3
        string StrXOfY { get; }

        string StrShareItems { get; }
        string StrUsersCanCreateLinkstoShareProjectFiles { get; }
        /// <summary>
        /// Five access levels, Inherit, Hidden, Read, ReadWrite and ReadWriteDelete, each with a
        /// matching Desc property declared in the same order below.
        /// </summary>
        string StrInherit { get; }
        string StrHidden { get; }
        string StrRead { get; }
        string StrReadWrite { get; }
        string StrReadWriteDelete { get; }
        string StrInheritDesc { get; }
        string StrHiddenDesc { get; }
        string StrReadDesc { get; }
        string StrReadWriteDesc { get; }
        string StrReadWriteDeleteDesc { get; }

        string StrProjectRoot { get; }
        string StrEveryone { get; }
        string ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved { get; }

        string StrUploadingXDot3X { get; }
    }
}
