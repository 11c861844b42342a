using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeZa.Dependencies;
using Mirilix.Revu;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Windows.Tabs.Studio.Views;
using DradeZa.Util;
using DradeZa.Dependencies;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Core.Application;
using Mirilix.Windows.Tabs.Studio.Views;
using System.IO;
using Mirilix.Windows.Tabs.Studio.Services;
using ADMSDocument = Mirilix.Framework.DMS.ADMSDocument;
using DocumentOpenResultEnu = DradeZa.Documents.DocumentOpenResultEnu;
using Mirilix.Windows.View.Input;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using DradeZa;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Studio.Errors;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using DradeZa.Util;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.API.Model;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;

namespace Mirilix.Windows.Tabs.Studio.Projects.DMS
{
    using StudioPathString = Mirilix.Framework.DMS.StudioPathString;
    using IStudioPathString = Mirilix.Framework.DMS.IStudioPathString;
    using Redline = Mirilix.Framework.Redline;
    public  class DMSStudioProject : ADMS
    {
        #region Fields

        public const string REG_STUDIOPROJECT = @"Studio Project";
        private bool m_bDownloadFilesSilently = false;
        private int m_iFlags = Int32.MaxValue;

        private readonly InputManager _inputManager;
        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;

        #endregion

        #region Constructors
        private static DMSStudioProject m_oInstance = null;

        public static DMSStudioProject Instance
        {
            get
            {
                if (m_oInstance == null)
                {
                    m_oInstance = new DMSStudioProject(Redline.Core, Redline.Core.InputManager, Redline.Core.DMSManager);
                }
                return m_oInstance;
            }
        } 

        protected DMSStudioProject(IShowMessage messageManager, InputManager inputManager, IWinDMSManager dmsManager) : base()
        {
            _dmsManager = dmsManager;
            _inputManager = inputManager;
            _messageManager = messageManager;
        }

        #endregion

        #region IDMS

        public override bool Login()
        {
            StudioManager.Instance.Login();
            return StudioManager.Instance.StudioViewModel.IsLoggedIn;
        }

        protected override async System.Threading.Tasks.Task<bool> LogoutInternal()
        {
            await StudioManager.Instance.StudioViewModel.SignOut(true);
            return !StudioManager.Instance.StudioViewModel.IsLoggedIn;
        }
        public override bool WorkingOffline => (StudioManager.Instance.StudioViewModel.IsLoggedIn && !StudioManager.Instance.StudioViewModel.Online);

        //InProject (without N) refers to whether the user has joined the project
        public virtual bool InProject(string pProjectId)
        {
            return StudioManager.Instance.StudioViewModel.ActiveProjects.ContainsKey(pProjectId);
        }

        public virtual void JoinProject(string pProjectID)
        {
            StudioManager.Instance.JoinProject(pProjectID);
        }

        //ActivelyInProject refers to whether the user is actively in the "joined" project
        public virtual bool ActivelyInProject(string pProjectID)
        {
            return StudioManager.Instance.ActivelyInProject(pProjectID);
        }

        public override DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, out ADMSConfig pDMSConfig, string pCustomExtension = "", bool pIsBatchOpen = false)
        {
            pDMSDocumentList = new List<ADMSDocument>();
            pDMSConfig = m_oDMSConfig;
            var dialogResult = DialogResult.Retry;

            if (FailedToSignIn())
            {
                return DialogResult.Retry;
            }

            IStudioPathString optionalUri = null;
            var projectId = string.Empty; 
            if (!string.IsNullOrEmpty(pInitialDirectory))
            {
                optionalUri = GetStudioURIFrom(pInitialDirectory);
            }

            IDialogOpenProjectFile dialog = null;

            if (optionalUri != null)
            {
                // projectId is set here so the download step uses the linked project even when a
                // different tab is active.
                projectId = optionalUri.ProjectID;
                if (!InProject(optionalUri.ProjectID))
                {
                    JoinProject(optionalUri.ProjectID);
                }
                else if (!ActivelyInProject(optionalUri.ProjectID))
                {
                    DisplayErrorMessage(CoreLoc.Translated.StrPleaseLeaveYourCurrentProjectAndTryAgain);
                    return DialogResult.Retry;
                }

                // This is checked again because JoinProject may not join, for example when the
                // user declines to leave their current project; without a join the generic dialog
                // is shown instead.
                if (InProject(optionalUri.ProjectID))
                {
                    var studioViewModel = StudioManager.Instance.StudioViewModel.ActiveProjects[optionalUri.ProjectID];
                    var initialFolderNode = default(IProjectFolderNode);
                    try
                    {
                        initialFolderNode = DMSGetProjectFolderNode(studioViewModel, optionalUri);
                        // A folder that cannot be found falls back to the project root, so the
                        // dialog still opens inside the project.
                        if (initialFolderNode == null)
                        {
                            initialFolderNode = studioViewModel.FileTree.RootNode;
                        }
                        if (!initialFolderNode.IsExpanded)
                        {
                            studioViewModel.ExpandFolderAndUpdateUI(initialFolderNode, true);
                        }
                    }
                    catch(Exception ex)
                    {
                        DisplayErrorMessage(ex.Message);
                        return DialogResult.Abort;
                    }
                    dialog = CreateOpenFileDialogFor(initialFolderNode, pMultiSelect, pDMSFileFilter, pCustomExtension, !pReadOnly);
                }
            }
            else if (StudioManager.Instance.StudioViewModel.ActiveProjects.Any())
            {
                var studioViewModel = GetStudioViewModel();
                if (studioViewModel != null)
                {
                    var initialFolderNode = studioViewModel.FileTree.RootNode;
                    projectId = studioViewModel.Project.Id.Value;
                    dialog = CreateOpenFileDialogFor(initialFolderNode, pMultiSelect, pDMSFileFilter, pCustomExtension, !pReadOnly);
                }
            }

            if (dialog == null)
            {
                dialog = CreateOpenFileDialog(pMultiSelect, pDMSFileFilter, pCustomExtension, !pReadOnly);
            }

            dialogResult = ShowOpenFileDialog(dialog);

            try
            {
                if (dialogResult == DialogResult.OK)
                {
                    var studioViewModel = GetStudioViewModel();

                    // The project ID falls back to the active tab's project only when no link gave
                    // one, for the no-project dialog case.
                    if (string.IsNullOrEmpty(projectId) && studioViewModel != null)
                    {
                        projectId = studioViewModel.Project.Id.Value;
                    }

                    // A download that fails with a permission error returns null, and the foreach
                    // then throws, which the catch below turns into Retry with a null list.
                    var files = DownloadMissingFiles(dialog, projectId);
                    foreach (var file in files)
                    {
                        ADMSDocument dmsDocument;
                        if (file.IsOpen)
                        {
                            dmsDocument = GetOpenDMSDocumentFor(file);
                            pDMSDocumentList.Add(dmsDocument);
                        }
                        else
                        {
                            dmsDocument = GetNewDMSDocumentFor(file);
                            pDMSDocumentList.Add(dmsDocument);
                        }

                        if (dialog.CheckOutOnOpen)
                        {
                            dmsDocument.CheckOut(pIsBatchOpen);
                        }
                    }
                }
                else
                {
                    pDMSDocumentList = null;
                }
            }
            catch
            {
                pDMSDocumentList = null;
                dialogResult = DialogResult.Retry;
            }
            // The dialog is disposed on every path past this point, including the catch, but not
            // on the early returns before it was created.
            dialog.Dispose();
            return dialogResult;
        }

        private StudioProjectViewModel GetStudioViewModel()
        {
            var studioViewModel = StudioManager.Instance.StudioViewModel;
            var activeTabProjectId = StudioManager.Instance.GetActiveTabProjectId();
            // The active tab's project is preferred; with no tab project, or one not joined, the
            // first joined project is used, and null comes back if none are joined.
            if (string.IsNullOrEmpty(activeTabProjectId) || !studioViewModel.ActiveProjects.TryGetValue(activeTabProjectId, out var result))
            {
                result = StudioManager.Instance.StudioViewModel.ActiveProjects.Values.FirstOrDefault();
            }
            return result;
        }

        public override DialogResult SelectFolderDlg(ADMSFolder pInitialDMSFolder, string pTitle, out ADMSFolder pDMSFolder, out ADMSConfig pDMSConfig)
        {
            List<ADMSFolder> adMSFolders;
            DialogResult result = SelectFoldersDlgInternal(pInitialDMSFolder, pTitle, out adMSFolders, out pDMSConfig, false);
            if (adMSFolders == null || adMSFolders.Count == 0)
            {
                pDMSFolder = null;
                return result;
            }

            pDMSFolder = adMSFolders[0];
            return result;
        }

        public override DialogResult SelectFoldersDlg(ADMSFolder pInitialDMSFolder, string pTitle, out List<ADMSFolder> pDMSFolderList, out ADMSConfig pDMSConfig)
        {
            return SelectFoldersDlgInternal(pInitialDMSFolder, pTitle, out pDMSFolderList, out pDMSConfig, true);
        }

