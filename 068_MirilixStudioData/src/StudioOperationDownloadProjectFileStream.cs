using System.IO;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public partial class StudioOperationDownloadProjectFileStream
    {
        /// <summary>
        /// The project file's current content as a stream, for a reader of the project; its
        /// transfer is cleaned up when the request completes.
        /// </summary>
        private Stream DownloadProjectFileStream()
        {
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, Request.ProjectItemID,
                ProjectFolderPermissionLevel.Read))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            var transfer = new DownloadChunkTransfer(projectItem.ProjectItemContent.Blob);
            Stream contentStream = transfer.GetContentStream();
            CleanupOnRequestCompleted(transfer, contentStream);
            return contentStream;
        }
    }
}
