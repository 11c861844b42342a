using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Mirilix.Common;
using Mirilix.Core.Application.Properties;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Interfaces;
using Newtonsoft.Json;

namespace Mirilix.Core.Application.ViewModels.Studio
{
	using PDF = DradeZa;
	public partial class StudioProjectViewModel : AStudioBaseViewModel, IStudioProjectViewModel
	{
		#region Public Commands

		private bool OpenProjectCopyCommandCanExecute(object pObject)
		{
			if (Project == null || FileTree == null)
			{
				return false;
			}

			List<IProjectItemNode> itemNodes = GetIProjectItemNodeList(pObject);

			if (itemNodes != null)
			{
				// A list is allowed only if every item in it passes this same check.
				return CanExecuteAll(itemNodes, OpenProjectCopyCommandCanExecute);
			}

			IProjectFileNode projectFileNode = null;

			// Must check Project-ProjectFileNode because StudioProjectFile extends ProjectFileNode
			if (pObject is ProjectFileNode)
			{
				projectFileNode = pObject as ProjectFileNode;
				StudioProjectItemId itemId = new StudioProjectItemId(Project.Info.Id, projectFileNode.Id);
				IStudioProjectFile projectFile = Project.FileRepository.GetById(itemId);
				if (projectFile == null)
				{
					return false;
				}
			}
			else if (pObject is string)
			{
				projectFileNode = GetFileNodeFromUri(pObject as string);
			}

			if (projectFileNode == null)
			{
				return false;
			}

			// Even when the node came from a URI, the file must still be found in the repository
			// by its path.
			IStudioProjectFile file = Project.FileRepository.GetByPath(projectFileNode.ProjectFile.Info.Path);
			if (file == null)
			{
				return false;
			}

			// Only files checked out by me, rogue edits or files in conflict can be opened as a
			// copy.
			return projectFileNode.IsCheckedOutByMe || projectFileNode.IsRogueEdit || projectFileNode.IsInConflict;
		}

		#endregion

		#region Public Methods

		public void SetDashboardActivated()
		{
			if (!_isDashboardActive)
			{
				_isDashboardActive = true;
			}
		}

		public void SetDashboardDeactivated()
		{
			if (_isDashboardActive)
			{
				_isDashboardActive = false;
			}
		}

		#endregion

		#region Private Methods

		private async void DocClosed(PDF.Document pDoc, bool pExiting)
		{
			if (FileTree == null)
			{
				return;
			}

			IProjectFileNode fileNode = null;
			if (this.StudioViewModel.Descriptor.CheckIfRevisionDocument != null)
			{
				fileNode = this.StudioViewModel.Descriptor.CheckIfRevisionDocument(pDoc);
			}

			// Revision documents from a different project are ignored entirely, and no
			// notification is raised for them.
			if (fileNode != null && !Project.Id.Equals(fileNode.ProjectFile.Project.Id))
			{
				return;
			}

			// Falls back to a path lookup in the tree only when the document is not a revision
			// document.
			if (fileNode == null && pDoc != null)
			{
				fileNode = await FileTree.GetFileNodeForPath(pDoc.FileName, FileTree.RootNode);
			}

			if (fileNode != null)
			{
				// The close prompt appears only for a non-revision file checked out by me, not in
				// conflict, with org admin enabled and the project online.
				if (!(fileNode is ProjectFileRevisionNode) && !fileNode.IsInConflict &&
					fileNode.IsCheckedOutByMe && StudioViewModel.IsStudioOrgAdminEnabled && Project.Online())
				{
					DialogService.PresentCloseCheckedOutFileDialog(new CloseCheckedOutFileViewModel(this.StudioViewModel, fileNode));
				}

				fileNode.IsOpen = false;
			}

			NotifyPropertyChanged(nameof(FileTree));
		}

