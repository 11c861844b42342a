/*
 * ProjectContext wraps one studio project for the studio tab. It forwards the project's own
 * properties to the wrapped IProject, sends file, folder, permission and session operations to the
 * web service, and mirrors the server's folder tree in a local item repository. Changes to that
 * tree go through the hierarchy helpers, which update the parent's FolderIds or FileIds, then the
 * repository, then raise the matching event, so listeners see an item only after it is in place.
 * Each file's local copies live at paths built from a user code, the file ID and a name, and the
 * pending changes service decides whether the working copy or the project copy is active. A second
 * set of explicit members adapts the same object to the studio client's interfaces: they turn
 * client items into this context's items and wrap client handlers in forwarders on the context's
 * own events.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using DradeZa.Util;
using DradeZa;
using System.Threading;
using System.IO;
using Mirilix.Utilities;
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Framework.DocComponents;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Utilities;
using static Mirilix.Framework.Redline;
using Mirilix.Studio.Client;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Services;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using System.Text;
using Mirilix.Windows.Tabs.Studio.Projects.PendingChanges;
using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;
using ProjectPermissionType = Mirilix.Utilities.Collaboration.ProjectPermissionType;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	using IPendingChangesService = Mirilix.Windows.Tabs.Studio.Services.Abstractions.IPendingChangesService;
	using PendingChangesService = Mirilix.Windows.Tabs.Studio.Services.PendingChangesService;
	using UIState = Mirilix.Studio.Client.UIState;
	using IProjectItemRepository = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectItemRepository;
	using ProjectStatisticsDTO = Mirilix.Windows.Tabs.Studio.DataTransferObjects.ProjectStatisticsDTO;
	using SessionDTO = Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionDTO;
	using UpdatedProjectEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UpdatedProjectEventArgs;
	using UndoCheckOutFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UndoCheckOutFileEventArgs;
	using SentFileToSessionEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.SentFileToSessionEventArgs;
	using RenamedFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RenamedFileEventArgs;
	using Session = Mirilix.Studio.Data.ResponseObjects.Session;
	using UserAccessControlMode = Mirilix.Core.Utilities.Collaboration.UserAccessControlMode;
	using DocumentStatus = Mirilix.Core.Utilities.Collaboration.DocumentStatus;
	using RemovedFileFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RemovedFileFromHierarchyEventArgs;
	using ProjectFileOpenedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectFileOpenedEventArgs;
	using ProjectFileClosedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectFileClosedEventArgs;
	using FinalizeProjectSessionFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.FinalizeProjectSessionFileEventArgs;
	using UpdatedProjectFolderEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UpdatedProjectFolderEventArgs;
	using UpdatedProjectFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.UpdatedProjectFileEventArgs;
	using RenamedFolderEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RenamedFolderEventArgs;
	using RemovedFolderFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.RemovedFolderFromHierarchyEventArgs;
	using ProjectLeftEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectLeftEventArgs;
	using ProjectJoinedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectJoinedEventArgs;
	using ProjectFileClosingEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.ProjectFileClosingEventArgs;
	using EditOfflineRequestedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.EditOfflineRequestedEventArgs;
	using DiscardChangesRequestedEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.DiscardChangesRequestedEventArgs;
	using CheckedOutFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckedOutFileEventArgs;
	using CheckedInFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.CheckedInFileEventArgs;
	using BatchUpdatedProjectFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchUpdatedProjectFileEventArgs;
	using BatchRemovedFolderFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchRemovedFolderFromHierarchyEventArgs;
	using BatchRemovedFileFromHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchRemovedFileFromHierarchyEventArgs;
	using BatchAddedFileToHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchAddedFileToHierarchyEventArgs;
	using AddedFolderToHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.AddedFolderToHierarchyEventArgs;
	using AddedFileToHierarchyEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.AddedFileToHierarchyEventArgs;
	using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
	using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
	using RestrictedUserStatus = Mirilix.Core.Utilities.Collaboration.RestrictedUserStatus;
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Holds little state of its own, only the session finalization queue, the lazily made pending
	/// changes service and the client handler map. Project data sits in sourceProject and the
	/// tree's items sit in projectItemRepository, and both are reached through the members below.
	/// </summary>
	public class ProjectContext : IProjectContext, Mirilix.Studio.Client.Projects.IProjectPathProvider
	{
		/// <summary>
		/// Each event is raised through Raise, synchronously on the thread that made the change, so
		/// a handler that throws stops the operation that raised it. The client-facing event forms
		/// near the end of the class attach forwarders to these same fields.
		/// </summary>
		public event Action<ProjectJoinedEventArgs> ProjectJoinedEvent;
		public event Action<ProjectLeftEventArgs> ProjectLeftEvent;
		public event Action<AddedFolderToHierarchyEventArgs> AddedFolderToHierarchyEvent;
		public event Action<RemovedFolderFromHierarchyEventArgs> RemovedFolderFromHierarchyEvent;
		public event Action<BatchRemovedFolderFromHierarchyEventArgs> BatchRemovedFolderFromHierarchyEvent;
		public event Action<AddedFileToHierarchyEventArgs> AddedFileToHierarchyEvent;
		public event Action<BatchAddedFileToHierarchyEventArgs> BatchAddedFileToHierarchyEvent;
		public event Action<RemovedFileFromHierarchyEventArgs> RemovedFileFromHierarchyEvent;
		public event Action<BatchRemovedFileFromHierarchyEventArgs> BatchRemovedFileFromHierarchyEvent;
		public event Action<ProjectFileOpenedEventArgs> ProjectFileOpenedEvent;
		public event Action<FinalizeProjectSessionFileEventArgs> FinalizeProjectSessionFileEvent;
		public event Action<ProjectFileClosingEventArgs> ProjectFileClosingEvent;
		public event Action<ProjectFileClosedEventArgs> ProjectFileClosedEvent;
		public event Action<RenamedFolderEventArgs> RenamedFolderEvent;
		public event Action<RenamedFileEventArgs> RenamedFileEvent;
		public event Action<CheckedOutFileEventArgs> CheckedOutFileEvent;
		public event Action<SentFileToSessionEventArgs> SentFileToSessionEvent;
		public event Action<CheckedInFileEventArgs> CheckedInFileEvent;
		public event Action<UndoCheckOutFileEventArgs> UndoCheckOutFileEvent;
		public event Action<UpdatedProjectEventArgs> UpdatedProjectEvent;
		public event Action<DownloadEventArgs> DownloadProgressEvent;
		public event Action<UploadEventArgs> UploadProgressEvent;
		public event Action<CheckInEventArgs> CheckInProgressEvent;
		public event Action<UpdatedProjectFileEventArgs> UpdatedProjectFileEvent;
		public event Action<BatchUpdatedProjectFileEventArgs> BatchUpdatedProjectFileEvent;
		public event Action<UpdatedProjectFolderEventArgs> UpdatedProjectFolderEvent;
		public event Action<EditOfflineRequestedEventArgs> EditOfflineRequestedEvent;
		public event Action<DiscardChangesRequestedEventArgs> DiscardChangesRequestedEvent;

		/// <summary>
		/// A null target in RefreshFolderContents and the permission trees both start from the
		/// folder with this ID, so the repository must already hold the root before those calls.
		/// </summary>
		private const Int32 RootFolderID = 0;

		private readonly ICredentialsProvider credentialsProvider;
		private readonly IProject sourceProject;
		private readonly IStudioWebService studioWebService;
		private readonly IProjectCopyConversionService projectCopyConversionService;
		private readonly IProjectItemRepository projectItemRepository;
		/// <summary>
		/// Files whose session work is finished later. QueueForSessionFinalization fills it,
		/// possibly from several threads, and FlushSessionFinalizationQueue drains it.
		/// </summary>
		private readonly ConcurrentQueue<IProjectFile> sessionFinalizationQueue;

		/// <summary>
		/// Set once: either injected through the PendingChangesService setter or created by the
		/// getter on first read.
		/// </summary>
		private IPendingChangesService pendingChangesService;

		#region IProjectContext Members

		/// <summary>
		/// Tries the document types in a fixed order (native, drawing, DTBLDrawing, then
		/// non-printable) and reports true as soon as an open document of any of them belongs to
		/// the file. SaveChangesAndLeaveAbruptly repeats the same order when it picks the document
		/// to close.
		/// </summary>
		public bool IsOpen(IProjectFile targetFile)
		{
			var nativeDocument = GetOpenDocumentFor(targetFile, AStudioProjectDocComponent.DocType.Native);
			if (nativeDocument == null)
			{
				nativeDocument = GetOpenDocumentFor(targetFile, AStudioProjectDocComponent.DocType.Drawing);
			}
			if (nativeDocument == null)
			{
				nativeDocument = GetOpenDocumentFor(targetFile, AStudioProjectDocComponent.DocType.DTBLDrawing);
			}
			if (nativeDocument == null)
			{
				nativeDocument = GetOpenDocumentFor(targetFile, AStudioProjectDocComponent.DocType.NonPrintable);
			}

			return nativeDocument != null;
		}

		/// <summary>
		/// Scans every open document in the application, not only this project's, and keeps those
		/// backed by DMSStudioProjectDocument. A match needs the same file ID and a doc component
		/// of the requested type; that component is built afresh through each candidate's factory.
		/// Returns null when nothing matches.
		/// </summary>
		public DMSStudioProjectDocument GetOpenDocumentFor(IProjectFile targetFile, AStudioProjectDocComponent.DocType docType)
		{
			var allStudioDocuments = Redline.Core.Documents.Where(d => d.DMSDocument is DMSStudioProjectDocument).Select(d => d.DMSDocument as DMSStudioProjectDocument);
			return allStudioDocuments.FirstOrDefault(p => p.ProjectFile.Id == targetFile.ID && p.CreateDocComponentFactory().CreateStudioProjectComponent(p.Document) is AStudioProjectDocComponent component && component.DocumentType == docType);
		}

		/// <summary>
		/// Both values are read from the credentials provider on each access. The user code for
		/// local paths and the owner check in UpdateProjectInfo rely on this Email.
		/// </summary>
		public string Email { get { return credentialsProvider.Email; } }
		public string UserPassword { get { return credentialsProvider.Password; } }

		#region Constructors

		/// <summary>
		/// The context hands itself to its copy conversion service and item repository, so both
		/// treat this instance as their project. The pending changes service is not made here but
		/// on first use.
		/// </summary>
		public ProjectContext(ICredentialsProvider pCredentialsProvider, IProject pSourceProject, IStudioWebService pStudioWebService)
		{
			credentialsProvider = pCredentialsProvider;
			sourceProject = pSourceProject;
			studioWebService = pStudioWebService;
			projectCopyConversionService = new ProjectCopyConversionService(this);
			projectItemRepository = new ProjectItemRepository(this);
			sessionFinalizationQueue = new ConcurrentQueue<IProjectFile>();
		}

		#endregion

		/// <summary>
		/// The getter builds a default service from the shared pending changes cache on first read.
		/// The setter accepts only a non-null service and only while none exists yet, throwing
		/// InvalidOperationException otherwise. An injected service must therefore be set before
		/// anything reads this property.
		/// </summary>
		public IPendingChangesService PendingChangesService
		{
			get
			{
				if (pendingChangesService == null)
					pendingChangesService = new PendingChangesService(StudioManager.PendingChangesCacheService, this, studioWebService);
				return pendingChangesService;
			}
			set
			{
				if (value == null)
					throw new InvalidOperationException();
				if (pendingChangesService != null)
					throw new InvalidOperationException();
				pendingChangesService = value;
			}
		}

		#region Main Methods

		/// <summary>
		/// Builds a plain-text invitation from the email in StudioManager.Credentials, the project
		/// name, the public ID and a join link, then replaces the clipboard text with it.
		/// Clipboard.SetText needs an STA thread, as WinForms requires.
		/// </summary>
		public void CopyInvitation()
		{
			// The link is the studio URL from preferences, with the project's public ID as the
			// ProjectID query value.
			var projectUrl = "https://" + APreferences.Keg.StudioURL + "/join.html?ProjectID=" + PublicID;
			var builder = new StringBuilder();

			builder.AppendLine(string.Format(Resources.StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject, StudioManager.Credentials.Email));
			builder.AppendLine();
			builder.AppendLine(string.Format("{0}: {1}", Resources.StrProjectName, Name));
			builder.AppendLine(string.Format("{0}: {1}", Resources.StrProjectID, PublicID));
			builder.AppendLine(string.Format("{0}: {1}", Resources.StrProjectURL, projectUrl));

			Clipboard.SetText(builder.ToString());
		}

		/// <summary>
		/// The folder flips its own sync state first. Then each item the depth-first traversal
		/// returns under it has its own sync state cleared, so descendants stop holding settings of
		/// their own.
		/// </summary>
		public void ToggleSyncState(IProjectFolder target)
		{
			target.ToggleSyncState(this);

			// Sync changes down to children.
			var childItems = DepthFirstTraversal(target.ID);
			foreach (var childItem in childItems)
				childItem.ClearSyncState(this);
		}

		public void ToggleSyncState(IProjectFile target)
		{
			target.ToggleSyncState(this);
		}

		/// <summary>
		/// Returns whatever CreateProjectSession returns, or null when that call throws for any
		/// reason. Callers must treat null as failure, and they get no exception details.
		/// </summary>
		public string CreateSessionAndJoin(string pSessionName)
		{
			try
			{
				return StudioManager.Client.CreateProjectSession(PublicID, pSessionName, false, true);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Sessions is the list cached on the wrapped project. GetSessions below asks the server on
		/// each call and leaves this list as it was.
		/// </summary>
		public List<Session> Sessions
		{
			get { return sourceProject.Sessions; }
			set { sourceProject.Sessions = value; }
		}

		public List<SessionDTO> GetSessions()
		{
			return StudioManager.Client.GetSessionsForProject(PublicID);
		}

		/// <summary>
		/// Sends the file to a session on the server and reads only the first session document of
		/// the reply. If that document is not complete, the session's documents are reloaded, but
		/// only when the user is in that session. If it is complete, a pending entry is added to
		/// the active session at once and a background thread keeps polling. In both cases the
		/// file's info is then refreshed and SentFileToSessionEvent is raised on the calling
		/// thread, without waiting for the thread.
		/// </summary>
		public void CheckoutFileToSession(IProjectFile pProjectFile, string pSessionID)
		{
			var response = studioWebService.CheckoutProjectFileToSession(PublicID, pProjectFile.ID, pSessionID);
			var docInfo = response.SessionDocuments[0];
			var docID = docInfo.DocumentID;
			var docStatus = docInfo.Status;
			if (docStatus != DocumentStatus.Complete)
			{
				if (StudioManager.Client.ActivelyInSession(pSessionID))
				{
					StudioManager.Client.RefreshDocuments();
				}
			}
			else
			{
				if (StudioManager.Client.ActivelyInSession(pSessionID))
				{
					var sessionDocuments = StudioManager.Client.ActiveSession.SessionDocuments;

					// SessionDocument is built from the server fields as strings keyed by name, so
					// each value is converted to text here.
					var serverDoc = new Dictionary<string, string>();
					serverDoc.Add("ID", docInfo.DocumentID.ToString());
					serverDoc.Add("Name", docInfo.Name);
					serverDoc.Add("Uploaded", docInfo.Uploaded.ToString());
					serverDoc.Add("Size", docInfo.Size.ToString());
					serverDoc.Add("RSize", string.Empty);
					serverDoc.Add("Location", docInfo.Location);
					serverDoc.Add("Source", docInfo.Source);
					serverDoc.Add("CRC", docInfo.CRC);

					// The entry is marked pending, added to the active session's document list,
					// and then Invalidate is called on that session.
					var accessor = new SessionDocument(sessionDocuments, serverDoc);
					accessor.SetPending();
					StudioManager.Client.ActiveSession.SessionDocuments.AddSessionDocument(accessor);
					StudioManager.Client.ActiveSession.Invalidate();
				}

				// The thread checks GetSessionDocumentInfo once a second. It ends when the user is
				// no longer in the session or when the polled status is anything other than
				// Complete. It then reloads the session's documents if the user is still in that
				// session.
				ParameterizedThreadStart t = new ParameterizedThreadStart(delegate(object state)
					{
						var sessionID = pSessionID;
						while (true)
						{
							if (StudioManager.Client.ActivelyInSession(sessionID) == false)
								break;

							Thread.Sleep(1000);

							var refreshResponse = studioWebService.GetSessionDocumentInfo(sessionID, docID);
							docStatus = refreshResponse.SessionDocuments[0].Status;
							if (docStatus == DocumentStatus.Complete)
								continue;

							break;
						}

						if (StudioManager.Client.ActivelyInSession(sessionID))
						{
							StudioManager.Client.RefreshDocuments();
						}
					});

				// The thread comes from ThreadFactory and is never joined, so an exception from
				// the web service inside the loop does not reach this method's caller.
				var thread = ThreadFactory.Create(t);
				thread.Start();
			}

			UpdateProjectFileInfo(pProjectFile);
			this.Raise(SentFileToSessionEvent, new SentFileToSessionEventArgs(pProjectFile));
		}

		/// <summary>
		/// Nothing is opened by this method itself; it only raises ProjectFileOpenedEvent for the
		/// file.
		/// </summary>
		public void Open(IProjectFile projectFile)
		{
			this.Raise(ProjectFileOpenedEvent, new ProjectFileOpenedEventArgs(projectFile));
		}

		/// <summary>
		/// Raises the event only. FlushSessionFinalizationQueue calls this after refreshing each
		/// queued file's info from the server.
		/// </summary>
		public void FinalizeProjectSessionFile(IProjectFile projectFile)
		{
			this.Raise(FinalizeProjectSessionFileEvent, new FinalizeProjectSessionFileEventArgs(projectFile));
		}

		/// <summary>
		/// Downloads the named project file revision to the desired local file path.
		/// </summary>
		public void DownloadProjectFileRevisionTo(string downloadTargetPath, IProjectFileRevision pRevision)
		{
			// Always uses the revision-specific download operation, whatever operation the file
			// itself would supply.
			IDownloadOperation downloadOperation = new AmazonS3ProjectFileRevisionDownloadOperation(studioWebService, this, pRevision);
			try
			{
				// A read-only file left at the target would block the overwrite, so its attributes
				// are reset to normal first.
				if (File.Exists(downloadTargetPath))
				{
					File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
				}

				downloadOperation.Download(downloadTargetPath, DownloadProgressEvent);
			}
			catch (Exception ex)
			{
				// On failure the file at the target path is made writable and deleted, and any
				// error from that cleanup is ignored. The original exception is then thrown again,
				// so a failed download leaves no file behind unless the delete itself fails.
				try
				{
					File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
					File.Delete(downloadTargetPath);
				}
				catch { }

				throw ex;
			}
		}

		/// <summary>
		/// Downloads the named project file to the desired local file path.
		/// </summary>
		public void DownloadProjectFileTo(string downloadTargetPath, IProjectFile pProjectFile)
		{
			// The download operation comes from the file itself rather than from a revision, and
			// the finally block rechecks the file's availability whether the download succeeds or
			// fails.
			IDownloadOperation downloadOperation = pProjectFile.GetDownloadOperation(studioWebService);
			try
			{
				if (File.Exists(downloadTargetPath))
				{
					File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
				}

				downloadOperation.Download(downloadTargetPath, DownloadProgressEvent);
			}
			catch (Exception ex)
			{
				try
				{
					File.SetAttributes(downloadTargetPath, FileAttributes.Normal);
					File.Delete(downloadTargetPath);
				}
				catch { }

				throw ex;
			}
			finally
			{
				pProjectFile.ForceAvailabilityCheck();
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Keeps each folder ID in one place. A folder already known under a known parent is
		/// detached from that parent and from the repository, with its own removal event, before
		/// the new object goes under parent. If the old folder's parent cannot be found, the old
		/// entry is left as it is. Returns the folder passed in.
		/// </summary>
		private IProjectFolder AddFolderToHierarchy(IProjectFolder parent, IProjectFolder folder, bool showByForce)
		{
			IProjectFolder existingFolder = FindFolderByID(folder.ID);
			if (existingFolder != null)
			{
				IProjectFolder existingParent = FindFolderByID(existingFolder.ParentFolderID);
				if (existingParent != null)
				{
					existingParent.FolderIds.Remove(existingFolder.ID);
					Remove(existingFolder);
					this.Raise(RemovedFolderFromHierarchyEvent, new RemovedFolderFromHierarchyEventArgs(existingFolder));
				}
			}

			// The parent's ID list changes before the repository, and the added event comes last,
			// so handlers find the folder through both the parent and the repository.
			parent.FolderIds.Add(folder.ID);
			Add(folder);
			this.Raise(AddedFolderToHierarchyEvent, new AddedFolderToHierarchyEventArgs(folder, showByForce));

			return folder;
		}

		/// <summary>
		/// Builds a fresh folder object from the server record instead of reusing one already in
		/// the tree. AddFolderToHierarchy then replaces any older object that has the same ID.
		/// </summary>
		private IProjectFolder CreateFolderInHierarchy(IProjectFolder parent, global::Mirilix.Studio.Data.ResponseObjects.ProjectFolder source, bool showByForce)
		{
			IProjectFolder newFolder = CreateFolder();
			newFolder.UpdatePropertiesFrom(source);
			AddFolderToHierarchy(parent, newFolder, showByForce);

			return newFolder;
		}

		/// <summary>
		/// Adds the folder, then each subfolder tree depth first, then the folder's own files as
		/// one batch, so a parent's added event always comes before its children's. Example: folder
		/// A with subfolder B that holds file f raises added A, added B and batch-added [f] under
		/// B. A batch for A's own files follows only if A has files, because an empty batch raises
		/// nothing.
		/// </summary>
		private IProjectFolder AddFolderTreeToHierarchy(IProjectFolder parent, global::Mirilix.Studio.Data.ResponseObjects.ProjectFolder source, bool showByForce)
		{
			IProjectFolder newFolder = CreateFolderInHierarchy(parent, source, showByForce);

			foreach (var subFolder in source.ProjectFolders)
			{
				AddFolderTreeToHierarchy(newFolder, subFolder, showByForce);
			}

			BatchAddFilesToHierarchy(newFolder, source.ProjectFiles, showByForce);
			return newFolder;
		}

		/// <summary>
		/// Copies the record's properties and raises the folder update event even when nothing
		/// changed. The folder's children are not touched.
		/// </summary>
		private void UpdateFolder(IProjectFolder folder, global::Mirilix.Studio.Data.ResponseObjects.ProjectFolder source)
		{
			folder.UpdatePropertiesFrom(source);
			this.Raise(UpdatedProjectFolderEvent, new UpdatedProjectFolderEventArgs(folder));
		}

		/// <summary>
		/// Removes only this folder's entry from the parent's list and from the repository, then
		/// raises one removal event. Its descendants are not walked here.
		/// </summary>
		private void RemoveFolderFromHierarchy(IProjectFolder parent, IProjectFolder folder)
		{
			parent.FolderIds.Remove(folder.ID);
			Remove(folder);
			this.Raise(RemovedFolderFromHierarchyEvent, new RemovedFolderFromHierarchyEventArgs(folder));
		}

		/// <summary>
		/// Returns without an event when the parent is null or the list is null or empty. Otherwise
		/// every removal happens first and a single batch event lists them all.
		/// </summary>
		private void BatchRemoveFoldersFromHierarchy(IProjectFolder parent, IEnumerable<IProjectFolder> subFolders)
		{
			if (parent == null) return;
			if (subFolders == null) return;
			if (!subFolders.Any()) return;

			// The input is copied once, so a lazy query over the repository runs a single time and
			// the event carries exactly the folders that were removed.
			var folders = subFolders.ToList();
			foreach (var subFolder in folders)
			{
				parent.FolderIds.Remove(subFolder.ID);
				Remove(subFolder);
			}
			this.Raise(BatchRemovedFolderFromHierarchyEvent, new BatchRemovedFolderFromHierarchyEventArgs(parent, folders));
		}

		/// <summary>
		/// Same replace-then-add rule as AddFolderToHierarchy. The object passed in is the one kept
		/// and returned, and the added event carries showByForce.
		/// </summary>
		private IProjectFile AddFileToHierarchy(IProjectFolder parent, IProjectFile file, bool showByForce)
		{
			IProjectFile existingFile = FindFileByID(file.ID);
			if (existingFile != null)
			{
				IProjectFolder existingParent = FindFolderByID(existingFile.ParentFolderID);
				if (existingParent != null)
				{
					existingParent.FileIds.Remove(existingFile.ID);
					Remove(existingFile);
					this.Raise(RemovedFileFromHierarchyEvent, new RemovedFileFromHierarchyEventArgs(existingFile));
				}
			}

			parent.FileIds.Add(file.ID);
			Add(file);
			this.Raise(AddedFileToHierarchyEvent, new AddedFileToHierarchyEventArgs(file, showByForce));

			return file;
		}

		/// <summary>
		/// For each server record, a file already known under a known parent is first removed, with
		/// its own single removal event. A new file object is then built from the record and added.
		/// One batch event at the end lists the new objects, so an ID that was already present
		/// produces a removal event and then appears in the batch. A null parent or a null or empty
		/// record list returns without events.
		/// </summary>
		private void BatchAddFilesToHierarchy(IProjectFolder parent, IEnumerable<global::Mirilix.Studio.Data.ResponseObjects.ProjectFile> sourceFiles, bool showByForce)
		{
			if (parent == null) return;
			if (sourceFiles == null) return;
			if (!sourceFiles.Any()) return;

			var addedFiles = new List<IProjectFile>();
			foreach (var projectFile in sourceFiles)
			{
				var existingFile = FindFileByID(projectFile.ID);
				if (existingFile != null)
				{
					IProjectFolder existingParent = FindFolderByID(existingFile.ParentFolderID);
					if (existingParent != null)
					{
						existingParent.FileIds.Remove(existingFile.ID);
						Remove(existingFile);
						this.Raise(RemovedFileFromHierarchyEvent, new RemovedFileFromHierarchyEventArgs(existingFile));
					}
				}

				var file = CreateFile();
				file.UpdatePropertiesFrom(projectFile, Email);
				addedFiles.Add(file);
				// Each file goes into the parent's list and the repository inside the loop, before
				// the batch event, so handlers see the whole batch already in place.
				parent.FileIds.Add(file.ID);
				Add(file);
			}

			this.Raise(BatchAddedFileToHierarchyEvent, new BatchAddedFileToHierarchyEventArgs(parent, addedFiles, showByForce));
		}

		private IProjectFile CreateFileInHierarchy(IProjectFolder parent, global::Mirilix.Studio.Data.ResponseObjects.ProjectFile source, bool showByForce)
		{
			IProjectFile newFile = CreateFile();
			newFile.UpdatePropertiesFrom(source, Email);
			return AddFileToHierarchy(parent, newFile, showByForce);
		}

		/// <summary>
		/// Updates only files that already sit directly under parent; a record with no matching
		/// child is skipped without error. The batch event is raised whenever the input is
		/// non-empty, even if nothing matched and its list is empty.
		/// </summary>
		private void BatchUpdateFiles(IProjectFolder parent, IEnumerable<global::Mirilix.Studio.Data.ResponseObjects.ProjectFile> sourceFiles)
		{
			if (parent == null) return;
			if (sourceFiles == null) return;
			if (!sourceFiles.Any()) return;

			var updatedFiles = new List<IProjectFile>();
			foreach (var projectFile in sourceFiles)
			{
				// The parent's children are read again for each record, so a file added earlier in
				// the same pass can also be matched.
				var matchingFiles = GetFirstLevelOf(parent.ID).OfType<IProjectFile>().ToList();
				var item = matchingFiles.FirstOrDefault(p => p.ID == projectFile.ID);
				if (item != null)
				{
					item.UpdatePropertiesFrom(projectFile, Email);
					updatedFiles.Add(item);
				}
			}

			this.Raise(BatchUpdatedProjectFileEvent, new BatchUpdatedProjectFileEventArgs(parent, updatedFiles));
		}

		/// <summary>
		/// Single-file counterpart of BatchUpdateFiles. It copies the record onto the given object
		/// and raises UpdatedProjectFileEvent without checking that the file is in the tree.
		/// </summary>
		private void UpdateFile(IProjectFile file, global::Mirilix.Studio.Data.ResponseObjects.ProjectFile source)
		{
			file.UpdatePropertiesFrom(source, Email);
			this.Raise(UpdatedProjectFileEvent, new UpdatedProjectFileEventArgs(file));
		}

		/// <summary>
		/// Removes the file from the parent's list and the repository and raises one removal event.
		/// Its local copies on disk are left alone; DeleteFile handles those.
		/// </summary>
		private void RemoveFileFromHierarchy(IProjectFolder parent, IProjectFile file)
		{
			parent.FileIds.Remove(file.ID);
			Remove(file);
			this.Raise(RemovedFileFromHierarchyEvent, new RemovedFileFromHierarchyEventArgs(file));
		}

		/// <summary>
		/// Same guards and snapshot as BatchRemoveFoldersFromHierarchy: every removal happens
		/// first, then one event lists the copied list of files.
		/// </summary>
		private void BatchRemoveFilesFromHierarchy(IProjectFolder parent, IEnumerable<IProjectFile> files)
		{
			if (parent == null) return;
			if (files == null) return;
			if (!files.Any()) return;

			var filesToRemove = files.ToList();
			foreach (var file in filesToRemove)
			{
				parent.FileIds.Remove(file.ID);
				Remove(file);
			}
			this.Raise(BatchRemovedFileFromHierarchyEvent, new BatchRemovedFileFromHierarchyEventArgs(parent, filesToRemove));
		}

		#endregion

		#region IProject Members
		
		/// <summary>
		/// Joins on the server first. ProjectJoinedEvent is raised only if that call returns
		/// without throwing.
		/// </summary>
		public void Join()
		{
			studioWebService.Join(PublicID);
			this.Raise(ProjectJoinedEvent, new ProjectJoinedEventArgs(this));
		}

		#region Closing and Leaving

		/// <summary>
		/// Refuses while the application is closing. Otherwise it collects every open document
		/// backed by DMSStudioProjectDocument, without filtering by project, and lets
		/// CheckClosingFiles decide. Only when that returns true are the documents closed and
		/// ProjectLeftEvent raised. When it returns false, nothing is closed, no event is raised
		/// and the result is false.
		/// </summary>
		public bool Leave()
		{
			if (Redline.Core.Closing)
				return false;

			// Copied into a list so that closing documents does not change the sequence being
			// walked.
			var studioDocuments = Redline.Core.Documents.Where(d => (d.DMSDocument is DMSStudioProjectDocument)).ToList();
			if (Revu.Application.CheckClosingFiles(false, studioDocuments) == true)
			{
				foreach (var studioDocument in studioDocuments)
				{
					Redline.Core.Documents.Close(studioDocument, false);
				}

				this.Raise(ProjectLeftEvent, new ProjectLeftEventArgs(this));
				// The event is raised before this check. Listeners therefore hear of leaving even
				// when a document stayed open and the method returns false.
				return studioDocuments.All(d => d.IsClosed);
			}
			return false;
		}

		/// <summary>
		/// Closes each open project document with SkipClose set before calling Close with false. No
		/// server call is made and no event is raised here.
		/// </summary>
		public void SaveChangesAndLeaveAbruptly()
		{
			if (Redline.Core.Closing)
				return;

			//since leaving the project will close documents, which may raise dispose events,
			//note this needs to be on the main thread due to the fact that we are affecting documents
			if (Revu.Application.InvokeRequired)
			{
				// Calls from other threads are sent to the application thread, and the original
				// call returns at once, because the documents must be touched on that thread.
				Revu.Application.Invoke(((Action)delegate { SaveChangesAndLeaveAbruptly(); }));
				return;
			}

			var studioDocuments = Redline.Core.Documents.Where(d => d.DMSDocument is DMSStudioProjectDocument).ToList();
			// Each document's project file is mapped back to this context's file with FileFor. The
			// open document is then looked up again by type, in the same order IsOpen uses.
			var projectFiles = studioDocuments.Select(d => d.DMSDocument as DMSStudioProjectDocument).Select(p => this.FileFor(p.ProjectFile)).ToList();

			foreach (var projectFile in projectFiles)
			{
				DMSStudioProjectDocument docToBeClosed = GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.Native);
				if (docToBeClosed == null)
				{
					docToBeClosed = GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.Drawing);
				}
				if (docToBeClosed == null)
				{
					docToBeClosed = GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.DTBLDrawing);
				}
				if (docToBeClosed == null)
				{
					docToBeClosed = GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.NonPrintable);
				}
				
				if (docToBeClosed != null)
				{
					// SkipClose is set on the document before Close, so the document's own close
					// handling can see the flag while it runs.
					docToBeClosed.SkipClose = true;
					Redline.Core.Documents.Close(docToBeClosed.Document, false);
				}
			}
		}

		/// <summary>
		/// The closing event, which carries the document, is raised only when the server supports
		/// ProjectLocksPages. The closed event is raised in every case, after the closing event.
		/// </summary>
		public void Close(IProjectFile targetFile, Document pDocument)
		{
			if (IsFeatureSupported(Feature.ProjectLocksPages))
			{
				this.Raise(ProjectFileClosingEvent, new ProjectFileClosingEventArgs(targetFile, pDocument));
			}
			this.Raise(ProjectFileClosedEvent, new ProjectFileClosedEventArgs(targetFile));
		}

		#endregion

		/// <summary>
		/// Brings one local folder in line with a server folder record and recurses into the
		/// subfolders that both sides keep. The folder must already be in the repository, since it
		/// is looked up by the record's ID and updated without a null check. Example: local
		/// subfolders {1,2,3} against server {2,3,4} remove 1 in one batch, add the whole tree of
		/// 4, and refresh 2 and 3 recursively. Local files {10,11} against server {11,12} remove
		/// 10, add 12 and update 11.
		/// </summary>
		private void RefreshFolderTree(IProjectFolder parent, global::Mirilix.Studio.Data.ResponseObjects.ProjectFolder source, bool showByForce)
		{
			var folder = FindFolderByID(source.ID);
			UpdateFolder(folder, source);

			var sourceFolderIDs = new HashSet<int>(source.ProjectFolders.Select(p => p.ID));
			// The comparison uses the IDs the local folder lists, not the repository's contents.
			// An item that is in the repository but missing from FolderIds therefore counts as
			// new, and the add path replaces it.
			var targetFolderIDs = new HashSet<int>(folder.FolderIds);
			var targetSubFolderIDsToDelete = new HashSet<int>(targetFolderIDs.Except(sourceFolderIDs));
			var targetSubFolderIDsToAdd = new HashSet<int>(sourceFolderIDs.Except(targetFolderIDs));

			var folderItemsToDelete = GetFirstLevelOf(folder.ID)
				.OfType<IProjectFolder>()
				.Where(subFolder => targetSubFolderIDsToDelete.Contains(subFolder.ID));

			var foldersToDelete = folderItemsToDelete.ToList();
			// Stale subfolders go out as one batch before any addition, so listeners see them
			// disappear first.
			BatchRemoveFoldersFromHierarchy(folder, foldersToDelete);

			// Subfolders are visited in server order. New ones get their whole tree built, and
			// kept ones recurse, so the diff repeats at every level.
			var folders = source.ProjectFolders.ToList();
			foreach (var subFolder in folders)
			{
				if (targetSubFolderIDsToAdd.Contains(subFolder.ID))
				{
					AddFolderTreeToHierarchy(folder, subFolder, showByForce);
				}
				else
				{
					RefreshFolderTree(folder, subFolder, showByForce);
				}
			}

			var fileIDs = new HashSet<int>(source.ProjectFiles.Select(p => p.ID));
			var targetFileIDs = new HashSet<int>(folder.FileIds);
			var targetFileIDsToDelete = new HashSet<int>(targetFileIDs.Except(fileIDs));
			var targetFileIDsToAdd = new HashSet<int>(fileIDs.Except(targetFileIDs));

			var fileItemsToDelete = GetFirstLevelOf(folder.ID)
				.OfType<IProjectFile>()
				.Where(file => targetFileIDsToDelete.Contains(file.ID));

			var filesToDelete = fileItemsToDelete.ToList();
			BatchRemoveFilesFromHierarchy(folder, filesToDelete);

			// Files present on both sides are updated in place rather than rebuilt, so the objects
			// that listeners already hold keep their identity.
			var files = source.ProjectFiles.ToList();
			var fileItemsToAdd = files.Where(p => targetFileIDsToAdd.Contains(p.ID));
			BatchAddFilesToHierarchy(folder, fileItemsToAdd, showByForce);

			var fileItemsToUpdate = files.Where(p => false == targetFileIDsToAdd.Contains(p.ID));
			BatchUpdateFiles(folder, fileItemsToUpdate);
		}

		/// <summary>
		/// Fetches the target's items from the server (recursively when asked) and applies the same
		/// diff as RefreshFolderTree at this level. Folder removals come first. Folder additions
		/// and updates then run between the BatchUpdateHierarchy start and end events, and file
		/// removals, additions and updates follow after the end event. Without recursion, kept
		/// subfolders only get their own properties updated; with it, each is refreshed as a whole
		/// tree. Returns true whenever it finishes, and server errors propagate.
		/// </summary>
		public bool RefreshFolderContents(IProjectFolder target, bool showByForce = true, bool recursive = false)
		{
			// A null target means the root, so callers can refresh from the top without looking it
			// up first.
			if (target == null)
				target = FindFolderByID(RootFolderID);

			var response = studioWebService.GetProjectItems(PublicID, target.ID, recursive);

			var sourceFolderIDs = new HashSet<int>(response.ProjectFolders.Select(p => p.ID));
			var targetFolderIDs = new HashSet<int>(target.FolderIds);
			var targetSubFolderIDsToDelete = new HashSet<int>(targetFolderIDs.Except(sourceFolderIDs));
			var targetSubFolderIDsToAdd = new HashSet<int>(sourceFolderIDs.Except(targetFolderIDs));

			// Items are filtered by ID before the type filter. A subfolder ID and a file ID are
			// taken from separate lists, so only folders are expected to match here.
			var folderItemsToDelete = GetFirstLevelOf(target.ID).Where(folder => targetSubFolderIDsToDelete.Contains(folder.ID)).OfType<IProjectFolder>();
			var foldersToDelete = folderItemsToDelete.ToList();
			BatchRemoveFoldersFromHierarchy(target, foldersToDelete);

			// Handlers of the start and end events receive only EventArgs.Empty, so they must read
			// the changed tree from this context themselves.
			RaiseBatchUpdateHierarchy(BatchUpdateHierarchyStartEvent);

			var folders = response.ProjectFolders.ToList();
			foreach (var subFolder in folders)
			{
				if (targetSubFolderIDsToAdd.Contains(subFolder.ID))
				{
					AddFolderTreeToHierarchy(target, subFolder, showByForce);
				}
				else if (recursive)
				{
					RefreshFolderTree(target, subFolder, showByForce);
				}
				else
				{
					// This subfolder is already in FolderIds, so it is expected in the repository.
					// Only its own properties change, and its contents stay as they were.
					UpdateFolder(FindFolderByID(subFolder.ID), subFolder);
				}
			}

			RaiseBatchUpdateHierarchy(BatchUpdateHierarchyEndEvent);

			var fileIDs = new HashSet<int>(response.ProjectFiles.Select(p => p.ID));
			var targetFileIDs = new HashSet<int>(target.FileIds);
			var targetFileIDsToDelete = new HashSet<int>(targetFileIDs.Except(fileIDs));
			var targetFileIDsToAdd = new HashSet<int>(fileIDs.Except(targetFileIDs));

			var fileItemsToDelete = GetFirstLevelOf(target.ID)
				.Where(file => targetFileIDsToDelete.Contains(file.ID))
				.OfType<IProjectFile>();

			var filesToDelete = fileItemsToDelete.ToList();
			BatchRemoveFilesFromHierarchy(target, filesToDelete);

			var files = response.ProjectFiles.ToList();
			var fileItemsToAdd = files.Where(p => targetFileIDsToAdd.Contains(p.ID));
			BatchAddFilesToHierarchy(target, fileItemsToAdd, showByForce);

			var fileItemsToUpdate = files.Where(p => false == targetFileIDsToAdd.Contains(p.ID));
			BatchUpdateFiles(target, fileItemsToUpdate);

			return true;
		}

		/// <summary>
		/// Creates the folder on the server, reads its record back by the returned ID, and adds a
		/// folder built from that record with showByForce true. The local object therefore carries
		/// the server's values rather than just the name passed in.
		/// </summary>
		public IProjectFolder AddFolderToFolder(string newFolderName, IProjectFolder parent)
		{
			var folderID = studioWebService.CreateProjectFolder(PublicID, parent.ID, newFolderName);
			var response = studioWebService.GetProjectItemInfo(PublicID, folderID);
			var newFolder = CreateFolderInHierarchy(parent, response.ProjectFolders[0], true);
			return newFolder;
		}

		/// <summary>
		/// Uploads first. If the upload reports failure, the method returns null and nothing is
		/// added to the tree or copied. After a successful upload the file's info is refreshed, the
		/// source is copied to the project copy path as a read-only file, and only then does the
		/// file join the hierarchy with showByForce true. A failed copy is ignored, so the file can
		/// be in the tree without a local project copy.
		/// </summary>
		public IProjectFile AddFileToFolder(string sourcePath, string fileName, IProjectFolder folder)
		{
			var projectFile = CreateFile(folder.ID, fileName);
			IUploadOperation uploadOperation = projectFile.GetUploadOperation(studioWebService);
			var uploadSuccessful = uploadOperation.Upload(sourcePath, UploadProgressEvent);
			if (!uploadSuccessful)
				return null;

			UpdateProjectFileInfo(projectFile);

			// The path is computed only after the refresh, because it is built from the file's ID
			// and name.
			var projectCopyPath = GetProjectCopyPathFor(projectFile);
			try
			{
				if (File.Exists(sourcePath))
				{
					if (File.Exists(projectCopyPath))
					{
						File.SetAttributes(projectCopyPath, FileAttributes.Normal);
						File.Delete(projectCopyPath);
					}
					// Any older copy at that path is made writable and deleted first, because
					// File.Copy without overwrite fails on an existing target.
					File.Copy(sourcePath, projectCopyPath);
					File.SetAttributes(projectCopyPath, FileAttributes.ReadOnly);
				}
			}
			catch { }

			AddFileToHierarchy(folder, projectFile, true);
			return projectFile;
		}

		/// <summary>
		/// The old URI is read before the server rename and the new one after the folder's info is
		/// refreshed, so the event carries both paths. The folder's contents are then refreshed
		/// recursively with showByForce false. The method returns true; failures throw.
		/// </summary>
		public bool RenameFolder(IProjectFolder pFolder, string pName)
		{
			var oldURI = GetURIFor(pFolder);
			studioWebService.RenameProjectItem(PublicID, pFolder.ID, pName);
			UpdateProjectFolderInfo(pFolder);
			var newURI = GetURIFor(pFolder);
			this.Raise(RenamedFolderEvent, new RenamedFolderEventArgs(oldURI, newURI, pFolder));
			RefreshFolderContents(pFolder, false, true);
			return true;
		}

		/// <summary>
		/// The local project copy's path contains the file's name. The old path is therefore taken
		/// before the server rename and the new one after the refresh. The copy is then moved,
		/// replacing anything already at the new path, and made read-only again. Any file error is
		/// ignored, so the renamed event is raised even if the copy stayed at the old path.
		/// </summary>
		public bool RenameFile(IProjectFile pFile, string pName)
		{
			var oldName = pFile.Name;

			var oldProjectFilePath = GetProjectCopyPathFor(pFile);

			studioWebService.RenameProjectItem(PublicID, pFile.ID, pName);
			UpdateProjectFileInfo(pFile);

			var newProjectFilePath = GetProjectCopyPathFor(pFile);
			try
			{
				if (File.Exists(newProjectFilePath))
				{
					File.SetAttributes(newProjectFilePath, FileAttributes.Normal);
					File.Delete(newProjectFilePath);
				}

				File.SetAttributes(oldProjectFilePath, FileAttributes.Normal);
				File.Move(oldProjectFilePath, newProjectFilePath);
				File.SetAttributes(newProjectFilePath, FileAttributes.ReadOnly);
			}
			catch { }

			this.Raise(RenamedFileEvent, new RenamedFileEventArgs(oldName, pFile));
			return true;
		}

		/// <summary>
		/// On a server failure the project info is refreshed, with its own errors ignored, and the
		/// original exception is rethrown. In both outcomes the finally block refreshes the file's
		/// info and availability. CheckedOutFileEvent, carrying pCRCOverride unchanged, is raised
		/// only after a successful checkout and after that refresh has run.
		/// </summary>
		public void CheckOut(IProjectFile pProjectFile, Int32 pCRCOverride)
		{
			try
			{
				studioWebService.CheckOutProjectItem(PublicID, pProjectFile.ID);
			}
			catch
			{
				try
				{
					UpdateProjectInfo();
				}
				catch { }
				throw;
			}
			finally
			{
				try
				{
					UpdateProjectFileInfo(pProjectFile);
				}
				catch { }
				pProjectFile.ForceAvailabilityCheck();
			}

			this.Raise(CheckedOutFileEvent, new CheckedOutFileEventArgs(pProjectFile, pCRCOverride));
		}

		/// <summary>
		/// The check-in operation uploads the file at the working copy path. A false result becomes
		/// OperationCanceledException, which takes the same route as a server error: project info
		/// is refreshed, then the exception is rethrown. On success the checked-in event is raised
		/// inside the try, so it runs before the finally block refreshes the file's info.
		/// </summary>
		public void CheckIn(IProjectFile pProjectFile, string pComment)
		{
			try
			{
				var operation = pProjectFile.GetCheckInOperation(studioWebService);
				var workingPath = GetWorkingCopyPathFor(pProjectFile);
				var successful = operation.CheckIn(pComment, workingPath, CheckInProgressEvent);

				if (successful)
				{
					this.Raise(CheckedInFileEvent, new CheckedInFileEventArgs(pProjectFile));
				}
				else
				{
					throw new OperationCanceledException();
				}
			}
			catch
			{
				try
				{
					UpdateProjectInfo();
				}
				catch { }
				throw;
			}
			finally
			{
				try
				{
					UpdateProjectFileInfo(pProjectFile);
				}
				catch { }
				pProjectFile.ForceAvailabilityCheck();
			}
		}

		/// <summary>
		/// Same error and refresh pattern as CheckOut. Here the event is raised inside the try, so
		/// a handler that throws also triggers the project info refresh, and its exception reaches
		/// the caller.
		/// </summary>
		public void UndoCheckOut(IProjectFile pProjectFile)
		{
			try
			{
				studioWebService.UndoCheckOut(PublicID, pProjectFile.ID);
				this.Raise(UndoCheckOutFileEvent, new UndoCheckOutFileEventArgs(pProjectFile));
			}
			catch
			{
				try
				{
					UpdateProjectInfo();
				}
				catch { }
				throw;
			}
			finally
			{
				try
				{
					UpdateProjectFileInfo(pProjectFile);
				}
				catch { }
				pProjectFile.ForceAvailabilityCheck();
			}
		}

		/// <summary>
		/// Takes the first folder record of the reply and applies it through UpdateFolder, which
		/// raises the folder update event.
		/// </summary>
		public void UpdateProjectFolderInfo(IProjectFolder pProjectFolder)
		{
			var response = studioWebService.GetProjectItemInfo(PublicID, pProjectFolder.ID);
			UpdateFolder(pProjectFolder, response.ProjectFolders[0]);
		}

		/// <summary>
		/// On success the first file record is applied and availability is rechecked. On any
		/// failure the parent folder is refreshed without recursion, which also drops the file
		/// locally if the server no longer lists it under that parent, and the original exception
		/// is rethrown. If the parent is not found, the null makes RefreshFolderContents refresh
		/// the root instead.
		/// </summary>
		public void UpdateProjectFileInfo(IProjectFile pProjectFile)
		{
			try
			{
				var response = studioWebService.GetProjectItemInfo(PublicID, pProjectFile.ID);
				UpdateFile(pProjectFile, response.ProjectFiles[0]);
				pProjectFile.ForceAvailabilityCheck();
			}
			catch
			{
				try
				{
					var parent = FindFolderByID(pProjectFile.ParentFolderID);
					RefreshFolderContents(parent, false, false);
				}
				catch { }
				throw;
			}
		}

		/// <summary>
		/// Reloads the project's properties and the user's privileges from the server, taking the
		/// first record of each reply. Full control is granted when the signed-in email equals the
		/// owner email ignoring letter case. The root folder is renamed to the project name and
		/// UpdatedProjectEvent is raised. Example: emails that differ only in case still match, so
		/// FullControl becomes true whatever the server's privileges said.
		/// </summary>
		public Boolean UpdateProjectInfo()
		{
			var getProjectResponse = studioWebService.GetProjectInfo(PublicID);
			UpdatePropertiesFrom(getProjectResponse.Projects[0]);

			var getUserResponse = studioWebService.GetProjectPrivileges(PublicID);
			Privileges.UpdatePropertiesFrom(getUserResponse.UserPermissions[0]);

			// Owners of the project are granted full control
			if (Email.ToLower() == OwnerEmail.ToLower())
			{
				Privileges.FullControl = true;
			}

			// The root folder must be in the repository, since its name is set without a null
			// check.
			var rootFolder = FindFolderByID(RootFolderID);
			rootFolder.SetName(Name);

			this.Raise(UpdatedProjectEvent, new UpdatedProjectEventArgs(this));
			return true;
		}

		/// <summary>
		/// The last history entry is taken as the latest revision and placed first, flagged true;
		/// the rest follow in server order, flagged false. Example: entries [A, B, C] give C(true),
		/// A, B. The reply's own list is changed by the removal, and an empty history gives an
		/// empty list.
		/// </summary>
		public IEnumerable<IProjectFileRevision> GetProjectItemHistoryByID(IProjectFile targetFile)
		{
			var revisions = new List<IProjectFileRevision>();
			var response = studioWebService.GetProjectItemHistory(PublicID, targetFile.ID);

			var latestHistory = response.ProjectItemHistories.LastOrDefault();
			if (latestHistory != null)
			{
				revisions.Add(new ProjectFileRevision(latestHistory, targetFile, true));
				response.ProjectItemHistories.Remove(latestHistory);
			}

			revisions.AddRange(response.ProjectItemHistories.Select(p => new ProjectFileRevision(p, targetFile, false)));
			return revisions;
		}

		public bool DeleteFile(IProjectFile pProjectFile)
		{
			// The server delete comes first, so if that call fails the local tree and disk stay
			// untouched.
			studioWebService.DeleteProjectItem(PublicID, pProjectFile.ID);
			var parentOfFile = FindParentOf(pProjectFile.ID);
			RemoveFileFromHierarchy(parentOfFile, pProjectFile);

			var workingCopyPath = GetWorkingCopyPathFor(pProjectFile);
			try
			{
				File.SetAttributes(workingCopyPath, FileAttributes.Normal);
				File.Delete(workingCopyPath);
				// Each copy's whole directory is deleted recursively, not just the file. Errors
				// are swallowed, and the method returns true once the server delete has succeeded.
				Directory.Delete(Path.GetDirectoryName(workingCopyPath), true);
			}
			catch { }

			var projectCopyPath = GetProjectCopyPathFor(pProjectFile);
			try
			{
				if (File.Exists(projectCopyPath))
				{
					File.SetAttributes(projectCopyPath, FileAttributes.Normal);
					File.Delete(projectCopyPath);
					Directory.Delete(Path.GetDirectoryName(projectCopyPath), true);
				}
			}
			catch { }

			return true;
		}

		/// <summary>
		/// Server delete, then removal from the parent's list and the repository. No local files
		/// are deleted for a folder here.
		/// </summary>
		public bool DeleteFolder(IProjectFolder pFolder)
		{
			studioWebService.DeleteProjectItem(PublicID, pFolder.ID);
			var parentOfFolder = FindParentOf(pFolder.ID);
			RemoveFolderFromHierarchy(parentOfFolder, pFolder);

			return true;
		}

		/// <summary>
		/// Builds one entry for the whole project under the localized Everyone name, holding the
		/// root DTO, then one entry per group and one per user. All units are Clean, so
		/// UpdatePermissions sends nothing for them until their state is changed. Only the first
		/// project record of the reply is read.
		/// </summary>
		public Dictionary<OrganizationUnit, object> GetProjectPermissions()
		{
			var response = studioWebService.GetProjectPermissions(PublicID);
			var permissions = new Dictionary<OrganizationUnit, object>();

			var organizationUnit = new OrganizationUnit
			{
				Name = Resources.StrEveryone,
				Type = OrganizationUnitType.ProjectGroup,
				State = UIState.Clean
			};

			var rootProjectPermissions = new RootProjectPermissionsDTO();
			foreach (var permission in response.ProjectPermissions[0].Permissions)
			{
				// Each server permission type is cast to ProjectPermissionType, and its Update
				// call sets the matching field of the DTO from the allow value.
				var type = (ProjectPermissionType)permission.Type;
				type.Update(rootProjectPermissions, permission.Allow);
			}

			permissions.Add(organizationUnit, rootProjectPermissions);

			foreach (var groupPermissions in response.ProjectPermissions[0].GroupPermissions)
			{
				var groupUnit = new OrganizationUnit
				{
					Name = groupPermissions.Name,
					Type = OrganizationUnitType.Group,
					State = UIState.Clean
				};

				var projectPermissionsDto = new ProjectPermissionsDTO();
				foreach (var permission in groupPermissions.Permissions)
				{
					var type = (ProjectPermissionType)permission.Type;
					type.Update(projectPermissionsDto, permission.Allow);
				}

				permissions.Add(groupUnit, projectPermissionsDto);
			}

			foreach (var userPermissions in response.ProjectPermissions[0].UserPermissions)
			{
				var userUnit = new OrganizationUnit
				{
					Name = userPermissions.Email,
					Type = OrganizationUnitType.User,
					State = UIState.Clean
				};

				var projectPermissionsDto = new ProjectPermissionsDTO();
				foreach (var permission in userPermissions.Permissions)
				{
					var type = (ProjectPermissionType)permission.Type;
					type.Update(projectPermissionsDto, permission.Allow);
				}

				permissions.Add(userUnit, projectPermissionsDto);
			}

			return permissions;
		}

		/// <summary>
		/// Two server calls: groups first, then members. They are returned in that order as Clean
		/// units with no permissions attached.
		/// </summary>
		public List<OrganizationUnit> GetProjectOrganization()
		{
			var list = new List<OrganizationUnit>();
			var response = studioWebService.GetProjectGroups(PublicID);

			var groups = new List<OrganizationUnit>();
			foreach (var group in response.Groups)
			{
				var groupUnit = new OrganizationUnit
				{
					Name = group.Name,
					Type = OrganizationUnitType.Group,
					State = UIState.Clean
				};

				groups.Add(groupUnit);
			}

			list.AddRange(groups);

			response = studioWebService.GetProjectMembers(PublicID);

			var members = new List<OrganizationUnit>();
			foreach (var user in response.ProjectMembers)
			{
				var userUnit = new OrganizationUnit
				{
					Name = user.Email,
					Type = OrganizationUnitType.User,
					State = UIState.Clean
				};

				members.Add(userUnit);
			}
			
			list.AddRange(members);

			return list;
		}

		/// <summary>
		/// One call for the groups, then one more call per group for its members, so N groups cost
		/// N+1 requests. Example: 3 groups make 4 calls.
		/// </summary>
		public Dictionary<OrganizationUnit, List<OrganizationUnit>> GetMemberships()
		{
			var response = studioWebService.GetProjectGroups(PublicID);
			var groups = new List<OrganizationUnit>();
			var memberships = new Dictionary<OrganizationUnit, List<OrganizationUnit>>();

			foreach (var group in response.Groups)
			{
				var groupUnit = new OrganizationUnit();
				groupUnit.Name = group.Name;
				groupUnit.Type = OrganizationUnitType.Group;
				groupUnit.State = UIState.Clean;
				groups.Add(groupUnit);
			}

			foreach (var parentGroup in groups)
			{
				var groupMembers = GetGroupMembers(parentGroup);
				memberships.Add(parentGroup, groupMembers);
			}

			return memberships;
		}

		/// <summary>
		/// Reads only the first group of the reply, and each member becomes a Clean user unit named
		/// by email.
		/// </summary>
		public List<OrganizationUnit> GetGroupMembers(OrganizationUnit group)
		{
			var response = studioWebService.GetProjectGroupMembers(PublicID, group.Name);
			var members = new List<OrganizationUnit>();

			foreach (var user in response.Groups[0].GroupMembers)
			{
				var userUnit = new OrganizationUnit();
				userUnit.Name = user.Email;
				userUnit.Type = OrganizationUnitType.User;
				userUnit.State = UIState.Clean;
				members.Add(userUnit);
			}

			return members;
		}

		/// <summary>
		/// Acts on each entry by its UI state. Update and create both push all ten permission
		/// values for the project, a group or a user. Delete resets a group or user to Default for
		/// all ten. Clean entries, and a delete of the project-wide entry, send nothing. The value
		/// must be the DTO type that matches the unit, RootProjectPermissionsDTO for the project
		/// and ProjectPermissionsDTO otherwise, because the as cast gives null for any other type.
		/// An exception stops the loop partway, with the earlier entries already sent.
		/// </summary>
		public bool UpdatePermissions(Dictionary<OrganizationUnit, object> pPermissions)
		{
			foreach (var key in pPermissions.Keys)
			{
				switch (key.State)
				{
					case UIState.MarkedForUpdate:
					case UIState.MarkedForCreate:
						switch (key.Type)
						{
							case OrganizationUnitType.ProjectGroup:
								UpdateRootPermissions(pPermissions[key] as RootProjectPermissionsDTO);
								break;
							case OrganizationUnitType.Group:
								UpdateGroupPermissions(key, pPermissions[key] as ProjectPermissionsDTO);
								break;
							case OrganizationUnitType.User:
								UpdateUserPermissions(key, pPermissions[key] as ProjectPermissionsDTO);
								break;
						}
						break;
					case UIState.MarkedForDelete:
						switch (key.Type)
						{
							case OrganizationUnitType.Group:
								ResetGroupPermissions(key);
								break;
							case OrganizationUnitType.User:
								ResetUserPermissions(key);
								break;
						}
						break;
					case UIState.Clean:
						break;
				}
			}

			return true;
		}

		/// <summary>
		/// Ten separate calls, one per permission type. A failure partway leaves the earlier types
		/// already changed on the server.
		/// </summary>
		private void UpdateRootPermissions(RootProjectPermissionsDTO allUserPermissions)
		{
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.AddItems, allUserPermissions.AddItems);
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.CreateSessions, allUserPermissions.CreateSessions);
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.DeleteItems, allUserPermissions.DeleteItems);
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.Invite, allUserPermissions.Invite);
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.ManageParticipants, allUserPermissions.ManageParticipants);
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.RenameItems, allUserPermissions.RenameItems);
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.ReviseFiles, allUserPermissions.ReviseFiles);
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.UndoCheckouts, allUserPermissions.UndoCheckouts);
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.FullControl, allUserPermissions.FullControl);
			studioWebService.UpdateProjectPermission(PublicID, ProjectPermissionType.ManagePermissions, allUserPermissions.ManagePermissions);
		}

		/// <summary>
		/// Same ten calls as for the root, scoped to the group named by the unit.
		/// </summary>
		private void UpdateGroupPermissions(OrganizationUnit unit, ProjectPermissionsDTO groupPermissions)
		{
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.AddItems, groupPermissions.AddItems);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.CreateSessions, groupPermissions.CreateSessions);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.DeleteItems, groupPermissions.DeleteItems);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.Invite, groupPermissions.Invite);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.ManageParticipants, groupPermissions.ManageParticipants);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.RenameItems, groupPermissions.RenameItems);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.ReviseFiles, groupPermissions.ReviseFiles);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.UndoCheckouts, groupPermissions.UndoCheckouts);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.FullControl, groupPermissions.FullControl);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.ManagePermissions, groupPermissions.ManagePermissions);
		}

		/// <summary>
		/// Same ten calls, scoped to the user whose email is the unit's name.
		/// </summary>
		private void UpdateUserPermissions(OrganizationUnit unit, ProjectPermissionsDTO userPermissions)
		{
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.AddItems, userPermissions.AddItems);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.CreateSessions, userPermissions.CreateSessions);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.DeleteItems, userPermissions.DeleteItems);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.Invite, userPermissions.Invite);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.ManageParticipants, userPermissions.ManageParticipants);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.RenameItems, userPermissions.RenameItems);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.ReviseFiles, userPermissions.ReviseFiles);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.UndoCheckouts, userPermissions.UndoCheckouts);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.FullControl, userPermissions.FullControl);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.ManagePermissions, userPermissions.ManagePermissions);
		}

		/// <summary>
		/// Removing a group's settings means setting every type back to Default for that group; no
		/// group is deleted.
		/// </summary>
		private void ResetGroupPermissions(OrganizationUnit unit)
		{
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.AddItems, PermissionSetting.Default);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.CreateSessions, PermissionSetting.Default);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.DeleteItems, PermissionSetting.Default);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.Invite, PermissionSetting.Default);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.ManageParticipants, PermissionSetting.Default);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.RenameItems, PermissionSetting.Default);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.ReviseFiles, PermissionSetting.Default);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.UndoCheckouts, PermissionSetting.Default);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.FullControl, PermissionSetting.Default);
			studioWebService.UpdateProjectGroupPermission(PublicID, unit.Name, ProjectPermissionType.ManagePermissions, PermissionSetting.Default);
		}

		/// <summary>
		/// Same reset to Default for all ten types, scoped to the user named by the unit.
		/// </summary>
		private void ResetUserPermissions(OrganizationUnit unit)
		{
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.AddItems, PermissionSetting.Default);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.CreateSessions, PermissionSetting.Default);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.DeleteItems, PermissionSetting.Default);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.Invite, PermissionSetting.Default);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.ManageParticipants, PermissionSetting.Default);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.RenameItems, PermissionSetting.Default);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.ReviseFiles, PermissionSetting.Default);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.UndoCheckouts, PermissionSetting.Default);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.FullControl, PermissionSetting.Default);
			studioWebService.UpdateProjectUserPermission(PublicID, unit.Name, ProjectPermissionType.ManagePermissions, PermissionSetting.Default);
		}

		/// <summary>
		/// A quota exists only when the maximum is present and non-zero, and missing counts and
		/// sizes become 0. Example: a MaxBytes of null or of 0 both give no project quota and a
		/// capacity of 0.
		/// </summary>
		public Boolean UpdateStatistics()
		{
			var getProjectInfoMirilixResponse = studioWebService.GetProjectStatistics(PublicID);
			Statistics.ProjectHasStorageQuota = getProjectInfoMirilixResponse.Projects[0].MaxBytes != null && getProjectInfoMirilixResponse.Projects[0].MaxBytes != 0;
			Statistics.TotalFilesInProject = getProjectInfoMirilixResponse.Projects[0].FileCount ?? 0;
			Statistics.TotalFoldersInProject = getProjectInfoMirilixResponse.Projects[0].FolderCount ?? 0;
			Statistics.TotalMembersInProject = getProjectInfoMirilixResponse.Projects[0].UserCount ?? 0;
			Statistics.TotalDiskSpaceUsedInProject = getProjectInfoMirilixResponse.Projects[0].TotalBytes ?? 0;
			Statistics.DiskSpaceCapacityInProject = getProjectInfoMirilixResponse.Projects[0].MaxBytes ?? 0;

			// The account figures come from a second call, and the same present-and-non-zero rule
			// decides the account quota.
			var getAccountInfoMirilixResponse = studioWebService.GetAccountInfo();
			Statistics.AccountHasStorageQuota = getAccountInfoMirilixResponse.AccountInfos[0].StorageCapacity != null && getAccountInfoMirilixResponse.AccountInfos[0].StorageCapacity != 0;
			Statistics.TotalDiskSpaceUsedInAccount = getAccountInfoMirilixResponse.AccountInfos[0].StorageUsed;
			Statistics.DiskSpaceCapacityInAccount = getAccountInfoMirilixResponse.AccountInfos[0].StorageCapacity ?? 0;

			return true;
		}

		/// <summary>
		/// Renames on the server, then reloads the project info, which also renames the root folder
		/// and raises UpdatedProjectEvent.
		/// </summary>
		public bool RenameProject(string pNewName)
		{
			studioWebService.RenameProject(PublicID, pNewName);
			UpdateProjectInfo();
			return true;
		}

		/// <summary>
		/// Maps each server status to the UI enum, with Unknown becoming NOT_FOUND. A status
		/// outside the four listed leaves Access at its default value.
		/// </summary>
		public List<RestrictedUser> GetRestrictedUsers()
		{
			var response = studioWebService.GetProjectUserAccessSettings(PublicID);
			var list = new List<RestrictedUser>();
			foreach (var userAccessSetting in response.UserAccessSettings)
			{
				var user = new RestrictedUser
				{
					Name = userAccessSetting.UserEmail,
					State = UIState.Clean,
					Type = OrganizationUnitType.RestrictedUser
				};

				switch (userAccessSetting.Status)
				{
					case RestrictedUserStatus.Allow:
						user.Access = RestrictedStatusEnum.Allow;
						break;
					case RestrictedUserStatus.Deny:
						user.Access = RestrictedStatusEnum.Deny;
						break;
					case RestrictedUserStatus.Pending:
						user.Access = RestrictedStatusEnum.Pending;
						break;
					case RestrictedUserStatus.Unknown:
						user.Access = RestrictedStatusEnum.NOT_FOUND;
						break;
				}

				list.Add(user);
			}

			return list;
		}

		/// <summary>
		/// pStatus goes to the server unchanged, and no local list is updated here.
		/// </summary>
		public bool UpdateUserAccess(string pUserEmail, int pStatus)
		{
			studioWebService.UpdateUserAccess(PublicID, pUserEmail, pStatus);

			return true;
		}

		/// <summary>
		/// Sends the AccessControlMode and EmailNotifications currently held by the wrapped
		/// project, so callers set those properties first and then call this. The event is raised
		/// only after the server call returns.
		/// </summary>
		public bool UpdateProjectSettings()
		{
			studioWebService.UpdateProjectSettings(PublicID, (Int32)AccessControlMode, EmailNotifications);
			this.Raise(UpdatedProjectEvent, new UpdatedProjectEventArgs(this));

			return true;
		}

		/// <summary>
		/// Returns true; a server failure surfaces as an exception, not as false.
		/// </summary>
		public bool SendProjectInvite(string pInviteeEmail, string pMessage)
		{
			studioWebService.InviteToProject(PublicID, pInviteeEmail, pMessage);
			return true;
		}

		/// <summary>
		/// Server only: the local tree is not changed here, and only a later refresh brings it in
		/// line with the move.
		/// </summary>
		public bool MoveFileToFolder(string pFromFileName, Int32 pFromFileID, Int32 pToFolderID)
		{
			studioWebService.MoveProjectSubtree(PublicID, pFromFileID, pToFolderID, pFromFileName);
			return true;
		}

		public bool MoveFolderToFolder(string pFromFolderName, Int32 pFromFolderID, Int32 pToFolderID)
		{
			studioWebService.MoveProjectSubtree(PublicID, pFromFolderID, pToFolderID, pFromFolderName);
			return true;
		}

		/// <summary>
		/// The server returns the new file's ID. Its record is fetched, and a new file object is
		/// added under the target folder, which is looked up locally and must be present.
		/// </summary>
		public bool CopyFileToFolder(string pFromFileName, Int32 pFromFileID, Int32 pToFolderID)
		{
			var response = studioWebService.CopyProjectFile(PublicID, pFromFileID, pToFolderID, pFromFileName);
			var response2 = studioWebService.GetProjectItemInfo(PublicID, response);
			CreateFileInHierarchy(FindFolderByID(pToFolderID), response2.ProjectFiles[0], true);

			return true;
		}

		/// <summary>
		/// Any failure, whether in the path lookup or in the load, becomes null.
		/// </summary>
		public IProjectFolder LoadProjectFolderByPath(string path)
		{
			try
			{
				var projectItemID = studioWebService.GetProjectItemIDFromPath(PublicID, path);
				return LoadProjectFolderByID(projectItemID);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// A folder already in the repository has its info refreshed and is returned as it is.
		/// Otherwise it is built from the server record and attached under its parent when that
		/// parent is known, or put into the repository alone when it is not. A folder loaded this
		/// way can therefore exist before its ancestors are loaded.
		/// </summary>
		public IProjectFolder LoadProjectFolderByID(int projectFolderID, bool showByForce = false)
		{
			var matchingFolder = FindFolderByID(projectFolderID);

			if (matchingFolder == null)
			{
				var projectItemInfo = studioWebService.GetProjectItemInfo(PublicID, projectFolderID);
				var projectFolder = projectItemInfo.ProjectFolders[0];
				var newFolder = CreateFolder();
				newFolder.UpdatePropertiesFrom(projectFolder);

				var parentFolder = FindFolderByID(newFolder.ParentFolderID);
				if (parentFolder != null)
					AddFolderToHierarchy(parentFolder, newFolder, showByForce);
				else
					Add(newFolder);

				return newFolder;
			}
			else
			{
				UpdateProjectFolderInfo(matchingFolder);
				return matchingFolder;
			}
		}

		/// <summary>
		/// Any failure becomes null, as in LoadProjectFolderByPath.
		/// </summary>
		public IProjectFile LoadProjectFileByPath(string path)
		{
			try
			{
				var projectItemID = studioWebService.GetProjectItemIDFromPath(PublicID, path);
				return LoadProjectFileByID(projectItemID);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Same as the folder load, except that a new file is attached with showByForce fixed to
		/// false.
		/// </summary>
		public IProjectFile LoadProjectFileByID(int projectFileID)
		{
			var matchingFile = FindFileByID(projectFileID);

			if (matchingFile == null)
			{
				var projectItemInfo = studioWebService.GetProjectItemInfo(PublicID, projectFileID);
				var projectFile = projectItemInfo.ProjectFiles[0];
				var newFile = CreateFile();
				newFile.UpdatePropertiesFrom(projectFile, Email);

				var parentFolder = FindFolderByID(newFile.ParentFolderID);
				if (parentFolder != null)
					AddFileToHierarchy(parentFolder, newFile, false);
				else
					Add(newFile);

				return newFile;
			}
			else
			{
				UpdateProjectFileInfo(matchingFile);
				return matchingFile;
			}
		}

		/// <summary>
		/// Only raises the request event; the work is done by its handlers.
		/// </summary>
		public void DiscardChanges(IProjectFile targetFile)
		{
			this.Raise(DiscardChangesRequestedEvent, new DiscardChangesRequestedEventArgs(targetFile));
		}

		/// <summary>
		/// Calls the handlers synchronously. A null event means no subscribers and does nothing,
		/// while an exception from a handler reaches the method that raised the event.
		/// </summary>
		protected void Raise<T>(Action<T> pEvent, T pArgs)
			where T : EventArgs
		{
			if (pEvent != null)
			{
				pEvent(pArgs);
			}
		}

		/// <summary>
		/// Same as Raise, except that a handler's exception is reported through PDFUtil.Report.Err
		/// instead of propagating.
		/// </summary>
		protected void TryRaise<T>(Action<T> pEvent, T pArgs)
			where T : EventArgs
		{
			try
			{
				this.Raise(pEvent, pArgs);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex.ToString());
			}
		}

		/// <summary>
		/// Only raises the request event for the file.
		/// </summary>
		public void EditOffline(IProjectFile targetFile)
		{
			this.Raise(EditOfflineRequestedEvent, new EditOfflineRequestedEventArgs(targetFile));
		}

		/// <summary>
		/// Asked of the web service on every call; Close uses it to decide whether to raise the
		/// closing event.
		/// </summary>
		public bool IsFeatureSupported(Feature feature)
		{
			return studioWebService.IsFeatureSupported(feature);
		}

		/// <summary>
		/// Returns the raw server reply without touching the local tree.
		/// </summary>
		public MirilixCollaborationResponse GetAllProjectItems(Int32 targetFolderID)
		{
			var response = studioWebService.GetAllProjectItems(PublicID, targetFolderID);
			return response;
		}

		/// <summary>
		/// A file has a pending change when the service returns a record for its ID. The state
		/// checks below return false when there is none.
		/// </summary>
		public Boolean HasPendingChange(IProjectFile targetFile)
		{
			var item = PendingChangesService.GetPendingChange(targetFile.ID);
			return item != null;
		}

		/// <summary>
		/// Precondition: a pending change must exist for the file, since the record is read without
		/// a null check. Check HasPendingChange first.
		/// </summary>
		public Int32 GetCRCFromPendingChangeFor(IProjectFile targetFile)
		{
			var item = PendingChangesService.GetPendingChange(targetFile.ID);
			return item.OriginalCRC;
		}

		/// <summary>
		/// True only for a record in the RogueEdit state; no record gives false.
		/// </summary>
		public Boolean HasRogueEdit(IProjectFile targetFile)
		{
			var item = PendingChangesService.GetPendingChange(targetFile.ID);
			if (item == null)
				return false;
			return item.State == PendingChangeState.RogueEdit;
		}

		public Boolean HasConflictFor(IProjectFile targetFile)
		{
			var item = PendingChangesService.GetPendingChange(targetFile.ID);
			if (item == null)
				return false;
			return item.State == PendingChangeState.Conflict;
		}

		public Boolean HasCompliantEditFor(IProjectFile targetFile)
		{
			var item = PendingChangesService.GetPendingChange(targetFile.ID);
			if (item == null)
				return false;
			return item.State == PendingChangeState.CompliantEdit;
		}

		/// <summary>
		/// Both calls go straight to the pending changes service, which is created first if nothing
		/// has set it yet.
		/// </summary>
		public void StartDetectingConflicts()
		{
			PendingChangesService.StartDetectingConflicts();
		}

		public void StopDetectingConflicts()
		{
			PendingChangesService.StopDetectingConflicts();
		}

		/// <summary>
		/// Answers from the pending change record in the same way as HasConflictFor.
		/// </summary>
		public bool DetectConflictFor(IProjectFile targetFile)
		{
			var item = PendingChangesService.GetPendingChange(targetFile.ID);
			if (item == null)
				return false;
			return item.State == PendingChangeState.Conflict;
		}

		/// <summary>
		/// The working copy is active when the file is checked out by this user or has a pending
		/// change; otherwise the read-only project copy is used. Example: a file checked out by
		/// someone else with no pending change gives the project copy path.
		/// </summary>
		public String GetActiveCopyPathFor(IProjectFile targetFile)
		{
			if (targetFile.State == ProjectFileState.CheckedOutByMe)
				return GetWorkingCopyPathFor(targetFile);

			if (HasPendingChange(targetFile))
				return GetWorkingCopyPathFor(targetFile);

			return GetProjectCopyPathFor(targetFile);
		}

		/// <summary>
		/// When a pending change exists, its ID and name build the path instead of the file's
		/// current ones, so a working copy started under an older name keeps its path. The user
		/// code ties every path to the studio URL and the signed-in email.
		/// </summary>
		public String GetWorkingCopyPathFor(IProjectFile targetFile)
		{
			var item = PendingChangesService.GetPendingChange(targetFile.ID);
			var userCode = StudioManager.UserCodeProvider.GetUserCodeFor(APreferences.Keg.StudioURL, Email);
			if (item != null)
				return StudioPathUtil.WorkingCopyPath(userCode, item.ID, item.Name);
			return StudioPathUtil.WorkingCopyPath(userCode, targetFile.ID, targetFile.Name);
		}

		/// <summary>
		/// Always follows the file's current ID and name, which is why RenameFile moves the copy
		/// after a rename.
		/// </summary>
		public String GetProjectCopyPathFor(IProjectFile targetFile)
		{
			var userCode = StudioManager.UserCodeProvider.GetUserCodeFor(APreferences.Keg.StudioURL, Email);
			return StudioPathUtil.ProjectCopyPath(userCode, targetFile.ID, targetFile.Name);
		}

		#endregion

		#region IProjectNode Members
		
		/// <summary>
		/// This and the properties below read and write the wrapped project directly; this context
		/// keeps no copies of them.
		/// </summary>
		public void UpdatePropertiesFrom(global::Mirilix.Studio.Data.ResponseObjects.Project source)
		{
			sourceProject.UpdatePropertiesFrom(source);
		}

		public String PublicID
		{
			get { return sourceProject.PublicID; }
			set { sourceProject.PublicID = value; }
		}

		public UserAccessControlMode AccessControlMode
		{
			get { return sourceProject.AccessControlMode; }
			set { sourceProject.AccessControlMode = value; }
		}

		public Boolean EmailNotifications
		{
			get { return sourceProject.EmailNotifications; }
			set { sourceProject.EmailNotifications = value; }
		}

		public ProjectType Type
		{
			get { return sourceProject.Type; }
			set { sourceProject.Type = value; }
		}

		public String Name
		{
			get { return sourceProject.Name; }
			set { sourceProject.Name = value; }
		}

		public DateTime Created
		{
			get { return sourceProject.Created; }
			set { sourceProject.Created = value; }
		}

		public String OwnerEmail
		{
			get { return sourceProject.OwnerEmail; }
			set { sourceProject.OwnerEmail = value; }
		}

		public ProjectPrivileges Privileges
		{
			get { return sourceProject.Privileges; }
		}

		public ProjectStatisticsDTO Statistics
		{
			get { return sourceProject.Statistics; }
		}

		public StorageLocationType StorageLocation
		{
			get { return sourceProject.StorageLocation; }
		}

		public Guid Guid
		{
			get { return sourceProject.Guid; }
			set { sourceProject.Guid = value; }
		}

		/// <summary>
		/// Creation is passed to the wrapped project. The new objects join the tree only when a
		/// hierarchy helper or Add puts them there.
		/// </summary>
		public IProjectFile CreateFile()
		{
			return this.sourceProject.CreateFile();
		}

		public IProjectFile CreateFile(Int32 pParentFolderID, String pName)
		{
			return this.sourceProject.CreateFile(pParentFolderID, pName);
		}

		public IProjectFolder CreateFolder()
		{
			return this.sourceProject.CreateFolder();
		}

		public IProjectFolder CreateRootFolder()
		{
			return this.sourceProject.CreateRootFolder();
		}

		#endregion

		/// <summary>
		/// Server only; the file's local info is not refreshed here.
		/// </summary>
		public void RestoreRevision(Mirilix.Studio.Client.IProjectFileRevision pRevision)
		{
			studioWebService.RestoreProjectFileVersion(PublicID, pRevision.ID, pRevision.RevisionID);
		}

		/// <summary>
		/// These members pass straight to the item repository, which holds the tree's items.
		/// </summary>
		public String GetURIFor(IProjectItem targetItem)
		{
			return projectItemRepository.GetURIFor(targetItem);
		}

		public Boolean IsEmpty()
		{
			return projectItemRepository.IsEmpty();
		}

		public Boolean HasItemWithName(Int32 projectItemID, String name)
		{
			return projectItemRepository.HasItemWithName(projectItemID, name);
		}

		public Boolean HasFolderWithName(Int32 projectItemID, String name)
		{
			return projectItemRepository.HasFolderWithName(projectItemID, name);
		}

		public Boolean HasFileWithName(Int32 projectItemID, String name)
		{
			return projectItemRepository.HasFileWithName(projectItemID, name);
		}

		public String GetUniqueFileName(Int32 projectItemID, String desiredName)
		{
			return projectItemRepository.GetUniqueFileName(projectItemID, desiredName);
		}

		public String GetUniqueFolderName(Int32 projectItemID, String desiredName)
		{
			return projectItemRepository.GetUniqueFolderName(projectItemID, desiredName);
		}

		public void Add(IProjectFile item)
		{
			projectItemRepository.Add(item);
		}

		public void Add(IProjectFolder item)
		{
			projectItemRepository.Add(item);
		}

		public void Remove(IProjectFile item)
		{
			projectItemRepository.Remove(item);
		}

		public void Remove(IProjectFolder item)
		{
			projectItemRepository.Remove(item);
		}

		public IEnumerable<IProjectItem> GetFirstLevelOf(Int32 projectItemID)
		{
			return projectItemRepository.GetFirstLevelOf(projectItemID);
		}

		public IEnumerable<IProjectItem> DepthFirstTraversal(Int32 projectItemID)
		{
			return projectItemRepository.DepthFirstTraversal(projectItemID);
		}

		public IEnumerable<IProjectFolder> ParentTraversal(Int32 projectItemID)
		{
			return projectItemRepository.ParentTraversal(projectItemID);
		}

		public IProjectFolder FindParentOf(Int32 projectItemID)
		{
			return projectItemRepository.FindParentOf(projectItemID);
		}

		public IProjectFolder FindFolderByID(Int32 projectFolderID)
		{
			return projectItemRepository.FindFolderByID(projectFolderID);
		}

		public IProjectFile FindFileByID(Int32 projectFileID)
		{
			return projectItemRepository.FindFileByID(projectFileID);
		}

		/// <summary>
		/// The enqueue is thread-safe; nothing is refreshed until the queue is flushed.
		/// </summary>
		public void QueueForSessionFinalization(IProjectFile pProjectFile)
		{
			sessionFinalizationQueue.Enqueue(pProjectFile);
		}

		/// <summary>
		/// Drains the queue in order, refreshing each file's info and then raising its finalize
		/// event. If a refresh throws, that file has already been dequeued and the rest stay queued
		/// for the next flush.
		/// </summary>
		public void FlushSessionFinalizationQueue()
		{
			while (sessionFinalizationQueue.Any())
			{
				IProjectFile projectFile = null;
				// TryDequeue can fail when another thread empties the queue first; the loop then
				// checks the queue again.
				if (sessionFinalizationQueue.TryDequeue(out projectFile))
				{
					UpdateProjectFileInfo(projectFile);
					FinalizeProjectSessionFile(projectFile);
				}
			}
		}

		#endregion

		/// <summary>
		/// The open document of the given type for a project file of the studio client: the one
		/// open for this context's file with the same ID.
		/// </summary>
		public DMSStudioProjectDocument GetOpenDocumentFor(Mirilix.Studio.Client.IStudioProjectFile targetFile, AStudioProjectDocComponent.DocType docType)
		{
			return GetOpenDocumentFor(this.FileFor(targetFile), docType);
		}

		/// <summary>
		/// The open project document in the given state for a project file of the studio client:
		/// the one whose file node has the file's ID.
		/// </summary>
		public DMSStudioProjectDocument GetOpenDocumentFor(Mirilix.Studio.Client.IStudioProjectFile targetFile, DMSStudioProjectDocument.DocType docType)
		{
			var allStudioDocuments = Redline.Core.Documents.Where(d => d.DMSDocument is DMSStudioProjectDocument).Select(d => d.DMSDocument as DMSStudioProjectDocument);
			// Matches on the document's own state rather than on a doc component, so no component
			// is built here.
			return allStudioDocuments.FirstOrDefault(p => p.ProjectFile.Id == targetFile.ID && p.DocumentState == docType);
		}

		#region Studio client's IProjectContext Members

		/// <summary>
		/// The studio client's events are this context's events: a handler in the client's form is
		/// kept with the forwarder that calls it, under the event's name, so it can be removed.
		/// </summary>
		private readonly Dictionary<Tuple<string, Delegate>, List<Delegate>> studioClientHandlers = new Dictionary<Tuple<string, Delegate>, List<Delegate>>();

		/// <summary>
		/// A null handler is ignored. Each add stores a new forwarder under the event name and the
		/// handler, so the same handler added twice has two forwarders attached. Only the map is
		/// locked; the event field itself is changed after the lock is released.
		/// </summary>
		private void AddStudioClientHandler<TArgs>(ref Action<TArgs> pEvent, string pEventName, Delegate pHandler, Action<TArgs> pForwarder)
		{
			if (pHandler == null)
				return;

			var key = Tuple.Create(pEventName, pHandler);
			lock (studioClientHandlers)
			{
				List<Delegate> forwarders;
				if (!studioClientHandlers.TryGetValue(key, out forwarders))
				{
					forwarders = new List<Delegate>();
					studioClientHandlers.Add(key, forwarders);
				}
				forwarders.Add(pForwarder);
			}
			pEvent += pForwarder;
		}

		/// <summary>
		/// Detaches the most recently added forwarder for that name and handler, and drops the key
		/// when none remain. Example: a handler added twice and removed once stays attached once.
		/// Removing a handler that was never added does nothing.
		/// </summary>
		private void RemoveStudioClientHandler<TArgs>(ref Action<TArgs> pEvent, string pEventName, Delegate pHandler)
		{
			if (pHandler == null)
				return;

			var key = Tuple.Create(pEventName, pHandler);
			Delegate forwarder;
			lock (studioClientHandlers)
			{
				List<Delegate> forwarders;
				if (!studioClientHandlers.TryGetValue(key, out forwarders))
					return;
				forwarder = forwarders[forwarders.Count - 1];
				forwarders.RemoveAt(forwarders.Count - 1);
				if (forwarders.Count == 0)
					studioClientHandlers.Remove(key);
			}
			pEvent -= (Action<TArgs>)forwarder;
		}

		/// <summary>
		/// Progress in the client's form carries the bytes sent since the last report (uploads
		/// report only totals, so the increment is taken from the previous total); a cancel set
		/// by the handler goes back to the transfer.
		/// </summary>
		private static Action<TArgs> TransferForwarder<TArgs>(object pSender, EventHandler<Mirilix.Studio.API.Client.Model.TransferEventArgs> pHandler, Func<TArgs, long> pTransferred, Func<TArgs, long> pExpected)
			where TArgs : System.ComponentModel.CancelEventArgs
		{
			// lastTransferred lives as long as the forwarder, so it spans every transfer reported
			// through this subscription. Example: totals of 100 then 250 give increments of 100
			// and 150. If a new transfer then reports 40, which is below 250, the increment is
			// taken as 40.
			long lastTransferred = 0;
			return e =>
			{
				var transferred = pTransferred(e);
				var increment = transferred >= lastTransferred ? transferred - lastTransferred : transferred;
				lastTransferred = transferred;
				var args = new Mirilix.Studio.API.Client.Model.TransferEventArgs(increment, transferred, pExpected(e));
				pHandler(pSender, args);
				// The cancel is combined with an OR, so a cancel already set on the event stays
				// set.
				e.Cancel |= args.Cancel;
			};
		}

		event EventHandler<Mirilix.Studio.API.Client.Model.TransferEventArgs> Mirilix.Studio.Client.IProjectContext.UploadProgressEvent
		{
			add { AddStudioClientHandler(ref UploadProgressEvent, "UploadProgress", value, TransferForwarder<UploadEventArgs>(this, value, e => e.TotalBytesUploaded, e => e.TotalBytesToUpload)); }
			remove { RemoveStudioClientHandler(ref UploadProgressEvent, "UploadProgress", value); }
		}

		event EventHandler<Mirilix.Studio.API.Client.Model.TransferEventArgs> Mirilix.Studio.Client.IProjectContext.CheckInProgressEvent
		{
			add { AddStudioClientHandler(ref CheckInProgressEvent, "CheckInProgress", value, TransferForwarder<CheckInEventArgs>(this, value, e => e.TotalBytesUploaded, e => e.TotalBytesToUpload)); }
			remove { RemoveStudioClientHandler(ref CheckInProgressEvent, "CheckInProgress", value); }
		}

		event EventHandler<Mirilix.Studio.API.Client.Model.TransferEventArgs> Mirilix.Studio.Client.IProjectContext.DownloadProgressEvent
		{
			add
			{
				// Downloads report the increment themselves, so it is passed on unchanged without
				// any tracking.
				AddStudioClientHandler(ref DownloadProgressEvent, "DownloadProgress", value, e =>
				{
					var args = new Mirilix.Studio.API.Client.Model.TransferEventArgs(e.BytesDownloaded, e.TotalBytesDownloaded, e.TotalBytesToDownload);
					value(this, args);
					e.Cancel |= args.Cancel;
				});
			}
			remove { RemoveStudioClientHandler(ref DownloadProgressEvent, "DownloadProgress", value); }
		}

		event EventHandler<Mirilix.Studio.Client.UpdatedProjectFolderEventArgs> Mirilix.Studio.Client.IProjectContext.UpdatedProjectFolderEvent
		{
			// Each forwarder below builds the client's argument type from the context's arguments
			// and calls the client handler with this context as sender.
			add { AddStudioClientHandler(ref UpdatedProjectFolderEvent, "UpdatedProjectFolder", value, e => value(this, new Mirilix.Studio.Client.UpdatedProjectFolderEventArgs(e.ProjectFolder))); }
			remove { RemoveStudioClientHandler(ref UpdatedProjectFolderEvent, "UpdatedProjectFolder", value); }
		}

		event EventHandler<Mirilix.Studio.Client.UpdatedProjectFileEventArgs> Mirilix.Studio.Client.IProjectContext.UpdatedProjectFileEvent
		{
			add { AddStudioClientHandler(ref UpdatedProjectFileEvent, "UpdatedProjectFile", value, e => value(this, new Mirilix.Studio.Client.UpdatedProjectFileEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref UpdatedProjectFileEvent, "UpdatedProjectFile", value); }
		}

		event EventHandler<Mirilix.Studio.Client.UpdatedProjectEventArgs> Mirilix.Studio.Client.IProjectContext.UpdatedProjectEvent
		{
			add { AddStudioClientHandler(ref UpdatedProjectEvent, "UpdatedProject", value, e => value(this, new Mirilix.Studio.Client.UpdatedProjectEventArgs(e.Project))); }
			remove { RemoveStudioClientHandler(ref UpdatedProjectEvent, "UpdatedProject", value); }
		}

		event EventHandler<Mirilix.Studio.Client.UndoCheckOutFileEventArgs> Mirilix.Studio.Client.IProjectContext.UndoCheckOutFileEvent
		{
			add { AddStudioClientHandler(ref UndoCheckOutFileEvent, "UndoCheckOutFile", value, e => value(this, new Mirilix.Studio.Client.UndoCheckOutFileEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref UndoCheckOutFileEvent, "UndoCheckOutFile", value); }
		}

		event EventHandler<Mirilix.Studio.Client.SentFileToSessionEventArgs> Mirilix.Studio.Client.IProjectContext.SentFileToSessionEvent
		{
			add { AddStudioClientHandler(ref SentFileToSessionEvent, "SentFileToSession", value, e => value(this, new Mirilix.Studio.Client.SentFileToSessionEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref SentFileToSessionEvent, "SentFileToSession", value); }
		}

		event EventHandler<Mirilix.Studio.Client.RenamedFolderEventArgs> Mirilix.Studio.Client.IProjectContext.RenamedFolderEvent
		{
			add { AddStudioClientHandler(ref RenamedFolderEvent, "RenamedFolder", value, e => value(this, new Mirilix.Studio.Client.RenamedFolderEventArgs(e.OldFolderPath, e.NewFolderPath, e.ProjectFolder))); }
			remove { RemoveStudioClientHandler(ref RenamedFolderEvent, "RenamedFolder", value); }
		}

		event EventHandler<Mirilix.Studio.Client.RenamedFileEventArgs> Mirilix.Studio.Client.IProjectContext.RenamedFileEvent
		{
			add { AddStudioClientHandler(ref RenamedFileEvent, "RenamedFile", value, e => value(this, new Mirilix.Studio.Client.RenamedFileEventArgs(e.OldFileName, e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref RenamedFileEvent, "RenamedFile", value); }
		}

		event EventHandler<Mirilix.Studio.Client.RemovedFolderFromHierarchyEventArgs> Mirilix.Studio.Client.IProjectContext.RemovedFolderFromHierarchyEvent
		{
			add { AddStudioClientHandler(ref RemovedFolderFromHierarchyEvent, "RemovedFolderFromHierarchy", value, e => value(this, new Mirilix.Studio.Client.RemovedFolderFromHierarchyEventArgs(e.ProjectFolder))); }
			remove { RemoveStudioClientHandler(ref RemovedFolderFromHierarchyEvent, "RemovedFolderFromHierarchy", value); }
		}

		event EventHandler<Mirilix.Studio.Client.RemovedFileFromHierarchyEventArgs> Mirilix.Studio.Client.IProjectContext.RemovedFileFromHierarchyEvent
		{
			add { AddStudioClientHandler(ref RemovedFileFromHierarchyEvent, "RemovedFileFromHierarchy", value, e => value(this, new Mirilix.Studio.Client.RemovedFileFromHierarchyEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref RemovedFileFromHierarchyEvent, "RemovedFileFromHierarchy", value); }
		}

		event EventHandler<Mirilix.Studio.Client.ProjectLeftEventArgs> Mirilix.Studio.Client.IProjectContext.ProjectLeftEvent
		{
			add { AddStudioClientHandler(ref ProjectLeftEvent, "ProjectLeft", value, e => value(this, new Mirilix.Studio.Client.ProjectLeftEventArgs(e.ProjectContext))); }
			remove { RemoveStudioClientHandler(ref ProjectLeftEvent, "ProjectLeft", value); }
		}

		event EventHandler<Mirilix.Studio.Client.ProjectJoinedEventArgs> Mirilix.Studio.Client.IProjectContext.ProjectJoinedEvent
		{
			add { AddStudioClientHandler(ref ProjectJoinedEvent, "ProjectJoined", value, e => value(this, new Mirilix.Studio.Client.ProjectJoinedEventArgs(e.ProjectContext))); }
			remove { RemoveStudioClientHandler(ref ProjectJoinedEvent, "ProjectJoined", value); }
		}

		event EventHandler<Mirilix.Studio.Client.ProjectFileOpenedEventArgs> Mirilix.Studio.Client.IProjectContext.ProjectFileOpenedEvent
		{
			add { AddStudioClientHandler(ref ProjectFileOpenedEvent, "ProjectFileOpened", value, e => value(this, new Mirilix.Studio.Client.ProjectFileOpenedEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref ProjectFileOpenedEvent, "ProjectFileOpened", value); }
		}

		/// <summary>
		/// The client's form names the file's folder as well: its parent in the item tree.
		/// </summary>
		event EventHandler<Mirilix.Studio.Client.ProjectFileClosingEventArgs> Mirilix.Studio.Client.IProjectContext.ProjectFileClosingEvent
		{
			add { AddStudioClientHandler(ref ProjectFileClosingEvent, "ProjectFileClosing", value, e => value(this, new Mirilix.Studio.Client.ProjectFileClosingEventArgs(FindParentOf(e.ProjectFile.ID), e.ProjectFile, e.Document))); }
			remove { RemoveStudioClientHandler(ref ProjectFileClosingEvent, "ProjectFileClosing", value); }
		}

		event EventHandler<Mirilix.Studio.Client.ProjectFileClosedEventArgs> Mirilix.Studio.Client.IProjectContext.ProjectFileClosedEvent
		{
			add { AddStudioClientHandler(ref ProjectFileClosedEvent, "ProjectFileClosed", value, e => value(this, new Mirilix.Studio.Client.ProjectFileClosedEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref ProjectFileClosedEvent, "ProjectFileClosed", value); }
		}

		event EventHandler<Mirilix.Studio.Client.FinalizeProjectSessionFileEventArgs> Mirilix.Studio.Client.IProjectContext.FinalizeProjectSessionFileEvent
		{
			add { AddStudioClientHandler(ref FinalizeProjectSessionFileEvent, "FinalizeProjectSessionFile", value, e => value(this, new Mirilix.Studio.Client.FinalizeProjectSessionFileEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref FinalizeProjectSessionFileEvent, "FinalizeProjectSessionFile", value); }
		}

		event EventHandler<Mirilix.Studio.Client.EditOfflineRequestedEventArgs> Mirilix.Studio.Client.IProjectContext.EditOfflineRequestedEvent
		{
			add { AddStudioClientHandler(ref EditOfflineRequestedEvent, "EditOfflineRequested", value, e => value(this, new Mirilix.Studio.Client.EditOfflineRequestedEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref EditOfflineRequestedEvent, "EditOfflineRequested", value); }
		}

		event EventHandler<Mirilix.Studio.Client.DiscardChangesRequestedEventArgs> Mirilix.Studio.Client.IProjectContext.DiscardChangesRequestedEvent
		{
			add { AddStudioClientHandler(ref DiscardChangesRequestedEvent, "DiscardChangesRequested", value, e => value(this, new Mirilix.Studio.Client.DiscardChangesRequestedEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref DiscardChangesRequestedEvent, "DiscardChangesRequested", value); }
		}

		event EventHandler<Mirilix.Studio.Client.CheckedOutFileEventArgs> Mirilix.Studio.Client.IProjectContext.CheckedOutFileEvent
		{
			add { AddStudioClientHandler(ref CheckedOutFileEvent, "CheckedOutFile", value, e => value(this, new Mirilix.Studio.Client.CheckedOutFileEventArgs(e.ProjectFile, e.CRCOverride))); }
			remove { RemoveStudioClientHandler(ref CheckedOutFileEvent, "CheckedOutFile", value); }
		}

		event EventHandler<Mirilix.Studio.Client.CheckedInFileEventArgs> Mirilix.Studio.Client.IProjectContext.CheckedInFileEvent
		{
			add { AddStudioClientHandler(ref CheckedInFileEvent, "CheckedInFile", value, e => value(this, new Mirilix.Studio.Client.CheckedInFileEventArgs(e.ProjectFile))); }
			remove { RemoveStudioClientHandler(ref CheckedInFileEvent, "CheckedInFile", value); }
		}

		event EventHandler<Mirilix.Studio.Client.BatchUpdatedProjectFileEventArgs> Mirilix.Studio.Client.IProjectContext.BatchUpdatedProjectFileEvent
		{
			add { AddStudioClientHandler(ref BatchUpdatedProjectFileEvent, "BatchUpdatedProjectFile", value, e => value(this, new Mirilix.Studio.Client.BatchUpdatedProjectFileEventArgs(e.Parent, e.UpdatedProjectFiles))); }
			remove { RemoveStudioClientHandler(ref BatchUpdatedProjectFileEvent, "BatchUpdatedProjectFile", value); }
		}

		event EventHandler<Mirilix.Studio.Client.BatchRemovedFolderFromHierarchyEventArgs> Mirilix.Studio.Client.IProjectContext.BatchRemovedFolderFromHierarchyEvent
		{
			add { AddStudioClientHandler(ref BatchRemovedFolderFromHierarchyEvent, "BatchRemovedFolderFromHierarchy", value, e => value(this, new Mirilix.Studio.Client.BatchRemovedFolderFromHierarchyEventArgs(e.Parent, e.DeletedProjectFolders))); }
			remove { RemoveStudioClientHandler(ref BatchRemovedFolderFromHierarchyEvent, "BatchRemovedFolderFromHierarchy", value); }
		}

		event EventHandler<Mirilix.Studio.Client.BatchRemovedFileFromHierarchyEventArgs> Mirilix.Studio.Client.IProjectContext.BatchRemovedFileFromHierarchyEvent
		{
			add { AddStudioClientHandler(ref BatchRemovedFileFromHierarchyEvent, "BatchRemovedFileFromHierarchy", value, e => value(this, new Mirilix.Studio.Client.BatchRemovedFileFromHierarchyEventArgs(e.Parent, e.DeletedProjectFiles))); }
			remove { RemoveStudioClientHandler(ref BatchRemovedFileFromHierarchyEvent, "BatchRemovedFileFromHierarchy", value); }
		}

		event EventHandler<Mirilix.Studio.Client.BatchAddedFileToHierarchyEventArgs> Mirilix.Studio.Client.IProjectContext.BatchAddedFileToHierarchyEvent
		{
			add { AddStudioClientHandler(ref BatchAddedFileToHierarchyEvent, "BatchAddedFileToHierarchy", value, e => value(this, new Mirilix.Studio.Client.BatchAddedFileToHierarchyEventArgs(e.Parent, e.AddedProjectFiles, e.ShowByForce))); }
			remove { RemoveStudioClientHandler(ref BatchAddedFileToHierarchyEvent, "BatchAddedFileToHierarchy", value); }
		}

		event EventHandler<Mirilix.Studio.Client.AddedFolderToHierarchyEventArgs> Mirilix.Studio.Client.IProjectContext.AddedFolderToHierarchyEvent
		{
			add { AddStudioClientHandler(ref AddedFolderToHierarchyEvent, "AddedFolderToHierarchy", value, e => value(this, new Mirilix.Studio.Client.AddedFolderToHierarchyEventArgs(e.ProjectFolder, e.ShowByForce))); }
			remove { RemoveStudioClientHandler(ref AddedFolderToHierarchyEvent, "AddedFolderToHierarchy", value); }
		}

		event EventHandler<Mirilix.Studio.Client.AddedFileToHierarchyEventArgs> Mirilix.Studio.Client.IProjectContext.AddedFileToHierarchyEvent
		{
			add { AddStudioClientHandler(ref AddedFileToHierarchyEvent, "AddedFileToHierarchy", value, e => value(this, new Mirilix.Studio.Client.AddedFileToHierarchyEventArgs(e.ProjectFile, e.ShowByForce))); }
			remove { RemoveStudioClientHandler(ref AddedFileToHierarchyEvent, "AddedFileToHierarchy", value); }
		}

		Mirilix.Studio.Client.IPendingChangesService Mirilix.Studio.Client.IProjectContext.PendingChangesService
		{
			get { return PendingChangesService; }
			// The client's service must be this context's service type, or the cast throws; the
			// same once-only rule as the main setter applies.
			set { PendingChangesService = (IPendingChangesService)value; }
		}

		/// <summary>
		/// Raised by DetectMissingPendingChangeFor, with the client's handler signature rather than
		/// an Action.
		/// </summary>
		public event EventHandler<Mirilix.Studio.Client.DetectedMissingPendingChangeEventArgs> DetectedMissingPendingChangeEvent;

		/// <summary>
		/// Raised around the folder part of a refresh, so listeners can hold off work until the
		/// batch of hierarchy changes has been applied.
		/// </summary>
		public event EventHandler<EventArgs> BatchUpdateHierarchyStartEvent;

		public event EventHandler<EventArgs> BatchUpdateHierarchyEndEvent;

		/// <summary>
		/// The event is copied to a local first, so a handler removed between the check and the
		/// call does not lead to a call on null.
		/// </summary>
		private void RaiseBatchUpdateHierarchy(EventHandler<EventArgs> pEvent)
		{
			var handler = pEvent;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// A file or folder in the client's form stands for this context's item with its ID (from
		/// the item tree, else loaded from the server).
		/// </summary>
		private IProjectFile ProjectFileFor(Mirilix.Studio.Client.IStudioProjectFile pFile)
		{
			// A client file that is already this context's type is used as it is. Otherwise the
			// tree is searched by ID, and as a last step the file is loaded from the server, which
			// also adds it to the tree.
			return pFile as IProjectFile ?? FindFileByID(pFile.ID) ?? LoadProjectFileByID(pFile.ID);
		}

		/// <summary>
		/// Same three steps for folders; a folder loaded from the server joins the tree under its
		/// parent when that parent is known.
		/// </summary>
		private IProjectFolder ProjectFolderFor(Mirilix.Studio.Client.IStudioProjectFolder pFolder)
		{
			return pFolder as IProjectFolder ?? FindFolderByID(pFolder.ID) ?? LoadProjectFolderByID(pFolder.ID);
		}

		/// <summary>
		/// Reports a file checked out by this user that has no pending change; creating the record
		/// is left to the handlers (CreateMissingPendingChangeFor).
		/// </summary>
		public bool DetectMissingPendingChangeFor(Mirilix.Studio.Client.IStudioProjectFile pProjectFile)
		{
			// Returns false for a file not checked out by this user, or for one that already has a
			// pending change. Otherwise it raises the event and returns true, whether or not
			// anyone handled it.
			var projectFile = ProjectFileFor(pProjectFile);
			if (projectFile.State != ProjectFileState.CheckedOutByMe)
				return false;

			if (HasPendingChange(projectFile))
				return false;

			var handler = DetectedMissingPendingChangeEvent;
			if (handler != null)
				handler(this, new Mirilix.Studio.Client.DetectedMissingPendingChangeEventArgs(projectFile));
			return true;
		}

		/// <summary>
		/// The CRC is the one the server holds for the file.
		/// </summary>
		public void CreateMissingPendingChangeFor(Mirilix.Studio.Client.IStudioProjectFile pProjectFile)
		{
			PendingChangesService.CreatePendingChange(ProjectFileFor(pProjectFile), PendingChangeState.CompliantEdit, Services.Abstractions.CRCSource.PROJECT_FILE_METADATA, -1);
		}

		/// <summary>
		/// The folder permission trees of the whole project (everyone), of each user and of each
		/// group, read from the server through the signed-in user's connection. The root's direct
		/// children are refreshed first, so the trees have folder objects to hang settings on.
		/// </summary>
		public Dictionary<OrganizationUnit, object> GetProjectFolderPermissions()
		{
			// The call waits synchronously on the connection's asynchronous request, so the
			// calling thread blocks until the server answers.
			RefreshFolderContents(FindFolderByID(RootFolderID), false);
			var studioUser = StudioManager.Instance.StudioViewModel.StudioUser;
			var connection = studioUser.AuthenticatedConnection;
			var res = connection.GetProjectFolderPermissions(new Mirilix.Studio.Client.SDK.Projects.StudioProjectId(connection.Endpoint, PublicID)).GetAwaiter().GetResult();

			var data = new Dictionary<OrganizationUnit, object>();
			// Keys are built fresh on each call and are all Clean. The project entry comes first,
			// then users, then groups, the opposite order of groups and users to
			// GetProjectPermissions.
			var everyBody = new OrganizationUnit { Name = Resources.StrEveryone, Type = OrganizationUnitType.ProjectGroup, State = UIState.Clean };
			data.Add(everyBody, BuildCustomPermissionObject(ToFolderPermissions(res.FolderPermissions), true));

			foreach (var user in res.UserFolderPermissions)
			{
				var currentUser = new OrganizationUnit { Name = user.Email, Type = OrganizationUnitType.User, State = UIState.Clean };
				data.Add(currentUser, BuildCustomPermissionObject(ToFolderPermissions(user.FolderPermissions), false));
			}

			foreach (var group in res.GroupFolderPermissions)
			{
				var currentGroup = new OrganizationUnit { Name = group.Name, Type = OrganizationUnitType.Group, State = UIState.Clean };
				data.Add(currentGroup, BuildCustomPermissionObject(ToFolderPermissions(group.FolderPermissions), false));
			}

			return data;
		}

		/// <summary>
		/// A null list from the server becomes an empty one, so an entry with no settings still
		/// gets a full tree.
		/// </summary>
		private static List<Mirilix.Studio.Client.SDK.Data.FolderPermission> ToFolderPermissions(IEnumerable<Mirilix.Studio.API.Model.FolderPermissionDto> pPermissions)
		{
			return (pPermissions ?? Enumerable.Empty<Mirilix.Studio.API.Model.FolderPermissionDto>())
				.Select(p => new Mirilix.Studio.Client.SDK.Data.FolderPermission { FolderID = p.FolderID, Permission = p.Permission })
				.ToList();
		}

		/// <summary>
		/// The folder permission settings of one user, group or the whole project, as a tree from
		/// the project root. A folder with no setting of its own inherits; at the root the project
		/// allows everything and a user or group inherits the project's setting. Subfolders are
		/// built when first asked for, and a folder whose children are not loaded yet is refreshed
		/// once.
		/// </summary>
		public object BuildCustomPermissionObject(List<Mirilix.Studio.Client.SDK.Data.FolderPermission> permissions, bool pProjectWide)
		{
			// Example: with no root record, a project-wide tree gets ReadWriteDelete at the root
			// and a user or group tree gets Inherit. A root record of any value overrides both.
			// The root's direct children are built at once, into the list the SubFolders function
			// returns, while deeper levels wait until asked.
			var root = FindFolderByID(RootFolderID);
			var rootPermission = permissions.FirstOrDefault(p => p.FolderID == root.ID);
			var rootDefault = rootPermission != null
				? (Mirilix.Studio.Client.Projects.ProjectFolderPermissions.FolderPermissionSettings)rootPermission.Permission
				: (pProjectWide ? Mirilix.Studio.Client.Projects.ProjectFolderPermissions.FolderPermissionSettings.ReadWriteDelete : Mirilix.Studio.Client.Projects.ProjectFolderPermissions.FolderPermissionSettings.Inherit);

			Mirilix.Studio.Client.Projects.ProjectFolderPermissions.ProjectFolderPermissionSetting rootSetting;
			if (pProjectWide)
				rootSetting = new Mirilix.Studio.Client.Projects.ProjectFolderPermissions.RootProjectWideFolderPermissionSetting();
			else
				rootSetting = new Mirilix.Studio.Client.Projects.ProjectFolderPermissions.RootUserOrGroupProjectFolderPermissionSetting();
			rootSetting.Name = Resources.StrProjectRoot;
			rootSetting.DefaultValue = rootDefault;
			rootSetting.ProjectFolderID = root.ID;

			var rootSubFolders = root.FolderIds.Select(id => BuildFolderPermission(permissions, FindFolderByID(id))).ToList();
			return new Mirilix.Studio.Client.Projects.ProjectFolderPermissions
			{
				RootFolder = new Mirilix.Studio.Client.Projects.ProjectFolderPermissions.ProjectFolderPermission
				{
					Permission = rootSetting,
					SubFolders = () => rootSubFolders
				}
			};
		}

		/// <summary>
		/// A folder with no record of its own gets Inherit. After its first call, SubFolders
		/// replaces itself with a function that returns the built list, so later reads return the
		/// same objects, and settings edited on them are kept.
		/// </summary>
		private Mirilix.Studio.Client.Projects.ProjectFolderPermissions.ProjectFolderPermission BuildFolderPermission(List<Mirilix.Studio.Client.SDK.Data.FolderPermission> permissions, IProjectFolder folder)
		{
			var permission = permissions.FirstOrDefault(p => p.FolderID == folder.ID);
			var folderPermission = new Mirilix.Studio.Client.Projects.ProjectFolderPermissions.ProjectFolderPermission
			{
				Permission = new Mirilix.Studio.Client.Projects.ProjectFolderPermissions.ProjectFolderPermissionSetting
				{
					Name = folder.Name,
					DefaultValue = permission != null
						? (Mirilix.Studio.Client.Projects.ProjectFolderPermissions.FolderPermissionSettings)permission.Permission
						: Mirilix.Studio.Client.Projects.ProjectFolderPermissions.FolderPermissionSettings.Inherit,
					ProjectFolderID = folder.ID
				}
			};
			folderPermission.SubFolders = () =>
			{
				// A folder counts as unloaded when it lists no subfolders and no files, so a
				// folder that is truly empty is also refreshed once.
				if (!folderPermission.Refreshed && folder.FolderIds.Count == 0 && folder.FileIds.Count == 0)
				{
					RefreshFolderContents(folder, false);
					folderPermission.Refreshed = true;
				}

				var subFolders = folder.FolderIds.Select(id => BuildFolderPermission(permissions, FindFolderByID(id))).ToList();
				folderPermission.SubFolders = () => subFolders;
				return subFolders;
			};
			return folderPermission;
		}

		public string Hostname
		{
			get { return sourceProject.Hostname; }
		}

		public int? PermissionVersion
		{
			get { return sourceProject.PermissionVersion; }
		}

		/// <summary>
		/// Returns the shared cache service held by StudioManager, not one owned by this context.
		/// </summary>
		public Mirilix.Studio.Client.Cache.IStudioCacheService CacheService
		{
			get { return StudioManager.StudioCacheService; }
		}

		/// <summary>
		/// The local copies of the project's files, at the paths this context gives them.
		/// </summary>
		public Mirilix.Studio.Client.IStudioProjectFileSystem GetFileSystem()
		{
			// Each call makes a new file system object built over this context as its path
			// provider.
			return new Mirilix.Studio.Client.Projects.Services.StudioProjectFileSystem(this);
		}

		/// <summary>
		/// The client path queries map the client file to this context's file first, which may load
		/// it from the server.
		/// </summary>
		string Mirilix.Studio.Client.Projects.IProjectPathProvider.GetActiveCopyPathFor(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return GetActiveCopyPathFor(ProjectFileFor(targetFile));
		}

		string Mirilix.Studio.Client.Projects.IProjectPathProvider.GetWorkingCopyPathFor(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return GetWorkingCopyPathFor(ProjectFileFor(targetFile));
		}

		string Mirilix.Studio.Client.Projects.IProjectPathProvider.GetProjectCopyPathFor(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return GetProjectCopyPathFor(ProjectFileFor(targetFile));
		}

		/// <summary>
		/// This context keeps its copies flat by file ID (StudioPathUtil): there is no folder
		/// working tree and no project copy backup.
		/// </summary>
		string Mirilix.Studio.Client.Projects.IProjectPathProvider.GetWorkingCopyPathFor(Mirilix.Studio.Client.IStudioProjectFolder targetFolder)
		{
			throw new NotSupportedException();
		}

		string Mirilix.Studio.Client.Projects.IProjectPathProvider.GetProjectCopyBackupPathFor(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The client interface's forms of these members go to the wrapped project cast to the
		/// client's project interface.
		/// </summary>
		void Mirilix.Studio.Client.IStudioProject.UpdatePropertiesFrom(Mirilix.Studio.Client.SDK.Data.Project source)
		{
			((Mirilix.Studio.Client.IStudioProject)sourceProject).UpdatePropertiesFrom(source);
		}

		Mirilix.Studio.Client.SDK.Data.UserAccessControlMode Mirilix.Studio.Client.IStudioProject.AccessControlMode
		{
			get { return ((Mirilix.Studio.Client.IStudioProject)sourceProject).AccessControlMode; }
			set { ((Mirilix.Studio.Client.IStudioProject)sourceProject).AccessControlMode = value; }
		}

		Mirilix.Studio.Client.SDK.Projects.StorageLocationType Mirilix.Studio.Client.IStudioProject.StorageLocation
		{
			get { return ((Mirilix.Studio.Client.IStudioProject)sourceProject).StorageLocation; }
		}

		List<Mirilix.Studio.Client.SDK.Data.Session> Mirilix.Studio.Client.IStudioProject.Sessions
		{
			get { return ((Mirilix.Studio.Client.IStudioProject)sourceProject).Sessions; }
		}

		Mirilix.Studio.Client.ProjectStatisticsDTO Mirilix.Studio.Client.IStudioProject.Statistics
		{
			get { return ((Mirilix.Studio.Client.IStudioProject)sourceProject).Statistics; }
		}

		/// <summary>
		/// Return the same objects as the main create methods, typed for the client; nothing is
		/// added to the tree.
		/// </summary>
		Mirilix.Studio.Client.IStudioProjectFile Mirilix.Studio.Client.IProjectContext.CreateFile()
		{
			return CreateFile();
		}

		Mirilix.Studio.Client.IStudioProjectFile Mirilix.Studio.Client.IProjectContext.CreateFile(int pParentFolderID, string pName)
		{
			return CreateFile(pParentFolderID, pName);
		}

		Mirilix.Studio.Client.IStudioProjectFolder Mirilix.Studio.Client.IProjectContext.CreateFolder()
		{
			return CreateFolder();
		}

		Mirilix.Studio.Client.IStudioProjectFolder Mirilix.Studio.Client.IProjectContext.CreateRootFolder()
		{
			return CreateRootFolder();
		}

		/// <summary>
		/// Each client operation below maps its items with ProjectFileFor or ProjectFolderFor and
		/// then calls the main method, so every rule above applies to them unchanged.
		/// </summary>
		void Mirilix.Studio.Client.IProjectContext.UpdateProjectFolderInfo(Mirilix.Studio.Client.IStudioProjectFolder pProjectFolder)
		{
			UpdateProjectFolderInfo(ProjectFolderFor(pProjectFolder));
		}

		void Mirilix.Studio.Client.IProjectContext.UpdateProjectFileInfo(Mirilix.Studio.Client.IStudioProjectFile pProjectFile)
		{
			UpdateProjectFileInfo(ProjectFileFor(pProjectFile));
		}

		void Mirilix.Studio.Client.IProjectContext.UndoCheckOut(Mirilix.Studio.Client.IStudioProjectFile pProjectFile)
		{
			UndoCheckOut(ProjectFileFor(pProjectFile));
		}

		void Mirilix.Studio.Client.IProjectContext.ToggleSyncState(Mirilix.Studio.Client.IStudioProjectFolder target)
		{
			ToggleSyncState(ProjectFolderFor(target));
		}

		void Mirilix.Studio.Client.IProjectContext.ToggleSyncState(Mirilix.Studio.Client.IStudioProjectFile target)
		{
			ToggleSyncState(ProjectFileFor(target));
		}

		void Mirilix.Studio.Client.IProjectContext.Open(Mirilix.Studio.Client.IStudioProjectFile projectFile)
		{
			Open(ProjectFileFor(projectFile));
		}

		void Mirilix.Studio.Client.IProjectContext.FinalizeProjectSessionFile(Mirilix.Studio.Client.IStudioProjectFile projectFile)
		{
			FinalizeProjectSessionFile(ProjectFileFor(projectFile));
		}

		void Mirilix.Studio.Client.IProjectContext.EditOffline(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			EditOffline(ProjectFileFor(targetFile));
		}

		void Mirilix.Studio.Client.IProjectContext.DownloadProjectFileTo(string downloadTargetPath, Mirilix.Studio.Client.IStudioProjectFile pProjectFile)
		{
			DownloadProjectFileTo(downloadTargetPath, ProjectFileFor(pProjectFile));
		}

		void Mirilix.Studio.Client.IProjectContext.DiscardChanges(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			DiscardChanges(ProjectFileFor(targetFile));
		}

		void Mirilix.Studio.Client.IProjectContext.Close(Mirilix.Studio.Client.IStudioProjectFile targetFile, Document pDocument)
		{
			Close(ProjectFileFor(targetFile), pDocument);
		}

		void Mirilix.Studio.Client.IProjectContext.CheckoutFileToSession(Mirilix.Studio.Client.IStudioProjectFile pProjectFile, string pSessionID)
		{
			CheckoutFileToSession(ProjectFileFor(pProjectFile), pSessionID);
		}

		void Mirilix.Studio.Client.IProjectContext.CheckOut(Mirilix.Studio.Client.IStudioProjectFile pProjectFile, int pCRCOverride)
		{
			CheckOut(ProjectFileFor(pProjectFile), pCRCOverride);
		}

		/// <summary>
		/// This context's check-in (the data service's) leaves the major or minor choice to the
		/// server; a choice it cannot send is refused rather than dropped.
		/// </summary>
		void Mirilix.Studio.Client.IProjectContext.CheckIn(Mirilix.Studio.Client.IStudioProjectFile pProjectFile, string pComment, bool? pIsMajor)
		{
			if (pIsMajor.HasValue)
				throw new NotSupportedException();

			CheckIn(ProjectFileFor(pProjectFile), pComment);
		}

		void Mirilix.Studio.Client.IProjectContext.QueueForSessionFinalization(Mirilix.Studio.Client.IStudioProjectFile pProjectFile)
		{
			QueueForSessionFinalization(ProjectFileFor(pProjectFile));
		}

		int Mirilix.Studio.Client.IProjectContext.GetCRCFromPendingChangeFor(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return GetCRCFromPendingChangeFor(ProjectFileFor(targetFile));
		}

		bool Mirilix.Studio.Client.IProjectContext.RenameFolder(Mirilix.Studio.Client.IStudioProjectFolder pFolder, string pName)
		{
			return RenameFolder(ProjectFolderFor(pFolder), pName);
		}

		bool Mirilix.Studio.Client.IProjectContext.RenameFile(Mirilix.Studio.Client.IStudioProjectFile pFile, string pName)
		{
			return RenameFile(ProjectFileFor(pFile), pName);
		}

		bool Mirilix.Studio.Client.IProjectContext.RefreshFolderContents(Mirilix.Studio.Client.IStudioProjectFolder target, bool showByForce, bool recursive)
		{
			// A null folder is passed on as null, so the main method refreshes the root.
			return RefreshFolderContents(target == null ? null : ProjectFolderFor(target), showByForce, recursive);
		}

		bool Mirilix.Studio.Client.IProjectContext.IsOpen(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return IsOpen(ProjectFileFor(targetFile));
		}

		bool Mirilix.Studio.Client.IProjectContext.HasRogueEdit(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return HasRogueEdit(ProjectFileFor(targetFile));
		}

		bool Mirilix.Studio.Client.IProjectContext.HasPendingChange(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return HasPendingChange(ProjectFileFor(targetFile));
		}

		bool Mirilix.Studio.Client.IProjectContext.HasConflictFor(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return HasConflictFor(ProjectFileFor(targetFile));
		}

		bool Mirilix.Studio.Client.IProjectContext.HasCompliantEditFor(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return HasCompliantEditFor(ProjectFileFor(targetFile));
		}

		bool Mirilix.Studio.Client.IProjectContext.DetectConflictFor(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return DetectConflictFor(ProjectFileFor(targetFile));
		}

		bool Mirilix.Studio.Client.IProjectContext.DeleteFolder(Mirilix.Studio.Client.IStudioProjectFolder pFolder)
		{
			return DeleteFolder(ProjectFolderFor(pFolder));
		}

		bool Mirilix.Studio.Client.IProjectContext.DeleteFile(Mirilix.Studio.Client.IStudioProjectFile pProjectFile)
		{
			return DeleteFile(ProjectFileFor(pProjectFile));
		}

		/// <summary>
		/// Loads by path or ID take no client item, so they return the main results without any
		/// mapping.
		/// </summary>
		Mirilix.Studio.Client.IStudioProjectFolder Mirilix.Studio.Client.IProjectContext.LoadProjectFolderByPath(string pProjectPartialPath)
		{
			return LoadProjectFolderByPath(pProjectPartialPath);
		}

		Mirilix.Studio.Client.IStudioProjectFolder Mirilix.Studio.Client.IProjectContext.LoadProjectFolderByID(int projectFolderID, bool showByForce)
		{
			return LoadProjectFolderByID(projectFolderID, showByForce);
		}

		Mirilix.Studio.Client.IStudioProjectFolder Mirilix.Studio.Client.IProjectContext.AddFolderToFolder(string newFolderName, Mirilix.Studio.Client.IStudioProjectFolder parent)
		{
			return AddFolderToFolder(newFolderName, ProjectFolderFor(parent));
		}

		Mirilix.Studio.Client.IStudioProjectFile Mirilix.Studio.Client.IProjectContext.LoadProjectFileByPath(string path)
		{
			return LoadProjectFileByPath(path);
		}

		Mirilix.Studio.Client.IStudioProjectFile Mirilix.Studio.Client.IProjectContext.LoadProjectFileByID(int projectFileID)
		{
			return LoadProjectFileByID(projectFileID);
		}

		Mirilix.Studio.Client.IStudioProjectFile Mirilix.Studio.Client.IProjectContext.AddFileToFolder(string sourcePath, string fileName, Mirilix.Studio.Client.IStudioProjectFolder folder)
		{
			return AddFileToFolder(sourcePath, fileName, ProjectFolderFor(folder));
		}

		IEnumerable<Mirilix.Studio.Client.IProjectFileRevision> Mirilix.Studio.Client.IProjectContext.GetProjectItemHistoryByID(Mirilix.Studio.Client.IStudioProjectFile targetFile)
		{
			return GetProjectItemHistoryByID(ProjectFileFor(targetFile));
		}

		/// <summary>
		/// The sessions and restricted users in the client's types: the same values.
		/// </summary>
		List<Mirilix.Studio.Client.SDK.Data.Session> Mirilix.Studio.Client.IProjectContext.GetSessions()
		{
			// Only the public ID, name and owner email are copied into each client session.
			return GetSessions().Select(s => new Mirilix.Studio.Client.SDK.Data.Session
			{
				PublicID = s.PublicID,
				Name = s.Name,
				OwnerEmail = s.OwnerEmail
			}).ToList();
		}

		List<Mirilix.Studio.Client.StudioSessionRestrictedAttendee> Mirilix.Studio.Client.IProjectContext.GetRestrictedUsers()
		{
			// Access is converted through its number, so the two restricted status enums must keep
			// the same numeric values.
			return GetRestrictedUsers().Select(u => new Mirilix.Studio.Client.StudioSessionRestrictedAttendee
			{
				Name = u.Name,
				State = u.State,
				Type = u.Type,
				Access = (Mirilix.Studio.Client.RestrictedStatusEnum)(int)u.Access
			}).ToList();
		}

		/// <summary>
		/// The server's response in the client's types: both read the same XML.
		/// </summary>
		Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse Mirilix.Studio.Client.IProjectContext.GetAllProjectItems(int targetFolderID)
		{
			// A null reply stays null and is not serialized.
			var response = GetAllProjectItems(targetFolderID);
			if (response == null)
				return null;

			var serializer = new System.Xml.Serialization.XmlSerializer(typeof(MirilixCollaborationResponse));
			using (var writer = new StringWriter())
			{
				serializer.Serialize(writer, response);
				return Mirilix.Studio.Client.SDK.Data.Serialization.DeserializeObjectFromXML<Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse>(writer.ToString());
			}
		}

		/// <summary>
		/// The repository's client-facing add, remove and URI members are reached by casting it to
		/// the client interface. The listing and lookup members instead go through this context's
		/// own methods.
		/// </summary>
		string Mirilix.Studio.Client.IProjectItemRepository.GetURIFor(Mirilix.Studio.Client.IStudioProjectItem targetItem)
		{
			return ((Mirilix.Studio.Client.IProjectItemRepository)projectItemRepository).GetURIFor(targetItem);
		}

		void Mirilix.Studio.Client.IProjectItemRepository.Add(Mirilix.Studio.Client.IStudioProjectFile item)
		{
			((Mirilix.Studio.Client.IProjectItemRepository)projectItemRepository).Add(item);
		}

		void Mirilix.Studio.Client.IProjectItemRepository.Add(Mirilix.Studio.Client.IStudioProjectFolder item)
		{
			((Mirilix.Studio.Client.IProjectItemRepository)projectItemRepository).Add(item);
		}

		void Mirilix.Studio.Client.IProjectItemRepository.Remove(Mirilix.Studio.Client.IStudioProjectFile item)
		{
			((Mirilix.Studio.Client.IProjectItemRepository)projectItemRepository).Remove(item);
		}

		void Mirilix.Studio.Client.IProjectItemRepository.Remove(Mirilix.Studio.Client.IStudioProjectFolder item)
		{
			((Mirilix.Studio.Client.IProjectItemRepository)projectItemRepository).Remove(item);
		}

		IEnumerable<Mirilix.Studio.Client.IStudioProjectItem> Mirilix.Studio.Client.IProjectItemRepository.GetFirstLevelOf(int projectItemID)
		{
			// Cast checks each item lazily as the sequence is enumerated, so an item that is not
			// of the client type fails then, not here.
			return GetFirstLevelOf(projectItemID).Cast<Mirilix.Studio.Client.IStudioProjectItem>();
		}

		IEnumerable<Mirilix.Studio.Client.IStudioProjectItem> Mirilix.Studio.Client.IProjectItemRepository.DepthFirstTraversal(int projectItemID)
		{
			return DepthFirstTraversal(projectItemID).Cast<Mirilix.Studio.Client.IStudioProjectItem>();
		}

		IEnumerable<Mirilix.Studio.Client.IStudioProjectFolder> Mirilix.Studio.Client.IProjectItemRepository.ParentTraversal(int projectItemID)
		{
			return ParentTraversal(projectItemID);
		}

		Mirilix.Studio.Client.IStudioProjectFolder Mirilix.Studio.Client.IProjectItemRepository.FindParentOf(int projectItemID)
		{
			return FindParentOf(projectItemID);
		}

		Mirilix.Studio.Client.IStudioProjectFolder Mirilix.Studio.Client.IProjectItemRepository.FindFolderByID(int projectFolderID)
		{
			return FindFolderByID(projectFolderID);
		}

		Mirilix.Studio.Client.IStudioProjectFile Mirilix.Studio.Client.IProjectItemRepository.FindFileByID(int projectFileID)
		{
			return FindFileByID(projectFileID);
		}

		#endregion

	}
}
