/*
 * Represents one project file in memory, filled from a server file record by UpdatePropertiesFrom.
 * That method derives State with ProjectFileStateCalculator and builds Session only while the file
 * is in a session. The sync state and the computed sync state are fetched lazily from the
 * project's cache service and kept until ToggleSyncState or ClearSyncState runs. Those two methods
 * store the new state, mark the computed state stale, and make every parent returned by the
 * repository's traversal drop its cached values. Conflict and open status are asked of the project
 * on every read.
 */
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client.Cache;
using System;
using System.IO;
using System.Linq;

namespace Mirilix.Studio.Client.Projects
{
    public class StudioProjectFile : IStudioProjectFile
    {
        #region Constructors
        public StudioProjectFile(IProjectContext pProject)
        {
            Project = pProject;
            // This is only the starting value; UpdatePropertiesFrom replaces it from the file's
            // own content location.
            StorageLocation = Project.StorageLocation;
            // Arms the flag so that the first read of IsProjectCopyAvailable evaluates
            // availability.
            ForceAvailabilityCheck();
        }

        public StudioProjectFile(IProjectContext pProject, Int32 pParentFolderID, String pName)
        {
            Project = pProject;
            ParentFolderID = pParentFolderID;
            Name = pName;
            StorageLocation = Project.StorageLocation;
            ForceAvailabilityCheck();
        }
        #endregion

        #region IStudioProjectFile

        public Int32 ID { get; set; }

        public Guid GUID { get; set; }

        public Int32 ParentFolderID { get; set; }

        public IProjectContext Project { get; private set; }

        public String Name { get; set; }

        public SDK.Projects.StorageLocationType StorageLocation { get; set; }

        public Int64 Size { get; set; }

        public String VersionNumber { get; set; }

        public Int32 CRC { get; set; }

        public DateTime Created { get; set; }

        public Boolean ConflictDetected
        {
            get { return Project.DetectConflictFor(this); }
        }

        public ProjectFileState State { get; set; }

        public Boolean IsOpen
        {
            get{ return Project.IsOpen(this); }
        }

        public Boolean IsPDF
        {
            get{
                // A null Name is treated as empty, so the result is false instead of an exception.
                // For example, "Plan.PDF" gives ".pdf" and true.
                String ext = Name ?? string.Empty;

                return System.IO.Path.GetExtension(ext).ToLower() == ".pdf";
            }
        }

        public Boolean IsSet
        {
            get{
                String ext = Name ?? string.Empty;

                // The same rule as IsPDF, matched against ".bex".
                return System.IO.Path.GetExtension(ext).ToLower() == ".bex";
            }
        }

        public String LockOwner { get; set; }

        public SDK.Data.Session Session { get; set;}

        /// <summary>
        /// Session is null unless the last update saw InSession, so the three session getters throw
        /// NullReferenceException outside a session.
        /// </summary>
        public String SessionName
        {
            get{ return Session.Name; }
        }
        public String SessionID
        {
            get{ return Session.PublicID; }
        }
        public String SessionOwnerEmail
        {
            get{ return Session.OwnerEmail; }
        }

        public String Path { get; set; }

        private IStudioCacheService CacheService
        {
            get { return Project.CacheService; }
        }

        private Boolean m_bSyncStateCached;
        private SyncState m_bSyncState;

        public SyncState SyncState
        {
            get{
                if (m_bSyncStateCached)
                {
                    return m_bSyncState;
                }

                // Fetched once and then served from memory. Only ToggleSyncState and
                // ClearSyncState replace the stored value.
                m_bSyncState = CacheService.GetState(Project.Email, Project.PublicID, ID);

                m_bSyncStateCached = true;

                return m_bSyncState;
            }
        }

        public Boolean HasIncludedItems()
        {
            return false;
        }

        public void ClearIncludedItemsCache()
        {
        }

        private Boolean m_bComputeSyncStateCached;
        private SyncState m_bComputedSyncState;

        public SyncState ComputeSyncState(IProjectItemRepository search)
        {
            if (m_bComputeSyncStateCached)
            {
                return m_bComputedSyncState;
            }

            // Cached until ToggleSyncState or ClearSyncState on this file resets the flag.
            m_bComputedSyncState = CacheService.ComputeSyncState(Project.Email, Project.PublicID, ID);

            m_bComputeSyncStateCached = true;

            return m_bComputedSyncState;
        }