		public void SetPageOpened(IProjectFileNode pFileNode)
		{
			if (FileTree == null || pFileNode == null)
			{
				return;
			}

			pFileNode.IsOpen = true;
			NotifyPropertyChanged(nameof(FileTree));
		}

		private async Task CloseWorkingCopy(ProjectFileNode pProjectNode)
		{
			if (pProjectNode == null)
			{
				return;
			}

			var localPath = await pProjectNode.ProjectFile.GetWorkingCopyPath();
			// Only PDF working copies can be open as documents, so any other file type is skipped.
			if (!localPath.IsPdfFileName())
			{
				return;
			}

			PDF.Document doc = Documents[localPath];
			if (doc == null)
			{
				return;
			}

			// Make sure this document is a project document before closing
			if (doc.DMSDocument is IStudioProjectDocumentSource dmsDoc)
			{
				// Closes the document only if its source is this same project file, compared by id
				// value. A different document at the same path stays open.
				if (dmsDoc.DocumentSource is IProjectFileNode projectFileNode &&
					projectFileNode.ProjectFile.Info.Id.Value == pProjectNode.ProjectFile.Info.Id.Value)
				{
					Documents.Close(doc);
				}
			}
		}

		// Leave Project

		private async Task LeaveProjectCommandExecute(object pObject)
		{
			var projectsAreDisabled = this.StudioViewModel.StudioUser.Behaviors.ProjectsDisabled;
			if (projectsAreDisabled)
			{
				if (!this.StudioViewModel.StudioUser.Behaviors.LeaveProject())
				{
					return;
				}
			}
			else
			{
				var closeSuccess = CloseOpenProjectDocuments();
				// A null result (no project) does not stop leaving. Only an explicit false from
				// the save prompt cancels.
				if (closeSuccess.HasValue && !closeSuccess.Value)
				{
					return;
				}
			}

			// The leave can no longer be cancelled, so all uploads are cancelled now
			foreach (var uploadBatch in _uploads)
			{
				uploadBatch.Dispose();
			}
			_uploads.Clear();

			// Leave it
			AnalyticsData.LogAndReset(Analytics);

			// The tree is cleared before the caches update and the leave call. The DocClosed
			// handler is removed only at the very end.
			FileTree = null;
			if (!projectsAreDisabled)
			{
				// Update synced file caches
				await UpdateSyncCaches();
			}
			await this.StudioViewModel.LeaveProject(Project);            
			await _fileTreeEditor.Finished();

			Documents.OnDocClosed -= DocClosed;
		}

		#endregion

		#region Project/Dashboard Document Tracking & Closing

		/// <summary>
		/// Does the current StudioProjectViewModel have any pending uploads?
		/// </summary>
		public bool HasPendingUploads => _uploads.Any();

		public void CloseDocumentsWithDashboard(bool pPromptToClose, bool pForceClose = false)
		{
			bool doClose = pForceClose;

			Tuple<List<PDF.Document>, List<PDF.Document>> openAndDirtyDocs = GetOpenAndDirtyProjectDocuments();
			List<PDF.Document> openProjectDocs = openAndDirtyDocs.Item1;
			List<PDF.Document> dirtyProjectDocs = openAndDirtyDocs.Item2;

			// Nothing is prompted or closed when no open document belongs to the project.
			if (openProjectDocs.Count <= 0)
			{
				// None of the open documents are related to the project Dashboard, return
				return;
			}

			// Force closes without a prompt. After the prompt, documents are closed only if the
			// close-with-dashboard preference is set.
			if (pPromptToClose && !pForceClose)
			{
				// Open document(s) related to project dashboard, prompt to close them
				DialogService.PresentCloseDocsWithProjectDashboard(this.StudioViewModel, CoreLoc.Translated.StrAlert, CoreLoc.Translated.StrCloseRelatedFilesToProject);
				if (this.StudioViewModel.StudioPreferences.CloseRelatedDocsWithDashboard)
				{
					doClose = true;
				}
			}

			if (doClose)
			{
				CloseOpenProjectDocuments(openProjectDocs, dirtyProjectDocs, null, pForceClose);
			}            
		}


