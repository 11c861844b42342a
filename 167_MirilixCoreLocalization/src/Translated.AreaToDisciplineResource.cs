/*
 * Exposes localized interface text as read-only instance properties of the partial class
 * Translated, each forwarding to a static member of Properties.Translated.Resources, which is
 * reached by a short or a fully qualified name that both resolve to the same class. These
 * properties hold no state; each getter reads its resource member at the moment it is called, so
 * callers get whatever that member returns at that time. Text is handed back unchanged: filling
 * any placeholders, choosing between singular and count variants, and applying casing are left to
 * the caller. The strings cover measurement and scale dialogs, uploads, limits, page errors,
 * servers, invitations and reminders, deleted sessions and projects, filters, connection errors
 * and drawing disciplines.
 */
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Resources;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Every property here follows one pattern: an expression-bodied getter with no backing
        /// field, so each read evaluates the resource member again and nothing is cached on the
        /// Translated instance. Adding a string means adding the entry to the resource class and a
        /// matching getter; a getter that names a resource member that does not exist fails at
        /// compile time, not at run time.
        /// </summary>
        public string StrAreaColon => Properties.Translated.Resources.StrAreaColon;

        public string StrVolumeColon => Properties.Translated.Resources.StrVolumeColon;

        /// <summary>
        /// The toolchest paste, plain paste and move texts below are three separate resource keys,
        /// so translating or rewording one leaves the other two unchanged.
        /// </summary>
        public string StrPasteToolchestMeasurement => Properties.Translated.Resources.StrPasteToolchestMeasurement;

        public string StrPasteMeasurement => Properties.Translated.Resources.StrPasteMeasurement;
        public string StrMoveMeasurement => Properties.Translated.Resources.StrMoveMeasurement;

        public string StrOpenVersion => Properties.Translated.Resources.StrOpenVersion;

        /// <summary>
        /// The property name ErrorTempFolderAccessRequired differs from the resource member
        /// ErrTempFolderAccessRequired it reads. Callers use the first name and the resource table
        /// the second, so a rename on either side has to be mirrored here, and a search for one
        /// name will not find the other.
        /// </summary>
        public string ErrorTempFolderAccessRequired => Properties.Translated.Resources.ErrTempFolderAccessRequired;

        public string StrSessionUploadIssue => Properties.Translated.Resources.StrSessionUploadIssue;
        /// <summary>
        /// The text is returned unformatted. If it carries slots for the file count and the target,
        /// the caller fills them, for example with string.Format; this getter substitutes nothing.
        /// </summary>
        public string StrUploadingNFilesToN => Properties.Translated.Resources.StrUploadingNFilesToN;

        /// <summary>
        /// Returned as stored, with no values inserted; a caller showing progress such as the third
        /// of ten items supplies both numbers itself.
        /// </summary>
        public string StrNOfN => Properties.Translated.Resources.StrNOfN;

        public string StrUploadDrawings => Properties.Translated.Resources.StrUploadDrawings;

        public string StrUploadSuccessful => Properties.Translated.Resources.StrUploadSuccessful;

        public string StrErrorUploading => Properties.Translated.Resources.StrErrorUploading;

        public string StrErrorUploadingFileToMirilixCloud => Properties.Translated.Resources.StrErrorUploadingFileToMirilixCloud;
        
        /// <summary>
        /// Success, unresponsive server and permission failure are distinct keys; this class does
        /// not decide which applies, so the caller maps its upload outcome to one of them.
        /// </summary>
        public string StrDrawingsUploadSuccess => Properties.Translated.Resources.StrDrawingsUploadSuccess;
        public string StrServerUnresponsive => Properties.Translated.Resources.StrServerUnresponsive;
        public string StrDrawingsUploadPermissionError => Properties.Translated.Resources.StrDrawingsUploadPermissionError;

        public string StrSetPageScale => Properties.Translated.Resources.StrSetPageScale;
        /// <summary>
        /// X and Y scale labels are separate keys, so each axis label can be translated on its own
        /// even where the two texts read alike in one language.
        /// </summary>
        public string StrXScaleColon => Properties.Translated.Resources.StrXScaleColon;
        public string StrYScaleColon => Properties.Translated.Resources.StrYScaleColon;
        public string StrScaleNotSet => Properties.Translated.Resources.StrScaleNotSet;
        public string StrSelectPresetOrCustomScale => Properties.Translated.Resources.StrSelectPresetOrCustomScale;
        public string StrCalibrateMeasurementToolsToDrawing => Properties.Translated.Resources.StrCalibrateMeasurementToolsToDrawing;
        public string StrApplyAScaleManually => Properties.Translated.Resources.StrApplyAScaleManually;
        public string StrEnterNameForViewport => Properties.Translated.Resources.StrEnterNameForViewport;
        public string StrSelectRegionToDefineViewport => Properties.Translated.Resources.StrSelectRegionToDefineViewport;

        /// <summary>
        /// Like the other getters, this returns the prompt text only; any parsing or validation of
        /// the length the user enters happens outside this class.
        /// </summary>
        public string StrEnterKnownLengthCorrespondingToMeasuredDistance => Properties.Translated.Resources.StrEnterKnownLengthCorrespondingToMeasuredDistance;
        public string StrRecalibrate => Properties.Translated.Resources.StrRecalibrate;
        public string StrRecommendRobotoFontReinstall => Properties.Translated.Resources.StrRecommendRobotoFontReinstall;
        public string StrSetPrecision => Properties.Translated.Resources.StrSetPrecision;
        /// <summary>
        /// Page-wide and document-wide clearing are separate keys, so the caller picks the text
        /// matching the scope it will act on.
        /// </summary>
        public string StrClearAllFromPage => Properties.Translated.Resources.StrClearAllFromPage; 
        public string StrClearAllFromDocument => Properties.Translated.Resources.StrClearAllFromDocument;
        public string StrApplyToPageRange => Properties.Translated.Resources.StrApplyToPageRange;

        public string StrFill => Properties.Translated.Resources.StrFill;
        public string StrReuseMeasurementProperties => Properties.Translated.Resources.StrReuseMeasurementProperties;

        /// <summary>
        /// The plain protected-page message and the note variant on the next line are separate
        /// keys; wording either one leaves the other as it is.
        /// </summary>
        public string StrPageScaleIsProtected => Properties.Translated.Resources.StrPageScaleIsProtected;
        public string StrNotePageScaleIsProtected => Properties.Translated.Resources.StrNotePageScaleIsProtected;

        /// <summary>
        /// The error body and its header are read separately, so a dialog that shows both makes two
        /// reads, and each picks up the resource value current at that moment.
        /// </summary>
        public string StrGpuDriverError => Properties.Translated.Resources.StrGpuDriverError;
        public string StrGpuDriverErrorHeader => Properties.Translated.Resources.StrGpuDriverErrorHeader;
        public string StrReenable => Properties.Translated.Resources.StrReenable;

        public string StrUseLegacyPersistBehavior => Properties.Translated.Resources.StrUseLegacyPersistBehavior;

        /// <summary>
        /// The words in the property name mirror the resource key exactly, so the long name has to
        /// be kept as written for the getter to compile.
        /// </summary>
        public string StrSetScaleUsingKnownDimensionParenthesesRecommended => Properties.Translated.Resources.StrSetScaleUsingKnownDimensionParenthesesRecommended;
        public string StrApplyPresetOrCustomScale => Properties.Translated.Resources.StrApplyPresetOrCustomScale;
        public string StrInput => Properties.Translated.Resources.StrInput;
        public string StrPreset => Properties.Translated.Resources.StrPreset;
        public string StrNameViewportAndApplyScale => Properties.Translated.Resources.StrNameViewportAndApplyScale;

        public string StrNameViewportAndEnterDistance => Properties.Translated.Resources.StrNameViewportAndEnterDistance;
        public string StrEnterDistanceOnDrawingBetweenTwoPoints => Properties.Translated.Resources.StrEnterDistanceOnDrawingBetweenTwoPoints;
        public string StrScaleVerb => Properties.Translated.Resources.StrScaleVerb;
        public string StrApplyPresetOrCustomScaleToSetBaselineScale =>Properties.Translated.Resources.StrApplyPresetOrCustomScaleToSetBaselineScale;
        /// <summary>
        /// Page and viewport recalculation warnings are kept apart, letting callers word the
        /// warning for the object whose scale changes.
        /// </summary>
        public string StrRecalculatePageWarning => Properties.Translated.Resources.StrRecalculatePageWarning;
        public string StrRecalculateViewportWarning => Properties.Translated.Resources.StrRecalculateViewportWarning;
        public string StrDocumentScaleIsProtected => Properties.Translated.Resources.StrDocumentScaleIsProtected;

        /// <summary>
        /// The protected-scale messages for document, page and viewport are each their own key; no
        /// shared text is composed here.
        /// </summary>
        public string StrViewportScaleIsProtected => Properties.Translated.Resources.StrViewportScaleIsProtected;
        public string StrRecalculateScaleChangesMessage => Properties.Translated.Resources.StrRecalculateScaleChangesMessage;
        public string StrScaleNotSetPageScaleReadOnlyWarning => Properties.Translated.Resources.StrScaleNotSetPageScaleReadOnlyWarning;

        /// <summary>
        /// Approaching a limit and having reached it are separate strings, each paired with its own
        /// follow-up text on the next lines; choosing between them is the caller's task.
        /// </summary>
        public string StrApproachingLimit => Properties.Translated.Resources.StrApproachingLimit;
        public string StrContactAdminToIncreaseLimit => Properties.Translated.Resources.StrContactAdminToIncreaseLimit;
        public string StrReachedLimit => Properties.Translated.Resources.StrReachedLimit;
        public string StrContactAdminForAccess => Properties.Translated.Resources.StrContactAdminForAccess;
        /// <summary>
        /// Page insert and delete errors are plain strings; any page numbers the caller wants shown
        /// must be added outside this getter.
        /// </summary>
        public string StrErrInsertBlankPage => Properties.Translated.Resources.StrErrInsertBlankPage;
        public string StrErrDeletingPages => Properties.Translated.Resources.StrErrDeletingPages;
        public string StrErrDeletingKnownPages => Properties.Translated.Resources.StrErrDeletingKnownPages;

        public string StrRateLimit => Properties.Translated.Resources.StrRateLimit;

        public string StrInvalidMixedUnits => Properties.Translated.Resources.StrInvalidMixedUnits;

        /// <summary>
        /// These strings are returned one by one; combining them into a single dialog message, if a
        /// caller does so, happens outside this class.
        /// </summary>
        public string StrSessionDocumentHasEmbeddedScale => Properties.Translated.Resources.StrSessionDocumentHasEmbeddedScale;
        public string StrDocumentHasProtectedScale => Properties.Translated.Resources.StrDocumentHasProtectedScale;
        public string StrUpdateExistingMarkupsUseRecalculate => Properties.Translated.Resources.StrUpdateExistingMarkupsUseRecalculate;
        public string StrRedirectLinksBookmarksSlipSheet => Properties.Translated.Resources.StrRedirectLinksBookmarksSlipSheet;

        /// <summary>
        /// This block names the resource class with its full namespace. The shorter
        /// Properties.Translated.Resources used elsewhere resolves to the same class because this
        /// file lives in Mirilix.Core.Localization. If the file moves to another namespace, only
        /// the short form changes its meaning.
        /// </summary>
        public string StrOnlineWithCountInParens => Mirilix.Core.Localization.Properties.Translated.Resources.StrOnlineWithCountInParens;
        /// <summary>
        /// The fully qualified form continues down to the connection error strings; from the
        /// offline-mode error onward the short form is used again, which reads the same class under
        /// the namespace this file declares.
        /// </summary>
        public string StrOfflineWithCountInParens => Mirilix.Core.Localization.Properties.Translated.Resources.StrOfflineWithCountInParens;
        public string StrRemoveServer => Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveServer;
        public string StrRemoveServerFromTheList => Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveServerFromTheList;
        /// <summary>
        /// Returned without a server name inserted; the caller supplies it if the text carries a
        /// slot for one.
        /// </summary>
        public string StrNotBeAbleToAccessStudioOnServerX => Mirilix.Core.Localization.Properties.Translated.Resources.StrNotBeAbleToAccessStudioOnServerX;
        /// <summary>
        /// The refusal and confirmation button texts are separate keys, so either label can be
        /// changed without touching the question text above them.
        /// </summary>
        public string StrNoDontRemove => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoDontRemove;
        public string StrYesRemoveServer => Mirilix.Core.Localization.Properties.Translated.Resources.StrYesRemoveServer;

        /// <summary>
        /// Returned without the group name; a caller renaming a group fills that value into the
        /// text itself.
        /// </summary>
        public string StrRenameGroupX => Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameGroupX;
        public string StrInviteUsers => Mirilix.Core.Localization.Properties.Translated.Resources.StrInviteUsers;
        public string StrAddEmailsToInvite => Mirilix.Core.Localization.Properties.Translated.Resources.StrAddEmailsToInvite;
        public string StrTypePasteEmails => Mirilix.Core.Localization.Properties.Translated.Resources.StrTypePasteEmails;
        public string StrAddEmailsFromGroups => Mirilix.Core.Localization.Properties.Translated.Resources.StrAddEmailsFromGroups;
        public string StrUseAddressBook => Mirilix.Core.Localization.Properties.Translated.Resources.StrUseAddressBook;
        public string StrGetStarted => Mirilix.Core.Localization.Properties.Translated.Resources.StrGetStarted;
        public string StrGetStartedOneOfTheseOptionsColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrGetStartedOneOfTheseOptionsColon;
        public string StrTakeEmailsAndRemoveExtraCharacters => Mirilix.Core.Localization.Properties.Translated.Resources.StrTakeEmailsAndRemoveExtraCharacters;
        public string StrInviteParticipants => Mirilix.Core.Localization.Properties.Translated.Resources.StrInviteParticipants;
        /// <summary>
        /// The count of people already invited is not computed here; the caller inserts it into the
        /// returned text.
        /// </summary>
        public string StrNoteAlreadyInvitedXPeopleToSessionOrProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoteAlreadyInvitedXPeopleToSessionOrProject;
        public string StrXParticipants => Mirilix.Core.Localization.Properties.Translated.Resources.StrXParticipants;
        /// <summary>
        /// This differs from StrXParticipants only in the resource key; no case conversion happens
        /// in code, so the capitalized wording has to come from this separate entry.
        /// </summary>
        public string StrXParticipantsCapsP => Mirilix.Core.Localization.Properties.Translated.Resources.StrXParticipantsCapsP;
        public string StrAddMessage => Mirilix.Core.Localization.Properties.Translated.Resources.StrAddMessage;
        public string StrMessageAdded => Mirilix.Core.Localization.Properties.Translated.Resources.StrMessageAdded;
        public string StrSaveMessage => Mirilix.Core.Localization.Properties.Translated.Resources.StrSaveMessage;
        public string StrIncludeEmails => Mirilix.Core.Localization.Properties.Translated.Resources.StrIncludeEmails;
        public string StrAddEmails => Mirilix.Core.Localization.Properties.Translated.Resources.StrAddEmails; 
        /// <summary>
        /// Holds both a domain count and a participant count in one string; the caller supplies
        /// both values in whatever order the text expects.
        /// </summary>
        public string StrXDomainsXParticipants => Mirilix.Core.Localization.Properties.Translated.Resources.StrXDomainsXParticipants;
        
	    public string StrMaxNumberOfParticipantsWarningPleaseRemoveSome => Mirilix.Core.Localization.Properties.Translated.Resources.StrMaxNumberOfParticipantsWarningPleaseRemoveSome;

	    public string StrAddAnOptionalMessageForParticipants => Mirilix.Core.Localization.Properties.Translated.Resources.StrAddAnOptionalMessageForParticipants;
	    public string StrPlusAddEmails => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlusAddEmails;
	    /// <summary>
	    /// Singular and plural nouns come from two keys; the class holds no plural rule, so a
	    /// caller with a count of 1 reads the singular and otherwise the plural.
	    /// </summary>
	    public string StrPersonLowercase => Mirilix.Core.Localization.Properties.Translated.Resources.StrPersonLowercase;
	    public string StrPeopleLowercase => Mirilix.Core.Localization.Properties.Translated.Resources.StrPeopleLowercase;
	    /// <summary>
	    /// Single-domain wording has its own keys next to the multi-domain ones, so a count of one
	    /// domain can be shown without inserting the number 1 into the general text.
	    /// </summary>
	    public string StrOneDomainXParticipants => Mirilix.Core.Localization.Properties.Translated.Resources.StrOneDomainXParticipants;
	    public string StrOneDomainOneParticipant => Mirilix.Core.Localization.Properties.Translated.Resources.StrOneDomainOneParticipant;
	    public string StrOneParticipant => Mirilix.Core.Localization.Properties.Translated.Resources.StrOneParticipant;
	    public string StrOneParticipantCapsP => Mirilix.Core.Localization.Properties.Translated.Resources.StrOneParticipantCapsP;
	    public string StrCopyProjectInvitation => Mirilix.Core.Localization.Properties.Translated.Resources.StrCopyProjectInvitation;
	    public string StrSessionInvitationCopied => Mirilix.Core.Localization.Properties.Translated.Resources.StrSessionInvitationCopied;
	    public string StrProjectInvitationCopied => Mirilix.Core.Localization.Properties.Translated.Resources.StrProjectInvitationCopied;
	    /// <summary>
	    /// One error and several errors are separate keys; for 3 errors a caller reads the count
	    /// variant and inserts 3, for exactly 1 it reads the single-error text.
	    /// </summary>
	    public string StrOneEmailErrorFound => Mirilix.Core.Localization.Properties.Translated.Resources.StrOneEmailErrorFound;
	    public string StrXEmailErrorsFound => Mirilix.Core.Localization.Properties.Translated.Resources.StrXEmailErrorsFound;
	    public string StrSendReminder => Mirilix.Core.Localization.Properties.Translated.Resources.StrSendReminder;
	    /// <summary>
	    /// Returned as stored; the not-joined count is the caller's to insert.
	    /// </summary>
	    public string StrNotJoinedWithCount => Mirilix.Core.Localization.Properties.Translated.Resources.StrNotJoinedWithCount;
	    public string StrSelectToRemind => Mirilix.Core.Localization.Properties.Translated.Resources.StrSelectToRemind;
	    public string StrXDomains => Mirilix.Core.Localization.Properties.Translated.Resources.StrXDomains;
	    public string StrOneDomain => Mirilix.Core.Localization.Properties.Translated.Resources.StrOneDomain;
        public string StrTypePasteEmailsWatermarkNote => Mirilix.Core.Localization.Properties.Translated.Resources.StrTypePasteEmailsWatermarkNote;
	    /// <summary>
	    /// The removal confirmation for several emails and for one email are separate keys, as with
	    /// the other count-based pairs here.
	    /// </summary>
	    public string StrConfirmRemoveXEmailsUnderXDomain => Mirilix.Core.Localization.Properties.Translated.Resources.StrConfirmRemoveXEmailsUnderXDomain;
	    public string StrConfirmRemoveOneEmailUnderXDomain => Mirilix.Core.Localization.Properties.Translated.Resources.StrConfirmRemoveOneEmailUnderXDomain;
	    public string StrRemoveDomain => Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveDomain;
	    /// <summary>
	    /// Session and project empty states, both active and invited, are four distinct keys;
	    /// nothing here chooses among them.
	    /// </summary>
	    public string StrNoActiveSessions => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoActiveSessions;
	    public string StrNoInvitedSessions => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoInvitedSessions;
	    public string StrNoActiveProjects => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoActiveProjects;
	    public string StrNoInvitedProjects => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoInvitedProjects;
        public string StrAllInvitedAttendeesHaveJoined => Mirilix.Core.Localization.Properties.Translated.Resources.StrAllInvitedAttendeesHaveJoined;
	    /// <summary>
	    /// Each help note targets one settings area, so the three texts can differ per area without
	    /// shared fragments.
	    /// </summary>
	    public string StrNoGroupsSessionSettingsHelpNote => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoGroupsSessionSettingsHelpNote;
	    public string StrNoGroupsProjectSettingsHelpNote => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoGroupsProjectSettingsHelpNote;
	    public string StrNoGroupsManageUserAccessHelpNote => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoGroupsManageUserAccessHelpNote;
	    /// <summary>
	    /// Carries two numbers, the remaining and the total character count; for example a limit of
	    /// 500 with 120 used would need 380 and 500 supplied by the caller.
	    /// </summary>
	    public string StrXofYCharactersRemaining => Mirilix.Core.Localization.Properties.Translated.Resources.StrXofYCharactersRemaining;
	    public string StrEmailReminder => Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailReminder;
	    /// <summary>
	    /// Session and project reminders each come in a many-people and a one-person variant,
	    /// giving four keys that the caller chooses between by subject and count.
	    /// </summary>
	    public string StrConfirmSendingSessionReminderToXPeople => Mirilix.Core.Localization.Properties.Translated.Resources.StrConfirmSendingSessionReminderToXPeople;
	    public string StrConfirmSendingSessionReminderToOnePerson => Mirilix.Core.Localization.Properties.Translated.Resources.StrConfirmSendingSessionReminderToOnePerson;
	    public string StrIncludeOptionalMessage => Mirilix.Core.Localization.Properties.Translated.Resources.StrIncludeOptionalMessage;
	    public string StrWeWillIncludeSessionInformation => Mirilix.Core.Localization.Properties.Translated.Resources.StrWeWillIncludeSessionInformation;
	    public string StrConfirmSendingProjectReminderToXPeople => Mirilix.Core.Localization.Properties.Translated.Resources.StrConfirmSendingProjectReminderToXPeople;
	    public string StrConfirmSendingProjectReminderToOnePerson => Mirilix.Core.Localization.Properties.Translated.Resources.StrConfirmSendingProjectReminderToOnePerson;
	    public string StrWeWillIncludeProjectInformation => Mirilix.Core.Localization.Properties.Translated.Resources.StrWeWillIncludeProjectInformation;
	    /// <summary>
	    /// The count variant takes both an email count and a project value, while the single-email
	    /// variant on the next line takes only the project value.
	    /// </summary>
	    public string StrXEmailsRemindingAttendeesToJoinYProjectSent => Mirilix.Core.Localization.Properties.Translated.Resources.StrXEmailsRemindingAttendeesToJoinYProjectSent;
	    public string StrOneEmailRemindingAttendeesToJoinXProjectSent => Mirilix.Core.Localization.Properties.Translated.Resources.StrOneEmailRemindingAttendeesToJoinXProjectSent;
	    public string StrJoinedSlashNotJoined => Mirilix.Core.Localization.Properties.Translated.Resources.StrJoinedSlashNotJoined;
	    public string StrCheckAndIncludeEmails => Mirilix.Core.Localization.Properties.Translated.Resources.StrCheckAndIncludeEmails;
	    public string StrEmailReminderToJoin => Mirilix.Core.Localization.Properties.Translated.Resources.StrEmailReminderToJoin;
	    public string StrStopInviting => Mirilix.Core.Localization.Properties.Translated.Resources.StrStopInviting;
	    /// <summary>
	    /// The question and its two answer buttons are read separately, so a confirmation dialog
	    /// assembles them from three keys.
	    /// </summary>
	    public string StrStopInvitingUsersQuestion => Mirilix.Core.Localization.Properties.Translated.Resources.StrStopInvitingUsersQuestion;
	    public string StrNoOneIncludedAddedToSession => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoOneIncludedAddedToSession;
	    public string StrNoOneIncludedAddedToProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoOneIncludedAddedToProject;
	    public string StrNoKeepInviting => Mirilix.Core.Localization.Properties.Translated.Resources.StrNoKeepInviting;
	    public string StrYesStopInviting => Mirilix.Core.Localization.Properties.Translated.Resources.StrYesStopInviting;
		/// <summary>
		/// The underscore in the property name is also in the resource key; both have to match
		/// exactly for the getter to compile.
		/// </summary>
		public string StrPleaseVerifyYourEmail_IfIssuesEmailAtX => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseVerifyYourEmail_IfIssuesEmailAtX;

		public string StrRenameExtensionQuestion => Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameExtensionQuestion;
		/// <summary>
		/// Owner, you, and you-with-owner already-joined cases exist for both sessions and
		/// projects, six keys in all; the caller decides which case applies.
		/// </summary>
		public string StrOwnerXAlreadyJoinedSession => Mirilix.Core.Localization.Properties.Translated.Resources.StrOwnerXAlreadyJoinedSession;
		public string StrOwnerXAlreadyJoinedProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrOwnerXAlreadyJoinedProject;
		public string StrYouAlreadyJoinedSession => Mirilix.Core.Localization.Properties.Translated.Resources.StrYouAlreadyJoinedSession;
		public string StrYouAlreadyJoinedProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrYouAlreadyJoinedProject;
		public string StrYouAndOwnerXAlreadyJoinedSession => Mirilix.Core.Localization.Properties.Translated.Resources.StrYouAndOwnerXAlreadyJoinedSession;
		public string StrYouAndOwnerXAlreadyJoinedProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrYouAndOwnerXAlreadyJoinedProject;
		// Deleted project messages
		public string StrDeletedProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrDeletedProject;
		/// <summary>
		/// Returned without the project values inserted; the caller fills the slots the text holds.
		/// </summary>
		public string StrProjectXYHasBeenDeleted => Mirilix.Core.Localization.Properties.Translated.Resources.StrProjectXYHasBeenDeleted;
		public string StrYouNoLongerHaveAccessToDocumentsInProject => Mirilix.Core.Localization.Properties.Translated.Resources.StrYouNoLongerHaveAccessToDocumentsInProject;
		// Deleted session messages
		public string StrDeletedSession => Mirilix.Core.Localization.Properties.Translated.Resources.StrDeletedSession;
		/// <summary>
		/// Mirrors the deleted-project strings above with separate keys for sessions, so the two
		/// wordings can differ.
		/// </summary>
		public string StrSessionXYHasBeenDeleted => Mirilix.Core.Localization.Properties.Translated.Resources.StrSessionXYHasBeenDeleted;
		public string StrYouNoLongerHaveAccessToDocumentsInSession => Mirilix.Core.Localization.Properties.Translated.Resources.StrYouNoLongerHaveAccessToDocumentsInSession;
        /// <summary>
        /// The four comparison texts are separate keys; no operator symbol or text is built in
        /// code, so each comparison has to be read from its own entry.
        /// </summary>
        public string StrFilterGreaterThan => Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterGreaterThan;
        public string StrFilterLessThan => Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterLessThan;
        public string StrFilterGreaterThanOrEqual => Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterGreaterThanOrEqual;
        public string StrFilterLessThanOrEqual => Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterLessThanOrEqual;

        /// <summary>
        /// These two error getters keep the ErrStr prefix of their resource keys, unlike
        /// ErrorTempFolderAccessRequired, whose name departs from its key.
        /// </summary>
        public string ErrStrCouldNotConnectToStudio => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrCouldNotConnectToStudio;
        public string ErrStrCannotFollowSomeoneWhoIsAlreadyFollowingYou => Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrCannotFollowSomeoneWhoIsAlreadyFollowingYou;
	    /// <summary>
	    /// The short qualified name is back from here to the end of the class and reads the same
	    /// resource class as the long form above.
	    /// </summary>
	    public string ErrStrRequestIsNotSupportedInOfflineMode => Properties.Translated.Resources.ErrStrRequestIsNotSupportedInOfflineMode;
	    /// <summary>
	    /// The discipline names are one key each and are returned in the order declared; this class
	    /// keeps no list of them, so code that needs the full set names each property itself.
	    /// </summary>
	    public string DisciplineGeneral => Properties.Translated.Resources.DisciplineGeneral;
        public string DisciplineHazardousMaterials => Properties.Translated.Resources.DisciplineHazardousMaterials;
        public string DisciplineSurveyMapping => Properties.Translated.Resources.DisciplineSurveyMapping;
        public string DisciplineGeotechnical => Properties.Translated.Resources.DisciplineGeotechnical;
        public string DisciplineCivil => Properties.Translated.Resources.DisciplineCivil;
        public string DisciplineLandscape => Properties.Translated.Resources.DisciplineLandscape;
        public string DisciplineStructural => Properties.Translated.Resources.DisciplineStructural;
        public string DisciplineArchitectural => Properties.Translated.Resources.DisciplineArchitectural;
        public string DisciplineInteriors => Properties.Translated.Resources.DisciplineInteriors;
        public string DisciplineEquipment => Properties.Translated.Resources.DisciplineEquipment;
        public string DisciplineFireProtection => Properties.Translated.Resources.DisciplineFireProtection;
        public string DisciplinePlumbing => Properties.Translated.Resources.DisciplinePlumbing;
        public string DisciplineProcess => Properties.Translated.Resources.DisciplineProcess;
        public string DisciplineMechanical => Properties.Translated.Resources.DisciplineMechanical;
        public string DisciplineElectrical => Properties.Translated.Resources.DisciplineElectrical;
        public string DisciplineDistributedEnergy => Properties.Translated.Resources.DisciplineDistributedEnergy;
        public string DisciplineTelecommunications => Properties.Translated.Resources.DisciplineTelecommunications;
        /// <summary>
        /// DisciplineResource is a discipline label read from the resource class like the others;
        /// the word Resource here is part of the key, not a reference to the resource class itself.
        /// </summary>
        public string DisciplineResource => Properties.Translated.Resources.DisciplineResource;
    }
}
