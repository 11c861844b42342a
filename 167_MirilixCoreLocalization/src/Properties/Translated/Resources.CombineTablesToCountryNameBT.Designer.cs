namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string StrCombineTables {
            get {
                return ResourceManager.GetString("StrCombineTables", resourceCulture);
            }
        }
        
        public static string StrCombiningColorspaces {
            get {
                return ResourceManager.GetString("StrCombiningColorspaces", resourceCulture);
            }
        }
        
        public static string StrComboBox {
            get {
                return ResourceManager.GetString("StrComboBox", resourceCulture);
            }
        }
        
        public static string StrCombOf {
            get {
                return ResourceManager.GetString("StrCombOf", resourceCulture);
            }
        }
        
        public static string StrComma {
            get {
                return ResourceManager.GetString("StrComma", resourceCulture);
            }
        }
        
        public static string StrCommand {
            get {
                return ResourceManager.GetString("StrCommand", resourceCulture);
            }
        }
        
        public static string StrCommandBar {
            get {
                return ResourceManager.GetString("StrCommandBar", resourceCulture);
            }
        }
        
        public static string StrCommandLineOptionsEllipsis {
            get {
                return ResourceManager.GetString("StrCommandLineOptionsEllipsis", resourceCulture);
            }
        }
        
        public static string StrCommands {
            get {
                return ResourceManager.GetString("StrCommands", resourceCulture);
            }
        }
        
        public static string StrCommandsColon {
            get {
                return ResourceManager.GetString("StrCommandsColon", resourceCulture);
            }
        }
        
        public static string StrComment {
            get {
                return ResourceManager.GetString("StrComment", resourceCulture);
            }
        }
        
        public static string StrCommentColon {
            get {
                return ResourceManager.GetString("StrCommentColon", resourceCulture);
            }
        }
        
        public static string StrComments {
            get {
                return ResourceManager.GetString("StrComments", resourceCulture);
            }
        }
        
        public static string StrCommentsColon {
            get {
                return ResourceManager.GetString("StrCommentsColon", resourceCulture);
            }
        }
        
        public static string StrCommitChangesAfterRunningScript {
            get {
                return ResourceManager.GetString("StrCommitChangesAfterRunningScript", resourceCulture);
            }
        }
        
        public static string StrCommitSelectedValueImmediately {
            get {
                return ResourceManager.GetString("StrCommitSelectedValueImmediately", resourceCulture);
            }
        }
        
        public static string StrCOMPANY {
            get {
                return ResourceManager.GetString("StrCOMPANY", resourceCulture);
            }
        }
        
        public static string StrCompanyColon {
            get {
                return ResourceManager.GetString("StrCompanyColon", resourceCulture);
            }
        }
        
        public static string StrCompare {
            get {
                return ResourceManager.GetString("StrCompare", resourceCulture);
            }
        }
        
        public static string StrCompareAborted {
            get {
                return ResourceManager.GetString("StrCompareAborted", resourceCulture);
            }
        }
        
        public static string StrCompareCANCELLED {
            get {
                return ResourceManager.GetString("StrCompareCANCELLED", resourceCulture);
            }
        }
        
        public static string StrCompareComparisonDocument {
            get {
                return ResourceManager.GetString("StrCompareComparisonDocument", resourceCulture);
            }
        }
        
        public static string StrCompareConfigPrintedDifferent {
            get {
                return ResourceManager.GetString("StrCompareConfigPrintedDifferent", resourceCulture);
            }
        }
        
        public static string StrCompareConfigPrintedSame {
            get {
                return ResourceManager.GetString("StrCompareConfigPrintedSame", resourceCulture);
            }
        }
        
        public static string StrCompareConfigScanned {
            get {
                return ResourceManager.GetString("StrCompareConfigScanned", resourceCulture);
            }
        }
        
        public static string StrCompareDifferencesFound {
            get {
                return ResourceManager.GetString("StrCompareDifferencesFound", resourceCulture);
            }
        }
        
        public static string StrCompareDifferencesIdentified {
            get {
                return ResourceManager.GetString("StrCompareDifferencesIdentified", resourceCulture);
            }
        }
        
        public static string StrCompareDocumentA {
            get {
                return ResourceManager.GetString("StrCompareDocumentA", resourceCulture);
            }
        }
        
        public static string StrCompareDocumentB {
            get {
                return ResourceManager.GetString("StrCompareDocumentB", resourceCulture);
            }
        }
        
        public static string StrCompareDocuments {
            get {
                return ResourceManager.GetString("StrCompareDocuments", resourceCulture);
            }
        }
        
        public static string StrCompareDocumentsApplyRegionToBothDocuments {
            get {
                return ResourceManager.GetString("StrCompareDocumentsApplyRegionToBothDocuments", resourceCulture);
            }
        }
        
        public static string StrCompareDocumentsNoDifferences {
            get {
                return ResourceManager.GetString("StrCompareDocumentsNoDifferences", resourceCulture);
            }
        }
        
        public static string StrCompareDocumentsPickPointsInstructions {
            get {
                return ResourceManager.GetString("StrCompareDocumentsPickPointsInstructions", resourceCulture);
            }
        }
        
        public static string StrComparedPagesColon {
            get {
                return ResourceManager.GetString("StrComparedPagesColon", resourceCulture);
            }
        }
        
        public static string StrComparedPagesFormat {
            get {
                return ResourceManager.GetString("StrComparedPagesFormat", resourceCulture);
            }
        }
        
        public static string StrCompareFAILED {
            get {
                return ResourceManager.GetString("StrCompareFAILED", resourceCulture);
            }
        }
        
        public static string StrComparePagesA {
            get {
                return ResourceManager.GetString("StrComparePagesA", resourceCulture);
            }
        }
        
        public static string StrComparePagesB {
            get {
                return ResourceManager.GetString("StrComparePagesB", resourceCulture);
            }
        }
        
        public static string StrComparePath {
            get {
                return ResourceManager.GetString("StrComparePath", resourceCulture);
            }
        }
        
        public static string StrComparePathA {
            get {
                return ResourceManager.GetString("StrComparePathA", resourceCulture);
            }
        }
        
        public static string StrComparePathB {
            get {
                return ResourceManager.GetString("StrComparePathB", resourceCulture);
            }
        }
        
        public static string StrCompareReportTitle {
            get {
                return ResourceManager.GetString("StrCompareReportTitle", resourceCulture);
            }
        }
        
        public static string StrCompareTotalDifferencesIdentified {
            get {
                return ResourceManager.GetString("StrCompareTotalDifferencesIdentified", resourceCulture);
            }
        }
        
        public static string StrComparingDocuments {
            get {
                return ResourceManager.GetString("StrComparingDocuments", resourceCulture);
            }
        }
        
        public static string StrComparison {
            get {
                return ResourceManager.GetString("StrComparison", resourceCulture);
            }
        }
        
        public static string StrComparisonColon {
            get {
                return ResourceManager.GetString("StrComparisonColon", resourceCulture);
            }
        }
        
        public static string StrComparisonOutputFolderNotSelected {
            get {
                return ResourceManager.GetString("StrComparisonOutputFolderNotSelected", resourceCulture);
            }
        }
        
        public static string StrComparisonTypeColon {
            get {
                return ResourceManager.GetString("StrComparisonTypeColon", resourceCulture);
            }
        }
        
        public static string StrComponentsColon {
            get {
                return ResourceManager.GetString("StrComponentsColon", resourceCulture);
            }
        }
        
        public static string StrCompressAllStreams {
            get {
                return ResourceManager.GetString("StrCompressAllStreams", resourceCulture);
            }
        }
        
        public static string StrCompressedSizeColon {
            get {
                return ResourceManager.GetString("StrCompressedSizeColon", resourceCulture);
            }
        }
        
        public static string StrCompressingUncompressedStreams {
            get {
                return ResourceManager.GetString("StrCompressingUncompressedStreams", resourceCulture);
            }
        }
        
        public static string StrCompression {
            get {
                return ResourceManager.GetString("StrCompression", resourceCulture);
            }
        }
        
        public static string StrComputer {
            get {
                return ResourceManager.GetString("StrComputer", resourceCulture);
            }
        }
        
        public static string StrConfigEllipsis {
            get {
                return ResourceManager.GetString("StrConfigEllipsis", resourceCulture);
            }
        }
        
        public static string StrConfiguration {
            get {
                return ResourceManager.GetString("StrConfiguration", resourceCulture);
            }
        }
        
        public static string StrConfigurationColon {
            get {
                return ResourceManager.GetString("StrConfigurationColon", resourceCulture);
            }
        }
        
        public static string StrConfigurationSpecific {
            get {
                return ResourceManager.GetString("StrConfigurationSpecific", resourceCulture);
            }
        }
        
        public static string StrConfigure {
            get {
                return ResourceManager.GetString("StrConfigure", resourceCulture);
            }
        }
        
        public static string StrConfigureAmp {
            get {
                return ResourceManager.GetString("StrConfigureAmp", resourceCulture);
            }
        }
        
        public static string StrConfigureEllipsis {
            get {
                return ResourceManager.GetString("StrConfigureEllipsis", resourceCulture);
            }
        }
        
        public static string StrConfigureJob {
            get {
                return ResourceManager.GetString("StrConfigureJob", resourceCulture);
            }
        }
        
        public static string StrConfiguringForFullScreen {
            get {
                return ResourceManager.GetString("StrConfiguringForFullScreen", resourceCulture);
            }
        }
        
        public static string StrConfirmClear {
            get {
                return ResourceManager.GetString("StrConfirmClear", resourceCulture);
            }
        }
        
        public static string StrConfirmColon {
            get {
                return ResourceManager.GetString("StrConfirmColon", resourceCulture);
            }
        }
        
        public static string StrConfirmDelete {
            get {
                return ResourceManager.GetString("StrConfirmDelete", resourceCulture);
            }
        }
        
        public static string StrConfirmDiscardChanges {
            get {
                return ResourceManager.GetString("StrConfirmDiscardChanges", resourceCulture);
            }
        }
        
        public static string StrConfirmEditOffline {
            get {
                return ResourceManager.GetString("StrConfirmEditOffline", resourceCulture);
            }
        }
        
        public static string StrConfirmPasswordColon {
            get {
                return ResourceManager.GetString("StrConfirmPasswordColon", resourceCulture);
            }
        }
        
        public static string StrConfirmPermissionUpgrade {
            get {
                return ResourceManager.GetString("StrConfirmPermissionUpgrade", resourceCulture);
            }
        }
        
        public static string StrConfirmProjectPermissionUpgrade {
            get {
                return ResourceManager.GetString("StrConfirmProjectPermissionUpgrade", resourceCulture);
            }
        }
        
        public static string StrConfirmRemoveOneEmailUnderXDomain {
            get {
                return ResourceManager.GetString("StrConfirmRemoveOneEmailUnderXDomain", resourceCulture);
            }
        }
        
        public static string StrConfirmRemoveXEmailsUnderXDomain {
            get {
                return ResourceManager.GetString("StrConfirmRemoveXEmailsUnderXDomain", resourceCulture);
            }
        }
        
        public static string StrConfirmSendingProjectReminderToOnePerson {
            get {
                return ResourceManager.GetString("StrConfirmSendingProjectReminderToOnePerson", resourceCulture);
            }
        }
        
        public static string StrConfirmSendingProjectReminderToXPeople {
            get {
                return ResourceManager.GetString("StrConfirmSendingProjectReminderToXPeople", resourceCulture);
            }
        }
        
        public static string StrConfirmSendingSessionReminderToOnePerson {
            get {
                return ResourceManager.GetString("StrConfirmSendingSessionReminderToOnePerson", resourceCulture);
            }
        }
        
        public static string StrConfirmSendingSessionReminderToXPeople {
            get {
                return ResourceManager.GetString("StrConfirmSendingSessionReminderToXPeople", resourceCulture);
            }
        }
        
        public static string StrConfirmSkipUpdateHeader {
            get {
                return ResourceManager.GetString("StrConfirmSkipUpdateHeader", resourceCulture);
            }
        }
        
        public static string StrConfirmSkipUpdateMsg {
            get {
                return ResourceManager.GetString("StrConfirmSkipUpdateMsg", resourceCulture);
            }
        }
        
        public static string StrConflict {
            get {
                return ResourceManager.GetString("StrConflict", resourceCulture);
            }
        }
        
        public static string StrConnect {
            get {
                return ResourceManager.GetString("StrConnect", resourceCulture);
            }
        }
        
        public static string StrConnected {
            get {
                return ResourceManager.GetString("StrConnected", resourceCulture);
            }
        }
        
        public static string StrConnectingToStudio {
            get {
                return ResourceManager.GetString("StrConnectingToStudio", resourceCulture);
            }
        }
        
        public static string StrConnectingtoXEllipses {
            get {
                return ResourceManager.GetString("StrConnectingtoXEllipses", resourceCulture);
            }
        }
        
        public static string StrConnectionLost {
            get {
                return ResourceManager.GetString("StrConnectionLost", resourceCulture);
            }
        }
        
        public static string StrConnectionTimedOut {
            get {
                return ResourceManager.GetString("StrConnectionTimedOut", resourceCulture);
            }
        }
        
        public static string StrConstants {
            get {
                return ResourceManager.GetString("StrConstants", resourceCulture);
            }
        }
        
        public static string StrConstruction {
            get {
                return ResourceManager.GetString("StrConstruction", resourceCulture);
            }
        }
        
        public static string StrContactAdminForAccess {
            get {
                return ResourceManager.GetString("StrContactAdminForAccess", resourceCulture);
            }
        }
        
        public static string StrContactAdminToIncreaseLimit {
            get {
                return ResourceManager.GetString("StrContactAdminToIncreaseLimit", resourceCulture);
            }
        }
        
        public static string StrContactInfo {
            get {
                return ResourceManager.GetString("StrContactInfo", resourceCulture);
            }
        }
        
        public static string StrContactInfoColon {
            get {
                return ResourceManager.GetString("StrContactInfoColon", resourceCulture);
            }
        }
        
        public static string StrContactInformation {
            get {
                return ResourceManager.GetString("StrContactInformation", resourceCulture);
            }
        }
        
        public static string StrContent {
            get {
                return ResourceManager.GetString("StrContent", resourceCulture);
            }
        }
        
        public static string StrContent1 {
            get {
                return ResourceManager.GetString("StrContent1", resourceCulture);
            }
        }
        
        public static string StrContentsAsBookmarks {
            get {
                return ResourceManager.GetString("StrContentsAsBookmarks", resourceCulture);
            }
        }
        
        public static string StrContentTypeColon {
            get {
                return ResourceManager.GetString("StrContentTypeColon", resourceCulture);
            }
        }
        
        public static string StrContinue {
            get {
                return ResourceManager.GetString("StrContinue", resourceCulture);
            }
        }
        
        public static string StrContinueAnyway {
            get {
                return ResourceManager.GetString("StrContinueAnyway", resourceCulture);
            }
        }
        
        public static string StrContinuous {
            get {
                return ResourceManager.GetString("StrContinuous", resourceCulture);
            }
        }
        
        public static string StrContinuousDisplayColon {
            get {
                return ResourceManager.GetString("StrContinuousDisplayColon", resourceCulture);
            }
        }
        
        public static string StrContinuousFacing {
            get {
                return ResourceManager.GetString("StrContinuousFacing", resourceCulture);
            }
        }
        
        public static string StrContinuousModeColon {
            get {
                return ResourceManager.GetString("StrContinuousModeColon", resourceCulture);
            }
        }
        
        public static string StrContinuousPages {
            get {
                return ResourceManager.GetString("StrContinuousPages", resourceCulture);
            }
        }
        
        public static string StrContinuousSideBySide {
            get {
                return ResourceManager.GetString("StrContinuousSideBySide", resourceCulture);
            }
        }

        public static string StrConversionError {
            get {
                return ResourceManager.GetString("StrConversionError", resourceCulture);
            }
        }
        
        public static string StrConversionErrorMessage {
            get {
                return ResourceManager.GetString("StrConversionErrorMessage", resourceCulture);
            }
        }
        
        public static string StrConversionReport {
            get {
                return ResourceManager.GetString("StrConversionReport", resourceCulture);
            }
        }
        
        public static string StrConvertBatch {
            get {
                return ResourceManager.GetString("StrConvertBatch", resourceCulture);
            }
        }
        
        public static string StrConvertCurrentFiles {
            get {
                return ResourceManager.GetString("StrConvertCurrentFiles", resourceCulture);
            }
        }
        
        public static string StrConvertDatesToCanonicalForm {
            get {
                return ResourceManager.GetString("StrConvertDatesToCanonicalForm", resourceCulture);
            }
        }
        
        public static string StrConvertDrawingViewsHighQuality {
            get {
                return ResourceManager.GetString("StrConvertDrawingViewsHighQuality", resourceCulture);
            }
        }
        
        public static string StrConvertImageToPDF {
            get {
                return ResourceManager.GetString("StrConvertImageToPDF", resourceCulture);
            }
        }
        
        public static string StrConverting {
            get {
                return ResourceManager.GetString("StrConverting", resourceCulture);
            }
        }
        
        public static string StrConvertingImages {
            get {
                return ResourceManager.GetString("StrConvertingImages", resourceCulture);
            }
        }
        
        public static string StrConvertingU3D2PDF {
            get {
                return ResourceManager.GetString("StrConvertingU3D2PDF", resourceCulture);
            }
        }
        
        public static string StrConvertPointMsg {
            get {
                return ResourceManager.GetString("StrConvertPointMsg", resourceCulture);
            }
        }
        
        public static string StrConvertSelected {
            get {
                return ResourceManager.GetString("StrConvertSelected", resourceCulture);
            }
        }
        
        public static string StrConvertSelection {
            get {
                return ResourceManager.GetString("StrConvertSelection", resourceCulture);
            }
        }
        
        public static string StrConvertSelectionEllipsis {
            get {
                return ResourceManager.GetString("StrConvertSelectionEllipsis", resourceCulture);
            }
        }
        
        public static string StrConvertTo {
            get {
                return ResourceManager.GetString("StrConvertTo", resourceCulture);
            }
        }
        
        public static string StrCopiesColon {
            get {
                return ResourceManager.GetString("StrCopiesColon", resourceCulture);
            }
        }
        
        public static string StrCopy {
            get {
                return ResourceManager.GetString("StrCopy", resourceCulture);
            }
        }
        
        public static string StrCopyAll {
            get {
                return ResourceManager.GetString("StrCopyAll", resourceCulture);
            }
        }
        
        public static string StrCopyAmp {
            get {
                return ResourceManager.GetString("StrCopyAmp", resourceCulture);
            }
        }
        
        public static string StrCopyAsImage {
            get {
                return ResourceManager.GetString("StrCopyAsImage", resourceCulture);
            }
        }
        
        public static string StrCopyFiles {
            get {
                return ResourceManager.GetString("StrCopyFiles", resourceCulture);
            }
        }
        
        public static string StrCopyImage {
            get {
                return ResourceManager.GetString("StrCopyImage", resourceCulture);
            }
        }
        
        public static string StrCopyingContent {
            get {
                return ResourceManager.GetString("StrCopyingContent", resourceCulture);
            }
        }
        
        public static string StrCopyingDot3X {
            get {
                return ResourceManager.GetString("StrCopyingDot3X", resourceCulture);
            }
        }
        
        public static string StrCopyingOrExtractingContentColon {
            get {
                return ResourceManager.GetString("StrCopyingOrExtractingContentColon", resourceCulture);
            }
        }
        
        public static string StrCopyInkForCompatibilityWithOtherTabletPCApplications {
            get {
                return ResourceManager.GetString("StrCopyInkForCompatibilityWithOtherTabletPCApplications", resourceCulture);
            }
        }
        
        public static string StrCopyInvitation {
            get {
                return ResourceManager.GetString("StrCopyInvitation", resourceCulture);
            }
        }
        
        public static string StrCopyLinkLocation {
            get {
                return ResourceManager.GetString("StrCopyLinkLocation", resourceCulture);
            }
        }
        
        public static string StrCopyLinkToShare {
            get {
                return ResourceManager.GetString("StrCopyLinkToShare", resourceCulture);
            }
        }
        
        public static string StrCopyMarkupsAndStampQuestion {
            get {
                return ResourceManager.GetString("StrCopyMarkupsAndStampQuestion", resourceCulture);
            }
        }
        
        public static string StrCopyMarkupsFromCurrentPagesRevisedPages {
            get {
                return ResourceManager.GetString("StrCopyMarkupsFromCurrentPagesRevisedPages", resourceCulture);
            }
        }
        
        public static string StrCopyMarkupsFromPreviousToCurrent {
            get {
                return ResourceManager.GetString("StrCopyMarkupsFromPreviousToCurrent", resourceCulture);
            }
        }
        
        public static string StrCopyMarkupsNewlyAddedRevisions {
            get {
                return ResourceManager.GetString("StrCopyMarkupsNewlyAddedRevisions", resourceCulture);
            }
        }
        
        public static string StrCopyMarkupsTitle {
            get {
                return ResourceManager.GetString("StrCopyMarkupsTitle", resourceCulture);
            }
        }
        
        public static string StrCopyMarkupsToNewRevisionsQuestion {
            get {
                return ResourceManager.GetString("StrCopyMarkupsToNewRevisionsQuestion", resourceCulture);
            }
        }
        
        public static string StrCopyMessage {
            get {
                return ResourceManager.GetString("StrCopyMessage", resourceCulture);
            }
        }
        
        public static string StrCopyOrMergeFiles {
            get {
                return ResourceManager.GetString("StrCopyOrMergeFiles", resourceCulture);
            }
        }
        
        public static string StrCopyPageToSnapshot {
            get {
                return ResourceManager.GetString("StrCopyPageToSnapshot", resourceCulture);
            }
        }
        
        public static string StrCopyPath {
            get {
                return ResourceManager.GetString("StrCopyPath", resourceCulture);
            }
        }
        
        public static string StrCopyProjectID {
            get {
                return ResourceManager.GetString("StrCopyProjectID", resourceCulture);
            }
        }
        
        public static string StrCopyProjectInvitation {
            get {
                return ResourceManager.GetString("StrCopyProjectInvitation", resourceCulture);
            }
        }
        
        public static string StrCopyrightInfoUrlColon {
            get {
                return ResourceManager.GetString("StrCopyrightInfoUrlColon", resourceCulture);
            }
        }
        
        public static string StrCopyrightNoticeColon {
            get {
                return ResourceManager.GetString("StrCopyrightNoticeColon", resourceCulture);
            }
        }
        
        public static string StrCopyrightStatusColon {
            get {
                return ResourceManager.GetString("StrCopyrightStatusColon", resourceCulture);
            }
        }
        
        public static string StrCopySelectedTextIntoTextMarkups {
            get {
                return ResourceManager.GetString("StrCopySelectedTextIntoTextMarkups", resourceCulture);
            }
        }
        
        public static string StrCopySessionID {
            get {
                return ResourceManager.GetString("StrCopySessionID", resourceCulture);
            }
        }
        
        public static string StrCopySessionInvite {
            get {
                return ResourceManager.GetString("StrCopySessionInvite", resourceCulture);
            }
        }
        
        public static string StrCopyText {
            get {
                return ResourceManager.GetString("StrCopyText", resourceCulture);
            }
        }
        
        public static string StrCopyToClipboard {
            get {
                return ResourceManager.GetString("StrCopyToClipboard", resourceCulture);
            }
        }
        
        public static string StrCopyToColon {
            get {
                return ResourceManager.GetString("StrCopyToColon", resourceCulture);
            }
        }
        
        public static string StrCopyX {
            get {
                return ResourceManager.GetString("StrCopyX", resourceCulture);
            }
        }
        
        public static string StrCorrectSkew {
            get {
                return ResourceManager.GetString("StrCorrectSkew", resourceCulture);
            }
        }
        
        public static string StrCorrectSkew1 {
            get {
                return ResourceManager.GetString("StrCorrectSkew1", resourceCulture);
            }
        }
        
        public static string StrCorruptLockFile {
            get {
                return ResourceManager.GetString("StrCorruptLockFile", resourceCulture);
            }
        }
        
        public static string StrCouldNotAddFileTemplate {
            get {
                return ResourceManager.GetString("StrCouldNotAddFileTemplate", resourceCulture);
            }
        }
        
        public static string StrCouldNotCreateDefaultBPX {
            get {
                return ResourceManager.GetString("StrCouldNotCreateDefaultBPX", resourceCulture);
            }
        }
        
        public static string StrCouldNotCreateProfileMoWritePermission {
            get {
                return ResourceManager.GetString("StrCouldNotCreateProfileMoWritePermission", resourceCulture);
            }
        }
        
        public static string StrCouldNotDeleteDocumentPermissionDenied {
            get {
                return ResourceManager.GetString("StrCouldNotDeleteDocumentPermissionDenied", resourceCulture);
            }
        }
        
        public static string StrCouldNotExportRedactionCodeSetTo {
            get {
                return ResourceManager.GetString("StrCouldNotExportRedactionCodeSetTo", resourceCulture);
            }
        }
        
        public static string StrCouldNotExportShortcutPresetFile {
            get {
                return ResourceManager.GetString("StrCouldNotExportShortcutPresetFile", resourceCulture);
            }
        }
        
        public static string StrCouldNotFind {
            get {
                return ResourceManager.GetString("StrCouldNotFind", resourceCulture);
            }
        }
        
        public static string StrCouldNotFindHatchSet {
            get {
                return ResourceManager.GetString("StrCouldNotFindHatchSet", resourceCulture);
            }
        }
        
        public static string StrCouldNotFindLineStyleSet {
            get {
                return ResourceManager.GetString("StrCouldNotFindLineStyleSet", resourceCulture);
            }
        }
        
        public static string StrCouldNotFindPath {
            get {
                return ResourceManager.GetString("StrCouldNotFindPath", resourceCulture);
            }
        }
        
        public static string StrCouldNotFindProfile {
            get {
                return ResourceManager.GetString("StrCouldNotFindProfile", resourceCulture);
            }
        }
        
        public static string StrCouldNotFindProfilePath {
            get {
                return ResourceManager.GetString("StrCouldNotFindProfilePath", resourceCulture);
            }
        }
        
        public static string StrCouldNotFindToolSet {
            get {
                return ResourceManager.GetString("StrCouldNotFindToolSet", resourceCulture);
            }
        }
        
        public static string StrCouldNotLoadShortcutPresetFile {
            get {
                return ResourceManager.GetString("StrCouldNotLoadShortcutPresetFile", resourceCulture);
            }
        }
        
        public static string StrCouldNotLoadToolSet {
            get {
                return ResourceManager.GetString("StrCouldNotLoadToolSet", resourceCulture);
            }
        }
        
        public static string StrCouldNotResolveDestination {
            get {
                return ResourceManager.GetString("StrCouldNotResolveDestination", resourceCulture);
            }
        }
        
        public static string StrCouldNotSave {
            get {
                return ResourceManager.GetString("StrCouldNotSave", resourceCulture);
            }
        }
        
        public static string StrCouldNotSaveFile {
            get {
                return ResourceManager.GetString("StrCouldNotSaveFile", resourceCulture);
            }
        }
        
        public static string StrCouldNotSelectSearchResultsBecauseThePageNoLongerExists {
            get {
                return ResourceManager.GetString("StrCouldNotSelectSearchResultsBecauseThePageNoLongerExists", resourceCulture);
            }
        }
        
        public static string StrCouldntReachServer {
            get {
                return ResourceManager.GetString("StrCouldntReachServer", resourceCulture);
            }
        }
        
        public static string StrCount {
            get {
                return ResourceManager.GetString("StrCount", resourceCulture);
            }
        }
        
        public static string StrCount1 {
            get {
                return ResourceManager.GetString("StrCount1", resourceCulture);
            }
        }
        
        public static string StrCountAtDPI {
            get {
                return ResourceManager.GetString("StrCountAtDPI", resourceCulture);
            }
        }
        
        public static string StrCountColon {
            get {
                return ResourceManager.GetString("StrCountColon", resourceCulture);
            }
        }
        
        public static string StrCounterclockwise90Degrees {
            get {
                return ResourceManager.GetString("StrCounterclockwise90Degrees", resourceCulture);
            }
        }
        
        public static string StrCountMeasurementProperties {
            get {
                return ResourceManager.GetString("StrCountMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrCountNoun {
            get {
                return ResourceManager.GetString("StrCountNoun", resourceCulture);
            }
        }
        
        public static string StrCountryNameAD {
            get {
                return ResourceManager.GetString("StrCountryNameAD", resourceCulture);
            }
        }
        
        public static string StrCountryNameAE {
            get {
                return ResourceManager.GetString("StrCountryNameAE", resourceCulture);
            }
        }
        
        public static string StrCountryNameAF {
            get {
                return ResourceManager.GetString("StrCountryNameAF", resourceCulture);
            }
        }
        
        public static string StrCountryNameAG {
            get {
                return ResourceManager.GetString("StrCountryNameAG", resourceCulture);
            }
        }
        
        public static string StrCountryNameAI {
            get {
                return ResourceManager.GetString("StrCountryNameAI", resourceCulture);
            }
        }
        
        public static string StrCountryNameAL {
            get {
                return ResourceManager.GetString("StrCountryNameAL", resourceCulture);
            }
        }
        
        public static string StrCountryNameAM {
            get {
                return ResourceManager.GetString("StrCountryNameAM", resourceCulture);
            }
        }
        
        public static string StrCountryNameAO {
            get {
                return ResourceManager.GetString("StrCountryNameAO", resourceCulture);
            }
        }
        
        public static string StrCountryNameAQ {
            get {
                return ResourceManager.GetString("StrCountryNameAQ", resourceCulture);
            }
        }
        
        public static string StrCountryNameAR {
            get {
                return ResourceManager.GetString("StrCountryNameAR", resourceCulture);
            }
        }
        
        public static string StrCountryNameAS {
            get {
                return ResourceManager.GetString("StrCountryNameAS", resourceCulture);
            }
        }
        
        public static string StrCountryNameAT {
            get {
                return ResourceManager.GetString("StrCountryNameAT", resourceCulture);
            }
        }
        
        public static string StrCountryNameAU {
            get {
                return ResourceManager.GetString("StrCountryNameAU", resourceCulture);
            }
        }
        
        public static string StrCountryNameAW {
            get {
                return ResourceManager.GetString("StrCountryNameAW", resourceCulture);
            }
        }
        
        public static string StrCountryNameAX {
            get {
                return ResourceManager.GetString("StrCountryNameAX", resourceCulture);
            }
        }
        
        public static string StrCountryNameAZ {
            get {
                return ResourceManager.GetString("StrCountryNameAZ", resourceCulture);
            }
        }
        
        public static string StrCountryNameBA {
            get {
                return ResourceManager.GetString("StrCountryNameBA", resourceCulture);
            }
        }
        
        public static string StrCountryNameBB {
            get {
                return ResourceManager.GetString("StrCountryNameBB", resourceCulture);
            }
        }
        
        public static string StrCountryNameBD {
            get {
                return ResourceManager.GetString("StrCountryNameBD", resourceCulture);
            }
        }
        
        public static string StrCountryNameBE {
            get {
                return ResourceManager.GetString("StrCountryNameBE", resourceCulture);
            }
        }
        
        public static string StrCountryNameBF {
            get {
                return ResourceManager.GetString("StrCountryNameBF", resourceCulture);
            }
        }
        
        public static string StrCountryNameBG {
            get {
                return ResourceManager.GetString("StrCountryNameBG", resourceCulture);
            }
        }
        
        public static string StrCountryNameBH {
            get {
                return ResourceManager.GetString("StrCountryNameBH", resourceCulture);
            }
        }
        
        public static string StrCountryNameBI {
            get {
                return ResourceManager.GetString("StrCountryNameBI", resourceCulture);
            }
        }
        
        public static string StrCountryNameBJ {
            get {
                return ResourceManager.GetString("StrCountryNameBJ", resourceCulture);
            }
        }
        
        public static string StrCountryNameBL {
            get {
                return ResourceManager.GetString("StrCountryNameBL", resourceCulture);
            }
        }
        
        public static string StrCountryNameBM {
            get {
                return ResourceManager.GetString("StrCountryNameBM", resourceCulture);
            }
        }
        
        public static string StrCountryNameBN {
            get {
                return ResourceManager.GetString("StrCountryNameBN", resourceCulture);
            }
        }
        
        public static string StrCountryNameBO {
            get {
                return ResourceManager.GetString("StrCountryNameBO", resourceCulture);
            }
        }
        
        public static string StrCountryNameBQ {
            get {
                return ResourceManager.GetString("StrCountryNameBQ", resourceCulture);
            }
        }
        
        public static string StrCountryNameBR {
            get {
                return ResourceManager.GetString("StrCountryNameBR", resourceCulture);
            }
        }
        
        public static string StrCountryNameBS {
            get {
                return ResourceManager.GetString("StrCountryNameBS", resourceCulture);
            }
        }
        
        public static string StrCountryNameBT {
            get {
                return ResourceManager.GetString("StrCountryNameBT", resourceCulture);
            }
        }
    }
}