		public bool? CloseOpenProjectDocuments(List<PDF.Document> pOpenProjectDocs = null, List<PDF.Document> pDirtyProjectDocs = null, List<PDF.Document> pOpenProjectDrawings = null, bool pForceClose = false)
		{
			if (Project == null)
			{
				return null;
			}

			List<PDF.Document> openProjectDocs = pOpenProjectDocs;
			List<PDF.Document> dirtyProjectDocs = pDirtyProjectDocs;

			if (openProjectDocs == null || dirtyProjectDocs == null)
			{
				// We were not passed in the open or dirty project docs, lets figure them out
				Tuple<List<PDF.Document>, List<PDF.Document>> openAndDirtyDocs = GetOpenAndDirtyProjectDocuments();

				openProjectDocs = openAndDirtyDocs.Item1;
				dirtyProjectDocs = openAndDirtyDocs.Item2;
			}

			// Starts as true so that, with no dirty documents, every open project document is
			// closed. A false or null answer from the save prompt leaves all of them open.
			bool? dirtySaveRc = true;
			if (dirtyProjectDocs.Count > 0)
			{
				// We have dirty documents, prompt to save them
				if (pForceClose)
				{
					// A forced close saves every dirty document in full without asking. Each one
					// is detached from its project source first.
					foreach (PDF.Document doc in dirtyProjectDocs)
					{
						doc.SetDMSDocument(null);
						doc.Save(PDF.Document.SaveTypeEnum.SAVE_FULL, -1);
					}
				}
				else
				{
					dirtySaveRc = DialogService.PresentDirtySave(dirtyProjectDocs);
				}
			}

			if (dirtySaveRc.HasValue && dirtySaveRc.Value)
			{
				// Close all documents related to this project that are Open
				foreach (PDF.Document doc in openProjectDocs)
				{
					Documents.Close(doc);
				}
			}

			// This runs whatever the save answer was, even when the open documents stay open.
			if (StudioViewModel.Descriptor.CloseSetAndSetDocuments != null)
			{
				StudioViewModel.Descriptor.CloseSetAndSetDocuments();
			}

			return dirtySaveRc;
		}

		/// <summary>
		/// Get open and dirty documents related to this project's Dashboard
		/// </summary>
		public Tuple<List<PDF.Document>, List<PDF.Document>> GetOpenAndDirtyProjectDocuments()
		{
			var docCount = Documents.Count;
			List<PDF.Document> openProjectDocs = new List<PDF.Document>();
			List<PDF.Document> dirtyProjectDocs = new List<PDF.Document>();

			for (int i = 0; i < docCount; i++)
			{
				string docPath = Documents[i].FullFileName;

				// First, check if the fileName path has the ProjectID in it
				// Lastly, check if the document DMS Document Path starts has the projectId in it
				if ((docPath.Contains(Project.Info.Id.Value) && docPath.Contains("ProjectCache")) ||
					(Documents[i].DMSDocument != null && Documents[i].DMSDocument.RemoteFilePath.StartsWith(Project.Info.Id.ToString())))
				{
					// This document is related to this studio project
					if (Documents[i].IsDirty)
					{
						// Document is dirty
						dirtyProjectDocs.Add(Documents[i]);
					}

					// Document is either open or dirty, add to open project docs list                
					openProjectDocs.Add(Documents[i]);
				}
			}

			return Tuple.Create(openProjectDocs, dirtyProjectDocs);
		}

		#endregion

		#region Files Related

		// Update FileTree

