/*
 * Resolves a path inside a project to a project item ID for a version-2 compatible client.
 * GetProjectItemIDFromPath checks project access, looks the path up with a stored procedure, and
 * then checks Read permission on the found item before returning its ID.
 */
using System.Linq;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Input for the path lookup; ProjectItemPath is passed unchanged to the stored procedure.
    /// </summary>
    public class GetProjectItemIDFromPathRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public string ProjectItemPath { get; set; }
    }

    public class StudioOperationGetProjectItemIDFromPath : AStudioOperation<GetProjectItemIDFromPathRequest>
    {
        public StudioOperationGetProjectItemIDFromPath(StudioOperationParams<GetProjectItemIDFromPathRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);

            return new BasicStudioResponse<int>(GetProjectItemIDFromPath());
        }

        public int GetProjectItemIDFromPath()
        {
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // Only the first row the procedure returns is used, and no row means the path is
            // reported as an invalid item.
            ProjectItem projectItem = DbContext.uspGetProjectItemFromPath(project.ProjectID, Request.ProjectItemPath).FirstOrDefault();

            if (projectItem == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);

            // The folder permission can only be checked once the path is resolved, because the
            // check needs the item's ID.
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.Read))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // An item at hierarchy level 0 is reported as 0 rather than by its own ID.
            return projectItem.HierarchyLevel == 0 ? 0 : projectItem.ProjectItemID;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
