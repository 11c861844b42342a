namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string StrMetadataDateMismatch {
            get {
                return ResourceManager.GetString("StrMetadataDateMismatch", resourceCulture);
            }
        }
        
        public static string StrMetadataKeywordsMismatch {
            get {
                return ResourceManager.GetString("StrMetadataKeywordsMismatch", resourceCulture);
            }
        }
        
        public static string StrMetadataModifyDateMismatch {
            get {
                return ResourceManager.GetString("StrMetadataModifyDateMismatch", resourceCulture);
            }
        }
        
        public static string StrMetadataProducerMismatch {
            get {
                return ResourceManager.GetString("StrMetadataProducerMismatch", resourceCulture);
            }
        }
        
        public static string StrMetadataSubjectMismatch {
            get {
                return ResourceManager.GetString("StrMetadataSubjectMismatch", resourceCulture);
            }
        }
        
        public static string StrMetadataTitleMismatch {
            get {
                return ResourceManager.GetString("StrMetadataTitleMismatch", resourceCulture);
            }
        }
        
        public static string StrMethodColon {
            get {
                return ResourceManager.GetString("StrMethodColon", resourceCulture);
            }
        }
        
        public static string StrMetric {
            get {
                return ResourceManager.GetString("StrMetric", resourceCulture);
            }
        }
        
        public static string StrMiddleAlignment {
            get {
                return ResourceManager.GetString("StrMiddleAlignment", resourceCulture);
            }
        }
        
        public static string StrMidnightBlue {
            get {
                return ResourceManager.GetString("StrMidnightBlue", resourceCulture);
            }
        }
        
        public static string StrMigrated {
            get {
                return ResourceManager.GetString("StrMigrated", resourceCulture);
            }
        }
        
        public static string StrMigratedX {
            get {
                return ResourceManager.GetString("StrMigratedX", resourceCulture);
            }
        }
        
        public static string StrMigrateTypewrittenText {
            get {
                return ResourceManager.GetString("StrMigrateTypewrittenText", resourceCulture);
            }
        }
        
        public static string StrMigrating {
            get {
                return ResourceManager.GetString("StrMigrating", resourceCulture);
            }
        }
        
        public static string StrMigratingTypewrittenText {
            get {
                return ResourceManager.GetString("StrMigratingTypewrittenText", resourceCulture);
            }
        }
        
        public static string StrMigratingTypewrittenTextWillAttemptMatchMarkups {
            get {
                return ResourceManager.GetString("StrMigratingTypewrittenTextWillAttemptMatchMarkups", resourceCulture);
            }
        }
        
        public static string StrMigratingXofYFilesInProjectZ {
            get {
                return ResourceManager.GetString("StrMigratingXofYFilesInProjectZ", resourceCulture);
            }
        }
        
        public static string StrMigrationComplete {
            get {
                return ResourceManager.GetString("StrMigrationComplete", resourceCulture);
            }
        }
        
        public static string StrMigrationSkipped {
            get {
                return ResourceManager.GetString("StrMigrationSkipped", resourceCulture);
            }
        }
        
        public static string StrMigrationStatusFormatted {
            get {
                return ResourceManager.GetString("StrMigrationStatusFormatted", resourceCulture);
            }
        }
        
        public static string StrMillimeters {
            get {
                return ResourceManager.GetString("StrMillimeters", resourceCulture);
            }
        }
        
        public static string StrMillimeters1 {
            get {
                return ResourceManager.GetString("StrMillimeters1", resourceCulture);
            }
        }
        
        public static string StrMinColon {
            get {
                return ResourceManager.GetString("StrMinColon", resourceCulture);
            }
        }
        
        public static string StrMinimize {
            get {
                return ResourceManager.GetString("StrMinimize", resourceCulture);
            }
        }
        
        public static string StrMinimizeFileSize {
            get {
                return ResourceManager.GetString("StrMinimizeFileSize", resourceCulture);
            }
        }
        
        public static string StrMinimum {
            get {
                return ResourceManager.GetString("StrMinimum", resourceCulture);
            }
        }
        
        public static string StrMinimum1 {
            get {
                return ResourceManager.GetString("StrMinimum1", resourceCulture);
            }
        }
        
        public static string StrMinimumColon {
            get {
                return ResourceManager.GetString("StrMinimumColon", resourceCulture);
            }
        }
        
        public static string StrMinor {
            get {
                return ResourceManager.GetString("StrMinor", resourceCulture);
            }
        }
        
        public static string StrMinus {
            get {
                return ResourceManager.GetString("StrMinus", resourceCulture);
            }
        }
        
        public static string StrMinutes {
            get {
                return ResourceManager.GetString("StrMinutes", resourceCulture);
            }
        }
        
        public static string StrMipConfig {
            get {
                return ResourceManager.GetString("StrMipConfig", resourceCulture);
            }
        }
        
        public static string StrMiscellaneous {
            get {
                return ResourceManager.GetString("StrMiscellaneous", resourceCulture);
            }
        }
        
        public static string StrMiscSettings {
            get {
                return ResourceManager.GetString("StrMiscSettings", resourceCulture);
            }
        }
        
        public static string StrMissing {
            get {
                return ResourceManager.GetString("StrMissing", resourceCulture);
            }
        }
        
        public static string StrMissingBBPrtMon {
            get {
                return ResourceManager.GetString("StrMissingBBPrtMon", resourceCulture);
            }
        }
        
        public static string StrMissingMediaFeaturePack {
            get {
                return ResourceManager.GetString("StrMissingMediaFeaturePack", resourceCulture);
            }
        }
        
        public static string StrMissingUsernameOrComputerNameInToolSetLock {
            get {
                return ResourceManager.GetString("StrMissingUsernameOrComputerNameInToolSetLock", resourceCulture);
            }
        }
        
        public static string StrMmmDYyyy {
            get {
                return ResourceManager.GetString("StrMmmDYyyy", resourceCulture);
            }
        }
        
        public static string StrMmmmDYyyy {
            get {
                return ResourceManager.GetString("StrMmmmDYyyy", resourceCulture);
            }
        }
        
        public static string StrMmmmyy {
            get {
                return ResourceManager.GetString("StrMmmmyy", resourceCulture);
            }
        }
        
        public static string StrMmmmyyyy {
            get {
                return ResourceManager.GetString("StrMmmmyyyy", resourceCulture);
            }
        }
        
        public static string StrMmmyy {
            get {
                return ResourceManager.GetString("StrMmmyy", resourceCulture);
            }
        }
        
        public static string StrMmmyyyy {
            get {
                return ResourceManager.GetString("StrMmmyyyy", resourceCulture);
            }
        }
        
        public static string StrModeColon {
            get {
                return ResourceManager.GetString("StrModeColon", resourceCulture);
            }
        }
        
        public static string StrModel {
            get {
                return ResourceManager.GetString("StrModel", resourceCulture);
            }
        }
        
        public static string StrModelColon {
            get {
                return ResourceManager.GetString("StrModelColon", resourceCulture);
            }
        }
        
        public static string StrModelsColon {
            get {
                return ResourceManager.GetString("StrModelsColon", resourceCulture);
            }
        }
        
        public static string StrModerate {
            get {
                return ResourceManager.GetString("StrModerate", resourceCulture);
            }
        }
        
        public static string StrModified {
            get {
                return ResourceManager.GetString("StrModified", resourceCulture);
            }
        }
        
        public static string StrModifiedBy {
            get {
                return ResourceManager.GetString("StrModifiedBy", resourceCulture);
            }
        }
        
        public static string StrModifiedColon {
            get {
                return ResourceManager.GetString("StrModifiedColon", resourceCulture);
            }
        }
        
        public static string StrModifiedDateColon {
            get {
                return ResourceManager.GetString("StrModifiedDateColon", resourceCulture);
            }
        }
        
        public static string StrModifiedYgjqp {
            get {
                return ResourceManager.GetString("StrModifiedYgjqp", resourceCulture);
            }
        }
        
        public static string StrModify {
            get {
                return ResourceManager.GetString("StrModify", resourceCulture);
            }
        }
        
        public static string StrModifyAmpEllipsis {
            get {
                return ResourceManager.GetString("StrModifyAmpEllipsis", resourceCulture);
            }
        }
        
        public static string StrModifyColors {
            get {
                return ResourceManager.GetString("StrModifyColors", resourceCulture);
            }
        }
        
        public static string StrModifyColumn {
            get {
                return ResourceManager.GetString("StrModifyColumn", resourceCulture);
            }
        }
        
        public static string StrModifyCustomWord {
            get {
                return ResourceManager.GetString("StrModifyCustomWord", resourceCulture);
            }
        }
        
        public static string StrModifyDate {
            get {
                return ResourceManager.GetString("StrModifyDate", resourceCulture);
            }
        }
        
        public static string StrModifyEllipsis {
            get {
                return ResourceManager.GetString("StrModifyEllipsis", resourceCulture);
            }
        }
        
        public static string StrModifyEmailAddress {
            get {
                return ResourceManager.GetString("StrModifyEmailAddress", resourceCulture);
            }
        }
        
        public static string StrModifyEntry {
            get {
                return ResourceManager.GetString("StrModifyEntry", resourceCulture);
            }
        }
        
        public static string StrModifySet {
            get {
                return ResourceManager.GetString("StrModifySet", resourceCulture);
            }
        }
        
        public static string StrModifyToolbar {
            get {
                return ResourceManager.GetString("StrModifyToolbar", resourceCulture);
            }
        }
        
        public static string StrModifyToolSet {
            get {
                return ResourceManager.GetString("StrModifyToolSet", resourceCulture);
            }
        }
        
        public static string StrModifyViewport {
            get {
                return ResourceManager.GetString("StrModifyViewport", resourceCulture);
            }
        }
        
        public static string StrMomentarilyHideMarkups {
            get {
                return ResourceManager.GetString("StrMomentarilyHideMarkups", resourceCulture);
            }
        }
        
        public static string StrMonday {
            get {
                return ResourceManager.GetString("StrMonday", resourceCulture);
            }
        }
        
        public static string StrMonochrome {
            get {
                return ResourceManager.GetString("StrMonochrome", resourceCulture);
            }
        }
        
        public static string StrMonochrome1Bit {
            get {
                return ResourceManager.GetString("StrMonochrome1Bit", resourceCulture);
            }
        }
        
        public static string StrMonochrome1bit_1 {
            get {
                return ResourceManager.GetString("StrMonochrome1bit_1", resourceCulture);
            }
        }
        
        public static string StrMonochromeTIFFCompressColon {
            get {
                return ResourceManager.GetString("StrMonochromeTIFFCompressColon", resourceCulture);
            }
        }
        
        public static string StrMonth {
            get {
                return ResourceManager.GetString("StrMonth", resourceCulture);
            }
        }
        
        public static string StrMonthFullName {
            get {
                return ResourceManager.GetString("StrMonthFullName", resourceCulture);
            }
        }
        
        public static string StrMonthThreeLetter {
            get {
                return ResourceManager.GetString("StrMonthThreeLetter", resourceCulture);
            }
        }
        
        public static string StrMonthTwoDigit {
            get {
                return ResourceManager.GetString("StrMonthTwoDigit", resourceCulture);
            }
        }
        
        public static string StrMore {
            get {
                return ResourceManager.GetString("StrMore", resourceCulture);
            }
        }
        
        public static string StrMoreLayersColon {
            get {
                return ResourceManager.GetString("StrMoreLayersColon", resourceCulture);
            }
        }
        
        public static string StrMostAccessed {
            get {
                return ResourceManager.GetString("StrMostAccessed", resourceCulture);
            }
        }
        
        public static string StrMouseCursorColon {
            get {
                return ResourceManager.GetString("StrMouseCursorColon", resourceCulture);
            }
        }
        
        public static string StrMouseWheel {
            get {
                return ResourceManager.GetString("StrMouseWheel", resourceCulture);
            }
        }
        
        public static string StrMove {
            get {
                return ResourceManager.GetString("StrMove", resourceCulture);
            }
        }
        
        public static string StrMoveCheckedItemsTheTop {
            get {
                return ResourceManager.GetString("StrMoveCheckedItemsTheTop", resourceCulture);
            }
        }
        
        public static string StrMoved {
            get {
                return ResourceManager.GetString("StrMoved", resourceCulture);
            }
        }
        
        public static string StrMoveDown {
            get {
                return ResourceManager.GetString("StrMoveDown", resourceCulture);
            }
        }
        
        public static string StrMoveMarkups {
            get {
                return ResourceManager.GetString("StrMoveMarkups", resourceCulture);
            }
        }
        
        public static string StrMoveMeasurement {
            get {
                return ResourceManager.GetString("StrMoveMeasurement", resourceCulture);
            }
        }
        
        public static string StrMoveSpaces {
            get {
                return ResourceManager.GetString("StrMoveSpaces", resourceCulture);
            }
        }
        
        public static string StrMoveUp {
            get {
                return ResourceManager.GetString("StrMoveUp", resourceCulture);
            }
        }
        
        public static string StrMoveX {
            get {
                return ResourceManager.GetString("StrMoveX", resourceCulture);
            }
        }
        
        public static string StrMovingX {
            get {
                return ResourceManager.GetString("StrMovingX", resourceCulture);
            }
        }
        
        public static string StrMsgAutoCompleteWordAlreadyDefined {
            get {
                return ResourceManager.GetString("StrMsgAutoCompleteWordAlreadyDefined", resourceCulture);
            }
        }
        
        public static string StrMultiline {
            get {
                return ResourceManager.GetString("StrMultiline", resourceCulture);
            }
        }
        
        public static string StrMultiline1 {
            get {
                return ResourceManager.GetString("StrMultiline1", resourceCulture);
            }
        }
        
        public static string StrMultilineText {
            get {
                return ResourceManager.GetString("StrMultilineText", resourceCulture);
            }
        }
        
        public static string StrMultipleFilesFound {
            get {
                return ResourceManager.GetString("StrMultipleFilesFound", resourceCulture);
            }
        }
        
        public static string StrMultipleFoldersSelected {
            get {
                return ResourceManager.GetString("StrMultipleFoldersSelected", resourceCulture);
            }
        }
        
        public static string StrMultipleLayerProperties {
            get {
                return ResourceManager.GetString("StrMultipleLayerProperties", resourceCulture);
            }
        }
        
        public static string StrMultipleProperties {
            get {
                return ResourceManager.GetString("StrMultipleProperties", resourceCulture);
            }
        }
        
        public static string StrMultipleSelection {
            get {
                return ResourceManager.GetString("StrMultipleSelection", resourceCulture);
            }
        }
        
        public static string StrMultipleSelection1 {
            get {
                return ResourceManager.GetString("StrMultipleSelection1", resourceCulture);
            }
        }
        
        public static string StrMultiply {
            get {
                return ResourceManager.GetString("StrMultiply", resourceCulture);
            }
        }
        
        public static string StrMultiplyEllipses {
            get {
                return ResourceManager.GetString("StrMultiplyEllipses", resourceCulture);
            }
        }
        
        public static string StrMustHaveAtLeastOneLayer {
            get {
                return ResourceManager.GetString("StrMustHaveAtLeastOneLayer", resourceCulture);
            }
        }
        
        public static string StrMustSaveDocument {
            get {
                return ResourceManager.GetString("StrMustSaveDocument", resourceCulture);
            }
        }
        
        public static string StrMyProjects {
            get {
                return ResourceManager.GetString("StrMyProjects", resourceCulture);
            }
        }
        
        public static string StrMySessions {
            get {
                return ResourceManager.GetString("StrMySessions", resourceCulture);
            }
        }
        
        public static string StrMySignatures {
            get {
                return ResourceManager.GetString("StrMySignatures", resourceCulture);
            }
        }
        
        public static string StrMyStatusColon {
            get {
                return ResourceManager.GetString("StrMyStatusColon", resourceCulture);
            }
        }
        
        public static string StrMyTools {
            get {
                return ResourceManager.GetString("StrMyTools", resourceCulture);
            }
        }
        
        public static string StrNA {
            get {
                return ResourceManager.GetString("StrNA", resourceCulture);
            }
        }
        
        public static string StrName {
            get {
                return ResourceManager.GetString("StrName", resourceCulture);
            }
        }
        
        public static string StrNameColon {
            get {
                return ResourceManager.GetString("StrNameColon", resourceCulture);
            }
        }
        
        public static string StrNameType {
            get {
                return ResourceManager.GetString("StrNameType", resourceCulture);
            }
        }
        
        public static string StrNAMEVALUE {
            get {
                return ResourceManager.GetString("StrNAMEVALUE", resourceCulture);
            }
        }
        
        public static string StrNameViewportAndApplyScale {
            get {
                return ResourceManager.GetString("StrNameViewportAndApplyScale", resourceCulture);
            }
        }
        
        public static string StrNameViewportAndEnterDistance {
            get {
                return ResourceManager.GetString("StrNameViewportAndEnterDistance", resourceCulture);
            }
        }
        
        public static string StrNative {
            get {
                return ResourceManager.GetString("StrNative", resourceCulture);
            }
        }
        
        public static string StrNavigate {
            get {
                return ResourceManager.GetString("StrNavigate", resourceCulture);
            }
        }
        
        public static string StrNavigationBarLeft {
            get {
                return ResourceManager.GetString("StrNavigationBarLeft", resourceCulture);
            }
        }
        
        public static string StrNavigationBarMiddle {
            get {
                return ResourceManager.GetString("StrNavigationBarMiddle", resourceCulture);
            }
        }
        
        public static string StrNavigationBarRight {
            get {
                return ResourceManager.GetString("StrNavigationBarRight", resourceCulture);
            }
        }
        
        public static string StrNeedToCloseTitle {
            get {
                return ResourceManager.GetString("StrNeedToCloseTitle", resourceCulture);
            }
        }
        
        public static string StrNegativeScaleError {
            get {
                return ResourceManager.GetString("StrNegativeScaleError", resourceCulture);
            }
        }
        
        public static string StrNegativeStyleColon {
            get {
                return ResourceManager.GetString("StrNegativeStyleColon", resourceCulture);
            }
        }
        
        public static string StrNetConfig {
            get {
                return ResourceManager.GetString("StrNetConfig", resourceCulture);
            }
        }
        
        public static string StrNetwork {
            get {
                return ResourceManager.GetString("StrNetwork", resourceCulture);
            }
        }
        
        public static string StrNever {
            get {
                return ResourceManager.GetString("StrNever", resourceCulture);
            }
        }
        
        public static string StrNeverRaster {
            get {
                return ResourceManager.GetString("StrNeverRaster", resourceCulture);
            }
        }
        
        public static string strNew {
            get {
                return ResourceManager.GetString("strNew", resourceCulture);
            }
        }
        
        public static string StrNew3DPDF {
            get {
                return ResourceManager.GetString("StrNew3DPDF", resourceCulture);
            }
        }
        
        public static string StrNewBatch {
            get {
                return ResourceManager.GetString("StrNewBatch", resourceCulture);
            }
        }
        
        public static string StrNewBatchAmpEllipsis {
            get {
                return ResourceManager.GetString("StrNewBatchAmpEllipsis", resourceCulture);
            }
        }
        
        public static string StrNewBatchEllipsis {
            get {
                return ResourceManager.GetString("StrNewBatchEllipsis", resourceCulture);
            }
        }
        
        public static string StrNewBatchSearch {
            get {
                return ResourceManager.GetString("StrNewBatchSearch", resourceCulture);
            }
        }
        
        public static string StrNewCategory {
            get {
                return ResourceManager.GetString("StrNewCategory", resourceCulture);
            }
        }
        
        public static string StrNewConfiguration {
            get {
                return ResourceManager.GetString("StrNewConfiguration", resourceCulture);
            }
        }
        
        public static string StrNewCopyCurrentPage {
            get {
                return ResourceManager.GetString("StrNewCopyCurrentPage", resourceCulture);
            }
        }
        
        public static string StrNewCopyFileSuffixColon {
            get {
                return ResourceManager.GetString("StrNewCopyFileSuffixColon", resourceCulture);
            }
        }
        
        public static string StrNewCopyOfDocumentA {
            get {
                return ResourceManager.GetString("StrNewCopyOfDocumentA", resourceCulture);
            }
        }
        
        public static string StrNewCopyOfDocumentB {
            get {
                return ResourceManager.GetString("StrNewCopyOfDocumentB", resourceCulture);
            }
        }
        
        public static string StrNewCopyRevisedPage {
            get {
                return ResourceManager.GetString("StrNewCopyRevisedPage", resourceCulture);
            }
        }
        
        public static string StrNewCustom {
            get {
                return ResourceManager.GetString("StrNewCustom", resourceCulture);
            }
        }
        
        public static string StrNewCustomWord {
            get {
                return ResourceManager.GetString("StrNewCustomWord", resourceCulture);
            }
        }
        
        public static string StrNewDigitalID {
            get {
                return ResourceManager.GetString("StrNewDigitalID", resourceCulture);
            }
        }
        
        public static string StrNewDocument {
            get {
                return ResourceManager.GetString("StrNewDocument", resourceCulture);
            }
        }
        
        public static string StrNewEditorMustBeOnRecentRevu {
            get {
                return ResourceManager.GetString("StrNewEditorMustBeOnRecentRevu", resourceCulture);
            }
        }
        
        public static string StrNewEditorNotifiedByEmail {
            get {
                return ResourceManager.GetString("StrNewEditorNotifiedByEmail", resourceCulture);
            }
        }
        
        public static string StrNewEditorNotifiedByEmailAndChat {
            get {
                return ResourceManager.GetString("StrNewEditorNotifiedByEmailAndChat", resourceCulture);
            }
        }
        
        public static string StrNewEllipsis {
            get {
                return ResourceManager.GetString("StrNewEllipsis", resourceCulture);
            }
        }
        
        public static string StrNewEmailTemplateEllipsis {
            get {
                return ResourceManager.GetString("StrNewEmailTemplateEllipsis", resourceCulture);
            }
        }
        
        public static string StrNewEntryValue {
            get {
                return ResourceManager.GetString("StrNewEntryValue", resourceCulture);
            }
        }
        
        public static string StrNewField {
            get {
                return ResourceManager.GetString("StrNewField", resourceCulture);
            }
        }
        
        public static string StrNewFolder {
            get {
                return ResourceManager.GetString("StrNewFolder", resourceCulture);
            }
        }
        
        public static string StrNewFolderEllipsis {
            get {
                return ResourceManager.GetString("StrNewFolderEllipsis", resourceCulture);
            }
        }
        
        public static string StrNewFromTemplate {
            get {
                return ResourceManager.GetString("StrNewFromTemplate", resourceCulture);
            }
        }
        
        public static string StrNewInRevuX {
            get {
                return ResourceManager.GetString("StrNewInRevuX", resourceCulture);
            }
        }
        
        public static string StrNewJob {
            get {
                return ResourceManager.GetString("StrNewJob", resourceCulture);
            }
        }
        
        public static string StrNewLayer {
            get {
                return ResourceManager.GetString("StrNewLayer", resourceCulture);
            }
        }
        
        public static string StrNewLayerConfiguration {
            get {
                return ResourceManager.GetString("StrNewLayerConfiguration", resourceCulture);
            }
        }
        
        public static string StrNewLayerGroup {
            get {
                return ResourceManager.GetString("StrNewLayerGroup", resourceCulture);
            }
        }
        
        public static string StrNewOutputFileEllipsis {
            get {
                return ResourceManager.GetString("StrNewOutputFileEllipsis", resourceCulture);
            }
        }
        
        public static string StrNewPackage {
            get {
                return ResourceManager.GetString("StrNewPackage", resourceCulture);
            }
        }
        
        public static string StrNewParagraph {
            get {
                return ResourceManager.GetString("StrNewParagraph", resourceCulture);
            }
        }
        
        public static string StrNewPasswordColon {
            get {
                return ResourceManager.GetString("StrNewPasswordColon", resourceCulture);
            }
        }
        
        public static string StrNewPattern {
            get {
                return ResourceManager.GetString("StrNewPattern", resourceCulture);
            }
        }
        
        public static string StrNewPDFDotDotDot {
            get {
                return ResourceManager.GetString("StrNewPDFDotDotDot", resourceCulture);
            }
        }
        
        public static string StrNewProject {
            get {
                return ResourceManager.GetString("StrNewProject", resourceCulture);
            }
        }
        
        public static string StrNewProjectDotDotDot {
            get {
                return ResourceManager.GetString("StrNewProjectDotDotDot", resourceCulture);
            }
        }
        
        public static string StrNewRevisionColonSpace {
            get {
                return ResourceManager.GetString("StrNewRevisionColonSpace", resourceCulture);
            }
        }
        
        public static string StrNewRevuVersion {
            get {
                return ResourceManager.GetString("StrNewRevuVersion", resourceCulture);
            }
        }
        
        public static string StrNewServer {
            get {
                return ResourceManager.GetString("StrNewServer", resourceCulture);
            }
        }
        
        public static string StrNewSession {
            get {
                return ResourceManager.GetString("StrNewSession", resourceCulture);
            }
        }
        
        public static string strNewSet {
            get {
                return ResourceManager.GetString("strNewSet", resourceCulture);
            }
        }
        
        public static string StrNewStudioProject {
            get {
                return ResourceManager.GetString("StrNewStudioProject", resourceCulture);
            }
        }
        
        public static string StrNewsUpdatesCurrentlyUnavailable {
            get {
                return ResourceManager.GetString("StrNewsUpdatesCurrentlyUnavailable", resourceCulture);
            }
        }
        
        public static string StrNewTab {
            get {
                return ResourceManager.GetString("StrNewTab", resourceCulture);
            }
        }
        
        public static string StrNewTabInFront {
            get {
                return ResourceManager.GetString("StrNewTabInFront", resourceCulture);
            }
        }
        
        public static string StrNewToolbar {
            get {
                return ResourceManager.GetString("StrNewToolbar", resourceCulture);
            }
        }
        
        public static string StrNewValueMsg {
            get {
                return ResourceManager.GetString("StrNewValueMsg", resourceCulture);
            }
        }
        
        public static string StrNewVersionFoundQuestion {
            get {
                return ResourceManager.GetString("StrNewVersionFoundQuestion", resourceCulture);
            }
        }
        
        public static string StrNewView {
            get {
                return ResourceManager.GetString("StrNewView", resourceCulture);
            }
        }
        
        public static string StrNext {
            get {
                return ResourceManager.GetString("StrNext", resourceCulture);
            }
        }
        
        public static string StrNext1 {
            get {
                return ResourceManager.GetString("StrNext1", resourceCulture);
            }
        }
        
        public static string StrNextAmp {
            get {
                return ResourceManager.GetString("StrNextAmp", resourceCulture);
            }
        }
        
        public static string StrNextWeeks {
            get {
                return ResourceManager.GetString("StrNextWeeks", resourceCulture);
            }
        }
        
        public static string StrNHyperlinksWereCreated {
            get {
                return ResourceManager.GetString("StrNHyperlinksWereCreated", resourceCulture);
            }
        }
        
        public static string StrNight {
            get {
                return ResourceManager.GetString("StrNight", resourceCulture);
            }
        }
        
        public static string StrNine {
            get {
                return ResourceManager.GetString("StrNine", resourceCulture);
            }
        }
        
        public static string StrNMarkupsHidden {
            get {
                return ResourceManager.GetString("StrNMarkupsHidden", resourceCulture);
            }
        }
        
        public static string StrNo {
            get {
                return ResourceManager.GetString("StrNo", resourceCulture);
            }
        }
        
        public static string StrNoActiveProfileSelected {
            get {
                return ResourceManager.GetString("StrNoActiveProfileSelected", resourceCulture);
            }
        }
        
        public static string StrNoActiveProjects {
            get {
                return ResourceManager.GetString("StrNoActiveProjects", resourceCulture);
            }
        }
        
        public static string StrNoActiveSessions {
            get {
                return ResourceManager.GetString("StrNoActiveSessions", resourceCulture);
            }
        }
        
        public static string StrNoActivity {
            get {
                return ResourceManager.GetString("StrNoActivity", resourceCulture);
            }
        }
        
        public static string StrNoAmp {
            get {
                return ResourceManager.GetString("StrNoAmp", resourceCulture);
            }
        }
        
        public static string StrNoAsZero {
            get {
                return ResourceManager.GetString("StrNoAsZero", resourceCulture);
            }
        }
        
        public static string StrNoBookmarksInFile {
            get {
                return ResourceManager.GetString("StrNoBookmarksInFile", resourceCulture);
            }
        }
        
        public static string StrNoChange {
            get {
                return ResourceManager.GetString("StrNoChange", resourceCulture);
            }
        }
        
        public static string StrNoChangesAllowed {
            get {
                return ResourceManager.GetString("StrNoChangesAllowed", resourceCulture);
            }
        }
        
        public static string StrNoChangesAllowed1 {
            get {
                return ResourceManager.GetString("StrNoChangesAllowed1", resourceCulture);
            }
        }
        
        public static string StrNoCopy {
            get {
                return ResourceManager.GetString("StrNoCopy", resourceCulture);
            }
        }
        
        public static string StrNodeVisibility {
            get {
                return ResourceManager.GetString("StrNodeVisibility", resourceCulture);
            }
        }
        
        public static string StrNoDocumentsUploadedYet {
            get {
                return ResourceManager.GetString("StrNoDocumentsUploadedYet", resourceCulture);
            }
        }
        
        public static string StrNoDontRemove {
            get {
                return ResourceManager.GetString("StrNoDontRemove", resourceCulture);
            }
        }
        
        public static string StrNoDrawingsUploadedYet {
            get {
                return ResourceManager.GetString("StrNoDrawingsUploadedYet", resourceCulture);
            }
        }
        
        public static string StrNoExistingLayerSelected {
            get {
                return ResourceManager.GetString("StrNoExistingLayerSelected", resourceCulture);
            }
        }
        
        public static string StrNoFilter {
            get {
                return ResourceManager.GetString("StrNoFilter", resourceCulture);
            }
        }
        
        public static string StrNOfN {
            get {
                return ResourceManager.GetString("StrNOfN", resourceCulture);
            }
        }
        
        public static string StrNoFormFieldsDetected {
            get {
                return ResourceManager.GetString("StrNoFormFieldsDetected", resourceCulture);
            }
        }
        
        public static string StrNoGroups {
            get {
                return ResourceManager.GetString("StrNoGroups", resourceCulture);
            }
        }
        
        public static string StrNoGroupsManageUserAccessHelpNote {
            get {
                return ResourceManager.GetString("StrNoGroupsManageUserAccessHelpNote", resourceCulture);
            }
        }
        
        public static string StrNoGroupsProjectSettingsHelpNote {
            get {
                return ResourceManager.GetString("StrNoGroupsProjectSettingsHelpNote", resourceCulture);
            }
        }
        
        public static string StrNoGroupsSessionSettingsHelpNote {
            get {
                return ResourceManager.GetString("StrNoGroupsSessionSettingsHelpNote", resourceCulture);
            }
        }
        
        public static string StrNoHatchSetFileLocationSelected {
            get {
                return ResourceManager.GetString("StrNoHatchSetFileLocationSelected", resourceCulture);
            }
        }
        
        public static string StrNoHatchSetTitleSelected {
            get {
                return ResourceManager.GetString("StrNoHatchSetTitleSelected", resourceCulture);
            }
        }
        
        public static string StrNoHyperlinksWereFound {
            get {
                return ResourceManager.GetString("StrNoHyperlinksWereFound", resourceCulture);
            }
        }
        
        public static string StrNoInvitedProjects {
            get {
                return ResourceManager.GetString("StrNoInvitedProjects", resourceCulture);
            }
        }
        
        public static string StrNoInvitedSessions {
            get {
                return ResourceManager.GetString("StrNoInvitedSessions", resourceCulture);
            }
        }
        
        public static string StrNoItems {
            get {
                return ResourceManager.GetString("StrNoItems", resourceCulture);
            }
        }
        
        public static string StrNoItemsInstructions {
            get {
                return ResourceManager.GetString("StrNoItemsInstructions", resourceCulture);
            }
        }
        
        public static string StrNoJoinedAttendeesFound {
            get {
                return ResourceManager.GetString("StrNoJoinedAttendeesFound", resourceCulture);
            }
        }
        
        public static string StrNoKeepInviting {
            get {
                return ResourceManager.GetString("StrNoKeepInviting", resourceCulture);
            }
        }
        
        public static string StrNoLayerName {
            get {
                return ResourceManager.GetString("StrNoLayerName", resourceCulture);
            }
        }
        
        public static string StrNoLights1 {
            get {
                return ResourceManager.GetString("StrNoLights1", resourceCulture);
            }
        }
        
        public static string StrNoLineSetFileLocationSelected {
            get {
                return ResourceManager.GetString("StrNoLineSetFileLocationSelected", resourceCulture);
            }
        }
        
        public static string StrNoLineSetTitleSelected {
            get {
                return ResourceManager.GetString("StrNoLineSetTitleSelected", resourceCulture);
            }
        }
        
        public static string StrNoLower {
            get {
                return ResourceManager.GetString("StrNoLower", resourceCulture);
            }
        }
    }
}
