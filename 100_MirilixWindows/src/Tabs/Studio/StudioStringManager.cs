/*
 * Exposes the Windows client's localized interface strings through IStudioStrings: permission
 * names and descriptions, status labels, progress text, prompts and error messages. Every property
 * is a read-only pass-through that fetches its resource entry on each access. The class has no
 * fields, so every instance behaves the same. GetProductName is the only member that builds text,
 * deriving a short hyphenated product name from BrandManager instead of from resources.
 */
using System;
using Mirilix.Studio.Client;
using Mirilix.Utilities.Brand;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Members implement IStudioStrings implicitly, so a property that satisfies an interface
    /// member must keep that member's exact name and type. Renaming a resource entry or an
    /// interface member means editing the matching getter here too.
    /// </summary>
    public class StudioStringManager : IStudioStrings
    {
        #region Error Strings
        public string StrYourSystemClockIsNotSetToTheCorrectTime
        {
            // Nothing is cached: the value comes from the resources class on every read, so
            // callers see whatever that class returns at call time.
            get { return Resources.StrYourSystemClockIsNotSetToTheCorrectTime; }
        }
        #endregion

        #region Permission Strings

        /// <summary>
        /// The short permission names in this block and the explanatory sentences starting at
        /// StrUsersCanAddFilesOrFoldersToThisProject are separate entries. Rewording a permission's
        /// name does not touch its explanation, so both entries need editing.
        /// </summary>
        public string StrAddFilesAndFolders
        {
            get { return Resources.StrAddFilesAndFolders; }
        }

        public string StrDeleteFilesAndFolders
        {
            get { return Resources.StrDeleteFilesAndFolders; }
        }

        public string StrRenameFilesAndFolders
        {
            get { return Resources.StrRenameFilesAndFolders; }
        }

        public string StrEditFiles
        {
            get { return Resources.StrEditFiles; }
        }

        public string StrSendInvitations
        {
            get { return Resources.StrSendInvitations; }
        }

        public string StrManageUserAccess
        {
            get { return Resources.StrManageUserAccess; }
        }

        public string StrManagePermissions
        {
            get { return Resources.StrManagePermissions; }
        }

        public string StrSendFilesToSessions
        {
            get { return Resources.StrSendFilesToSessions; }
        }

        public string StrRevokeCheckOut
        {
            get { return Resources.StrRevokeCheckOut; }
        }

        public string StrFullControl
        {
            get { return Resources.StrFullControl; }
        }

        /// <summary>
        /// This reads the same resource entry that the context-menu builder uses for its Save As
        /// item. That builder appends "..." to it, while this getter returns it unchanged.
        /// </summary>
        public string StrSaveAs
        {
            get { return Resources.StrSaveAs; }
        }

        public string StrPrint
        {
            get { return Resources.StrPrint; }
        }

        public string StrMarkup
        {
            get { return Resources.StrMarkup; }
        }

        public string StrMarkupAlert
        {
            get { return Resources.StrMarkupAlert; }
        }

        public string StrAddDocuments
        {
            get { return Resources.StrAddDocuments; }
        }

        /// <summary>
        /// Project entries begin with StrUsersCan or StrUsersHave, and the session entries further
        /// down begin with StrAttendees. Each is its own resource key, so the two sets can be
        /// reworded independently.
        /// </summary>
        public string StrUsersCanAddFilesOrFoldersToThisProject
        {
            get { return Resources.StrUsersCanAddFilesOrFoldersToThisProject; }
        }

        public string StrUsersCanDeleteFilesOrFoldersInThisProject
        {
            get { return Resources.StrUsersCanDeleteFilesOrFoldersInThisProject; }
        }

        public string StrUsersCanRenameFilesOrFoldersInThisProject
        {
            get { return Resources.StrUsersCanRenameFilesOrFoldersInThisProject; }
        }

        public string StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn
        {
            get { return Resources.StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn; }
        }

        public string StrUsersCanInviteOthersToThisProject
        {
            get { return Resources.StrUsersCanInviteOthersToThisProject; }
        }

        public string StrUsersCanControlWhichUsersCanAccessThisProject
        {
            get { return Resources.StrUsersCanControlWhichUsersCanAccessThisProject; }
        }

        public string StrUsersCanModifyThePermissionsOfOthers
        {
            get { return Resources.StrUsersCanModifyThePermissionsOfOthers; }
        }

        public string StrUsersCanSendProjectFilesToNewOrExistingSessions
        {
            get { return Resources.StrUsersCanSendProjectFilesToNewOrExistingSessions; }
        }

        public string StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves
        {
            // The getter name and the resource key are spelled identically, letter for letter.
            // Changing the spelling in one place alone breaks either the interface implementation
            // or the compile-time resource member. The same holds for
            // StrStudiolRecordDeletedDocument and StrUsersCanCreateLinkstoShareProjectFiles.
            get { return Resources.StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves; }
        }

        public string StrUsersHaveFullAdministrativeRights
        {
            get { return Resources.StrUsersHaveFullAdministrativeRights; }
        }

        public string StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem
        {
            get { return Resources.StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem; }
        }

        public string StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments
        {
            get { return Resources.StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments; }
        }

        public string StrAttendeesCanPrintAllSessionDocuments
        {
            get { return Resources.StrAttendeesCanPrintAllSessionDocuments; }
        }

        public string StrAttendeesCanMarkupAllSessionDocuments
        {
            get { return Resources.StrAttendeesCanMarkupAllSessionDocuments; }
        }

        public string StrAttendeesCanSendMarkupAlerts
        {
            get { return Resources.StrAttendeesCanSendMarkupAlerts; }
        }

        public string StrAttendeesCanUploadDocumentsToASession
        {
            get { return Resources.StrAttendeesCanUploadDocumentsToASession; }
        }

        public string StrAttendeesHaveFullAdministrativeRights
        {
            get { return Resources.StrAttendeesHaveFullAdministrativeRights; }
        }

        #endregion

        #region Text Strings
        /// <summary>
        /// The labels in this region are independent keys. Any choice between them, for example
        /// which state label to show, is made by callers, not here.
        /// </summary>
        public string StrPending
        {
            get { return Resources.StrPending; }
        }

        public string StrUser
        {
            get { return Resources.StrUser; }
        }

        public string StrRestrictedUser
        {
            get { return Resources.StrRestrictedUser; }
        }

        public string StrGroup
        {
            get { return Resources.StrGroup; }
        }

        public string StrAllow
        {
            get { return Resources.StrAllow; }
        }

        public string StrDeny
        {
            get { return Resources.StrDeny; }
        }

        public string StrCreated
        {
            get { return Resources.StrCreated; }
        }

        public string StrJoined
        {
            get { return Resources.StrJoined; }
        }

        public string StrArchived
        {
            get { return Resources.StrArchived; }
        }

        public string StrInvited
        {
            get { return Resources.StrInvited; }
        }

        public string StrAvailable
        {
            get { return Resources.StrAvailable; }
        }

        /// <summary>
        /// StrLockedByOtherUser, StrCheckedOut and StrLockedBySession are three separate entries.
        /// This class does no selection among them.
        /// </summary>
        public string StrLockedByOtherUser
        {
            get { return Resources.StrLockedByOtherUser; }
        }

        public string StrCheckedOut
        {
            get { return Resources.StrCheckedOut; }
        }

        public string StrLockedBySession
        {
            get { return Resources.StrLockedBySession; }
        }

        public string StrAdded
        {
            get { return Resources.StrAdded; }
        }

        public string StrCheckedIn
        {
            get { return Resources.StrCheckedIn; }
        }

        public string StrCopy
        {
            get { return Resources.StrCopy; }
        }

        public string StrMove
        {
            get { return Resources.StrMove; }
        }

        public string StrUnknown
        {
            get { return Resources.StrUnknown; }
        }

        public string StrUploadMarkup
        {
            get { return Resources.StrUploadMarkup; }
        }

        public string StrAdd
        {
            get { return Resources.StrAdd; }
        }

        public string StrUploadPendingView
        {
            get { return Resources.StrUploadPendingView; }
        }
        #endregion

        #region String with dynamic dat
       
        /// <summary>
        /// Despite the region title, each getter here returns the stored resource text as it is.
        /// Any values are put into the text by the caller, not by this class.
        /// </summary>
        public string ErrStrUserDoesNotExistInSession
        {
            get { return Resources.ErrStrUserDoesNotExistInSession; }
        }

        public string StrAlert
        {
            get { return Resources.StrAlert; }
        }

        public string StrChat
        {
            get { return Resources.StrChat; }
        }

        public string StrDelete
        {
            get { return Resources.StrDelete; }
        }

        public string StrCouldNotDeleteDocumentPermissionDenied
        {
            get { return Resources.StrCouldNotDeleteDocumentPermissionDenied; }
        }

        /// <summary>
        /// StrBatchMarkupUploadXMarkups and StrBatchMarkupUpload1Markup are separate keys, and
        /// choosing between them is left to the caller.
        /// </summary>
        public string StrBatchMarkupUploadXMarkups
        {
            get { return Resources.StrBatchMarkupUploadXMarkups; }
        }

        public string StrBatchMarkupUpload1Markup
        {
            get { return Resources.StrBatchMarkupUpload1Markup; }
        }

        public string StrFollowRequestQuestion
        {
            get { return Resources.StrFollowRequestQuestion; }
        }

        public string StrFollowUser
        {
            get { return Resources.StrFollowUser; }
        }

        public string StrStudioRecordAddedDocument
        {
            get { return Resources.StrStudioRecordAddedDocument; }
        }

        public string ErrMissingFile
        {
            get { return Resources.ErrMissingFile; }
        }
        #endregion
        #region Strings modified/added for brand neutrality
        public string StrPermissionDenied
        {
            get { return Resources.StrPermissionDenied; }
        }

        /// <summary>
        /// This message, and the two markup-denial messages after it, come from
        /// Mirilix.Properties.Resources rather than Mirilix.Windows.Properties.Resources, which
        /// the using directive supplies. If the entry is moved between the two resource sets, this
        /// fully qualified reference has to be updated too.
        /// </summary>
        public string StrMarkupUploadPermissionDenied
        {
            get { return Mirilix.Properties.Resources.StrMarkupUploadPermissionDenied; }
        }

        public string StrFilterPDF
        {
            get { return Resources.StrFilterPDF; }
        }

        public string StrMarkupUploadPermissionDeniedNoSave
        {
            get { return Mirilix.Properties.Resources.StrMarkupUploadPermissionDeniedNoSave; }
        }

        public string StrMarkupAlertPermissionDenied
        {
            get { return Mirilix.Properties.Resources.StrMarkupAlertPermissionDenied; }
        }

        /// <summary>
        /// From here on every getter again reads the imported Mirilix.Windows.Properties.Resources
        /// set. This includes the connection, follow-request, finalize, duplicate-login,
        /// maintenance and invite messages.
        /// </summary>
        public string StrAttendees
        {
            get { return Resources.StrAttendees; }
        }

        public string StrStudioProgressConnecting
        {
            get { return Resources.StrStudioProgressConnecting; }
        }

        public string ErrStrCouldNotConnectToStudio
        {
            get { return Resources.ErrStrCouldNotConnectToStudio; }
        }

        public string ErrStrYourConnectionToMirilixStudioHasBeenLost
        {
            get { return Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost; }
        }

        public string StrStudioFollowRequestMessage
        {
            get { return Resources.StrStudioFollowRequestMessage; }
        }

        public string StrSessionHostHasFinalized
        {
            get { return Resources.StrSessionHostHasFinalized; }
        }

        public string StrStudioDuplicateLoginMessage
        {
            get { return Resources.StrStudioDuplicateLoginMessage; }
        }

        public string StrStudioShutdownForMaintenance
        {
            get { return Resources.StrStudioShutdownForMaintenance; }
        }

        public string StrStudioSessionInviteMessage
        {
            get { return Resources.StrStudioSessionInviteMessage; }
        }

        #endregion

        /// <summary>
        /// The expanded getter bodies from here on work the same as the one-line ones; only the
        /// layout differs.
        /// </summary>
        public string StrFollowing
        {
            get
            {
                return Resources.StrFollowing;
            }
        }

        public string StrPage
        {
            get
            {
                return Resources.StrPage;
            }
        }

        public string StrDenied
        {
            get
            {
                return Resources.StrDenied;
            }
        }

        public string StrOffline
        {
            get
            {
                return Resources.StrOffline;
            }
        }

        public string StrFinished
        {
            get { return Resources.StrFinished; }
        }

        public string StrWaiting
        {
            get
            {
                return Resources.StrWaiting;
            }
        }

        public string StrReviewing
        {
            get
            {
                return Resources.StrReviewing;
            }
        }

        public string StrCustomize
        {
            get { return Resources.StrCustomize; }
        }

        public string StrOpen
        {
            get { return Resources.StrOpen; }
        }

        public string StrClosed
        {
            get { return Resources.StrClosed; }
        }

        public string StrPasswordFailed
        {
            get { return Resources.StrPasswordFailed; }
        }

        /// <summary>
        /// Download and upload states are parallel sets of keys: canceled, failed, waiting and in
        /// progress. Each side has its own entries, so a wording change on one side is not picked
        /// up by the other.
        /// </summary>
        public string StrDownloadCanceled
        {
            get { return Resources.StrDownloadCanceled; }
        }

        public string StrDownloadFailed
        {
            get { return Resources.StrDownloadFailed; }
        }

        public string StrWaitingDownload
        {
            get { return Resources.StrWaitingDownload; }
        }

        public string StrDownloading
        {
            get { return Resources.StrDownloading; }
        }

        public string StrUpdating3DViewsDot3X
        {
            get { return Resources.StrUpdating3DViewsDot3X; }
        }

        public string StrUpdatingSequencesDot3X
        {
            get { return Resources.StrUpdatingSequencesDot3X; }
        }

        public string StrUpdatingMarkupInformationDot3X
        {
            get { return Resources.StrUpdatingMarkupInformationDot3X; }
        }

        public string StrDownloadingMarkups
        {
            get { return Resources.StrDownloadingMarkups; }
        }

        public string StrUploadCanceled
        {
            get { return Resources.StrUploadCanceled; }
        }

        public string StrUploadFailed
        {
            get { return Resources.StrUploadFailed; }
        }

        public string StrWaitingUpload
        {
            get { return Resources.StrWaitingUpload; }
        }

        public string StrUploadingXDot3X
        {
            get { return Resources.StrUploadingXDot3X; }
        }

        public string StrUploading
        {
            get { return Resources.StrUploading; }
        }

        public string StrReady
        {
            get { return Resources.StrReady; }
        }

        public string StrOf
        {
            get { return Resources.StrOf; }
        }

        /// <summary>
        /// StrAreYouSureRemoveFileFromSession and StrRemoveFileFromSession are distinct keys, as
        /// are StrConfirmProjectPermissionUpgrade and StrConfirmPermissionUpgrade. Each getter
        /// reads only its own entry.
        /// </summary>
        public string StrAreYouSureRemoveFileFromSession
        {
            get { return Resources.StrAreYouSureRemoveFileFromSession; }
        }

        public string StrConfirmProjectPermissionUpgrade
        {
            get { return Resources.StrConfirmProjectPermissionUpgrade; }
        }

        public string StrRemoveFileFromSession
        {
            get { return Resources.StrRemoveFileFromSession; }
        }

        public string StrConfirmPermissionUpgrade
        {
            get { return Resources.StrConfirmPermissionUpgrade; }
        }

        public string StrWouldYouLikeToSaveALocalCopy
        {
            get { return Resources.StrWouldYouLikeToSaveALocalCopy; }
        }

        public string StrStudiolRecordDeletedDocument
        {
            get { return Resources.StrStudiolRecordDeletedDocument; }
        }

        public string StrMarkupsWillBeLost
        {
            get { return Resources.StrMarkupsWillBeLost; }
        }

        public string StrCancelingSaveWillLoseSessionMarkups
        {
            get { return Resources.StrCancelingSaveWillLoseSessionMarkups; }
        }

        public string StrCouldNotSaveFile
        {
            get { return Resources.StrCouldNotSaveFile; }
        }

        public string StrCheckoutConflict
        {
            get { return Resources.StrCheckoutConflict; }
        }

        public string StrFileAlreadyExistsCanNotAdd
        {
            get { return Resources.StrFileAlreadyExistsCanNotAdd; }
        }

        public string StrOpeningDocumentDot3X
        {
            get { return Resources.StrOpeningDocumentDot3X; }
        }

        public string ErrStrFileXHasBeenMovedByAnotherUser
        {
            get { return Resources.ErrStrFileXHasBeenMovedByAnotherUser; }
        }

        public string ErrDestinationPathIsTooLongForX
        {
            get { return Resources.ErrDestinationPathIsTooLongForX; }
        }

        public string StrEveryone
        {
            get { return Resources.StrEveryone; }
        }

        public string StrShareItems
        {
            get { return Resources.StrShareItems; }
        }

        public string StrUsersCanCreateLinkstoShareProjectFiles
        {
            get { return Resources.StrUsersCanCreateLinkstoShareProjectFiles; }
        }

        /// <summary>
        /// Chooses BrandManager.ProductNameShortReader when pReader is true and ProductNameShort
        /// otherwise, removes " x64", then turns each remaining space into a hyphen. For example,
        /// "Abc Def x64" becomes "Abc Def" and then "Abc-Def".
        /// </summary>
        public string GetProductName(bool pReader)
        {
            string result = pReader ? BrandManager.ProductNameShortReader : BrandManager.ProductNameShort;
            // The removal has to run before the space replacement. In the other order, "Abc Def
            // x64" becomes "Abc-Def-x64", and the pattern, which starts with a space, no longer
            // matches. The match is ordinal and case-sensitive, so " X64" or an "x64" with no
            // space before it stays. Every occurrence is removed, not only a trailing one.
            result = result.Replace(" x64", string.Empty);
            // The char overload replaces every space, so the result contains no spaces at all. If
            // the chosen BrandManager value were null, the Replace call above would throw a
            // NullReferenceException.
            return result.Replace(' ', '-');
        }

        public string StrXOfY
        {
            get { return Resources.StrXOfY; }
        }

        public string StrHidden
        {
            get { return Resources.StrHidden; }
        }

        /// <summary>
        /// The access-level labels StrHidden through StrReadWriteDelete and their Desc entries
        /// below are separate keys, each read on its own. Adding a new level means adding both a
        /// label getter and a Desc getter.
        /// </summary>
        public string StrRead
        {
            get { return Resources.StrRead; }
        }

        public string StrReadWrite
        {
            get { return Resources.StrReadWrite; }
        }

        public string StrReadWriteDelete
        {
            get { return Resources.StrReadWriteDelete; }
        }

        public string StrInheritDesc
        {
            get { return Resources.StrInheritDesc; }
        }

        public string StrHiddenDesc
        {
            get { return Resources.StrHiddenDesc; }
        }

        public string StrReadDesc
        {
            get { return Resources.StrReadDesc; }
        }

        public string StrReadWriteDesc
        {
            get { return Resources.StrReadWriteDesc; }
        }

        public string StrReadWriteDeleteDesc
        {
            get { return Resources.StrReadWriteDeleteDesc; }
        }

        /// <summary>
        /// This is the only property whose name differs from the key it reads: it returns the
        /// StrInheritFromParent entry. Renaming that entry requires updating this line.
        /// </summary>
        public string StrInherit
        {
            get { return Resources.StrInheritFromParent; }
        }


        public string StrProjectRoot
        {
            get { return Resources.StrProjectRoot; }
        }

        /// <summary>
        /// The text says some servers will be removed, but this getter only supplies the message;
        /// no parsing or removal happens in this class.
        /// </summary>
        public string ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved
        {
            get { return Resources.ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved; }
        }
    }
}
