using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.DataTransferObjects;
using Mirilix.Studio.Client.Properties;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.Transfers;
using Mirilix.Studio.Client.Services;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Core.Utilities.IO;

using Microsoft.AspNet.SignalR.Client;

using Newtonsoft.Json;

using InvalidOperationException = System.InvalidOperationException;

namespace Mirilix.Studio.Client.Projects
{
	public abstract class AProjectContext : IProjectContext
	{
		private readonly ICredentialsProvider m_oCredentialsProvider;
		protected readonly IStudioProject m_oProject;
		protected readonly IStudioWebService m_oStudioWebService;
		private readonly IProjectItemRepository m_oRepository;
		private readonly ConcurrentQueue<IStudioProjectFile> m_oProjectFileRefreshQueue;

		public abstract bool IsOpen(IStudioProjectFile targetFile);

		public abstract string Email { get; }

		public abstract IPendingChangesService PendingChangesService { get; set; }

		public abstract string CreateSessionAndJoin(string pSessionName);

		public abstract bool Leave();

		public abstract void SaveChangesAndLeaveAbruptly();

		public abstract bool UpdatePermissions(Dictionary<OrganizationUnit, object> pPermissions);

		public abstract IStudioProjectFileSystem GetFileSystem();

		public abstract void CopyInvitation();

		public abstract IStudioCacheService CacheService { get; }

		public abstract void CheckoutFileToSession( IStudioProjectFile pProjectFile, string pSessionID );

		protected AProjectContext(
			ICredentialsProvider pCredentialsProvider,
			IStudioProject pSourceProject,
			IStudioWebService pStudioWebService )
		{
			m_oCredentialsProvider = pCredentialsProvider;
			m_oProject = pSourceProject;
			m_oStudioWebService = pStudioWebService;
			m_oRepository = new ProjectItemRepository(this);
			m_oProjectFileRefreshQueue = new ConcurrentQueue<IStudioProjectFile>();
		}

		/// <summary>
		/// Toggles the folder itself, then clears the sync state of every item under it, so that
		/// descendants follow the folder instead of keeping their own toggles.
		/// </summary>
		public void ToggleSyncState(IStudioProjectFolder target)
		{
			target.ToggleSyncState(this);

			IEnumerable<IStudioProjectItem> items = DepthFirstTraversal(target.ID);
			foreach (IStudioProjectItem item in items)
			{
				item.ClearSyncState(this);
			}
		}

		public void ToggleSyncState(IStudioProjectFile target)
		{
			target.ToggleSyncState(this);
		}

		#region IStudioProject Members

		public List<SDK.Data.Session> Sessions
		{
			get { return m_oProject.Sessions; }
		}

		public int? PermissionVersion
		{
			get { return m_oProject.PermissionVersion; }
		}

		public List<SDK.Data.Session> GetSessions()
		{
			var response = m_oStudioWebService.GetProjectSessions(PublicID);
			return response.Sessions;
		}

		public event EventHandler<DetectedMissingPendingChangeEventArgs> DetectedMissingPendingChangeEvent;

		/// <summary>
		/// Reports a file that is checked out by this user but has no pending change record. Only
		/// the event is raised here, and creating the record is left to handlers, for example
		/// through CreateMissingPendingChangeFor.
		/// </summary>
		public bool DetectMissingPendingChangeFor(IStudioProjectFile projectFile)
		{
			if (projectFile.State != ProjectFileState.CheckedOutByMe)
			{
				return false;
			}

			if (HasPendingChange(projectFile))
			{
				return false;
			}

			Raise(DetectedMissingPendingChangeEvent, new DetectedMissingPendingChangeEventArgs(projectFile));
			return true;
		}

		public void CreateMissingPendingChangeFor(IStudioProjectFile pProjectFile)
		{
			// -1 is passed as the CRC argument together with CRCSource.PROJECT_FILE_METADATA.
			PendingChangesService.CreatePendingChange(pProjectFile, PendingChangeState.CompliantEdit, CRCSource.PROJECT_FILE_METADATA, -1);
		}

		public event EventHandler<ProjectJoinedEventArgs> ProjectJoinedEvent;

		public void Open(IStudioProjectFile projectFile)
		{
			// Detect if we should be creating a pending change for this file because one does not exist, but we don't know
			// how it got into this state since it is resumed from our cache storage.
			//
			// Caused by TSTSTUDIO-1134 and TSTSTUDIO-764.
			DetectMissingPendingChangeFor(projectFile);

			Raise(ProjectFileOpenedEvent, new ProjectFileOpenedEventArgs(projectFile));
		}

		public event EventHandler<ProjectLeftEventArgs> ProjectLeftEvent;

		public event EventHandler<EventArgs> BatchUpdateHierarchyStartEvent;

		public event EventHandler<EventArgs> BatchUpdateHierarchyEndEvent;

		public event EventHandler<AddedFolderToHierarchyEventArgs> AddedFolderToHierarchyEvent;

		public event EventHandler<RemovedFolderFromHierarchyEventArgs> RemovedFolderFromHierarchyEvent;

		public event EventHandler<BatchRemovedFolderFromHierarchyEventArgs> BatchRemovedFolderFromHierarchyEvent;

		public event EventHandler<AddedFileToHierarchyEventArgs> AddedFileToHierarchyEvent;

		public event EventHandler<BatchAddedFileToHierarchyEventArgs> BatchAddedFileToHierarchyEvent;

		public event EventHandler<RemovedFileFromHierarchyEventArgs> RemovedFileFromHierarchyEvent;

		public event EventHandler<BatchRemovedFileFromHierarchyEventArgs> BatchRemovedFileFromHierarchyEvent;

		public event EventHandler<ProjectFileOpenedEventArgs> ProjectFileOpenedEvent;

		public event EventHandler<FinalizeProjectSessionFileEventArgs> FinalizeProjectSessionFileEvent;

		public void FinalizeProjectSessionFile(IStudioProjectFile projectFile)
		{
			Raise(FinalizeProjectSessionFileEvent, new FinalizeProjectSessionFileEventArgs(projectFile));
		}

		public event EventHandler<ProjectFileClosingEventArgs> ProjectFileClosingEvent;

		public event EventHandler<ProjectFileClosedEventArgs> ProjectFileClosedEvent;

		public event EventHandler<RenamedFolderEventArgs> RenamedFolderEvent;

		public event EventHandler<RenamedFileEventArgs> RenamedFileEvent;

		public event EventHandler<CheckedOutFileEventArgs> CheckedOutFileEvent;

		public event EventHandler<SentFileToSessionEventArgs> SentFileToSessionEvent;

		public event EventHandler<CheckedInFileEventArgs> CheckedInFileEvent;

		public event EventHandler<UndoCheckOutFileEventArgs> UndoCheckOutFileEvent;

		public event EventHandler<UpdatedProjectEventArgs> UpdatedProjectEvent;

		public event EventHandler<TransferEventArgs> DownloadProgressEvent;

		public event EventHandler<TransferEventArgs> UploadProgressEvent;

		public event EventHandler<TransferEventArgs> CheckInProgressEvent;

		public event EventHandler<UpdatedProjectFileEventArgs> UpdatedProjectFileEvent;

		public event EventHandler<BatchUpdatedProjectFileEventArgs> BatchUpdatedProjectFileEvent;

		public event EventHandler<UpdatedProjectFolderEventArgs> UpdatedProjectFolderEvent;

		/// <summary>
		/// Downloads one revision to a path. Any existing target is made writable first, because
		/// cached copies may be read-only. On failure the partial file is deleted on a best-effort
		/// basis and the error is rethrown.
		/// </summary>
		public void DownloadProjectFileRevisionTo(string downloadTargetPath, IProjectFileRevision pRevision)
		{
			var oFactory = new Services.OperationFactory();
			var operation = oFactory.GetRevisionDownloadOperation(this, pRevision, m_oStudioWebService);

			operation.DownloadProgressEvent += DownloadProgressEvent;

			try
			{
				if(File.Exists(downloadTargetPath))
				{
					File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
				}

				operation.Download(downloadTargetPath);
			}
			catch(Exception e)
			{
				try
				{
					File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
					File.Delete(downloadTargetPath);
				}
				catch
				{
				}

				// "throw e" resets the stack trace to this line.
				throw e;
			}
		}

		public void DownloadProjectFileTo(string downloadTargetPath, IStudioProjectFile pProjectFile)
		{
			var oFactory = new Services.OperationFactory();
			var operation = oFactory.GetDownloadOperation(pProjectFile, m_oStudioWebService);

			operation.DownloadProgressEvent += DownloadProgressEvent;

			try
			{
				if(File.Exists(downloadTargetPath))
				{
					File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
				}

				operation.Download(downloadTargetPath);
			}
			catch(Exception e)
			{
				try
				{
					File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
					File.Delete(downloadTargetPath);
				}
				catch
				{
				}

				throw e;
			}
			finally
			{
				// Runs on success and on failure alike, so availability reflects whether the file
				// actually landed on disk.
				pProjectFile.ForceAvailabilityCheck();
			}
		}

		#region Hierarchy Helpers