        public SyncState ToggleSyncState(IProjectItemRepository search)
        {
            // The state returned by the cache service is stored as cached, so the next SyncState
            // read makes no service call.
            m_bSyncState = CacheService.ToggleSyncState(Project.Email, Project.PublicID, ID);

            m_bSyncStateCached = true;

            m_bComputeSyncStateCached = false;

            // The parent traversal is materialised before the loop runs. Each parent then drops
            // its cached included-items and computed values, because its result may depend on this
            // file.
            var lHierarchy = search.ParentTraversal(ID).ToList();

            foreach (var parent in lHierarchy)
            {
                parent.ClearIncludedItemsCache();
            }

            return m_bSyncState;
        }

        /// <summary>
        /// Resets the state to Passive locally without calling the cache service, then invalidates
        /// like a toggle.
        /// </summary>
        public SyncState ClearSyncState(IProjectItemRepository search)
        {
            m_bSyncState = SyncState.Passive;

            m_bSyncStateCached = true;

            m_bComputeSyncStateCached = false;

            var lHierarchy = search.ParentTraversal(ID).ToList();

            foreach (var parent in lHierarchy)
            {
                parent.ClearIncludedItemsCache();
            }

            return m_bSyncState;
        }

        private Boolean CheckCRC(String filePath)
        {
            if (File.Exists(filePath))
            {
                // The local checksum is computed over the whole file and compared with the CRC
                // last received from the server.
                Int32 localCRC = CRC32.CalculateCRC(filePath);

                Int32 serverCRC = CRC;

                return (localCRC == serverCRC);

            }

            return false;
        }

        public Boolean DownloadRequired(String filePath)
        {
            // True when the file is missing or its checksum differs. For example, a local CRC of
            // 123 against a server CRC of 456 means a download is needed.
            return (!File.Exists(filePath) || !CheckCRC(filePath));
        }

        public void UpdatePropertiesFrom(SDK.Data.ProjectFile source, String currentUserEmail)
        {
            ID = source.ID;
            ParentFolderID = source.ParentFolderID;
            GUID = source.Guid;
            Created = source.Created;
            CRC = source.CRC;
            Size = source.Size;
            Name = source.Name;
            Path = source.Path;
            VersionNumber = source.VersionNumber;

            // A new calculator is built for each update so that the lock check uses the caller's
            // current user email.
            IProjectFileStateCalculator calculator = new ProjectFileStateCalculator(currentUserEmail);

            State = calculator.Calculate(source);

            LockOwner = source.LockOwnerEmail;
            Permission = source.Permission;

            // Session details are set while in a session and cleared otherwise.
            if(State == ProjectFileState.InSession)
            {
                // The session owner is taken from the lock owner's email field of the server
                // record.
                Session = new SDK.Data.Session()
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


            // "s3" in any case maps to AmazonS3Cloud and every other value maps to StudioServerDB.
            // ToLower throws if ContentLocation is null.
            switch (source.ContentLocation.ToLower())
            {
                case "s3":
                    StorageLocation = SDK.Projects.StorageLocationType.AmazonS3Cloud;
                    break;
                default:
                    StorageLocation = SDK.Projects.StorageLocationType.StudioServerDB;
                    break;
            }
        }

        private Boolean m_bAvailabilityCheck;
        private Boolean m_bIsProjectCopyAvailable;

        public void ForceAvailabilityCheck()
        {
            m_bAvailabilityCheck = true;
        }

        public Boolean IsProjectCopyAvailable
        {
            get{
                // When the check is armed and a project is present, the result becomes true and
                // the check is disarmed. Otherwise the previous value is returned, which is false
                // until a check has run.
                if (m_bAvailabilityCheck && Project != null)
                {
                    m_bIsProjectCopyAvailable = true;

                    m_bAvailabilityCheck = false;
                }

                return m_bIsProjectCopyAvailable;
            }
        }
        #endregion

        public void SetID(Int32 pNewID)
        {
            // Changes only the ID. Sync values already cached under the old ID are kept.
            ID = pNewID;
        }

        public int? Permission { get; set; }
    }
}