		private async Task UpdateFileTreeCommandExecute(object pObject)
		{
			if (this.StudioViewModel.StudioUser.Behaviors.ProjectsDisabled)
			{
				return;
			}

			bool loadRootFolderContents = true;

			if (pObject is ProjectRefreshOptions refreshOptions)
			{
				loadRootFolderContents = refreshOptions.LoadRootFolderContents;
			}

			if (Project == null) return;
			Mirilix.Studio.Client.SDK.Projects.IStudioProjectFolder rootFolder = await Project.GetRootFolder();
			if (rootFolder == null) return;

			// Refresh the root folder also from server only if user is online
			if (Project.Online() && loadRootFolderContents)
			{
				// Just refresh the UI cache when updating the UI
				await rootFolder.GetContents(false);
			}

			// Create the sub-nodes
			ProjectFileTree tree = new ProjectFileTree(rootFolder, this);
			if (loadRootFolderContents)
			{
				tree.RootNode.Expand();
			}
			tree.RootNode.Label = Project.Info.Name;
			FileTree = tree;

			// Pending changes load after FileTree is assigned, because LoadPendingChanges expands
			// paths in this new tree.
			Project.PendingChanges.Items.CollectionChanged -= PendingChanges_CollectionChanged;
			await LoadPendingChanges();
			Project.PendingChanges.Items.CollectionChanged += PendingChanges_CollectionChanged;			
		}

		// Pending Changes

		private async Task LoadPendingChanges()
		{
			PendingChanges.Clear();
			foreach (PendingChangeItem pendingChange in _project.PendingChanges.GetItems())
			{
				if (Project.FileRepository.GetByPath(pendingChange.CurrentPath) == null)
				{
					// Pending file path not found in cache - Expand path before attempting to create new node
					// Must load Root first
					if (!FileTree.RootNode.IsExpanded)
						await FileTree.RootNode.ExpandFolderFirstTime();

					FileTree.ExpandPath(pendingChange.CurrentPath);
				}

				IProjectFileNode pendingChangeNode = CreatePendingChangeNode(pendingChange);
				// Pending changes that produce no node are left out of the list.
				if (pendingChangeNode != null)
				{
					PendingChanges.Add(pendingChangeNode);
				}
			}

			NotifyPropertyChanged(nameof(PendingChanges));
		}

		#endregion

		#region Add/Upload Files/Folders

		private List<Mirilix.Studio.Client.SDK.Projects.IStudioProjectFile> GetCheckedOutFiles(Mirilix.Studio.Client.SDK.Projects.IStudioProjectFolder pFolder)
		{
			List<Mirilix.Studio.Client.SDK.Projects.IStudioProjectFile> conflictedFiles = new List<Mirilix.Studio.Client.SDK.Projects.IStudioProjectFile>();
			foreach (Mirilix.Studio.Client.SDK.Projects.IStudioProjectFile projFile in pFolder.GetFiles())
			{
				// Recursive and depth-first. It collects only files in the CheckedOut state, from
				// this folder and all of its subfolders.
				if (projFile.Info.Status == Mirilix.Studio.Client.SDK.Projects.ProjectFileState.CheckedOut)
				{
					conflictedFiles.Add(projFile);
				}
			}
			foreach (Mirilix.Studio.Client.SDK.Projects.IStudioProjectFolder folder in pFolder.GetFolders())
			{
				conflictedFiles.AddRange(GetCheckedOutFiles(folder));
			}
			return conflictedFiles;
		}

		// Renaming