		/// <summary>
		/// Adds a local folder under a parent. If a folder with the same ID is already in the tree,
		/// it is detached from its old parent first, which handles moves. If that old parent is not
		/// loaded, the old entry stays and the add proceeds anyway.
		/// </summary>
		private IStudioProjectFolder AddFolderToHierarchy(
			IStudioProjectFolder localParent,
			IStudioProjectFolder localChild,
			bool showByForce )
		{
			var existingLocalChild = FindFolderByID(localChild.ID);
			if (existingLocalChild != null)
			{
				// This child is already somewhere in the hierarchy. Perhaps it has been moved. We need to remove it from the old parent in this case.
				var existingParent = FindFolderByID(existingLocalChild.ParentFolderID);
				if (existingParent != null)
				{
					existingParent.FolderIds.Remove(existingLocalChild.ID);
					Remove(existingLocalChild);
					Raise(RemovedFolderFromHierarchyEvent, new RemovedFolderFromHierarchyEventArgs(existingLocalChild));
				}
			}

			localParent.FolderIds.Add(localChild.ID);
			Add(localChild);
			Raise(AddedFolderToHierarchyEvent, new AddedFolderToHierarchyEventArgs(localChild, showByForce));

			return localChild;
		}

		private IStudioProjectFolder AddFolderToHierarchy(
			IStudioProjectFolder localParent,
			ProjectFolder remoteChild,
			bool showByForce )
		{
			IStudioProjectFolder local = CreateFolder();
			local.UpdatePropertiesFrom(remoteChild);

			AddFolderToHierarchy(localParent, local, showByForce);

			return local;
		}

		private IStudioProjectFolder AddFolderToHierarchyRecursively(
			IStudioProjectFolder localParent,
			ProjectFolder remoteChild,
			bool showByForce )
		{
			IStudioProjectFolder local = AddFolderToHierarchy(localParent, remoteChild, showByForce);

			foreach (ProjectFolder childSubfolder in remoteChild.ProjectFolders)
			{
				AddFolderToHierarchyRecursively(local, childSubfolder, showByForce);
			}

			BatchAddFileToHierarchy(local, remoteChild.ProjectFiles, showByForce);

			return local;
		}

		private void UpdateFolderInHierarchy(IStudioProjectFolder local, ProjectFolder remote)
		{
			local.UpdatePropertiesFrom(remote);
			Raise(UpdatedProjectFolderEvent, new UpdatedProjectFolderEventArgs(local));
		}

		private void RemoveFolderFromHierarchy(
			IStudioProjectFolder localParent,
			IStudioProjectFolder localChild )
		{
			localParent.FolderIds.Remove(localChild.ID);
			Remove(localChild);
			Raise(RemovedFolderFromHierarchyEvent, new RemovedFolderFromHierarchyEventArgs(localChild));
		}

		/// <summary>
		/// Returns silently on a null parent, a null child list or an empty child list. No batch
		/// event is raised in those cases.
		/// </summary>
		private void BatchRemoveFoldersFromHierarchy(
			IStudioProjectFolder localParent,
			IEnumerable<IStudioProjectFolder> localChildren )
		{
			if (localParent == null)
			{
				return;
			}

			if (localChildren == null)
			{
				return;
			}

			if (!localChildren.Any())
			{
				return;
			}

			// Materialized so that the removal loop and the event see the same set, even if
			// localChildren is a lazy query over the repository.
			List<IStudioProjectFolder> localChildList = localChildren.ToList();

			foreach (var localChild in localChildList)
			{
				localParent.FolderIds.Remove(localChild.ID);
				Remove(localChild);
			}

			Raise(BatchRemovedFolderFromHierarchyEvent, new BatchRemovedFolderFromHierarchyEventArgs(localParent, localChildList));
		}

		/// <summary>
		/// The same move-aware add as for folders, but for files. One removal event and one add
		/// event are raised for each file.
		/// </summary>
		private IStudioProjectFile AddFileToHierarchy(
			IStudioProjectFolder localParent,
			IStudioProjectFile localChild,
			bool showByForce )
		{
			var existingLocalChild = FindFileByID(localChild.ID);
			if (existingLocalChild != null)
			{
				// This child is already somewhere in the hierarchy. Perhaps it has been moved. We need to remove it from the old parent in this case.
				var existingParent = FindFolderByID(existingLocalChild.ParentFolderID);
				if (existingParent != null)
				{
					existingParent.FileIds.Remove(existingLocalChild.ID);
					Remove(existingLocalChild);
					Raise(RemovedFileFromHierarchyEvent, new RemovedFileFromHierarchyEventArgs(existingLocalChild));
				}
			}

			localParent.FileIds.Add(localChild.ID);
			Add(localChild);
			Raise(AddedFileToHierarchyEvent, new AddedFileToHierarchyEventArgs(localChild, showByForce));

			return localChild;
		}

		/// <summary>
		/// Adds or re-parents several files in one pass and raises a single batch event. A file
		/// already known elsewhere is detached from its old parent first, and its existing object
		/// is reused instead of a new one being created.
		/// </summary>
		private void BatchAddFileToHierarchy(
			IStudioProjectFolder localParent,
			IEnumerable<ProjectFile> remoteChildren,
			bool showByForce )
		{
			if (localParent == null)
			{
				return;
			}

			if (remoteChildren == null)
			{
				return;
			}

			if (!remoteChildren.Any())
			{
				return;
			}

			var updatedLocalChildren = new List<IStudioProjectFile>();

			// First see which files are about to be moved
			foreach (ProjectFile remoteChild in remoteChildren)
			{
				IStudioProjectFile existingLocal = FindFileByID(remoteChild.ID);
				if (existingLocal != null)
				{
					var existingParent = FindFolderByID(existingLocal.ParentFolderID);
					if (existingParent != null)
					{
						// This child is already somewhere in the hierarchy. Perhaps it has been moved. We need to remove it from the old parent in this case.
						existingParent.FileIds.Remove(existingLocal.ID);
						Remove(existingLocal);

						// A file that is already in this same parent is removed and re-added
						// silently. The single batch event then covers it, and no separate removal
						// is raised.
						if (existingParent != localParent)
						{
							Raise(RemovedFileFromHierarchyEvent, new RemovedFileFromHierarchyEventArgs(existingLocal));
						}
					}
				}

				// Reusing existingLocal keeps any state already held on that object, while its
				// properties are overwritten from the remote copy.
				IStudioProjectFile local = existingLocal ?? CreateFile();
				local.UpdatePropertiesFrom(remoteChild, Email);
				updatedLocalChildren.Add(local);

				localParent.FileIds.Add(local.ID);
				Add(local);
			}

			Raise(BatchAddedFileToHierarchyEvent, new BatchAddedFileToHierarchyEventArgs(localParent, updatedLocalChildren, showByForce));
		}

		private IStudioProjectFile AddFileToHierarchy(
			IStudioProjectFolder localParent,
			ProjectFile remoteChild,
			bool showByForce )
		{
			IStudioProjectFile local = CreateFile();
			local.UpdatePropertiesFrom(remoteChild, Email);

			return AddFileToHierarchy(localParent, local, showByForce);
		}

		/// <summary>
		/// Updates files that already sit directly under localParent. Remote entries with no
		/// first-level match are skipped and left out of the batch event.
		/// </summary>
		private void BatchUpdateFileInHierarchy(
			IStudioProjectFolder localParent,
			IEnumerable<ProjectFile> remoteChildren )
		{
			if (localParent == null)
			{
				return;
			}

			if (remoteChildren == null)
			{
				return;
			}

			if (!remoteChildren.Any())
			{
				return;
			}

			var updatedLocalChildren = new List<IStudioProjectFile>();
			foreach (ProjectFile remoteChild in remoteChildren)
			{
				// Must make sure we only select from the first level. Otherwise this renamed file may exist in a different level down this tree
				// and we would be able to grab a hold of it before we iterate down to its parent folder.
				var firstLevelLocalFiles = GetFirstLevelOf(localParent.ID).OfType<IStudioProjectFile>().ToList();
				IStudioProjectFile match = firstLevelLocalFiles.FirstOrDefault(
					p => p.ID == remoteChild.ID);
				if (match != null)
				{
					match.UpdatePropertiesFrom(remoteChild, Email);
					updatedLocalChildren.Add(match);
				}
			}

			Raise(BatchUpdatedProjectFileEvent, new BatchUpdatedProjectFileEventArgs(localParent, updatedLocalChildren));
		}

		private void UpdateFileInHierarchy(IStudioProjectFile target, ProjectFile source)
		{
			target.UpdatePropertiesFrom(source, Email);
		}

		private void RemoveFileFromHierarchy(
			IStudioProjectFolder parent,
			IStudioProjectFile child )
		{
			parent.FileIds.Remove(child.ID);
			Remove(child);
			Raise(RemovedFileFromHierarchyEvent, new RemovedFileFromHierarchyEventArgs(child));
		}

