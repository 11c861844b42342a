/*
 * Exposes error and failure message strings from the Resources type in the Properties namespace as
 * public instance properties of CoreLocBind, one getter per entry. Each getter is a one-line
 * pass-through: it reads the same-named Resources member at the moment it is called and returns
 * it, keeping no copy of its own, so two reads can differ only if Resources itself yields
 * different text. CoreLocBind is partial, so these properties join members declared in other parts
 * of the same class. No getter in this part reads or writes shared state, and none depends on
 * another being called first.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    /// <summary>
    /// Class wrapping the language resources for the core.
    /// </summary>
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every getter in this part is spelled exactly like the Resources member it reads.
        /// Renaming a resource entry breaks the build here until the property follows, and any
        /// caller that uses the property name would then have to change too.
        /// </summary>
        public string ErrMsgDocCouldNotBeSavedPermDenied { get { return Resources.ErrMsgDocCouldNotBeSavedPermDenied; } }

        public string ErrMsgDocDoesNotAllowDigitalSignatures { get { return Resources.ErrMsgDocDoesNotAllowDigitalSignatures; } }

        public string ErrMsgDocImportCommentsFileLocked { get { return Resources.ErrMsgDocImportCommentsFileLocked; } }

        public string ErrMsgDocImportCommentsNotFound { get { return Resources.ErrMsgDocImportCommentsNotFound; } }

        public string ErrMsgDocImportCommentsPasswordProtected { get { return Resources.ErrMsgDocImportCommentsPasswordProtected; } }

        public string ErrMsgDocImportCommentsSecuritySettings { get { return Resources.ErrMsgDocImportCommentsSecuritySettings; } }

        public string ErrMsgDocRemoteSigningNotSupported { get { return Resources.ErrMsgDocRemoteSigningNotSupported; } }

        public string ErrMsgDocumentContainsCertificates { get { return Resources.ErrMsgDocumentContainsCertificates; } }

        public string ErrMsgDocUnsavedRebuiltChanges { get { return Resources.ErrMsgDocUnsavedRebuiltChanges; } }

        public string ErrMsgDocUnsavedRedactionsSigningError { get { return Resources.ErrMsgDocUnsavedRedactionsSigningError; } }

        public string ErrMsgDocUnsavedSecuritySigningError { get { return Resources.ErrMsgDocUnsavedSecuritySigningError; } }

        public string ErrMsgEditPageSizeAdminPermissions { get { return Resources.ErrMsgEditPageSizeAdminPermissions; } }

        public string ErrMsgEditPageSizeFormAlreadyExists { get { return Resources.ErrMsgEditPageSizeFormAlreadyExists; } }

        public string ErrMsgEncryptedWithAnUnsupportedFilter { get { return Resources.ErrMsgEncryptedWithAnUnsupportedFilter; } }

        public string ErrMsgEncryptedWithAnUnsupportedFilterVersion { get { return Resources.ErrMsgEncryptedWithAnUnsupportedFilterVersion; } }

        /// <summary>
        /// ErrMsgFileIncompatible is placed among the Encrypted and Enter getters rather than with
        /// the other ErrMsgFile getters. Position inside the class has no effect, since each getter
        /// names its resource directly, so getters can be moved or added anywhere without changing
        /// behavior.
        /// </summary>
        public string ErrMsgFileIncompatible { get { return Resources.ErrMsgFileIncompatible; } }

        public string ErrMsgEnterDMSDisplayName { get { return Resources.ErrMsgEnterDMSDisplayName; } }

        public string ErrMsgEnterProjectWiseDataSource { get { return Resources.ErrMsgEnterProjectWiseDataSource; } }

        public string ErrMsgEnterSharePointSite { get { return Resources.ErrMsgEnterSharePointSite; } }

        public string ErrMsgErrorCreatingPrintJob { get { return Resources.ErrMsgErrorCreatingPrintJob; } }

        public string ErrMsgErrorFDFOpeningPDF { get { return Resources.ErrMsgErrorFDFOpeningPDF; } }

        public string ErrMsgErrorImportingFDFUnsuported { get { return Resources.ErrMsgErrorImportingFDFUnsuported; } }

        public string ErrMsgErrorOpeningFileContactSupport { get { return Resources.ErrMsgErrorOpeningFileContactSupport; } }

        public string ErrMsgErrorParsingJBIG2SegmentHeader { get { return Resources.ErrMsgErrorParsingJBIG2SegmentHeader; } }

        public string ErrMsgErrorRevertingFile { get { return Resources.ErrMsgErrorRevertingFile; } }

        public string ErrMsgFailureToLaunchURI { get { return Resources.ErrMsgFailureToLaunchURI; } }

        public string ErrMsgFeatureNotImplemented { get { return Resources.ErrMsgFeatureNotImplemented; } }

        public string ErrMsgFileAccessDeny { get { return Resources.ErrMsgFileAccessDeny; } }

        public string ErrMsgFileAccessException { get { return Resources.ErrMsgFileAccessException; } }

        /// <summary>
        /// ErrMsgFileAlreadyExists and ErrStrAFileWithThisNameAlreadyExists further down read
        /// separate Resources entries. Editing the text behind one leaves the other unchanged.
        /// </summary>
        public string ErrMsgFileAlreadyExists { get { return Resources.ErrMsgFileAlreadyExists; } }

        public string ErrMsgFileOpen { get { return Resources.ErrMsgFileOpen; } }

        public string ErrMsgFileOpenError { get { return Resources.ErrMsgFileOpenError; } }

        public string ErrMsgFileReadOnly { get { return Resources.ErrMsgFileReadOnly; } }

        public string ErrMsgFilterNotSupportImageEncoding { get { return Resources.ErrMsgFilterNotSupportImageEncoding; } }

        public string ErrMsgFilterNotSupportStreamEncoding { get { return Resources.ErrMsgFilterNotSupportStreamEncoding; } }

        /// <summary>
        /// Likewise, ErrMsgFolderAlreadyExists and ErrStrAFolderWithThisNameAlreadyExists are two
        /// distinct entries reached by two distinct properties.
        /// </summary>
        public string ErrMsgFolderAlreadyExists { get { return Resources.ErrMsgFolderAlreadyExists; } }

        public string ErrMsgFontCacheCorrupt { get { return Resources.ErrMsgFontCacheCorrupt; } }

        public string ErrMsgFontNotEmbeddedDueToLicLimit { get { return Resources.ErrMsgFontNotEmbeddedDueToLicLimit; } }

        public string ErrMsgFtpNoConnect { get { return Resources.ErrMsgFtpNoConnect; } }

        public string ErrMsgIllegalDoubleQuote { get { return Resources.ErrMsgIllegalDoubleQuote; } }

        public string ErrMsgImageIsNotABitmap { get { return Resources.ErrMsgImageIsNotABitmap; } }

        public string ErrMsgIndexOutOfRange { get { return Resources.ErrMsgIndexOutOfRange; } }

        public string ErrMsgInputCountDoesNotMatch { get { return Resources.ErrMsgInputCountDoesNotMatch; } }

        public string ErrMsgInteriorColorNotSupported { get { return Resources.ErrMsgInteriorColorNotSupported; } }

        public string ErrMsgInvalidFormName { get { return Resources.ErrMsgInvalidFormName; } }

        public string ErrMsgInvalidPageSizeEnglish { get { return Resources.ErrMsgInvalidPageSizeEnglish; } }

        public string ErrMsgInvalidPageSizeMetric { get { return Resources.ErrMsgInvalidPageSizeMetric; } }

        public string ErrMsgInvalidPostscriptCalculatorFuction { get { return Resources.ErrMsgInvalidPostscriptCalculatorFuction; } }

        public string ErrMsgInvalidTrailerObjectPositionInPDFFile { get { return Resources.ErrMsgInvalidTrailerObjectPositionInPDFFile; } }

        public string ErrMsgInvalidTrailerPositionInPDFFile { get { return Resources.ErrMsgInvalidTrailerPositionInPDFFile; } }

        public string ErrMsgMissingRequirededFields { get { return Resources.ErrMsgMissingRequirededFields; } }

        public string ErrMsgNewPDFMustBeSetToTrueInThisConstructor { get { return Resources.ErrMsgNewPDFMustBeSetToTrueInThisConstructor; } }

        /// <summary>
        /// This getter and the next differ in name only by the word To, and each reads its own
        /// Resources entry. Nothing in this class links the two, so a caller gets whichever one it
        /// names.
        /// </summary>
        public string ErrMsgNoConnectRemoteServer { get { return Resources.ErrMsgNoConnectRemoteServer; } }

        public string ErrMsgNoConnectToRemoteServer { get { return Resources.ErrMsgNoConnectToRemoteServer; } }

        public string ErrMsgNotAllowedInNonFullScreenPageMode { get { return Resources.ErrMsgNotAllowedInNonFullScreenPageMode; } }

        public string ErrMsgNotAValidTypeFontFile { get { return Resources.ErrMsgNotAValidTypeFontFile; } }

        public string ErrMsgOpeningFile { get { return Resources.ErrMsgOpeningFile; } }

        public string ErrMsgOpenStampFileLocked { get { return Resources.ErrMsgOpenStampFileLocked; } }

        public string ErrMsgOpenStampFileNotFound { get { return Resources.ErrMsgOpenStampFileNotFound; } }

        public string ErrMsgOpenStampPasswordFailure { get { return Resources.ErrMsgOpenStampPasswordFailure; } }

        public string ErrMsgOpenStampSecuritySettings { get { return Resources.ErrMsgOpenStampSecuritySettings; } }

        public string ErrMsgPageTitlingNotImplemented { get { return Resources.ErrMsgPageTitlingNotImplemented; } }

        public string ErrMsgPatternNotSupportedByImage { get { return Resources.ErrMsgPatternNotSupportedByImage; } }

        public string ErrMsgPCBRTRendererSupportOnlyPDFFontItem { get { return Resources.ErrMsgPCBRTRendererSupportOnlyPDFFontItem; } }

        public string ErrMsgPDFBlockDoesNotSupportWrite { get { return Resources.ErrMsgPDFBlockDoesNotSupportWrite; } }

        public string ErrMsgPDFInLineImageErrorProcessingData { get { return Resources.ErrMsgPDFInLineImageErrorProcessingData; } }

        public string ErrMsgPDFObjectDoesNotSupportToPDFStream { get { return Resources.ErrMsgPDFObjectDoesNotSupportToPDFStream; } }

        public string ErrMsgPDFObjectDoesNotSupportToPDFString { get { return Resources.ErrMsgPDFObjectDoesNotSupportToPDFString; } }

        public string ErrMsgPDFPrintSetupCannotBeNull { get { return Resources.ErrMsgPDFPrintSetupCannotBeNull; } }

        public string ErrMsgRegionGenericRefinementPullingFromPageBuffer { get { return Resources.ErrMsgRegionGenericRefinementPullingFromPageBuffer; } }

        public string ErrMsgRichTextColorFormatInvalid { get { return Resources.ErrMsgRichTextColorFormatInvalid; } }

        public string ErrMsgSaveFormsAdminError { get { return Resources.ErrMsgSaveFormsAdminError; } }

        public string ErrMsgSecureDocumentsCannotBePrinted { get { return Resources.ErrMsgSecureDocumentsCannotBePrinted; } }

        public string ErrMsgSomeAnnotDidNotGetImported { get { return Resources.ErrMsgSomeAnnotDidNotGetImported; } }

        public string ErrMsgSyncPageSizes { get { return Resources.ErrMsgSyncPageSizes; } }

        public string ErrMsgUnkownAccess { get { return Resources.ErrMsgUnkownAccess; } }

        public string ErrMsgUnSupportedLZWType { get { return Resources.ErrMsgUnSupportedLZWType; } }

        public string ErrMsgUserCancel { get { return Resources.ErrMsgUserCancel; } }

        /// <summary>
        /// From here on the prefix changes from ErrMsg to Err, Error and ErrStr. The prefix is just
        /// part of the Resources member name each getter reads and has no other effect in this
        /// class.
        /// </summary>
        public string ErrNoFoldersSelected { get { return Resources.ErrNoFoldersSelected; } }

        public string ErrNoMessagesSelected { get { return Resources.ErrNoMessagesSelected; } }

        public string ErrNotAvailableForCheckout { get { return Resources.ErrNotAvailableForCheckout; } }

        public string ErrOle { get { return Resources.ErrOle; } }

        /// <summary>
        /// ErrorCopyFiles and ErrorCopyFilesTitle are independent entries, as are
        /// ErrorSyncPageSizePerm and ErrorSyncPageSizePermTitle below. This class does not pair a
        /// message with its title; any pairing is done by whoever reads both.
        /// </summary>
        public string ErrorCopyFiles { get { return Resources.ErrorCopyFiles; } }

        public string ErrorCopyFilesTitle { get { return Resources.ErrorCopyFilesTitle; } }

        public string ErrorFatalRevu { get { return Resources.ErrorFatalRevu; } }

        public string ErrorFinalizingPdf { get { return Resources.ErrorFinalizingPdf; } }

        /// <summary>
        /// ErrorGeneralException and ErrorGeneralException1 are separate resource entries. The
        /// trailing 1 is part of the member name, and neither getter applies any formatting or
        /// selection between them.
        /// </summary>
        public string ErrorGeneralException { get { return Resources.ErrorGeneralException; } }

        public string ErrorGeneralException1 { get { return Resources.ErrorGeneralException1; } }

        public string ErrorSavingDrawingLog { get { return Resources.ErrorSavingDrawingLog; } }

        public string ErrorSyncPageSizePerm { get { return Resources.ErrorSyncPageSizePerm; } }

        public string ErrorSyncPageSizePermTitle { get { return Resources.ErrorSyncPageSizePermTitle; } }

        public string ErrorTitle { get { return Resources.ErrorTitle; } }

        public string ErrorUnknown { get { return Resources.ErrorUnknown; } }

        public string ErrorValidValues { get { return Resources.ErrorValidValues; } }

        public string ErrorViewingPdf { get { return Resources.ErrorViewingPdf; } }

        /// <summary>
        /// No getter here inserts values into the text it returns. If a string such as the one
        /// behind ErrPasswordAtLeastXCharacters needs values filled in, that has to happen after
        /// the getter returns.
        /// </summary>
        public string ErrPasswordAtLeastXCharacters { get { return Resources.ErrPasswordAtLeastXCharacters; } }

        public string ErrPasswordLength { get { return Resources.ErrPasswordLength; } }

        public string ErrPermissionRequiredToExportDocument { get { return Resources.ErrPermissionRequiredToExportDocument; } }

        public string ErrPermissionRequiredToExportFormFields { get { return Resources.ErrPermissionRequiredToExportFormFields; } }

        public string ErrPermissionRequiredToSaveAsImage { get { return Resources.ErrPermissionRequiredToSaveAsImage; } }

        public string ErrPermissionRequiredToSaveAsText { get { return Resources.ErrPermissionRequiredToSaveAsText; } }

        public string ErrPleaseJoinProjectXAndTryAgain { get { return Resources.ErrPleaseJoinProjectXAndTryAgain; } }

        public string ErrPleaseSaveDocument { get { return Resources.ErrPleaseSaveDocument; } }

        public string ErrPluginNotAvailable { get { return Resources.ErrPluginNotAvailable; } }

        public string ErrReOpeningDocument { get { return Resources.ErrReOpeningDocument; } }

        public string ErrRichMediaUnsupported { get { return Resources.ErrRichMediaUnsupported; } }

        public string ErrSavingBookmarkSummary { get { return Resources.ErrSavingBookmarkSummary; } }

        public string ErrSessionDoesNotContainDocument { get { return Resources.ErrSessionDoesNotContainDocument; } }

        public string ErrSessionFileLimitReached { get { return Resources.ErrSessionFileLimitReached; } }

        public string ErrSharePointDataReadOnly { get { return Resources.ErrSharePointDataReadOnly; } }

        public string ErrSplitingDocumentsWorkingOffLine { get { return Resources.ErrSplitingDocumentsWorkingOffLine; } }

        public string ErrStrActionAlreadyExists { get { return Resources.ErrStrActionAlreadyExists; } }

        public string ErrStrActiveDirectoryUserNotFound { get { return Resources.ErrStrActiveDirectoryUserNotFound; } }

        public string ErrStrAFileWithThisNameAlreadyExists { get { return Resources.ErrStrAFileWithThisNameAlreadyExists; } }

        public string ErrStrAFolderWithThisNameAlreadyExists { get { return Resources.ErrStrAFolderWithThisNameAlreadyExists; } }

        public string ErrStrAGroupWithThatNameAlreadyExists { get { return Resources.ErrStrAGroupWithThatNameAlreadyExists; } }

        public string ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder { get { return Resources.ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder; } }

        public string ErrStrAnAttendeeWithTheProvidedNameAlreadyExists { get { return Resources.ErrStrAnAttendeeWithTheProvidedNameAlreadyExists; } }

        /// <summary>
        /// ErrStrAnUnknownErrorHasOccured, ErrStrASQLErrorHasOccured and their 1-suffixed
        /// counterparts are four separate entries. They are read exactly like every other getter in
        /// this part, with no fallback from one to another.
        /// </summary>
        public string ErrStrAnUnknownErrorHasOccured { get { return Resources.ErrStrAnUnknownErrorHasOccured; } }

        public string ErrStrAnUnknownErrorHasOccured1 { get { return Resources.ErrStrAnUnknownErrorHasOccured1; } }

        public string ErrStrAProjectFileOrFolderByThatNameAlreadyExists { get { return Resources.ErrStrAProjectFileOrFolderByThatNameAlreadyExists; } }

        public string ErrStrASQLErrorHasOccured { get { return Resources.ErrStrASQLErrorHasOccured; } }

        public string ErrStrASQLErrorHasOccured1 { get { return Resources.ErrStrASQLErrorHasOccured1; } }

        public string ErrStrAtLeastOneBuiltInColumnMustBeVisible { get { return Resources.ErrStrAtLeastOneBuiltInColumnMustBeVisible; } }

        public string ErrStrAutoMarkInvalidCharacters { get { return Resources.ErrStrAutoMarkInvalidCharacters; } }

        public string ErrStrAutoMarkUndefinedRegion { get { return Resources.ErrStrAutoMarkUndefinedRegion; } }

        public string ErrStrAValidatedEmailAddressIsRequiredToLogin { get { return Resources.ErrStrAValidatedEmailAddressIsRequiredToLogin; } }

        public string ErrStrBatchCompareFileSave { get { return Resources.ErrStrBatchCompareFileSave; } }

        public string ErrStrBatchMatchAdjustFilter { get { return Resources.ErrStrBatchMatchAdjustFilter; } }

        public string ErrStrBatchMatchAdjustPageRanges { get { return Resources.ErrStrBatchMatchAdjustPageRanges; } }

        public string ErrStrBatchMatchDuplicateFilename { get { return Resources.ErrStrBatchMatchDuplicateFilename; } }

        public string ErrStrBatchMatchErrorCreatingDMSOutput { get { return Resources.ErrStrBatchMatchErrorCreatingDMSOutput; } }

        public string ErrStrBatchMatchFilenameContention { get { return Resources.ErrStrBatchMatchFilenameContention; } }

        public string ErrStrBatchMatchOutputOpenFromStudio { get { return Resources.ErrStrBatchMatchOutputOpenFromStudio; } }

        public string ErrStrBatchMatchPageLabelContention { get { return Resources.ErrStrBatchMatchPageLabelContention; } }

        public string ErrStrBatchOverlayFileSave { get { return Resources.ErrStrBatchOverlayFileSave; } }

        public string ErrStrBatchSlipSheetCannotUpdateFile { get { return Resources.ErrStrBatchSlipSheetCannotUpdateFile; } }

        public string ErrStrBatchSummaryImportFile { get { return Resources.ErrStrBatchSummaryImportFile; } }

        public string ErrStrCannotAddASecondMyTools { get { return Resources.ErrStrCannotAddASecondMyTools; } }

        public string ErrStrCannotCertifySignedDoc { get { return Resources.ErrStrCannotCertifySignedDoc; } }

        public string ErrStrCannotContainAnyOfTheFollowingCharacters { get { return Resources.ErrStrCannotContainAnyOfTheFollowingCharacters; } }

        public string ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse { get { return Resources.ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse; } }

        public string ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse { get { return Resources.ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse; } }

        public string ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate { get { return Resources.ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate; } }

        public string ErrStrCannotExtract { get { return Resources.ErrStrCannotExtract; } }

        public string ErrStrCannotFindPageInDocument { get { return Resources.ErrStrCannotFindPageInDocument; } }

        public string ErrStrCannotFitOnPage { get { return Resources.ErrStrCannotFitOnPage; } }

        public string ErrStrCannotMoveFileIntoFolder { get { return Resources.ErrStrCannotMoveFileIntoFolder; } }

        public string ErrStrCannotMoveFolderIntoFolder { get { return Resources.ErrStrCannotMoveFolderIntoFolder; } }

        public string ErrStrCannotAddSelectedItems { get { return Resources.ErrStrCannotAddSelectedItems; } }

        public string ErrStrCannotPasteUntilCurrentPasteCompletes { get { return Resources.ErrStrCannotPasteUntilCurrentPasteCompletes; } }

        public string ErrStrCannotOverwriteCSVBatchMatchReport { get { return Resources.ErrStrCannotOverwriteCSVBatchMatchReport; } }

        public string ErrStrCannotOverwriteOpenBatchMatchReport { get { return Resources.ErrStrCannotOverwriteOpenBatchMatchReport; } }

        public string ErrStrCannotPerformStudioOperationTheSessionAlreadyExists { get { return Resources.ErrStrCannotPerformStudioOperationTheSessionAlreadyExists; } }

        public string ErrStrCannotPerformStudioOperationTheSessionDoesNotExist { get { return Resources.ErrStrCannotPerformStudioOperationTheSessionDoesNotExist; } }

        public string ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost { get { return Resources.ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost; } }

        public string ErrStrCannotRecoverAnAccountThatHasNotBeenClosed { get { return Resources.ErrStrCannotRecoverAnAccountThatHasNotBeenClosed; } }

        public string ErrStrCannotReduceFileSize { get { return Resources.ErrStrCannotReduceFileSize; } }

        public string ErrStrCannotRemoveAllLanguages { get { return Resources.ErrStrCannotRemoveAllLanguages; } }

        public string ErrStrCannotRenameField { get { return Resources.ErrStrCannotRenameField; } }

        public string ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser { get { return Resources.ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser; } }

        public string ErrStrCannotSignDisabled { get { return Resources.ErrStrCannotSignDisabled; } }

        public string ErrStrCannotUpdatProjectCopy { get { return Resources.ErrStrCannotUpdatProjectCopy; } }

        public string ErrStrCantReachXWorkOffline { get { return Resources.ErrStrCantReachXWorkOffline; } }

        public string ErrStrCapturedMediaNoLongerExists { get { return Resources.ErrStrCapturedMediaNoLongerExists; } }

        public string ErrStrCategoriesTemplateNotFound { get { return Resources.ErrStrCategoriesTemplateNotFound; } }

        public string ErrStrCellNameExistsOrInvalid { get { return Resources.ErrStrCellNameExistsOrInvalid; } }

        public string ErrStrCellNameInvalid { get { return Resources.ErrStrCellNameInvalid; } }

        /// <summary>
        /// A new message needs both a Resources entry and a getter written in this same form. No
        /// getter here falls back or returns a default for an absent entry: a reference to a member
        /// that Resources lacks simply fails to compile.
        /// </summary>
        public string ErrStrChoiceCannotBeEmpty { get { return Resources.ErrStrChoiceCannotBeEmpty; } }

        public string ErrStrChoiceItemMustBeUnique { get { return Resources.ErrStrChoiceItemMustBeUnique; } }
    }
}