		private void PresentRenameDialogCommandExecute(object pObject)
		{
			try
			{
				if (!(pObject is ProjectFileTreeViewItem itemToRename))
				{
					return;
				}
				var currentName = "";
				if (pObject is ProjectFileNode fileNode)
				{
					currentName = fileNode.ProjectFile.Info.Name;
				}
				else if (pObject is ProjectFolderNode folderNode)
				{
					currentName = folderNode.ProjectFolder.Info.Name;
				}

				DialogService.PresentRenameDialog(
				async (pName) =>
				{
					try
					{
						if (pObject is ProjectFolderNode)
						{
							var folder = pObject as ProjectFolderNode;
							// A folder with any open file below it cannot be renamed. The user
							// gets an access-denied message instead.
							if (CheckIfAnyChildrenOpen(folder))
							{
								// Cannot rename Folder that's in use?
								var errorMessage = string.Format(CoreLoc.Translated.ErrAccessToFolderXIsDenied, folder.Label);
								await DialogService.PresentMessage(errorMessage, DialogMessageEnum.Err);
								return;
							}
							await folder.ProjectFolder.Rename(pName);
							var parentFolder = folder.Parent as ProjectFolderNode;
							// A folder rename waits for a single update of the parent. A file
							// rename does not.
							await parentFolder.UpdateContents();
						}
						else if (pObject is ProjectFileNode)
						{
							// We need to prompt the user if the extension of the filename is changing, since this
							// can cause the file to become inaccessible by Revu until a new extension is inserted. NOTE: We
							// have to check against the !string.IsNullOrWhitespace(currExt) condition to insure that
							// if the extension is being changed from null to being set, to not prompt that dialog because
							// in that case, Revu does NOT need a new extension regardless of what it is set to.

							string currExt = Path.GetExtension(currentName);
							string newExt = Path.GetExtension(pName);

							if (!string.IsNullOrWhiteSpace(currExt) && !string.Equals(currExt, newExt, StringComparison.CurrentCultureIgnoreCase))
							{
								bool doRename = false;
								DialogService.PresentYesNoDialog(CoreLoc.Translated.strRename,
									CoreLoc.Translated.StrRenameExtensionQuestion,
									() => { doRename = true; },
									YesNoDialogType.None,
									instantAccept: true);

								// Not sure this should case dirty be the same as "Cancel" but it preserves the previous
								// versions behavior of canceling the rename in the event that the window was terminated
								// with the "X" when closing the dialog(in that case DialogResult != true)
								if (!doRename)
								{
									return;
								}
							}

							var fileNode = pObject as ProjectFileNode;

							await fileNode.ProjectFile.Rename(pName, true);
							var parentFolder = fileNode.Parent as ProjectFolderNode;
							await parentFolder.UpdateContents();
						}
						NotifyPropertyChanged(nameof(FileTree));
						// Pending change paths are refreshed after the tree changes and before the
						// project cache is updated.
						UpdatePendingChangesPaths();
						await Project.UpdateCache();
					}
					catch (Exception e)
					{
						Project?.Logger?.ErrorException("Exception renaming from " + currentName + " to " + pName, e);
					}
				}, pObject as ProjectFileTreeViewItem, currentName);
			}
			catch (Exception e)
			{
				Project?.Logger?.ErrorException("Exception renaming studio project item.", e);
			}
		}

		private void UpdatePendingChangesPaths()
		{
			if (Project == null)
			{
				return;
			}

			// Loops over a copy because AddOrUpdate writes back into the same collection.
			foreach (PendingChangeItem pendingChange in Project.PendingChanges.Items.ToList())
			{
				StudioProjectItemId itemId = new StudioProjectItemId(Project.Info.Id, pendingChange.ID);
				IStudioProjectFile projectFile = Project.FileRepository.GetById(itemId);
				if (projectFile != null)
				{
					// Both paths are set to the file's current repository path after a rename.
					// Items no longer in the repository keep their old paths.
					pendingChange.CurrentPath = projectFile.Info.Path;
					pendingChange.OriginalPath = pendingChange.CurrentPath;
					Project.PendingChanges.AddOrUpdate(pendingChange);
				}
			}
		}

		private bool CheckIfAnyChildrenOpen(IProjectFolderNode pParentFolder)
		{
			if (pParentFolder.ChildFiles.Any(p => p.IsOpen))
			{
				return true;
			}

			// All subfolders are searched, whether expanded or collapsed.
			foreach (IProjectFolderNode childFolder in pParentFolder.ChildFolders)
			{
				if (CheckIfAnyChildrenOpen(childFolder))
				{
					return true;
				}
			}
			return false;
		}