		private void BatchRemoveFileFromHierarchy(
			IStudioProjectFolder localParent,
			IEnumerable<IStudioProjectFile> localChildren )
		{
			if (localParent == null)
			{
				return;
			}

			if (localChildren == null)
			{
				return;
			}

			if (!localChildren.Any())
			{
				return;
			}

			List<IStudioProjectFile> localChildList = localChildren.ToList();

			foreach (var localChild in localChildList)
			{
				localParent.FileIds.Remove(localChild.ID);
				Remove(localChild);
			}

			Raise(BatchRemovedFileFromHierarchyEvent, new BatchRemovedFileFromHierarchyEventArgs(localParent, localChildList));
		}

		#endregion

		public void Join()
		{
			m_oStudioWebService.Join(PublicID);
			var arguments = new ProjectJoinedEventArgs(this);
			Raise(ProjectJoinedEvent, arguments);
		}

		/// <summary>
		/// The closing event, which carries the document and parent for a possible check-in, is
		/// raised only when the server supports check-in. The closed event is always raised.
		/// </summary>
		public void Close(
			IStudioProjectFile targetFile,
			DradeZa.Document pDocument )
		{
			if (IsFeatureSupported(Feature.CheckinProjectFile))
			{
				IStudioProjectFolder parentFolder = FindParentOf(targetFile.ID);
				var arguments = new ProjectFileClosingEventArgs(parentFolder, targetFile, pDocument);
				Raise(ProjectFileClosingEvent, arguments);
			}

			var closedArguments = new ProjectFileClosedEventArgs(targetFile);
			Raise(ProjectFileClosedEvent, closedArguments);
		}

		/// <summary>
		/// Recursively reconciles one remote folder with its local twin. Local subfolders and files
		/// missing remotely are removed, new remote ones are added with their whole subtree, and
		/// existing ones are updated in place. It assumes remoteChild.ID is already in the local
		/// repository. FindFolderByID returning null would throw on the next call.
		/// </summary>
		private void UpdateProjectFolderRecursive(
			IStudioProjectFolder localParent,
			ProjectFolder remoteChild,
			bool showByForce )
		{
			// Update this remote child properties on local child
			var localChild = FindFolderByID(remoteChild.ID);
			UpdateFolderInHierarchy(localChild, remoteChild);

			// The diff is done on IDs only. An item present on both sides counts as "existing",
			// even if it was moved here from another parent.
			var remoteSubfolderIDs = new HashSet<int>(remoteChild.ProjectFolders.Select(p => p.ID));
			var localSubfolderIDs = new HashSet<int>(localChild.FolderIds);

			var localSubfolderIDsToDelete = new HashSet<int>(localSubfolderIDs.Except(remoteSubfolderIDs));
			var remoteSubfolderIDsToAdd = new HashSet<int>(remoteSubfolderIDs.Except(localSubfolderIDs));

			// Lookup is restricted to the direct children of this folder. A deeper item with the
			// same ID must not be picked up before recursion reaches its parent.
			var localSubfoldersToDelete =
				GetFirstLevelOf(localChild.ID).OfType<IStudioProjectFolder>().Where(folder => localSubfolderIDsToDelete.Contains(folder.ID)).ToList();

			var remoteFileIDs = new HashSet<int>(remoteChild.ProjectFiles.Select(p => p.ID));
			var localFileIDs = new HashSet<int>(localChild.FileIds);

			var localFileIDsToDelete = new HashSet<int>(localFileIDs.Except(remoteFileIDs));
			var remoteFileIDsToAdd = new HashSet<int>(remoteFileIDs.Except(localFileIDs));

			List<IStudioProjectFile> localFilesToDelete =
				GetFirstLevelOf(localChild.ID).OfType<IStudioProjectFile>().Where(file => localFileIDsToDelete.Contains(file.ID)).ToList();
			// These are lazy queries over remoteChild.ProjectFiles. They are evaluated in the
			// batch calls below, after folders have been reconciled.
			IEnumerable<ProjectFile> remoteFilesToAdd = remoteChild.ProjectFiles.Where(p => remoteFileIDsToAdd.Contains(p.ID));
			IEnumerable<ProjectFile> remoteFilesToUpdate = remoteChild.ProjectFiles.Where(p => !remoteFileIDsToAdd.Contains(p.ID));

			// Alright, get things done.

			// Delete folders
			BatchRemoveFoldersFromHierarchy(localChild, localSubfoldersToDelete);

			// Add new folders. Update existing ones too
			foreach (ProjectFolder remoteSubfolder in remoteChild.ProjectFolders)
			{
				if (remoteSubfolderIDsToAdd.Contains(remoteSubfolder.ID))
				{
					AddFolderToHierarchyRecursively(localChild, remoteSubfolder, showByForce);
				}
				else
				{
					UpdateProjectFolderRecursive(localChild, remoteSubfolder, showByForce);
				}
			}

			// Delete files
			BatchRemoveFileFromHierarchy(localChild, localFilesToDelete);

			// Add new files
			BatchAddFileToHierarchy(localChild, remoteFilesToAdd, showByForce);

			// Update existing files
			BatchUpdateFileInHierarchy(localChild, remoteFilesToUpdate);
		}

		/// <summary>
		/// Pulls the contents of one folder (the root when local is null) and reconciles the local
		/// tree with them. When recursive is true, the server response lists the folder itself
		/// among ProjectFolders, so the folder is updated through UpdateProjectFolderRecursive
		/// instead of being treated as new.
		/// </summary>
		public bool RefreshFolderContents(
			IStudioProjectFolder local,
			bool showByForce = true,
			bool recursive = false )
		{
			if (local == null)
			{
				local = FindFolderByID(0);
			}

			MirilixCollaborationResponse collaborationResponse = m_oStudioWebService.GetProjectItems(
				PublicID,
				local.ID,
				recursive);

			////////////////////
			//  Folder Stuff  //
			////////////////////

			var remoteSubfolderIDs = new HashSet<int>(collaborationResponse.ProjectFolders.Select(p => p.ID));
			var localSubfolderIDs = new HashSet<int>(local.FolderIds);
			if (recursive)
			{
				// In recursive mode the response includes the target folder's own ID. Adding it to
				// the local set keeps it out of remoteSubfolderIDsToAdd. Without this, the folder
				// would be added as a child of itself.
				localSubfolderIDs.Add(local.ID);
			}

			var localSubfolderIDsToDelete = new HashSet<int>(localSubfolderIDs.Except(remoteSubfolderIDs));
			var remoteSubfolderIDsToAdd = new HashSet<int>(remoteSubfolderIDs.Except(localSubfolderIDs));

			IEnumerable<IStudioProjectFolder> localSubfoldersToDelete =
				GetFirstLevelOf(local.ID).OfType<IStudioProjectFolder>().Where(folder => localSubfolderIDsToDelete.Contains(folder.ID));

			// The list is materialized before any removal starts, so the deferred Where does not
			// run over a repository that is being changed.
			List<IStudioProjectFolder> localSubfolderList = localSubfoldersToDelete.ToList();

			////////////////////
			//   File Stuff   //
			////////////////////

			var remoteFileIDs = new HashSet<int>(collaborationResponse.ProjectFiles.Select(p => p.ID));
			var localFileIDs = new HashSet<int>(local.FileIds);

			var localFileIDsToDelete = new HashSet<int>(localFileIDs.Except(remoteFileIDs));
			var remoteFileIDsToAdd = new HashSet<int>(remoteFileIDs.Except(localFileIDs));

			IEnumerable<IStudioProjectFile> localFilesToDelete =
				GetFirstLevelOf(local.ID).OfType<IStudioProjectFile>().Where(file => localFileIDsToDelete.Contains(file.ID));

			List<IStudioProjectFile> localFileList = localFilesToDelete.ToList();

			IEnumerable<ProjectFile> remoteFilesToAdd = collaborationResponse.ProjectFiles.Where(p => remoteFileIDsToAdd.Contains(p.ID));
			IEnumerable<ProjectFile> remoteFilesToUpdate = collaborationResponse.ProjectFiles.Where(p => !remoteFileIDsToAdd.Contains(p.ID));


			////////////////////////////////////
			// Alright, get things done. (3)  //
			////////////////////////////////////

			// Delete folders
			BatchRemoveFoldersFromHierarchy(local, localSubfolderList);

			Raise(BatchUpdateHierarchyStartEvent, new EventArgs());

			// Add new folders. Update existing ones too
			foreach (ProjectFolder remoteSubfolder in collaborationResponse.ProjectFolders)
			{
				if (remoteSubfolderIDsToAdd.Contains(remoteSubfolder.ID))
				{
					// If it is added, we add everything way down.
					AddFolderToHierarchyRecursively(local, remoteSubfolder, showByForce);
				}
				else if (recursive)
				{
					UpdateProjectFolderRecursive(local, remoteSubfolder, showByForce);
				}
				else
				{
					// In non-recursive mode an existing subfolder gets only its own properties
					// refreshed. Its children are left as they are until that folder is refreshed
					// itself.
					UpdateFolderInHierarchy(FindFolderByID(remoteSubfolder.ID), remoteSubfolder);
				}
			}

			Raise(BatchUpdateHierarchyEndEvent, new EventArgs());

			// Delete files
			BatchRemoveFileFromHierarchy(local, localFileList);

			// Add new files
			BatchAddFileToHierarchy(local, remoteFilesToAdd, showByForce);

			// Update existing files
			BatchUpdateFileInHierarchy(local, remoteFilesToUpdate);

			// Always returns true. Failures surface as exceptions from the web service.
			return true;
		}

