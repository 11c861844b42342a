#pragma warning disable 1591

namespace Mirilix.Plugin.Localization {
    
    
    public sealed partial class Translated {
        
        public string MenuSharePDF_Library {
            get {
                return Properties.Translated.Resources.MenuSharePDF_Library;
            }
        }
        
        public string MenuShowLog_Library {
            get {
                return Properties.Translated.Resources.MenuShowLog_Library;
            }
        }
        
        public string MSG_BATCH_LOCKED_FILES {
            get {
                return Properties.Translated.Resources.MSG_BATCH_LOCKED_FILES;
            }
        }
        
        public string MSG_COMPLETE {
            get {
                return Properties.Translated.Resources.MSG_COMPLETE;
            }
        }
        
        public string MSG_ERR_3DError {
            get {
                return Properties.Translated.Resources.MSG_ERR_3DError;
            }
        }
        
        public string MSG_ERR_ACAD2000_PLOTS {
            get {
                return Properties.Translated.Resources.MSG_ERR_ACAD2000_PLOTS;
            }
        }
        
        public string MSG_ERR_APPLICATION_OPEN {
            get {
                return Properties.Translated.Resources.MSG_ERR_APPLICATION_OPEN;
            }
        }
        
        public string MSG_ERR_BATCH_DELETE_FILES {
            get {
                return Properties.Translated.Resources.MSG_ERR_BATCH_DELETE_FILES;
            }
        }
        
        public string MSG_ERR_BOOKMARK_NOFILENAME {
            get {
                return Properties.Translated.Resources.MSG_ERR_BOOKMARK_NOFILENAME;
            }
        }
        
        public string MSG_ERR_BOOKMARK_NOTITLE {
            get {
                return Properties.Translated.Resources.MSG_ERR_BOOKMARK_NOTITLE;
            }
        }
        
        public string MSG_ERR_BOOKMARK_NOURL {
            get {
                return Properties.Translated.Resources.MSG_ERR_BOOKMARK_NOURL;
            }
        }
        
        public string MSG_ERR_COULD_NOT_SAVE_MODEL {
            get {
                return Properties.Translated.Resources.MSG_ERR_COULD_NOT_SAVE_MODEL;
            }
        }
        
        public string MSG_ERR_EMAIL_INVALID_FOLDER {
            get {
                return Properties.Translated.Resources.MSG_ERR_EMAIL_INVALID_FOLDER;
            }
        }
        
        public string MSG_ERR_EMAIL_NO_TEMPLATE_NAME {
            get {
                return Properties.Translated.Resources.MSG_ERR_EMAIL_NO_TEMPLATE_NAME;
            }
        }
        
        public string MSG_ERR_EMAIL_SAVE {
            get {
                return Properties.Translated.Resources.MSG_ERR_EMAIL_SAVE;
            }
        }
        
        public string MSG_ERR_EMPTY_FILE {
            get {
                return Properties.Translated.Resources.MSG_ERR_EMPTY_FILE;
            }
        }
        
        public string MSG_ERR_FAILED_NO_PLOTTERS {
            get {
                return Properties.Translated.Resources.MSG_ERR_FAILED_NO_PLOTTERS;
            }
        }
        
        public string MSG_ERR_FILE_ACCESS_ERROR {
            get {
                return Properties.Translated.Resources.MSG_ERR_FILE_ACCESS_ERROR;
            }
        }
        
        public string MSG_ERR_FILE_NOT_SAVED {
            get {
                return Properties.Translated.Resources.MSG_ERR_FILE_NOT_SAVED;
            }
        }
        
        public string MSG_ERR_FILENAME_INVALID {
            get {
                return Properties.Translated.Resources.MSG_ERR_FILENAME_INVALID;
            }
        }
        
        public string MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY {
            get {
                return Properties.Translated.Resources.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY;
            }
        }
        
        public string MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED {
            get {
                return Properties.Translated.Resources.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED;
            }
        }
        
        public string MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED {
            get {
                return Properties.Translated.Resources.MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED;
            }
        }
        
