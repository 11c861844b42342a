/*
 * Exposes localized strings as read-only instance properties so that XAML can bind to them. Each
 * getter forwards straight to the like-named static member of Resources in
 * Mirilix.Core.Localization.Properties and returns whatever that member yields. The class holds no
 * fields, so any two instances behave the same and the properties can be read in any order. Data
 * moves one way only, from the resource accessor through the getter to the binding target. No
 * property has a setter, so nothing is ever written back.
 */
using System.Runtime.Versioning;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Localization;
using System.Resources;

namespace Mirilix.Core.Localization
{
    /// <summary>
    /// XAML bindings to Resources.resx strings.
    /// </summary>
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every property below follows one pattern. The property name matches a Resources member
        /// exactly, letter case included, and the getter returns that member's value with no
        /// caching, conversion or fallback, so a null from Resources reaches the binding as null.
        /// Because each getter names its member directly, removing or renaming a member of
        /// Resources makes this class fail to compile rather than leaving a binding blank at run
        /// time. The list is kept in name order that ignores case, so new properties go at their
        /// sorted place.
        /// </summary>
        public string StrEnterOwnerPasswordToChangeSecurity { get { return Resources.StrEnterOwnerPasswordToChangeSecurity; } }
        /// <summary>
        /// StrEnterPassword and StrEnterPassword1 read two separate Resources members. The trailing
        /// digit is part of the key, so the two entries may hold different text, and neither should
        /// be merged into the other without checking both resource entries.
        /// </summary>
        public string StrEnterPassword { get { return Resources.StrEnterPassword; } }
        public string StrEnterPassword1 { get { return Resources.StrEnterPassword1; } }
        /// <summary>
        /// Suffixed variants such as StrEnterPasswordColon are keys of their own. The getter
        /// appends nothing to the base string, so any punctuation or extra wording comes only from
        /// the resource entry itself.
        /// </summary>
        public string StrEnterPasswordColon { get { return Resources.StrEnterPasswordColon; } }
        public string StrEnterPasswords { get { return Resources.StrEnterPasswords; } }
        public string StrEnterProjectName { get { return Resources.StrEnterProjectName; } }
        public string StrEnterReplyTextForTheSelectedMarkup { get { return Resources.StrEnterReplyTextForTheSelectedMarkup; } }
        public string StrEnterSessionID { get { return Resources.StrEnterSessionID; } }
        public string StrEnterTemplateName { get { return Resources.StrEnterTemplateName; } }
        public string StrEnterYourEmail { get { return Resources.StrEnterYourEmail; } }
        /// <summary>
        /// StrEntireWorkbook follows StrEnterYourEmail because, comparing letter by letter, "enti"
        /// comes after "ente". StrEquivalentQueriesScheduled later follows StrEntryType because q
        /// comes after n in "equ" versus "ent".
        /// </summary>
        public string StrEntireWorkbook { get { return Resources.StrEntireWorkbook; } }
        public string StrEntries { get { return Resources.StrEntries; } }
        public string StrEntriesColon { get { return Resources.StrEntriesColon; } }
        public string StrEntry { get { return Resources.StrEntry; } }
        public string StrEntryType { get { return Resources.StrEntryType; } }
        public string StrEquivalentQueriesScheduled { get { return Resources.StrEquivalentQueriesScheduled; } }
        public string StrErase { get { return Resources.StrErase; } }
        public string StrEraseContent { get { return Resources.StrEraseContent; } }
        public string StrErasingContent { get { return Resources.StrErasingContent; } }
        /// <summary>
        /// The StrErr and StrError prefixes sit side by side in one sorted run. Both map one to one
        /// onto Resources members, so a search for an error string must cover both spellings of the
        /// prefix.
        /// </summary>
        public string StrErrBadRexSpaces { get { return Resources.StrErrBadRexSpaces; } }
        public string StrErrCannotPostComments { get { return Resources.StrErrCannotPostComments; } }
        /// <summary>
        /// The caption properties are ordinary keys like the rest. A caption and its message body,
        /// where both exist, are fetched separately and are never combined here.
        /// </summary>
        public string StrErrCaptionCritical { get { return Resources.StrErrCaptionCritical; } }
        public string StrErrCaptionPrinter { get { return Resources.StrErrCaptionPrinter; } }
        public string StrErrCaptionUnhandled { get { return Resources.StrErrCaptionUnhandled; } }
        public string StrErrClearJobs { get { return Resources.StrErrClearJobs; } }
        public string StrErrCombining { get { return Resources.StrErrCombining; } }
        public string StrErrConfigure { get { return Resources.StrErrConfigure; } }
        public string StrErrConverting { get { return Resources.StrErrConverting; } }
        public string StrErrConvertingAfter { get { return Resources.StrErrConvertingAfter; } }
        public string StrErrConvertingBefore { get { return Resources.StrErrConvertingBefore; } }
        public string StrErrConvertingFileNotFound { get { return Resources.StrErrConvertingFileNotFound; } }
        public string StrErrCreatingDirectory { get { return Resources.StrErrCreatingDirectory; } }
        public string StrErrDirectoryCouldNotBeFound { get { return Resources.StrErrDirectoryCouldNotBeFound; } }
        public string StrErrDirectoryNotRooted { get { return Resources.StrErrDirectoryNotRooted; } }
        public string StrErrDirectoryWizard { get { return Resources.StrErrDirectoryWizard; } }
        public string StrErrDirectoryWizardFailed { get { return Resources.StrErrDirectoryWizardFailed; } }
        public string StrErrDocument1EqualsDocument2 { get { return Resources.StrErrDocument1EqualsDocument2; } }
        public string StrErrDocument1IsNotSet { get { return Resources.StrErrDocument1IsNotSet; } }
        public string StrErrDocument2IsNotSet { get { return Resources.StrErrDocument2IsNotSet; } }
        public string StrErrDuplicateStapler { get { return Resources.StrErrDuplicateStapler; } }
        public string StrErrDWFViewerNotAvailable { get { return Resources.StrErrDWFViewerNotAvailable; } }
        public string StrErrDwgDwf { get { return Resources.StrErrDwgDwf; } }
        public string StrErrEmptyFile { get { return Resources.StrErrEmptyFile; } }
        public string StrErrEnterFilename { get { return Resources.StrErrEnterFilename; } }
        public string StrErrEnterFiletype { get { return Resources.StrErrEnterFiletype; } }
        public string StrErrFileIsOpen { get { return Resources.StrErrFileIsOpen; } }
        public string StrErrFileIsReadOnly { get { return Resources.StrErrFileIsReadOnly; } }
        public string StrErrGeneric { get { return Resources.StrErrGeneric; } }
        public string StrErrGenericContinue { get { return Resources.StrErrGenericContinue; } }
        public string StrErrInputFileMissing { get { return Resources.StrErrInputFileMissing; } }
        public string StrErrInvalidFileTypes { get { return Resources.StrErrInvalidFileTypes; } }
        public string StrErrInvalidPath { get { return Resources.StrErrInvalidPath; } }
        public string StrErrMain { get { return Resources.StrErrMain; } }
        public string StrErrNoDocumentsToOverlay { get { return Resources.StrErrNoDocumentsToOverlay; } }
        public string StrErrNoPagesToRedact { get { return Resources.StrErrNoPagesToRedact; } }
        public string StrErrNoPagesToSummarize { get { return Resources.StrErrNoPagesToSummarize; } }
        public string StrErrOnlyOneDocumentSelectedForOverlay { get { return Resources.StrErrOnlyOneDocumentSelectedForOverlay; } }
        public string StrErrOnlyOneProjectWiseVersionCanBeUsed { get { return Resources.StrErrOnlyOneProjectWiseVersionCanBeUsed; } }
        public string StrErrOpeningFile { get { return Resources.StrErrOpeningFile; } }
        public string StrErrOpenJobs { get { return Resources.StrErrOpenJobs; } }
        /// <summary>
        /// strError starts with a lowercase s, and it stays that way because it must match the
        /// Resources member name. A XAML binding path is matched case-sensitively, so a path
        /// spelled StrError would not find this property. The property sits between StrErrOpenJobs
        /// and StrErrorAddingHatchset because ordering ignores case: "strerror" and
        /// "strerropenjobs" agree up to the second o, then r follows p.
        /// </summary>
        public string strError { get { return Resources.strError; } }
        public string StrErrorAddingHatchset { get { return Resources.StrErrorAddingHatchset; } }
        public string StrErrorAddingStructure { get { return Resources.StrErrorAddingStructure; } }
        public string StrErrorAddingToolset { get { return Resources.StrErrorAddingToolset; } }
        public string StrErrorCanNotAddAToolsetNamed { get { return Resources.StrErrorCanNotAddAToolsetNamed; } }
        /// <summary>
        /// The six properties from here on cover every ordered pair of the three tags V10, V8i and
        /// V8XM, one key per pair (3 × 2 = 6). Adding a fourth tag under the same pattern would
        /// need twelve keys in all (4 × 3), each with a matching Resources member.
        /// </summary>
        public string StrErrorCannotSetupV10WithV8iLoaded { get { return Resources.StrErrorCannotSetupV10WithV8iLoaded; } }
        public string StrErrorCannotSetupV10WithV8XMLoaded { get { return Resources.StrErrorCannotSetupV10WithV8XMLoaded; } }
        public string StrErrorCannotSetupV8iWithV10Loaded { get { return Resources.StrErrorCannotSetupV8iWithV10Loaded; } }
        public string StrErrorCannotSetupV8iWithV8XMLoaded { get { return Resources.StrErrorCannotSetupV8iWithV8XMLoaded; } }
        public string StrErrorCannotSetupV8XMWithV10Loaded { get { return Resources.StrErrorCannotSetupV8XMWithV10Loaded; } }
        public string StrErrorCannotSetupV8XMWithV8iLoaded { get { return Resources.StrErrorCannotSetupV8XMWithV8iLoaded; } }
        /// <summary>
        /// StrErrorCaptionColumnCalculationOrder and StrErrorColumnCalculationOrder are distinct
        /// keys with separate getters. Ordering puts the Caption key first because "ca" precedes
        /// "co".
        /// </summary>
        public string StrErrorCaptionColumnCalculationOrder { get { return Resources.StrErrorCaptionColumnCalculationOrder; } }
        public string StrErrorColumnCalculationOrder { get { return Resources.StrErrorColumnCalculationOrder; } }
        public string StrErrorCreateImagePageSizeTooLarge { get { return Resources.StrErrorCreateImagePageSizeTooLarge; } }
        public string StrErrorDeployingDefaults { get { return Resources.StrErrorDeployingDefaults; } }
        public string StrErrorEditingProfile { get { return Resources.StrErrorEditingProfile; } }
        public string StrErrorExportingHatchSet { get { return Resources.StrErrorExportingHatchSet; } }
        public string StrErrorExportingProfile { get { return Resources.StrErrorExportingProfile; } }
        public string StrErrorExportingStructure { get { return Resources.StrErrorExportingStructure; } }
        public string StrErrorExportingToolSet { get { return Resources.StrErrorExportingToolSet; } }
        public string StrErrorFileIsCurrentlyOpened { get { return Resources.StrErrorFileIsCurrentlyOpened; } }
        public string StrErrorFileLockedByAnotherUser { get { return Resources.StrErrorFileLockedByAnotherUser; } }
        public string StrErrorFormatIndirectRefs { get { return Resources.StrErrorFormatIndirectRefs; } }
        public string StrErrorFormatingPageContents { get { return Resources.StrErrorFormatingPageContents; } }
        public string StrErrorFormattingAnnotations { get { return Resources.StrErrorFormattingAnnotations; } }
        public string StrErrorFormattingFileAttachments { get { return Resources.StrErrorFormattingFileAttachments; } }
        public string StrErrorFormattingStreams { get { return Resources.StrErrorFormattingStreams; } }
        public string StrErrorImportingHatchPattern { get { return Resources.StrErrorImportingHatchPattern; } }
        public string StrErrorImportingHatchSet { get { return Resources.StrErrorImportingHatchSet; } }
        public string StrErrorImportingProfile { get { return Resources.StrErrorImportingProfile; } }
        public string StrErrorImportingStamp { get { return Resources.StrErrorImportingStamp; } }
        public string StrErrorImportingStructure { get { return Resources.StrErrorImportingStructure; } }
        public string StrErrorImportingToolSet { get { return Resources.StrErrorImportingToolSet; } }
        public string StrErrorInvalidUserDefinedColumns { get { return Resources.StrErrorInvalidUserDefinedColumns; } }
        public string StrErrorLoading { get { return Resources.StrErrorLoading; } }
        public string StrErrorLoadingBatchLinkConfig { get { return Resources.StrErrorLoadingBatchLinkConfig; } }
        public string StrErrorLoadingHatchPatternSet { get { return Resources.StrErrorLoadingHatchPatternSet; } }
        public string StrErrorLoadingHatchPatternSetFileNotFound { get { return Resources.StrErrorLoadingHatchPatternSetFileNotFound; } }
        public string StrErrorLoadingLineSetFileNotFound { get { return Resources.StrErrorLoadingLineSetFileNotFound; } }
        public string StrErrorLoadingLineStyleSet { get { return Resources.StrErrorLoadingLineStyleSet; } }
        public string StrErrorLoadingProfile { get { return Resources.StrErrorLoadingProfile; } }
        public string StrErrorLoadingStructure { get { return Resources.StrErrorLoadingStructure; } }
        public string StrErrorLoadingStructureFileNotFound { get { return Resources.StrErrorLoadingStructureFileNotFound; } }
        public string StrErrorLoadingToolSet { get { return Resources.StrErrorLoadingToolSet; } }
        /// <summary>
        /// A key name this long is carried through unchanged. The property name must equal the
        /// Resources member name for the getter to compile, so shortening one side breaks the
        /// build.
        /// </summary>
        public string StrErrorLoadingToolSetCanNotCompleteThisActionAtThisTime { get { return Resources.StrErrorLoadingToolSetCanNotCompleteThisActionAtThisTime; } }
        public string StrErrorLoadingToolSetFileNotFound { get { return Resources.StrErrorLoadingToolSetFileNotFound; } }
        public string StrErrorLoadingToolSetInvalidFile { get { return Resources.StrErrorLoadingToolSetInvalidFile; } }
        public string StrErrorLoadingUserPreferences { get { return Resources.StrErrorLoadingUserPreferences; } }
        /// <summary>
        /// strErrorMessage keeps its lowercase s for the same reason as strError. It follows
        /// StrErrorLoadingUserPreferences because, once case is ignored, l comes before m at the
        /// first letter where the two names differ.
        /// </summary>
        public string strErrorMessage { get { return Resources.strErrorMessage; } }
        public string StrErrorNotABEXFile { get { return Resources.StrErrorNotABEXFile; } }
        public string StrErrorProcessingImages { get { return Resources.StrErrorProcessingImages; } }
        public string StrErrorReport { get { return Resources.StrErrorReport; } }
        /// <summary>
        /// strErrors lands between StrErrorReport and StrErrorSavingAsPDFA. Against StrErrorReport
        /// it differs at the letter after "strerror", where r comes before s. Against
        /// StrErrorSavingAsPDFA it is a shorter prefix, and a shorter prefix sorts first.
        /// </summary>
        public string strErrors { get { return Resources.strErrors; } }
        public string StrErrorSavingAsPDFA { get { return Resources.StrErrorSavingAsPDFA; } }
        public string StrErrorSavingStructure { get { return Resources.StrErrorSavingStructure; } }
        public string StrErrorSavingUserPreference { get { return Resources.StrErrorSavingUserPreference; } }
        public string StrErrorServerConfiguredWithLDAP { get { return Resources.StrErrorServerConfiguredWithLDAP; } }
        public string StrErrorSettingProfilePath { get { return Resources.StrErrorSettingProfilePath; } }
        public string StrErrorSpaces { get { return Resources.StrErrorSpaces; } }
        public string StrErrorValidatingAnnotations { get { return Resources.StrErrorValidatingAnnotations; } }
        public string StrErrorValidatingIndirectRefs { get { return Resources.StrErrorValidatingIndirectRefs; } }
        public string StrErrorValidatingPageContents { get { return Resources.StrErrorValidatingPageContents; } }
        public string StrErrorValidatingResources { get { return Resources.StrErrorValidatingResources; } }
        public string StrErrorValidatingStreams { get { return Resources.StrErrorValidatingStreams; } }
        /// <summary>
        /// The StrErrPreProcess keys come after the whole StrError run because, after "strerr", o
        /// precedes p. That is why StrErr entries appear both before and after the StrError block.
        /// </summary>
        public string StrErrPreProcessFileLocked { get { return Resources.StrErrPreProcessFileLocked; } }
        public string StrErrPreProcessFileNotFound { get { return Resources.StrErrPreProcessFileNotFound; } }
        public string StrErrPreProcessFilePermissions { get { return Resources.StrErrPreProcessFilePermissions; } }
        public string StrErrPreProcessPasswordRequired { get { return Resources.StrErrPreProcessPasswordRequired; } }
        public string StrErrPreProcessUnknownError { get { return Resources.StrErrPreProcessUnknownError; } }
        public string StrErrPreProcessXFAError { get { return Resources.StrErrPreProcessXFAError; } }
        public string StrErrPrinting { get { return Resources.StrErrPrinting; } }
        /// <summary>
        /// These three NotFound properties reuse the same three version tags as the six pairwise
        /// keys above, one key per tag, so the set of tags is repeated in two places when tags
        /// change.
        /// </summary>
        public string StrErrProjectWiseV10NotFound { get { return Resources.StrErrProjectWiseV10NotFound; } }
        public string StrErrProjectWiseV8iNotFound { get { return Resources.StrErrProjectWiseV8iNotFound; } }
        public string StrErrProjectWiseV8XMNotFound { get { return Resources.StrErrProjectWiseV8XMNotFound; } }
        public string StrErrRoomExtraction { get { return Resources.StrErrRoomExtraction; } }
        public string StrErrSavingJobs { get { return Resources.StrErrSavingJobs; } }
        public string StrErrShowingError { get { return Resources.StrErrShowingError; } }
        public string StrErrStapling { get { return Resources.StrErrStapling; } }
        public string StrErrValidatingPDFDocInfo { get { return Resources.StrErrValidatingPDFDocInfo; } }
        public string StrErrWizard { get { return Resources.StrErrWizard; } }
        public string StrErrWritingOutput { get { return Resources.StrErrWritingOutput; } }
        public string StrEstimated { get { return Resources.StrEstimated; } }
        public string StrEstimatedColon { get { return Resources.StrEstimatedColon; } }
        /// <summary>
        /// StrEULAAmpEllipsis precedes StrEULAEllipsis because, after "streula", a comes before e.
        /// </summary>
        public string StrEULAAmpEllipsis { get { return Resources.StrEULAAmpEllipsis; } }
        public string StrEULAEllipsis { get { return Resources.StrEULAEllipsis; } }
        public string StrEven { get { return Resources.StrEven; } }
        public string StrEvenAndOddPages { get { return Resources.StrEvenAndOddPages; } }
        public string StrEvenPagesOnly { get { return Resources.StrEvenPagesOnly; } }
        public string StrEveryone { get { return Resources.StrEveryone; } }
        public string StrExact { get { return Resources.StrExact; } }
        /// <summary>
        /// Strexample has a lowercase e after Str and must be bound with that exact casing.
        /// Ordering ignores case: "strexact" precedes "strexample" because c comes before m, and
        /// "strexample" precedes "strexcel" because a comes before c.
        /// </summary>
        public string Strexample { get { return Resources.Strexample; } }
        public string StrExcel { get { return Resources.StrExcel; } }
        /// <summary>
        /// StrExcelcsv sorts right after StrExcel as its extension, and before
        /// StrExcelTemplateFilter because c precedes t. StrExcelxlsx closes that run because x
        /// follows w in StrExcelWorkbook.
        /// </summary>
        public string StrExcelcsv { get { return Resources.StrExcelcsv; } }
        public string StrExcelTemplateFilter { get { return Resources.StrExcelTemplateFilter; } }
        public string StrExcelWorkbookEllipsis { get { return Resources.StrExcelWorkbookEllipsis; } }
        public string StrExcelWorkbookFilter { get { return Resources.StrExcelWorkbookFilter; } }
        public string StrExcelxlsx { get { return Resources.StrExcelxlsx; } }
        public string StrExcludeATTDEFElements { get { return Resources.StrExcludeATTDEFElements; } }
        public string StrExcludeFilteredMarkups { get { return Resources.StrExcludeFilteredMarkups; } }
        public string StrExcludeFilteredMarkupsOnExport { get { return Resources.StrExcludeFilteredMarkupsOnExport; } }
        public string StrExcludeHiddenColumns { get { return Resources.StrExcludeHiddenColumns; } }
        public string StrExcludeLayersThatDoNotIncludeMarkups { get { return Resources.StrExcludeLayersThatDoNotIncludeMarkups; } }
        public string StrExcludeSelected { get { return Resources.StrExcludeSelected; } }
        public string StrExcludeSupersededSheets { get { return Resources.StrExcludeSupersededSheets; } }
        public string StrExecute { get { return Resources.StrExecute; } }
        public string StrExecuteScriptColon { get { return Resources.StrExecuteScriptColon; } }
        public string StrExecutive { get { return Resources.StrExecutive; } }
        public string StrExisting { get { return Resources.StrExisting; } }
        public string StrExistingDateField { get { return Resources.StrExistingDateField; } }
        /// <summary>
        /// strExistingFiles is another lowercase-initial name. Its binding path must start with a
        /// lowercase s, and its position still follows the case-ignoring order, after "existingd"
        /// and before "existings".
        /// </summary>
        public string strExistingFiles { get { return Resources.strExistingFiles; } }
        public string StrExistingSignatureField { get { return Resources.StrExistingSignatureField; } }
        public string StrExit { get { return Resources.StrExit; } }
        /// <summary>
        /// StrExit, StrExit1 and StrExitAmp are three keys read independently. The bare name sorts
        /// first as the shortest prefix, and the digit sorts before letters, so StrExit1 precedes
        /// StrExitAmp.
        /// </summary>
        public string StrExit1 { get { return Resources.StrExit1; } }
        public string StrExitAmp { get { return Resources.StrExitAmp; } }
        public string StrExpand { get { return Resources.StrExpand; } }
        public string StrExpandAll { get { return Resources.StrExpandAll; } }
        public string StrExpirationColon { get { return Resources.StrExpirationColon; } }
        public string StrExpires { get { return Resources.StrExpires; } }
        public string StrExpiresColon { get { return Resources.StrExpiresColon; } }
        public string StrExplore { get { return Resources.StrExplore; } }
        /// <summary>
        /// StrExplore, StrExploreLogFolder and StrExplorer show the prefix rule. The bare name
        /// comes first, then l sorts before r, so the LogFolder key sits between the other two.
        /// </summary>
        public string StrExploreLogFolder { get { return Resources.StrExploreLogFolder; } }
        public string StrExplorer { get { return Resources.StrExplorer; } }
        public string StrExport { get { return Resources.StrExport; } }
        public string StrExportAll { get { return Resources.StrExportAll; } }
        public string StrExportAsColon { get { return Resources.StrExportAsColon; } }
        public string StrExportAsExcelWorkbookOptions { get { return Resources.StrExportAsExcelWorkbookOptions; } }
        /// <summary>
        /// StrExportAsImageDPIError is grouped with the export keys by name rather than with the
        /// error prefixes. It is still a plain pass-through, and no check of any DPI value happens
        /// here.
        /// </summary>
        public string StrExportAsImageDPIError { get { return Resources.StrExportAsImageDPIError; } }
        public string StrExportAsImageOptions { get { return Resources.StrExportAsImageOptions; } }
        public string StrExportAsImageRendering { get { return Resources.StrExportAsImageRendering; } }
        public string StrExportAsPowerPointOptions { get { return Resources.StrExportAsPowerPointOptions; } }
        public string StrExportAsStandardFavorites { get { return Resources.StrExportAsStandardFavorites; } }
        public string StrExportAsWordDocumentOptions { get { return Resources.StrExportAsWordDocumentOptions; } }
        public string StrExportBookmarks { get { return Resources.StrExportBookmarks; } }
        public string StrExportColon { get { return Resources.StrExportColon; } }
        public string StrExportCurrent { get { return Resources.StrExportCurrent; } }
        public string StrExportDigitalID { get { return Resources.StrExportDigitalID; } }
        public string StrExportDrawingLog { get { return Resources.StrExportDrawingLog; } }
        public string StrExportEllipsis { get { return Resources.StrExportEllipsis; } }
        public string StrExportFormat { get { return Resources.StrExportFormat; } }
        public string StrExportLayerToPage { get { return Resources.StrExportLayerToPage; } }
        public string StrExportLinkedModels { get { return Resources.StrExportLinkedModels; } }
        public string StrExportLog { get { return Resources.StrExportLog; } }
        public string StrExportOptions { get { return Resources.StrExportOptions; } }
        public string StrExportPages { get { return Resources.StrExportPages; } }
        /// <summary>
        /// StrExportPolyLines closes this part of the class. A new key that sorts after it,
        /// ignoring case, belongs below it, and one that sorts earlier goes at its place above.
        /// Each new property must match an existing Resources member name exactly, or the class
        /// will not compile.
        /// </summary>
        public string StrExportPolyLines { get { return Resources.StrExportPolyLines; } }
    }
}