		public IStudioProjectFolder AddFolderToFolder(
			string newFolderName,
			IStudioProjectFolder parent )
		{
			try
			{
				int newFolderID = m_oStudioWebService.CreateProjectFolder(PublicID, parent.ID, newFolderName);

				// Pull the same folder from remote and parse it so that we're sure this folder matches what's remotely stored.
				MirilixCollaborationResponse data = m_oStudioWebService.GetProjectItemInfo(PublicID, newFolderID);
				IStudioProjectFolder local = AddFolderToHierarchy(parent, data.ProjectFolders[0], true);

				return local;
			}
			catch(LegacyStudioException e)
			{
				//RONIN-1034: Port enhanced error messages we can only get from the meteor app to the standalone app
				OverridePathTooLongExeption(e, newFolderName, newFolderName);
				throw;
			}
		}

		/// <summary>
		/// Creates the file object, uploads the content, and only then refreshes its metadata,
		/// copies the source into the project cache, and adds the file to the hierarchy. A failed
		/// upload returns null, and nothing is added.
		/// </summary>
		public IStudioProjectFile AddFileToFolder(
			string sourcePath,
			string fileName,
			IStudioProjectFolder folder )
		{
			try
			{
				IStudioProjectFile projectFile = CreateFile(folder.ID, fileName);

				var oFactory = new Services.OperationFactory();
				var uploadOperation = oFactory.GetUploadOperation(projectFile, m_oStudioWebService);

				uploadOperation.UploadProgressEvent += UploadProgressEvent;

				bool success = uploadOperation.Upload(sourcePath);
				if ( success == false )
					return null;

				// Get the remote size of the file to udpate the local cached copy. We do this before the copy so that the user
				// does not see a CRC mismatch (this is for our own accounting to keep the pending change metadata kosher!)
				UpdateProjectFileInfo(projectFile);
				IStudioProjectFileSystem fileSystem = GetFileSystem();
				fileSystem.ReplaceProjectCopyWithSpecifiedPath(projectFile, sourcePath);
				AddFileToHierarchy(folder, projectFile, true);
				return projectFile;
			}
			catch( LegacyStudioException e )
			{
				//RONIN-1034: Port enhanced error messages we can only get from the meteor app to the standalone app
				OverridePathTooLongExeption(e, sourcePath, Path.GetFileName(sourcePath));
				throw;
			}
		}


		/// <summary>
		/// RONIN-1034: Port enhanced error messages we can only get from the meteor app to the standalone app
		/// Replaces the error message about paths being too long with a more verbose
		/// error message that helps the user understand that it is the full source/destination path that is too long
		/// </summary>
		/// <param name="e"></param>
		/// <param name="pPath"></param>
		/// <param name="pName"></param>
		private void OverridePathTooLongExeption(LegacyStudioException e, string pPath, string pName)
		{
			//New format for an enhanced error message
			int errorCode = e.ErrorCode;
			// Only error code 30002 is rewritten with a message that names the full path. Any
			// other code returns normally, and the caller rethrows the original exception.
			if (errorCode == 30002)
			{
				var errMsg = string.Format(Studio.Client.Properties.Resources.ErrDestinationPathIsTooLongForX, pPath, pName);
				throw new LegacyStudioException(e.ErrorCode, errMsg, e);
			}
		}

		/// <summary>
		/// Renames a folder on the server and keeps any local working copy in step.
		/// RenamedFolderEvent is raised with old and new URIs so listeners can remap open items. On
		/// failure, a final event maps back to the current URI, and then the exception is rethrown.
		/// </summary>
		public bool RenameFolder(
			IStudioProjectFolder pFolder,
			string pName )
		{
			string oldURI = GetURIFor(pFolder);
			IStudioProjectFileSystem oFileSystem = GetFileSystem();
			string localCopyPath = oFileSystem.GetWorkingCopyPathFor( pFolder );

			// Perform the rename locally
			// Only if it exists locally, obviously. But if it doesn't, we will need to 
			// propagate that to the local hierarchy so that it reflects that.
			if ( Directory.Exists( localCopyPath ) )
			{
				string oldName = pFolder.Name;
				// The local directory is first moved to a temporary name. The URI is precomputed
				// from that name so listeners can follow the folder before the server call ends.
				string oldTempPath = oFileSystem.BeginRenameFolder( localCopyPath );
				string modifiedFolderName = Path.GetFileName( oldTempPath );

				// Replace the path with new folder name for URI generation
				var oldURL = new Uri( oldURI );
				// Uri.Segments keep their trailing slashes ("/", "a/", "b"), so these are stripped
				// before the last segment is replaced and the path is rejoined.
				string[] segments = oldURL.Segments.Select(p => p.Replace( "/", string.Empty )).ToArray();
				int relevantIndex = segments.Count() - 1;
				segments[relevantIndex] = modifiedFolderName;

				var newURL = new UriBuilder(oldURL);
				newURL.Path = string.Join( "/", segments );

				string modifiedURI = newURL.ToString();

				// Raise event now that we have the future URI precalculated (fire-and-forget)
				Raise(RenamedFolderEvent, new RenamedFolderEventArgs(oldURI, modifiedURI, pFolder ));

				// Raise event when remote procedure is done. (Can raise errors)
				try
				{
					m_oStudioWebService.RenameProjectItem(PublicID, pFolder.ID, pName);
					UpdateProjectFolderInfo(pFolder);

					oFileSystem.EndRenameFolder(oldTempPath, pName);
					string updatedURI = GetURIFor(pFolder);
					Raise(RenamedFolderEvent, new RenamedFolderEventArgs(modifiedURI, updatedURI, pFolder));
				}
				catch
				{
					// Restore file to old URI and raise event again
					oFileSystem.EndRenameFolder(oldTempPath, oldName);
					string oldCacheURI = GetURIFor(pFolder);

					Raise(RenamedFolderEvent, new RenamedFolderEventArgs(modifiedURI, oldCacheURI, pFolder));

					// Propegate to caller
					throw;
				}

				// Reached only on success, because the catch always rethrows. It re-syncs the
				// whole subtree so that children pick up paths under the new name.
				RefreshFolderContents(pFolder, false, true);
			}
			else
			{
				// No local footprint? Good. Just perform the operation and let the app figure it out.

				// Raise event when remote procedure is done. (Can raise errors)
				try
				{
					m_oStudioWebService.RenameProjectItem(PublicID, pFolder.ID, pName);
					UpdateProjectFolderInfo(pFolder);
					string updatedURI = GetURIFor(pFolder);
					Raise(RenamedFolderEvent, new RenamedFolderEventArgs(oldURI, updatedURI, pFolder));
				}
				catch
				{
					string oldCacheURI = GetURIFor(pFolder);
					Raise(RenamedFolderEvent, new RenamedFolderEventArgs(oldURI, oldCacheURI, pFolder));

					// Propegate to caller
					throw;
				}
			}

			return true;
		}

		/// <summary>
		/// The server rename happens first. The new local path can only be computed after
		/// UpdateProjectFileInfo has loaded the new name. If the server call throws, nothing local
		/// is touched.
		/// </summary>
		public bool RenameFile(
			IStudioProjectFile pFile,
			string pName )
		{
			IStudioProjectFileSystem oFileSystem = GetFileSystem();
			var oldName = pFile.Name;
			string oldPath = oFileSystem.GetProjectCopyPathFor( pFile );

			m_oStudioWebService.RenameProjectItem( PublicID, pFile.ID, pName );
			UpdateProjectFileInfo( pFile );

			string newPath = oFileSystem.GetProjectCopyPathFor( pFile );

			if ( File.Exists( oldPath ) )
			{
				oFileSystem.RenameFile( oldPath, newPath );
				oFileSystem.ApplyProjectCopyFileAttributesTo( newPath );
			}

			Raise(
				RenamedFileEvent,
				new RenamedFileEventArgs( oldName, pFile ) );
			
			return true;
		}

		/// <summary>
		/// Checks the file out on the server. On failure it tries to resync project info and then
		/// rethrows. In both cases it refreshes the file's metadata and availability.
		/// CheckedOutFileEvent is raised only on success.
		/// </summary>
		public void CheckOut(IStudioProjectFile pProjectFile, int pCRCOverride)
		{
			try
			{
				m_oStudioWebService.CheckOutProjectItem(PublicID, pProjectFile.ID);
			}
			catch
			{
				// We tried. Oh well.
				try
				{
					UpdateProjectInfo();
				}
				catch
				{
				}

				throw;
			}
			finally
			{
				// We need to check the size of the file remotely (Since we just got a copy).
				// We can do that here because Studio will see we just made a local copy and
				// don't look for one again. Jump to the new size and move on.
				try
				{
					UpdateProjectFileInfo( pProjectFile );
				}
				catch
				{
					// We tried. Oh well.
				}

				pProjectFile.ForceAvailabilityCheck();
			}

			Raise(
				CheckedOutFileEvent,
				new CheckedOutFileEventArgs( pProjectFile, pCRCOverride ));
		}

