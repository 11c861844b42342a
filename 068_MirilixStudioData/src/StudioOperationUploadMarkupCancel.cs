using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class UploadMarkupCancelRequest
    {
        public string UploadKey { get; set; }
    }

    public class StudioOperationUploadMarkupCancel : AStudioOperation<UploadMarkupCancelRequest>
    {
        public StudioOperationUploadMarkupCancel( StudioOperationParams<UploadMarkupCancelRequest> opParams )
            : base( opParams )
        {
        }

        public override StudioResponse Execute()
        {
            if (!(ValidateClientCompatibility(UserAgent)))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            CancelMarkupUpload();
            return null;
        }

        private void CancelMarkupUpload()
        {
            // Creating this instance of UploadChunkTransfer verifies the validity of the UploadKey thereby proving they are not 
            // passing some malicious path that may give them access to other random files
            UploadChunkTransfer uploadTransfer = new UploadChunkTransfer( Request.UploadKey );
            uploadTransfer.WipeCache();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
