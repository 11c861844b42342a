/*
 * Returns the details of one project item to a version-2 compatible client. GetProjectItemInfo
 * checks project access and Read permission, then gathers the item's parent folder, its path and
 * the caller's permission. Folders go to MapSyntheticFolderInfoToResponse. Files also gather the
 * lock, the lock's document session and the content info, and go to MapProjectItemInfoToResponse.
 * The file mapping prefers S3 content over database content and rejects a file that has neither.
 */
using Mirilix.Studio.Data.EntityModel;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.Collaboration;
using System;
using System.Linq;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Input for the item lookup; ProjectItemID is resolved within the project named by
    /// PublicProjectID.
    /// </summary>
    public class GetProjectItemInfoRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
    }

    public partial class StudioOperationGetProjectItemInfo : AStudioOperation<GetProjectItemInfoRequest>
    {
        public StudioOperationGetProjectItemInfo(StudioOperationParams<GetProjectItemInfoRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);

            return new BasicStudioResponse<MirilixCollaborationResponse>(GetProjectItemInfo());
        }

        /// <summary>
        /// Builds a folder-only response; ParentFolderID is 0 when there is no parent folder.
        /// </summary>
        /// <summary>
        /// The item's details for a member who may see it: a folder as a folder, a file with its
        /// lock, the session it is checked out to, and its content's CRC and size.
        /// </summary>
        private MirilixCollaborationResponse GetProjectItemInfo()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            // The item is looked up before the access checks, and the folder-permission check
            // below uses its ID.
            var projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.Read))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Only the first row from the parent-folder procedure is used; if there is none,
            // parentFolder stays null, which maps to a ParentFolderID of 0.
            var parentFolder = DbContext.uspGetProjectItemParentFolder(projectItem.ProjectItemID).FirstOrDefault();
            var path = StudioUtilities.GetProjectItemPath(DbContext, projectItem.ProjectItemID);
            var userPermission = StudioUtilities.GetProjectItemPermission(DbContext, user, project, projectItem.ProjectItemID);

            // Folders return here, so the lock, session and content are only looked up for files.
            if (projectItem.IsFolder)
                return MapSyntheticFolderInfoToResponse(projectItem, parentFolder, path, userPermission);

            // Only the first lock row for the item is read; with no lock, both the owner and the
            // session stay null.
            var projectItemLock = DbContext.ProjectItemLocks.FirstOrDefault(pil => pil.ProjectItemID == projectItem.ProjectItemID);
            var lockedByUser = projectItemLock != null ? projectItemLock.User : null;
            // The session is reached through the lock's document, so a lock without a document
            // reports no session.
            var session = projectItemLock != null && projectItemLock.Document != null ? projectItemLock.Document.Session : null;
            // Database content is reduced to its CRC and size; a null here, together with null S3
            // content, makes the mapping throw.
            var dbContentInfo = projectItem.ProjectItemContent != null
                ? new DBContentInfo { CRC = projectItem.ProjectItemContent.CRC, Size = projectItem.ProjectItemContent.Size }
                : null;

            return MapProjectItemInfoToResponse(projectItem, parentFolder, projectItemLock, lockedByUser, session, projectItem.ProjectItemS3Content, dbContentInfo, path, userPermission);
        }

        /// <summary>
        /// Fills ProjectFolders with one entry, and the folder carries no lock, session or content
        /// fields.
        /// </summary>
        private MirilixCollaborationResponse MapSyntheticFolderInfoToResponse(ProjectItem projectItem, ProjectItem parentFolder, string path, int? userPermission)
        {
            MirilixCollaborationResponse response = new MirilixCollaborationResponse();

            response.ProjectFolders.Add(new ProjectFolder
            {
                ID = projectItem.ProjectItemID,
                Name = projectItem.Name,
                Created = projectItem.Created,
                Guid = projectItem.Guid,
                Path = path,
                ParentFolderID = parentFolder != null ? parentFolder.ProjectItemID : 0,
                Permission = userPermission
            });

            return response;
        }

        private MirilixCollaborationResponse MapProjectItemInfoToResponse(ProjectItem projectItem, ProjectItem parentFolder, ProjectItemLock projectItemLock, EntityModel.User lockedByUser, Session session, ProjectItemS3Content s3Content, DBContentInfo dbContentInfo, string path, int? userPermission)
        {
            MirilixCollaborationResponse response = new MirilixCollaborationResponse();

            // With no lock owner, LockOwnerEmail and LockOwnerName are empty strings, while
            // SessionName and SessionID are null when there is no session.
            ProjectFile file = new ProjectFile
            {
                ID = projectItem.ProjectItemID,
                Name = projectItem.Name,
                Created = projectItem.Created,
                Guid = projectItem.Guid,
                IsLocked = projectItemLock != null,
                LockOwnerEmail = lockedByUser != null ? lockedByUser.Email : string.Empty,
                LockOwnerName = lockedByUser != null ? lockedByUser.DefaultName : string.Empty,
                InSession = session != null,
                SessionName = session != null ? session.Name : null,
                SessionID = session != null ? session.PublicID : null,
                Path = path,
                ParentFolderID = parentFolder != null ? parentFolder.ProjectItemID : 0,
                Permission = userPermission
            };

            // S3 content wins when both kinds exist, and ContentLocation tells the client which
            // store the CRC and size describe.
            if (s3Content != null)
            {
                file.ContentLocation = "s3";
                file.CRC = s3Content.CRC;
                file.Size = s3Content.Size;
            }
            else if (dbContentInfo != null)
            {
                file.ContentLocation = "DB_CONTENT";
                file.CRC = dbContentInfo.CRC;
                file.Size = dbContentInfo.Size;
            }
            else
            {
                // A file with no content in either store is reported as an invalid item rather
                // than returned without content.
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);
            }

            response.ProjectFiles.Add(file);

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        /// <summary>
        /// Holds only the CRC and size taken from the database content, so the mapping does not
        /// take the content entity itself.
        /// </summary>
        private class DBContentInfo
        {
            public int CRC { get; set; }
            public long Size { get; set; }
        }
    }
}
