namespace Mirilix.Windows.Properties {
    public partial class Resources {
        
        public static string StrFeatureUnsplitView {
            get {
                return ResourceManager.GetString("StrFeatureUnsplitView", resourceCulture);
            }
        }
        
        public static string StrFeatureValidateSignature {
            get {
                return ResourceManager.GetString("StrFeatureValidateSignature", resourceCulture);
            }
        }
        
        public static string StrFeatureValidateSignatures {
            get {
                return ResourceManager.GetString("StrFeatureValidateSignatures", resourceCulture);
            }
        }
        
        public static string StrFeatureView {
            get {
                return ResourceManager.GetString("StrFeatureView", resourceCulture);
            }
        }
        
        public static string StrFeatureView2 {
            get {
                return ResourceManager.GetString("StrFeatureView2", resourceCulture);
            }
        }
        
        public static string StrFeatureWindow {
            get {
                return ResourceManager.GetString("StrFeatureWindow", resourceCulture);
            }
        }
        
        public static string StrFeatureWindowsBalance {
            get {
                return ResourceManager.GetString("StrFeatureWindowsBalance", resourceCulture);
            }
        }
        
        public static string StrFeatureWordDocument {
            get {
                return ResourceManager.GetString("StrFeatureWordDocument", resourceCulture);
            }
        }
        
        public static string StrFeatureWordDocument97 {
            get {
                return ResourceManager.GetString("StrFeatureWordDocument97", resourceCulture);
            }
        }
        
        public static string StrFeatureXMLSummary {
            get {
                return ResourceManager.GetString("StrFeatureXMLSummary", resourceCulture);
            }
        }
        
        public static string StrFeatureZoom {
            get {
                return ResourceManager.GetString("StrFeatureZoom", resourceCulture);
            }
        }
        
        public static string StrFeatureZoomIn {
            get {
                return ResourceManager.GetString("StrFeatureZoomIn", resourceCulture);
            }
        }
        
        public static string StrFeatureZoomOut {
            get {
                return ResourceManager.GetString("StrFeatureZoomOut", resourceCulture);
            }
        }
        
        public static string StrFile {
            get {
                return ResourceManager.GetString("StrFile", resourceCulture);
            }
        }
        
        public static string StrFileAlreadyExistsCanNotAdd {
            get {
                return ResourceManager.GetString("StrFileAlreadyExistsCanNotAdd", resourceCulture);
            }
        }
        
        public static string StrFileAlreadyExistsDoYouWantToOverwrite {
            get {
                return ResourceManager.GetString("StrFileAlreadyExistsDoYouWantToOverwrite", resourceCulture);
            }
        }
        
        public static string StrFileAttachmentDescription {
            get {
                return ResourceManager.GetString("StrFileAttachmentDescription", resourceCulture);
            }
        }
        
        public static string StrFileAttachmentProperties {
            get {
                return ResourceManager.GetString("StrFileAttachmentProperties", resourceCulture);
            }
        }
        
        public static string StrFileCheckedOutByAnotherUserReadOnly {
            get {
                return ResourceManager.GetString("StrFileCheckedOutByAnotherUserReadOnly", resourceCulture);
            }
        }
        
        public static string StrFileCopyKey {
            get {
                return ResourceManager.GetString("StrFileCopyKey", resourceCulture);
            }
        }
        
        public static string StrFileHasBeenModifiedQuestion {
            get {
                return ResourceManager.GetString("StrFileHasBeenModifiedQuestion", resourceCulture);
            }
        }
        
        public static string StrFileHasUnsavedChangesContinue {
            get {
                return ResourceManager.GetString("StrFileHasUnsavedChangesContinue", resourceCulture);
            }
        }
        
        public static string StrFileIcon {
            get {
                return ResourceManager.GetString("StrFileIcon", resourceCulture);
            }
        }
        
        public static string StrFileIsCurrentlyCheckedOutByAnotherUser {
            get {
                return ResourceManager.GetString("StrFileIsCurrentlyCheckedOutByAnotherUser", resourceCulture);
            }
        }
        
        public static string StrFileIsLockedReadonly {
            get {
                return ResourceManager.GetString("StrFileIsLockedReadonly", resourceCulture);
            }
        }
        
