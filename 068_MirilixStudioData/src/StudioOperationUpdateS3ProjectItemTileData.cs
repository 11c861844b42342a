/*
 * Lets a client record the rendered-tile result for a revision of a cloud-stored project item.
 * Execute checks client compatibility, resolves the user and project, and checks access. It then
 * compares the item's newest history revision and its stored tile revision against the request.
 * Only when both match does it overwrite the three tile fields and save, so a caller working from
 * stale revisions cannot overwrite the stored tiles.
 */
using System;
using System.Linq;
using System.Web;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

#pragma warning disable 1591

namespace Mirilix.Studio.Data
{
    public class UpdateS3ProjectItemTileDataRequest
    {
        public String UserToken { get; set; }
        public String PublicProjectID { get; set; }
        public Int32 ProjectItemID { get; set; }
        public Int32 ProjectItemRevisionNumber { get; set; }
        public String TileManifestURL { get; set; }
        public Int32 TileRenderState { get; set; }
        public Int32 NewTileRevision { get; set; }
        public Int32 PreviousTileRevision { get; set; }
    }

    public class StudioOperationUpdateS3ProjectItemTileData : AStudioOperation<UpdateS3ProjectItemTileDataRequest>
    {
        #region Constructors
        public StudioOperationUpdateS3ProjectItemTileData(StudioOperationParams<UpdateS3ProjectItemTileDataRequest> opParams)
            : base(opParams)
        {

        }
        #endregion

        #region Execution
        /// <summary>
        /// Records the rendered tiles of a cloud-stored project file's revision. The update holds
        /// only for the file's newest revision and only over the tile revision the caller last
        /// read (PreviousTileRevision); otherwise it fails with ERROR_C_OPERATION_FAILED.
        /// </summary>
        public override StudioResponse Execute()
        {
            // This runs before any database lookup, so an incompatible client is rejected without
            // touching the data.
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);
            // Only items with cloud-stored content carry tile fields; any other item fails with an
            // invalid-item error.
            ProjectItemS3Content content = projectItem.ProjectItemS3Content;
            if (content == null)
                throw new StudioException(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM);

            // The newest revision is the highest RevisionNumber among this item's history rows;
            // for example, rows 1, 2 and 3 give 3, so a request for revision 2 is rejected. A null
            // result never equals the requested number, so it also fails.
            int? latestRevision = DbContext.ProjectItemHistories.Where(h => h.ProjectItemID == projectItem.ProjectItemID).Max(h => h.RevisionNumber);
            // Both values must match. For example, a stored TileRevision of 4 and a
            // PreviousTileRevision of 3 means another write landed first, so this one fails.
            if (latestRevision != Request.ProjectItemRevisionNumber || content.TileRevision != Request.PreviousTileRevision)
                throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);

            // All three tile fields are written together, and NewTileRevision becomes the value
            // the next caller must send as PreviousTileRevision.
            content.TileManifestURL = Request.TileManifestURL;
            content.TileRenderState = Request.TileRenderState;
            content.TileRevision = Request.NewTileRevision;
            DbContext.SaveChanges();
            // Success returns no response payload.
            return null;
        }
        #endregion

        #region AStudioOperation Overrides
        /// <summary>
        /// Accepts only clients that pass the Version2Compatible gateway check.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
        #endregion
    }
}