		/// <summary>
		/// Uploads the working copy as a new revision. A false result from CheckIn is turned into
		/// OperationCanceledException, which then takes the same resync-and-rethrow path as any
		/// other failure.
		/// </summary>
		public void CheckIn(IStudioProjectFile pProjectFile, string pComment, bool? pIsMajor)
		{
			try
			{
				var oFactory = new Services.OperationFactory();
				var checkInOperation = oFactory.GetCheckInOperation(pProjectFile, m_oStudioWebService);

				checkInOperation.CheckInProgressEvent += CheckInProgressEvent;

				IStudioProjectFileSystem fileSystem = GetFileSystem();
				string commitPath = fileSystem.GetWorkingCopyPathFor( pProjectFile );

				var success = checkInOperation.CheckIn( pComment, commitPath, pIsMajor );
				if ( success )
				{
					Raise(
						CheckedInFileEvent,
						new CheckedInFileEventArgs(pProjectFile));
				}
				else
				{
					throw new System.OperationCanceledException();
				}
			}
			catch
			{
				// We tried. Oh well.
				try
				{
					UpdateProjectInfo();
				}
				catch
				{
				}

				throw;
			}
			finally
			{
				try
				{
					UpdateProjectFileInfo(pProjectFile);
				}
				catch
				{
					// We tried. Oh well.
				}

				pProjectFile.ForceAvailabilityCheck();
			}
		}

		public void UndoCheckOut(IStudioProjectFile pProjectFile)
		{
			try
			{
				m_oStudioWebService.UndoCheckOut(PublicID, pProjectFile.ID);

				Raise(
					UndoCheckOutFileEvent,
					new UndoCheckOutFileEventArgs(pProjectFile));
			}
			catch
			{
				// We tried. Oh well.
				try
				{
					UpdateProjectInfo();
				}
				catch
				{
				}

				throw;
			}
			finally
			{
				// We need to check the size of the file remotely (Since we just got a copy).
				// We can do that here because Studio will see we just made a local copy and
				// don't look for one again. Jump to the new size and move on.
				try
				{
					UpdateProjectFileInfo(pProjectFile);
				}
				catch
				{
					// We tried. Oh well.
				}

				pProjectFile.ForceAvailabilityCheck();
			}
		}

		public event EventHandler<EditOfflineRequestedEventArgs> EditOfflineRequestedEvent;

		public event EventHandler<DiscardChangesRequestedEventArgs> DiscardChangesRequestedEvent;

		public void UpdateProjectFolderInfo(IStudioProjectFolder pProjectFolder)
		{
			// ID 0 is the project root, which GetProjectItemInfo is not asked for. The root's name
			// is set from the project in UpdateProjectInfo instead.
			if(pProjectFolder.ID != 0)
			{
				MirilixCollaborationResponse data = m_oStudioWebService.GetProjectItemInfo(PublicID, pProjectFolder.ID);
				UpdateFolderInHierarchy(pProjectFolder, data.ProjectFolders[0]);
			}
		}

		/// <summary>
		/// Refreshes one file from the server. A DisconnectedException is swallowed so the
		/// heartbeat can retry later. Any other error triggers a best-effort refresh of the parent
		/// folder, and the original error is then rethrown.
		/// </summary>
		public void UpdateProjectFileInfo(IStudioProjectFile pProjectFile)
		{
			try
			{
				MirilixCollaborationResponse data = m_oStudioWebService.GetProjectItemInfo(PublicID, pProjectFile.ID);
				UpdateFileInHierarchy(pProjectFile, data.ProjectFiles[0]);
				pProjectFile.ForceAvailabilityCheck();
			}
			catch(DisconnectedException)
			{
				//Changes queued to later time where we can reconnect
				//App will try to revalidate the information during it normal heartbeat operations
			}
			catch
			{
				// If we fail here it is because we don't have it locally, we don't have it remotely (it was renamed most likely)
				// or we got another error as it was probably deleted or renamed remotely. Let's ask the parent to refresh his
				// contents.
				try
				{
					IStudioProjectFolder parent = FindFolderByID(pProjectFile.ParentFolderID);
					// A null parent makes RefreshFolderContents fall back to the root folder.
					RefreshFolderContents( parent, false );
				}
				catch
				{

				}

				throw;
			}
		}

		/// <summary>
		/// Reloads project properties and the current user's privileges, then renames the root
		/// folder to match the project. It assumes the root folder (ID 0) is already in the
		/// repository.
		/// </summary>
		public bool UpdateProjectInfo()
		{
			MirilixCollaborationResponse data = m_oStudioWebService.GetProjectInfo(PublicID);
			UpdatePropertiesFrom(data.Projects[0]);

			MirilixCollaborationResponse permissionsRes = m_oStudioWebService.GetProjectPrivileges( PublicID );
			Privileges.UpdatePropertiesFrom( permissionsRes.UserPermissions[0] );

			// The owner always gets FullControl locally, whatever the server privileges hold. The
			// email match ignores case.
			if(string.Equals(Email, OwnerEmail, StringComparison.CurrentCultureIgnoreCase))
			{
				Privileges.FullControl = true;
			}

			IStudioProjectFolder projectRoot = FindFolderByID( 0 );
			projectRoot.SetName( Name );

			Raise(
				UpdatedProjectEvent,
				new UpdatedProjectEventArgs( this ) );

			return true;
		}

		/// <summary>
		/// The last entry in the server list is placed first and marked with true. The remaining
		/// entries follow in server order. For example, with [r1, r2, r3] the result is r3(true),
		/// r1, r2.
		/// </summary>
		public IEnumerable<IProjectFileRevision> GetProjectItemHistoryByID(IStudioProjectFile targetFile)
		{
			var projectHistory = new List<IProjectFileRevision>();
			MirilixCollaborationResponse data = m_oStudioWebService.GetProjectItemHistory(PublicID, targetFile.ID);

			ProjectItemHistory first = data.ProjectItemHistories.LastOrDefault();
			if(first != null)
			{
				projectHistory.Add(new ProjectFileRevision(first, targetFile, true));
				// The entry is removed from the response list itself so that it does not appear
				// twice in the AddRange below.
				data.ProjectItemHistories.Remove(first);
			}

			projectHistory.AddRange(
				data.ProjectItemHistories
					.Select(p => new ProjectFileRevision(p, targetFile, false)));

			return projectHistory;
		}

		public bool DeleteFile(IStudioProjectFile pProjectFile)
		{
			m_oStudioWebService.DeleteProjectItem( PublicID, pProjectFile.ID );
			IStudioProjectFolder parent = FindParentOf( pProjectFile.ID );
			RemoveFileFromHierarchy( parent, pProjectFile );

			IStudioProjectFileSystem oFileSystem = GetFileSystem();
			oFileSystem.DeleteProjectFile( pProjectFile );

			return true;
		}

		public bool DeleteFolder( IStudioProjectFolder pFolder )
		{
			m_oStudioWebService.DeleteProjectItem( PublicID, pFolder.ID );
			IStudioProjectFolder parent = FindParentOf( pFolder.ID );
			RemoveFolderFromHierarchy( parent, pFolder );
			return true;
		}

		/// <summary>
		/// Assumes the response holds exactly one ProjectPermissions entry, and reads index 0.
		/// Dictionary.Add throws if two units compare equal, for example on duplicate names,
		/// depending on how OrganizationUnit defines equality.
		/// </summary>
		public Dictionary<OrganizationUnit, object> GetProjectPermissions()
		{
			var res = m_oStudioWebService.GetProjectPermissions(PublicID);

			var data = new Dictionary<OrganizationUnit, object>();

			//EveryBody has permissions
			var everyBody = new OrganizationUnit();
			everyBody.Name = Resources.StrEveryone;
			everyBody.Type = OrganizationUnitType.ProjectGroup;
			everyBody.State = UIState.Clean;

			var defaultPermissions = new RootProjectPermissionsDTO();

			//Everybody's Permisions
			foreach (Permission perm in res.ProjectPermissions[0].Permissions)
			{
				var everybodyType = (ProjectPermissionType)perm.Type;
				defaultPermissions.Update(everybodyType, perm.Allow);
			}
			data.Add(everyBody, defaultPermissions);

			//Get Groups Permissions
			foreach (GroupPermissions group in res.ProjectPermissions[0].GroupPermissions)
			{
				var currentGroup = new OrganizationUnit()
				{
					Name = group.Name,
					Type = OrganizationUnitType.Group,
					State = UIState.Clean
				};

				var permissions = new ProjectPermissionsDTO();
				foreach (Permission permission in @group.Permissions)
				{

					//we need to know which permissions have been granted/denied
					var type = (ProjectPermissionType)permission.Type;
					permissions.Update(type, permission.Allow);
				}

				data.Add(currentGroup, permissions);
			}

			//Get Users with explicit Permissions
			foreach (UserPermissions user in res.ProjectPermissions[0].UserPermissions)
			{
				var currentUser = new OrganizationUnit()
				{
					Name = user.Email,
					Type = OrganizationUnitType.User,
					State = UIState.Clean
				};

				var permissions = new ProjectPermissionsDTO();
				foreach (Permission permission in user.Permissions)
				{
					var type = (ProjectPermissionType)permission.Type;
					permissions.Update(type, permission.Allow);
				}

				data.Add(currentUser, permissions);
			}

			return data;
		}

