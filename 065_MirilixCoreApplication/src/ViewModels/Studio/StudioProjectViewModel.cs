/*
 * Resolves studio file URIs into file-tree nodes, reports whether project files are open, chooses
 * file icons, and opens project files, revisions and project copies as documents. The open path
 * runs from OpenProjectFileCommandExecute, which accepts a node, a URI string, an
 * OpenProjectFileArgs or a list, to OpenProjectFile, which picks the right copy of the file,
 * downloads it when needed and then calls OpenOrUpdateDocument. OpenOrUpdateDocument either passes
 * the file to the descriptor's FileTransition delegate, when one is set, or opens it through
 * Documents with a ProjectDocumentSource. Open state is looked up in Documents by working copy
 * path, and the project's file repository and pending changes are read and updated along the way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Studio;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    using PDF = DradeZa;
    public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
    {
        #region Public Methods

        /// <summary>
        /// Return the path to for display purposes, for a remote folder.
        /// </summary>
        /// <param name="pFolderNode"></param>
        /// <returns></returns>
        public string GetRemoteFolderPath(IProjectFolderNode pFolderNode)
        {
            // The three parts are joined as they are, with no separator added. When _project is
            // null, the null-conditional makes the id part contribute nothing to the string.
            return StudioViewModel.Endpoint + _project?.Info.Id.Value + pFolderNode.ProjectFolder.Info.Path;
        }

        /// <summary>
        /// Converts a studio file uri into a project file node
        /// </summary>
        /// <param name="pUri"></param>
        /// <returns></returns>
        public IProjectFileNode GetFileNodeFromUri(string pUri)
        {
            // A null or empty path means the URI is not under this project's base, so the tree
            // lookup is skipped.
            string filePath = GetProjectFilePathFromUri(pUri);
            if(filePath==null || filePath.Length == 0) return null;
            return this.FileTree?.GetFileNodeForPath(filePath);
        }

        /// <summary>
        /// Strips the "endpoint + project id" prefix to leave the project-relative path. For
        /// example, base "&lt;endpoint&gt;42" and URI "&lt;endpoint&gt;42/Plans/a.pdf" give
        /// "/Plans/a.pdf".
        /// </summary>
        public string GetProjectFilePathFromUri(string pUri)
        {
            var endPoint = StudioViewModel.Endpoint.ToString();
            var projectId = _project.Info.Id.Value;
            var base_path = endPoint + projectId;
            // The prefix must sit at index 0. Otherwise the result is an empty string rather than
            // null, and callers treat both the same way.
            if (pUri.IndexOf(base_path) != 0) return "";
            return pUri.Substring(base_path.Length);
        }

        public async Task<bool> HasLocalWorkingCopy(ProjectFileNode pFileNode)
        {
            // Only tests that a file exists at the resolved working copy path; its content and
            // version are not checked.
            return File.Exists(await pFileNode.ProjectFile.GetWorkingCopyPath());
        }

        public async Task<bool> IsFileOpen(IStudioProjectFile pFile)
        {
            // A document counts as open only if Documents has an entry for its working copy path
            // and that entry is neither closed nor in the middle of closing.
            if (pFile == null) return false;
            string filePath = await pFile.GetWorkingCopyPath();
            Document document = Documents[filePath];
            return document != null && !document.IsClosed && !document.IsClosing;
        }
        public async Task<bool> IsFileOpen(ProjectFileNode pFileNode)
        {
            // Null-safe wrapper that delegates to the IStudioProjectFile overload.
            if (pFileNode == null) return false;
            return await IsFileOpen(pFileNode.ProjectFile);
        }

        /// <summary>
        /// Use this if you do not want to await. This obtains a working copy path synchronously (awaiting is not supported from constructors)
        /// and then checks if the file is open
        /// </summary>
        /// <param name="pFileNode"></param>
        /// <returns></returns>
        public bool IsFileOpenNonAsync(IProjectFileNode pFileNode)
        {
            // Unlike the async overloads, there is no null check here, so pFileNode and its
            // ProjectFile must be non-null.
            string filePath = pFileNode.ProjectFile.GetWorkingCopyPathNonAsync();
            Document document = Documents[filePath];
            return document != null && !document.IsClosed && !document.IsClosing;
        }

        public async Task<ProjectFileCellIconType> GetFileIconType(ProjectFileNode pFileNode)
        {
            // The branches are checked in priority order and only the first match counts. For
            // example, a file in conflict that is also checked out by me shows Conflict, and an
            // open file not checked out by anyone shows Locked.
            ProjectFileCellIconType iconType = ProjectFileCellIconType.None;
            if (pFileNode.IsInConflict)
            {
                iconType = ProjectFileCellIconType.Conflict;
            }
            else if (pFileNode.IsRogueEdit)
            {
                iconType = ProjectFileCellIconType.RogueEdit;
            }
            else if (pFileNode.InSession)
            {
                iconType = ProjectFileCellIconType.Session;
            }
            else if (await IsFileOpen(pFileNode) && !pFileNode.IsCheckedOut())
            {
                iconType = ProjectFileCellIconType.Locked;
            }
            else if (pFileNode.IsCheckedOutByMe)
            {
                iconType = ProjectFileCellIconType.Checked;
            }
            else if (pFileNode.IsCheckedOut())
            {
                iconType = ProjectFileCellIconType.CheckedOutByOtherUser;
            }
            return iconType;
        }

        /// <summary>
        /// Opens the studio project file editor for the given project items
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public async Task OpenProjectFileFromOutside(IList<IProjectItemNode> pList)
        {
            await OpenProjectFileCommandExecute(pList);
        }

        public bool CanOpen(IList<IProjectItemNode> pList)
        {
            // A null or empty list cannot be opened; otherwise every item must pass the per-item
            // check.
            if(pList == null || pList.Count == 0) return false;
            return OpenProjectFileCommandCanExecute(pList);
        }

        /// <summary>
        /// Makes sure the folders along a file path are loaded into the folder repository, so the
        /// file node can then be found. For "/A/B/file.pdf" the split gives ["", "A", "B",
        /// "file.pdf"]; the loop resolves "/A" and then "/A/B", and the final step loads the
        /// contents of "/A/B".
        /// </summary>
        private async Task UpdateFolderContentsForPath(string pPath)
        {
            // Offline projects cannot fetch folder contents, so nothing is done.
            if(Project.Online() == false) return;
            var folders = pPath.Split('/');
            IStudioProjectFolder childFolder = null;
            IStudioProjectFolder parentFolder = FileTree.RootNode.ProjectFolder;
            // The root's contents are loaded first, so top-level folders are in the repository
            // before the first lookup.
            await parentFolder.GetContents();
            string currentPath = "";
            // Length - 1 leaves out the last segment, which is the file name rather than a folder.
            for (int i = 0; i < folders.Length - 1; i++)
            {
                // Empty segments, from a leading or doubled slash, are skipped, so currentPath
                // always starts with a single "/".
                if (!string.IsNullOrEmpty(folders[i]))
                {
                    currentPath = currentPath + "/" + folders[i];
                    childFolder = Project.FolderRepository.GetByPath(currentPath);
                    if (childFolder == null)
                    {
                        // A folder missing from the repository gets one retry after its parent's
                        // contents are loaded. If it is still missing, the walk stops silently.
                        await parentFolder.GetContents();
                        childFolder = Project.FolderRepository.GetByPath(currentPath);
                        if (childFolder == null)
                        {
                            return;
                        }
                    }
                    parentFolder = childFolder;
                }
            }
    
            // childFolder stays null when the path has no folder segments, in which case the root
            // contents loaded above already cover the file.
            if (childFolder != null)
            {
                await childFolder.GetContents();
            }
        }

        private bool OpenProjectFileCommandCanExecute(object pObject)
        {
            {
                // Any IList<IProjectItemNode> is handled as a batch; each item is checked by this
                // same method.
                if (pObject is IList<IProjectItemNode> list)
                {
                    return CanExecuteAll(list, OpenProjectFileCommandCanExecute);
                }
            }

            // A single node can be opened if it has a parent, or if it can be found in the tree by
            // id starting from the root. Without a FileTree the result is false.
            if (pObject is IProjectFileNode && FileTree != null)
            {
                var fileNode = (IProjectFileNode)pObject;
                if (fileNode.Parent != null) { return true; }
                fileNode = FileTree.GetFileNodeForId(fileNode.Id, FileTree.RootNode);
                if (fileNode != null) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Opens one project file. The steps are: find its working copy, resolve an existing or
        /// conflicting document, swap in the copy type that matches the node's state, warn about
        /// scan threats, download if needed, open, make sure a project copy exists, and finally
        /// raise the local-copy notification.
        /// </summary>
        private async Task OpenProjectFile(IProjectFileNode pProjectNode, PDF.Documents pDocuments=null, bool pActivateDocument = true)
        {
            if (pProjectNode == null) return;
            string altPath = null;
            var fileTransition = StudioViewModel.Descriptor.FileTransition;
            string workingCopy = await pProjectNode.ProjectFile.GetWorkingCopyPath();
            // The working copy path is stored on the node before anything else, because the
            // already-open branch below opens by this stored path.
            pProjectNode.WorkingCopyPath = workingCopy;
            PendingChangeItem pendingChange = null;
            // Computed once here; a true value also suppresses the download further down, so an
            // open document's file is not replaced.
            bool isFileOpen = await IsFileOpen(pProjectNode.ProjectFile);
            if (isFileOpen)
            {
                // The file is already open, so the same path is passed to Documents again and the
                // open result is discarded.
                Documents.Open(pProjectNode.WorkingCopyPath, out var _);
            }
            /*If it's not opened, then we need to see if we can find a reference to the open document in the server.
             This would indicate the file is in conflict. IF it is then let it keep the conflict file as the working file
             because it was probably edited after the conflict was discovered. Basically, if there's a reference let
             it open that document rather than grabbing a new file, which we would end up crashing on because a file
             with the same name is already open somewhere. 
             */
            else if (PendingChanges.Contains(pProjectNode))
            {
                // Only a pending-change node that is in conflict replaces the requested node. Any
                // other pending state leaves pProjectNode unchanged.
                var conflictNode = PendingChanges.FirstOrDefault((p) => p.Id == pProjectNode.Id);
                if (conflictNode != null && conflictNode.IsInConflict)
                {
                    // The backup is made before the recovery file is opened. The node is then
                    // swapped for the conflict node, and workingCopy is re-read so that the later
                    // existence checks and the open use that node's path.
                    pProjectNode.ProjectFile.BackupToConflictRecovery();
                    Documents.Open(pProjectNode.ProjectFile.GetConflictRecoveryFilePath(), out var _);
                    pProjectNode = conflictNode;
                    workingCopy = pProjectNode.ProjectFile.GetWorkingCopyPathNonAsync();
                }
            }
            // Replaces ProjectFile with the copy type that matches the node's state: a rogue edit,
            // a working copy when checked out by me, or otherwise a plain project copy. The type
            // checks skip the fetch when the right type is already in place. Each replacement is
            // written back to FileRepository so later lookups by id return the same object.
            if (pProjectNode.IsRogueEdit && !(pProjectNode.ProjectFile is StudioProjectFileRogueEdit))
            {
                pProjectNode.ProjectFile = await _project.GetRogueEdit(pProjectNode.ProjectFile.Info);
                _project.FileRepository.AddOrUpdate(pProjectNode.ProjectFile);
            }
            else if (pProjectNode.IsCheckedOutByMe && !(pProjectNode.ProjectFile is StudioProjectFileWorkingCopy))
            {
                pProjectNode.ProjectFile = await _project.GetWorkingCopy(pProjectNode.ProjectFile.Info);
                _project.FileRepository.AddOrUpdate(pProjectNode.ProjectFile);
            }
            else if (!pProjectNode.IsRogueEdit && !pProjectNode.IsCheckedOutByMe &&
                     !(pProjectNode.ProjectFile is StudioProjectFile))
            {
                pProjectNode.ProjectFile = await _project.GetProjectCopy(pProjectNode.ProjectFile.Info);
                _project.FileRepository.AddOrUpdate(pProjectNode.ProjectFile);
            }
            // The pending change is used only when its recorded path equals the file's current
            // path; otherwise it is ignored for the download decision.
            pendingChange = Project.PendingChanges.GetById(pProjectNode.ProjectFile.Info.Id.Value);
            PendingChangeItem itemToPass = null;
            if (pendingChange != null && pendingChange.CurrentPath == pProjectNode.ProjectFile.Info.Path)
            {
                itemToPass = pendingChange;
            }

            try
            {
                // Button 0 ("Nevermind") is also the default button. A result of 0 or -1 abandons
                // the open, so only the second button lets it continue.
                if(pProjectNode.ProjectFile.Info?.ScanResult?.IsThreatDetected == true)
                {
                    var buttonsArray = new[] { CoreLoc.Translated.StrNevermind, CoreLoc.Translated.StrOpenAnyway };
                    var messageBoxViewModel = new MessageBoxViewModel(CoreLoc.Translated.StrWarningThisFileMayBeUnsafe, null, $"{CoreLoc.Translated.StrFileMayBeUnsafeWarningMessage}{Environment.NewLine}{Environment.NewLine}{CoreLoc.Translated.StrAreYouSureYouWantToOpenIt}", Revu.ViewModel.Core.Interfaces.AlertIcons.Warning, false, buttonsArray, null, buttonsArray[0]);
                    messageBoxViewModel.DialogService.ShowModal(messageBoxViewModel);

                    if (messageBoxViewModel.ResultIndex == 0 || messageBoxViewModel.ResultIndex == -1)
                        return;
                }
    
                // A download is considered only when there is no pending change or the pending
                // change is just CheckedOut. Any other pending state keeps the local copy, and
                // because of short-circuiting, IsDownloadRequired is not even awaited in that
                // case.
                var downloadRequired = (itemToPass == null || itemToPass.State == PendingChangeState.CheckedOut)
                                       && await pProjectNode.ProjectFile.IsDownloadRequired();

                // Without a connection, an existing working copy is opened as it is. If there is
                // none, the user's answer to the online request decides: true forces a download,
                // false ends the open.
                if (_project.Connection == null)
                {
                    if (File.Exists(workingCopy))
                    {
                        downloadRequired = false;
                    }
                    else
                    {
                        downloadRequired = await RequestOnlineIfOffline();
                        if (!downloadRequired)
                        {
                            return;
                        }
                    }
                }

                bool fileDownloaded = false;
                if (downloadRequired && !isFileOpen)
                {
                    if (fileTransition != null)
                    {
                        // With a FileTransition handler, the download goes into a new temp file
                        // whose path is later passed on in FileTransitionArgs; otherwise the file
                        // is downloaded in place with a progress display.
                        altPath = Path.GetTempFileName();
                        StudioProgressViewModel vm = new StudioProgressViewModel(StudioViewModel)
                        {
                            Title = CoreLoc.Translated.StrDownloading,
                            CloseOnFinish = true
                        };
                        fileDownloaded = await DownloadWithAlternatePath(pProjectNode, altPath, vm);
                    }
                    else
                    {
                        fileDownloaded = await DownloadAndShowProgress(pProjectNode);
                    }

                    // A failed download ends the open without touching any document.
                    if (!fileDownloaded)
                    {
                        return;
                    }
                }

                // Without a transition handler the working copy must exist on disk. With a
                // handler, opening continues anyway because the download path travels as altPath.
                if (File.Exists(workingCopy) || fileTransition != null)
                {
                    //no matter whether we do or do not have a new version, we still have a local copy, so open the document.
                    await OpenOrUpdateDocument(pProjectNode, workingCopy, false, 0, altPath, pDocuments, pActivateDocument);
                }

                //No matter where we got the document from, since we are checked out, we need to make sure we have a project copy
                //to compare against for updates.
                string projectCopyPath = await pProjectNode.ProjectFile.GetProjectCopyPath();
                // A checked-out file needs a project copy to compare against, so the working copy
                // is copied into place when no project copy exists; the existence check keeps
                // File.Copy from hitting an existing target.
                if (pProjectNode.IsCheckedOutByMe && !File.Exists(projectCopyPath))
                {
                    File.Copy(workingCopy, projectCopyPath);
                }

                if (fileDownloaded)
                {
                    // Raised only after an actual download, and marshalled through the main-thread
                    // invoker.
                    this.StudioViewModel.Descriptor.MainThreadInvoker.Invoke(() => { pProjectNode.RaiseLocalCopyChanged(); });
                }
            }
            catch (StudioException oEx)
            {
                // StudioException messages are shown to the user as they are; other exceptions are
                // shown with the unknown-error text in front. Both kinds are logged.
                Project?.Logger?.ErrorException("Exception opening file in studio project.", oEx);
                await DialogService.PresentMessage(oEx.Message, DialogMessageEnum.Err);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception opening file in studio project.", ex);
                await DialogService.PresentMessage(CoreLoc.Translated.StrUnknownError + ex.Message, DialogMessageEnum.Err);
            }
        }
		/// <summary>
		/// Command entry point for opening. It accepts a list (opened item by item through
		/// recursion), a ProjectFileNode, a studio URI string, or OpenProjectFileArgs carrying
		/// target documents and an activation flag. Exceptions here are only logged, never shown to
		/// the user.
		/// </summary>
		private async Task OpenProjectFileCommandExecute(object pObject)
        {
            try
            {
                var objList = GetIProjectItemNodeList(pObject);
                if (objList != null)
                {
                    foreach (var objFile in objList)
                    {
                        // Each item is cast with "as", so an item that is not a ProjectFileNode is
                        // passed on as null.
                        await this.OpenProjectFileCommandExecute(objFile as ProjectFileNode);
                    }
                    return;
                }

                IProjectFileNode projectFile = null;
                PDF.Documents docs = null;
                bool activateDocument = true;

                if (pObject is ProjectFileNode node)
                {
                    projectFile = node;
                }
                else if (pObject is string)
                {
                    var projectFileUri = pObject as string;
                    projectFile = GetFileNodeFromUri(projectFileUri);
                    // A URI whose node is not yet in the tree causes the folder contents along its
                    // path to be loaded and the tree expanded, followed by one retry; if the node
                    // is still missing, the method returns.
                    if (projectFile == null)
                    {
                        string projectFilePath = GetProjectFilePathFromUri(projectFileUri);
                        await UpdateFolderContentsForPath(projectFilePath);
                        FileTree.ExpandPath(projectFilePath);
                        projectFile = GetFileNodeFromUri(projectFileUri);
                    }
                }
                else if (pObject is OpenProjectFileArgs oArgs)
                {
                    projectFile = oArgs.FileNode;
                    docs = oArgs.Documents;
                    activateDocument = oArgs.ActivateDocument;
                }
                if (projectFile == null) return;
                // Records whether a local copy existed before opening. For files checked out by me
                // it instead records membership in PendingChanges. After opening, this value tells
                // apart a checkout made on another machine.
                bool existedLocally = false;
                if (Project.FileRepository.GetById(projectFile.ProjectFile.Info.Id) != null)
                {
                    
                    existedLocally = File.Exists(await projectFile.ProjectFile.GetProjectCopyPath());
                    
                    if (projectFile.IsCheckedOutByMe)
                    {
                        existedLocally = PendingChanges.Contains(projectFile);
                    }
                    
                }
                // Auto-checkout happens before OpenProjectFile, so the node is already checked out
                // by me when its working copy is chosen. It requires write access, no session, no
                // existing checkout by anyone, and CheckoutOnOpen enabled.
                if (projectFile.CanWrite && !projectFile.InSession && 
                    !projectFile.IsCheckedOut() &&
                    this.StudioViewModel.Descriptor.CheckoutOnOpen())
                {
                    await this.CheckoutFileCommandExecute(projectFile);
                }
                await OpenProjectFile(projectFile, docs, activateDocument);
                
                // For example, a file checked out on another machine and opened here for the first
                // time has existedLocally false and no pending entry. That triggers the warning
                // and adds a CheckedOut entry, so a second open finds the entry and shows no
                // warning.
                if (Project.FileRepository.GetById(projectFile.ProjectFile.Info.Id) != null 
                    && projectFile.IsCheckedOutByMe)
                {
                    bool notInList = Project.PendingChanges.GetById(projectFile.ProjectFile.Info.Id.Value) == null;
                    if (!existedLocally & notInList)
                    {
                        await DialogService.PresentMessage(string.Format(CoreLoc.Translated.WarnFileCheckedOutOnDifferentMachine, projectFile.ProjectFile.Info.Name), DialogMessageEnum.Warn);
                    }

                    if (notInList)
                    {
                        Project.PendingChanges.AddOrUpdate(Project.CreatePendingChangeItem(projectFile.ProjectFile, PendingChangeState.CheckedOut));
                    }
                }

                // Raised after every successful pass, so bindings on FileTree re-read the updated
                // node state.
                NotifyPropertyChanged("FileTree");
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception opening studio project document.", ex);
            }
        }

        private async Task OpenProjectFileVersionCommandExecute(object pProjectFileWithVersion)
        {
            try
            {
                // An argument of any other type becomes null here, fails on the next line, and
                // ends up in the catch, where it is only logged.
                var openFileVersionArgs = pProjectFileWithVersion as OpenFileVersionArgs;
                await this.LoadProjectFile(openFileVersionArgs.CurrentNode, openFileVersionArgs.RevisionId, openFileVersionArgs.IsNewestServerVersion, openFileVersionArgs.Number, openFileVersionArgs.RestoringVersion, openFileVersionArgs.RevisionCRC);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception getting project version.", ex);
            }
        }

        private string ResolveVersionIndicatorText(int pDisplayNumber, bool pIsNewestServerVersion)
        {
            // For example, the newest server version gives " [<project copy text>]", display
            // number 3 gives " [3]", and 0 or below gives an empty string.
            return pIsNewestServerVersion ? $" [{CoreLoc.Translated.StrProjectCopy}]" : pDisplayNumber > 0 ? $" [{pDisplayNumber}]" : string.Empty;
        }

        private string ResolveFileNameWithVersionIndicator(string pFilePath, string pVersionIndicatorText)
        {
            // Inserts the indicator before the extension, so "C:\p\plan.pdf" with " [3]" becomes
            // "C:\p\plan [3].pdf".
            return $"{Path.Combine(Path.GetDirectoryName(pFilePath), Path.GetFileNameWithoutExtension(pFilePath))}{pVersionIndicatorText}{Path.GetExtension(pFilePath)}";
        }

		/// <summary>
		/// Dispatches on the working copy's extension, compared case-insensitively, to .pdf, .bex
		/// or anything else. Each branch hands off to FileTransition when that delegate is set.
		/// Only PDFs can be opened directly through Documents or refreshed when they are already
		/// open.
		/// </summary>
		private async Task OpenOrUpdateDocument(IProjectFileNode pProjectNode, string pWorkingCopy, bool pIsRevision = false, int pRevisionNumber = 0, string pAltPath = null, PDF.Documents pDocuments = null, bool pActivateDocument = false, bool pRefreshDms = false)
        {
            string tempPath = pWorkingCopy.ToLower();
            var fileTransition = StudioViewModel.Descriptor.FileTransition;
            if (tempPath.EndsWith(".pdf"))
            {
                // Documents is keyed by the working copy path. A missing entry means a new open;
                // an existing entry only has its source flags and open state refreshed.
                Document oDoc = Documents[pWorkingCopy];
                if (oDoc == null)
                {
                    try
                    {
                        if (fileTransition != null)
                        {
                            // For a non-revision open, the transition receives the alternate
                            // download path, the target documents and the activation flag. IsOpen
                            // is then read back from the actual document state instead of being
                            // assumed.
                            if (!pIsRevision)
                            {
                                fileTransition(new FileTransitionArgs(pProjectNode, ProjectFileAction.Open, pAltPath, null, false, pDocuments, null, pActivateDocument));
                                pProjectNode.IsOpen = await IsFileOpen(pProjectNode.ProjectFile);
                                return;
                            }

                            // For a revision, only a ProjectFileRevisionNode is passed on; any
                            // other node type opens nothing.
                            if (pProjectNode is ProjectFileRevisionNode)
                            {
                                fileTransition(new FileTransitionArgs(pProjectNode, ProjectFileAction.OpenRevision, null, null, false, null, null, true));
                                pProjectNode.IsOpen = true;
                            }
                        }
                        else
                        {
                            ProjectDocumentSource oDocSrc = CreateDocumentSource(pProjectNode, pWorkingCopy);


                            // This overrides the read-only value set in CreateDocumentSource, so
                            // revisions are always read-only. The on-disk file attribute is set to
                            // match.
                            oDocSrc.IsReadOnlyCopy = pIsRevision || DocumentForNodeIsReadOnly(pProjectNode);
                            if (oDocSrc.IsReadOnlyCopy)
                            {
                                //This method is used to set read-only at the project level in case it should not be editable
                                //future thought: used to be that documents for checked out projects 
                                //are also set to read only and clicking edit would set it back to normal. So,
                                //we might not use this method of setting the file to read-only (set the document level).
                                SetFileToReadOnly(pWorkingCopy);
                            }
                            else
                            {
                                SetFileToNormal(pWorkingCopy);
                            }

                            oDocSrc.IsInConflict = pProjectNode.IsInConflict;
                            oDocSrc.IsRogueEdit = pProjectNode.IsRogueEdit;
                            // A path containing the project-copy label is not flagged as a
                            // numbered revision, even when it was opened as one.
                            oDocSrc.IsRevisionDocument = (pIsRevision && !pWorkingCopy.Contains(CoreLoc.Translated.StrProjectCopy));
                            if (pIsRevision)
                            {
                                oDocSrc.Revision = pRevisionNumber;
                            }

                            Documents.Open(pWorkingCopy, false, out var result, false, oDocSrc, default, CancellationToken.None);

                            // IsOpen is true only on Success, and CanSaveAs additionally needs the
                            // "Collaboration.SaveProjectFiles" feature to be enabled.
                            pProjectNode.IsOpen = (result == PDF.Documents.DocumentOpenResultEnu.Success);
                            oDocSrc.CanSaveAs = pProjectNode.IsOpen && EntitlementService.IsFeatureEnabled("Collaboration.SaveProjectFiles");
                        }
                    }
                    catch (Exception ex)
                    {
                        await StudioViewModel.Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                    }
                }
                else
                {
                    // For a document already open with a project source, its flags are refreshed
                    // from the node's current state. CanSaveAs skips the IsOpen test here because
                    // the document is already present.
                    if (oDoc.DMSDocument is ProjectDocumentSource item)
                    {
                        item.IsReadOnlyCopy = (pIsRevision || DocumentForNodeIsReadOnly(pProjectNode));
                        item.IsInConflict = pProjectNode.IsInConflict;
                        item.IsRogueEdit = pProjectNode.IsRogueEdit;
                        item.IsRevisionDocument = (pIsRevision && !pWorkingCopy.Contains(CoreLoc.Translated.StrProjectCopy));
                        if (pIsRevision)
                        {
                            item.Revision = pRevisionNumber;
                        }
                        item.CanSaveAs = EntitlementService.IsFeatureEnabled("Collaboration.SaveProjectFiles");
                    }
                    else if (fileTransition != null && oDoc.IsDirty == false && pProjectNode.IsOpen != true)
                    {
                        fileTransition.Invoke(new FileTransitionArgs(pProjectNode, ProjectFileAction.Open, pAltPath, null, false, null, null, true));
                    }

                    // Every already-open case then marks the node open, updates the opened file
                    // with the activation and refresh flags, and forces a dirty-state update.
                    pProjectNode.IsOpen = true;
                    UpdateOpenedFile(pProjectNode, pActivateDocument, pRefreshDms);
                    oDoc.DoDirtyUpdate(true);
                }
            }
            else if (pWorkingCopy.ToLower().EndsWith(".bex"))
            {
                try
                {
                    // .bex files open only through FileTransition. Without a handler, or for a
                    // revision on a non-revision node, nothing happens.
                    if (fileTransition != null)
                    {
                        if (!pIsRevision)
                        {
                            fileTransition.Invoke(new FileTransitionArgs(pProjectNode, ProjectFileAction.Open, pAltPath, null, false, null, null, true));
                            return;
                        }

                        if (pProjectNode is ProjectFileRevisionNode projectFileNode)
                        {
                            fileTransition.Invoke(new FileTransitionArgs(projectFileNode, ProjectFileAction.OpenRevision, null, null, false, null, null, true));
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    await StudioViewModel.Descriptor.DialogService.PresentMessage(ex.Message, DialogMessageEnum.Err);
                }
            }
            else
            {
                //don't know what this is, it's probably an AutoCAD file.
                if (fileTransition != null)
                {
                    if (!pIsRevision)
                    {
                        fileTransition.Invoke(new FileTransitionArgs(pProjectNode, ProjectFileAction.Open, pAltPath, null, false, null, null, true));
                    }
                    else if (pProjectNode is ProjectFileRevisionNode)
                    {
                        fileTransition.Invoke(new FileTransitionArgs(pProjectNode, ProjectFileAction.OpenRevision, null, null, false, null, null, true));
                    }
                }
                else if (!pIsRevision)
                {
                    // With no transition handler, a non-revision file of another type is handed to
                    // Process.Start by path; revisions are not opened at all in this case.
                    Process.Start(pWorkingCopy);
                }
            }
        }

        /// <summary>
        /// This method is indicates whether or not the document for a project file node should be read-only
        /// </summary>
        /// <param name="pNode"></param>
        /// <returns></returns>
        private bool DocumentForNodeIsReadOnly(IProjectFileNode pNode)
        {
            /*/ Used to be that documents for checked out projects 
            // are also set to read only and clicking edit would set it back to normal. 
            // So, we might not use this method of setting the file to read-only (set the document level).*/

            if (pNode.IsInConflict || pNode.IsRogueEdit || pNode.IsCheckedOutByMe)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the document source for a working copy, using the full path both as the local
        /// file name and as the display path. OpenOrUpdateDocument overwrites IsReadOnlyCopy right
        /// after creating it.
        /// </summary>
        private ProjectDocumentSource CreateDocumentSource(IProjectFileNode pProjectNode, string pWorkingCopy)
        {
            return new ProjectDocumentSource(pProjectNode, this.Project.Info)
            {
                RemoteFileName = Path.GetFileName(pWorkingCopy),
                RemoteFilePath = GetRemoteFilePath(pProjectNode),
                IsReadOnlyCopy = DocumentForNodeIsReadOnly(pProjectNode as ProjectFileNode),
                LocalFileName = pWorkingCopy,
                RemoteFilePathDisplay = pWorkingCopy,
                FileNameOnly = Path.GetFileName(pWorkingCopy),
            };
        }

        /// <summary>
        /// Opens the read-only project copy of one or more files. A list is handled item by item
        /// through recursion, and a string argument is resolved as a studio URI. Exceptions are
        /// logged only.
        /// </summary>
        private async Task OpenProjectCopyCommandExecute(object pObject)
        {
            try
            {
                var objList = GetIProjectItemNodeList(pObject);
                if (objList != null)
                {
                    foreach (var objFile in objList)
                    {
                        await this.OpenProjectCopyCommandExecute(objFile as ProjectFileNode);
                    }
                    return;
                }

                IProjectFileNode node = null;
                if (pObject is ProjectFileNode)
                {
                    node = pObject as ProjectFileNode;
                }
                else if (pObject is string)
                {
                    node = GetFileNodeFromUri(pObject as string);
                }

                if (node == null) return;

                string projectCopyPath = await node.ProjectFile.GetProjectCopyPath();
                // If a checked-out file has no project copy, one is made from the working copy.
                // When neither file exists, the method returns without opening anything.
                if (node.IsCheckedOutByMe && !File.Exists(projectCopyPath))
                {
                    string filePath = await node.ProjectFile.GetWorkingCopyPath();
                    if (!File.Exists(filePath)) return;
                    File.Copy(filePath, projectCopyPath);
                }

                // The transition receives a revision node that points at the project copy path
                // rather than at the working copy.
                var archivedNode = new ProjectFileRevisionNode(node.Parent, node.ProjectFile, node.ViewModel, projectCopyPath);

                if (StudioViewModel.Descriptor.FileTransition != null)
                {
                    StudioViewModel.Descriptor.FileTransition(new FileTransitionArgs(archivedNode, ProjectFileAction.OpenProjectCopy, null, null, false, null, null, true));
                    return;
                }

                // The display name drops the extension and appends the project-copy label, so
                // "plan.pdf" is shown as "plan [<label>]". The document is marked both read-only
                // and as a project copy.
                var source = new ProjectDocumentSource(node, Project.Info)
                {
                    RemoteFileName = Path.GetFileName(projectCopyPath),
                    RemoteFilePath = GetRemoteFilePath(node),
                    LocalFileName = projectCopyPath,
                    RemoteFilePathDisplay = Path.GetFileNameWithoutExtension(projectCopyPath) + " [" + CoreLoc.Translated.StrProjectCopy + "]",
                    IsReadOnlyCopy = true,
                    IsProjectCopy = true,
                    FileNameOnly = Path.GetFileName(projectCopyPath),
                };

                this.Documents.Open(projectCopyPath, false, out var _, false, source, default, CancellationToken.None);
            }
            catch (Exception ex)
            {
                Project?.Logger?.ErrorException("Exception opening copy of studio project document.", ex);
            }
        }

        #endregion 
    }
}