		// Adding Folders

		private void PresentAddFolderDialogCommandExecute(object pParentFolder)
		{
			try
			{
				var folderNode = pParentFolder as ProjectFolderNode;
				DialogService.PresentAddProjectFolderDialog(new AddProjectFolderViewModel(this, folderNode));
			}
			catch (Exception e)
			{
				Project?.Logger?.ErrorException("Exception adding studio project folder.", e);
			}
		}

		// Uploading Folders

		private void PresentUploadFilesDialogCommandExecute(object pParentFolder)
		{
			try
			{
				var folderNode = pParentFolder as ProjectFolderNode;
				if (folderNode == null)
				{
					return;
				}
				DialogService.PresentUploadProjectFilesDialog(this, folderNode);
			}
			catch (Exception e)
			{
				Project?.Logger?.ErrorException("Exception showing studio project add files dialog.", e);
			}
		}
	

		private void PresentUploadFolderDialogCommandExecute(object pParentFolder)
		{
			try
			{
				var folderNode = pParentFolder as ProjectFolderNode;
				if (folderNode == null)
				{
					return;
				}
				DialogService.PresentUploadProjectFolderDialog(this, folderNode);
			}
			catch (Exception e)
			{
				Project?.Logger?.ErrorException("Exception showing studio project upload folder dialog.", e);
			}
		}
		

		/// <summary>
		/// Each folder is added before its own files and subfolders are visited. Files of a folder
		/// come before its subfolders' files.
		/// </summary>
		private void GetFilesAndFolders(IStudioProjectFolder pBaseFolder, ref List<IStudioProjectFile> pFiles, ref List<IStudioProjectFolder> pFolders)
		{
			foreach (var file in pBaseFolder.GetFiles())
			{
				pFiles.Add(file);
			}

			foreach (var folder in pBaseFolder.GetFolders())
			{
				pFolders.Add(folder);
				GetFilesAndFolders(folder, ref pFiles, ref pFolders);
			}
		}
		
		/// <summary>
		/// Prompts the user for a save location, and then calls the methods to download a file or folder
		/// </summary>
		/// <param name="pProjectNode"> The project node used to download the file/folder </param>
		/// <returns> An asynchronous Task instance </returns>
		private async Task PresentDownloadCopyDialogCommandExecute(object pProjectNode)
		{
			try
			{
				SaveFileDialogResult fileDialogResult = new SaveFileDialogResult { OK = false, FileName = null };

				if (pProjectNode is ProjectFileNode projectFileNode)
				{
					fileDialogResult = await DialogService.PresentSaveFileDialog(projectFileNode.Label, Path.GetExtension(projectFileNode.Label));
					if (!fileDialogResult.OK)
					{
						return;
					}
					await DownloadFileCopy(projectFileNode, fileDialogResult.FileName);
					return;
				}

				// A null node means the whole project, so it is downloaded like the root folder.
				if (pProjectNode is ProjectFolderNode || pProjectNode == null)
				{
					fileDialogResult = await DialogService.PresentSaveFolderDialog("Choose Directory");
					if (!fileDialogResult.OK)
					{
						return;
					}
					await DownloadCopy(pProjectNode, fileDialogResult.FileName);
				}
			}
			catch (Exception e)
			{
				Project?.Logger?.ErrorException("Exception showing studio project download copy dialog.", e);
			}
		}