        private DialogResult SelectFoldersDlgInternal(ADMSFolder pInitialDMSFolder, string pTitle, out List<ADMSFolder> pDMSFolderList, out ADMSConfig pDMSConfig, bool pAllowMultiSelect)
        {
            pDMSFolderList = new List<ADMSFolder>();
            if (FailedToSignIn())
            {
                pDMSConfig = DMSConfig;
                return DialogResult.Retry;
            }

            StudioProjectViewModel viewModel = null;
            IProjectFolderNode folderNode = null;

            if (pInitialDMSFolder != null)
            {
                var path = GetStudioURIFrom(pInitialDMSFolder.Path);
                // A folder whose project is not joined gives no initial view model or folder.
                if (StudioManager.Instance.StudioViewModel.ActiveProjects.TryGetValue(path.ProjectID, out var initialViewModel))
                {
                    viewModel = initialViewModel;
                    folderNode = viewModel.FileTree.GetFolderNodeForPath(path.ProjectPartialPath);
                }
            }

            var model = CreateSelectProjectFolderModel(folderNode);
            model.AllowMultiselect = pAllowMultiSelect;

            using (var dlg = CreateDialogSelectProjectFolder(model))
            {
                dlg.Text = pTitle;

                DialogResult result = ((IDialog)dlg).ShowDialog(_dmsManager.ParentForm);
                if (result == DialogResult.OK)
                {
                    foreach (var item in model.GetUserSpecifiedFolders())
                    {
                        var path = item.ViewModel.GetRemoteFolderPath(item);
                        // The view model from the initial folder wins; otherwise each selected
                        // item's own view model is used.
                        pDMSFolderList.Add(new DMSStudioProjectFolder(this, path, viewModel ?? item.ViewModel as StudioProjectViewModel, item, _messageManager, _inputManager));
                    }
                    pDMSConfig = DMSConfig;
                    return DialogResult.OK;
                }
                else
                {
                    pDMSFolderList = null;
                    pDMSConfig = DMSConfig;
                    return result;
                }
            }
        }

        protected virtual DialogSelectProjectFolder CreateDialogSelectProjectFolder(ISelectProjectFolderModel model)
        {
            return new DialogSelectProjectFolder(model, _messageManager);
        }

        protected virtual ISelectProjectFolderModel CreateSelectProjectFolderModel(IProjectFolderNode initialFolder)
        {
            return new SelectProjectFolderModel(StudioManager.Instance, initialFolder);
        }

        protected virtual IEnumerable<IProjectFileNode> DownloadMissingFiles(IDialogOpenProjectFile dialog, string pProjectId)
        {
            var studioViewModel = StudioManager.Instance.StudioViewModel;
            if (string.IsNullOrEmpty(pProjectId) || !studioViewModel.ActiveProjects.ContainsKey(pProjectId))
            {
                return new List<ProjectFileNode>();
            }

            var pViewModel = studioViewModel.ActiveProjects[pProjectId];
            if (pViewModel.Project == null)
            {
                return new List<ProjectFileNode>();
            }

            var tmpProjectFileList = new List<IProjectItemNode>(dialog.SelectedFiles);
            foreach (var item in tmpProjectFileList)
            {
                var projectFile = item as ProjectFileNode;
                // Rogue edits are not downloaded so a local unsynced edit is not overwritten by
                // the server copy.
                if (projectFile != null && !projectFile.IsRogueEdit && StudioProjectViewModel.FileNeedsDownload(projectFile.ProjectFile, projectFile.ProjectFile.GetProjectCopyPathNonAsync()))
                {
                    var downloadTask = pViewModel.DownloadAndShowProgress(projectFile);
                    StudioManager.WaitToFinishAsyncTask(downloadTask);
                    if (downloadTask.Exception?.InnerException is PermissionDeniedException)
                    {
                        return null;
                    }
                }
            }

            return dialog.SelectedFiles;
        }

        protected virtual ADMSDocument GetNewDMSDocumentFor(IProjectFileNode file)
        {
            var docType = GetDocTypeFor(file);
            return DMSStudioProjectDocument.FromProjectFile(file, docType, _inputManager, _dmsManager);
        }

        protected virtual ADMSDocument GetOpenDMSDocumentFor(IProjectFileNode file)
        {
            var docType = GetDocTypeFor(file);

            return StudioManager.Instance.GetOpenDocumentFor(file, docType, Redline.Core.Documents);
        }

        protected virtual DMSStudioProjectDocument.DocType GetDocTypeFor(IProjectFileNode file)
        {
            var transition = new OpenFileTransition(file);
            return transition.TargetWorkingCopyState;
        }

        protected virtual DialogResult ShowOpenFileDialog(IDialogOpenProjectFile dialog)
        {
            return dialog.ShowDialog(_dmsManager.ParentForm);
        }

        protected virtual IDialogOpenProjectFile CreateOpenFileDialog(bool pMultiSelect, DMSFileFilterType pDMSFileFilter, string pCustomExtension, bool pCheckoutOnOpen)
        {
            return new DialogOpenProjectFile(pMultiSelect, pDMSFileFilter, pCustomExtension, pCheckoutOnOpen, _messageManager);
        }

        protected virtual IDialogOpenProjectFile CreateOpenFileDialogFor(IProjectFolderNode folder, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, string pCustomExtension, bool pCheckoutOnOpen)
        {
            return new DialogOpenProjectFile(folder, pMultiSelect, pDMSFileFilter, pCustomExtension, pCheckoutOnOpen, _messageManager);
        }

        protected virtual void DisplayErrorMessage(string pErrorMessage)
        {
            _messageManager.DoErrorMessage(pErrorMessage);
        }

        protected virtual IStudioPathString GetStudioURIFrom(string pInitialDirectory)
        {
            return StudioPathString.FromString(pInitialDirectory);
        }

        protected virtual bool FailedToSignIn()
        {
            // Sign-in is only tried when signed out; this is true only when the user is still
            // signed out after trying.
            return !StudioManager.Instance.StudioViewModel.IsLoggedIn && !Login();
        }

        /// <summary>
        /// The strategy is simple here, build a clean model of either a new file with no current associations, or an existing one 
        /// that the user has selected, with only the minimum required data for the user to choose where to save.
        /// With that, present the user with a dialog to select both a studio directory and a file name to save, or overwrite 
        /// with a file they've selected. Then save that document to the cache, and attach all the new properties from our
        /// confirmed selection. 
        /// </summary>
        public override DialogResult SaveAsDlg(IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, out ADMSConfig pDMSConfig, string pCustomExtension = "")
        {
            pDMSConfig = m_oDMSConfig;
            if (FailedToSignIn())
            {
                pDMSDocument = null;
                return DialogResult.Retry;
            }

            // Save As needs the online mode because the target folder and any existing file must
            // be checked against the server.
            if (FailedToSwitchToOnlineMode())
            {
                pDMSDocument = null;
                return DialogResult.Retry;
            }

            // True means an existing project document was accepted for overwrite and is returned
            // as is; a Cancel result stops the save; No or None goes on to the Save As dialog.
            if (VerifyOverwrite(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, out pDMSDocument, out var dialogResult))
            {
                return dialogResult;
            }
            else if (dialogResult == DialogResult.Cancel)
            {
                pDMSDocument = null;
                return dialogResult;
            }

            try
            {
                var studioViewModel = StudioManager.Instance.StudioViewModel;
                var activeTabProjectId = StudioManager.Instance.GetActiveTabProjectId();
                if (string.IsNullOrEmpty(activeTabProjectId) || !studioViewModel.ActiveProjects.TryGetValue(activeTabProjectId, out var pViewModel))
                {
                    pViewModel = studioViewModel.ActiveProjects.Values.FirstOrDefault();
                }

                VerifyRevu();

                using (var dialog = CreateDialogSaveProjectFile(pDocument, pFileName, pViewModel, pDMSFileFilter, pCustomExtension))
                {
                    var dialogResult2 = ShowDialogSaveProjectFile(dialog);
                    if (dialogResult2 == DialogResult.OK)
                    {
                        var selectedFolder = dialog.ProjectFolder;
                        var selectedFile = dialog.FileName;

                        pViewModel = selectedFolder.ViewModel as StudioProjectViewModel;
                        if(pViewModel == null)
                        {
                            throw new ArgumentNullException("projectViewModel", "StudioProjectViewModel cast is null");
                        }
                        // The save dialog usually returns the name without an extension, so a
                        // custom extension from pFileName is added back; an added extension also
                        // turns off overwrite below, so the file is created as a new file.
                        bool fileExtFlag = false; //need to check that the file name contains ext as typically the save dlg will return without, but a custom ext should persist
                        if (pDMSFileFilter == DMSFileFilterType.Custom && !string.IsNullOrEmpty(pFileName))
                        {
                            var ext = Path.GetExtension(pFileName);
                            if (!string.IsNullOrEmpty(ext) && !selectedFile.ToLower().EndsWith(ext.ToLower()))
                            {
                                selectedFile += ext;
                                fileExtFlag = true;
                            }
                        }
                        // A name still without an extension takes the document's own extension,
                        // for example "plan" with base "x.pdf" becomes "plan.pdf".
                        if (string.IsNullOrEmpty(Path.GetExtension(selectedFile)))
                        {
                            selectedFile += Path.GetExtension(pDocument.BaseFileName);
                        }
                        var destinationStudioFilePath = CreateDestinationStudioPathString(pViewModel, selectedFolder, selectedFile);
                        var existing = pViewModel.FileTree.GetFileNodeForPath(destinationStudioFilePath.ProjectPartialPath);

                        // A file that is already open cannot be the target of a save, so the save
                        // stops with an error.
                        if (existing != null && existing.IsOpen)
                        {
                            throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrStrFileXIsAlreadyOpen, existing.Label));
                        }

                        if (dialog.Overwrite && !fileExtFlag)
                        {
                            return OverwriteExistingFile(pViewModel, selectedFolder, destinationStudioFilePath, pDocument, out pDMSDocument);
                        }
                        else
                        {
                            return CreateNewProjectFile(pViewModel, selectedFolder, destinationStudioFilePath, pDocument, out pDMSDocument);
                        }
                    }
                    else
                    {
                        pDMSDocument = null;
                        return dialogResult2;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                pDMSDocument = null;
                return DialogResult.Cancel;
            }
            catch (Exception e)
            {
                DisplayErrorMessage(e.Message);
                LogException(e);
                pDMSDocument = null;
                return DialogResult.Cancel;
            }
        }

        #region SaveAs Discrete Functions