		/// <summary>
		/// Refreshes the root's direct children first, so that the permission tree has folder
		/// objects to hang settings on. Deeper levels are loaded lazily as they are expanded.
		/// </summary>
		public Dictionary<OrganizationUnit, object> GetProjectFolderPermissions()
		{
			RefreshFolderContents(FindFolderByID(0), false);
			SDK.Data.ProjectFolderPermissions res = m_oStudioWebService.GetProjectFolderPermissions(PublicID);

			//Check to see if this folder has permission settings
			var everyBody = new OrganizationUnit
			{
				Name = Resources.StrEveryone,
				Type = OrganizationUnitType.ProjectGroup,
				State = UIState.Clean
			};

			var data = new Dictionary<OrganizationUnit, object>();
			object customerPermissions = BuildCustomPermissionObject(res.FolderPermissions, true);
			data.Add(everyBody, customerPermissions);

			//Users
			foreach (UserFolderPermissions user in res.UserFolderPermissions)
			{
				var currentUser = new OrganizationUnit
				{
					Name = user.Email,
					Type = OrganizationUnitType.User,
					State = UIState.Clean
				};

				object userPermissions = BuildCustomPermissionObject(user.FolderPermissions, false);
				data.Add(currentUser, userPermissions);
			}

			//Groups
			foreach (GroupFolderPermissions group in res.GroupFolderPermissions)
			{
				var currentGroup = new OrganizationUnit
				{
					Name = group.Name,
					Type = OrganizationUnitType.Group,
					State = UIState.Clean
				};

				object groupPermissions = BuildCustomPermissionObject(group.FolderPermissions, false);
				
				data.Add(currentGroup, groupPermissions);
			}

			return data;
		}

		/// <summary>
		/// This will generate an IEnumerable that contains all the folders in the project.
		/// This is done so because we do not pull permissions settings for folders across all sub levels in one service call and
		/// if a user expands a folder three, six, or eight levels deep we would not be able to display the proper permission settings
		/// for that folder if we did not have an object that represented it.
		/// 
		/// NOTE: This only generate folder "Permission Settings" and it will not pull any other settings for any other folders.
		/// It cannot because different users/groups could have different sub folder permissions.
		/// </summary>
		/// <param name="pPermissions"></param>
		/// <returns></returns>
		public object BuildCustomPermissionObject(List<FolderPermission> pPermissions, bool pProjectWide)
		{
			return BuildProjectPermissions(pPermissions, FindFolderByID(0), pProjectWide);
		}

		private ProjectFolderPermissions BuildProjectPermissions(List<FolderPermission> pFolderPermissions, IStudioProjectFolder folder, bool pProjectWide)
		{
			var permissions = new ProjectFolderPermissions();

			FolderPermission perm = pFolderPermissions.FirstOrDefault(a => a.FolderID == folder.ID);
			ProjectFolderPermissions.ProjectFolderPermissionSetting setting;

			if (pProjectWide)
			{
				//by default project wide permission settings are set to Allow
				ProjectFolderPermissions.FolderPermissionSettings? inheritedSetting = ((perm != null) ? (ProjectFolderPermissions.FolderPermissionSettings)perm.Permission : ProjectFolderPermissions.FolderPermissionSettings.ReadWriteDelete);

				setting = new ProjectFolderPermissions.RootProjectWideFolderPermissionSetting()
				{
					Name = Resources.StrProjectRoot,
					DefaultValue = inheritedSetting.Value,
					ProjectFolderID = folder.ID
				};

			}
			else
			{
				//by default User/Group need to "Inherit" from the Project Wide Settings
				ProjectFolderPermissions.FolderPermissionSettings? inheritedSetting = ((perm != null) ? (ProjectFolderPermissions.FolderPermissionSettings)perm.Permission : ProjectFolderPermissions.FolderPermissionSettings.Inherit);

				setting = new ProjectFolderPermissions.RootUserOrGroupProjectFolderPermissionSetting()
				{
					Name = Resources.StrProjectRoot,
					DefaultValue = inheritedSetting.Value,
					ProjectFolderID = folder.ID
				};
			}

			permissions.RootFolder = new ProjectFolderPermissions.ProjectFolderPermission {Permission = setting };

			var rootSubFolders = new List<ProjectFolderPermissions.ProjectFolderPermission>();

			rootSubFolders.AddRange(
				folder.FolderIds.Select(
					folderID =>
					{
						IStudioProjectFolder x = FindFolderByID(folderID);
						return BuildFolderPermission(pFolderPermissions, x);
					}));

			// The list is captured once at build time. Subfolders added to the root afterwards do
			// not appear in this object.
			permissions.RootFolder.SubFolders = () => rootSubFolders;

			return permissions;
		}

		private ProjectFolderPermissions.ProjectFolderPermission BuildFolderPermission(List<FolderPermission> pFolderPermissions, IStudioProjectFolder folder)
		{
			FolderPermission perm = pFolderPermissions.FirstOrDefault(a => a.FolderID == folder.ID);
			ProjectFolderPermissions.FolderPermissionSettings? defaultSetting = ((perm != null) ? (ProjectFolderPermissions.FolderPermissionSettings)perm.Permission : ProjectFolderPermissions.FolderPermissionSettings.Inherit);

			var setting = new ProjectFolderPermissions.ProjectFolderPermissionSetting
			{
				Name = folder.Name,
				DefaultValue = defaultSetting.Value,
				ProjectFolderID = folder.ID
			};

			var folderPermission = new ProjectFolderPermissions.ProjectFolderPermission { Permission = setting };
			folderPermission.SubFolders = () =>
			{
				// A folder with no known children may simply not have been loaded yet, so it is
				// refreshed once. A folder that is truly empty on the server is refreshed only on
				// the first expansion, because Refreshed then stays true.
				if (!folderPermission.Refreshed && folder.FolderIds.Count == 0 && folder.FileIds.Count ==0)
				{
					//if this folder has no child's and hasn't been refresh then refresh it and update folderPermission state
					folder.Project.RefreshFolderContents(folder, false);
					folderPermission.Refreshed = true;
				}

				var toReturn = new List<ProjectFolderPermissions.ProjectFolderPermission>();

				toReturn.AddRange(
				folder.FolderIds.Select(
					folderID =>
					{
						IStudioProjectFolder x = FindFolderByID(folderID);
						return BuildFolderPermission(pFolderPermissions, x);
					}));

				//Now that we have cached the sub folders, don't execute this part anymore.
				folderPermission.SubFolders = () => toReturn;
				return toReturn;
			};

			return folderPermission;
		}

		public List<OrganizationUnit> GetProjectOrganization()
		{
			var organization = new List<OrganizationUnit>();

			//Get Groups
			var response = m_oStudioWebService.GetProjectGroups(PublicID);
			var groups = new List<OrganizationUnit>();

			foreach(GroupNode group in response.Groups)
			{
				var aGroup = new OrganizationUnit();
				aGroup.Name = group.Name;
				aGroup.Type = OrganizationUnitType.Group;
				aGroup.State = UIState.Clean;
				groups.Add(aGroup);
			}
			organization.AddRange(groups);

			//Get Users
			response = m_oStudioWebService.GetProjectMembers(PublicID);
			var members = new List<OrganizationUnit>();
			foreach(User member in response.ProjectMembers)
			{
				var aMember = new OrganizationUnit();
				aMember.Name = member.Email;
				aMember.Type = OrganizationUnitType.User;
				aMember.State = UIState.Clean;
				members.Add(aMember);
			}
			organization.AddRange( members );

			return organization;
		}

		public Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships()
		{

			var res = m_oStudioWebService.GetProjectGroups(PublicID);

			//get a list of all the groups
			var groups = new List<OrganizationUnit>();
			var pairs = new Dictionary<OrganizationUnit, List<OrganizationUnit>>();

			foreach (GroupNode group in res.Groups)
			{
				var toAdd = new OrganizationUnit();
				toAdd.Name = group.Name;
				toAdd.Type = OrganizationUnitType.Group;
				toAdd.State = UIState.Clean;
				groups.Add(toAdd);
			}


			foreach (OrganizationUnit group in groups)
			{
				List<OrganizationUnit> groupMembers =  GetGroupMembers(group);
				pairs.Add(group, groupMembers);
			}

			return pairs;
		}

		public List<OrganizationUnit> GetGroupMembers(OrganizationUnit pGroup)
		{
			var res = m_oStudioWebService.GetProjectGroupMembers(PublicID, pGroup.Name);

			var membership = new List<OrganizationUnit>();
			foreach (User user in res.Groups[0].GroupMembers)
			{
				var toAdd = new OrganizationUnit();
				toAdd.Name = user.Email;
				toAdd.Type = OrganizationUnitType.User;
				toAdd.State = UIState.Clean;
				membership.Add(toAdd);
			}

			return membership;
		}

