using System;
using System.Web;
using Mirilix.Studio.Data.EntityModel;

#pragma warning disable 1591

namespace Mirilix.Studio.Data
{
    public class UpdateS3SessionDocumentTileDataRequest
    {
        public String UserToken { get; set; }
        public String PublicSessionID { get; set; }
        public Int32 DocumentID { get; set; }
        public String TileManifestURL { get; set; }
        public Int32 TileRenderState { get; set; }
    }

    public class StudioOperationUpdateS3SessionDocumentTileData : AStudioOperation<UpdateS3SessionDocumentTileDataRequest>
    {
        #region Constructors
        public StudioOperationUpdateS3SessionDocumentTileData(StudioOperationParams<UpdateS3SessionDocumentTileDataRequest> opParams)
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
