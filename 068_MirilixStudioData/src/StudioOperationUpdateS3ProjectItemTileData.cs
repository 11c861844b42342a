using System;
using System.Web;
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

        #region AStudioOperation Overrides
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
        #endregion
    }
}
