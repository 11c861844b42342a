/*
 * Exposes a run of localized strings as read-only instance properties of CoreLocBind. Each getter
 * forwards straight to the member of the same name on Resources, from the Properties namespace
 * imported here. No property keeps a field or a cache, so every read goes back to Resources and
 * returns whatever it yields at that moment. The members do not depend on one another, need no
 * call order and share no state inside this class.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every property below has this shape: a get-only accessor whose one statement reads the
        /// Resources member with the identical name. If a key is renamed in Resources, the wrapper
        /// must be renamed too, or the build fails at the return line.
        /// </summary>
        public string StrAreYouSureYouWantToDeleteItems
        {
            get
            {
                // The value is returned with no formatting, trimming or null check, so whatever
                // Resources supplies reaches the caller unchanged. Any exception raised during the
                // lookup passes out through this getter, since nothing here catches it.
                return Resources.StrAreYouSureYouWantToDeleteItems;
            }
        }

        /// <summary>
        /// There is no setter, so assigning to this property does not compile, and anything that
        /// targets it can only read it.
        /// </summary>
        public string StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone
        {
            get
            {
                return Resources.StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone;
            }
        }

        public string StrAreYouSureYouWantToDismissTheAlert
        {
            get
            {
                return Resources.StrAreYouSureYouWantToDismissTheAlert;
            }
        }

        public string StrAreYouSureYouWantToDismissTheseAlerts
        {
            get
            {
                return Resources.StrAreYouSureYouWantToDismissTheseAlerts;
            }
        }

        public string StrAreYouSureYouWantToHideTheMenuBar
        {
            get
            {
                return Resources.StrAreYouSureYouWantToHideTheMenuBar;
            }
        }

        /// <summary>
        /// The four members from here through StrAreYouSureYouWantToOverwriteExistingToolSet each
        /// read a separate key. Editing the text for one of them leaves the other three unchanged.
        /// </summary>
        public string StrAreYouSureYouWantToOverwriteExistingHatchSet
        {
            get
            {
                return Resources.StrAreYouSureYouWantToOverwriteExistingHatchSet;
            }
        }

        public string StrAreYouSureYouWantToOverwriteExistingLineSet
        {
            get
            {
                return Resources.StrAreYouSureYouWantToOverwriteExistingLineSet;
            }
        }

        public string StrAreYouSureYouWantToOverwriteExistingStructure
        {
            get
            {
                return Resources.StrAreYouSureYouWantToOverwriteExistingStructure;
            }
        }

        public string StrAreYouSureYouWantToOverwriteExistingToolSet
        {
            get
            {
                return Resources.StrAreYouSureYouWantToOverwriteExistingToolSet;
            }
        }

        public string StrAreYouSureYouWantToOverwriteStamp
        {
            get
            {
                return Resources.StrAreYouSureYouWantToOverwriteStamp;
            }
        }

        /// <summary>
        /// The getter returns the stored text as is and fills in nothing, so any substitution into
        /// it is up to the caller.
        /// </summary>
        public string StrAreYouSureYouWantToRemoveX
        {
            get
            {
                return Resources.StrAreYouSureYouWantToRemoveX;
            }
        }

        public string StrAreYouSureYouWantToSkipMigration
        {
            get
            {
                return Resources.StrAreYouSureYouWantToSkipMigration;
            }
        }

        public string StrAreYouSureYouWantToStopTheSyncProcess
        {
            get
            {
                return Resources.StrAreYouSureYouWantToStopTheSyncProcess;
            }
        }

        public string StrArial
        {
            get
            {
                return Resources.StrArial;
            }
        }

        public string StrArrow
        {
            get
            {
                return Resources.StrArrow;
            }
        }

        public string StrArrowProperties
        {
            get
            {
                return Resources.StrArrowProperties;
            }
        }

        public string StrArtBox
        {
            get
            {
                return Resources.StrArtBox;
            }
        }

        public string StrArtwork
        {
            get
            {
                return Resources.StrArtwork;
            }
        }

        public string StrAscending
        {
            get
            {
                return Resources.StrAscending;
            }
        }

        /// <summary>
        /// Some members carry a Colon suffix and others with a similar name do not. Each maps to
        /// its own key, and nothing here adds or strips punctuation, so each form stays exactly as
        /// Resources defines it.
        /// </summary>
        public string StrAsColon
        {
            get
            {
                return Resources.StrAsColon;
            }
        }

        public string StrAsDisplayedOnSheet
        {
            get
            {
                return Resources.StrAsDisplayedOnSheet;
            }
        }

        public string StrAServerWithThatAddressAlreadyExists
        {
            get
            {
                return Resources.StrAServerWithThatAddressAlreadyExists;
            }
        }

        public string StrAskAttachLogsSupport
        {
            get
            {
                return Resources.StrAskAttachLogsSupport;
            }
        }

        public string StrAssemblingTheDocumentColon
        {
            get
            {
                return Resources.StrAssemblingTheDocumentColon;
            }
        }

        public string StrAssemblyColon
        {
            get
            {
                return Resources.StrAssemblyColon;
            }
        }

        public string StrAssemblyFilter
        {
            get
            {
                return Resources.StrAssemblyFilter;
            }
        }

        public string StrAssignee
        {
            get
            {
                return Resources.StrAssignee;
            }
        }

        public string StrAssignLayer
        {
            get
            {
                return Resources.StrAssignLayer;
            }
        }

        public string StrAssignNumericValueColon
        {
            get
            {
                return Resources.StrAssignNumericValueColon;
            }
        }

        public string StrAssignToCategoriesByColon
        {
            get
            {
                return Resources.StrAssignToCategoriesByColon;
            }
        }

        public string StrAt
        {
            get
            {
                return Resources.StrAt;
            }
        }

        public string StrAtEndOfSheet
        {
            get
            {
                return Resources.StrAtEndOfSheet;
            }
        }

        public string StrAttachCurrentFiles
        {
            get
            {
                return Resources.StrAttachCurrentFiles;
            }
        }

        public string StrAttachMediaAsLinkedFiles
        {
            get
            {
                return Resources.StrAttachMediaAsLinkedFiles;
            }
        }

        public string StrAttachment
        {
            get
            {
                return Resources.StrAttachment;
            }
        }

        public string StrAttachmentsPlusPage
        {
            get
            {
                return Resources.StrAttachmentsPlusPage;
            }
        }

        public string StrAttemptAutoDetection
        {
            get
            {
                return Resources.StrAttemptAutoDetection;
            }
        }

        public string StrAttemptToCheckOutFilesOnOpen
        {
            get
            {
                return Resources.StrAttemptToCheckOutFilesOnOpen;
            }
        }

        public string StrAttendedProjects
        {
            get
            {
                return Resources.StrAttendedProjects;
            }
        }

        public string StrAttendedSessions
        {
            get
            {
                return Resources.StrAttendedSessions;
            }
        }

        public string StrAttendee
        {
            get
            {
                return Resources.StrAttendee;
            }
        }

        /// <summary>
        /// StrAttendeeAccess and StrAttendeeAccessMessage are separate keys that this class never
        /// combines, so a caller that needs both must read each property.
        /// </summary>
        public string StrAttendeeAccess
        {
            get
            {
                return Resources.StrAttendeeAccess;
            }
        }

        public string StrAttendeeAccessMessage
        {
            get
            {
                return Resources.StrAttendeeAccessMessage;
            }
        }

        public string StrAttendeeCantSpecify
        {
            get
            {
                return Resources.StrAttendeeCantSpecify;
            }
        }

        public string StrAttendeePermissions
        {
            get
            {
                return Resources.StrAttendeePermissions;
            }
        }

        public string StrAttendees
        {
            get
            {
                return Resources.StrAttendees;
            }
        }

        public string StrAttendeesAreConnectedDoYouWishToContinue
        {
            get
            {
                return Resources.StrAttendeesAreConnectedDoYouWishToContinue;
            }
        }

        public string StrAttendeesCanMarkupAllSessionDocuments
        {
            get
            {
                return Resources.StrAttendeesCanMarkupAllSessionDocuments;
            }
        }

        public string StrAttendeesCanPrintAllSessionDocuments
        {
            get
            {
                return Resources.StrAttendeesCanPrintAllSessionDocuments;
            }
        }

        public string StrAttendeesCanSendMarkupAlerts
        {
            get
            {
                return Resources.StrAttendeesCanSendMarkupAlerts;
            }
        }

        public string StrAttendeesCanUploadDocumentsToASession
        {
            get
            {
                return Resources.StrAttendeesCanUploadDocumentsToASession;
            }
        }

        public string StrAttendeesConnected
        {
            get
            {
                return Resources.StrAttendeesConnected;
            }
        }

        public string StrAttendeesHaveFullAdministrativeRights
        {
            get
            {
                return Resources.StrAttendeesHaveFullAdministrativeRights;
            }
        }

        public string StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments
        {
            get
            {
                return Resources.StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments;
            }
        }

        public string StrAudio
        {
            get
            {
                return Resources.StrAudio;
            }
        }

        public string StrAuditBookmarks
        {
            get
            {
                return Resources.StrAuditBookmarks;
            }
        }

        public string StrAuthentication
        {
            get
            {
                return Resources.StrAuthentication;
            }
        }

        public string StrAuthor
        {
            get
            {
                return Resources.StrAuthor;
            }
        }

        public string StrAuthorColon
        {
            get
            {
                return Resources.StrAuthorColon;
            }
        }

        public string StrAuthorityColonSpace
        {
            get
            {
                return Resources.StrAuthorityColonSpace;
            }
        }

        /// <summary>
        /// The all-capitals identifier is kept exactly as the Resources member is spelled. C# names
        /// are case-sensitive, so StrAUTHORVALUE and StrAuthor are unrelated members even though
        /// their letters overlap.
        /// </summary>
        public string StrAUTHORVALUE
        {
            get
            {
                return Resources.StrAUTHORVALUE;
            }
        }

        public string StrAuto
        {
            get
            {
                return Resources.StrAuto;
            }
        }

        public string StrAutoAdvance
        {
            get
            {
                return Resources.StrAutoAdvance;
            }
        }

        public string StrAutoAdvanceEvery
        {
            get
            {
                return Resources.StrAutoAdvanceEvery;
            }
        }

        public string StrAutoalignment
        {
            get
            {
                return Resources.StrAutoalignment;
            }
        }

        public string StrAutoCAD
        {
            get
            {
                return Resources.StrAutoCAD;
            }
        }

        public string StrAutoCADPageSizes
        {
            get
            {
                return Resources.StrAutoCADPageSizes;
            }
        }

        public string StrAutoCompleteCategoryEmail
        {
            get
            {
                return Resources.StrAutoCompleteCategoryEmail;
            }
        }

        public string StrAutoCompleteCategoryLabel
        {
            get
            {
                return Resources.StrAutoCompleteCategoryLabel;
            }
        }

        public string StrAutoCompleteCategorySearch
        {
            get
            {
                return Resources.StrAutoCompleteCategorySearch;
            }
        }

        public string StrAutoCompleteCategorySubject
        {
            get
            {
                return Resources.StrAutoCompleteCategorySubject;
            }
        }

        public string StrAutoCompleteList
        {
            get
            {
                return Resources.StrAutoCompleteList;
            }
        }

        public string StrAutoDetect
        {
            get
            {
                return Resources.StrAutoDetect;
            }
        }

        public string StrAutoDetectByPageSize
        {
            get
            {
                return Resources.StrAutoDetectByPageSize;
            }
        }

        /// <summary>
        /// StrAutoDetectByPageSize1 reads a different key from StrAutoDetectByPageSize. The
        /// trailing 1 is part of the member name, so the two may hold different text and cannot be
        /// swapped for each other.
        /// </summary>
        public string StrAutoDetectByPageSize1
        {
            get
            {
                return Resources.StrAutoDetectByPageSize1;
            }
        }

        public string StrAutoDetectFormFields
        {
            get
            {
                return Resources.StrAutoDetectFormFields;
            }
        }

        public string StrAutoDetectSharePointLinks
        {
            get
            {
                return Resources.StrAutoDetectSharePointLinks;
            }
        }

        public string StrAutoDetectSharePointNetworkPaths
        {
            get
            {
                return Resources.StrAutoDetectSharePointNetworkPaths;
            }
        }

        public string StrAutoFormsAddingFields
        {
            get
            {
                return Resources.StrAutoFormsAddingFields;
            }
        }

        public string StrAutoFormsAnalyzingTables
        {
            get
            {
                return Resources.StrAutoFormsAnalyzingTables;
            }
        }

        public string StrAutoFormsAnalyzingText
        {
            get
            {
                return Resources.StrAutoFormsAnalyzingText;
            }
        }

        public string StrAutoFormsScanningTables
        {
            get
            {
                return Resources.StrAutoFormsScanningTables;
            }
        }

        public string StrAutohideOcclusions
        {
            get
            {
                return Resources.StrAutohideOcclusions;
            }
        }

        public string StrAutohideSelectionOcclusions
        {
            get
            {
                return Resources.StrAutohideSelectionOcclusions;
            }
        }

        public string StrAutoLabelingPages
        {
            get
            {
                return Resources.StrAutoLabelingPages;
            }
        }

        public string StrAutoMark
        {
            get
            {
                return Resources.StrAutoMark;
            }
        }

        public string StrAutomarkParsingText
        {
            get
            {
                return Resources.StrAutomarkParsingText;
            }
        }

        public string StrAutomatchAddedFiles
        {
            get
            {
                return Resources.StrAutomatchAddedFiles;
            }
        }

        public string StrAutomatic
        {
            get
            {
                return Resources.StrAutomatic;
            }
        }

        public string StrAutomaticallyCenteredOnSeal
        {
            get
            {
                return Resources.StrAutomaticallyCenteredOnSeal;
            }
        }

        public string StrAutomaticallyDetectNumbers
        {
            get
            {
                return Resources.StrAutomaticallyDetectNumbers;
            }
        }

        public string StrAutomaticallyExportWhenSavingSet
        {
            get
            {
                return Resources.StrAutomaticallyExportWhenSavingSet;
            }
        }

        public string StrAutomaticallyReduceBitDepthOfCompatibleImages
        {
            get
            {
                return Resources.StrAutomaticallyReduceBitDepthOfCompatibleImages;
            }
        }

        public string StrAutomaticallyReorderBookmarks
        {
            get
            {
                return Resources.StrAutomaticallyReorderBookmarks;
            }
        }

        public string StrAutomaticallySplitCountMeasurementsBySpace
        {
            get
            {
                return Resources.StrAutomaticallySplitCountMeasurementsBySpace;
            }
        }

        public string StrAutomaticallySwitchtoNewWebTabsUponCreation
        {
            get
            {
                return Resources.StrAutomaticallySwitchtoNewWebTabsUponCreation;
            }
        }

        /// <summary>
        /// This member is declared after StrAutomaticallySwitchtoNewWebTabsUponCreation rather than
        /// next to StrAutomaticallySplitCountMeasurementsBySpace. Declaration order has no effect
        /// on lookup, so moving members changes nothing at runtime as long as their names stay the
        /// same.
        /// </summary>
        public string StrAutomaticallySplitCountMeasurementsBySpace1
        {
            get
            {
                return Resources.StrAutomaticallySplitCountMeasurementsBySpace1;
            }
        }

        public string StrAutomaticallyUploadFiles
        {
            get
            {
                return Resources.StrAutomaticallyUploadFiles;
            }
        }

        public string StrAutoRecognizeText
        {
            get
            {
                return Resources.StrAutoRecognizeText;
            }
        }

        public string StrAutoReorderBookmarks
        {
            get
            {
                return Resources.StrAutoReorderBookmarks;
            }
        }

        /// <summary>
        /// StrAutoRotate90 and StrAutoRotate901 are distinct members. The digits are part of each
        /// identifier, and the getter computes nothing from them.
        /// </summary>
        public string StrAutoRotate90
        {
            get
            {
                return Resources.StrAutoRotate90;
            }
        }

        public string StrAutoRotate901
        {
            get
            {
                return Resources.StrAutoRotate901;
            }
        }

        public string StrAutoScale
        {
            get
            {
                return Resources.StrAutoScale;
            }
        }

        public string StrAutoScan
        {
            get
            {
                return Resources.StrAutoScan;
            }
        }

        public string StrAutoSelect
        {
            get
            {
                return Resources.StrAutoSelect;
            }
        }

        public string StrAutoSelectPaperSize
        {
            get
            {
                return Resources.StrAutoSelectPaperSize;
            }
        }

        public string StrAutoSize
        {
            get
            {
                return Resources.StrAutoSize;
            }
        }

        /// <summary>
        /// Only capitalization and spelling separate StrAutosizeText from StrAutoSize as
        /// identifiers. Each wrapper must copy the exact casing of its Resources member to compile.
        /// </summary>
        public string StrAutosizeText
        {
            get
            {
                return Resources.StrAutosizeText;
            }
        }

        public string StrAutosizeTextBox
        {
            get
            {
                return Resources.StrAutosizeTextBox;
            }
        }

        public string StrAutosizeTextBoxAndCalloutMarkups
        {
            get
            {
                return Resources.StrAutosizeTextBoxAndCalloutMarkups;
            }
        }

        public string StrAutosortAddedFiles
        {
            get
            {
                return Resources.StrAutosortAddedFiles;
            }
        }

        /// <summary>
        /// The six AutoTag members that follow form two sets of three: one set uses PerSheetNumber
        /// in the name and the other uses BasedOnSheetNumber. All six read separate keys, and
        /// nothing in this class chooses between the sets.
        /// </summary>
        public string StrAutoTagDisciplinePerSheetNumberAIAStandards
        {
            get
            {
                return Resources.StrAutoTagDisciplinePerSheetNumberAIAStandards;
            }
        }

        public string StrAutoTagRevisionNumberPerSheetNumber
        {
            get
            {
                return Resources.StrAutoTagRevisionNumberPerSheetNumber;
            }
        }

        public string StrAutoTagSheetTypePerSheetNumberAIAStandards
        {
            get
            {
                return Resources.StrAutoTagSheetTypePerSheetNumberAIAStandards;
            }
        }

        public string StrAutoTagDisciplineBasedOnSheetNumber
        {
            get
            {
                return Resources.StrAutoTagDisciplineBasedOnSheetNumber;
            }
        }

        public string StrAutoTagRevisionNumberBasedOnSheetNumber
        {
            get
            {
                return Resources.StrAutoTagRevisionNumberBasedOnSheetNumber;
            }
        }

        public string StrAutoTagSheetTypeBasedOnSheetNumber
        {
            get
            {
                return Resources.StrAutoTagSheetTypeBasedOnSheetNumber;
            }
        }

        public string StrAvailable
        {
            get
            {
                return Resources.StrAvailable;
            }
        }

        public string StrAvailableScripts
        {
            get
            {
                return Resources.StrAvailableScripts;
            }
        }

        public string StrAvailableSessions
        {
            get
            {
                return Resources.StrAvailableSessions;
            }
        }

        public string StrAvailableViewssheets
        {
            get
            {
                return Resources.StrAvailableViewssheets;
            }
        }

        public string StrAverage
        {
            get
            {
                return Resources.StrAverage;
            }
        }

        /// <summary>
        /// StrBack, StrBack1 and StrBackAmp read three separate keys, and none of these getters
        /// derives its value from another.
        /// </summary>
        public string StrBack
        {
            get
            {
                return Resources.StrBack;
            }
        }

        public string StrBack1
        {
            get
            {
                return Resources.StrBack1;
            }
        }

        public string StrBackAmp
        {
            get
            {
                return Resources.StrBackAmp;
            }
        }

        public string StrBackground
        {
            get
            {
                return Resources.StrBackground;
            }
        }

        public string StrBackgroundColon
        {
            get
            {
                return Resources.StrBackgroundColon;
            }
        }

        public string StrBackgroundColor
        {
            get
            {
                return Resources.StrBackgroundColor;
            }
        }

        public string StrBackgroundColorColon
        {
            get
            {
                return Resources.StrBackgroundColorColon;
            }
        }

        public string StrBackspace
        {
            get
            {
                return Resources.StrBackspace;
            }
        }

        public string StrBackup
        {
            get
            {
                return Resources.StrBackup;
            }
        }

        public string StrBackupSettings
        {
            get
            {
                return Resources.StrBackupSettings;
            }
        }

        public string StrBackward
        {
            get
            {
                return Resources.StrBackward;
            }
        }

        public string StrBaseLayer
        {
            get
            {
                return Resources.StrBaseLayer;
            }
        }

        public string StrBaselineOffsetColon
        {
            get
            {
                return Resources.StrBaselineOffsetColon;
            }
        }

        public string StrBaseURLColon
        {
            get
            {
                return Resources.StrBaseURLColon;
            }
        }

        public string StrBasic
        {
            get
            {
                return Resources.StrBasic;
            }
        }

        /// <summary>
        /// A long run of members with the Batch prefix begins here. They share only the prefix;
        /// each reads its own key, with no shared helper or state.
        /// </summary>
        public string StrBatch
        {
            get
            {
                return Resources.StrBatch;
            }
        }

        public string StrBatchGalviTropress
        {
            get
            {
                return Resources.StrBatchGalviTropress;
            }
        }

        public string StrBatchCheckIn
        {
            get
            {
                return Resources.StrBatchCheckIn;
            }
        }

        public string StrBatchCompareDocuments
        {
            get
            {
                return Resources.StrBatchCompareDocuments;
            }
        }

        public string StrBatchCompareSummaryReport
        {
            get
            {
                return Resources.StrBatchCompareSummaryReport;
            }
        }

        public string StrBatchComplete
        {
            get
            {
                return Resources.StrBatchComplete;
            }
        }

        public string StrBatchConfigurationFile
        {
            get
            {
                return Resources.StrBatchConfigurationFile;
            }
        }

        public string StrBatchConvertEllipsis
        {
            get
            {
                return Resources.StrBatchConvertEllipsis;
            }
        }

        public string StrBatchCreateFileList
        {
            get
            {
                return Resources.StrBatchCreateFileList;
            }
        }

        public string StrBatchCropAndPageSetup
        {
            get
            {
                return Resources.StrBatchCropAndPageSetup;
            }
        }

        public string StrBatchErrorSummary
        {
            get
            {
                return Resources.StrBatchErrorSummary;
            }
        }

        public string StrBatchFileReadonly
        {
            get
            {
                return Resources.StrBatchFileReadonly;
            }
        }

        public string StrBatchLink
        {
            get
            {
                return Resources.StrBatchLink;
            }
        }

        public string StrBatchLinkComplete
        {
            get
            {
                return Resources.StrBatchLinkComplete;
            }
        }

        public string StrBatchLinkExceptionOccurredInTheseDocuments
        {
            get
            {
                return Resources.StrBatchLinkExceptionOccurredInTheseDocuments;
            }
        }

        public string StrBatchLinkSearchesForTheTermsBelowAndLinksThemThe
        {
            get
            {
                return Resources.StrBatchLinkSearchesForTheTermsBelowAndLinksThemThe;
            }
        }

        public string StrBatchLinkSummary
        {
            get
            {
                return Resources.StrBatchLinkSummary;
            }
        }

        /// <summary>
        /// StrBatchMarkupUpload1Markup and StrBatchMarkupUploadXMarkups are separate properties.
        /// This class makes no choice between them based on a count, so the caller must pick which
        /// one to show and supply any number itself.
        /// </summary>
        public string StrBatchMarkupUpload1Markup
        {
            get
            {
                return Resources.StrBatchMarkupUpload1Markup;
            }
        }

        public string StrBatchMarkupUploadXMarkups
        {
            get
            {
                return Resources.StrBatchMarkupUploadXMarkups;
            }
        }

        public string StrBatchMatchExtractedToPathFormat
        {
            get
            {
                return Resources.StrBatchMatchExtractedToPathFormat;
            }
        }

        public string StrBatchOptions
        {
            get
            {
                return Resources.StrBatchOptions;
            }
        }

        public string StrBatchOverlayPages
        {
            get
            {
                return Resources.StrBatchOverlayPages;
            }
        }

        public string StrBatchOverlaySummaryReport
        {
            get
            {
                return Resources.StrBatchOverlaySummaryReport;
            }
        }

        public string StrBatchPageRange
        {
            get
            {
                return Resources.StrBatchPageRange;
            }
        }

        public string StrBatchPrint
        {
            get
            {
                return Resources.StrBatchPrint;
            }
        }

        public string StrBatchProcess
        {
            get
            {
                return Resources.StrBatchProcess;
            }
        }

        public string StrBatchSearchSummary
        {
            get
            {
                return Resources.StrBatchSearchSummary;
            }
        }

        public string StrBatchSign
        {
            get
            {
                return Resources.StrBatchSign;
            }
        }

        public string StrBatchSignSealSummary
        {
            get
            {
                return Resources.StrBatchSignSealSummary;
            }
        }

        public string StrBatchSlipsheetPages
        {
            get
            {
                return Resources.StrBatchSlipsheetPages;
            }
        }

        public string StrBatchSlipSheetSummaryReport
        {
            get
            {
                return Resources.StrBatchSlipSheetSummaryReport;
            }
        }

        public string StrBatchStartup
        {
            get
            {
                return Resources.StrBatchStartup;
            }
        }

        public string StrBatchSummary
        {
            get
            {
                return Resources.StrBatchSummary;
            }
        }

        public string StrBatchSummaryConfigFilter
        {
            get
            {
                return Resources.StrBatchSummaryConfigFilter;
            }
        }

        public string StrBatchWarning
        {
            get
            {
                return Resources.StrBatchWarning;
            }
        }

        public string StrBatesNumber
        {
            get
            {
                return Resources.StrBatesNumber;
            }
        }

        public string StrBatesNumberFormat
        {
            get
            {
                return Resources.StrBatesNumberFormat;
            }
        }

        /// <summary>
        /// StrBaxTitle, StrBexTitle, StrBfxTitle and StrBhxTitle sit apart in the file but have the
        /// same shape, each reading only its own key.
        /// </summary>
        public string StrBaxTitle
        {
            get
            {
                return Resources.StrBaxTitle;
            }
        }

        public string StrBccColon
        {
            get
            {
                return Resources.StrBccColon;
            }
        }

        public string StrBCFFilesType
        {
            get
            {
                return Resources.StrBCFFilesType;
            }
        }

        public string StrBCXFilesType
        {
            get
            {
                return Resources.StrBCXFilesType;
            }
        }

        public string StrBefore
        {
            get
            {
                return Resources.StrBefore;
            }
        }

        public string StrBeforeColon
        {
            get
            {
                return Resources.StrBeforeColon;
            }
        }

        /// <summary>
        /// StrBeforeNoSpace and StrBeforeWithSpace differ only in the keys they read. The getter
        /// adds and removes no whitespace, so any difference in spacing lives entirely in the
        /// resource text.
        /// </summary>
        public string StrBeforeNoSpace
        {
            get
            {
                return Resources.StrBeforeNoSpace;
            }
        }

        public string StrBeforeWithSpace
        {
            get
            {
                return Resources.StrBeforeWithSpace;
            }
        }

        public string StrBehavior
        {
            get
            {
                return Resources.StrBehavior;
            }
        }

        public string StrBehaviorColon
        {
            get
            {
                return Resources.StrBehaviorColon;
            }
        }

        public string StrBeveled
        {
            get
            {
                return Resources.StrBeveled;
            }
        }

        public string StrBexFileUnsavedQuestion
        {
            get
            {
                return Resources.StrBexFileUnsavedQuestion;
            }
        }

        public string StrBexTitle
        {
            get
            {
                return Resources.StrBexTitle;
            }
        }

        public string StrBFXFileExchange
        {
            get
            {
                return Resources.StrBFXFileExchange;
            }
        }

        public string StrBfxTitle
        {
            get
            {
                return Resources.StrBfxTitle;
            }
        }

        public string StrBhxTitle
        {
            get
            {
                return Resources.StrBhxTitle;
            }
        }

        public string StrBindingColon
        {
            get
            {
                return Resources.StrBindingColon;
            }
        }

        public string StrBindPrintJobs
        {
            get
            {
                return Resources.StrBindPrintJobs;
            }
        }

        public string StrBitDepth
        {
            get
            {
                return Resources.StrBitDepth;
            }
        }

        public string StrBlackAndWhite
        {
            get
            {
                return Resources.StrBlackAndWhite;
            }
        }

        public string StrBlackLines
        {
            get
            {
                return Resources.StrBlackLines;
            }
        }

        /// <summary>
        /// Strblank uses a lowercase b and sits beside StrBlank_1. Both spellings are kept as they
        /// are because each must match its Resources member. Neither getter falls back to the other
        /// when one value is missing.
        /// </summary>
        public string Strblank
        {
            get
            {
                return Resources.Strblank;
            }
        }

        public string StrBlank_1
        {
            get
            {
                return Resources.StrBlank_1;
            }
        }

        public string StrBlankSettings
        {
            get
            {
                return Resources.StrBlankSettings;
            }
        }

        public string StrBleedBox
        {
            get
            {
                return Resources.StrBleedBox;
            }
        }

        /// <summary>
        /// StrBlendColon, StrBlendMode and StrBlendModeColon are three separate keys. The Colon
        /// variants are not built by appending anything to the plain one.
        /// </summary>
        public string StrBlendColon
        {
            get
            {
                return Resources.StrBlendColon;
            }
        }

        public string StrBlendMode
        {
            get
            {
                return Resources.StrBlendMode;
            }
        }

        /// <summary>
        /// The getters use no fields of CoreLocBind, so every instance returns the same text for a
        /// given property at a given moment.
        /// </summary>
        public string StrBlendModeColon
        {
            get
            {
                return Resources.StrBlendModeColon;
            }
        }
    }
}