        protected virtual bool FailedToSwitchToOnlineMode()
        {
            if (!StudioManager.Instance.StudioViewModel.Online)
            {
                var DockTabStudio = Redline.Core.DockTabs["Studio"] as DockTabStudio;
                var studioPanel = DockTabStudio.StudioPanel;
                studioPanel.SignInOnline();
            }
            return !StudioManager.Instance.StudioViewModel.Online;
        }

        // determine whether the current DMSDocument should be used (ie. Save), or whether we should try to create a new one (ie. Save As)
        protected virtual bool VerifyOverwrite(IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, out ADMSDocument pDMSDocument, out DialogResult pDialogResult)
        {
            pDialogResult = DialogResult.None;
            pDMSDocument = null;
            try
            {
                if (pPromptOverwrite && pDocument != null && pDocument.DMSDocument is DMSStudioProjectDocument)
                {
                    var tmpDMSDocument = pDocument.DMSDocument as ADMSDocument;
                    String tmpFileName = null;
                    if (pUseDocumentNameForOverwrite)
                    {
                        tmpFileName = pDocument.LocalFileName;
                    }
                    else
                    {
                        tmpFileName = pFileName;
                        var foundByPath = (pDocument.DMSDocument as DMSStudioProjectDocument).ProjectFile.ViewModel.FileTree.GetFileNodeForPath(tmpFileName);  
                        if(foundByPath != null)
                        {
                            tmpDMSDocument = CreateADMSDocumentFrom(foundByPath);
                        }
                        else
                        {
                            tmpDMSDocument = null; //remove as a target file for the save
                        }
                    }
                    if (tmpDMSDocument != null)
                    {
                        switch (AskAboutOverwrite(tmpFileName))
                        {
                            case DialogResult.Yes:
                                {
                                    //Check if our file is in the project yet, and if it is open, and if it is AND is what the user in targeting, throw an error
                                    //if not, we should just continue the save anyway
                                    if (CheckIfFileIsOpenBeforeOverwrite(pUseDocumentNameForOverwrite, tmpDMSDocument))
                                    {
                                        DisplayErrorMessage(string.Format(CoreLoc.Translated.StrErrFileIsOpen, Path.GetFileName(tmpFileName)));
                                        pDialogResult = DialogResult.Cancel;
                                        return false;
                                    }
                                    // A file that is available is checked out; a file that is not
                                    // available must either be editable already or check out, and
                                    // a failure gives Retry.
                                    if (tmpDMSDocument.IsAvailable(true))
                                    {
                                        if (!tmpDMSDocument.CheckOut())
                                        {
                                            pDialogResult = DialogResult.Retry;
                                            return false;
                                        }
                                    }
                                    else if ((!tmpDMSDocument.CanEdit(false)) && (!tmpDMSDocument.CheckOut()))
                                    {
                                        pDialogResult = DialogResult.Retry;
                                        return false;
                                    }
                                    pDMSDocument = tmpDMSDocument;
                                    pDialogResult = DialogResult.OK;
                                    return true;
                                }
                            case DialogResult.No:
                                pDialogResult = DialogResult.No;
                                break;
                            case DialogResult.Cancel:
                                pDialogResult = DialogResult.Cancel;
                                break;
                        }
                    }
                }
            }
            catch
            {
                pDMSDocument = null;
                pDialogResult = DialogResult.Cancel;
            }
            return false;
        }

        protected virtual bool CheckIfFileIsOpenBeforeOverwrite(bool pUseDocumentNameForOverwrite, ADMSDocument tmpDMSDocument)
        {
            return !pUseDocumentNameForOverwrite && Redline.Core.Documents[tmpDMSDocument.RemoteFilePath] != null;
        }
        protected virtual DialogResult AskAboutOverwrite(string tmpFileName)
        {
            var dlgMsgBox = new DialogQuestion();
            var strMessage = string.Format(CoreLoc.Translated.StrFileAlreadyExistsDoYouWantToOverwrite, Path.GetFileName(tmpFileName)).Replace("\\r\\n", "\r\n"); ;

            dlgMsgBox.SetupQuestion(CoreLoc.Translated.StrOverwrite, strMessage, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);

            return dlgMsgBox.ShowDialog(ParentForm);
        }

        protected virtual IStudioPathString CreateDestinationStudioPathString(StudioProjectViewModel pViewModel, IProjectFolderNode selectedFolder, string selectedFile)
        {
            var expectedFolderUri = pViewModel.GetRemoteFolderPath(selectedFolder);
            var expectedFilePathUri = StudioPathString.Combine(expectedFolderUri, selectedFile);
            return StudioPathString.FromString(expectedFilePathUri);
        }

        protected virtual void LogException(Exception e)
        {
            PDFUtil.Report.Err(e);
        }

        protected virtual DialogResult ShowDialogSaveProjectFile(IDialogSaveProjectFile dialog)
        {
            return dialog.ShowDialog(_dmsManager.ParentForm);
        }

        protected virtual IDialogSaveProjectFile CreateDialogSaveProjectFile(IDMSSaveable pDocument, string pFileName, StudioProjectViewModel pViewModel, DMSFileFilterType pFilterType, string pCustomExtension = "")
        {
            IDialogSaveProjectFile dialog = null;
            // Start in the directory that was given to us (pFilename)
            if (pViewModel?.Project != null)
            {
                var pFilenamePath = StudioPathString.FromString(pFileName);
                if(pFilenamePath != null)
                {
                    var parentId = Path.GetDirectoryName(pFilenamePath.ProjectPartialPath);
                    var initialFolder = pViewModel.FileTree.GetFolderNodeForPath(parentId);
                    if (initialFolder != null)
                    {
                        dialog = new DialogSaveProjectFile(initialFolder, Path.GetFileName(pFileName), pFilterType, pCustomExtension, _messageManager, _dmsManager);
                    }
                }
                else if(pDocument != null && pDocument.DMSDocument != null)
                {
                    var pStudioDocument = pDocument.DMSDocument as DMSStudioProjectDocument;
                    if(pStudioDocument != null && pStudioDocument.ProjectFile.Id > 0)
                    {
                        var foundParent = pStudioDocument.ProjectFile.Parent as ProjectFolderNode;
                        if(foundParent != null)
                        {
                            dialog = new DialogSaveProjectFile(foundParent, Path.GetFileName(pFileName), pFilterType, pCustomExtension, _messageManager, _dmsManager);
                        }
                    }
                }
                if(dialog == null)
                {
                    dialog = new DialogSaveProjectFile(pViewModel.FileTree.RootNode, Path.GetFileName(pFileName), pFilterType, pCustomExtension, _messageManager, _dmsManager);
                }
            }
            if (dialog == null)
            {
                dialog = new DialogSaveProjectFile(Path.GetFileName(pFileName), pFilterType, pCustomExtension, _messageManager, _dmsManager);
            }
            return dialog;
        }

        protected virtual void VerifyRevu()
        {
            if (Revu.Application.IsInViewMode)
            {
                throw new InvalidOperationException(CoreLoc.Translated.StrStudioUpgradeRequired);
            }
        }

        protected virtual DialogResult OverwriteExistingFile(StudioProjectViewModel pViewModel, IProjectFolderNode selectedFolder, IStudioPathString destinationStudioFilePath, IDMSSaveable pDocument, out ADMSDocument pDMSDocument)
        {
            var existingFile = DMSGetProjectFileNode(pViewModel, destinationStudioFilePath);
            // A file with a pending change is refused so the local copy deleted below cannot drop
            // unsynced edits.
            if (pViewModel.PendingChanges.Contains(existingFile))
            {
                throw new InvalidOperationException(CoreLoc.Translated.StrCannotOverwriteAFileThatHasAPendingChange);
            }
            selectedFolder.UpdateContents(false);
            // The file must be checked out by this user before its project copy is deleted; a
            // checkout that does not take cancels the overwrite.
            if (!existingFile.IsCheckedOutByMe)
            {
                CheckOutExistingProjectFile(pViewModel, existingFile);
                if (!existingFile.IsCheckedOutByMe)
                {
                    throw new OperationCanceledException();
                }
            }
            // The cached project copy is deleted so the save writes fresh content into the working
            // copy.
            StudioManager.WaitToFinishAsyncTask(StudioManager.Instance.DeleteProjectCopy(existingFile));
            var localPath = existingFile.WorkingCopyPath;

            //attach dms doc to the save as
            pDMSDocument = CreateADMSDocumentFrom(existingFile);

            return DialogResult.OK;
        }

        protected virtual void CheckInExistingProjectFile(StudioProjectViewModel pViewModel, ProjectFileNode existingFile)
        {
            if (pViewModel.CheckinFileCommand.CanExecute(existingFile))
            {
                pViewModel.CheckinFileCommand.ExecuteAsync(existingFile, withWatcher: false);
            }
        }

        protected virtual void CheckOutExistingProjectFile(StudioProjectViewModel pViewModel, IProjectFileNode existingFile)
        {
            if (pViewModel.CheckoutFileCommand.CanExecute(existingFile))
            {
                StudioManager.WaitToFinishAsyncTask(pViewModel.CheckoutFileCommand.ExecuteAsync(existingFile, withWatcher: false));
            }
        }

        protected virtual DialogResult CreateNewProjectFile(StudioProjectViewModel pViewModel, IProjectFolderNode selectedFolder, IStudioPathString destinationStudioFilePath, IDMSSaveable pDocument, out ADMSDocument pDMSDocument)
        {
            // The temp file uses only the target file name in the system temp folder, so saves of
            // same-named files from different folders use the same temp path.
            var tempFilePath = GetNewProjectFileTempPath(destinationStudioFilePath);

            if (pDocument != null)
            {
                var progressID = GetProgressIDFor(pDocument);
                if (!SaveDocumentTo(pDocument, tempFilePath, progressID))
                {
                    throw new InvalidOperationException(string.Format(CoreLoc.Translated.StrCouldNotSaveFile, tempFilePath));
                }
            }

            // A local shell node stands in for the server item until the file is uploaded, and its
            // document is marked as OriginalCopy.
            var shell = CreateProjectFileShellFrom(pViewModel, selectedFolder, destinationStudioFilePath.ProjectPartialPath, tempFilePath);

            //attach dms doc to the save as
            pDMSDocument = CreateADMSDocumentFrom(shell, tempFilePath, DMSStudioProjectDocument.DocType.OriginalCopy);

            return DialogResult.OK;
        }

