namespace Mirilix.Plugin.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string Paper10x11 {
            get {
                return ResourceManager.GetString("Paper10x11", resourceCulture);
            }
        }
        
        public static string Paper10x14 {
            get {
                return ResourceManager.GetString("Paper10x14", resourceCulture);
            }
        }
        
        public static string Paper15x11 {
            get {
                return ResourceManager.GetString("Paper15x11", resourceCulture);
            }
        }
        
        public static string Paper35mmSlide {
            get {
                return ResourceManager.GetString("Paper35mmSlide", resourceCulture);
            }
        }
        
        public static string Paper9x11 {
            get {
                return ResourceManager.GetString("Paper9x11", resourceCulture);
            }
        }
        
        public static string PaperANSI_A_H {
            get {
                return ResourceManager.GetString("PaperANSI_A_H", resourceCulture);
            }
        }
        
        public static string PaperANSI_C {
            get {
                return ResourceManager.GetString("PaperANSI_C", resourceCulture);
            }
        }
        
        public static string PaperANSI_C_Sheet {
            get {
                return ResourceManager.GetString("PaperANSI_C_Sheet", resourceCulture);
            }
        }
        
        public static string PaperANSI_D {
            get {
                return ResourceManager.GetString("PaperANSI_D", resourceCulture);
            }
        }
        
        public static string PaperANSI_D_Sheet {
            get {
                return ResourceManager.GetString("PaperANSI_D_Sheet", resourceCulture);
            }
        }
        
        public static string PaperANSI_E {
            get {
                return ResourceManager.GetString("PaperANSI_E", resourceCulture);
            }
        }
        
        public static string PaperANSI_E_Sheet {
            get {
                return ResourceManager.GetString("PaperANSI_E_Sheet", resourceCulture);
            }
        }
        
        public static string PaperANSI_J4 {
            get {
                return ResourceManager.GetString("PaperANSI_J4", resourceCulture);
            }
        }
        
        public static string PaperANSI_J6 {
            get {
                return ResourceManager.GetString("PaperANSI_J6", resourceCulture);
            }
        }
        
        public static string PaperARCH_A {
            get {
                return ResourceManager.GetString("PaperARCH_A", resourceCulture);
            }
        }
        
        public static string PaperARCH_B {
            get {
                return ResourceManager.GetString("PaperARCH_B", resourceCulture);
            }
        }
        
        public static string PaperARCH_C {
            get {
                return ResourceManager.GetString("PaperARCH_C", resourceCulture);
            }
        }
        
        public static string PaperARCH_D {
            get {
                return ResourceManager.GetString("PaperARCH_D", resourceCulture);
            }
        }
        
        public static string PaperARCH_E {
            get {
                return ResourceManager.GetString("PaperARCH_E", resourceCulture);
            }
        }
        
        public static string PaperARCH_E1 {
            get {
                return ResourceManager.GetString("PaperARCH_E1", resourceCulture);
            }
        }
        
        public static string PaperARCH_E1_H {
            get {
                return ResourceManager.GetString("PaperARCH_E1_H", resourceCulture);
            }
        }
        
        public static string PaperBanner {
            get {
                return ResourceManager.GetString("PaperBanner", resourceCulture);
            }
        }
        
        public static string PaperBIND_ANSI_D {
            get {
                return ResourceManager.GetString("PaperBIND_ANSI_D", resourceCulture);
            }
        }
        
        public static string PaperBIND_ANSI_E {
            get {
                return ResourceManager.GetString("PaperBIND_ANSI_E", resourceCulture);
            }
        }
        
        public static string PaperBIND_ARCH_D {
            get {
                return ResourceManager.GetString("PaperBIND_ARCH_D", resourceCulture);
            }
        }
        
        public static string PaperBIND_ARCH_E {
            get {
                return ResourceManager.GetString("PaperBIND_ARCH_E", resourceCulture);
            }
        }
        
        public static string PaperEnvelope10 {
            get {
                return ResourceManager.GetString("PaperEnvelope10", resourceCulture);
            }
        }
        
        public static string PaperEnvelope11 {
            get {
                return ResourceManager.GetString("PaperEnvelope11", resourceCulture);
            }
        }
        
        public static string PaperEnvelope12 {
            get {
                return ResourceManager.GetString("PaperEnvelope12", resourceCulture);
            }
        }
        
        public static string PaperEnvelope14 {
            get {
                return ResourceManager.GetString("PaperEnvelope14", resourceCulture);
            }
        }
        
        public static string PaperEnvelope9 {
            get {
                return ResourceManager.GetString("PaperEnvelope9", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeB4 {
            get {
                return ResourceManager.GetString("PaperEnvelopeB4", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeB5 {
            get {
                return ResourceManager.GetString("PaperEnvelopeB5", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeB6 {
            get {
                return ResourceManager.GetString("PaperEnvelopeB6", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeC3 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC3", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeC4 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC4", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeC5 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC5", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeC6 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC6", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeC65 {
            get {
                return ResourceManager.GetString("PaperEnvelopeC65", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeDL {
            get {
                return ResourceManager.GetString("PaperEnvelopeDL", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeItaly {
            get {
                return ResourceManager.GetString("PaperEnvelopeItaly", resourceCulture);
            }
        }
        
        public static string PaperEnvelopeMonarch {
            get {
                return ResourceManager.GetString("PaperEnvelopeMonarch", resourceCulture);
            }
        }
        
        public static string PaperEnvelopePersonal {
            get {
                return ResourceManager.GetString("PaperEnvelopePersonal", resourceCulture);
            }
        }
        
        public static string PaperExecutive {
            get {
                return ResourceManager.GetString("PaperExecutive", resourceCulture);
            }
        }
        
        public static string PaperFanfoldLegalGerman {
            get {
                return ResourceManager.GetString("PaperFanfoldLegalGerman", resourceCulture);
            }
        }
        
        public static string PaperFanfoldStdGerman {
            get {
                return ResourceManager.GetString("PaperFanfoldStdGerman", resourceCulture);
            }
        }
        
        public static string PaperFanfoldUS {
            get {
                return ResourceManager.GetString("PaperFanfoldUS", resourceCulture);
            }
        }
        
        public static string PaperFolio {
            get {
                return ResourceManager.GetString("PaperFolio", resourceCulture);
            }
        }
        
        public static string PaperHagakiCard {
            get {
                return ResourceManager.GetString("PaperHagakiCard", resourceCulture);
            }
        }
        
        public static string PaperISO_A0 {
            get {
                return ResourceManager.GetString("PaperISO_A0", resourceCulture);
            }
        }
        
        public static string PaperISO_A0_24 {
            get {
                return ResourceManager.GetString("PaperISO_A0_24", resourceCulture);
            }
        }
        
        public static string PaperISO_A0_26 {
            get {
                return ResourceManager.GetString("PaperISO_A0_26", resourceCulture);
            }
        }
        
        public static string PaperISO_A1 {
            get {
                return ResourceManager.GetString("PaperISO_A1", resourceCulture);
            }
        }
        
        public static string PaperISO_A2 {
            get {
                return ResourceManager.GetString("PaperISO_A2", resourceCulture);
            }
        }
        
        public static string PaperISO_A3 {
            get {
                return ResourceManager.GetString("PaperISO_A3", resourceCulture);
            }
        }
        
        public static string PaperISO_A4 {
            get {
                return ResourceManager.GetString("PaperISO_A4", resourceCulture);
            }
        }
        
        public static string PaperISO_A4_Extra {
            get {
                return ResourceManager.GetString("PaperISO_A4_Extra", resourceCulture);
            }
        }
        
        public static string PaperISO_A5 {
            get {
                return ResourceManager.GetString("PaperISO_A5", resourceCulture);
            }
        }
        
        public static string PaperISO_A6 {
            get {
                return ResourceManager.GetString("PaperISO_A6", resourceCulture);
            }
        }
        
        public static string PaperISO_B0 {
            get {
                return ResourceManager.GetString("PaperISO_B0", resourceCulture);
            }
        }
        
        public static string PaperISO_B1 {
            get {
                return ResourceManager.GetString("PaperISO_B1", resourceCulture);
            }
        }
        
        public static string PaperISO_B2 {
            get {
                return ResourceManager.GetString("PaperISO_B2", resourceCulture);
            }
        }
        
        public static string PaperISO_B3 {
            get {
                return ResourceManager.GetString("PaperISO_B3", resourceCulture);
            }
        }
        
        public static string PaperISO_B4 {
            get {
                return ResourceManager.GetString("PaperISO_B4", resourceCulture);
            }
        }
        
        public static string PaperISO_B5 {
            get {
                return ResourceManager.GetString("PaperISO_B5", resourceCulture);
            }
        }
        
        public static string PaperISO_C0 {
            get {
                return ResourceManager.GetString("PaperISO_C0", resourceCulture);
            }
        }
        
        public static string PaperISO_C1 {
            get {
                return ResourceManager.GetString("PaperISO_C1", resourceCulture);
            }
        }
        
        public static string PaperISO_C2 {
            get {
                return ResourceManager.GetString("PaperISO_C2", resourceCulture);
            }
        }
        
        public static string PaperISO_C3 {
            get {
                return ResourceManager.GetString("PaperISO_C3", resourceCulture);
            }
        }
        
        public static string PaperISO_C4 {
            get {
                return ResourceManager.GetString("PaperISO_C4", resourceCulture);
            }
        }
        
        public static string PaperJIS_B4 {
            get {
                return ResourceManager.GetString("PaperJIS_B4", resourceCulture);
            }
        }
        
        public static string PaperJIS_B5 {
            get {
                return ResourceManager.GetString("PaperJIS_B5", resourceCulture);
            }
        }
        
        public static string PaperLedger {
            get {
                return ResourceManager.GetString("PaperLedger", resourceCulture);
            }
        }
        
        public static string PaperLegal {
            get {
                return ResourceManager.GetString("PaperLegal", resourceCulture);
            }
        }
        
        public static string PaperLegalExtra {
            get {
                return ResourceManager.GetString("PaperLegalExtra", resourceCulture);
            }
        }
        
        public static string PaperLetter {
            get {
                return ResourceManager.GetString("PaperLetter", resourceCulture);
            }
        }
        
        public static string PaperLetterExtra {
            get {
                return ResourceManager.GetString("PaperLetterExtra", resourceCulture);
            }
        }
        
        public static string PaperOverheadSlide {
            get {
                return ResourceManager.GetString("PaperOverheadSlide", resourceCulture);
            }
        }
        
        public static string PaperQuarto {
            get {
                return ResourceManager.GetString("PaperQuarto", resourceCulture);
            }
        }
        
        public static string PaperSizeCaption {
            get {
                return ResourceManager.GetString("PaperSizeCaption", resourceCulture);
            }
        }
        
        public static string PaperSizeDescription {
            get {
                return ResourceManager.GetString("PaperSizeDescription", resourceCulture);
            }
        }
        
        public static string PaperSlide {
            get {
                return ResourceManager.GetString("PaperSlide", resourceCulture);
            }
        }
        
        public static string PaperStatement {
            get {
                return ResourceManager.GetString("PaperStatement", resourceCulture);
            }
        }
        
        public static string PaperSuperB {
            get {
                return ResourceManager.GetString("PaperSuperB", resourceCulture);
            }
        }
        
        public static string PaperTabloid {
            get {
                return ResourceManager.GetString("PaperTabloid", resourceCulture);
            }
        }
        
        public static string PaperTabloidExtra {
            get {
                return ResourceManager.GetString("PaperTabloidExtra", resourceCulture);
            }
        }
        
        public static string Pb3D2PDFHelp {
            get {
                return ResourceManager.GetString("Pb3D2PDFHelp", resourceCulture);
            }
        }
        
        public static string Pb3D2PDFText {
            get {
                return ResourceManager.GetString("Pb3D2PDFText", resourceCulture);
            }
        }
        
        public static string Pb3D2U3DHelp {
            get {
                return ResourceManager.GetString("Pb3D2U3DHelp", resourceCulture);
            }
        }
        
        public static string Pb3D2U3DText {
            get {
                return ResourceManager.GetString("Pb3D2U3DText", resourceCulture);
            }
        }
        
        public static string Pb3DSettingsText {
            get {
                return ResourceManager.GetString("Pb3DSettingsText", resourceCulture);
            }
        }
        
        public static string PbChangeSettingsHelp {
            get {
                return ResourceManager.GetString("PbChangeSettingsHelp", resourceCulture);
            }
        }
        
        public static string PbCopy3D2ClipboardText {
            get {
                return ResourceManager.GetString("PbCopy3D2ClipboardText", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_AddingJobOptionsFailed {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_AddingJobOptionsFailed", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_AddingPdfMarksFailed {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_AddingPdfMarksFailed", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_AddingPsFileFailed {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_AddingPsFileFailed", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_BlankTargetFileName {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_BlankTargetFileName", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_ConverterFailed {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_ConverterFailed", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_ConverterNotAvail {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_ConverterNotAvail", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_CreateTempTargetPsFailed {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_CreateTempTargetPsFailed", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_DeleteExistingTargetFailed {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_DeleteExistingTargetFailed", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_FileTypeNotAvail {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_FileTypeNotAvail", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_MoveToTargetFailed {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_MoveToTargetFailed", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_NoPsFiles {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_NoPsFiles", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_NotRegisteredFailed {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_NotRegisteredFailed", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_RegSettingsNotFound {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_RegSettingsNotFound", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_StartValue {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_StartValue", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_Unknown {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_Unknown", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_UserCancel {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_UserCancel", resourceCulture);
            }
        }
        
        public static string PbSaveAsResultEnu_ViewerNotInstalled {
            get {
                return ResourceManager.GetString("PbSaveAsResultEnu_ViewerNotInstalled", resourceCulture);
            }
        }
        
        public static string PdfPermissionsError {
            get {
                return ResourceManager.GetString("PdfPermissionsError", resourceCulture);
            }
        }
        
        public static string PleaseUpgradeStapler {
            get {
                return ResourceManager.GetString("PleaseUpgradeStapler", resourceCulture);
            }
        }
        
        public static string PlotStyleCaption {
            get {
                return ResourceManager.GetString("PlotStyleCaption", resourceCulture);
            }
        }
        
        public static string PlotStyleDescription {
            get {
                return ResourceManager.GetString("PlotStyleDescription", resourceCulture);
            }
        }
        
        public static string PrependErrorMessge {
            get {
                return ResourceManager.GetString("PrependErrorMessge", resourceCulture);
            }
        }
        
        public static string PrependErrorTitle {
            get {
                return ResourceManager.GetString("PrependErrorTitle", resourceCulture);
            }
        }
        
        public static string ProcessCopyingFiles {
            get {
                return ResourceManager.GetString("ProcessCopyingFiles", resourceCulture);
            }
        }
        
        public static string ProgressCopyAll {
            get {
                return ResourceManager.GetString("ProgressCopyAll", resourceCulture);
            }
        }
        
        public static string ProgressCopyFiles {
            get {
                return ResourceManager.GetString("ProgressCopyFiles", resourceCulture);
            }
        }
        
        public static string ProgressCopyPC3Files {
            get {
                return ResourceManager.GetString("ProgressCopyPC3Files", resourceCulture);
            }
        }
        
        public static string ProgressDonePlotting {
            get {
                return ResourceManager.GetString("ProgressDonePlotting", resourceCulture);
            }
        }
        
        public static string ProgressPlotProgress {
            get {
                return ResourceManager.GetString("ProgressPlotProgress", resourceCulture);
            }
        }
        
        public static string ProgressPlottingAllSlides {
            get {
                return ResourceManager.GetString("ProgressPlottingAllSlides", resourceCulture);
            }
        }
        
        public static string ProgressPlottingCurrentSlide {
            get {
                return ResourceManager.GetString("ProgressPlottingCurrentSlide", resourceCulture);
            }
        }
        
        public static string ProgressPlottingSlideRange {
            get {
                return ResourceManager.GetString("ProgressPlottingSlideRange", resourceCulture);
            }
        }
        
        public static string ProgressTitleConvertingFile {
            get {
                return ResourceManager.GetString("ProgressTitleConvertingFile", resourceCulture);
            }
        }
        
        public static string ProgressTitleCreatingPdf {
            get {
                return ResourceManager.GetString("ProgressTitleCreatingPdf", resourceCulture);
            }
        }
        
        public static string ProgressTitleDone {
            get {
                return ResourceManager.GetString("ProgressTitleDone", resourceCulture);
            }
        }
        
        public static string ProgressTitleFileProgress {
            get {
                return ResourceManager.GetString("ProgressTitleFileProgress", resourceCulture);
            }
        }
        
        public static string ProgressTitleFinalizingBatchConversion {
            get {
                return ResourceManager.GetString("ProgressTitleFinalizingBatchConversion", resourceCulture);
            }
        }
        
        public static string ProgressTitleMovingFile {
            get {
                return ResourceManager.GetString("ProgressTitleMovingFile", resourceCulture);
            }
        }
        
        public static string ProgressTitlePostProcess {
            get {
                return ResourceManager.GetString("ProgressTitlePostProcess", resourceCulture);
            }
        }
        
        public static string ProgressTitlePostprocessing {
            get {
                return ResourceManager.GetString("ProgressTitlePostprocessing", resourceCulture);
            }
        }
        
        public static string ProgressTitleProcessingFile {
            get {
                return ResourceManager.GetString("ProgressTitleProcessingFile", resourceCulture);
            }
        }
        
        public static string ProgressTransferringBookmarks {
            get {
                return ResourceManager.GetString("ProgressTransferringBookmarks", resourceCulture);
            }
        }
        
        public static string ProgressTransferringHyperlinks {
            get {
                return ResourceManager.GetString("ProgressTransferringHyperlinks", resourceCulture);
            }
        }
        
        public static string QuestionCopyPrinterPageSizeFiles {
            get {
                return ResourceManager.GetString("QuestionCopyPrinterPageSizeFiles", resourceCulture);
            }
        }
        
        public static string QuestionDeleteForm {
            get {
                return ResourceManager.GetString("QuestionDeleteForm", resourceCulture);
            }
        }
        
        public static string QuestionPrinterConfigFileChanged {
            get {
                return ResourceManager.GetString("QuestionPrinterConfigFileChanged", resourceCulture);
            }
        }
        
        public static string QuestionReplaceFile {
            get {
                return ResourceManager.GetString("QuestionReplaceFile", resourceCulture);
            }
        }
        
        public static string QuestionReplaceFileCaption {
            get {
                return ResourceManager.GetString("QuestionReplaceFileCaption", resourceCulture);
            }
        }
        
        public static string QuestionTitleDeleteForm {
            get {
                return ResourceManager.GetString("QuestionTitleDeleteForm", resourceCulture);
            }
        }
        
        public static string RadioButtonActiveSheets {
            get {
                return ResourceManager.GetString("RadioButtonActiveSheets", resourceCulture);
            }
        }
        
        public static string RadioButtonAdjustContent {
            get {
                return ResourceManager.GetString("RadioButtonAdjustContent", resourceCulture);
            }
        }
        
        public static string RadioButtonAdjustTo {
            get {
                return ResourceManager.GetString("RadioButtonAdjustTo", resourceCulture);
            }
        }
        
        public static string RadioButtonAllLayoutTabs {
            get {
                return ResourceManager.GetString("RadioButtonAllLayoutTabs", resourceCulture);
            }
        }
        
        public static string RadioButtonAllModelViews {
            get {
                return ResourceManager.GetString("RadioButtonAllModelViews", resourceCulture);
            }
        }
        
        public static string RadioButtonAllSheets_PPTConversionSettingsTab {
            get {
                return ResourceManager.GetString("RadioButtonAllSheets_PPTConversionSettingsTab", resourceCulture);
            }
        }
        
        public static string RadioButtonAllSheets_RevitConversionSettingsTab {
            get {
                return ResourceManager.GetString("RadioButtonAllSheets_RevitConversionSettingsTab", resourceCulture);
            }
        }
        
        public static string RadioButtonAllSheets_SwConversionSettingsTab {
            get {
                return ResourceManager.GetString("RadioButtonAllSheets_SwConversionSettingsTab", resourceCulture);
            }
        }
        
        public static string RadioButtonAppendLayoutName {
            get {
                return ResourceManager.GetString("RadioButtonAppendLayoutName", resourceCulture);
            }
        }
        
        public static string RadioButtonAutomatic {
            get {
                return ResourceManager.GetString("RadioButtonAutomatic", resourceCulture);
            }
        }
        
        public static string RadioButtonBlackAndWhite {
            get {
                return ResourceManager.GetString("RadioButtonBlackAndWhite", resourceCulture);
            }
        }
        
        public static string RadioButtonCenter {
            get {
                return ResourceManager.GetString("RadioButtonCenter", resourceCulture);
            }
        }
        
        public static string RadioButtonColorGrayScale {
            get {
                return ResourceManager.GetString("RadioButtonColorGrayScale", resourceCulture);
            }
        }
        
        public static string RadioButtonCurrentSheet_PPTConversionSettingsTab {
            get {
                return ResourceManager.GetString("RadioButtonCurrentSheet_PPTConversionSettingsTab", resourceCulture);
            }
        }
        
        public static string RadioButtonCurrentSheet_SwConversionSettingsTab {
            get {
                return ResourceManager.GetString("RadioButtonCurrentSheet_SwConversionSettingsTab", resourceCulture);
            }
        }
        
        public static string RadioButtonCurrentTab {
            get {
                return ResourceManager.GetString("RadioButtonCurrentTab", resourceCulture);
            }
        }
        
        public static string RadioButtonCurrentView {
            get {
                return ResourceManager.GetString("RadioButtonCurrentView", resourceCulture);
            }
        }
        
        public static string RadioButtonCustomFolder {
            get {
                return ResourceManager.GetString("RadioButtonCustomFolder", resourceCulture);
            }
        }
        
        public static string RadioButtonEnglish {
            get {
                return ResourceManager.GetString("RadioButtonEnglish", resourceCulture);
            }
        }
        
        public static string RadioButtonEntireWorkbook {
            get {
                return ResourceManager.GetString("RadioButtonEntireWorkbook", resourceCulture);
            }
        }
        
        public static string RadioButtonFileNameOnly {
            get {
                return ResourceManager.GetString("RadioButtonFileNameOnly", resourceCulture);
            }
        }
        
        public static string RadioButtonFitTo {
            get {
                return ResourceManager.GetString("RadioButtonFitTo", resourceCulture);
            }
        }
        
        public static string RadioButtonFitToPage {
            get {
                return ResourceManager.GetString("RadioButtonFitToPage", resourceCulture);
            }
        }
        
        public static string RadioButtonGrayscale {
            get {
                return ResourceManager.GetString("RadioButtonGrayscale", resourceCulture);
            }
        }
        
        public static string RadioButtonHorizontal {
            get {
                return ResourceManager.GetString("RadioButtonHorizontal", resourceCulture);
            }
        }
        
        public static string RadioButtonImageCompPhotographs {
            get {
                return ResourceManager.GetString("RadioButtonImageCompPhotographs", resourceCulture);
            }
        }
        
        public static string RadioButtonLandscapeAcad {
            get {
                return ResourceManager.GetString("RadioButtonLandscapeAcad", resourceCulture);
            }
        }
        
        public static string RadioButtonLastSavedFolder {
            get {
                return ResourceManager.GetString("RadioButtonLastSavedFolder", resourceCulture);
            }
        }
        
        public static string RadioButtonLayoutName {
            get {
                return ResourceManager.GetString("RadioButtonLayoutName", resourceCulture);
            }
        }
        
        public static string RadioButtonLayoutNameOnly {
            get {
                return ResourceManager.GetString("RadioButtonLayoutNameOnly", resourceCulture);
            }
        }
        
        public static string RadioButtonManyOutputFiles {
            get {
                return ResourceManager.GetString("RadioButtonManyOutputFiles", resourceCulture);
            }
        }
        
        public static string RadioButtonMetric {
            get {
                return ResourceManager.GetString("RadioButtonMetric", resourceCulture);
            }
        }
        
        public static string RadioButtonMonochrome {
            get {
                return ResourceManager.GetString("RadioButtonMonochrome", resourceCulture);
            }
        }
        
        public static string RadioButtonNetManged {
            get {
                return ResourceManager.GetString("RadioButtonNetManged", resourceCulture);
            }
        }
        
        public static string RadioButtonNetMangedToolTip {
            get {
                return ResourceManager.GetString("RadioButtonNetMangedToolTip", resourceCulture);
            }
        }
        
        public static string RadioButtonNetUnmanaged {
            get {
                return ResourceManager.GetString("RadioButtonNetUnmanaged", resourceCulture);
            }
        }
        
        public static string RadioButtonNetUnmanagedToolTip {
            get {
                return ResourceManager.GetString("RadioButtonNetUnmanagedToolTip", resourceCulture);
            }
        }
        
        public static string RadioButtonOffsetFromCorner {
            get {
                return ResourceManager.GetString("RadioButtonOffsetFromCorner", resourceCulture);
            }
        }
        
        public static string RadioButtonOnePDF {
            get {
                return ResourceManager.GetString("RadioButtonOnePDF", resourceCulture);
            }
        }
        
        public static string RadioButtonOnePDFperCAD {
            get {
                return ResourceManager.GetString("RadioButtonOnePDFperCAD", resourceCulture);
            }
        }
        
        public static string RadioButtonOnePDFperCADLayout {
            get {
                return ResourceManager.GetString("RadioButtonOnePDFperCADLayout", resourceCulture);
            }
        }
        
        public static string RadioButtonPageNumber {
            get {
                return ResourceManager.GetString("RadioButtonPageNumber", resourceCulture);
            }
        }
        
        public static string RadioButtonPlotAll {
            get {
                return ResourceManager.GetString("RadioButtonPlotAll", resourceCulture);
            }
        }
        
        public static string RadioButtonPlotCurrent {
            get {
                return ResourceManager.GetString("RadioButtonPlotCurrent", resourceCulture);
            }
        }
        
        public static string RadioButtonPlotPages {
            get {
                return ResourceManager.GetString("RadioButtonPlotPages", resourceCulture);
            }
        }
        
        public static string RadioButtonPortraitAcad {
            get {
                return ResourceManager.GetString("RadioButtonPortraitAcad", resourceCulture);
            }
        }
        
        public static string RadioButtonPrint {
            get {
                return ResourceManager.GetString("RadioButtonPrint", resourceCulture);
            }
        }
        
        public static string RadioButtonProjectsFolder {
            get {
                return ResourceManager.GetString("RadioButtonProjectsFolder", resourceCulture);
            }
        }
        
        public static string RadioButtonRasterProcessing {
            get {
                return ResourceManager.GetString("RadioButtonRasterProcessing", resourceCulture);
            }
        }
        
        public static string RadioButtonScaleToFit {
            get {
                return ResourceManager.GetString("RadioButtonScaleToFit", resourceCulture);
            }
        }
        
        public static string RadioButtonSelectedViewsSheets {
            get {
                return ResourceManager.GetString("RadioButtonSelectedViewsSheets", resourceCulture);
            }
        }
        
        public static string RadioButtonSelection {
            get {
                return ResourceManager.GetString("RadioButtonSelection", resourceCulture);
            }
        }
        
        public static string RadioButtonSourceFileFolder {
            get {
                return ResourceManager.GetString("RadioButtonSourceFileFolder", resourceCulture);
            }
        }
        
        public static string RadioButtonSourceFolder {
            get {
                return ResourceManager.GetString("RadioButtonSourceFolder", resourceCulture);
            }
        }
        
        public static string RadioButtonUseDrawingAndLayout {
            get {
                return ResourceManager.GetString("RadioButtonUseDrawingAndLayout", resourceCulture);
            }
        }
        
        public static string RadioButtonUseDrawingDashLayout {
            get {
                return ResourceManager.GetString("RadioButtonUseDrawingDashLayout", resourceCulture);
            }
        }
        
        public static string RadioButtonUseDrawingOnly {
            get {
                return ResourceManager.GetString("RadioButtonUseDrawingOnly", resourceCulture);
            }
        }
        
        public static string RadioButtonUseDynamic {
            get {
                return ResourceManager.GetString("RadioButtonUseDynamic", resourceCulture);
            }
        }
        
        public static string RadioButtonUseLayout {
            get {
                return ResourceManager.GetString("RadioButtonUseLayout", resourceCulture);
            }
        }
        
        public static string RadioButtonUseProjectAndDrawing {
            get {
                return ResourceManager.GetString("RadioButtonUseProjectAndDrawing", resourceCulture);
            }
        }
        
        public static string RadioButtonVectorProcessing {
            get {
                return ResourceManager.GetString("RadioButtonVectorProcessing", resourceCulture);
            }
        }
        
        public static string RadioButtonVertical {
            get {
                return ResourceManager.GetString("RadioButtonVertical", resourceCulture);
            }
        }
        
        public static string RadioButtonZoom {
            get {
                return ResourceManager.GetString("RadioButtonZoom", resourceCulture);
            }
        }
        
        public static string RemapOutputFolderToolStripMenuItem {
            get {
                return ResourceManager.GetString("RemapOutputFolderToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string RemapOutputFolderToolStripMenuItem1 {
            get {
                return ResourceManager.GetString("RemapOutputFolderToolStripMenuItem1", resourceCulture);
            }
        }
        
        public static string Resolution {
            get {
                return ResourceManager.GetString("Resolution", resourceCulture);
            }
        }
        
        public static string RToolStripMenuItem {
            get {
                return ResourceManager.GetString("RToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string SaveAsDialogButtonAdvanced {
            get {
                return ResourceManager.GetString("SaveAsDialogButtonAdvanced", resourceCulture);
            }
        }
    }
}
