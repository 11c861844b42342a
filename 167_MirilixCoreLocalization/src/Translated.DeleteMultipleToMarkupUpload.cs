namespace Mirilix.Core.Localization {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public sealed partial class Translated {
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete the selected {0} items?.
        /// </summary>
        public string StrAreYouSureDeleteMultipleDMSItems {
            get {
                return Properties.Translated.Resources.StrAreYouSureDeleteMultipleDMSItems;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete comparison settings &apos;{0}&apos;?.
        /// </summary>
        public string StrAreYouSureDeleteSaveComparisonSettings {
            get {
                return Properties.Translated.Resources.StrAreYouSureDeleteSaveComparisonSettings;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete &apos;{0}&apos;?.
        /// </summary>
        public string StrAreYouSureDeleteSaveDocumentSecurityPolicy {
            get {
                return Properties.Translated.Resources.StrAreYouSureDeleteSaveDocumentSecurityPolicy;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete &apos;{0}&apos;?.
        /// </summary>
        public string StrAreYouSureDeleteSaveHeaderFooterSettings {
            get {
                return Properties.Translated.Resources.StrAreYouSureDeleteSaveHeaderFooterSettings;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete &apos;{0}&apos;?.
        /// </summary>
        public string StrAreYouSureDeleteSaveRFSOptions {
            get {
                return Properties.Translated.Resources.StrAreYouSureDeleteSaveRFSOptions;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete session &apos;{0}&apos;?.
        /// </summary>
        public string StrAreYouSureDeleteSession {
            get {
                return Properties.Translated.Resources.StrAreYouSureDeleteSession;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to modify and save?.
        /// </summary>
        public string StrAreYouSureModAndSave {
            get {
                return Properties.Translated.Resources.StrAreYouSureModAndSave;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to overwrite the %d file(s)?.
        /// </summary>
        public string StrAreYouSureOverwriteMultipleFiles {
            get {
                return Properties.Translated.Resources.StrAreYouSureOverwriteMultipleFiles;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to overwrite the local files?.
        /// </summary>
        public string StrAreYouSureOverwriteLocalPDFs {
            get {
                return Properties.Translated.Resources.StrAreYouSureOverwriteLocalPDFs;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to replace &apos;%s&apos;?.
        /// </summary>
        public string StrAreYouSureReplaceFile {
            get {
                return Properties.Translated.Resources.StrAreYouSureReplaceFile;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cancel the check out?.
        /// </summary>
        public string StrAreYouSureYouWantToCancelCheckOut {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCancelCheckOut;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cancel copying the selected folders and files into the file manager?.
        /// </summary>
        public string StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cancel downloading the selected files?.
        /// </summary>
        public string StrAreYouSureYouWantToCancelDownloading {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCancelDownloading;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cancel finalizing the session? This will delete the session and all of its data..
        /// </summary>
        public string StrAreYouSureYouWantToCancelFinalizingTheSession {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCancelFinalizingTheSession;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cancel the migration?.
        /// </summary>
        public string StrAreYouSureYouWantToCancelMigration {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCancelMigration;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cancel moving the selected folders and files into the file manager?.
        /// </summary>
        public string StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cancel the verification?.
        /// </summary>
        public string StrAreYouSureYouWantToCancelTheVerification {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCancelTheVerification;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cancel undoing your check out?.
        /// </summary>
        public string StrAreYouSureYouWantToCancelUndoingYourCheckOut {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCancelUndoingYourCheckOut;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cancel uploading the selected files?.
        /// </summary>
        public string StrAreYouSureYouWantToCancelUploading {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCancelUploading;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to clear the tool set?.
        /// </summary>
        public string StrAreYouSureYouWantToClearTheToolSet {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToClearTheToolSet;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to clear all of your saved login info?.
        /// </summary>
        public string StrAreYouSureYouWantToClearYourAccountInformation {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToClearYourAccountInformation;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to clear your recent tools list?.
        /// </summary>
        public string StrAreYouSureYouWantToClearYourRecentTools {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToClearYourRecentTools;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to cut the pages?.
        /// </summary>
        public string StrAreYouSureYouWantToCutPages {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToCutPages;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete &apos;{0}&apos;?.
        /// </summary>
        public string StrAreYouSureYouWantToDelete {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToDelete;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete the selected &apos;{0}&apos; items?.
        /// </summary>
        public string StrAreYouSureYouWantToDeleteItems {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToDeleteItems;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete the selected comment(s)? This process cannot be undone..
        /// </summary>
        public string StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to dismiss the alert ?.
        /// </summary>
        public string StrAreYouSureYouWantToDismissTheAlert {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToDismissTheAlert;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to dismiss the selected alerts?.
        /// </summary>
        public string StrAreYouSureYouWantToDismissTheseAlerts {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToDismissTheseAlerts;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to hide the menu bar?.
        /// </summary>
        public string StrAreYouSureYouWantToHideTheMenuBar {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToHideTheMenuBar;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to overwrite the existing hatch set file?.
        /// </summary>
        public string StrAreYouSureYouWantToOverwriteExistingHatchSet {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToOverwriteExistingHatchSet;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to overwrite the existing line set file?.
        /// </summary>
        public string StrAreYouSureYouWantToOverwriteExistingLineSet {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToOverwriteExistingLineSet;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to overwrite the existing structure?.
        /// </summary>
        public string StrAreYouSureYouWantToOverwriteExistingStructure {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToOverwriteExistingStructure;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to overwrite the existing tool set file?.
        /// </summary>
        public string StrAreYouSureYouWantToOverwriteExistingToolSet {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToOverwriteExistingToolSet;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to overwrite the existing tool set file?.
        /// </summary>
        public string StrAreYouSureYouWantToOverwriteStamp {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToOverwriteStamp;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove &apos;{0}&apos;?.
        /// </summary>
        public string StrAreYouSureYouWantToRemoveX {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToRemoveX;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to skip the migration?.
        /// </summary>
        public string StrAreYouSureYouWantToSkipMigration {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToSkipMigration;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to stop the sync process?.
        /// </summary>
        public string StrAreYouSureYouWantToStopTheSyncProcess {
            get {
                return Properties.Translated.Resources.StrAreYouSureYouWantToStopTheSyncProcess;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arrow.
        /// </summary>
        public string StrArrow {
            get {
                return Properties.Translated.Resources.StrArrow;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arrow Properties.
        /// </summary>
        public string StrArrowProperties {
            get {
                return Properties.Translated.Resources.StrArrowProperties;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Art Box.
        /// </summary>
        public string StrArtBox {
            get {
                return Properties.Translated.Resources.StrArtBox;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Artwork.
        /// </summary>
        public string StrArtwork {
            get {
                return Properties.Translated.Resources.StrArtwork;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ascending.
        /// </summary>
        public string StrAscending {
            get {
                return Properties.Translated.Resources.StrAscending;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to As:.
        /// </summary>
        public string StrAsColon {
            get {
                return Properties.Translated.Resources.StrAsColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to As displayed on sheet.
        /// </summary>
        public string StrAsDisplayedOnSheet {
            get {
                return Properties.Translated.Resources.StrAsDisplayedOnSheet;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A server with that address already exists..
        /// </summary>
        public string StrAServerWithThatAddressAlreadyExists {
            get {
                return Properties.Translated.Resources.StrAServerWithThatAddressAlreadyExists;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you are consistently seeing this issue, please attach the application log files to the support email that will be opening momentarily..
        /// </summary>
        public string StrAskAttachLogsSupport {
            get {
                return Properties.Translated.Resources.StrAskAttachLogsSupport;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assembling document:.
        /// </summary>
        public string StrAssemblingTheDocumentColon {
            get {
                return Properties.Translated.Resources.StrAssemblingTheDocumentColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assembly:.
        /// </summary>
        public string StrAssemblyColon {
            get {
                return Properties.Translated.Resources.StrAssemblyColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to || Assemblies (*.exe;*.dll)|*.exe;*.dll||.
        /// </summary>
        public string StrAssemblyFilter {
            get {
                return Properties.Translated.Resources.StrAssemblyFilter;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assignee.
        /// </summary>
        public string StrAssignee {
            get {
                return Properties.Translated.Resources.StrAssignee;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign Layer.
        /// </summary>
        public string StrAssignLayer {
            get {
                return Properties.Translated.Resources.StrAssignLayer;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign numeric value:.
        /// </summary>
        public string StrAssignNumericValueColon {
            get {
                return Properties.Translated.Resources.StrAssignNumericValueColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assign to Categories by:.
        /// </summary>
        public string StrAssignToCategoriesByColon {
            get {
                return Properties.Translated.Resources.StrAssignToCategoriesByColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At end of sheet.
        /// </summary>
        public string StrAtEndOfSheet {
            get {
                return Properties.Translated.Resources.StrAtEndOfSheet;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attach current files.
        /// </summary>
        public string StrAttachCurrentFiles {
            get {
                return Properties.Translated.Resources.StrAttachCurrentFiles;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attach audio and movie files as linked files on import.
        /// </summary>
        public string StrAttachMediaAsLinkedFiles {
            get {
                return Properties.Translated.Resources.StrAttachMediaAsLinkedFiles;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachment.
        /// </summary>
        public string StrAttachment {
            get {
                return Properties.Translated.Resources.StrAttachment;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachments + Page.
        /// </summary>
        public string StrAttachmentsPlusPage {
            get {
                return Properties.Translated.Resources.StrAttachmentsPlusPage;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attempt auto detection.
        /// </summary>
        public string StrAttemptAutoDetection {
            get {
                return Properties.Translated.Resources.StrAttemptAutoDetection;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attempt to check out files on open.
        /// </summary>
        public string StrAttemptToCheckOutFilesOnOpen {
            get {
                return Properties.Translated.Resources.StrAttemptToCheckOutFilesOnOpen;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attended projects:.
        /// </summary>
        public string StrAttendedProjects {
            get {
                return Properties.Translated.Resources.StrAttendedProjects;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attended sessions:.
        /// </summary>
        public string StrAttendedSessions {
            get {
                return Properties.Translated.Resources.StrAttendedSessions;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendee.
        /// </summary>
        public string StrAttendee {
            get {
                return Properties.Translated.Resources.StrAttendee;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendee Access.
        /// </summary>
        public string StrAttendeeAccess {
            get {
                return Properties.Translated.Resources.StrAttendeeAccess;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendee Access.
        /// </summary>
        public string StrAttendeeAccessMessage {
            get {
                return Properties.Translated.Resources.StrAttendeeAccessMessage;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendee can&apos;t specify a name that is already in use..
        /// </summary>
        public string StrAttendeeCantSpecify {
            get {
                return Properties.Translated.Resources.StrAttendeeCantSpecify;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendee Permissions.
        /// </summary>
        public string StrAttendeePermissions {
            get {
                return Properties.Translated.Resources.StrAttendeePermissions;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendees.
        /// </summary>
        public string StrAttendees {
            get {
                return Properties.Translated.Resources.StrAttendees;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The attendees are connected. Do you wish to continue?.
        /// </summary>
        public string StrAttendeesAreConnectedDoYouWishToContinue {
            get {
                return Properties.Translated.Resources.StrAttendeesAreConnectedDoYouWishToContinue;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendees can markup all session documents.
        /// </summary>
        public string StrAttendeesCanMarkupAllSessionDocuments {
            get {
                return Properties.Translated.Resources.StrAttendeesCanMarkupAllSessionDocuments;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendees can print all session documents.
        /// </summary>
        public string StrAttendeesCanPrintAllSessionDocuments {
            get {
                return Properties.Translated.Resources.StrAttendeesCanPrintAllSessionDocuments;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendees can send markup alerts.
        /// </summary>
        public string StrAttendeesCanSendMarkupAlerts {
            get {
                return Properties.Translated.Resources.StrAttendeesCanSendMarkupAlerts;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendees can upload documents to a session.
        /// </summary>
        public string StrAttendeesCanUploadDocumentsToASession {
            get {
                return Properties.Translated.Resources.StrAttendeesCanUploadDocumentsToASession;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendees Connected.
        /// </summary>
        public string StrAttendeesConnected {
            get {
                return Properties.Translated.Resources.StrAttendeesConnected;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendees have full administrative rights.
        /// </summary>
        public string StrAttendeesHaveFullAdministrativeRights {
            get {
                return Properties.Translated.Resources.StrAttendeesHaveFullAdministrativeRights;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attendees have the Save As option enabled for all session documents.
        /// </summary>
        public string StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments {
            get {
                return Properties.Translated.Resources.StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audio.
        /// </summary>
        public string StrAudio {
            get {
                return Properties.Translated.Resources.StrAudio;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audit Bookmarks.
        /// </summary>
        public string StrAuditBookmarks {
            get {
                return Properties.Translated.Resources.StrAuditBookmarks;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication.
        /// </summary>
        public string StrAuthentication {
            get {
                return Properties.Translated.Resources.StrAuthentication;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication:.
        /// </summary>
        public string StrAuthenticationColon {
            get {
                return Properties.Translated.Resources.StrAuthenticationColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Author.
        /// </summary>
        public string StrAuthor {
            get {
                return Properties.Translated.Resources.StrAuthor;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Author:.
        /// </summary>
        public string StrAuthorColon {
            get {
                return Properties.Translated.Resources.StrAuthorColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authority:.
        /// </summary>
        public string StrAuthorityColon {
            get {
                return Properties.Translated.Resources.StrAuthorityColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authority: .
        /// </summary>
        public string StrAuthorityColonSpace {
            get {
                return Properties.Translated.Resources.StrAuthorityColonSpace;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AUTHORVALUE.
        /// </summary>
        public string StrAUTHORVALUE {
            get {
                return Properties.Translated.Resources.StrAUTHORVALUE;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto.
        /// </summary>
        public string StrAuto {
            get {
                return Properties.Translated.Resources.StrAuto;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto-Advance.
        /// </summary>
        public string StrAutoAdvance {
            get {
                return Properties.Translated.Resources.StrAutoAdvance;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto-Advance Every.
        /// </summary>
        public string StrAutoAdvanceEvery {
            get {
                return Properties.Translated.Resources.StrAutoAdvanceEvery;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Align.
        /// </summary>
        public string StrAutoAlign {
            get {
                return Properties.Translated.Resources.StrAutoAlign;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AutoCAD Page Sizes.
        /// </summary>
        public string StrAutoCADPageSizes {
            get {
                return Properties.Translated.Resources.StrAutoCADPageSizes;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email addresses.
        /// </summary>
        public string StrAutoCompleteCategoryEmail {
            get {
                return Properties.Translated.Resources.StrAutoCompleteCategoryEmail;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Statuses.
        /// </summary>
        public string StrAutoCompleteCategoryLabel {
            get {
                return Properties.Translated.Resources.StrAutoCompleteCategoryLabel;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search text.
        /// </summary>
        public string StrAutoCompleteCategorySearch {
            get {
                return Properties.Translated.Resources.StrAutoCompleteCategorySearch;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subject lines.
        /// </summary>
        public string StrAutoCompleteCategorySubject {
            get {
                return Properties.Translated.Resources.StrAutoCompleteCategorySubject;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AutoComplete List.
        /// </summary>
        public string StrAutoCompleteList {
            get {
                return Properties.Translated.Resources.StrAutoCompleteList;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Detect.
        /// </summary>
        public string StrAutoDetect {
            get {
                return Properties.Translated.Resources.StrAutoDetect;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autodetect sheet number and size.
        /// </summary>
        public string StrAutoDetectByPageSize {
            get {
                return Properties.Translated.Resources.StrAutoDetectByPageSize;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autodetect sheet number and page size.
        /// </summary>
        public string StrAutoDetectByPageSize1 {
            get {
                return Properties.Translated.Resources.StrAutoDetectByPageSize1;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Detect Form Fields.
        /// </summary>
        public string StrAutoDetectFormFields {
            get {
                return Properties.Translated.Resources.StrAutoDetectFormFields;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically detect SharePoint source file links.
        /// </summary>
        public string StrAutoDetectSharePointLinks {
            get {
                return Properties.Translated.Resources.StrAutoDetectSharePointLinks;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically detect SharePoint source file network paths.
        /// </summary>
        public string StrAutoDetectSharePointNetworkPaths {
            get {
                return Properties.Translated.Resources.StrAutoDetectSharePointNetworkPaths;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adding fields....
        /// </summary>
        public string StrAutoFormsAddingFields {
            get {
                return Properties.Translated.Resources.StrAutoFormsAddingFields;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analyzing tables....
        /// </summary>
        public string StrAutoFormsAnalyzingTables {
            get {
                return Properties.Translated.Resources.StrAutoFormsAnalyzingTables;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analyzing text....
        /// </summary>
        public string StrAutoFormsAnalyzingText {
            get {
                return Properties.Translated.Resources.StrAutoFormsAnalyzingText;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scanning tables....
        /// </summary>
        public string StrAutoFormsScanningTables {
            get {
                return Properties.Translated.Resources.StrAutoFormsScanningTables;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autohide Occlusions.
        /// </summary>
        public string StrAutohideOcclusions {
            get {
                return Properties.Translated.Resources.StrAutohideOcclusions;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autohide Selection Occlusions.
        /// </summary>
        public string StrAutohideSelectionOcclusions {
            get {
                return Properties.Translated.Resources.StrAutohideSelectionOcclusions;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto-labeling pages.
        /// </summary>
        public string StrAutoLabelingPages {
            get {
                return Properties.Translated.Resources.StrAutoLabelingPages;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parsing text....
        /// </summary>
        public string StrAutomarkParsingText {
            get {
                return Properties.Translated.Resources.StrAutomarkParsingText;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically match added files.
        /// </summary>
        public string StrAutomatchAddedFiles {
            get {
                return Properties.Translated.Resources.StrAutomatchAddedFiles;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic.
        /// </summary>
        public string StrAutomatic {
            get {
                return Properties.Translated.Resources.StrAutomatic;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically centered on seal and cannot be moved.
        /// </summary>
        public string StrAutomaticallyCenteredOnSeal {
            get {
                return Properties.Translated.Resources.StrAutomaticallyCenteredOnSeal;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically detect numbers.
        /// </summary>
        public string StrAutomaticallyDetectNumbers {
            get {
                return Properties.Translated.Resources.StrAutomaticallyDetectNumbers;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically export when saving a set.
        /// </summary>
        public string StrAutomaticallyExportWhenSavingSet {
            get {
                return Properties.Translated.Resources.StrAutomaticallyExportWhenSavingSet;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically Reduce Bit Depth of Compatible Images.
        /// </summary>
        public string StrAutomaticallyReduceBitDepthOfCompatibleImages {
            get {
                return Properties.Translated.Resources.StrAutomaticallyReduceBitDepthOfCompatibleImages;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically re-order bookmarks.
        /// </summary>
        public string StrAutomaticallyReorderBookmarks {
            get {
                return Properties.Translated.Resources.StrAutomaticallyReorderBookmarks;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically split count measurements by space.
        /// </summary>
        public string StrAutomaticallySplitCountMeasurementsBySpace {
            get {
                return Properties.Translated.Resources.StrAutomaticallySplitCountMeasurementsBySpace;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically Switch to New Web Tabs Upon Creation.
        /// </summary>
        public string StrAutomaticallySwitchtoNewWebTabsUponCreation {
            get {
                return Properties.Translated.Resources.StrAutomaticallySwitchtoNewWebTabsUponCreation;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically Split Count Measurements by Space.
        /// </summary>
        public string StrAutomaticallySplitCountMeasurementsBySpace1 {
            get {
                return Properties.Translated.Resources.StrAutomaticallySplitCountMeasurementsBySpace1;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically Upload Files.
        /// </summary>
        public string StrAutomaticallyUploadFiles {
            get {
                return Properties.Translated.Resources.StrAutomaticallyUploadFiles;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto-Recognize Text.
        /// </summary>
        public string StrAutoRecognizeText {
            get {
                return Properties.Translated.Resources.StrAutoRecognizeText;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Re-order Bookmarks.
        /// </summary>
        public string StrAutoReorderBookmarks {
            get {
                return Properties.Translated.Resources.StrAutoReorderBookmarks;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto-rotate 90°.
        /// </summary>
        public string StrAutoRotate90 {
            get {
                return Properties.Translated.Resources.StrAutoRotate90;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Rotate 90°.
        /// </summary>
        public string StrAutoRotate901 {
            get {
                return Properties.Translated.Resources.StrAutoRotate901;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Scale.
        /// </summary>
        public string StrAutoScale {
            get {
                return Properties.Translated.Resources.StrAutoScale;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Scan.
        /// </summary>
        public string StrAutoScan {
            get {
                return Properties.Translated.Resources.StrAutoScan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Select.
        /// </summary>
        public string StrAutoSelect {
            get {
                return Properties.Translated.Resources.StrAutoSelect;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Select Paper Size.
        /// </summary>
        public string StrAutoSelectPaperSize {
            get {
                return Properties.Translated.Resources.StrAutoSelectPaperSize;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Size.
        /// </summary>
        public string StrAutoSize {
            get {
                return Properties.Translated.Resources.StrAutoSize;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autosize text.
        /// </summary>
        public string StrAutosizeText {
            get {
                return Properties.Translated.Resources.StrAutosizeText;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autosize text box.
        /// </summary>
        public string StrAutosizeTextBox {
            get {
                return Properties.Translated.Resources.StrAutosizeTextBox;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autosize text in Text Box and Callout markups.
        /// </summary>
        public string StrAutosizeTextBoxAndCalloutMarkups {
            get {
                return Properties.Translated.Resources.StrAutosizeTextBoxAndCalloutMarkups;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Autosort Added Files.
        /// </summary>
        public string StrAutosortAddedFiles {
            get {
                return Properties.Translated.Resources.StrAutosortAddedFiles;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically tag discipline per sheet number AIA standards.
        /// </summary>
        public string StrAutoTagDisciplinePerSheetNumberAIAStandards {
            get {
                return Properties.Translated.Resources.StrAutoTagDisciplinePerSheetNumberAIAStandards;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically Tag Revision Number per Sheet Number.
        /// </summary>
        public string StrAutoTagRevisionNumberPerSheetNumber {
            get {
                return Properties.Translated.Resources.StrAutoTagRevisionNumberPerSheetNumber;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically tag sheet type per sheet number AIA standards.
        /// </summary>
        public string StrAutoTagSheetTypePerSheetNumberAIAStandards {
            get {
                return Properties.Translated.Resources.StrAutoTagSheetTypePerSheetNumberAIAStandards;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically tag discipline based on sheet number.
        /// </summary>
        public string StrAutoTagDisciplineBasedOnSheetNumber {
            get {
                return Properties.Translated.Resources.StrAutoTagDisciplineBasedOnSheetNumber;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically tag sheet type based on sheet number.
        /// </summary>
        public string StrAutoTagRevisionNumberBasedOnSheetNumber {
            get {
                return Properties.Translated.Resources.StrAutoTagRevisionNumberBasedOnSheetNumber;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically tag sheet type based on sheet number.
        /// </summary>
        public string StrAutoTagSheetTypeBasedOnSheetNumber {
            get {
                return Properties.Translated.Resources.StrAutoTagSheetTypeBasedOnSheetNumber;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available.
        /// </summary>
        public string StrAvailable {
            get {
                return Properties.Translated.Resources.StrAvailable;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available scripts:.
        /// </summary>
        public string StrAvailableScripts {
            get {
                return Properties.Translated.Resources.StrAvailableScripts;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available sessions:.
        /// </summary>
        public string StrAvailableSessions {
            get {
                return Properties.Translated.Resources.StrAvailableSessions;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available views&amp;sheets:.
        /// </summary>
        public string StrAvailableViewssheets {
            get {
                return Properties.Translated.Resources.StrAvailableViewssheets;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Average.
        /// </summary>
        public string StrAverage {
            get {
                return Properties.Translated.Resources.StrAverage;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Back.
        /// </summary>
        public string StrBack {
            get {
                return Properties.Translated.Resources.StrBack;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back.
        /// </summary>
        public string StrBack1 {
            get {
                return Properties.Translated.Resources.StrBack1;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to B&amp;ack.
        /// </summary>
        public string StrBackAmp {
            get {
                return Properties.Translated.Resources.StrBackAmp;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Background.
        /// </summary>
        public string StrBackground {
            get {
                return Properties.Translated.Resources.StrBackground;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back&amp;ground:.
        /// </summary>
        public string StrBackgroundColon {
            get {
                return Properties.Translated.Resources.StrBackgroundColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Background Color.
        /// </summary>
        public string StrBackgroundColor {
            get {
                return Properties.Translated.Resources.StrBackgroundColor;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back&amp;ground Color:.
        /// </summary>
        public string StrBackgroundColorColon {
            get {
                return Properties.Translated.Resources.StrBackgroundColorColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backspace.
        /// </summary>
        public string StrBackspace {
            get {
                return Properties.Translated.Resources.StrBackspace;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup.
        /// </summary>
        public string StrBackup {
            get {
                return Properties.Translated.Resources.StrBackup;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup Settings.
        /// </summary>
        public string StrBackupSettings {
            get {
                return Properties.Translated.Resources.StrBackupSettings;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your database settings will not be backed up. The source location currently contains corrupt or incompatible database settings that will be overwritten by new, clean database settings it contains a loadout. If you do not want to overwrite the clean database settings, choose another source location or create a loadout .bset. Are you sure you want to back up your Studio settings to &apos;{0}&apos;?
        ///&lt;br /&gt;&lt;br /&gt;
        ///Unsaved data will not be included and will be discarded..
        /// </summary>
        public string StrBackupSettingsWarning {
            get {
                return Properties.Translated.Resources.StrSettingsBackupWarning;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backward.
        /// </summary>
        public string StrBackward {
            get {
                return Properties.Translated.Resources.StrBackward;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base Layer.
        /// </summary>
        public string StrBaseLayer {
            get {
                return Properties.Translated.Resources.StrBaseLayer;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Basel&amp;ine Offset:.
        /// </summary>
        public string StrBaselineOffsetColon {
            get {
                return Properties.Translated.Resources.StrBaselineOffsetColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base URL:.
        /// </summary>
        public string StrBaseURLColon {
            get {
                return Properties.Translated.Resources.StrBaseURLColon;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Basic.
        /// </summary>
        public string StrBasic {
            get {
                return Properties.Translated.Resources.StrBasic;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch.
        /// </summary>
        public string StrBatch {
            get {
                return Properties.Translated.Resources.StrBatch;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch ➢ Batch Mirilix Express.
        /// </summary>
        public string StrBatchGalviTropress {
            get {
                return Properties.Translated.Resources.StrBatchGalviTropress;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Check In.
        /// </summary>
        public string StrBatchCheckIn {
            get {
                return Properties.Translated.Resources.StrBatchCheckIn;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch ➢ Compare Documents.
        /// </summary>
        public string StrBatchCompareDocuments {
            get {
                return Properties.Translated.Resources.StrBatchCompareDocuments;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Compare Summary.
        /// </summary>
        public string StrBatchCompareSummaryReport {
            get {
                return Properties.Translated.Resources.StrBatchCompareSummaryReport;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Complete.
        /// </summary>
        public string StrBatchComplete {
            get {
                return Properties.Translated.Resources.StrBatchComplete;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Configuration File.
        /// </summary>
        public string StrBatchConfigurationFile {
            get {
                return Properties.Translated.Resources.StrBatchConfigurationFile;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch ➢ Convert...
        /// </summary>
        public string StrBatchConvertEllipsis {
            get {
                return Properties.Translated.Resources.StrBatchConvertEllipsis;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Create File List.
        /// </summary>
        public string StrBatchCreateFileList {
            get {
                return Properties.Translated.Resources.StrBatchCreateFileList;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Crop and Page Setup.
        /// </summary>
        public string StrBatchCropAndPageSetup {
            get {
                return Properties.Translated.Resources.StrBatchCropAndPageSetup;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Error Summary.
        /// </summary>
        public string StrBatchErrorSummary {
            get {
                return Properties.Translated.Resources.StrBatchErrorSummary;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch file is read-only. Source location will be read-only for exported files..
        /// </summary>
        public string StrBatchFileReadonly {
            get {
                return Properties.Translated.Resources.StrBatchFileReadonly;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch ➢ Link.
        /// </summary>
        public string StrBatchLink {
            get {
                return Properties.Translated.Resources.StrBatchLink;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Link Complete.
        /// </summary>
        public string StrBatchLinkComplete {
            get {
                return Properties.Translated.Resources.StrBatchLinkComplete;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred in these documents:.
        /// </summary>
        public string StrBatchLinkExceptionOccurredInTheseDocuments {
            get {
                return Properties.Translated.Resources.StrBatchLinkExceptionOccurredInTheseDocuments;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Link searches for the terms below and links them to the respective path..
        /// </summary>
        public string StrBatchLinkSearchesForTheTermsBelowAndLinksThemThe {
            get {
                return Properties.Translated.Resources.StrBatchLinkSearchesForTheTermsBelowAndLinksThemThe;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Link Summary.
        /// </summary>
        public string StrBatchLinkSummary {
            get {
                return Properties.Translated.Resources.StrBatchLinkSummary;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Upload 1 Markup.
        /// </summary>
        public string StrBatchMarkupUpload1Markup {
            get {
                return Properties.Translated.Resources.StrBatchMarkupUpload1Markup;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batch Markup Upload {0} Markups.
        /// </summary>
        public string StrBatchMarkupUploadXMarkups {
            get {
                return Properties.Translated.Resources.StrBatchMarkupUploadXMarkups;
            }
        }
    }
}