        protected virtual ADMSDocument CreateADMSDocumentFrom(IProjectFileNode existing)
        {
            return DMSStudioProjectDocument.FromProjectFile(existing, DMSStudioProjectDocument.DocType.WorkingCopy, _inputManager, _dmsManager);
        }

        protected virtual ADMSDocument CreateADMSDocumentFrom(ProjectFileNode shell, string pLocalPath, DMSStudioProjectDocument.DocType pDocumentState)
        {
            return DMSStudioProjectDocument.FromProjectFileShell(shell, pLocalPath, pDocumentState, _inputManager, _dmsManager);
        }

        protected virtual ProjectFileNode CreateProjectFileShellFrom(StudioProjectViewModel pViewModel, IProjectFolderNode selectedFolder, string studioFilePath, string pTempFilePath)
        {
            //setup our fake server side results
            var item = CreateProjectFileInfoForShell(pViewModel.Project.Id, studioFilePath, pTempFilePath);
            var project = new StudioProjectFile(pViewModel.Project, pViewModel.Project.Connection, item);

            return new StudioProjectFileShell(pViewModel, studioFilePath, selectedFolder, project);
        }

        protected virtual StudioProjectFileInfo CreateProjectFileInfoForShell(StudioProjectId pProjectId, string studioFilePath, string pTempFilePath)
        {
            // The shell's name is the last path segment; Split always returns at least one
            // element, so the "FAILED" fallback is never used.
            var statusText = studioFilePath.Split('/').LastOrDefault() ?? "FAILED";
            var dto = new ProjectItemResponseDto { Name = statusText, Path = studioFilePath };
            return new StudioProjectFileInfo(pProjectId, StudioManager.Instance.StudioViewModel.StudioUser.Info.Id, dto);
        }

        protected virtual void AttachOriginalDMSDocument(StudioProjectViewModel pViewModel, Document pDocument, ProjectFileNode newProjectFile)
        {
            var dmsDocument = DMSStudioProjectDocument.FromProjectFile(newProjectFile, DMSStudioProjectDocument.DocType.OriginalCopy, _inputManager, _dmsManager);
            pDocument.SetDMSDocument(dmsDocument);
            try
            {
                dmsDocument.ReleaseLocalFile();
            }
            finally
            {
                var file = newProjectFile.ProjectFile.GetProjectCopyPathNonAsync();
                dmsDocument.UpdateLocalFile(file, ADMSCheckoutState.None);
            }
        }

        protected virtual bool SaveDocumentTo(IDMSSaveable pDocument, string tempFilePath, int progressID)
        {
            return pDocument.SaveAsTempFile(tempFilePath, APreferences.Keg.DocumentSaveMode);
        }

        protected virtual int GetProgressIDFor(IDMSSaveable pDocument)
        {
            // Only full Document instances have a progress ID; other savable types get -1.
            if (!(pDocument is Document))
            {
                return -1;
            }
            var integrationService = new RevuIntegrationService();
            return integrationService.GetProgressIDFor(pDocument as Document);
        }

        protected virtual string GetNewProjectFileTempPath(IStudioPathString destinationStudioFilePath)
        {
            var tempFileName = Path.GetFileName(destinationStudioFilePath.ToString());
            var tempFilePath = Path.Combine(Path.GetTempPath(), tempFileName);
            return tempFilePath;
        }

        #endregion

        public override Document OpenFile(String pFilePath, bool pCheckOut, out DocumentOpenResultEnu dore, Documents pOverrideDocuments = null, bool pActivateDocument = true)
        {
            var tmpStudioViewModel = StudioManager.Instance.StudioViewModel;

            // prepare analytics accumulator and log
            var logger = tmpStudioViewModel?.StudioLogger?.GetSubsystemLogger("DMSStudioProject");
            var analyticJoinAccumulator = new AnalyticsEventAccumulator(AnalyticsCategory.Join, "join");
            analyticJoinAccumulator.Add("event_source", "open_file");

            // Backslashes become forward slashes before parsing, so "\\proj\\a.pdf" style input
            // gives the same path as a URL.
            pFilePath = pFilePath.Replace("\\", "/");
            var path = StudioPathString.FromString(pFilePath);
            if (path == null)
            {
                dore = DocumentOpenResultEnu.Failed;
                return null;
            }

            // This check could be considered redundant if it wasn't for offline edit requests because we clean up state when we switch servers, however,
            // there are 2 scenarios it's necessary here
            // A) studio:// url on the command line
            //    this method is ineffectual because it only looks at the client state but 
            //    the if was hit and as such the url hasn't been handled - VERIFY
            // B) B3D opening a single project item alongside offline edit requests
            //    the offline edit requests are urls, they open only the first one using this method
            //    in this scenario multiple open requests could be outstanding, Studio is for the current server
            //    so if all things match up and you're offline editing the current server and it does not reach
            //    me here I might get a user asking about an offline edit wfile where we switched servers, 
            //    either way the dual check isn't harmful and seems warranted
            if (!path.Server.Equals(APreferences.Keg.StudioURL, StringComparison.InvariantCultureIgnoreCase)
                    && new StudioURLHandlers.StudioURLHandler(pFilePath, _messageManager, _dmsManager).UserCancelled)
            {
                dore = DocumentOpenResultEnu.UserCanceled;
                return null;
            }

            if (!tmpStudioViewModel.IsLoggedIn && !Login())
            {
                //RealityCheck: We Failed to web auth here there should be no error dialog for the user
                dore = DocumentOpenResultEnu.UserCanceled;
                return null;
            }

            bool isProjectReachable = false;

            // getting a project that isn't in the cache requires contacting the server
            // however, its always safe to assume we'll eventually use it so it is unnecessary
            // to interrupt the user with our service restrictions (we explicitly don't want the
            // purchase dialog to ask users about selecting projects that are not in their restricted project list)
            // nor should the user receive an error message because the service and project are valid (the purchase page would report this error message)
            // if we check if the project exists outside of the isValid effecting controlled flow, we can refresh it
            analyticJoinAccumulator.TimerStart("process_duration_ms");
            DialogStudioProgress.RunProgress(CoreLoc.Translated.StrRemotePackageWaiting, false, new Handler(() =>
            {
                try
                {
                    // The server is asked directly whether the project exists, so a project
                    // missing from the local cache does not trip the service restriction prompts;
                    // this call blocks inside the progress dialog.
                    isProjectReachable = tmpStudioViewModel.StudioUser.ProjectExists(path.ProjectID).ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (StudioUnreachableException ex)
                {
                    LogException(ex);
                    analyticJoinAccumulator.AddOrAppend("exception", ex.GetType().Name);
                    GetStudioViewModel().RunOnMainThread(async () =>
                    {
                        if (tmpStudioViewModel?.StudioUser != null)
                        {
                            await tmpStudioViewModel.StudioUser.GoOffline();
                        }
                        await GetStudioViewModel().DialogService.PresentMessage(CoreLoc.Translated.StrConnectionLost);
                    });
                }
                catch (Exception ex)
                {
                    LogException(ex);
                    analyticJoinAccumulator.AddOrAppend("exception", ex.GetType().Name);
                }
            }), _dmsManager, 2000);
            if (!isProjectReachable)
            {
                dore = DocumentOpenResultEnu.ProjectIDMismatch;
                analyticJoinAccumulator.Add("status", "failure");
                analyticJoinAccumulator.Finalize(logger?.Analytics);
                return null;
            }

            if (!tmpStudioViewModel.ActiveProjects.ContainsKey(path.ProjectID))
            {
                JoinProject(path.ProjectID);
            }
            if (!tmpStudioViewModel.ActiveProjects.TryGetValue(path.ProjectID, out var viewModel))
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrTheProjectDoesNotExist);
                dore = DocumentOpenResultEnu.ProjectIDMismatch;
                analyticJoinAccumulator.Add("status", "failure");
                analyticJoinAccumulator.Finalize(logger?.Analytics);
                return null;
            }
            if (viewModel?.Project == null)
            {
                dore = DocumentOpenResultEnu.ProjectIDMismatch;
                return null;
            }

            // A path with no extension is taken as a folder link; when that folder is found the
            // tree opens at it and the result is Failed with no document, which callers must not
            // read as an error.
            if (Path.GetExtension(pFilePath) == string.Empty)
            {
                var studioPathHyperLink = DMSGetProjectFolderNode(viewModel, path);
                if (studioPathHyperLink != null)
                {
                    // building a route is cheap (single string construct)
                    // low risk if this is buggy its wasted string allocation cost
                    StudioManager.Instance.OpenProjectFolderHyperlink(studioPathHyperLink);

                    dore = DocumentOpenResultEnu.Failed;

                    var destinationMetrics = studioPathHyperLink.IsRootNode ? "root" : "folder";
                    analyticJoinAccumulator.Add("destination", destinationMetrics);
                    analyticJoinAccumulator.Finalize(logger?.Analytics);

                    return null;
                }
            }
            analyticJoinAccumulator.Add("destination", "document");

            //The UI appears to break on a background thread call when we force an overwrite save, unfortunate since that method
            //is the most common place to hit this isssue, we can prevent creating an invalid studio file node by updating before
            //checking for latest content, this works because content is queued, by calling this method at the top of this if, we
            //always hit the net twice for latest content for the file we care about, thus avoiding the bug where ui node threads contend 
            GetLatestContentForPath(path);

