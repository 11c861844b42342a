using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Framework.DMS;
using Mirilix.Framework.View.Input;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;

namespace Mirilix.Windows.Tabs.Studio.Projects.DMS
{
    /// <summary>
    /// A folder of a joined Studio project as the DMS sees it: its path is the folder's Studio
    /// path, and its documents and sub folders are the children of its node in the project's file
    /// tree, loaded from the server when the node has not been expanded yet.
    /// </summary>
    public class DMSStudioProjectFolder : ADMSFolder
    {
        private readonly StudioProjectViewModel _viewModel;
        private readonly IProjectFolderNode _folderNode;
        private readonly IShowMessage _messageManager;
        private readonly InputManager _inputManager;

        public DMSStudioProjectFolder(ADMS pDMS, string pPath, StudioProjectViewModel pViewModel, IProjectFolderNode pFolderNode, IShowMessage pMessageManager, InputManager pInputManager)
            : base(pDMS, pPath)
        {
            _viewModel = pViewModel;
            _folderNode = pFolderNode;
            _messageManager = pMessageManager;
            _inputManager = pInputManager;
        }

        /// <summary>
        /// Uploads the local file into this folder under its own name. A file of that name already
        /// in the folder is replaced only with pOverwrite: it is checked out and the local file
        /// becomes its working copy; otherwise nothing is uploaded and null is returned.
        /// </summary>
        public override ADMSDocument CreateNewDocument(string pSourceFileName, bool pOverwrite, bool pShowErrorMsg, bool pHideProgress = false)
        {
            string name = System.IO.Path.GetFileName(pSourceFileName);
            IProjectFileNode existing = FindFile(name);
            if (existing != null)
            {
                if (!pOverwrite)
                {
                    ShowError(pShowErrorMsg, string.Format(CoreLoc.Translated.StrFileAlreadyExistsCanNotAdd, name));
                    return null;
                }
                if (!existing.IsCheckedOutByMe && _viewModel.CheckoutFileCommand.CanExecute(existing))
                {
                    StudioManager.WaitToFinishAsyncTask(_viewModel.CheckoutFileCommand.ExecuteAsync(existing));
                }
                if (!existing.IsCheckedOutByMe)
                {
                    return null;
                }
                File.Copy(pSourceFileName, existing.WorkingCopyPath, true);
                return DMSStudioProjectDocument.FromProjectFile(existing, DMSStudioProjectDocument.DocType.WorkingCopy, _inputManager, m_oDMS.DMSManager);
            }

            var upload = _viewModel.UploadNewDocument(new AddProjectFilesArgs(_folderNode, new List<string> { pSourceFileName }));
            StudioManager.WaitToFinishAsyncTask(upload);
            if (upload.IsFaulted || upload.IsCanceled || upload.Result == null)
            {
                ShowError(pShowErrorMsg, upload.Exception?.GetBaseException().Message);
                return null;
            }
            return DMSStudioProjectDocument.FromProjectFile(upload.Result, DMSStudioProjectDocument.DocType.ProjectCopy, _inputManager, m_oDMS.DMSManager);
        }

        /// <summary>
        /// The sub folder of that name; one that does not exist yet is added on the server only
        /// with pCreateOnServer.
        /// </summary>
        public override ADMSFolder CreateSubFolder(string pSubFolderName, bool pCreateOnServer)
        {
            IProjectFolderNode folder = GetChildFolders().FirstOrDefault(p => string.Equals(p.Label, pSubFolderName, StringComparison.OrdinalIgnoreCase));
            if (folder == null)
            {
                if (!pCreateOnServer)
                {
                    return null;
                }
                var add = _folderNode.ProjectFolder.AddFolder(pSubFolderName);
                StudioManager.WaitToFinishAsyncTask(add);
                if (add.IsFaulted || add.IsCanceled || add.Result == null)
                {
                    ShowError(true, add.Exception?.GetBaseException().Message);
                    return null;
                }
                folder = _folderNode.AddChild(add.Result);
            }
            return CreateFolderFor(folder);
        }

        /// <summary>
        /// The folder's files, or those with the given extension (".pdf"), each as the document
        /// its open transition would give.
        /// </summary>
        public override ADMSDocument[] GetDMSDocuments(string pFilterByExt = null)
        {
            return GetChildFiles()
                .Where(p => string.IsNullOrEmpty(pFilterByExt) || string.Equals(System.IO.Path.GetExtension(p.Label), pFilterByExt, StringComparison.OrdinalIgnoreCase))
                .Select(p => (ADMSDocument)DMSStudioProjectDocument.FromProjectFile(p, new OpenFileTransition(p).TargetWorkingCopyState, _inputManager, m_oDMS.DMSManager))
                .ToArray();
        }

        public override ADMSFolder[] GetDMSFolders()
        {
            return GetChildFolders().Select(CreateFolderFor).ToArray();
        }

        /// <summary>
        /// Takes a file name or a full path under this folder.
        /// </summary>
        public override bool FileExists(string pFileName)
        {
            return FindFile(pFileName.Substring(pFileName.LastIndexOfAny(new[] { '/', '\\' }) + 1)) != null;
        }

        private ADMSFolder CreateFolderFor(IProjectFolderNode pFolder)
        {
            return new DMSStudioProjectFolder(m_oDMS, _viewModel.GetRemoteFolderPath(pFolder), _viewModel, pFolder, _messageManager, _inputManager);
        }

        private IProjectFileNode FindFile(string pName)
        {
            return GetChildFiles().FirstOrDefault(p => string.Equals(p.Label, pName, StringComparison.OrdinalIgnoreCase));
        }

        private IEnumerable<IProjectFileNode> GetChildFiles()
        {
            LoadContents();
            return _folderNode.ChildFiles ?? new List<IProjectFileNode>();
        }

        private IEnumerable<IProjectFolderNode> GetChildFolders()
        {
            LoadContents();
            return _folderNode.ChildFolders ?? new List<IProjectFolderNode>();
        }

        /// <summary>
        /// A node not expanded yet holds a placeholder child until its contents are read.
        /// </summary>
        private void LoadContents()
        {
            if (_folderNode.HasDummyChild)
            {
                _viewModel.ExpandFolderAndUpdateUI(_folderNode, true);
            }
        }

        private void ShowError(bool pShow, string pMessage)
        {
            if (pShow && !string.IsNullOrEmpty(pMessage))
            {
                _messageManager.DoErrorMessage(pMessage);
            }
        }
    }
}