		public bool UpdateStatistics()
		{
			var res = m_oStudioWebService.GetProjectStatistics(PublicID);

			ProjectStatisticsDTO stats = Statistics;
			// A missing or zero MaxBytes means there is no quota. Null counts fall back to 0.
			stats.ProjectHasStorageQuota = (res.Projects[0].MaxBytes != null)
			                               && (res.Projects[0].MaxBytes.Value != 0);
			stats.TotalFilesInProject = res.Projects[0].FileCount ?? 0;
			stats.TotalFoldersInProject = res.Projects[0].FolderCount ?? 0;
			stats.TotalMembersInProject = res.Projects[0].UserCount ?? 0;
			stats.TotalDiskSpaceUsedInProject = res.Projects[0].TotalBytes ?? 0;
			stats.DiskSpaceCapacityInProject = res.Projects[0].MaxBytes ?? 0;
			stats.AccountHasStorageQuota = false;

			return true;
		}

		public bool RenameProject(string pNewName)
		{
			m_oStudioWebService.RenameProject( PublicID, pNewName );
			UpdateProjectInfo();
			return true;
		}

		public List<StudioSessionRestrictedAttendee> GetRestrictedUsers()
		{
			var users = new List<StudioSessionRestrictedAttendee>();
			var res = m_oStudioWebService.GetProjectUserAccessSettings(PublicID);

			foreach (UserAccessSetting user in res.UserAccessSettings)
			{
				var restricted = new StudioSessionRestrictedAttendee
				{
				    Name = user.UserEmail,
				    State = UIState.Clean,
				    Type = OrganizationUnitType.RestrictedUser
				};

			    switch (user.Status)
			    {
			        case RestrictedUserStatus.Allow:
                        restricted.Access = RestrictedStatusEnum.Allow;
			            break;
					case RestrictedUserStatus.Deny:
                        restricted.Access = RestrictedStatusEnum.Deny;
			            break;
					case RestrictedUserStatus.Pending:
                        restricted.Access = RestrictedStatusEnum.Pending;
			            break;
			        case RestrictedUserStatus.Unknown:
                        restricted.Access = RestrictedStatusEnum.NOT_FOUND;
			            break;
			    }

				users.Add(restricted);
			}

			return users;
		}

		public bool UpdateUserAccess(string pUserEmail, int pStatus)
		{
			m_oStudioWebService.UpdateUserAccess(this.PublicID, pUserEmail, pStatus);
			return true;
		}

		public bool UpdateProjectSettings()
		{
			m_oStudioWebService.UpdateProjectSettings(PublicID, (int)AccessControlMode, EmailNotifications);
			Raise(UpdatedProjectEvent,
				new UpdatedProjectEventArgs(this)
				);

			return true;
		}

		public bool SendProjectInvite(string pInviteeEmail, string pMessage)
		{
			m_oStudioWebService.InviteToProject(PublicID, pInviteeEmail, pMessage);

			return true;
		}

		/// <summary>
		/// Only the server is changed here. The local hierarchy is left for a later refresh to pick
		/// up the move.
		/// </summary>
		public bool MoveFileToFolder(
			string pFromFileName,
			int pFromFileID,
			int pToFolderID)
		{
			m_oStudioWebService.MoveProjectSubtree(PublicID, pFromFileID, pToFolderID, pFromFileName);
			return true;
		}

		public bool MoveFolderToFolder(
			string pFromFolderName,
			int pFromFolderID,
			int pToFolderID)
		{
			m_oStudioWebService.MoveProjectSubtree(PublicID, pFromFolderID, pToFolderID, pFromFolderName);
			return true;
		}

		public bool CopyFileToFolder(string pFromFileName, int pFromFileID, int pToFolderID)
		{
			int newFileID = m_oStudioWebService.CopyProjectFile(PublicID, pFromFileID, pToFolderID, pFromFileName);

			// Pull the same folder from remote and parse it so that we're sure this folder matches what's remotely stored.
			MirilixCollaborationResponse data = m_oStudioWebService.GetProjectItemInfo(PublicID, newFileID);
			// If the target folder is not loaded, FindFolderByID returns null and
			// AddFileToHierarchy throws after the server copy has already succeeded.
			AddFileToHierarchy(FindFolderByID(pToFolderID), data.ProjectFiles[0], true);

			return true;
		}

		/// <summary>
		/// A very handy method of retrieving a folder given a path in the hierarchy. This method will only work relative to the root of the project.
		/// For example, if you want to locate "MyProject/Project Files/My Important Project Folder", your arguments should be:
		/// "/Project Files/My Important Project Folder"
		/// </summary>
		public IStudioProjectFolder LoadProjectFolderByPath(string pProjectPartialPath)
		{
			// Every failure, including a server lookup that finds no item, is turned into a null
			// result.
			try
			{
				//Lets remove the last / for those folders that were retrieved from the server
				// Studio paths will never end in "/"
				pProjectPartialPath = pProjectPartialPath.TrimEnd(new[] { '/' });
				
				//We know that the Server's API will map a path with an empty term as the
				//path for the root of a Project. Therefore, if this path is empty, it's probably
				//the root of the project and we should update this accordingly.
				if (string.IsNullOrEmpty(pProjectPartialPath))
				{
					pProjectPartialPath = "/";
				}

				//Let's see if we have a folder with this path locally
				var crawler = m_oRepository.DepthFirstTraversal(0).ToList();
				foreach (IStudioProjectFolder folder in crawler.OfType<IStudioProjectFolder>())
				{
					if (folder.Path.Equals(pProjectPartialPath, System.StringComparison.OrdinalIgnoreCase))
					{
						//Found it.
						return folder;
					}
				}

				//We don't have a local folder with this path, see if we can get it from the server.
				int projectItemID = m_oStudioWebService.GetProjectItemIDFromPath(PublicID, pProjectPartialPath);
				return LoadProjectFolderByID(projectItemID);
			}
			catch
			{
				// We probably didn't find this folder in the hierarchy
				return null;
			}
		}

		/// <summary>
		/// Returns the cached folder after a synchronous info refresh, or fetches it remotely. A
		/// fetched folder whose parent is not loaded is stored without being linked into a parent.
		/// </summary>
		public IStudioProjectFolder LoadProjectFolderByID(int projectFolderID, bool showByForce = false)
		{
			IStudioProjectFolder local = FindFolderByID(projectFolderID);
			if (local == null)
			{
				// We have not pulled this folder before. Fetch it remotely, parse it locally.
				MirilixCollaborationResponse data = m_oStudioWebService.GetProjectItemInfo(PublicID, projectFolderID);
				ProjectFolder remote = data.ProjectFolders[0];
				local = CreateFolder();
				local.UpdatePropertiesFrom(remote);

				IStudioProjectFolder parentLocal = FindFolderByID(local.ParentFolderID);
				if (parentLocal != null)
				{
					AddFolderToHierarchy(parentLocal, local, showByForce);
				}
				else
				{
					Add(local);
				}

				return local;
			}

			// We have this folder. Update it (Async), then hand it off.
			UpdateProjectFolderInfo(local);

			return local;
		}

		public virtual IStudioProjectFile LoadProjectFileByPath(string path)
		{
			try
			{
				//Let's see if we have a file with this path locally
				var crawler = m_oRepository.DepthFirstTraversal(0).ToList();
				foreach (IStudioProjectFile file in crawler.OfType<IStudioProjectFile>())
				{
					if (file.Path.Equals(path, System.StringComparison.OrdinalIgnoreCase))
					{
						//Found it.
						return file;
					}
				}


				//We don't have a local folder with this path, see if we can get it from the server.
				int projectItemID = m_oStudioWebService.GetProjectItemIDFromPath(PublicID, path);
				return LoadProjectFileByID(projectItemID);
			}
			catch
			{


				// We probably didn't find this folder in the hierarchy
				return null;
			}
		}

		/// <summary>
		/// The same as LoadProjectFolderByID, but for files. The refresh in the cached case can
		/// throw through UpdateProjectFileInfo.
		/// </summary>
		public IStudioProjectFile LoadProjectFileByID(int projectFileID)
		{
			IStudioProjectFile local = FindFileByID(projectFileID);
			if (local == null)
			{
				// We have not pulled this file before. Fetch it remotely, parse it locally.
				MirilixCollaborationResponse data = m_oStudioWebService.GetProjectItemInfo(PublicID, projectFileID);
				ProjectFile remote = data.ProjectFiles[0];
				local = CreateFile();
				local.UpdatePropertiesFrom(remote, Email);

				IStudioProjectFolder parentLocal = FindFolderByID(local.ParentFolderID);
				if (parentLocal != null)
				{
					AddFileToHierarchy(parentLocal, local, false);
				}
				else
				{
					Add(local);
				}

				return local;
			}

			// We have this folder. Update it (Async), then hand it off.
			UpdateProjectFileInfo(local);

			return local;
		}

		public void DiscardChanges(IStudioProjectFile targetFile)
		{
			Raise(
				DiscardChangesRequestedEvent,
				new DiscardChangesRequestedEventArgs(targetFile));
		}