            var projectFileNode = viewModel.FileTree.GetFileNodeForPath(path.ProjectPartialPath);

            if (projectFileNode == null)
            {
                // For a path with '#' the file is looked up again with the last '#' segment
                // removed; for example "/d/plan.pdf#3" becomes "/d/plan.pdf".
                if (path.ProjectPartialPath.Contains("#"))
                {
                    //This is a Jarvis File that didn't get validated via pomegranate service we check jarvis paths
                    //by name file so we should try and find the file at a parent path (that should get us the right directory)

                    var splitJarvisFile = path.ProjectPartialPath.Split(new char[]{'#'});
                    if(splitJarvisFile.Count() >= 2)
                    {
                        projectFileNode = viewModel.FileTree.GetFileNodeForPath(string.Join("#", splitJarvisFile.Take(splitJarvisFile.Count() - 1)));
                    }                 
                }
            }

            // This is a recursive retry with "%20" decoded to spaces; analytics for this call are
            // finalized here because the inner call records its own destination.
            if ((projectFileNode == null) && pFilePath.Contains("%20"))
            {
                var document = OpenFile(pFilePath.Replace("%20", " "), pCheckOut, out dore, null, true);
                if (dore == DocumentOpenResultEnu.Failed)
                {
                    analyticJoinAccumulator.Add("destination", "document_parent_folder", true);  // relies on open url being reentrant to deduce analytics
                }
                analyticJoinAccumulator.Finalize(logger?.Analytics);
                return document;
            }

            //If we still couldn't find the document node, it may be filtered out or it could be a search node 'file' (which points to another file) 
            //lets display the tree anyway, since its probably okay that the file is not there if it is a search node.
            if (projectFileNode == null)
            {
                DisplayParentFolderTree(path);
                analyticJoinAccumulator.Add("destination", "document_parent_folder", true);
                analyticJoinAccumulator.Finalize(logger?.Analytics);
                dore = DocumentOpenResultEnu.Failed;
                return null;
            }

            var doc = pOverrideDocuments ?? Redline.Core.Documents;
            if (viewModel.OpenProjectFileCommand.CanExecute(projectFileNode))
            { 
                StudioManager.WaitToFinishAsyncTask(viewModel.OpenProjectFileCommand.ExecuteAsync(new OpenProjectFileArgs(projectFileNode, doc, pActivateDocument)));
            }
            else
            {
                analyticJoinAccumulator.Add("status", "failure");
            }
            analyticJoinAccumulator.Finalize(logger?.Analytics);

            var ready = false;