		/// <summary>
		/// Downloads a copy of the given file node and saves it in the given directory with the given name
		/// </summary>
		/// <param name="pFileNode"> The file node corresponding to the given file </param>
		/// <returns> An asynchronous task instance </returns>
		public async Task DownloadFileCopy(ProjectFileNode pFileNode, string pGivenFileName)
		{
			if (pFileNode == null)
			{
				return;
			}
			// A file with no folder parent is not downloaded. A root folder with a null path is
			// treated as "/".
			var baseFolder = pFileNode.Parent as IProjectFolderNode;
			if (baseFolder != null)
			{
				var baseStudioFolder = baseFolder.ProjectFolder;
				var sourcePath = baseStudioFolder.Info.Path ?? "/";

				DownloadFileCopyArgs fileCopyDLArgs = await ResolveDownload(pFileNode.ProjectFile, sourcePath, baseStudioFolder.Info.Path, pGivenFileName);
				await DownloadFileCopyWithProgress(fileCopyDLArgs);
			}
		}

		/// <summary>
		/// Creates and returns a dictionary of items with their download paths
		/// </summary>
		/// <param name="pFile"> The file corresponding to the download file node </param>
		/// <param name="pSourcePath"> The source path for the file </param>
		/// <param name="pDestinationBasePath"> The destination path where the file will be downloaded to </param>
		/// <param name="pGivenFileName"> The given file's name to save it as </param>
		/// <returns> A dictionary of key IProjecFile and value string for the path they will be downloaded to as an Async task </returns>
		public async Task<DownloadFileCopyArgs> ResolveDownload(IStudioProjectFile pFile, string pSourcePath, string pDestinationBasePath, string pGivenFileName)
		{
			// will not take other revisions into account when it resolves until file/revision/diff/D-Drive-Adapter all
			// have their behaviour tested and finalized
			IStudioProjectFile cachedFile = await Project.GetProjectCopy(pFile.Info);

			// we can't simply choose between filesNames, because if there are conflicts, that would mean that we would need to download twice when we would only ever download once
			var targetSavePath = pGivenFileName;
			// The save path is the name the user chose. The folder path is passed as the
			// destination base.
			return new DownloadFileCopyArgs(cachedFile, targetSavePath, pDestinationBasePath, pGivenFileName);
		}

		/// <summary>
		/// Downloads a cached path of the given project file
		/// </summary>
		/// <param name="pFileCopyDownloadArgs"> The file copy args corresponding to the file to download with it's associated future download path </param>
		/// <returns> An asynchronous task instance </returns>
		public async Task DownloadFileCopyWithProgress(DownloadFileCopyArgs pFileCopyDownloadArgs)
		{
			StudioProgressViewModel progressViewModel = new StudioProgressViewModel(this.StudioViewModel);
			progressViewModel.Title = CoreLoc.Translated.StrDownloading;

			IStudioProjectFile projectFile = pFileCopyDownloadArgs.ProjectFileToCopy;
			string givenFileName = pFileCopyDownloadArgs.GivenFileName;
			string downloadPath = pFileCopyDownloadArgs.SourcePath;

			try
			{
				// With the 300 ms delay at the start, the task is normally still running at the
				// check below, so the progress dialog is shown before the work can finish.
				Task downloadTask = Task.Run(async () =>
				{
					await Task.Delay(300);
					await DownloadFile(downloadPath, projectFile, progressViewModel, givenFileName: givenFileName, shouldOpenDownloadedCopy: false);
					SetFileToNormal(givenFileName);
					progressViewModel.Finished = true;
					progressViewModel.CloseOnFinish = true;
				});

				// The dialog is presented only while the download is still running, so a task that
				// has already ended opens no dialog.
				if (!downloadTask.IsCompleted)
				{
					DialogService.PresentProgressDialog(progressViewModel);
				}

				await downloadTask;
			}
			catch (Exception e)
			{
				Project?.Logger?.ErrorException("Exception downloading studio project file copy.", e);
				progressViewModel.Finished = true;
				await this.StudioViewModel.Descriptor.DialogService.PresentMessage((e.Message), DialogMessageEnum.Err);
			}
		}

