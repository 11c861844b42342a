namespace Mirilix.Core.Localization.Properties {
    public partial class Resources {

        public static string StrDiscipline {
            get {
                return ResourceManager.GetString("StrDiscipline", resourceCulture);
            }
        }
        
        public static string StrDisciplineColon {
            get {
                return ResourceManager.GetString("StrDisciplineColon", resourceCulture);
            }
        }
        
        public static string StrDisconnected {
            get {
                return ResourceManager.GetString("StrDisconnected", resourceCulture);
            }
        }
        
        public static string StrDismiss {
            get {
                return ResourceManager.GetString("StrDismiss", resourceCulture);
            }
        }
        
        public static string StrDisplay {
            get {
                return ResourceManager.GetString("StrDisplay", resourceCulture);
            }
        }
        
        public static string StrDisplayBookmarksInViewerByDefault {
            get {
                return ResourceManager.GetString("StrDisplayBookmarksInViewerByDefault", resourceCulture);
            }
        }
        
        public static string StrDisplayBoundingBoxes {
            get {
                return ResourceManager.GetString("StrDisplayBoundingBoxes", resourceCulture);
            }
        }
        
        public static string StrDisplayed {
            get {
                return ResourceManager.GetString("StrDisplayed", resourceCulture);
            }
        }
        
        public static string StrDisplayFilePropertiesWhenCreatingNewModel {
            get {
                return ResourceManager.GetString("StrDisplayFilePropertiesWhenCreatingNewModel", resourceCulture);
            }
        }
        
        public static string StrDisplayName {
            get {
                return ResourceManager.GetString("StrDisplayName", resourceCulture);
            }
        }
        
        public static string StrDisplayNameColon {
            get {
                return ResourceManager.GetString("StrDisplayNameColon", resourceCulture);
            }
        }
        
        public static string StrDisplayOrder {
            get {
                return ResourceManager.GetString("StrDisplayOrder", resourceCulture);
            }
        }
        
        public static string StrDisplayPDFInInternetExplorer {
            get {
                return ResourceManager.GetString("StrDisplayPDFInInternetExplorer", resourceCulture);
            }
        }
        
        public static string StrDisplaySettings {
            get {
                return ResourceManager.GetString("StrDisplaySettings", resourceCulture);
            }
        }
        
        public static string StrDisregardBorders {
            get {
                return ResourceManager.GetString("StrDisregardBorders", resourceCulture);
            }
        }
        
        public static string StrDissolve {
            get {
                return ResourceManager.GetString("StrDissolve", resourceCulture);
            }
        }
        
        public static string StrDistinguishedName {
            get {
                return ResourceManager.GetString("StrDistinguishedName", resourceCulture);
            }
        }
        
        public static string StrDmmm {
            get {
                return ResourceManager.GetString("StrDmmm", resourceCulture);
            }
        }
        
        public static string StrDmmmyy {
            get {
                return ResourceManager.GetString("StrDmmmyy", resourceCulture);
            }
        }
        
        public static string StrDmmmyyyy {
            get {
                return ResourceManager.GetString("StrDmmmyyyy", resourceCulture);
            }
        }
        
        public static string StrDMSBlankNameAlreadyExists {
            get {
                return ResourceManager.GetString("StrDMSBlankNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string StrDMSLogin {
            get {
                return ResourceManager.GetString("StrDMSLogin", resourceCulture);
            }
        }
        
        public static string StrDMSLogout {
            get {
                return ResourceManager.GetString("StrDMSLogout", resourceCulture);
            }
        }
        
        public static string StrDMSOpenFile {
            get {
                return ResourceManager.GetString("StrDMSOpenFile", resourceCulture);
            }
        }
        
        public static string StrDMSSaveAs {
            get {
                return ResourceManager.GetString("StrDMSSaveAs", resourceCulture);
            }
        }
        
        public static string StrDMSSiteNameAlreadyExists {
            get {
                return ResourceManager.GetString("StrDMSSiteNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string StrDMSSiteNotFound {
            get {
                return ResourceManager.GetString("StrDMSSiteNotFound", resourceCulture);
            }
        }
        
        public static string StrDMSType {
            get {
                return ResourceManager.GetString("StrDMSType", resourceCulture);
            }
        }
        
        public static string StrDMyy {
            get {
                return ResourceManager.GetString("StrDMyy", resourceCulture);
            }
        }
        
        public static string StrDMyyyy {
            get {
                return ResourceManager.GetString("StrDMyyyy", resourceCulture);
            }
        }
        
        public static string StrDN {
            get {
                return ResourceManager.GetString("StrDN", resourceCulture);
            }
        }
        
        public static string StrDocAlreadyExistsInList {
            get {
                return ResourceManager.GetString("StrDocAlreadyExistsInList", resourceCulture);
            }
        }
        
        public static string StrDocProcReportTotals {
            get {
                return ResourceManager.GetString("StrDocProcReportTotals", resourceCulture);
            }
        }
        
        public static string StrDocPropClient {
            get {
                return ResourceManager.GetString("StrDocPropClient", resourceCulture);
            }
        }
        
        public static string StrDocPropProject {
            get {
                return ResourceManager.GetString("StrDocPropProject", resourceCulture);
            }
        }
        
        public static string StrDocPropRevisor {
            get {
                return ResourceManager.GetString("StrDocPropRevisor", resourceCulture);
            }
        }
        
        public static string StrDocPropTitle {
            get {
                return ResourceManager.GetString("StrDocPropTitle", resourceCulture);
            }
        }
        
        public static string StrDocument {
            get {
                return ResourceManager.GetString("StrDocument", resourceCulture);
            }
        }
        
        public static string StrDocument1Colon {
            get {
                return ResourceManager.GetString("StrDocument1Colon", resourceCulture);
            }
        }
        
        public static string StrDocument2Colon {
            get {
                return ResourceManager.GetString("StrDocument2Colon", resourceCulture);
            }
        }
        
        public static string StrDocumentAARemoved {
            get {
                return ResourceManager.GetString("StrDocumentAARemoved", resourceCulture);
            }
        }
        
        public static string StrDocumentAlreadyExistsAsNewLayer {
            get {
                return ResourceManager.GetString("StrDocumentAlreadyExistsAsNewLayer", resourceCulture);
            }
        }
        
        public static string StrDocumentAOnly {
            get {
                return ResourceManager.GetString("StrDocumentAOnly", resourceCulture);
            }
        }
        
        public static string StrDocumentAPageRange {
            get {
                return ResourceManager.GetString("StrDocumentAPageRange", resourceCulture);
            }
        }
        
        public static string StrDocumentBased {
            get {
                return ResourceManager.GetString("StrDocumentBased", resourceCulture);
            }
        }
        
        public static string StrDocumentBOnly {
            get {
                return ResourceManager.GetString("StrDocumentBOnly", resourceCulture);
            }
        }
        
        public static string StrDocumentBPageRange {
            get {
                return ResourceManager.GetString("StrDocumentBPageRange", resourceCulture);
            }
        }
        
        public static string StrDocumentColon {
            get {
                return ResourceManager.GetString("StrDocumentColon", resourceCulture);
            }
        }
        
        public static string StrDocumentContainsAA {
            get {
                return ResourceManager.GetString("StrDocumentContainsAA", resourceCulture);
            }
        }
        
        public static string StrDocumentHasChanged {
            get {
                return ResourceManager.GetString("StrDocumentHasChanged", resourceCulture);
            }
        }
        
        public static string StrDocumentHasProtectedScale {
            get {
                return ResourceManager.GetString("StrDocumentHasProtectedScale", resourceCulture);
            }
        }
        
        public static string StrDocumentHeight {
            get {
                return ResourceManager.GetString("StrDocumentHeight", resourceCulture);
            }
        }
        
        public static string StrDocumentHeightColon {
            get {
                return ResourceManager.GetString("StrDocumentHeightColon", resourceCulture);
            }
        }
        
        public static string StrDocumentIsCertified {
            get {
                return ResourceManager.GetString("StrDocumentIsCertified", resourceCulture);
            }
        }
        
        public static string StrDocumentIsPDFA {
            get {
                return ResourceManager.GetString("StrDocumentIsPDFA", resourceCulture);
            }
        }
        
        public static string StrDocumentLink {
            get {
                return ResourceManager.GetString("StrDocumentLink", resourceCulture);
            }
        }
        
        public static string StrDocumentManagement {
            get {
                return ResourceManager.GetString("StrDocumentManagement", resourceCulture);
            }
        }
        
        public static string StrDocumentManagementSystems {
            get {
                return ResourceManager.GetString("StrDocumentManagementSystems", resourceCulture);
            }
        }
        
        public static string StrDocumentMarkup {
            get {
                return ResourceManager.GetString("StrDocumentMarkup", resourceCulture);
            }
        }
        
        public static string StrDocumentOnly {
            get {
                return ResourceManager.GetString("StrDocumentOnly", resourceCulture);
            }
        }
        
        public static string StrDocumentOptions {
            get {
                return ResourceManager.GetString("StrDocumentOptions", resourceCulture);
            }
        }
        
        public static string StrDocumentPathColon {
            get {
                return ResourceManager.GetString("StrDocumentPathColon", resourceCulture);
            }
        }
        
        public static string StrDocumentProperties {
            get {
                return ResourceManager.GetString("StrDocumentProperties", resourceCulture);
            }
        }
        
        public static string StrDocumentPropertiesCtrlD {
            get {
                return ResourceManager.GetString("StrDocumentPropertiesCtrlD", resourceCulture);
            }
        }
        
        public static string StrDocumentRestrictionsSummary {
            get {
                return ResourceManager.GetString("StrDocumentRestrictionsSummary", resourceCulture);
            }
        }
        
        public static string StrDocuments {
            get {
                return ResourceManager.GetString("StrDocuments", resourceCulture);
            }
        }
        
        public static string StrDocumentScaleIsProtected {
            get {
                return ResourceManager.GetString("StrDocumentScaleIsProtected", resourceCulture);
            }
        }
        
        public static string StrDocumentsColon {
            get {
                return ResourceManager.GetString("StrDocumentsColon", resourceCulture);
            }
        }
        
        public static string StrDocumentSecurity {
            get {
                return ResourceManager.GetString("StrDocumentSecurity", resourceCulture);
            }
        }
        
        public static string StrDocumentStructure {
            get {
                return ResourceManager.GetString("StrDocumentStructure", resourceCulture);
            }
        }
        
        public static string StrDocumentSuccess {
            get {
                return ResourceManager.GetString("StrDocumentSuccess", resourceCulture);
            }
        }
        
        public static string StrDocumentTitle {
            get {
                return ResourceManager.GetString("StrDocumentTitle", resourceCulture);
            }
        }
        
        public static string StrDocumentTypeColon {
            get {
                return ResourceManager.GetString("StrDocumentTypeColon", resourceCulture);
            }
        }
        
        public static string StrDocumentUploadPermissionDenied {
            get {
                return ResourceManager.GetString("StrDocumentUploadPermissionDenied", resourceCulture);
            }
        }
        
        public static string StrDocumentWasMovedOrDeleted {
            get {
                return ResourceManager.GetString("StrDocumentWasMovedOrDeleted", resourceCulture);
            }
        }
        
        public static string StrDocumentWidth {
            get {
                return ResourceManager.GetString("StrDocumentWidth", resourceCulture);
            }
        }
        
        public static string StrDocumentWidthColon {
            get {
                return ResourceManager.GetString("StrDocumentWidthColon", resourceCulture);
            }
        }
        
        public static string StrDomainEmailColon {
            get {
                return ResourceManager.GetString("StrDomainEmailColon", resourceCulture);
            }
        }
        
        public static string StrDone1 {
            get {
                return ResourceManager.GetString("StrDone1", resourceCulture);
            }
        }
        
        public static string StrDoNothing {
            get {
                return ResourceManager.GetString("StrDoNothing", resourceCulture);
            }
        }
        
        public static string StrDoNotProcess {
            get {
                return ResourceManager.GetString("StrDoNotProcess", resourceCulture);
            }
        }
        
        public static string StrDoNotSaveFiles {
            get {
                return ResourceManager.GetString("StrDoNotSaveFiles", resourceCulture);
            }
        }
        
        public static string StrDoNotSaveFiles1 {
            get {
                return ResourceManager.GetString("StrDoNotSaveFiles1", resourceCulture);
            }
        }
        
        public static string StrDoNotShowThisMessageAgain {
            get {
                return ResourceManager.GetString("StrDoNotShowThisMessageAgain", resourceCulture);
            }
        }
        
        public static string StrDontSave {
            get {
                return ResourceManager.GetString("StrDontSave", resourceCulture);
            }
        }
        
        public static string StrDontSaveAccessText {
            get {
                return ResourceManager.GetString("StrDontSaveAccessText", resourceCulture);
            }
        }
        
        public static string StrDontUpdate {
            get {
                return ResourceManager.GetString("StrDontUpdate", resourceCulture);
            }
        }
        
        public static string StrDoorOpen {
            get {
                return ResourceManager.GetString("StrDoorOpen", resourceCulture);
            }
        }
        
        public static string StrDotStudioTitle {
            get {
                return ResourceManager.GetString("StrDotStudioTitle", resourceCulture);
            }
        }
        
        public static string StrDoubleClickModifyPageRange {
            get {
                return ResourceManager.GetString("StrDoubleClickModifyPageRange", resourceCulture);
            }
        }
        
        public static string StrDownload {
            get {
                return ResourceManager.GetString("StrDownload", resourceCulture);
            }
        }
        
        public static string StrDownloadCanceled {
            get {
                return ResourceManager.GetString("StrDownloadCanceled", resourceCulture);
            }
        }
        
        public static string StrDownloadCopy {
            get {
                return ResourceManager.GetString("StrDownloadCopy", resourceCulture);
            }
        }
        
        public static string StrDownloadedMBOfMB {
            get {
                return ResourceManager.GetString("StrDownloadedMBOfMB", resourceCulture);
            }
        }
        
        public static string StrDownloadFailed {
            get {
                return ResourceManager.GetString("StrDownloadFailed", resourceCulture);
            }
        }
        
        public static string StrDownloading {
            get {
                return ResourceManager.GetString("StrDownloading", resourceCulture);
            }
        }
        
        public static string StrDownloading1 {
            get {
                return ResourceManager.GetString("StrDownloading1", resourceCulture);
            }
        }
        
        public static string StrDownloadingDocuments {
            get {
                return ResourceManager.GetString("StrDownloadingDocuments", resourceCulture);
            }
        }
        
        public static string StrDownloadingDot3X {
            get {
                return ResourceManager.GetString("StrDownloadingDot3X", resourceCulture);
            }
        }
        
        public static string StrDownloadingMarkupResources {
            get {
                return ResourceManager.GetString("StrDownloadingMarkupResources", resourceCulture);
            }
        }
        
        public static string StrDownloadingMarkups {
            get {
                return ResourceManager.GetString("StrDownloadingMarkups", resourceCulture);
            }
        }
        
        public static string StrDownloadingMarkupsDot3X {
            get {
                return ResourceManager.GetString("StrDownloadingMarkupsDot3X", resourceCulture);
            }
        }
        
        public static string StrDownloadingTiles {
            get {
                return ResourceManager.GetString("StrDownloadingTiles", resourceCulture);
            }
        }
        
        public static string StrDownloadingUpdate {
            get {
                return ResourceManager.GetString("StrDownloadingUpdate", resourceCulture);
            }
        }
        
        public static string StrDownloadingViews {
            get {
                return ResourceManager.GetString("StrDownloadingViews", resourceCulture);
            }
        }
        
        public static string StrDownloadingXMarkupResources {
            get {
                return ResourceManager.GetString("StrDownloadingXMarkupResources", resourceCulture);
            }
        }
        
        public static string StrDownloadingXSessionMarkups {
            get {
                return ResourceManager.GetString("StrDownloadingXSessionMarkups", resourceCulture);
            }
        }
        
        public static string StrDownloadingXViews {
            get {
                return ResourceManager.GetString("StrDownloadingXViews", resourceCulture);
            }
        }
        
        public static string StrDownloadSettings {
            get {
                return ResourceManager.GetString("StrDownloadSettings", resourceCulture);
            }
        }
        
        public static string StrDoYouWantToSetUpPIN {
            get {
                return ResourceManager.GetString("StrDoYouWantToSetUpPIN", resourceCulture);
            }
        }
        
        public static string StrDpi {
            get {
                return ResourceManager.GetString("StrDpi", resourceCulture);
            }
        }
        
        public static string StrDPI1 {
            get {
                return ResourceManager.GetString("StrDPI1", resourceCulture);
            }
        }
        
        public static string StrDPIColon {
            get {
                return ResourceManager.GetString("StrDPIColon", resourceCulture);
            }
        }
        
        public static string StrDraft {
            get {
                return ResourceManager.GetString("StrDraft", resourceCulture);
            }
        }
        
        public static string StrDraftQuality {
            get {
                return ResourceManager.GetString("StrDraftQuality", resourceCulture);
            }
        }
        
        public static string StrDragAndDropFilesFolders {
            get {
                return ResourceManager.GetString("StrDragAndDropFilesFolders", resourceCulture);
            }
        }
        
        public static string StrDragBehaviorForShapesColon {
            get {
                return ResourceManager.GetString("StrDragBehaviorForShapesColon", resourceCulture);
            }
        }
        
        public static string StrDragCurves {
            get {
                return ResourceManager.GetString("StrDragCurves", resourceCulture);
            }
        }
        
        public static string StrDragFilesFoldersSelectOptionBelow {
            get {
                return ResourceManager.GetString("StrDragFilesFoldersSelectOptionBelow", resourceCulture);
            }
        }
        
        public static string StrDragFilesHereConvertOr {
            get {
                return ResourceManager.GetString("StrDragFilesHereConvertOr", resourceCulture);
            }
        }
        
        public static string StrDragRectangle {
            get {
                return ResourceManager.GetString("StrDragRectangle", resourceCulture);
            }
        }
        
        public static string StrDrawing {
            get {
                return ResourceManager.GetString("StrDrawing", resourceCulture);
            }
        }
        
        public static string StrDrawingAndLayout {
            get {
                return ResourceManager.GetString("StrDrawingAndLayout", resourceCulture);
            }
        }
        
        public static string StrDrawingColon {
            get {
                return ResourceManager.GetString("StrDrawingColon", resourceCulture);
            }
        }
        
        public static string StrDrawingColor {
            get {
                return ResourceManager.GetString("StrDrawingColor", resourceCulture);
            }
        }
        
        public static string StrDrawingDate {
            get {
                return ResourceManager.GetString("StrDrawingDate", resourceCulture);
            }
        }
        
        public static string StrDrawingFilter {
            get {
                return ResourceManager.GetString("StrDrawingFilter", resourceCulture);
            }
        }
        
        public static string StrDrawingLayout {
            get {
                return ResourceManager.GetString("StrDrawingLayout", resourceCulture);
            }
        }
        
        public static string StrDrawingLog {
            get {
                return ResourceManager.GetString("StrDrawingLog", resourceCulture);
            }
        }
        
        public static string StrDrawingMode {
            get {
                return ResourceManager.GetString("StrDrawingMode", resourceCulture);
            }
        }
        
        public static string StrDrawingNumber {
            get {
                return ResourceManager.GetString("StrDrawingNumber", resourceCulture);
            }
        }
        
        public static string StrDrawingNumberCannotContain {
            get {
                return ResourceManager.GetString("StrDrawingNumberCannotContain", resourceCulture);
            }
        }
        
        public static string StrDrawingNumberColon {
            get {
                return ResourceManager.GetString("StrDrawingNumberColon", resourceCulture);
            }
        }
        
        public static string StrDrawingNumberIsRequired {
            get {
                return ResourceManager.GetString("StrDrawingNumberIsRequired", resourceCulture);
            }
        }
        
        public static string StrDrawingPropertiesDotDotDot {
            get {
                return ResourceManager.GetString("StrDrawingPropertiesDotDotDot", resourceCulture);
            }
        }
        
        public static string StrDrawings {
            get {
                return ResourceManager.GetString("StrDrawings", resourceCulture);
            }
        }
        
        public static string StrDrawingsUploadPermissionError {
            get {
                return ResourceManager.GetString("StrDrawingsUploadPermissionError", resourceCulture);
            }
        }
        
        public static string StrDrawingsUploadSuccess {
            get {
                return ResourceManager.GetString("StrDrawingsUploadSuccess", resourceCulture);
            }
        }
        
        public static string StrDrawingTableElements {
            get {
                return ResourceManager.GetString("StrDrawingTableElements", resourceCulture);
            }
        }
        
        public static string StrDrawnBy {
            get {
                return ResourceManager.GetString("StrDrawnBy", resourceCulture);
            }
        }
        
        public static string StrDriverColon {
            get {
                return ResourceManager.GetString("StrDriverColon", resourceCulture);
            }
        }
        
        public static string StrDropEmbedded {
            get {
                return ResourceManager.GetString("StrDropEmbedded", resourceCulture);
            }
        }
        
        public static string StrDropFreeXRefs {
            get {
                return ResourceManager.GetString("StrDropFreeXRefs", resourceCulture);
            }
        }
        
        public static string StrDropMetadata {
            get {
                return ResourceManager.GetString("StrDropMetadata", resourceCulture);
            }
        }
        
        public static string StrDroppingFontsMisc {
            get {
                return ResourceManager.GetString("StrDroppingFontsMisc", resourceCulture);
            }
        }
        
        public static string StrDroppingUnusedResources {
            get {
                return ResourceManager.GetString("StrDroppingUnusedResources", resourceCulture);
            }
        }
        
        public static string StrDropPrivateData {
            get {
                return ResourceManager.GetString("StrDropPrivateData", resourceCulture);
            }
        }
        
        public static string StrDropThumbnails {
            get {
                return ResourceManager.GetString("StrDropThumbnails", resourceCulture);
            }
        }
        
        public static string StrDropUnusedResources {
            get {
                return ResourceManager.GetString("StrDropUnusedResources", resourceCulture);
            }
        }
        
        public static string StrDueDate {
            get {
                return ResourceManager.GetString("StrDueDate", resourceCulture);
            }
        }
        
        public static string StrDummyString {
            get {
                return ResourceManager.GetString("StrDummyString", resourceCulture);
            }
        }
        
        public static string StrDummyText {
            get {
                return ResourceManager.GetString("StrDummyText", resourceCulture);
            }
        }
        
        public static string StrDuplicate {
            get {
                return ResourceManager.GetString("StrDuplicate", resourceCulture);
            }
        }
        
        public static string StrDynamic {
            get {
                return ResourceManager.GetString("StrDynamic", resourceCulture);
            }
        }
        
        public static string StrDynamicallySetAsDefaultProperties {
            get {
                return ResourceManager.GetString("StrDynamicallySetAsDefaultProperties", resourceCulture);
            }
        }
        
        public static string StrDynamicFill {
            get {
                return ResourceManager.GetString("StrDynamicFill", resourceCulture);
            }
        }
        
        public static string StrDynamicFillAddBoundary {
            get {
                return ResourceManager.GetString("StrDynamicFillAddBoundary", resourceCulture);
            }
        }
        
        public static string StrDynamicFillInputColon {
            get {
                return ResourceManager.GetString("StrDynamicFillInputColon", resourceCulture);
            }
        }
        
        public static string StrDynamicFillInputDPI {
            get {
                return ResourceManager.GetString("StrDynamicFillInputDPI", resourceCulture);
            }
        }
        
        public static string StrDynamicFillInputDPI1 {
            get {
                return ResourceManager.GetString("StrDynamicFillInputDPI1", resourceCulture);
            }
        }
        
        public static string StrDynamicFillSpace {
            get {
                return ResourceManager.GetString("StrDynamicFillSpace", resourceCulture);
            }
        }
        
        public static string StrDynamicText {
            get {
                return ResourceManager.GetString("StrDynamicText", resourceCulture);
            }
        }
        
        public static string StrDynamicToolbar {
            get {
                return ResourceManager.GetString("StrDynamicToolbar", resourceCulture);
            }
        }
        
        public static string StrDynamicToolSetScaler {
            get {
                return ResourceManager.GetString("StrDynamicToolSetScaler", resourceCulture);
            }
        }
        
        public static string StrEarlierThisMonth {
            get {
                return ResourceManager.GetString("StrEarlierThisMonth", resourceCulture);
            }
        }
        
        public static string StrEdgeSensitivity {
            get {
                return ResourceManager.GetString("StrEdgeSensitivity", resourceCulture);
            }
        }
        
        public static string StrEdgeSensitivityColon {
            get {
                return ResourceManager.GetString("StrEdgeSensitivityColon", resourceCulture);
            }
        }
        
        public static string StrEdit {
            get {
                return ResourceManager.GetString("StrEdit", resourceCulture);
            }
        }
        
        public static string StrEdit3DContent {
            get {
                return ResourceManager.GetString("StrEdit3DContent", resourceCulture);
            }
        }
        
        public static string StrEditAction {
            get {
                return ResourceManager.GetString("StrEditAction", resourceCulture);
            }
        }
        
        public static string StrEditAmp {
            get {
                return ResourceManager.GetString("StrEditAmp", resourceCulture);
            }
        }
        
        public static string StrEditAmpEllipsis {
            get {
                return ResourceManager.GetString("StrEditAmpEllipsis", resourceCulture);
            }
        }
        
        public static string StrEditArcMsg {
            get {
                return ResourceManager.GetString("StrEditArcMsg", resourceCulture);
            }
        }
        
        public static string StrEditAuthor {
            get {
                return ResourceManager.GetString("StrEditAuthor", resourceCulture);
            }
        }
        
        public static string StrEditBookmarkAction {
            get {
                return ResourceManager.GetString("StrEditBookmarkAction", resourceCulture);
            }
        }
        
        public static string StrEditBookmarkProperties {
            get {
                return ResourceManager.GetString("StrEditBookmarkProperties", resourceCulture);
            }
        }
        
        public static string StrEditBookmarkText {
            get {
                return ResourceManager.GetString("StrEditBookmarkText", resourceCulture);
            }
        }
        
        public static string StrEditCalloutMsg {
            get {
                return ResourceManager.GetString("StrEditCalloutMsg", resourceCulture);
            }
        }
        
        public static string StrEditCategory {
            get {
                return ResourceManager.GetString("StrEditCategory", resourceCulture);
            }
        }
        
        public static string StrEditCloudMsg {
            get {
                return ResourceManager.GetString("StrEditCloudMsg", resourceCulture);
            }
        }
        
        public static string StrEditColumns {
            get {
                return ResourceManager.GetString("StrEditColumns", resourceCulture);
            }
        }
        
        public static string StrEditComments {
            get {
                return ResourceManager.GetString("StrEditComments", resourceCulture);
            }
        }
        
        public static string StrEditCustomColumn {
            get {
                return ResourceManager.GetString("StrEditCustomColumn", resourceCulture);
            }
        }
        
        public static string StrEditDefaults {
            get {
                return ResourceManager.GetString("StrEditDefaults", resourceCulture);
            }
        }
        
        public static string StrEditDefaultsEllipsis {
            get {
                return ResourceManager.GetString("StrEditDefaultsEllipsis", resourceCulture);
            }
        }
        
        public static string StrEditDepth {
            get {
                return ResourceManager.GetString("StrEditDepth", resourceCulture);
            }
        }
        
        public static string StrEditDescription {
            get {
                return ResourceManager.GetString("StrEditDescription", resourceCulture);
            }
        }
        
        public static string StrEditDestination {
            get {
                return ResourceManager.GetString("StrEditDestination", resourceCulture);
            }
        }
        
        public static string StrEditDimension2 {
            get {
                return ResourceManager.GetString("StrEditDimension2", resourceCulture);
            }
        }
        
        public static string StrEditDocument {
            get {
                return ResourceManager.GetString("StrEditDocument", resourceCulture);
            }
        }
        
        public static string StrEditDocumentManagementSystem {
            get {
                return ResourceManager.GetString("StrEditDocumentManagementSystem", resourceCulture);
            }
        }
        
        public static string StrEdited {
            get {
                return ResourceManager.GetString("StrEdited", resourceCulture);
            }
        }
        
        public static string StrEditedMarkup {
            get {
                return ResourceManager.GetString("StrEditedMarkup", resourceCulture);
            }
        }
        
        public static string StrEditEllipseMsg {
            get {
                return ResourceManager.GetString("StrEditEllipseMsg", resourceCulture);
            }
        }
        
        public static string StrEditEllipses {
            get {
                return ResourceManager.GetString("StrEditEllipses", resourceCulture);
            }
        }
        
        public static string StrEditEmbeddedCategories {
            get {
                return ResourceManager.GetString("StrEditEmbeddedCategories", resourceCulture);
            }
        }
        
        public static string StrEditFieldProperties {
            get {
                return ResourceManager.GetString("StrEditFieldProperties", resourceCulture);
            }
        }
        
        public static string StrEditFiles {
            get {
                return ResourceManager.GetString("StrEditFiles", resourceCulture);
            }
        }
        
        public static string StrEditFlagAction {
            get {
                return ResourceManager.GetString("StrEditFlagAction", resourceCulture);
            }
        }
        
        public static string StrEditFlagMsg {
            get {
                return ResourceManager.GetString("StrEditFlagMsg", resourceCulture);
            }
        }
        
        public static string StrEditFlagProperties {
            get {
                return ResourceManager.GetString("StrEditFlagProperties", resourceCulture);
            }
        }
        
        public static string StrEditFlagText {
            get {
                return ResourceManager.GetString("StrEditFlagText", resourceCulture);
            }
        }
        
        public static string StrEditFormFields {
            get {
                return ResourceManager.GetString("StrEditFormFields", resourceCulture);
            }
        }
        
        public static string StrEditFreeText2 {
            get {
                return ResourceManager.GetString("StrEditFreeText2", resourceCulture);
            }
        }
        
        public static string StrEditFreetextMsg {
            get {
                return ResourceManager.GetString("StrEditFreetextMsg", resourceCulture);
            }
        }
        
        public static string StrEditHyperlinkAction {
            get {
                return ResourceManager.GetString("StrEditHyperlinkAction", resourceCulture);
            }
        }
        
        public static string StrEditImageMsg {
            get {
                return ResourceManager.GetString("StrEditImageMsg", resourceCulture);
            }
        }
        
        public static string StrEditingColon {
            get {
                return ResourceManager.GetString("StrEditingColon", resourceCulture);
            }
        }
        
        public static string StrEditInkMsg {
            get {
                return ResourceManager.GetString("StrEditInkMsg", resourceCulture);
            }
        }
        
        public static string StrEditJavaScriptCode {
            get {
                return ResourceManager.GetString("StrEditJavaScriptCode", resourceCulture);
            }
        }
        
        public static string StrEditLabel {
            get {
                return ResourceManager.GetString("StrEditLabel", resourceCulture);
            }
        }
        
        public static string StrEditLayer {
            get {
                return ResourceManager.GetString("StrEditLayer", resourceCulture);
            }
        }
        
        public static string StrEditLayerProperties {
            get {
                return ResourceManager.GetString("StrEditLayerProperties", resourceCulture);
            }
        }
        
        public static string StrEditLeaderLineMsg {
            get {
                return ResourceManager.GetString("StrEditLeaderLineMsg", resourceCulture);
            }
        }
        
        public static string StrEditLegendColumns {
            get {
                return ResourceManager.GetString("StrEditLegendColumns", resourceCulture);
            }
        }
        
        public static string StrEditLineMsg {
            get {
                return ResourceManager.GetString("StrEditLineMsg", resourceCulture);
            }
        }
        
        public static string StrEditLineStyleSet {
            get {
                return ResourceManager.GetString("StrEditLineStyleSet", resourceCulture);
            }
        }
        
        public static string StrEditLink {
            get {
                return ResourceManager.GetString("StrEditLink", resourceCulture);
            }
        }
        
        public static string StrEditMarkups {
            get {
                return ResourceManager.GetString("StrEditMarkups", resourceCulture);
            }
        }
        
        public static string StrEditMeasureAreaMsg {
            get {
                return ResourceManager.GetString("StrEditMeasureAreaMsg", resourceCulture);
            }
        }
        
        public static string StrEditMetadataColumn {
            get {
                return ResourceManager.GetString("StrEditMetadataColumn", resourceCulture);
            }
        }
        
        public static string StrEditOffline {
            get {
                return ResourceManager.GetString("StrEditOffline", resourceCulture);
            }
        }
        
        public static string StrEditPageLabel {
            get {
                return ResourceManager.GetString("StrEditPageLabel", resourceCulture);
            }
        }
        
        public static string StrEditPartColor {
            get {
                return ResourceManager.GetString("StrEditPartColor", resourceCulture);
            }
        }
        
        public static string StrEditPartMetadata {
            get {
                return ResourceManager.GetString("StrEditPartMetadata", resourceCulture);
            }
        }
        
        public static string StrEditPartName {
            get {
                return ResourceManager.GetString("StrEditPartName", resourceCulture);
            }
        }
    }
}
