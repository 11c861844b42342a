/*
 * Serves a fixed set of named string values as read-only properties on Translated, each of which
 * forwards straight to the member of the same name on Properties.Translated.Resources. No state
 * lives in these members: every read evaluates the resource member again and hands back its value
 * untouched, null included, with no fallback, formatting or caching. The properties are instance
 * members, so callers need a Translated object to reach them even though none of these getters
 * reads anything from that object. Each property is tied to its member by name at compile time,
 * and declaration order has no effect on which value a property yields.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Every property follows one pattern: its name is identical to the resource member it
        /// reads. Renaming one without the other makes the member access fail to compile, and a new
        /// property needs its matching member to exist on Properties.Translated.Resources before it
        /// will build.
        /// </summary>
        public string StrSearchTermsColon
        {
            // The expression is evaluated on every read and no backing field keeps the result, so
            // whatever the resource member yields at the moment of the call is what the caller
            // receives.
            get { return Properties.Translated.Resources.StrSearchTermsColon; }
        }

        public string StrSearchTermSettings
        {
            get { return Properties.Translated.Resources.StrSearchTermSettings; }
        }

        public string StrSearchUp
        {
            get { return Properties.Translated.Resources.StrSearchUp; }
        }

        public string StrSeconds
        {
            get { return Properties.Translated.Resources.StrSeconds; }
        }

        /// <summary>
        /// StrSeconds and StrSeconds1 read two distinct members. Nothing here derives one from the
        /// other, so editing the value behind one leaves the other unchanged, and callers choose
        /// between them only by which property they name.
        /// </summary>
        public string StrSeconds1
        {
            get { return Properties.Translated.Resources.StrSeconds1; }
        }

        public string StrSectionBoxProperties
        {
            get { return Properties.Translated.Resources.StrSectionBoxProperties; }
        }

        public string StrSecureFileError
        {
            get { return Properties.Translated.Resources.StrSecureFileError; }
        }

        public string StrSecureSingleFileError
        {
            get { return Properties.Translated.Resources.StrSecureSingleFileError; }
        }

        public string StrSecurity
        {
            get { return Properties.Translated.Resources.StrSecurity; }
        }

        public string StrSecurityCtrlL
        {
            get { return Properties.Translated.Resources.StrSecurityCtrlL; }
        }

        public string StrSecurityWarning
        {
            get { return Properties.Translated.Resources.StrSecurityWarning; }
        }

        public string StrSelect3Points
        {
            get { return Properties.Translated.Resources.StrSelect3Points; }
        }

        public string StrSelectAmp
        {
            get { return Properties.Translated.Resources.StrSelectAmp; }
        }

        public string StrSelectAnOptionBelow
        {
            get { return Properties.Translated.Resources.StrSelectAnOptionBelow; }
        }

        public string StrSelectARegionForTheSummaryItemsColon
        {
            get { return Properties.Translated.Resources.StrSelectARegionForTheSummaryItemsColon; }
        }

        public string StrSelectBoxColon
        {
            get { return Properties.Translated.Resources.StrSelectBoxColon; }
        }

        public string StrSelectCategoriesTemplateColon
        {
            get { return Properties.Translated.Resources.StrSelectCategoriesTemplateColon; }
        }

        public string StrSelectColor
        {
            get { return Properties.Translated.Resources.StrSelectColor; }
        }

        /// <summary>
        /// StrSelectColorColon reads its own separate member rather than being built from
        /// StrSelectColor. Nothing here appends anything to StrSelectColor to produce it, so the
        /// two values can differ in any way the resource member allows.
        /// </summary>
        public string StrSelectColorColon
        {
            get { return Properties.Translated.Resources.StrSelectColorColon; }
        }

        public string StrSelectCreateTemplateColon
        {
            get { return Properties.Translated.Resources.StrSelectCreateTemplateColon; }
        }

        public string StrSelectCreateTemplateColon1
        {
            // Like the other names ending in 1, this property reads its own member and is not a
            // fallback for StrSelectCreateTemplateColon. If one of the pair is null or empty, the
            // getter still returns it as is.
            get { return Properties.Translated.Resources.StrSelectCreateTemplateColon1; }
        }

        public string StrSelectCropBox
        {
            get { return Properties.Translated.Resources.StrSelectCropBox; }
        }

        public string StrSelectDateFormat
        {
            get { return Properties.Translated.Resources.StrSelectDateFormat; }
        }

        public string StrSelectDateFormatColon
        {
            get { return Properties.Translated.Resources.StrSelectDateFormatColon; }
        }

        public string StrSelectDeskewLine
        {
            get { return Properties.Translated.Resources.StrSelectDeskewLine; }
        }

        public string StrSelectDMSFolderToSaveFileTo
        {
            get { return Properties.Translated.Resources.StrSelectDMSFolderToSaveFileTo; }
        }

        public string StrSelectDMSToOpenFileFrom
        {
            get { return Properties.Translated.Resources.StrSelectDMSToOpenFileFrom; }
        }

        public string StrSelectDMSToSaveFileTo
        {
            get { return Properties.Translated.Resources.StrSelectDMSToSaveFileTo; }
        }

        public string StrSelected
        {
            get { return Properties.Translated.Resources.StrSelected; }
        }

        public string StrSelectedItems
        {
            get { return Properties.Translated.Resources.StrSelectedItems; }
        }

        public string StrSelectedMarkups
        {
            get { return Properties.Translated.Resources.StrSelectedMarkups; }
        }

        public string StrSelectedMessagesAllInOneFile
        {
            get { return Properties.Translated.Resources.StrSelectedMessagesAllInOneFile; }
        }

        public string StrSelectedPages
        {
            get { return Properties.Translated.Resources.StrSelectedPages; }
        }

        public string StrSelectedStamp_s
        {
            // StrSelectedStamp_s, StrSelectedStamps and StrSelectedStampsEllipsis are three
            // properties over three members. No pluralisation or count logic is applied here, so
            // the caller decides which of the three to show for a given selection.
            get { return Properties.Translated.Resources.StrSelectedStamp_s; }
        }

        public string StrSelectedStamps
        {
            get { return Properties.Translated.Resources.StrSelectedStamps; }
        }

        public string StrSelectedStampsEllipsis
        {
            get { return Properties.Translated.Resources.StrSelectedStampsEllipsis; }
        }

        public string StrSelectedTextNotIsValid
        {
            // The getter only returns the stored value. It performs no check on any selected text;
            // any validation that leads a caller to show this value happens elsewhere.
            get { return Properties.Translated.Resources.StrSelectedTextNotIsValid; }
        }

        public string StrSelectedViewsSheets
        {
            get { return Properties.Translated.Resources.StrSelectedViewsSheets; }
        }

        public string StrSelectEllipsis
        {
            get { return Properties.Translated.Resources.StrSelectEllipsis; }
        }

        public string StrSelectEmailAddress
        {
            get { return Properties.Translated.Resources.StrSelectEmailAddress; }
        }

        public string StrSelectFace
        {
            get { return Properties.Translated.Resources.StrSelectFace; }
        }

        public string StrSelectFields
        {
            get { return Properties.Translated.Resources.StrSelectFields; }
        }

        public string StrSelectFields1
        {
            // Choosing between StrSelectFields and StrSelectFields1 is entirely up to the caller.
            // The getter takes no arguments and has no context, so the same property always maps
            // to the same member.
            get { return Properties.Translated.Resources.StrSelectFields1; }
        }

        public string StrSelectFieldsToReset
        {
            get { return Properties.Translated.Resources.StrSelectFieldsToReset; }
        }

        public string StrSelectFile
        {
            get { return Properties.Translated.Resources.StrSelectFile; }
        }

        public string StrSelectFile1
        {
            get { return Properties.Translated.Resources.StrSelectFile1; }
        }

        public string StrSelectFilesForConversion
        {
            get { return Properties.Translated.Resources.StrSelectFilesForConversion; }
        }

        public string StrSelectFilesForLayeredPDF
        {
            get { return Properties.Translated.Resources.StrSelectFilesForLayeredPDF; }
        }

        public string StrSelectFilesLinkedToWorkbook
        {
            get { return Properties.Translated.Resources.StrSelectFilesLinkedToWorkbook; }
        }

        public string StrSelectFilesToAttach
        {
            get { return Properties.Translated.Resources.StrSelectFilesToAttach; }
        }

        public string StrSelectFilesToCombine
        {
            get { return Properties.Translated.Resources.StrSelectFilesToCombine; }
        }

        public string StrSelectFilesToCreatePDF
        {
            get { return Properties.Translated.Resources.StrSelectFilesToCreatePDF; }
        }

        public string StrSelectFilesToInsert
        {
            get { return Properties.Translated.Resources.StrSelectFilesToInsert; }
        }

        public string StrSelectFilesToInsert1
        {
            get { return Properties.Translated.Resources.StrSelectFilesToInsert1; }
        }

        public string StrSelectFilesToLink
        {
            get { return Properties.Translated.Resources.StrSelectFilesToLink; }
        }

        public string StrSelectFileToConvertToPDF
        {
            get { return Properties.Translated.Resources.StrSelectFileToConvertToPDF; }
        }

        public string StrSelectFolder
        {
            get { return Properties.Translated.Resources.StrSelectFolder; }
        }

        public string StrSelectFolders
        {
            get { return Properties.Translated.Resources.StrSelectFolders; }
        }

        public string StrSelectFolderSaveSession
        {
            get { return Properties.Translated.Resources.StrSelectFolderSaveSession; }
        }

        public string StrSelectFolderToExtractFilesTo
        {
            get { return Properties.Translated.Resources.StrSelectFolderToExtractFilesTo; }
        }

        public string StrSelectFolderToExtractFilesTo1
        {
            get { return Properties.Translated.Resources.StrSelectFolderToExtractFilesTo1; }
        }

        public string StrSelectFolderToUpload
        {
            get { return Properties.Translated.Resources.StrSelectFolderToUpload; }
        }

        public string StrSelectFormFields
        {
            get { return Properties.Translated.Resources.StrSelectFormFields; }
        }

        public string StrSelectFromDisk
        {
            get { return Properties.Translated.Resources.StrSelectFromDisk; }
        }

        public string StrSelectFromDisk1
        {
            get { return Properties.Translated.Resources.StrSelectFromDisk1; }
        }

        public string StrSelectGroups
        {
            get { return Properties.Translated.Resources.StrSelectGroups; }
        }

        public string StrSelectImageMsg
        {
            get { return Properties.Translated.Resources.StrSelectImageMsg; }
        }

        public string StrSelection
        {
            // StrSelection, StrSelectionChange, StrSelectionColon, StrSelectionColor and
            // StrSelectionColorColon read five separate members. A shared prefix in the property
            // names creates no link between their values.
            get { return Properties.Translated.Resources.StrSelection; }
        }

        public string StrSelectionChange
        {
            get { return Properties.Translated.Resources.StrSelectionChange; }
        }

        public string StrSelectionColon
        {
            get { return Properties.Translated.Resources.StrSelectionColon; }
        }

        public string StrSelectionColor
        {
            get { return Properties.Translated.Resources.StrSelectionColor; }
        }

        public string StrSelectionColorColon
        {
            get { return Properties.Translated.Resources.StrSelectionColorColon; }
        }

        public string StrSelectItemToInsert
        {
            get { return Properties.Translated.Resources.StrSelectItemToInsert; }
        }

        public string StrSelectLatestRevisions
        {
            get { return Properties.Translated.Resources.StrSelectLatestRevisions; }
        }

        public string StrSelectLine
        {
            get { return Properties.Translated.Resources.StrSelectLine; }
        }

        public string StrSelectMarkups
        {
            get { return Properties.Translated.Resources.StrSelectMarkups; }
        }

        public string StrSelectModel
        {
            get { return Properties.Translated.Resources.StrSelectModel; }
        }

        public string StrSelectMultiMarkupMsg
        {
            get { return Properties.Translated.Resources.StrSelectMultiMarkupMsg; }
        }

        public string StrSelectNameForNewHatchPattern
        {
            get { return Properties.Translated.Resources.StrSelectNameForNewHatchPattern; }
        }

        public string StrSelectNameForNewLineStyle
        {
            get { return Properties.Translated.Resources.StrSelectNameForNewLineStyle; }
        }

        public string StrSelectNameForNewProfile
        {
            get { return Properties.Translated.Resources.StrSelectNameForNewProfile; }
        }

        public string StrSelectNameForNewRedactionCodeSet
        {
            get { return Properties.Translated.Resources.StrSelectNameForNewRedactionCodeSet; }
        }

        public string StrSelectNameForNewToolbar
        {
            get { return Properties.Translated.Resources.StrSelectNameForNewToolbar; }
        }

        public string StrSelectNameForNewViewport
        {
            get { return Properties.Translated.Resources.StrSelectNameForNewViewport; }
        }

        public string StrSelectNewNameFor
        {
            get { return Properties.Translated.Resources.StrSelectNewNameFor; }
        }

        public string StrSelectNewNameForRedaction
        {
            get { return Properties.Translated.Resources.StrSelectNewNameForRedaction; }
        }

        public string StrSelectNewValue
        {
            get { return Properties.Translated.Resources.StrSelectNewValue; }
        }

        public string StrSelectOrCreateCategoryColon
        {
            get { return Properties.Translated.Resources.StrSelectOrCreateCategoryColon; }
        }

        public string StrSelectPageNumberFormatColon
        {
            get { return Properties.Translated.Resources.StrSelectPageNumberFormatColon; }
        }

        public string StrSelectPages
        {
            get { return Properties.Translated.Resources.StrSelectPages; }
        }

        public string StrSelectPageSetup
        {
            get { return Properties.Translated.Resources.StrSelectPageSetup; }
        }

        public string StrSelectPoints
        {
            get { return Properties.Translated.Resources.StrSelectPoints; }
        }

        public string StrSelectPreviousRevisions
        {
            get { return Properties.Translated.Resources.StrSelectPreviousRevisions; }
        }

        public string StrSelectRectangle
        {
            get { return Properties.Translated.Resources.StrSelectRectangle; }
        }

        public string StrSelectRectThatContains
        {
            get { return Properties.Translated.Resources.StrSelectRectThatContains; }
        }

        public string StrSelectRegion
        {
            get { return Properties.Translated.Resources.StrSelectRegion; }
        }

        public string StrSelectRegionForLogin
        {
            get { return Properties.Translated.Resources.StrSelectRegionForLogin; }
        }

        public string StrSelectRegionToDefineScale
        {
            get { return Properties.Translated.Resources.StrSelectRegionToDefineScale; }
        }

        public string StrSelectRegionToPlaceArc
        {
            get { return Properties.Translated.Resources.StrSelectRegionToPlaceArc; }
        }

        public string StrSelectRegionToPlaceElipse
        {
            get { return Properties.Translated.Resources.StrSelectRegionToPlaceElipse; }
        }

        public string StrSelectRegionToPlaceImage
        {
            get { return Properties.Translated.Resources.StrSelectRegionToPlaceImage; }
        }

        public string StrSelectSealColon
        {
            // This getter is written with a block body over several lines, but it behaves exactly
            // like the single-line getters around it: one read of the resource member, one return,
            // nothing else.
            get
            {
                return Properties.Translated.Resources.StrSelectSealColon;
            }
        }

        /// <summary>
        /// The long name has no runtime cost or effect. The member access is bound when the code
        /// compiles, not looked up by a string key while it runs, so a mistyped name fails the
        /// build instead of returning nothing at runtime.
        /// </summary>
        public string StrSelectSkipAddTheFilesTheSetWithoutModifyingThe
        {
            get { return Properties.Translated.Resources.StrSelectSkipAddTheFilesTheSetWithoutModifyingThe; }
        }

        public string StrSelectSource
        {
            get { return Properties.Translated.Resources.StrSelectSource; }
        }

        public string StrSelectSpaceName
        {
            get { return Properties.Translated.Resources.StrSelectSpaceName; }
        }

        public string StrSelectTagField
        {
            get { return Properties.Translated.Resources.StrSelectTagField; }
        }

        public string StrSelectTemplate
        {
            get { return Properties.Translated.Resources.StrSelectTemplate; }
        }

        public string StrSelectTemplateFolder
        {
            get { return Properties.Translated.Resources.StrSelectTemplateFolder; }
        }

        public string StrSelectTextMsg
        {
            get { return Properties.Translated.Resources.StrSelectTextMsg; }
        }

        public string StrSelectTheLanguagesAddUsingTheCheckboxesBelow
        {
            get { return Properties.Translated.Resources.StrSelectTheLanguagesAddUsingTheCheckboxesBelow; }
        }

        public string StrSelectTheTagRegion
        {
            get { return Properties.Translated.Resources.StrSelectTheTagRegion; }
        }

        public string StrSelectToChangePageScale
        {
            get { return Properties.Translated.Resources.StrSelectToChangePageScale; }
        }

        public string StrSelectTwoPointsToCalibrateMeasureTool
        {
            get { return Properties.Translated.Resources.StrSelectTwoPointsToCalibrateMeasureTool; }
        }

        public string StrSelectUniqueTag
        {
            get { return Properties.Translated.Resources.StrSelectUniqueTag; }
        }

        public string StrSelectWindow
        {
            get { return Properties.Translated.Resources.StrSelectWindow; }
        }

        public string StrSend
        {
            get { return Properties.Translated.Resources.StrSend; }
        }

        public string StrSendLogFiles
        {
            get { return Properties.Translated.Resources.StrSendLogFiles; }
        }

        public string StrSendToolChestToMirilixCloud
        {
            // Where a property sits in this list carries no meaning. The lookup is bound by member
            // name, so moving a property anywhere in the class leaves every returned value the
            // same.
            get { return Properties.Translated.Resources.StrSendToolChestToMirilixCloud; }
        }

        public string StrSendFilesToSessions
        {
            get { return Properties.Translated.Resources.StrSendFilesToSessions; }
        }

        public string StrSendingInvitations
        {
            get { return Properties.Translated.Resources.StrSendingInvitations; }
        }

        public string StrSendingToBBCloud
        {
            get { return Properties.Translated.Resources.StrSendingToBBCloud; }
        }

        public string StrSendInvitations
        {
            get { return Properties.Translated.Resources.StrSendInvitations; }
        }

        public string StrSensitivityColon
        {
            get { return Properties.Translated.Resources.StrSensitivityColon; }
        }

        public string StrSent
        {
            get { return Properties.Translated.Resources.StrSent; }
        }

        public string StrSeparateVerticalScale
        {
            get { return Properties.Translated.Resources.StrSeparateVerticalScale; }
        }

        public string StrSeparateYScale
        {
            get { return Properties.Translated.Resources.StrSeparateYScale; }
        }

        public string StrSeparator
        {
            get { return Properties.Translated.Resources.StrSeparator; }
        }

        public string StrSeparatorStyleColon
        {
            get { return Properties.Translated.Resources.StrSeparatorStyleColon; }
        }

        public string StrSeqeunceRebuild
        {
            get { return Properties.Translated.Resources.StrSeqeunceRebuild; }
        }

        public string StrSequence
        {
            get { return Properties.Translated.Resources.StrSequence; }
        }

        public string StrSequenceAdd
        {
            get { return Properties.Translated.Resources.StrSequenceAdd; }
        }

        public string StrSequenceDoesNotExistWouldYouLikeToAdd
        {
            // Reading this property only yields its stored value. No prompt is shown, no answer is
            // handled and no sequence is changed here; any such work belongs to whoever displays
            // it.
            get { return Properties.Translated.Resources.StrSequenceDoesNotExistWouldYouLikeToAdd; }
        }

        public string StrSequenceNumber
        {
            get { return Properties.Translated.Resources.StrSequenceNumber; }
        }

        public string StrSequenceReset
        {
            get { return Properties.Translated.Resources.StrSequenceReset; }
        }

        public string StrSequenceWouldYouLikeToRebuild
        {
            // As with StrSequenceDoesNotExistWouldYouLikeToAdd, the getter does nothing beyond the
            // read. Calling it any number of times has no side effect.
            get { return Properties.Translated.Resources.StrSequenceWouldYouLikeToRebuild; }
        }

        public string StrSerialNumber
        {
            get { return Properties.Translated.Resources.StrSerialNumber; }
        }

        public string StrServer
        {
            get { return Properties.Translated.Resources.StrServer; }
        }

        public string StrServerCheckinRequestComplete
        {
            get { return Properties.Translated.Resources.StrServerCheckinRequestComplete; }
        }

        public string StrServerColon
        {
            get { return Properties.Translated.Resources.StrServerColon; }
        }

        public string StrServerDoesNotSupportWindowsAuthentication
        {
            // No server is contacted and no authentication state is inspected here. The value is
            // the same whatever the state of any connection.
            get { return Properties.Translated.Resources.StrServerDoesNotSupportWindowsAuthentication; }
        }

        public string StrServerProfiles
        {
            get { return Properties.Translated.Resources.StrServerProfiles; }
        }

        public string StrServerRequiresAuthentication
        {
            get { return Properties.Translated.Resources.StrServerRequiresAuthentication; }
        }

        public string StrServers
        {
            get { return Properties.Translated.Resources.StrServers; }
        }

        public string StrServerUnknown
        {
            get { return Properties.Translated.Resources.StrServerUnknown; }
        }

        public string StrServiceProviders
        {
            get { return Properties.Translated.Resources.StrServiceProviders; }
        }

        public string StrSession
        {
            get { return Properties.Translated.Resources.StrSession; }
        }

        public string StrSessionDASHX
        {
            get { return Properties.Translated.Resources.StrSessionDASHX; }
        }

        public string StrSessionDocumentProperties
        {
            get { return Properties.Translated.Resources.StrSessionDocumentProperties; }
        }

        public string StrSessionExpires
        {
            get { return Properties.Translated.Resources.StrSessionExpires; }
        }

        public string StrSessionHostHasFinalized
        {
            get { return Properties.Translated.Resources.StrSessionHostHasFinalized; }
        }

        public string StrSessionID
        {
            get { return Properties.Translated.Resources.StrSessionID; }
        }

        public string StrSessionIdColon
        {
            get { return Properties.Translated.Resources.StrSessionIdColon; }
        }

        public string StrSessionInformation
        {
            get { return Properties.Translated.Resources.StrSessionInformation; }
        }

        public string StrSessionInvitation
        {
            get { return Properties.Translated.Resources.StrSessionInvitation; }
        }

        public string StrSessionInvitation1
        {
            get { return Properties.Translated.Resources.StrSessionInvitation1; }
        }

        public string StrSessionIsInactiveRenewQuestion
        {
            get { return Properties.Translated.Resources.StrSessionIsInactiveRenewQuestion; }
        }

        public string StrSessionLimitedToXAttendees
        {
            // The getter does no formatting and takes no count. If a caller needs a number in the
            // displayed text, it must insert it into the returned value itself.
            get { return Properties.Translated.Resources.StrSessionLimitedToXAttendees; }
        }

        public string StrSessionName
        {
            get { return Properties.Translated.Resources.StrSessionName; }
        }

        public string StrSessionNameAlreadyExists
        {
            get { return Properties.Translated.Resources.StrSessionNameAlreadyExists; }
        }

        public string StrSessionNameColon
        {
            get { return Properties.Translated.Resources.StrSessionNameColon; }
        }

        public string StrSessionNameSessionID
        {
            get { return Properties.Translated.Resources.StrSessionNameSessionID; }
        }

        public string StrSessionOwner
        {
            get { return Properties.Translated.Resources.StrSessionOwner; }
        }

        public string StrSessionOwnerCantSpecify
        {
            get { return Properties.Translated.Resources.StrSessionOwnerCantSpecify; }
        }

        public string StrSessionReport
        {
            get { return Properties.Translated.Resources.StrSessionReport; }
        }

        public string StrSessions
        {
            get { return Properties.Translated.Resources.StrSessions; }
        }

        public string StrSessionSettings
        {
            get { return Properties.Translated.Resources.StrSessionSettings; }
        }

        public string StrSessionSubfolder
        {
            get { return Properties.Translated.Resources.StrSessionSubfolder; }
        }

        public string StrSessionWillBeDeleteIn
        {
            // Reading this value starts no timer and changes no session. The same holds for
            // StrSessionWillBeMarkedInactiveIn below: each simply returns its member.
            get { return Properties.Translated.Resources.StrSessionWillBeDeleteIn; }
        }

        public string StrSessionWillBeMarkedInactiveIn
        {
            get { return Properties.Translated.Resources.StrSessionWillBeMarkedInactiveIn; }
        }

        public string StrSet_LatestVersions
        {
            // The underscore is part of both names. The property reads the member spelled exactly
            // StrSet_LatestVersions, so the underscore cannot be dropped from one side alone.
            get { return Properties.Translated.Resources.StrSet_LatestVersions; }
        }

        public string StrSetAFile
        {
            get { return Properties.Translated.Resources.StrSetAFile; }
        }

        public string StrSetBaselineScale
        {
            get { return Properties.Translated.Resources.StrSetBaselineScale; }
        }

        public string StrSetBFile
        {
            get { return Properties.Translated.Resources.StrSetBFile; }
        }

        public string StrSetBoundingBoxColor
        {
            get { return Properties.Translated.Resources.StrSetBoundingBoxColor; }
        }

        public string StrSetByOnAt
        {
            // As with the other getters, no arguments are merged in. Any person, date or time
            // shown alongside this value has to be supplied by the caller after reading it.
            get { return Properties.Translated.Resources.StrSetByOnAt; }
        }

        public string StrSetCategoriesManageTemplates
        {
            get { return Properties.Translated.Resources.StrSetCategoriesManageTemplates; }
        }

        public string StrSetClosing
        {
            get { return Properties.Translated.Resources.StrSetClosing; }
        }

        public string StrSetClosingMessage
        {
            get { return Properties.Translated.Resources.StrSetClosingMessage; }
        }

        public string StrSetCouldNotFindFile
        {
            get { return Properties.Translated.Resources.StrSetCouldNotFindFile; }
        }

        public string StrSetDefault
        {
            get { return Properties.Translated.Resources.StrSetDefault; }
        }

        public string StrSetDefault3DView
        {
            get { return Properties.Translated.Resources.StrSetDefault3DView; }
        }

        public string StrSetFirst
        {
            get { return Properties.Translated.Resources.StrSetFirst; }
        }

        public string StrSetFolderEllipsis
        {
            get { return Properties.Translated.Resources.StrSetFolderEllipsis; }
        }

        public string StrSetMargins
        {
            get { return Properties.Translated.Resources.StrSetMargins; }
        }

        public string StrSetMarkupLayer
        {
            get { return Properties.Translated.Resources.StrSetMarkupLayer; }
        }

        public string StrSetNameColumnName
        {
            get { return Properties.Translated.Resources.StrSetNameColumnName; }
        }

        public string StrSetNamePrefix
        {
            get { return Properties.Translated.Resources.StrSetNamePrefix; }
        }

        public string StrSetNew
        {
            get { return Properties.Translated.Resources.StrSetNew; }
        }

        public string StrSetOpenInNewWindowOptionForHyperlinksAndActions
        {
            get { return Properties.Translated.Resources.StrSetOpenInNewWindowOptionForHyperlinksAndActions; }
        }

        public string StrSetOptions
        {
            get { return Properties.Translated.Resources.StrSetOptions; }
        }

        public string StrSetOutputFolder
        {
            get { return Properties.Translated.Resources.StrSetOutputFolder; }
        }

        public string StrSetPasswords
        {
            // Returns text only. No password is read, stored or compared by this property, and
            // none of the neighbouring StrSet getters touch passwords, permissions, margins or
            // scale either.
            get { return Properties.Translated.Resources.StrSetPasswords; }
        }

        public string StrSetPermissions
        {
            get { return Properties.Translated.Resources.StrSetPermissions; }
        }

        public string StrSetProportional
        {
            get { return Properties.Translated.Resources.StrSetProportional; }
        }

        public string StrSetsAdvancedOptions
        {
            get { return Properties.Translated.Resources.StrSetsAdvancedOptions; }
        }

        public string StrSetScale
        {
            get { return Properties.Translated.Resources.StrSetScale; }
        }

        public string StrSetsColon
        {
            get { return Properties.Translated.Resources.StrSetsColon; }
        }

        public string StrSetsEditTags
        {
            // Like every getter in this class, a null or empty value from the resource member is
            // passed straight to the caller. Code that displays it must cope with that, because
            // nothing here substitutes a default.
            get { return Properties.Translated.Resources.StrSetsEditTags; }
        }
    }
}
