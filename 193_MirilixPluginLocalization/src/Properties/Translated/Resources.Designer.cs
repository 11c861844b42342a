namespace Mirilix.Plugin.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string CheckBoxExportTags {
            get {
                return ResourceManager.GetString("CheckBoxExportTags", resourceCulture);
            }
        }
        
        public static string CheckBoxFileName {
            get {
                return ResourceManager.GetString("CheckBoxFileName", resourceCulture);
            }
        }
        
        public static string CheckBoxFileNameBookmarks {
            get {
                return ResourceManager.GetString("CheckBoxFileNameBookmarks", resourceCulture);
            }
        }
        
        public static string CheckBoxFitToPage {
            get {
                return ResourceManager.GetString("CheckBoxFitToPage", resourceCulture);
            }
        }
        
        public static string CheckBoxFormatHiddenParagraphs {
            get {
                return ResourceManager.GetString("CheckBoxFormatHiddenParagraphs", resourceCulture);
            }
        }
        
        public static string CheckBoxFormFields {
            get {
                return ResourceManager.GetString("CheckBoxFormFields", resourceCulture);
            }
        }
        
        public static string CheckBoxFrameSlides {
            get {
                return ResourceManager.GetString("CheckBoxFrameSlides", resourceCulture);
            }
        }
        
        public static string CheckBoxGridlines {
            get {
                return ResourceManager.GetString("CheckBoxGridlines", resourceCulture);
            }
        }
        
        public static string CheckBoxHidden {
            get {
                return ResourceManager.GetString("CheckBoxHidden", resourceCulture);
            }
        }
        
        public static string CheckBoxHideCropBoundaries {
            get {
                return ResourceManager.GetString("CheckBoxHideCropBoundaries", resourceCulture);
            }
        }
        
        public static string CheckBoxHideObjects {
            get {
                return ResourceManager.GetString("CheckBoxHideObjects", resourceCulture);
            }
        }
        
        public static string CheckBoxHideRefWorkPlanes {
            get {
                return ResourceManager.GetString("CheckBoxHideRefWorkPlanes", resourceCulture);
            }
        }
        
        public static string CheckBoxHideScopeBoxes {
            get {
                return ResourceManager.GetString("CheckBoxHideScopeBoxes", resourceCulture);
            }
        }
        
        public static string CheckBoxHideUnreferencedViewTags {
            get {
                return ResourceManager.GetString("CheckBoxHideUnreferencedViewTags", resourceCulture);
            }
        }
        
        public static string CheckBoxHyperlinks {
            get {
                return ResourceManager.GetString("CheckBoxHyperlinks", resourceCulture);
            }
        }
        
        public static string CheckBoxIncludeComments {
            get {
                return ResourceManager.GetString("CheckBoxIncludeComments", resourceCulture);
            }
        }
        
        public static string CheckBoxIncludeFileExtension {
            get {
                return ResourceManager.GetString("CheckBoxIncludeFileExtension", resourceCulture);
            }
        }
        
        public static string CheckBoxIncludeModel {
            get {
                return ResourceManager.GetString("CheckBoxIncludeModel", resourceCulture);
            }
        }
        
        public static string CheckBoxIncludePageNumbers {
            get {
                return ResourceManager.GetString("CheckBoxIncludePageNumbers", resourceCulture);
            }
        }
        
        public static string CheckBoxIncludePlot {
            get {
                return ResourceManager.GetString("CheckBoxIncludePlot", resourceCulture);
            }
        }
        
        public static string CheckBoxIncludeSheetPrefix {
            get {
                return ResourceManager.GetString("CheckBoxIncludeSheetPrefix", resourceCulture);
            }
        }
        
        public static string CheckBoxISOPageSizes {
            get {
                return ResourceManager.GetString("CheckBoxISOPageSizes", resourceCulture);
            }
        }
        
        public static string CheckBoxOnePDFPerPage {
            get {
                return ResourceManager.GetString("CheckBoxOnePDFPerPage", resourceCulture);
            }
        }
        
        public static string CheckBoxOpenInViewer {
            get {
                return ResourceManager.GetString("CheckBoxOpenInViewer", resourceCulture);
            }
        }
        
        public static string CheckBoxOpenReaderWithBookmarks {
            get {
                return ResourceManager.GetString("CheckBoxOpenReaderWithBookmarks", resourceCulture);
            }
        }
        
        public static string CheckBoxOverrideOutput {
            get {
                return ResourceManager.GetString("CheckBoxOverrideOutput", resourceCulture);
            }
        }
        
        public static string CheckBoxPlotObjectLineweights {
            get {
                return ResourceManager.GetString("CheckBoxPlotObjectLineweights", resourceCulture);
            }
        }
        
        public static string CheckBoxPlotPaperspaceLast {
            get {
                return ResourceManager.GetString("CheckBoxPlotPaperspaceLast", resourceCulture);
            }
        }
        
        public static string CheckBoxPlotTransparency {
            get {
                return ResourceManager.GetString("CheckBoxPlotTransparency", resourceCulture);
            }
        }
        
        public static string CheckBoxPlotWithPlotStyles {
            get {
                return ResourceManager.GetString("CheckBoxPlotWithPlotStyles", resourceCulture);
            }
        }
        
        public static string CheckBoxPrintWindow {
            get {
                return ResourceManager.GetString("CheckBoxPrintWindow", resourceCulture);
            }
        }
        
        public static string CheckBoxProcessWipeoutsTextmasksOLEObj {
            get {
                return ResourceManager.GetString("CheckBoxProcessWipeoutsTextmasksOLEObj", resourceCulture);
            }
        }
        
        public static string CheckBoxPromptAtCreation {
            get {
                return ResourceManager.GetString("CheckBoxPromptAtCreation", resourceCulture);
            }
        }
        
        public static string CheckBoxPromptFileName {
            get {
                return ResourceManager.GetString("CheckBoxPromptFileName", resourceCulture);
            }
        }
        
        public static string CheckBoxRelativeLinks {
            get {
                return ResourceManager.GetString("CheckBoxRelativeLinks", resourceCulture);
            }
        }
        
        public static string CheckBoxRemoveClipping {
            get {
                return ResourceManager.GetString("CheckBoxRemoveClipping", resourceCulture);
            }
        }
        
        public static string CheckBoxRemoveSolidColorImages {
            get {
                return ResourceManager.GetString("CheckBoxRemoveSolidColorImages", resourceCulture);
            }
        }
        
        public static string CheckBoxRemoveTextClipping {
            get {
                return ResourceManager.GetString("CheckBoxRemoveTextClipping", resourceCulture);
            }
        }
        
        public static string CheckBoxReplaceAll {
            get {
                return ResourceManager.GetString("CheckBoxReplaceAll", resourceCulture);
            }
        }
        
        public static string CheckBoxReplaceHalftoneWithThinLines {
            get {
                return ResourceManager.GetString("CheckBoxReplaceHalftoneWithThinLines", resourceCulture);
            }
        }
        
        public static string CheckBoxRequireOpenPassword {
            get {
                return ResourceManager.GetString("CheckBoxRequireOpenPassword", resourceCulture);
            }
        }
        
        public static string CheckBoxRequiresAuthentication {
            get {
                return ResourceManager.GetString("CheckBoxRequiresAuthentication", resourceCulture);
            }
        }
        
        public static string CheckBoxScaleLineweights {
            get {
                return ResourceManager.GetString("CheckBoxScaleLineweights", resourceCulture);
            }
        }
        
        public static string CheckBoxScaleToFit {
            get {
                return ResourceManager.GetString("CheckBoxScaleToFit", resourceCulture);
            }
        }
        
        public static string CheckBoxSheetNameAsPageLabel {
            get {
                return ResourceManager.GetString("CheckBoxSheetNameAsPageLabel", resourceCulture);
            }
        }
        
        public static string CheckBoxSheetNumberOnly {
            get {
                return ResourceManager.GetString("CheckBoxSheetNumberOnly", resourceCulture);
            }
        }
        
        public static string CheckBoxShowComplete {
            get {
                return ResourceManager.GetString("CheckBoxShowComplete", resourceCulture);
            }
        }
        
        public static string CheckBoxShowOnNew {
            get {
                return ResourceManager.GetString("CheckBoxShowOnNew", resourceCulture);
            }
        }
        
        public static string CheckBoxShowOverwrite {
            get {
                return ResourceManager.GetString("CheckBoxShowOverwrite", resourceCulture);
            }
        }
        
        public static string CheckBoxShowStartup {
            get {
                return ResourceManager.GetString("CheckBoxShowStartup", resourceCulture);
            }
        }
        
        public static string CheckBoxSHXText {
            get {
                return ResourceManager.GetString("CheckBoxSHXText", resourceCulture);
            }
        }
        
        public static string CheckBoxSilentProcessing {
            get {
                return ResourceManager.GetString("CheckBoxSilentProcessing", resourceCulture);
            }
        }
        
        public static string CheckBoxSimplifyPaths {
            get {
                return ResourceManager.GetString("CheckBoxSimplifyPaths", resourceCulture);
            }
        }
        
        public static string CheckBoxSingleDigest {
            get {
                return ResourceManager.GetString("CheckBoxSingleDigest", resourceCulture);
            }
        }
        
        public static string CheckBoxSourceIncludeDir {
            get {
                return ResourceManager.GetString("CheckBoxSourceIncludeDir", resourceCulture);
            }
        }
        
        public static string CheckBoxStaplerContextMenu {
            get {
                return ResourceManager.GetString("CheckBoxStaplerContextMenu", resourceCulture);
            }
        }
        
        public static string CheckBoxStriped {
            get {
                return ResourceManager.GetString("CheckBoxStriped", resourceCulture);
            }
        }
        
        public static string CheckBoxTransferBlockAttributeData {
            get {
                return ResourceManager.GetString("CheckBoxTransferBlockAttributeData", resourceCulture);
            }
        }
        
        public static string CheckBoxTransferBookmarks {
            get {
                return ResourceManager.GetString("CheckBoxTransferBookmarks", resourceCulture);
            }
        }
        
        public static string CheckBoxTransferCustProps {
            get {
                return ResourceManager.GetString("CheckBoxTransferCustProps", resourceCulture);
            }
        }
        
        public static string CheckBoxTransferHyperlinkBookmarks {
            get {
                return ResourceManager.GetString("CheckBoxTransferHyperlinkBookmarks", resourceCulture);
            }
        }
        
        public static string CheckBoxTransferHyperlinks {
            get {
                return ResourceManager.GetString("CheckBoxTransferHyperlinks", resourceCulture);
            }
        }
        
        public static string CheckBoxTransferProperties {
            get {
                return ResourceManager.GetString("CheckBoxTransferProperties", resourceCulture);
            }
        }
        
        public static string CheckBoxUseAspose {
            get {
                return ResourceManager.GetString("CheckBoxUseAspose", resourceCulture);
            }
        }
        
        public static string CheckBoxUseDefaultTemplateForAll {
            get {
                return ResourceManager.GetString("CheckBoxUseDefaultTemplateForAll", resourceCulture);
            }
        }
        
        public static string CheckBoxUseLayoutName_AcadConversionSettingsTab {
            get {
                return ResourceManager.GetString("CheckBoxUseLayoutName_AcadConversionSettingsTab", resourceCulture);
            }
        }
        
        public static string CheckBoxUseMicrosoftPDF {
            get {
                return ResourceManager.GetString("CheckBoxUseMicrosoftPDF", resourceCulture);
            }
        }
        
        public static string CheckBoxUseSectionBox {
            get {
                return ResourceManager.GetString("CheckBoxUseSectionBox", resourceCulture);
            }
        }
        
        public static string CheckBoxUseSourceFolderTree {
            get {
                return ResourceManager.GetString("CheckBoxUseSourceFolderTree", resourceCulture);
            }
        }
        
        public static string CheckBoxUseStandardMargins {
            get {
                return ResourceManager.GetString("CheckBoxUseStandardMargins", resourceCulture);
            }
        }
        
        public static string CheckBoxViewLinksInBlue {
            get {
                return ResourceManager.GetString("CheckBoxViewLinksInBlue", resourceCulture);
            }
        }
        
        public static string CheckBoxViewResultsInPDFReader {
            get {
                return ResourceManager.GetString("CheckBoxViewResultsInPDFReader", resourceCulture);
            }
        }
        
        public static string CheckBoxWipeouts {
            get {
                return ResourceManager.GetString("CheckBoxWipeouts", resourceCulture);
            }
        }
        
        public static string CheckBoxWordBookmarks {
            get {
                return ResourceManager.GetString("CheckBoxWordBookmarks", resourceCulture);
            }
        }
        
        public static string CheckBoxZip {
            get {
                return ResourceManager.GetString("CheckBoxZip", resourceCulture);
            }
        }
        
        public static string CheckIncludeRoomAreaMeasurements {
            get {
                return ResourceManager.GetString("CheckIncludeRoomAreaMeasurements", resourceCulture);
            }
        }
        
        public static string CheckRoomsToSpaces {
            get {
                return ResourceManager.GetString("CheckRoomsToSpaces", resourceCulture);
            }
        }
        
        public static string CheckSubtractOpenings {
            get {
                return ResourceManager.GetString("CheckSubtractOpenings", resourceCulture);
            }
        }
        
        public static string ColorDepthDesc16Color {
            get {
                return ResourceManager.GetString("ColorDepthDesc16Color", resourceCulture);
            }
        }
        
        public static string ColorDepthDesc256Color {
            get {
                return ResourceManager.GetString("ColorDepthDesc256Color", resourceCulture);
            }
        }
        
        public static string ColorSetting {
            get {
                return ResourceManager.GetString("ColorSetting", resourceCulture);
            }
        }
        
        public static string ColorSetting16 {
            get {
                return ResourceManager.GetString("ColorSetting16", resourceCulture);
            }
        }
        
        public static string ColorSetting256 {
            get {
                return ResourceManager.GetString("ColorSetting256", resourceCulture);
            }
        }
        
        public static string ColorSettingGray {
            get {
                return ResourceManager.GetString("ColorSettingGray", resourceCulture);
            }
        }
        
        public static string ColorSettingMono {
            get {
                return ResourceManager.GetString("ColorSettingMono", resourceCulture);
            }
        }
        
        public static string ColorSettingTrue {
            get {
                return ResourceManager.GetString("ColorSettingTrue", resourceCulture);
            }
        }
        
        public static string ColumnHeaderAction {
            get {
                return ResourceManager.GetString("ColumnHeaderAction", resourceCulture);
            }
        }
        
        public static string ColumnHeaderCommand {
            get {
                return ResourceManager.GetString("ColumnHeaderCommand", resourceCulture);
            }
        }
        
        public static string ColumnHeaderDate {
            get {
                return ResourceManager.GetString("ColumnHeaderDate", resourceCulture);
            }
        }
        
        public static string ColumnHeaderFile {
            get {
                return ResourceManager.GetString("ColumnHeaderFile", resourceCulture);
            }
        }
        
        public static string ColumnHeaderItem {
            get {
                return ResourceManager.GetString("ColumnHeaderItem", resourceCulture);
            }
        }
        
        public static string ColumnHeaderName_FormCustomizeFileProperties {
            get {
                return ResourceManager.GetString("ColumnHeaderName_FormCustomizeFileProperties", resourceCulture);
            }
        }
        
        public static string ColumnHeaderName_FormManagePageSizes {
            get {
                return ResourceManager.GetString("ColumnHeaderName_FormManagePageSizes", resourceCulture);
            }
        }
        
        public static string ColumnHeaderRequired {
            get {
                return ResourceManager.GetString("ColumnHeaderRequired", resourceCulture);
            }
        }
        
        public static string ColumnHeaderRes {
            get {
                return ResourceManager.GetString("ColumnHeaderRes", resourceCulture);
            }
        }
        
        public static string ColumnHeaderResult {
            get {
                return ResourceManager.GetString("ColumnHeaderResult", resourceCulture);
            }
        }
        
        public static string ColumnHeaderSet_FailedToConvertDialog {
            get {
                return ResourceManager.GetString("ColumnHeaderSet_FailedToConvertDialog", resourceCulture);
            }
        }
        
        public static string ColumnHeaderSet_SelectViewsDialog {
            get {
                return ResourceManager.GetString("ColumnHeaderSet_SelectViewsDialog", resourceCulture);
            }
        }
        
        public static string ColumnHeaderSize {
            get {
                return ResourceManager.GetString("ColumnHeaderSize", resourceCulture);
            }
        }
        
        public static string ColumnHeaderState {
            get {
                return ResourceManager.GetString("ColumnHeaderState", resourceCulture);
            }
        }
        
        public static string ColumnHeaderTitle {
            get {
                return ResourceManager.GetString("ColumnHeaderTitle", resourceCulture);
            }
        }
        
        public static string ColumnHeaderType {
            get {
                return ResourceManager.GetString("ColumnHeaderType", resourceCulture);
            }
        }
        
        public static string ColumnHeaderTypeOrigin {
            get {
                return ResourceManager.GetString("ColumnHeaderTypeOrigin", resourceCulture);
            }
        }
        
        public static string ComboBoxAddViewsItems {
            get {
                return ResourceManager.GetString("ComboBoxAddViewsItems", resourceCulture);
            }
        }
        
        public static string ComboBoxAddViewsItems1 {
            get {
                return ResourceManager.GetString("ComboBoxAddViewsItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxAddViewsItems2 {
            get {
                return ResourceManager.GetString("ComboBoxAddViewsItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxAddViewsItems3 {
            get {
                return ResourceManager.GetString("ComboBoxAddViewsItems3", resourceCulture);
            }
        }
        
        public static string ComboBoxAddViewsItems4 {
            get {
                return ResourceManager.GetString("ComboBoxAddViewsItems4", resourceCulture);
            }
        }
        
        public static string ComboBoxAddViewsItems5 {
            get {
                return ResourceManager.GetString("ComboBoxAddViewsItems5", resourceCulture);
            }
        }
        
        public static string ComboBoxAllowChangesItems {
            get {
                return ResourceManager.GetString("ComboBoxAllowChangesItems", resourceCulture);
            }
        }
        
        public static string ComboBoxAllowChangesItems1 {
            get {
                return ResourceManager.GetString("ComboBoxAllowChangesItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxAllowChangesItems2 {
            get {
                return ResourceManager.GetString("ComboBoxAllowChangesItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxAllowChangesItems3 {
            get {
                return ResourceManager.GetString("ComboBoxAllowChangesItems3", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems1 {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems2 {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems3 {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems3", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems4 {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems4", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems5 {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems5", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems6 {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems6", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems7 {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems7", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems8 {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems8", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendAlphaItems9 {
            get {
                return ResourceManager.GetString("ComboBoxBlendAlphaItems9", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendModeItems {
            get {
                return ResourceManager.GetString("ComboBoxBlendModeItems", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendModeItems6 {
            get {
                return ResourceManager.GetString("ComboBoxBlendModeItems6", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendModeItems7 {
            get {
                return ResourceManager.GetString("ComboBoxBlendModeItems7", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendModeItems8 {
            get {
                return ResourceManager.GetString("ComboBoxBlendModeItems8", resourceCulture);
            }
        }
        
        public static string ComboBoxBlendModeItems9 {
            get {
                return ResourceManager.GetString("ComboBoxBlendModeItems9", resourceCulture);
            }
        }
        
        public static string ComboBoxBookmarksHeadingsItems1 {
            get {
                return ResourceManager.GetString("ComboBoxBookmarksHeadingsItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxBookmarksHeadingsItems2 {
            get {
                return ResourceManager.GetString("ComboBoxBookmarksHeadingsItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxBookmarksHeadingsItems3 {
            get {
                return ResourceManager.GetString("ComboBoxBookmarksHeadingsItems3", resourceCulture);
            }
        }
        
        public static string ComboBoxBookmarksHeadingsItems4 {
            get {
                return ResourceManager.GetString("ComboBoxBookmarksHeadingsItems4", resourceCulture);
            }
        }
        
        public static string ComboBoxBookmarksHeadingsItems5 {
            get {
                return ResourceManager.GetString("ComboBoxBookmarksHeadingsItems5", resourceCulture);
            }
        }
        
        public static string ComboBoxBookmarksHeadingsItems6 {
            get {
                return ResourceManager.GetString("ComboBoxBookmarksHeadingsItems6", resourceCulture);
            }
        }
        
        public static string ComboBoxBookmarksHeadingsItems7 {
            get {
                return ResourceManager.GetString("ComboBoxBookmarksHeadingsItems7", resourceCulture);
            }
        }
        
        public static string ComboBoxBookmarksHeadingsItems8 {
            get {
                return ResourceManager.GetString("ComboBoxBookmarksHeadingsItems8", resourceCulture);
            }
        }
        
        public static string ComboBoxCellErrorsAsItems {
            get {
                return ResourceManager.GetString("ComboBoxCellErrorsAsItems", resourceCulture);
            }
        }
        
        public static string ComboBoxCellErrorsAsItems1 {
            get {
                return ResourceManager.GetString("ComboBoxCellErrorsAsItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxCellErrorsAsItems2 {
            get {
                return ResourceManager.GetString("ComboBoxCellErrorsAsItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxCellErrorsAsItems3 {
            get {
                return ResourceManager.GetString("ComboBoxCellErrorsAsItems3", resourceCulture);
            }
        }
        
        public static string ComboBoxColorDepthItems {
            get {
                return ResourceManager.GetString("ComboBoxColorDepthItems", resourceCulture);
            }
        }
        
        public static string ComboBoxCommentsItems1 {
            get {
                return ResourceManager.GetString("ComboBoxCommentsItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxCommentsItems2 {
            get {
                return ResourceManager.GetString("ComboBoxCommentsItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxDefaultPageItems {
            get {
                return ResourceManager.GetString("ComboBoxDefaultPageItems", resourceCulture);
            }
        }
        
        public static string ComboBoxDefaultPageItems1 {
            get {
                return ResourceManager.GetString("ComboBoxDefaultPageItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxFieldTypeItems {
            get {
                return ResourceManager.GetString("ComboBoxFieldTypeItems", resourceCulture);
            }
        }
        
        public static string ComboBoxFieldTypeItems2 {
            get {
                return ResourceManager.GetString("ComboBoxFieldTypeItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxFieldTypeItems3 {
            get {
                return ResourceManager.GetString("ComboBoxFieldTypeItems3", resourceCulture);
            }
        }
        
        public static string ComboBoxFieldTypeItems4 {
            get {
                return ResourceManager.GetString("ComboBoxFieldTypeItems4", resourceCulture);
            }
        }
        
        public static string ComboBoxFieldTypeItems5 {
            get {
                return ResourceManager.GetString("ComboBoxFieldTypeItems5", resourceCulture);
            }
        }
        
        public static string ComboBoxGutterItems {
            get {
                return ResourceManager.GetString("ComboBoxGutterItems", resourceCulture);
            }
        }
        
        public static string ComboBoxGutterItems1 {
            get {
                return ResourceManager.GetString("ComboBoxGutterItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxGutterItems2 {
            get {
                return ResourceManager.GetString("ComboBoxGutterItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems1 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems10 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems10", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems11 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems11", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems2 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems4 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems4", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems5 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems5", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems6 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems6", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems7 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems7", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems8 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems8", resourceCulture);
            }
        }
        
        public static string ComboBoxLightingItems9 {
            get {
                return ResourceManager.GetString("ComboBoxLightingItems9", resourceCulture);
            }
        }
        
        public static string ComboBoxModeItems_ConfigureEmail {
            get {
                return ResourceManager.GetString("ComboBoxModeItems_ConfigureEmail", resourceCulture);
            }
        }
        
        public static string ComboBoxModeItems1_ConfigureEmail {
            get {
                return ResourceManager.GetString("ComboBoxModeItems1_ConfigureEmail", resourceCulture);
            }
        }
        
        public static string ComboBoxModeItems2 {
            get {
                return ResourceManager.GetString("ComboBoxModeItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxOffsetFromCornerItems {
            get {
                return ResourceManager.GetString("ComboBoxOffsetFromCornerItems", resourceCulture);
            }
        }
        
        public static string ComboBoxOffsetFromCornerItems1 {
            get {
                return ResourceManager.GetString("ComboBoxOffsetFromCornerItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxOffsetFromCornerItems2 {
            get {
                return ResourceManager.GetString("ComboBoxOffsetFromCornerItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxPageSetupItems_ExcelPageSetupTab {
            get {
                return ResourceManager.GetString("ComboBoxPageSetupItems_ExcelPageSetupTab", resourceCulture);
            }
        }
        
        public static string ComboBoxPageSetupItems_PPTPageSetupTab {
            get {
                return ResourceManager.GetString("ComboBoxPageSetupItems_PPTPageSetupTab", resourceCulture);
            }
        }
        
        public static string ComboBoxPageSetupItems_RevitPageSetupTab {
            get {
                return ResourceManager.GetString("ComboBoxPageSetupItems_RevitPageSetupTab", resourceCulture);
            }
        }
        
        public static string ComboBoxPageSetupItems_WordPageSetupTab {
            get {
                return ResourceManager.GetString("ComboBoxPageSetupItems_WordPageSetupTab", resourceCulture);
            }
        }
        
        public static string ComboBoxPageSetupSelectItems {
            get {
                return ResourceManager.GetString("ComboBoxPageSetupSelectItems", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems1 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems1", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems10 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems10", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems11 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems11", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems12 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems12", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems13 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems13", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems14 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems14", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems15 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems15", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems16 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems16", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems17 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems17", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems18 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems18", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems19 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems19", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems2 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems2", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems20 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems20", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems21 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems21", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems22 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems22", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems23 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems23", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems24 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems24", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems25 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems25", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems26 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems26", resourceCulture);
            }
        }
        
        public static string ComboBoxPlotScaleItems27 {
            get {
                return ResourceManager.GetString("ComboBoxPlotScaleItems27", resourceCulture);
            }
        }
    }
}
