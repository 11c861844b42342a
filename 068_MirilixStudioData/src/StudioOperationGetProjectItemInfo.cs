using Mirilix.Studio.Data.EntityModel;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.Collaboration;
using System;

namespace Mirilix.Studio.Data
{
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

        /// <summary>
        /// Builds a single file entry with lock, session and content details; any of the lock,
        /// user, session or content arguments may be null.
        /// </summary>
        private MirilixCollaborationResponse MapProjectItemInfoToResponse(ProjectItem projectItem, ProjectItem parentFolder, ProjectItemLock projectItemLock, EntityModel.User lockedByUser, Session session, ProjectItemS3Content s3Content, DBContentInfo dbContentInfo, string path, int? userPermission)
        {
            MirilixCollaborationResponse response = new MirilixCollaborationResponse();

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

            // S3 content wins when both sources are present; DB content is used only without S3
            // content.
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
        /// Carries just CRC and size for content stored in the database.
        /// </summary>
        private class DBContentInfo
        {
            public int CRC { get; set; }
            public long Size { get; set; }
        }
    }
}
