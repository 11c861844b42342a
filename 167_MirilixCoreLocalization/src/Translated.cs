namespace Mirilix.Core.Localization
{
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Translated
    {
        /// <summary>
        /// EditorBrowsableState.Advanced hides this method from code completion in editors that
        /// honour the attribute, but it stays public and callable. Because this part of the partial
        /// class is declared sealed, the C# rule for partial types makes the whole Translated class
        /// sealed, even though the second part below omits the modifier. So no subclass can change
        /// how these strings are resolved.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.Resources.ResourceManager GetResourceManager()
        {
            // Nothing is cached here. Each call reads the ResourceManager from the
            // Properties.Translated.Resources class, so it is the same source the properties below
            // use. Callers that need a string by a name only known at run time can pass that name
            // to ResourceManager.GetString, optionally with a CultureInfo. A name with no matching
            // entry gives null from GetString rather than an exception, so such callers must
            // handle null.
            return Mirilix.Core.Localization.Properties.Translated.Resources.ResourceManager;
        }
    }
    public partial class Translated
    {
        /// <summary>Looks up a localized string similar to Serial number: {0} &lt;br /&gt;.</summary>
        public string AboutMsgSerialNumber => Mirilix.Core.Localization.Properties.Translated.Resources.AboutMsgSerialNumber;
        /// <summary>Looks up a localized string similar to Version {0}.</summary>
        public string AboutMsgVersion => Mirilix.Core.Localization.Properties.Translated.Resources.AboutMsgVersion;
        /// <summary>Looks up a localized string similar to Academic &amp; Scientific.</summary>
        public string Academic => Mirilix.Core.Localization.Properties.Translated.Resources.Academic;
        /// <summary>Looks up a localized string similar to Failed to create Mirilix components.</summary>
        public string AddToPubDocResultEnu_pbCreateMirilixComponentsFailed => Mirilix.Core.Localization.Properties.Translated.Resources.AddToPubDocResultEnu_pbCreateMirilixComponentsFailed;
        /// <summary>Looks up a localized string similar to User cancelled.</summary>
        public string AddToPubDocResultEnu_pbUserCancelled => Mirilix.Core.Localization.Properties.Translated.Resources.AddToPubDocResultEnu_pbUserCancelled;
        /// <summary>Looks up a localized string similar to Annotations will not be supported after processing with the AutoCAD PDF printer. Would you like to continue?.</summary>
        public string AddToPubDocResultEnu_pbWarnAcadPlotTypeNotSupportAnnotations => Mirilix.Core.Localization.Properties.Translated.Resources.AddToPubDocResultEnu_pbWarnAcadPlotTypeNotSupportAnnotations;
        /// <summary>Looks up a localized string similar to Some Mirilix capture components may not have been installed. Files may not print correctly.</summary>
        public string AddToPubDocResultEnu_pbWarnMissingDependency => Mirilix.Core.Localization.Properties.Translated.Resources.AddToPubDocResultEnu_pbWarnMissingDependency;
        /// <summary>Looks up a localized string similar to You must be part of the Sessions Administrator user group to edit this document. Contact the PDF document&apos;s creator or your session administrator to request permissions..</summary>
        public string AdminPermissionsRequiredText => Mirilix.Core.Localization.Properties.Translated.Resources.AdminPermissionsRequiredText;
        /// <summary>Looks up a localized string similar to Warning:\n Selecting the &quot;Automatically Split into Count By Space&quot; option will auto set the value to the max value.\n You can adjust this value by retyping the count value if you don&apos;t wish to split into the maximum count of viewports..</summary>
        public string AlertAutomaticSplitCountBySpace => Mirilix.Core.Localization.Properties.Translated.Resources.AlertAutomaticSplitCountBySpace;
        /// <summary>Looks up a localized string similar to &lt;All&gt;.</summary>
        public string AllColumnName => Mirilix.Core.Localization.Properties.Translated.Resources.AllColumnName;
        /// <summary>Looks up a localized string similar to Antialias Graphics.</summary>
        public string AntiAliasGraphics => Mirilix.Core.Localization.Properties.Translated.Resources.AntiAliasGraphics;
        /// <summary>Looks up a localized string similar to A problem has occurred {0} to protect data. Please close and re-open this document..</summary>
        public string AProblemHasOccuredDoingXToPreventLossOfDataPleaseCloseAndReopenThisDocument => Mirilix.Core.Localization.Properties.Translated.Resources.AProblemHasOccuredDoingXToPreventLossOfDataPleaseCloseAndReopenThisDocument;
        /// <summary>Looks up a localized string similar to Architect.</summary>
        public string Architect => Mirilix.Core.Localization.Properties.Translated.Resources.Architect;
        /// <summary>Looks up a localized string similar to Architecture.</summary>
        public string Architecture => Mirilix.Core.Localization.Properties.Translated.Resources.Architecture;
        /// <summary>Looks up a localized string similar to Aspose licenses could not be set.\n\nPlease report this message to Mirilix Support..</summary>
        public string AsposeLicensingError => Mirilix.Core.Localization.Properties.Translated.Resources.AsposeLicensingError;
        /// <summary>Looks up a localized string similar to The filename entered for this output is invalid, contains prohibited characters, or contains too many characters. Please enter a filename that is less than the character limitation and contains only valid ANSI characters..</summary>
        public string BadTargetFilename => Mirilix.Core.Localization.Properties.Translated.Resources.BadTargetFilename;
        /// <summary>Looks up a localized string similar to Batch: Header and Footer.</summary>
        public string StrBatchColonHeaderAndFooter => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchColonHeaderAndFooter;
        /// <summary>Looks up a localized string similar to Bentley Systems, Incorporated.</summary>
        public string StrBentleyIMS => Mirilix.Core.Localization.Properties.Translated.Resources.StrBentleyIMS;
        /// <summary>Looks up a localized string similar to Begin Batch Conversion.</summary>
        public string BatchCommand_Begin => Mirilix.Core.Localization.Properties.Translated.Resources.BatchCommand_Begin;
        /// <summary>Looks up a localized string similar to Begin Batch Conversion (using Distillery).</summary>
        public string BatchCommand_BeginDistillery => Mirilix.Core.Localization.Properties.Translated.Resources.BatchCommand_BeginDistillery;
        /// <summary>Looks up a localized string similar to Convert using Distillery.</summary>
        public string BatchCommand_ConvertDistillery => Mirilix.Core.Localization.Properties.Translated.Resources.BatchCommand_ConvertDistillery;
        /// <summary>Looks up a localized string similar to No Command.</summary>
        public string BatchCommand_NoCommand => Mirilix.Core.Localization.Properties.Translated.Resources.BatchCommand_NoCommand;
        /// <summary>Looks up a localized string similar to Save using Distillery.</summary>
        public string BatchCommand_SaveDistillery => Mirilix.Core.Localization.Properties.Translated.Resources.BatchCommand_SaveDistillery;
        /// <summary>Looks up a localized string similar to Batch process could not open file..</summary>
        public string BatchErrMsgCouldNotOpenFile => Mirilix.Core.Localization.Properties.Translated.Resources.BatchErrMsgCouldNotOpenFile;
        /// <summary>Looks up a localized string similar to Batch process could not open file..</summary>
        public string BatchErrMsgException => Mirilix.Core.Localization.Properties.Translated.Resources.BatchErrMsgException;
        /// <summary>Looks up a localized string similar to Batch Wizard.</summary>
        public string BatchErrMsgWizardTitle => Mirilix.Core.Localization.Properties.Translated.Resources.BatchErrMsgWizardTitle;
        /// <summary>Looks up a localized string similar to Batch process completed successfully..</summary>
        public string BatchMsgBatchCompletedSuccessfully => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgBatchCompletedSuccessfully;
        /// <summary>Looks up a localized string similar to Batch process completed with errors..</summary>
        public string BatchMsgBatchCompletedWithErrors => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgBatchCompletedWithErrors;
        /// <summary>Looks up a localized string similar to Batch process completed with warnings..</summary>
        public string BatchMsgBatchCompletedWithWarnings => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgBatchCompletedWithWarnings;
        /// <summary>Looks up a localized string similar to Are you sure you want to stop this batch?.</summary>
        public string BatchMsgBatchProcessAreYouSureYouWantToStopBatch => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgBatchProcessAreYouSureYouWantToStopBatch;
        /// <summary>Looks up a localized string similar to Batch process is processing item. Estimated file(s) remaining.
        /// </summary>
        public string BatchMsgBatchProcessItems => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgBatchProcessItems;
        /// <summary>Looks up a localized string similar to Close Drawing.</summary>
        public string BatchMsgCloseDrawing => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgCloseDrawing;
        /// <summary>Looks up a localized string similar to Layout: Plot All Layouts.</summary>
        public string BatchMsgLayoutPlotAll => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgLayoutPlotAll;
        /// <summary>Looks up a localized string similar to Layout: Plot Selected Layouts.</summary>
        public string BatchMsgLayoutPlotSelected => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgLayoutPlotSelected;
        /// <summary>Looks up a localized string similar to Layout: Show All Layouts.</summary>
        public string BatchMsgLayoutShowAll => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgLayoutShowAll;
        /// <summary>Looks up a localized string similar to Open/Close Drawing.</summary>
        public string BatchMsgOpenCloseDrawing => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgOpenCloseDrawing;
        /// <summary>Looks up a localized string similar to Open Drawing.</summary>
        public string BatchMsgOpenDrawing => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgOpenDrawing;
        /// <summary>Looks up a localized string similar to The blue line indicates that if this ouput file currently exists, it may be overwritten..</summary>
        public string BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite;
        /// <summary>Looks up a localized string similar to There are no currently existing files in this path. That aside, if a file should be created in this location, it will not overwrite any files..</summary>
        public string BatchMsgOverwriteTipeNoOverwrite => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgOverwriteTipeNoOverwrite;
        /// <summary>Looks up a localized string similar to The red line indicates that if a file currently resides in this path, it will be overwritten..</summary>
        public string BatchMsgOverwriteTipRedLineIndicatesFileOverwrite => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgOverwriteTipRedLineIndicatesFileOverwrite;
        /// <summary>Looks up a localized string similar to Please select a folder below..</summary>
        public string BatchMsgPleaseSelectAFolder => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgPleaseSelectAFolder;
        /// <summary>Looks up a localized string similar to Save Changes To.</summary>
        public string BatchMsgSaveChangesTo => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgSaveChangesTo;
        /// <summary>Looks up a localized string similar to The Batch Process is currently processing.
        /// </summary>
        public string BatchMsgStatusBarText => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgStatusBarText;
        /// <summary>Looks up a localized string similar to The Batch Process is cancelling. It will not start new tasks or will cancel current task as soon as possible..
        /// </summary>
        public string BatchMsgStatusBarText2 => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgStatusBarText2;
        /// <summary>Looks up a localized string similar to The Batch Process has finished..</summary>
        public string BatchMsgStatusBarText3 => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgStatusBarText3;
        /// <summary>Looks up a localized string similar to Currently processing file {0} of {1}..</summary>
        public string BatchMsgStatusLine => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgStatusLine;
        /// <summary>Looks up a localized string similar to The batch file indicated already exists. Should it be overwritten.
        /// </summary>
        public string BatchMsgTheBatchFile => Mirilix.Core.Localization.Properties.Translated.Resources.BatchMsgTheBatchFile;
        /// <summary>Looks up a localized string similar to Enter information about the sighature.
        /// </summary>
        public string BatchSignSetupInstructions => Mirilix.Core.Localization.Properties.Translated.Resources.BatchSignSetupInstructions;
        /// <summary>Looks up a localized string similar to Batch output files should be:.</summary>
        public string BatchStrOneOutputFilePer => Mirilix.Core.Localization.Properties.Translated.Resources.BatchStrOneOutputFilePer;
        /// <summary>Looks up a localized string similar to The database content of each drawing can be exported to a summary CSV file..
        /// </summary>
        public string BatchSummaryColumnInstructions => Mirilix.Core.Localization.Properties.Translated.Resources.BatchSummaryColumnInstructions;
        /// <summary>Looks up a localized string similar to Only drawings in which the database contains an exact match for the filter value will be processed..
        /// </summary>
        public string BatchSummaryFilterInstructions => Mirilix.Core.Localization.Properties.Translated.Resources.BatchSummaryFilterInstructions;
        /// <summary>Looks up a localized string similar to Select the summary options..
        /// </summary>
        public string BatchSummaryOptionsInstructions => Mirilix.Core.Localization.Properties.Translated.Resources.BatchSummaryOptionsInstructions;
        /// <summary>Looks up a localized string similar to CONVERTER.</summary>
        public string MIRILIX_CONVERTER => Mirilix.Core.Localization.Properties.Translated.Resources.MIRILIX_CONVERTER;
        /// <summary>Looks up a localized string similar to Closing.</summary>
        public string MirilixMsgClosing => Mirilix.Core.Localization.Properties.Translated.Resources.MirilixMsgClosing;
        /// <summary>Looks up a localized string similar to Processing....</summary>
        public string MirilixMsgProcessTitle => Mirilix.Core.Localization.Properties.Translated.Resources.MirilixMsgProcessTitle;
        /// <summary>Looks up a localized string similar to You must be part of the Administrator user group to edit this document. Please contact the document&apos;s creator or your system administrator to request permissions..</summary>
        public string MirilixPermissionsError => Mirilix.Core.Localization.Properties.Translated.Resources.MirilixPermissionsError;
        /// <summary>Looks up a localized string similar to Connecting to the server. Please wait.....</summary>
        public string BluePrintMsgConnectingToServer => Mirilix.Core.Localization.Properties.Translated.Resources.BluePrintMsgConnectingToServer;
        /// <summary>Looks up a localized string similar to Opening connection. Please wait.....</summary>
        public string BluePrintMsgOpeningConnection => Mirilix.Core.Localization.Properties.Translated.Resources.BluePrintMsgOpeningConnection;
        /// <summary>Looks up a localized string similar to Building Owners and Managers.</summary>
        public string BuildingOwnersAndManagers => Mirilix.Core.Localization.Properties.Translated.Resources.BuildingOwnersAndManagers;
        /// <summary>Looks up a localized string similar to The requested operation cannot be completed, because the document does not meet the requirements for a standard PDF/A file.
        /// </summary>
        public string CannotCreatePDFA => Mirilix.Core.Localization.Properties.Translated.Resources.CannotCreatePDFA;
        /// <summary>Looks up a localized string similar to Can&apos;t change Annotation color when it has a %s status in a session.
        /// </summary>
        public string CantChangeAnnotationColorWhenItHasACustomStatusInASessionStrCustom => Mirilix.Core.Localization.Properties.Translated.Resources.CantChangeAnnotationColorWhenItHasACustomStatusInASession;
        /// <summary>Looks up a localized string similar to Cannot find the file {0}..</summary>
        public string CantFindFile => Mirilix.Core.Localization.Properties.Translated.Resources.CantFindFile;
        /// <summary>Looks up a localized string similar to Saving this document may cause the error: '{0}'. This problem can sometimes be fixed by restarting your machine. If that does not work, you can help us resolve this issue by sending the document to support.
        /// </summary>
        public string CantSaveErrorMessage => Mirilix.Core.Localization.Properties.Translated.Resources.CantSaveErrorMessage;
        /// <summary>Looks up a localized string similar to This action could not be completed at this time. Please try again later..</summary>
        public string CantSaveGeneric => Mirilix.Core.Localization.Properties.Translated.Resources.CantSaveGeneric;
        /// <summary>Looks up a localized string similar to Remove Security Settings.</summary>
        public string CaptionUnprotect => Mirilix.Core.Localization.Properties.Translated.Resources.CaptionUnprotect;
        /// <summary>Looks up a localized string similar to Changing the Product Package in the Preference Editor will not take effect until you close and restart the application..</summary>
        public string ChangingTheProductPackageWillNotTakeEffect => Mirilix.Core.Localization.Properties.Translated.Resources.ChangingTheProductPackageWillNotTakeEffect;
        /// <summary>Looks up a localized string similar to Note: images saved in 16-color may not print accurately..</summary>
        public string ColorDepthDesc16Color => Mirilix.Core.Localization.Properties.Translated.Resources.ColorDepthDesc16Color;
        /// <summary>Looks up a localized string similar to (8-bit).</summary>
        public string ColorDepthDesc256Color => Mirilix.Core.Localization.Properties.Translated.Resources.ColorDepthDesc256Color;
        /// <summary>Looks up a localized string similar to (24-bit).</summary>
        public string ColorDepthDescTrueColor => Mirilix.Core.Localization.Properties.Translated.Resources.ColorDepthDescTrueColor;
        /// <summary>Looks up a localized string similar to Select a color depth for this image. Lower color depth settings can reduce file size but result in lower printing quality..</summary>
        public string ColorSetting => Mirilix.Core.Localization.Properties.Translated.Resources.ColorSetting;
        /// <summary>Looks up a localized string similar to 16-Color.</summary>
        public string ColorSetting16 => Mirilix.Core.Localization.Properties.Translated.Resources.ColorSetting16;
        /// <summary>Looks up a localized string similar to 256-Color.</summary>
        public string ColorSetting256 => Mirilix.Core.Localization.Properties.Translated.Resources.ColorSetting256;
        /// <summary>Looks up a localized string similar to Other - Built In.</summary>
        public string ColumnTypeBuiltIn => Mirilix.Core.Localization.Properties.Translated.Resources.ColumnTypeBuiltIn;
        /// <summary>Looks up a localized string similar to Other - Document Info.</summary>
        public string ColumnTypeDocumentInfo => Mirilix.Core.Localization.Properties.Translated.Resources.ColumnTypeDocumentInfo;
        /// <summary>Looks up a localized string similar to Company Type.</summary>
        public string Company => Mirilix.Core.Localization.Properties.Translated.Resources.Company;
        /// <summary>Looks up a localized string similar to Mirilix Software Inc..</summary>
        public string CompanyName => Mirilix.Core.Localization.Properties.Translated.Resources.CompanyName;
        /// <summary>Looks up a localized string similar to Construction.</summary>
        public string Construction => Mirilix.Core.Localization.Properties.Translated.Resources.Construction;
        /// <summary>Looks up a localized string similar to Convert Folder.</summary>
        public string ConvertFolder => Mirilix.Core.Localization.Properties.Translated.Resources.ConvertFolder;
        /// <summary>Looks up a localized string similar to Selecting this option will walk you through a process to remove certain types of annotations..
        /// </summary>
        public string DeleteCommentsByUser => Mirilix.Core.Localization.Properties.Translated.Resources.DeleteCommentsByUser;
        /// <summary>Looks up a localized string similar to Changing servers may cause relationships to become broken..
        /// </summary>
        public string DialogChangeServers_Message => Mirilix.Core.Localization.Properties.Translated.Resources.DialogChangeServers_Message;
        /// <summary>Looks up a localized string similar to The following files are displayed:.</summary>
        public string DisplayedSortOptions => Mirilix.Core.Localization.Properties.Translated.Resources.DisplayedSortOptions;
        /// <summary>Looks up a localized string similar to The file '{0}' could not be found to attach..</summary>
        public string EmailErrMsgFileNotFound => Mirilix.Core.Localization.Properties.Translated.Resources.EmailErrMsgFileNotFound;
        /// <summary>Looks up a localized string similar to Adding attachments....</summary>
        public string EmailMsgAddingAttachments => Mirilix.Core.Localization.Properties.Translated.Resources.EmailMsgAddingAttachments;
        /// <summary>Looks up a localized string similar to Enter zip file name.</summary>
        public string EmailMsgEnterZipFileName => Mirilix.Core.Localization.Properties.Translated.Resources.EmailMsgEnterZipFileName;
        /// <summary>Looks up a localized string similar to Finishing up....</summary>
        public string EmailMsgFinishing => Mirilix.Core.Localization.Properties.Translated.Resources.EmailMsgFinishing;
        /// <summary>Looks up a localized string similar to Launching Default Email Client....</summary>
        public string EmailMsgLaunchingDefaultClient => Mirilix.Core.Localization.Properties.Translated.Resources.EmailMsgLaunchingDefaultClient;
        /// <summary>Looks up a localized string similar to Launching Outlook....</summary>
        public string EmailMsgLaunchingOutlook => Mirilix.Core.Localization.Properties.Translated.Resources.EmailMsgLaunchingOutlook;
        /// <summary>Looks up a localized string similar to Sending Via SMTP....</summary>
        public string EmailMsgSendingViaSMTP => Mirilix.Core.Localization.Properties.Translated.Resources.EmailMsgSendingViaSMTP;
        /// <summary>Looks up a localized string similar to Emailing.</summary>
        public string EmailMsgTitleEmailing => Mirilix.Core.Localization.Properties.Translated.Resources.EmailMsgTitleEmailing;
        /// <summary>Looks up a localized string similar to Zipping attachments....</summary>
        public string EmailMsgZippingAttachments => Mirilix.Core.Localization.Properties.Translated.Resources.EmailMsgZippingAttachments;
        /// <summary>Looks up a localized string similar to Are you sure you want to delete?.</summary>
        public string EmailQuestionAreYouSureYouWantToDelete => Mirilix.Core.Localization.Properties.Translated.Resources.EmailQuestionAreYouSureYouWantToDelete;
        /// <summary>Looks up a localized string similar to Engineer.</summary>
        public string Engineer => Mirilix.Core.Localization.Properties.Translated.Resources.Engineer;
        /// <summary>Looks up a localized string similar to Engineering.</summary>
        public string Engineering => Mirilix.Core.Localization.Properties.Translated.Resources.Engineering;
        /// <summary>Looks up a localized string similar to 3D view can not be blank.</summary>
        public string Err3DViewCannotBeBlank => Mirilix.Core.Localization.Properties.Translated.Resources.Err3DViewCannotBeBlank;
        /// <summary>Looks up a localized string similar to The 3D View Name you have specified is already in use. Please enter another name for this 3D view..</summary>
        public string Err3DViewNameAlreadyExists => Mirilix.Core.Localization.Properties.Translated.Resources.Err3DViewNameAlreadyExists;
        /// <summary>Looks up a localized string similar to Access to folder or file {0} is denied.\n\nThe folders may be secure, you might not have proper permissions, or the files may be in use by another application. Another application may be using the same file at the same time..</summary>
        public string ErrAccessToFolderXIsDenied => Mirilix.Core.Localization.Properties.Translated.Resources.ErrAccessToFolderXIsDenied;
        /// <summary>Looks up a localized string similar to This operation is currently not supported. Attempting to {0} to or on a PDF Package. Please contact support if you need this feature..</summary>
        public string ErrAppendFromPDFPackage => Mirilix.Core.Localization.Properties.Translated.Resources.ErrAppendFromPDFPackage;
        /// <summary>Looks up a localized string similar to append/prepend.</summary>
        public string ErrAppendPrepend => Mirilix.Core.Localization.Properties.Translated.Resources.ErrAppendPrepend;
        /// <summary>Looks up a localized string similar to Revu has failed to reset the changes, because the file could not be opened. Please make sure that the file {0} hasn&apos;t been changed, moved or deleted externally and the operation of opening of the {1} is not disabled in windows security policy..</summary>
        public string ErrApplyingChanges => Mirilix.Core.Localization.Properties.Translated.Resources.ErrApplyingChanges;
        /// <summary>Looks up a localized string similar to Cannot create file because the file {0} already exists.</summary>
        public string ErrCannotCreateFileAlreadyExists => Mirilix.Core.Localization.Properties.Translated.Resources.ErrCannotCreateFileAlreadyExists;
        /// <summary>Looks up a localized string similar to Can&apos;t delete default 3D view..</summary>
        public string ErrCanNotDeleteDefault3DView => Mirilix.Core.Localization.Properties.Translated.Resources.ErrCanNotDeleteDefault3DView;
        /// <summary>Looks up a localized string similar to Cannot finalize: The file {0} already exists..</summary>
        public string ErrCannotFinalizeBecauseTheFileXAlreadyExists => Mirilix.Core.Localization.Properties.Translated.Resources.ErrCannotFinalizeBecauseTheFileXAlreadyExists;
        /// <summary>Looks up a localized string similar to Certification transmittals are not supported. The document has not been checked out..</summary>
        public string ErrCertificationNotAllowed => Mirilix.Core.Localization.Properties.Translated.Resources.ErrCertificationNotAllowed;
        /// <summary>Looks up a localized string similar to Failed when connecting to the recents list server..</summary>
        public string ErrConnectingToRecents => Mirilix.Core.Localization.Properties.Translated.Resources.ErrConnectingToRecents;
        /// <summary>Looks up a localized string similar to Conversion failed. Microsoft Word was busy or occupied. Try again later..</summary>
        public string ErrConversionFailedWordWasBusy => Mirilix.Core.Localization.Properties.Translated.Resources.ErrConversionFailedWordWasBusy;
        /// <summary>Looks up a localized string similar to Error creating sub folder:.</summary>
        public string ErrCreatingDMSSubFolder => Mirilix.Core.Localization.Properties.Translated.Resources.ErrCreatingDMSSubFolder;
        /// <summary>Looks up a localized string similar to Error creating report !\n {0}.</summary>
        public string ErrCreatingReport => Mirilix.Core.Localization.Properties.Translated.Resources.ErrCreatingReport;
        /// <summary>Looks up a localized string similar to The file path for {0} is too long..</summary>
        public string ErrDestinationPathIsTooLongForX => Mirilix.Core.Localization.Properties.Translated.Resources.ErrDestinationPathIsTooLongForX;
        /// <summary>Looks up a localized string similar to This device is already being used by another document.  Please select different device..</summary>
        public string ErrDeviceIsInUse => Mirilix.Core.Localization.Properties.Translated.Resources.ErrDeviceIsInUse;
        /// <summary>Looks up a localized string similar to The page settings you have currently selected do not apply to this paper format. Please try another paper format..</summary>
        public string ErrDidNotApply => Mirilix.Core.Localization.Properties.Translated.Resources.ErrDidNotApply;
        /// <summary>Looks up a localized string similar to Cannot modify a document digitally signed.</summary>
        public string ErrExtractWithCertificates => Mirilix.Core.Localization.Properties.Translated.Resources.ErrExtractWithCertificates;
        /// <summary>Looks up a localized string similar to Failed to acquire lock for {0}. It seems that the file is locked by another user. Please try again later..</summary>
        public string ErrFailedToAcquireLockForX => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToAcquireLockForX;
        /// <summary>Looks up a localized string similar to Failed to check out {0}. It seems that the file is checked out by another user. Please try again later.</summary>
        public string ErrFailedToCheckOutX => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToCheckOutX;
        /// <summary>Looks up a localized string similar to Failed to open {0} for processing..</summary>
        public string ErrFailedToOpenXForProcessing => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToOpenXForProcessing;
        /// <summary>Looks up a localized string similar to Failed to prepare {0} for finalization..</summary>
        public string ErrFailedToPrepareXForFinalization => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToPrepareXForFinalization;
        /// <summary>Looks up a localized string similar to Failed to upload markup..</summary>
        public string ErrFailedToUploadMarkup => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToUploadMarkup;
        /// <summary>Looks up a localized string similar to Failed to upload markup resource..</summary>
        public string ErrFailedToUploadMarkupResource => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToUploadMarkupResource;
        /// <summary>Looks up a localized string similar to Failed to verify file {0} because it is read-only..</summary>
        public string ErrFailedToVerifyFileXBecauseItIsReadOnly => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToVerifyFileXBecauseItIsReadOnly;
        /// <summary>Looks up a localized string similar to Failed to verify file {0} because it is points to a device..</summary>
        public string ErrFailedToVerifyFileXBecauseItPointsToADevice => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToVerifyFileXBecauseItPointsToADevice;
        /// <summary>Looks up a localized string similar to Failed to verify file {0} because it is points to a directory..</summary>
        public string ErrFailedToVerifyFileXBecauseItPoitnsToADirectory => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToVerifyFileXBecauseItPoitnsToADirectory;
        /// <summary>Looks up a localized string similar to Failed to verify that markup resource {0} downloaded correctly..</summary>
        public string ErrFailedToVerifyThatMarkupResourceXDownloadedCorrectly => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToVerifyThatMarkupResourceXDownloadedCorrectly;
        /// <summary>Looks up a localized string similar to Failed to verify that markup {0} downloaded correctly..</summary>
        public string ErrFailedToVerifyThatMarkupXDownloadedCorrectly => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToVerifyThatMarkupXDownloadedCorrectly;
        /// <summary>Looks up a localized string similar to Failed to verify that the directory {0} was available for writing..</summary>
        public string ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting;
        /// <summary>Looks up a localized string similar to Failed to verify that {0} {1} downloaded correctly.</summary>
        public string ErrFailedToVerifyThatXYDownloadedCorrectly => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFailedToVerifyThatXYDownloadedCorrectly;
        /// <summary>Looks up a localized string similar to The file or folder: {0} does not exist at the location specified..</summary>
        public string ErrFileFolderNotFoundAtPath => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFileFolderNotFoundAtPath;
        /// <summary>Looks up a localized string similar to Error opening file.\n\nThe operation could not be completed because the file is being used by another application..</summary>
        public string ErrFileInUse => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFileInUse;
        /// <summary>Looks up a localized string similar to {0} is locked by another user. Please try again later..</summary>
        public string ErrFileInUse1 => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFileInUse1;
        /// <summary>Looks up a localized string similar to File can&apos;t be found: {0}.</summary>
        public string ErrFileNotFound => Mirilix.Core.Localization.Properties.Translated.Resources.ErrFileNotFound;
        /// <summary>Looks up a localized string similar to The file name is invalid. Please enter a new name..</summary>
        public string ErrInvalidFileName => Mirilix.Core.Localization.Properties.Translated.Resources.ErrInvalidFileName;
        /// <summary>Looks up a localized string similar to Invalid password. Please retype the original password..</summary>
        public string ErrInvalidPassword => Mirilix.Core.Localization.Properties.Translated.Resources.ErrInvalidPassword;
        /// <summary>Looks up a localized string similar to Join by ID requires an internet connection. Please connect to the internet and try again..</summary>
        public string ErrJoinByIDWhileOffline => Mirilix.Core.Localization.Properties.Translated.Resources.ErrJoinByIDWhileOffline;
        /// <summary>Looks up a localized string similar to Could not load product packaging.\n\nYour registry may have been deleted..</summary>
        public string ErrLoadingRegistryKey => Mirilix.Core.Localization.Properties.Translated.Resources.ErrLoadingRegistryKey;
        /// <summary>Looks up a localized string similar to No appropriate package has been specified..</summary>
        public string ErrMissingFile => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMissingFile;
        /// <summary>Looks up a localized string similar to Could not access temporary file because of a network problem..</summary>
        public string ErrMsgAccessingFileNetworkProblem => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgAccessingFileNetworkProblem;
        /// <summary>Looks up a localized string similar to Please save before Append is performed on PDF packages..</summary>
        public string ErrMsgAppendPDFPackage => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgAppendPDFPackage;
        /// <summary>Looks up a localized string similar to The BEX file was not able to be saved to the same location as the PDF file (see full debugger output).\nPlease give permissions to the appropriate directories or run as administrator..</summary>
        public string ErrMsgBEXCouldNotBeSaved => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgBEXCouldNotBeSaved;
        /// <summary>Looks up a localized string similar to Bitmap and XOR Bitmap sizes do not match..</summary>
        public string ErrMsgBitmapeXORSizesDoNotMatch => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgBitmapeXORSizesDoNotMatch;
        /// <summary>Looks up a localized string similar to CalRGB must contain a Whitepoint array..</summary>
        public string ErrMsgCalRBGMustContainWhitePointArray => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgCalRBGMustContainWhitePointArray;
        /// <summary>Looks up a localized string similar to You currently cannot use the text tool on this version of Revu. Please contact Mirilix support..</summary>
        public string ErrMsgCannotEditText => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgCannotEditText;
        /// <summary>Looks up a localized string similar to Setting this PDF will change the existing subsetted font in the document and corrupt its contents. Changing the selection flag is not possible..</summary>
        public string ErrMsgCannotSetSubsettedFont => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgCannotSetSubsettedFont;
        /// <summary>Looks up a localized string similar to Catalog type error occured when saving PDF..</summary>
        public string ErrMsgCatalogTypeError => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgCatalogTypeError;
        /// <summary>Looks up a localized string similar to In order to sort your document(s) or layout(s), you must first verify that Mirilix columns have been created..</summary>
        public string ErrMsgColumnsHaveNotYetBeenCreated => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgColumnsHaveNotYetBeenCreated;
        /// <summary>Looks up a localized string similar to 微软正黑体,MS PGothic,MingLiU,MingLiU-ExtB, Could not load one or more CJK fonts..</summary>
        public string ErrMsgCouldNotLoadCJKFonts => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgCouldNotLoadCJKFonts;
        /// <summary>Looks up a localized string similar to Could not open a connection to selected printer!\n\nPlease make sure, the printer has been properly configured..</summary>
        public string ErrMsgCouldNotOpenPrinterMsg => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgCouldNotOpenPrinterMsg;
        /// <summary>Looks up a localized string similar to Data cannot be null..</summary>
        public string ErrMsgDataCannotBeNull => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDataCannotBeNull;
        /// <summary>Looks up a localized string similar to There was an error displaying the property dialog.
        /// </summary>
        public string ErrMsgDisplayingPropertyDialog => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDisplayingPropertyDialog;
        /// <summary>Looks up a localized string similar to Could not attach file to document..</summary>
        public string ErrMsgDocCouldNotAttachFile => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocCouldNotAttachFile;
        /// <summary>Looks up a localized string similar to The document could not be published for the following reason:
        /// {0}
        ///
        /// Please verify that the document is valid.
        /// .</summary>
        public string ErrMsgDocCouldNotBePublished => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocCouldNotBePublished;
        /// <summary>Looks up a localized string similar to The document could not be retrieved from offline storage. You may need to re-download the document..</summary>
        public string ErrMsgDocCouldNotBeRetrievedFromOfflineStorage => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocCouldNotBeRetrievedFromOfflineStorage;
        /// <summary>Looks up a localized string similar to Could not revert document..</summary>
        public string ErrMsgDocCouldNotBeReverted => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocCouldNotBeReverted;
        /// <summary>Looks up a localized string similar to Could not save file..</summary>
        public string ErrMsgDocCouldNotBeSaved => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocCouldNotBeSaved;
        /// <summary>Looks up a localized string similar to Failed to export as text. Failed to save the document into temporary directory..</summary>
        public string ErrMsgDocCouldNotBeSavedAsText => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocCouldNotBeSavedAsText;
        /// <summary>Looks up a localized string similar to Document does not allow save with digital signatures..</summary>
        public string ErrMsgDocDoesNotAllowDigitalSignatures => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocDoesNotAllowDigitalSignatures;
        /// <summary>Looks up a localized string similar to Could not import comments. The FDF file is currently locked by another program..</summary>
        public string ErrMsgDocImportCommentsFileLocked => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocImportCommentsFileLocked;
        /// <summary>Looks up a localized string similar to Could not import comments. The FDF file could not be found..</summary>
        public string ErrMsgDocImportCommentsNotFound => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocImportCommentsNotFound;
        /// <summary>Looks up a localized string similar to Could not import comments. The document is password protected and cannot be accessed..</summary>
        public string ErrMsgDocImportCommentsPasswordProtected => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocImportCommentsPasswordProtected;
        /// <summary>Looks up a localized string similar to Could not import comments. Security settings prevent this operation..</summary>
        public string ErrMsgDocImportCommentsSecuritySettings => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocImportCommentsSecuritySettings;
        /// <summary>Looks up a localized string similar to Remote Signing is not supported on {0}..</summary>
        public string ErrMsgDocRemoteSigningNotSupported => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocRemoteSigningNotSupported;
        /// <summary>Looks up a localized string similar to This Document contains certificates. Digital Signatures are not able to be applied with this tool. In order to properly sign a document with a certificate, the certificate must be generated and signed through this program. Please use the Digital ID and Certificates Tool under the Tools tab to generate certificates..</summary>
        public string ErrMsgDocumentContainsCertificates => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocumentContainsCertificates;
        /// <summary>Looks up a localized string similar to An unsaved rebuild has occurred. Changes have not been applied. Please save your file first..</summary>
        public string ErrMsgDocUnsavedRebuiltChanges => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocUnsavedRebuiltChanges;
        /// <summary>Looks up a localized string similar to An unsaved redaction or flattening of Annotations or Form Fields prevents the document from being signed. Please save your file first..</summary>
        public string ErrMsgDocUnsavedRedactionsSigningError => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocUnsavedRedactionsSigningError;
        /// <summary>Looks up a localized string similar to An unsaved Security Setting prevents the document from being signed. Please save your file first..</summary>
        public string ErrMsgDocUnsavedSecuritySigningError => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgDocUnsavedSecuritySigningError;
        /// <summary>Looks up a localized string similar to This document is encrypted with a Filter that is not supported by Mirilix Products..
        /// </summary>
        public string ErrMsgEncryptedWithAnUnsupportedFilter => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgEncryptedWithAnUnsupportedFilter;
        /// <summary>Looks up a localized string similar to This document is encrypted with a Filter Version that is not supported by Mirilix Products..
        /// </summary>
        public string ErrMsgEncryptedWithAnUnsupportedFilterVersion => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgEncryptedWithAnUnsupportedFilterVersion;
        /// <summary>Looks up a localized string similar to Unable to process document because it is not a standard PDF.
        ///This file appears to be password protected..
        /// </summary>
        public string ErrMsgFileIncompatible => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgFileIncompatible;
        /// <summary>Looks up a localized string similar to Please provide a valid Connection Name..</summary>
        public string ErrMsgEnterDMSDisplayName => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgEnterDMSDisplayName;
        /// <summary>Looks up a localized string similar to Please enter a valid ProjectWise Data Source..</summary>
        public string ErrMsgEnterProjectWiseDataSource => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgEnterProjectWiseDataSource;
        /// <summary>Looks up a localized string similar to Please enter a valid SharePoint server..</summary>
        public string ErrMsgEnterSharePointSite => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgEnterSharePointSite;
        /// <summary>Looks up a localized string similar to Error creating print job:\n\n{0}\n\nPrinting Failed..</summary>
        public string ErrMsgErrorCreatingPrintJob => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgErrorCreatingPrintJob;
        /// <summary>Looks up a localized string similar to An error occurred while opening the PDF for import. This PDF will not be a part of an Import..</summary>
        public string ErrMsgErrorFDFOpeningPDF => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgErrorFDFOpeningPDF;
        /// <summary>Looks up a localized string similar to The file you have selected has features that are not supported..</summary>
        public string ErrMsgErrorImportingFDFUnsuported => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgErrorImportingFDFUnsuported;
        /// <summary>Looks up a localized string similar to There was an error opening the file.  Please contact Mirilix support..</summary>
        public string ErrMsgErrorOpeningFileContactSupport => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgErrorOpeningFileContactSupport;
        /// <summary>Looks up a localized string similar to There was an error parsing a JBIG2 segment header. Some documents contain corupted JBIG2 Images.
        ///To ensure security and integrity bluebets is respecting the segement header and discarding the image..
        /// </summary>
        public string ErrMsgErrorParsingJBIG2SegmentHeader => Mirilix.Core.Localization.Properties.Translated.Resources.ErrMsgErrorParsingJBIG2SegmentHeader;
    }
}
