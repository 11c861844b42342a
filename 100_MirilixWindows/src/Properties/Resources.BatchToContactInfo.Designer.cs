namespace Mirilix.Windows.Properties {
    public partial class Resources {

        public static string StrBatch {
            get {
                return ResourceManager.GetString("StrBatch", resourceCulture);
            }
        }
        
        public static string StrBatchCompareSummaryReport {
            get {
                return ResourceManager.GetString("StrBatchCompareSummaryReport", resourceCulture);
            }
        }
        
        public static string StrBatchFileReadonly {
            get {
                return ResourceManager.GetString("StrBatchFileReadonly", resourceCulture);
            }
        }
        
        public static string StrBatchLink {
            get {
                return ResourceManager.GetString("StrBatchLink", resourceCulture);
            }
        }

        public static string StrBatchLinkExceptionOccurredInTheseDocuments {
            get {
                return ResourceManager.GetString("StrBatchLinkExceptionOccurredInTheseDocuments", resourceCulture);
            }
        }
        
        public static string StrBatchMarkupUpload1Markup {
            get {
                return ResourceManager.GetString("StrBatchMarkupUpload1Markup", resourceCulture);
            }
        }
        
        public static string StrBatchMarkupUploadXMarkups {
            get {
                return ResourceManager.GetString("StrBatchMarkupUploadXMarkups", resourceCulture);
            }
        }
        
        public static string StrBatchMatchExtractedToPathFormat {
            get {
                return ResourceManager.GetString("StrBatchMatchExtractedToPathFormat", resourceCulture);
            }
        }
        
        public static string StrBatchOverlaySummaryReport {
            get {
                return ResourceManager.GetString("StrBatchOverlaySummaryReport", resourceCulture);
            }
        }
        
        public static string StrBatchPrint {
            get {
                return ResourceManager.GetString("StrBatchPrint", resourceCulture);
            }
        }
        
        public static string StrBatchSearchSummary {
            get {
                return ResourceManager.GetString("StrBatchSearchSummary", resourceCulture);
            }
        }
        
        public static string StrBatchSign {
            get {
                return ResourceManager.GetString("StrBatchSign", resourceCulture);
            }
        }
        
        public static string StrBatchSlipSheetSummaryReport {
            get {
                return ResourceManager.GetString("StrBatchSlipSheetSummaryReport", resourceCulture);
            }
        }
        
        public static string StrBatchSummary {
            get {
                return ResourceManager.GetString("StrBatchSummary", resourceCulture);
            }
        }
        
        public static string StrBatchSummaryConfigFilter {
            get {
                return ResourceManager.GetString("StrBatchSummaryConfigFilter", resourceCulture);
            }
        }
        
        public static string StrBCFFilesType {
            get {
                return ResourceManager.GetString("StrBCFFilesType", resourceCulture);
            }
        }
        
        public static string StrBCXFilesType {
            get {
                return ResourceManager.GetString("StrBCXFilesType", resourceCulture);
            }
        }
        
        public static string StrBexFileUnsavedQuestion {
            get {
                return ResourceManager.GetString("StrBexFileUnsavedQuestion", resourceCulture);
            }
        }
        
        public static string StrBlank {
            get {
                return ResourceManager.GetString("StrBlank", resourceCulture);
            }
        }
        
        public static string StrBlankSettings {
            get {
                return ResourceManager.GetString("StrBlankSettings", resourceCulture);
            }
        }
        
        public static string StrBlock {
            get {
                return ResourceManager.GetString("StrBlock", resourceCulture);
            }
        }
        
        public static string StrBlueLights {
            get {
                return ResourceManager.GetString("StrBlueLights", resourceCulture);
            }
        }
        
        public static string StrBookmarksPlusPage {
            get {
                return ResourceManager.GetString("StrBookmarksPlusPage", resourceCulture);
            }
        }
        
        public static string StrBookmarkSummary {
            get {
                return ResourceManager.GetString("StrBookmarkSummary", resourceCulture);
            }
        }
        
        public static string StrBoolAND {
            get {
                return ResourceManager.GetString("StrBoolAND", resourceCulture);
            }
        }
        
        public static string StrBoolOR {
            get {
                return ResourceManager.GetString("StrBoolOR", resourceCulture);
            }
        }
        
        public static string StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF {
            get {
                return ResourceManager.GetString("StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF", resourceCulture);
            }
        }
        
        public static string StrBottom {
            get {
                return ResourceManager.GetString("StrBottom", resourceCulture);
            }
        }
        
        public static string StrBoundingBox {
            get {
                return ResourceManager.GetString("StrBoundingBox", resourceCulture);
            }
        }
        
        public static string StrBrightLights {
            get {
                return ResourceManager.GetString("StrBrightLights", resourceCulture);
            }
        }
        
        public static string StrBringForward {
            get {
                return ResourceManager.GetString("StrBringForward", resourceCulture);
            }
        }
        
        public static string StrBringToFront {
            get {
                return ResourceManager.GetString("StrBringToFront", resourceCulture);
            }
        }
        
        public static string StrBroken {
            get {
                return ResourceManager.GetString("StrBroken", resourceCulture);
            }
        }
        
        public static string StrBuild {
            get {
                return ResourceManager.GetString("StrBuild", resourceCulture);
            }
        }
        
        public static string StrBuildAction {
            get {
                return ResourceManager.GetString("StrBuildAction", resourceCulture);
            }
        }
        
        public static string StrBuildingDocumentX {
            get {
                return ResourceManager.GetString("StrBuildingDocumentX", resourceCulture);
            }
        }
        
        public static string StrButtonClose {
            get {
                return ResourceManager.GetString("StrButtonClose", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutIconLeftLabelRight {
            get {
                return ResourceManager.GetString("StrButtonLayoutIconLeftLabelRight", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutIconOnly {
            get {
                return ResourceManager.GetString("StrButtonLayoutIconOnly", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutIconTopLabelBottom {
            get {
                return ResourceManager.GetString("StrButtonLayoutIconTopLabelBottom", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutLabelLeftIconRight {
            get {
                return ResourceManager.GetString("StrButtonLayoutLabelLeftIconRight", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutLabelOnly {
            get {
                return ResourceManager.GetString("StrButtonLayoutLabelOnly", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutLabelOverIcon {
            get {
                return ResourceManager.GetString("StrButtonLayoutLabelOverIcon", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutLabelTopIconBottom {
            get {
                return ResourceManager.GetString("StrButtonLayoutLabelTopIconBottom", resourceCulture);
            }
        }
        
        public static string StrBy {
            get {
                return ResourceManager.GetString("StrBy", resourceCulture);
            }
        }
        
        public static string StrByAlpha {
            get {
                return ResourceManager.GetString("StrByAlpha", resourceCulture);
            }
        }
        
        public static string StrByDate {
            get {
                return ResourceManager.GetString("StrByDate", resourceCulture);
            }
        }
        
        public static string StrByFolder {
            get {
                return ResourceManager.GetString("StrByFolder", resourceCulture);
            }
        }
        
        public static string StrByID {
            get {
                return ResourceManager.GetString("StrByID", resourceCulture);
            }
        }
        
        public static string StrByName {
            get {
                return ResourceManager.GetString("StrByName", resourceCulture);
            }
        }
        
        public static string StrCADOptimizedLights {
            get {
                return ResourceManager.GetString("StrCADOptimizedLights", resourceCulture);
            }
        }
        
        public static string StrCalibrate {
            get {
                return ResourceManager.GetString("StrCalibrate", resourceCulture);
            }
        }
        
        public static string StrCalibrateX {
            get {
                return ResourceManager.GetString("StrCalibrateX", resourceCulture);
            }
        }
        
        public static string StrCalibrateY {
            get {
                return ResourceManager.GetString("StrCalibrateY", resourceCulture);
            }
        }
        
        public static string StrCalloutProperties {
            get {
                return ResourceManager.GetString("StrCalloutProperties", resourceCulture);
            }
        }
        
        public static string StrCamera {
            get {
                return ResourceManager.GetString("StrCamera", resourceCulture);
            }
        }
        
        public static string StrCameraButtonDiscard {
            get {
                return ResourceManager.GetString("StrCameraButtonDiscard", resourceCulture);
            }
        }
        
        public static string StrCameraButtonKeep {
            get {
                return ResourceManager.GetString("StrCameraButtonKeep", resourceCulture);
            }
        }
        
        public static string StrCameraButtonNext {
            get {
                return ResourceManager.GetString("StrCameraButtonNext", resourceCulture);
            }
        }
        
        public static string StrCameraPortraitRotationInverted {
            get {
                return ResourceManager.GetString("StrCameraPortraitRotationInverted", resourceCulture);
            }
        }
        
        public static string StrCameraPortraitRotationNormal {
            get {
                return ResourceManager.GetString("StrCameraPortraitRotationNormal", resourceCulture);
            }
        }
        
        public static string StrCameraProperties {
            get {
                return ResourceManager.GetString("StrCameraProperties", resourceCulture);
            }
        }
        
        public static string StrCameraResHigh {
            get {
                return ResourceManager.GetString("StrCameraResHigh", resourceCulture);
            }
        }
        
        public static string StrCameraResLow {
            get {
                return ResourceManager.GetString("StrCameraResLow", resourceCulture);
            }
        }
        
        public static string StrCameraResMedium {
            get {
                return ResourceManager.GetString("StrCameraResMedium", resourceCulture);
            }
        }
        
        public static string StrCameraResOriginal {
            get {
                return ResourceManager.GetString("StrCameraResOriginal", resourceCulture);
            }
        }
        
        public static string StrCancel {
            get {
                return ResourceManager.GetString("StrCancel", resourceCulture);
            }
        }
        
        public static string StrCancelCheckOut {
            get {
                return ResourceManager.GetString("StrCancelCheckOut", resourceCulture);
            }
        }
        
        public static string StrCancelCopy {
            get {
                return ResourceManager.GetString("StrCancelCopy", resourceCulture);
            }
        }
        
        public static string StrCancelDownload {
            get {
                return ResourceManager.GetString("StrCancelDownload", resourceCulture);
            }
        }
        
        public static string StrCancelFinalization {
            get {
                return ResourceManager.GetString("StrCancelFinalization", resourceCulture);
            }
        }
        
        public static string StrCancelingSaveWillLoseSessionMarkups {
            get {
                return ResourceManager.GetString("StrCancelingSaveWillLoseSessionMarkups", resourceCulture);
            }
        }
        
        public static string StrCancelledByUser {
            get {
                return ResourceManager.GetString("StrCancelledByUser", resourceCulture);
            }
        }
        
        public static string StrCancelMigration {
            get {
                return ResourceManager.GetString("StrCancelMigration", resourceCulture);
            }
        }
        
        public static string StrCancelMove {
            get {
                return ResourceManager.GetString("StrCancelMove", resourceCulture);
            }
        }
        
        public static string StrCancelSync {
            get {
                return ResourceManager.GetString("StrCancelSync", resourceCulture);
            }
        }
        
        public static string StrCancelUndoCheckOut {
            get {
                return ResourceManager.GetString("StrCancelUndoCheckOut", resourceCulture);
            }
        }
        
        public static string StrCancelUpload {
            get {
                return ResourceManager.GetString("StrCancelUpload", resourceCulture);
            }
        }
        
        public static string StrCancelVerification {
            get {
                return ResourceManager.GetString("StrCancelVerification", resourceCulture);
            }
        }
        
        public static string StrCannotAddBatchLinkConfig {
            get {
                return ResourceManager.GetString("StrCannotAddBatchLinkConfig", resourceCulture);
            }
        }
        
        public static string StrCanNotAddPackageFilesToSet {
            get {
                return ResourceManager.GetString("StrCanNotAddPackageFilesToSet", resourceCulture);
            }
        }
        
        public static string StrCanNotAddPackageToSession {
            get {
                return ResourceManager.GetString("StrCanNotAddPackageToSession", resourceCulture);
            }
        }
        
        public static string StrCannotAddThePDFADocumentXToASession {
            get {
                return ResourceManager.GetString("StrCannotAddThePDFADocumentXToASession", resourceCulture);
            }
        }
        
        public static string StrCannotCallMethodOnSeparator {
            get {
                return ResourceManager.GetString("StrCannotCallMethodOnSeparator", resourceCulture);
            }
        }
        
        public static string StrCannotChangeSecurityOnFileOpen {
            get {
                return ResourceManager.GetString("StrCannotChangeSecurityOnFileOpen", resourceCulture);
            }
        }
        
        public static string StrCannotChangeSecurityOnSingedDoc {
            get {
                return ResourceManager.GetString("StrCannotChangeSecurityOnSingedDoc", resourceCulture);
            }
        }
        
        public static string StrCannotChangeSecurityOnXFADoc {
            get {
                return ResourceManager.GetString("StrCannotChangeSecurityOnXFADoc", resourceCulture);
            }
        }
        
        public static string StrCannotCheckInFileToSave {
            get {
                return ResourceManager.GetString("StrCannotCheckInFileToSave", resourceCulture);
            }
        }
        
        public static string StrCannotCheckOutFileForEdits {
            get {
                return ResourceManager.GetString("StrCannotCheckOutFileForEdits", resourceCulture);
            }
        }
        
        public static string StrCannotCreateAServerWithoutAnAddress {
            get {
                return ResourceManager.GetString("StrCannotCreateAServerWithoutAnAddress", resourceCulture);
            }
        }
        
        public static string StrCanNotDeleteAllPages {
            get {
                return ResourceManager.GetString("StrCanNotDeleteAllPages", resourceCulture);
            }
        }
        
        public static string StrCanNotExportToSourceLocation {
            get {
                return ResourceManager.GetString("StrCanNotExportToSourceLocation", resourceCulture);
            }
        }
        
        public static string StrCannotFindTheDocument {
            get {
                return ResourceManager.GetString("StrCannotFindTheDocument", resourceCulture);
            }
        }
        
        public static string StrCannotFindTheMarkup {
            get {
                return ResourceManager.GetString("StrCannotFindTheMarkup", resourceCulture);
            }
        }
        
        public static string StrCannotFinishSessionWhileUploading {
            get {
                return ResourceManager.GetString("StrCannotFinishSessionWhileUploading", resourceCulture);
            }
        }
        
        public static string StrCannotHyperlinkSessionDoc {
            get {
                return ResourceManager.GetString("StrCannotHyperlinkSessionDoc", resourceCulture);
            }
        }
        
        public static string StrCannotImportBecauseItAlreadyIsTheActiveProfile {
            get {
                return ResourceManager.GetString("StrCannotImportBecauseItAlreadyIsTheActiveProfile", resourceCulture);
            }
        }
        
        public static string StrCannotLoadDestination {
            get {
                return ResourceManager.GetString("StrCannotLoadDestination", resourceCulture);
            }
        }
        
        public static string StrCannotLock {
            get {
                return ResourceManager.GetString("StrCannotLock", resourceCulture);
            }
        }
        
        public static string StrCanNotMarkupFile {
            get {
                return ResourceManager.GetString("StrCanNotMarkupFile", resourceCulture);
            }
        }
        
        public static string StrCannotOverlayPagesFromFileBecauseOfSecuritySettings {
            get {
                return ResourceManager.GetString("StrCannotOverlayPagesFromFileBecauseOfSecuritySettings", resourceCulture);
            }
        }
        
        public static string StrCannotOverwriteAFileThatHasAPendingChange {
            get {
                return ResourceManager.GetString("StrCannotOverwriteAFileThatHasAPendingChange", resourceCulture);
            }
        }
        
        public static string StrCannotSave {
            get {
                return ResourceManager.GetString("StrCannotSave", resourceCulture);
            }
        }
        
        public static string StrCannotSaveYouDoNotHaveALockOnTheToolSet {
            get {
                return ResourceManager.GetString("StrCannotSaveYouDoNotHaveALockOnTheToolSet", resourceCulture);
            }
        }
        
        public static string StrCantUploadDocumentsPermissionDenied {
            get {
                return ResourceManager.GetString("StrCantUploadDocumentsPermissionDenied", resourceCulture);
            }
        }
        
        public static string StrCapture {
            get {
                return ResourceManager.GetString("StrCapture", resourceCulture);
            }
        }
        
        public static string StrCaptureSummary {
            get {
                return ResourceManager.GetString("StrCaptureSummary", resourceCulture);
            }
        }
        
        public static string StrCategories {
            get {
                return ResourceManager.GetString("StrCategories", resourceCulture);
            }
        }
        
        public static string StrCategory {
            get {
                return ResourceManager.GetString("StrCategory", resourceCulture);
            }
        }
        
        public static string StrCategoryColon {
            get {
                return ResourceManager.GetString("StrCategoryColon", resourceCulture);
            }
        }
        
        public static string StrCategoryColumnName {
            get {
                return ResourceManager.GetString("StrCategoryColumnName", resourceCulture);
            }
        }
        
        public static string StrCenterPart {
            get {
                return ResourceManager.GetString("StrCenterPart", resourceCulture);
            }
        }
        
        public static string StrCenterPoint {
            get {
                return ResourceManager.GetString("StrCenterPoint", resourceCulture);
            }
        }
        
        public static string StrCentimeters {
            get {
                return ResourceManager.GetString("StrCentimeters", resourceCulture);
            }
        }
        
        public static string StrCertificateHasExpiredOrNotYetValid {
            get {
                return ResourceManager.GetString("StrCertificateHasExpiredOrNotYetValid", resourceCulture);
            }
        }
        
        public static string StrCertifyDocumentInvisible {
            get {
                return ResourceManager.GetString("StrCertifyDocumentInvisible", resourceCulture);
            }
        }
        
        public static string StrCertifyDocumentVisible {
            get {
                return ResourceManager.GetString("StrCertifyDocumentVisible", resourceCulture);
            }
        }
        
        public static string StrChangeColors {
            get {
                return ResourceManager.GetString("StrChangeColors", resourceCulture);
            }
        }
        
        public static string StrChangedCustomColumns {
            get {
                return ResourceManager.GetString("StrChangedCustomColumns", resourceCulture);
            }
        }
        
        public static string StrChangeNameOfProfile {
            get {
                return ResourceManager.GetString("StrChangeNameOfProfile", resourceCulture);
            }
        }
        
        public static string StrChangePermissions {
            get {
                return ResourceManager.GetString("StrChangePermissions", resourceCulture);
            }
        }
        
        public static string StrChangeSequenceNumber {
            get {
                return ResourceManager.GetString("StrChangeSequenceNumber", resourceCulture);
            }
        }
        
        public static string StrChangeStampFolder {
            get {
                return ResourceManager.GetString("StrChangeStampFolder", resourceCulture);
            }
        }
        
        public static string StrChat {
            get {
                return ResourceManager.GetString("StrChat", resourceCulture);
            }
        }
        
        public static string StrCheck {
            get {
                return ResourceManager.GetString("StrCheck", resourceCulture);
            }
        }
        
        public static string StrCheckBlank {
            get {
                return ResourceManager.GetString("StrCheckBlank", resourceCulture);
            }
        }
        
        public static string StrChecked {
            get {
                return ResourceManager.GetString("StrChecked", resourceCulture);
            }
        }
        
        public static string StrCheckedIn {
            get {
                return ResourceManager.GetString("StrCheckedIn", resourceCulture);
            }
        }
        
        public static string StrCheckedOut {
            get {
                return ResourceManager.GetString("StrCheckedOut", resourceCulture);
            }
        }
        
        public static string StrCheckedOutBy {
            get {
                return ResourceManager.GetString("StrCheckedOutBy", resourceCulture);
            }
        }
        
        public static string StrCheckFormCalculationOrder {
            get {
                return ResourceManager.GetString("StrCheckFormCalculationOrder", resourceCulture);
            }
        }
        
        public static string StrCheckIn {
            get {
                return ResourceManager.GetString("StrCheckIn", resourceCulture);
            }
        }
        
        public static string StrCheckingInXFiles {
            get {
                return ResourceManager.GetString("StrCheckingInXFiles", resourceCulture);
            }
        }
        
        public static string StrCheckingOut {
            get {
                return ResourceManager.GetString("StrCheckingOut", resourceCulture);
            }
        }
        
        public static string StrCheckingOutX {
            get {
                return ResourceManager.GetString("StrCheckingOutX", resourceCulture);
            }
        }
        
        public static string StrCheckingOutXFiles {
            get {
                return ResourceManager.GetString("StrCheckingOutXFiles", resourceCulture);
            }
        }
        
        public static string StrCheckmark {
            get {
                return ResourceManager.GetString("StrCheckmark", resourceCulture);
            }
        }
        
        public static string StrCheckout {
            get {
                return ResourceManager.GetString("StrCheckout", resourceCulture);
            }
        }
        
        public static string StrCheckoutConflict {
            get {
                return ResourceManager.GetString("StrCheckoutConflict", resourceCulture);
            }
        }
        
        public static string StrChoice {
            get {
                return ResourceManager.GetString("StrChoice", resourceCulture);
            }
        }
        
        public static string StrChooseComponentType {
            get {
                return ResourceManager.GetString("StrChooseComponentType", resourceCulture);
            }
        }
        
        public static string StrChooseDot3X {
            get {
                return ResourceManager.GetString("StrChooseDot3X", resourceCulture);
            }
        }
        
        public static string StrChooseSharePointSite {
            get {
                return ResourceManager.GetString("StrChooseSharePointSite", resourceCulture);
            }
        }
        
        public static string StrCircle {
            get {
                return ResourceManager.GetString("StrCircle", resourceCulture);
            }
        }
        
        public static string StrCircumference {
            get {
                return ResourceManager.GetString("StrCircumference", resourceCulture);
            }
        }
        
        public static string StrCleansePageContents {
            get {
                return ResourceManager.GetString("StrCleansePageContents", resourceCulture);
            }
        }
        
        public static string StrCleansePages {
            get {
                return ResourceManager.GetString("StrCleansePages", resourceCulture);
            }
        }
        
        public static string StrClearAccount {
            get {
                return ResourceManager.GetString("StrClearAccount", resourceCulture);
            }
        }
        
        public static string StrClearAlignment {
            get {
                return ResourceManager.GetString("StrClearAlignment", resourceCulture);
            }
        }
        
        public static string StrClearAll {
            get {
                return ResourceManager.GetString("StrClearAll", resourceCulture);
            }
        }
        
        public static string StrClearAllCategories {
            get {
                return ResourceManager.GetString("StrClearAllCategories", resourceCulture);
            }
        }
        
        public static string StrClearAllCheckmarks {
            get {
                return ResourceManager.GetString("StrClearAllCheckmarks", resourceCulture);
            }
        }
        
        public static string StrClearAllPinnedFiles {
            get {
                return ResourceManager.GetString("StrClearAllPinnedFiles", resourceCulture);
            }
        }
        
        public static string StrClearAllRecents {
            get {
                return ResourceManager.GetString("StrClearAllRecents", resourceCulture);
            }
        }
        
        public static string StrClearAllSignatures {
            get {
                return ResourceManager.GetString("StrClearAllSignatures", resourceCulture);
            }
        }
        
        public static string StrClearAllViewports {
            get {
                return ResourceManager.GetString("StrClearAllViewports", resourceCulture);
            }
        }
        
        public static string StrClearColumnTemplate {
            get {
                return ResourceManager.GetString("StrClearColumnTemplate", resourceCulture);
            }
        }
        
        public static string StrClearDate {
            get {
                return ResourceManager.GetString("StrClearDate", resourceCulture);
            }
        }
        
        public static string StrClearFilters {
            get {
                return ResourceManager.GetString("StrClearFilters", resourceCulture);
            }
        }
        
        public static string StrClearHistory {
            get {
                return ResourceManager.GetString("StrClearHistory", resourceCulture);
            }
        }
        
        public static string StrClearPageNumbering {
            get {
                return ResourceManager.GetString("StrClearPageNumbering", resourceCulture);
            }
        }
        
        public static string StrClearRecentHistory {
            get {
                return ResourceManager.GetString("StrClearRecentHistory", resourceCulture);
            }
        }
        
        public static string StrClearRecents {
            get {
                return ResourceManager.GetString("StrClearRecents", resourceCulture);
            }
        }
        
        public static string StrClearRegion {
            get {
                return ResourceManager.GetString("StrClearRegion", resourceCulture);
            }
        }
        
        public static string StrClearRex {
            get {
                return ResourceManager.GetString("StrClearRex", resourceCulture);
            }
        }
        
        public static string StrClearRooms {
            get {
                return ResourceManager.GetString("StrClearRooms", resourceCulture);
            }
        }
        
        public static string StrClearSearch {
            get {
                return ResourceManager.GetString("StrClearSearch", resourceCulture);
            }
        }
        
        public static string StrClearSignature {
            get {
                return ResourceManager.GetString("StrClearSignature", resourceCulture);
            }
        }
        
        public static string StrClearToolSet {
            get {
                return ResourceManager.GetString("StrClearToolSet", resourceCulture);
            }
        }
        
        public static string StrClearWalls {
            get {
                return ResourceManager.GetString("StrClearWalls", resourceCulture);
            }
        }
        
        public static string StrClickOKToApplyTheUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrClickOKToApplyTheUserDefinedColumns", resourceCulture);
            }
        }
        
        public static string StrClickOkToRevertBackToUsingOnlyTheStandardColumns {
            get {
                return ResourceManager.GetString("StrClickOkToRevertBackToUsingOnlyTheStandardColumns", resourceCulture);
            }
        }
        
        public static string StrClickToAddMoreHatchPatterns {
            get {
                return ResourceManager.GetString("StrClickToAddMoreHatchPatterns", resourceCulture);
            }
        }
        
        public static string StrClickToAddMoreLineStyles {
            get {
                return ResourceManager.GetString("StrClickToAddMoreLineStyles", resourceCulture);
            }
        }
        
        public static string StrClose {
            get {
                return ResourceManager.GetString("StrClose", resourceCulture);
            }
        }
        
        public static string StrCloseAllDocumentsDMS {
            get {
                return ResourceManager.GetString("StrCloseAllDocumentsDMS", resourceCulture);
            }
        }
        
        public static string StrClosed {
            get {
                return ResourceManager.GetString("StrClosed", resourceCulture);
            }
        }
        
        public static string StrClosePopupNote {
            get {
                return ResourceManager.GetString("StrClosePopupNote", resourceCulture);
            }
        }
        
        public static string StrCloud9Properties {
            get {
                return ResourceManager.GetString("StrCloud9Properties", resourceCulture);
            }
        }
        
        public static string StrCloudProperties {
            get {
                return ResourceManager.GetString("StrCloudProperties", resourceCulture);
            }
        }
        
        public static string StrCM {
            get {
                return ResourceManager.GetString("StrCM", resourceCulture);
            }
        }
        
        public static string StrCollapse {
            get {
                return ResourceManager.GetString("StrCollapse", resourceCulture);
            }
        }
        
        public static string StrCollapseAll {
            get {
                return ResourceManager.GetString("StrCollapseAll", resourceCulture);
            }
        }
        
        public static string StrColon {
            get {
                return ResourceManager.GetString("StrColon", resourceCulture);
            }
        }
        
        public static string StrColor {
            get {
                return ResourceManager.GetString("StrColor", resourceCulture);
            }
        }
        
        public static string StrColorBurn {
            get {
                return ResourceManager.GetString("StrColorBurn", resourceCulture);
            }
        }
        
        public static string StrColorDodge {
            get {
                return ResourceManager.GetString("StrColorDodge", resourceCulture);
            }
        }
        
        public static string StrColorProcessing {
            get {
                return ResourceManager.GetString("StrColorProcessing", resourceCulture);
            }
        }
        
        public static string StrColumns {
            get {
                return ResourceManager.GetString("StrColumns", resourceCulture);
            }
        }
        
        public static string StrCombinePDFFiles {
            get {
                return ResourceManager.GetString("StrCombinePDFFiles", resourceCulture);
            }
        }
        
        public static string StrCommandBar {
            get {
                return ResourceManager.GetString("StrCommandBar", resourceCulture);
            }
        }
        
        public static string StrComment {
            get {
                return ResourceManager.GetString("StrComment", resourceCulture);
            }
        }
        
        public static string StrComments {
            get {
                return ResourceManager.GetString("StrComments", resourceCulture);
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
        
        public static string StrComputer {
            get {
                return ResourceManager.GetString("StrComputer", resourceCulture);
            }
        }
        
        public static string StrConfiguringForFullScreen {
            get {
                return ResourceManager.GetString("StrConfiguringForFullScreen", resourceCulture);
            }
        }
        
        public static string StrConfirmDelete {
            get {
                return ResourceManager.GetString("StrConfirmDelete", resourceCulture);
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
        
        public static string StrConnectingToStudio {
            get {
                return ResourceManager.GetString("StrConnectingToStudio", resourceCulture);
            }
        }
        
        public static string StrConstants {
            get {
                return ResourceManager.GetString("StrConstants", resourceCulture);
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
    }
}
