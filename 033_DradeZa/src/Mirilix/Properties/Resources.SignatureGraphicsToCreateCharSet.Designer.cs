namespace Mirilix.Properties {
    public partial class Resources {
        
        public static string StrFilterSignatureGraphics {
            get {
                return ResourceManager.GetString("StrFilterSignatureGraphics", drr);
            }
        }
        
        public static string StrFilterText {
            get {
                return ResourceManager.GetString("StrFilterText", drr);
            }
        }
        
        public static string StrFilterWord97Document {
            get {
                return ResourceManager.GetString("StrFilterWord97Document", drr);
            }
        }
        
        public static string StrFilterWordDocument {
            get {
                return ResourceManager.GetString("StrFilterWordDocument", drr);
            }
        }
        
        public static string StrFilterXML {
            get {
                return ResourceManager.GetString("StrFilterXML", drr);
            }
        }
        
        public static string StrFinal {
            get {
                return ResourceManager.GetString("StrFinal", drr);
            }
        }
        
        public static string StrFinalizingReduction {
            get {
                return ResourceManager.GetString("StrFinalizingReduction", drr);
            }
        }
        
        public static string StrFitHeight {
            get {
                return ResourceManager.GetString("StrFitHeight", drr);
            }
        }
        
        public static string StrFitModel {
            get {
                return ResourceManager.GetString("StrFitModel", drr);
            }
        }
        
        public static string StrFitPage {
            get {
                return ResourceManager.GetString("StrFitPage", drr);
            }
        }
        
        public static string StrFitToWindow {
            get {
                return ResourceManager.GetString("StrFitToWindow", drr);
            }
        }
        
        public static string StrFitVisible {
            get {
                return ResourceManager.GetString("StrFitVisible", drr);
            }
        }
        
        public static string StrFitWidth {
            get {
                return ResourceManager.GetString("StrFitWidth", drr);
            }
        }
        
        public static string StrFlattening {
            get {
                return ResourceManager.GetString("StrFlattening", drr);
            }
        }
        
        public static string StrFly {
            get {
                return ResourceManager.GetString("StrFly", drr);
            }
        }
        
        public static string StrFolderNameColon {
            get {
                return ResourceManager.GetString("StrFolderNameColon", drr);
            }
        }
        
        public static string StrFontIssues {
            get {
                return ResourceManager.GetString("StrFontIssues", drr);
            }
        }
        
        public static string StrFormat {
            get {
                return ResourceManager.GetString("StrFormat", drr);
            }
        }
        
        public static string StrFormField {
            get {
                return ResourceManager.GetString("StrFormField", drr);
            }
        }
        
        public static string StrFormFieldHasANeedAppearancesFlagOn {
            get {
                return ResourceManager.GetString("StrFormFieldHasANeedAppearancesFlagOn", drr);
            }
        }
        
        public static string StrFormula {
            get {
                return ResourceManager.GetString("StrFormula", drr);
            }
        }
        
        public static string StrFormulaAverage {
            get {
                return ResourceManager.GetString("StrFormulaAverage", drr);
            }
        }
        
        public static string StrFormulaProduct {
            get {
                return ResourceManager.GetString("StrFormulaProduct", drr);
            }
        }
        
        public static string StrFormulaSum {
            get {
                return ResourceManager.GetString("StrFormulaSum", drr);
            }
        }
        
        public static string StrFromClipboard {
            get {
                return ResourceManager.GetString("StrFromClipboard", drr);
            }
        }
        
        public static string StrFromDisk {
            get {
                return ResourceManager.GetString("StrFromDisk", drr);
            }
        }
        
        public static string StrFront {
            get {
                return ResourceManager.GetString("StrFront", drr);
            }
        }
        
        public static string StrFullScreen {
            get {
                return ResourceManager.GetString("StrFullScreen", drr);
            }
        }
        
        public static string StrFunctions {
            get {
                return ResourceManager.GetString("StrFunctions", drr);
            }
        }
        
        public static string StrGeneratingCSVSummary {
            get {
                return ResourceManager.GetString("StrGeneratingCSVSummary", drr);
            }
        }
        
        public static string StrGeneratingPDFSummary {
            get {
                return ResourceManager.GetString("StrGeneratingPDFSummary", drr);
            }
        }
        
        public static string StrGeneratingPrintSummary {
            get {
                return ResourceManager.GetString("StrGeneratingPrintSummary", drr);
            }
        }
        
        public static string StrGeneratingSummary {
            get {
                return ResourceManager.GetString("StrGeneratingSummary", drr);
            }
        }
        
        public static string StrGeneratingXMLSummary {
            get {
                return ResourceManager.GetString("StrGeneratingXMLSummary", drr);
            }
        }
        
        public static string StrGraphicStateResourceIssues {
            get {
                return ResourceManager.GetString("StrGraphicStateResourceIssues", drr);
            }
        }
        
        public static string StrGrayOut {
            get {
                return ResourceManager.GetString("StrGrayOut", drr);
            }
        }
        
        public static string StrHeaderInitialize {
            get {
                return ResourceManager.GetString("StrHeaderInitialize", drr);
            }
        }
        
        public static string StrHeadlampLights {
            get {
                return ResourceManager.GetString("StrHeadlampLights", drr);
            }
        }
        
        public static string StrHeight {
            get {
                return ResourceManager.GetString("StrHeight", drr);
            }
        }
        
        public static string StrHiddenWireframe {
            get {
                return ResourceManager.GetString("StrHiddenWireframe", drr);
            }
        }
        
        public static string StrHide {
            get {
                return ResourceManager.GetString("StrHide", drr);
            }
        }
        
        public static string StrHide3DHoverToolbar {
            get {
                return ResourceManager.GetString("StrHide3DHoverToolbar", drr);
            }
        }
        
        public static string StrHideCrossSection {
            get {
                return ResourceManager.GetString("StrHideCrossSection", drr);
            }
        }
        
        public static string StrHideMarkups {
            get {
                return ResourceManager.GetString("StrHideMarkups", drr);
            }
        }
        
        public static string StrHideSectionBox {
            get {
                return ResourceManager.GetString("StrHideSectionBox", drr);
            }
        }
        
        public static string StrHideToolbar {
            get {
                return ResourceManager.GetString("StrHideToolbar", drr);
            }
        }
        
        public static string StrHighlight {
            get {
                return ResourceManager.GetString("StrHighlight", drr);
            }
        }
        
        public static string StrHome {
            get {
                return ResourceManager.GetString("StrHome", drr);
            }
        }
        
        public static string StrHyperlink {
            get {
                return ResourceManager.GetString("StrHyperlink", drr);
            }
        }
        
        public static string StrHyperLinkNotValid {
            get {
                return ResourceManager.GetString("StrHyperLinkNotValid", drr);
            }
        }
        
        public static string StrHyperLinkRemoved {
            get {
                return ResourceManager.GetString("StrHyperLinkRemoved", drr);
            }
        }
        
        public static string StrIllustration {
            get {
                return ResourceManager.GetString("StrIllustration", drr);
            }
        }
        
        public static string StrImageEditOpenDialogFileFilter {
            get {
                return ResourceManager.GetString("StrImageEditOpenDialogFileFilter", drr);
            }
        }
        
        public static string StrImportComments {
            get {
                return ResourceManager.GetString("StrImportComments", drr);
            }
        }
        
        public static string StrImportFDF {
            get {
                return ResourceManager.GetString("StrImportFDF", drr);
            }
        }
        
        public static string StrImportUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrImportUserDefinedColumns", drr);
            }
        }
        
        public static string StrInboundCount {
            get {
                return ResourceManager.GetString("StrInboundCount", drr);
            }
        }
        
        public static string StrInch {
            get {
                return ResourceManager.GetString("StrInch", drr);
            }
        }
        
        public static string StrInches {
            get {
                return ResourceManager.GetString("StrInches", drr);
            }
        }
        
        public static string StrIncorrectPassword {
            get {
                return ResourceManager.GetString("StrIncorrectPassword", drr);
            }
        }
        
        public static string StrIncreaseThumbnailSize {
            get {
                return ResourceManager.GetString("StrIncreaseThumbnailSize", drr);
            }
        }
        
        public static string StrInitializeCustomColumns {
            get {
                return ResourceManager.GetString("StrInitializeCustomColumns", drr);
            }
        }
        
        public static string StrInitializing {
            get {
                return ResourceManager.GetString("StrInitializing", drr);
            }
        }
        
        public static string StrInlineImageColorIssues {
            get {
                return ResourceManager.GetString("StrInlineImageColorIssues", drr);
            }
        }
        
        public static string StrInlineImageInterpolationIssues {
            get {
                return ResourceManager.GetString("StrInlineImageInterpolationIssues", drr);
            }
        }
        
        public static string StrInsert3DPDFPage {
            get {
                return ResourceManager.GetString("StrInsert3DPDFPage", drr);
            }
        }
        
        public static string StrInsertPages {
            get {
                return ResourceManager.GetString("StrInsertPages", drr);
            }
        }
        
        public static string StrInto {
            get {
                return ResourceManager.GetString("StrInto", drr);
            }
        }
        
        public static string StrInvalidCharacterSave {
            get {
                return ResourceManager.GetString("StrInvalidCharacterSave", drr);
            }
        }
        
        public static string StrInvalidDestination {
            get {
                return ResourceManager.GetString("StrInvalidDestination", drr);
            }
        }
        
        public static string StrInvalidName {
            get {
                return ResourceManager.GetString("StrInvalidName", drr);
            }
        }
        
        public static string StrInvalidOpenAction {
            get {
                return ResourceManager.GetString("StrInvalidOpenAction", drr);
            }
        }
        
        public static string StrInvalidSearches {
            get {
                return ResourceManager.GetString("StrInvalidSearches", drr);
            }
        }
        
        public static string StrInvalidSearchLocations {
            get {
                return ResourceManager.GetString("StrInvalidSearchLocations", drr);
            }
        }
        
        public static string StrInvalidSyntax {
            get {
                return ResourceManager.GetString("StrInvalidSyntax", drr);
            }
        }
        
        public static string StrIOActive {
            get {
                return ResourceManager.GetString("StrIOActive", drr);
            }
        }
        
        public static string StrIsLockedByAnotherProgramUnableToSave {
            get {
                return ResourceManager.GetString("StrIsLockedByAnotherProgramUnableToSave", drr);
            }
        }
        
        public static string StrIso {
            get {
                return ResourceManager.GetString("StrIso", drr);
            }
        }
        
        public static string StrIsolate {
            get {
                return ResourceManager.GetString("StrIsolate", drr);
            }
        }
        
        public static string StrIsolatePart {
            get {
                return ResourceManager.GetString("StrIsolatePart", drr);
            }
        }
        
        public static string StrIsProtectedPleaseEnterAPassword {
            get {
                return ResourceManager.GetString("StrIsProtectedPleaseEnterAPassword", drr);
            }
        }
        
        public static string StrIssuesVerifingPDFA {
            get {
                return ResourceManager.GetString("StrIssuesVerifingPDFA", drr);
            }
        }
        
        public static string StrJavaScript {
            get {
                return ResourceManager.GetString("StrJavaScript", drr);
            }
        }
        
        public static string StrLabel {
            get {
                return ResourceManager.GetString("StrLabel", drr);
            }
        }
        
        public static string StrLarge {
            get {
                return ResourceManager.GetString("StrLarge", drr);
            }
        }
        
        public static string StrLayer {
            get {
                return ResourceManager.GetString("StrLayer", drr);
            }
        }
        
        public static string StrLayersFlattened {
            get {
                return ResourceManager.GetString("StrLayersFlattened", drr);
            }
        }
        
        public static string StrLayersPlusPage {
            get {
                return ResourceManager.GetString("StrLayersPlusPage", drr);
            }
        }
        
        public static string StrLayersUsed {
            get {
                return ResourceManager.GetString("StrLayersUsed", drr);
            }
        }
        
        public static string StrLeft {
            get {
                return ResourceManager.GetString("StrLeft", drr);
            }
        }
        
        public static string StrLength {
            get {
                return ResourceManager.GetString("StrLength", drr);
            }
        }
        
        public static string StrLengthMeasurementProperties {
            get {
                return ResourceManager.GetString("StrLengthMeasurementProperties", drr);
            }
        }
        
        public static string StrLighting {
            get {
                return ResourceManager.GetString("StrLighting", drr);
            }
        }
        
        public static string StrLine {
            get {
                return ResourceManager.GetString("StrLine", drr);
            }
        }
        
        public static string StrLineCompDash {
            get {
                return ResourceManager.GetString("StrLineCompDash", drr);
            }
        }
        
        public static string StrLineCompDot {
            get {
                return ResourceManager.GetString("StrLineCompDot", drr);
            }
        }
        
        public static string StrLineCompSpace {
            get {
                return ResourceManager.GetString("StrLineCompSpace", drr);
            }
        }
        
        public static string StrLineCompText {
            get {
                return ResourceManager.GetString("StrLineCompText", drr);
            }
        }
        
        public static string StrLineCompVector {
            get {
                return ResourceManager.GetString("StrLineCompVector", drr);
            }
        }
        
        public static string StrLineNumber {
            get {
                return ResourceManager.GetString("StrLineNumber", drr);
            }
        }
        
        public static string StrLoading {
            get {
                return ResourceManager.GetString("StrLoading", drr);
            }
        }
        
        public static string StrLoadingModel {
            get {
                return ResourceManager.GetString("StrLoadingModel", drr);
            }
        }
        
        public static string StrLocation {
            get {
                return ResourceManager.GetString("StrLocation", drr);
            }
        }
        
        public static string StrLock {
            get {
                return ResourceManager.GetString("StrLock", drr);
            }
        }
        
        public static string StrLocked {
            get {
                return ResourceManager.GetString("StrLocked", drr);
            }
        }
        
        public static string StrLoggedIn {
            get {
                return ResourceManager.GetString("StrLoggedIn", drr);
            }
        }
        
        public static string StrLoggedOut {
            get {
                return ResourceManager.GetString("StrLoggedOut", drr);
            }
        }
        
        public static string StrLookUp {
            get {
                return ResourceManager.GetString("StrLookUp", drr);
            }
        }
        
        public static string StrLZWCompressionUsed {
            get {
                return ResourceManager.GetString("StrLZWCompressionUsed", drr);
            }
        }
        
        public static string StrMaintainedCount {
            get {
                return ResourceManager.GetString("StrMaintainedCount", drr);
            }
        }
        
        public static string StrMaintainExisting {
            get {
                return ResourceManager.GetString("StrMaintainExisting", drr);
            }
        }
        
        public static string StrManageViews {
            get {
                return ResourceManager.GetString("StrManageViews", drr);
            }
        }
        
        public static string StrManualFeed {
            get {
                return ResourceManager.GetString("StrManualFeed", drr);
            }
        }
        
        public static string StrMarkTextForRedaction {
            get {
                return ResourceManager.GetString("StrMarkTextForRedaction", drr);
            }
        }
        
        public static string StrMarkup {
            get {
                return ResourceManager.GetString("StrMarkup", drr);
            }
        }
        
        public static string StrMarkupIndicators {
            get {
                return ResourceManager.GetString("StrMarkupIndicators", drr);
            }
        }
        
        public static string StrMarkupPhotoFilenamePreview {
            get {
                return ResourceManager.GetString("StrMarkupPhotoFilenamePreview", drr);
            }
        }
        
        public static string StrMarkups {
            get {
                return ResourceManager.GetString("StrMarkups", drr);
            }
        }
        
        public static string StrMarkupsAndTotals {
            get {
                return ResourceManager.GetString("StrMarkupsAndTotals", drr);
            }
        }
        
        public static string StrMarkupsFillInFormsAndDigitalSignatures {
            get {
                return ResourceManager.GetString("StrMarkupsFillInFormsAndDigitalSignatures", drr);
            }
        }
        
        public static string StrMarkupSummary {
            get {
                return ResourceManager.GetString("StrMarkupSummary", drr);
            }
        }
        
        public static string StrMarkupView {
            get {
                return ResourceManager.GetString("StrMarkupView", drr);
            }
        }
        
        public static string StrMeasurement {
            get {
                return ResourceManager.GetString("StrMeasurement", drr);
            }
        }
        
        public static string StrMedium {
            get {
                return ResourceManager.GetString("StrMedium", drr);
            }
        }
        
        public static string StrMessage {
            get {
                return ResourceManager.GetString("StrMessage", drr);
            }
        }
        
        public static string StrMetadataAuthorMismatch {
            get {
                return ResourceManager.GetString("StrMetadataAuthorMismatch", drr);
            }
        }
        
        public static string StrMetadataCreateDateMismatch {
            get {
                return ResourceManager.GetString("StrMetadataCreateDateMismatch", drr);
            }
        }
        
        public static string StrMetadataCreatorMismatch {
            get {
                return ResourceManager.GetString("StrMetadataCreatorMismatch", drr);
            }
        }
        
        public static string StrMetadataDateMismatch {
            get {
                return ResourceManager.GetString("StrMetadataDateMismatch", drr);
            }
        }
        
        public static string StrMetadataKeywordsMismatch {
            get {
                return ResourceManager.GetString("StrMetadataKeywordsMismatch", drr);
            }
        }
        
        public static string StrMetadataModifyDateMismatch {
            get {
                return ResourceManager.GetString("StrMetadataModifyDateMismatch", drr);
            }
        }
        
        public static string StrMetadataProducerMismatch {
            get {
                return ResourceManager.GetString("StrMetadataProducerMismatch", drr);
            }
        }
        
        public static string StrMetadataSubjectMismatch {
            get {
                return ResourceManager.GetString("StrMetadataSubjectMismatch", drr);
            }
        }
        
        public static string StrMetadataTitleMismatch {
            get {
                return ResourceManager.GetString("StrMetadataTitleMismatch", drr);
            }
        }
        
        public static string StrMethodNotSupported {
            get {
                return ResourceManager.GetString("StrMethodNotSupported", drr);
            }
        }
        
        public static string StrMillimeters {
            get {
                return ResourceManager.GetString("StrMillimeters", drr);
            }
        }
        
        public static string StrMinus {
            get {
                return ResourceManager.GetString("StrMinus", drr);
            }
        }
        
        public static string StrModel {
            get {
                return ResourceManager.GetString("StrModel", drr);
            }
        }
        
        public static string StrModified {
            get {
                return ResourceManager.GetString("StrModified", drr);
            }
        }
        
        public static string StrModifyColumn {
            get {
                return ResourceManager.GetString("StrModifyColumn", drr);
            }
        }
        
        public static string StrModifyCustomWord {
            get {
                return ResourceManager.GetString("StrModifyCustomWord", drr);
            }
        }
        
        public static string StrMore {
            get {
                return ResourceManager.GetString("StrMore", drr);
            }
        }
        
        public static string StrMoveMarkups {
            get {
                return ResourceManager.GetString("StrMoveMarkups", drr);
            }
        }
        
        public static string StrMsgAutoCompleteWordAlreadyDefined {
            get {
                return ResourceManager.GetString("StrMsgAutoCompleteWordAlreadyDefined", drr);
            }
        }
        
        public static string StrMultipleFilesFound {
            get {
                return ResourceManager.GetString("StrMultipleFilesFound", drr);
            }
        }
        
        public static string StrMultipleFoldersSelected {
            get {
                return ResourceManager.GetString("StrMultipleFoldersSelected", drr);
            }
        }
        
        public static string StrMyComputer {
            get {
                return ResourceManager.GetString("StrMyComputer", drr);
            }
        }
        
        public static string StrName {
            get {
                return ResourceManager.GetString("StrName", drr);
            }
        }
        
        public static string StrNeverRaster {
            get {
                return ResourceManager.GetString("StrNeverRaster", drr);
            }
        }
        
        public static string StrNew3DPDF {
            get {
                return ResourceManager.GetString("StrNew3DPDF", drr);
            }
        }
        
        public static string StrNewConfiguration {
            get {
                return ResourceManager.GetString("StrNewConfiguration", drr);
            }
        }
        
        public static string StrNewCustomWord {
            get {
                return ResourceManager.GetString("StrNewCustomWord", drr);
            }
        }
        
        public static string StrNewDocument {
            get {
                return ResourceManager.GetString("StrNewDocument", drr);
            }
        }
        
        public static string StrNewFolder {
            get {
                return ResourceManager.GetString("StrNewFolder", drr);
            }
        }
        
        public static string StrNewLayer {
            get {
                return ResourceManager.GetString("StrNewLayer", drr);
            }
        }
        
        public static string StrNewLayerConfiguration {
            get {
                return ResourceManager.GetString("StrNewLayerConfiguration", drr);
            }
        }
        
        public static string StrNewPackage {
            get {
                return ResourceManager.GetString("StrNewPackage", drr);
            }
        }
        
        public static string StrNewsUpdatesCurrentlyUnavailable {
            get {
                return ResourceManager.GetString("StrNewsUpdatesCurrentlyUnavailable", drr);
            }
        }
        
        public static string StrNewVersionFoundQuestion {
            get {
                return ResourceManager.GetString("StrNewVersionFoundQuestion", drr);
            }
        }
        
        public static string StrNewView {
            get {
                return ResourceManager.GetString("StrNewView", drr);
            }
        }
        
        public static string StrNext {
            get {
                return ResourceManager.GetString("StrNext", drr);
            }
        }
        
        public static string StrNightLights {
            get {
                return ResourceManager.GetString("StrNightLights", drr);
            }
        }
        
        public static string StrNo {
            get {
                return ResourceManager.GetString("StrNo", drr);
            }
        }
        
        public static string StrNoChangesAllowed {
            get {
                return ResourceManager.GetString("StrNoChangesAllowed", drr);
            }
        }
        
        public static string StrNoDevicesWereFound {
            get {
                return ResourceManager.GetString("StrNoDevicesWereFound", drr);
            }
        }
        
        public static string StrNoLights {
            get {
                return ResourceManager.GetString("StrNoLights", drr);
            }
        }
        
        public static string StrNone {
            get {
                return ResourceManager.GetString("StrNone", drr);
            }
        }
        
        public static string StrNoPrintersWhereFound {
            get {
                return ResourceManager.GetString("StrNoPrintersWhereFound", drr);
            }
        }
        
        public static string StrNotAvailable {
            get {
                return ResourceManager.GetString("StrNotAvailable", drr);
            }
        }
        
        public static string StrNoToner {
            get {
                return ResourceManager.GetString("StrNoToner", drr);
            }
        }
        
        public static string StrNumber {
            get {
                return ResourceManager.GetString("StrNumber", drr);
            }
        }
        
        public static string StrNumericCurrency {
            get {
                return ResourceManager.GetString("StrNumericCurrency", drr);
            }
        }
        
        public static string StrNumericNormal {
            get {
                return ResourceManager.GetString("StrNumericNormal", drr);
            }
        }
        
        public static string StrNumericPercentage {
            get {
                return ResourceManager.GetString("StrNumericPercentage", drr);
            }
        }
        
        public static string StrObjIndexHeaderInvalid {
            get {
                return ResourceManager.GetString("StrObjIndexHeaderInvalid", drr);
            }
        }
        
        public static string StrOdd {
            get {
                return ResourceManager.GetString("StrOdd", drr);
            }
        }
        
        public static string StrOf {
            get {
                return ResourceManager.GetString("StrOf", drr);
            }
        }
        
        public static string StrOff {
            get {
                return ResourceManager.GetString("StrOff", drr);
            }
        }
        
        public static string StrOffline {
            get {
                return ResourceManager.GetString("StrOffline", drr);
            }
        }
        
        public static string StrOK {
            get {
                return ResourceManager.GetString("StrOK", drr);
            }
        }
        
        public static string StrOn {
            get {
                return ResourceManager.GetString("StrOn", drr);
            }
        }
        
        public static string StrOpenAll {
            get {
                return ResourceManager.GetString("StrOpenAll", drr);
            }
        }
        
        public static string StrOpenDocument {
            get {
                return ResourceManager.GetString("StrOpenDocument", drr);
            }
        }
        
        public static string StrOpenFileAttachment {
            get {
                return ResourceManager.GetString("StrOpenFileAttachment", drr);
            }
        }
        
        public static string StrOpenFileReadOnly {
            get {
                return ResourceManager.GetString("StrOpenFileReadOnly", drr);
            }
        }
        
        public static string StrOpenFromDisk {
            get {
                return ResourceManager.GetString("StrOpenFromDisk", drr);
            }
        }
        
        public static string StrOpening {
            get {
                return ResourceManager.GetString("StrOpening", drr);
            }
        }
        
        public static string StrOpenInNewTab {
            get {
                return ResourceManager.GetString("StrOpenInNewTab", drr);
            }
        }
        
        public static string StrOpenPDFToMarkup {
            get {
                return ResourceManager.GetString("StrOpenPDFToMarkup", drr);
            }
        }
        
        public static string StrOperatingSystem {
            get {
                return ResourceManager.GetString("StrOperatingSystem", drr);
            }
        }
        
        public static string StrOptions {
            get {
                return ResourceManager.GetString("StrOptions", drr);
            }
        }
        
        public static string StrOriginal {
            get {
                return ResourceManager.GetString("StrOriginal", drr);
            }
        }
        
        public static string StrOutboundCount {
            get {
                return ResourceManager.GetString("StrOutboundCount", drr);
            }
        }
        
        public static string StrOutOfMemory {
            get {
                return ResourceManager.GetString("StrOutOfMemory", drr);
            }
        }
        
        public static string StrOutputBinFull {
            get {
                return ResourceManager.GetString("StrOutputBinFull", drr);
            }
        }
        
        public static string StrOverriteSettingsQuestion {
            get {
                return ResourceManager.GetString("StrOverriteSettingsQuestion", drr);
            }
        }
        
        public static string StrOverwrite {
            get {
                return ResourceManager.GetString("StrOverwrite", drr);
            }
        }
        
        public static string StrOverwriteExisting {
            get {
                return ResourceManager.GetString("StrOverwriteExisting", drr);
            }
        }
        
        public static string StrOverwriteExitingFileQuestion {
            get {
                return ResourceManager.GetString("StrOverwriteExitingFileQuestion", drr);
            }
        }
        
        public static string StrOverwriteExitingFileQuestionSharePoint {
            get {
                return ResourceManager.GetString("StrOverwriteExitingFileQuestionSharePoint", drr);
            }
        }
        
        public static string StrOverwriteExitingFileQuestionSharePoint2 {
            get {
                return ResourceManager.GetString("StrOverwriteExitingFileQuestionSharePoint2", drr);
            }
        }
        
        public static string StrPackage {
            get {
                return ResourceManager.GetString("StrPackage", drr);
            }
        }
        
        public static string StrPackageHome {
            get {
                return ResourceManager.GetString("StrPackageHome", drr);
            }
        }
        
        public static string StrPackageMoveFiles {
            get {
                return ResourceManager.GetString("StrPackageMoveFiles", drr);
            }
        }
        
        public static string StrPackageUpdateFile {
            get {
                return ResourceManager.GetString("StrPackageUpdateFile", drr);
            }
        }
        
        public static string StrPage {
            get {
                return ResourceManager.GetString("StrPage", drr);
            }
        }
        
        public static string StrPageColorIssues {
            get {
                return ResourceManager.GetString("StrPageColorIssues", drr);
            }
        }
        
        public static string StrPageIndex {
            get {
                return ResourceManager.GetString("StrPageIndex", drr);
            }
        }
        
        public static string StrPageNumberTooBig {
            get {
                return ResourceManager.GetString("StrPageNumberTooBig", drr);
            }
        }
        
        public static string StrPageOnly {
            get {
                return ResourceManager.GetString("StrPageOnly", drr);
            }
        }
        
        public static string StrPageOptionalContentIssues {
            get {
                return ResourceManager.GetString("StrPageOptionalContentIssues", drr);
            }
        }
        
        public static string StrPageOptionalContentRemoved {
            get {
                return ResourceManager.GetString("StrPageOptionalContentRemoved", drr);
            }
        }
        
        public static string StrPagePunt {
            get {
                return ResourceManager.GetString("StrPagePunt", drr);
            }
        }
        
        public static string StrPageRange {
            get {
                return ResourceManager.GetString("StrPageRange", drr);
            }
        }
        
        public static string StrPageRangeNoBatch {
            get {
                return ResourceManager.GetString("StrPageRangeNoBatch", drr);
            }
        }
        
        public static string StrPageSet {
            get {
                return ResourceManager.GetString("StrPageSet", drr);
            }
        }
        
        public static string StrPageSetAddFiles {
            get {
                return ResourceManager.GetString("StrPageSetAddFiles", drr);
            }
        }
        
        public static string StrPageSetClose {
            get {
                return ResourceManager.GetString("StrPageSetClose", drr);
            }
        }
        
        public static string StrPageSetFileExt {
            get {
                return ResourceManager.GetString("StrPageSetFileExt", drr);
            }
        }
        
        public static string StrPageSetModify {
            get {
                return ResourceManager.GetString("StrPageSetModify", drr);
            }
        }
        
        public static string StrPageSetNew {
            get {
                return ResourceManager.GetString("StrPageSetNew", drr);
            }
        }
        
        public static string StrPageSetNewFileName {
            get {
                return ResourceManager.GetString("StrPageSetNewFileName", drr);
            }
        }
        
        public static string StrPageSetOpen {
            get {
                return ResourceManager.GetString("StrPageSetOpen", drr);
            }
        }
        
        public static string StrPageSetPreferences {
            get {
                return ResourceManager.GetString("StrPageSetPreferences", drr);
            }
        }
        
        public static string StrPageSetPrint {
            get {
                return ResourceManager.GetString("StrPageSetPrint", drr);
            }
        }
        
        public static string StrPageSetRemoveFiles {
            get {
                return ResourceManager.GetString("StrPageSetRemoveFiles", drr);
            }
        }
        
        public static string StrPageSetRemoveFilesQuestion {
            get {
                return ResourceManager.GetString("StrPageSetRemoveFilesQuestion", drr);
            }
        }
        
        public static string StrPageSetSave {
            get {
                return ResourceManager.GetString("StrPageSetSave", drr);
            }
        }
        
        public static string StrPageSetSaveAs {
            get {
                return ResourceManager.GetString("StrPageSetSaveAs", drr);
            }
        }
        
        public static string StrPageShaderErrors {
            get {
                return ResourceManager.GetString("StrPageShaderErrors", drr);
            }
        }
        
        public static string StrPagesPanelPlusPage {
            get {
                return ResourceManager.GetString("StrPagesPanelPlusPage", drr);
            }
        }
        
        public static string StrPagesWithoutText {
            get {
                return ResourceManager.GetString("StrPagesWithoutText", drr);
            }
        }
        
        public static string StrPageUnsupportedShaderErrors {
            get {
                return ResourceManager.GetString("StrPageUnsupportedShaderErrors", drr);
            }
        }
        
        public static string StrPan {
            get {
                return ResourceManager.GetString("StrPan", drr);
            }
        }
        
        public static string StrPaperJam {
            get {
                return ResourceManager.GetString("StrPaperJam", drr);
            }
        }
        
        public static string StrPaperOut {
            get {
                return ResourceManager.GetString("StrPaperOut", drr);
            }
        }
        
        public static string StrPaperProblem {
            get {
                return ResourceManager.GetString("StrPaperProblem", drr);
            }
        }
        
        public static string StrPartRenderMode {
            get {
                return ResourceManager.GetString("StrPartRenderMode", drr);
            }
        }
        
        public static string StrPassword {
            get {
                return ResourceManager.GetString("StrPassword", drr);
            }
        }
        
        public static string StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff {
            get {
                return ResourceManager.GetString("StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff", drr);
            }
        }
        
        public static string StrPaste {
            get {
                return ResourceManager.GetString("StrPaste", drr);
            }
        }
        
        public static string StrPasteFormatted {
            get {
                return ResourceManager.GetString("StrPasteFormatted", drr);
            }
        }
        
        public static string StrPaused {
            get {
                return ResourceManager.GetString("StrPaused", drr);
            }
        }
        
        public static string StrPDFA1B {
            get {
                return ResourceManager.GetString("StrPDFA1B", drr);
            }
        }
        
        public static string StrPDFAAnnotationHasTransparency {
            get {
                return ResourceManager.GetString("StrPDFAAnnotationHasTransparency", drr);
            }
        }
        
        public static string StrPDFAContainsFontEmbeddingRestrictions {
            get {
                return ResourceManager.GetString("StrPDFAContainsFontEmbeddingRestrictions", drr);
            }
        }
        
        public static string StrPDFACouldNotEmbedFont {
            get {
                return ResourceManager.GetString("StrPDFACouldNotEmbedFont", drr);
            }
        }
        
        public static string StrPDFACouldNotRepairFont {
            get {
                return ResourceManager.GetString("StrPDFACouldNotRepairFont", drr);
            }
        }
        
        public static string StrPDFAErrorCanNotConvertRemoteDocs {
            get {
                return ResourceManager.GetString("StrPDFAErrorCanNotConvertRemoteDocs", drr);
            }
        }
        
        public static string StrPDFAFontCannotCreateCharSet {
            get {
                return ResourceManager.GetString("StrPDFAFontCannotCreateCharSet", drr);
            }
        }
    }
}