        public static string StrFileIsProtected {
            get {
                return ResourceManager.GetString("StrFileIsProtected", resourceCulture);
            }
        }
        
        public static string StrFileIsProtectedCannotReplacePages {
            get {
                return ResourceManager.GetString("StrFileIsProtectedCannotReplacePages", resourceCulture);
            }
        }
        
        public static string StrFileIsUnlocked {
            get {
                return ResourceManager.GetString("StrFileIsUnlocked", resourceCulture);
            }
        }
        
        public static string StrFileLabelIndexFormat {
            get {
                return ResourceManager.GetString("StrFileLabelIndexFormat", resourceCulture);
            }
        }
        
        public static string StrFileLocked {
            get {
                return ResourceManager.GetString("StrFileLocked", resourceCulture);
            }
        }
        
        public static string StrFileLockedByUser {
            get {
                return ResourceManager.GetString("StrFileLockedByUser", resourceCulture);
            }
        }
        
        public static string StrFileLockedQuestion {
            get {
                return ResourceManager.GetString("StrFileLockedQuestion", resourceCulture);
            }
        }
        
        public static string StrFileModified {
            get {
                return ResourceManager.GetString("StrFileModified", resourceCulture);
            }
        }
        
        public static string StrFileName {
            get {
                return ResourceManager.GetString("StrFileName", resourceCulture);
            }
        }
        
        public static string StrFileNameCantContainInvalidChars {
            get {
                return ResourceManager.GetString("StrFileNameCantContainInvalidChars", resourceCulture);
            }
        }
        
        public static string StrFileNameColumnName {
            get {
                return ResourceManager.GetString("StrFileNameColumnName", resourceCulture);
            }
        }
        
