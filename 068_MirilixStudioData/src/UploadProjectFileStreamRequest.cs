using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Transactions;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request for the UploadProjectFileStream, which passes the project file
    /// content as a stream.
    /// </summary>
    public class UploadProjectFileStreamRequest
    {
        #region "Fields"

        /// <summary>
        /// Encrypted user token.
        /// </summary>
        private string m_userToken;

        /// <summary>
        /// Public part of the project ID.
        /// </summary>
        private string m_publicProjectID;

        /// <summary>
        /// Destination folder.
        /// </summary>
        private int m_destinationFolderID;

        /// <summary>
        /// The stream containing the file data.
        /// </summary>
        private Stream m_inputStream;

        /// <summary>
        /// File name.
        /// </summary>
        private string m_fileName;

        /// <summary>
        /// File checksum.
        /// </summary>
        private int m_crc;

        /// <summary>
        /// Comment.
        /// </summary>
        private string m_comment;

        #endregion
        #region "Public Methods"

        /// <summary>
        /// Encrypted user token.
        /// </summary>
        public string UserToken
        {
            get { return this.m_userToken; }
            set { this.m_userToken = value; }
        }

        /// <summary>
        /// Public part of the project ID.
        /// </summary>
        public string PublicProjectID
        {
            get { return this.m_publicProjectID; }
            set { this.m_publicProjectID = value; }
        }

        /// <summary>
        /// Destination folder.
        /// </summary>
        public int DestinationFolderID
        {
            get { return this.m_destinationFolderID; }
            set { this.m_destinationFolderID = value; }
        }

        /// <summary>
        /// The stream containing the file data.
        /// </summary>
        public Stream InputStream
        {
            get { return this.m_inputStream; }
            set { this.m_inputStream = value; }
        }

        /// <summary>
        /// File name.
        /// </summary>
        public string FileName
        {
            get { return this.m_fileName; }
            set { this.m_fileName = value; }
        }

        /// <summary>
        /// File checksum.
        /// </summary>
        public int CRC
        {
            get { return this.m_crc; }
            set { this.m_crc = value; }
        }

        /// <summary>
        /// Comment.
        /// </summary>
        public string Comment
        {
            get { return this.m_comment; }
            set { this.m_comment = value; }
        }

        #endregion //Public Methods
    }

    /// <summary>
    /// A version of the request object that can be serialized to XML for use within
    /// the queueing system.
    /// </summary>
    public class UploadProjectFileStreamRequestXml
    {
        #region "Fields"

        /// <summary>
        /// Encrypted user token.
        /// </summary>
        private string m_userToken;

        /// <summary>
        /// Public part of the project ID.
        /// </summary>
        private string m_publicProjectID;

        /// <summary>
        /// Destination folder.
        /// </summary>
        private int m_destinationFolderID;

        /// <summary>
        /// File name.
        /// </summary>
        private string m_fileName;

        /// <summary>
        /// File checksum.
        /// </summary>
        private int m_crc;

        /// <summary>
        /// Comment.
        /// </summary>
        private string m_comment;

        #endregion
        #region "Public Methods"

        /// <summary>
        /// Encrypted user token.
        /// </summary>
        public string UserToken
        {
            get { return this.m_userToken; }
            set { this.m_userToken = value; }
        }

        /// <summary>
        /// Public part of the project ID.
        /// </summary>
        public string PublicProjectID
        {
            get { return this.m_publicProjectID; }
            set { this.m_publicProjectID = value; }
        }

        /// <summary>
        /// Destination folder.
        /// </summary>
        public int DestinationFolderID
        {
            get { return this.m_destinationFolderID; }
            set { this.m_destinationFolderID = value; }
        }
        /// <summary>
        /// File name.
        /// </summary>
        public string FileName
        {
            get { return this.m_fileName; }
            set { this.m_fileName = value; }
        }

        /// <summary>
        /// File checksum.
        /// </summary>
        public int CRC
        {
            get { return this.m_crc; }
            set { this.m_crc = value; }
        }

        /// <summary>
        /// Comment.
        /// </summary>
        public string Comment
        {
            get { return this.m_comment; }
            set { this.m_comment = value; }
        }        

        #endregion //Public Methods
    }

    /// <summary>
    /// A Studio Operation to add a project file to the database.
    /// </summary>
    public class StudioOperationUploadProjectFileStream : AStudioOperation<UploadProjectFileStreamRequest>
    {
        #region "Fields"
        /// <summary>
        /// Chunk size used to read the upload stream. Each Read returns at most this many bytes, so
        /// a 10,000 byte file arrives as chunks of 4096, 4096 and 1808.
        /// </summary>
        public const int MaximumChunkSizeInBytes = 4 * 1024; // 4KB
        #endregion //Fields

        #region "Constructor"
        /// <summary>
        /// Create a UploadProjectFileStream.
        /// </summary>
        /// <param name="opParams">The data accessor class.</param>
        public StudioOperationUploadProjectFileStream(StudioOperationParams<UploadProjectFileStreamRequest> opParams)
            : base(opParams)
        {
        }
        #endregion //Constructor

        #region "Public Methods"

        /// <summary>
        /// Execute the operation.
        /// </summary>
        public override StudioResponse Execute()
        {
            // Uploads need both a compatible cloud server and a version 2 client; older clients
            // are refused before any database work.
            if (!ValidateClientCompatibility(this.UserAgent)) {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }
            return new BasicStudioResponse<int>(this.ExecuteInternal());
        }


        #endregion //Public Methods

        #region "Private Methods"

        /// <summary>
        /// Execute the operation.
        /// </summary>
        /// <returns>The ID of the newly created project file.</returns>
        private int ExecuteInternal()
        {
            // Ensure that the user has valid permissions
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            // Project access is checked first, then the project-level add permission, then the
            // folder permission. Any failure throws access denied before activity is noted or data
            // is read.
            Project project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Either add-document permission is enough; the user does not need both.
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project,
                ProjectPermissionType.AddItems, ProjectPermissionType.CreateContent))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, this.Request.DestinationFolderID,
                ProjectFolderPermissionLevel.ReadWrite))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Activity is recorded once the permission checks pass, so it is noted even if the
            // folder lookup or the save fails later.
            StudioUtilities.NoteProjectActivity(this.DbContext, project);

            // Folder ID 0 skips the existence check, so zero is accepted without a lookup.
            if (this.Request.DestinationFolderID != 0) {
                //Validate that the destination folder really exists, throw an exception otherwise
                this.GetDestinationFolderById(this.DbContext, project);
            }

            UploadProjectFileStreamRequestXml requestXml = new UploadProjectFileStreamRequestXml();
            requestXml.UserToken = this.Request.UserToken;
            requestXml.PublicProjectID = this.Request.PublicProjectID;
            requestXml.DestinationFolderID = this.Request.DestinationFolderID;
            requestXml.FileName = this.Request.FileName;
            requestXml.CRC = this.Request.CRC;
            requestXml.Comment = this.Request.Comment;
            // The queued transfer gets this stream-free copy, because the XML form carries every
            // request field except the stream.
            UploadProjectFileStreamRequestXml request = requestXml;

             UploadChunkTransfer chunkTransfer = new UploadChunkTransfer(request);

            try
            {
                // Read through the file and append each chunk to the transfer.
                byte[] buffer = new byte[StudioOperationUploadProjectFileStream.MaximumChunkSizeInBytes];
                int count;
                // Read may return fewer bytes than asked before the end of the stream, so only a
                // zero count ends the loop.
                while ((count = this.Request.InputStream.Read(buffer, 0, StudioOperationUploadProjectFileStream.MaximumChunkSizeInBytes)) != 0)
                {
                    // The buffer is reused on every pass, so each chunk gets its own copy of just
                    // the bytes read.
                    byte[] chunk = new byte[count];
                    Buffer.BlockCopy(buffer, 0, chunk, 0, count);
                    chunkTransfer.AppendChunk(chunk);
                }
                // The whole file is held in memory as one array before the transaction opens, so
                // stream reading stays outside the transaction.
                byte[] content = chunkTransfer.GetContent();

                // The item, its content and its history record are saved by one SaveChanges inside
                // a single scope. Without Complete, the scope rolls all three back together.
                using (TransactionScope trans = StudioUtilities.CreateTransactionScope())
                {
                    ProjectItem projectItem = StudioUtilities.CreateProjectItem(this.DbContext, project.ProjectID, this.Request.DestinationFolderID, this.Request.FileName, false, ProjectItemStatus.Active, user.UserID);
                    ProjectItemContent projectItemContent = new ProjectItemContent()
                    {
                        Blob = content,
                        CRC = this.Request.CRC
                    };
                    // The client's CRC is stored as given; it is not checked against the content
                    // here.
                    projectItem.ProjectItemContent = projectItemContent;

                    // Create a new history record
                    ProjectItemHistory projectItemHistory = new ProjectItemHistory
                    {
                        ProjectItem = projectItem,
                        User = user,
                        OperationType = (int)ProjectItemOperationType.Add,
                        Comment = this.Request.Comment
                    };
                    this.DbContext.ProjectItemHistories.Add(projectItemHistory);
                    this.DbContext.SaveChanges();

                    trans.Complete();
                    // ProjectItemID is read after SaveChanges, once the database has assigned it.
                    return projectItem.ProjectItemID;
                }
            }
            finally
            {
                // The cache is wiped on every exit path, including failed reads and failed saves.
                chunkTransfer.WipeCache();
            }
        }

        private void GetDestinationFolderById(StudioDbContext dbContext, Project project)
        {
            // Matching on the project as well means a folder ID from another project is reported
            // as not found.
            ProjectItem destinationProjectItem = dbContext.ProjectItems.Where(p => p.ProjectItemID == this.Request.DestinationFolderID 
                && p.Project.ProjectID == project.ProjectID).FirstOrDefault();

            if (destinationProjectItem == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return AStudioOperation<UploadProjectFileStreamRequest>.ValidateCloudServerCompatibility() &&
                   BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        #endregion //Private Methods
    }

}