		#endregion

		/// <summary>
		/// The delegate is copied into the parameter, so a handler removed after the null check
		/// still gets this invocation instead of the code throwing NullReferenceException.
		/// </summary>
		protected void Raise<T>(EventHandler<T> pEvent, T pArgs) where T : EventArgs
		{
			if (pEvent != null)
			{
				pEvent(this, pArgs);
			}
		}

		public void EditOffline(IStudioProjectFile targetFile)
		{
			Raise(
				EditOfflineRequestedEvent,
				new EditOfflineRequestedEventArgs(targetFile));
		}

		public bool IsFeatureSupported(Feature feature)
		{
			return m_oStudioWebService.IsFeatureSupported(feature);
		}

		public MirilixCollaborationResponse GetAllProjectItems(int targetFolderID)
		{
			return m_oStudioWebService.GetAllProjectItems(PublicID, targetFolderID);
		}

		public bool HasPendingChange(IStudioProjectFile targetFile)
		{
			PendingChangeItemMetadata item = PendingChangesService.GetPendingChange(targetFile.ID);

			return item != null;
		}

		/// <summary>
		/// Assumes a pending change exists. Otherwise item is null and this line throws.
		/// </summary>
		public int GetCRCFromPendingChangeFor(IStudioProjectFile targetFile)
		{
			PendingChangeItemMetadata item = PendingChangesService.GetPendingChange(targetFile.ID);
			return item.OriginalCRC;
		}

		public bool HasRogueEdit(IStudioProjectFile targetFile)
		{
			PendingChangeItemMetadata item = PendingChangesService.GetPendingChange(targetFile.ID);

			if (item == null)
			{
				return false;
			}

			return item.State == PendingChangeState.RogueEdit;
		}


		public bool HasConflictFor(IStudioProjectFile targetFile)
		{
			PendingChangeItemMetadata item = PendingChangesService.GetPendingChange(targetFile.ID);

			if (item == null)
			{
				return false;
			}

			return item.State == PendingChangeState.Conflict;
		}

		public bool HasCompliantEditFor(IStudioProjectFile targetFile)
		{
			PendingChangeItemMetadata item = PendingChangesService.GetPendingChange(targetFile.ID);

			if (item == null)
			{
				return false;
			}

			return item.State == PendingChangeState.CompliantEdit;
		}

		public void StartDetectingConflicts()
		{
			PendingChangesService.StartDetectingConflicts();
		}

		public void StopDetectingConflicts()
		{
			PendingChangesService.StopDetectingConflicts();
		}

		public bool DetectConflictFor(IStudioProjectFile targetFile)
		{
			// We should not be using this method at the base level. A remote version check is needed.

			PendingChangeItemMetadata item = PendingChangesService.GetPendingChange(targetFile.ID);

			if (item == null)
			{
				return false;
			}

			return item.State == PendingChangeState.Conflict;
		}

		public void UpdatePropertiesFrom(Project source)
		{
			m_oProject.UpdatePropertiesFrom(source);
		}

		#region IStudioProject Members

		public string PublicID
		{
			get { return m_oProject.PublicID; }
			set { m_oProject.PublicID = value; }
		}

		public string Hostname
		{
			get { return m_oProject.Hostname; }
		}

		public UserAccessControlMode AccessControlMode
		{
			get { return m_oProject.AccessControlMode; }
			set { m_oProject.AccessControlMode = value; }
		}

		public bool EmailNotifications
		{
			get { return m_oProject.EmailNotifications; }
		}

		public ProjectType Type
		{
			get { return m_oProject.Type; }
		}

		public string Name
		{
			get { return m_oProject.Name; }
			set { m_oProject.Name = value; }
		}

		public DateTime Created
		{
			get { return m_oProject.Created; }
			set { m_oProject.Created = value; }
		}

		public string OwnerEmail
		{
			get { return m_oProject.OwnerEmail; }
			set { m_oProject.OwnerEmail = value; }
		}

		public ProjectPrivileges Privileges
		{
			get { return m_oProject.Privileges; }
		}

		public ProjectStatisticsDTO Statistics
		{
			get { return m_oProject.Statistics; }
		}

		public SDK.Projects.StorageLocationType StorageLocation
		{
			get { return m_oProject.StorageLocation; }
		}

		public Guid Guid
		{
			get { return m_oProject.Guid; }
			set { m_oProject.Guid = value; }
		}


		#endregion

		#region ISProjectFactory Members

		public IStudioProjectFile CreateFile()
		{
			return new StudioProjectFile(this);
		}

		public IStudioProjectFile CreateFile(int pParentFolderID, string pName)
		{
			return new StudioProjectFile(this, pParentFolderID, pName);
		}

		public IStudioProjectFolder CreateFolder()
		{
			return new StudioProjectFolder(this);
		}

		public IStudioProjectFolder CreateRootFolder()
		{
			return new StudioProjectFolder(this, 0);
		}

		#endregion

		public void RestoreRevision( IProjectFileRevision pRevision )
		{
			m_oStudioWebService.RestoreProjectFileVersion( PublicID, pRevision.ID, pRevision.RevisionID );
		}

		#region URI Methods

		public string GetURIFor(IStudioProjectItem targetItem)
		{
			return m_oRepository.GetURIFor(targetItem);
		}

		#endregion

		#region IProjectItemRepository Members

		public bool IsEmpty()
		{
			return m_oRepository.IsEmpty();
		}

		public bool HasItemWithName(Int32 projectItemID, String name)
		{
			return m_oRepository.HasItemWithName(projectItemID, name);
		}

		public bool HasFolderWithName(Int32 projectItemID, String name)
		{
			return m_oRepository.HasFolderWithName(projectItemID, name);
		}

		public bool HasFileWithName(Int32 projectItemID, String name)
		{
			return m_oRepository.HasFileWithName(projectItemID, name);
		}

		public String GetUniqueFileName(Int32 projectItemID, String desiredName)
		{
			return m_oRepository.GetUniqueFileName(projectItemID, desiredName);
		}

		public String GetUniqueFolderName(Int32 projectItemID, String desiredName)
		{
			return m_oRepository.GetUniqueFolderName(projectItemID, desiredName);
		}

		public void Add(IStudioProjectFile item)
		{
			m_oRepository.Add(item);
		}

		public void Add(IStudioProjectFolder item)
		{
			m_oRepository.Add(item);
		}

		public void Remove(IStudioProjectFile item)
		{
			m_oRepository.Remove(item);
		}

		public void Remove(IStudioProjectFolder item)
		{
			m_oRepository.Remove(item);
		}

		public IEnumerable<IStudioProjectItem> GetFirstLevelOf(Int32 projectItemID)
		{
			return m_oRepository.GetFirstLevelOf(projectItemID);
		}

		public IEnumerable<IStudioProjectItem> DepthFirstTraversal(Int32 projectItemID)
		{
			return m_oRepository.DepthFirstTraversal(projectItemID);
		}

		public IEnumerable<IStudioProjectFolder> ParentTraversal(Int32 projectItemID)
		{
			return m_oRepository.ParentTraversal(projectItemID);
		}

		public IStudioProjectFolder FindParentOf(Int32 projectItemID)
		{
			return m_oRepository.FindParentOf(projectItemID);
		}

		public IStudioProjectFolder FindFolderByID(Int32 projectFolderID)
		{
			return m_oRepository.FindFolderByID(projectFolderID);
		}

		public IStudioProjectFile FindFileByID(Int32 projectFileID)
		{
			return m_oRepository.FindFileByID(projectFileID);
		}

		#endregion

		public void QueueForSessionFinalization( IStudioProjectFile pProjectFile )
		{
			m_oProjectFileRefreshQueue.Enqueue( pProjectFile );
		}

		/// <summary>
		/// Drains the queue. Each file is refreshed and finalized, and then a checkout event is
		/// raised with the file's current CRC so the UI shows it as checked out. An exception from
		/// UpdateProjectFileInfo stops the loop and leaves the remaining items queued.
		/// </summary>
		public void FlushSessionFinalizationQueue()
		{
			while( m_oProjectFileRefreshQueue.Any() )
			{
				IStudioProjectFile target = null;
				// TryDequeue can fail if another thread took the item after Any(). The loop then
				// simply checks again.
				if( m_oProjectFileRefreshQueue.TryDequeue( out target ) )
				{
					UpdateProjectFileInfo( target );
					FinalizeProjectSessionFile( target );

					// Fire off a checkout event so that the UI updates immediately for this item.
					if( CheckedOutFileEvent != null )
					{
						CheckedOutFileEvent( this, new CheckedOutFileEventArgs( target, target.CRC ) );
					}
				}
			}
		}

		protected void RaiseProjectLeftEvent(ProjectLeftEventArgs args)
		{
			if (ProjectLeftEvent != null)
			{
				ProjectLeftEvent(this, args);
			}
		}

		protected void RaiseSentFileToSessionEvent(IStudioProjectFile pProjectFile)
		{
			Raise(SentFileToSessionEvent,
				new SentFileToSessionEventArgs(pProjectFile));
		}
	}
}