        public static string StrFileNotFound {
            get {
                return ResourceManager.GetString("StrFileNotFound", resourceCulture);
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
        
        public static string StrFilePageOf {
            get {
                return ResourceManager.GetString("StrFilePageOf", resourceCulture);
            }
        }
        
        public static string StrFilePathColumnName {
            get {
                return ResourceManager.GetString("StrFilePathColumnName", resourceCulture);
            }
        }
        
        public static string StrFileSize {
            get {
                return ResourceManager.GetString("StrFileSize", resourceCulture);
            }
        }
        
        public static string StrFileSizeMB {
            get {
                return ResourceManager.GetString("StrFileSizeMB", resourceCulture);
            }
        }
        
        public static string StrFileWithoutExtension {
            get {
                return ResourceManager.GetString("StrFileWithoutExtension", resourceCulture);
            }
        }
        
        public static string StrFileXNotFound {
            get {
                return ResourceManager.GetString("StrFileXNotFound", resourceCulture);
            }
        }
        
        public static string StrFillColor {
            get {
                return ResourceManager.GetString("StrFillColor", resourceCulture);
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
        
        public static string StrFillingInFormFieldsIncludingSigning {
            get {
                return ResourceManager.GetString("StrFillingInFormFieldsIncludingSigning", resourceCulture);
            }
        }
        
        public static string StrFilter {
            get {
                return ResourceManager.GetString("StrFilter", resourceCulture);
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
        
        public static string StrFilterMirilixToolSet {
            get {
                return ResourceManager.GetString("StrFilterMirilixToolSet", resourceCulture);
            }
        }
        
        public static string StrFilterCertificate {
            get {
                return ResourceManager.GetString("StrFilterCertificate", resourceCulture);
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
        
        public static string StrFilterCSVonly {
            get {
                return ResourceManager.GetString("StrFilterCSVonly", resourceCulture);
            }
        }
        
        public static string StrFilterDictionaryZip {
            get {
                return ResourceManager.GetString("StrFilterDictionaryZip", resourceCulture);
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
        
        public static string StrFilterImageMarkup {
            get {
                return ResourceManager.GetString("StrFilterImageMarkup", resourceCulture);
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
        
        public static string StrFilterMarkups {
            get {
                return ResourceManager.GetString("StrFilterMarkups", resourceCulture);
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
        
        public static string StrFilterOpenFilesCAD {
            get {
                return ResourceManager.GetString("StrFilterOpenFilesCAD", resourceCulture);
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
        
        public static string StrFilterText {
            get {
                return ResourceManager.GetString("StrFilterText", resourceCulture);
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
        
        public static string StrFinal {
            get {
                return ResourceManager.GetString("StrFinal", resourceCulture);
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
        
        public static string StrFinalizingYourSession {
            get {
                return ResourceManager.GetString("StrFinalizingYourSession", resourceCulture);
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
        
        public static string StrFinished {
            get {
                return ResourceManager.GetString("StrFinished", resourceCulture);
            }
        }
        
        public static string StrFirstBy {
            get {
                return ResourceManager.GetString("StrFirstBy", resourceCulture);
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
        
        public static string StrFlagProperties {
            get {
                return ResourceManager.GetString("StrFlagProperties", resourceCulture);
            }
        }
        
        public static string StrFlags {
            get {
                return ResourceManager.GetString("StrFlags", resourceCulture);
            }
        }
        
        public static string StrFlattenAreaAndVolumeMeasurements {
            get {
                return ResourceManager.GetString("StrFlattenAreaAndVolumeMeasurements", resourceCulture);
            }
        }
        
        public static string StrFlattenCloud9 {
            get {
                return ResourceManager.GetString("StrFlattenCloud9", resourceCulture);
            }
        }
        
        public static string StrFlattenEllipse {
            get {
                return ResourceManager.GetString("StrFlattenEllipse", resourceCulture);
            }
        }
        
        public static string StrFlattenFileAttachment {
            get {
                return ResourceManager.GetString("StrFlattenFileAttachment", resourceCulture);
            }
        }
        
        public static string StrFlattenFlag {
            get {
                return ResourceManager.GetString("StrFlattenFlag", resourceCulture);
            }
        }
        
        public static string StrFlattenFormFields {
            get {
                return ResourceManager.GetString("StrFlattenFormFields", resourceCulture);
            }
        }
        
        public static string StrFlattenGroup {
            get {
                return ResourceManager.GetString("StrFlattenGroup", resourceCulture);
            }
        }
        
        public static string StrFlattenImage {
            get {
                return ResourceManager.GetString("StrFlattenImage", resourceCulture);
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
        
        public static string StrFlattenMarkups {
            get {
                return ResourceManager.GetString("StrFlattenMarkups", resourceCulture);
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
        
        public static string StrFolderNameColon {
            get {
                return ResourceManager.GetString("StrFolderNameColon", resourceCulture);
            }
        }
        
        public static string StrFolderPermissions {
            get {
                return ResourceManager.GetString("StrFolderPermissions", resourceCulture);
            }
        }
        
        public static string StrFollowing {
            get {
                return ResourceManager.GetString("StrFollowing", resourceCulture);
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
        
        public static string StrFontSize {
            get {
                return ResourceManager.GetString("StrFontSize", resourceCulture);
            }
        }
        
        public static string StrFontSizeAuto {
            get {
                return ResourceManager.GetString("StrFontSizeAuto", resourceCulture);
            }
        }
        
        public static string StrFormat {
            get {
                return ResourceManager.GetString("StrFormat", resourceCulture);
            }
        }
        
        public static string StrFormatAccessDenied {
            get {
                return ResourceManager.GetString("StrFormatAccessDenied", resourceCulture);
            }
        }
        
        public static string StrFormatCannotSave {
            get {
                return ResourceManager.GetString("StrFormatCannotSave", resourceCulture);
            }
        }
        
        public static string StrFormatCouldNotSave {
            get {
                return ResourceManager.GetString("StrFormatCouldNotSave", resourceCulture);
            }
        }
        
        public static string StrFormatDirectoryNotFound {
            get {
                return ResourceManager.GetString("StrFormatDirectoryNotFound", resourceCulture);
            }
        }
        
        public static string StrFormatIsOffline {
            get {
                return ResourceManager.GetString("StrFormatIsOffline", resourceCulture);
            }
        }
        
        public static string StrFormatIsReadOnly {
            get {
                return ResourceManager.GetString("StrFormatIsReadOnly", resourceCulture);
            }
        }
        
        public static string StrFormatPainter {
            get {
                return ResourceManager.GetString("StrFormatPainter", resourceCulture);
            }
        }
        
        public static string StrFormatSharePointPropsDateTime {
            get {
                return ResourceManager.GetString("StrFormatSharePointPropsDateTime", resourceCulture);
            }
        }
        
        public static string StrFormatUnknownAccess {
            get {
                return ResourceManager.GetString("StrFormatUnknownAccess", resourceCulture);
            }
        }
        
        public static string StrFormCalculationWarning {
            get {
                return ResourceManager.GetString("StrFormCalculationWarning", resourceCulture);
            }
        }
        
        public static string StrFormFieldProperties {
            get {
                return ResourceManager.GetString("StrFormFieldProperties", resourceCulture);
            }
        }
        
        public static string StrFormula {
            get {
                return ResourceManager.GetString("StrFormula", resourceCulture);
            }
        }
        
        public static string StrFormulaAverage {
            get {
                return ResourceManager.GetString("StrFormulaAverage", resourceCulture);
            }
        }
        
        public static string StrFormulaProduct {
            get {
                return ResourceManager.GetString("StrFormulaProduct", resourceCulture);
            }
        }
        
        public static string StrFormulaSum {
            get {
                return ResourceManager.GetString("StrFormulaSum", resourceCulture);
            }
        }
        
        public static string StrFree {
            get {
                return ResourceManager.GetString("StrFree", resourceCulture);
            }
        }
        
        public static string StrFreeTextProperties {
            get {
                return ResourceManager.GetString("StrFreeTextProperties", resourceCulture);
            }
        }
        
        public static string StrFriday {
            get {
                return ResourceManager.GetString("StrFriday", resourceCulture);
            }
        }
        
        public static string StrFrom {
            get {
                return ResourceManager.GetString("StrFrom", resourceCulture);
            }
        }
        
        public static string StrFromClipboard {
            get {
                return ResourceManager.GetString("StrFromClipboard", resourceCulture);
            }
        }
        
        public static string StrFromDisk {
            get {
                return ResourceManager.GetString("StrFromDisk", resourceCulture);
            }
        }
        
        public static string StrFromSession {
            get {
                return ResourceManager.GetString("StrFromSession", resourceCulture);
            }
        }
        
        public static string StrFront {
            get {
                return ResourceManager.GetString("StrFront", resourceCulture);
            }
        }
        
        public static string StrFullControl {
            get {
                return ResourceManager.GetString("StrFullControl", resourceCulture);
            }
        }
        
        public static string StrFullDocument {
            get {
                return ResourceManager.GetString("StrFullDocument", resourceCulture);
            }
        }
        
        public static string StrFullScreen {
            get {
                return ResourceManager.GetString("StrFullScreen", resourceCulture);
            }
        }
        
        public static string StrFunctions {
            get {
                return ResourceManager.GetString("StrFunctions", resourceCulture);
            }
        }
        
        public static string StrGatheringInformationAboutYourProject {
            get {
                return ResourceManager.GetString("StrGatheringInformationAboutYourProject", resourceCulture);
            }
        }
        
        public static string StrGatheringInformationAboutYourSession {
            get {
                return ResourceManager.GetString("StrGatheringInformationAboutYourSession", resourceCulture);
            }
        }
        
        public static string StrGeneral {
            get {
                return ResourceManager.GetString("StrGeneral", resourceCulture);
            }
        }
        
        public static string StrGeneratingCSVSummary {
            get {
                return ResourceManager.GetString("StrGeneratingCSVSummary", resourceCulture);
            }
        }
        
        public static string StrGeneratingPDFSummary {
            get {
                return ResourceManager.GetString("StrGeneratingPDFSummary", resourceCulture);
            }
        }
        
        public static string StrGeneratingPrintSummary {
            get {
                return ResourceManager.GetString("StrGeneratingPrintSummary", resourceCulture);
            }
        }
        
        public static string StrGeneratingReportFormat {
            get {
                return ResourceManager.GetString("StrGeneratingReportFormat", resourceCulture);
            }
        }
        
        public static string StrGeneratingSnippets {
            get {
                return ResourceManager.GetString("StrGeneratingSnippets", resourceCulture);
            }
        }
        
        public static string StrGeneratingSummary {
            get {
                return ResourceManager.GetString("StrGeneratingSummary", resourceCulture);
            }
        }
        
        public static string StrGeneratingXMLSummary {
            get {
                return ResourceManager.GetString("StrGeneratingXMLSummary", resourceCulture);
            }
        }
        
        public static string StrGettingProjectWiseDocuments {
            get {
                return ResourceManager.GetString("StrGettingProjectWiseDocuments", resourceCulture);
            }
        }
        
        public static string StrGoToBookmark {
            get {
                return ResourceManager.GetString("StrGoToBookmark", resourceCulture);
            }
        }
        
        public static string StrGoToDestination {
            get {
                return ResourceManager.GetString("StrGoToDestination", resourceCulture);
            }
        }
        
        public static string StrGoToFlag {
            get {
                return ResourceManager.GetString("StrGoToFlag", resourceCulture);
            }
        }
        
        public static string StrGraph {
            get {
                return ResourceManager.GetString("StrGraph", resourceCulture);
            }
        }
        
        public static string StrGrayOut {
            get {
                return ResourceManager.GetString("StrGrayOut", resourceCulture);
            }
        }
        
        public static string StrGrid {
            get {
                return ResourceManager.GetString("StrGrid", resourceCulture);
            }
        }
        
        public static string StrGridlines {
            get {
                return ResourceManager.GetString("StrGridlines", resourceCulture);
            }
        }
        
        public static string StrGroup {
            get {
                return ResourceManager.GetString("StrGroup", resourceCulture);
            }
        }
        
        public static string StrGroupAnnotation {
            get {
                return ResourceManager.GetString("StrGroupAnnotation", resourceCulture);
            }
        }
        
        public static string StrGroupMarkups {
            get {
                return ResourceManager.GetString("StrGroupMarkups", resourceCulture);
            }
        }
        
        public static string StrHalfInch {
            get {
                return ResourceManager.GetString("StrHalfInch", resourceCulture);
            }
        }
        
        public static string StrHardLight {
            get {
                return ResourceManager.GetString("StrHardLight", resourceCulture);
            }
        }
        
        public static string StrHatchPattern {
            get {
                return ResourceManager.GetString("StrHatchPattern", resourceCulture);
            }
        }
        
        public static string StrHatchPatternImportDuplicate {
            get {
                return ResourceManager.GetString("StrHatchPatternImportDuplicate", resourceCulture);
            }
        }
        
        public static string StrHatchPatternImportFailure {
            get {
                return ResourceManager.GetString("StrHatchPatternImportFailure", resourceCulture);
            }
        }
        
        public static string StrHatchSetAlreadyExistsWouldYouLikeToOverwrite {
            get {
                return ResourceManager.GetString("StrHatchSetAlreadyExistsWouldYouLikeToOverwrite", resourceCulture);
            }
        }
        
        public static string StrHatchSetAlreadyLoaded {
            get {
                return ResourceManager.GetString("StrHatchSetAlreadyLoaded", resourceCulture);
            }
        }
        
        public static string StrHeaderAndFooterAdd {
            get {
                return ResourceManager.GetString("StrHeaderAndFooterAdd", resourceCulture);
            }
        }
        
        public static string StrHeaderAndFooterDelete {
            get {
                return ResourceManager.GetString("StrHeaderAndFooterDelete", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterAreYouSureDelete {
            get {
                return ResourceManager.GetString("StrHeaderFooterAreYouSureDelete", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataAuthor {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataAuthor", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataClient {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataClient", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataCreationDate {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataCreationDate", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataFileName {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataFileName", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataModDate {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataModDate", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataPageLabel {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataPageLabel", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataPath {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataPath", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataProject {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataProject", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataRevisor {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataRevisor", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataSubject {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataSubject", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataTitle {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataTitle", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterFileDataUserName {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataUserName", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterPageNumberFormat1 {
            get {
                return ResourceManager.GetString("StrHeaderFooterPageNumberFormat1", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterPageNumberFormat1ofn {
            get {
                return ResourceManager.GetString("StrHeaderFooterPageNumberFormat1ofn", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterPageNumberFormat1slashn {
            get {
                return ResourceManager.GetString("StrHeaderFooterPageNumberFormat1slashn", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterPageNumberFormatPage1 {
            get {
                return ResourceManager.GetString("StrHeaderFooterPageNumberFormatPage1", resourceCulture);
            }
        }
    }
}