            // When the client is online the loop runs at most once; when offline it tries one go
            // online, then loops one more time if that worked, and otherwise returns
            // ProjectIDMismatch.
            while (!ready)
            {
                //we should take a short time span to wait for server response so if we don't have one lets take the opportunity to wait
                if (tmpStudioViewModel.Online)
                {
                    ready = true;
                }

                try
                {
                    var openDocument = StudioManager.Instance.GetOpenDocumentFor(projectFileNode, DMSStudioProjectDocument.DocType.OriginalCopy, doc);
                    if (openDocument == null)
                    {
                        // There's not an original copy, maybe its a checkedout copy
                        openDocument = StudioManager.Instance.GetOpenDocumentFor(projectFileNode, DMSStudioProjectDocument.DocType.WorkingCopy, doc);
                    }
                    if (openDocument == null)
                    {
                        // There's not an original copy, maybe its a conflicted edit
                        openDocument = StudioManager.Instance.GetOpenDocumentFor(projectFileNode, DMSStudioProjectDocument.DocType.ConflictedEdit, doc);
                    }
                    if (openDocument == null)
                    {
                        // There's not an original copy, maybe its a rogue edit
                        openDocument = StudioManager.Instance.GetOpenDocumentFor(projectFileNode, DMSStudioProjectDocument.DocType.RogueEdit, doc);
                    }
                    dore = DocumentOpenResultEnu.Success;
                    // If no state matched, openDocument is null and this line throws
                    // NullReferenceException, which the catch below treats as "not open yet" and
                    // not as a hard failure.
                    return openDocument.Document;
                }
                catch (Exception e)
                {
                    // Only NullReferenceException and NotSupportedException mean the document is
                    // not there yet; any other exception ends the open as Failed.
                    if (!(e is NullReferenceException || e is NotSupportedException))
                    {
                        dore = DocumentOpenResultEnu.Failed;
                        return null;
                    }
                    //We didn't find the doc, let's give one more chance to establish connection, otherwise fail                    
                    if (!tmpStudioViewModel.Online && !ready)
                    {
                        // Going online is marshalled to the UI thread and waited on before Online
                        // is checked again.
                        Redline.Core.GetInvoker().Invoke((Action)(() =>
                        {
                            StudioManager.WaitToFinishAsyncTask(StudioManager.Instance.StudioViewModel.GoOnlineCommand.ExecuteAsync(null));
                        }));
                        if (!tmpStudioViewModel.Online)
                        {
                            dore = DocumentOpenResultEnu.ProjectIDMismatch;
                            return null;
                        }
                        else
                        {
                            if (viewModel.OpenProjectFileCommand.CanExecute(projectFileNode))
                            {
                                StudioManager.WaitToFinishAsyncTask(viewModel.OpenProjectFileCommand.ExecuteAsync(new OpenProjectFileArgs(projectFileNode, doc, pActivateDocument)));
                            }
                        }
                    }
                }
            }
            // This line is only reached if the loop ends without a return, and it reports
            // UserCanceled.
            dore = DocumentOpenResultEnu.UserCanceled;
            return null;
        }

        private void DisplayParentFolderTree(StudioPathString path)
        {
            var foldersToExpand = new Stack<IProjectFolderNode>();
            var instanceStudioViewModel = StudioManager.Instance.StudioViewModel;

            if (!instanceStudioViewModel.ActiveProjects.ContainsKey(path.ProjectID))
            {
                return;
            }

            var viewModel = instanceStudioViewModel.ActiveProjects[path.ProjectID];
            
            var materialFolder = viewModel.FileTree.GetFolderNodeForPath(path.ProjectPartialPath);

            if(materialFolder == null)
            {
                return;
            }

            // The walk stops at Id 0, which it treats as the root, so the root is never pushed;
            // the stack then expands folders from the top down, parents before children.
            while(materialFolder != null && materialFolder.Id != 0)
            {
                foldersToExpand.Push(materialFolder);
                materialFolder = materialFolder.Parent as ProjectFolderNode;
            }

            while(foldersToExpand.Any())
            {
                var foldersToShow = foldersToExpand.Pop();
                viewModel.ExpandFolderAndUpdateUI(foldersToShow, false);
            }
        }

        public void GetLatestContentForPath(StudioPathString pPath)
        {
            if (!StudioManager.Instance.StudioViewModel.ActiveProjects.TryGetValue(pPath.ProjectID, out var viewModel))
            {
                return;
            }

            var fileTree = viewModel.FileTree;
            string partialPath = pPath.ProjectPartialPath;

            //trimming any trailing '/' addresses #60562
            if (partialPath.Length > 1)
            {
                partialPath = partialPath.TrimEnd('/');
            }

            var paths = partialPath.Split('/');

            var pathName = new StringBuilder();
            StudioManager.WaitToFinishAsyncTask(fileTree.RootNode.ProjectFolder.GetContents());
            StudioManager.WaitToFinishAsyncTask(fileTree.RootNode.UpdateContents());

            // The root contents are always refreshed first; a path with fewer than two segments
            // has no folders below the root to update.
            if (paths.Length < 2)
            {
                return;
            }
            //drop everything except for root
            for (int i = 1; i < paths.Length - 1; i++)
            {
                var nextPathToConcat = $"/{paths[i]}";
                pathName.Append(nextPathToConcat);
                var pathToFind = pathName.ToString();
                var folder = fileTree.GetFolderNodeForPath(pathToFind);
                if (folder != null)
                {
                    UpdateToLatest(folder);
                }
            }
        }

        private void UpdateToLatest(IProjectFolderNode pFolder)
        {
            // The folder is expanded if it still holds a placeholder child, is empty or is
            // collapsed, so the content fetch below fills real nodes.
            if (pFolder.HasDummyChild || pFolder.IsEmpty || !pFolder.IsExpanded)
            {
                pFolder.Expand();
            }
            StudioManager.WaitToFinishAsyncTask(pFolder.ProjectFolder.GetContents());
            StudioManager.WaitToFinishAsyncTask(pFolder.UpdateContents());
        }

        #region URL Opening for Studio URLs

        /// <summary>
        /// Open a document on the current Studio server and project and return its DMS document, or null if it could not be opened.
        /// </summary>
        public override ADMSDocument FindDMSDocument(string pFilePath)
        {
            var document = OpenFile(pFilePath, false, out var dore);
            if (document != null)
            {
                return document.DMSDocument as ADMSDocument;
            }

            return null;
        }

        /// <summary>
        /// Turns a local cache file path into a server link and opens it; it returns null unless
        /// the path is under Local\Mirilix, carries the current user's code and names a project
        /// already joined.
        /// </summary>
        public override ADMSDocument OpenAsDMSDocument(string pFilePath)
        {
            var segments = GetPathSegments(pFilePath);
            if (!IsValidCachePath(segments))
            {
                return null;
            }

            var urlString = StudioManager.Instance.ResolveHostnameProvider().DisplayHostname;
            var emailString = StudioManager.Instance.ResolveCredentialsProvider().Email;
            var userCodeProvider = StudioManager.Instance.ResolveUserCodeProvider();
            var testUserCode = userCodeProvider.GetUserCodeFor(urlString, emailString);
            //next we should check to see if the id is what we expect

            var userCodeString = GetUserCodeFromSegments(segments);
            if (!int.TryParse(userCodeString, out int result))
            {
                return null;
            }
            // The user code in the path must match the one computed for the current host and
            // email, so a file cached by another user or server is rejected.
            if(result != testUserCode)
            {
                return null;
            }

            var projectID = GetProjectIDFromSegments(segments);
            var projectPath = GetProjectItemPathFromSegements(segments);

            if (!StudioManager.Instance.StudioViewModel.ActiveProjects.ContainsKey(projectID))
            {
                return null;
            }

            var hyperLink = new StudioPathString(urlString, projectID, projectPath).ToString();
            var document = OpenFile(hyperLink, APreferences.Keg.DMSProjectsCheckoutOnOpen, out var dore);
            if (document != null)
            {
                return document.DMSDocument as ADMSDocument;
            }

            return null;
        }

        private IEnumerable<String> GetPathSegments(string pFilePath)
        {
            try
            {
                var uri = new Uri(pFilePath);
                // Uri.Segments keep their trailing '/', which is removed here; segments are
                // unescaped and empty ones dropped, so indexes below count real folder names only.
                return uri.Segments.Select(p => Uri.UnescapeDataString(p.Replace("/", String.Empty))).Where(p => !string.IsNullOrEmpty(p)).ToList();
            }
            catch
            {
                return new List<String>();
            }
        }

        private bool IsValidCachePath(IEnumerable<string> segments)
        {
            var segmentList = new List<string>(segments);
            var localIndex = segmentList.FindIndex(p => string.Compare(p, "Local", StringComparison.InvariantCultureIgnoreCase) == 0);
            var bbIndex = segmentList.FindIndex(p => string.Compare(p, "Mirilix", StringComparison.InvariantCultureIgnoreCase) == 0);

            // "Mirilix" must come right after "Local"; for example
            // "...\Local\Mirilix\123\p1\a.pdf" passes, and bbIndex must be above 0 for that to
            // hold.
            return localIndex >= 0 && (bbIndex > 0) && (localIndex + 1 == bbIndex);
        }

        private string GetUserCodeFromSegments(IEnumerable<string> segments)
        {
            var segmentList = new List<string>(segments);
            var bbIndex = segmentList.FindIndex(p => string.Compare(p, "Mirilix", StringComparison.InvariantCultureIgnoreCase) == 0);

            if(bbIndex < 0)
            {
                throw new InvalidOperationException();
            }
            
            var usercodeIndex = bbIndex + 1;
            // The segment after "Mirilix" is the user code; ElementAt throws when the path ends
            // there, and OpenAsDMSDocument does not catch that.
            return segmentList.ElementAt(usercodeIndex);
        }

        private string GetProjectIDFromSegments(IEnumerable<string> segments)
        {
            var segmentList = new List<string>(segments);
            var bbIndex = segmentList.FindIndex(p => string.Compare(p, "Mirilix", StringComparison.InvariantCultureIgnoreCase) == 0);

            if (bbIndex < 0)
            {
                throw new InvalidOperationException();
            }

            var usercodeIndex = bbIndex + 1;
            var usercodeOffset = usercodeIndex + 1;

            return segmentList.ElementAt(usercodeOffset);
        }

        private string GetProjectItemPathFromSegements(IEnumerable<string> segments)
        {
            var segmentList = new List<string>(segments);
            var bbIndex = segmentList.FindIndex(p => string.Compare(p, "Mirilix", StringComparison.InvariantCultureIgnoreCase) == 0);

            if (bbIndex < 0)
            {
                throw new InvalidOperationException();
            }

            var usercodeIndex = bbIndex + 1;
            var usercodeOffset = usercodeIndex + 1;
            // The segment after the project ID is skipped as well, so the item path starts three
            // segments after "Mirilix" and is joined with '/'.
            var servercodeOffset = usercodeOffset + 1;

            var projectPath = segmentList.Skip(servercodeOffset).ToArray();
            return string.Join("/", projectPath);
        }

        /// <summary>
        /// Open a document on the current Studio server and project, checking it out, and return its DMS document, or null if it could not be opened.
        /// </summary>
        public override ADMSDocument CheckOut(string pDMSFilePath, bool pSharePointReadonlyFlag = true)
        {
            var document = OpenFile(pDMSFilePath, true, out var dore);
            if (document != null)
            {
                return document.DMSDocument as ADMSDocument;
            }

            return null;
        }

        #endregion
        public override string SourcePath => StudioManager.Instance.ResolveHostnameProvider().DisplayHostname;

        public override void Initialize(ADMSConfig pDMSItem)
        {
            m_oDMSConfig = pDMSItem;

            DMSState = DMSState.ready;

            // Sign-in and online changes are tracked from here on; Uninitialize removes this
            // handler and the FileUpdated handlers added through HookUpFileChangeEvent.
            StudioManager.Instance.StudioViewModel.PropertyChanged += OnStudioViewModelOnPropertyChanged;
        }

        public void HookUpFileChangeEvent(StudioProjectViewModel pViewModel)
        {
            pViewModel.FileUpdated += FileUpdated;
        }

        private void FileUpdated(IProjectFileNode pProjectFile)
        {
            var validDocTypes = new HashSet<DMSStudioProjectDocument.DocType>();
            validDocTypes.Add(DMSStudioProjectDocument.DocType.OriginalCopy);
            validDocTypes.Add(DMSStudioProjectDocument.DocType.RogueEdit);
            validDocTypes.Add(DMSStudioProjectDocument.DocType.WorkingCopy);

            // Only Original, RogueEdit and WorkingCopy documents for this file ID are refreshed,
            // and only the first match, so ConflictedEdit documents are left as they are.
            var affectedDocs = Redline.Core.Documents.GetActiveAndInactiveDocuments().Where(document => document.DMSDocument is DMSStudioProjectDocument).
                Where(document => (document.DMSDocument as DMSStudioProjectDocument).ProjectFile.Id == pProjectFile.Id).
                Where(document => validDocTypes.Contains((document.DMSDocument as DMSStudioProjectDocument).DocumentState)).Select(document => document.DMSDocument as DMSStudioProjectDocument);

            var firstMatch = affectedDocs.FirstOrDefault();
            if (firstMatch != null)
            {
                firstMatch.RefreshCheckOutState();
                if (firstMatch.Document != null)
                {
                    Revu.Application.RefreshDMSStatus(firstMatch.Document);
                }
            }
        }

        private void OnStudioViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "IsLoggedIn":
                    SignedInChanged();
                    break;
                case "Online":
                    Redline.Core.RefreshDisplay();
                    break;
            }
        }

        public override void Uninitialize()
        {
            StudioManager.Instance.StudioViewModel.PropertyChanged -= OnStudioViewModelOnPropertyChanged;
            foreach (var tmpPair in StudioManager.Instance.StudioViewModel.ActiveProjects)
            {
                tmpPair.Value.FileUpdated -= FileUpdated;
            }

        }

        private void SignedInChanged()
        {
            if (StudioManager.Instance.StudioViewModel.IsLoggedIn)
            {
                DMSState = DMSState.loggedIn;
            }
            else
            {
                DMSState = DMSState.loggedOut;
            }
        }

        public override void OpenNonPDFFile(string pFilePath, bool pCheckout)
        {
            var studioViewModel = StudioManager.Instance.StudioViewModel;

            if (!studioViewModel.IsLoggedIn && !Login())
            {
                return;
            }

            if (!string.IsNullOrEmpty(pFilePath))
            {
                var path = StudioPathString.FromString(pFilePath);

                // The joined project is looked up straight after JoinProject, and the method
                // returns if the join did not happen.
                if (!studioViewModel.ActiveProjects.ContainsKey(path.ProjectID))
                {
                    JoinProject(path.ProjectID);
                }
                if (!studioViewModel.ActiveProjects.TryGetValue(path.ProjectID, out var viewModel))
                {
                    return;
                }
                if (viewModel.Project == null)
                {
                    return;
                }

                var projectFile = DMSGetProjectFileNode(viewModel, path);
                if(projectFile != null)
                { 
                    if (viewModel.OpenProjectFileCommand.CanExecute(projectFile))
                    {
                        // The open is started but not awaited, so this method returns before the
                        // file is open.
                        viewModel.OpenProjectFileCommand.ExecuteAsync(projectFile);
                    }
                }
            }
        }

        public virtual bool CheckOut(IProjectFileNode pProjectFile)
        {
            var viewModel = pProjectFile.ViewModel as StudioProjectViewModel;
            if (viewModel.Project == null)
            {
                return false;
            }

            if (StudioManager.Instance.IsFeatureSupported(Feature.StudioHandlesConflicts))
            {
                if (pProjectFile.IsInConflict)
                {
                    // With the StudioHandlesConflicts feature, a file in conflict returns true
                    // without a checkout so the conflict can be handled elsewhere.
                    return true; //Since the user made an explicit request here to update the server copy, I should pass this off to Studio to open the conflict resolution dialog
                }
                if (viewModel.CheckoutFileCommand.CanExecute(pProjectFile))
                {
                    StudioManager.WaitToFinishAsyncTask(viewModel.CheckoutFileCommand.ExecuteAsync(pProjectFile, false));
                }
                return pProjectFile.IsCheckedOutByMe;
            }

            //Old mode we issue an edit offline command, because the edit offline doc flow previously took ownership of checks and changes to the file control

            //For edit offline case, the result can be an editOfflineCopy, or a regular save to the project, either way we return true when we successfully
            //attempted a save of the file
            if (viewModel.PendingChanges.Contains(pProjectFile))
            {
                return true;
            }
            if (viewModel.EditOfflineCommand.CanExecute(pProjectFile))
            {
                StudioManager.WaitToFinishAsyncTask(viewModel.EditOfflineCommand.ExecuteAsync(pProjectFile, false));
            }
            return viewModel.PendingChanges.Contains(pProjectFile);
        }
        public bool UndoCheckOut(IProjectFileNode pProjectFile)
        {
            var viewModel = pProjectFile.ViewModel as StudioProjectViewModel;
            if (viewModel.Project == null)
            {
                return false;
            }

            if (viewModel.UndoCheckoutFileCommand.CanExecute(pProjectFile))
            {
                // The undo is waited on, so the return value reflects the state after it finishes.
                StudioManager.WaitToFinishAsyncTask(viewModel.UndoCheckoutFileCommand.ExecuteAsync(pProjectFile, false));
            }

            return !pProjectFile.IsCheckedOutByMe;
        }

        public bool UpdateCheckOut(IProjectFileNode pProjectFile, bool pShowCommentDialog, string pComment = null, bool pIsMajor = false)
        {
            var viewModel = pProjectFile.ViewModel as StudioProjectViewModel;
            if (viewModel.Project == null)
            {
                return false;
            }

            if (viewModel.UpdateServerCopyCommand.CanExecute(pProjectFile))
            {
                //We should not issue a comment dialog, let the main thread handle.
                viewModel.UpdateServerCopyCommand.ExecuteAsync(pProjectFile, false);
            }

            return pProjectFile.IsCheckedOutByMe;
        }

        public void ExploreFilePath(string pFolderName)
        {
            if (String.IsNullOrEmpty(pFolderName))
            {
                // An empty name opens the root; a name with an extension is taken as a file, and
                // its parent folder is opened.
                Revu.Application.Open(null, false, true);
            }
            else if (Path.GetExtension(pFolderName) != string.Empty)
            {
                var parentFolder = Path.GetDirectoryName(pFolderName);
                Revu.Application.Open(parentFolder, false, true);
            }
            else
            {
                Revu.Application.Open(pFolderName, false, true);
            }
        }

        private bool IsBitSet(int i, int pos)
        {
            return ((i & (1 << pos)) != 0);
        }
        #endregion
        #region IADMS
        public override ADMSDocument OpenFileDMSDocument(String pFilePath, bool pCheckOut)
        {
            var viewModel = StudioManager.Instance.StudioViewModel;
            var path = GetStudioURIFrom(pFilePath);

            // When signed out and the link names another server, that server is made active first
            // so the sign-in below goes to it.
            if (!viewModel.IsLoggedIn && !StudioManager.Instance.ServerURL.Equals(path.Server, StringComparison.CurrentCultureIgnoreCase))
            {
                //login to the new server
                viewModel.ServerListManager.SetActive(path.Server);
            }

            if (FailedToSignIn())
            {
                StudioManager.Instance.CancelledLogin = true;
                return null;
            }

            // Not in the project the url that is opening points to?
            if (!InProject(path.ProjectID))
            {
                //Verify the user has permission to access the server before attempting to join
                if (!string.Equals(path.Server, StudioManager.Instance.StudioViewModel.ActiveServer, StringComparison.CurrentCultureIgnoreCase))
                {
                    //DocExplorer has a whitelist of allowed servers. If the requested server is not on that list (and the user
                    //is authorized to access another server), tell them they don't have permissions to access the requested server.
                    var mgr = StudioManager.Instance.StudioViewModel.ServerListManager;
                    // This check only applies to the whitelist manager: a server that is not on
                    // its list is refused before any login is tried.
                    if (mgr is ServerWhiteListManager && mgr.Servers.All(a => !String.Equals(path.Server, a.ServerUrl, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrYouDoNotHavePermissionToAccessX, path.Server));
                        return null;
                    }

                    //If the user's authorized access to the new server, switch to that.
                    StudioManager.WaitToFinishAsyncTask(viewModel.TryLoginServer(path.Server));
                }

                //if they're logged into the Studio server that the requested file is located on, lets try
                // just joining the project for them
                if (viewModel.IsLoggedIn && StudioManager.Instance.ServerURL == path.Server)
                {
                    JoinProject(path.ProjectID);
                }
            }
            // in a project, but not active project?
            else if (!ActivelyInProject(path.ProjectID))
            {
                // if they are active (and on matching server), this seems like a bug approach, and unexpected response
                // why do we not re-join and work with the existing state, just allowing the user to open silently
                // with out of membership - bad token, we should fix this so the bug reports don't come in
                if (!m_bDownloadFilesSilently && IsBitSet(m_iFlags, 0)) //eFlagDisplayErrorAlerts
                {
                    DisplayErrorMessage(CoreLoc.Translated.StrPleaseLeaveYourCurrentProjectAndTryAgain);
                }
                return null;
            }

            //Are they now in the project? If not they probably got a prompt about leaving the project they are in.
            //Therefore, just bail for the user. 
            if (InProject(path.ProjectID))
            {
                var studioViewModel = viewModel.ActiveProjects[path.ProjectID];
                var projectFileNode = DMSGetProjectFileNode(studioViewModel, path);
                // A file that is already open in some document is not opened again, and the method
                // returns null for it.
                if (projectFileNode != null && !StudioManager.Instance.HasOpenDocumentFor(projectFileNode))
                {
                    var localPath = projectFileNode.ProjectFile.GetProjectCopyPathNonAsync();
                    if (StudioProjectViewModel.FileNeedsDownload(projectFileNode.ProjectFile, localPath))
                    {
                        StudioManager.WaitToFinishAsyncTask(studioViewModel.DownloadAndShowProgress(projectFileNode));
                    }
                    var dMSDocument = GetNewDMSDocumentFor(projectFileNode);
                    if (dMSDocument != null && projectFileNode.IsSet && !projectFileNode.IsOpen)
                    {
                        dMSDocument.SilentOpenedDMSDocument();
                    }
                    return dMSDocument;
                }
            }
            return null;
        }

        private void Model_FailedEvent(object sender, FailedEventArgs e)
        {
            if (!(e.Exception is DisconnectedException))
                _messageManager.DoErrorMessage(e.Exception.Message);
        }

        private void Model_SuccessfulEvent(object sender, EventArgs e)
        {
        }

        protected virtual void DownloadMissingFile(ProjectFileNode projectFile, bool pCheckout, bool updateProjectFileInfoRequired)
        {
        }

        // Required by DMS so that the server doesn't "own" the folder
        // Create and keep a reference that the server does not own.
        public override ADMSFolder CreateFolder(String pPath, bool pCreateOnServer)
        {
            //Server only supports creating subfolders, so no need to support creating root folder here
            if (FailedToSignIn())
                return null;

            var path = GetStudioURIFrom(pPath); 
            if (path == null)
                return null;

            if (!InProject(path.ProjectID))
            {
                JoinProject(path.ProjectID);
            }

            if (!InProject(path.ProjectID) || !ActivelyInProject(path.ProjectID))
            {
                return null;
            }

            var viewModel = StudioManager.Instance.StudioViewModel.ActiveProjects[path.ProjectID];
            string partialPath = path.ProjectPartialPath;

            //trimming any trailing '/' addresses #60562
            if (partialPath.Length > 1)
            {
                partialPath = path.ProjectPartialPath.TrimEnd('/');
                viewModel.FileTree.ExpandPath(partialPath);
            }

            var folderNode = DMSGetProjectFolderNode(viewModel, path);
            if (folderNode != null)
            {
                return new DMSStudioProjectFolder(this, pPath, viewModel, folderNode, _messageManager, _inputManager);
            }
            return null;
        }

        public override ADMSFolder CreateSubFolder(ADMSFolder pParentDMSFolder, String pSubFolder, bool pCreateOnServer)
        {
            if (pParentDMSFolder == null)
            {
                return null;
            }

            return pParentDMSFolder.CreateSubFolder(pSubFolder, pCreateOnServer);
        }

        public override DMSHyperlinkMode HyperlinkMode => DMSHyperlinkMode.Absolute | DMSHyperlinkMode.Relative;

        public override string BuildFullPath(string pURL)
        {
            //Hyperlinks are relative to the server path, which is actually always the server path, unlike SharePoint dms manager
            return pURL;
        }

        public override List<ADMSDocument> OpenFileDMSMultipleDocuments(List<String> pFilePaths, out bool pUserCancelled)
        {
            var instanceStudioViewModel = StudioManager.Instance.StudioViewModel;

            // Only the first path decides the server and project for the whole batch, so every
            // path is expected to point at the same project; an empty list hands FromString a null
            // and the cast result is used without a check.
            StudioPathString firstStudioPathString = (StudioPathString)StudioPathString.FromString(pFilePaths.FirstOrDefault());
            StudioManager.WaitToFinishAsyncTask(instanceStudioViewModel.TryLoginServer(firstStudioPathString.Server));

            // Bail out when sign-in failed or the active server is still not the one in the first
            // path, since the project and file lookups below are scoped to the active server.
            if (!instanceStudioViewModel.IsLoggedIn || !instanceStudioViewModel.ActiveServer.Equals(firstStudioPathString.Server, StringComparison.OrdinalIgnoreCase))
            {
                pUserCancelled = true; //they don't have access to servers or failed to pick one
                return null;
            }

            //try to upgrade project file list to latest FileTree
            instanceStudioViewModel.ActiveProjects.TryGetValue(firstStudioPathString.ProjectID, out var studioViewModel);

            //it would be nice to get a batch method, like we have with checkout, the reserve for the future concern is that each of these calls
            //can block the main 'rendering' thread, making the GUI appear to hang, note that includes ticking the progress bar, which is a core focus for
            //selective actions
            var uniqueFileTreeIndex = new Dictionary<string, Boolean>();
            var updateExpandQueue = new List<string>();
            try
            {
                // determining whether there are project state we need from the server is a core
                // issue because we need to ensure that our file tree state is correct
                if (studioViewModel?.Project != null)
                {
                    if (studioViewModel.FileTree == null)
                    {
                        StudioManager.WaitToFinishAsyncTask(studioViewModel.UpdateFileTreeCommand.ExecuteAsync(null));
                    }
                    if (studioViewModel.FileTree == null)
                    {
                        pUserCancelled = false;
                        return null;
                    }

                    //cleanup - iterate through all the paths, set true for those folders we need to write (that exist locally)
                    //if its false, then we know we need to build the state for it or pull it from the server, either way we want
                    //to get the tree state right

                    // We know the root folder node won't be in the list, but we need to mark it, so it doesn't attempt to expand the root node.
                    var root = studioViewModel.FileTree.RootNode;
                    if (root != null)
                    {
                        StudioManager.WaitToFinishAsyncTask(root.ProjectFolder.GetContents());
                        // The root is keyed as a backslash because Path.GetDirectoryName turns
                        // "/a/b.pdf" into "\a" and "/a" into "\", so marking "\" stops the upward
                        // walk below from queuing the root.
                        uniqueFileTreeIndex.Add(@"\", false);
                    }

                    //testing revealed X4 cases where locally the local cache can have missing folder state (because we
                    //are syncing files, not folders), in this case we could iterate forward for all the paths we care about
                    //and make sure they exist, i shouldn't have to itterate through all the pages of a folder just to get the empty
                    //content state, but that's not presently docrev server version support (G: for graphs sake)

                    foreach (string filePath in pFilePaths)
                    {
                        var tmpPath = StudioPathString.FromString(filePath).ProjectPartialPath;
                        // For example "/a/b/c.pdf" gives "\a\b", and walking up gives "\a" and
                        // then "\", which is already marked, so only "\a\b" and "\a" get queued.
                        var workingPath = Path.GetDirectoryName(tmpPath);
                        var backTrace = workingPath;
                        if (workingPath != null)
                        {
                            //Detect if we've already tried getting this particular folder state
                            if (uniqueFileTreeIndex.ContainsKey(workingPath))
                            {
                                continue;
                            }
                            //Execute a bubbling state fix on the parent folders
                            while (backTrace != null)
                            {
                                if (uniqueFileTreeIndex.ContainsKey(backTrace))
                                {
                                    break;
                                }

                                // A folder is added to the index before it is fetched, so a later
                                // path that shares it is skipped by the check above, even if the
                                // fetch fails.
                                uniqueFileTreeIndex.Add(backTrace, false);
                                updateExpandQueue.Add(backTrace);
                                backTrace = Path.GetDirectoryName(backTrace);
                            }

                            //Go from the deepest path to the shallowest, update and expand folders (if the item exists)
                            for (int i = updateExpandQueue.Count - 1; i >= 0; i--)
                            {
                                uniqueFileTreeIndex[updateExpandQueue[i]] = true;
                                var pathToFolder = updateExpandQueue[i].Replace('\\', '/');
                                var folderToUpdate = studioViewModel.FileTree.GetFolderNodeForPath(pathToFolder);
                                if (folderToUpdate != null)
                                {
                                    StudioManager.WaitToFinishAsyncTask(folderToUpdate.ProjectFolder.GetContents());
                                    if (!folderToUpdate.IsExpanded)
                                    {
                                        studioViewModel.ExpandFolderAndUpdateUI(folderToUpdate, true);
                                    }
                                    // Folders that are found are removed and folders that are not
                                    // stay queued, so a later file path retries them after more of
                                    // the tree has loaded.
                                    updateExpandQueue.RemoveAt(i);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // we're happy to handle the failure lazily (we retry again later)
                // meanwhile, fail
            }

            // Login runs again after the tree work, and its outcome together with the
            // CancelledLogin flag decides whether the caller hears that the user cancelled.
            bool result = Login();
            pUserCancelled = !result && StudioManager.Instance.CancelledLogin;
            // With no paths, or while offline, nothing is downloaded and null comes back, with
            // pUserCancelled already set.
            if (!(pFilePaths.Any() && instanceStudioViewModel.Online)) return null; //no files, don't try to download them, it will cause confusion do not proceed.

            //We better be logged in successfully at this point, or else we wouldn't be here
            var uri = GetStudioURIFrom(pFilePaths.First());
            if (!instanceStudioViewModel.ActiveProjects.ContainsKey(uri.ProjectID))
            {
                JoinProject(uri.ProjectID);
            }

            if (!instanceStudioViewModel.ActiveProjects.TryGetValue(uri.ProjectID, out studioViewModel))
            {
                return null;
            }
            // Paths that do not resolve to a file node in the tree are dropped without notice, so
            // the download model can get fewer files than were asked for.
            var projectFileNodes = pFilePaths.Select(filePath => GetStudioURIFrom(filePath)).
                Select(path => studioViewModel.FileTree.GetFileNodeForPath(path.ProjectPartialPath)). //see issue #32450
                Where(fileNode => fileNode != null).ToList();

            var downloadFile = new DownloadProjectFileToCacheModel(studioViewModel, projectFileNodes, false);
            var progressDelay = TimeSpan.FromSeconds(2);

            // Two or more files get the dual batch progress view and a single file the simple one;
            // either view appears only after the two second delay.
            if (projectFileNodes.Count() > 1)
            {
                //display a batch progress view
                using (var progressTask = new DualProgressTaskView(downloadFile))
                {
                    progressTask.ShowDialog(_dmsManager.ParentForm, progressDelay);
                }
            }
            else
            {
                using (var progressTask = new ProgressTaskView(downloadFile))
                {
                    progressTask.ShowDialog(_dmsManager.ParentForm, progressDelay);
                }
            }

            //In my mind, we can only have a maybe, if the user cancelled they may have not downloaded all the files,
            //because the content wasn't available yet, it feels safe to report if they didn't logon, and now they didn't
            //complete download the files, that they did in fact cancel. we said maybe otherwise, but had factoring that
            //performed weird

            pUserCancelled |= downloadFile.CancelToken.IsCancellationRequested;
            return null;
        }

        public override void ClearFileInformationCache()
        {
            base.ClearFileInformationCache();
        }

        public override bool ShouldDownloadFilesSilently { set { m_bDownloadFilesSilently = value; } }

        public override int Flags
        {
            set
            {
                m_iFlags = value;
            }
        }

        public override bool CanceledLogin => StudioManager.Instance.CancelledLogin;

        public override bool PromptToSwitchProject(string pFilePath)
        {
            bool bWasPromptDisplayed = false;

            IStudioPathString studioUri = GetStudioURIFrom(pFilePath);
            //see issue 62660, people are getting links to server resources quite a bit from now, and hitting the wrong server so we should test for the server change too
            if (!InProject(studioUri.ProjectID) && StudioManager.Instance.ServerURL != studioUri.Server)
            {
                bWasPromptDisplayed = true;

                var currentStudioHandler = new StudioURLHandlers.StudioURLHandler(pFilePath, _messageManager, _dmsManager);

                if (!currentStudioHandler.UserCancelled)
                {
                    JoinProject(studioUri.ProjectID);
                }
            }

            return bWasPromptDisplayed;
        }

        private IProjectFileNode DMSGetProjectFileNode(IStudioProjectViewModel pViewModel, IStudioPathString pStudioPath)
        {
            // Lookup escalates in three tiers: the current tree, then expanding the path, then
            // fetching server content along it, so each tier only runs when the cheaper one
            // misses.
            var projectFileNode = pViewModel.FileTree.GetFileNodeForPath(pStudioPath.ProjectPartialPath);

            // try again to find the file node
            if (projectFileNode == null)
            {
                pViewModel.FileTree.ExpandPath(pStudioPath.ProjectPartialPath);
                projectFileNode = pViewModel.FileTree.GetFileNodeForPath(pStudioPath.ProjectPartialPath);
            }

            // still null, we might not have this file in the state we have, and we can query the file node again
            // after trying to build an up to date state
            if (projectFileNode == null)
            {
                // The cast gives null for any other IStudioPathString, and GetLatestContentForPath
                // would then fail reading the project ID.
                GetLatestContentForPath(pStudioPath as StudioPathString);
                projectFileNode = pViewModel.FileTree.GetFileNodeForPath(pStudioPath.ProjectPartialPath);
            }

            return projectFileNode;
        }

        private IProjectFolderNode DMSGetProjectFolderNode(IStudioProjectViewModel pViewModel, IStudioPathString pStudioPath)
        {
            var partialPath = pStudioPath.ProjectPartialPath;
            // An empty partial path means the project root, "/"; other trailing slashes are
            // trimmed so "/a/" and "/a" find the same node.
            if (string.IsNullOrEmpty(partialPath))
            {
                partialPath = "/";
            }
            else if (partialPath.Length > 1)
            {
                partialPath = partialPath.TrimEnd('/');
            }

            var projectFolderNode = pViewModel.FileTree.GetFolderNodeForPath(partialPath);

            // try again to find the folder node
            if (projectFolderNode == null)
            {
                // ExpandPath gets the untrimmed partial path while the lookups use the trimmed
                // one.
                pViewModel.FileTree.ExpandPath(pStudioPath.ProjectPartialPath);
                projectFolderNode = pViewModel.FileTree.GetFolderNodeForPath(partialPath);
            }

            // still null, we might not have this folder in the state we have, and we can query the folder node again
            // after trying to build an up to date state
            if (projectFolderNode == null)
            {
                GetLatestContentForPath(pStudioPath as StudioPathString);
                projectFolderNode = pViewModel.FileTree.GetFolderNodeForPath(partialPath);
            }
            // A folder that is found always gets its contents fetched, is expanded and refreshed,
            // so callers get it with up to date children.
            if (projectFolderNode != null)
            {
                StudioManager.WaitToFinishAsyncTask(projectFolderNode.ProjectFolder.GetContents());
                projectFolderNode.Expand();
                StudioManager.WaitToFinishAsyncTask(projectFolderNode.UpdateContents());
            }
            return projectFolderNode;
        }
        #endregion
    }

}
