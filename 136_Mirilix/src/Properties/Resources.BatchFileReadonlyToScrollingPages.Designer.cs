namespace Mirilix.Properties {
    public partial class Resources {
        
        public static string StrBatchFileReadonly {
            get {
                return ResourceManager.GetString("StrBatchFileReadonly", cgr);
            }
        }
        
        public static string StrBatchLink {
            get {
                return ResourceManager.GetString("StrBatchLink", cgr);
            }
        }
        
        public static string StrBatchLinkExceptionOccurredInTheseDocuments {
            get {
                return ResourceManager.GetString("StrBatchLinkExceptionOccurredInTheseDocuments", cgr);
            }
        }
        
        public static string StrBexFileUnsavedQuestion {
            get {
                return ResourceManager.GetString("StrBexFileUnsavedQuestion", cgr);
            }
        }
        
        public static string StrBlankSettings {
            get {
                return ResourceManager.GetString("StrBlankSettings", cgr);
            }
        }
        
        public static string StrBlock {
            get {
                return ResourceManager.GetString("StrBlock", cgr);
            }
        }
        
        public static string StrBlueLights {
            get {
                return ResourceManager.GetString("StrBlueLights", cgr);
            }
        }
        
        public static string StrBookmarksPlusPage {
            get {
                return ResourceManager.GetString("StrBookmarksPlusPage", cgr);
            }
        }
        
        public static string StrBoolAND {
            get {
                return ResourceManager.GetString("StrBoolAND", cgr);
            }
        }
        
        public static string StrBoolOR {
            get {
                return ResourceManager.GetString("StrBoolOR", cgr);
            }
        }
        
        public static string StrBottom {
            get {
                return ResourceManager.GetString("StrBottom", cgr);
            }
        }
        
        public static string StrBoundingBox {
            get {
                return ResourceManager.GetString("StrBoundingBox", cgr);
            }
        }
        
        public static string StrBrightLights {
            get {
                return ResourceManager.GetString("StrBrightLights", cgr);
            }
        }
        
        public static string StrButtonClose {
            get {
                return ResourceManager.GetString("StrButtonClose", cgr);
            }
        }
        
        public static string StrCADOptimizedLights {
            get {
                return ResourceManager.GetString("StrCADOptimizedLights", cgr);
            }
        }
        
        public static string StrCamera {
            get {
                return ResourceManager.GetString("StrCamera", cgr);
            }
        }
        
        public static string StrCameraButtonDiscard {
            get {
                return ResourceManager.GetString("StrCameraButtonDiscard", cgr);
            }
        }
        
        public static string StrCameraButtonKeep {
            get {
                return ResourceManager.GetString("StrCameraButtonKeep", cgr);
            }
        }
        
        public static string StrCameraButtonNext {
            get {
                return ResourceManager.GetString("StrCameraButtonNext", cgr);
            }
        }
        
        public static string StrCameraPortraitRotationInverted {
            get {
                return ResourceManager.GetString("StrCameraPortraitRotationInverted", cgr);
            }
        }
        
        public static string StrCameraPortraitRotationNormal {
            get {
                return ResourceManager.GetString("StrCameraPortraitRotationNormal", cgr);
            }
        }
        
        public static string StrCameraProperties {
            get {
                return ResourceManager.GetString("StrCameraProperties", cgr);
            }
        }
        
        public static string StrCameraResHigh {
            get {
                return ResourceManager.GetString("StrCameraResHigh", cgr);
            }
        }
        
        public static string StrCameraResLow {
            get {
                return ResourceManager.GetString("StrCameraResLow", cgr);
            }
        }
        
        public static string StrCameraResMedium {
            get {
                return ResourceManager.GetString("StrCameraResMedium", cgr);
            }
        }
        
        public static string StrCameraResOriginal {
            get {
                return ResourceManager.GetString("StrCameraResOriginal", cgr);
            }
        }
        
        public static string StrCancel {
            get {
                return ResourceManager.GetString("StrCancel", cgr);
            }
        }
        
        public static string StrCanNotAddPackageFilesToSet {
            get {
                return ResourceManager.GetString("StrCanNotAddPackageFilesToSet", cgr);
            }
        }
        
        public static string StrCannotCheckInFileToSave {
            get {
                return ResourceManager.GetString("StrCannotCheckInFileToSave", cgr);
            }
        }
        
        public static string StrCannotCheckOutFileForEdits {
            get {
                return ResourceManager.GetString("StrCannotCheckOutFileForEdits", cgr);
            }
        }
        
        public static string StrCannotFinishSessionWhileUploading {
            get {
                return ResourceManager.GetString("StrCannotFinishSessionWhileUploading", cgr);
            }
        }
        
        public static string StrCapture {
            get {
                return ResourceManager.GetString("StrCapture", cgr);
            }
        }
        
        public static string StrCategory {
            get {
                return ResourceManager.GetString("StrCategory", cgr);
            }
        }
        
        public static string StrCenterPart {
            get {
                return ResourceManager.GetString("StrCenterPart", cgr);
            }
        }
        
        public static string StrCenterPoint {
            get {
                return ResourceManager.GetString("StrCenterPoint", cgr);
            }
        }
        
        public static string StrCertificateHasExpiredOrNotYetValid {
            get {
                return ResourceManager.GetString("StrCertificateHasExpiredOrNotYetValid", cgr);
            }
        }
        
        public static string StrChangedCustomColumns {
            get {
                return ResourceManager.GetString("StrChangedCustomColumns", cgr);
            }
        }
        
        public static string StrCheck {
            get {
                return ResourceManager.GetString("StrCheck", cgr);
            }
        }
        
        public static string StrCheckIn {
            get {
                return ResourceManager.GetString("StrCheckIn", cgr);
            }
        }
        
        public static string StrCheckmark {
            get {
                return ResourceManager.GetString("StrCheckmark", cgr);
            }
        }
        
        public static string StrChoice {
            get {
                return ResourceManager.GetString("StrChoice", cgr);
            }
        }
        
        public static string StrChooseSharePointSite {
            get {
                return ResourceManager.GetString("StrChooseSharePointSite", cgr);
            }
        }
        
        public static string StrClearColumnTemplate {
            get {
                return ResourceManager.GetString("StrClearColumnTemplate", cgr);
            }
        }
        
        public static string StrClearFilters {
            get {
                return ResourceManager.GetString("StrClearFilters", cgr);
            }
        }
        
        public static string StrClickOKToApplyTheUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrClickOKToApplyTheUserDefinedColumns", cgr);
            }
        }
        
        public static string StrClickOkToRevertBackToUsingOnlyTheStandardColumns {
            get {
                return ResourceManager.GetString("StrClickOkToRevertBackToUsingOnlyTheStandardColumns", cgr);
            }
        }
        
        public static string StrCM {
            get {
                return ResourceManager.GetString("StrCM", cgr);
            }
        }
        
        public static string StrCollapse {
            get {
                return ResourceManager.GetString("StrCollapse", cgr);
            }
        }
        
        public static string StrCollapseAll {
            get {
                return ResourceManager.GetString("StrCollapseAll", cgr);
            }
        }
        
        public static string StrColon {
            get {
                return ResourceManager.GetString("StrColon", cgr);
            }
        }
        
        public static string StrColor {
            get {
                return ResourceManager.GetString("StrColor", cgr);
            }
        }
        
        public static string StrColumns {
            get {
                return ResourceManager.GetString("StrColumns", cgr);
            }
        }
        
        public static string StrComments {
            get {
                return ResourceManager.GetString("StrComments", cgr);
            }
        }
        
        public static string StrCompareDocuments {
            get {
                return ResourceManager.GetString("StrCompareDocuments", cgr);
            }
        }
        
        public static string StrConfirmDelete {
            get {
                return ResourceManager.GetString("StrConfirmDelete", cgr);
            }
        }
        
        public static string StrConstants {
            get {
                return ResourceManager.GetString("StrConstants", cgr);
            }
        }
        
        public static string StrContactInfo {
            get {
                return ResourceManager.GetString("StrContactInfo", cgr);
            }
        }
        
        public static string StrContactInfoColon {
            get {
                return ResourceManager.GetString("StrContactInfoColon", cgr);
            }
        }
        
        public static string StrContactInformation {
            get {
                return ResourceManager.GetString("StrContactInformation", cgr);
            }
        }
        
        public static string StrContinue {
            get {
                return ResourceManager.GetString("StrContinue", cgr);
            }
        }
        
        public static string StrConvertImageToPDF {
            get {
                return ResourceManager.GetString("StrConvertImageToPDF", cgr);
            }
        }
        
        public static string StrCopy {
            get {
                return ResourceManager.GetString("StrCopy", cgr);
            }
        }
        
        public static string StrCopyAsImage {
            get {
                return ResourceManager.GetString("StrCopyAsImage", cgr);
            }
        }
        
        public static string StrCount {
            get {
                return ResourceManager.GetString("StrCount", cgr);
            }
        }
        
        public static string StrCreateCategory {
            get {
                return ResourceManager.GetString("StrCreateCategory", cgr);
            }
        }
        
        public static string StrCreated {
            get {
                return ResourceManager.GetString("StrCreated", cgr);
            }
        }
        
        public static string StrCreateNew {
            get {
                return ResourceManager.GetString("StrCreateNew", cgr);
            }
        }
        
        public static string StrCreateNewLayer {
            get {
                return ResourceManager.GetString("StrCreateNewLayer", cgr);
            }
        }
        
        public static string StrCreationDate {
            get {
                return ResourceManager.GetString("StrCreationDate", cgr);
            }
        }
        
        public static string StrCrossOut {
            get {
                return ResourceManager.GetString("StrCrossOut", cgr);
            }
        }
        
        public static string StrCrossSection {
            get {
                return ResourceManager.GetString("StrCrossSection", cgr);
            }
        }
        
        public static string StrCrossSectionProperties {
            get {
                return ResourceManager.GetString("StrCrossSectionProperties", cgr);
            }
        }
        
        public static string StrCSVSummary {
            get {
                return ResourceManager.GetString("StrCSVSummary", cgr);
            }
        }
        
        public static string StrCubeLights {
            get {
                return ResourceManager.GetString("StrCubeLights", cgr);
            }
        }
        
        public static string StrCurrent {
            get {
                return ResourceManager.GetString("StrCurrent", cgr);
            }
        }
        
        public static string StrCurrent3DContent {
            get {
                return ResourceManager.GetString("StrCurrent3DContent", cgr);
            }
        }
        
        public static string StrCurrent3DViewDefaultWillBeLost {
            get {
                return ResourceManager.GetString("StrCurrent3DViewDefaultWillBeLost", cgr);
            }
        }
        
        public static string StrCurrentPage {
            get {
                return ResourceManager.GetString("StrCurrentPage", cgr);
            }
        }
        
        public static string StrCustom {
            get {
                return ResourceManager.GetString("StrCustom", cgr);
            }
        }
        
        public static string StrCustomColumn {
            get {
                return ResourceManager.GetString("StrCustomColumn", cgr);
            }
        }
        
        public static string StrCustomColumns {
            get {
                return ResourceManager.GetString("StrCustomColumns", cgr);
            }
        }
        
        public static string StrCustomRange {
            get {
                return ResourceManager.GetString("StrCustomRange", cgr);
            }
        }
        
        public static string StrCustomWordAlreadyExists {
            get {
                return ResourceManager.GetString("StrCustomWordAlreadyExists", cgr);
            }
        }
        
        public static string StrCustomWordsCannotContainSpace {
            get {
                return ResourceManager.GetString("StrCustomWordsCannotContainSpace", cgr);
            }
        }
        
        public static string StrCut {
            get {
                return ResourceManager.GetString("StrCut", cgr);
            }
        }
        
        public static string StrCycleViews {
            get {
                return ResourceManager.GetString("StrCycleViews", cgr);
            }
        }
        
        public static string StrDataEncryption {
            get {
                return ResourceManager.GetString("StrDataEncryption", cgr);
            }
        }
        
        public static string StrDataSource {
            get {
                return ResourceManager.GetString("StrDataSource", cgr);
            }
        }
        
        public static string StrDate {
            get {
                return ResourceManager.GetString("StrDate", cgr);
            }
        }
        
        public static string StrDateColon {
            get {
                return ResourceManager.GetString("StrDateColon", cgr);
            }
        }
        
        public static string StrDayLights {
            get {
                return ResourceManager.GetString("StrDayLights", cgr);
            }
        }
        
        public static string StrDefault {
            get {
                return ResourceManager.GetString("StrDefault", cgr);
            }
        }
        
        public static string StrDefaultCategoryTemplate {
            get {
                return ResourceManager.GetString("StrDefaultCategoryTemplate", cgr);
            }
        }
        
        public static string StrDefaultPrinterCouldNotBeInit {
            get {
                return ResourceManager.GetString("StrDefaultPrinterCouldNotBeInit", cgr);
            }
        }
        
        public static string StrDefaultView {
            get {
                return ResourceManager.GetString("StrDefaultView", cgr);
            }
        }
        
        public static string StrDelete {
            get {
                return ResourceManager.GetString("StrDelete", cgr);
            }
        }
        
        public static string StrDelete3DView {
            get {
                return ResourceManager.GetString("StrDelete3DView", cgr);
            }
        }
        
        public static string StrDeletedCount {
            get {
                return ResourceManager.GetString("StrDeletedCount", cgr);
            }
        }
        
        public static string StrDeletedDocumentProperties {
            get {
                return ResourceManager.GetString("StrDeletedDocumentProperties", cgr);
            }
        }
        
        public static string StrDeleteFileAttachments {
            get {
                return ResourceManager.GetString("StrDeleteFileAttachments", cgr);
            }
        }
        
        public static string StrDeleteLayerConfiguration {
            get {
                return ResourceManager.GetString("StrDeleteLayerConfiguration", cgr);
            }
        }
        
        public static string StrDeleteMarkups {
            get {
                return ResourceManager.GetString("StrDeleteMarkups", cgr);
            }
        }
        
        public static string StrDeleteOpenAction {
            get {
                return ResourceManager.GetString("StrDeleteOpenAction", cgr);
            }
        }
        
        public static string StrDeleteOpenActionQuestion {
            get {
                return ResourceManager.GetString("StrDeleteOpenActionQuestion", cgr);
            }
        }
        
        public static string StrDeleteSettings {
            get {
                return ResourceManager.GetString("StrDeleteSettings", cgr);
            }
        }
        
        public static string StrDeleteVersion {
            get {
                return ResourceManager.GetString("StrDeleteVersion", cgr);
            }
        }
        
        public static string StrDeleteX {
            get {
                return ResourceManager.GetString("StrDeleteX", cgr);
            }
        }
        
        public static string StrDepth {
            get {
                return ResourceManager.GetString("StrDepth", cgr);
            }
        }
        
        public static string StrDescription {
            get {
                return ResourceManager.GetString("StrDescription", cgr);
            }
        }
        
        public static string StrDetectedProjectWise {
            get {
                return ResourceManager.GetString("StrDetectedProjectWise", cgr);
            }
        }
        
        public static string StrDetectedProjectWiseClientInstalled {
            get {
                return ResourceManager.GetString("StrDetectedProjectWiseClientInstalled", cgr);
            }
        }
        
        public static string StrDeviceCommunicationProblem {
            get {
                return ResourceManager.GetString("StrDeviceCommunicationProblem", cgr);
            }
        }
        
        public static string StrDeviceDataNotAvailable {
            get {
                return ResourceManager.GetString("StrDeviceDataNotAvailable", cgr);
            }
        }
        
        public static string StrDeviceExceptionInDriver {
            get {
                return ResourceManager.GetString("StrDeviceExceptionInDriver", cgr);
            }
        }
        
        public static string StrDeviceGeneralError {
            get {
                return ResourceManager.GetString("StrDeviceGeneralError", cgr);
            }
        }
        
        public static string StrDeviceIncorrectHardwareSetting {
            get {
                return ResourceManager.GetString("StrDeviceIncorrectHardwareSetting", cgr);
            }
        }
        
        public static string StrDeviceInfoNotSupported {
            get {
                return ResourceManager.GetString("StrDeviceInfoNotSupported", cgr);
            }
        }
        
        public static string StrDeviceInvalidCommand {
            get {
                return ResourceManager.GetString("StrDeviceInvalidCommand", cgr);
            }
        }
        
        public static string StrDeviceInvalidDriverResponce {
            get {
                return ResourceManager.GetString("StrDeviceInvalidDriverResponce", cgr);
            }
        }
        
        public static string StrDeviceIsBusy {
            get {
                return ResourceManager.GetString("StrDeviceIsBusy", cgr);
            }
        }
        
        public static string StrDeviceItemDeleted {
            get {
                return ResourceManager.GetString("StrDeviceItemDeleted", cgr);
            }
        }
        
        public static string StrDeviceLocked {
            get {
                return ResourceManager.GetString("StrDeviceLocked", cgr);
            }
        }
        
        public static string StrDeviceLowMemory {
            get {
                return ResourceManager.GetString("StrDeviceLowMemory", cgr);
            }
        }
        
        public static string StrDeviceMaxConnections {
            get {
                return ResourceManager.GetString("StrDeviceMaxConnections", cgr);
            }
        }
        
        public static string StrDeviceNoDS {
            get {
                return ResourceManager.GetString("StrDeviceNoDS", cgr);
            }
        }
        
        public static string StrDeviceOffline {
            get {
                return ResourceManager.GetString("StrDeviceOffline", cgr);
            }
        }
        
        public static string StrDevicePaperEmpty {
            get {
                return ResourceManager.GetString("StrDevicePaperEmpty", cgr);
            }
        }
        
        public static string StrDevicePaperError {
            get {
                return ResourceManager.GetString("StrDevicePaperError", cgr);
            }
        }
        
        public static string StrDevicePaperJam {
            get {
                return ResourceManager.GetString("StrDevicePaperJam", cgr);
            }
        }
        
        public static string StrDevicePaperProblem {
            get {
                return ResourceManager.GetString("StrDevicePaperProblem", cgr);
            }
        }
        
        public static string StrDeviceUserCancel {
            get {
                return ResourceManager.GetString("StrDeviceUserCancel", cgr);
            }
        }
        
        public static string StrDeviceWarmingUp {
            get {
                return ResourceManager.GetString("StrDeviceWarmingUp", cgr);
            }
        }
        
        public static string StrDialogManageAppearancesTitleFormat {
            get {
                return ResourceManager.GetString("StrDialogManageAppearancesTitleFormat", cgr);
            }
        }
        
        public static string StrDigitalSignature {
            get {
                return ResourceManager.GetString("StrDigitalSignature", cgr);
            }
        }
        
        public static string StrDigitalSignatures {
            get {
                return ResourceManager.GetString("StrDigitalSignatures", cgr);
            }
        }
        
        public static string StrDigitalSignaturesAndDataEncryption {
            get {
                return ResourceManager.GetString("StrDigitalSignaturesAndDataEncryption", cgr);
            }
        }
        
        public static string StrDimension {
            get {
                return ResourceManager.GetString("StrDimension", cgr);
            }
        }
        
        public static string StrDisabled {
            get {
                return ResourceManager.GetString("StrDisabled", cgr);
            }
        }
        
        public static string StrDiscipline {
            get {
                return ResourceManager.GetString("StrDiscipline", cgr);
            }
        }
        
        public static string StrDisplayBoundingBoxes {
            get {
                return ResourceManager.GetString("StrDisplayBoundingBoxes", cgr);
            }
        }
        
        public static string StrDMSBlankNameAlreadyExists {
            get {
                return ResourceManager.GetString("StrDMSBlankNameAlreadyExists", cgr);
            }
        }
        
        public static string StrDMSSiteNameAlreadyExists {
            get {
                return ResourceManager.GetString("StrDMSSiteNameAlreadyExists", cgr);
            }
        }
        
        public static string StrDMSSiteNotFound {
            get {
                return ResourceManager.GetString("StrDMSSiteNotFound", cgr);
            }
        }
        
        public static string StrDocument {
            get {
                return ResourceManager.GetString("StrDocument", cgr);
            }
        }
        
        public static string StrDocumentHasChanged {
            get {
                return ResourceManager.GetString("StrDocumentHasChanged", cgr);
            }
        }
        
        public static string StrDone {
            get {
                return ResourceManager.GetString("StrDone", cgr);
            }
        }
        
        public static string StrDoNotShowThisMessageAgain {
            get {
                return ResourceManager.GetString("StrDoNotShowThisMessageAgain", cgr);
            }
        }
        
        public static string StrEdit {
            get {
                return ResourceManager.GetString("StrEdit", cgr);
            }
        }
        
        public static string StrEdit3DContent {
            get {
                return ResourceManager.GetString("StrEdit3DContent", cgr);
            }
        }
        
        public static string StrEditArcMsg {
            get {
                return ResourceManager.GetString("StrEditArcMsg", cgr);
            }
        }
        
        public static string StrEditCalloutMsg {
            get {
                return ResourceManager.GetString("StrEditCalloutMsg", cgr);
            }
        }
        
        public static string StrEditCloudMsg {
            get {
                return ResourceManager.GetString("StrEditCloudMsg", cgr);
            }
        }
        
        public static string StrEditComments {
            get {
                return ResourceManager.GetString("StrEditComments", cgr);
            }
        }
        
        public static string StrEditDimension2 {
            get {
                return ResourceManager.GetString("StrEditDimension2", cgr);
            }
        }
        
        public static string StrEditDocumentManagementSystem {
            get {
                return ResourceManager.GetString("StrEditDocumentManagementSystem", cgr);
            }
        }
        
        public static string StrEditEllipseMsg {
            get {
                return ResourceManager.GetString("StrEditEllipseMsg", cgr);
            }
        }
        
        public static string StrEditEmbeddedCategories {
            get {
                return ResourceManager.GetString("StrEditEmbeddedCategories", cgr);
            }
        }
        
        public static string StrEditFlagMsg {
            get {
                return ResourceManager.GetString("StrEditFlagMsg", cgr);
            }
        }
        
        public static string StrEditFreeText2 {
            get {
                return ResourceManager.GetString("StrEditFreeText2", cgr);
            }
        }
        
        public static string StrEditFreetextMsg {
            get {
                return ResourceManager.GetString("StrEditFreetextMsg", cgr);
            }
        }
        
        public static string StrEditImageMsg {
            get {
                return ResourceManager.GetString("StrEditImageMsg", cgr);
            }
        }
        
        public static string StrEditInkMsg {
            get {
                return ResourceManager.GetString("StrEditInkMsg", cgr);
            }
        }
        
        public static string StrEditLeaderLineMsg {
            get {
                return ResourceManager.GetString("StrEditLeaderLineMsg", cgr);
            }
        }
        
        public static string StrEditLineMsg {
            get {
                return ResourceManager.GetString("StrEditLineMsg", cgr);
            }
        }
        
        public static string StrEditMarkups {
            get {
                return ResourceManager.GetString("StrEditMarkups", cgr);
            }
        }
        
        public static string StrEditMeasureAreaMsg {
            get {
                return ResourceManager.GetString("StrEditMeasureAreaMsg", cgr);
            }
        }
        
        public static string StrEditPageLabel {
            get {
                return ResourceManager.GetString("StrEditPageLabel", cgr);
            }
        }
        
        public static string StrEditPolygonMsg {
            get {
                return ResourceManager.GetString("StrEditPolygonMsg", cgr);
            }
        }
        
        public static string StrEditPolylineMsg {
            get {
                return ResourceManager.GetString("StrEditPolylineMsg", cgr);
            }
        }
        
        public static string StrEditPropertiesMsg {
            get {
                return ResourceManager.GetString("StrEditPropertiesMsg", cgr);
            }
        }
        
        public static string StrEditRectangleMsg {
            get {
                return ResourceManager.GetString("StrEditRectangleMsg", cgr);
            }
        }
        
        public static string StrEditX {
            get {
                return ResourceManager.GetString("StrEditX", cgr);
            }
        }
        
        public static string StrElements {
            get {
                return ResourceManager.GetString("StrElements", cgr);
            }
        }
        
        public static string StrEmail {
            get {
                return ResourceManager.GetString("StrEmail", cgr);
            }
        }
        
        public static string StrEmailColon {
            get {
                return ResourceManager.GetString("StrEmailColon", cgr);
            }
        }
        
        public static string StrEmbedded {
            get {
                return ResourceManager.GetString("StrEmbedded", cgr);
            }
        }
        
        public static string StrEncoding {
            get {
                return ResourceManager.GetString("StrEncoding", cgr);
            }
        }
        
        public static string StrEnd {
            get {
                return ResourceManager.GetString("StrEnd", cgr);
            }
        }
        
        public static string StrEnterLayerName {
            get {
                return ResourceManager.GetString("StrEnterLayerName", cgr);
            }
        }
        
        public static string StrEnterNewFolderName {
            get {
                return ResourceManager.GetString("StrEnterNewFolderName", cgr);
            }
        }
        
        public static string StrEnterNewFolderNameAs {
            get {
                return ResourceManager.GetString("StrEnterNewFolderNameAs", cgr);
            }
        }
        
        public static string StrErrNoPagesToSummarize {
            get {
                return ResourceManager.GetString("StrErrNoPagesToSummarize", cgr);
            }
        }
        
        public static string StrErrOnlyOneProjectWiseVersionCanBeUsed {
            get {
                return ResourceManager.GetString("StrErrOnlyOneProjectWiseVersionCanBeUsed", cgr);
            }
        }
        
        public static string StrError {
            get {
                return ResourceManager.GetString("StrError", cgr);
            }
        }
        
        public static string StrErrorCannotSetupV8iWithV8XMLoaded {
            get {
                return ResourceManager.GetString("StrErrorCannotSetupV8iWithV8XMLoaded", cgr);
            }
        }
        
        public static string StrErrorCannotSetupV8XMWithV8iLoaded {
            get {
                return ResourceManager.GetString("StrErrorCannotSetupV8XMWithV8iLoaded", cgr);
            }
        }
        
        public static string StrErrorCaptionColumnCalculationOrder {
            get {
                return ResourceManager.GetString("StrErrorCaptionColumnCalculationOrder", cgr);
            }
        }
        
        public static string StrErrorColumnCalculationOrder {
            get {
                return ResourceManager.GetString("StrErrorColumnCalculationOrder", cgr);
            }
        }
        
        public static string StrErrorCreateImagePageSizeTooLarge {
            get {
                return ResourceManager.GetString("StrErrorCreateImagePageSizeTooLarge", cgr);
            }
        }
        
        public static string StrErrorDeployingDefaults {
            get {
                return ResourceManager.GetString("StrErrorDeployingDefaults", cgr);
            }
        }
        
        public static string StrErrorFileIsCurrentlyOpened {
            get {
                return ResourceManager.GetString("StrErrorFileIsCurrentlyOpened", cgr);
            }
        }
        
        public static string StrErrorFileLockedByAnotherUser {
            get {
                return ResourceManager.GetString("StrErrorFileLockedByAnotherUser", cgr);
            }
        }
        
        public static string StrErrorInvalidUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrErrorInvalidUserDefinedColumns", cgr);
            }
        }
        
        public static string StrErrorLoadingUserPreferences {
            get {
                return ResourceManager.GetString("StrErrorLoadingUserPreferences", cgr);
            }
        }
        
        public static string StrErrorNotABEXFile {
            get {
                return ResourceManager.GetString("StrErrorNotABEXFile", cgr);
            }
        }
        
        public static string StrErrorSavingAsPDFA {
            get {
                return ResourceManager.GetString("StrErrorSavingAsPDFA", cgr);
            }
        }
        
        public static string StrErrorSavingUserPreferences {
            get {
                return ResourceManager.GetString("StrErrorSavingUserPreferences", cgr);
            }
        }
        
        public static string StrErrProjectWiseV8iNotFound {
            get {
                return ResourceManager.GetString("StrErrProjectWiseV8iNotFound", cgr);
            }
        }
        
        public static string StrErrProjectWiseV8XMNotFound {
            get {
                return ResourceManager.GetString("StrErrProjectWiseV8XMNotFound", cgr);
            }
        }
        
        public static string StrEstimated {
            get {
                return ResourceManager.GetString("StrEstimated", cgr);
            }
        }
        
        public static string StrEven {
            get {
                return ResourceManager.GetString("StrEven", cgr);
            }
        }
        
        public static string StrExpand {
            get {
                return ResourceManager.GetString("StrExpand", cgr);
            }
        }
        
        public static string StrExpandAll {
            get {
                return ResourceManager.GetString("StrExpandAll", cgr);
            }
        }
        
        public static string StrExportAll {
            get {
                return ResourceManager.GetString("StrExportAll", cgr);
            }
        }
        
        public static string StrExportAsImageDPIError {
            get {
                return ResourceManager.GetString("StrExportAsImageDPIError", cgr);
            }
        }
        
        public static string StrExportAsImageRendering {
            get {
                return ResourceManager.GetString("StrExportAsImageRendering", cgr);
            }
        }
        
        public static string StrExportCurrent {
            get {
                return ResourceManager.GetString("StrExportCurrent", cgr);
            }
        }
        
        public static string StrExportUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrExportUserDefinedColumns", cgr);
            }
        }
        
        public static string StrExtractPages {
            get {
                return ResourceManager.GetString("StrExtractPages", cgr);
            }
        }
        
        public static string StrFailed {
            get {
                return ResourceManager.GetString("StrFailed", cgr);
            }
        }
        
        public static string StrFeatureActualSize {
            get {
                return ResourceManager.GetString("StrFeatureActualSize", cgr);
            }
        }
        
        public static string StrFeatureContinuousmode {
            get {
                return ResourceManager.GetString("StrFeatureContinuousmode", cgr);
            }
        }
        
        public static string StrFeatureContinuousSidebySideMode {
            get {
                return ResourceManager.GetString("StrFeatureContinuousSidebySideMode", cgr);
            }
        }
        
        public static string StrFeatureDeselectAllText {
            get {
                return ResourceManager.GetString("StrFeatureDeselectAllText", cgr);
            }
        }
        
        public static string StrFeatureDimmer {
            get {
                return ResourceManager.GetString("StrFeatureDimmer", cgr);
            }
        }
        
        public static string StrFeatureDisableLineWeights {
            get {
                return ResourceManager.GetString("StrFeatureDisableLineWeights", cgr);
            }
        }
        
        public static string StrFeatureFirstPage {
            get {
                return ResourceManager.GetString("StrFeatureFirstPage", cgr);
            }
        }
        
        public static string StrFeatureFitPage {
            get {
                return ResourceManager.GetString("StrFeatureFitPage", cgr);
            }
        }
        
        public static string StrFeatureFitWidth {
            get {
                return ResourceManager.GetString("StrFeatureFitWidth", cgr);
            }
        }
        
        public static string StrFeatureFlags {
            get {
                return ResourceManager.GetString("StrFeatureFlags", cgr);
            }
        }
        
        public static string StrFeatureGoToPage {
            get {
                return ResourceManager.GetString("StrFeatureGoToPage", cgr);
            }
        }
        
        public static string StrFeatureHighlightFields {
            get {
                return ResourceManager.GetString("StrFeatureHighlightFields", cgr);
            }
        }
        
        public static string StrFeatureHighlightSpaces {
            get {
                return ResourceManager.GetString("StrFeatureHighlightSpaces", cgr);
            }
        }
        
        public static string StrFeatureLastPage {
            get {
                return ResourceManager.GetString("StrFeatureLastPage", cgr);
            }
        }
        
        public static string StrFeatureNextPage {
            get {
                return ResourceManager.GetString("StrFeatureNextPage", cgr);
            }
        }
        
        public static string StrFeatureOneFullPage {
            get {
                return ResourceManager.GetString("StrFeatureOneFullPage", cgr);
            }
        }
        
        public static string StrFeaturePageDown {
            get {
                return ResourceManager.GetString("StrFeaturePageDown", cgr);
            }
        }
        
        public static string StrFeaturePageUp {
            get {
                return ResourceManager.GetString("StrFeaturePageUp", cgr);
            }
        }
        
        public static string StrFeaturePan {
            get {
                return ResourceManager.GetString("StrFeaturePan", cgr);
            }
        }
        
        public static string StrFeaturePreviousPage {
            get {
                return ResourceManager.GetString("StrFeaturePreviousPage", cgr);
            }
        }
        
        public static string StrFeatureProperties {
            get {
                return ResourceManager.GetString("StrFeatureProperties", cgr);
            }
        }
        
        public static string StrFeatureRefreshDocument {
            get {
                return ResourceManager.GetString("StrFeatureRefreshDocument", cgr);
            }
        }
        
        public static string StrFeatureRotateViewClockwise {
            get {
                return ResourceManager.GetString("StrFeatureRotateViewClockwise", cgr);
            }
        }
        
        public static string StrFeatureRotateViewCounterclockwise {
            get {
                return ResourceManager.GetString("StrFeatureRotateViewCounterclockwise", cgr);
            }
        }
        
        public static string StrFeatureRulers {
            get {
                return ResourceManager.GetString("StrFeatureRulers", cgr);
            }
        }
        
        public static string StrFeatureScrollingPages {
            get {
                return ResourceManager.GetString("StrFeatureScrollingPages", cgr);
            }
        }
    }
}