        public string MSG_ERR_FOLDER_OPTIONS_INVALID_PATH {
            get {
                return Properties.Translated.Resources.MSG_ERR_FOLDER_OPTIONS_INVALID_PATH;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_FOLDER {
            get {
                return Properties.Translated.Resources.MSG_ERR_FTP_INVALID_FOLDER;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_PROJECT_INFO {
            get {
                return Properties.Translated.Resources.MSG_ERR_FTP_INVALID_PROJECT_INFO;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_SERVER_INFO {
            get {
                return Properties.Translated.Resources.MSG_ERR_FTP_INVALID_SERVER_INFO;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_XML_FILE {
            get {
                return Properties.Translated.Resources.MSG_ERR_FTP_INVALID_XML_FILE;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_XML_FILENAME {
            get {
                return Properties.Translated.Resources.MSG_ERR_FTP_INVALID_XML_FILENAME;
            }
        }
        
        public string MSG_ERR_FTP_SAVE_PROJECT {
            get {
                return Properties.Translated.Resources.MSG_ERR_FTP_SAVE_PROJECT;
            }
        }
        
        public string MSG_ERR_FTP_UNIQUE_PROJECT_NAME {
            get {
                return Properties.Translated.Resources.MSG_ERR_FTP_UNIQUE_PROJECT_NAME;
            }
        }
        
        public string MSG_ERR_FTP_UNIQUE_SERVER_NAME {
            get {
                return Properties.Translated.Resources.MSG_ERR_FTP_UNIQUE_SERVER_NAME;
            }
        }
        
        public string MSG_ERR_INAVLID_SOLDAZA_FILE {
            get {
                return Properties.Translated.Resources.MSG_ERR_INAVLID_SOLDAZA_FILE;
            }
        }
        
        public string MSG_ERR_MEDIA_NO_EXIST {
            get {
                return Properties.Translated.Resources.MSG_ERR_MEDIA_NO_EXIST;
            }
        }
        
        public string MSG_ERR_MGSPS_CONFIG_NOT_FOUND {
            get {
                return Properties.Translated.Resources.MSG_ERR_MGSPS_CONFIG_NOT_FOUND;
            }
        }
        
        public string MSG_ERR_MGSPS_INVALID_NAME {
            get {
                return Properties.Translated.Resources.MSG_ERR_MGSPS_INVALID_NAME;
            }
        }
        
        public string MSG_ERR_MGSPS_UNIQUE_NAME {
            get {
                return Properties.Translated.Resources.MSG_ERR_MGSPS_UNIQUE_NAME;
            }
        }
        
        public string MSG_ERR_MISSING_VIEWS {
            get {
                return Properties.Translated.Resources.MSG_ERR_MISSING_VIEWS;
            }
        }
        
        public string StrErrModelPageSetup {
            get {
                return Properties.Translated.Resources.StrErrModelPageSetup;
            }
        }
        
        public string MSG_ERR_NO_PS_FILES {
            get {
                return Properties.Translated.Resources.MSG_ERR_NO_PS_FILES;
            }
        }
        
        public string MSG_ERR_NO_RESET_PLOTTER_FOLDER {
            get {
                return Properties.Translated.Resources.MSG_ERR_NO_RESET_PLOTTER_FOLDER;
            }
        }
        
        public string MSG_ERR_NO_SHEETS_AVAILABLE {
            get {
                return Properties.Translated.Resources.MSG_ERR_NO_SHEETS_AVAILABLE;
            }
        }
        
        public string MSG_ERR_NO_VIEWS_SHEETS_SELECTED {
            get {
                return Properties.Translated.Resources.MSG_ERR_NO_VIEWS_SHEETS_SELECTED;
            }
        }
        
        public string MSG_ERR_NOFIND_BB_PLOT_FOLDER {
            get {
                return Properties.Translated.Resources.MSG_ERR_NOFIND_BB_PLOT_FOLDER;
            }
        }
        
        public string MSG_ERR_NOSET_BB_PLOT_FOLDER {
            get {
                return Properties.Translated.Resources.MSG_ERR_NOSET_BB_PLOT_FOLDER;
            }
        }
        
        public string MSG_ERR_NOTA3DView {
            get {
                return Properties.Translated.Resources.MSG_ERR_NOTA3DView;
            }
        }
        
        public string MSG_ERR_NOTHING_TO_CONVERT {
            get {
                return Properties.Translated.Resources.MSG_ERR_NOTHING_TO_CONVERT;
            }
        }
        
        public string MSG_ERR_PASSWORD {
            get {
                return Properties.Translated.Resources.MSG_ERR_PASSWORD;
            }
        }
        
        public string MSG_ERR_Perspective {
            get {
                return Properties.Translated.Resources.MSG_ERR_Perspective;
            }
        }
        
        public string MSG_ERR_PLOT_ALL_VIEWS_FAILED {
            get {
                return Properties.Translated.Resources.MSG_ERR_PLOT_ALL_VIEWS_FAILED;
            }
        }
        
        public string MSG_ERR_PROTECTED_DOCUMENT {
            get {
                return Properties.Translated.Resources.MSG_ERR_PROTECTED_DOCUMENT;
            }
        }
        
        public string MSG_ERR_PROTECTED_DOCUMENT1 {
            get {
                return Properties.Translated.Resources.MSG_ERR_PROTECTED_DOCUMENT1;
            }
        }
        
        public string MSG_ERR_PS_DRIVER_NOT_FOUND {
            get {
                return Properties.Translated.Resources.MSG_ERR_PS_DRIVER_NOT_FOUND;
            }
        }
        
        public string MSG_ERR_READER_NOT_INSTALLED {
            get {
                return Properties.Translated.Resources.MSG_ERR_READER_NOT_INSTALLED;
            }
        }
        
        public string MSG_ERR_REVU_OPEN {
            get {
                return Properties.Translated.Resources.MSG_ERR_REVU_OPEN;
            }
        }
        
        public string MSG_ERR_SDI_PROBLEM {
            get {
                return Properties.Translated.Resources.MSG_ERR_SDI_PROBLEM;
            }
        }
        
        public string MSG_ERR_SDI_SWITCH_FAILED {
            get {
                return Properties.Translated.Resources.MSG_ERR_SDI_SWITCH_FAILED;
            }
        }
        
        public string MSG_ERR_SMPT_AUTHENTICATION {
            get {
                return Properties.Translated.Resources.MSG_ERR_SMPT_AUTHENTICATION;
            }
        }
        
        public string MSG_ERR_SMTP_SETTINGS {
            get {
                return Properties.Translated.Resources.MSG_ERR_SMTP_SETTINGS;
            }
        }
        
        public string MSG_ERR_TEXT_EDITING_MODE {
            get {
                return Properties.Translated.Resources.MSG_ERR_TEXT_EDITING_MODE;
            }
        }
        
        public string MSG_ERR_UNABLE_TO_APPLY_PAGE_SETUP {
            get {
                return Properties.Translated.Resources.MSG_ERR_UNABLE_TO_APPLY_PAGE_SETUP;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR_PbPDFDynamicAcad {
            get {
                return Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR_PbPDFDynamicAcad;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin {
            get {
                return Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR_PbPlusforOutlookPlugin {
            get {
                return Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR_PbPlusforOutlookPlugin;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR_PbPlusforPowerPointPlugin {
            get {
                return Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR_PbPlusforPowerPointPlugin;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin {
            get {
                return Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR_PbPDFforRevit2019Plugin {
            get {
                return Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR_PbPDFforRevit2019Plugin;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR_Plugin {
            get {
                return Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR_Plugin;
            }
        }
        
        public string MSG_ERR_VIEW_NOT_EXIST {
            get {
                return Properties.Translated.Resources.MSG_ERR_VIEW_NOT_EXIST;
            }
        }
        
        public string MSG_ERR_VIEW_NOT_LAYOUT {
            get {
                return Properties.Translated.Resources.MSG_ERR_VIEW_NOT_LAYOUT;
            }
        }
        
        public string StrNotLicensedForSubscription {
            get {
                return Properties.Translated.Resources.StrNotLicensedForSubscription;
            }
        }
        
        public string StrWarnBlockAttrib {
            get {
                return Properties.Translated.Resources.StrWarnBlockAttrib;
            }
        }
        
        public string MSG_WARN_CUSTOM_PAGESIZE {
            get {
                return Properties.Translated.Resources.MSG_WARN_CUSTOM_PAGESIZE;
            }
        }
        
        public string MSG_WARN_NOT_PROCESS_ANNOTATIONS {
            get {
                return Properties.Translated.Resources.MSG_WARN_NOT_PROCESS_ANNOTATIONS;
            }
        }
        
        public string MSG_WARN_NOT_PROCESS_BOOKMARKS {
            get {
                return Properties.Translated.Resources.MSG_WARN_NOT_PROCESS_BOOKMARKS;
            }
        }
        
        public string MSG_WARN_PAGE_SETUP_NOT_APPLIED {
            get {
                return Properties.Translated.Resources.MSG_WARN_PAGE_SETUP_NOT_APPLIED;
            }
        }
        
        public string MSG_WARN_PROTECTED_DOCUMENT {
            get {
                return Properties.Translated.Resources.MSG_WARN_PROTECTED_DOCUMENT;
            }
        }
        
        public string MSG_WARN_RESET_SETTINGS {
            get {
                return Properties.Translated.Resources.MSG_WARN_RESET_SETTINGS;
            }
        }
        
        public string MsgClosing {
            get {
                return Properties.Translated.Resources.MsgClosing;
            }
        }
        
        public string MsgDisplay {
            get {
                return Properties.Translated.Resources.MsgDisplay;
            }
        }
        
        public string MsgDoYouWantToSaveChanges {
            get {
                return Properties.Translated.Resources.MsgDoYouWantToSaveChanges;
            }
        }
        
        public string MsgErrorSettingContextMenuHandler {
            get {
                return Properties.Translated.Resources.MsgErrorSettingContextMenuHandler;
            }
        }
        
        public string StrExtents {
            get {
                return Properties.Translated.Resources.StrExtents;
            }
        }
        
        public string MsgLabelName {
            get {
                return Properties.Translated.Resources.MsgLabelName;
            }
        }
        
        public string StrLimits {
            get {
                return Properties.Translated.Resources.StrLimits;
            }
        }
        
        public string MsgNoVersion {
            get {
                return Properties.Translated.Resources.MsgNoVersion;
            }
        }
        
        public string MsgPage {
            get {
                return Properties.Translated.Resources.MsgPage;
            }
        }
        
        public string MsgPleaseCompleteOperationBeforeProceeding {
            get {
                return Properties.Translated.Resources.MsgPleaseCompleteOperationBeforeProceeding;
            }
        }
        
        public string MsgPlotting {
            get {
                return Properties.Translated.Resources.MsgPlotting;
            }
        }
        
        public string MsgPlottingColon {
            get {
                return Properties.Translated.Resources.MsgPlottingColon;
            }
        }
        
        public string MsgProcessDrawing {
            get {
                return Properties.Translated.Resources.MsgProcessDrawing;
            }
        }
        
        public string MsgProcessDrawingObjects {
            get {
                return Properties.Translated.Resources.MsgProcessDrawingObjects;
            }
        }
        
        public string MsgProcessTransferData {
            get {
                return Properties.Translated.Resources.MsgProcessTransferData;
            }
        }
        
        public string MsgProcessTransferHyperlinksAndBlocks {
            get {
                return Properties.Translated.Resources.MsgProcessTransferHyperlinksAndBlocks;
            }
        }
        
        public string MsgProgressPlottingRange {
            get {
                return Properties.Translated.Resources.MsgProgressPlottingRange;
            }
        }
        
        public string MsgSolidworks2004Required {
            get {
                return Properties.Translated.Resources.MsgSolidworks2004Required;
            }
        }
        
        public string MsgView {
            get {
                return Properties.Translated.Resources.MsgView;
            }
        }
        
        public string MsgWindow {
            get {
                return Properties.Translated.Resources.MsgWindow;
            }
        }
        
        public string NameToolStripMenuItem {
            get {
                return Properties.Translated.Resources.NameToolStripMenuItem;
            }
        }
        
        public string NewJobsToolStripMenuItem {
            get {
                return Properties.Translated.Resources.NewJobsToolStripMenuItem;
            }
        }
        
        public string OpenFileDialogTitle_StaplerForm {
            get {
                return Properties.Translated.Resources.OpenFileDialogTitle_StaplerForm;
            }
        }
        
        public string OpenFileDialogTitle_BatchWizard {
            get {
                return Properties.Translated.Resources.OpenFileDialogTitle_BatchWizard;
            }
        }
        
        public string OpenToolStripMenuItem {
            get {
                return Properties.Translated.Resources.OpenToolStripMenuItem;
            }
        }
        
        public string OpenToolStripMenuItem1 {
            get {
                return Properties.Translated.Resources.OpenToolStripMenuItem1;
            }
        }
        
        public string OptionsToolStripMenuItem1 {
            get {
                return Properties.Translated.Resources.OptionsToolStripMenuItem1;
            }
        }
        
        public string PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE {
            get {
                return Properties.Translated.Resources.PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE;
            }
        }
        
        public string PageSetupImportFilter {
            get {
                return Properties.Translated.Resources.PageSetupImportFilter;
            }
        }
        
        public string PageSetupManMsgEnterName {
            get {
                return Properties.Translated.Resources.PageSetupManMsgEnterName;
            }
        }
        
        public string PageSetupMsgReadOnly {
            get {
                return Properties.Translated.Resources.PageSetupMsgReadOnly;
            }
        }
        
        public string Paper10x11 {
            get {
                return Properties.Translated.Resources.Paper10x11;
            }
        }
        
        public string Paper10x14 {
            get {
                return Properties.Translated.Resources.Paper10x14;
            }
        }
        
        public string Paper15x11 {
            get {
                return Properties.Translated.Resources.Paper15x11;
            }
        }
        
        public string Paper35mmSlide {
            get {
                return Properties.Translated.Resources.Paper35mmSlide;
            }
        }
        
        public string Paper9x11 {
            get {
                return Properties.Translated.Resources.Paper9x11;
            }
        }
        
        public string PaperANSI_A_H {
            get {
                return Properties.Translated.Resources.PaperANSI_A_H;
            }
        }
        
        public string PaperANSI_C {
            get {
                return Properties.Translated.Resources.PaperANSI_C;
            }
        }
        
        public string PaperANSI_C_Sheet {
            get {
                return Properties.Translated.Resources.PaperANSI_C_Sheet;
            }
        }
        
        public string PaperANSI_D {
            get {
                return Properties.Translated.Resources.PaperANSI_D;
            }
        }
        
        public string PaperANSI_D_Sheet {
            get {
                return Properties.Translated.Resources.PaperANSI_D_Sheet;
            }
        }
        
        public string PaperANSI_E {
            get {
                return Properties.Translated.Resources.PaperANSI_E;
            }
        }
        
        public string PaperANSI_E_Sheet {
            get {
                return Properties.Translated.Resources.PaperANSI_E_Sheet;
            }
        }
        
        public string PaperANSI_J4 {
            get {
                return Properties.Translated.Resources.PaperANSI_J4;
            }
        }
        
        public string PaperANSI_J6 {
            get {
                return Properties.Translated.Resources.PaperANSI_J6;
            }
        }
        
        public string PaperARCH_A {
            get {
                return Properties.Translated.Resources.PaperARCH_A;
            }
        }
        
        public string PaperARCH_B {
            get {
                return Properties.Translated.Resources.PaperARCH_B;
            }
        }
        
        public string PaperARCH_C {
            get {
                return Properties.Translated.Resources.PaperARCH_C;
            }
        }
        
        public string PaperARCH_D {
            get {
                return Properties.Translated.Resources.PaperARCH_D;
            }
        }
        
        public string PaperARCH_E {
            get {
                return Properties.Translated.Resources.PaperARCH_E;
            }
        }
        
        public string PaperARCH_E1 {
            get {
                return Properties.Translated.Resources.PaperARCH_E1;
            }
        }
        
        public string PaperARCH_E1_H {
            get {
                return Properties.Translated.Resources.PaperARCH_E1_H;
            }
        }
        
        public string PaperBanner {
            get {
                return Properties.Translated.Resources.PaperBanner;
            }
        }
        
        public string PaperBIND_ANSI_D {
            get {
                return Properties.Translated.Resources.PaperBIND_ANSI_D;
            }
        }
        
        public string PaperBIND_ANSI_E {
            get {
                return Properties.Translated.Resources.PaperBIND_ANSI_E;
            }
        }
        
        public string PaperBIND_ARCH_D {
            get {
                return Properties.Translated.Resources.PaperBIND_ARCH_D;
            }
        }
        
        public string PaperBIND_ARCH_E {
            get {
                return Properties.Translated.Resources.PaperBIND_ARCH_E;
            }
        }
        
        public string PaperEnvelope10 {
            get {
                return Properties.Translated.Resources.PaperEnvelope10;
            }
        }
        
        public string PaperEnvelope11 {
            get {
                return Properties.Translated.Resources.PaperEnvelope11;
            }
        }
        
        public string PaperEnvelope12 {
            get {
                return Properties.Translated.Resources.PaperEnvelope12;
            }
        }
        
        public string PaperEnvelope14 {
            get {
                return Properties.Translated.Resources.PaperEnvelope14;
            }
        }
        
        public string PaperEnvelope9 {
            get {
                return Properties.Translated.Resources.PaperEnvelope9;
            }
        }
        
        public string PaperEnvelopeB4 {
            get {
                return Properties.Translated.Resources.PaperEnvelopeB4;
            }
        }
        
        public string PaperEnvelopeB5 {
            get {
                return Properties.Translated.Resources.PaperEnvelopeB5;
            }
        }
        
        public string PaperEnvelopeB6 {
            get {
                return Properties.Translated.Resources.PaperEnvelopeB6;
            }
        }
        
        public string PaperEnvelopeC3 {
            get {
                return Properties.Translated.Resources.PaperEnvelopeC3;
            }
        }
        
        public string PaperEnvelopeC4 {
            get {
                return Properties.Translated.Resources.PaperEnvelopeC4;
            }
        }
        
        public string PaperEnvelopeC5 {
            get {
                return Properties.Translated.Resources.PaperEnvelopeC5;
            }
        }
        
        public string PaperEnvelopeC6 {
            get {
                return Properties.Translated.Resources.PaperEnvelopeC6;
            }
        }
        
        public string PaperEnvelopeC65 {
            get {
                return Properties.Translated.Resources.PaperEnvelopeC65;
            }
        }
        
        public string PaperEnvelopeDL {
            get {
                return Properties.Translated.Resources.PaperEnvelopeDL;
            }
        }
        
        public string PaperEnvelopeItaly {
            get {
                return Properties.Translated.Resources.PaperEnvelopeItaly;
            }
        }
        
        public string PaperEnvelopeMonarch {
            get {
                return Properties.Translated.Resources.PaperEnvelopeMonarch;
            }
        }
        
        public string PaperEnvelopePersonal {
            get {
                return Properties.Translated.Resources.PaperEnvelopePersonal;
            }
        }
        
        public string PaperExecutive {
            get {
                return Properties.Translated.Resources.PaperExecutive;
            }
        }
        
        public string PaperFanfoldLegalGerman {
            get {
                return Properties.Translated.Resources.PaperFanfoldLegalGerman;
            }
        }
        
        public string PaperFanfoldStdGerman {
            get {
                return Properties.Translated.Resources.PaperFanfoldStdGerman;
            }
        }
        
        public string PaperFanfoldUS {
            get {
                return Properties.Translated.Resources.PaperFanfoldUS;
            }
        }
        
        public string PaperFolio {
            get {
                return Properties.Translated.Resources.PaperFolio;
            }
        }
        
        public string PaperHagakiCard {
            get {
                return Properties.Translated.Resources.PaperHagakiCard;
            }
        }
        
        public string PaperISO_A0 {
            get {
                return Properties.Translated.Resources.PaperISO_A0;
            }
        }
        
        public string PaperISO_A0_24 {
            get {
                return Properties.Translated.Resources.PaperISO_A0_24;
            }
        }
        
        public string PaperISO_A0_26 {
            get {
                return Properties.Translated.Resources.PaperISO_A0_26;
            }
        }
        
        public string PaperISO_A1 {
            get {
                return Properties.Translated.Resources.PaperISO_A1;
            }
        }
        
        public string PaperISO_A2 {
            get {
                return Properties.Translated.Resources.PaperISO_A2;
            }
        }
        
        public string PaperISO_A3 {
            get {
                return Properties.Translated.Resources.PaperISO_A3;
            }
        }
        
        public string PaperISO_A4 {
            get {
                return Properties.Translated.Resources.PaperISO_A4;
            }
        }
        
        public string PaperISO_A4_Extra {
            get {
                return Properties.Translated.Resources.PaperISO_A4_Extra;
            }
        }
    }
}
#pragma warning restore 1591
