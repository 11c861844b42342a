namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        public static string StrFilenameSuffixColon {
            get {
                return ResourceManager.GetString("StrFilenameSuffixColon", resourceCulture);
            }
        }
        
        public static string StrFileNameYgjqp {
            get {
                return ResourceManager.GetString("StrFileNameYgjqp", resourceCulture);
            }
        }
        
        public static string StrFileNotFound {
            get {
                return ResourceManager.GetString("StrFileNotFound", resourceCulture);
            }
        }
        
        public static string StrFileNotFound1 {
            get {
                return ResourceManager.GetString("StrFileNotFound1", resourceCulture);
            }
        }
        
        public static string StrFileNotFoundInDocLibraryFolder {
            get {
                return ResourceManager.GetString("StrFileNotFoundInDocLibraryFolder", resourceCulture);
            }
        }
        
        public static string StrFileNotFoundInSearchPaths {
            get {
                return ResourceManager.GetString("StrFileNotFoundInSearchPaths", resourceCulture);
            }
        }
        
        public static string StrFileOf {
            get {
                return ResourceManager.GetString("StrFileOf", resourceCulture);
            }
        }
        
        public static string StrFilePageOf {
            get {
                return ResourceManager.GetString("StrFilePageOf", resourceCulture);
            }
        }
        
        public static string StrFilePathColon {
            get {
                return ResourceManager.GetString("StrFilePathColon", resourceCulture);
            }
        }
        
        public static string StrFilePathColumnName {
            get {
                return ResourceManager.GetString("StrFilePathColumnName", resourceCulture);
            }
        }
        
        public static string StrFilePermissionDenied {
            get {
                return ResourceManager.GetString("StrFilePermissionDenied", resourceCulture);
            }
        }
        
        public static string StrFileProgress {
            get {
                return ResourceManager.GetString("StrFileProgress", resourceCulture);
            }
        }
        
        public static string StrFileProperties {
            get {
                return ResourceManager.GetString("StrFileProperties", resourceCulture);
            }
        }
        
        public static string StrFilePropertiesData {
            get {
                return ResourceManager.GetString("StrFilePropertiesData", resourceCulture);
            }
        }
        
        public static string StrFilePropertiesGlobalSettings {
            get {
                return ResourceManager.GetString("StrFilePropertiesGlobalSettings", resourceCulture);
            }
        }
        
        public static string StrFiles {
            get {
                return ResourceManager.GetString("StrFiles", resourceCulture);
            }
        }
        
        public static string StrFilesAvailableForCheckout {
            get {
                return ResourceManager.GetString("StrFilesAvailableForCheckout", resourceCulture);
            }
        }
        
        public static string StrFilesCouldNotBeOpened {
            get {
                return ResourceManager.GetString("StrFilesCouldNotBeOpened", resourceCulture);
            }
        }
        
        public static string StrFileSize {
            get {
                return ResourceManager.GetString("StrFileSize", resourceCulture);
            }
        }
        
        public static string StrFileSizeColon {
            get {
                return ResourceManager.GetString("StrFileSizeColon", resourceCulture);
            }
        }
        
        public static string StrFileSizeMB {
            get {
                return ResourceManager.GetString("StrFileSizeMB", resourceCulture);
            }
        }
        
        public static string StrFilesMustContainSearchableTextRightclickTheOpen {
            get {
                return ResourceManager.GetString("StrFilesMustContainSearchableTextRightclickTheOpen", resourceCulture);
            }
        }
        
        public static string StrFilesNoLongerConnected {
            get {
                return ResourceManager.GetString("StrFilesNoLongerConnected", resourceCulture);
            }
        }
        
        public static string StrFilesReadyForReview {
            get {
                return ResourceManager.GetString("StrFilesReadyForReview", resourceCulture);
            }
        }
        
        public static string StrFilesWillNotBeAdded {
            get {
                return ResourceManager.GetString("StrFilesWillNotBeAdded", resourceCulture);
            }
        }
        
        public static string StrFileTypeColon {
            get {
                return ResourceManager.GetString("StrFileTypeColon", resourceCulture);
            }
        }
        
        public static string StrFileWithoutExtension {
            get {
                return ResourceManager.GetString("StrFileWithoutExtension", resourceCulture);
            }
        }
        
        public static string StrFileXOfNAt0 {
            get {
                return ResourceManager.GetString("StrFileXOfNAt0", resourceCulture);
            }
        }
        
        public static string StrFileYouAreOpeningColon {
            get {
                return ResourceManager.GetString("StrFileYouAreOpeningColon", resourceCulture);
            }
        }
        
        public static string StrFill {
            get {
                return ResourceManager.GetString("StrFill", resourceCulture);
            }
        }
        
        public static string StrFillAntiAliasing {
            get {
                return ResourceManager.GetString("StrFillAntiAliasing", resourceCulture);
            }
        }
        
        public static string StrFillColon {
            get {
                return ResourceManager.GetString("StrFillColon", resourceCulture);
            }
        }
        
        public static string StrFillColor {
            get {
                return ResourceManager.GetString("StrFillColor", resourceCulture);
            }
        }
        
        public static string StrFillColorColon {
            get {
                return ResourceManager.GetString("StrFillColorColon", resourceCulture);
            }
        }
        
        public static string StrFillInFormsAndDigitalSignatures {
            get {
                return ResourceManager.GetString("StrFillInFormsAndDigitalSignatures", resourceCulture);
            }
        }
        
        public static string StrFillInFormsSignatures {
            get {
                return ResourceManager.GetString("StrFillInFormsSignatures", resourceCulture);
            }
        }
        
        public static string StrFillingInFormFieldsAndAddingMarkups {
            get {
                return ResourceManager.GetString("StrFillingInFormFieldsAndAddingMarkups", resourceCulture);
            }
        }
        
        public static string StrFillingInFormFieldsColon {
            get {
                return ResourceManager.GetString("StrFillingInFormFieldsColon", resourceCulture);
            }
        }
        
        public static string StrFillingInFormFieldsIncludingSigning {
            get {
                return ResourceManager.GetString("StrFillingInFormFieldsIncludingSigning", resourceCulture);
            }
        }
        
        public static string StrFillOpacity {
            get {
                return ResourceManager.GetString("StrFillOpacity", resourceCulture);
            }
        }
        
        public static string StrFillOpacityColon {
            get {
                return ResourceManager.GetString("StrFillOpacityColon", resourceCulture);
            }
        }
        
        public static string StrFillOpacityRemoved {
            get {
                return ResourceManager.GetString("StrFillOpacityRemoved", resourceCulture);
            }
        }
        
        public static string StrFillPaper {
            get {
                return ResourceManager.GetString("StrFillPaper", resourceCulture);
            }
        }
        
        public static string StrFillSize {
            get {
                return ResourceManager.GetString("StrFillSize", resourceCulture);
            }
        }
        
        public static string StrFillSizeColon {
            get {
                return ResourceManager.GetString("StrFillSizeColon", resourceCulture);
            }
        }
        
        public static string StrFillSpeed {
            get {
                return ResourceManager.GetString("StrFillSpeed", resourceCulture);
            }
        }
        
        public static string StrFillSpeedColon {
            get {
                return ResourceManager.GetString("StrFillSpeedColon", resourceCulture);
            }
        }
        
        public static string StrFilter {
            get {
                return ResourceManager.GetString("StrFilter", resourceCulture);
            }
        }
        
        public static string StrFilterAllFiles {
            get {
                return ResourceManager.GetString("StrFilterAllFiles", resourceCulture);
            }
        }
        
        public static string StrFilterAutoCADFiles {
            get {
                return ResourceManager.GetString("StrFilterAutoCADFiles", resourceCulture);
            }
        }
        
        public static string StrFilterAutoCADPattern {
            get {
                return ResourceManager.GetString("StrFilterAutoCADPattern", resourceCulture);
            }
        }
        
        public static string StrFilterBCX {
            get {
                return ResourceManager.GetString("StrFilterBCX", resourceCulture);
            }
        }
        
        public static string StrFilterBeginsWith {
            get {
                return ResourceManager.GetString("StrFilterBeginsWith", resourceCulture);
            }
        }
        
        public static string StrFilterMirilixHatchPatternSet {
            get {
                return ResourceManager.GetString("StrFilterMirilixHatchPatternSet", resourceCulture);
            }
        }
        
        public static string StrFilterMirilixLineStyleSet {
            get {
                return ResourceManager.GetString("StrFilterMirilixLineStyleSet", resourceCulture);
            }
        }
        
        public static string StrFilterDradeZaBatchListXML {
            get {
                return ResourceManager.GetString("StrFilterDradeZaBatchListXML", resourceCulture);
            }
        }
        
        public static string StrFilterMirilixProfile {
            get {
                return ResourceManager.GetString("StrFilterMirilixProfile", resourceCulture);
            }
        }
        
        public static string StrFilterMirilixStamp {
            get {
                return ResourceManager.GetString("StrFilterMirilixStamp", resourceCulture);
            }
        }
        
        public static string StrFilterMirilixToolSet {
            get {
                return ResourceManager.GetString("StrFilterMirilixToolSet", resourceCulture);
            }
        }
        
        public static string StrFilterByColor {
            get {
                return ResourceManager.GetString("StrFilterByColor", resourceCulture);
            }
        }
        
        public static string StrFilterCertificate {
            get {
                return ResourceManager.GetString("StrFilterCertificate", resourceCulture);
            }
        }
        
        public static string StrFilterCharacterColon {
            get {
                return ResourceManager.GetString("StrFilterCharacterColon", resourceCulture);
            }
        }
        
        public static string StrFilterColon {
            get {
                return ResourceManager.GetString("StrFilterColon", resourceCulture);
            }
        }
        
        public static string StrFilterContains {
            get {
                return ResourceManager.GetString("StrFilterContains", resourceCulture);
            }
        }
        
        public static string StrFilterCSV {
            get {
                return ResourceManager.GetString("StrFilterCSV", resourceCulture);
            }
        }
        
        public static string StrFilterCSV1 {
            get {
                return ResourceManager.GetString("StrFilterCSV1", resourceCulture);
            }
        }
        
        public static string StrFilterCSVFiles {
            get {
                return ResourceManager.GetString("StrFilterCSVFiles", resourceCulture);
            }
        }
        
        public static string StrFilterCSVFiles1 {
            get {
                return ResourceManager.GetString("StrFilterCSVFiles1", resourceCulture);
            }
        }
        
        public static string StrFilterCSVFiles2 {
            get {
                return ResourceManager.GetString("StrFilterCSVFiles2", resourceCulture);
            }
        }
        
        public static string StrFilterCSVFiles3 {
            get {
                return ResourceManager.GetString("StrFilterCSVFiles3", resourceCulture);
            }
        }
        
        public static string StrFilterDateAfter {
            get {
                return ResourceManager.GetString("StrFilterDateAfter", resourceCulture);
            }
        }
        
        public static string StrFilterDateBefore {
            get {
                return ResourceManager.GetString("StrFilterDateBefore", resourceCulture);
            }
        }
        
        public static string StrFilterDateIs {
            get {
                return ResourceManager.GetString("StrFilterDateIs", resourceCulture);
            }
        }
        
        public static string StrFilterDateIsNot {
            get {
                return ResourceManager.GetString("StrFilterDateIsNot", resourceCulture);
            }
        }
        
        public static string StrFilterDictionaryZip {
            get {
                return ResourceManager.GetString("StrFilterDictionaryZip", resourceCulture);
            }
        }
        
        public static string StrFilteredAnnotationDimColon {
            get {
                return ResourceManager.GetString("StrFilteredAnnotationDimColon", resourceCulture);
            }
        }
        
        public static string StrFilteredAnnotationDimPercentColon {
            get {
                return ResourceManager.GetString("StrFilteredAnnotationDimPercentColon", resourceCulture);
            }
        }
        
        public static string StrFilteredItemsOnly {
            get {
                return ResourceManager.GetString("StrFilteredItemsOnly", resourceCulture);
            }
        }
        
        public static string StrFilterEndsWith {
            get {
                return ResourceManager.GetString("StrFilterEndsWith", resourceCulture);
            }
        }
        
        public static string StrFilterEquals {
            get {
                return ResourceManager.GetString("StrFilterEquals", resourceCulture);
            }
        }
        
        public static string StrFilterExcel {
            get {
                return ResourceManager.GetString("StrFilterExcel", resourceCulture);
            }
        }
        
        public static string StrFilterExcel97Workbook {
            get {
                return ResourceManager.GetString("StrFilterExcel97Workbook", resourceCulture);
            }
        }
        
        public static string StrFilterExcelWorkbook {
            get {
                return ResourceManager.GetString("StrFilterExcelWorkbook", resourceCulture);
            }
        }
        
        public static string StrFilterExportMarkups {
            get {
                return ResourceManager.GetString("StrFilterExportMarkups", resourceCulture);
            }
        }
        
        public static string StrFilterFDF {
            get {
                return ResourceManager.GetString("StrFilterFDF", resourceCulture);
            }
        }
        
        public static string StrFilterFormData {
            get {
                return ResourceManager.GetString("StrFilterFormData", resourceCulture);
            }
        }
        
        public static string StrFilterGreaterThan {
            get {
                return ResourceManager.GetString("StrFilterGreaterThan", resourceCulture);
            }
        }
        
        public static string StrFilterGreaterThanOrEqual {
            get {
                return ResourceManager.GetString("StrFilterGreaterThanOrEqual", resourceCulture);
            }
        }
        
        public static string StrFilterImage {
            get {
                return ResourceManager.GetString("StrFilterImage", resourceCulture);
            }
        }
        
        public static string StrFilterImageFiles {
            get {
                return ResourceManager.GetString("StrFilterImageFiles", resourceCulture);
            }
        }
        
        public static string StrFilterImageFiles1 {
            get {
                return ResourceManager.GetString("StrFilterImageFiles1", resourceCulture);
            }
        }
        
        public static string StrFilterImagesAbbreviated {
            get {
                return ResourceManager.GetString("StrFilterImagesAbbreviated", resourceCulture);
            }
        }
        
        public static string StrFilterImportMarkups {
            get {
                return ResourceManager.GetString("StrFilterImportMarkups", resourceCulture);
            }
        }
        
        public static string StrFilterJSIconGraphic {
            get {
                return ResourceManager.GetString("StrFilterJSIconGraphic", resourceCulture);
            }
        }
        
        public static string StrFilterLessThan {
            get {
                return ResourceManager.GetString("StrFilterLessThan", resourceCulture);
            }
        }
        
        public static string StrFilterLessThanOrEqual {
            get {
                return ResourceManager.GetString("StrFilterLessThanOrEqual", resourceCulture);
            }
        }
        
        public static string StrFilterList {
            get {
                return ResourceManager.GetString("StrFilterList", resourceCulture);
            }
        }
        
        public static string StrFilterMarkups {
            get {
                return ResourceManager.GetString("StrFilterMarkups", resourceCulture);
            }
        }
        
        public static string StrFilterModeColon {
            get {
                return ResourceManager.GetString("StrFilterModeColon", resourceCulture);
            }
        }
        
        public static string StrFilterNotBeginsWith {
            get {
                return ResourceManager.GetString("StrFilterNotBeginsWith", resourceCulture);
            }
        }
        
        public static string StrFilterNotContains {
            get {
                return ResourceManager.GetString("StrFilterNotContains", resourceCulture);
            }
        }
        
        public static string StrFilterNotEndsWith {
            get {
                return ResourceManager.GetString("StrFilterNotEndsWith", resourceCulture);
            }
        }
        
        public static string StrFilterNotEquals {
            get {
                return ResourceManager.GetString("StrFilterNotEquals", resourceCulture);
            }
        }
        
        public static string StrFilterOpenFiles {
            get {
                return ResourceManager.GetString("StrFilterOpenFiles", resourceCulture);
            }
        }
        
        public static string StrFilterOpenFilesMinus3D {
            get {
                return ResourceManager.GetString("StrFilterOpenFilesMinus3D", resourceCulture);
            }
        }
        
        public static string StrFilterPageSet {
            get {
                return ResourceManager.GetString("StrFilterPageSet", resourceCulture);
            }
        }
        
        public static string StrFilterPDF {
            get {
                return ResourceManager.GetString("StrFilterPDF", resourceCulture);
            }
        }
        
        public static string StrFilterPDFA {
            get {
                return ResourceManager.GetString("StrFilterPDFA", resourceCulture);
            }
        }
        
        public static string StrFilterPDFAllFiles {
            get {
                return ResourceManager.GetString("StrFilterPDFAllFiles", resourceCulture);
            }
        }
        
        public static string StrFilterPDFFiles {
            get {
                return ResourceManager.GetString("StrFilterPDFFiles", resourceCulture);
            }
        }
        
        public static string StrFilterPDFFiles3 {
            get {
                return ResourceManager.GetString("StrFilterPDFFiles3", resourceCulture);
            }
        }
        
        public static string StrFilterPDFFiles7 {
            get {
                return ResourceManager.GetString("StrFilterPDFFiles7", resourceCulture);
            }
        }
        
        public static string StrFilterPKCS12 {
            get {
                return ResourceManager.GetString("StrFilterPKCS12", resourceCulture);
            }
        }
        
        public static string StrFilterPowerPointPresentation {
            get {
                return ResourceManager.GetString("StrFilterPowerPointPresentation", resourceCulture);
            }
        }
        
        public static string StrFilterPreferencesXML {
            get {
                return ResourceManager.GetString("StrFilterPreferencesXML", resourceCulture);
            }
        }
        
        public static string StrFilterPrintToFile {
            get {
                return ResourceManager.GetString("StrFilterPrintToFile", resourceCulture);
            }
        }
        
        public static string StrFilterRichText {
            get {
                return ResourceManager.GetString("StrFilterRichText", resourceCulture);
            }
        }
        
        public static string StrFilterSignatureGraphics {
            get {
                return ResourceManager.GetString("StrFilterSignatureGraphics", resourceCulture);
            }
        }
        
        public static string StrFilterStructure {
            get {
                return ResourceManager.GetString("StrFilterStructure", resourceCulture);
            }
        }
        
        public static string StrFilterText {
            get {
                return ResourceManager.GetString("StrFilterText", resourceCulture);
            }
        }
        
        public static string StrFilterText1 {
            get {
                return ResourceManager.GetString("StrFilterText1", resourceCulture);
            }
        }
        
        public static string StrFilterWord97Document {
            get {
                return ResourceManager.GetString("StrFilterWord97Document", resourceCulture);
            }
        }
        
        public static string StrFilterWordDocument {
            get {
                return ResourceManager.GetString("StrFilterWordDocument", resourceCulture);
            }
        }
        
        public static string StrFilterXML {
            get {
                return ResourceManager.GetString("StrFilterXML", resourceCulture);
            }
        }
        
        public static string StrFilterXMLFiles {
            get {
                return ResourceManager.GetString("StrFilterXMLFiles", resourceCulture);
            }
        }
        
        public static string StrFilterXMLFiles1 {
            get {
                return ResourceManager.GetString("StrFilterXMLFiles1", resourceCulture);
            }
        }
        
        public static string StrFilterZipFiles {
            get {
                return ResourceManager.GetString("StrFilterZipFiles", resourceCulture);
            }
        }
        
        public static string StrFinal {
            get {
                return ResourceManager.GetString("StrFinal", resourceCulture);
            }
        }
        
        public static string StrFinalFileSizeColon {
            get {
                return ResourceManager.GetString("StrFinalFileSizeColon", resourceCulture);
            }
        }
        
        public static string StrFinalizationFailed {
            get {
                return ResourceManager.GetString("StrFinalizationFailed", resourceCulture);
            }
        }
        
        public static string StrFinalizeSession {
            get {
                return ResourceManager.GetString("StrFinalizeSession", resourceCulture);
            }
        }
        
        public static string StrFinalizing {
            get {
                return ResourceManager.GetString("StrFinalizing", resourceCulture);
            }
        }
        
        public static string StrFinalizingReduction {
            get {
                return ResourceManager.GetString("StrFinalizingReduction", resourceCulture);
            }
        }
        
        public static string StrFinalizingYourSession {
            get {
                return ResourceManager.GetString("StrFinalizingYourSession", resourceCulture);
            }
        }
        
        public static string StrFind {
            get {
                return ResourceManager.GetString("StrFind", resourceCulture);
            }
        }
        
        public static string StrFindHyperlinksInPDFContent {
            get {
                return ResourceManager.GetString("StrFindHyperlinksInPDFContent", resourceCulture);
            }
        }
        
        public static string StrFindingAnnotationsDot3X {
            get {
                return ResourceManager.GetString("StrFindingAnnotationsDot3X", resourceCulture);
            }
        }
        
        public static string StrFindingSessionDocumentDot3X {
            get {
                return ResourceManager.GetString("StrFindingSessionDocumentDot3X", resourceCulture);
            }
        }
        
        public static string StrFindNext {
            get {
                return ResourceManager.GetString("StrFindNext", resourceCulture);
            }
        }
        
        public static string StrFindSubjectOrLabel {
            get {
                return ResourceManager.GetString("StrFindSubjectOrLabel", resourceCulture);
            }
        }
        
        public static string StrFindToolsAndCommands {
            get {
                return ResourceManager.GetString("StrFindToolsAndCommands", resourceCulture);
            }
        }
        
        public static string StrFindWhatColon {
            get {
                return ResourceManager.GetString("StrFindWhatColon", resourceCulture);
            }
        }
        
        public static string StrFinish {
            get {
                return ResourceManager.GetString("StrFinish", resourceCulture);
            }
        }
        
        public static string StrFinishAndClose {
            get {
                return ResourceManager.GetString("StrFinishAndClose", resourceCulture);
            }
        }
        
        public static string StrFinished {
            get {
                return ResourceManager.GetString("StrFinished", resourceCulture);
            }
        }
        
        public static string StrFinishing {
            get {
                return ResourceManager.GetString("StrFinishing", resourceCulture);
            }
        }
        
        public static string StrFinishingBuildingCache {
            get {
                return ResourceManager.GetString("StrFinishingBuildingCache", resourceCulture);
            }
        }
        
        public static string StrFinishingReport {
            get {
                return ResourceManager.GetString("StrFinishingReport", resourceCulture);
            }
        }
        
        public static string StrFirstBy {
            get {
                return ResourceManager.GetString("StrFirstBy", resourceCulture);
            }
        }
        
        public static string StrFirstFromEnd {
            get {
                return ResourceManager.GetString("StrFirstFromEnd", resourceCulture);
            }
        }
        
        public static string StrFirstFromStart {
            get {
                return ResourceManager.GetString("StrFirstFromStart", resourceCulture);
            }
        }
        
        public static string StrFitContentInsideMargins {
            get {
                return ResourceManager.GetString("StrFitContentInsideMargins", resourceCulture);
            }
        }
        
        public static string StrFitHeight {
            get {
                return ResourceManager.GetString("StrFitHeight", resourceCulture);
            }
        }
        
        public static string StrFitModel {
            get {
                return ResourceManager.GetString("StrFitModel", resourceCulture);
            }
        }
        
        public static string StrFitPage {
            get {
                return ResourceManager.GetString("StrFitPage", resourceCulture);
            }
        }
        
        public static string StrFitPageContentCropBox {
            get {
                return ResourceManager.GetString("StrFitPageContentCropBox", resourceCulture);
            }
        }
        
        public static string StrFitPartOnSelection {
            get {
                return ResourceManager.GetString("StrFitPartOnSelection", resourceCulture);
            }
        }
        
        public static string StrFitToColon {
            get {
                return ResourceManager.GetString("StrFitToColon", resourceCulture);
            }
        }
        
        public static string StrFitToMedia {
            get {
                return ResourceManager.GetString("StrFitToMedia", resourceCulture);
            }
        }
        
        public static string StrFitToPage {
            get {
                return ResourceManager.GetString("StrFitToPage", resourceCulture);
            }
        }
        
        public static string StrFitToPageContent {
            get {
                return ResourceManager.GetString("StrFitToPageContent", resourceCulture);
            }
        }
        
        public static string StrFitToPaper {
            get {
                return ResourceManager.GetString("StrFitToPaper", resourceCulture);
            }
        }
        
        public static string StrFitToPart {
            get {
                return ResourceManager.GetString("StrFitToPart", resourceCulture);
            }
        }
        
        public static string StrFitToWindow {
            get {
                return ResourceManager.GetString("StrFitToWindow", resourceCulture);
            }
        }
        
        public static string StrFitVisible {
            get {
                return ResourceManager.GetString("StrFitVisible", resourceCulture);
            }
        }
        
        public static string StrFitWidth {
            get {
                return ResourceManager.GetString("StrFitWidth", resourceCulture);
            }
        }
        
        public static string StrFixedSpelling {
            get {
                return ResourceManager.GetString("StrFixedSpelling", resourceCulture);
            }
        }
        
        public static string StrFixedWordToWord {
            get {
                return ResourceManager.GetString("StrFixedWordToWord", resourceCulture);
            }
        }
        
        public static string StrFixStripedImageUncheckForWipeoutsLineMerge {
            get {
                return ResourceManager.GetString("StrFixStripedImageUncheckForWipeoutsLineMerge", resourceCulture);
            }
        }

        public static string StrFlagProperties {
            get {
                return ResourceManager.GetString("StrFlagProperties", resourceCulture);
            }
        }
        
        public static string StrFlattenAllMarkups {
            get {
                return ResourceManager.GetString("StrFlattenAllMarkups", resourceCulture);
            }
        }
        
        public static string StrFlattenAmp {
            get {
                return ResourceManager.GetString("StrFlattenAmp", resourceCulture);
            }
        }
        
        public static string StrFlattenAreaAndVolumeMeasurements {
            get {
                return ResourceManager.GetString("StrFlattenAreaAndVolumeMeasurements", resourceCulture);
            }
        }
        
        public static string StrFlattenCaptureMediaAsAttachment {
            get {
                return ResourceManager.GetString("StrFlattenCaptureMediaAsAttachment", resourceCulture);
            }
        }
        
        public static string StrFlattenColon {
            get {
                return ResourceManager.GetString("StrFlattenColon", resourceCulture);
            }
        }
        
        public static string StrFlattenEllipse {
            get {
                return ResourceManager.GetString("StrFlattenEllipse", resourceCulture);
            }
        }
        
        public static string StrFlattenFormFields {
            get {
                return ResourceManager.GetString("StrFlattenFormFields", resourceCulture);
            }
        }
        
        public static string StrFlattenHighlight {
            get {
                return ResourceManager.GetString("StrFlattenHighlight", resourceCulture);
            }
        }
        
        public static string StrFlattening {
            get {
                return ResourceManager.GetString("StrFlattening", resourceCulture);
            }
        }
        
        public static string StrFlatteningMarkups {
            get {
                return ResourceManager.GetString("StrFlatteningMarkups", resourceCulture);
            }
        }
        
        public static string StrFlattenLineAndDimension {
            get {
                return ResourceManager.GetString("StrFlattenLineAndDimension", resourceCulture);
            }
        }
        
        public static string StrFlattenMarkupsAfterCopy {
            get {
                return ResourceManager.GetString("StrFlattenMarkupsAfterCopy", resourceCulture);
            }
        }
        
        public static string StrFlattenNote {
            get {
                return ResourceManager.GetString("StrFlattenNote", resourceCulture);
            }
        }
        
        public static string StrFlattenPenAndHighlighter {
            get {
                return ResourceManager.GetString("StrFlattenPenAndHighlighter", resourceCulture);
            }
        }
        
        public static string StrFlattenPolygonAndCloud {
            get {
                return ResourceManager.GetString("StrFlattenPolygonAndCloud", resourceCulture);
            }
        }
        
        public static string StrFlattenPolyline {
            get {
                return ResourceManager.GetString("StrFlattenPolyline", resourceCulture);
            }
        }
        
        public static string StrFlattenRectangle {
            get {
                return ResourceManager.GetString("StrFlattenRectangle", resourceCulture);
            }
        }
        
        public static string StrFlattenSnapshot {
            get {
                return ResourceManager.GetString("StrFlattenSnapshot", resourceCulture);
            }
        }
        
        public static string StrFlattenStamp {
            get {
                return ResourceManager.GetString("StrFlattenStamp", resourceCulture);
            }
        }
        
        public static string StrFlattenTextBoxAndCallout {
            get {
                return ResourceManager.GetString("StrFlattenTextBoxAndCallout", resourceCulture);
            }
        }
        
        public static string StrFlattenToLayerOptions {
            get {
                return ResourceManager.GetString("StrFlattenToLayerOptions", resourceCulture);
            }
        }
        
        public static string StrFlattenUnderlineCrossOutAndCaret {
            get {
                return ResourceManager.GetString("StrFlattenUnderlineCrossOutAndCaret", resourceCulture);
            }
        }
        
        public static string StrFlipDimensionText {
            get {
                return ResourceManager.GetString("StrFlipDimensionText", resourceCulture);
            }
        }
        
        public static string StrFloorOrLevel {
            get {
                return ResourceManager.GetString("StrFloorOrLevel", resourceCulture);
            }
        }
        
        public static string StrFlow {
            get {
                return ResourceManager.GetString("StrFlow", resourceCulture);
            }
        }
        
        public static string StrFlowing {
            get {
                return ResourceManager.GetString("StrFlowing", resourceCulture);
            }
        }
        
        public static string StrFly {
            get {
                return ResourceManager.GetString("StrFly", resourceCulture);
            }
        }
        
        public static string StrFolder {
            get {
                return ResourceManager.GetString("StrFolder", resourceCulture);
            }
        }
        
        public static string StrFOLDER_1 {
            get {
                return ResourceManager.GetString("StrFOLDER_1", resourceCulture);
            }
        }
        
        public static string StrFolderAndSubfolders {
            get {
                return ResourceManager.GetString("StrFolderAndSubfolders", resourceCulture);
            }
        }
        
        public static string StrFolderColon {
            get {
                return ResourceManager.GetString("StrFolderColon", resourceCulture);
            }
        }
        
        public static string StrFolderExceedsAllowedLimit {
            get {
                return ResourceManager.GetString("StrFolderExceedsAllowedLimit", resourceCulture);
            }
        }
        
        public static string StrFolderExistsInSubfolder {
            get {
                return ResourceManager.GetString("StrFolderExistsInSubfolder", resourceCulture);
            }
        }
        
        public static string StrFolderNameColon {
            get {
                return ResourceManager.GetString("StrFolderNameColon", resourceCulture);
            }
        }
        
        public static string StrFolderOptions {
            get {
                return ResourceManager.GetString("StrFolderOptions", resourceCulture);
            }
        }
        
        public static string StrFolderOptionsEllipsis {
            get {
                return ResourceManager.GetString("StrFolderOptionsEllipsis", resourceCulture);
            }
        }
        
        public static string StrFolderPermissions {
            get {
                return ResourceManager.GetString("StrFolderPermissions", resourceCulture);
            }
        }
        
        public static string StrFolders {
            get {
                return ResourceManager.GetString("StrFolders", resourceCulture);
            }
        }
        
        public static string StrFollow {
            get {
                return ResourceManager.GetString("StrFollow", resourceCulture);
            }
        }
        
        public static string StrFollowing {
            get {
                return ResourceManager.GetString("StrFollowing", resourceCulture);
            }
        }
        
        public static string StrFollowingX {
            get {
                return ResourceManager.GetString("StrFollowingX", resourceCulture);
            }
        }
        
        public static string StrFollowRequestQuestion {
            get {
                return ResourceManager.GetString("StrFollowRequestQuestion", resourceCulture);
            }
        }
        
        public static string StrFollowUser {
            get {
                return ResourceManager.GetString("StrFollowUser", resourceCulture);
            }
        }
        
        public static string StrFont {
            get {
                return ResourceManager.GetString("StrFont", resourceCulture);
            }
        }
        
        public static string StrFontColon {
            get {
                return ResourceManager.GetString("StrFontColon", resourceCulture);
            }
        }
        
        public static string StrFontColor {
            get {
                return ResourceManager.GetString("StrFontColor", resourceCulture);
            }
        }
        
        public static string StrFontColorColon {
            get {
                return ResourceManager.GetString("StrFontColorColon", resourceCulture);
            }
        }
        
        public static string StrFontIssues {
            get {
                return ResourceManager.GetString("StrFontIssues", resourceCulture);
            }
        }
        
        public static string StrFonts {
            get {
                return ResourceManager.GetString("StrFonts", resourceCulture);
            }
        }
        
        public static string StrFontSize {
            get {
                return ResourceManager.GetString("StrFontSize", resourceCulture);
            }
        }
        
        public static string StrFontSizeColon {
            get {
                return ResourceManager.GetString("StrFontSizeColon", resourceCulture);
            }
        }
        
        public static string StrFontStyle {
            get {
                return ResourceManager.GetString("StrFontStyle", resourceCulture);
            }
        }
        
        public static string StrFontStyleColon {
            get {
                return ResourceManager.GetString("StrFontStyleColon", resourceCulture);
            }
        }
        
        public static string StrFooterColon {
            get {
                return ResourceManager.GetString("StrFooterColon", resourceCulture);
            }
        }
    }
}
