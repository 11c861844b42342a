/*
 * Client-side model of one project file: server fields arrive through UpdatePropertiesFrom, which
 * also derives the lock state and session, while conflict, open and sync state are asked of
 * StudioManager's active project and cache service. Sync state is memoized per instance in two
 * flag-and-value pairs, one for the stored state and one for the computed state. Toggling or
 * clearing overwrites the stored one, invalidates the computed one and clears the included-items
 * cache of every ancestor folder. Whether a project copy can be opened is evaluated lazily, and
 * again only after ForceAvailabilityCheck.
 */
using System;
using System.Linq;
using System.IO;
using DradeZa;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Utilities;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;

	public class ProjectFile : IProjectFile, IProjectItem
	{
		/// <summary>
		/// Set by ForceAvailabilityCheck and cleared only once an evaluation with an active project
		/// has run.
		/// </summary>
		private bool _checkAvailabilityOfProjectCopyFile;
		private bool _isAvailableForProjectCopyOpen;

		#region Constructors

		public ProjectFile(IProject pProject)
		{
			Project = pProject;
			// The storage location is copied once here and afterwards changes only through
			// UpdatePropertiesFrom or the setter.
			StorageLocation = Project.StorageLocation;
			ForceAvailabilityCheck();
		}

		public ProjectFile(IProject pProject, int pParentFolderID, string pName)
		{
			Project = pProject;
			ParentFolderID = pParentFolderID;
			Name = pName;
			StorageLocation = Project.StorageLocation;
			ForceAvailabilityCheck();
		}

		public ProjectFile()
		{
			// With no project, members that read Project.PublicID throw, and Project can't be
			// assigned later from outside the class.
			Project = null;
			StorageLocation = StorageLocationType.AmazonS3Cloud;
			ForceAvailabilityCheck();
		}

		#endregion

		#region Properties

		public Int32 ID { get; set; }

		public Guid GUID { get; set; }

		public Int32 ParentFolderID { get; set; }

		public IProject Project { get; private set; }

		public string Name { get; set; }

		public string TempFilePath()
			{
				// Recomputed on every call from the current user's code and GUID, so GUID must be
				// set first.
				var userCode = StudioManager.UserCodeProvider.GetUserCodeFor(APreferences.Keg.StudioURL, StudioManager.Credentials.Email);
				return StudioPathUtil.TempFilePath(userCode, GUID);
			}

		public StorageLocationType StorageLocation { get; set; }

		public Int64 Size { get; set; }

		public Int32 CRC { get; set; }

		public DateTime Created { get; set; }

		public bool ConflictDetected
		{
			// Not cached: each read asks the active project again.
			get { return StudioManager.Client.ActiveProject.DetectConflictFor(this); }
		}


		public ProjectFileState State { get; set; }

		public bool IsOpen
		{
			get { return StudioManager.Client.ActiveProject.IsOpen(this); }
		}

		public bool IsPDF
		{
			get
			{
				var name = Name ?? string.Empty;
				// A null Name counts as empty; the extension check ignores case, so "Plan.PDF" is
				// a PDF.
				return System.IO.Path.GetExtension(name).ToLower() == ".pdf";
			}
		}

		public string LockOwner { get; set; }

		public int? Permission { get; set; }

		public string VersionNumber { get; set; }

		/// <summary>
		/// A Revu set (.bex) rather than a document.
		/// </summary>
		public bool IsSet
		{
			get
			{
				var name = Name ?? string.Empty;
				return System.IO.Path.GetExtension(name).ToLower() == ".bex";
			}
		}

		/// <summary>
		/// The project context the file belongs to: its project when that is a context, else the
		/// active project.
		/// </summary>
		Mirilix.Studio.Client.IProjectContext Mirilix.Studio.Client.IStudioProjectItem.Project
		{
			// The as-cast gives null when Project is null or not a project context, which selects
			// the active project.
			get { return Project as Mirilix.Studio.Client.IProjectContext ?? StudioManager.Client.ActiveProject; }
		}

		Mirilix.Studio.Client.SDK.Projects.StorageLocationType Mirilix.Studio.Client.IStudioProjectFile.StorageLocation
		{
			get
			{
				// Only cloud storage maps to the SDK's cloud value; every other location becomes
				// server database storage.
				return StorageLocation == StorageLocationType.AmazonS3Cloud
					? Mirilix.Studio.Client.SDK.Projects.StorageLocationType.AmazonS3Cloud
					: Mirilix.Studio.Client.SDK.Projects.StorageLocationType.StudioServerDB;
			}
		}

		#region Session

		public SessionDTO Session { get; set; }

		public string SessionName
		{
			// These three throw when Session is null, which UpdatePropertiesFrom sets for every
			// state except InSession.
			get { return Session.Name; }
		}

		public string SessionID
		{
			get { return Session.PublicID; }
		}

		public string SessionOwnerEmail
		{
			get { return Session.OwnerEmail; }
		}

		#endregion

		/// <summary>
		/// Only UpdatePropertiesFrom assigns it.
		/// </summary>
		public string Path { get; private set; }

		#endregion

		#region Sync

		private bool _isSyncStateCached;
		/// <summary>
		/// Once read, the value stays until a toggle or clear replaces it; UpdatePropertiesFrom
		/// doesn't reset it.
		/// </summary>
		private SyncState _cachedSyncState;

		public SyncState SyncState
		{
			get
			{
				if (_isSyncStateCached)
				{
					return _cachedSyncState;
				}
				_cachedSyncState = StudioManager.StudioCacheService.GetState(
					StudioManager.Client.ActiveProject.Email,
					Project.PublicID,
					ID);
				_isSyncStateCached = true;
				return _cachedSyncState;
			}
		}

		public bool HasIncludedItems()
		{
			// A file has no included items, so this is always false and clearing its cache does
			// nothing.
			return false;
		}

		public void ClearIncludedItemsCache()
		{
		}

		private bool _isSyncStateComputed;
		private SyncState _computedSyncState;

		/// <summary>
		/// The search argument is not used; the service result is kept until a toggle or clear
		/// resets the flag.
		/// </summary>
		public SyncState ComputeSyncState(IProjectItemRepository search)
		{
			if (_isSyncStateComputed)
			{
				return _computedSyncState;
			}
			_computedSyncState = StudioManager.StudioCacheService.ComputeSyncState(
				StudioManager.Client.ActiveProject.Email,
				Project.PublicID,
				ID);
			_isSyncStateComputed = true;
			return _computedSyncState;
		}

		public SyncState ToggleSyncState(IProjectItemRepository search)
		{
			_cachedSyncState = StudioManager.StudioCacheService.ToggleSyncState(
				StudioManager.Client.ActiveProject.Email,
				Project.PublicID,
				ID);
			_isSyncStateCached = true;

			// Resetting the flag makes the next ComputeSyncState ask the service again.
			_isSyncStateComputed = false;

			// The ancestor list is materialized before each folder's included-items cache is
			// cleared.
			var ancestry = search.ParentTraversal(ID).ToList();

			foreach (IProjectFolder f in ancestry)
			{
				f.ClearIncludedItemsCache();
			}

			return _cachedSyncState;
		}


		/// <summary>
		/// Clearing sets the state to Passive locally without calling the cache service.
		/// </summary>
		public SyncState ClearSyncState(IProjectItemRepository search)
		{
			_cachedSyncState = SyncState.Passive;
			_isSyncStateCached = true;

			_isSyncStateComputed = false;

			var ancestry = search.ParentTraversal(ID).ToList();
			foreach (IProjectFolder f in ancestry)
			{
				f.ClearIncludedItemsCache();
			}

			return _cachedSyncState;
		}

		SyncState Mirilix.Studio.Client.IStudioProjectItem.ComputeSyncState(Mirilix.Studio.Client.IProjectItemRepository search)
		{
			// An SDK repository that isn't this namespace's IProjectItemRepository arrives as
			// null, which ComputeSyncState never reads.
			return ComputeSyncState(search as IProjectItemRepository);
		}

		/// <summary>
		/// The same steps as the toggle and clear above, over the studio client's repository.
		/// </summary>
		SyncState Mirilix.Studio.Client.IStudioProjectItem.ToggleSyncState(Mirilix.Studio.Client.IProjectItemRepository search)
		{
			_cachedSyncState = StudioManager.StudioCacheService.ToggleSyncState(
				StudioManager.Client.ActiveProject.Email,
				Project.PublicID,
				ID);
			_isSyncStateCached = true;

			_isSyncStateComputed = false;

			foreach (var f in search.ParentTraversal(ID).ToList())
			{
				f.ClearIncludedItemsCache();
			}

			return _cachedSyncState;
		}

		SyncState Mirilix.Studio.Client.IStudioProjectItem.ClearSyncState(Mirilix.Studio.Client.IProjectItemRepository search)
		{
			_cachedSyncState = SyncState.Passive;
			_isSyncStateCached = true;

			_isSyncStateComputed = false;

			foreach (var f in search.ParentTraversal(ID).ToList())
			{
				f.ClearIncludedItemsCache();
			}

			return _cachedSyncState;
		}

		#endregion

		/// <summary>
		/// Returns true only when the file exists and its CRC32, read over the whole file, equals
		/// the stored CRC.
		/// </summary>
		private bool doesLocalFileExist(string filePath)
		{
			if (File.Exists(filePath))
			{
				int fileChecksum = CRC32.CalculateCRC(filePath);
				int checksum = CRC;
				return fileChecksum == checksum;
			}

			return false;
		}

		public bool DownloadRequired(string filePath)
		{
			// A download is needed when the file is missing or its checksum differs, e.g. a local
			// copy left from an older version.
			return !File.Exists(filePath) || !doesLocalFileExist(filePath);
		}

		public void UpdatePropertiesFrom(global::Mirilix.Studio.Data.ResponseObjects.ProjectFile source, string currentUserEmail)
		{
			ID = source.ID;
			ParentFolderID = source.ParentFolderID;
			GUID = source.Guid;
			Created = source.Created;
			CRC = source.CRC;
			Size = source.Size;
			Name = source.Name;
			Path = source.Path;

			// A fresh calculator per call judges lock ownership against the email passed in, not
			// against a shared calculator.
			IProjectFileStateCalculator calculator =
				new ProjectFileStateCalculator(currentUserEmail);
			State = calculator.Calculate(source);

			LockOwner = source.LockOwnerEmail;
			Permission = source.Permission;
			VersionNumber = source.VersionNumber;
			// A session's owner is taken from the lock owner field; Session is cleared for other
			// states.
			if (State == ProjectFileState.InSession)
			{
				Session = new SessionDTO
				{
					Name = source.SessionName,
					PublicID = source.SessionID,
					OwnerEmail = source.LockOwnerEmail
				};
			}
			else
			{
				Session = null;
			}

			// A null ContentLocation throws here. Only "s3" selects cloud storage and unknown
			// values fall back to the database, unlike Project, which treats any host other than
			// "db" as cloud.
			switch (source.ContentLocation.ToLower())
			{
				case "db":
					StorageLocation = StorageLocationType.StudioServerDB;
					break;
				case "s3":
					StorageLocation = StorageLocationType.AmazonS3Cloud;
					break;
				default:
					StorageLocation = StorageLocationType.StudioServerDB;
					break;
			}
		}

		/// <summary>
		/// The studio client's form of the server's file carries the same fields.
		/// </summary>
		void Mirilix.Studio.Client.IStudioProjectFile.UpdatePropertiesFrom(Mirilix.Studio.Client.SDK.Data.ProjectFile source, string currentUserEmail)
		{
			// IsLocked, LockOwnerEmail and InSession feed the state calculation in the update
			// above.
			UpdatePropertiesFrom(new global::Mirilix.Studio.Data.ResponseObjects.ProjectFile
			{
				ID = source.ID,
				Name = source.Name,
				Path = source.Path,
				Created = source.Created,
				Guid = source.Guid,
				CRC = source.CRC,
				Size = source.Size,
				IsLocked = source.IsLocked,
				LockOwnerEmail = source.LockOwnerEmail,
				LockOwnerName = source.LockOwnerName,
				ParentFolderID = source.ParentFolderID,
				ContentLocation = source.ContentLocation,
				InSession = source.InSession,
				SessionName = source.SessionName,
				SessionID = source.SessionID,
				Permission = source.Permission,
				VersionNumber = source.VersionNumber
			}, currentUserEmail);
		}

		public void ForceAvailabilityCheck()
		{
			// Constructors call this so the first read of IsProjectCopyAvailable evaluates the
			// specification.
			_checkAvailabilityOfProjectCopyFile = true;
		}

		public bool IsProjectCopyAvailable
		{
			get
			{
				if (_checkAvailabilityOfProjectCopyFile)
				{
					var projectContext = StudioManager.Client.ActiveProject;
					// Without an active project the flag stays set and the previous result, false
					// at first, is returned; the check is retried on the next read.
					if (projectContext != null)
					{
						var specification =
							new ProjectCopyFileOpenReadySpecification(projectContext);
						_isAvailableForProjectCopyOpen = specification.IsSpecifiedBy(this);
						_checkAvailabilityOfProjectCopyFile = false;
					}
				}
				return _isAvailableForProjectCopyOpen;
			}
		}

		public void SetID(int pNewID)
		{
			ID = pNewID;
		}
	}
}
