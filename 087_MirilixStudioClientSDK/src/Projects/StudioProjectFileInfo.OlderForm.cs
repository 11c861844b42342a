using System;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Studio.Client.SDK.Projects.TransferOperations.Amazon;
using Mirilix.Studio.Client.SDK.Sessions;


namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// Describes a project file as returned by the server, including where it is stored and its
    /// lock or session state for one user.
    /// </summary>
    public class StudioProjectFileInfo
    {
        #region Accessors/Modifiers

        public StudioProjectFileInfo()
        {
        }

        /// <summary>
        /// Constructor to be used only for creating fake StudioProjectFileInfos to be passed into the 
        /// RobustPathProvider and CollaborationRootPathProvider.
        /// Only the destinationPath is used in the called functions.
        /// </summary>
        /// <param name="destinationPath"></param>
        [Obsolete("Should be phased out in the future.")]
        public StudioProjectFileInfo(string destinationPath)
        {
            Path = destinationPath;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="StudioProjectFileInfo"/> class.
        /// </summary>
        /// <param name="responseDto"></param>
        /// <param name="userId"></param>
        /// <param name="projectId"></param>
        [SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "<Pending>")]
        public StudioProjectFileInfo(StudioProjectId projectId, StudioUserId userId, Studio.API.Model.ProjectItemResponseDto responseDto)
        {
            var name = responseDto.Name;
            var size = responseDto.Size;
            var crc = new StudioCRC(responseDto.CRC);
            var stateCalculator = new ProjectFileStateCalculator();
            // Status is worked out for the given user, so the same response gives different states
            // for different users.
            var state = stateCalculator.ComputeFileState(responseDto, userId);
            var projectItemId = new StudioProjectItemId(projectId, responseDto.ID);
            var parentFolderId = new StudioProjectItemId(projectId, responseDto.ParentFolderID);

            StudioSessionId sessionId = null;
            // A session ID is built only when the server sends a non-empty one. Otherwise
            // SessionId stays null.
            if (!String.IsNullOrEmpty(responseDto.SessionID))
            {
                sessionId = new StudioSessionId(userId.Endpoint, responseDto.SessionID);
            }


            Id = projectItemId;
            ParentFolderId = parentFolderId;
            CRC = crc;
            Created = responseDto.Created;
            SessionId = sessionId;
            LockOwner = responseDto.LockOwnerEmail;
            // The session owner is taken from the lock owner email, so LockOwner and
            // SessionOwnerEmail always start out equal.
            SessionOwnerEmail = responseDto.LockOwnerEmail;
            Name = name;
            Size = size;
            Status = state;
            Path = responseDto.Path;
            SessionName = responseDto.SessionName;
            StorageLocation = responseDto.ContentLocation;
            // The transfer info is always created, even when the response carries no S3 fields, so
            // it is never null after this constructor.
            S3TransferInfo = new ProjectFileS3TransferInfo()
                            {
                                AccessKey = responseDto.AccessKey,
                                S3Object = responseDto.S3Object,
                                S3TiledObject = responseDto.S3TiledObject
                            };
            Permission = responseDto.Permission;
            // A missing revision ID becomes 0.
            RevisionID = responseDto.RevisionID ?? 0;
            Guid = responseDto.Guid;
        }


        /// <summary>
        /// Gets or sets the source project item id.
        /// </summary>
        /// <value>The source project item id.</value>
        public StudioProjectItemId Id { get; set; }

        /// <summary>
        /// Gets or sets the crc.
        /// </summary>
        /// <value>The crc.</value>
        public StudioCRC CRC { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the local path to the file if it is downloaded (shortcut representation only).
        /// </summary>
        /// <value>The local file path.</value>
        public string LocalPath { get; set; }

        /// <summary>
        /// Gets or sets the storage location (cloud provider) of the file.
        /// </summary>
        /// <value>The storage location.</value>
        public string StorageLocation { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the created.
        /// </summary>
        /// <value>The created.</value>
        public DateTime Created { get; set; }

        /// <summary>
        /// Gets or sets the lock owner id.
        /// </summary>
        /// <value>The lock owner id.</value>
        public string LockOwner { get; set; }

        /// <summary>
        /// Gets or sets the name of the session.
        /// </summary>
        /// <value>The name of the session.</value>
        public string SessionName { get; set; }

        /// <summary>
        /// Gets or sets the session id.
        /// </summary>
        /// <value>The session id.</value>
        public StudioSessionId SessionId { get; set; }

        /// <summary>
        /// Gets or sets the session owner id.
        /// </summary>
        /// <value>The session owner id.</value>
        public string SessionOwnerEmail { get; set; }

        /// <summary>
        /// Gets or sets the S3 transfer info.
        /// </summary>
        /// <value>The S3 transfer info.</value>
        public ProjectFileS3TransferInfo S3TransferInfo { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public ProjectFileState Status { get; set; }

        /// <summary>
        /// Gets or sets the parent folder id for the project folder.
        /// </summary>
        /// <value>The parent folder id.</value>
        public StudioProjectItemId ParentFolderId { get; set; }

        /// <summary>
        /// Users permission on this file.
        /// </summary>
        public int? Permission { get; set; }

        /// <summary>
        /// The ID of the latest Revision Id of this file
        /// </summary>
        public int RevisionID { get; set; }

        /// <summary>
        /// The Guid is the DB Guid of the StudioProjectFileInfo
        /// </summary>
        public Guid Guid { get; set; }
        #endregion
    }
}
