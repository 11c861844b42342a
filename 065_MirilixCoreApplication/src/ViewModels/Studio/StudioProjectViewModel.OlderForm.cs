namespace Mirilix.Core.Application.ViewModels.Studio
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using Mirilix.Core.Application.ViewModels.Commands;
    using Mirilix.Core.Entitlement;
    using Mirilix.Core.Framework;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities.Collections;
    using DradeZa;
    using Mirilix.Revu.ViewModel.Core.Studio;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
    using Mirilix.Studio.Client.SDK;
    using Mirilix.Studio.Client.SDK.Projects;
    using Mirilix.Studio.Client.SDK.Projects.Cache;
    using Mirilix.Types.Core;

    /// <summary>
    /// Manager for a Project in a Project.
    /// </summary>
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        #region Methods

        /// <summary>
        /// Returns the Url of a ProjectFolder
        /// </summary>
        /// <param name="pFolderNode">The folder</param>
        /// <returns>The folder url</returns>
        public string GetRemoteFolderPath(IProjectFolderNode pFolderNode)
        {
            return $"{StudioViewModel.Endpoint}{_project?.Info.Id.Value}{pFolderNode.ProjectFolder.Info.Path}";
        }

        /// <summary>
        /// Gets a file node based on the give URI and title.
        /// </summary>
        /// <param name="pUri">The uri</param>
        /// <returns>An IProjectFileNode or null</returns>
        /// <remarks>This is a slow method since it does a recursive path search through the file tree
        /// starting with the root node.</remarks>
        public IProjectFileNode GetFileNodeFromUri(string pUri)
        {
            var path = GetProjectFilePathFromUri(pUri);
            // An empty path means the URI does not start with this project's endpoint and id.
            if(path is null || path.Length <= 0)
            {
                // This can happen while choosing a file by browsing from a document
                // -> Do not report this as an error
                return null;
            }

            return FileTree?.GetFileNodeForPath(path);
        }

        /// <summary>
        /// Gets the path relative to the root of the project for the given <paramref name="pUri"/>.
        /// </summary>
        /// <param name="pUri">The URI.</param>
        /// <returns>The relative path.</returns>
        public string GetProjectFilePathFromUri(string pUri)
        {
            var endpointPrefix = $"{StudioViewModel.Endpoint}";
            var projectId = _project.Info.Id.Value;
            var urlPrefix = endpointPrefix + projectId;

            var path = string.Empty;
            // Matches only when the URI begins with endpoint plus project id; the rest, such as
            // "/a/b.pdf", becomes the relative path, and other URIs give an empty string.
            if(pUri.IndexOf(urlPrefix) == 0)
            {
                path = pUri.Substring(urlPrefix.Length);
            }

            return path;
        }

        /// <summary>
        /// Determines whether the file has a local working copy.
        /// </summary>
        /// <param name="pFileNode">The file node</param>
        /// <returns>True if there is a local working copy.</returns>
        public async System.Threading.Tasks.Task<bool> HasLocalWorkingCopy(ProjectFileNode pFileNode)
        {
            var path = await pFileNode.ProjectFile.GetWorkingCopyPath();
            return File.Exists(path);
        }

        /// <summary>
        /// Determines whether the file is currently open.
        /// </summary>
        /// <param name="pFile">The file.</param>
        /// <returns>True if the file is currently open.</returns>
        public async System.Threading.Tasks.Task<bool> IsFileOpen(IStudioProjectFile pFile)
        {
            if(pFile is null)
            {
                return false;
            }

            var docPath = await pFile.GetWorkingCopyPath();
            var doc = Documents[docPath];
            return doc != null && !doc.IsClosed && !doc.IsClosing;
        }

        /// <summary>
        /// Determines whether the file is currently open.
        /// </summary>
        /// <param name="pFileNode">The file node</param>
        /// <returns>True if the file is currently open.</returns>
        public async System.Threading.Tasks.Task<bool> IsFileOpen(ProjectFileNode pFileNode)
        {
            if(pFileNode is null)
            {
                return false;
            }

            return await IsFileOpen(pFileNode.ProjectFile);
        }

        /// <summary>
        /// A non-async version of method IsFileOpen.
        /// </summary>
        /// <param name="pFileNode">The file node</param>
        /// <returns>True if the file is currently open.</returns>
        public bool IsFileOpenNonAsync(IProjectFileNode pFileNode)
        {
            var docPath = pFileNode.ProjectFile.GetWorkingCopyPathNonAsync();
            var doc = Documents[docPath];
            return doc != null && !doc.IsClosed && !doc.IsClosing;
        }

        /// <summary>
        /// Get the icon that should be shown for this file node, not outdated
        /// </summary>
        /// <param name="pFileNode"> File node needed to know the status </param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<ProjectFileCellIconType> GetFileIconType(ProjectFileNode pFileNode)
        {
            var iconType = ProjectFileCellIconType.None;

            // The first matching state wins, in the order conflict, rogue edit, session, open but
            // not checked out, checked out by me, checked out by another user; an open file
            // checked out by me still shows Checked.
            if(pFileNode.IsInConflict)
            {
                iconType = ProjectFileCellIconType.Conflict;
            }
            else if(pFileNode.IsRogueEdit)
            {
                iconType = ProjectFileCellIconType.RogueEdit;
            }
            else if(pFileNode.InSession)
            {
                iconType = ProjectFileCellIconType.Session;
            }
            else if(await IsFileOpen(pFileNode) && !pFileNode.IsCheckedOut())
            {
                iconType = ProjectFileCellIconType.Locked;
            }
            else if(pFileNode.IsCheckedOutByMe)
            {
                iconType = ProjectFileCellIconType.Checked;
            }
            else if(pFileNode.IsCheckedOut())
            {
                iconType = ProjectFileCellIconType.CheckedOutByOtherUser;
            }

            return iconType;
        }

        /// <summary>
        /// Update folder contents for a given tree path.
        /// The studio API returns a flat list of folders, therefore we have to update the FileTree
        /// stepwise down to the last given folder.
        /// </summary>
        /// <param name="pPath">Full unix path to folder, starting from root of project.</param>
        /// <returns></returns>
        private async System.Threading.Tasks.Task UpdateFolderContentsForPath(string pPath)
        {
            if(!Project.Online())
            {
                return;
            }

            // For "/a/b/c.pdf" the folders "/a" and "/a/b" are loaded in turn; the file name at
            // the end and empty segments are skipped.
            var folders = pPath.Split('/');
            IStudioProjectFolder childFolder = null;
            var parentFolder = FileTree.RootNode.ProjectFolder;
            await parentFolder.GetContents();
            var currentPath = string.Empty;
            // Ignore the last element since this path is meant to be a file.
            for(var i = 0; i < folders.Length - 1; ++i)
            {
                if(string.IsNullOrEmpty(folders[i]))
                {
                    continue;
                }

                currentPath += $"/{folders[i]}";
                childFolder = Project.FolderRepository.GetByPath(currentPath);
                if(childFolder is null)
                {
                    // This can not happen since parentFolder has already been updated and the child that we are looking for is therefore
                    // included. However we might be not up to date so if we do not find the child we try to update the folder again
                    // and try again.
                    await parentFolder.GetContents();

                    // Try again
                    childFolder = Project.FolderRepository.GetByPath(currentPath);

                    // If we dont have it, abort.
                    if(childFolder is null)
                    {
                        return;
                    }
                }

                parentFolder = childFolder;
            }

            // Only the deepest folder found is loaded at the end; for a root-level file
            // childFolder stays null and only the root was loaded.
            if(childFolder != null)
            {
                await childFolder.GetContents();
            }
        }

        private bool OpenProjectFileCommandCanExecute(object pObject)
        {
            if(pObject is IList<IProjectItemNode> pList)
            {
                return CanExecuteAll(pList, OpenProjectFileCommandCanExecute);
            }

            var projectFile = pObject as IProjectFileNode;
            if(projectFile != null && FileTree != null)
            {
                // If the file node should be fine (it is probably from the tree)
                if(projectFile.Parent != null)
                {
                    return true;
                }

                // if the parent is null, maybe this is a non live copy and we will not allow operations on it
                projectFile = FileTree.GetFileNodeForId(projectFile.Id, FileTree.RootNode);
                return projectFile != null;
            }

            return false;
        }

        /// <summary>
        /// This method will open a project file and transfer the control to the shell. The shell itself is not
        /// going to be locked since we do not use the main thread.
        /// </summary>
        /// <param name="pList"> Files to open </param>
        /// <returns> a task object that can be awaited </returns>
        public async System.Threading.Tasks.Task OpenProjectFileFromOutside(IList<IProjectItemNode> pList)
        {
            await OpenProjectFileCommandExecute(pList);
        }

        /// <summary>
        /// Checks if a list of documents can be open (all files and they are in the project)
        /// </summary>
        /// <param name="pList">The list of documents to check</param>
        /// <returns>True if all documents can be open</returns>
        public bool CanOpen(IList<IProjectItemNode> pList)
        {
            if(pList == null || pList.Count == 0)
            {
                return false;
            }

            return OpenProjectFileCommandCanExecute(pList);
        }

        private async System.Threading.Tasks.Task OpenProjectFileCommandExecute(object pObject)
        {
            try
            {
                // A list input is opened one item at a time, each awaited before the next. Items
                // that are not ProjectFileNode arrive as null and are ignored by the null check
                // further down.
                var nodeList = GetIProjectItemNodeList(pObject);
                if(nodeList != null)
                {
                    foreach(var item in nodeList)
                    {
                        await OpenProjectFileCommandExecute(item as ProjectFileNode);
                    }

                    return;
                }

                IProjectFileNode projectFile = null;
                Documents docs = null;
                var activateDocument = true;

                if(pObject is ProjectFileNode pf)
                {
                    projectFile = pf;
                }
                else if(pObject is string)
                {
                    var projectFileUri = pObject as string;
                    projectFile = GetFileNodeFromUri(projectFileUri);

                    // A URI that does not resolve may point into a folder whose contents were
                    // never loaded; after loading the folders on the path and expanding it, the
                    // lookup is tried once more.
                    if(projectFile is null)
                    {
                        var projectFilePath = GetProjectFilePathFromUri(projectFileUri);
                        await UpdateFolderContentsForPath(projectFilePath);

                        // This call will only affect folders with nor children units, that are not expanded by default.
                        FileTree.ExpandPath(projectFilePath);
                        projectFile = GetFileNodeFromUri(projectFileUri);
                    }
                }
                else if(pObject is OpenProjectFileArgs args)
                {
                    projectFile = args.FileNode;
                    docs = args.Documents;
                    activateDocument = args.ActivateDocument;
                }

                if(projectFile != null)
                {
                    var existedLocally = false;

                    // the checkout and getworking copy methods place the file in the local folder before returning
                    // so it's not reliable to check for existence after those methods.
                    if(Project.FileRepository.GetById(projectFile.ProjectFile.Info.Id) != null)
                    {
                        // Existence is read from the project copy path before checkout or download
                        // can create the file, so it reflects what was on disk when the user asked
                        // to open.
                        existedLocally = File.Exists(await projectFile.ProjectFile.GetProjectCopyPath());

                        // if we are editing the file with IDR, it is in the pending changes list, that means it existed locally
                        if(projectFile.IsCheckedOutByMe)
                        {
                            // For a file already checked out by this user, being in the pending
                            // changes list decides whether it counts as local; a file on disk
                            // alone does not.
                            existedLocally = PendingChanges.Contains(projectFile);
                        }
                    }

                    // Automatic checkout happens only when the user can write, no session holds
                    // the file, nobody holds a checkout and the descriptor asks for checkout on
                    // open. Otherwise the file opens without a checkout.
                    if(projectFile.CanWrite && !projectFile.InSession && !projectFile.IsCheckedOut() && StudioViewModel.Descriptor.CheckoutOnOpen())
                    {
                        await CheckoutFileCommandExecute(projectFile);
                    }

                    // Opening runs only after any checkout so that the document is opened against
                    // the file state the checkout produced; existedLocally was captured before
                    // both, because they place the file on disk and would make it look as if it
                    // had always been there.
                    await OpenProjectFile(projectFile, docs, activateDocument);

                    // The repository lookup is repeated after opening because OpenProjectFile can
                    // replace the node's ProjectFile and update the repository.
                    if(Project.FileRepository.GetById(projectFile.ProjectFile.Info.Id) != null &&
                        projectFile.IsCheckedOutByMe)
                    {
                        // if the file didn't exist locally, and we checked it out on this computer we are editing it without IDR
                        // show a warning telling the user it's recommended to use IDR for concurrent edit
                        var notInList = Project.PendingChanges.GetById(projectFile.ProjectFile.Info.Id.Value) == null;
                        // The warning needs both conditions: the file was not on disk before this
                        // open and no pending change exists for it, which means the checkout came
                        // from another machine.
                        if(!existedLocally && notInList)
                        {
                            await DialogService.PresentMessage(
                               string.Format(CoreLoc.Translated.WarnFileCheckedOutOnDifferentMachine, projectFile.ProjectFile.Info.Name),
                               DialogMessageEnum.Warn);
                        }

                        // The pending change is added whether or not the warning was shown, so a
                        // later open finds the item and does not warn again.
                        if(notInList)
                        {
                            // if it was not in the list, we add it
                            Project.PendingChanges.AddOrUpdate(Project.CreatePendingChangeItem(
                                                             projectFile.ProjectFile,
                                                             PendingChangeState.CheckOut));
                        }
                    }

                    // A single property notification for the whole tree covers icon and state
                    // changes from checkout, download and pending change updates.
                    NotifyPropertyChanged("FileTree");
                }
            }
            catch(Exception ex)
            {
                // Every failure ends here and is only logged, so the command never throws back to
                // its caller; partial work such as a checkout is not undone.
                Project?.Logger?.ErrorException("Exception opening studio project document.", ex);
            }
        }

        private async System.Threading.Tasks.Task OpenProjectFileVersionCommandExecute(object pProjectFileWithVersion)
        {
            try
            {
                var args = pProjectFileWithVersion as OpenFileVersionArgs;
                await OpenProjectFileVersion(args.CurrentNode, args.RevisionId, args.RevisionCRC, args.Number, args.RestoringVersion, args.IsNewestServerVersion);
            }
            catch(Exception e)
            {
                Project?.Logger?.ErrorException("Exception getting project version.", e);
            }
        }

        private async System.Threading.Tasks.Task OpenProjectFile(
            IProjectFileNode pProjectNode,
            Documents pDocuments = null,
            bool pActivateDocument = true)
        {
            if(pProjectNode is null)
            {
                return;
            }

            string altPath = null;
            var fileTransition = StudioViewModel.Descriptor.FileTransition;
            // The working copy path is taken before any type swap below. The conflict branch may
            // replace it, and later existence checks, copies and the document key all use this
            // value.
            var workingCopy = await pProjectNode.ProjectFile.GetWorkingCopyPath();
            pProjectNode.WorkingCopyPath = workingCopy;

            var isFileOpen = await IsFileOpen(pProjectNode.ProjectFile);
            if(isFileOpen)
            {
                // A document that is already open is only brought forward; the download step below
                // is also skipped for it.
                Documents.Open(pProjectNode.WorkingCopyPath, out _);
            }
            else if(PendingChanges.Contains(pProjectNode))
            {
                // If there is an older conflicted file opened we have to close it an open the new one
                var docNode = PendingChanges.FirstOrDefault(p => p.Id == pProjectNode.Id);
                if(docNode != null && docNode.IsInConflict)
                {
                    // The conflicted version is backed up to the recovery path and opened from
                    // there before the node is swapped, so the user keeps the older conflicting
                    // content.
                    pProjectNode.ProjectFile.BackupToConflictRecovery();
                    Documents.Open(pProjectNode.ProjectFile.GetConflictRecoveryFilePath(), out _);
                    // From here on the node from the pending changes list is used and the working
                    // copy path is read again from it.
                    pProjectNode = docNode as IProjectFileNode;
                    workingCopy = pProjectNode.ProjectFile.GetWorkingCopyPathNonAsync();
                }
            }

            // As of now we exchange the project file in case of an rogue edit or if the file is not locked, (since we don't checkout when opening an file).
            if(pProjectNode.IsRogueEdit && !(pProjectNode.ProjectFile is StudioProjectFileRogueEdit))
            {
                pProjectNode.ProjectFile = await _project.GetRogueEdit(pProjectNode.ProjectFile.Info);
                _project.FileRepository.AddOrUpdate(pProjectNode.ProjectFile);
            }
            else if(pProjectNode.IsCheckedOutByMe && !(pProjectNode.ProjectFile is StudioProjectFileWorkingCopy))
            {
                pProjectNode.ProjectFile = await _project.GetWorkingCopy(pProjectNode.ProjectFile.Info);
                _project.FileRepository.AddOrUpdate(pProjectNode.ProjectFile);
            }
            else if(!pProjectNode.IsRogueEdit && !pProjectNode.IsCheckedOutByMe && !(pProjectNode.ProjectFile is StudioProjectFile))
            {
                // in the case where we had rogue edits but they weren't received by the server and
                // we were awaiting a dlockv2 connection were the user chose to discard projects
                // we invalidate the rogue edit and load in the main ProjectFile
                pProjectNode.ProjectFile = await _project.GetProjectCopy(pProjectNode.ProjectFile.Info);
                _project.FileRepository.AddOrUpdate(pProjectNode.ProjectFile);
            }

            var file = Project.PendingChanges.GetById(pProjectNode.ProjectFile.Info.Id.Value);
            PendingChangeItem pendingItem = null;
            // A pending item counts only when its CurrentPath matches the file's path, so a
            // pending change recorded under an older path does not hide a needed download.
            if(file != null && file.CurrentPath == pProjectNode.ProjectFile.Info.Path)
            {
                pendingItem = file;
            }

            try
            {
                // Pending changes other than CheckOut hold local edits, so the server copy is
                // never downloaded over them. With no pending item, or only a checkout, the file
                // is asked whether it is out of date.
                var isDownloadRequired = pendingItem is null || pendingItem.State == PendingChangeState.CheckOut;
                if(isDownloadRequired)
                {
                    isDownloadRequired = await pProjectNode.ProjectFile.IsDownloadRequired();
                }

                // downloadRequired can change in offline mode below, while isDownloadRequired
                // keeps what the file itself reported.
                var downloadRequired = isDownloadRequired;

                // If we don't have a connection, and we don't have the file we need to request an online connection.
                if(_project.Connection is null)
                {
                    // When offline, an existing working copy is opened as is, even if it might be
                    // stale. With no local file the user is asked to go online, and if that is
                    // refused the open stops with nothing shown.
                    if(File.Exists(workingCopy))
                    {
                        downloadRequired = false;
                    }
                    else
                    {
                        downloadRequired = await RequestOnlineIfOffline();
                        if(!downloadRequired)
                        {
                            return;
                        }
                    }
                }

                var fileDownloaded = false;
                // Open documents are never downloaded over, even when the file is out of date.
                if(downloadRequired && !isFileOpen)
                {
                    if(fileTransition != null)
                    {
                        // When a file transition handler exists, the download goes to a new temp
                        // file and not into the project folder; that path is handed on as the
                        // alternate path for the transition.
                        altPath = Path.GetTempFileName();
                        var progress = new StudioProgressViewModel(StudioViewModel)
                        {
                            Title = CoreLoc.Translated.StrDownloading,
                            CloseOnFinish = true,
                        };

                        fileDownloaded = await DownloadWithAlternatePath(pProjectNode, altPath, progress);
                    }
                    else
                    {
                        fileDownloaded = await DownloadAndShowProgress(pProjectNode);
                    }

                    // A failed or cancelled download stops the open here, before any document is
                    // shown or copied.
                    if(!fileDownloaded)
                    {
                        return;
                    }
                }

                // With a transition handler the document is handed over even though no working
                // copy exists, because the content sits at the alternate path.
                if(File.Exists(workingCopy) || fileTransition != null)
                {
                    await OpenOrUpdateDocument(pProjectNode, workingCopy, pActivateDocument: pActivateDocument, pDocuments: pDocuments, pAltPath: altPath);
                }

                var projectCopyPath = await pProjectNode.ProjectFile.GetProjectCopyPath();
                // A checked-out file needs a project copy for read-only viewing and comparison. If
                // none exists it is made from the working copy. File.Copy throws when workingCopy
                // is missing, and that lands in the general catch.
                if(pProjectNode.IsCheckedOutByMe && !File.Exists(projectCopyPath))
                {
                    File.Copy(workingCopy, projectCopyPath);
                }

                // The local copy notification is raised only when a download happened, and it is
                // sent through the main thread invoker.
                if(fileDownloaded)
                {
                    // NotifyPropertyChange must run on the main thread.
                    StudioViewModel.Descriptor.MainThreadInvoker(() =>
                    {
                        pProjectNode.RaiseLocalCopyChanged();
                    });
                }
            }
            catch(StudioException se)
            {
                Project?.Logger?.ErrorException("Exception opening file in studio project.", se);
                await DialogService.PresentMessage(se.Message, DialogMessageEnum.Err);
            }
            catch(Exception e)
            {
                Project?.Logger?.ErrorException("Exception opening file in studio project.", e);
                await DialogService.PresentMessage(CoreLoc.Translated.StrUnknownError + e.Message, DialogMessageEnum.Err);
            }
        }

        /// <summary>
        /// Newest server version gives " [&lt;project copy text&gt;]"; revision 3 gives " [3]"; 0
        /// or a negative number gives an empty string.
        /// </summary>
        private string ResolveVersionIndicatorText(int pDisplayNumber, bool pIsNewestServerVersion)
        {
            if(pIsNewestServerVersion)
            {
                return " [" + CoreLoc.Translated.StrProjectCopy + "]";
            }
            else if(pDisplayNumber > 0)
            {
                return " [" + pDisplayNumber.ToString() + "]";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Puts the indicator between name and extension: "C:\p\plan.pdf" with " [3]" becomes
        /// "C:\p\plan [3].pdf".
        /// </summary>
        private string ResolveFileNameWithVersionIndicator(string pFilePath, string pVersionIndicatorText)
        {
            var directoryName = Path.GetDirectoryName(pFilePath);
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(pFilePath);
            var fileExtension = Path.GetExtension(pFilePath);
            return Path.Combine(directoryName, fileNameWithoutExtension) + pVersionIndicatorText + fileExtension;
        }

        private async System.Threading.Tasks.Task OpenOrUpdateDocument(
            IProjectFileNode pProjectNode,
            string pWorkingCopy,
            bool pIsRevision = false,
            int pRevisionNumber = 0,
            string pAltPath = null,
            Documents pDocuments = null,
            bool pActivateDocument = false,
            bool pRefreshDms = false)
        {
            // List of supported std. file formats
            var fileName = pWorkingCopy.ToLower();
            var fileTransition = StudioViewModel.Descriptor.FileTransition;
            if(fileName.EndsWith(".pdf"))
            {
                // The Documents list is keyed by the working copy path, so a hit means the file is
                // already open and only its source flags are refreshed.
                var doc = this.Documents[pWorkingCopy];
                if(doc is null)
                {
                    try
                    {
                        if(fileTransition != null)
                        {
                            if(!pIsRevision)
                            {
                                fileTransition(new FileTransitionArgs(pProjectNode, ProjectFileAction.Open, pAltPath, null, false, pDocuments, null, pActivateDocument));
                                // After a transition the open state is read back rather than
                                // assumed, because the handler decides whether the document really
                                // opened.
                                pProjectNode.IsOpen = await IsFileOpen(pProjectNode.ProjectFile);
                            }
                            else if(pProjectNode is ProjectFileRevisionNode node)
                            {
                                fileTransition(new FileTransitionArgs(node, ProjectFileAction.OpenRevision, pIsActive: true));
                                pProjectNode.IsOpen = true;
                            }
                        }
                        else
                        {
                            var dataSource = CreateDocumentSource(pProjectNode, pWorkingCopy);
                            // Revisions are always read-only, and so are files that are not in
                            // conflict, not rogue edits and not checked out by me. The disk file
                            // attribute is set to match.
                            dataSource.IsReadOnlyCopy = pIsRevision || DocumentForNodeIsReadOnly(pProjectNode);

                            // when we want to revert a server version of a file, it will open a revision with a filename that's not the project copy
                            // we need to clear the flag here so the revert is possible
                            if(dataSource.IsReadOnlyCopy)
                            {
                                SetFileToReadOnly(pWorkingCopy);
                            }
                            else
                            {
                                SetFileToNormal(pWorkingCopy);
                            }

                            dataSource.IsInConflict = pProjectNode.IsInConflict;
                            dataSource.IsRogueEdit = pProjectNode.IsRogueEdit;
                            // A revision whose path contains the project copy text counts as the
                            // project copy and not as a revision document.
                            dataSource.IsRevisionDocument = pIsRevision && !pWorkingCopy.Contains(CoreLoc.Translated.StrProjectCopy);
                            if(pIsRevision)
                            {
                                dataSource.Revision = pRevisionNumber;
                            }

                            // Set the DocumentSource.
                            this.Documents.Open(
                                pWorkingCopy,
                                false,
                                out var openResult,
                                false,
                                dataSource);

                            // Show the doc.
                            pProjectNode.IsOpen = openResult == Documents.DocumentOpenResultEnu.DocumentOpenResult_Opened;
                            // Save As is offered only when the open really succeeded and the
                            // entitlement is enabled.
                            dataSource.CanSaveAs = pProjectNode.IsOpen && EntitlementService.IsFeatureEnabled("Collaboration.SaveProjectFiles");
                        }
                    }
                    catch(Exception ex)
                    {
                        await StudioViewModel.Descriptor.DialogService.PresentMessage(
                               ex.Message,
                               DialogMessageEnum.Err);
                    }
                }
                else
                {
                    if(doc.DMSDocument is ProjectDocumentSource source)
                    {
                        source.IsReadOnlyCopy = pIsRevision || DocumentForNodeIsReadOnly(pProjectNode);
                        source.IsInConflict = pProjectNode.IsInConflict;
                        source.IsRogueEdit = pProjectNode.IsRogueEdit;
                        source.IsRevisionDocument = pIsRevision && !pWorkingCopy.Contains(CoreLoc.Translated.StrProjectCopy);
                        if(pIsRevision)
                        {
                            source.Revision = pRevisionNumber;
                        }

                        source.CanSaveAs = EntitlementService.IsFeatureEnabled("Collaboration.SaveProjectFiles");
                    }
                    else if(fileTransition != null)
                    {
                        // An already open document is handed over again only when it has no
                        // unsaved changes and the node is not marked open, so edits are not thrown
                        // away.
                        if(!doc.IsDirty && !pProjectNode.IsOpen)
                        {
                            fileTransition(new FileTransitionArgs(pProjectNode, ProjectFileAction.Open, pAltPath, pIsActive: true));
                        }
                    }

                    // Any existing document marks the node open, whichever branch ran above.
                    pProjectNode.IsOpen = true;

                    // If we are dealing with a file downloaded to an alternate path due to the presence of FileTransition, we should
                    // not refresh the dms. This will happen later (asynchronously) when the document has been transferred to an
                    // app via transition. If we do this now we will get unauthorized because we attempt to read the file stat from
                    // the project folder on disk, which is not accessible since the owner of the folder is not us.
                    UpdateOpenedFile(pProjectNode, pActivateDocument, pRefreshDms);
                    doc.DoDirtyUpdate(true);
                }
            }
            else if(fileName.EndsWith(".bex"))
            {
                try
                {
                    if(fileTransition != null)
                    {
                        if(!pIsRevision)
                        {
                            fileTransition(new FileTransitionArgs(pProjectNode, ProjectFileAction.Open, pAltPath, pIsActive: true));
                        }
                        else if(pProjectNode is ProjectFileRevisionNode node)
                        {
                            fileTransition(new FileTransitionArgs(node, ProjectFileAction.OpenRevision, pIsActive: true));
                        }
                    }
                }
                catch(Exception ex)
                {
                    await StudioViewModel.Descriptor.DialogService.PresentMessage(
                           ex.Message,
                           DialogMessageEnum.Err);
                }
            }
            else if(fileTransition != null)
            {
                if(!pIsRevision)
                {
                    fileTransition(new FileTransitionArgs(pProjectNode, ProjectFileAction.Open, pAltPath, pIsActive: true));
                }
                else if(pProjectNode is ProjectFileRevisionNode)
                {
                    fileTransition(new FileTransitionArgs(pProjectNode, ProjectFileAction.OpenRevision, pIsActive: true));
                }
            }
            else
            {
                if(!pIsRevision)
                {
                    // With no transition handler, non-PDF files are opened by the shell's default
                    // program. Revisions of such files are not opened at all.
                    Process.Start(pWorkingCopy);
                }
            }
        }

        private bool DocumentForNodeIsReadOnly(IProjectFileNode pNode)
        {
            // Writable when in conflict, a rogue edit or checked out by me; read-only in every
            // other case, including plain unlocked files.
            if(pNode.IsInConflict || pNode.IsRogueEdit || pNode.IsCheckedOutByMe)
            {
                return false;
            }

            return true;
        }

        private ProjectDocumentSource CreateDocumentSource(IProjectFileNode pProjectNode, string pWorkingCopy)
        {
            return new ProjectDocumentSource(pProjectNode, Project.Info)
            {
                RemoteFileName = Path.GetFileName(pWorkingCopy),
                RemoteFilePath = GetRemoteFilePath(pProjectNode),
                IsReadOnlyCopy = DocumentForNodeIsReadOnly(pProjectNode as ProjectFileNode),
                LocalFileName = pWorkingCopy,
                RemoteFilePathDisplay = pWorkingCopy,
                FileNameOnly = Path.GetFileName(pWorkingCopy),
            };
        }

        private async System.Threading.Tasks.Task OpenProjectCopyCommandExecute(object pObject)
        {
            try
            {
                var pList = this.GetIProjectItemNodeList(pObject);
                if(pList != null)
                {
                    foreach(var item in pList)
                    {
                        await this.OpenProjectCopyCommandExecute(item as ProjectFileNode);
                    }

                    return;
                }

                IProjectFileNode node = null;
                if(pObject is ProjectFileNode)
                {
                    node = pObject as ProjectFileNode;
                }
                else if(pObject is string)
                {
                    node = GetFileNodeFromUri(pObject as string);
                }

                if(node is null)
                {
                    return;
                }

                // The project copy is the read-only server version; for a checked-out file it may
                // be absent, so it is made from the working copy, and nothing opens if that is
                // missing too.
                var projectCopyPath = await node.ProjectFile.GetProjectCopyPath();

                // checked out files are already have an up to date project file so only
                // add an copy from working
                if(node.IsCheckedOutByMe)
                {
                    if(!File.Exists(projectCopyPath))
                    {
                        var workingPath = await node.ProjectFile.GetWorkingCopyPath();
                        if(!File.Exists(workingPath))
                        {
                            return;
                        }

                        File.Copy(workingPath, projectCopyPath);
                    }
                }

                // Revision number 0 marks this node as the project copy and not as a numbered
                // revision.
                var revisionNode = new ProjectFileRevisionNode(node.Parent, node.ProjectFile, node.ViewModel, projectCopyPath, 0);
                var fileTransition = StudioViewModel.Descriptor.FileTransition;

                if(fileTransition != null)
                {
                    // If the handler takes the project copy, nothing more is done; if it declines,
                    // nothing is opened either.
                    if(fileTransition(new FileTransitionArgs(revisionNode, ProjectFileAction.OpenProjectCopy, pIsActive: true)))
                    {
                        return;
                    }
                }
                else
                {
                    var dataSource = new ProjectDocumentSource(node, this.Project.Info);
                    dataSource.RemoteFileName = Path.GetFileName(projectCopyPath);
                    dataSource.RemoteFilePath = GetRemoteFilePath(node);
                    dataSource.LocalFileName = projectCopyPath;
                    // Display name is shown as the name plus the project copy marker, for example
                    // "plan [<project copy text>]".
                    dataSource.RemoteFilePathDisplay = Path.GetFileNameWithoutExtension(projectCopyPath) + " [" + CoreLoc.Translated.StrProjectCopy + "]";
                    dataSource.IsReadOnlyCopy = true;
                    dataSource.IsProjectCopy = true;
                    dataSource.FileNameOnly = Path.GetFileName(projectCopyPath);

                    // Set the DocumentSource.
                    this.Documents.Open(
                        projectCopyPath,
                        false,
                        out var openResult,
                        false,
                        dataSource);
                }
            }
            catch(Exception e)
            {
                Project?.Logger?.ErrorException("Exception opening copy of studio project document.", e);
            }
        }

        private bool OpenProjectCopyCommandCanExecute(object pObject)
        {
            if((Project is null) || (FileTree is null))
            {
                return false;
            }

            var pList = this.GetIProjectItemNodeList(pObject);
            if(pList != null)
            {
                return CanExecuteAll(pList, this.OpenProjectCopyCommandCanExecute);
            }

            IProjectFileNode node = null;
            if(pObject is ProjectFileNode)
            {
                node = pObject as ProjectFileNode;
                // The id is built from the project id and the node id, so a node left over from
                // another project or from the recent files list fails the lookup.
                var id = new StudioProjectItemId(Project.Info.Id, node.Id);

                // and also it must be in the project, it might not be the case when there is an open file in the MRU
                if(Project.FileRepository.GetById(id) is null)
                {
                    return false;
                }
            }
            else if(pObject is string)
            {
                node = GetFileNodeFromUri(pObject as string);
            }

            if(node is null)
            {
                return false;
            }

            // checking the project folder doesn't work if the file in the tree has a different version than the project or we just checked out a file that was open and ignored the dialog
            // and also it must be in the project, it might not be the case when there is an open file in the MRU
            if(Project.FileRepository.GetByPath(node.ProjectFile.Info.Path) is null)
            {
                return false;
            }

            // A project copy is offered only where a separate local version exists: checked out by
            // me, rogue edit or conflict.
            return node.IsCheckedOutByMe || node.IsRogueEdit || node.IsInConflict;
        }

        public void SetDashboardActivated()
        {
            if(!_isDashboardActive)
            {
                _isDashboardActive = true;
            }
        }

        #endregion
    }
}
