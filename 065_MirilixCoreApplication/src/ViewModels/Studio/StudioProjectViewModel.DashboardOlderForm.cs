/*
 * Manages the project dashboard's side of documents and the file tree. It closes documents tied to
 * the project, leaves the project, rebuilds the file tree and pending-changes list, renames items
 * and downloads copies of files or folders. Documents are matched to the project by
 * GetOpenAndDirtyProjectDocuments, and both close paths use that list. Leaving the project
 * disposes uploads, sets FileTree to null and finally unhooks DocClosed from
 * Documents.OnDocClosed. Folder downloads reset _cancelDownloadFilesAndFoldersFromRoot and
 * _filesWithDownloadErrors, run the walk, then show any collected per-file errors.
 */
using Mirilix.Core.Graphics.Util;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Studio;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.ViewModel;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.Hooks;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Authentication;
using Mirilix.Studio.Client.SDK.Notifications;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        #region Methods

        /// <summary>
        /// Only clears the flag; calling it while the dashboard is already inactive changes
        /// nothing.
        /// </summary>
        public void SetDashboardDeactivated()
        {
            if (_isDashboardActive)
            {
                _isDashboardActive = false;
            }
        }

        /// <summary>
        /// Handles Documents.OnDocClosed until LeaveProjectCommandExecute unhooks it. It finds the
        /// tree node of the closed document, may prompt about a checked-out file, and then marks
        /// the node closed.
        /// </summary>
        private async void DocClosed(Document pDoc, bool pExiting)
        {
            // Once FileTree is null, for example after leaving the project, closes are ignored.
            if (FileTree == null)
                return;

            IProjectFileNode projectFileNode = null;

            // The descriptor callback is optional. When it yields a node, the document is a
            // revision and must belong to this project.
            if (StudioViewModel.Descriptor.CheckIfRevisionDocument != null)
                projectFileNode = StudioViewModel.Descriptor.CheckIfRevisionDocument(pDoc);
            if (projectFileNode != null)
            {
                // A revision from another project returns at once, without the FileTree
                // notification below.
                if (!Project.Id.Equals(projectFileNode.ProjectFile.Project.Id))
                    return;
            }
            else
            {
                // Ordinary documents are looked up by file name in the current tree. A null pDoc
                // leaves the node null, so only the notification runs.
                if (pDoc != null)
                    projectFileNode = await FileTree.GetFileNodeForPath(pDoc.FileName, FileTree.RootNode);
            }
            if (projectFileNode != null)
            {
                // The prompt needs all four conditions: a normal (non-revision) node, not in
                // conflict, checked out by the current user, and an online project. For example,
                // closing a checked-out file while offline only marks it closed.
                if (!(projectFileNode is ProjectFileRevisionNode) && !projectFileNode.IsInConflict && projectFileNode.IsCheckedOutByMe && Project.Online())
                {
                    DialogService.PresentCloseCheckedOutFileDialog(new CloseCheckedOutFileViewModel(StudioViewModel, projectFileNode));
                }
                // The node is marked closed whether or not the prompt appeared, so
                // CheckIfAnyChildrenOpen stops counting it.
                projectFileNode.IsOpen = false;
            }
            // Raised on every path that gets this far, including when no node was found, so bound
            // views refresh open state.
            NotifyPropertyChanged(nameof(FileTree));
        }

        /// <summary>
        /// Counterpart of DocClosed: marks a node open so folder renames are refused while it is
        /// shown.
        /// </summary>
        public void SetPageOpened(IProjectFileNode pFileNode)
        {
            if (FileTree == null || pFileNode == null) return;
            pFileNode.IsOpen = true;
            NotifyPropertyChanged(nameof(FileTree));
        }

        /// <summary>
        /// Closes the open document at the file's working copy path, but only when that document's
        /// source is the same project file.
        /// </summary>
        private async Task CloseWorkingCopy(ProjectFileNode pProjectNode)
        {
            if (pProjectNode == null)
            {
                return;
            }
            var workingCopyPath = await pProjectNode.ProjectFile.GetWorkingCopyPath();


            // Non-PDF working copies are never closed here.
            if(!workingCopyPath.IsPdfFileName())
                return;
            
            // The Documents indexer by path gives null when nothing is open there.
            var doc = Documents[workingCopyPath];
            if (doc == null)
                return;
            var docSource = doc.DMSDocument as IStudioProjectDocumentSource;
            if (docSource != null)
            {
                var fileNode = docSource.DocumentSource as IProjectFileNode;
                if (fileNode != null)
                {
                    // The ids are compared so that a document from another source at the same path
                    // stays open.
                    if (fileNode.ProjectFile.Info.Id.Value == pProjectNode.ProjectFile.Info.Id.Value)
                        Documents.Close(doc, false, false, false);
                }
            }
        }

        /// <summary>
        /// Leaving has two routes. With projects disabled, the user behaviors decide whether to
        /// continue; otherwise the project's documents are closed without a prompt. Either route
        /// can stop the leave before any state is torn down.
        /// </summary>
        private async Task LeaveProjectCommandExecute(object pObject)
        {
            var projectsDisabled = StudioViewModel.StudioUser.Behaviors.ProjectsDisabled;
            var leaveProject = true;
            if (projectsDisabled)
            {
                if (!StudioViewModel.StudioUser.Behaviors.LeaveProject())
                    return;
            }
            else 
            {
                bool? closedDocuments = CloseOpenProjectDocuments(promptToClose: false);
                // A null result counts as success; only an explicit false cancels the leave.
                leaveProject = closedDocuments ?? true;
                if (!leaveProject)
                    return;
            }
            
            // Uploads are disposed and cleared only once the leave can no longer be cancelled.
            foreach (ProjectUploadBatch batch in _uploads)
            {
                batch.Dispose();
            }
            _uploads.Clear();

            // Log events and reset analytics data
            AnalyticsData.LogAndReset(Analytics);

            // From here on, DocClosed and SetPageOpened return early because FileTree is null.
            FileTree = null;

            // Sync caches are refreshed only when projects are enabled, matching the branch above.
            if (!projectsDisabled)
                await UpdateSyncCaches();

            await StudioViewModel.LeaveProject(Project);

            //Wait for file tree editing to be done before releasing the documents.
            await _fileTreeEditor.Finished();

            // The handler is unhooked last. Between clearing FileTree and this line it still fires
            // but returns immediately.
            Documents.OnDocClosed -= DocClosed;
        }

        /// <summary>
        /// True while any upload batch remains; leaving the project empties the list.
        /// </summary>
        public bool HasPendingUploads => _uploads.Any();
        
        /// <summary>
        /// Closes the project's open documents when the dashboard closes. If none are open, it
        /// returns without showing any dialog.
        /// </summary>
        public void CloseDocumentsWithDashboard(bool pPromptToClose, bool pForceClose = false)
        {
            var forceClose = pForceClose;
            var result = GetOpenAndDirtyProjectDocuments();
            var openProjectDocuments = result.Item1;
            var dirtyProjectDocuments = result.Item2;

            if (openProjectDocuments.Count <= 0)
            {
                return;
            }
            
            // Example with pPromptToClose true, pForceClose false and the preference set:
            // forceClose becomes true. The documents then close, but the original false is passed
            // on, so dirty ones still go through the save prompt.
            if (pPromptToClose && !pForceClose)
            {
                DialogService.PresentCloseDocsWithProjectDashboard(
                    StudioViewModel, CoreLoc.Translated.StrAlert,
                    CoreLoc.Translated.StrCloseRelatedFilesToProject);
                
                // The preference is read right after the dialog call. If pPromptToClose is false
                // and pForceClose is false, nothing is closed.
                if (StudioViewModel.StudioPreferences.CloseRelatedDocsWithDashboard)
                {
                    forceClose = true;
                }
            }

            // pForceClose, not forceClose, is passed, so only a caller's explicit force saves
            // dirty documents silently.
            if (forceClose)
                CloseOpenProjectDocuments(openProjectDocuments, dirtyProjectDocuments, null, pForceClose);
        }

        /// <summary>
        /// return value indicates if the close operation was non-canceling.
        /// </summary>
        public bool? CloseOpenProjectDocuments(List<Document> pOpenProjectDocs = null,
            List<Document> pDirtyProjectDocs = null, List<Document> pOpenProjectDrawings = null,
            bool pForceClose = false)
        {
            if (Project == null)
            {
                //If a project is not active, this function cannot determine what project related documents have been opened, closed, saved and discarded.
                //It should not be called without a project
                return null;
            }

            // The supplied lists are used only when both are given; if either is null, both are
            // recomputed together.
            List<Document> openProjectDocs = pOpenProjectDocs;
            List<Document> dirtyProjectDocs = pDirtyProjectDocs;
            if (openProjectDocs == null || dirtyProjectDocs == null)
            {
                var result = GetOpenAndDirtyProjectDocuments();
                openProjectDocs = result.Item1;
                dirtyProjectDocs = result.Item2;
            }

            // Starts as true, so with no dirty documents every open project document is closed.
            bool? closeSave = true;

            if (dirtyProjectDocs.Count > 0)
            {
                // A forced close saves each dirty document without asking. Its DMS link is cleared
                // first, and closeSave stays true.
                if (pForceClose)
                {
                    // We are having issues with studio closing project files and not Saving the changes before leaving the project
                    // The document says it's dirty so we need to call save,  On Windows we need to wait so do it separately.
                    foreach (Document document in dirtyProjectDocs)
                    {
                        document.SetDMSDocument(null);
                        document.Save();
                    }
                }
                else
                {
                    // The dialog's answer decides the close: only true closes documents, while
                    // false or null leaves them open and is returned to the caller.
                    closeSave = DialogService.PresentDirtySave(dirtyProjectDocs);
                }
            }


            if (closeSave == true)
            {
                foreach (Document doc in openProjectDocs)
                {
                    Documents.Close(doc, false, false, false);
                }
            }

            // The optional descriptor hook runs on every path past the project check, even when
            // closing was cancelled.
            StudioViewModel.Descriptor.CloseSetAndSetDocuments?.Invoke();

            return closeSave;
        }

        /// <summary>
        /// Gets all the documents that are being controlled by the studio project as well as the ones that are unsaved
        /// </summary>
        /// <returns> A tuple (all the files connected to the studio project as well as the all the unsaved documents linked to the project)  </returns>
        public Tuple<List<Document>, List<Document>> GetOpenAndDirtyProjectDocuments()
        {
            // The count is read once before the loop and each document is reached by index.
            var totalDoc = Documents.Count;

            var openProjectDocuments = new List<Document>();
            var dirtyProjectDocuments = new List<Document>();

            // Because && binds tighter than ||, a document matches in one of two ways. Either its
            // full name contains both the project id value and "ProjectCache", or it has a DMS
            // document whose remote path starts with the project id string. For example, a name
            // containing ProjectCache and the id matches even with no DMS document.
            for (var i = 0; i < totalDoc; i++)
            {
                // Checking the document's full file name and the remote file path
                if (Documents[i].FullFileName.Contains(Project.Info.Id.Value) &&
                    Documents[i].FullFileName.Contains("ProjectCache") ||
                    Documents[i].DMSDocument!= null && 
                    ((IDMSDocumentPaths)Documents[i].DMSDocument).RemoteFilePath.StartsWith(Project.Info.Id.ToString()))
                {
                    // If the document has unsaved changes then they need a prompt
                    if (Documents[i].IsDirty)
                        dirtyProjectDocuments.Add(Documents[i]);
                    
                    // Every match goes into the open list, and dirty ones also go into the dirty
                    // list, so the dirty list is always a subset of the open list.
                    openProjectDocuments.Add(Documents[i]);
                }
            }

            return Tuple.Create(openProjectDocuments, dirtyProjectDocuments);
        }

        /// <summary>
        /// Rebuilds the file tree from the project's root folder, then reloads pending changes into
        /// it. It does nothing when projects are disabled, when there is no project, or when the
        /// root folder is null.
        /// </summary>
        private async Task UpdateFileTreeCommandExecute(object pObject)
        {
            if (StudioViewModel.StudioUser.Behaviors.ProjectsDisabled)
                return;

            bool loadRootFolderContents = true;
            // A null or other argument keeps the default, so the root folder contents are loaded.
            if (pObject is ProjectRefreshOptions options) // this could be null
                loadRootFolderContents = options.LoadRootFolderContents;

            if (Project != null)
            {
                IStudioProjectFolder rootFolder = await Project.GetRootFolder();

                if (rootFolder != null)
                {
                    //Get our latest update items on the server
                    if (Project.Online() && loadRootFolderContents)
                        await rootFolder.GetContents();
                
                    var tree = new ProjectFileTree(rootFolder, this);
                    if (loadRootFolderContents)
                        tree.RootNode.Expand();
                    tree.RootNode.Label = Project.Info.Name;
                    // FileTree is replaced before pending changes load, because LoadPendingChanges
                    // expands paths in FileTree.
                    FileTree = tree;

                    await LoadPendingChanges();
                    // get changes from the pending changes already there after all files are illustrated in the proper folders
                    Project.PendingChanges.Items.CollectionChanged -= PendingChanges_CollectionChanged;
                    // This subscription follows the removal on the line above, so repeated
                    // refreshes keep exactly one handler.
                    Project.PendingChanges.Items.CollectionChanged += PendingChanges_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Rebuilds PendingChanges from the project's pending items. Any item whose current path
        /// has no file in the repository is first made visible by expanding the tree to that path.
        /// </summary>
        private async Task LoadPendingChanges()
        {
            PendingChanges.Clear();
            foreach (var item in _project.PendingChanges.GetItems())
            {
                // expand to file if necessary
                if (Project.FileRepository.GetByPath(item.CurrentPath) == null) // no file was found for the path therefore it is a change then we need the rename on the file
                {
                    // The root is expanded for the first time before ExpandPath, so the path's
                    // folders can be found.
                    if (!FileTree.RootNode.IsExpanded)
                    {
                        await FileTree.RootNode.ExpandFolderFirstTime();
                    }
                    FileTree.ExpandPath(item.CurrentPath);
                }
                // create node to signal name-change, etc
                var node = CreatePendingChangeNode(item);
                // Items for which no node can be created are left out of the list.
                if (node != null)
                {
                    PendingChanges.Add(node);
                }
            }
            NotifyPropertyChanged(nameof(PendingChanges));
        }
     
        /// <summary>
        /// Walks the folder depth-first and returns every file with status CheckedOut. A folder's
        /// own files come before those of its subfolders.
        /// </summary>
        private List<IStudioProjectFile> GetCheckedOutFiles(IStudioProjectFolder pFolder)
        {
            List<IStudioProjectFile> files = new List<IStudioProjectFile>();

            // Get Files for this folder
            foreach (IStudioProjectFile file in pFolder.GetFiles())
            {
                if (file.Info.Status == ProjectFileState.CheckedOut)
                {
                    files.Add(file);
                }
            }

            // Get all files for all subfolders
            foreach (var subFolder in pFolder.GetFolders())
            {
                files.AddRange(GetCheckedOutFiles(subFolder));
            }

            return files;
        }
     
        /// <summary>
        /// Opens the rename dialog for a tree item; the rename itself runs in the callback with the
        /// new name. Items that are neither files nor folders start with an empty current name.
        /// </summary>
        private void PresentRenameDialogCommandExecute(object pObject)
        {
            try
            {
                if (!(pObject is ProjectFileTreeViewItem))
                    return;

                string currentName = "";
                if (pObject is ProjectFileNode)
                    currentName = ((ProjectFileNode) pObject).ProjectFile.Info.Name;
                else if (pObject is ProjectFolderNode)
                    currentName = ((ProjectFolderNode) pObject).ProjectFolder.Info.Name;

                DialogService.PresentRenameDialog(async pName =>
                {
                    try
                    {
                        if (pObject is ProjectFolderNode)
                        {
                            var folder = (ProjectFolderNode) pObject;

                            // A folder is not renamed while any file below it at any depth is
                            // open. An error message is shown instead.
                            if (CheckIfAnyChildrenOpen(folder))
                            {
                                var msg = string.Format(CoreLoc.Translated.ErrAccessToFolderXIsDenied, folder.Label);
                                await DialogService.PresentMessage(msg, DialogMessageEnum.Err);
                                return;
                            }

                            await folder.ProjectFolder.Rename(pName);
                            // The parent folder node reloads its contents after the folder rename.
                            await ((ProjectFolderNode) folder.Parent).UpdateContents(false, true);
                        }
                        else if (pObject is ProjectFileNode)
                        {
                            string currentExtension = Path.GetExtension(currentName);
                            string newExtension = Path.GetExtension(pName);
                            // The question is asked only when the current name has an extension
                            // that differs, ignoring case. "a.pdf" to "a.PDF" passes silently,
                            // "a.pdf" to "a.txt" asks, and "readme" to "readme.pdf" never asks.
                            if(!string.IsNullOrWhiteSpace(currentExtension) && !string.Equals(currentExtension, newExtension, StringComparison.CurrentCultureIgnoreCase))
                            {
                                bool doRename = false;
                                DialogService.PresentYesNoDialog(CoreLoc.Translated.strRename, CoreLoc.Translated.StrRenameExtensionQuestion, () => doRename = true);
                                // doRename is checked right after PresentYesNoDialog returns, so
                                // the rename goes ahead only if the yes callback has already run
                                // by then.
                                if (!doRename)
                                    return;
                            }
                            var fileNode = (ProjectFileNode) pObject;
                            await fileNode.ProjectFile.Rename(pName);
                            await ((ProjectFolderNode) fileNode.Parent).UpdateContents();
                        }

                        NotifyPropertyChanged(nameof(FileTree));

                        // Pending items keep their paths in step with the renamed file before the
                        // cache is updated.
                        UpdatePendingChangesPaths();

                        await Project.UpdateCache();
                    }
                    catch (Exception ex)
                    {
                        // Failures inside the callback are logged with both names and are not
                        // rethrown.
                        Project?.Logger?.ErrorException($"Exception renaming from {currentName} to {pName}", ex);
                    }
                }, (ProjectFileTreeViewItem) pObject, currentName);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception renaming studio project item.", ex);
            }
        }

        /// <summary>
        /// Copies each pending item's current path from the repository file with the same id and
        /// sets the original path to match. Items with no such file are skipped.
        /// </summary>
        private void UpdatePendingChangesPaths()
        {
            // there shouldnt ever be more than one item on the pending changes list
            // but just in case look at all of them
            if (Project == null) return;

            // The loop runs over a snapshot, so AddOrUpdate can change Items without breaking the
            // enumeration.
            foreach (var changeItem in Project.PendingChanges.Items.ToList())
            {
                var studioFile = Project.FileRepository.GetById(new StudioProjectItemId(Project.Info.Id, changeItem.ID));
                if (studioFile == null) continue;

                changeItem.CurrentPath = studioFile.Info.Path;
                changeItem.OriginalPath = changeItem.CurrentPath;
                Project.PendingChanges.AddOrUpdate(changeItem);
            }
        }

        private bool CheckIfAnyChildrenOpen(IProjectFolderNode pParentFolder)
        {
            // Direct child files are checked first, and the search stops at the first open file it
            // finds.
            if (pParentFolder.ChildFiles.Any(p => p.IsOpen))
                return true;

            // All subfolders are searched, whether expanded or collapsed.
            foreach (var folder in pParentFolder.ChildFolders)
            {
                if (CheckIfAnyChildrenOpen(folder))
                    return true;
            }

            return false;
        }

        private void PresentAddFolderDialogCommandExecute(object pParentFolder)
        {
            try
            {
                // A non-folder argument gives a null parent, which is still handed to the dialog's
                // view model.
                var parentFolder = pParentFolder as ProjectFolderNode;
                DialogService.PresentAddProjectFolderDialog(new AddProjectFolderViewModel(this, parentFolder));
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception adding studio project folder.", ex);
            }
        }

        private void PresentUploadFilesDialogCommandExecute(object pParentFolder)
        {
            try
            {
                var parentFolder = pParentFolder as ProjectFolderNode;
                // Without a target folder node, no dialog is shown.
                if (parentFolder == null) return;

                DialogService.PresentUploadProjectFilesDialog(this, parentFolder);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project add files dialog.", ex);
            }
        }

        private void PresentUploadFolderDialogCommandExecute(object pParentFolder)
        {
            try
            {
                var parentFolder = pParentFolder as ProjectFolderNode;
                // As with file upload, a folder node is required.
                if (parentFolder == null) return;

                DialogService.PresentUploadProjectFolderDialog(this, parentFolder);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project upload folder dialog.", ex);
            }
        }

        /// <summary>
        /// Appends to the caller's lists in pre-order: a folder's files, then each subfolder
        /// followed by everything beneath it.
        /// </summary>
        private void GetFilesAndFolders(IStudioProjectFolder pBaseFolder, ref List<IStudioProjectFile> pFiles, ref List<IStudioProjectFolder> pFolders)
        {
            // Get Files for this folder
            var files = pBaseFolder.GetFiles();
            foreach (var file in files)
            {
                pFiles.Add(file);
            }

            // get folders and recurse call
            var folders = pBaseFolder.GetFolders();
            foreach (var folder in folders)
            {
                pFolders.Add(folder);
                GetFilesAndFolders(folder, ref pFiles, ref pFolders);
            }
        }

        private async Task PresentDownloadCopyDialogCommandExecute(object pProjectNode)
        {
            try
            {
                var saveResult = new SaveFileDialogResult { OK = false, FileName = null };
                // how to distinguish a file from a folder? decide to use ProjectFileNode and ProjectFolderNode.
                if (pProjectNode is ProjectFileNode)
                {
                    var projectFileNode = pProjectNode as ProjectFileNode;
                    saveResult = await DialogService.PresentSaveFileDialog(projectFileNode.Label, Path.GetExtension(projectFileNode.Label));
                    if (!saveResult.OK) // saving cancelled
                        return;
                    await DownloadFileCopy(projectFileNode, saveResult.FileName);
                }
                else if (pProjectNode is ProjectFolderNode || pProjectNode == null)
                {
                    saveResult = await DialogService.PresentSaveFolderDialog("Choose Directory");
                    if (!saveResult.OK)
                        return;
                    await DownloadCopy(pProjectNode, saveResult.FileName);
                }
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception showing studio project download copy dialog.", ex);
            }
        }

        public async Task DownloadFileCopy(ProjectFileNode pFileNode, string pGivenFileName)
        {
            // A null node, or a node whose parent is not a folder node, downloads nothing.
            if (pFileNode == null)
                return;
            if (pFileNode.Parent is IProjectFolderNode parent)
            {
                var folderBaseFolder = parent.ProjectFolder;
                // A folder with no path is treated as the root "/".
                var sourcePath = folderBaseFolder.Info.Path ?? "/";
                DownloadFileCopyArgs downloadArgs = await ResolveDownload(pFileNode.ProjectFile, sourcePath, folderBaseFolder.Info.Path, pGivenFileName);
                await DownloadFileCopyWithProgress(downloadArgs);
            }
        }

        public async Task<DownloadFileCopyArgs> ResolveDownload(IStudioProjectFile pFile, string pSourcePath, string pDestinationBasePath, string pGivenFileName)
        {
            // Gets the project's copy of the file from its info. The given file name is passed
            // twice, with the destination base path between the two.
            var projectFile = await Project.GetProjectCopy(pFile.Info);
            string givenFileName = pGivenFileName;
            return new DownloadFileCopyArgs(projectFile, givenFileName, pDestinationBasePath, pGivenFileName);
        }

        /// <summary>
        /// Downloads one file on a worker task while a progress dialog is shown. Success sets
        /// Finished and CloseOnFinish; failure sets only Finished, logs the error and shows its
        /// message.
        /// </summary>
        public async Task DownloadFileCopyWithProgress(DownloadFileCopyArgs pFileCopyDownloadArgs)
        {
            StudioProgressViewModel progressViewModel = new StudioProgressViewModel(StudioViewModel) { Title = CoreLoc.Translated.StrDownloading };
            var projectFile = pFileCopyDownloadArgs.ProjectFileToCopy;
            var givenFileName = pFileCopyDownloadArgs.GivenFileName;
            var downloadPath = pFileCopyDownloadArgs.SourcePath;
            try
            {
                Task downloadTask = Task.Run(async () =>
                {
                    // The 300 ms delay means the task is nearly always still running at the
                    // IsCompleted check, so the progress dialog is shown.
                    await Task.Delay(300);
                    await DownloadFile(downloadPath, projectFile, progressViewModel, null, null, givenFileName);
                    SetFileToNormal(givenFileName);
                    progressViewModel.Finished = true;
                    progressViewModel.CloseOnFinish = true;
                });

                if (!downloadTask.IsCompleted)
                {
                    DialogService.PresentProgressDialog(progressViewModel);
                }

                // Exceptions thrown inside Task.Run surface here and are handled by the catch
                // below.
                await downloadTask;
            }
            catch (Exception ex)
            {
                // Any failure marks the progress as finished so the dialog can end, and the
                // error is logged and shown to the user.
                progressViewModel.Finished = true;
                Project?.Logger?.ErrorException("Exception downloading studio project file copy.", ex);
                await DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
            }
        }

        /// <summary>
        /// Prepares a download according to the node type, then runs the folder walk from
        /// sourceBaseFolder into pFolderPath. pathToStrip is passed to that walk as well.
        /// </summary>
        public async Task DownloadCopy(object pProjectNode, string pFolderPath)
        {
            var downloadFileList = new List<IStudioProjectFile>();
            var downloadFolderList = new List<IStudioProjectFolder>();
            string pathToStrip = string.Empty;
            IStudioProjectFolder baseDownloadFolder = null;
            bool isRootNode = false;
            // A node with Id 0 is treated as the project root, just like a null node.
            if (pProjectNode is IProjectItemNode projectItemNode)
                isRootNode = projectItemNode.Id == 0;

            try
            {
                IStudioProjectFolder sourceBaseFolder = null;
                if (pProjectNode is IProjectFileNode)
                {
                    var root = (pProjectNode as IProjectFileNode);
                    downloadFileList.Add(root.ProjectFile);
                    baseDownloadFolder = (((pProjectNode as IProjectFileNode).Parent) as IProjectFolderNode)?.ProjectFolder;
                    // Returns when the file's parent is not a folder node, because there is no
                    // base path to resolve against.
                    if (downloadFileList.Count == 0 && downloadFolderList.Count == 0 || baseDownloadFolder == null)
                        return;
                    // Destination folders and per-file paths are resolved relative to the parent
                    // folder's path ("/" if none), then downloaded with progress.
                    string baseDownloadFolderPath = baseDownloadFolder.Info.Path ?? "/";
                    CreateDownloadCopyDestinationFolders(downloadFolderList, baseDownloadFolderPath, pFolderPath);
                    var fileDownloadPaths = await ResolveDownloadPathForFiles(downloadFileList, baseDownloadFolderPath, pFolderPath);
                    var calcArgs = new DownloadCopyArgs(true, fileDownloadPaths);
                    await DownloadCopyWithProgress(calcArgs);
                }
                else if (pProjectNode is IProjectFolderNode && !isRootNode)
                {
                    sourceBaseFolder = ((IProjectFolderNode) pProjectNode).ProjectFolder;
                    // this bit of path stripping could yield issues if a SDK user downloads a specified multiple-folder depth, consider updating the SDK
                    var path = (pProjectNode as ProjectFolderNode)?.ProjectFolder?.Info?.Path;
                    if (!string.IsNullOrEmpty(path))
                    {
                        // pathToStrip becomes the parent part of the folder path. "/A/B" gives
                        // "/A", so B is recreated under pFolderPath. "/B" has its slash at 0,
                        // which leaves pathToStrip empty.
                        int slash = path.LastIndexOf("/");
                        if (slash > 0)
                            pathToStrip = path.Substring(0, slash);
                    }
                }
                else if (pProjectNode == null || isRootNode)
                {
                    sourceBaseFolder = await Project.GetRootFolder();
                    // A whole-project download goes into a subfolder named after the project; for
                    // example "C:/out" with project "Plans" becomes "C:/out/Plans".
                    pFolderPath = pFolderPath + "/" + Project.Info.Name;
                }

                // The cancel flag and error list are reset before each walk, so earlier errors are
                // not shown again.
                _cancelDownloadFilesAndFoldersFromRoot = false;
                _filesWithDownloadErrors.Clear();

                try
                {
                    await DownloadFilesAndFoldersFromRoot(sourceBaseFolder, pFolderPath, pathToStrip);
                }
                catch (Exception e)
                {
                    // A failure from the walk is reported here, and per-file failures are reported
                    // through the error list below.
                    if (!IsDiskFull(e))
                    {
                        Project?.Logger?.ErrorException("Exception downloading studio project files.", e);
                    }
                    await this.StudioViewModel.Descriptor.DialogService.PresentMessage(e.Message,
                        DialogMessageEnum.Err);
                }

                // Per-file errors are shown whether or not the walk threw.
                DisplayDownloadErrors();
            }
            catch (StudioException ex)
            {
                // no access dialog case
                await this.StudioViewModel.Descriptor.DialogService.PresentMessage(ex.Message,
                    DialogMessageEnum.Err);
            }
        }

        /// <summary>
        /// Reuses a progress dialog as a message list of the files that failed. Nothing is shown
        /// when the list is null or empty.
        /// </summary>
        private void DisplayDownloadErrors()
        {
            if (_filesWithDownloadErrors.IsNullOrEmpty())
            {
                return;
            }

            var progressViewModel = new StudioProgressViewModel(StudioViewModel);
            progressViewModel.Title = CoreLoc.Translated.StrErrorsOccurredWhileDownloadingTheseFiles;
            progressViewModel.DontShowProgressBar = true;
            progressViewModel.Finished = true;
            // Duplicates are removed so that a file that failed more than once is listed once.
            var filesWithDownloadErrorList = _filesWithDownloadErrors.Distinct().ToList();
            progressViewModel.SetMessages(filesWithDownloadErrorList);
            DialogService.PresentProgressDialog(progressViewModel);
        }

        #endregion
    }
}
