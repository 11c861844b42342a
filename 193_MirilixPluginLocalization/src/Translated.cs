/*
 * Exposes translated strings as read-only instance properties of Translated, and offers one method
 * that returns the underlying ResourceManager. Each property forwards to the same-named static
 * member of Properties.Translated.Resources. The class has no fields and no constructor logic, so
 * every instance returns exactly what the resource class yields and holds nothing of its own. No
 * value is captured or cached here, because each property body is evaluated again on every read.
 * The typed properties give compile-checked access to fixed keys, while GetResourceManager serves
 * lookups whose key is only known as a string at run time.
 */
namespace Mirilix.Plugin.Localization
{
    /// <summary>
    /// Class for representing translated resource values from the Localization.dll.
    /// </summary>
    public sealed partial class Translated ////////////////////////////////////////////////////////////////////////////
    {
        /// <summary>
        /// Returns the ResourceManager instance exposed by Properties.Translated.Resources instead
        /// of creating a new one. Callers use it for lookups by string key, for example
        /// ResourceManager.GetString with a name and a CultureInfo, when the key they need is built
        /// at run time or is not one of the properties below.
        /// </summary>
        public System.Resources.ResourceManager GetResourceManager()
        {
            return Properties.Translated.Resources.ResourceManager;
        }

        /// <summary>
        /// Each property below is an expression-bodied getter with no setter and no backing field,
        /// so reading Caption_PDFSecurity2Tab evaluates
        /// Properties.Translated.Resources.Caption_PDFSecurity2Tab at that moment. Every property
        /// name in this class matches the member it reads. Renaming or removing a resource key
        /// therefore stops this code compiling until the matching line here is changed as well.
        /// </summary>
        public string Caption_PDFSecurity2Tab => Properties.Translated.Resources.Caption_PDFSecurity2Tab;
        public string StrCopyFiles => Properties.Translated.Resources.StrCopyFiles;
        /// <summary>
        /// The Text_ entries up to Text_FormGlobalSettings follow one pattern, Text_ followed by a
        /// form or dialog name, copied from the resource keys. A new key of this kind needs one
        /// more forwarder in the same one-line shape.
        /// </summary>
        public string Text_FormImageResAdd => Properties.Translated.Resources.Text_FormImageResAdd;
        public string Text_FormPbMngr => Properties.Translated.Resources.Text_FormPbMngr;
        public string Text_Dialog3DSettings => Properties.Translated.Resources.Text_Dialog3DSettings;
        public string Text_FailedToConvertDialog => Properties.Translated.Resources.Text_FailedToConvertDialog;
        public string Text_OnePDFPerPageDialog => Properties.Translated.Resources.Text_OnePDFPerPageDialog;
        public string Text_SelectViewsDialog => Properties.Translated.Resources.Text_SelectViewsDialog;
        public string Text_TextInput => Properties.Translated.Resources.Text_TextInput;
        public string Text_IFCConversionDialog => Properties.Translated.Resources.Text_IFCConversionDialog;
        public string Text_NewJob => Properties.Translated.Resources.Text_NewJob;
        public string Text_Settings => Properties.Translated.Resources.Text_Settings;
        public string Text_StaplerPreProcessErrors => Properties.Translated.Resources.Text_StaplerPreProcessErrors;
        public string Text_StaplerProgress => Properties.Translated.Resources.Text_StaplerProgress;
        public string Text_BBPostProcessDialog => Properties.Translated.Resources.Text_BBPostProcessDialog;
        public string Text_FormManagePageAdd => Properties.Translated.Resources.Text_FormManagePageAdd;
        public string Text_FormManagePageSizes => Properties.Translated.Resources.Text_FormManagePageSizes;
        public string Text_PostProcessDialog => Properties.Translated.Resources.Text_PostProcessDialog;
        public string Text_BatchCompleteForm => Properties.Translated.Resources.Text_BatchCompleteForm;
        public string Text_BatchOptionsForm => Properties.Translated.Resources.Text_BatchOptionsForm;
        public string Text_BatchOverwriteForm => Properties.Translated.Resources.Text_BatchOverwriteForm;
        public string Text_BatchPlotFormRedux => Properties.Translated.Resources.Text_BatchPlotFormRedux;
        public string Text_BatchProcessForm => Properties.Translated.Resources.Text_BatchProcessForm;
        public string Text_BatchStartupFormRedux => Properties.Translated.Resources.Text_BatchStartupFormRedux;
        public string Text_BatchWizard => Properties.Translated.Resources.Text_BatchWizard;
        public string Text_FormWarnBatch => Properties.Translated.Resources.Text_FormWarnBatch;
        public string Text_LayoutsForm => Properties.Translated.Resources.Text_LayoutsForm;
        public string Text_AboutForm => Properties.Translated.Resources.Text_AboutForm;
        public string Text_AdvancedSettingsForm => Properties.Translated.Resources.Text_AdvancedSettingsForm;
        public string Text_FolderOptionsForm => Properties.Translated.Resources.Text_FolderOptionsForm;
        public string Text_FormDynamicText => Properties.Translated.Resources.Text_FormDynamicText;
        public string Text_GUITapForm => Properties.Translated.Resources.Text_GUITapForm;
        public string Text_GUITapSingleForm => Properties.Translated.Resources.Text_GUITapSingleForm;
        public string Text_InputForm => Properties.Translated.Resources.Text_InputForm;
        public string Text_PageSetupManagementForm => Properties.Translated.Resources.Text_PageSetupManagementForm;
        public string Text_PromptForPassword => Properties.Translated.Resources.Text_PromptForPassword;
        public string Text_ConfigureEmail => Properties.Translated.Resources.Text_ConfigureEmail;
        public string Text_EmailTempateNameForm => Properties.Translated.Resources.Text_EmailTempateNameForm;
        public string Text_WhatToPlotForm => Properties.Translated.Resources.Text_WhatToPlotForm;
        public string Text_CustomBookmark => Properties.Translated.Resources.Text_CustomBookmark;
        public string Text_EnterPassword => Properties.Translated.Resources.Text_EnterPassword;
        public string Text_FormCustomizeFileProperties => Properties.Translated.Resources.Text_FormCustomizeFileProperties;
        public string Text_FormGlobalSettings => Properties.Translated.Resources.Text_FormGlobalSettings;
        /// <summary>
        /// From AboutMsgVersion on, the entries run roughly in alphabetical order of key, with
        /// exceptions such as the Mirilix entries after BlendMode4Darken and MenuHelp_Addin before
        /// the Button entries. Property order has no effect on behaviour, so a new entry can go
        /// anywhere in the class body.
        /// </summary>
        public string AboutMsgVersion => Properties.Translated.Resources.AboutMsgVersion;
        public string AboutToolStripMenuItem_BatchPlotFormRedux => Properties.Translated.Resources.AboutToolStripMenuItem_BatchPlotFormRedux;
        /// <summary>
        /// The AddToPubDocResultEnu_ keys share one prefix followed by an identifier. To look one
        /// up from a name built at run time, such as the prefix joined to an identifier string,
        /// call GetResourceManager and pass the full key string, since a property here can only be
        /// read by its fixed name.
        /// </summary>
        public string AddToPubDocResultEnu_pbAcadPsPrinterDriverNotAvail => Properties.Translated.Resources.AddToPubDocResultEnu_pbAcadPsPrinterDriverNotAvail;
        public string AddToPubDocResultEnu_pbAcadSetPlotterFailed => Properties.Translated.Resources.AddToPubDocResultEnu_pbAcadSetPlotterFailed;
        public string AddToPubDocResultEnu_pbAcadSetPlotterSearchFolderFailed => Properties.Translated.Resources.AddToPubDocResultEnu_pbAcadSetPlotterSearchFolderFailed;
        public string AddToPubDocResultEnu_pbAcadSetViewFailed => Properties.Translated.Resources.AddToPubDocResultEnu_pbAcadSetViewFailed;
        public string AddToPubDocResultEnu_pbAddPstoPubDocFailed => Properties.Translated.Resources.AddToPubDocResultEnu_pbAddPstoPubDocFailed;
        public string AddToPubDocResultEnu_pbCreateMirilixComponentsFailed => Properties.Translated.Resources.AddToPubDocResultEnu_pbCreateMirilixComponentsFailed;
        public string AddToPubDocResultEnu_pbLayoutNotExist => Properties.Translated.Resources.AddToPubDocResultEnu_pbLayoutNotExist;
        public string AddToPubDocResultEnu_pbLocateAnnotationCoordSysFailed => Properties.Translated.Resources.AddToPubDocResultEnu_pbLocateAnnotationCoordSysFailed;
        public string AddToPubDocResultEnu_pbNativeAppActiveXFailure => Properties.Translated.Resources.AddToPubDocResultEnu_pbNativeAppActiveXFailure;
        public string AddToPubDocResultEnu_pbNativePlotSettingsNotExist => Properties.Translated.Resources.AddToPubDocResultEnu_pbNativePlotSettingsNotExist;
        public string AddToPubDocResultEnu_pbRuntimeError => Properties.Translated.Resources.AddToPubDocResultEnu_pbRuntimeError;
        public string AddToPubDocResultEnu_pbWarnAcadPlotTypeNotSupportAnnotations => Properties.Translated.Resources.AddToPubDocResultEnu_pbWarnAcadPlotTypeNotSupportAnnotations;
        public string AddToPubDocResultEnu_pbWarnMissingDependency => Properties.Translated.Resources.AddToPubDocResultEnu_pbWarnMissingDependency;
        public string AntiAliasGraphics => Properties.Translated.Resources.AntiAliasGraphics;
        public string ApplicationToolStripMenuItem => Properties.Translated.Resources.ApplicationToolStripMenuItem;
        public string AsposeLicensingError => Properties.Translated.Resources.AsposeLicensingError;
        public string BadTargetFilename => Properties.Translated.Resources.BadTargetFilename;
        /// <summary>
        /// The BatchCommand_ keys, including the Distillery variants, are separate entries read
        /// independently, and nothing in this class chooses between them.
        /// </summary>
        public string BatchCommand_Begin => Properties.Translated.Resources.BatchCommand_Begin;
        public string BatchCommand_BeginDistillery => Properties.Translated.Resources.BatchCommand_BeginDistillery;
        public string BatchCommand_Convert => Properties.Translated.Resources.BatchCommand_Convert;
        public string BatchCommand_ConvertDistillery => Properties.Translated.Resources.BatchCommand_ConvertDistillery;
        public string BatchCommand_NoCommand => Properties.Translated.Resources.BatchCommand_NoCommand;
        public string BatchCommand_SaveDistillery => Properties.Translated.Resources.BatchCommand_SaveDistillery;
        /// <summary>
        /// The BatchErrMsg entries are plain strings as returned by the resource class. Any
        /// placeholders they contain are filled by the caller, not here.
        /// </summary>
        public string BatchErrMsgCouldNotBeginSaveOfFile => Properties.Translated.Resources.BatchErrMsgCouldNotBeginSaveOfFile;
        public string BatchErrMsgCouldNotCloseFile => Properties.Translated.Resources.BatchErrMsgCouldNotCloseFile;
        public string BatchErrMsgCouldNotOpenFile => Properties.Translated.Resources.BatchErrMsgCouldNotOpenFile;
        public string BatchErrMsgCouldNotProcessPageSetupSwitch => Properties.Translated.Resources.BatchErrMsgCouldNotProcessPageSetupSwitch;
        public string BatchErrMsgCouldNotRestorePageSetup => Properties.Translated.Resources.BatchErrMsgCouldNotRestorePageSetup;
        public string BatchErrMsgException => Properties.Translated.Resources.BatchErrMsgException;
        public string BatchErrMsgFileNotFound => Properties.Translated.Resources.BatchErrMsgFileNotFound;
        public string BatchErrMsgPlotFileAlreadyExistsInList => Properties.Translated.Resources.BatchErrMsgPlotFileAlreadyExistsInList;
        public string BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected => Properties.Translated.Resources.BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected;
        public string BatchErrMsgWizardFileAlreadyExists => Properties.Translated.Resources.BatchErrMsgWizardFileAlreadyExists;
        public string BatchErrMsgWizardNoOutputFolderSelected => Properties.Translated.Resources.BatchErrMsgWizardNoOutputFolderSelected;
        public string BatchErrMsgWizardSourceFileListIsBlack => Properties.Translated.Resources.BatchErrMsgWizardSourceFileListIsBlack;
        /// <summary>
        /// BatchErrMsgWizardTitle is its own key, separate from the wizard message keys around it,
        /// so a caller that wants a title and a message reads two properties.
        /// </summary>
        public string BatchErrMsgWizardTitle => Properties.Translated.Resources.BatchErrMsgWizardTitle;
        public string BatchMsgBatchCompletedSuccessfully => Properties.Translated.Resources.BatchMsgBatchCompletedSuccessfully;
        public string BatchMsgBatchCompletedWithErrors => Properties.Translated.Resources.BatchMsgBatchCompletedWithErrors;
        public string BatchMsgBatchCompletedWithWarnings => Properties.Translated.Resources.BatchMsgBatchCompletedWithWarnings;
        public string BatchMsgBatchProcessAreYouSureYouWantToStopBatch => Properties.Translated.Resources.BatchMsgBatchProcessAreYouSureYouWantToStopBatch;
        /// <summary>
        /// The question text and its Title variant are two keys, each read on its own. Changing one
        /// in the resources leaves the other as it was.
        /// </summary>
        public string BatchMsgBatchProcessAreYouSureYouWantToStopBatchTitle => Properties.Translated.Resources.BatchMsgBatchProcessAreYouSureYouWantToStopBatchTitle;
        public string BatchMsgBatchProcessItems => Properties.Translated.Resources.BatchMsgBatchProcessItems;
        public string BatchMsgModified => Properties.Translated.Resources.BatchMsgModified;
        public string BatchMsgOpenCloseDrawing => Properties.Translated.Resources.BatchMsgOpenCloseDrawing;
        public string BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite => Properties.Translated.Resources.BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite;
        public string BatchMsgOverwriteTipeNoOverwrite => Properties.Translated.Resources.BatchMsgOverwriteTipeNoOverwrite;
        public string BatchMsgPleaseSelectAFolder => Properties.Translated.Resources.BatchMsgPleaseSelectAFolder;
        public string BatchMsgSaveChangesTo => Properties.Translated.Resources.BatchMsgSaveChangesTo;
        /// <summary>
        /// BatchMsgStatusBarText, BatchMsgStatusBarText2 and BatchMsgStatusBarText3 are three
        /// distinct keys forwarded independently. Nothing here combines them or picks one by
        /// number.
        /// </summary>
        public string BatchMsgStatusBarText => Properties.Translated.Resources.BatchMsgStatusBarText;
        public string BatchMsgStatusBarText2 => Properties.Translated.Resources.BatchMsgStatusBarText2;
        public string BatchMsgStatusBarText3 => Properties.Translated.Resources.BatchMsgStatusBarText3;
        public string BatchMsgStatusLine => Properties.Translated.Resources.BatchMsgStatusLine;
        public string BatchMsgTheBatchFile => Properties.Translated.Resources.BatchMsgTheBatchFile;
        public string BatchStatus_Finish => Properties.Translated.Resources.BatchStatus_Finish;
        public string BatchStatus_Processing => Properties.Translated.Resources.BatchStatus_Processing;
        public string BatchStrOneOutputFilePer => Properties.Translated.Resources.BatchStrOneOutputFilePer;
        public string BlendMode4Darken => Properties.Translated.Resources.BlendMode4Darken;
        /// <summary>
        /// The property names mirror the key spellings exactly, capitals and underscores included,
        /// as with MIRILIX_CONVERTER here and the BOOKMARK_ entries below. A differently cased name
        /// would point at a different member.
        /// </summary>
        public string MIRILIX_CONVERTER => Properties.Translated.Resources.MIRILIX_CONVERTER;
        public string MirilixMsgButtonText => Properties.Translated.Resources.MirilixMsgButtonText;
        public string MirilixPermissionsError => Properties.Translated.Resources.MirilixPermissionsError;
        /// <summary>
        /// Each BOOKMARK_ key ending in _TIP is forwarded on its own. The _REVIT_ variants of the
        /// drawing and page number tips are separate keys from their plain forms.
        /// </summary>
        public string BOOKMARK_ADD_TIP => Properties.Translated.Resources.BOOKMARK_ADD_TIP;
        public string BOOKMARK_DELETE_TIP => Properties.Translated.Resources.BOOKMARK_DELETE_TIP;
        public string BOOKMARK_DRAWING_ONLY_TIP => Properties.Translated.Resources.BOOKMARK_DRAWING_ONLY_TIP;
        public string BOOKMARK_DRAWING_REVIT_TIP => Properties.Translated.Resources.BOOKMARK_DRAWING_REVIT_TIP;
        public string BOOKMARK_DRAWING_TIP => Properties.Translated.Resources.BOOKMARK_DRAWING_TIP;
        public string BOOKMARK_DRAWINGLAYOUT_TIP => Properties.Translated.Resources.BOOKMARK_DRAWINGLAYOUT_TIP;
        public string BOOKMARK_DYNAMIC_TIP => Properties.Translated.Resources.BOOKMARK_DYNAMIC_TIP;
        public string BOOKMARK_EDIT_TIP => Properties.Translated.Resources.BOOKMARK_EDIT_TIP;
        public string BOOKMARK_FILEEXTENSION_TIP => Properties.Translated.Resources.BOOKMARK_FILEEXTENSION_TIP;
        public string BOOKMARK_INCLUDESHEETPREFIX_TIP => Properties.Translated.Resources.BOOKMARK_INCLUDESHEETPREFIX_TIP;
        public string BOOKMARK_LAYOUT_TIP => Properties.Translated.Resources.BOOKMARK_LAYOUT_TIP;
        public string BOOKMARK_MAIN_TIP => Properties.Translated.Resources.BOOKMARK_MAIN_TIP;
        public string BOOKMARK_OPENWITHBOOKMARKS_TIP => Properties.Translated.Resources.BOOKMARK_OPENWITHBOOKMARKS_TIP;
        public string BOOKMARK_PAGENUMBERS_REVIT_TIP => Properties.Translated.Resources.BOOKMARK_PAGENUMBERS_REVIT_TIP;
        public string BOOKMARK_PAGENUMBERS_TIP => Properties.Translated.Resources.BOOKMARK_PAGENUMBERS_TIP;
        public string BOOKMARK_PROJECTDRAWING_TIP => Properties.Translated.Resources.BOOKMARK_PROJECTDRAWING_TIP;
        public string BOOKMARK_TREE_TIP => Properties.Translated.Resources.BOOKMARK_TREE_TIP;
        public string MenuHelp_Addin => Properties.Translated.Resources.MenuHelp_Addin;
        /// <summary>
        /// Several Button keys carry a form or tab suffix, such as
        /// ButtonAdd_PageSetupManagementForm and ButtonAdd_BookmarksTab. Each is a distinct key
        /// read separately, so a caller must use the one for its own context and not assume another
        /// one's value.
        /// </summary>
        public string ButtonAdd_PageSetupManagementForm => Properties.Translated.Resources.ButtonAdd_PageSetupManagementForm;
        public string ButtonAdd_BookmarksTab => Properties.Translated.Resources.ButtonAdd_BookmarksTab;
        public string ButtonAddAttachment => Properties.Translated.Resources.ButtonAddAttachment;
        public string ButtonAddFile => Properties.Translated.Resources.ButtonAddFile;
        public string ButtonAddFolder => Properties.Translated.Resources.ButtonAddFolder;
        public string ButtonAddForms => Properties.Translated.Resources.ButtonAddForms;
        public string ButtonApply => Properties.Translated.Resources.ButtonApply;
        /// <summary>
        /// StrCancelAmp sits between ButtonApply and ButtonCancel but is a separate key from
        /// ButtonCancel. Each of the two reads only its own resource member.
        /// </summary>
        public string StrCancelAmp => Properties.Translated.Resources.StrCancelAmp;
        public string ButtonCancel => Properties.Translated.Resources.ButtonCancel;
        public string ButtonChangeFolder => Properties.Translated.Resources.ButtonChangeFolder;
        public string ButtonCheckAll => Properties.Translated.Resources.ButtonCheckAll;
        public string ButtonCheckNoneViewType => Properties.Translated.Resources.ButtonCheckNoneViewType;
        public string ButtonClean => Properties.Translated.Resources.ButtonClean;
        public string ButtonCleanToolTip => Properties.Translated.Resources.ButtonCleanToolTip;
        public string ButtonClear => Properties.Translated.Resources.ButtonClear;
        public string ButtonClose => Properties.Translated.Resources.ButtonClose;
        /// <summary>
        /// ButtonConfigure_EmailControl and ButtonConfigure_AcadConversionSettingsTab follow the
        /// same suffix rule as the ButtonAdd_ pair: two keys, two independent reads.
        /// </summary>
        public string ButtonConfigure_EmailControl => Properties.Translated.Resources.ButtonConfigure_EmailControl;
        public string ButtonConfigure_AcadConversionSettingsTab => Properties.Translated.Resources.ButtonConfigure_AcadConversionSettingsTab;
        public string ButtonConfigureJob => Properties.Translated.Resources.ButtonConfigureJob;
        public string ButtonContinue => Properties.Translated.Resources.ButtonContinue;
        public string ButtonCopy => Properties.Translated.Resources.ButtonCopy;
        public string ButtonCreateFile => Properties.Translated.Resources.ButtonCreateFile;
        public string ButtonCreatePDF => Properties.Translated.Resources.ButtonCreatePDF;
        public string ButtonCustomize => Properties.Translated.Resources.ButtonCustomize;
        /// <summary>
        /// ButtonEdit_FormManagePageSizes carries its form suffix just as
        /// ButtonAdd_PageSetupManagementForm does. Reading it touches only that one key.
        /// </summary>
        public string ButtonEdit_FormManagePageSizes => Properties.Translated.Resources.ButtonEdit_FormManagePageSizes;
        public string ButtonEditDynamic => Properties.Translated.Resources.ButtonEditDynamic;
        public string ButtonEula => Properties.Translated.Resources.ButtonEula;
        public string ButtonExport => Properties.Translated.Resources.ButtonExport;
        public string ButtonFolderOptions => Properties.Translated.Resources.ButtonFolderOptions;
        public string ButtonGetPDFDir => Properties.Translated.Resources.ButtonGetPDFDir;
        public string ButtonGetRect => Properties.Translated.Resources.ButtonGetRect;
        public string ButtonGlobalSettings => Properties.Translated.Resources.ButtonGlobalSettings;
        public string ButtonImageResAdd => Properties.Translated.Resources.ButtonImageResAdd;
        public string ButtonImageResDelete => Properties.Translated.Resources.ButtonImageResDelete;
        /// <summary>
        /// The three ButtonImport_ properties are distinct keys, one per suffix, each forwarded
        /// without any fallback to the others.
        /// </summary>
        public string ButtonImport_GUITapForm => Properties.Translated.Resources.ButtonImport_GUITapForm;
        public string ButtonImport_AcadPageSetupTab => Properties.Translated.Resources.ButtonImport_AcadPageSetupTab;
        public string ButtonImport_FormCustomizeFileProperties => Properties.Translated.Resources.ButtonImport_FormCustomizeFileProperties;
        public string ButtonLineMergeAdvanced => Properties.Translated.Resources.ButtonLineMergeAdvanced;
        public string ButtonLoad => Properties.Translated.Resources.ButtonLoad;
        public string ButtonManage => Properties.Translated.Resources.ButtonManage;
        public string ButtonMerge => Properties.Translated.Resources.ButtonMerge;
        public string ButtonMonitorRestart => Properties.Translated.Resources.ButtonMonitorRestart;
        /// <summary>
        /// ButtonNetDefaults and ButtonNetDefaultsToolTip are a pair of keys read separately. The
        /// same holds for ButtonClean and ButtonCleanToolTip above.
        /// </summary>
        public string ButtonNetDefaults => Properties.Translated.Resources.ButtonNetDefaults;
        public string ButtonNetDefaultsToolTip => Properties.Translated.Resources.ButtonNetDefaultsToolTip;
        public string ButtonNew => Properties.Translated.Resources.ButtonNew;
        public string ButtonNewTemplate => Properties.Translated.Resources.ButtonNewTemplate;
        public string ButtonNoCopy => Properties.Translated.Resources.ButtonNoCopy;
        /// <summary>
        /// StrOK is placed among the Button entries, but like every other member here it only
        /// forwards its own key. Its position has no effect.
        /// </summary>
        public string StrOK => Properties.Translated.Resources.StrOK;
        public string ButtonOpenFile => Properties.Translated.Resources.ButtonOpenFile;
        /// <summary>
        /// New entries follow this same one-line forwarding shape inside the class body. Since the
        /// class keeps no state, adding one changes nothing for existing callers.
        /// </summary>
        public string ButtonPageSizesRebuild => Properties.Translated.Resources.ButtonPageSizesRebuild;

    } // class Translated : end ////////////////////////////////////////////////////////////////////////////
} // namespace Mirilix.Plugin.Localization