		/// <summary>
		/// Downloads a copy of all the files and recursive folders in the given folder relative to the given source path and save it in the given destination directory path
		/// </summary>
		/// <param name="pProjectNode"> The base folder for which to download all the contained files/folders </param>
		/// <returns> An asynchronous task instance </returns>
		public async Task DownloadCopy(object pProjectNode, string pFolderPath)
		{
			var filesToDownload = new List<IStudioProjectFile>();
			var foldersToCreate = new List<IStudioProjectFolder>();
			string pathToStrip = string.Empty;
			IStudioProjectFolder parentFolder = null;
			var isRootFolder = false;

			if (pProjectNode is Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectItemNode projectItem)
			{
				// The project root folder is the node with id 0.
				isRootFolder = projectItem.Id == 0; // Identify the project root folder
			}

			try
			{
				IStudioProjectFolder projectFolderToDownload = null;
				if (pProjectNode is IProjectFileNode projectFile) // we're downloading a single file
				{
					filesToDownload.Add(projectFile.ProjectFile);
					parentFolder = (((IProjectItemNode)projectFile).Parent as IProjectFolderNode)?.ProjectFolder;
					// The file list always has one entry here, so in practice only a missing
					// parent folder ends the download.
					if ((filesToDownload.Count == 0 && foldersToCreate.Count == 0) || parentFolder == null)
					{
						return;
					}
					// A parent folder with a null path means the root, so "/" is used as the
					// source.
					var sourcePath = parentFolder.Info.Path ?? "/";

					CreateDownloadCopyDestinationFolders(foldersToCreate, sourcePath, pFolderPath);
					var fileDownloadDictionary = await ResolveDownloadPathForFiles(filesToDownload, sourcePath, pFolderPath);

					DownloadCopyArgs downloadCopyArguments = new DownloadCopyArgs(true, fileDownloadDictionary, true);
					await DownloadCopyWithProgress(downloadCopyArguments);
					return;
				}
				else if (pProjectNode is IProjectFolderNode && !isRootFolder) // if we're downloading a single folder
				{
					var projectFolder = pProjectNode as IProjectFolderNode;
					projectFolderToDownload = projectFolder.ProjectFolder;
					if (pProjectNode is ProjectFolderNode folderNode)
					{
						var folderPath = folderNode.ProjectFolder?.Info?.Path;
						if (!string.IsNullOrEmpty(folderPath))
						{
							int lastIndex_ = folderPath.LastIndexOf("/");
							// The parent path is stripped so the folder is recreated under the
							// target by its own name. For example, "/A/B/C" gives "/A/B". A
							// top-level "/C" has its slash at index 0, so nothing is stripped.
							if (lastIndex_ > 0)
							{
								pathToStrip = folderPath.Substring(0, lastIndex_); // get the path before the last slash 
							}
						}
					}

				}
				else if (pProjectNode == null || isRootFolder)
				{
					projectFolderToDownload = await Project.GetRootFolder();
					// A whole-project download goes into a subfolder named after the project. For
					// example, "D:/out" becomes "D:/out/<project name>".
					pFolderPath = $"{pFolderPath}/{Project.Info.Name}";
				}

				// Will begin the download of all the project files from the root 
				_cancelDownloadFilesAndFoldersFromRoot = false;
				_filesWithDownloadErrors.Clear();

				try
				{
					await DownloadFilesAndFoldersFromRoot(projectFolderToDownload, pFolderPath, pathToStrip);
				}
				catch (Exception e)
				{
					// A failure from the walk is shown to the user, and the collected errors are
					// still displayed afterwards.
					if (!IsDiskFull(e))
					{
						Project?.Logger?.ErrorException("Exception downloading studio project files.", e);
					}
					await this.StudioViewModel.Descriptor.DialogService.PresentMessage((e.Message), DialogMessageEnum.Err);
				}

				DisplayDownloadErrors();
			}
			catch (StudioException studioException)
			{
				await this.StudioViewModel.Descriptor.DialogService.PresentMessage((studioException.Message), DialogMessageEnum.Err);
			}
		}
		#endregion
	}
}
