/*
 * Exposes localized interface strings, from restricting users through search terms, as read-only
 * instance properties on the partial Translated class. Each property returns the like-named member
 * of Resources, from the imported Properties.Translated namespace, without storing or changing it.
 * No property reads instance state, so every Translated object returns the same text as any other.
 * The properties are grouped into regions named mostly after their leading word, and each property
 * name is exactly the name of the Resources member it reads.
 */
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        #region RESTRICT

        /// <summary>
        /// An expression-bodied getter has no backing field, so the value is fetched from Resources
        /// on every access rather than cached. Whatever Resources returns at the moment of the
        /// read, including after any change to it, is what the caller gets.
        /// </summary>
        public string StrRestrictUsers => Resources.StrRestrictUsers;

        #endregion RESTRICT

        #region RESULT

        /// <summary>
        /// The text after each #endregion repeats the region name, but the compiler ignores that
        /// text, so the two names are not checked against each other and regions have no effect on
        /// the compiled members.
        /// </summary>
        public string StrResult => Resources.StrResult;

        public string StrResultCancelled => Resources.StrResultCancelled;

        /// <summary>
        /// Singular and plural wording are separate entries (StrResult and StrResults); nothing
        /// here picks between them by count, so that choice rests with the caller.
        /// </summary>
        public string StrResults => Resources.StrResults;

        public string StrResultsCompleted => Resources.StrResultsCompleted;

        #endregion RESULT

        #region RETAIN

        public string StrRetain => Resources.StrRetain;

        public string StrRetainLayerInformationWhenCopyingMarkups => Resources.StrRetainLayerInformationWhenCopyingMarkups;

        #endregion RETAIN

        #region RETRY

        public string StrRetry => Resources.StrRetry;

        public string StrRetryDownload => Resources.StrRetryDownload;

        public string StrRetryUpload => Resources.StrRetryUpload;

        #endregion RETRY

        #region REUSE

        public string StrReuse => Resources.StrReuse;

        public string StrReuseTools => Resources.StrReuseTools;

        #endregion REUSE

        #region REVERSE

        public string StrReverse => Resources.StrReverse;

        public string StrReverseMouseWheelWhenZooming => Resources.StrReverseMouseWheelWhenZooming;

        #endregion REVERSE

        #region REVERT

        public string StrRevert => Resources.StrRevert;

        public string StrRevertAllBoxes => Resources.StrRevertAllBoxes;

        public string StrRevertChanges => Resources.StrRevertChanges;

        public string StrRevertChangesUndoChanges => Resources.StrRevertChangesUndoChanges;

        #endregion REVERT

        #region REVIEW

        public string StrReviewAndPublish => Resources.StrReviewAndPublish;

        public string StrReviewing => Resources.StrReviewing;

        public string StrReviewText => Resources.StrReviewText;

        public string StrReviewTextMsg => Resources.StrReviewTextMsg;

        #endregion REVIEW

        #region REVISE

        public string StrRevisedFile => Resources.StrRevisedFile;

        public string StrRevisedFiles => Resources.StrRevisedFiles;

        public string StrRevisedPage => Resources.StrRevisedPage;

        public string StrRevisedPageOnly => Resources.StrRevisedPageOnly;

        public string StrRevisedPages => Resources.StrRevisedPages;

        public string StrReviseFiles => Resources.StrReviseFiles;

        public string StrRevision => Resources.StrRevision;

        public string StrRevisionAbbreviation => Resources.StrRevisionAbbreviation;

        public string StrRevisionActionColon => Resources.StrRevisionActionColon;

        public string StrRevisionDate => Resources.StrRevisionDate;

        public string StrRevisionDescription => Resources.StrRevisionDescription;

        public string StrRevisionFieldColon => Resources.StrRevisionFieldColon;

        public string StrRevisionFilterColon => Resources.StrRevisionFilterColon;

        public string StrRevisionHistory => Resources.StrRevisionHistory;

        public string StrRevisionNumber => Resources.StrRevisionNumber;

        #endregion REVISE

        #region REVIT

        public string StrRevitFront => Resources.StrRevitFront;

        #endregion REVIT

        #region REVOKE

        public string StrRevokeCheckout => Resources.StrRevokeCheckout;

        /// <summary>
        /// This differs from StrRevokeCheckout only in letter case and the _1 suffix, yet it reads
        /// its own Resources member, so the two can carry different text and neither falls back to
        /// the other.
        /// </summary>
        public string StrRevokeCheckOut_1 => Resources.StrRevokeCheckOut_1;

        public string StrRevokeCheckoutOverwriteChanges => Resources.StrRevokeCheckoutOverwriteChanges;

        #endregion REVOKE

        #region REVU

        public string StrRevuHasDetectedThatTheFollowingFilesHaveLostChanges => Resources.StrRevuHasDetectedThatTheFollowingFilesHaveLostChanges;

        public string StrRevuMustCloseForReset => Resources.StrRevuMustCloseForReset;

        public string StrRevuMustCloseForRestore => Resources.StrRevuMustCloseForRestore;

        public string StrRevuVersionColon => Resources.StrRevuVersionColon;

        #endregion REVU

        #region REX

        public string StrRexSettings => Resources.StrRexSettings;

        #endregion REX

        #region RFS

        public string StrRFSExceptionOccurred => Resources.StrRFSExceptionOccurred;

        public string StrRFSHighMidQuality => Resources.StrRFSHighMidQuality;

        public string StrRFSHighQuality => Resources.StrRFSHighQuality;

        /// <summary>
        /// The numbered pairs in this region, StrRFSLowQuality1 with StrRFSLowQuality2 and
        /// StrRFSMidLowQuality1 with StrRFSMidLowQuality2, each forward to a distinct Resources
        /// member, and no code here relates one to the other.
        /// </summary>
        public string StrRFSLowQuality1 => Resources.StrRFSLowQuality1;

        public string StrRFSLowQuality2 => Resources.StrRFSLowQuality2;

        public string StrRFSMidLowQuality1 => Resources.StrRFSMidLowQuality1;

        public string StrRFSMidLowQuality2 => Resources.StrRFSMidLowQuality2;

        public string StrRFSMidQuality => Resources.StrRFSMidQuality;

        #endregion RFS

        #region RIGHT

        public string StrRightAlignment => Resources.StrRightAlignment;

        public string StrRightArrow => Resources.StrRightArrow;

        public string StrRight => Resources.StrRight;

        /// <summary>
        /// The Colon form is its own resource entry alongside StrRight, so the colon comes from
        /// Resources rather than being appended in code, and a translation can place or space it as
        /// the language needs.
        /// </summary>
        public string StrRightColon => Resources.StrRightColon;

        public string StrRightPointer => Resources.StrRightPointer;

        public string StrRightToLeft => Resources.StrRightToLeft;

        #endregion RIGHT
        
        #region RISE

        public string StrRiseDrop => Resources.StrRiseDrop;

        public string StrRiseDropColon => Resources.StrRiseDropColon;

        #endregion RISE

        #region ROLLOVER

        public string StrRollover => Resources.StrRollover;

        #endregion ROLLOVER

        #region ROTATE

        public string StrRotate => Resources.StrRotate;

        public string StrRotateAllPagesByDefault => Resources.StrRotateAllPagesByDefault;

        /// <summary>
        /// Like the other numbered variants in this file, this reads a separate member from
        /// StrRotateAllPagesByDefault, so a change to one resource text leaves the other as it was.
        /// </summary>
        public string StrRotateAllPagesByDefault1 => Resources.StrRotateAllPagesByDefault1;

        public string StrRotateContentColon => Resources.StrRotateContentColon;

        public string StrRotateRevolutionTimeColon => Resources.StrRotateRevolutionTimeColon;

        public string StrRotateX => Resources.StrRotateX;

        public string StrRotation => Resources.StrRotation;

        public string StrRotationColon => Resources.StrRotationColon;

        public string StrRotationInputColon => Resources.StrRotationInputColon;

        #endregion ROTATE

        #region ROUND
        
        public string StrRound => Resources.StrRound;

        #endregion ROUND

        #region RUN

        public string StrRun => Resources.StrRun;

        public string StrRunAmp => Resources.StrRunAmp;

        public string StrRunCustomValidationScriptColon => Resources.StrRunCustomValidationScriptColon;

        #endregion RUN
        #region SAME

        public string StrSameNameChoiceInUnison => Resources.StrSameNameChoiceInUnison;

        #endregion SAME

        #region SAMPLE

        public string StrSample => Resources.StrSample;

        public string StrSampleColon => Resources.StrSampleColon;

        #endregion SAMPLE

        #region SATURATION

        public string StrSaturationColon => Resources.StrSaturationColon;

        #endregion SATURATION

        #region SATURDAY

        public string StrSaturday => Resources.StrSaturday;

        #endregion SATURDAY

        #region SAVE

        public string StrSave => Resources.StrSave;

        public string StrSaveALocalCopy => Resources.StrSaveALocalCopy;

        public string StrSaveAndExit => Resources.StrSaveAndExit;

        public string StrSaveAsAmp => Resources.StrSaveAsAmp;

        public string StrSaveAsEllipsis => Resources.StrSaveAsEllipsis;

        public string StrSaveAsEllipsis1 => Resources.StrSaveAsEllipsis1;

        public string StrSaveAsFileType => Resources.StrSaveAsFileType;

        public string StrSaveAttachment => Resources.StrSaveAttachment;

        public string StrSaveBatch => Resources.StrSaveBatch;

        public string StrSaveBatchConfigurationFile => Resources.StrSaveBatchConfigurationFile;

        public string StrSaveBatchEllipsis => Resources.StrSaveBatchEllipsis;

        public string StrSaveCategoryTemplate => Resources.StrSaveCategoryTemplate;

        public string StrSaveChanges => Resources.StrSaveChanges;

        public string StrSaveChangesTheFollowingPDFFiles => Resources.StrSaveChangesTheFollowingPDFFiles;

        public string StrSaveChangesTheFollowingPDFFiles1 => Resources.StrSaveChangesTheFollowingPDFFiles1;

        public string StrSaveCollapseState => Resources.StrSaveCollapseState;

        public string StrSaveComparisonReport => Resources.StrSaveComparisonReport;

        public string StrSaveComputerInfoAs => Resources.StrSaveComputerInfoAs;

        public string StrSaveConfig => Resources.StrSaveConfig;

        public string StrSaveConfiguration => Resources.StrSaveConfiguration;

        public string StrSaveCopyOfComparisonDocument => Resources.StrSaveCopyOfComparisonDocument;

        public string StrSaveCredentials => Resources.StrSaveCredentials;

        /// <summary>
        /// Order within this region is not strictly alphabetical (StrSaved falls between
        /// StrSaveCredentials and StrSaveDocumentAs), and since every lookup goes by member name,
        /// moving a property changes nothing at run time.
        /// </summary>
        public string StrSaved => Resources.StrSaved;

        public string StrSavedFilters => Resources.StrSavedFilters;

        public string StrSavedFilterName => Resources.StrSavedFilterName;

        public string StrSavedAsPDFA => Resources.StrSavedAsPDFA;

        public string StrSaveDocumentAs => Resources.StrSaveDocumentAs;

        public string StrSaveDocumentComparisonSettings => Resources.StrSaveDocumentComparisonSettings;

        public string StrSaveDocumentComparisonSettingsAs => Resources.StrSaveDocumentComparisonSettingsAs;

        public string StrSaveDocumentSecurityPolicy => Resources.StrSaveDocumentSecurityPolicy;

        public string StrSaveDocumentSecurityPolicyAs => Resources.StrSaveDocumentSecurityPolicyAs;

        public string StrSaveEllipsis => Resources.StrSaveEllipsis;

        public string StrSaveEmailTemplate => Resources.StrSaveEmailTemplate;

        public string StrSaveEmailTemplateAs => Resources.StrSaveEmailTemplateAs;

        public string StrSaveEmbeddedCategories => Resources.StrSaveEmbeddedCategories;

        public string StrSaveExtractedPagesAs => Resources.StrSaveExtractedPagesAs;

        public string StrSaveFileAs => Resources.StrSaveFileAs;

        public string StrSaveFilePrefixColon => Resources.StrSaveFilePrefixColon;

        public string StrSaveFileToSharePointLibrary => Resources.StrSaveFileToSharePointLibrary;

        public string StrSaveForEstimate => Resources.StrSaveForEstimate;

        public string StrSaveHeaderFooterSettings => Resources.StrSaveHeaderFooterSettings;

        public string StrSaveHeaderFooterSettingsAs => Resources.StrSaveHeaderFooterSettingsAs;

        public string StrSaveInFolder => Resources.StrSaveInFolder;

        public string StrSaveJob => Resources.StrSaveJob;

        public string StrSaveJobBeforeExiting => Resources.StrSaveJobBeforeExiting;

        public string StrSaveLayerConfiguration => Resources.StrSaveLayerConfiguration;

        public string StrSaveLocalCopyOfX => Resources.StrSaveLocalCopyOfX;

        public string StrSaveModeColon => Resources.StrSaveModeColon;

        public string StrSaveMsg => Resources.StrSaveMsg;

        public string StrSaveOptions => Resources.StrSaveOptions;

        public string StrSaveOverwriteExisting => Resources.StrSaveOverwriteExisting;

        public string StrSavePDFFile => Resources.StrSavePDFFile;

        public string StrSavePictureAsEllipsis => Resources.StrSavePictureAsEllipsis;

        public string StrSaveProfile => Resources.StrSaveProfile;

        public string StrSaveProjectFile => Resources.StrSaveProjectFile;

        public string StrSaveReportAs => Resources.StrSaveReportAs;

        public string StrSaveRFSOptions => Resources.StrSaveRFSOptions;

        public string StrSaveRFSOptionsAs => Resources.StrSaveRFSOptionsAs;

        public string StrSaveSettings => Resources.StrSaveSettings;

        public string StrSaveSettingsColon => Resources.StrSaveSettingsColon;

        public string StrSaveTemplate => Resources.StrSaveTemplate;

        public string StrSaveTheCertificateAFile => Resources.StrSaveTheCertificateAFile;

        public string StrSaveTo => Resources.StrSaveTo;

        public string StrSaveToColon => Resources.StrSaveToColon;

        public string StrSaveToClipboard => Resources.StrSaveToClipboard;

        public string StrSaveToDisk => Resources.StrSaveToDisk;

        public string StrSaveToDisk1 => Resources.StrSaveToDisk1;

        public string StrSaveToolSet => Resources.StrSaveToolSet;

        public string StrSaveToProfile => Resources.StrSaveToProfile;

        public string StrSaveToSet => Resources.StrSaveToSet;

        public string StrSaveU3DFile => Resources.StrSaveU3DFile;

        public string StrSavingAndClosingRemoteFiles => Resources.StrSavingAndClosingRemoteFiles;

        public string StrSavingDocumentX => Resources.StrSavingDocumentX;
        
        public string StrSavingFileAsImage => Resources.StrSavingFileAsImage;
        
        public string StrSavingFileCanNotCloseAtThisTime => Resources.StrSavingFileCanNotCloseAtThisTime;

        public string StrSavingPage => Resources.StrSavingPage;

        /// <summary>
        /// The lowercase first letter matches the Resources member being read; renaming this
        /// property alone leaves the forward working, while renaming the Resources member stops
        /// this line from compiling until both agree.
        /// </summary>
        public string strSavingPDFFile => Resources.strSavingPDFFile;

        public string strSavingU3DFile => Resources.strSavingU3DFile;

        #endregion SAVE

        #region SCALE

        public string StrScale => Resources.StrScale;

        public string StrScaleAdjustment => Resources.StrScaleAdjustment;

        public string StrScaleAppearancePropertiesForGroupedMarkups => Resources.StrScaleAppearancePropertiesForGroupedMarkups;

        public string StrScaleColon => Resources.StrScaleColon;

        public string StrScaleColor => Resources.StrScaleColor;

        public string StrScaleEraserWithZoom => Resources.StrScaleEraserWithZoom;

        public string StrScaleGroup => Resources.StrScaleGroup;

        public string StrScaleGroupedMarkupsProperties => Resources.StrScaleGroupedMarkupsProperties;

        public string StrScaleLineweights => Resources.StrScaleLineweights;

        public string StrScaleToFit => Resources.StrScaleToFit;

        public string StrScaleToFit1 => Resources.StrScaleToFit1;

        public string StrScaleWithLineThickness => Resources.StrScaleWithLineThickness;

        public string StrScaleX => Resources.StrScaleX;

        /// <summary>
        /// From here to the end of the SCALE region the members start with Scan, Script, Scroll,
        /// Seal and Search rather than Scale, so the region label does not bound what it contains.
        /// </summary>
        public string StrScannedColorImagesAsJPEG => Resources.StrScannedColorImagesAsJPEG;

        public string StrScanNext => Resources.StrScanNext;

        public string StrScanNextPage => Resources.StrScanNextPage;

        public string StrScanPreview => Resources.StrScanPreview;

        public string StrScanResultColon => Resources.StrScanResultColon;

        public string StrScriptCode => Resources.StrScriptCode;

        public string StrScriptEditor => Resources.StrScriptEditor;

        public string StrScriptFailed => Resources.StrScriptFailed;

        public string StrScriptHelp => Resources.StrScriptHelp;

        public string StrScriptManager => Resources.StrScriptManager;

        public string StrScriptReference => Resources.StrScriptReference;

        public string StrScripts => Resources.StrScripts;

        public string StrScroll => Resources.StrScroll;

        public string StrScrollLongText => Resources.StrScrollLongText;

        public string StrSeal => Resources.StrSeal;

        public string StrSearchAndReplace => Resources.StrSearchAndReplace;

        public string StrSearchAndReplaceWith => Resources.StrSearchAndReplaceWith;

        public string StrSearchDot3X => Resources.StrSearchDot3X;

        public string StrSearchFilenames => Resources.StrSearchFilenames;

        public string StrSearchFileProperties => Resources.StrSearchFileProperties;

        public string StrSearchForFineDetail => Resources.StrSearchForFineDetail;

        public string StrSearchFormFields => Resources.StrSearchFormFields;

        public string StrSearchInColon => Resources.StrSearchInColon;

        public string StrSearchIndexColon => Resources.StrSearchIndexColon;

        public string StrSearchingForMatchedPages => Resources.StrSearchingForMatchedPages;

        public string StrSearchJoinedAttendees => Resources.StrSearchJoinedAttendees;

        public string StrSearchMarkups => Resources.StrSearchMarkups;

        public string StrSearchMultipleRotations => Resources.StrSearchMultipleRotations;

        public string StrSearchOptions => Resources.StrSearchOptions;

        public string StrSearchPages => Resources.StrSearchPages;

        /// <summary>
        /// Other parts of Translated make up the same class, so a property added here must not
        /// reuse a name declared in any other part, or the class fails to compile.
        /// </summary>
        public string StrSearchTermColon => Resources.StrSearchTermColon;

        #endregion SCALE
    }
}
