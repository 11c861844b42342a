namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string StrFooterLeft {
            get {
                return ResourceManager.GetString("StrFooterLeft", resourceCulture);
            }
        }
        
        public static string StrForceProxyUse {
            get {
                return ResourceManager.GetString("StrForceProxyUse", resourceCulture);
            }
        }
        
        public static string StrForever {
            get {
                return ResourceManager.GetString("StrForever", resourceCulture);
            }
        }
        
        public static string StrForm {
            get {
                return ResourceManager.GetString("StrForm", resourceCulture);
            }
        }
        
        public static string StrFormat {
            get {
                return ResourceManager.GetString("StrFormat", resourceCulture);
            }
        }
        
        public static string StrFormat1 {
            get {
                return ResourceManager.GetString("StrFormat1", resourceCulture);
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
        
        public static string StrFormatColon {
            get {
                return ResourceManager.GetString("StrFormatColon", resourceCulture);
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
        
        public static string StrFormatEllipsis {
            get {
                return ResourceManager.GetString("StrFormatEllipsis", resourceCulture);
            }
        }
        
        public static string StrFormatHiddenParagraphs {
            get {
                return ResourceManager.GetString("StrFormatHiddenParagraphs", resourceCulture);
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
        
        public static string StrFormatNumbers {
            get {
                return ResourceManager.GetString("StrFormatNumbers", resourceCulture);
            }
        }
        
        public static string StrFormatPainterStudio {
            get {
                return ResourceManager.GetString("StrFormatPainterStudio", resourceCulture);
            }
        }
        
        public static string StrFormatSharePointPropsDateTime {
            get {
                return ResourceManager.GetString("StrFormatSharePointPropsDateTime", resourceCulture);
            }
        }

        public static string StrFormatting {
            get {
                return ResourceManager.GetString("StrFormatting", resourceCulture);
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
        
        public static string StrFormEditorMsg {
            get {
                return ResourceManager.GetString("StrFormEditorMsg", resourceCulture);
            }
        }
        
        public static string StrFormField {
            get {
                return ResourceManager.GetString("StrFormField", resourceCulture);
            }
        }
        
        public static string StrFormFieldHasANeedAppearancesFlagOn {
            get {
                return ResourceManager.GetString("StrFormFieldHasANeedAppearancesFlagOn", resourceCulture);
            }
        }
        
        public static string StrFormFieldHighlightColorColon {
            get {
                return ResourceManager.GetString("StrFormFieldHighlightColorColon", resourceCulture);
            }
        }
        
        public static string StrFormFieldProperties {
            get {
                return ResourceManager.GetString("StrFormFieldProperties", resourceCulture);
            }
        }
        
        public static string StrFormFields {
            get {
                return ResourceManager.GetString("StrFormFields", resourceCulture);
            }
        }
        
        public static string StrFormFieldsDetected {
            get {
                return ResourceManager.GetString("StrFormFieldsDetected", resourceCulture);
            }
        }
        
        public static string StrFormFieldTypes {
            get {
                return ResourceManager.GetString("StrFormFieldTypes", resourceCulture);
            }
        }
        
        public static string StrFormHelp {
            get {
                return ResourceManager.GetString("StrFormHelp", resourceCulture);
            }
        }
        
        public static string StrFormName {
            get {
                return ResourceManager.GetString("StrFormName", resourceCulture);
            }
        }
        
        public static string StrFormNameColon {
            get {
                return ResourceManager.GetString("StrFormNameColon", resourceCulture);
            }
        }
        
        public static string StrFormSettings {
            get {
                return ResourceManager.GetString("StrFormSettings", resourceCulture);
            }
        }
        
        public static string StrFormTitle {
            get {
                return ResourceManager.GetString("StrFormTitle", resourceCulture);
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
        
        public static string StrForTextUsingAFontThatDoesNotHaveEditablePermissions {
            get {
                return ResourceManager.GetString("StrForTextUsingAFontThatDoesNotHaveEditablePermissions", resourceCulture);
            }
        }
        
        public static string StrForward {
            get {
                return ResourceManager.GetString("StrForward", resourceCulture);
            }
        }
        
        public static string StrFour {
            get {
                return ResourceManager.GetString("StrFour", resourceCulture);
            }
        }
        
        public static string StrFrameSlides {
            get {
                return ResourceManager.GetString("StrFrameSlides", resourceCulture);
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
        
        public static string Strfrom00To10 {
            get {
                return ResourceManager.GetString("Strfrom00To10", resourceCulture);
            }
        }
        
        public static string StrFrom1 {
            get {
                return ResourceManager.GetString("StrFrom1", resourceCulture);
            }
        }
        
        public static string StrFromClipboard {
            get {
                return ResourceManager.GetString("StrFromClipboard", resourceCulture);
            }
        }
        
        public static string StrFromColon {
            get {
                return ResourceManager.GetString("StrFromColon", resourceCulture);
            }
        }
        
        public static string StrFromDisk {
            get {
                return ResourceManager.GetString("StrFromDisk", resourceCulture);
            }
        }
        
        public static string StrFromFileEllipsis {
            get {
                return ResourceManager.GetString("StrFromFileEllipsis", resourceCulture);
            }
        }
        
        public static string StrFromScannerCameraEllipsis {
            get {
                return ResourceManager.GetString("StrFromScannerCameraEllipsis", resourceCulture);
            }
        }
        
        public static string StrFromScannerEllipsis {
            get {
                return ResourceManager.GetString("StrFromScannerEllipsis", resourceCulture);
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
        
        public static string StrFTPConnections {
            get {
                return ResourceManager.GetString("StrFTPConnections", resourceCulture);
            }
        }
        
        public static string StrFullColor {
            get {
                return ResourceManager.GetString("StrFullColor", resourceCulture);
            }
        }
        
        public static string StrFullControl {
            get {
                return ResourceManager.GetString("StrFullControl", resourceCulture);
            }
        }
        
        public static string StrFullControlColon {
            get {
                return ResourceManager.GetString("StrFullControlColon", resourceCulture);
            }
        }
        
        public static string StrFullDocument {
            get {
                return ResourceManager.GetString("StrFullDocument", resourceCulture);
            }
        }
        
        public static string StrFullscreen {
            get {
                return ResourceManager.GetString("StrFullscreen", resourceCulture);
            }
        }
        
        public static string StrFullScreenCrosshair {
            get {
                return ResourceManager.GetString("StrFullScreenCrosshair", resourceCulture);
            }
        }
        
        public static string StrFunction {
            get {
                return ResourceManager.GetString("StrFunction", resourceCulture);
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
        
        public static string StrGB {
            get {
                return ResourceManager.GetString("StrGB", resourceCulture);
            }
        }
        
        public static string StrGeneral {
            get {
                return ResourceManager.GetString("StrGeneral", resourceCulture);
            }
        }
        
        public static string StrGeneralProperties {
            get {
                return ResourceManager.GetString("StrGeneralProperties", resourceCulture);
            }
        }
        
        public static string StrGeneralSettings {
            get {
                return ResourceManager.GetString("StrGeneralSettings", resourceCulture);
            }
        }
        
        public static string StrGenerate {
            get {
                return ResourceManager.GetString("StrGenerate", resourceCulture);
            }
        }
        
        public static string StrGenerateCategoriesProgress {
            get {
                return ResourceManager.GetString("StrGenerateCategoriesProgress", resourceCulture);
            }
        }
        
        public static string StrGenerateReport {
            get {
                return ResourceManager.GetString("StrGenerateReport", resourceCulture);
            }
        }
        
        public static string StrGenerateSearchTerms {
            get {
                return ResourceManager.GetString("StrGenerateSearchTerms", resourceCulture);
            }
        }
        
        public static string strGeneratingCategories {
            get {
                return ResourceManager.GetString("strGeneratingCategories", resourceCulture);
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
        
        public static string StrGeneratingReportFormatEllipses {
            get {
                return ResourceManager.GetString("StrGeneratingReportFormatEllipses", resourceCulture);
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
        
        public static string strGeneratingU3DObjects {
            get {
                return ResourceManager.GetString("strGeneratingU3DObjects", resourceCulture);
            }
        }
        
        public static string StrGeneratingXMLSummary {
            get {
                return ResourceManager.GetString("StrGeneratingXMLSummary", resourceCulture);
            }
        }
        
        public static string StrGenericCategory {
            get {
                return ResourceManager.GetString("StrGenericCategory", resourceCulture);
            }
        }
        
        public static string StrGeometric {
            get {
                return ResourceManager.GetString("StrGeometric", resourceCulture);
            }
        }
        
        public static string StrGetLine {
            get {
                return ResourceManager.GetString("StrGetLine", resourceCulture);
            }
        }
        
        public static string StrGetPoint {
            get {
                return ResourceManager.GetString("StrGetPoint", resourceCulture);
            }
        }
        
        public static string StrGetRect {
            get {
                return ResourceManager.GetString("StrGetRect", resourceCulture);
            }
        }
        
        public static string StrGetRectangle {
            get {
                return ResourceManager.GetString("StrGetRectangle", resourceCulture);
            }
        }
        
        public static string StrGetStarted {
            get {
                return ResourceManager.GetString("StrGetStarted", resourceCulture);
            }
        }
        
        public static string StrGetStartedOneOfTheseOptionsColon {
            get {
                return ResourceManager.GetString("StrGetStartedOneOfTheseOptionsColon", resourceCulture);
            }
        }
        
        public static string StrGettingFiles {
            get {
                return ResourceManager.GetString("StrGettingFiles", resourceCulture);
            }
        }
        
        public static string StrGettingFilesXofY {
            get {
                return ResourceManager.GetString("StrGettingFilesXofY", resourceCulture);
            }
        }
        
        public static string StrGettingFoldersXofY {
            get {
                return ResourceManager.GetString("StrGettingFoldersXofY", resourceCulture);
            }
        }
        
        public static string StrGettingProjectWiseDocuments {
            get {
                return ResourceManager.GetString("StrGettingProjectWiseDocuments", resourceCulture);
            }
        }
        
        public static string StrGetToolSetLock {
            get {
                return ResourceManager.GetString("StrGetToolSetLock", resourceCulture);
            }
        }
        
        public static string StrGetWindow {
            get {
                return ResourceManager.GetString("StrGetWindow", resourceCulture);
            }
        }
        
        public static string StrGetWindow1 {
            get {
                return ResourceManager.GetString("StrGetWindow1", resourceCulture);
            }
        }
        
        public static string StrGlitter {
            get {
                return ResourceManager.GetString("StrGlitter", resourceCulture);
            }
        }
        
        public static string StrGlobal {
            get {
                return ResourceManager.GetString("StrGlobal", resourceCulture);
            }
        }
        
        public static string StrGlobalBookmarkOptions {
            get {
                return ResourceManager.GetString("StrGlobalBookmarkOptions", resourceCulture);
            }
        }
        
        public static string StrGlobalJavaScript1 {
            get {
                return ResourceManager.GetString("StrGlobalJavaScript1", resourceCulture);
            }
        }
        
        public static string StrGlobalPageSetupColon {
            get {
                return ResourceManager.GetString("StrGlobalPageSetupColon", resourceCulture);
            }
        }
        
        public static string StrGlobalScripts {
            get {
                return ResourceManager.GetString("StrGlobalScripts", resourceCulture);
            }
        }
        
        public static string StrGlobalSettings {
            get {
                return ResourceManager.GetString("StrGlobalSettings", resourceCulture);
            }
        }
        
        public static string StrGlobalStampsEllipsis {
            get {
                return ResourceManager.GetString("StrGlobalStampsEllipsis", resourceCulture);
            }
        }
        
        public static string StrGo {
            get {
                return ResourceManager.GetString("StrGo", resourceCulture);
            }
        }
        
        public static string StrGoBack {
            get {
                return ResourceManager.GetString("StrGoBack", resourceCulture);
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
        
        public static string StrGoToLine {
            get {
                return ResourceManager.GetString("StrGoToLine", resourceCulture);
            }
        }
        
        public static string StrGoToPage {
            get {
                return ResourceManager.GetString("StrGoToPage", resourceCulture);
            }
        }
        
        public static string StrGpuDriverError {
            get {
                return ResourceManager.GetString("StrGpuDriverError", resourceCulture);
            }
        }
        
        public static string StrGpuDriverErrorHeader {
            get {
                return ResourceManager.GetString("StrGpuDriverErrorHeader", resourceCulture);
            }
        }
        
        public static string StrGrade {
            get {
                return ResourceManager.GetString("StrGrade", resourceCulture);
            }
        }
        
        public static string StrGraph {
            get {
                return ResourceManager.GetString("StrGraph", resourceCulture);
            }
        }
        
        public static string StrGraphic {
            get {
                return ResourceManager.GetString("StrGraphic", resourceCulture);
            }
        }
        
        public static string StrGraphicsColon {
            get {
                return ResourceManager.GetString("StrGraphicsColon", resourceCulture);
            }
        }
        
        public static string StrGraphicStateResourceIssues {
            get {
                return ResourceManager.GetString("StrGraphicStateResourceIssues", resourceCulture);
            }
        }
        
        public static string StrGraphicsZIP {
            get {
                return ResourceManager.GetString("StrGraphicsZIP", resourceCulture);
            }
        }
        
        public static string StrGrayOut {
            get {
                return ResourceManager.GetString("StrGrayOut", resourceCulture);
            }
        }
        
        public static string StrGrayscale {
            get {
                return ResourceManager.GetString("StrGrayscale", resourceCulture);
            }
        }
        
        public static string StrGrayscale8Bit {
            get {
                return ResourceManager.GetString("StrGrayscale8Bit", resourceCulture);
            }
        }
        
        public static string StrGrayscale8bit_1 {
            get {
                return ResourceManager.GetString("StrGrayscale8bit_1", resourceCulture);
            }
        }
        
        public static string StrGreen {
            get {
                return ResourceManager.GetString("StrGreen", resourceCulture);
            }
        }
        
        public static string StrGreenCyan {
            get {
                return ResourceManager.GetString("StrGreenCyan", resourceCulture);
            }
        }
        
        public static string StrGrid {
            get {
                return ResourceManager.GetString("StrGrid", resourceCulture);
            }
        }
        
        public static string StrGridColon {
            get {
                return ResourceManager.GetString("StrGridColon", resourceCulture);
            }
        }
        
        public static string StrGridEngineering {
            get {
                return ResourceManager.GetString("StrGridEngineering", resourceCulture);
            }
        }
        
        public static string StrGridLightBlue12Cm {
            get {
                return ResourceManager.GetString("StrGridLightBlue12Cm", resourceCulture);
            }
        }
        
        public static string StrGridLightBlue14 {
            get {
                return ResourceManager.GetString("StrGridLightBlue14", resourceCulture);
            }
        }
        
        public static string StrGridLightBlue18 {
            get {
                return ResourceManager.GetString("StrGridLightBlue18", resourceCulture);
            }
        }
        
        public static string StrGridLightBlue1Cm {
            get {
                return ResourceManager.GetString("StrGridLightBlue1Cm", resourceCulture);
            }
        }
        
        public static string StrGridlines {
            get {
                return ResourceManager.GetString("StrGridlines", resourceCulture);
            }
        }
        
        public static string StrGridSizeColon {
            get {
                return ResourceManager.GetString("StrGridSizeColon", resourceCulture);
            }
        }
        
        public static string StrGridSpacingColon {
            get {
                return ResourceManager.GetString("StrGridSpacingColon", resourceCulture);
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
        
        public static string StrGroupExist {
            get {
                return ResourceManager.GetString("StrGroupExist", resourceCulture);
            }
        }
        
        public static string StrGroupMarkups {
            get {
                return ResourceManager.GetString("StrGroupMarkups", resourceCulture);
            }
        }
        
        public static string StrGroupMembershipManagement {
            get {
                return ResourceManager.GetString("StrGroupMembershipManagement", resourceCulture);
            }
        }
        
        public static string StrGroups {
            get {
                return ResourceManager.GetString("StrGroups", resourceCulture);
            }
        }
        
        public static string StrGutterColon {
            get {
                return ResourceManager.GetString("StrGutterColon", resourceCulture);
            }
        }
        
        public static string StrGutterPositionColon {
            get {
                return ResourceManager.GetString("StrGutterPositionColon", resourceCulture);
            }
        }
        
        public static string StrHalfInch {
            get {
                return ResourceManager.GetString("StrHalfInch", resourceCulture);
            }
        }
        
        public static string StrHandouts {
            get {
                return ResourceManager.GetString("StrHandouts", resourceCulture);
            }
        }
        
        public static string StrHardLight1 {
            get {
                return ResourceManager.GetString("StrHardLight1", resourceCulture);
            }
        }
        
        public static string StrHardware {
            get {
                return ResourceManager.GetString("StrHardware", resourceCulture);
            }
        }
        
        public static string StrHardwareAcceleratedDirectX {
            get {
                return ResourceManager.GetString("StrHardwareAcceleratedDirectX", resourceCulture);
            }
        }
        
        public static string StrHasNoEntries {
            get {
                return ResourceManager.GetString("StrHasNoEntries", resourceCulture);
            }
        }
        
        public static string StrHatchColon {
            get {
                return ResourceManager.GetString("StrHatchColon", resourceCulture);
            }
        }
        
        public static string StrHatchColor {
            get {
                return ResourceManager.GetString("StrHatchColor", resourceCulture);
            }
        }
        
        public static string StrHatchPattern {
            get {
                return ResourceManager.GetString("StrHatchPattern", resourceCulture);
            }
        }
        
        public static string StrHatchPatternEditor {
            get {
                return ResourceManager.GetString("StrHatchPatternEditor", resourceCulture);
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
        
        public static string StrHatchPatternsSets {
            get {
                return ResourceManager.GetString("StrHatchPatternsSets", resourceCulture);
            }
        }
        
        public static string StrHatchScale {
            get {
                return ResourceManager.GetString("StrHatchScale", resourceCulture);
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
        
        public static string StrHeaderColon {
            get {
                return ResourceManager.GetString("StrHeaderColon", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterAreYouSureDelete {
            get {
                return ResourceManager.GetString("StrHeaderFooterAreYouSureDelete", resourceCulture);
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
        
        public static string StrHeaderFooterFileDataUserName {
            get {
                return ResourceManager.GetString("StrHeaderFooterFileDataUserName", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterPageNumberFormat1ofn {
            get {
                return ResourceManager.GetString("StrHeaderFooterPageNumberFormat1ofn", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterPageNumberFormatPage1 {
            get {
                return ResourceManager.GetString("StrHeaderFooterPageNumberFormatPage1", resourceCulture);
            }
        }
        
        public static string StrHeaderFooterPageNumberFormatPage1ofn {
            get {
                return ResourceManager.GetString("StrHeaderFooterPageNumberFormatPage1ofn", resourceCulture);
            }
        }
        
        public static string StrHeaderInitialize {
            get {
                return ResourceManager.GetString("StrHeaderInitialize", resourceCulture);
            }
        }
        
        public static string StrHeaderLeft {
            get {
                return ResourceManager.GetString("StrHeaderLeft", resourceCulture);
            }
        }
        
        public static string StrHeadersAndFooters {
            get {
                return ResourceManager.GetString("StrHeadersAndFooters", resourceCulture);
            }
        }
        
        public static string StrHeadersAndFooters1 {
            get {
                return ResourceManager.GetString("StrHeadersAndFooters1", resourceCulture);
            }
        }
        
        public static string StrHeadersAndFootersColon {
            get {
                return ResourceManager.GetString("StrHeadersAndFootersColon", resourceCulture);
            }
        }
        
        public static string StrHeadingAndSubheader {
            get {
                return ResourceManager.GetString("StrHeadingAndSubheader", resourceCulture);
            }
        }
        
        public static string StrHeadingsColon {
            get {
                return ResourceManager.GetString("StrHeadingsColon", resourceCulture);
            }
        }
        
        public static string StrHeadlamp {
            get {
                return ResourceManager.GetString("StrHeadlamp", resourceCulture);
            }
        }
        
        public static string StrHeidiDriverColon {
            get {
                return ResourceManager.GetString("StrHeidiDriverColon", resourceCulture);
            }
        }
        
        public static string StrHeight {
            get {
                return ResourceManager.GetString("StrHeight", resourceCulture);
            }
        }
        
        public static string StrHeightColon {
            get {
                return ResourceManager.GetString("StrHeightColon", resourceCulture);
            }
        }
        
        public static string StrHelp {
            get {
                return ResourceManager.GetString("StrHelp", resourceCulture);
            }
        }
        
        public static string StrHelpMirilixImproveByAutomaticallySendingUsageData {
            get {
                return ResourceManager.GetString("StrHelpMirilixImproveByAutomaticallySendingUsageData", resourceCulture);
            }
        }
        
        public static string StrHelpMirilixImproveByAutomaticallySendingUsageDataQuestionMark {
            get {
                return ResourceManager.GetString("StrHelpMirilixImproveByAutomaticallySendingUsageDataQuestionMark", resourceCulture);
            }
        }
        
        public static string StrHelpEllipsis {
            get {
                return ResourceManager.GetString("StrHelpEllipsis", resourceCulture);
            }
        }
        
        public static string StrHelpWithBatchPlotting {
            get {
                return ResourceManager.GetString("StrHelpWithBatchPlotting", resourceCulture);
            }
        }
        
        public static string StrHexagon {
            get {
                return ResourceManager.GetString("StrHexagon", resourceCulture);
            }
        }
        
        public static string StrHHMM {
            get {
                return ResourceManager.GetString("StrHHMM", resourceCulture);
            }
        }
        
        public static string StrHHMMss {
            get {
                return ResourceManager.GetString("StrHHMMss", resourceCulture);
            }
        }
        
        public static string StrHidden {
            get {
                return ResourceManager.GetString("StrHidden", resourceCulture);
            }
        }
        
        public static string StrHiddenButPrintable {
            get {
                return ResourceManager.GetString("StrHiddenButPrintable", resourceCulture);
            }
        }
        
        public static string StrHiddenDesc {
            get {
                return ResourceManager.GetString("StrHiddenDesc", resourceCulture);
            }
        }
        
        public static string StrHiddenLineViews {
            get {
                return ResourceManager.GetString("StrHiddenLineViews", resourceCulture);
            }
        }
        
        public static string StrHiddenWireframe {
            get {
                return ResourceManager.GetString("StrHiddenWireframe", resourceCulture);
            }
        }
        
        public static string StrHide3DHoverToolbar {
            get {
                return ResourceManager.GetString("StrHide3DHoverToolbar", resourceCulture);
            }
        }
        
        public static string StrHideAfterDelay {
            get {
                return ResourceManager.GetString("StrHideAfterDelay", resourceCulture);
            }
        }
        
        public static string StrHideAnnotationsDuringDynamicFill {
            get {
                return ResourceManager.GetString("StrHideAnnotationsDuringDynamicFill", resourceCulture);
            }
        }
        
        public static string StrHideChildLayersWhenHidingParentLayers {
            get {
                return ResourceManager.GetString("StrHideChildLayersWhenHidingParentLayers", resourceCulture);
            }
        }
        
        public static string StrHideCommandBar {
            get {
                return ResourceManager.GetString("StrHideCommandBar", resourceCulture);
            }
        }
        
        public static string StrHideCropBoundaries {
            get {
                return ResourceManager.GetString("StrHideCropBoundaries", resourceCulture);
            }
        }
        
        public static string StrHideCrossSection {
            get {
                return ResourceManager.GetString("StrHideCrossSection", resourceCulture);
            }
        }
        
        public static string StrHideFiles {
            get {
                return ResourceManager.GetString("StrHideFiles", resourceCulture);
            }
        }
        
        public static string StrHideMarkup {
            get {
                return ResourceManager.GetString("StrHideMarkup", resourceCulture);
            }
        }
        
        public static string StrHideMarkups {
            get {
                return ResourceManager.GetString("StrHideMarkups", resourceCulture);
            }
        }
        
        public static string StrHideMenuBar {
            get {
                return ResourceManager.GetString("StrHideMenuBar", resourceCulture);
            }
        }
        
        public static string StrHideObjects {
            get {
                return ResourceManager.GetString("StrHideObjects", resourceCulture);
            }
        }
        
        public static string StrHideOthers {
            get {
                return ResourceManager.GetString("StrHideOthers", resourceCulture);
            }
        }
        
        public static string StrHideRefworkPlanes {
            get {
                return ResourceManager.GetString("StrHideRefworkPlanes", resourceCulture);
            }
        }
        
        public static string StrHideRevu {
            get {
                return ResourceManager.GetString("StrHideRevu", resourceCulture);
            }
        }
        
        public static string StrHideScopeBoxes {
            get {
                return ResourceManager.GetString("StrHideScopeBoxes", resourceCulture);
            }
        }
        
        public static string StrHideSectionBox {
            get {
                return ResourceManager.GetString("StrHideSectionBox", resourceCulture);
            }
        }
        
        public static string StrHideStructure {
            get {
                return ResourceManager.GetString("StrHideStructure", resourceCulture);
            }
        }
        
        public static string StrHideToolbar {
            get {
                return ResourceManager.GetString("StrHideToolbar", resourceCulture);
            }
        }
        
        public static string StrHideToolBars {
            get {
                return ResourceManager.GetString("StrHideToolBars", resourceCulture);
            }
        }
        
        public static string StrHideUnreferencedViewTags {
            get {
                return ResourceManager.GetString("StrHideUnreferencedViewTags", resourceCulture);
            }
        }
        
        public static string StrHideWindowControls {
            get {
                return ResourceManager.GetString("StrHideWindowControls", resourceCulture);
            }
        }
        
        public static string StrHigh10 {
            get {
                return ResourceManager.GetString("StrHigh10", resourceCulture);
            }
        }
        
        public static string StrHighlight {
            get {
                return ResourceManager.GetString("StrHighlight", resourceCulture);
            }
        }
        
        public static string StrHighlightChecked {
            get {
                return ResourceManager.GetString("StrHighlightChecked", resourceCulture);
            }
        }
        
        public static string StrHighlightColorColon {
            get {
                return ResourceManager.GetString("StrHighlightColorColon", resourceCulture);
            }
        }
        
        public static string StrHighlighter {
            get {
                return ResourceManager.GetString("StrHighlighter", resourceCulture);
            }
        }
    }
}
