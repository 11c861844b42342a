/*
 * Models one file in a Studio project on the client side. It holds server metadata copied in by
 * UpdatePropertiesFrom, where ProjectFileStateCalculator turns the session and lock flags into a
 * ProjectFileState for the current user. The file's sync state and computed sync state are read
 * lazily from StudioManager.StudioCacheService, keyed by the active project's email, the project's
 * PublicID and this file's ID, and are held in flag-guarded fields. Toggling or clearing the sync
 * state rewrites that cache and clears the included-items caches of the folders that
 * search.ParentTraversal returns. IsProjectCopyAvailable is evaluated once after each
 * ForceAvailabilityCheck.
 */
namespace Mirilix.Windows.Tabs.Studio.Projects
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client.Cache;
    using Mirilix.Studio.Data;
    using Mirilix.Windows.Tabs.Studio;
    using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
    using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.Projects.Repositories;
using Mirilix.Studio.Data.ResponseObjects;
using System;
using System.IO;
using System.Linq;
using IStudioProject = Mirilix.Studio.Client.IStudioProject;
using IStudioProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
using IStudioProjectFolder = Mirilix.Studio.Client.IStudioProjectFolder;
using IStudioProjectItem = Mirilix.Studio.Client.IStudioProjectItem;
using ProjectFileState = Mirilix.Studio.Client.ProjectFileState;

    public class StudioProjectFile : IStudioProjectFile, IStudioProjectItem
    {
        #region Members

        /// <summary>
        /// True means the availability result is stale and must be recomputed.
        /// ForceAvailabilityCheck sets it, and a successful evaluation in IsProjectCopyAvailable
        /// clears it.
        /// </summary>
        private bool _SpecIsValid;
        /// <summary>
        /// Holds the last availability result. It stays false until the first evaluation that runs
        /// with an active project.
        /// </summary>
        private bool _IsProjectCopyAvailable;
        /// <summary>
        /// Set once _SyncState holds a value from the cache service or from a toggle or clear.
        /// Nothing in this class sets it back to false.
        /// </summary>
        private bool _HasCacheValue;
        private SyncState _SyncState;
        /// <summary>
        /// Guards _ComputeSyncState. Toggling and clearing set it back to false, so the next
        /// ComputeSyncState call asks the service again.
        /// </summary>
        private bool _HasComputeCacheValue;
        private SyncState _ComputeSyncState;
        private int _ID;
        private Guid _GUID;
        private int _ParentFolderID;
        private IStudioProject _Project;
        private string _Name;
        private StorageLocationType _StorageLocation;
        private long _Size;
        private int _CRC;
        private DateTime _Created;
        private ProjectFileState _State;
        private string _LockOwner;
        private SessionDTO _Session;
        private string _Path;
        #endregion

        #region Constructors

        public StudioProjectFile(IStudioProject pProject)
        {
            this.Project = pProject;

            // Copying the project's location once means a later change to the project's
            // StorageLocation does not reach this file. UpdatePropertiesFrom replaces the value
            // with the server's ContentLocation.
            this.StorageLocation = this.Project.StorageLocation;  // The File should by default be the same as the Project is stored (file inherits value from project)

            // Marks availability as stale so the first read of IsProjectCopyAvailable evaluates
            // the specification.
            this.ForceAvailabilityCheck();
        }

        public StudioProjectFile(IStudioProject pProject, int pParentFolderID, string pName)
        {
            this.Project = pProject;
            this.ParentFolderID = pParentFolderID;
            this.Name = pName;

            this.StorageLocation = this.Project.StorageLocation;    // The File should by default be the same as the Project is stored (file inherits value from project)

            this.ForceAvailabilityCheck();
        }

        public StudioProjectFile()
        {
            // With no project, SyncState, ComputeSyncState and ToggleSyncState cannot be used,
            // because they read Project.PublicID.
            this.Project = null;
            this.StorageLocation = StorageLocationType.AmazonS3Cloud;  // The File should by default stored in the cloud in the absence of project information

            this.ForceAvailabilityCheck();
        }
        #endregion


        #region IStudioProjectFile Members

        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

        public Guid GUID
        {
            get
            {
                return this._GUID;
            }
            set
            {
                this._GUID = value;
            }
        }

        public int ParentFolderID
        {
            get
            {
                return this._ParentFolderID;
            }
            set
            {
                this._ParentFolderID = value;
            }
        }

        public IStudioProject Project
        {
            get
            {
                return this._Project;
            }
            private set
            {
                this._Project = value;
            }
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public StorageLocationType StorageLocation
        {
            get
            {
                return this._StorageLocation;
            }
            set
            {
                this._StorageLocation = value;
            }
        }

        public long Size
        {
            get
            {
                return this._Size;
            }
            set
            {
                this._Size = value;
            }
        }

        public int CRC
        {
            get
            {
                return this._CRC;
            }
            set
            {
                this._CRC = value;
            }
        }

        public DateTime Created
        {
            get
            {
                return this._Created;
            }
            set
            {
                this._Created = value;
            }
        }

        public bool ConflictDetected
        {
            get
            {
                // Asked of the active project on every read and never cached, so
                // StudioManager.Client.ActiveProject must be set when this is read.
                var context = StudioManager.Client.ActiveProject;
                return context.DetectConflictFor(this);
            }
        }

        public ProjectFileState State
        {
            get
            {
                return this._State;
            }
            set
            {
                this._State = value;
            }
        }

        public bool IsOpen
        {
            get
            {
                // Like ConflictDetected, this needs an active project and queries it on every
                // read.
                var context = StudioManager.Client.ActiveProject;
                return context.IsOpen(this);
            }
        }

        public bool IsPDF
        {
            get
            {
                // A null name is treated as empty, so the result is false instead of an exception.
                // The extension is lower-cased, so "Plan.PDF" counts as a PDF.
                string fileName = this.Name ?? string.Empty;

                return System.IO.Path.GetExtension(fileName).ToLower() == ".pdf";
            }
        }

        public string LockOwner
        {
            get
            {
                return this._LockOwner;
            }
            set
            {
                this._LockOwner = value;
            }
        }

        public SessionDTO Session
        {
            get
            {
                return this._Session;
            }
            set
            {
                this._Session = value;
            }
        }

        public string SessionName
        {
            get
            {
                // Session is non-null only when UpdatePropertiesFrom found the file in a session.
                // Reading this or the next two properties otherwise throws.
                return this.Session.Name;
            }
        }

        public string SessionID
        {
            get
            {
                return this.Session.PublicID;
            }
        }

        public string SessionOwnerEmail
        {
            get
            {
                return this.Session.OwnerEmail;
            }
        }

        public string Path
        {
            get
            {
                return this._Path;
            }
            set
            {
                this._Path = value;
            }
        }

        /// <summary>
        /// Gets project file sync state.
        /// </summary>
        public SyncState SyncState
        {
            get
            {
                // The first read asks the cache service, and later reads return the stored value.
                // This needs an active project, a Project and the final ID to be in place before
                // the first read, since a value cached under the wrong ID is not refreshed.
                if (_HasCacheValue == false)
                {
                    _SyncState = StudioManager.StudioCacheService.GetState(StudioManager.Client.ActiveProject.Email, Project.PublicID, ID);
                    _HasCacheValue = true;
                }

                return _SyncState;
            }
        }

        public bool HasIncludedItems()
        {
            return false;
        }

        public void ClearIncludedItemsCache()
        {
        }

        public SyncState ComputeSyncState(IProjectItemRepository search)
        {
            // Memoized like SyncState. The value stays until ToggleSyncState or ClearSyncState
            // resets the flag.
            if (_HasComputeCacheValue == false)
            {
                _ComputeSyncState = StudioManager.StudioCacheService.ComputeSyncState(StudioManager.Client.ActiveProject.Email, Project.PublicID, ID);
                _HasComputeCacheValue = true;
            }

            return _ComputeSyncState;
        }

        /// <summary>
        /// Toggles the project file sync state.
        /// </summary>
        /// <returns>New sync state.</returns>
        public SyncState ToggleSyncState(IProjectItemRepository search)
        {
            // The service changes the stored state and returns the new value, which is cached
            // directly, so SyncState does not call the service again.
            _SyncState = StudioManager.StudioCacheService.ToggleSyncState(StudioManager.Client.ActiveProject.Email, Project.PublicID, ID);
            _HasCacheValue = true;
            _HasComputeCacheValue = false;

            // Every item returned must implement IStudioProjectFolder, or the foreach cast throws.
            // Clearing their caches makes their HasIncludedItems and ComputeSyncState ask the
            // service again after this file's state has changed.
            var rootFolder = search.ParentTraversal(ID).ToList();

            foreach (IStudioProjectFolder item in rootFolder)
            {
                item.ClearIncludedItemsCache();
            }

            return _SyncState;
        }

        /// <summary>
        /// Clears the project file sync state.
        /// </summary>
        /// <returns>New sync state.</returns>
        public SyncState ClearSyncState(IProjectItemRepository search)
        {
            // Only the local cached value becomes Passive. The cache service is not called, so its
            // stored state is not changed here.
            _SyncState = SyncState.Passive;
            _HasCacheValue = true;
            _HasComputeCacheValue = false;

            var rootFolder = search.ParentTraversal(ID).ToList();

            foreach (IStudioProjectFolder item in rootFolder)
            {
                item.ClearIncludedItemsCache();
            }
            
            return _SyncState;
        }

        private bool ValidateFileIfExists(string filePath)
        {
            if (File.Exists(filePath))
            {
                int localFileCRC = CRC32.CalculateCRC(filePath);
                int studioFileCRC = this.CRC;
                
                // The file counts as valid only when the CRC32 of its local bytes equals the CRC
                // received from the server.
                return (localFileCRC == studioFileCRC);
            }

            return false;
        }

        /// <summary>
        /// Determines if a file download is required for this file.
        /// </summary>
        /// <param name="filePath">Location of downloaded file.</param>
        /// <returns>true if the file does not exist, or is corrupt. false if the file exists and the CRC check out </returns>
        public bool DownloadRequired(string filePath)
        {
            // Gives true when the file is missing or its CRC differs. For example, an existing
            // file whose CRC matches this.CRC gives false, and no download is needed.
            return (File.Exists(filePath) == false || ValidateFileIfExists(filePath) == false);
        }

        /// <summary>
        /// Updates this instance of StudioProjectFile's properties with the project file response.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="currentUserEmail"></param>
        public void UpdatePropertiesFrom(Mirilix.Studio.Data.ResponseObjects.ProjectFile source, string currentUserEmail)
        {
            this.ID = source.ID;
            this.ParentFolderID = source.ParentFolderID;
            this.GUID = source.Guid;
            this.Created = source.Created;
            this.CRC = source.CRC;
            this.Size = source.Size;
            this.Name = source.Name;
            this.Path = source.Path;

            // The calculator needs the current user's email to tell a checkout by this user from a
            // checkout by someone else.
            IProjectFileStateCalculator stateCalculator = new ProjectFileStateCalculator(currentUserEmail);
            this.State = stateCalculator.Calculate(source);

            this.LockOwner = source.LockOwnerEmail;

            // A session object is built only for files in a session, with its owner taken from the
            // lock owner's email. In every other state Session is reset to null, so details from a
            // previous update do not linger.
            if (this.State == ProjectFileState.InSession)
            {
                this.Session = new SessionDTO()
                {
                    Name = source.SessionName,
                    PublicID = source.SessionID,
                    OwnerEmail = source.LockOwnerEmail
                };
            }
            else
            {
                this.Session = null;
            }

            // ContentLocation must not be null, because ToLower is called on it. "S3" in any
            // letter case selects cloud storage, and every other value selects the server
            // database.
            switch (source.ContentLocation.ToLower())
            {
                case "s3":
                    this.StorageLocation = StorageLocationType.AmazonS3Cloud;
                    break;
                default:
                    this.StorageLocation = StorageLocationType.StudioServerDB;
                    break;
            }
        }

        public void ForceAvailabilityCheck()
        {
            this._SpecIsValid = true;    // force revaluation of availability
        }

        public bool IsProjectCopyAvailable
        {
            get
            {
                // The specification is evaluated only when the result is stale and a project is
                // active. Without an active project the flag stays set and the previous result is
                // returned, so the next read tries again.
                if (_SpecIsValid)
                {
                    var context = StudioManager.Client.ActiveProject;
                    if (context != null)
                    {
                        var spec = new ProjectCopyFileOpenReadySpecification(context);
                        _IsProjectCopyAvailable = spec.IsSpecifiedBy(this);
                        _SpecIsValid = false;
                    }
                }

                return this._IsProjectCopyAvailable;
            }
        }

        /// <summary>
        /// Replaces the local ID, for example once the server has assigned one. Cached sync values
        /// fetched under the old ID are not refreshed.
        /// </summary>
        public void SetID(int pNewID)
        {
            this.ID = pNewID;
        }

        #endregion
    }

    /// <summary>
    /// Determine State of file using Studio Project File response message
    /// </summary>
    public class ProjectFileStateCalculator : IProjectFileStateCalculator
    {
        /// <summary>
        /// Compared to the file's lock owner email to choose between CheckedOutByMe and CheckedOut.
        /// </summary>
        private readonly string _CurrentUserEmail;

        public ProjectFileStateCalculator(string pCurrentUserEmail)
        {
            this._CurrentUserEmail = pCurrentUserEmail;
        }

        /// <summary>
        /// Being in a session takes priority over the lock flags. A file in a session gives
        /// InSession even when it is locked. A locked file whose owner email matches the current
        /// user's, ignoring letter case, gives CheckedOutByMe. Locked with a different or null
        /// owner gives CheckedOut, and an unlocked file gives Available.
        /// </summary>
        public ProjectFileState Calculate(Mirilix.Studio.Data.ResponseObjects.ProjectFile pFileResponseObject)
        {
            ProjectFileState state = ProjectFileState.Available;

            bool inSession = pFileResponseObject.InSession;
            if (inSession == true)
            {
                state = ProjectFileState.InSession;
            }
            else
            {
                bool isLocked = pFileResponseObject.IsLocked;

                string lockOwner = pFileResponseObject.LockOwnerEmail;

                bool currentUserIsTheOwner = false;

                if (lockOwner != null)
                {
                    // Both emails are lower-cased before the comparison. The current user's email
                    // must not be null whenever a lock owner is present, or ToLower throws.
                    currentUserIsTheOwner = (this._CurrentUserEmail.ToLower() == lockOwner.ToLower());
                }

                if (isLocked)
                {
                    state = (currentUserIsTheOwner ? ProjectFileState.CheckedOutByMe : ProjectFileState.CheckedOut);
                }
                else
                {
                    state = ProjectFileState.Available;
                }
            }

            return state;
        }
    }
}
