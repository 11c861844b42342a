#pragma warning disable 1591

namespace Mirilix.Core.Localization {
    
    
    /// <summary>
    ///   Provides access to localized resources.
    /// </summary>
    public sealed partial class Translated {
        
        public string PDFPrintSetupTypeTileAllPages {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PDFPrintSetupTypeTileAllPages;
            }
        }
        public string PDFPrintSetupTypeTileLargePages {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PDFPrintSetupTypeTileLargePages;
            }
        }
        public string Pending3DViewMessage {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Pending3DViewMessage;
            }
        }
        public string PendingAlertMessage {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PendingAlertMessage;
            }
        }
        public string PendingSequenceMessage {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PendingSequenceMessage;
            }
        }
        public string PleaseUpgrade {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PleaseUpgrade;
            }
        }
        public string PleaseUpgradeAccessFeature {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PleaseUpgradeAccessFeature;
            }
        }
        public string PleaseUpgradeFileType {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PleaseUpgradeFileType;
            }
        }
        public string PleaseUpgradeToolchestFormat {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PleaseUpgradeToolchestFormat;
            }
        }
        public string PleaseUpgradeToolchestColorsFormat {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PleaseUpgradeToolchestColorsFormat;
            }
        }
        public string PleaseUpgradeScriptEditor {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PleaseUpgradeScriptEditor;
            }
        }
        public string PleaseUpgradeStapler {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PleaseUpgradeStapler;
            }
        }
        public string plotStyleCaption {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.plotStyleCaption;
            }
        }
        public string plotStyleDescription {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.plotStyleDescription;
            }
        }
        public string PostProcessing {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PostProcessing;
            }
        }
        public string PrependErrorMessge {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PrependErrorMessge;
            }
        }
        public string ProcessCopyingFiles {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProcessCopyingFiles;
            }
        }
        public string ProductNameLongStudioProjects {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProductNameLongStudioProjects;
            }
        }
        public string ProductPackages {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProductPackages;
            }
        }
        public string ProgressCopyAll {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressCopyAll;
            }
        }
        public string ProgressCopyFiles {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressCopyFiles;
            }
        }
        public string ProgressCopyPC3Files {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressCopyPC3Files;
            }
        }
        public string ProgressDonePlotting {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressDonePlotting;
            }
        }
        public string ProgressPlottingAllSlides {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressPlottingAllSlides;
            }
        }
        public string ProgressPlottingCurrentSlide {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressPlottingCurrentSlide;
            }
        }
        public string ProgressPlottingSlideRange {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressPlottingSlideRange;
            }
        }
        public string ProgressTitleConvertingFile {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressTitleConvertingFile;
            }
        }
        public string ProgressTitleCreatingPdf {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressTitleCreatingPdf;
            }
        }
        public string ProgressTitleDone {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressTitleDone;
            }
        }
        public string ProgressTitleFinalizingBatchConversion {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressTitleFinalizingBatchConversion;
            }
        }
        public string ProgressTitleMovingFile {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressTitleMovingFile;
            }
        }
        public string ProgressTitlePostProcess {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressTitlePostProcess;
            }
        }
        public string ProgressTitlePostprocessing {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressTitlePostprocessing;
            }
        }
        public string ProgressTransferringBookmarks {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressTransferringBookmarks;
            }
        }
        public string ProgressTransferringHyperlinks {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProgressTransferringHyperlinks;
            }
        }
        public string ProjectEngineer {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProjectEngineer;
            }
        }
        public string ProjectManager {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ProjectManager;
            }
        }
        public string QuestionCopyPrinterPageSizeFiles {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.QuestionCopyPrinterPageSizeFiles;
            }
        }
        public string QuestionDeleteForm {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.QuestionDeleteForm;
            }
        }
        public string QuestionPrinterConfigFileChanged {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.QuestionPrinterConfigFileChanged;
            }
        }
        public string QuestionReplaceFile {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.QuestionReplaceFile;
            }
        }
        public string QuestionReplaceFileCaption {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.QuestionReplaceFileCaption;
            }
        }
        public string QuestionTitleDeleteForm {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.QuestionTitleDeleteForm;
            }
        }
        public string ReadOnly {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ReadOnly;
            }
        }
        public string RegTrialExpiredInfo {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTrialExpiredInfo;
            }
        }
        public string RegTrialExpiredInfo_Beta {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTrialExpiredInfo_Beta;
            }
        }
        public string RegTrialLastInfo {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTrialLastInfo;
            }
        }
        public string RegTrialLastInfo_Beta {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTrialLastInfo_Beta;
            }
        }
        public string RegTrialNormalInfo {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTrialNormalInfo;
            }
        }
        public string RegTrialNormalInfo_Beta {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTrialNormalInfo_Beta;
            }
        }
        public string RegTrialSubtitle {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTrialSubtitle;
            }
        }
        public string RegTrialSubtitle_Beta {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTrialSubtitle_Beta;
            }
        }
        public string RegTypeError {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTypeError;
            }
        }
        public string RegTypePrint {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.RegTypePrint;
            }
        }
        public string Role {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Role;
            }
        }
        public string SaveAsDialogAppendModeAppend {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SaveAsDialogAppendModeAppend;
            }
        }
        public string SaveAsDialogAppendModePrepend {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SaveAsDialogAppendModePrepend;
            }
        }
        public string SaveAsDialogCheckBoxDeletePS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SaveAsDialogCheckBoxDeletePS;
            }
        }
        public string SaveAsDialogLabelAppend {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SaveAsDialogLabelAppend;
            }
        }
        public string SaveAsDialogLabelColorSetting {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SaveAsDialogLabelColorSetting;
            }
        }
        public string SaveAsDialogRadioButtonImageCompressionPhotographicsJPEG {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SaveAsDialogRadioButtonImageCompressionPhotographicsJPEG;
            }
        }
        public string SaveMode {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SaveMode;
            }
        }
        public string ScreenTipAdditionalMenuItems {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ScreenTipAdditionalMenuItems;
            }
        }
        public string ScreenTipOpenAbout {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ScreenTipOpenAbout;
            }
        }
        public string ScreenTipOpenHelp {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ScreenTipOpenHelp;
            }
        }
        public string ScreenTipOpenLog {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ScreenTipOpenLog;
            }
        }
        public string SelectFolders {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SelectFolders;
            }
        }
        public string SelectFoldersToolTip {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SelectFoldersToolTip;
            }
        }
        public string SharePointModernAuthentication {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SharePointModernAuthentication;
            }
        }
        public string SharingThisInformationHelpsUsBetterUnderstandUsageBehavior {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SharingThisInformationHelpsUsBetterUnderstandUsageBehavior;
            }
        }
        public string Skip {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Skip;
            }
        }
        public string SpecialtyContractors {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.SpecialtyContractors;
            }
        }
        public string StatementUnprotect {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StatementUnprotect;
            }
        }
        public string Str {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str;
            }
        }
        public string Str___ReductionInSize {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str___ReductionInSize;
            }
        }
        public string Str_Bookmarks {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str_Bookmarks;
            }
        }
        public string STR_Checked {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.STR_Checked;
            }
        }
        public string STR_DeskTop {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.STR_DeskTop;
            }
        }
        public string Str_Diff {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str_Diff;
            }
        }
        public string STR_EntireNetwork {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.STR_EntireNetwork;
            }
        }
        public string STR_MicrosoftWinNet {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.STR_MicrosoftWinNet;
            }
        }
        public string STR_MyComputer {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.STR_MyComputer;
            }
        }
        public string STR_MyDocuments {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.STR_MyDocuments;
            }
        }
        public string STR_MyNetwork {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.STR_MyNetwork;
            }
        }
        public string STR_NetHood {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.STR_NetHood;
            }
        }
        public string STR_Unchecked {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.STR_Unchecked;
            }
        }
        public string Str_Underscore {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str_Underscore;
            }
        }
        public string Str0_125_inch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str0_125_inch;
            }
        }
        public string Str0_25_inch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str0_25_inch;
            }
        }
        public string Str0_5_inch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str0_5_inch;
            }
        }
        public string Str0110 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str0110;
            }
        }
        public string Str0111 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str0111;
            }
        }
        public string Str025 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str025;
            }
        }
        public string Str0251 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str0251;
            }
        }
        public string Str051 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str051;
            }
        }
        public string Str052 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str052;
            }
        }
        public string Str075 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str075;
            }
        }
        public string Str0751 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str0751;
            }
        }
        public string Str0Replies {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str0Replies;
            }
        }
        public string Str1_inch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1_inch;
            }
        }
        public string Str100 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str100;
            }
        }
        public string Str1000Elements {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1000Elements;
            }
        }
        public string Str1004 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1004;
            }
        }
        public string Str100Elements {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str100Elements;
            }
        }
        public string Str100Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str100Pixelsinch;
            }
        }
        public string Str10AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str10AM;
            }
        }
        public string Str10PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str10PM;
            }
        }
        public string Str10To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str10To1;
            }
        }
        public string Str11AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str11AM;
            }
        }
        public string Str11PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str11PM;
            }
        }
        public string Str1200Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1200Pixelsinch;
            }
        }
        public string Str120Days {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str120Days;
            }
        }
        public string Str120Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str120Pixelsinch;
            }
        }
        public string Str123456 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str123456;
            }
        }
        public string Str1234561 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1234561;
            }
        }
        public string Str1234564 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1234564;
            }
        }
        public string Str12AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str12AM;
            }
        }
        public string Str12PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str12PM;
            }
        }
        public string Str12To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str12To1;
            }
        }
        public string Str14Standard {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str14Standard;
            }
        }
        public string Str150Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str150Pixelsinch;
            }
        }
        public string Str15Compressed {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str15Compressed;
            }
        }
        public string Str16To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str16To1;
            }
        }
        public string Str180Degrees {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str180Degrees;
            }
        }
        public string Str1AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1AM;
            }
        }
        public string Str1Day {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1Day;
            }
        }
        public string Str1PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1PM;
            }
        }
        public string Str1Year {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str1Year;
            }
        }
        public string Str2_inch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str2_inch;
            }
        }
        public string Str2004 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str2004;
            }
        }
        public string Str200Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str200Pixelsinch;
            }
        }
        public string Str20Fps {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str20Fps;
            }
        }
        public string Str20To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str20To1;
            }
        }
        public string Str2400Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str2400Pixelsinch;
            }
        }
        public string Str24Hours {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str24Hours;
            }
        }
        public string Str250Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str250Pixelsinch;
            }
        }
        public string Str2AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str2AM;
            }
        }
        public string Str2PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str2PM;
            }
        }
        public string Str2To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str2To1;
            }
        }
        public string Str3_inch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3_inch;
            }
        }
        public string Str300Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str300Pixelsinch;
            }
        }
        public string Str30Days {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str30Days;
            }
        }
        public string Str30Fps {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str30Fps;
            }
        }
        public string Str32bit {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str32bit;
            }
        }
        public string Str32To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str32To1;
            }
        }
        public string Str350Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str350Pixelsinch;
            }
        }
        public string Str3AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3AM;
            }
        }
        public string Str3DContent {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DContent;
            }
        }
        public string Str3DContentColon {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DContentColon;
            }
        }
        public string Str3DFileColon {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DFileColon;
            }
        }
        public string Str3DFilePathNotFound {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DFilePathNotFound;
            }
        }
        public string Str3DFilePathNotFoundOnClipboard {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DFilePathNotFoundOnClipboard;
            }
        }
        public string Str3DInteractionMessage {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DInteractionMessage;
            }
        }
        public string Str3DModelSelectionColors {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DModelSelectionColors;
            }
        }
        public string Str3DModelTree {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DModelTree;
            }
        }
        public string Str3DPRCWarningMessage {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DPRCWarningMessage;
            }
        }
        public string Str3DProperties {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DProperties;
            }
        }
        public string Str3DRenderingOptions {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DRenderingOptions;
            }
        }
        public string Str3DSettings {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DSettings;
            }
        }
        public string Str3DViewProperties {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3DViewProperties;
            }
        }
        public string Str3PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str3PM;
            }
        }
        public string Str4_inch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str4_inch;
            }
        }
        public string Str400Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str400Pixelsinch;
            }
        }
        public string Str40Fps {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str40Fps;
            }
        }
        public string Str450Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str450Pixelsinch;
            }
        }
        public string Str4AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str4AM;
            }
        }
        public string Str4PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str4PM;
            }
        }
        public string Str4To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str4To1;
            }
        }
        public string Str500Elements {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str500Elements;
            }
        }
        public string Str5AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str5AM;
            }
        }
        public string Str5PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str5PM;
            }
        }
        public string Str5To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str5To1;
            }
        }
        public string Str600Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str600Pixelsinch;
            }
        }
        public string Str60Days {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str60Days;
            }
        }
        public string Str60Fps {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str60Fps;
            }
        }
        public string Str64bit {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str64bit;
            }
        }
        public string Str6AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str6AM;
            }
        }
        public string Str6PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str6PM;
            }
        }
        public string Str6To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str6To1;
            }
        }
        public string Str72Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str72Pixelsinch;
            }
        }
        public string Str7AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str7AM;
            }
        }
        public string Str7PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str7PM;
            }
        }
        public string Str85X11 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str85X11;
            }
        }
        public string Str85X11Inches {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str85X11Inches;
            }
        }
        public string Str8AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str8AM;
            }
        }
        public string Str8bitColor {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str8bitColor;
            }
        }
        public string Str8PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str8PM;
            }
        }
        public string Str8To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str8To1;
            }
        }
        public string Str90Days {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str90Days;
            }
        }
        public string Str96Pixelsinch {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str96Pixelsinch;
            }
        }
        public string Str9AM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str9AM;
            }
        }
        public string Str9PM {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str9PM;
            }
        }
        public string Str9To1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Str9To1;
            }
        }
        public string StrA__Reduction {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrA__Reduction;
            }
        }
        public string StrA303DETAIL {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrA303DETAIL;
            }
        }
        public string StrAbbrev {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAbbrev;
            }
        }
        public string StrAboutAdministrator {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAboutAdministrator;
            }
        }
        public string StrAboutAmp {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAboutAmp;
            }
        }
        public string StrAboutDradeZaPlugin {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAboutDradeZaPlugin;
            }
        }
        public string StrAboutMirilixRevu {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAboutMirilixRevu;
            }
        }
        public string StrAboutMirilixRevuEllipsis {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAboutMirilixRevuEllipsis;
            }
        }
        public string StrAboutBlueprint {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAboutBlueprint;
            }
        }
        public string StrAbsolute {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAbsolute;
            }
        }
        public string StrAbsolutePageNumbers {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAbsolutePageNumbers;
            }
        }
        public string StrAccelerated {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAccelerated;
            }
        }
        public string StrAccess {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAccess;
            }
        }
        public string StrAccessdenied {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAccessdenied;
            }
        }
        public string StrAccessHistory {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAccessHistory;
            }
        }
        public string StrAccountName {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAccountName;
            }
        }
        public string StrAccountSettings {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAccountSettings;
            }
        }
        public string StrAccuracy {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAccuracy;
            }
        }
    }
}

#pragma warning restore 1591
