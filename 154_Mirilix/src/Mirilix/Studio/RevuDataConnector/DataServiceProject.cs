/*
 * Adds DataService members for projects: creating projects and folders, uploading and checking in
 * files, downloading files and revisions, S3-named begin/confirm/abort transfers, permissions,
 * membership, settings and existence checks. Each member fills a request and calls
 * ExecuteOperation, then narrows the result as the other members of the class do. Some check-in
 * members also pass an array of ProjectPermissionType values through ExecuteOperation's
 * constructorArgs. Piecewise project downloads cast the result directly to their chunk response
 * type and set the ref position to -1 when it is missing. Copying a file follows the Begin/End
 * asynchronous pattern, with the error code stored in the async result object rather than returned
 * from Begin.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.RevuDataConnector
{
    public partial class DataService : IDataService
    {
        #region IDataService Members

        /// <summary>
        /// Returns the string from the response, or null without one. accessControlMode,
        /// notifications and version go through unchanged.
        /// </summary>
        public string CreateProject(string userToken, string projectName, int accessControlMode, bool notifications, int version, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationCreateProject, CreateProjectRequest>(
                new CreateProjectRequest()
                {
                    UserToken = userToken,
                    ProjectName = projectName,
                    AccessControlMode = accessControlMode,
                    Notifications = notifications,
                    Version = version
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// parentFolderID selects where the folder goes. Returns the int from the response, or -1
        /// without one, regardless of errorCode.
        /// </summary>
        public int CreateProjectFolder(string userToken, string publicProjectID, int parentFolderID, string folderName, string comment, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationCreateProjectFolder, CreateProjectFolderRequest>(
                new CreateProjectFolderRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ParentFolderID = parentFolderID,
                    FolderName = folderName,
                    Comment = comment
                },
                out errorCode) as BasicStudioResponse<int>;

            return response == null ? -1 : response.Value;
        }

        /// <summary>
        /// Single-call upload into destinationFolderID. CRC is an int here, unlike the string CRC
        /// of the session file members. Returns the int from the response, or -1.
        /// </summary>
        public int UploadProjectFile(string userToken, string publicProjectID, int destinationFolderID, byte[] blob, string fileName, int CRC, string comment, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationUploadProjectFile, UploadProjectFileRequest>(
                new UploadProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    DestinationFolderID = destinationFolderID,
                    Blob = blob,
                    FileName = fileName,
                    CRC = CRC,
                    Comment = comment
                },
                out errorCode) as BasicStudioResponse<int>;

            return response == null ? -1 : response.Value;
        }

        /// <summary>
        /// Same fields as UploadProjectFile without the blob. Returns a string, or null without
        /// one.
        /// </summary>
        public string UploadProjectFileStart(string userToken, string publicProjectID, int destinationFolderID, string fileName, int CRC, string comment, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationUploadProjectFileStart, UploadProjectFileStartRequest>(
                new UploadProjectFileStartRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    DestinationFolderID = destinationFolderID,
                    FileName = fileName,
                    CRC = CRC,
                    Comment = comment
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Unlike the session file chunk members, each project chunk call still carries the token
        /// and project ID with the key.
        /// </summary>
        public void UploadProjectFileChunk(string userToken, string publicProjectID, byte[] blob, string uploadKey, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUploadProjectFileChunk, UploadProjectFileChunkRequest>(
                new UploadProjectFileChunkRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    Blob = blob,
                    UploadKey = uploadKey
                },
                out errorCode);
        }

        /// <summary>
        /// Cancels by token, project and key, and reports only through errorCode.
        /// </summary>
        public void UploadProjectFileCancel(string userToken, string publicProjectID, string uploadKey, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUploadProjectFileCancel, UploadProjectFileCancelRequest>(
                new UploadProjectFileCancelRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    UploadKey = uploadKey
                },
                out errorCode);
        }

        /// <summary>
        /// Returns the int from the response, or -1 when none came back.
        /// </summary>
        public int UploadProjectFileFinalize(string userToken, string publicProjectID, string uploadKey, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationUploadProjectFileFinalize, UploadProjectFileFinalizeRequest>(
                new UploadProjectFileFinalizeRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    UploadKey = uploadKey,
                },
                out errorCode) as BasicStudioResponse<int>;

            return response == null ? -1 : response.Value;
        }

        /// <summary>
        /// Checkout and UndoProjectItemCheckout build the same request shape and report only
        /// through errorCode.
        /// </summary>
        public void CheckoutProjectItem(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationCheckoutProjectItem, CheckoutProjectItemRequest>(
                new CheckoutProjectItemRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode);
        }

        public void UndoProjectItemCheckout(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUndoProjectItemCheckout, UndoProjectItemCheckoutRequest>(
                new UndoProjectItemCheckoutRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode);
        }

        /// <summary>
        /// Sends the new content in one call. A null comment is sent as an empty string. The
        /// permission array goes to ExecuteOperation as constructorArgs, next to the request.
        /// </summary>
        public void CheckinProjectItem(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment, out int errorCode)
        {
            // As an array of enum values it is not an object[], so C# wraps it as one element of
            // the params array and the operation receives it as a single constructor argument.
            // This list contains FullControl; CheckinProjectItemFromSession sends the same request
            // without it.
            ProjectPermissionType[] permissionsToExclude = new ProjectPermissionType[] { ProjectPermissionType.FullControl, ProjectPermissionType.ReviseFiles, ProjectPermissionType.Invalid };

            this.ExecuteOperation<StudioOperationCheckinProjectItem, CheckinProjectItemRequest>(
                new CheckinProjectItemRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    Blob = blob,
                    CRC = crc,
                    Comment = comment ?? string.Empty
                },
                out errorCode, permissionsToExclude);
        }

        /// <summary>
        /// Piecewise check-in start. It passes no permission array, unlike CheckinProjectItem. A
        /// null comment becomes an empty string. Returns a string, or null.
        /// </summary>
        public string CheckinProjectItemStart(string userToken, string publicProjectID, int projectItemID, int crc, string comment, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationCheckinProjectFileStart, CheckinProjectFileStartRequest>(
                new CheckinProjectFileStartRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    CRC = crc,
                    Comment = comment ?? string.Empty
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Each chunk carries token, project and item ID along with the key and blob.
        /// </summary>
        public void CheckinProjectItemChunk(string userToken, string publicProjectID, int projectItemID, byte[] blob, string uploadKey, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationCheckinProjectFileChunk, CheckinProjectFileChunkRequest>(
                new CheckinProjectFileChunkRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    Blob = blob,
                    UploadKey = uploadKey
                },
                out errorCode);
        }

        /// <summary>
        /// Cancels the piecewise check-in by token, project, item and key.
        /// </summary>
        public void CheckinProjectItemCancel(string userToken, string publicProjectID, int projectItemID, string uploadKey, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationCheckinProjectFileCancel, CheckinProjectFileCancelRequest>(
                new CheckinProjectFileCancelRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    UploadKey = uploadKey
                },
                out errorCode);
        }

        /// <summary>
        /// Unlike UploadProjectFileFinalize, nothing is returned but errorCode.
        /// </summary>
        public void CheckinProjectItemFinalize(string userToken, string publicProjectID, int projectItemID, string uploadKey, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationCheckinProjectFileFinalize, CheckinProjectFileFinalizeRequest>(
                new CheckinProjectFileFinalizeRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    UploadKey = uploadKey,
                },
                out errorCode);
        }

        /// <summary>
        /// Uses the same operation and request type as CheckinProjectItem. The only difference is
        /// the permission array, which here holds ReviseFiles and Invalid but not FullControl.
        /// </summary>
        public void CheckinProjectItemFromSession(string userToken, string publicProjectID, int projectItemID, byte[] blob, int crc, string comment, out int errorCode)
        {
            ProjectPermissionType[] permissionsToExclude = new ProjectPermissionType[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.Invalid };

            this.ExecuteOperation<StudioOperationCheckinProjectItem, CheckinProjectItemRequest>(
                new CheckinProjectItemRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    Blob = blob,
                    CRC = crc,
                    Comment = comment ?? string.Empty
                },
                out errorCode, permissionsToExclude);
        }

        /// <summary>
        /// recursive goes through as given, so one flag decides whether nested folders are
        /// included. Returns the listing string, or null.
        /// </summary>
        public string ListProjectFolderContents(string userToken, string publicProjectID, int folderItemID, bool recursive, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationListProjectFolderContents, ListProjectFolderContentsRequest>(
                new ListProjectFolderContentsRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    FolderItemID = folderItemID,
                    Recursive = recursive
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// GetProjectsOwned, GetProjectItemInfo, GetProjectInfo and GetProjectStatistics each
        /// return the response string, or null, without checking errorCode.
        /// </summary>
        public string GetProjectsOwned(string userToken, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectsOwned, GetProjectsOwnedRequest>(
                new GetProjectsOwnedRequest()
                {
                    UserToken = userToken
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        public string GetProjectItemInfo(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectItemInfo, GetProjectItemInfoRequest>(
                new GetProjectItemInfoRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        public string GetProjectInfo(string userToken, string publicProjectID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectInfo, GetProjectInfoRequest>(
                new GetProjectInfoRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        public string GetProjectStatistics(string userToken, string publicProjectID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectStatistics, GetProjectStatisticsRequest>(
                new GetProjectStatisticsRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Single-call download of the current file bytes. Returns null without a
        /// BasicStudioResponse&lt;byte[]&gt;.
        /// </summary>
        public byte[] DownloadProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadProjectFile, DownloadProjectFileRequest>(
                new DownloadProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode) as BasicStudioResponse<byte[]>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Starts a piecewise download. The later chunk and finalize calls repeat token, project
        /// and item ID along with the key.
        /// </summary>
        public string DownloadProjectFileStart(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadProjectFileStart, DownloadProjectFileStartRequest>(
                new DownloadProjectFileStartRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Casts the StudioResponse straight to DownloadProjectFileChunkResponse, not to a
        /// BasicStudioResponse wrapper as the markup and file chunk members do, and never looks at
        /// errorCode. Any response of that type updates chunkPosition and returns its Blob, even on
        /// a failure code. Without one, chunkPosition becomes -1 and null is returned. For example,
        /// 0 in and a response with ChunkPosition 65536 leaves 65536 for the next request.
        /// </summary>
        public byte[] DownloadProjectFileChunk(string userToken, string publicProjectID, int projectItemID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadProjectFileChunk, DownloadProjectFileChunkRequest>(
                new DownloadProjectFileChunkRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    DownloadKey = downloadKey,
                    ChunkSize = chunkSize,
                    ChunkPosition = chunkPosition
                },
                out errorCode) as DownloadProjectFileChunkResponse;

            // chunkPosition is a ref parameter, so -1 is written back explicitly to tell the
            // caller there is no further position.
            if (response == null)
            {
                chunkPosition = -1;
                return null;
            }
            chunkPosition = response.ChunkPosition;
            return response.Blob;
        }

        /// <summary>
        /// Ends the piecewise download. Only errorCode comes back.
        /// </summary>
        public void DownloadProjectFileFinalize(string userToken, string publicProjectID, int projectItemID, string downloadKey, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationDownloadProjectFileFinalize, DownloadProjectFileFinalizeRequest>(
                new DownloadProjectFileFinalizeRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    DownloadKey = downloadKey
                },
                out errorCode);
        }

        /// <summary>
        /// Same as DownloadProjectFile but for the revision given by revisionID.
        /// </summary>
        public byte[] DownloadProjectFileVersion(string userToken, string publicProjectID, int projectItemID, int revisionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadProjectFileVersion, DownloadProjectFileVersionRequest>(
                new DownloadProjectFileVersionRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    RevisionID = revisionID
                },
                out errorCode) as BasicStudioResponse<byte[]>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Starts a piecewise download of one revision. Returns a string, or null.
        /// </summary>
        public string DownloadProjectFileVersionStart(string userToken, string publicProjectID, int projectItemID, int revisionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadProjectFileVersionStart, DownloadProjectFileVersionStartRequest>(
                new DownloadProjectFileVersionStartRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    RevisionID = revisionID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Same rules as DownloadProjectFileChunk: a response of type
        /// DownloadProjectFileVersionChunkResponse sets chunkPosition and returns its Blob, and no
        /// such response gives -1 and null.
        /// </summary>
        public byte[] DownloadProjectFileVersionChunk(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey, int chunkSize, ref int chunkPosition, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadProjectFileVersionChunk, DownloadProjectFileVersionChunkRequest>(
                new DownloadProjectFileVersionChunkRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    RevisionID = revisionID,
                    DownloadKey = downloadKey,
                    ChunkSize = chunkSize,
                    ChunkPosition = chunkPosition
                },
                out errorCode) as DownloadProjectFileVersionChunkResponse;

            if (response == null)
            {
                chunkPosition = -1;
                return null;
            }
            chunkPosition = response.ChunkPosition;
            return response.Blob;
        }

        /// <summary>
        /// Sends the revision number in the request's RevsionID property along with the download
        /// key.
        /// </summary>
        public void DownloadProjectFileVersionFinalize(string userToken, string publicProjectID, int projectItemID, int revisionID, string downloadKey, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationDownloadProjectFileVersionFinalize, DownloadProjectFileVersionFinalizeRequest>(
                new DownloadProjectFileVersionFinalizeRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    RevsionID = revisionID,
                    DownloadKey = downloadKey
                },
                out errorCode);
        }

        /// <summary>
        /// RenameProject and RenameProjectItem pass the new name through as given and report only
        /// through errorCode.
        /// </summary>
        public void RenameProject(string userToken, string publicProjectID, string newName, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationRenameProject, RenameProjectRequest>(
                new RenameProjectRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    NewName = newName
                },
                out errorCode);
        }

        public void RenameProjectItem(string userToken, string publicProjectID, int projectItemID, string newName, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationRenameProjectItem, RenameProjectItemRequest>(
                new RenameProjectItemRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    NewName = newName
                },
                out errorCode);
        }

        /// <summary>
        /// DeleteProject removes by public ID, while DeleteProjectItem also names an item. Neither
        /// returns more than errorCode.
        /// </summary>
        public void DeleteProject(string userToken, string publicProjectID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationDeleteProject, DeleteProjectRequest>(
                new DeleteProjectRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode);
        }

        public void DeleteProjectItem(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationDeleteProjectItem, DeleteProjectItemRequest>(
                new DeleteProjectItemRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode);
        }

        /// <summary>
        /// Joins by public project ID. The response is ignored.
        /// </summary>
        public void JoinProject(string userToken, string publicProjectID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationJoinProject, JoinProjectRequest>(
                new JoinProjectRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode);
        }

        /// <summary>
        /// Opens an add-file transfer. size is a long here, unlike the int sizes of the markup and
        /// session file members. Returns a string, or null without one.
        /// </summary>
        public string BeginS3AddProjectFile(string userToken, string publicProjectID, int destinationFolderID, string fileName, int crc, long size, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationBeginS3AddProjectFile, BeginS3AddProjectFileRequest>(
                new BeginS3AddProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    DestinationFolderID = destinationFolderID,
                    FileName = fileName,
                    CRC = crc,
                    Size = size
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Confirms by projectItemID and attaches the comment. The comment is not replaced by an
        /// empty string here, unlike in the check-in members.
        /// </summary>
        public void ConfirmS3AddProjectFile(string userToken, string publicProjectID, int projectItemID, string comment, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationConfirmS3AddProjectFile, ConfirmS3AddProjectFileRequest>(
                new ConfirmS3AddProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    Comment = comment
                },
                out errorCode);
        }

        /// <summary>
        /// Aborts by project item ID and reports only through errorCode.
        /// </summary>
        public void AbortS3AddProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationAbortS3AddProjectFile, AbortS3AddProjectFileRequest>(
                new AbortS3AddProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode);
        }

        /// <summary>
        /// Passes the same three-entry exclusion list as CheckinProjectItem. Returns a string, or
        /// null.
        /// </summary>
        public string BeginS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            ProjectPermissionType[] permissionsToExclude = new ProjectPermissionType[] { ProjectPermissionType.FullControl, ProjectPermissionType.ReviseFiles, ProjectPermissionType.Invalid };

            var response = this.ExecuteOperation<StudioOperationBeginS3CheckinProjectFile, BeginS3CheckinProjectFileRequest>(
                new BeginS3CheckinProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode, permissionsToExclude) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// CRC and size are sent at confirmation, not at the begin step. A null comment is sent as
        /// an empty string, and the same exclusion list is passed.
        /// </summary>
        public void ConfirmS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, int crc, long size, string comment, out int errorCode)
        {
            ProjectPermissionType[] permissionsToExclude = new ProjectPermissionType[] { ProjectPermissionType.FullControl, ProjectPermissionType.ReviseFiles, ProjectPermissionType.Invalid };

            this.ExecuteOperation<StudioOperationConfirmS3CheckinProjectFile, ConfirmS3CheckinProjectFileRequest>(
                new ConfirmS3CheckinProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    CRC = crc,
                    Size = size,
                    Comment = comment ?? string.Empty
                },
                out errorCode, permissionsToExclude);
        }

        /// <summary>
        /// Also passes the three-entry exclusion list, so begin, confirm and abort of an S3
        /// check-in all run with the same list.
        /// </summary>
        public void AbortS3CheckinProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            ProjectPermissionType[] permissionsToExclude = new ProjectPermissionType[] { ProjectPermissionType.FullControl, ProjectPermissionType.ReviseFiles, ProjectPermissionType.Invalid };

            this.ExecuteOperation<StudioOperationAbortS3CheckinProjectFile, AbortS3CheckinProjectFileRequest>(
                new AbortS3CheckinProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode, permissionsToExclude);
        }

        /// <summary>
        /// Returns a string rather than bytes, or null without one. DownloadS3ProjectFileVersion
        /// does the same for one revision.
        /// </summary>
        public string DownloadS3ProjectFile(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadS3ProjectFile, DownloadS3ProjectFileRequest>(
                new DownloadS3ProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        public string DownloadS3ProjectFileVersion(string userToken, string publicProjectID, int projectItemID, int revisionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadS3ProjectFileVersion, DownloadS3ProjectFileVersionRequest>(
                new DownloadS3ProjectFileVersionRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    RevisionID = revisionID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Returns the int from the response, or -1 without one.
        /// </summary>
        public int RestoreProjectFileVersion(string userToken, string publicProjectID, int projectItemID, int revisionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationRestoreProjectFileVersion, RestoreProjectFileVersionRequest>(
                new RestoreProjectFileVersionRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    RevisionID = revisionID
                },
                out errorCode) as BasicStudioResponse<int>;

            return response == null ? -1 : response.Value;
        }

        /// <summary>
        /// GetProjectsJoined and GetProjectItemHistory return the response string, or null.
        /// </summary>
        public string GetProjectsJoined(string userToken, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectsJoined, GetProjectsJoinedRequest>(
                new GetProjectsJoinedRequest()
                {
                    UserToken = userToken
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        public string GetProjectItemHistory(string userToken, string publicProjectID, int projectItemID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectItemHistory, GetProjectItemHistoryRequest>(
                new GetProjectItemHistoryRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Links by both public IDs. Only errorCode comes back.
        /// </summary>
        public void LinkSessionToProject(string userToken, string publicSessionID, string publicProjectID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationLinkSessionToProject, LinkSessionToProjectRequest>(
                new LinkSessionToProjectRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    PublicProjectID = publicProjectID
                },
                out errorCode);
        }

        /// <summary>
        /// Returns the project's sessions string, or null.
        /// </summary>
        public string GetProjectSessions(string userToken, string publicProjectID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectSessions, GetProjectSessionsRequest>(
                new GetProjectSessionsRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Names both the project item and the target session. Returns a string, or null.
        /// </summary>
        public string CheckoutProjectFileToSession(string userToken, string publicProjectID, int projectItemID, string publicSessionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationCheckoutProjectFileToSession, CheckoutProjectFileToSessionRequest>(
                new CheckoutProjectFileToSessionRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    PublicSessionID = publicSessionID
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Addresses a session document by session and document ID and returns a string, not bytes.
        /// </summary>
        public string DownloadS3SessionDocument(string userToken, string publicSessionID, int documentID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationDownloadS3SessionDocument, DownloadS3SessionDocumentRequest>(
                new DownloadS3SessionDocumentRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    DocumentID = documentID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Resolves a path string to an item ID. -1 comes back when no int response arrives, which
        /// callers must not mistake for a valid ID.
        /// </summary>
        public int GetProjectItemIDFromPath(string userToken, string publicProjectID, string projectItemPath, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectItemIDFromPath, GetProjectItemIDFromPathRequest>(
                new GetProjectItemIDFromPathRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemPath = projectItemPath
                },
                out errorCode) as BasicStudioResponse<int>;
            return response == null ? -1 : response.Value;
        }

        /// <summary>
        /// GetProjectGroups, GetProjectUserPrivileges and GetProjectPermissions send token and
        /// project ID and return a string, or null.
        /// </summary>
        public string GetProjectGroups(string userToken, string publicProjectID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectGroups, GetProjectGroupsRequest>(
                new GetProjectGroupsRequest
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        public string GetProjectUserPrivileges(string userToken, string publicProjectID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectUserPrivileges, GetProjectUserPrivilegesRequest>(
                new GetProjectUserPrivilegesRequest
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        public string GetProjectPermissions(string userToken, string publicProjectID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectPermissions, GetProjectPermissionsRequest>(
                new GetProjectPermissionsRequest
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// The int arguments are cast to ProjectPermissionType and PermissionSetting. C# performs
        /// such casts without checking, so a value with no named member reaches the request
        /// unchanged.
        /// </summary>
        public void UpdateProjectPermission(string userToken, string publicProjectID, int permissionType, int permissionSetting, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateProjectPermission, UpdateProjectPermissionRequest>(
                new UpdateProjectPermissionRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    PermissionType = (ProjectPermissionType)permissionType,
                    PermissionSetting = (PermissionSetting)permissionSetting
                },
                out errorCode);
        }

        /// <summary>
        /// Same casts as UpdateProjectPermission, targeted at one user by email.
        /// </summary>
        public void UpdateProjectUserPermission(string userToken, string userEmail, string publicProjectID, int permissionType, int permissionSetting, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateProjectUserPermission, UpdateProjectUserPermissionRequest>(
                new UpdateProjectUserPermissionRequest()
                {
                    UserToken = userToken,
                    UserEmail = userEmail,
                    PublicProjectID = publicProjectID,
                    PermissionType = (ProjectPermissionType)permissionType,
                    PermissionSetting = (PermissionSetting)permissionSetting
                },
                out errorCode);
        }

        /// <summary>
        /// Same casts, targeted at a named group.
        /// </summary>
        public void UpdateProjectGroupPermission(string userToken, string groupName, string publicProjectID, int permissionType, int permissionSetting, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateProjectGroupPermission, UpdateProjectGroupPermissionRequest>(
                new UpdateProjectGroupPermissionRequest()
                {
                    UserToken = userToken,
                    GroupName = groupName,
                    PublicProjectID = publicProjectID,
                    PermissionType = (ProjectPermissionType)permissionType,
                    PermissionSetting = (PermissionSetting)permissionSetting
                },
                out errorCode);
        }

        /// <summary>
        /// size is a long and crc an int, unlike UploadFileStart's int size and string CRC. Returns
        /// a string, or null.
        /// </summary>
        public string BeginS3AddSessionDocument(string userToken, string publicSessionID, string fileName, string source, long size, int crc, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationBeginS3AddSessionDocument, BeginS3AddSessionDocumentRequest>(
                new BeginS3AddSessionDocumentRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    FileName = fileName,
                    Source = source,
                    Size = size,
                    CRC = crc
                },
                out errorCode) as BasicStudioResponse<string>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Confirm and abort identify the document by documentID and report only through errorCode.
        /// </summary>
        public void ConfirmS3AddSessionDocument(string userToken, string publicSessionID, int documentID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationConfirmS3AddSessionDocument, ConfirmS3AddSessionDocumentRequest>(
                new ConfirmS3AddSessionDocumentRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    DocumentID = documentID
                },
                out errorCode);
        }

        public void AbortS3AddSessionDocument(string userToken, string publicSessionID, int documentID, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationAbortS3AddSessionDocument, AbortS3AddSessionDocumentRequest>(
                new AbortS3AddSessionDocumentRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    DocumentID = documentID
                },
                out errorCode);
        }

        /// <summary>
        /// Returns the members string, or null.
        /// </summary>
        public string GetProjectMembers(string userToken, string publicProjectID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectMembers, GetProjectMembersRequest>(
                new GetProjectMembersRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// status goes through as a plain int, with no enum cast.
        /// </summary>
        public void UpdateProjectUserAccess(string userToken, string userEmail, string publicProjectID, int status, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateProjectUserAccess, UpdateProjectUserAccessRequest>(
                new UpdateProjectUserAccessRequest()
                {
                    UserToken = userToken,
                    UserEmail = userEmail,
                    PublicProjectID = publicProjectID,
                    Status = status
                },
                out errorCode);
        }

        /// <summary>
        /// Returns the access settings string, or null.
        /// </summary>
        public string GetProjectUserAccessSettings(string userToken, string publicProjectID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationGetProjectUserAccessSettings, GetProjectUserAccessSettingsRequest>(
                new GetProjectUserAccessSettingsRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                },
                out errorCode) as BasicStudioResponse<string>;
            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Changes the same two settings that CreateProject takes, without the version.
        /// </summary>
        public void UpdateProjectSettings(string userToken, string publicProjectID, int accessControlMode, bool notifications, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationUpdateProjectSettings, UpdateProjectSettingsRequest>(
                new UpdateProjectSettingsRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    AccessControlMode = accessControlMode,
                    Notifications = notifications
                },
                out errorCode);
        }

        /// <summary>
        /// ProjectExists and SessionExists return false both for a missing response and for an
        /// absent item, so errorCode separates the two.
        /// </summary>
        public bool ProjectExists(string userToken, string publicProjectID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationProjectExists, ProjectExistsRequest>(
                new ProjectExistsRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID
                },
                out errorCode) as BasicStudioResponse<bool>;

            return response == null ? false : response.Value;
        }

        public bool SessionExists(string userToken, string publicSessionID, out int errorCode)
        {
            var response = this.ExecuteOperation<StudioOperationSessionExists, SessionExistsRequest>(
                new SessionExistsRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID
                },
                out errorCode) as BasicStudioResponse<bool>;

            return response == null ? false : response.Value;
        }

        /// <summary>
        /// Invites one address by inviteeEmail. InviteToSession takes a single emailList string and
        /// sends inviteMessage as Message.
        /// </summary>
        public void InviteToProject(string userToken, string publicProjectID, string inviteeEmail, string inviteMessage, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationInviteToProject, InviteToProjectRequest>(
                new InviteToProjectRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    InviteeEmail = inviteeEmail,
                    InviteMessage = inviteMessage
                },
                out errorCode);
        }

        public void InviteToSession(string userToken, string publicSessionID, string emailList, string inviteMessage, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationInviteToSession, InviteToSessionRequest>(
                new InviteToSessionRequest()
                {
                    UserToken = userToken,
                    PublicSessionID = publicSessionID,
                    EmailList = emailList,
                    Message = inviteMessage
                },
                out errorCode);
        }

        /// <summary>
        /// Builds the CopyProjectFileAsyncResult before the call, puts it into the request, and
        /// passes its ErrorCode field as the out argument. The error code therefore lands in the
        /// same object that EndCopyProjectFile later reads. The caller's callback and state travel
        /// inside that object. The returned IAsyncResult is whatever the response carries, or null
        /// without a BasicStudioResponse&lt;IAsyncResult&gt;.
        /// </summary>
        public IAsyncResult BeginCopyProjectFile(string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newFileName, AsyncCallback asyncCallback, object asyncState)
        {
            // ErrorCode starts as ErrorCode.None and is then overwritten by the out argument
            // below.
            CopyProjectFileAsyncResult clientAsyncResult = new CopyProjectFileAsyncResult(-1, (int)ErrorCode.None, asyncCallback, asyncState);

            // ErrorCode has to stay a field, because C# cannot pass a property as an out argument.
            var response = this.ExecuteOperation<StudioOperationBeginCopyProjectFile, BeginCopyProjectFileRequest>(
                new BeginCopyProjectFileRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    DestinationFolderID = destinationFolderID,
                    NewFileName = newFileName,
                    ClientAsyncResult = clientAsyncResult
                },
                out clientAsyncResult.ErrorCode) as BasicStudioResponse<IAsyncResult>;

            return response == null ? null : response.Value;
        }

        /// <summary>
        /// Makes no operation call and does not wait. It reads the error code and new item ID from
        /// the async result, which is expected to be the CopyProjectFileAsyncResult created by
        /// BeginCopyProjectFile; the as-cast gives null for any other type.
        /// </summary>
        public int EndCopyProjectFile(out int errorCode, IAsyncResult asyncResult)
        {
            var clientAsyncResult = asyncResult as CopyProjectFileAsyncResult;
            errorCode = clientAsyncResult.ErrorCode;
            return clientAsyncResult.NewProjectItemID;
        }

        /// <summary>
        /// Moves an item and its subtree to destinationFolderID under newItemName. Only errorCode
        /// comes back.
        /// </summary>
        public void MoveProjectSubtree(string userToken, string publicProjectID, int projectItemID, int destinationFolderID, string newItemName, out int errorCode)
        {
            this.ExecuteOperation<StudioOperationMoveProjectSubtree, MoveProjectSubtreeRequest>(
                new MoveProjectSubtreeRequest()
                {
                    UserToken = userToken,
                    PublicProjectID = publicProjectID,
                    ProjectItemID = projectItemID,
                    DestinationFolderID = destinationFolderID,
                    NewItemName = newItemName
                },
                out errorCode);
        }

        #endregion
    }
}
